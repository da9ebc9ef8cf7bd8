/*
 * Exposes two controls from the master markup through read-only properties so content pages can
 * reach the signature preview frame and the custom dictionary placeholder; Page_Load is empty.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace LordeTro.UnifiedSignature.PreviewPortal.Pages
{
    public partial class SiteMaster : MasterPage
    {
        private const string PageName = "SiteMaster - {0}";
        public HtmlControl SignaturePreviewFrame
        {
            get { return signaturePreviewFrame; }
        }

        public ContentPlaceHolder CustomDictionaryContntPlaceHolder
        {
            get { return customDictionaryContentPlaceHolder; }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
