using System;
using System.Data.Entity;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Common.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Models;
using LordeTro.UnifiedSignature.Service.Properties;

namespace LordeTro.UnifiedSignature.Service.Classes
{
    /// <summary>  
    /// Global Functions Used within the Unified Signature Service.
    /// </summary>  
    internal static class GlobalFunctions
    {
        /// <summary>
        /// Verify that the requesting client can indeed access the requested method and that the method passed is in fact
        /// the correct method that is being called.
        /// </summary>
        /// <param name="connectingAgentId">The GUID of the connecting client.</param>
        /// <param name="callingMethodName">The name of the method being called to make sure the connecting client is authorized to call it.</param>
        /// <returns>True if the connection is authorized, otherwise False.</returns>
        internal static bool IsUnifiedSignatureServiceClientApproved(Guid connectingAgentId, [CallerMemberName] string callingMethodName = null)
        {
            // Every failure, including an empty GUID, an unknown client or a missing attribute, is
            // logged and turns into false, so callers never see an exception from this check.
            try
            {
                // Rejected before any database work, so an empty GUID never causes a lookup or a
                // status row.
                if (connectingAgentId == Guid.Empty)
                {
                    throw new Exception("Unified Signature Service Client GUID cannot be empty.");
                }

                Logger.Instance.WriteToLogFile($"IsUnifiedSignatureServiceClientApproved: Searching for Unified Signature Service Client - Client {connectingAgentId}.");

                UnifiedSignatureServiceClient unifiedSignatureServiceClient;

                // Validate that the Unified Signature Service Client exists and is a registered Unified Signature Service Client.
                using (var unifiedEmailSignatureContext = new UnifiedEMailSignatureContext())
                {
                    unifiedSignatureServiceClient = unifiedEmailSignatureContext.UnifiedSignatureServiceClients.FirstOrDefault(ussc => ussc.UnifiedSignatureServiceClientId == connectingAgentId);

                    // If the requested Unified Signature Service Client was not found.
                    if (unifiedSignatureServiceClient == null)
                    {
                        // An unknown client still gets a status row, recorded as Disconnected,
                        // before the exception sends control to the catch.
                        LogStatusMessage(connectingAgentId, UnifiedSignatureServiceClientStatus.Error, UnifiedSignatureServiceClientState.Unknown, "", UnifiedSignatureServiceOperationStatus.Failure);
                        throw new Exception("Unified Signature Service Client was not found.");
                    }

                    Logger.Instance.WriteToLogFile($"IsUnifiedSignatureServiceClientApproved: Verifying Unified Signature Service Client {unifiedSignatureServiceClient.UnifiedSignatureServiceClientId} of Type {unifiedSignatureServiceClient.UnifiedSignatureServiceClientType.GetEnumDescription()} is authorized for method {callingMethodName}.");

                    // Check that the Unified Signature Service Client has the right to access a specific method.
                    var accessAuthorized = Assembly.GetCallingAssembly().GetTypes().SelectMany(t => t.GetMethods()).Where(m => m.Name == callingMethodName).SelectMany(m => m.GetCustomAttributes()).OfType<ServiceAccessAttribute>().FirstOrDefault(a => a.ClientType == unifiedSignatureServiceClient.UnifiedSignatureServiceClientType);

                    // The methods examined are all public methods anywhere in the calling assembly
                    // whose name equals callingMethodName (the contract's and the service's), so
                    // the client types listed on either are admitted, whichever type the assembly
                    // lists first. If no method has that name, nothing is found and access is
                    // refused below.
                    if (accessAuthorized == null)
                    {
                        throw new Exception("Unified Signature Service Client was not authorized to run this action.");
                    }
                }

                // Runs after the context is disposed, so it reads only values already loaded into
                // the entity.
                Logger.Instance.WriteToLogFile($"IsUnifiedSignatureServiceClientApproved:  - Unified Signature Service Client {connectingAgentId}, Name: {unifiedSignatureServiceClient.UnifiedSignatureServiceClientName} Status: {unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastStatus} Approved: {unifiedSignatureServiceClient.UnifiedSignatureServiceClientApproved}.");

                // This records the client as Authorized and Connected even when the Approved flag
                // returned next is false.
                LogStatusMessage(connectingAgentId, UnifiedSignatureServiceClientStatus.Active, UnifiedSignatureServiceClientState.Active, "", UnifiedSignatureServiceOperationStatus.Acknowledged);

                // Passing both the registration and the attribute check is not enough on its own:
                // the stored Approved flag is the final answer, so a registered but unapproved
                // client gets false here.
                return unifiedSignatureServiceClient.UnifiedSignatureServiceClientApproved;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "IsUnifiedSignatureServiceClientApproved: ");
                return false;
            }
        }

        /// <summary>
        /// Log a status message for the requested Unified Signature Service Client.
        /// </summary>
        /// <param name="agentId">The GUID of the Unified Signature Service Client being logged.</param>
        /// <param name="unifiedSignatureServiceClientStatus">The current enum status value of the associated Unified Signature Service Client.</param>
        /// <param name="unifiedSignatureServiceClientState">The current client state.</param>
        /// <param name="operationResult">A resulting message from the operation performed.</param>
        /// <param name="unifiedSignatureServiceOperationStatus">The status of the operation performed.</param>
        internal static void LogStatusMessage(Guid agentId, UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus = UnifiedSignatureServiceClientStatus.Error, UnifiedSignatureServiceClientState unifiedSignatureServiceClientState = UnifiedSignatureServiceClientState.Unknown, string operationResult = "", UnifiedSignatureServiceOperationStatus unifiedSignatureServiceOperationStatus = UnifiedSignatureServiceOperationStatus.Acknowledged)
        {
            // Status logging is best effort: a database failure is written to the log file and
            // swallowed, so recording status never breaks the operation that asked for it.
            try
            {
                using (var unifiedEmailSignatureContext = new UnifiedEMailSignatureContext())
                {
                    var unifiedSignatureServiceOperationStatusMessage = new UnifiedSignatureServiceOperationStatusMessage
                    {
                        UnifiedSignatureServiceOperationStatusMessageClientId = agentId,
                        UnifiedSignatureServiceOperationStatusMessageOperationStatus = unifiedSignatureServiceClientStatus.ToString(),
                        UnifiedSignatureServiceOperationStatusMessageClientState = unifiedSignatureServiceClientState.ToString(),
                        UnifiedSignatureServiceOperationStatusMessageOperationResult = operationResult,
                        UnifiedSignatureServiceOperationStatusMessageStatus = unifiedSignatureServiceOperationStatus.ToString()
                    };

                    unifiedEmailSignatureContext.UnifiedSignatureServiceOperationStatusMessages.Add(unifiedSignatureServiceOperationStatusMessage);

                    // Change detection runs explicitly before saving so the added message is
                    // picked up whatever change-tracking setup the context has.
                    unifiedEmailSignatureContext.ChangeTracker.DetectChanges();

                    unifiedEmailSignatureContext.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "LogStatusMessage: ");
            }
        }

        /// <summary>
        /// Check if the passed in username should have the email signature applied to it.
        /// </summary>
        /// <param name="eMailSignature">The EMail Signature being processed.</param>
        /// <param name="eMailSignatureUsername">The eMailSignature Username such as alias and/or domain information that should get the signature.</param>
        /// <param name="unifiedSignatureServiceDataSourceProviderType">The DataSource type to be used to determine group associations.</param>
        /// <returns>True if the email signature should be applied, else False.</returns>
        internal static bool ShouldConfigureEmailSignatureForUser(EMailSignature eMailSignature, string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType = DataSourceProviderType.ActiveDirectory)
        {
            Logger.Instance.WriteToLogFile($"{nameof(ShouldConfigureEmailSignatureForUser)}:  Email Signature Group Check was requested for email signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId}");

            try
            {
                // Validation runs inside the try, so an invalid signature, empty username or
                // unusable provider type all end as false, meaning the signature is not applied.
                if (!EMailSignature.IsValid(eMailSignature))
                {
                    throw new InvalidEMailSignatureException();
                }

                if (string.IsNullOrEmpty(eMailSignatureUsername))
                {
                    throw new Exception("Email Signature Username cannot be null or empty.");
                }

                // Validate data source type.
                if (unifiedSignatureServiceDataSourceProviderType == DataSourceProviderType.Invalid || unifiedSignatureServiceDataSourceProviderType == DataSourceProviderType.CustomDictionary)
                {
                    // Group membership cannot be answered from a custom dictionary or from no
                    // provider, so these two types are refused before any connection is made.
                    throw new Exception("An invalid data source type was used for group association checks.");
                }

                Logger.Instance.WriteToLogFile($"{nameof(ShouldConfigureEmailSignatureForUser)}:  Starting Email Signature Group Check on email signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId}");

                // Reloads settings on every call so edits to connection details take effect
                // without restarting the service.
                Settings.Default.Reload();

                IDataSourceProvider dataSourceProvider;

                // Initialize the DataSource From Settings
                switch (unifiedSignatureServiceDataSourceProviderType)
                {
                    case DataSourceProviderType.Database:
                    // In this check the preloaded types are served by their live provider;
                    // ConstructEmailSignatureForUser maps these types differently.
                    case DataSourceProviderType.DatabasePreloaded:
                        dataSourceProvider = new DatabaseDataSourceProvider(Settings.Default.DatabaseConnectionString, Settings.Default.DatabaseUserExistsCommand, Settings.Default.DatabaseUserExpiredCommand, Settings.Default.DatabaseUserLockedCommand, Settings.Default.DatabaseUserDisabledCommand, Settings.Default.DatabaseGetPropertyCommand);
                        break;

                    case DataSourceProviderType.ActiveDirectory:
                    case DataSourceProviderType.ActiveDirectoryPreloaded:
                        dataSourceProvider = new ActiveDirectoryDataSourceProvider(Settings.Default.ActiveDirectoryDomainName, Settings.Default.ActiveDirectoryDomainDn, Settings.Default.ActiveDirectoryServerFqdn, Settings.Default.ActiveDirectoryLdapPort, Settings.Default.ActiveDirectoryUseSsl);
                        break;

                    case DataSourceProviderType.MicrosoftOnline:
                    case DataSourceProviderType.MicrosoftOnlinePreloaded:
                        // The preloaded type is handled by the Microsoft Online provider here.
                        dataSourceProvider = new MicrosoftOnlineDataSourceProvider(true);
                        break;

                    default:
                        // Any other type falls back to Active Directory.
                        dataSourceProvider = new ActiveDirectoryDataSourceProvider(Settings.Default.ActiveDirectoryDomainName, Settings.Default.ActiveDirectoryDomainDn, Settings.Default.ActiveDirectoryServerFqdn, Settings.Default.ActiveDirectoryLdapPort, Settings.Default.ActiveDirectoryUseSsl);
                        break;
                }

                // One connection serves every group test below, so it must be made before the
                // loop.
                dataSourceProvider.Connect(Settings.Default.DataSourceUser, Settings.Default.DataSourcePassword);

                // Check if the username is part of any of the email signature's referenced groups.
                foreach (var eMailSignatureGroup in eMailSignature.EMailSignatureConfigurationGroups)
                {
                    // The first group the user belongs to decides the result; later groups are not
                    // checked. A signature with no configured groups always yields false.
                    if (dataSourceProvider.IsMemberOf(eMailSignatureUsername, eMailSignatureGroup.EMailSignatureGroupIdentifier))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ShouldConfigureEmailSignatureForUser: ");
                return false;
            }
        }

        /// <summary>
        /// Get Preloaded Email Signature Values To Be Used With Outlook 2013 and Later As A Placeholder.
        /// </summary>
        /// <param name="eMailSignatureUsername">The eMailSignature Username such as sAMAccountName that should get the signature.</param>
        /// <param name="unifiedSignatureServiceDataSourceProviderType">The DataSource type to use to get the values.</param>
        /// <returns>The preloaded dictionary of values if successful, else null.</returns>
        internal static Dictionary<string, PlaceHolderPreloadedValue> GetEmailSignaturePreloadedValuesForUser(string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType)
        {
            try
            {
                // Make sure we have new settings.
                Settings.Default.Reload();

                // The eMailSignatureUsername cannot be null or empty.
                if (string.IsNullOrEmpty(eMailSignatureUsername))
                {
                    throw new Exception("Email Signature Username cannot be null or empty.");
                }

                PlaceHolderModifer placeHolderModifer;

                // Initialize the DataSource From Settings
                switch (unifiedSignatureServiceDataSourceProviderType)
                {
                    case DataSourceProviderType.Database:
                    case DataSourceProviderType.DatabasePreloaded:
                        {
                            var dataSourceProvider = new DatabaseDataSourceProvider(Settings.Default.DatabaseConnectionString, Settings.Default.DatabaseUserExistsCommand,
                                                                                    Settings.Default.DatabaseUserExpiredCommand, Settings.Default.DatabaseUserLockedCommand,
                                                                                    Settings.Default.DatabaseUserDisabledCommand, Settings.Default.DatabaseGetPropertyCommand);

                            // PlaceHolderModifer.Instance is shared, so the placeholders and
                            // provider set here stay on it until another call replaces them.
                            placeHolderModifer = PlaceHolderModifer.Instance;
                            placeHolderModifer.ConfiguredPlaceHolders = Settings.Default.DatabaseDefaultDictionary;
                            placeHolderModifer.DataSourceProvider = dataSourceProvider;

                            break;
                        }

                    case DataSourceProviderType.ActiveDirectory:
                    case DataSourceProviderType.ActiveDirectoryPreloaded:
                        {
                            var dataSourceProvider = new ActiveDirectoryDataSourceProvider(Settings.Default.ActiveDirectoryDomainName,
                                                                                           Settings.Default.ActiveDirectoryDomainDn,
                                                                                           Settings.Default.ActiveDirectoryServerFqdn,
                                                                                           Settings.Default.ActiveDirectoryLdapPort,
                                                                                           Settings.Default.ActiveDirectoryUseSsl);

                            placeHolderModifer = PlaceHolderModifer.Instance;
                            placeHolderModifer.ConfiguredPlaceHolders = Settings.Default.ActiveDirectoryDefaultDictionary;
                            placeHolderModifer.DataSourceProvider = dataSourceProvider;

                            break;
                        }

                    case DataSourceProviderType.MicrosoftOnline:
                    case DataSourceProviderType.MicrosoftOnlinePreloaded:
                        {
                            var dataSourceProvider = new MicrosoftOnlineDataSourceProvider(true);

                            placeHolderModifer = PlaceHolderModifer.Instance;
                            placeHolderModifer.ConfiguredPlaceHolders = Settings.Default.MicrosoftOnlineDefaultDictionary;
                            placeHolderModifer.DataSourceProvider = dataSourceProvider;

                            break;
                        }

                    default:
                        // Custom dictionary and no-provider types have no preload source and end
                        // here, giving null.
                        throw new Exception("Invalid Unified Signature Service Data Source Provider Specified.");
                }

                if (placeHolderModifer == null)
                {
                    throw new Exception("Invalid Unified Signature Service Data Source Provider Specified.");
                }

                // Must connect after the provider is assigned, since the connection is made
                // through it.
                placeHolderModifer.ConnectToDataSource(Settings.Default.DataSourceUser, Settings.Default.DataSourcePassword);

                // Values are preloaded for the user from the configured placeholders; any failure
                // gives null instead of a partial dictionary.
                return placeHolderModifer.PreloadPlacholderValues(eMailSignatureUsername);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetEmailSignaturePreloadedValuesForUser: ");
                return null;
            }
        }

        /// <summary>  
        /// Construct an EmailSignature For A Requested User.
        /// </summary>  
        /// <param name="eMailSignatureGuid">The email signature GUID to construct.</param>
        /// <param name="eMailSignatureUsername">The eMailSignature Username that should get the signature constructed for.</param>
        /// <param name="unifiedSignatureServiceDataSourceProviderType">The DataSource type to use to construct the signature.</param>
        /// <param name="customDictionary">A custom dictionary of values to use as a data source.</param>
        /// <returns>An EMailSignature object if successful, else null.</returns>
        internal static EMailSignature ConstructEmailSignatureForUser(Guid eMailSignatureGuid, string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType, Dictionary<string, string> customDictionary = null)
        {
            try
            {
                // Make sure we have new settings.
                Settings.Default.Reload();

                // The signatureGuid cannot be empty.
                if (eMailSignatureGuid == Guid.Empty)
                {
                    // Checked before opening the database context so an empty GUID costs no query.
                    throw new Exception("Email Signature GUID cannot be empty.");
                }

                // The eMailSignatureUsername cannot be null or empty.
                if (string.IsNullOrEmpty(eMailSignatureUsername))
                {
                    throw new Exception("Email Signature Username cannot be null or empty.");
                }

                using (var unifiedEmailSignatureContext = new UnifiedEMailSignatureContext())
                {
                    // Get the requested email signature with the language and signature files.
                    var eMailSignature = unifiedEmailSignatureContext.EMailSignatures.Where(ems => ems.EMailSignatureItemId == eMailSignatureGuid).Include(emsl => emsl.EMailSignatureLanguage).Include(emsf => emsf.EMailSignatureFiles).FirstOrDefault();

                    // If the email signature was not found in the database.
                    if (eMailSignature == null)
                    {
                        throw new Exception($"{nameof(ConstructEmailSignatureForUser)}: Unified Signature Service could not find requested email signature with GUID {eMailSignatureGuid}.", null);
                    }

                    // Get the email signature file body.
                    var eMailSignatureFile = eMailSignature.EMailSignatureFiles.FirstOrDefault(emsf => emsf.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.HtmlFile);

                    // If the email signature file was not found then throw an exception.
                    if (eMailSignatureFile == null)
                    {
                        // A signature without an OutlookRuntime file is reported with the same
                        // message as a missing signature.
                        throw new Exception($"{nameof(ConstructEmailSignatureForUser)}: Unified Signature Service could not find requested email signature with GUID {eMailSignatureGuid}.", null);
                    }

                    // Read the file.
                    var eMailSignatureBody = UnifiedEMailSignatureFileStore.Instance.ReadEmailSignatureFile(eMailSignatureFile);

                    // If we found the email signature file but it had no HTML content then throw an exception.
                    if (string.IsNullOrEmpty(eMailSignatureBody))
                    {
                        // An empty template is treated as a failure rather than producing an empty
                        // signature.
                        throw new Exception($"{nameof(ConstructEmailSignatureForUser)}: Unified Signature Service found therequested email signature with GUID {eMailSignatureGuid} but it had no HTML content.", null);
                    }

                    PlaceHolderModifer placeHolderModifer;

                    // Initialize the DataSource From Settings
                    switch (unifiedSignatureServiceDataSourceProviderType)
                    {
                        // Here only Database, Active Directory and Microsoft Online read from a
                        // live source; the other types are built from the supplied dictionary.
                        case DataSourceProviderType.Database:
                            {
                                var dataSourceProvider = new DatabaseDataSourceProvider(Settings.Default.DatabaseConnectionString,
                                                                                        Settings.Default.DatabaseUserExistsCommand,
                                                                                        Settings.Default.DatabaseUserExpiredCommand,
                                                                                        Settings.Default.DatabaseUserLockedCommand,
                                                                                        Settings.Default.DatabaseUserDisabledCommand,
                                                                                        Settings.Default.DatabaseGetPropertyCommand);

                                placeHolderModifer = PlaceHolderModifer.Instance;
                                placeHolderModifer.ConfiguredPlaceHolders = Settings.Default.DatabaseDefaultDictionary;
                                placeHolderModifer.DataSourceProvider = dataSourceProvider;

                                break;
                            }

                        case DataSourceProviderType.ActiveDirectory:
                            {
                                var dataSourceProvider = new ActiveDirectoryDataSourceProvider(Settings.Default.ActiveDirectoryDomainName,
                                                                                               Settings.Default.ActiveDirectoryDomainDn,
                                                                                               Settings.Default.ActiveDirectoryServerFqdn,
                                                                                               Settings.Default.ActiveDirectoryLdapPort,
                                                                                               Settings.Default.ActiveDirectoryUseSsl);

                                placeHolderModifer = PlaceHolderModifer.Instance;
                                placeHolderModifer.ConfiguredPlaceHolders = Settings.Default.ActiveDirectoryDefaultDictionary;
                                placeHolderModifer.DataSourceProvider = dataSourceProvider;

                                break;
                            }

                        case DataSourceProviderType.MicrosoftOnline:
                            {
                                var dataSourceProvider = new MicrosoftOnlineDataSourceProvider(true);

                                placeHolderModifer = PlaceHolderModifer.Instance;
                                placeHolderModifer.ConfiguredPlaceHolders = Settings.Default.MicrosoftOnlineDefaultDictionary;
                                placeHolderModifer.DataSourceProvider = dataSourceProvider;

                                break;
                            }

                        case DataSourceProviderType.DatabasePreloaded:
                        case DataSourceProviderType.ActiveDirectoryPreloaded:
                        case DataSourceProviderType.MicrosoftOnlinePreloaded:
                        // The preloaded types (values the caller preloaded and edited) are served
                        // from the caller's dictionary in this method, unlike the group check and
                        // preload methods.
                        case DataSourceProviderType.CustomDictionary:
                            {
                                // Both a null and an empty dictionary are refused, since neither
                                // could fill any placeholder.
                                if (customDictionary == null || !customDictionary.Any())
                                {
                                    throw new DataSourceProviderCustomDictionaryException($"eMailSignatureUsername: {eMailSignatureUsername}");
                                }

                                var dataSourceProvider = new CustomDictionaryDataSourceProvider(customDictionary);

                                placeHolderModifer = PlaceHolderModifer.Instance;

                                // Only 1 default dictionary is needed for a custom dictionary search.
                                if (Settings.Default.CustomDictionaryDefaultDictionary != null)
                                {
                                    placeHolderModifer.ConfiguredPlaceHolders = Settings.Default.CustomDictionaryDefaultDictionary;
                                }
                                else if (Settings.Default.ActiveDirectoryDefaultDictionary != null)
                                {
                                    placeHolderModifer.ConfiguredPlaceHolders = Settings.Default.ActiveDirectoryDefaultDictionary;
                                }
                                else if (Settings.Default.DatabaseDefaultDictionary != null)
                                {
                                    placeHolderModifer.ConfiguredPlaceHolders = Settings.Default.DatabaseDefaultDictionary;
                                }
                                else if (Settings.Default.MicrosoftOnlineDefaultDictionary != null)
                                {
                                    placeHolderModifer.ConfiguredPlaceHolders = Settings.Default.MicrosoftOnlineDefaultDictionary;
                                }

                                placeHolderModifer.DataSourceProvider = dataSourceProvider;

                                break;
                            }

                        default:
                            throw new Exception("Invalid Unified Signature Service Data Source Provider Specified.");
                    }

                    if (placeHolderModifer == null)
                    {
                        throw new Exception("Invalid Unified Signature Service Data Source Provider Specified.");
                    }

                    // The same DataSourceUser and DataSourcePassword settings are passed for every
                    // provider type, the custom dictionary included.
                    placeHolderModifer.ConnectToDataSource(Settings.Default.DataSourceUser, Settings.Default.DataSourcePassword);

                    // Placeholders in the template body are replaced with the user's values to
                    // give the finished HTML.
                    var constructedEmailSignature = placeHolderModifer.ModifySignatureBody(eMailSignatureUsername, eMailSignatureBody);

                    // Only the returned entity is changed; SaveChanges is never called, so the
                    // user-specific HTML is not stored in the database.
                    eMailSignature.EMailSignatureUserHtml = constructedEmailSignature;

                    return eMailSignature;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConstructEmailSignatureForUser: ");
                // Any failure along the way, including a missing signature, file or dictionary,
                // gives null to the caller.
                return null;
            }
        }

        /// <summary>
        /// Warm up and initialized the database so that the first client that connects to the service does not have to wait while the database intializes.
        /// </summary>
        internal static void WarmUp()
        {
            try
            {
                using (var unifiedEmailSignatureContext = new UnifiedEMailSignatureContext())
                {
                    Logger.Instance.WriteToLogFile($"{nameof(WarmUp)}: Warming up and initializing database.");

                    // Warm up database.
                    var emailSignatureLanguages = unifiedEmailSignatureContext.EMailSignatureLanguages.ToList();

                    Logger.Instance.WriteToLogFile($"{nameof(WarmUp)}: Warmup and database initialization completed.");
                }

                // Make sure we have the correct default templates copied from the original install so that upgrades do not cause defaults to be lost.
                UnifiedEMailSignatureFileStore.Instance.CopyTemplatesFiles();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "WarmUp: ");
            }
        }

        /// <summary>
        /// Called to test the calling client's connectivity to the Unified Email Signature Service.
        /// </summary>
        /// <returns>True when the service is reachable.</returns>
        internal static bool TestState()
        {
            try
            {
                // Nothing is checked here: reaching this method already proves the service
                // answered, so it always returns true.
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "TestState: ");
                return false;
            }
        }
    }
}
