/*
 * Lets administrators lock or unlock an account by setting its lockout end, to the largest date to
 * lock and to none to unlock. Both actions are posts that require an anti-forgery token and the
 * Admin role. Both end on that user's details page, whether or not the id was found.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Sellerix.Authorization.Web.Area.Areas.Administration.Helpers;
using Sellerix.Authorization.Web.DAL.Models.Core;
using Sellerix.Authorization.Web.DAL.Repository.NpgsqlEF.Core.DBHelpers;

namespace Sellerix.Authorization.Web.Area.Areas.Administration.Controllers;

[Area("Administration")]
[ManageUserControllerAutorize]
public class AccountController : CustomAdministrationController
{
	public AccountController(SignInManager<ApplicationUser> signInManager, NpgsqlEFContext npgsqlEfContext, UserManager<ApplicationUser> userManager, LogChanged logChanged) : base(signInManager, npgsqlEfContext, userManager, logChanged)
	{
	}

	/// <summary>
	/// POST: /Administration/Account/LockUser?userId={id}: locks the account until it is unlocked.
	/// </summary>
	[HttpPost]
	[ValidateAntiForgeryToken]
	public Task<ActionResult> LockUser(Guid userId) => SetLockoutEnd(userId, DateTimeOffset.MaxValue);

	/// <summary>
	/// POST: /Administration/Account/UnlockUser?userId={id}
	/// </summary>
	[HttpPost]
	[ValidateAntiForgeryToken]
	public Task<ActionResult> UnlockUser(Guid userId) => SetLockoutEnd(userId, null);

	/// <summary>
	/// An unknown id changes nothing, but the redirect to Details still happens, with the id as
	/// given.
	/// </summary>
	private async Task<ActionResult> SetLockoutEnd(Guid userId, DateTimeOffset? lockoutEnd)
	{
		var user = await _userManager.FindByIdAsync(userId.ToString());
		if (user != null)
		{
			await _userManager.SetLockoutEndDateAsync(user, lockoutEnd);
		}
		return RedirectToAction("Details", "ManageUser", new { id = userId });
	}
}
