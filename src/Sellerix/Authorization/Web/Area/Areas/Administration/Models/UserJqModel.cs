namespace Sellerix.Authorization.Web.Area.Areas.Administration.Models;

/// <summary>
/// One row of the users grid; Status is "Active" or "Locked".
/// </summary>
public record UserJqModel(string Id, string UserName, List<string> Roles, string Status);
