using System;
using System.Collections.Generic;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Exceptions;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Services.EMailSignature;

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
        public bool ShouldConfigureEmailSignatureForUser(Common.Models.EMailSignature.EMailSignature eMailSignature
                                                         , string eMailSignatureUserName = "")
        {
            // Logged before validation so that every request shows up in the log, even one that is
            // rejected right away.
            Logger.WriteEvent(string.Format("{0}Unified Signature Service Client EMail Signature Group Check requested.",
                                            "ShouldConfigureEmailSignatureForUser: "), EventSeverity.Information);

            try
            {
                // A signature that fails validation throws here and is turned into false by the
                // catch below, so an invalid signature is never applied.
                if (!EMailSignatureService.ValidateEMailSignature(eMailSignature))
                {
                    throw new LordeTroInvalidArgumentException();
                }

                // A SystemUser data source, a null group list or an empty group list all skip the
                // server check and apply the signature to everyone; only a signature with at least
                // one group reaches the service.
                if (UnifiedSignatureClientCache.DataSourceProviderType == DataSourceProviderType.SystemUser ||
                    eMailSignature.Groups == null ||
                    eMailSignature.Groups.Count == 0)
                {
                    // This message reports no groups even when the early return was caused by the
                    // SystemUser provider type.
                    Logger.WriteEvent(string.Format(
                                                    "{0}No need to group check email signature {1} with GUID {2} containing {3} files, it has no associated groups.",
                                                    "ShouldConfigureEmailSignatureForUser: ",
                                                    eMailSignature.Name,
                                                    eMailSignature.GUID.ToString(),
                                                    eMailSignature.Files.Count), EventSeverity.Information);
                    return true;
                }

                // Files.Count is read here and in the early-return log, so a signature with a null
                // Files list would throw and the request would end in the catch with false.
                Logger.WriteEvent(string.Format(
                                                "{0}Staring to group check email signature {1} with GUID {2} containing {3} files.",
                                                "ShouldConfigureEmailSignatureForUser: ",
                                                eMailSignature.Name,
                                                eMailSignature.GUID.ToString(),
                                                eMailSignature.Files.Count), EventSeverity.Information);

                // Both null and "" select the current identity, so the default parameter value
                // means "check for whoever is running the client".
                if (string.IsNullOrEmpty(eMailSignatureUserName))
                {
                    eMailSignatureUserName = UnifiedSignatureClientCache.CurrentIdentity.Name;
                }

                //Return whether the client should be configured with the specified emailSignature.
                return
                    UnifiedSignatureClientCache.EMailSignatureServiceClient.ShouldConfigureEmailSignatureForUser
                        (UnifiedSignatureClientCache.UnifiedSignatureClientInformation.ClientGUID,
                         eMailSignature,
                         eMailSignatureUserName,
                         UnifiedSignatureClientCache.DataSourceProviderType);
               
            }
            catch (Exception ex)
            {
                // Any fault, including a service or network failure, gives false, so a signature
                // with groups is left unconfigured whenever the server can't be reached.
                Logger.WriteException(ex, "ShouldConfigureEmailSignatureForUser: ", EventSeverity.Error);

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
            Logger.WriteEvent(string.Format("{0}Unified Signature Service Client EMail Signature File Hash requested.",
                                            "GetServerEmailSignatureFileHash: "), EventSeverity.Information);

            try
            {
                // The second argument is false for both the hash and the length lookups, so both
                // validate the file the same way.
                if (!EMailSignatureService.ValidateEMailSignatureFile(eMailSignatureFile, false))
                    { throw new LordeTroInvalidArgumentException(); }

                //Validate that the required credentials for the client have been loaded providing
                //the client has not some how gotten past this point.
                UnifiedSignatureClientCache.ValidateUnifiedSignatureClientCredentials("GetServerEmailSignatureFileHash: ");

                //Validate that the client has subscribed and been assigned a unique identifier..
                UnifiedSignatureClientCache.ValidateUnifiedSignatureClientSubscription("GetServerEmailSignatureFileHash: ");

                // Every fault in this try block, including this one, is caught below, so a missing
                // client GUID yields an empty string instead of an exception; callers can't tell a
                // failed lookup from a server that returned an empty hash.
                if (UnifiedSignatureClientCache.UnifiedSignatureClientInformation == null || UnifiedSignatureClientCache.UnifiedSignatureClientInformation.ClientGUID == Guid.Empty)
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.WriteEvent(string.Format(
                                                "{0} Fetching hash for file {1} with GUID {2}.",
                                                "GetServerEmailSignatureFileHash: ", eMailSignatureFile.FileName,
                                                eMailSignatureFile.GUID),
                                  EventSeverity.Information);

                // The hash comes from the signature service client and is returned as the server
                // sends it.
                return UnifiedSignatureClientCache.EMailSignatureServiceClient.GetServerEMailSignatureFileHash(eMailSignatureFile);
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, "GetServerEmailSignatureFileHash: ");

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
            Logger.WriteEvent(string.Format("{0}Unified Signature Service Client EMail Signature File Length requested.",
                                            "GetServerEmailSignatureFileLength: "), EventSeverity.Information);

            try
            {
                if (!EMailSignatureService.ValidateEMailSignatureFile(eMailSignatureFile, false))
                    { throw new LordeTroInvalidArgumentException(); }

                //Validate that the required credentials for the client have been loaded providing
                //the client has not some how gotten past this point.
                UnifiedSignatureClientCache.ValidateUnifiedSignatureClientCredentials("GetServerEmailSignatureFileLength: ");

                //Validate that the client has subscribed and been assigned a unique identifier..
                UnifiedSignatureClientCache.ValidateUnifiedSignatureClientSubscription("GetServerEmailSignatureFileLength: ");

                // Any failure here ends in a return of 0, so a length of 0 means either an empty
                // file on the server or a failed lookup; callers comparing lengths need to treat 0
                // with care.
                if (UnifiedSignatureClientCache.UnifiedSignatureClientInformation == null || UnifiedSignatureClientCache.UnifiedSignatureClientInformation.ClientGUID == Guid.Empty)
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.WriteEvent(string.Format(
                                                "{0} Fetching length for file {1} with GUID {2}.",
                                                "GetServerEmailSignatureFileLength: ", eMailSignatureFile.FileName,
                                                eMailSignatureFile.GUID),
                                  EventSeverity.Information);

                // Unlike the hash lookup, which goes through EMailSignatureServiceClient, the
                // length comes from EMailSignatureFileServiceClient, so both proxies must be set
                // up in the cache before files can be compared.
                return UnifiedSignatureClientCache.EMailSignatureFileServiceClient.GetServerEMailSignatureFileLength(eMailSignatureFile);
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, "GetServerEmailSignatureFileLength: ");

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
            Logger.WriteEvent(string.Format("{0}Unified Signature Service DataSourceProviderType requested.",
                                            "GetConfiguredDataSourceProviderType: "), EventSeverity.Information);

            try
            {
                //Validate that the required credentials for the client have been loaded providing
                //the client has not some how gotten past this point.
                UnifiedSignatureClientCache.ValidateUnifiedSignatureClientCredentials("GetConfiguredDataSourceProviderType: ");

                // Unlike the file lookups, this path checks only the credentials and not the
                // subscription, so it relies on this GUID check alone to reject an unsubscribed
                // client.
                if (UnifiedSignatureClientCache.UnifiedSignatureClientInformation == null ||
                    UnifiedSignatureClientCache.UnifiedSignatureClientInformation.ClientGUID == Guid.Empty)
                {
                    throw new Exception(
                        "Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.WriteEvent(string.Format(
                                                "{0} Fetching DataSourceProviderType for client.",
                                                "GetConfiguredDataSourceProviderType: "),
                                  EventSeverity.Information);

                return UnifiedSignatureClientCache.EMailSignatureServiceClient.GetDataSourceProviderTypeForClient
                    (UnifiedSignatureClientCache.UnifiedSignatureClientInformation.ClientGUID);
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, "GetConfiguredDataSourceProviderType: ");

                // NoDataSourceProvider doubles as the failure value, so callers can't distinguish
                // a client with no provider configured from a failed request.
                return DataSourceProviderType.NoDataSourceProvider;
            }
        }

        /// <summary>
        ///     Fetches the data source user attributes configured for the client.
        /// </summary>
        /// <returns>DataSourceUserAttributes</returns>
        public DataSourceUserAttributes GetConfiguredDataSourceUserAttributes()
        {
            // Logged on entry in the same way as the provider-type request.
            Logger.WriteEvent(string.Format("{0}Unified Signature Service DataSourceUserAttributes requested.",
                                            "GetConfiguredDataSourceUserAttributes: "), EventSeverity.Information);

            try
            {
                //Validate that the required credentials for the client have been loaded providing
                //the client has not some how gotten past this point.
                UnifiedSignatureClientCache.ValidateUnifiedSignatureClientCredentials("GetConfiguredDataSourceUserAttributes: ");

                if (UnifiedSignatureClientCache.UnifiedSignatureClientInformation == null ||
                    UnifiedSignatureClientCache.UnifiedSignatureClientInformation.ClientGUID == Guid.Empty)
                {
                    throw new Exception(
                        "Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.WriteEvent(string.Format(
                                                "{0} Fetching DataSourceUserAttributes for client.",
                                                "GetConfiguredDataSourceUserAttributes: "),
                                  EventSeverity.Information);

                return UnifiedSignatureClientCache.EMailSignatureServiceClient.GetDataSourceUserAttributesForClient
                    (UnifiedSignatureClientCache.UnifiedSignatureClientInformation.ClientGUID);
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, "GetConfiguredDataSourceUserAttributes: ");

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
            Logger.WriteEvent(string.Format("{0}Unified Signature Service GetAllUsersAndData requested.",
                                            "GetAllUsersAndData: "), EventSeverity.Information);

            try
            {
                //Validate that the required credentials for the client have been loaded providing
                //the client has not some how gotten past this point.
                UnifiedSignatureClientCache.ValidateUnifiedSignatureClientCredentials("GetAllUsersAndData: ");

                // As with the other data source requests, only the credentials and this GUID are
                // checked before calling the server.
                if (UnifiedSignatureClientCache.UnifiedSignatureClientInformation == null ||
                    UnifiedSignatureClientCache.UnifiedSignatureClientInformation.ClientGUID == Guid.Empty)
                {
                    throw new Exception(
                        "Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.WriteEvent(string.Format(
                                                "{0} Fetching all data source attributes and data for client.",
                                                "GetAllUsersAndData: "),
                                  EventSeverity.Information);
                
                // The dictionary comes straight from the server, keyed as the service builds it.
                return UnifiedSignatureClientCache.EMailSignatureServiceClient.GetAllUsersAndData
                    (UnifiedSignatureClientCache.UnifiedSignatureClientInformation.ClientGUID, Guid.NewGuid());
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, "GetAllUsersAndData: ");

                // Null is returned on failure rather than an empty dictionary, so an empty result
                // still means the server answered and a null one means it didn't.
                return null;
            }
        }
    }

    #endregion
}
