using System.Net;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Sellerix.Authorization.Web.DAL.Models.Core;

namespace Security.Tests;

/// <summary>
/// The program as it starts, on its own PostgreSQL database; each test makes accounts with names of its own.
/// </summary>
public class App : WebApplicationFactory<Program>
{
	public const string AdminEmail = "admin@example.com", AdminPassword = "Admin#2026", Password = "Pass#word1";

	protected override void ConfigureWebHost(IWebHostBuilder builder) =>
		builder.UseSetting("ConnectionStrings:DefaultConnection", "Host=localhost;Database=security_test;Username=postgres;Password=postgres");

	public async Task<ApplicationUser> NewUser(string name, string[] roles, string? googleEmail = null)
	{
		using var scope = Services.CreateScope();
		var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
		var user = new ApplicationUser { UserName = name, Email = name };
		await users.CreateAsync(user, Password);
		await users.AddToRolesAsync(user, roles);
		if (googleEmail != null)
		{
			await users.AddLoginAsync(user, new UserLoginInfo("Google", googleEmail, "Google"));
		}
		return user;
	}

	/// <summary>
	/// Runs a call on a UserManager of a scope of its own, so that it reads what is stored now.
	/// </summary>
	public async Task<T> Users<T>(Func<UserManager<ApplicationUser>, Task<T>> call)
	{
		using var scope = Services.CreateScope();
		return await call(scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>());
	}

	/// <summary>
	/// A client signed in through the Identity login page.
	/// </summary>
	public async Task<HttpClient> SignIn(string email, string password)
	{
		var client = CreateClient();
		await Submit(client, "/Identity/Account/Login", ("Input.Email", email), ("Input.Password", password));
		return client;
	}

	/// <summary>
	/// Where a sign-in through the login page ends: the grid for an administrator, the Lockout page
	/// for a locked account, the login page again for a wrong password.
	/// </summary>
	public async Task<string> SignInEndsOn(string email, string password) =>
		PathOf(await Submit(CreateClient(), "/Identity/Account/Login", ("Input.Email", email), ("Input.Password", password)));

	/// <summary>
	/// Opens the page and posts its form, with the page's anti-forgery token, to the form's action
	/// (or back to the page); the answer is the page the redirects end on.
	/// </summary>
	public static async Task<HttpResponseMessage> Submit(HttpClient client, string page, params (string Name, string Value)[] fields)
	{
		var html = await client.GetStringAsync(page);
		var token = Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
		var action = Regex.Match(html, "<form action=\"([^\"]+)\"");
		var form = fields.Append(("__RequestVerificationToken", token)).Select(f => KeyValuePair.Create(f.Item1, f.Item2));
		return await client.PostAsync(action.Success ? WebUtility.HtmlDecode(action.Groups[1].Value) : page, new FormUrlEncodedContent(form));
	}

	public static string PathOf(HttpResponseMessage response) => response.RequestMessage!.RequestUri!.AbsolutePath;
}
