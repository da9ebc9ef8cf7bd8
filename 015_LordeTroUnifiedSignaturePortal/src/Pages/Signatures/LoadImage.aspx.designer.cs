namespace LordeTro.UnifiedSignature.Portal.Pages.Signatures
{
    public partial class LoadImage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Panel pnlNoImages;

        protected global::System.Web.UI.WebControls.ListView lvImages;

        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
