/*
 * Guards the About page behind the session login flag, then fills the master page header with the
 * page title, shows the menu panel and displays the current Windows user's name.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.UI.WebControls;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.UnifiedSignature.PreviewPortal.Pages
{
    public class About : BasePage
    {
        private const string PageName = "About";

        protected void Page_Load(object sender, EventArgs e)
        {
            // IsLoggedIn reads session state that BasePage.OnPreLoad sets through Connect before
            // Page_Load runs; it is true only when service initialization finished within 30
            // seconds.
            if (!IsLoggedIn)
            {
                // This call sits outside the try, so anything it throws escapes the catch below.
                Response.Redirect("~/Default.aspx");
            }

            try
            {
                if (Page.Master != null)
                {
                    // set the page name in the master page header
                    var lblMasterHeadLine = Page.Master.FindControl("lblMasterHeadLine") as Label;
                    if (lblMasterHeadLine != null)
                        lblMasterHeadLine.Text = PageName;

                    var pnlMasterMenu = Page.Master.FindControl("pnlMasterMenu") as Panel;
                    if (pnlMasterMenu != null)
                        pnlMasterMenu.Visible = true;


                    // show the logged-in user information in the master page header
                    WindowsIdentity currentUser = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);
                    if (currentUser != null)
                    {
                        var lblUser = Page.Master.FindControl("lblUser") as Label;
                        if (lblUser != null)
                            lblUser.Text = string.Format("Logged-In as: {0}", currentUser.Name);
                    }
                }

            }
            catch (Exception ex)
            {
                // Header failures are logged with the prefix "About - Page_Load: " and then
                // swallowed, so the page still renders.
                Logger.Instance.WriteException(ex, string.Format("{0} - {1}", PageName, "Page_Load: "));
            }
        }
    }
}
