using System;
using System.ServiceModel;
using Core;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Comparers;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Common.Models.Times;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Models.IoI;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.UnifiedSignature.Service.Models
{
	public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
	{
		/// <summary>
		/// Stores a new service configuration and pushes each of its settings to every connected
		/// client. Failures never escape as exceptions; they are turned into a failed response
		/// carrying the exception message.
		/// </summary>
		[ServiceAccess(UnifiedSignatureServiceClientType.System)]
		public UnifiedSignatureServiceOperationResponse SetUnifiedSignatureServiceConfiguration(
			Guid connectingClientGuid,
			UnifiedSignatureServiceConfiguration unifiedSignatureServiceConfiguration)
		{
            // The call is logged before the access check, so rejected callers are recorded too.
            this.WriteEvent(
                this.GetType(),
                this.GetEventID(9861, null, connectingClientGuid),
                EventSeverity.Information);

			try
			{
				// Access is checked before the argument is looked at, so an unauthorised caller
				// gets the access fault even when it sends a null configuration.
				if(!SignatureServiceHelper.CheckServiceClientAccess(
					connectingClientGuid,
					StringPool.GetString(10422)))
				{
					throw new FaultException(this.GetExceptionMessage(9, null));
				}

				if(null == unifiedSignatureServiceConfiguration)
				{
					throw new FaultException(this.GetExceptionMessage(10, null));
				}

				// The configuration is written before anything is broadcast. If writing throws, no
				// client is notified and the caller gets a failed response.
				this.WriteUnifiedSignatureServiceConfigurationToRegister(
					unifiedSignatureServiceConfiguration,
					this.GetEventID(8, null));

				// The lock keeps the broadcasts of one call together, so a concurrent call cannot
				// interleave its settings with these and leave clients holding a mix of two
				// configurations.
				lock(configurationLock)
				{
					this.WriteEvent(
						this.GetType(),
						this.GetEventID(9, null),
						EventSeverity.Information);

					// Each setting goes out as its own message with its own event ID. If one send
					// throws, the rest are skipped, while the stored configuration stays written
					// and earlier messages stay delivered.
					this.SendBroadcastedMessage(
						this.GetEventID(10, null),
						this.GetMessageNotification(unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(11, null),
						this.GetPrivateDataCollectionToLDAPPurgeTimeRangeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(12, null),
						this.GetSignatureLogDataCollectionToLDAPPurgeTimeRangeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(13, null),
						this.GetSignaturePublicationPurgeTimeRangeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(14, null),
						this.GetSignaturesFileCollectionToApplicationDataPurgeTimeRangeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(15, null),
						this.GetUserXDocumentCollectionPurgeDateMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(16, null),
						this.GetUserAttributesSynchronizationFromEmployeeDataSourceTimeRangeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(17, null),
						this.GetUserMappingCollectionPurgeTimeRangeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(18, null),
						this.GetEMailAddressProcessingPeriodMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(19, null),
						this.GetSignaturePublicationDateMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(20, null),
						this.GetSignatureLogSendingDateMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(21, null),
						this.GetAdvertisingProcessingPeriodMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(22, null),
						this.GetMarketingAdvertisingProcessingPeriodMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(23, null),
						this.GetAdditionalAdvertisingProcessingPeriodMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(24, null),
						this.GetAdditionalEventAdvertisingProcessingPeriodMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(25, null),
						this.GetAdditionalSignatureEventProcessingPeriodMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(26, null),
						this.GetSignaturePublicationTimeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(27, null),
						this.GetSignatureLogSendingTimeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(28, null),
						this.GetAdvertisingProcessingTimeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(29, null),
						this.GetMarketingAdvertisingProcessingTimeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(30, null),
						this.GetAdditionalAdvertisingProcessingTimeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(31, null),
						this.GetAdditionalEventAdvertisingProcessingTimeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(32, null),
						this.GetAdditionalSignatureEventProcessingTimeMessageNotification(
							unifiedSignatureServiceConfiguration));

					this.SendBroadcastedMessage(
						this.GetEventID(33, null),
						this.GetAdditionalGroupAdvertisingProcessingTimeMessageNotification(
							unifiedSignatureServiceConfiguration));
				}

				// This completion event is written only when the store and every broadcast have
				// finished without an exception.
				this.WriteEvent(
					this.GetType(),
					this.GetEventID(34, null),
					EventSeverity.Information);

				return 
					this.GetSetUnifiedSignatureServiceConfigurationSucceededResponse("");
			}
			catch(Exception exception)
			{
                // Any exception, including the access and null faults thrown above, ends here and
                // becomes a failed response instead of a fault reaching the caller.
                this.WriteEvent(
					this.GetType(),
					exception,
					this.GetEventID(10542, null));

				return 
					this.GetSetUnifiedSignatureServiceConfigurationFailedResponse(
						exception.Message);
			}
		}

		/// <summary>
		/// Either client type may call this. The access check below still decides per caller.
		/// </summary>
		[ServiceAccess(UnifiedSignatureServiceClientType.SignaturesWindowsClient)]
		[ServiceAccess(UnifiedSignatureServiceClientType.System)]
		public UnifiedSignatureServiceOperationStatus RestartService(
			Guid connectingClientGuid,
			Guid clientGuidForRestart)
		{
			// Unlike the configuration call, nothing is logged before the access check, so
			// rejected restart requests leave only the failure entry written in the catch block.
			try
			{
				if(!SignatureServiceHelper.CheckServiceClientAccess(
					connectingClientGuid,
					StringPool.GetString(10501)))
				{
					throw new FaultException(this.GetExceptionMessage(9, null));
				}

				this.WriteEvent(
					this.GetType(),
					this.GetEventID(10789, null, clientGuidForRestart),
					EventSeverity.Information);

				// The restart notification carries no payload, and only the client identified by
				// the given GUID is targeted.
				this.NotifySingleClient(
					UnifiedSignatureServiceNotificationType.Restart,
					clientGuidForRestart,
					null);

				return 
					UnifiedSignatureServiceOperationStatus.Succeeded;
			}
			catch(Exception exception)
			{
				// Any failure, including an access fault or an error while notifying, is logged
				// here with both the full exception and its message.
				this.WriteEvent(
					this.GetType(),
					string.Concat(
						StringPool.GetString(10676),
						exception,
						StringPool.GetString(9179),
						exception.Message));
                // Callers get only a status value with no message, so the log entry is the only
                // record of why the restart failed.
                return 
					UnifiedSignatureServiceOperationStatus.Failed;
			}
		}
	}
}
