/*
 * Serves the administration pages for user accounts: a grid of users, detail and edit views, and
 * account creation. Index gives the view a grid model that points at List for its rows. List loads
 * every user except the caller with their roles, marks each one as Locked or Active, and pages the
 * rows into the grid's JSON. Create and Edit handle role names the same way, as comma-separated
 * text. Both keep a single Google login per user, whose provider key holds the email. On Edit, the
 * chosen roles are matched against every role in the database, and Google changes go through
 * HandleGoogleLoginChanges.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Sellerix.Authorization.Web.Area.Areas.Administration.Helpers;
using Sellerix.Authorization.Web.Area.Areas.Administration.Models;
using Sellerix.Authorization.Web.DAL.Models.Core;
using Sellerix.Authorization.Web.DAL.Repository.NpgsqlEF.Core.DBHelpers;
using Sellerix.JqGrid.Extensions;
using Sellerix.JqGrid.Models.Grid;
using Sellerix.Paginator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sellerix.JqGrid.Models;

namespace Sellerix.Authorization.Web.Area.Areas.Administration.Controllers;

[Area("Administration")]
[ManageUserControllerAutorize]
public class ManageUserController : CustomAdministrationController
{
	public ManageUserController(SignInManager<ApplicationUser> signInManager, NpgsqlEFContext npgsqlEfContext, UserManager<ApplicationUser> userManager, LogChanged logChanged) : base(signInManager, npgsqlEfContext, userManager, logChanged)
	{
	}

	private const string Role = "Roles";

	/// <summary>
	/// Page size given to the grid model on Index; List pages by the size the grid sends back
	/// instead.
	/// </summary>
	private const int RowsPerPage = 15;

	/// <summary>
	/// GET: /Administration/ManageUser/
	/// </summary>
	/// <param name="page"></param>
	/// <returns></returns>
	public async Task<ActionResult> Index(int? page)
	{
		// One is taken off the total because List leaves out the signed-in user, so for 20 users
		// the grid is told 19.
		var count = await _userManager.Users.CountAsync() - 1;
		// The List URL feeds the grid's rows and the Edit URL is passed for opening a user from
		// the grid.
		return View(new JqWebGridModel<UserJqModel>("jqGridUser", Url.Action("List", "ManageUser"), page, count, RowsPerPage, "UserName", false, true, false, true, false, false, true, true, true, null, Url.Action("Edit", "ManageUser"), null));
	}

	/// <summary>
	///  /Administration/ManageUser/List
	/// </summary>
	/// <param name="grid"></param>
	/// <returns>json result</returns>
	public async Task<JsonResult> List(GridSettings grid)
	{
		var userId = GetUserIdStr();
		// Tracking is off because the rows are only read, and roles are loaded with the users so
		// no extra query is needed per user for them. The grid settings are applied in the
		// database, with id and a descending direction also passed.
		var data = await _npgsqlEfContext.Users.AsNoTracking().Include(x => x.UserRoles)
			.ThenInclude(x => x.Role).Where(x => x.Id != userId).GridQuery(grid, "id", ListSortDirection.Descending).ToListAsync();
		List<UserJqModel> userModels = [];
		foreach (var user in data)
		{
			// Lockout still takes one user manager call for each row.
			var locked = await _userManager.IsLockedOutAsync(user) ? "Locked" : "Active";
			// Role names are sorted alphabetically, so Sales, Admin becomes Admin, Sales.
			var userRoles = user.UserRoles.Select(y => y.Role.Name).OrderBy(y => y).ToList();

			userModels.Add(new UserJqModel(user.Id, user.UserName!, userRoles, locked));
		}
		// Paging runs in memory over the mapped list, after the whole filtered set has been
		// loaded, using the page and size the grid sent.
		var pg = userModels.AsQueryable().Paginate(grid.RowsPerPage, grid.Page, x => x);
		return this.JqGridJsonResult(pg);
	}


	/// <summary>
	/// GET: /Administration/ManageUser/Details/{id}
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public async Task<ActionResult> Details(Guid id)
	{
		var user = await _userManager.FindByIdAsync(id.ToString());
		if (user == null)
		{
			return RedirectToAction("Index");
		}
		var userRoles = await _userManager.GetRolesAsync(user);
		var userLogins = await _userManager.GetLoginsAsync(user);
		// Only the roles the user holds are listed, each marked as selected.
		var roles = userRoles.OrderBy(x => x).Select(x => new RoleModel(x, true)).ToList();
		var adminModel = new UserModel(user, roles);

		// The Google login's provider key is the email; a user without one gets a null email and
		// HasGoogleLogin false.
		var googleLogin = userLogins.FirstOrDefault(l => l.LoginProvider == "Google");
		ViewBag.GoogleEmail = googleLogin?.ProviderKey;
		ViewBag.HasGoogleLogin = googleLogin != null;
		ViewBag.IsLocked = await _userManager.IsLockedOutAsync(user);
		ViewBag.LockoutEnd = await _userManager.GetLockoutEndDateAsync(user);

		return View(adminModel);
	}

	/// <summary>
	/// GET: /Administration/ManageUser/Create
	/// </summary>
	/// <param name="cancellationToken"></param>
	/// <returns></returns>
	public async Task<IActionResult> Create(CancellationToken cancellationToken)
	{
		// The form offers every role, none of them selected.
		var roles = (await _npgsqlEfContext.Roles.ToListAsync(cancellationToken))
			.Select(role => new RoleModel(role.Name!, false))
			.ToList();
		return View(new UserModel(roles));
	}

	/// <summary>
	/// POST: /Administration/ManageUser/Create
	/// </summary>
	/// <param name="model"></param>
	/// <param name="cancellationToken"></param>
	/// <returns></returns>
	[HttpPost]
	[ValidateAntiForgeryToken]
	public async Task<ActionResult> Create(UserModel model, CancellationToken cancellationToken)
	{
		ViewBag.SubHeader = "Users: + new account";
		if (ModelState.IsValid)
		{
			var user = new ApplicationUser { UserName = model.Name, Email = model.Email };
			try
			{
				// ConfirmPassword is the value used as the password; the user manager's validators
				// report any failure in the result rather than throwing.
				var adminResult = await _userManager.CreateAsync(user, model.ConfirmPassword);
				if (adminResult.Succeeded)
				{
					// The user is read back by name before roles and the login are attached.
					user = await _userManager.FindByNameAsync(user.UserName);
					if (!string.IsNullOrEmpty(model.SelectedRoles))
					{
						// Empty parts are dropped, so "Admin,,Sales" gives two role names.
						string[] roleNames = model.SelectedRoles!.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
						// The result of the role call is not checked, so a failure there still
						// redirects as if the account was fully created.
						await _userManager.AddToRolesAsync(user, roleNames);
					}

					if (!string.IsNullOrEmpty(model.GoogleEmail))
					{
						var login = new UserLoginInfo("Google", model.GoogleEmail, "Google");
						// adminResult is replaced here so the check below covers the Google login;
						// without an email it still holds the creation result.
						adminResult = await _userManager.AddLoginAsync(user, login);
					}
					if (adminResult.Succeeded)
					{
						return RedirectToAction("Index");
					}
					// A Google email that another account holds undoes the creation, and the form
					// shows why.
					await _userManager.DeleteAsync(user);
				}
				// Reached when creation or the Google login fails; each error is shown on the form
				// as a message for the whole model.
				foreach (var error in adminResult.Errors)
				{
					ModelState.AddModelError(string.Empty, error.Description);
				}
			}
			catch (Exception ex)
			{
				// Exceptions from the user manager are shown on the form instead of escaping the
				// action.
				ModelState.AddModelError(string.Empty, ex.Message);
			}
		}
		// The role choices are rebuilt for the redisplayed form, all unselected.
		var roleList = await _npgsqlEfContext.Roles.ToListAsync(cancellationToken);
		model.Roles = new RoleModel[roleList.Count];
		for (var i = 0; i < roleList.Count; i++)
		{
			model.Roles[i] = new RoleModel(roleList[i].Name!, false);
		}
		return View(model);
	}

	//
	// GET: /Administration/ManageUser/Edit/1
	public async Task<ActionResult> Edit(Guid id)
	{
		var user = await _userManager.FindByIdAsync(id.ToString());
		if (user == null)
		{
			return RedirectToAction("Index");
		}
		var userRoles = await _userManager.GetRolesAsync(user);
		var userLogins = await _userManager.GetLoginsAsync(user);
		// All role names, sorted, become the checkbox list, each checked if the user holds it.
		// With roles Admin, Sales and Support and a user in Sales, only Sales is checked.
		var roles = await _npgsqlEfContext.Roles.Select(x=>x.Name).OrderBy(x=>x).Select(x=>x!).ToListAsync();
		var roleModels = new RoleModel[roles.Count];

		for (var i = 0; i < roles.Count; i++)
		{
			var roleName = roles[i];
			roleModels[i] = new RoleModel(roleName, userRoles.Contains(roleName));
		}

		var googleLogin = userLogins.FirstOrDefault(l => l.LoginProvider == "Google");
		var googleEmail = googleLogin?.ProviderKey;

		return View(new UserEditViewModel(user.UserName!, user.Email, roleModels,googleEmail));
	}

	//
	// POST: /Administration/ManageUser/Edit/5
	[HttpPost]
	[ValidateAntiForgeryToken]
	public async Task<ActionResult> Edit(IFormCollection collection, Guid id)
	{
		var model = new UserEditViewModel();

		// Binds the posted form into a fresh model.
		if (await TryUpdateModelAsync(model))
		{
			// An admin cannot edit their own account here; the request goes back to Details with
			// nothing changed.
			if (UserId == id)
			{
				return RedirectToAction("Details", new { id });
			}
			var user = await _userManager.FindByIdAsync(id.ToString());
			if (user == null)
			{
				return RedirectToAction("Details", new { id });
			}
			// A non-null new password replaces the old one only if it passes the password rules;
			// otherwise nothing is changed and the form is shown again.
			if (model.ConfirmNewPassword != null)
			{
				// A reset token is generated and spent at once, so the old password is not needed.
				var passwordResult = await _userManager.ResetPasswordAsync(user, await _userManager.GeneratePasswordResetTokenAsync(user), model.ConfirmNewPassword);
				if (!passwordResult.Succeeded)
				{
					return RedirectToAction("Edit", new { id });
				}
			}

			// Google changes run before roles; a password failure above returns before either is
			// touched.
			await HandleGoogleLoginChanges(user, model.GoogleEmail);

			// No selection gives an empty array, which removes every role the user holds.
			string[] roleNames = string.IsNullOrEmpty(model.SelectedRoles) ? [] : model.SelectedRoles.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			var userRoles = await _userManager.GetRolesAsync(user);
			var roles = await _npgsqlEfContext.Roles.ToListAsync();
			// Calls are made only where the selection and current membership differ. With roles A,
			// B and C, a user in A and B, and a selection of "B,C", A is removed, B is kept and C
			// is added. Names that match no role are ignored.
			foreach (var role in roles)
			{
				if (roleNames.Length == 0 || !roleNames.Contains(role.Name!))
				{
					if (userRoles.Contains(role.Name!))
					{
						await _userManager.RemoveFromRoleAsync(user, role.Name!);
					}
				}
				else
				{
					if (!userRoles.Contains(role.Name!))
					{
						await _userManager.AddToRoleAsync(user, role.Name!);
					}
				}
			}
			return RedirectToAction("Details", new { id });
		}
		var roleList = await _npgsqlEfContext.Roles.ToListAsync();
		model.Roles = new RoleModel[roleList.Count];
		for (var i = 0; i < roleList.Count; i++)
		{
			model.Roles[i] = new RoleModel(roleList[i].Name!, false);
		}

		// A failed bind sends the user back to the edit form, which reloads its data from the
		// database.
		return RedirectToAction("Edit", new { id });
	}

	private async Task HandleGoogleLoginChanges(ApplicationUser user, string? newGoogleEmail)
	{
		var existingLogins = await _userManager.GetLoginsAsync(user);
		// Only the first Google login found is considered.
		var currentGoogleLogin = existingLogins.FirstOrDefault(l => l.LoginProvider == "Google");

		// A blank or whitespace email removes the current Google login; if there is none, nothing
		// happens.
		if (string.IsNullOrWhiteSpace(newGoogleEmail))
		{
			if (currentGoogleLogin != null)
				await _userManager.RemoveLoginAsync(user, currentGoogleLogin.LoginProvider, currentGoogleLogin.ProviderKey);
		}
		else
		{
			// A user with no Google login yet simply gets one added with the new email as its key.
			if (currentGoogleLogin == null)
			{
				var newLogin = new UserLoginInfo("Google", newGoogleEmail, "Google");
				await _userManager.AddLoginAsync(user, newLogin);
			}
			else if (currentGoogleLogin.ProviderKey != newGoogleEmail)
			{
				// The old login is removed once the new one is added, so only one Google login
				// is kept per user, and the old one stays when the new email is taken.
				var newLogin = new UserLoginInfo("Google", newGoogleEmail, "Google");
				if ((await _userManager.AddLoginAsync(user, newLogin)).Succeeded)
				{
					await _userManager.RemoveLoginAsync(user, currentGoogleLogin.LoginProvider, currentGoogleLogin.ProviderKey);
				}
			}
		}
	}
}
