namespace LordeTro.Signatures.Common.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx: the templates EMailSignatureConfigurator fills.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                return _resourceManager ?? (_resourceManager = new ResourceManager(
                    "LordeTro.Signatures.Common.Properties.Resources", typeof(Resources).Assembly));
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>The html element with the VML and Office namespaces.</summary>
        internal static string htmlTags
        {
            get { return ResourceManager.GetString("htmlTags", Culture); }
        }

        /// <summary>The head element with the Office meta tags, the link to {{{FileName}}}_files/filelist.xml and the VML behaviour.</summary>
        internal static string headTags
        {
            get { return ResourceManager.GetString("headTags", Culture); }
        }

        /// <summary>A VML shape for Office with a plain img fallback.</summary>
        internal static string ImageTemplate
        {
            get { return ResourceManager.GetString("ImageTemplate", Culture); }
        }

        /// <summary>A plain img for the web browser control preview.</summary>
        internal static string WebBrowserControlImageTemplate
        {
            get { return ResourceManager.GetString("WebBrowserControlImageTemplate", Culture); }
        }

        /// <summary>filelist.xml of the signature folder, CRLF line ends, closing tag on the last line.</summary>
        internal static string filelist
        {
            get { return ResourceManager.GetString("filelist", Culture); }
        }
    }
}
