namespace LordeTro.UnifiedSignature.Portal.Pages.Signatures
{
    public partial class Signatures
    {
        protected global::System.Web.UI.WebControls.HyperLink hlAddProduct;

        protected global::System.Web.UI.WebControls.GridView gvSignatures;

        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
