namespace LordeTro.UnifiedSignature.PreviewPortal.Properties
{
    /// <summary>
    ///   The page scripts that have the browser control (013's InternetExplorerActiveXClient) configure
    ///   a signature. Slots: {0} user name (or the signature GUID), {1} signature GUID (or the custom
    ///   dictionary "key:value,..."), {2} log level, {3} service address, {4} service port,
    ///   {5} file transfer port, {6} delete existing signatures (true/false).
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
                    resourceMan = new global::System.Resources.ResourceManager("LordeTro.UnifiedSignature.PreviewPortal.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>Initializes the browser control and configures signature {1} for user {0}.</summary>
        internal static string ConfigureEmailSignature => ResourceManager.GetString("ConfigureEmailSignature");

        /// <summary>Initializes the browser control and configures signature {0} with the values {1}.</summary>
        internal static string ConfigureEmailSignatureCustomDictionary => ResourceManager.GetString("ConfigureEmailSignatureCustomDictionary");
    }
}
