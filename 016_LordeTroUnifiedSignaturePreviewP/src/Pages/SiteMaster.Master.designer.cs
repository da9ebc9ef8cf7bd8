using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace LordeTro.UnifiedSignature.PreviewPortal.Pages
{
    public partial class SiteMaster
    {
        protected ContentPlaceHolder HeadContentPlaceHolder;

        protected HtmlForm form1;

        protected Label lblMasterHeadLine;

        protected Label lblUser;

        protected Panel pnlMasterMenu;

        protected HyperLink hlMasterEmailSignatures;

        protected HyperLink hlAbout;

        protected HyperLink hlLogout;

        protected ContentPlaceHolder BodyContentPlaceHolder;

        protected ContentPlaceHolder customDictionaryContentPlaceHolder;

        protected ContentPlaceHolder PanelContentPlaceHolder;

        protected HtmlGenericControl signaturePreviewFrame; // Mono's System.Web has no HtmlIframe; it parses <iframe runat="server"> as this

        protected ContentPlaceHolder PanelErrorMessagePlaceHolder;
    }
}
