/*
 * User-role link that can also navigate to the role it names.
 */
using Microsoft.AspNetCore.Identity;

namespace Sellerix.Authorization.Web.DAL.Models.Core;

public class ApplicationUserRole : IdentityUserRole<string>
{
	public virtual IdentityRole Role { get; set; } = null!;
}
