/*
 * Edit form for an existing user: name, email, an optional new password with its confirmation, and
 * a Google email. Roles come both as a checkbox list and as the posted comma-separated names.
 */
using System.ComponentModel.DataAnnotations;

namespace Sellerix.Authorization.Web.Area.Areas.Administration.Models;

public class UserEditViewModel
{
	public UserEditViewModel()
	{
	}

	public UserEditViewModel(string name, string? email, IList<RoleModel> roles, string? googleEmail)
	{
		Name = name;
		Email = email;
		Roles = roles;
		GoogleEmail = googleEmail;
	}

	public string? Name { get; set; }

	public string? Email { get; set; }

	[Display(Name = "New password")]
	[DataType(DataType.Password)]
	public string? NewPassword { get; set; }

	/// <summary>
	/// Compare fails model validation when the two fields differ, so a mismatched confirmation is
	/// refused before anything changes.
	/// </summary>
	[Display(Name = "Confirm new password")]
	[DataType(DataType.Password)]
	[Compare(nameof(NewPassword))]
	public string? ConfirmNewPassword { get; set; }

	[Display(Name = "Google email")]
	public string? GoogleEmail { get; set; }

	/// <summary>
	/// The checked role names, comma-separated.
	/// </summary>
	public string? SelectedRoles { get; set; }

	public IList<RoleModel>? Roles { get; set; }
}
