namespace LordeTro.UnifiedSignature.Portal.Pages.Signatures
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

        protected global::System.Web.UI.WebControls.Panel pnlPreviewMessage;

        protected global::System.Web.UI.WebControls.Label lblPreviewMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl signaturePreviewFrame; // Mono's System.Web has no HtmlIframe; it parses <iframe runat="server"> as this

        protected global::System.Web.UI.WebControls.GridView gvSignatureFiles;

        protected global::System.Web.UI.WebControls.Button btnEditSignature;

        protected global::System.Web.UI.WebControls.Button btnRemoveSignature;

        protected global::System.Web.UI.WebControls.Button btnChangePublishmentStatus;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
