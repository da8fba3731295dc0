/*
 * Configures PostgreSQL through Entity Framework Core as the Identity store with roles, plus MVC
 * controllers and Razor Pages. Before serving, it creates the schema if absent, the Admin and User
 * roles, and an Admin-role account named by Admin:Email with password Admin:Password, with its
 * email marked confirmed. Requests then pass through static files, including node_modules served
 * under /lib, then routing, authentication and authorization in that order. The root redirects to
 * the user administration grid.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.FileProviders;
using Sellerix.Authorization.Web.Area.Areas.Administration.Helpers;
using Sellerix.Authorization.Web.DAL.Models.Core;
using Sellerix.Authorization.Web.DAL.Repository.NpgsqlEF.Core.DBHelpers;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddDbContext<NpgsqlEFContext>(options => options.UseNpgsql(builder.Configuration.GetConnectionString("DefaultConnection")));
builder.Services.AddDefaultIdentity<ApplicationUser>().AddRoles<IdentityRole>().AddEntityFrameworkStores<NpgsqlEFContext>();
builder.Services.AddScoped<LogChanged>();
builder.Services.AddControllersWithViews();
// The Identity UI's own scripts and styles, in every environment.
builder.WebHost.UseStaticWebAssets();

var app = builder.Build();

// The schema, the roles and a first administrator, so that the administration can be reached.
using (var scope = app.Services.CreateScope())
{
	// EnsureCreated builds the tables from the model only when the database has none; it neither
	// applies migrations nor alters an existing schema.
	scope.ServiceProvider.GetRequiredService<NpgsqlEFContext>().Database.EnsureCreated();
	var roleManager = scope.ServiceProvider.GetRequiredService<RoleManager<IdentityRole>>();
	foreach (var role in new[] { "Admin", "User" })
	{
		if (!await roleManager.RoleExistsAsync(role))
		{
			await roleManager.CreateAsync(new IdentityRole(role));
		}
	}
	var userManager = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
	var email = app.Configuration["Admin:Email"]!;
	// Seeding runs on every start, so each step checks first, roles by name and the administrator
	// by user name, and a restart adds nothing twice.
	if (await userManager.FindByNameAsync(email) == null)
	{
		var admin = new ApplicationUser { UserName = email, Email = email, EmailConfirmed = true };
		await userManager.CreateAsync(admin, app.Configuration["Admin:Password"]!);
		await userManager.AddToRoleAsync(admin, "Admin");
	}
}

app.UseStaticFiles();
app.UseStaticFiles(new StaticFileOptions
{
	FileProvider = new PhysicalFileProvider(Path.Combine(app.Environment.ContentRootPath, "node_modules")),
	RequestPath = "/lib"
});
app.UseRouting();
// Authentication has to run before authorization so that the role check sees the signed-in user.
app.UseAuthentication();
app.UseAuthorization();
app.MapGet("/", () => Results.Redirect("/Administration/ManageUser"));
app.MapControllerRoute("areas", "{area:exists}/{controller}/{action=Index}/{id?}");
app.MapRazorPages();

app.Run();
