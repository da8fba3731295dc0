/*
 * Base for the administration controllers. It keeps the sign-in manager, database context, user
 * manager and change logger that they receive by injection. It also reads the signed-in user's id
 * from the request's claims.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Sellerix.Authorization.Web.Area.Areas.Administration.Helpers;
using Sellerix.Authorization.Web.DAL.Models.Core;
using Sellerix.Authorization.Web.DAL.Repository.NpgsqlEF.Core.DBHelpers;

namespace Sellerix.Authorization.Web.Area.Areas.Administration.Controllers;

/// <summary>
/// The primary constructor's parameters are kept in protected readonly fields, so that subclasses
/// reach them under the underscored names.
/// </summary>
public abstract class CustomAdministrationController(SignInManager<ApplicationUser> signInManager, NpgsqlEFContext npgsqlEfContext, UserManager<ApplicationUser> userManager, LogChanged logChanged) : Controller
{
	protected readonly SignInManager<ApplicationUser> _signInManager = signInManager;
	protected readonly NpgsqlEFContext _npgsqlEfContext = npgsqlEfContext;
	protected readonly UserManager<ApplicationUser> _userManager = userManager;
	protected readonly LogChanged _logChanged = logChanged;

	/// <summary>
	/// The signed-in user's id.
	/// </summary>
	protected string? GetUserIdStr() => _userManager.GetUserId(User);

	/// <summary>
	/// The signed-in user's id as a Guid.
	/// </summary>
	protected Guid UserId => Guid.Parse(GetUserIdStr()!);
}
