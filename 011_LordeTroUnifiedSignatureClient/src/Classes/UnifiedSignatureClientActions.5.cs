using System;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Extensions;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using Infrastructure.Interfaces;
using Bt = Infrastructure.Utility.v2.Bootstrap;
using LordeTro.UnifiedSignature.Client.Models.v2;
using Infrastructure.Utility.v2;
using LordeTro.UnifiedSignature.Client.Models;
using System.Linq;
using System.Data.Entity;
using System.IO;
using LordeTro.UnifiedSignature.Common.Models.Http;
using LordeTro.Exceptions.Models.Log;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models.Context;
using LordeTro.UnifiedSignature.Common.Models.Designer;
using LordeTro.UnifiedSignature.Common.Classes.v2;

namespace LordeTro.UnifiedSignature.Client.Classes
{
	/// <summary>
	/// This class is a singleton designed to be used by the same AppDomain that loads it.
	/// It provides a singleton interface for the application and long running service
	/// </summary>
	public sealed partial class UnifiedSignatureClientActions
	{
		/// <summary>
		/// Download Server Email Signature to Local File System
		/// </summary>
		/// <param name="eMailSignature">The server email signature to download</param>
		/// <param name="overWriteClientFile">A bool value indicating whether to overwrite the existing file from the client</param>
		/// <param name="supportResume">Indicate whether to support resume in case the download gets interrupted</param>
		/// <returns>UnifiedSignatureServiceOperationResponse containing the status of the operation</returns>
		public UnifiedSignatureServiceOperationResponse DownloadEMailSignature(EMailSignature eMailSignature, 
												bool overWriteClientFile = false, bool supportResume = true)
		{
			const string methodName = "DownloadEMailSignature: ";
			var parms = new
						{
							eMailSignature
						};
			EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName} Unified Signature Service Email Signature File Download requested.", EventSeverity.Information);

			try
			{
				if (!parms.eMailSignature.IsValidEntity())
					throw ExceptionBuilder.ThrowInvalidArgumentsException();

				ValidationUtility.ValidateArgument("eMailSignature", parms.eMailSignature);
				bool validateModel = ValidationUtility.ValidateModel(parms.eMailSignature);
				// The client must have subscribed and received a non-empty context GUID, because
				// that GUID is passed to the download call below. The null-conditional also
				// rejects a missing client object.
				if (Bt.Instance.UnifiedSignatureServiceClient?.UnifiedSignatureClientContextGuid == null ||
					Bt.Instance.UnifiedSignatureServiceClient?.UnifiedSignatureClientContextGuid == Guid.Empty)
				{
					throw new Exception($"Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
				}

				// The context is disposed at the end of this block, so the signature entity is
				// tracked only for this single save.
				using ( var context = new UnifiedSignatureClientContext(
							ConfigurationManager.Instance.Configuration.UnifiedSignaturesClientDbConnectionString))
				{
					UnifiedSignatureClientEMailSignature cemails = 
						context.UnifiedSignatureClientEMailSignatures
							.Where(cems => cems.EMailSignatureItemId == parms.eMailSignature.EMailSignatureItemId)
								.Include(cems => cems.EMailSignatureLanguage)
									.Include(cems => cems.EMailSignatureFiles)
										.FirstOrDefault();
					// The signature must already exist in the local database; this method never
					// creates the row, it only downloads files for a known one.
					if (cemails == null)
					{
						throw ExceptionBuilder.ThrowInvalidArgumentsException();
					}

					EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName}" +
						$"Requested download for email signature {parms.eMailSignature.EMailSignatureName} with GUID {parms.eMailSignature.EMailSignatureItemId} " +
						$"and {parms.eMailSignature.EMailSignatureFiles.Count} files.",EventSeverity.Information);
					UnifiedSignatureServiceOperationResponse response = 
						context.DownloadEMailSignature(Bt.Instance.UnifiedSignatureServiceClient.UnifiedSignatureClientContextGuid,
														parms.eMailSignature, overWriteClientFile, supportResume);
							
					// Any status other than OK is returned as Error with the server's text, and
					// IsCached is left unchanged.
					if (response.Status != UnifiedSignatureServiceOperationStatus.OK)
					{
						EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName}" +
						$"Download failed for email signature {cemails.EMailSignatureName} with GUID {cemails.EMailSignatureItemId} " +
						$"and {cemails.EMailSignatureFiles.Count} files.\n\r{response.Response}", EventSeverity.Information);
						return new UnifiedSignatureServiceOperationResponse(
							UnifiedSignatureServiceOperationStatus.Error, response.Response);
					}

					EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName}" +
					$"Download completed successfully for email signature {cemails.EMailSignatureName} with GUID {cemails.EMailSignatureItemId} " +
					$"and {cemails.EMailSignatureFiles.Count} files.\n\r{response.Response}", EventSeverity.Information);
					cemails.IsCached = true;
					// Explicit change detection makes sure the IsCached edit is saved even if
					// automatic change detection is turned off on this context.
					context.ChangeTracker.DetectChanges();
					int i = context.SaveChanges();


					return new UnifiedSignatureServiceOperationResponse(
						UnifiedSignatureServiceOperationStatus.OK, 
											UnifiedSignatureServiceClientStatus.Downloaded.ToEnumDescription());
				}
			}
			catch (Exception ex)
			{
				EventUtility.LogException(EventOrigin.ApplicationEvent.ToFriendlyName(), ex, methodName);
				return new UnifiedSignatureServiceOperationResponse(
					UnifiedSignatureServiceOperationStatus.Error, ex.Message);
			}
		}

		public UnifiedSignatureServiceOperationResponse 
										ReDownloadEmailSignature(EMailSignature eMailSignature)
		{
			const string methodName = "ReDownloadEmailSignature: ";
			var parms = new
			{
				eMailSignature
			};
			EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName} Unified Signature Service Email Signature ReDownload requested.", EventSeverity.Information);

			try
			{
				ValidationUtility.ValidateArgument("eMailSignature", parms.eMailSignature);
				bool validateModel = ValidationUtility.ValidateModel(parms.eMailSignature);
				if (Bt.Instance.UnifiedSignatureServiceClient?.UnifiedSignatureClientContextGuid == null ||
					Bt.Instance.UnifiedSignatureServiceClient?.UnifiedSignatureClientContextGuid == Guid.Empty)
				{
					throw new Exception($"Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
				}

				EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName} " +
										$"Email Signature re-download  requested for email signature " +
										$"{parms.eMailSignature.EMailSignatureName} with GUID " +
										$"{parms.eMailSignature.EMailSignatureItemId}.",EventSeverity.Information);

				if (!parms.eMailSignature.IsValidEntity())
					throw ExceptionBuilder.ThrowInvalidArgumentsException();

				using ( var context = new UnifiedSignatureClientContext(
							ConfigurationManager.Instance.Configuration.UnifiedSignaturesClientDbConnectionString))
				{
					// Change tracking and the save both go through this context, which is disposed
					// before the nested download opens its own.
					DbSet<UnifiedSignatureClientEMailSignature> dbSetEMailSignatures = 
																context.UnifiedSignatureClientEMailSignatures;
					UnifiedSignatureClientEMailSignature cemails =
						dbSetEMailSignatures
							.Where(uscems => uscems.EMailSignatureItemId == parms.eMailSignature.EMailSignatureItemId)
								.Include(uscemsl => uscemsl.EMailSignatureLanguage)
									.Include(uscemsf => uscemsf.EMailSignatureFiles)
										.FirstOrDefault();
					// An unknown signature is treated as missing configuration. The client status
					// is advanced to match, and nothing is deleted.
					if (cemails == null)
					{
						EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName}" +
															$"Could not find email signature with name " +
															$"{parms.eMailSignature.EMailSignatureName} and GUID " +
													        $"{parms.eMailSignature.EMailSignatureItemId}",
														EventSeverity.Information);
						Bt.Instance.UnifiedSignatureServiceClient.AdvanceStatus(UnifiedSignatureServiceClientStatus.ConfigurationAbsent);
						return new UnifiedSignatureServiceOperationResponse(
							UnifiedSignatureServiceOperationStatus.Error, UnifiedSignatureServiceClientStatus.ConfigurationAbsent.ToString());
					}
					EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName} " +
										$"Email Signature {parms.eMailSignature.EMailSignatureName} " +
										$"with GUID {parms.eMailSignature.EMailSignatureItemId} is valid, " +
										$"unconfiguring the email signature from the client.", EventSeverity.Information);
					// The mail configuration is updated before the local files are deleted, and
					// the status moves to Unconfigured only after both steps succeed.
					Bt.Instance.UnifiedSignatureServiceClient.UpdateMailConfig(parms.eMailSignature);
					EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName} " +
										$"Email Signature {parms.eMailSignature.EMailSignatureName} " +
										$"with GUID {parms.eMailSignature.EMailSignatureItemId} is valid, " +
										$"deleting the email signature files from the local client cache.", EventSeverity.Information);
					// When file removal fails, the method returns before SaveChanges, so the
					// stored flags for this signature stay as they were.
					if (!Bt.Instance.UnifiedSignatureServiceClient.RemoveEMailSignatureFiles(parms.eMailSignature))
					{
						Bt.Instance.UnifiedSignatureServiceClient.AdvanceStatus(UnifiedSignatureServiceClientStatus.ConfigurationAbsent);
						return new UnifiedSignatureServiceOperationResponse(
							UnifiedSignatureServiceOperationStatus.Error, UnifiedSignatureServiceClientStatus.ConfigurationAbsent.ToString());
					}
					Bt.Instance.UnifiedSignatureServiceClient.AdvanceStatus(UnifiedSignatureServiceClientStatus.Unconfigured);
					// These flags are persisted before the download is attempted again, so the
					// database marks the signature as removed and not exported or installed until
					// the download sets IsCached again.
					cemails.IsCached = false;
					cemails.MarkedForRemoval = true;
					cemails.ExchangeExport = false;
					cemails.ExchangeInstalled = false;
					// Explicit change detection makes sure the flag edits are saved even if
					// automatic change detection is turned off on this context.
					context.ChangeTracker.DetectChanges();
					var c = context.SaveChanges();

					// The row was saved with IsCached false and MarkedForRemoval true just above,
					// so a failed download leaves it uncached and marked. This call opens its own
					// context, re-reads the row and sets IsCached to true only when the download
					// succeeds. It uses the default overwrite (false) and resume (true) settings.
					return DownloadEMailSignature(parms.eMailSignature);

				}
			}
			catch (Exception ex)
			{
				// Whatever step failed, the client is left in the ConfigurationAbsent status and
				// the caller receives an Error response.
				EventUtility.LogException(EventOrigin.ApplicationEvent.ToFriendlyName(),
												ex, methodName,
												EventSeverity.Critical);
				Bt.Instance.UnifiedSignatureServiceClient.AdvanceStatus(UnifiedSignatureServiceClientStatus.ConfigurationAbsent);
				return new UnifiedSignatureServiceOperationResponse(
					UnifiedSignatureServiceOperationStatus.Error, UnifiedSignatureServiceClientStatus.ConfigurationAbsent.ToString());
			}
		}

		public string GetLocalEmailSignatureFileFullName (EMailSignatureFile eMailSignatureFile)
		{
			const string methodName = "GetLocalEmailSignatureFileFullName: ";
			EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName} Unified Signature Service Email Signature File Name and Path requested.", EventSeverity.Information);

			try
			{
				if (!eMailSignatureFile.IsValidEntity(false))
					throw ExceptionBuilder.ThrowInvalidArgumentsException();

				EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName}" +
						$"Requested full file name for file GUID {eMailSignatureFile.EMailSignatureItemId} " +
						$"and email signature GUID {eMailSignatureFile.EMailSignatureFileId} with name " +
						$"{eMailSignatureFile.EMailSignatureFileName}",EventSeverity.Information);
				return Bt.Instance.UnifiedSignatureServiceClient.
								GetLocalEmailSignatureFileFullName(eMailSignatureFile);
			}
			catch (Exception ex)
			{
				EventUtility.LogException(EventOrigin.ApplicationEvent.ToFriendlyName(),
													ex, methodName,
													EventSeverity.Critical);
				// Null is the only failure signal from this method, so callers must check for it
				// before using the path.
				return null;
			}
		}
		public void DirectoryCopy(string sourceDirectoryPath, string targetDirectoryPath, bool copyRecursive = true)
		{
			const string methodName = "DirectoryCopy: ";

			try
			{
				EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName} " +
																			$"Unified Signature Service Copy Directory requested.", EventSeverity.Information);
				// Only null or empty paths are rejected here; any other path problem surfaces from
				// the copy itself.
				if (string.IsNullOrEmpty(sourceDirectoryPath) || string.IsNullOrEmpty(targetDirectoryPath))
				{
					throw new Exception("Source Directory and Target Directory paths must be provided and cannot be null or empty.");
				}
				Bt.Instance.UnifiedSignatureServiceClient.DirectoryCopy(
										sourceDirectoryPath, targetDirectoryPath, copyRecursive);

				EventUtility.LogEvent(EventOrigin.ApplicationEvent.ToFriendlyName(), $"{methodName} " +
																$"Unified Signature Service Copy Directory completed.", EventSeverity.Information);
			}
			catch (Exception ex)
			{
				// The exception is logged and swallowed, so a caller cannot tell a failed copy
				// from a successful one.
				EventUtility.LogException(EventOrigin.ApplicationEvent.ToFriendlyName(),
													ex, methodName,
													EventSeverity.Critical);
			}
		}
	}
}
