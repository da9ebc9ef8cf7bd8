using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Reflection;
using System.ServiceModel;
using Core;
using LordeTro.Exceptions;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.Database;
using LordeTro.UnifiedSignature.Common.Models.Mails;
using LordeTro.UnifiedSignature.Service.Models.DBContext.Models;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Common.Models.Picture;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Controllers;
using LordeTro.UnifiedSignature.Service.Interfaces;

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
        [ServiceAccess(UnifiedSignatureServiceClientType.Internal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Administration)]
        [ServiceAccess(UnifiedSignatureServiceClientType.DevelopmentTest)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Developer)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Enterprise)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Office)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Professional)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Standard)]
        public bool Unsubscribe()
        {
            // This method never throws; every outcome is reported as true or false, and only a
            // successful removal from the pool returns true.
            try
            {
                ////////////////////////////Hole Client im Pool////////////////////////////
                UnifiedSignatureServiceClientInformation connectedClients =
                    ClientInformations.Find(client =>
                    client.ConnectionCallback == OperationContext.Current.GetCallbackChannel<IUnifiedSignatureServiceCallback>()
                    );

                // A null match means the calling channel was never registered or was already
                // removed, so a second Unsubscribe from the same client logs a critical
                // missing-registration entry and returns false.
                if (connectedClients != null)
                {
                    ////////////////////////////Logging////////////////////////////
                    Log.Instance().AppendLine("Client '" + connectedClients
                    + "' (IP '" + connectedClients.RemoteIP.ToString()
                    + "', ID '" + connectedClients.ClientId.ToString()
                    + "') disconnected.", EventSeverity.Information);
                    ////////////////////////////Logging////////////////////////////

                    ////////////////////////////Entferne den Client vom Pool////////////////////////////
                    return ClientInformations.Remove(connectedClients);
                }
                else
                {
                    ////////////////////////////Logging////////////////////////////
                    Log.Instance().AppendLine(new CriticalException(new MissingRegistrationException("An client are not connected")));
                    ////////////////////////////Logging////////////////////////////

                    return false;
                }
            }
            catch (Exception ex)
            {
                ////////////////////////////Logging////////////////////////////
                Log.Instance().AppendLine("Client disconnected with Exception", ex, "IP", LordeTroHelper.GetRemoteIpAddress());
                ////////////////////////////Logging////////////////////////////

                return false;
            }
        }

        /// <summary>
        /// Liefert die gültige Konfggiguration sofern die Authentifzierung durchgeführt werden konnte.
        /// </summary>
        /// <param name="connectingClientGuid">Client ID</param>
        /// <returns>Aktuell gültige Konfiguration</returns>
        [ServiceAccess(UnifiedSignatureServiceClientType.Office)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Enterprise)]
        public UnifiedSignatureServiceConfiguration GetUnifiedSignatureServiceConfiguration(Guid connectingClientGuid)
        {

            // The request is logged before the access check, so every call, including refused ones
            // and ones with an unknown or empty Guid, leaves an information entry.
            Log.Instance().AppendLine("Client '" + connectingClientGuid
                + "' request '" + MethodBase.GetCurrentMethod().Name + "'", EventSeverity.Information);
            // GetCurrentMethod is evaluated inside this method, so the name passed to the access
            // check and to the log is always this operation's own name.
            try
            {
                // The access check runs inside the try, so a refused client gets the same result
                // as any other failure: the UnauthorizedAccessException is logged by the catch and
                // the caller receives null, never the exception.
                if (!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid, MethodBase.GetCurrentMethod().Name))
                {
                    ////////////////////////////Wirf Exception////////////////////////////
                    throw new UnauthorizedAccessException();
                    ////////////////////////////Wirf Exception////////////////////////////
                }

                // The result of this call is discarded; every assignment below calls
                // LoadConfiguration again, so each of the nineteen properties comes from its own
                // call and nothing here guarantees they describe the same state if the
                // configuration changes in between.
                UnifiedSignatureServiceController.LoadConfiguration();

                // A new object is built and filled property by property rather than returning the
                // loaded one; the properties are assigned by reference, so the lists inside are
                // those returned by each load call.
                UnifiedSignatureServiceConfiguration uSSC = new UnifiedSignatureServiceConfiguration();

                //////////////////////////////////Ändere die Konfiguration////////////////////////////
                uSSC.BaseAssemblies = UnifiedSignatureServiceController.LoadConfiguration().BaseAssemblies;
                uSSC.BaseConfigurations = UnifiedSignatureServiceController.LoadConfiguration().BaseConfigurations;
                uSSC.BaseMailReceivers = UnifiedSignatureServiceController.LoadConfiguration().BaseMailReceivers;
                uSSC.BasePictures = UnifiedSignatureServiceController.LoadConfiguration().BasePictures;
                uSSC.BaseSignatures = UnifiedSignatureServiceController.LoadConfiguration().BaseSignatures;
                uSSC.BaseTemplatePlaceholders = UnifiedSignatureServiceController.LoadConfiguration().BaseTemplatePlaceholders;
                uSSC.BaseVersions = UnifiedSignatureServiceController.LoadConfiguration().BaseVersions;
                uSSC.Defaults = UnifiedSignatureServiceController.LoadConfiguration().Defaults;
                uSSC.BaseCompanies = UnifiedSignatureServiceController.LoadConfiguration().BaseCompanies;
                uSSC.BaseEMailLogs = UnifiedSignatureServiceController.LoadConfiguration().BaseEMailLogs;
                uSSC.BaseEnvelopeAddress = UnifiedSignatureServiceController.LoadConfiguration().BaseEnvelopeAddress;
                uSSC.BaseEvents = UnifiedSignatureServiceController.LoadConfiguration().BaseEvents;
                uSSC.BaseInterfaceMailSender = UnifiedSignatureServiceController.LoadConfiguration().BaseInterfaceMailSender;
                uSSC.BaseLicenses = UnifiedSignatureServiceController.LoadConfiguration().BaseLicenses;
                uSSC.BaseMailSender = UnifiedSignatureServiceController.LoadConfiguration().BaseMailSender;
                uSSC.BaseMailTemplates = UnifiedSignatureServiceController.LoadConfiguration().BaseMailTemplates;
                uSSC.BaseMailTranslations = UnifiedSignatureServiceController.LoadConfiguration().BaseMailTranslations;
                uSSC.BaseNotesLogs = UnifiedSignatureServiceController.LoadConfiguration().BaseNotesLogs;
                uSSC.BaseUnifiedSignatureClients = UnifiedSignatureServiceController.LoadConfiguration().BaseUnifiedSignatureClients;

                ////////////////////////////Ändere die Konfiguration////////////////////////////
                

                return uSSC;

            }
            catch (Exception ex)
            {
                // Any exception, from the access check, from loading or from copying, ends here;
                // callers must treat a null result as "no configuration", since this method never
                // returns a partially filled object.
                Log.Instance().AppendLine(ex, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }
    }
}
