/*
 * Drives the running program over HTTP, as the administrator and as fresh accounts. It checks that
 * anonymous and User-role clients are turned away, and that the grid, details, lock, create and
 * edit pages act on the stored accounts. Each test names its users with a random prefix, so tests
 * that share one database through the class fixture don't collide or see each other's rows.
 * Results are read back through a fresh UserManager scope, not through the pages.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Identity;
using static Security.Tests.App;

namespace Security.Tests;

public class JobTests(App app) : IClassFixture<App>
{
	/// <summary>
	/// Ten hex digits of a new Guid. Used as a name prefix, they keep one run's accounts apart from
	/// those that earlier runs left stored.
	/// </summary>
	private static string Unique() => Guid.NewGuid().ToString("N")[..10];

	[Fact]
	public async Task SignIn_AdminReachesTheGrid_AnonymousGoesToLogin_UserRoleIsRefused()
	{
		// A successful administrator sign-in returns to the root, which redirects to the grid.
		Assert.Equal("/Administration/ManageUser", await app.SignInEndsOn(AdminEmail, AdminPassword));
		// An anonymous request is challenged and redirected to the Identity login page.
		Assert.Equal("/Identity/Account/Login", PathOf(await app.CreateClient().GetAsync("/Administration/ManageUser")));
		var user = await app.NewUser($"{Unique()}@example.com", ["User"]);
		// A User-role account signs in, but the grid then refuses it and the client lands on
		// AccessDenied.
		Assert.Equal("/Identity/Account/AccessDenied", await app.SignInEndsOn(user.UserName!, Password));
	}

	[Fact]
	public async Task Index_CarriesTheGridSetToListAndEdit()
	{
		var html = await (await app.SignIn(AdminEmail, AdminPassword)).GetStringAsync("/Administration/ManageUser");
		// The index page renders grid settings into script. These strings pin the list and edit
		// URLs, 15 rows per page and sorting by UserName.
		Assert.Contains("url: \"/Administration/ManageUser/List\"", html);
		Assert.Contains("\"/Administration/ManageUser/Edit\" + \"/\" + id", html);
		Assert.Contains("rowNum: 15", html);
		Assert.Contains("sortname: \"UserName\"", html);
	}

	[Fact]
	public async Task List_FiltersSortsAndPagesUsers_LeavingOutTheSignedInOne()
	{
		// Three users share the prefix: a has two roles, b has one and is locked below, and c has
		// none. A filter on the prefix keeps every other account out of the results.
		var prefix = Unique();
		var a = await app.NewUser($"{prefix}a@example.com", ["User", "Admin"]);
		var b = await app.NewUser($"{prefix}b@example.com", ["User"]);
		await app.NewUser($"{prefix}c@example.com", []);
		// Locking goes straight through UserManager, so that only the listing is under test here.
		await app.Users(async users => await users.SetLockoutEndDateAsync((await users.FindByIdAsync(b.Id))!, DateTimeOffset.MaxValue));
		var admin = await app.SignIn(AdminEmail, AdminPassword);
		// Builds jqGrid's filters JSON with one contains rule on userName, escaped for the query
		// string.
		string Filter(string data) => Uri.EscapeDataString($"{{\"groupOp\":\"AND\",\"rules\":[{{\"field\":\"userName\",\"op\":\"cn\",\"data\":\"{data}\"}}]}}");
		var filters = Filter(prefix);

		async Task<JsonElement> List(string query) =>
			JsonDocument.Parse(await admin.GetStringAsync("/Administration/ManageUser/List?" + query)).RootElement;
		// Sums up each row as the letter after the prefix, the roles joined by commas, and the
		// status, for example "b:User:Locked".
		string Rows(JsonElement page) => string.Join(" ", page.GetProperty("rows").EnumerateArray().Select(row =>
			$"{row.GetProperty("userName").GetString()![prefix.Length]}:{string.Join(",", row.GetProperty("roles").EnumerateArray())}:{row.GetProperty("status")}"));

		// Descending by userName at two rows per page, page 1 holds c then b, and 3 records give
		// (3+2-1)/2 = 2 pages.
		var descending = await List($"_search=true&filters={filters}&sidx=userName&sord=desc&rows=2&page=1");
		Assert.Equal("c::Active b:User:Locked", Rows(descending));
		Assert.Equal((3, 2, 1), (descending.GetProperty("records").GetInt32(), descending.GetProperty("total").GetInt32(), descending.GetProperty("page").GetInt32()));
		var ascending = await List($"_search=true&filters={filters}&sidx=UserName&sord=asc&rows=2&page=1");
		// The sort column is matched whatever its case, so UserName sorts like userName, and a's
		// roles read Admin,User.
		Assert.Equal("a:Admin,User:Active b:User:Locked", Rows(ascending));
		Assert.Equal(a.Id, ascending.GetProperty("rows")[0].GetProperty("id").GetString());
		var second = await List($"_search=true&filters={filters}&sidx=userName&sord=asc&rows=2&page=2");
		// Page 2 of the ascending order holds only c.
		Assert.Equal(("c::Active", 2), (Rows(second), second.GetProperty("page").GetInt32()));

		// Filtering on the administrator's own name finds no record, because the signed-in user is
		// left out of the list.
		Assert.Equal(0, (await List($"_search=true&filters={Filter(AdminEmail)}&rows=2&page=1")).GetProperty("records").GetInt32());
	}

	[Fact]
	public async Task Details_ShowsTheUser_AndAnUnknownIdReturnsToTheGrid()
	{
		var google = $"{Unique()}@gmail.com";
		// The user has two roles and a Google login keyed by the Google email, and the details
		// page must show all of it.
		var user = await app.NewUser($"{Unique()}@example.com", ["User", "Admin"], google);
		var admin = await app.SignIn(AdminEmail, AdminPassword);
		var html = await admin.GetStringAsync($"/Administration/ManageUser/Details/{user.Id}");
		// Each string pins one part of the page: the id, the user name, the joined roles, the
		// status, the Google email and the lock form.
		foreach (var shown in new[] { user.Id, $">{user.UserName}</dd>", ">Admin, User</dd>", ">Active</span>", $"<strong>{google}</strong>", "LockUser" })
		{
			Assert.Contains(shown, html);
		}

		var own = await app.Users(users => users.FindByNameAsync(AdminEmail));
		// The details of one's own account offer no lock form.
		Assert.DoesNotContain("LockUser", await admin.GetStringAsync($"/Administration/ManageUser/Details/{own!.Id}"));
		// An unknown id leads back to the grid.
		Assert.Equal("/Administration/ManageUser", PathOf(await admin.GetAsync($"/Administration/ManageUser/Details/{Guid.NewGuid()}")));
	}

	[Fact]
	public async Task LockThenUnlock_ThroughTheDetailsPageForms()
	{
		var user = await app.NewUser($"{Unique()}@example.com", ["Admin"]);
		var admin = await app.SignIn(AdminEmail, AdminPassword);
		var details = $"/Administration/ManageUser/Details/{user.Id}";

		// Submit posts the first form on the page. For an active user that is the lock form, whose
		// action redirects back to these details.
		var locked = await Submit(admin, details);
		Assert.Equal(details, PathOf(locked));
		Assert.Contains(">Locked</span>", await locked.Content.ReadAsStringAsync());
		// Signing in to a locked account ends on Identity's Lockout page.
		Assert.Equal("/Identity/Account/Lockout", await app.SignInEndsOn(user.UserName!, Password));

		// Once the account is locked, the first form is the unlock form, so the same call unlocks
		// it.
		var unlocked = await Submit(admin, details);
		Assert.Contains(">Active</span>", await unlocked.Content.ReadAsStringAsync());
		Assert.Equal("/Administration/ManageUser", await app.SignInEndsOn(user.UserName!, Password));
	}

	[Fact]
	public async Task Create_WithTwoRolesAndAGoogleEmail()
	{
		var (name, google) = ($"{Unique()}@example.com", $"{Unique()}@gmail.com");
		var admin = await app.SignIn(AdminEmail, AdminPassword);
		// "Admin,,User" has an empty entry between the names. The test expects exactly the two
		// roles, so the empty name adds no role.
		var response = await Submit(admin, "/Administration/ManageUser/Create", ("Name", name), ("Email", name), ("Password", Password),
			("ConfirmPassword", Password), ("GoogleEmail", google), ("SelectedRoles", "Admin,,User"));

		Assert.Equal("/Administration/ManageUser", PathOf(response));
		var user = (await app.Users(users => users.FindByNameAsync(name)))!;
		Assert.Equal(["Admin", "User"], (await app.Users(users => users.GetRolesAsync(user))).Order());
		// The Google email is stored as the provider key of one Google login.
		Assert.Equal(google, Assert.Single(await app.Users(users => users.GetLoginsAsync(user))).ProviderKey);
		Assert.True(await app.Users(users => users.CheckPasswordAsync(user, Password)));
	}

	[Fact]
	public async Task Create_WithAMismatchedConfirmation_ShowsTheFormAndCreatesNothing()
	{
		var name = $"{Unique()}@example.com";
		var admin = await app.SignIn(AdminEmail, AdminPassword);
		// ConfirmPassword differs, so the Compare rule fails and the form comes back with its
		// message.
		var response = await Submit(admin, "/Administration/ManageUser/Create", ("Name", name), ("Email", name), ("Password", Password), ("ConfirmPassword", "Other#word1"));

		Assert.Equal("/Administration/ManageUser/Create", PathOf(response));
		Assert.Contains("do not match.</span>", await response.Content.ReadAsStringAsync());
		Assert.Null(await app.Users(users => users.FindByNameAsync(name)));
	}

	[Fact]
	public async Task Edit_ChangesRolesPasswordAndGoogleEmail()
	{
		var (user, google) = (await app.NewUser($"{Unique()}@example.com", ["User"], $"{Unique()}@gmail.com"), $"{Unique()}@gmail.com");
		var admin = await app.SignIn(AdminEmail, AdminPassword);
		var edit = $"/Administration/ManageUser/Edit/{user.Id}";
		// The edit form checks the boxes of the roles the user holds, and only those.
		var html = await admin.GetStringAsync(edit);
		Assert.Contains("value=\"User\" checked=\"checked\"", html);
		Assert.Contains("value=\"Admin\" />", html);

		// One post changes the password, the Google login and the roles together, replacing User
		// with Admin.
		var response = await Submit(admin, edit, ("NewPassword", "New#word2"), ("ConfirmNewPassword", "New#word2"), ("GoogleEmail", google), ("SelectedRoles", "Admin"));

		Assert.Equal($"/Administration/ManageUser/Details/{user.Id}", PathOf(response));
		Assert.Equal(["Admin"], await app.Users(users => users.GetRolesAsync(user)));
		// The old Google login is replaced, not added to: one login remains, with the new key.
		Assert.Equal(google, Assert.Single(await app.Users(users => users.GetLoginsAsync(user))).ProviderKey);
		// The new password works, and the Admin role lets the sign-in reach the grid.
		Assert.Equal("/Administration/ManageUser", await app.SignInEndsOn(user.UserName!, "New#word2"));

		// An empty Google email removes the login.
		await Submit(admin, edit, ("GoogleEmail", ""), ("SelectedRoles", "Admin"));
		Assert.Empty(await app.Users(users => users.GetLoginsAsync(user)));
	}

	[Fact]
	public async Task Edit_WithAMismatchedConfirmation_AWeakPassword_OrOfOnesOwnAccount_ChangesNothing()
	{
		var user = await app.NewUser($"{Unique()}@example.com", ["Admin"]);
		var admin = await app.SignIn(AdminEmail, AdminPassword);
		var edit = $"/Administration/ManageUser/Edit/{user.Id}";

		// With a mismatched confirmation the form is shown again, and the roles stay Admin, as
		// checked below.
		var response = await Submit(admin, edit, ("NewPassword", "New#word2"), ("ConfirmNewPassword", "Other#word2"), ("SelectedRoles", "User"));

		Assert.Equal(edit, PathOf(response));
		// A password too weak for Identity's rules is also refused, and the roles stay unchanged.
		Assert.Equal(edit, PathOf(await Submit(admin, edit, ("NewPassword", "weak"), ("ConfirmNewPassword", "weak"), ("SelectedRoles", "User"))));
		Assert.Equal(["Admin"], await app.Users(users => users.GetRolesAsync(user)));
		// The original password still signs in, so neither post changed it.
		Assert.Equal("/Administration/ManageUser", await app.SignInEndsOn(user.UserName!, Password));

		var own = (await app.Users(users => users.FindByNameAsync(AdminEmail)))!;
		// Posting no roles for one's own account leaves its Admin role in place.
		await Submit(admin, $"/Administration/ManageUser/Edit/{own.Id}", ("SelectedRoles", ""));
		Assert.Equal(["Admin"], await app.Users(users => users.GetRolesAsync(own)));
	}
}
