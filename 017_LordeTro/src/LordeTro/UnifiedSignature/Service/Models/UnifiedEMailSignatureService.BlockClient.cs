/*
 * Blocks a signature service client at the request of an approved caller. The caller is checked,
 * the target record is loaded and marked unapproved with Blocked status and state, and the change
 * is saved. The client is then notified unless its type is the portal or the other type. Every
 * exception, including authorization and lookup failures, is logged and returned as a Failure
 * response carrying its message, while success returns an empty message.
 */
using System;
using System.Data.Entity;
using System.Linq;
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
		/// <summary>
		/// Returns an operation response rather than throwing, so callers read the outcome from its
		/// status.
		/// </summary>
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
		public UnifiedSignatureServiceOperationResponse BlockUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid)
		{
			try
			{
				// The caller is checked before the argument, so an unapproved caller gets the
				// unauthorized failure even when the target id is empty.
				if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid)) throw new UnauthorizedAccessException();
				if (unifiedSignatureServiceClientGuid == Guid.Empty) throw new ArgumentOutOfRangeException(nameof(unifiedSignatureServiceClientGuid));

				Logger.Instance.WriteToLogFile(string.Format("BlockUnifiedSignatureServiceClient: blocking client {0}.", unifiedSignatureServiceClientGuid), EventSeverity.Warning);
				var usEMailSignatureContext = new UnifiedEMailSignatureContext();
				try
				{
					var clientsCollection = usEMailSignatureContext.UnifiedSignatureServiceClients;
					// The query matches clients by id and eagerly loads their IP addresses and
					// installed version; FirstOrDefault takes the first match or yields null when
					// no row matches.
					var unifiedSignatureServiceClient = (from client in clientsCollection where client.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid select client)
						.Include(client => client.UnifiedSignatureServiceClientIpAddresses)
						.Include(client => client.UnifiedSignatureServiceClientInstalledVersion)
						.FirstOrDefault();

					if (unifiedSignatureServiceClient == null) throw new ArgumentOutOfRangeException(nameof(unifiedSignatureServiceClientGuid), "Unified Signature Service Client was not found.");
					// Blocking is judged by the approved flag alone, so a second request for a
					// blocked client returns a failure response rather than blocking it again.
					if (!unifiedSignatureServiceClient.UnifiedSignatureServiceClientApproved) throw new ArgumentOutOfRangeException(nameof(unifiedSignatureServiceClientGuid), "Unified Signature Service Client is already blocked.");

					Logger.Instance.WriteToLogFile(string.Format("BlockUnifiedSignatureServiceClient: disconnecting client {0}.", unifiedSignatureServiceClient.UnifiedSignatureServiceClientId), EventSeverity.Warning);
					//Disconnecting Signature Transfer Client;

					unifiedSignatureServiceClient.UnifiedSignatureServiceClientApproved = false;
					// Status and state are both set to Blocked alongside the cleared flag, so all
					// three are written in the same save.
					unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastStatus = UnifiedSignatureServiceClientStatus.Blocked;
					unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastState = UnifiedSignatureServiceClientState.Blocked;

					//Ensure Change for Database
					usEMailSignatureContext.ChangeTracker.DetectChanges();
					// The save happens before notification, so if notification throws, the block
					// is already stored yet the catch below still returns Failure.
					usEMailSignatureContext.SaveChanges();

					// Only client types outside this list receive the blocked notification; the
					// portal and other (service-side) types listed here are updated in the database
					// but never notified.
					switch (unifiedSignatureServiceClient.UnifiedSignatureServiceClientType)
					{
						case UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal:
						case UnifiedSignatureServiceClientType.UnifiedSignatureOther:
							break;
						default:
							NotifySingleClient(UnifiedSignatureServiceNotificationType.UnifiedSignatureClientBlocked,
												unifiedSignatureServiceClientGuid,
												null);
							break;
					}
				}
				finally
				{
					// Disposal runs on both success and failure, before the completion log and the
					// return.
					if (usEMailSignatureContext != null) usEMailSignatureContext.Dispose();
				}

				Logger.Instance.WriteToLogFile(string.Format("BlockUnifiedSignatureServiceClient: client {0} blocked.", unifiedSignatureServiceClientGuid), EventSeverity.Warning);
				return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
			}
			catch (Exception exception)
			{
				Logger.Instance.WriteException(exception, "BlockUnifiedSignatureServiceClient: ");
				// The exception message becomes the response text, for example "Unified Signature
				// Service Client is already blocked." for a repeat request.
				return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, exception.Message);
			}
		}
	}
}
