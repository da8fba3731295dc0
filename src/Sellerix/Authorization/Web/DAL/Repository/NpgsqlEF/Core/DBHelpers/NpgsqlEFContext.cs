/*
 * Identity database context that uses the custom user and user-role types and wires their two
 * navigations over the Identity join table.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Sellerix.Authorization.Web.DAL.Models.Core;

namespace Sellerix.Authorization.Web.DAL.Repository.NpgsqlEF.Core.DBHelpers;

public class NpgsqlEFContext(DbContextOptions<NpgsqlEFContext> options)
	: IdentityDbContext<ApplicationUser, IdentityRole, string, IdentityUserClaim<string>, ApplicationUserRole,
		IdentityUserLogin<string>, IdentityRoleClaim<string>, IdentityUserToken<string>>(options)
{
	protected override void OnModelCreating(ModelBuilder builder)
	{
		// The base call must come first, because it maps the Identity tables and keys that the two
		// relations below refine.
		base.OnModelCreating(builder);
		builder.Entity<ApplicationUser>().HasMany(u => u.UserRoles).WithOne().HasForeignKey(ur => ur.UserId).IsRequired();
		builder.Entity<ApplicationUserRole>().HasOne(ur => ur.Role).WithMany().HasForeignKey(ur => ur.RoleId).IsRequired();
	}
}
