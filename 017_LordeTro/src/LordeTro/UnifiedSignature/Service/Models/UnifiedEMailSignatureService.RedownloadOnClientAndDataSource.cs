/*
 * Asks one registered client to download an e-mail signature again, and reports which data source
 * provider the service is configured for and that provider's default user attribute set. Each
 * operation first checks that the connecting client is approved and throws inside its own try
 * block, so a refusal ends the same way as any other error. The catch turns every failure into a
 * plain return value: a Failure response, Invalid or null. The two data source reads reload the
 * application settings before each lookup, so they answer from the stored settings rather than
 * from values cached when the settings were first loaded.
 */
using System;
using System.Linq;
using System.Data.Entity;
using LordeTro.Shared.Infrastructure;

using LordeTro.Signatures.Common.Classes;

using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Properties;

namespace LordeTro.UnifiedSignature.Service.Models
{
	public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
	{
		/// <summary>
		/// Get re-download emailsignature on client
		/// </summary>
		/// <returns>Acknowledgement that client accepted the notification</returns>
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
		public UnifiedSignatureServiceOperationResponse RedownloadEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid, EMailSignature eMailSignature)
		{
			// Every check below throws inside this try, so no exception reaches the caller;
			// refusal, bad input, an unknown client or a notification error all come back as a
			// Failure response carrying the exception message.
			try
			{
				if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
				{
					throw new UnauthorizedAccessException();
				}

				// An empty guid is treated the same as a missing argument, before any database
				// work is done.
				if (unifiedSignatureServiceClientGuid == Guid.Empty)
				{
					throw new ArgumentNullException(nameof(unifiedSignatureServiceClientGuid));
				}

				if (eMailSignature == null)
				{
					throw new ArgumentNullException();
				}

				Logger.Instance.WriteToLogFile(string.Format("{0}: signature {1} ({2}) on client {3}.", "RedownloadEmailSignatureOnClient", eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId, unifiedSignatureServiceClientGuid), EventSeverity.Information);
				// The context is used only to confirm that the target client is registered and to
				// get its name for the log. The notification itself is sent by guid, and the
				// included IP addresses and installed version are not read in this method.
				using (UnifiedEMailSignatureContext context = new UnifiedEMailSignatureContext())
				{
					Logger.Instance.WriteToLogFile(string.Format("{0}: reading client {1}.", "RedownloadEmailSignatureOnClient", unifiedSignatureServiceClientGuid), EventSeverity.Information);
					UnifiedSignatureServiceClient unifiedSignatureServiceClient = context.UnifiedSignatureServiceClients
						.Where(u => u.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid)
						.Include(u => u.UnifiedSignatureServiceClientIpAddresses)
						.Include(u => u.UnifiedSignatureServiceClientInstalledVersion)
						.FirstOrDefault();


					// An unknown guid ends as a Failure response whose message carries the "not
					// registered" text, not as a silent success.
					if (unifiedSignatureServiceClient == null)
					{
						throw new ArgumentNullException(nameof(unifiedSignatureServiceClientGuid), "The client is not registered.");
					}
										
					Logger.Instance.WriteToLogFile(string.Format("{0}: requesting client {1} to download signature {2} ({3}) again.", "RedownloadEmailSignatureOnClient", unifiedSignatureServiceClient.UnifiedSignatureServiceClientName, eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId), EventSeverity.Information);

					// notify the client
					NotifySingleClient(UnifiedSignatureServiceNotificationType.EmailSignatureRedownloadRequested, unifiedSignatureServiceClientGuid, eMailSignature);

					// write log
					Logger.Instance.WriteToLogFile(string.Format("{0}: client {1} notified for signature {2} ({3}).", "RedownloadEmailSignatureOnClient", unifiedSignatureServiceClient.UnifiedSignatureServiceClientName, eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId), EventSeverity.Information);
				}

				// Success here means only that NotifySingleClient returned without throwing; this
				// method inspects no result from it.
				return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, string.Empty);
			}
			catch (Exception ex)
			{
				Logger.Instance.WriteException(ex, "RedownloadEmailSignatureOnClient: ");
				return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, ex.Message);
			}
		}

		/// <summary>
		/// Returns DataSourceProviderType value
		/// </summary>
		/// <param name="connectingClientGuid">Client identifier</param>
		/// <returns>DataSourceProviderType value of the instance</returns>
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
		public DataSourceProviderType GetConfiguredDataSourceProviderType(Guid connectingClientGuid)
		{
			try
			{
				if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
				{
					throw new UnauthorizedAccessException();
				}

				Logger.Instance.WriteToLogFile(string.Format("{0}: requested by client {1}.", "GetConfiguredDataSourceProviderType", connectingClientGuid), EventSeverity.Information);

				// Reloading re-reads the persisted settings on every call, so a provider type
				// changed after the service started is returned instead of the stale cached value.
				Settings.Default.Reload();

				return Settings.Default.DataSourceProviderType;
			}
			catch (Exception ex)
			{
				Logger.Instance.WriteException(ex, "GetConfiguredDataSourceProviderType: ");
				// On any failure, including a refused caller, the method answers Invalid, so
				// callers cannot tell a denied call from a broken one.
				return DataSourceProviderType.Invalid;
			}
		}

		/// <summary>
		/// Returns DataSourceUserAttributes configured for the Service
		/// </summary>
		/// <param name="connectingClientGuid">Client identifier</param>
		/// <returns>DataSourceUserAttributes value of the instance</returns>
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
		[ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
		public DataSourceUserAttributes GetConfiguredDataSourceUserAttributes(Guid connectingClientGuid)
		{
			try
			{
				if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
				{
					throw new UnauthorizedAccessException();
				}

				Logger.Instance.WriteToLogFile(string.Format("{0}: requested by client {1}.", "GetConfiguredDataSourceUserAttributes", connectingClientGuid), EventSeverity.Information);

				Settings.Default.Reload();
				// The provider type is read once after the reload, and the switch below works on
				// this local copy.
				DataSourceProviderType dataSourceProviderType = Settings.Default.DataSourceProviderType;

				switch (dataSourceProviderType)
				{
					// Providers are grouped by the dictionary that holds their attribute list:
					// each provider type and its preloaded variant share one.
					case DataSourceProviderType.Database:
					case DataSourceProviderType.DatabasePreloaded:
						// For example, a configured DatabasePreloaded provider falls through to
						// this case and gets the same dictionary as Database.
						return Settings.Default.DatabaseDefaultDictionary;
					case DataSourceProviderType.ActiveDirectory:
					case DataSourceProviderType.ActiveDirectoryPreloaded:
						return Settings.Default.ActiveDirectoryDefaultDictionary;
					case DataSourceProviderType.MicrosoftOnline:
					case DataSourceProviderType.MicrosoftOnlinePreloaded:
						return Settings.Default.MicrosoftOnlineDefaultDictionary;
					// CustomDictionary has no preloaded variant among these cases, so it maps
					// alone.
					case DataSourceProviderType.CustomDictionary:
						return Settings.Default.CustomDictionaryDefaultDictionary;
				}

				// Any provider type not listed above, such as Invalid, gives null. This is the
				// same value the catch returns, so a caller cannot tell an unmapped provider from
				// a failed call.
				return null;
			}
			catch (Exception ex)
			{
				// The exception is logged here, and the caller receives only the null that
				// follows.
				Logger.Instance.WriteException(ex, "GetConfiguredDataSourceUserAttributes: ");
				return null;
			}
		}
	}
}
