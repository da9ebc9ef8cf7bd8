namespace LordeTro.UnifiedSignature.PreviewPortal.Pages.Signatures
{
    public partial class SignatureDetails
    {
        protected global::System.Web.UI.WebControls.Label lblSignatureName;

        protected global::System.Web.UI.WebControls.Label lblSignatureLanguage;

        protected global::System.Web.UI.WebControls.Image imgUsedForNewEMails;

        protected global::System.Web.UI.WebControls.Image imgUsedForReplies;

        protected global::System.Web.UI.WebControls.Image imgAutoConfigure;

        protected global::System.Web.UI.WebControls.Image imgEnforcePolicy;

        protected global::System.Web.UI.WebControls.ListBox lbGroups;

        protected global::System.Web.UI.WebControls.Image imgIsPublished;

        protected global::System.Web.UI.WebControls.Table customValues;

        protected global::System.Web.UI.WebControls.Panel pnlComment;

        protected global::System.Web.UI.WebControls.Panel pnlPreviewSignature;

        protected global::System.Web.UI.WebControls.Button btnPreviewSignature;

        protected global::System.Web.UI.WebControls.Panel pnlConfigureSignature;

        protected global::System.Web.UI.WebControls.Button btnConfigureSignature;

        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
