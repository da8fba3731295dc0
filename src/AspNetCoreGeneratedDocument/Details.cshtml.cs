/*
 * Renders an administration page showing one user's details: id, name, email, roles, lock status
 * and Google login status, followed by a row of action buttons. ExecuteAsync writes the markup in
 * order, reading the UserModel plus the ViewBag values IsLocked, LockoutEnd, HasGoogleLogin and
 * GoogleEmail, then calls Links to add the navigation, edit and lock/unlock controls. It also
 * stores a breadcrumb in ViewBag.SubHeader for later rendering. The lock/unlock forms post to the
 * Account controller's actions in the Administration area, and they are left out when the shown
 * user has the viewer's own name.
 */
#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Areas_Administration_Views_ManageUser_Details), @"mvc.1.0.view", @"/Areas/Administration/Views/ManageUser/Details.cshtml")]

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Cors;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Sellerix.JqGrid;
    using Sellerix.Paginator;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Identity;
    using Sellerix.Authorization.Web.Area.Areas.Administration.Controllers;
    using Microsoft.AspNetCore.Http.Features;
    using Sellerix.Authorization.Web.Area.Areas.Administration.Models;
    using Microsoft.AspNetCore.StaticFiles;
    using Microsoft.Extensions.FileProviders;
    #line 1 "/Areas/Administration/Views/ManageUser/Details.cshtml"
    using Sellerix.Authorization.Web.Area.Areas.Administration.Models;

    #line default
    #line hidden
    #line 2 "/Areas/Administration/Views/ManageUser/Details.cshtml"

    #line default
    #line hidden

    #line 3 "/Areas/Administration/Views/ManageUser/Details.cshtml"
    using Sellerix.Paginator;

    #line default
    #line hidden

    #nullable restore
    // Ties this page class to its view path so the Razor runtime can find it as the Details view
    // of ManageUser.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/Administration/Views/ManageUser/Details.cshtml")]
    #nullable disable
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_Administration_Views_ManageUser_Details : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<UserModel>
    {
        #line hidden
        /// <summary>
        /// These helpers are filled in by the view engine before ExecuteAsync runs, so they are
        /// only usable during rendering.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<UserModel> Html { get; private set; }
        #line hidden

        #line default
        #line hidden
        /// <summary>
        /// Writes the page top to bottom in one pass; output order matches the statement order, so
        /// moving a Write or WriteLiteral moves that markup on the page.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\n");
#nullable restore
#line 1 "/Areas/Administration/Views/ManageUser/Details.cshtml"

    // Builds the breadcrumb as HTML content, so the link markup stays intact while the appended
    // text is encoded.
    var subHeader = new HtmlContentBuilder();
    subHeader.AppendHtml(Html.ActionLink("Manage users", "Index", "ManageUser"));
    // Append encodes plain text, so for a user named "alice" the breadcrumb reads "Manage users /
    // alice", and any markup characters in a name show as text rather than becoming HTML.
    subHeader.Append(" / " + Model.Name);
    // Stored in ViewBag rather than written here, so the breadcrumb appears wherever other
    // rendering code reads SubHeader.
    ViewBag.SubHeader = subHeader;

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
<hr />

<div class=""container"">
    <dl class=""row"">
        <dt class=""col-sm-3"">");
            // Each row pairs the property's display name (from its metadata) with its formatted
            // value, using the dt/dd grid of the surrounding dl.
            Write(Html.DisplayNameFor(model => model.Id));
            WriteLiteral("</dt>\n        <dd class=\"col-sm-9\">");
            Write(Html.DisplayFor(model => model.Id));
            WriteLiteral("</dd>\n\n        <dt class=\"col-sm-3\">");
            Write(Html.DisplayNameFor(model => model.Name));
            WriteLiteral("</dt>\n        <dd class=\"col-sm-9\">");
            Write(Html.DisplayFor(model => model.Name));
            WriteLiteral("</dd>\n\n        <dt class=\"col-sm-3\">");
            Write(Html.DisplayNameFor(model => model.Email));
            WriteLiteral("</dt>\n        <dd class=\"col-sm-9\">");
            Write(Html.DisplayFor(model => model.Email));
            WriteLiteral("</dd>\n\n        <dt class=\"col-sm-3\">");
            Write(Html.DisplayNameFor(model => model.Roles));
            WriteLiteral("</dt>\n        <dd class=\"col-sm-9\">");
            // The label comes from Roles but the value shown is RolesStr, so the roles appear as
            // that single string property.
            Write(Html.DisplayFor(model => model.RolesStr));
            WriteLiteral("</dd>\n\n        <dt class=\"col-sm-3\">Account Status</dt>\n        <dd class=\"c" +
                "ol-sm-9\">\n");
#nullable restore
#line 35 "/Areas/Administration/Views/ManageUser/Details.cshtml"
             // ViewBag is dynamic, so IsLocked must be set to a bool before rendering; a missing
             // value cannot be converted to bool here and fails at runtime.
             if (ViewBag.IsLocked)
            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                <span class=\"badge badge-danger\">Locked</span>\n");
#nullable restore
#line 37 "/Areas/Administration/Views/ManageUser/Details.cshtml"
                // The lockout end line is optional: a locked user with no LockoutEnd still gets
                // the Locked badge and warning, just without a date.
                if (ViewBag.LockoutEnd != null)
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <br />\n                    <small class=\"text-muted\">Locked until: <" +
                "strong>");
#nullable restore
#line 39 "/Areas/Administration/Views/ManageUser/Details.cshtml"
                                                                     // Write encodes the value's text, so whatever object
                                                                     // LockoutEnd holds is shown through its string form.
                                                                     Write(ViewBag.LockoutEnd);

#line default
#line hidden
#nullable disable
            WriteLiteral("</strong></small>\n");
#nullable restore
#line 40 "/Areas/Administration/Views/ManageUser/Details.cshtml"
                }

#line default
#line hidden
#nullable disable
            // This warning follows the optional date, so it appears for every locked user.
            WriteLiteral(@"                <br />
                <small class=""text-warning"">
                    <i class=""fas fa-lock""></i> 
                    This user account is locked and cannot login.
                </small>
");
#nullable restore
#line 45 "/Areas/Administration/Views/ManageUser/Details.cshtml"
            }
            else
            {

#line default
#line hidden
#nullable disable
            // The not-locked branch shows an Active badge with no date or further controls.
            WriteLiteral("                <span class=\"badge badge-success\">Active</span>\n                <" +
                "br />\n                <small class=\"text-muted\">User can login normally</small>\n");
#nullable restore
#line 50 "/Areas/Administration/Views/ManageUser/Details.cshtml"
            }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"        </dd>

        <dt class=""col-sm-3"">Google Login</dt>
        <dd class=""col-sm-9"">
");
#nullable restore
#line 54 "/Areas/Administration/Views/ManageUser/Details.cshtml"
             // Like IsLocked, HasGoogleLogin must be a bool in ViewBag; the Google email is only
             // read inside the true branch.
             if (ViewBag.HasGoogleLogin)
            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                <span class=\"badge badge-success\">Enabled</span>\n                <" +
                "br />\n                <small class=\"text-muted\">Google Email: <strong>");
#nullable restore
#line 56 "/Areas/Administration/Views/ManageUser/Details.cshtml"
                                                                             // GoogleEmail is encoded on output; if it is absent
                                                                             // the strong tag is simply left empty.
                                                                             Write(ViewBag.GoogleEmail);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</strong></small>
                <br />
                <small class=""text-info"">
                    <i class=""fas fa-info-circle""></i> 
                    This user can login using Google OAuth with the email above.
                </small>
");
#nullable restore
#line 61 "/Areas/Administration/Views/ManageUser/Details.cshtml"
            }
            else
            {

#line default
#line hidden
#nullable disable
            // The not-configured branch points the admin to the edit page, since Google login is
            // set up there and not here.
            WriteLiteral(@"                <span class=""badge badge-secondary"">Not configured</span>
                <br />
                <small class=""text-muted"">User cannot login with Google</small>
                <br />
                <small class=""text-info"">
                    <i class=""fas fa-edit""></i> 
                    <a href=""");
#nullable restore
#line 67 "/Areas/Administration/Views/ManageUser/Details.cshtml"
                                 // Url.Action with only an action name keeps the current
                                 // controller, so this links to the same controller's Edit with
                                 // the user's id.
                                 Write(Url.Action("Edit", new {id = Model.Id}));

#line default
#line hidden
#nullable disable
            WriteLiteral("\">Edit user</a> to enable Google login.\n                </small>\n");
#nullable restore
#line 69 "/Areas/Administration/Views/ManageUser/Details.cshtml"
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("        </dd>\n    </dl>\n</div>\n\n");
#nullable restore
#line 74 "/Areas/Administration/Views/ManageUser/Details.cshtml"
// Passes the shown user's name so Links can decide whether to offer lock controls.
Links(Model.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral("\n");
        }

        /// <summary>
        /// Writes the bottom button row; the name argument is compared with the signed-in user's
        /// name to hide lock controls for one's own account.
        /// </summary>
        private void Links(string name)
        {
            WriteLiteral(@"        <hr/>
        <div class=""container"">
            <div class=""row"">
                <div class=""col-3"">
                    ");
            // The null argument means no extra route values; the anonymous object becomes the
            // link's class attribute, styling it as a full-width button.
            Write(Html.ActionLink("‹ manage users", "Index", "ManageUser", null, new {@class = "btn btn-block btn-primary"}));
            WriteLiteral(@"
                </div>
                <div class=""col-1"">
                    <a href=""");
            // Same Edit target as the Google hint above, built from Model.Id rather than from the
            // name parameter.
            Write(Url.Action("Edit", new {id = Model.Id}));
            WriteLiteral("\" class=\"btn btn-warning material-icons\" title=\"Edit\"><i class=\"\">edit</i></a>\n                </div>\n                \n");
#nullable restore
#line 88 "/Areas/Administration/Views/ManageUser/Details.cshtml"
                 // Exact, case-sensitive string comparison; name must not be null or Equals
                 // throws. When the names differ, lock and unlock controls are shown.
                 if (!name.Equals(User.Identity.Name))
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <div class=\"col-2\">\n");
#nullable restore
#line 90 "/Areas/Administration/Views/ManageUser/Details.cshtml"
                        // Picks exactly one form: Unlock for locked users, Lock otherwise,
                        // mirroring the status shown above.
                        if (ViewBag.IsLocked)
                        {
                            // Disposing the form at the end of the using block writes the closing
                            // form tag, so the token and button must be written inside it; userId
                            // and area go into the POST URL.
                            using (Html.BeginForm("UnlockUser", "Account", new {userId = Model.Id, area = "Administration"}, FormMethod.Post))
                            {
                                // Adds the hidden antiforgery field so the receiving action can
                                // validate the post.
                                Write(Html.AntiForgeryToken());

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                <button type=""submit"" class=""btn btn-success btn-block"" onclick=""return confirm('Are you sure you want to unlock this user?')"" title=""Unlock User"">
                                    <i class=""fas fa-unlock""></i> Unlock
                                </button>
");
#nullable restore
#line 95 "/Areas/Administration/Views/ManageUser/Details.cshtml"
                            }
                        }
                        else
                        {
                            // Same structure as the unlock form but posting to LockUser; the
                            // button's confirm dialog cancels the submit when the admin declines.
                            using (Html.BeginForm("LockUser", "Account", new {userId = Model.Id, area = "Administration"}, FormMethod.Post))
                            {
                                Write(Html.AntiForgeryToken());

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                <button type=""submit"" class=""btn btn-danger btn-block"" onclick=""return confirm('Are you sure you want to lock this user? They will not be able to login until unlocked.')"" title=""Lock User"">
                                    <i class=""fas fa-lock""></i> Lock
                                </button>
");
#nullable restore
#line 100 "/Areas/Administration/Views/ManageUser/Details.cshtml"
                            }
                        }

#line default
#line hidden
#nullable disable
            // Closes the column opened only for other users, so this stays inside the name check
            // to keep the div tags balanced.
            WriteLiteral("                    </div>\n");
#nullable restore
#line 101 "/Areas/Administration/Views/ManageUser/Details.cshtml"
                }

#line default
#line hidden
#nullable disable
            WriteLiteral("            </div>\n        </div>\n");
        }
    }
}
#pragma warning restore 1591
