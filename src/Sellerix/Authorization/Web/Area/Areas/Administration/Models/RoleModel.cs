namespace Sellerix.Authorization.Web.Area.Areas.Administration.Models;

/// <summary>
/// A role's name and whether the user holds it (the form's checkbox state).
/// </summary>
public record RoleModel(string Name, bool Selected);
