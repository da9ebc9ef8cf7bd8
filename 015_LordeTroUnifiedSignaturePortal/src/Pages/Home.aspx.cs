/*
 * Redirects sessions without a login to Default.aspx. When a master page exists, it then shows the
 * menu panel, sets the headline to Home and fills the user label.
 */
namespace LordeTro.UnifiedSignature.Portal.Pages
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;

    public partial class Home : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsLoggedIn)
            {
                // IsLoggedIn was set during BasePage.OnPreLoad, which runs before this handler.
                Response.Redirect("~/Default.aspx");
            }

            if (this.Page.Master != null)
            {
                var pnlMenu = this.Page.Master.FindControl("pnlMasterMenu") as Panel;

                if (pnlMenu != null)
                {
                    pnlMenu.Visible = true;
                }

                var masterHeadline = this.Page.Master.FindControl("lblMasterHeadLine") as Label;
                if (masterHeadline != null)
                {
                    masterHeadline.Text = "Home";
                }

                // The identity helper may return null; the user label then keeps its markup text.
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
