using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
    /// <summary>
    /// The operations no piece of the service held (written for this build): the subscription and
    /// the language list.
    /// </summary>
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        /// <summary>
        /// Registers the caller: its client record (found by name and type, else created approved,
        /// as a new client record is) gets this connection's address, version and operating
        /// system, and its callback channel joins the connected clients. Returns the record's
        /// information; its id is the GUID every other operation is called with. A blocked client
        /// is registered too, but stays unapproved.
        /// </summary>
        public UnifiedSignatureServiceClientInformation Subscribe(UnifiedSignatureServiceClientInformation unifiedSignatureServiceClientInformation)
        {
            try
            {
                if (unifiedSignatureServiceClientInformation == null || !UnifiedSignatureServiceClientInformation.IsValid(unifiedSignatureServiceClientInformation))
                {
                    throw new InvalidUnifiedSignatureServiceClientInformationException();
                }

                var callback = OperationContext.Current.GetCallbackChannel<IUnifiedSignatureServiceCallback>();
                var remoteEndpoint = OperationContext.Current.IncomingMessageProperties.ContainsKey(RemoteEndpointMessageProperty.Name)
                    ? OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty
                    : null;
                IPAddress remoteAddress;
                if (remoteEndpoint == null || !IPAddress.TryParse(remoteEndpoint.Address, out remoteAddress))
                {
                    remoteAddress = null;
                }

                var name = unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationName;
                var clientType = unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationClientType;
                var version = unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationVersion.ToString();

                UnifiedSignatureServiceClient client;
                using (var context = new UnifiedEMailSignatureContext())
                {
                    client = context.UnifiedSignatureServiceClients
                        .Include(c => c.UnifiedSignatureServiceClientIpAddresses)
                        .Include(c => c.UnifiedSignatureServiceClientInstalledVersion)
                        .FirstOrDefault(c => c.UnifiedSignatureServiceClientName == name && c.UnifiedSignatureServiceClientType == clientType);

                    if (client == null)
                    {
                        client = new UnifiedSignatureServiceClient
                        {
                            UnifiedSignatureServiceClientId = Guid.NewGuid(),
                            UnifiedSignatureServiceClientName = name,
                            UnifiedSignatureServiceClientIpAddresses = new List<UnifiedSignatureServiceClientIpAddress>(),
                            UnifiedSignatureServiceClientApproved = true,
                            UnifiedSignatureServiceClientType = clientType,
                            UnifiedSignatureServiceClientLastStatus = UnifiedSignatureServiceClientStatus.Active,
                            UnifiedSignatureServiceClientLastState = UnifiedSignatureServiceClientState.Active,
                            UnifiedSignatureServiceClientEmailSignatures = new List<UnifiedSignatureServiceClientEMailSignature>()
                        };
                        context.UnifiedSignatureServiceClients.Add(client);
                        Logger.Instance.WriteToLogFile(string.Format("Subscribe: new client {0} ({1}, {2}).", client.UnifiedSignatureServiceClientId, name, clientType), EventSeverity.Information);
                    }

                    if (client.UnifiedSignatureServiceClientInstalledVersion == null
                        || client.UnifiedSignatureServiceClientInstalledVersion.UnifiedSignatureServiceClientVersionVersion != version)
                    {
                        client.UnifiedSignatureServiceClientInstalledVersion = new UnifiedSignatureServiceClientVersion(unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationVersion);
                    }

                    if (client.UnifiedSignatureServiceClientIpAddresses == null)
                    {
                        client.UnifiedSignatureServiceClientIpAddresses = new List<UnifiedSignatureServiceClientIpAddress>();
                    }
                    if (remoteAddress != null && client.UnifiedSignatureServiceClientIpAddresses.All(a => a.UnifiedSignatureServiceClientIpAddressIpAddress != remoteAddress.ToString()))
                    {
                        client.UnifiedSignatureServiceClientIpAddresses.Add(new UnifiedSignatureServiceClientIpAddress(remoteAddress));
                    }

                    client.UnifiedSignatureServiceClientOperatingSystem = unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientOperatingSystem ?? string.Empty;
                    client.UnifiedSignatureServiceClientLastSynched = DateTime.Now;
                    context.ChangeTracker.DetectChanges();
                    context.SaveChanges();
                }

                var connectedClientInformation = new UnifiedSignatureServiceClientInformation
                {
                    UnifiedSignatureServiceClientInformationId = client.UnifiedSignatureServiceClientId,
                    UnifiedSignatureServiceClientInformationName = client.UnifiedSignatureServiceClientName,
                    UnifiedSignatureServiceClientInformationApproved = client.UnifiedSignatureServiceClientApproved,
                    UnifiedSignatureServiceClientInformationLastSynched = client.UnifiedSignatureServiceClientLastSynched,
                    UnifiedSignatureServiceClientInformationHostName = unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationHostName,
                    UnifiedSignatureServiceClientInformationClientType = client.UnifiedSignatureServiceClientType,
                    UnifiedSignatureServiceClientInformationUserName = unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationUserName,
                    UnifiedSignatureServiceClientInformationVersion = unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationVersion,
                    UnifiedSignatureServiceClientInformationTimeConnected = DateTime.Now,
                    UnifiedSignatureServiceClientInformationIpAddress = remoteAddress == null ? null : remoteAddress.ToString(),
                    UnifiedSignatureServiceClientOperatingSystem = client.UnifiedSignatureServiceClientOperatingSystem,
                    UnifiedSignatureServiceClientInformationCallback = callback
                };

                // One entry per client: a client that subscribes again replaces its old channel.
                lock (ClientInformations)
                {
                    ClientInformations.RemoveAll(c => c.UnifiedSignatureServiceClientInformationId == connectedClientInformation.UnifiedSignatureServiceClientInformationId);
                    ClientInformations.Add(connectedClientInformation);
                }

                GlobalFunctions.LogStatusMessage(client.UnifiedSignatureServiceClientId, client.UnifiedSignatureServiceClientLastStatus, client.UnifiedSignatureServiceClientLastState, "Subscribed", UnifiedSignatureServiceOperationStatus.Acknowledged);
                Logger.Instance.WriteToLogFile(string.Format("Subscribe: client {0} ({1}) connected from {2}, approved: {3}.", client.UnifiedSignatureServiceClientId, client.UnifiedSignatureServiceClientName, connectedClientInformation.UnifiedSignatureServiceClientInformationIpAddress, client.UnifiedSignatureServiceClientApproved), EventSeverity.Information);

                return connectedClientInformation;
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, "Subscribe: ");
                return null;
            }
        }

        /// <summary>
        /// The languages a signature can be written in. Null when the caller is refused or the
        /// read fails.
        /// </summary>
        public List<EMailSignatureLanguage> GetEmailSignatureLanguages(Guid connectingClientGuid)
        {
            try
            {
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    throw new UnauthorizedAccessException();
                }

                using (var context = new UnifiedEMailSignatureContext())
                {
                    return context.EMailSignatureLanguages.OrderBy(l => l.EMailSignatueLanguageCode).ToList();
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, "GetEmailSignatureLanguages: ");
                return null;
            }
        }

        /// <summary>
        /// The language with this code; null when there is none, the caller is refused or the read
        /// fails.
        /// </summary>
        public EMailSignatureLanguage GetEmailSignatureLanguage(Guid connectingClientGuid, string emailSignatueLanguageCode)
        {
            try
            {
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    throw new UnauthorizedAccessException();
                }

                if (string.IsNullOrWhiteSpace(emailSignatueLanguageCode))
                {
                    throw new ArgumentNullException(nameof(emailSignatueLanguageCode));
                }

                using (var context = new UnifiedEMailSignatureContext())
                {
                    return context.EMailSignatureLanguages.FirstOrDefault(l => l.EMailSignatueLanguageCode == emailSignatueLanguageCode);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, "GetEmailSignatureLanguage: ");
                return null;
            }
        }
    }
}
