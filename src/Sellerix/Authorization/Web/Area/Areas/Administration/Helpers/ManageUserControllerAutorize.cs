using Microsoft.AspNetCore.Authorization;

namespace Sellerix.Authorization.Web.Area.Areas.Administration.Helpers;

/// <summary>
/// Admits signed-in users in the Admin role only.
/// </summary>
public class ManageUserControllerAutorize : AuthorizeAttribute
{
	public ManageUserControllerAutorize() => Roles = "Admin";
}
