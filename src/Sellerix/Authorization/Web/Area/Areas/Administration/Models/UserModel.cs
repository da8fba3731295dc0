/*
 * Create form and details view of a user. One constructor fills id, name and email from the stored
 * user. RolesStr joins every role name in the list, selected or not, so Admin and User give
 * "Admin, User".
 */
using System.ComponentModel.DataAnnotations;
using Sellerix.Authorization.Web.DAL.Models.Core;

namespace Sellerix.Authorization.Web.Area.Areas.Administration.Models;

public class UserModel
{
	public UserModel()
	{
	}

	public UserModel(IList<RoleModel> roles)
	{
		Roles = roles;
	}

	public UserModel(ApplicationUser user, IList<RoleModel> roles) : this(roles)
	{
		Id = user.Id;
		Name = user.UserName;
		Email = user.Email;
	}

	public string? Id { get; set; }

	[Required]
	public string? Name { get; set; }

	[Required]
	public string? Email { get; set; }

	[Required]
	[DataType(DataType.Password)]
	public string? Password { get; set; }

	[Display(Name = "Confirm password")]
	[DataType(DataType.Password)]
	[Compare(nameof(Password))]
	public string? ConfirmPassword { get; set; }

	[Display(Name = "Google email")]
	public string? GoogleEmail { get; set; }

	/// <summary>
	/// The checked role names, comma-separated.
	/// </summary>
	public string? SelectedRoles { get; set; }

	public IList<RoleModel>? Roles { get; set; }

	/// <summary>
	/// Null Roles gives an empty string.
	/// </summary>
	public string RolesStr => string.Join(", ", Roles?.Select(r => r.Name) ?? []);
}
