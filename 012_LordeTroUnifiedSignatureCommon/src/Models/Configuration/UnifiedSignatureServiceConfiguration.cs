using System;
using System.CodeDom.Compiler;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;

namespace LordeTro.UnifiedSignature.Common.Models.Configuration
{
    /// <summary>
    ///     Representation of the configuration settings for the service
    /// </summary>
    [Serializable]
    public class UnifiedSignatureServiceConfiguration
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="UnifiedSignatureServiceConfiguration" /> class.
        /// </summary>
        public UnifiedSignatureServiceConfiguration()
        {
        }

        #region Global configuration properties

        /// <summary>
        ///     Gets or sets the type of the data source provider.
        /// </summary>
        /// <value>
        ///     The type of the data source provider.
        /// </value>
        public DataSourceProviderType DataSourceProviderType { get; set; }

        /// <summary>
        ///     Gets or sets the default data source user.
        /// </summary>
        /// <value>
        ///     The default data source user.
        /// </value>
        public string DataSourceUser { get; set; }

        /// <summary>
        ///     Gets or sets the default data source password.
        /// </summary>
        /// <value>
        ///     The default data source password.
        /// </value>
        public string DataSourcePassword { get; set; }

        /// <summary>
        ///     Gets or sets the maximum concurrent downloads.
        /// </summary>
        /// <value>
        ///     The maximum concurrent downloads.
        /// </value>
        public int MaximumConcurrentDownloads { get; set; }

        /// <summary>
        ///     Gets or sets the logging level.
        /// </summary>
        /// <value>
        ///     The logging level.
        /// </value>
        public EventSeverity LoggingLevel { get; set; }

        /// <summary>
        ///     The default data source provider dictionary property values used when generating the custom dictionaries.
        /// </summary>
        public DataSourceUserAttributes CustomDictionaryDefaultDictionary { get; set; }
        #endregion

        #region Database configuration properties

        /// <summary>
        ///     Gets or sets the database connection string.
        /// </summary>
        /// <value>
        ///     The database connection string.
        /// </value>
        public string DatabaseConnectionString { get; set; }

        /// <summary>
        ///     Gets or sets the database user exists command.
        /// </summary>
        /// <value>
        ///     The database user exists command.
        /// </value>
        public string DatabaseUserExistsCommand { get; set; }

        /// <summary>
        ///     Gets or sets the database user expired command.
        /// </summary>
        /// <value>
        ///     The database user expired command.
        /// </value>
        public string DatabaseUserExpiredCommand { get; set; }

        /// <summary>
        ///     Gets or sets the database user locked command.
        /// </summary>
        /// <value>
        ///     The database user locked command.
        /// </value>
        public string DatabaseUserLockedCommand { get; set; }

        /// <summary>
        ///     Gets or sets the database user disabled command.
        /// </summary>
        /// <value>
        ///     The database user disabled command.
        /// </value>
        public string DatabaseUserDisabledCommand { get; set; }

        /// <summary>
        ///     Gets or sets the database get property command.
        /// </summary>
        /// <value>
        ///     The database get property command.
        /// </value>
        public string DatabaseGetPropertyCommand { get; set; }

        /// <summary>
        ///     The default data source provider dictionary property values used when generating the custom dictionaries.
        /// </summary>
        public DataSourceUserAttributes DatabaseDefaultDictionary { get; set; }
        #endregion

        #region ActiveDirectory Configuration Properties

        /// <summary>
        ///     Gets or sets the Active Directory domain name.
        /// </summary>
        /// <value>
        ///     The Active Directory domain name.
        /// </value>
        public string ActiveDirectoryDomainName { get; set; }

        /// <summary>
        ///     Gets or sets the Active Directory domain dn.
        /// </summary>
        /// <value>
        ///     The Active Directory domain dn.
        /// </value>
        public string ActiveDirectoryDomainDn { get; set; }

        /// <summary>
        ///     Gets or sets the Active Directory server FQDN.
        /// </summary>
        /// <value>
        ///     The Active Directory server FQDN.
        /// </value>
        public string ActiveDirectoryServerFqdn { get; set; }

        /// <summary>
        ///     Gets or sets the Active Directory LDAP port.
        /// </summary>
        /// <value>
        ///     The Active Directory LDAP port.
        /// </value>
        public int ActiveDirectoryLdapPort { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [Active Directory use SSL].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [Active Directory use SSL]; otherwise, <c>false</c>.
        /// </value>
        public bool ActiveDirectoryUseSsl { get; set; }

        /// <summary>
        ///     The default data source provider dictionary property values used when generating the custom dictionaries.
        /// </summary>
        public DataSourceUserAttributes ActiveDirectoryDefaultDictionary { get; set; }
        #endregion

        #region MicrosoftOnline Configuration Properties

        /// <summary>
        ///     The default data source provider dictionary property values used when generating the custom dictionaries.
        /// </summary>
        public DataSourceUserAttributes MicrosoftOnlineDefaultDictionary { get; set; }
        #endregion

        /// <summary>
        ///     Determines whether the specified unified signature service configuration is valid.
        /// </summary>
        /// <param name="unifiedSignatureServiceConfiguration">The unified signature service configuration.</param>
        /// <returns>
        ///     <c>true</c> if the specified unified signature service configuration is valid; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValid(UnifiedSignatureServiceConfiguration unifiedSignatureServiceConfiguration)
        {
            // A null configuration counts as invalid rather than throwing, so callers can pass an
            // unloaded setting straight in.
            if (unifiedSignatureServiceConfiguration == null)
            {
                return false;
            }

            // The shared credentials are required for every provider type, including those that
            // need no other settings, because these checks run before the switch.
            if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.DataSourceUser))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.DataSourcePassword))
            {
                return false;
            }

            // At least one concurrent download is required; zero or a negative value would leave
            // no download able to run.
            if (unifiedSignatureServiceConfiguration.MaximumConcurrentDownloads <
                1)
            {
                return false;
            }

            // Each provider type checks only its own group of settings; settings for the other
            // providers may stay empty without failing validation.
            switch (unifiedSignatureServiceConfiguration.DataSourceProviderType)
            {
                    // The directory types need a domain name, domain DN, server FQDN and port here.
                    case DataSourceProviderType.ActiveDirectory:
                    case DataSourceProviderType.ActiveDirectoryPreloaded:
                    if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.ActiveDirectoryDomainName))
                    {
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.ActiveDirectoryDomainDn))
                    {
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.ActiveDirectoryServerFqdn))
                    {
                        return false;
                    }

                    // The port must fall within the TCP range 1 to 65535; the default value of
                    // zero fails this check.
                    if (unifiedSignatureServiceConfiguration.ActiveDirectoryLdapPort <
                        1 || unifiedSignatureServiceConfiguration.ActiveDirectoryLdapPort > 65535)
                    {
                        return false;
                    }

                    break;
                    // Both database types share the database checks.
                    case DataSourceProviderType.DatabasePreloaded:
                    case DataSourceProviderType.Database:
                    // All six database values must be present, and the order of the checks does
                    // not matter because any missing one returns false.
                    if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.DatabaseConnectionString))
                    {
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.DatabaseUserExistsCommand))
                    {
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.DatabaseGetPropertyCommand))
                    {
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.DatabaseUserDisabledCommand))
                    {
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.DatabaseUserExpiredCommand))
                    {
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(unifiedSignatureServiceConfiguration.DatabaseUserLockedCommand))
                    {
                        return false;
                    }

                    break;
                    // These types need no further settings, so only the shared credentials and
                    // download limit decide their validity.
                    case DataSourceProviderType.CustomDictionary:
                    case DataSourceProviderType.MicrosoftOnline:
                    case DataSourceProviderType.MicrosoftOnlinePreloaded:
                    break;
                    // Any value not listed above, including Invalid, InMemory and values cast
                    // from unknown integers, is treated as invalid.
                    default:
                    return false;
            }

            return true;
        }

        /// <summary>
        ///     Sets the primary key in all executable actions/filters which uses "settings:?"
        /// </summary>
        /// <param name="settingsPrimaryKey">The settings primary key.</param>
        public void SetPrimaryKey(string settingsPrimaryKey)
        {
            // Only the dictionary that belongs to the active provider type is updated; the
            // dictionaries of the other providers keep their existing flags.
            DataSourceUserAttributes defaultProviderValues;
            var allConfigurationSet = false;

            // Each provider type and its preloaded variant share one dictionary.
            switch (DataSourceProviderType)
            {
                case DataSourceProviderType.Database:
                case DataSourceProviderType.DatabasePreloaded:
                    defaultProviderValues = DatabaseDefaultDictionary;
                    break;
                    case DataSourceProviderType.ActiveDirectory:
                    case DataSourceProviderType.ActiveDirectoryPreloaded:
                    defaultProviderValues = ActiveDirectoryDefaultDictionary;
                    break;
                    case DataSourceProviderType.MicrosoftOnline:
                    case DataSourceProviderType.MicrosoftOnlinePreloaded:
                    defaultProviderValues = MicrosoftOnlineDefaultDictionary;
                    break;
                // Provider types without a dictionary, such as CustomDictionary, log and return
                // without setting any key and without throwing.
                default:
                    Logger.Instance.WriteToLogFile(string.Concat("SetPrimaryKey: ", DataSourceProviderType, " has no default dictionary."));
                    return;
            }

            // Every entry is visited, so that exactly the matching entries are flagged and any
            // earlier selection is cleared.
            foreach (var defaultProviderValue in defaultProviderValues)
            {
                // The comparison is case-sensitive and culture-sensitive, so a key that differs
                // only in case does not match.
                if (0 == string.Compare(defaultProviderValue.Key, settingsPrimaryKey))
                {
                    defaultProviderValue.Value.PlaceHolderIsPrimary = true;
                    Logger.Instance.WriteToLogFile(string.Concat("Primary key, '", defaultProviderValue.Key, "', was set (to ", DataSourceProviderType, ")."), EventSeverity.Information);
                    allConfigurationSet = true;
                }
                else
                {
                    // Clearing non-matching entries keeps at most one key marked as selected when
                    // the keys in the dictionary are unique.
                    defaultProviderValue.Value.PlaceHolderIsPrimary = false;
                }
            }

            // When no key matches, every entry has already been cleared by the loop above, so the
            // dictionary is left with no primary key before the exception is thrown.
            if (!allConfigurationSet)
            {
                Logger.Instance.WriteToLogFile("Primary key designation failed (to " + DataSourceProviderType + "), and was reset. The operation was aborted.", EventSeverity.Error);
                throw new ApplicationException("Failed to set the primary key \"" + settingsPrimaryKey + "\" in settings, as the key could not be found in the data source provider (" + DataSourceProviderType + ".");
            }
        }
    }
}
