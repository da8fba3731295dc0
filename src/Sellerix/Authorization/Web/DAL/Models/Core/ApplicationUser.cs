/*
 * Identity user that also exposes its role links for navigation in queries.
 */
using Microsoft.AspNetCore.Identity;

namespace Sellerix.Authorization.Web.DAL.Models.Core;

public class ApplicationUser : IdentityUser
{
	public virtual ICollection<ApplicationUserRole> UserRoles { get; set; } = [];
}
