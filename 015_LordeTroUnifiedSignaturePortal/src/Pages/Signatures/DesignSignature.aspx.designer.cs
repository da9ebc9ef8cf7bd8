namespace LordeTro.UnifiedSignature.Portal.Pages.Signatures
{
    public partial class DesignSignature
    {
        protected global::System.Web.UI.WebControls.Label lblSignatureName;

        protected global::System.Web.UI.WebControls.Label lblSignatureLanguage;

        protected global::System.Web.UI.WebControls.Image imgUsedForNewEMails;

        protected global::System.Web.UI.WebControls.Image imgUsedForReplies;

        protected global::System.Web.UI.WebControls.Image imgAutoConfigure;

        protected global::System.Web.UI.WebControls.ListBox lbGroups;

        protected global::System.Web.UI.WebControls.Image imgIsPublished;

        protected global::System.Web.UI.WebControls.Button btnUpdateSignature;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Label lblError;

        protected global::System.Web.UI.WebControls.HiddenField hfHtmlContent;

        protected global::System.Web.UI.WebControls.HiddenField hfHtmlContentExport;

        protected global::System.Web.UI.WebControls.HiddenField hfApplicationName;
    }
}
