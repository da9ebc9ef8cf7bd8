using System;
using System.Data.Entity;
using System.Linq;
using LordeTro.Exceptions;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
	public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
	{
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureAdministrationAgentService)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureAdministrationWebService)]
		public UnifiedSignatureServiceOperationResponse BlockUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid)
		{
			try
			{
				// Only a registered connecting client passes this check; any failure here, or
				// below, is turned into a Failure response carrying the exception message instead
				// of reaching the caller as an exception.
				if (!_clientService.ConfirmRegisteredClient(connectingClientGuid, ServicesResources.msg_Operation_PerformingOperationNotPermitted)) throw new ServiceException();
				// An empty id is rejected before any audit entry is written or a context is
				// created.
				if (unifiedSignatureServiceClientGuid == Guid.Empty) throw new ArgumentOutOfRangeException(ServicesResources.err_Argument_IdentifierIsNotSet);

				EventLogAuditLogWarningWrite(ServicesResources.eventLog_Client_Blocking, ServicesResources.eventLog_Event_RequestingClientGuid, unifiedSignatureServiceClientGuid);
				var usEMailSignatureContext = new UnifiedEMailSignatureContext();
				try
				{
					EventLogAuditLogWarningWrite(ServicesResources.eventLog_Event_RequestExecuting, ServicesResources.eventLog_Event_RequestingClientGuid, unifiedSignatureServiceClientGuid);

					var clientsCollection = usEMailSignatureContext.UnifiedSignatureServiceClients;
					// The IP addresses and installed version are loaded eagerly with the client;
					// nothing in this method reads them after the query.
					var unifiedSignatureServiceClient = (from client in clientsCollection where client.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid select client)
						.Include(client => client.UnifiedSignatureServiceClientIpAddresses)
						.Include(client => client.UnifiedSignatureServiceClientInstalledVersion)
						.FirstOrDefault();

					if (unifiedSignatureServiceClient == null) throw new ArgumentOutOfRangeException(ServicesResources.err_Client_NotFound);
					// Blocking is judged by the enabled flag alone, so a second request for a
					// disabled client returns a failure response rather than blocking it again.
					if (!unifiedSignatureServiceClient.UnifiedSignatureServiceClientEnabled) throw new ArgumentOutOfRangeException(ServicesResources.err_Client_IsAlreadyBlocked);

					EventLogAuditLogWarningWrite(ServicesResources.eventLog_Client_Disconnecting, ServicesResources.eventLog_Event_ClientGuid, unifiedSignatureServiceClient.UnifiedSignatureServiceClientId);
					//Disconnecting Signature Transfer Client;

					unifiedSignatureServiceClient.UnifiedSignatureServiceClientEnabled = false;
					unifiedSignatureServiceClient.UnifiedSignatureServiceClientStatus = UnifiedSignatureServiceClientStatus.Stopped;
					unifiedSignatureServiceClient.UnifiedSignatureServiceClientState = UnifiedSignatureServiceClientState.Blocked;

					//Ensure Change for Database
					usEMailSignatureContext.ChangeTracker.DetectChanges();
					// Saving before the notification means a client that is told it is blocked
					// will already find itself disabled in the database; a failed save leaves it
					// unnotified.
					usEMailSignatureContext.SaveChanges();

					// Only client types outside this list receive the blocked notification; the
					// web and agent service types listed here are updated in the database but
					// never notified.
					switch (unifiedSignatureServiceClient.UnifiedSignatureServiceClientType)
					{
						case UnifiedSignatureServiceClientType.UnifiedSignatureEMailSignatureFormatterWebService:
						case UnifiedSignatureServiceClientType.UnifiedSignatureManagementWebService:
						case UnifiedSignatureServiceClientType.UnifiedSignatureAdministrationWebService:
						case UnifiedSignatureServiceClientType.UnifiedSignatureAdministrationAgentService:
							break;
						default:
							NotifySingleClient(UnifiedSignatureServiceNotificationType.UnifiedSignatureServiceClientBlocked,
												unifiedSignatureServiceClientGuid,
												null);
							break;
					}
				}
				finally
				{
					// The context is disposed even when the lookup, save or notification throws.
					if (usEMailSignatureContext != null) usEMailSignatureContext.Dispose();
				}

				EventLogAuditLogWarningWrite(ServicesResources.eventLog_Client_Blocked, ServicesResources.eventLog_Event_ClientGuid, unifiedSignatureServiceClientGuid);
				return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
			}
			catch (Exception exception)
			{
				EventLogExceptionWrite(exception);
				return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, exception.Message);
			}
		}
	}
}
