// The string resource classes the forms name: LordeTro.Forms.Strings, FormsSR,
// Resources.Locale, Resources.LicensingStrings and Images.FormImages. Their resx files are not in
// the project, so each reads the one resx of the assembly (Properties/Resources.resx); an entry
// that resx does not hold reads as null.
using System.Drawing;

namespace LordeTro.Forms
{
    public static class Strings
    {
        public static string Browse { get { return Properties.Resources.ResourceManager.GetString("Browse"); } }
        public static string BtnSave { get { return Properties.Resources.ResourceManager.GetString("BtnSave"); } }
        public static string BtnCancel { get { return Properties.Resources.ResourceManager.GetString("BtnCancel"); } }
    }

    internal static class FormsSR
    {
        public static string CancelOperation { get { return Properties.Resources.ResourceManager.GetString("CancelOperation"); } }
        public static string OccurredLogPart { get { return Properties.Resources.ResourceManager.GetString("OccurredLogPart"); } }
        public static string AnErrorOccurred { get { return Properties.Resources.ResourceManager.GetString("AnErrorOccurred"); } }
        public static string OpenRed { get { return Properties.Resources.ResourceManager.GetString("OpenRed"); } }
    }
}

namespace LordeTro.Forms.Images
{
    public static class FormImages
    {
        public static Bitmap GreenButtonBackground { get { return (Bitmap)Properties.Resources.ResourceManager.GetObject("GreenButtonBackground"); } }
        public static Bitmap BlueButtonBackground { get { return (Bitmap)Properties.Resources.ResourceManager.GetObject("BlueButtonBackground"); } }
    }
}

namespace LordeTro.Forms.Resources
{
    internal static class Locale
    {
        private static string Get(string name)
        {
            return Properties.Resources.ResourceManager.GetString("Locale_" + name);
        }

        public static string FileFilterLicense { get { return Get("FileFilterLicense"); } }
        public static string ExFailedToLoadLicenseFile { get { return Get("ExFailedToLoadLicenseFile"); } }
        public static string ExNoLicenseKeyEntered { get { return Get("ExNoLicenseKeyEntered"); } }
        public static string LabelValidatingLicenseKey { get { return Get("LabelValidatingLicenseKey"); } }
        public static string LabelLicenseKeyStatus { get { return Get("LabelLicenseKeyStatus"); } }
        public static string ExInvalidLicenseKey { get { return Get("ExInvalidLicenseKey"); } }
        public static string ButtonRequestTrial { get { return Get("ButtonRequestTrial"); } }
        public static string ButtonRenew { get { return Get("ButtonRenew"); } }
        public static string Ok { get { return Get("Ok"); } }
    }

    internal static class LicensingStrings
    {
        private static string Get(string name)
        {
            return Properties.Resources.ResourceManager.GetString("LicensingStrings_" + name);
        }

        public static string EmailActivationRequestUrl { get { return Get("EmailActivationRequestUrl"); } }
        public static string UrlForActivation { get { return Get("UrlForActivation"); } }
        public static string LinkToVisitWebsiteForActivation { get { return Get("LinkToVisitWebsiteForActivation"); } }
        public static string LinkToEmailActvnCodeRequest { get { return Get("LinkToEmailActvnCodeRequest"); } }
        public static string LinkCopyCodeToClipboard { get { return Get("LinkCopyCodeToClipboard"); } }
        public static string DefaultFontName { get { return Get("DefaultFontName"); } }
        public static string RequestForActivationCode { get { return Get("RequestForActivationCode"); } }
        public static string WhenActivationCodeIsArrived { get { return Get("WhenActivationCodeIsArrived"); } }
        public static string WhileWaitingForActivationCode { get { return Get("WhileWaitingForActivationCode"); } }
        public static string ToCancelActivation { get { return Get("ToCancelActivation"); } }
        public static string ButtonBack { get { return Get("ButtonBack"); } }
        public static string ButtonCaptionViewHelp { get { return Get("ButtonCaptionViewHelp"); } }
        public static string RequestActivationCode { get { return Get("RequestActivationCode"); } }
    }
}
