using System;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Client.Models;
using System.Linq;
using System.Data.Entity;
using System.IO;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;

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
			Logger.Instance.WriteToLogFile($"{methodName} Unified Signature Service Email Signature File Download requested.", EventSeverity.Information);

			try
			{
				if (!EMailSignature.IsValid(parms.eMailSignature))
					throw new ArgumentException("eMailSignature");
				// The client must have subscribed and received a non-empty GUID, because the
				// file transfer below identifies the client by it.
				if (ClientGuid == Guid.Empty)
				{
					throw new Exception($"Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
				}

				// The context is disposed at the end of this block, so the signature entity is
				// tracked only for this single save.
				using ( var context = new UnifiedSignatureClientContext(
							UnifiedSignatureClientFileStore.Instance.ConstructClientConnectionString()))
				{
					UnifiedSignatureClientEMailSignature cemails = 
						context.ClientEMailSignatures
							.Where(cems => cems.EMailSignatureItemId == parms.eMailSignature.EMailSignatureItemId)
								.Include(cems => cems.EMailSignatureLanguage)
									.Include(cems => cems.EMailSignatureFiles)
										.FirstOrDefault();
					// The signature must already exist in the local database; this method never
					// creates the row, it only downloads files for a known one.
					if (cemails == null)
					{
						throw new ArgumentException("eMailSignature");
					}

					Logger.Instance.WriteToLogFile($"{methodName}" +
						$"Requested download for email signature {parms.eMailSignature.EMailSignatureName} with GUID {parms.eMailSignature.EMailSignatureItemId} " +
						$"and {parms.eMailSignature.EMailSignatureFiles.Count} files.",EventSeverity.Information);
					UnifiedSignatureServiceOperationResponse response = 
						UnifiedSignatureClientFileStore.Instance.DownloadEMailSignature(
														parms.eMailSignature, overWriteClientFile, supportResume);
							
					// Any status other than Success is returned as Failure with the server's text,
					// and IsEmailSignatureDownloaded is left unchanged.
					if (response.UnifiedSignatureServiceOperationResponseOperationStatus != UnifiedSignatureServiceOperationStatus.Success)
					{
						Logger.Instance.WriteToLogFile($"{methodName}" +
						$"Download failed for email signature {cemails.EMailSignatureName} with GUID {cemails.EMailSignatureItemId} " +
						$"and {cemails.EMailSignatureFiles.Count} files.\n\r{response.UnifiedSignatureServiceOperationResponseOperationResult}", EventSeverity.Information);
						return new UnifiedSignatureServiceOperationResponse(
							UnifiedSignatureServiceOperationStatus.Failure, response.UnifiedSignatureServiceOperationResponseOperationResult);
					}

					Logger.Instance.WriteToLogFile($"{methodName}" +
					$"Download completed successfully for email signature {cemails.EMailSignatureName} with GUID {cemails.EMailSignatureItemId} " +
					$"and {cemails.EMailSignatureFiles.Count} files.\n\r{response.UnifiedSignatureServiceOperationResponseOperationResult}", EventSeverity.Information);
					cemails.IsEmailSignatureDownloaded = true;
					// Explicit change detection makes sure the download flag is saved even if
					// automatic change detection is turned off on this context.
					context.ChangeTracker.DetectChanges();
					context.SaveChanges();


					return new UnifiedSignatureServiceOperationResponse(
						UnifiedSignatureServiceOperationStatus.Success, 
											UnifiedSignatureServiceClientStatus.EmailSignatureDownloadCompleted.GetEnumDescription());
				}
			}
			catch (Exception ex)
			{
				Logger.Instance.WriteException(ex, methodName);
				return new UnifiedSignatureServiceOperationResponse(
					UnifiedSignatureServiceOperationStatus.Failure, ex.Message);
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
			Logger.Instance.WriteToLogFile($"{methodName} Unified Signature Service Email Signature ReDownload requested.", EventSeverity.Information);

			try
			{
				if (ClientGuid == Guid.Empty)
				{
					throw new Exception($"Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
				}

				Logger.Instance.WriteToLogFile($"{methodName} " +
										$"Email Signature re-download  requested for email signature " +
										$"{parms.eMailSignature.EMailSignatureName} with GUID " +
										$"{parms.eMailSignature.EMailSignatureItemId}.",EventSeverity.Information);

				if (!EMailSignature.IsValid(parms.eMailSignature))
					throw new ArgumentException("eMailSignature");

				using ( var context = new UnifiedSignatureClientContext(
							UnifiedSignatureClientFileStore.Instance.ConstructClientConnectionString()))
				{
					// Change tracking and the save both go through this context, which is disposed
					// before the nested download opens its own.
					DbSet<UnifiedSignatureClientEMailSignature> dbSetEMailSignatures = 
																context.ClientEMailSignatures;
					UnifiedSignatureClientEMailSignature cemails =
						dbSetEMailSignatures
							.Where(uscems => uscems.EMailSignatureItemId == parms.eMailSignature.EMailSignatureItemId)
								.Include(uscemsl => uscemsl.EMailSignatureLanguage)
									.Include(uscemsf => uscemsf.EMailSignatureFiles)
										.FirstOrDefault();
					// An unknown signature cannot be downloaded again. The client reports the failed
					// download, and nothing is deleted.
					if (cemails == null)
					{
						Logger.Instance.WriteToLogFile($"{methodName}" +
															$"Could not find email signature with name " +
															$"{parms.eMailSignature.EMailSignatureName} and GUID " +
													        $"{parms.eMailSignature.EMailSignatureItemId}",
														EventSeverity.Information);
						SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadFailed);
						return new UnifiedSignatureServiceOperationResponse(
							UnifiedSignatureServiceOperationStatus.Failure, UnifiedSignatureServiceClientStatus.EmailSignatureDownloadFailed.GetEnumDescription());
					}
					Logger.Instance.WriteToLogFile($"{methodName} " +
										$"Email Signature {parms.eMailSignature.EMailSignatureName} " +
										$"with GUID {parms.eMailSignature.EMailSignatureItemId} is valid, " +
										$"unconfiguring the email signature from the client.", EventSeverity.Information);
					// The mail configuration is updated before the local files are deleted, and
					// the status moves to EmailSignaturePurgeSucceeded only after both steps succeed.
					UnConfigureEmailSignature(parms.eMailSignature);
					Logger.Instance.WriteToLogFile($"{methodName} " +
										$"Email Signature {parms.eMailSignature.EMailSignatureName} " +
										$"with GUID {parms.eMailSignature.EMailSignatureItemId} is valid, " +
										$"deleting the email signature files from the local client cache.", EventSeverity.Information);
					// When file removal fails, the method returns before SaveChanges, so the
					// stored flags for this signature stay as they were.
					if (!UnifiedSignatureClientFileStore.Instance.DeleteCachedEmailSignatureFromClient(parms.eMailSignature))
					{
						SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadFailed);
						return new UnifiedSignatureServiceOperationResponse(
							UnifiedSignatureServiceOperationStatus.Failure, UnifiedSignatureServiceClientStatus.EmailSignatureDownloadFailed.GetEnumDescription());
					}
					SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignaturePurgeSucceeded);
					// These flags are persisted before the download is attempted again, so the
					// database marks the signature as neither downloaded nor configured until the
					// download sets IsEmailSignatureDownloaded again.
					cemails.IsEmailSignatureDownloaded = false;
					cemails.IsEmailSignatureConfigured = false;
					// Explicit change detection makes sure the flag edits are saved even if
					// automatic change detection is turned off on this context.
					context.ChangeTracker.DetectChanges();
					context.SaveChanges();

					// The row was saved with IsEmailSignatureDownloaded false just above, so a
					// failed download leaves it so. This call opens its own context, re-reads the
					// row and sets IsEmailSignatureDownloaded to true only when the download
					// succeeds. It uses the default overwrite (false) and resume (true) settings.
					return DownloadEMailSignature(parms.eMailSignature);

				}
			}
			catch (Exception ex)
			{
				// Whatever step failed, the client reports EmailSignatureDownloadFailed and the
				// caller receives a Failure response.
				Logger.Instance.WriteException(ex, methodName,
												EventSeverity.Critical);
				SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadFailed);
				return new UnifiedSignatureServiceOperationResponse(
					UnifiedSignatureServiceOperationStatus.Failure, UnifiedSignatureServiceClientStatus.EmailSignatureDownloadFailed.GetEnumDescription());
			}
		}

		public string GetLocalEmailSignatureFileFullName (EMailSignatureFile eMailSignatureFile)
		{
			const string methodName = "GetLocalEmailSignatureFileFullName: ";
			Logger.Instance.WriteToLogFile($"{methodName} Unified Signature Service Email Signature File Name and Path requested.", EventSeverity.Information);

			try
			{
				if (!EMailSignatureFile.IsValid(eMailSignatureFile))
					throw new ArgumentException("eMailSignatureFile");

				Logger.Instance.WriteToLogFile($"{methodName}" +
						$"Requested full file name for file GUID {eMailSignatureFile.EMailSignatureItemId} " +
						$"and email signature GUID {eMailSignatureFile.EMailSignatureId} with name " +
						$"{eMailSignatureFile.EMailSignatureFileName}",EventSeverity.Information);
				return UnifiedSignatureClientFileStore.Instance.
								GetLocalEmailSignatureFileFullName(eMailSignatureFile);
			}
			catch (Exception ex)
			{
				Logger.Instance.WriteException(ex, methodName,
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
				Logger.Instance.WriteToLogFile($"{methodName} " +
																			$"Unified Signature Service Copy Directory requested.", EventSeverity.Information);
				// Only null or empty paths are rejected here; any other path problem surfaces from
				// the copy itself.
				if (string.IsNullOrEmpty(sourceDirectoryPath) || string.IsNullOrEmpty(targetDirectoryPath))
				{
					throw new Exception("Source Directory and Target Directory paths must be provided and cannot be null or empty.");
				}
				UnifiedSignatureClientFileStore.Instance.DirectoryCopy(
										sourceDirectoryPath, targetDirectoryPath, copyRecursive);

				Logger.Instance.WriteToLogFile($"{methodName} " +
																$"Unified Signature Service Copy Directory completed.", EventSeverity.Information);
			}
			catch (Exception ex)
			{
				// The exception is logged and swallowed, so a caller cannot tell a failed copy
				// from a successful one.
				Logger.Instance.WriteException(ex, methodName,
													EventSeverity.Critical);
			}
		}
	}
}
