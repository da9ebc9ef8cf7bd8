/*
 * Two service operations, each of which first checks that the calling client's Guid is approved.
 * The first validates a configuration object, copies it into the application settings, saves them,
 * and then, under a lock, broadcasts a configuration-changed notification to the clients. The
 * second sends a restart-request notification to one chosen client. Both catch any exception, log
 * it and report failure through their return value, so the exception never reaches the caller.
 */
using System;
using System.ServiceModel;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Properties;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.UnifiedSignature.Service.Models
{
	public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
	{
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
		public UnifiedSignatureServiceOperationResponse SetUnifiedSignatureServiceConfiguration(
			Guid connectingClientGuid,
			UnifiedSignatureServiceConfiguration unifiedSignatureServiceConfiguration)
		{
            // This entry is written before the approval check, so refused callers are also logged.
            Logger.Instance.WriteToLogFile(
                string.Format("SetUnifiedSignatureServiceConfiguration: requested by client {0}.", connectingClientGuid),
                EventSeverity.Information);

			try
			{
				if(!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(
					connectingClientGuid))
				{
					// This is thrown rather than returned so that the catch block below turns it
					// into a Failure response carrying the exception's message, the same path
					// every other error takes.
					throw new UnauthorizedAccessException();
				}

				// A null configuration, or one missing what its data source provider type needs, is
				// refused before anything is written.
				if(!UnifiedSignatureServiceConfiguration.IsValid(unifiedSignatureServiceConfiguration))
				{
					throw new InvalidServiceConfigurationException();
				}

				// Each field is copied one to one into Settings.Default. A field added to the
				// configuration type needs its own line here, or it is not kept.
				Settings.Default.DataSourceProviderType = unifiedSignatureServiceConfiguration.DataSourceProviderType;
				Settings.Default.DataSourceUser = unifiedSignatureServiceConfiguration.DataSourceUser;
				Settings.Default.DataSourcePassword = unifiedSignatureServiceConfiguration.DataSourcePassword;
				Settings.Default.MaxHighPerfomanceTestThreads = unifiedSignatureServiceConfiguration.MaximumConcurrentDownloads;
				Settings.Default.LoggingLevel = unifiedSignatureServiceConfiguration.LoggingLevel;
				Settings.Default.CustomDictionaryDefaultDictionary = unifiedSignatureServiceConfiguration.CustomDictionaryDefaultDictionary;
				Settings.Default.DatabaseConnectionString = unifiedSignatureServiceConfiguration.DatabaseConnectionString;
				Settings.Default.DatabaseUserExistsCommand = unifiedSignatureServiceConfiguration.DatabaseUserExistsCommand;
				Settings.Default.DatabaseUserExpiredCommand = unifiedSignatureServiceConfiguration.DatabaseUserExpiredCommand;
				Settings.Default.DatabaseUserLockedCommand = unifiedSignatureServiceConfiguration.DatabaseUserLockedCommand;
				Settings.Default.DatabaseUserDisabledCommand = unifiedSignatureServiceConfiguration.DatabaseUserDisabledCommand;
				Settings.Default.DatabaseGetPropertyCommand = unifiedSignatureServiceConfiguration.DatabaseGetPropertyCommand;
				Settings.Default.DatabaseDefaultDictionary = unifiedSignatureServiceConfiguration.DatabaseDefaultDictionary;
				Settings.Default.ActiveDirectoryDomainName = unifiedSignatureServiceConfiguration.ActiveDirectoryDomainName;
				Settings.Default.ActiveDirectoryDomainDn = unifiedSignatureServiceConfiguration.ActiveDirectoryDomainDn;
				Settings.Default.ActiveDirectoryServerFqdn = unifiedSignatureServiceConfiguration.ActiveDirectoryServerFqdn;
				Settings.Default.ActiveDirectoryLdapPort = unifiedSignatureServiceConfiguration.ActiveDirectoryLdapPort;
				Settings.Default.ActiveDirectoryUseSsl = unifiedSignatureServiceConfiguration.ActiveDirectoryUseSsl;
				Settings.Default.ActiveDirectoryDefaultDictionary = unifiedSignatureServiceConfiguration.ActiveDirectoryDefaultDictionary;
				Settings.Default.MicrosoftOnlineDefaultDictionary = unifiedSignatureServiceConfiguration.MicrosoftOnlineDefaultDictionary;
				// Saving happens before the broadcast, so clients that re-read the configuration
				// after being notified get the new values.
				Settings.Default.Save();

				// Only the notification runs under configurationLock. The settings writes and Save
				// above run outside it.
				lock(configurationLock)
				{
					Logger.Instance.WriteToLogFile(
						"SetUnifiedSignatureServiceConfiguration: configuration saved, notifying the clients.",
						EventSeverity.Information);

					// The clients are told once that the configuration changed; each reads what it
					// needs again. If the send throws, the stored configuration stays written.
					this.BroadcastNotification(
						true,
						UnifiedSignatureServiceNotificationType.EmailSignatureConfigurationChanged,
						null);
				}

				Logger.Instance.WriteToLogFile(
					"SetUnifiedSignatureServiceConfiguration: completed.",
					EventSeverity.Information);

				// Success carries an empty message. Only the failure path fills in the exception's
				// text.
				return 
					new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
			}
			catch(Exception exception)
			{
                Logger.Instance.WriteException(
					exception,
					"SetUnifiedSignatureServiceConfiguration: ");

				return 
					new UnifiedSignatureServiceOperationResponse(
						UnifiedSignatureServiceOperationStatus.Failure,
						exception.Message);
			}
		}

		/// <summary>
		/// Both the management portal and the tester are listed for this operation, unlike the
		/// configuration setter above.
		/// </summary>
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
		public UnifiedSignatureServiceOperationStatus RestartService(
			Guid connectingClientGuid,
			Guid clientGuidForRestart)
		{
			try
			{
				// Unlike the setter, nothing is logged before this check, so a refused restart
				// shows up only through the exception log below.
				if(!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(
					connectingClientGuid))
				{
					throw new UnauthorizedAccessException();
				}

				// Two Guids are in play: connectingClientGuid is the caller that is checked for
				// approval, and clientGuidForRestart is the target that receives the notification.
				// The target is not checked here.
				Logger.Instance.WriteToLogFile(
					string.Format("RestartService: requested for client {0}.", clientGuidForRestart),
					EventSeverity.Information);

				// Nothing restarts in this method; it only sends ServiceRestartRequested to the
				// target client. Success means this call returned without throwing.
				this.NotifySingleClient(
					UnifiedSignatureServiceNotificationType.ServiceRestartRequested,
					clientGuidForRestart,
					null);

				return 
					UnifiedSignatureServiceOperationStatus.Success;
			}
			catch(Exception exception)
			{
				Logger.Instance.WriteException(
					exception,
					"RestartService: ");
                // Failure is returned as a bare status with no message, so the exception text
                // exists only in the log.
                return 
					UnifiedSignatureServiceOperationStatus.Failure;
			}
		}
	}
}
