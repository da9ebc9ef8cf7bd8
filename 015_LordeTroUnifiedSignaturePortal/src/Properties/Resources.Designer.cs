namespace LordeTro.UnifiedSignature.Portal
{
    /// <summary>
    ///   The portal's strings (Properties/Resources.resx): update check, licence and error messages.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("LordeTro.UnifiedSignature.Portal.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string CheckForUpdateUrlFormat => ResourceManager.GetString("CheckForUpdateUrlFormat");
        internal static string CheckForUpdateFoundHtmlFormat => ResourceManager.GetString("CheckForUpdateFoundHtmlFormat");
        internal static string CheckForUpdateNotFound => ResourceManager.GetString("CheckForUpdateNotFound");
        internal static string UnhandledErrorMessage => ResourceManager.GetString("UnhandledErrorMessage");
        internal static string LicenseSubmitSuccessMessage => ResourceManager.GetString("LicenseSubmitSuccessMessage");
        internal static string LicenseSubmitInvalidMessage => ResourceManager.GetString("LicenseSubmitInvalidMessage");
        internal static string RemoveModuleLicenseSuccessMessageFormat => ResourceManager.GetString("RemoveModuleLicenseSuccessMessageFormat");
        internal static string RemoveModuleLicenseFailMessageFormat => ResourceManager.GetString("RemoveModuleLicenseFailMessageFormat");
    }
}
