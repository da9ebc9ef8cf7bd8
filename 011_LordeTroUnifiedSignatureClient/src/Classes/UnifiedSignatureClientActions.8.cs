#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;

using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Extensions;
using LordeTro.UnifiedSignature.Common.Infrastructure;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Common.Service;
using LordeTro.Exceptions;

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
			IntUnifiedSignatureServiceClientBase.LogEvent(methodBaseName + "Unified Signature Service Client EMail Signature Logic Initiating.");

			// Try to...
			try
			{
                //handle bad parameter
                if (!eMailSignature.IsEMailSignatureValid())
                {
                    // Returning here happens before the context is opened and the lock is taken,
                    // so an invalid parameter never touches the local database; the exception
                    // handler is not involved.
                    IntUnifiedSignatureServiceClientBase.LogEvent(methodBaseName + "An invalid email signature was passed as the parameter, will not continue.");
                    // The same validity check runs again on the stored record further down; that
                    // later failure throws instead of returning, and is logged by the catch block.
                    return;
                }

				// Use the UnifiedSignatureClientContext
				using (var usc = new UnifiedSignatureClientContext(IntUnifiedSignatureServiceClientBase.GetManagedApplicationConnectionString()))
				{
					// Lock all async logic that could run at the same time the signature generation
					// logic is running, imports, exports, ect.
					lock (SignatureLogicLock)
					{
						// Get the existing web site signature if any
						var existingUnifiedSignatureClientEMailSignature = (from emsc in usc.EMailSignatureSet.AsNoTracking()
																		    where emsc.EMailSignatureItemId == eMailSignature.EMailSignatureItemId
																		    select emsc).
																			Include(emsl => emsl.EMailSignatureLanguage).
																			Include(emsf => emsf.EMailSignatureFiles).
																			Include(emsg => emsg.EMailSignatureConfigurationGroups).
																			FirstOrDefault();

						// Check to see if a signature already exist for the passed email signature and if not...
						if (existingUnifiedSignatureClientEMailSignature == null)
						{
							// Log email signature not found
							IntUnifiedSignatureServiceClientBase.LogEvent(methodBaseName + "Found new email signature with name " + eMailSignature.Name + 
								" and GUID " + eMailSignature.EMailSignatureItemId);

							// Add new email signature
							existingUnifiedSignatureClientEMailSignature = new UnifiedSignatureClientEMailSignature(eMailSignature);

							// Set bound signature language
							existingUnifiedSignatureClientEMailSignature.EMailSignatureLanguage = (from emsl in usc.EmailSignatureLanguageSet
																								   where emsl.EMailSignatueLanguageCode == existingUnifiedSignatureClientEMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode
																								   select emsl).FirstOrDefault();

							// Set last download dates
							existingUnifiedSignatureClientEMailSignature.LastDownloadDateEmailSignatureConfigurationDistributionPackageDistributed = false;
							// A newly added signature starts as not configured for both
							// destinations, so the download check below treats it as needing a
							// download on this first pass.
							existingUnifiedSignatureClientEMailSignature.LastDownloadStatusEmailSignatureConfigurationDistributionPackageDistributed = UnifiedSignatureServiceClientStatus.DestinationNotConfigured;
							existingUnifiedSignatureClientEMailSignature.LastDownloadDateRein = false;
							// The second destination is marked not configured as well, so that
							// neither destination is reported as configured until a download has
							// set it.
							existingUnifiedSignatureClientEMailSignature.LastDownloadStatusRein = UnifiedSignatureServiceClientStatus.DestinationNotConfigured;

							// Add email signature
							usc.EMailSignatureSet.Add(existingUnifiedSignatureClientEMailSignature);

							// Detect changes
							usc.ChangeTracker.DetectChanges();

							// Save changes
							var recordsAffected = usc.SaveChanges();

							// Log email signature add status
							IntUnifiedSignatureServiceClientBase.LogEvent(methodBaseName + "Email Signature with name " + existingUnifiedSignatureClientEMailSignature.Name + ", GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + " and " + existingUnifiedSignatureClientEMailSignature.EMailSignatureFiles.Count + " files was successfully added to the local client database.");
						}

						// Check if email signature was found or created, skip if invalid email signature
						if (!existingUnifiedSignatureClientEMailSignature.IsEMailSignatureValid())
						{
							// Throw new exception
							throw new UseCaseException(UnifiedSignatureServiceEvent.EmailSignatureInvalid);
						}

						// Log email signature found
						IntUnifiedSignatureServiceClientBase.LogEvent(methodBaseName + "Found existing email signature with name " + existingUnifiedSignatureClientEMailSignature.Name + " and GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + ". Checking if local email signature is different than service email signature.");

						// Check if local email signature is different from service email signature.
						if (UnifiedSignatureClientUtilities.IsLocalAndServiceEMailSignatureDifferent(eMailSignature, existingUnifiedSignatureClientEMailSignature))
						{
							// Log email signature template static file changed
							IntUnifiedSignatureServiceClientBase.LogEvent(methodBaseName + "Will replace email signature with name " + eMailSignature.Name + " and GUID " + eMailSignature.EMailSignatureItemId + " with newer service configuration.");

							// Update email signature
							IntUnifiedSignatureServiceUpdateEmailSignature(eMailSignature, automaticallyConfigurePublishedSignatures);
						}

						// Check if email signature is published
						if (existingUnifiedSignatureClientEMailSignature.IsEMailSignaturePublished)
						{
							// Check if client is neither standard nor professional
							if ((UnifiedSignatureClientUtilities.IsClientConfigured(this.GetManagedApplicationConnectionString()) != UnifiedSignatureServiceClientType.Standard) && (UnifiedSignatureClientUtilities.IsClientConfigured(this.GetManagedApplicationConnectionString()) != UnifiedSignatureServiceClientType.Professional))
							{
								// Log email signature already configured status
								IntUnifiedSignatureServiceClientBase.LogEvent(methodBaseName + "Existing email signature with name " + existingUnifiedSignatureClientEMailSignature.Name + " and GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + " is published and already configured, skipping email signature.");

								// Element was already configured
								return;
							}
						}

						// Check if email signature has to be downloaded
						if ((existingUnifiedSignatureClientEMailSignature.LastDownloadStatusEmailSignatureConfigurationDistributionPackageDistributed != UnifiedSignatureServiceClientStatus.DestinationConfigured) || (UnifiedSignatureClientUtilities.IsClientConfigured(this.GetManagedApplicationConnectionString()) == UnifiedSignatureServiceClientType.Standard) || (UnifiedSignatureClientUtilities.IsClientConfigured(this.GetManagedApplicationConnectionString()) == UnifiedSignatureServiceClientType.Professional))
						{
							// Download email signature and log the result
							var signatureDownloadResponse = IntUnifiedSignatureServiceDownloadEmailSignature(existingUnifiedSignatureClientEMailSignature, false, true);
							// The response status is only logged here; a failed download does not
							// stop the method, because the resource step below decides whether
							// local files can still be used.
							IntUnifiedSignatureServiceClientBase.LogEvent(methodBaseName + "Download for email signature " + existingUnifiedSignatureClientEMailSignature.Name + " with GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + ": " + signatureDownloadResponse.Status);
						}

						// Signature failed to be downloaded and there are no local files we can fall back to, simply don't stamp signature but log file error
						if (IntUnifiedSignatureServiceDownloadEmailSignatureResources(eMailSignature, existingUnifiedSignatureClientEMailSignature).Status != UnifiedSignatureServiceOperationStatus.Success)
						{
							// Return from method
							return;
						}

						// Log email signature found
						IntUnifiedSignatureServiceClientBase.LogEvent(methodBaseName + "Found existing email signature with name " + existingUnifiedSignatureClientEMailSignature.Name + " and GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + ". Checking if email signature is published.");

						// Check if email signature is published...
						if (!existingUnifiedSignatureClientEMailSignature.IsEMailSignaturePublished)
						{
							// Log email signature not published
							IntUnifiedSignatureServiceClientBase.LogEvent(methodBaseName + "Existing email signature with name " + existingUnifiedSignatureClientEMailSignature.Name + " and GUID " + existingUnifiedSignatureClientEMailSignature.EMailSignatureItemId + " isn't published, skipping email signature.");

							// Skip email signature
							return;
						}
						// Select user pipeline logic
						else if (automaticallyConfigurePublishedSignatures == true)
						{
							// Create result of email signature configuration group
							var emailSignatureConfigurationGroups = IntUnifiedSignatureClientServiceControllerGetEmailSignatureConfigurationGroups(
							                                        eMailSignature.Name,
							                                        eMailSignature.Version.ToString(),
							                                        UnifiedSignatureClientUtilities.IsClientConfigured(this.GetManagedApplicationConnectionString()).ToString(),
							                                        null);

							// Configure published signature for e-mail clients if any group and package is missing or...
							if ((emailSignatureConfigurationGroups.Status == UnifiedSignatureServiceClientStatus.DestinationNotConfigured) || (existingUnifiedSignatureClientEMailSignature.LastDownloadStatusEmailSignatureConfigurationDistributionPackageDistributed != UnifiedSignatureServiceClientStatus.DestinationConfigured))
							{
								// Attempt to configure outlook signature resource
								IntUnifiedSignatureClientServiceManageEmailSignatureConfigurationGroup(
								   eMailSignature,
								   "{" + UnifiedSignatureClientUtilities.GetApplicationType(UnifiedSignatureClientUtilities.IsClientConfigured(this.GetManagedApplicationConnectionString())).Guid.ToString("D") + "}",
								   UnifiedSignatureClientUtilities.GetApplicationType(UnifiedSignatureClientUtilities.IsClientConfigured(this.GetManagedApplicationConnectionString())).Name,
								   UnifiedSignatureClientUtilities.IsClientConfigured(this.GetManagedApplicationConnectionString()).ToString());
							}
						}
					}
				}
			}
			// Catch and log any exception
			catch (Exception exception)
			{
				// Handle error
				IntUnifiedSignatureServiceClientBase.HandleException(exception, methodBaseName);
			}
		}

		/// <summary>
		/// Gets the license info.
		/// </summary>
		/// <returns>The license info.</returns>
		/// <param name="moduleName">Module name.</param>
		public LordeTro.Shared.Infrastructure.Models.LicenseInfo GetLicenseInfo(string moduleName)
		{
			// The managed application connection string is passed through on every licence call,
			// so each call reads the licence state from the same local store that the signature
			// logic uses.
			return IntUnifiedSignatureClientServiceControllerGetLicenseInfo(GetManagedApplicationConnectionString(),moduleName);
		}

		/// <summary>
		/// Gets the license info.
		/// </summary>
		/// <returns>The license info.</returns>
		public Dictionary<string, LordeTro.Shared.Infrastructure.Models.LicenseInfo> GetAllLicenseInfo()
		{
			// The result is keyed by string, one entry per licence; this method adds no filtering
			// of its own and returns the controller's dictionary as given.
			return IntUnifiedSignatureClientServiceControllerGetAllLicenseInfo(GetManagedApplicationConnectionString());
		}

		/// <summary>
		/// Gets the machine identifier.
		/// </summary>
		/// <returns>The machine identifier.</returns>
		public string GetMachineCode()
		{
			// The machine code is read through the same connection string as the licence calls, so
			// it matches the store that the submit and remove calls work against.
			return IntUnifiedSignatureClientServiceControllerGetMachineCode(GetManagedApplicationConnectionString());
		}

		/// <summary>
		/// Submits the license.
		/// </summary>
		/// <returns>The license.</returns>
		/// <param name="licenseCode">License code.</param>
		public LordeTro.Shared.Infrastructure.Models.LicenseInfo SubmitLicense(string licenseCode)
		{
			// Submitting a code goes through the upgrade call and returns the licence information
			// that results, so the caller can show the new state without calling GetLicenseInfo
			// again.
			return IntUnifiedSignatureClientServiceControllerUpgradeLicense(GetManagedApplicationConnectionString(), licenseCode);
		}

		/// <summary>
		/// Removes the license.
		/// </summary>
		/// <returns><c>true</c>, if license was removed, <c>false</c> otherwise.</returns>
		/// <param name="moduleName">Module name.</param>
		public bool RemoveLicense(string moduleName)
		{
			// The result is returned as the controller gives it; false means the licence for the
			// module was not removed.
			return IntUnifiedSignatureClientServiceControllerUnregisterLicense(GetManagedApplicationConnectionString(), moduleName);
		}
	}
}
