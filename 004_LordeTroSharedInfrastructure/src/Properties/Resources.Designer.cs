namespace LordeTro.Shared.Infrastructure.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                return _resourceManager ?? (_resourceManager = new ResourceManager(
                    "LordeTro.Shared.Infrastructure.Properties.Resources", typeof(Resources).Assembly));
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string MESSAGE_CURRENT_VERSION
        {
            get { return ResourceManager.GetString("MESSAGE_CURRENT_VERSION", Culture); }
        }

        internal static string MESSAGE_CONNECTION_ERROR
        {
            get { return ResourceManager.GetString("MESSAGE_CONNECTION_ERROR", Culture); }
        }

        internal static string MESSAGE_REQUIRES_UPDATE
        {
            get { return ResourceManager.GetString("MESSAGE_REQUIRES_UPDATE", Culture); }
        }
    }
}
