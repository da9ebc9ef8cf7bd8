using LordeTro.Signatures.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Common.Models.Status;

namespace LordeTro.UnifiedSignature.Portal.Models
{
    /// <summary>
    /// Puts a placeholder dictionary in the service configuration as the default dictionary of a
    /// data source provider (the pages that edit it use LordeTro.UnifiedSignature.Portal.Models).
    /// </summary>
    internal static class DictionaryHandler
    {
        /// <summary>
        /// Sets <paramref name="userAttributes"/> as the default dictionary of the configuration's
        /// own provider and returns the configuration.
        /// </summary>
        public static UnifiedSignatureServiceConfiguration UpdateConfiguration(UnifiedSignatureServiceConfiguration configuration, DataSourceUserAttributes userAttributes)
        {
            SetDefaultDictionary(configuration, configuration.DataSourceProviderType, userAttributes);
            return configuration;
        }

        /// <summary>
        /// Sets <paramref name="userAttributes"/> as the default dictionary of
        /// <paramref name="dataSourceProviderType"/> in the service's configuration and saves it.
        /// </summary>
        public static UnifiedSignatureServiceOperationResponse UpdateConfiguration(DataSourceProviderType dataSourceProviderType, DataSourceUserAttributes userAttributes)
        {
            var actions = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions;
            var configuration = actions.GetUnifiedSignatureServiceConfiguration();
            SetDefaultDictionary(configuration, dataSourceProviderType, userAttributes);
            return actions.SetUnifiedSignatureServiceConfiguration(configuration);
        }

        private static void SetDefaultDictionary(UnifiedSignatureServiceConfiguration configuration, DataSourceProviderType dataSourceProviderType, DataSourceUserAttributes userAttributes)
        {
            switch (dataSourceProviderType)
            {
                case DataSourceProviderType.CustomDictionary:
                    configuration.CustomDictionaryDefaultDictionary = userAttributes;
                    break;
                case DataSourceProviderType.ActiveDirectory:
                case DataSourceProviderType.ActiveDirectoryPreloaded:
                    configuration.ActiveDirectoryDefaultDictionary = userAttributes;
                    break;
                case DataSourceProviderType.Database:
                case DataSourceProviderType.DatabasePreloaded:
                    configuration.DatabaseDefaultDictionary = userAttributes;
                    break;
                case DataSourceProviderType.MicrosoftOnline:
                case DataSourceProviderType.MicrosoftOnlinePreloaded:
                    configuration.MicrosoftOnlineDefaultDictionary = userAttributes;
                    break;
                default:
                    throw new System.ArgumentException(string.Format("Data source provider {0} has no dictionary.", dataSourceProviderType), nameof(dataSourceProviderType));
            }
        }
    }
}
