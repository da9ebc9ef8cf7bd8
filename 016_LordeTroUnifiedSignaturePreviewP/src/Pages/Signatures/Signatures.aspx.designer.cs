namespace LordeTro.UnifiedSignature.PreviewPortal.Pages.Signatures
{
    public partial class Signatures
    {
        protected global::System.Web.UI.WebControls.GridView gvSignatures;

        protected global::System.Web.UI.WebControls.Label lblError;

        public new SiteMaster Master
        {
            get
            {
                return ((SiteMaster)(base.Master));
            }
        }
    }
}
