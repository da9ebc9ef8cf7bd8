/*
 * Exposes the master's server-side preview frame to content pages as an HtmlControl.
 */
namespace LordeTro.UnifiedSignature.Portal.Pages
{
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public partial class EmailSignaturePreviewMaster : MasterPage
    {
        public HtmlControl SignaturePreviewFrame
        {
            get { return signaturePreviewFrame; }
        }
    }

}
