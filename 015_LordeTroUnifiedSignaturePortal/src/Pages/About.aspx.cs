/*
 * Sends sessions without a login back to Default.aspx. When a master page exists, it then shows
 * the menu panel, sets the headline to About and writes the logon identity's name into the user
 * label.
 */
namespace LordeTro.UnifiedSignature.Portal.Pages
{
    using System;
    using System.Security.Principal;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public partial class About : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsLoggedIn)
            {
                // BasePage.OnPreLoad has already tried Connect, so IsLoggedIn reflects this
                // request's login attempt.
                Response.Redirect("~/Default.aspx");
            }

            if (Page.Master != null)
            {
                // Controls are looked up by ID and cast with as, so a master without one of them
                // skips that step instead of throwing.
                var pnlMenu = Page.Master.FindControl("pnlMasterMenu") as Panel;

                if (pnlMenu != null)
                {
                    pnlMenu.Visible = true;
                }

                var masterHeadline = Page.Master.FindControl("lblMasterHeadLine") as Label;

                if (masterHeadline != null)
                {
                    masterHeadline.Text = "About";
                }

                var context = HttpContext.Current;
                var identity = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(context.Request);
                if (identity != null)
                {
                    var lblUser = Page.Master.FindControl("lblUser") as Label;
                    if (lblUser != null)
                        lblUser.Text = string.Format("Logged-In as: {0}", identity.Name);
                }

            }

        }
    }

}
