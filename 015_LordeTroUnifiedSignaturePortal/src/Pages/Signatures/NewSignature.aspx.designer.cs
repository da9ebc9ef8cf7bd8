namespace LordeTro.UnifiedSignature.Portal.Pages.Signatures
{
    public partial class NewSignature
    {
        protected global::AjaxControlToolkit.ToolkitScriptManager toolkitScriptManager;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender;
        protected global::System.Web.UI.WebControls.Panel pnlSignatureDetails;
        protected global::System.Web.UI.WebControls.Panel pnlSignatureCreationDetails;
        protected global::System.Web.UI.WebControls.TextBox txtSignatureName;
        protected global::System.Web.UI.WebControls.DropDownList ddlLanguages;
        protected global::System.Web.UI.WebControls.Panel pnlSignatureEdit;
        protected global::System.Web.UI.WebControls.Label lblSignatureName;
        protected global::System.Web.UI.WebControls.Label lblLanguage;
        protected global::System.Web.UI.WebControls.Button btnShowADGroups;
        protected global::System.Web.UI.WebControls.ListBox lbGroups;
        protected global::System.Web.UI.WebControls.CheckBox chkUsedForNewEmails;
        protected global::System.Web.UI.WebControls.CheckBox chkUsedForReply;
        protected global::System.Web.UI.WebControls.CheckBox chkAutoConfigure;
        protected global::System.Web.UI.WebControls.CheckBox chkEnforcePolicy;
        protected global::System.Web.UI.WebControls.Panel pnlIsPublished;
        protected global::System.Web.UI.WebControls.CheckBox chkPublished;
        protected global::System.Web.UI.WebControls.Panel pnlSignatureImages;
        protected global::System.Web.UI.WebControls.FileUpload fuSignatureFile;
        protected global::System.Web.UI.WebControls.Button btnUploadFile;
        protected global::System.Web.UI.WebControls.Panel pnlNewSignatureSubmit;
        protected global::System.Web.UI.WebControls.Button btnCreateNewSignature;
        protected global::System.Web.UI.WebControls.Button btnBackToSignaturesList;
        protected global::System.Web.UI.WebControls.Panel pnlUpdateSignatureSubmit;
        protected global::System.Web.UI.WebControls.HiddenField hfSignature;
        protected global::System.Web.UI.WebControls.Button btnSaveSignatureChanges;
        protected global::System.Web.UI.WebControls.Button btnUpdateExistingSignature;
        protected global::System.Web.UI.WebControls.Button btnBackToSignatureDetails;
        protected global::System.Web.UI.WebControls.Panel pnlShowImages;
        protected global::System.Web.UI.WebControls.PlaceHolder phShowUploadedImages;
        protected global::System.Web.UI.WebControls.Panel pnlMissingConfiguration;
        protected global::System.Web.UI.WebControls.HyperLink hlConfiguration;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.HiddenField hfImages;
        protected global::System.Web.UI.WebControls.HiddenField hfGroupSearch;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.UpdatePanel upPnlPopup;
        protected global::System.Web.UI.WebControls.TextBox txtGroupSearch;
        protected global::System.Web.UI.WebControls.Button btnSearchGroup;
        protected global::System.Web.UI.WebControls.Button btnClearResults;
        protected global::System.Web.UI.WebControls.Label lblGroupMembers;
        protected global::System.Web.UI.WebControls.GridView gvADGroups;
        protected global::System.Web.UI.WebControls.GridView gvGroupMembers;
        protected global::System.Web.UI.WebControls.ListBox lbChosenGroups;
        protected global::System.Web.UI.WebControls.Button btnRemoveGroups;
        protected global::System.Web.UI.WebControls.Button btnClearList;
        protected global::System.Web.UI.WebControls.Button btnClosePopup;
    }
}
