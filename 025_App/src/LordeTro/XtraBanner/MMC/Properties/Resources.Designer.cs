// The strongly typed accessor of Resources.resx (ResGen shape): the members the snap-in's files read.
namespace LordeTro.XtraBanner.MMC.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("LordeTro.XtraBanner.MMC.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ActionEllipsis {
            get { return ResourceManager.GetString("ActionEllipsis", resourceCulture); }
        }

        internal static string BUTTON_CANCEL {
            get { return ResourceManager.GetString("BUTTON_CANCEL", resourceCulture); }
        }

        internal static string BUTTON_OK {
            get { return ResourceManager.GetString("BUTTON_OK", resourceCulture); }
        }

        internal static string Campaign {
            get { return ResourceManager.GetString("Campaign", resourceCulture); }
        }

        internal static string CancelButtonText {
            get { return ResourceManager.GetString("CancelButtonText", resourceCulture); }
        }

        internal static string CancelText {
            get { return ResourceManager.GetString("CancelText", resourceCulture); }
        }

        internal static string ClientInformationDescription {
            get { return ResourceManager.GetString("ClientInformationDescription", resourceCulture); }
        }

        internal static string ConfirmUnresolvedRecipients {
            get { return ResourceManager.GetString("ConfirmUnresolvedRecipients", resourceCulture); }
        }

        internal static string ConnectDescription {
            get { return ResourceManager.GetString("ConnectDescription", resourceCulture); }
        }

        internal static string ConnectingToWebServices {
            get { return ResourceManager.GetString("ConnectingToWebServices", resourceCulture); }
        }

        internal static string EmptyGlobalSecuritySettings {
            get { return ResourceManager.GetString("EmptyGlobalSecuritySettings", resourceCulture); }
        }

        internal static string EmptyViewText {
            get { return ResourceManager.GetString("EmptyViewText", resourceCulture); }
        }

        internal static string EmptyViewTitle {
            get { return ResourceManager.GetString("EmptyViewTitle", resourceCulture); }
        }

        internal static string ErrorInitializingScope {
            get { return ResourceManager.GetString("ErrorInitializingScope", resourceCulture); }
        }

        internal static string ErrorWhileSettingUpSelectRuleFormView {
            get { return ResourceManager.GetString("ErrorWhileSettingUpSelectRuleFormView", resourceCulture); }
        }

        internal static string GeneralSettingsDescription {
            get { return ResourceManager.GetString("GeneralSettingsDescription", resourceCulture); }
        }

        internal static string Hit_Pic {
            get { return ResourceManager.GetString("Hit_Pic", resourceCulture); }
        }

        internal static string Hit_SAVE {
            get { return ResourceManager.GetString("Hit_SAVE", resourceCulture); }
        }

        internal static string InvalidAddressStatus {
            get { return ResourceManager.GetString("InvalidAddressStatus", resourceCulture); }
        }

        internal static string InvalidLicense {
            get { return ResourceManager.GetString("InvalidLicense", resourceCulture); }
        }

        internal static string InvalidLicenseMessage {
            get { return ResourceManager.GetString("InvalidLicenseMessage", resourceCulture); }
        }

        internal static string InvalidProductConfigurationPleaseReinstall {
            get { return ResourceManager.GetString("InvalidProductConfigurationPleaseReinstall", resourceCulture); }
        }

        internal static string LOAD_FAILED {
            get { return ResourceManager.GetString("LOAD_FAILED", resourceCulture); }
        }

        internal static string LicenseDescription {
            get { return ResourceManager.GetString("LicenseDescription", resourceCulture); }
        }

        internal static string LoadingLicense {
            get { return ResourceManager.GetString("LoadingLicense", resourceCulture); }
        }

        internal static string LoadingSites {
            get { return ResourceManager.GetString("LoadingSites", resourceCulture); }
        }

        internal static string LogMessageSeparator {
            get { return ResourceManager.GetString("LogMessageSeparator", resourceCulture); }
        }

        internal static string LogStackTraceSeparator {
            get { return ResourceManager.GetString("LogStackTraceSeparator", resourceCulture); }
        }

        internal static string MessageBoxCaption {
            get { return ResourceManager.GetString("MessageBoxCaption", resourceCulture); }
        }

        internal static string NewGroupName {
            get { return ResourceManager.GetString("NewGroupName", resourceCulture); }
        }

        internal static string NewUserName {
            get { return ResourceManager.GetString("NewUserName", resourceCulture); }
        }

        internal static string NoSiteLicense {
            get { return ResourceManager.GetString("NoSiteLicense", resourceCulture); }
        }

        internal static string NotConnectedSuffix {
            get { return ResourceManager.GetString("NotConnectedSuffix", resourceCulture); }
        }

        internal static string OkButtonText {
            get { return ResourceManager.GetString("OkButtonText", resourceCulture); }
        }

        internal static string OkText {
            get { return ResourceManager.GetString("OkText", resourceCulture); }
        }

        internal static string PastedStatusFormat {
            get { return ResourceManager.GetString("PastedStatusFormat", resourceCulture); }
        }

        internal static string PastingStatus {
            get { return ResourceManager.GetString("PastingStatus", resourceCulture); }
        }

        internal static string PerDay {
            get { return ResourceManager.GetString("PerDay", resourceCulture); }
        }

        internal static string PluginDescription {
            get { return ResourceManager.GetString("PluginDescription", resourceCulture); }
        }

        internal static string ProductIdentifier {
            get { return ResourceManager.GetString("ProductIdentifier", resourceCulture); }
        }

        internal static string RenameButtonText {
            get { return ResourceManager.GetString("RenameButtonText", resourceCulture); }
        }

        internal static string RenewLicenseFormCreated {
            get { return ResourceManager.GetString("RenewLicenseFormCreated", resourceCulture); }
        }

        internal static string RenewLicenseFound {
            get { return ResourceManager.GetString("RenewLicenseFound", resourceCulture); }
        }

        internal static string RenewLicenseInteractionCreated {
            get { return ResourceManager.GetString("RenewLicenseInteractionCreated", resourceCulture); }
        }

        internal static string RenewLicenseReadOnly {
            get { return ResourceManager.GetString("RenewLicenseReadOnly", resourceCulture); }
        }

        internal static string RenewLicenseStarted {
            get { return ResourceManager.GetString("RenewLicenseStarted", resourceCulture); }
        }

        internal static string ResetSecurityConfirmation {
            get { return ResourceManager.GetString("ResetSecurityConfirmation", resourceCulture); }
        }

        internal static string ResolvedStatus {
            get { return ResourceManager.GetString("ResolvedStatus", resourceCulture); }
        }

        internal static string RuleDescriptionLoadingError {
            get { return ResourceManager.GetString("RuleDescriptionLoadingError", resourceCulture); }
        }

        internal static string RulePermissionTitle {
            get { return ResourceManager.GetString("RulePermissionTitle", resourceCulture); }
        }

        internal static string SAVE_SUCCESSFULLY {
            get { return ResourceManager.GetString("SAVE_SUCCESSFULLY", resourceCulture); }
        }

        internal static string SecurityPermissionsTitle {
            get { return ResourceManager.GetString("SecurityPermissionsTitle", resourceCulture); }
        }

        internal static string SecuritySettingsDescription {
            get { return ResourceManager.GetString("SecuritySettingsDescription", resourceCulture); }
        }

        internal static string SelectUsersError {
            get { return ResourceManager.GetString("SelectUsersError", resourceCulture); }
        }

        internal static string SelectUsersLoadError {
            get { return ResourceManager.GetString("SelectUsersLoadError", resourceCulture); }
        }

        internal static string SelectionStatusFormat {
            get { return ResourceManager.GetString("SelectionStatusFormat", resourceCulture); }
        }

        internal static string ServerDisplayName {
            get { return ResourceManager.GetString("ServerDisplayName", resourceCulture); }
        }

        internal static string SiteDisplayName {
            get { return ResourceManager.GetString("SiteDisplayName", resourceCulture); }
        }

        internal static string SitesLicenseUnitName {
            get { return ResourceManager.GetString("SitesLicenseUnitName", resourceCulture); }
        }

        internal static string Status {
            get { return ResourceManager.GetString("Status", resourceCulture); }
        }

        internal static string TITLE_FORMAT {
            get { return ResourceManager.GetString("TITLE_FORMAT", resourceCulture); }
        }

        internal static string Title {
            get { return ResourceManager.GetString("Title", resourceCulture); }
        }

        internal static string Total {
            get { return ResourceManager.GetString("Total", resourceCulture); }
        }

        internal static string UnknownError {
            get { return ResourceManager.GetString("UnknownError", resourceCulture); }
        }

        internal static string UnresolvedStatus {
            get { return ResourceManager.GetString("UnresolvedStatus", resourceCulture); }
        }

        internal static string ValidatableMsg {
            get { return ResourceManager.GetString("ValidatableMsg", resourceCulture); }
        }

        internal static string XTBLicenseAdvancedCampaign {
            get { return ResourceManager.GetString("XTBLicenseAdvancedCampaign", resourceCulture); }
        }

        internal static string XTBLicenseAdvancedReporting {
            get { return ResourceManager.GetString("XTBLicenseAdvancedReporting", resourceCulture); }
        }

        internal static string XTBLicenseClientManager {
            get { return ResourceManager.GetString("XTBLicenseClientManager", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Add {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Add", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Add16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Add16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap AddIcon {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("AddIcon", resourceCulture); }
        }

        internal static System.Drawing.Bitmap AddRecipientImage {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("AddRecipientImage", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Delete {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Delete", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Delete16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Delete16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Group {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Group", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Group16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Group16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Image_NoImage {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Image_NoImage", resourceCulture); }
        }

        internal static System.Drawing.Bitmap RecipientTypeImages {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("RecipientTypeImages", resourceCulture); }
        }

        internal static System.Drawing.Bitmap RemoveIcon {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("RemoveIcon", resourceCulture); }
        }

        internal static System.Drawing.Bitmap RemoveImage {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("RemoveImage", resourceCulture); }
        }

        internal static System.Drawing.Bitmap RenameImage {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("RenameImage", resourceCulture); }
        }

        internal static System.Drawing.Bitmap RuleIcon {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("RuleIcon", resourceCulture); }
        }

        internal static System.Drawing.Bitmap error {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("error", resourceCulture); }
        }

        internal static System.Drawing.Icon ProductIcon {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("ProductIcon", resourceCulture); }
        }

        internal static System.Drawing.Icon Signature_Icon {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("Signature_Icon", resourceCulture); }
        }

        internal static System.Drawing.Icon icon {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("icon", resourceCulture); }
        }
    }
}
