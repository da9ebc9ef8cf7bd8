#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;

#endregion

namespace LordeTro.UnifiedSignature.Client.Classes
{
	/// <summary>
	/// Provides actions for the UI to attach signature logic to via delegate methods or via user driven 
	/// UI actions.
	/// </summary>
	public sealed partial class UnifiedSignatureClientActions
	{
		/// <summary>
		/// Runs the E-mail signature logic.
		/// </summary>
		/// <param name="eMailSignature">The E-mail signature.</param>
		/// <param name="automaticallyConfigurePublishedSignatures">If set to <c>true</c> automatically configure 
		/// published signatures.</param>
		internal void RunEmailSignatureLogic(EMailSignature eMailSignature, bool automaticallyConfigurePublishedSignatures = false)
		{
			// Initialize method level variables
			var methodBaseName = "RunEmailSignatureLogic: ";

			// Log method beginning
			Logger.Instance.WriteToLogFile(methodBaseName + "Unified Signature Service Client EMail Signature Logic Initiating.");

			// Try to...
			try
			{
                //handle bad parameter
                if (!EMailSignature.IsValid(eMailSignature))
                {
                    // Returning here happens before the context is opened and the lock is taken,
                    // so an invalid parameter never touches the local database; the exception
                    // handler is not involved.
                    Logger.Instance.WriteToLogFile(methodBaseName + "An invalid email signature was passed as the parameter, will not continue.");
                    // The same validity check runs again on the stored record further down; that
                    // later failure throws instead of returning, and is logged by the catch block.
                    return;
                }

				// Use the UnifiedSignatureClientContext
				using (var usc = new UnifiedSignatureClientContext(UnifiedSignatureClientFileStore.Instance.ConstructClientConnectionString()))
				{
					// Lock all async logic that could run at the same time the signature generation
					// logic is running, imports, exports, ect.
					lock (SignatureLogicLock)
					{
						// Get the existing web site signature if any
						var existingUnifiedSignatureClientEMailSignature = (from emsc in usc.ClientEMailSignatures.AsNoTracking()
																		    where emsc.EMailSignatureItemId == eMailSignature.EMailSignatureItemId
																		    select emsc).
																			Include(emsl => emsl.EMailSignatureLanguage).
																			Include(emsf => emsf.EMailSignatureFiles).
																			Include(emsg => emsg.EMailSignatureConfigurationGroups).
																			FirstOrDefault();

						// Check if local email signature is different from service email signature; the store
						// then removes the outdated local row.
						if (existingUnifiedSignatureClientEMailSignature != null &&
							UnifiedSignatureClientFileStore.Instance.CompareLocalRemoteEmailSignatures(eMailSignature, existingUnifiedSignatureClientEMailSignature))
						{
							// Log email signature template static file changed
							Logger.Instance.WriteToLogFile(methodBaseName + "Will replace email signature with name " + eMailSignature.EMailSignatureName + " and GUID " + eMailSignature.EMailSignatureItemId + " with newer service configuration.");

							// Update email signature: its cached files go too, and it is added again below as a new one
							UnifiedSignatureClientFileStore.Instance.DeleteCachedEmailSignatureFromClient(existingUnifiedSignatureClientEMailSignature);
							existingUnifiedSignatureClientEMailSignature = null;
						}

						// Check to see if a signature already exist for the passed email signature and if not...
						if (existingUnifiedSignatureClientEMailSignature == null)
						{
							// Log email signature not found
							Logger.Instance.WriteToLogFile(methodBaseName + "Found new email signature with name " + eMailSignature.EMailSignatureName + 
								" and GUID " + eMailSignature.EMailSignatureItemId);

							// Add new email signature
							existingUnifiedSignatureClientEMailSignature = eMailSignature.ToUnifiedSignatureClientEMailSignature();

							// Set bound signature language
							existingUnifiedSignatureClientEMailSignature.EMailSignatureLanguage = (from emsl in usc.ClientEMailSignatureLanguages
																								   where emsl.EMailSignatueLanguageCode == existingUnifiedSignatureClientEMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode
																								   select emsl).FirstOrDefault() ?? existingUnifiedSignatureClientEMailSignature.EMailSignatureLanguage;

							// Set download and configuration flags
							existingUnifiedSignatureClientEMailSignature.IsEmailSignatureDownloaded = false;
							// A newly added signature starts as neither downloaded nor configured, so
							// the download check below treats it as needing a download on this first
							// pass.
							existingUnifiedSignatureClientEMailSignature.ConfigurationStatus = UnifiedSignatureServiceClientStatus.Unknown;
							existingUnifiedSignatureClientEMailSignature.IsEmailSignatureConfigured = false;
							// The removal status is unknown as well, so that the signature is not
							// reported as configured or removed until a download has set it.
							existingUnifiedSignatureClientEMailSignature.RemovalStatus = UnifiedSignatureServiceClientStatus.Unknown;

							// Add email signature
							usc.ClientEMailSignatures.Add(existingUnifiedSignatureClientEMailSignature);

							// Detect changes
							usc.ChangeTracker.DetectChanges();

							// Save changes
							var recordsAffected = usc.SaveChanges();

							// Log email signature add status
							Logger.Instance.WriteToLogFile(methodBaseName + "Email Signature with name " + existingUnifiedSignatureClientEMailSignature.EMailSignatureName + ", GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + " and " + existingUnifiedSignatureClientEMailSignature.EMailSignatureFiles.Count + " files was successfully added to the local client database.");
						}

						// Check if email signature was found or created, skip if invalid email signature
						if (!EMailSignature.IsValid(existingUnifiedSignatureClientEMailSignature))
						{
							// Throw new exception
							throw new InvalidEMailSignatureException();
						}

						// Log email signature found
						Logger.Instance.WriteToLogFile(methodBaseName + "Found existing email signature with name " + existingUnifiedSignatureClientEMailSignature.EMailSignatureName + " and GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + ". The local email signature matches the service email signature.");

						// Check if email signature is published
						if (existingUnifiedSignatureClientEMailSignature.EMailSignatureIsPublished)
						{
							// Check if it is downloaded and configured already
							if (existingUnifiedSignatureClientEMailSignature.IsEmailSignatureDownloaded && existingUnifiedSignatureClientEMailSignature.IsEmailSignatureConfigured)
							{
								// Log email signature already configured status
								Logger.Instance.WriteToLogFile(methodBaseName + "Existing email signature with name " + existingUnifiedSignatureClientEMailSignature.EMailSignatureName + " and GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + " is published and already configured, skipping email signature.");

								// Element was already configured
								return;
							}
						}

						// Check if email signature has to be downloaded
						if (!existingUnifiedSignatureClientEMailSignature.IsEmailSignatureDownloaded)
						{
							// Download email signature and log the result
							var signatureDownloadResponse = DownloadEMailSignature(existingUnifiedSignatureClientEMailSignature, false, true);
							// The response status is only logged here; a failed download does not
							// stop the method, because the resource step below decides whether
							// local files can still be used.
							Logger.Instance.WriteToLogFile(methodBaseName + "Download for email signature " + existingUnifiedSignatureClientEMailSignature.EMailSignatureName + " with GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + ": " + signatureDownloadResponse.UnifiedSignatureServiceOperationResponseOperationStatus);
						}

						// Download the service email signature's resources (a file here with the same length and hash is kept)
						// Signature failed to be downloaded and there are no local files we can fall back to, simply don't stamp signature but log file error
						if (DownloadEMailSignature(eMailSignature, false, true).UnifiedSignatureServiceOperationResponseOperationStatus != UnifiedSignatureServiceOperationStatus.Success &&
							eMailSignature.EMailSignatureFiles.Any(emsf => !System.IO.File.Exists(UnifiedSignatureClientFileStore.Instance.GetLocalEmailSignatureFileFullName(emsf))))
						{
							// Return from method
							return;
						}

						// Log email signature found
						Logger.Instance.WriteToLogFile(methodBaseName + "Found existing email signature with name " + existingUnifiedSignatureClientEMailSignature.EMailSignatureName + " and GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + ". Checking if email signature is published.");

						// Check if email signature is published...
						if (!existingUnifiedSignatureClientEMailSignature.EMailSignatureIsPublished)
						{
							// Log email signature not published
							Logger.Instance.WriteToLogFile(methodBaseName + "Existing email signature with name " + existingUnifiedSignatureClientEMailSignature.EMailSignatureName + " and GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + " isn't published, skipping email signature.");

							// Skip email signature
							return;
						}
						// Select user pipeline logic
						else if (automaticallyConfigurePublishedSignatures == true)
						{
							// Configure published signature for e-mail clients if it is not configured yet and the
							// user is in one of its groups
							if (!existingUnifiedSignatureClientEMailSignature.IsEmailSignatureConfigured && ShouldConfigureEmailSignatureForUser(eMailSignature))
							{
								// Attempt to configure outlook signature resource
								ConfigureEMailSignature(GetEmailSignatureForUser(
								   eMailSignature.EMailSignatureItemId,
								   UnifiedSignatureClient.Instance.UnifiedSignatureClientWindowsIdentity.Name,
								   UnifiedSignatureClient.Instance.UnifiedSignatureClientDataSourceProviderType));
							}
						}
					}
				}
			}
			// Catch and log any exception
			catch (Exception exception)
			{
				// Handle error
				Logger.Instance.WriteException(exception, methodBaseName);
			}
		}

		/// <summary>
		/// Gets the license info.
		/// </summary>
		/// <returns>The license info.</returns>
		/// <param name="moduleName">Module name.</param>
		public LordeTro.Shared.Infrastructure.Models.LicenseInfo GetLicenseInfo(string moduleName)
		{
			// Every licence call goes to the service, so each call reads the licence state from
			// the same store that the service's licence checks use.
			return ServiceClient.GetLicenseInfo(moduleName);
		}

		/// <summary>
		/// Gets the license info.
		/// </summary>
		/// <returns>The license info.</returns>
		public Dictionary<string, LordeTro.Shared.Infrastructure.Models.LicenseInfo> GetAllLicenseInfo()
		{
			// The result is keyed by string, one entry per licence; this method adds no filtering
			// of its own and returns the service's dictionary as given.
			return ServiceClient.GetAllLicensesInfo();
		}

		/// <summary>
		/// Gets the machine identifier.
		/// </summary>
		/// <returns>The machine identifier.</returns>
		public string GetMachineCode()
		{
			// The machine code is read from the service like the licence calls, so it matches the
			// store that the submit and remove calls work against.
			return ServiceClient.GetMachineCode();
		}

		/// <summary>
		/// Submits the license.
		/// </summary>
		/// <returns>The license.</returns>
		/// <param name="licenseCode">License code.</param>
		public LordeTro.Shared.Infrastructure.Models.LicenseInfo SubmitLicense(string licenseCode)
		{
			// Submitting a code goes through the replace call and returns the licence information
			// that results, so the caller can show the new state without calling GetLicenseInfo
			// again.
			return ServiceClient.ReplaceLicense(licenseCode);
		}

		/// <summary>
		/// Removes the license.
		/// </summary>
		/// <returns><c>true</c>, if license was removed, <c>false</c> otherwise.</returns>
		/// <param name="moduleName">Module name.</param>
		public bool RemoveLicense(string moduleName)
		{
			// The result is returned as the service gives it; false means the licence for the
			// module was not removed.
			return ServiceClient.RemoveLicense(moduleName);
		}
	}
}
