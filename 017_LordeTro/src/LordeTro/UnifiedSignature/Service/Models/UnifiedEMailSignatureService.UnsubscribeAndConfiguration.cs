/*
 * Handles two service calls against shared state. Unsubscribe looks up the calling client in the
 * shared ClientInformations pool, matching on the WCF callback channel of the current operation,
 * then logs and removes that entry. A client is found only if an entry holding its callback
 * channel was added to the pool beforehand. GetUnifiedSignatureServiceConfiguration logs the
 * request, checks that the client GUID is approved for this method, reloads the application
 * settings and copies them into a new configuration object. Both methods catch every exception,
 * log it and return a fallback value (false or null) instead of a fault.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Reflection;
using System.ServiceModel;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Properties;

namespace LordeTro.UnifiedSignature.Service.Models
{
    /// <summary>
    /// Statische Implementierung des EMail Signatur Wcf Services.
    /// Verwaltet die Registrierung von Clients, führt alle Operationen durch und generiert die dafür notwendigen Events.
    /// </summary>
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        /// <summary>
        /// Löscht den Client aus der Liste der registrierten Benutzer wenn er sich mit dem Server trennt.
        /// </summary>
        /// <returns>Trennung erfolgreich</returns>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public bool Unsubscribe()
        {
            // Any exception in the lookup or removal ends in the catch below. For example,
            // OperationContext.Current is null when this runs outside a WCF operation. The caller
            // then gets false rather than a fault.
            try
            {
                ////////////////////////////Hole Client im Pool////////////////////////////
                UnifiedSignatureServiceClientInformation connectedClients =
                    ClientInformations.Find(client =>
                    client.UnifiedSignatureServiceClientInformationCallback == OperationContext.Current.GetCallbackChannel<IUnifiedSignatureServiceCallback>()
                    );

                // Find returns the first entry whose stored callback is the same reference as the
                // current channel, or null when none matches. The == here compares references,
                // because the operands are typed as an interface. Remove returns true only if that
                // entry was still in the list when it ran.
                if (connectedClients != null)
                {
                    ////////////////////////////Logging////////////////////////////
                    Logger.Instance.WriteToLogFile("Client '" + connectedClients
                    + "' (IP '" + connectedClients.UnifiedSignatureServiceClientInformationIpAddress
                    + "', ID '" + connectedClients.UnifiedSignatureServiceClientInformationId.ToString()
                    + "') disconnected.", EventSeverity.Information);
                    ////////////////////////////Logging////////////////////////////

                    ////////////////////////////Entferne den Client vom Pool////////////////////////////
                    return ClientInformations.Remove(connectedClients);
                }
                else
                {
                    ////////////////////////////Logging////////////////////////////
                    Logger.Instance.WriteToLogFile("An client are not connected", EventSeverity.Critical);
                    ////////////////////////////Logging////////////////////////////

                    return false;
                }
            }
            catch (Exception ex)
            {
                ////////////////////////////Logging////////////////////////////
                Logger.Instance.WriteException(ex, "Client disconnected with Exception: ");
                ////////////////////////////Logging////////////////////////////

                return false;
            }
        }

        /// <summary>
        /// Liefert die gültige Konfggiguration sofern die Authentifzierung durchgeführt werden konnte.
        /// </summary>
        /// <param name="connectingClientGuid">Client ID</param>
        /// <returns>Aktuell gültige Konfiguration</returns>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        public UnifiedSignatureServiceConfiguration GetUnifiedSignatureServiceConfiguration(Guid connectingClientGuid)
        {

            // The request is logged before the approval check, so requests that are later rejected
            // still leave a log line. GetCurrentMethod().Name gives
            // "GetUnifiedSignatureServiceConfiguration", which is also the key passed to the
            // approval check.
            Logger.Instance.WriteToLogFile("Client '" + connectingClientGuid
                + "' request '" + MethodBase.GetCurrentMethod().Name + "'", EventSeverity.Information);
            // The try starts after the request log, so a failure while logging is not caught here
            // and reaches the caller.
            try
            {
                // Approval depends on both the client GUID and the method name, so the same client
                // may be approved for some operations and not others. The exception thrown here is
                // caught by this method's own catch, so a rejected client receives null.
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid, MethodBase.GetCurrentMethod().Name))
                {
                    ////////////////////////////Wirf Exception////////////////////////////
                    throw new UnauthorizedAccessException();
                    ////////////////////////////Wirf Exception////////////////////////////
                }

                // The settings are read again, so the answer reflects the last saved
                // configuration rather than what was loaded at start-up.
                Settings.Default.Reload();

                // A new object is built and filled property by property from the settings; the
                // dictionaries are assigned by reference.
                UnifiedSignatureServiceConfiguration uSSC = new UnifiedSignatureServiceConfiguration();

                //////////////////////////////////Ändere die Konfiguration////////////////////////////
                uSSC.DataSourceProviderType = Settings.Default.DataSourceProviderType;
                // Values are copied unchanged, including the data source password.
                uSSC.DataSourceUser = Settings.Default.DataSourceUser;
                uSSC.DataSourcePassword = Settings.Default.DataSourcePassword;
                // MaximumConcurrentDownloads is filled from the MaxHighPerfomanceTestThreads
                // setting. The names differ, so searching for one will not find the other.
                uSSC.MaximumConcurrentDownloads = Settings.Default.MaxHighPerfomanceTestThreads;
                uSSC.LoggingLevel = Settings.Default.LoggingLevel;
                uSSC.CustomDictionaryDefaultDictionary = Settings.Default.CustomDictionaryDefaultDictionary;
                // The connection string and the database command texts that follow are passed
                // through as stored, without any check that they are valid.
                uSSC.DatabaseConnectionString = Settings.Default.DatabaseConnectionString;
                uSSC.DatabaseUserExistsCommand = Settings.Default.DatabaseUserExistsCommand;
                uSSC.DatabaseUserExpiredCommand = Settings.Default.DatabaseUserExpiredCommand;
                uSSC.DatabaseUserLockedCommand = Settings.Default.DatabaseUserLockedCommand;
                uSSC.DatabaseUserDisabledCommand = Settings.Default.DatabaseUserDisabledCommand;
                uSSC.DatabaseGetPropertyCommand = Settings.Default.DatabaseGetPropertyCommand;
                uSSC.DatabaseDefaultDictionary = Settings.Default.DatabaseDefaultDictionary;
                // The Active Directory values (domain name, DN, server FQDN, LDAP port, SSL flag,
                // dictionary) are copied independently, so a partly configured set is returned as
                // is.
                uSSC.ActiveDirectoryDomainName = Settings.Default.ActiveDirectoryDomainName;
                uSSC.ActiveDirectoryDomainDn = Settings.Default.ActiveDirectoryDomainDn;
                uSSC.ActiveDirectoryServerFqdn = Settings.Default.ActiveDirectoryServerFqdn;
                uSSC.ActiveDirectoryLdapPort = Settings.Default.ActiveDirectoryLdapPort;
                uSSC.ActiveDirectoryUseSsl = Settings.Default.ActiveDirectoryUseSsl;
                uSSC.ActiveDirectoryDefaultDictionary = Settings.Default.ActiveDirectoryDefaultDictionary;
                // Each provider keeps its own default dictionary setting, and this is the last of
                // them copied.
                uSSC.MicrosoftOnlineDefaultDictionary = Settings.Default.MicrosoftOnlineDefaultDictionary;

                ////////////////////////////Ändere die Konfiguration////////////////////////////
                

                return uSSC;

            }
            catch (Exception ex)
            {
                // The method name is used as the log prefix, so the entry identifies this
                // operation for both rejections and real failures.
                Logger.Instance.WriteException(ex, MethodBase.GetCurrentMethod().Name);
                // Null is returned both for an unapproved client and for any other failure, so the
                // caller cannot tell the two apart from the return value.
                return null;
            }
        }
    }
}
