namespace Sellerix.Authorization.Web.Area.Areas.Administration.Helpers;

/// <summary>
/// Injected into the administration controllers; none of them calls a member of it yet.
/// </summary>
public class LogChanged;
