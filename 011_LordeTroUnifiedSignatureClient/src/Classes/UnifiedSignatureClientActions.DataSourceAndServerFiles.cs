using System;
using System.Collections.Generic;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

namespace LordeTro.UnifiedSignature.Client.Classes
{       
    #region

    public sealed partial class UnifiedSignatureClientActions
    {
        /// <summary>
        /// Determines whether the specified emailSignature should be configured for the specified active directory user.
        /// </summary>
        /// <param name="eMailSignature">The emailSignature.</param>
        /// <param name="eMailSignatureUserName">Name of the active directory user.</param>
        /// <returns>
        ///   <c>true</c> if the specified emailSignature should be configured otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldConfigureEmailSignatureForUser(EMailSignature eMailSignature
                                                         , string eMailSignatureUserName = "")
        {
            // Logged before validation so that every request shows up in the log, even one that is
            // rejected right away.
            Logger.Instance.WriteToLogFile(string.Format("{0}Unified Signature Service Client EMail Signature Group Check requested.",
                                            "ShouldConfigureEmailSignatureForUser: "), EventSeverity.Information);

            try
            {
                // A signature that fails validation throws here and is turned into false by the
                // catch below, so an invalid signature is never applied.
                if (!EMailSignature.IsValid(eMailSignature))
                {
                    throw new ArgumentException("eMailSignature");
                }

                // No data source (Invalid), a null group list or an empty group list all skip the
                // server check and apply the signature to everyone; only a signature with at least
                // one group reaches the service.
                if (UnifiedSignatureClient.Instance.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.Invalid ||
                    eMailSignature.EMailSignatureConfigurationGroups == null ||
                    eMailSignature.EMailSignatureConfigurationGroups.Count == 0)
                {
                    // This message reports no groups even when the early return was caused by the
                    // missing data source.
                    Logger.Instance.WriteToLogFile(string.Format(
                                                    "{0}No need to group check email signature {1} with GUID {2} containing {3} files, it has no associated groups.",
                                                    "ShouldConfigureEmailSignatureForUser: ",
                                                    eMailSignature.EMailSignatureName,
                                                    eMailSignature.EMailSignatureItemId.ToString(),
                                                    eMailSignature.EMailSignatureFiles.Count), EventSeverity.Information);
                    return true;
                }

                // EMailSignatureFiles.Count is read here and in the early-return log, so a signature with a null
                // files list would throw and the request would end in the catch with false.
                Logger.Instance.WriteToLogFile(string.Format(
                                                "{0}Staring to group check email signature {1} with GUID {2} containing {3} files.",
                                                "ShouldConfigureEmailSignatureForUser: ",
                                                eMailSignature.EMailSignatureName,
                                                eMailSignature.EMailSignatureItemId.ToString(),
                                                eMailSignature.EMailSignatureFiles.Count), EventSeverity.Information);

                // Both null and "" select the current identity, so the default parameter value
                // means "check for whoever is running the client".
                if (string.IsNullOrEmpty(eMailSignatureUserName))
                {
                    eMailSignatureUserName = UnifiedSignatureClient.Instance.UnifiedSignatureClientWindowsIdentity.Name;
                }

                //Return whether the client should be configured with the specified emailSignature.
                return
                    ServiceClient.ShouldConfigureEmailSignatureForUser
                        (ClientGuid,
                         eMailSignature,
                         eMailSignatureUserName,
                         UnifiedSignatureClient.Instance.UnifiedSignatureClientDataSourceProviderType);
               
            }
            catch (Exception ex)
            {
                // Any fault, including a service or network failure, gives false, so a signature
                // with groups is left unconfigured whenever the server can't be reached.
                Logger.Instance.WriteException(ex, "ShouldConfigureEmailSignatureForUser: ", EventSeverity.Error);

                return false;
            }
        }

        /// <summary>
        /// Gets the hash of the eMailSignatureFile file the Unified Signature Server.
        /// </summary>
        /// <param name="eMailSignatureFile">The eMailSignatureFile, which belongs to a emailSignature containing the file.</param>
        /// <returns>Hash as string</returns>
        public string GetServerEmailSignatureFileHash(EMailSignatureFile eMailSignatureFile)
        {
            // Logged on entry so that failed requests can still be traced.
            Logger.Instance.WriteToLogFile(string.Format("{0}Unified Signature Service Client EMail Signature File Hash requested.",
                                            "GetServerEmailSignatureFileHash: "), EventSeverity.Information);

            try
            {
                // The second argument is false for both the hash and the length lookups, so both
                // validate the file the same way.
                if (!EMailSignatureFile.IsValid(eMailSignatureFile, false))
                    { throw new ArgumentException("eMailSignatureFile"); }

                //Validate that the client's service channel is open and subscribed, reopening it
                //if the client has some how gotten past this point without it.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetServerEmailSignatureFileHash: ");

                //Validate that the client's file transfer channel is open as well.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureFileTransferServiceConnection("GetServerEmailSignatureFileHash: ");

                // Every fault in this try block, including this one, is caught below, so a missing
                // client GUID yields an empty string instead of an exception; callers can't tell a
                // failed lookup from a server that returned an empty hash.
                if (ClientGuid == Guid.Empty)
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.Instance.WriteToLogFile(string.Format(
                                                "{0} Fetching hash for file {1} with GUID {2}.",
                                                "GetServerEmailSignatureFileHash: ", eMailSignatureFile.EMailSignatureFileName,
                                                eMailSignatureFile.EMailSignatureItemId),
                                  EventSeverity.Information);

                // The hash comes from the signature service client and is returned as the server
                // sends it.
                return ServiceClient.GetServerFileHash(eMailSignatureFile);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetServerEmailSignatureFileHash: ");

                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the length of the eMailSignatureFile file the Unified Signature Server.
        /// </summary>
        /// <param name="eMailSignatureFile">The eMailSignatureFile, which belongs to a emailSignature containing the file.</param>
        /// <returns>Length as long</returns>
        public long GetServerEmailSignatureFileLength(EMailSignatureFile eMailSignatureFile)
        {
            // Logged on entry in the same way as the hash lookup.
            Logger.Instance.WriteToLogFile(string.Format("{0}Unified Signature Service Client EMail Signature File Length requested.",
                                            "GetServerEmailSignatureFileLength: "), EventSeverity.Information);

            try
            {
                if (!EMailSignatureFile.IsValid(eMailSignatureFile, false))
                    { throw new ArgumentException("eMailSignatureFile"); }

                //Validate that the client's service channel is open and subscribed, reopening it
                //if the client has some how gotten past this point without it.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetServerEmailSignatureFileLength: ");

                //Validate that the client's file transfer channel is open as well.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureFileTransferServiceConnection("GetServerEmailSignatureFileLength: ");

                // Any failure here ends in a return of 0, so a length of 0 means either an empty
                // file on the server or a failed lookup; callers comparing lengths need to treat 0
                // with care.
                if (ClientGuid == Guid.Empty)
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.Instance.WriteToLogFile(string.Format(
                                                "{0} Fetching length for file {1} with GUID {2}.",
                                                "GetServerEmailSignatureFileLength: ", eMailSignatureFile.EMailSignatureFileName,
                                                eMailSignatureFile.EMailSignatureItemId),
                                  EventSeverity.Information);

                // Unlike the hash lookup, which goes through the signature service channel, the
                // length comes from the file transfer channel, so both channels must be open
                // before files can be compared.
                return UnifiedSignatureClient.Instance.UnifiedSignatureServiceFileTransferClient.GetServerFileLength(eMailSignatureFile);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetServerEmailSignatureFileLength: ");

                return 0;
            }
        }

        /// <summary>
        ///     Fetches the type of the data source provider configured for the client, i.e. AD.
        /// </summary>
        /// <returns>DataSourceProviderType</returns>
        public DataSourceProviderType GetConfiguredDataSourceProviderType()
        {
            // Logged on entry so that every request for the provider type is recorded, whatever
            // its outcome.
            Logger.Instance.WriteToLogFile(string.Format("{0}Unified Signature Service DataSourceProviderType requested.",
                                            "GetConfiguredDataSourceProviderType: "), EventSeverity.Information);

            try
            {
                //Validate that the client's service channel is open and subscribed, reopening it
                //if the client has some how gotten past this point without it.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetConfiguredDataSourceProviderType: ");

                // Unlike the file lookups, this path checks only the service channel and not the
                // file transfer channel, and relies on this GUID check to reject an unsubscribed
                // client.
                if (ClientGuid == Guid.Empty)
                {
                    throw new Exception(
                        "Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.Instance.WriteToLogFile(string.Format(
                                                "{0} Fetching DataSourceProviderType for client.",
                                                "GetConfiguredDataSourceProviderType: "),
                                  EventSeverity.Information);

                return ServiceClient.GetConfiguredDataSourceProviderType
                    (ClientGuid);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetConfiguredDataSourceProviderType: ");

                // Invalid doubles as the failure value, so callers can't distinguish
                // a client with no provider configured from a failed request.
                return DataSourceProviderType.Invalid;
            }
        }

        /// <summary>
        ///     Fetches the data source user attributes configured for the client.
        /// </summary>
        /// <returns>DataSourceUserAttributes</returns>
        public DataSourceUserAttributes GetConfiguredDataSourceUserAttributes()
        {
            // Logged on entry in the same way as the provider-type request.
            Logger.Instance.WriteToLogFile(string.Format("{0}Unified Signature Service DataSourceUserAttributes requested.",
                                            "GetConfiguredDataSourceUserAttributes: "), EventSeverity.Information);

            try
            {
                //Validate that the client's service channel is open and subscribed, reopening it
                //if the client has some how gotten past this point without it.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetConfiguredDataSourceUserAttributes: ");

                if (ClientGuid == Guid.Empty)
                {
                    throw new Exception(
                        "Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.Instance.WriteToLogFile(string.Format(
                                                "{0} Fetching DataSourceUserAttributes for client.",
                                                "GetConfiguredDataSourceUserAttributes: "),
                                  EventSeverity.Information);

                return ServiceClient.GetConfiguredDataSourceUserAttributes
                    (ClientGuid);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetConfiguredDataSourceUserAttributes: ");

                // Null means the request failed; callers must check for it before reading any
                // attributes.
                return null;
            }
        }

        /// <summary>
        ///     Fetches the AD user attributes and data according to the configured client DataSourceTypeProvider.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DataSourceUserAttributes> GetAllUsersAndData()
        {
            // Logged on entry so that every request for users and data is recorded.
            Logger.Instance.WriteToLogFile(string.Format("{0}Unified Signature Service GetAllUsersAndData requested.",
                                            "GetAllUsersAndData: "), EventSeverity.Information);

            try
            {
                //Validate that the client's service channel is open and subscribed, reopening it
                //if the client has some how gotten past this point without it.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetAllUsersAndData: ");

                // As with the other data source requests, only the service channel and this GUID
                // are checked before calling the server.
                if (ClientGuid == Guid.Empty)
                {
                    throw new Exception(
                        "Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.Instance.WriteToLogFile(string.Format(
                                                "{0} Fetching all data source attributes and data for client.",
                                                "GetAllUsersAndData: "),
                                  EventSeverity.Information);
                
                // The dictionary comes straight from the server, keyed as the service builds it.
                return ServiceClient.GetAllUsers
                    (ClientGuid, Guid.NewGuid());
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetAllUsersAndData: ");

                // Null is returned on failure rather than an empty dictionary, so an empty result
                // still means the server answered and a null one means it didn't.
                return null;
            }
        }
    }

    #endregion
}
