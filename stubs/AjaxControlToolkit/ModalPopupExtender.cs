// Stand-in for AjaxControlToolkit.ModalPopupExtender (AjaxControlToolkit web control library).
// Shows the panel named by PopupControlID as a modal box over a dimmed page after Show(), and hides
// it after Hide(); the state is kept across postbacks, as the real extender's client state keeps it.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class ModalPopupExtender : Control
    {
        /// <summary>The control that opens the popup (the real extender opens it on the client).</summary>
        public string TargetControlID
        {
            get { return (string)ViewState["TargetControlID"] ?? string.Empty; }
            set { ViewState["TargetControlID"] = value; }
        }

        /// <summary>The panel shown as the popup.</summary>
        public string PopupControlID
        {
            get { return (string)ViewState["PopupControlID"] ?? string.Empty; }
            set { ViewState["PopupControlID"] = value; }
        }

        private bool IsShown
        {
            get { return ViewState["IsShown"] is bool shown && shown; }
            set { ViewState["IsShown"] = value; }
        }

        public void Show()
        {
            IsShown = true;
        }

        public void Hide()
        {
            IsShown = false;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            var popup = NamingContainer.FindControl(PopupControlID) as WebControl;
            if (popup == null)
                throw new InvalidOperationException(string.Format("ModalPopupExtender '{0}': PopupControlID '{1}' was not found.", ID, PopupControlID));

            if (IsShown)
            {
                popup.Style.Remove("display");
                popup.Style["position"] = "fixed";
                popup.Style["top"] = "5%";
                popup.Style["left"] = "10%";
                popup.Style["right"] = "10%";
                popup.Style["max-height"] = "90%";
                popup.Style["overflow"] = "auto";
                popup.Style["z-index"] = "10001";
                popup.Style["background"] = "#fff";
                popup.Style["border"] = "1px solid #666";
                popup.Style["padding"] = "10px";
            }
            else
            {
                popup.Style["display"] = "none";
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The dimmed background behind a shown popup.
            if (IsShown)
                writer.Write("<div style=\"position:fixed;top:0;left:0;right:0;bottom:0;background:rgba(0,0,0,0.4);z-index:10000\"></div>");
        }
    }
}
