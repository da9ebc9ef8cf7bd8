using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Entity;
using LordeTro.Shared.Infrastructure;
using LordeTro.Exceptions;

using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Collections;
using LordeTro.Signatures.Common.Interfaces;

using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Helpers;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Common.Models.EMailSignatureAttribute;
using LordeTro.UnifiedSignature.Common.Models.EMailSignatureRandomizer;
using LordeTro.UnifiedSignature.Common.Models.EMailSignatureState;
using LordeTro.UnifiedSignature.Common.Models.EMailSignatureTemplate;
using LordeTro.UnifiedSignature.Common.Models.EMailSignatureTemplateAttribute;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.EMailSignatureSuperCedence;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.ServiceResponse;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Helpers;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
	public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
	{
		/// <summary>
		/// Get re-download emailsignature on client
		/// </summary>
		/// <returns>Acknowledgement that client accepted the notification</returns>
		[ServiceAccess(UnifiedSignatureServiceClientType.InteractiveUserApplication)]
		[ServiceAccess(UnifiedSignatureServiceClientType.Promoter)]
		public UnifiedSignatureServiceOperationResponse RedownloadEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid, EMailSignature eMailSignature)
		{
			try
			{
				// The access check comes first, so a refused caller learns nothing about whether
				// the target client or signature exists.
				if (!IsConnectingClientAllowedForRequestedService(connectingClientGuid, Resources.RedownloadEmailSignatureOnClient))
				{
					throw new UnifiedSignatureServiceClientNotAllowedException();
				}

				// An empty GUID could never match a stored client, so it is rejected before any
				// database work.
				if (unifiedSignatureServiceClientGuid == Guid.Empty)
				{
					throw new ArgumentNullException(Resources.EmailSignatureGuidName);
				}

				if (eMailSignature == null)
				{
					throw new ArgumentNullException();
				}

				Logger.WriteInformation(string.Format(Resources.InvokedUploadEmailSignatureOnClient, Resources.UploadEmailSignatureOnClient, eMailSignature.DeviceSpecific, eMailSignature.EMailSignatureGuid, unifiedSignatureServiceClientGuid));
				using (UnifiedEMailSignatureContext context = CreateUnifiedEMailSignatureContext())
				{
					Logger.WriteInformation(string.Format(Resources.EnteredMethodWithClientGuid, Resources.UploadEmailSignatureOnClient, unifiedSignatureServiceClientGuid));
					// The IP addresses and installed version are loaded eagerly, so ToString in
					// the log lines below still works after the context is disposed.
					UnifiedSignatureServiceClient unifiedSignatureServiceClient = context.UnifiedSignatureServiceClients
						.Where(u => u.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid)
						.Include(u => u.UnifiedSignatureServiceClientIpAddresses)
						.Include(u => u.UnifiedSignatureServiceClientInstalledVersion)
						.FirstOrDefault();


					// An unknown client GUID fails the call, so no notification is sent to a
					// client the service does not know.
					if (unifiedSignatureServiceClient == null)
					{
						throw new ArgumentNullException(Resources.UnifiedSignatureServiceClientGuid);
					}
										
					// This is logged before notifying, so the log shows what was requested even
					// when the notification throws.
					Logger.WriteInformation(string.Format(Resources.RequestedUploadEmailSignatureOnClient, Resources.UploadEmailSignatureOnClient, unifiedSignatureServiceClient.ToString(), eMailSignature.DeviceSpecific, eMailSignature.EMailSignatureGuid));

					// notify the client
					NotifySingleClient(UnifiedSignatureServiceNotificationType.SignatureUpdateNotification, unifiedSignatureServiceClientGuid, eMailSignature);

					// write log
					Logger.WriteInformation(string.Format(Resources.NotifyEmailSignatureOnClientSucceeded, Resources.UploadEmailSignatureOnClient, unifiedSignatureServiceClient.ToString(), eMailSignature.DeviceSpecific, eMailSignature.EMailSignatureGuid));
				}

				// Successful only means NotifySingleClient returned without throwing; the shown
				// code does not wait for the client to confirm the download.
				return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Successful, string.Empty);
			}
			catch (Exception ex)
			{
				// Every failure, including access denial and bad arguments, is logged and turned
				// into a Failed response rather than rethrown, so WCF callers read the outcome
				// from the status and message instead of a fault.
				Logger.WriteError(ex, Resources.UploadEmailSignatureOnClient);
				return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failed, LordeTroSignatureExceptionHelper.GetExceptionMessages(ex));
			}
		}

		/// <summary>
		/// Returns DataSourceProviderType value
		/// </summary>
		/// <param name="connectingClientGuid">Client identifier</param>
		/// <returns>DataSourceProviderType value of the instance</returns>
		[ServiceAccess(UnifiedSignatureServiceClientType.Promoter)]
		[ServiceAccess(UnifiedSignatureServiceClientType.ClientAgent)]
		[ServiceAccess(UnifiedSignatureServiceClientType.MailTransportAgent)]
		[ServiceAccess(UnifiedSignatureServiceClientType.Management)]
		[ServiceAccess(UnifiedSignatureServiceClientType.Reporting)]
		[ServiceAccess(UnifiedSignatureServiceClientType.ServiceAccount)]
		[ServiceAccess(UnifiedSignatureServiceClientType.MailTransportAgent)]
		[ServiceAccess(UnifiedSignatureServiceClientType.InteractiveUserApplication)]
		[ServiceAccess(UnifiedSignatureServiceClientType.Administrator)]
		public DataSourceProviderType GetConfiguredDataSourceProviderType(Guid connectingClientGuid)
		{
			try
			{
				if (!IsConnectingClientAllowedForRequestedService(connectingClientGuid, Resources.GetConfiguredDataSourceProviderType))
				{
					throw new UnifiedSignatureServiceClientNotAllowedException();
				}

				Logger.WriteInformation(string.Format(Resources.EnteredGetConfiguredDataSourceProviderType, Resources.GetConfiguredDataSourceProviderTypeMethodName, connectingClientGuid));

				// Settings are reloaded on every call, so the answer reflects the current
				// configuration rather than what was loaded at start-up.
				LoadSignatureServiceConfigurationData(UnifiedSignatureServiceSettings.Settings);

				return UnifiedSignatureServiceSettings.Settings.DataSourceProviderType;
			}
			catch (Exception ex)
			{
				Logger.WriteError(ex, Resources.GetConfiguredDataSourceProviderTypeMethodName);
				// On any failure, including a refused caller, the method still answers CSV, so
				// callers cannot tell a denied or broken call from a service genuinely set up for
				// CSV.
				return DataSourceProviderType.CSV;
			}
		}

		/// <summary>
		/// Returns DataSourceUserAttributes configured for the Service
		/// </summary>
		/// <param name="connectingClientGuid">Client identifier</param>
		/// <returns>DataSourceUserAttributes value of the instance</returns>
		[ServiceAccess(UnifiedSignatureServiceClientType.Reporting)]
		[ServiceAccess(UnifiedSignatureServiceClientType.Administrator)]
		[ServiceAccess(UnifiedSignatureServiceClientType.Promoter)]
		[ServiceAccess(UnifiedSignatureServiceClientType.ClientAgent)]
		[ServiceAccess(UnifiedSignatureServiceClientType.MailTransportAgent)]
		[ServiceAccess(UnifiedSignatureServiceClientType.InteractiveUserApplication)]
		[ServiceAccess(UnifiedSignatureServiceClientType.ServiceAccount)]
		[ServiceAccess(UnifiedSignatureServiceClientType.Management)]
		public DataSourceUserAttributes GetConfiguredDataSourceUserAttributes(Guid connectingClientGuid)
		{
			try
			{
				if (!IsConnectingClientAllowedForRequestedService(connectingClientGuid, Resources.GetConfiguredDataSourceUserAttributes))
				{
					throw new UnifiedSignatureServiceClientNotAllowedException();
				}

				Logger.WriteInformation(string.Format(Resources.EnteredGetConfiguredDataSourceUserAttributes, Resources.GetConfiguredDataSourceUserAttributesMethodName, connectingClientGuid));

				// Settings are reloaded on every call, so a changed configuration takes effect
				// without restarting the service.
				LoadSignatureServiceConfigurationData(UnifiedSignatureServiceSettings.Settings);
				DataSourceProviderType dataSourceProviderType = UnifiedSignatureServiceSettings.Settings.DataSourceProviderType;

				switch (dataSourceProviderType)
				{
					// Providers are grouped by the helper that can read their attribute list: CSV
					// and tab-delimited share the CSV helper, SmtpEx and SharePoint export share
					// the SharePoint helper, and SQL Server and ODBC share the SQL helper.
					case DataSourceProviderType.CSV:
					case DataSourceProviderType.TABDelemited:
						return CsvDataHelper.GetDataSourceUserAttributes(UnifiedSignatureServiceSettings.Settings);
					case DataSourceProviderType.SmtpEx:
					case DataSourceProviderType.SharePointExport:
						return SharepointDataHelper.GetDataSourceUserAttributes(UnifiedSignatureServiceSettings.Settings);
					case DataSourceProviderType.MSSQLServer:
					case DataSourceProviderType.ODBC:
						return SqlServerDataHelper.GetDataSourceUserAttributes(UnifiedSignatureServiceSettings.Settings);
					case DataSourceProviderType.StandardProperties:
						return ClientActionDirectoryDataHelper.GetDataSourceUserAttributes(UnifiedSignatureServiceSettings.Settings);
				}

				// Reached only for a provider type that no case handles, so an added
				// DataSourceProviderType returns null until it gets its own case.
				return null;
			}
			catch (Exception ex)
			{
				Logger.WriteError(ex, Resources.GetConfiguredDataSourceUserAttributesMethodName);
				// A null here means the call failed or was refused; the caller cannot tell which
				// from the return value alone.
				return null;
			}
		}
	}
}
