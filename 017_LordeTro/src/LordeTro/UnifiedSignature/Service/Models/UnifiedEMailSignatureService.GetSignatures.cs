/*
 * Reads stored e-mail signatures through UnifiedEMailSignatureContext for approved service
 * clients, either all of them or one by its GUID. Both methods first log the request at Debug
 * level and check the connecting client GUID, then open a short-lived context and return entities
 * with their language, files and configuration groups loaded. Every exception, including refused
 * access, is logged and turned into a null return.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {

        #region IUnifiedEMailSignatureService methods.

        #region Get methods.

        /// <summary>
        /// Returns every signature in the store, not a filtered set. An empty store gives an empty
        /// list, while any failure gives null, so callers can tell "none stored" from "request
        /// failed".
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public List<EMailSignature> GetEMailSignatures(Guid connectingClientGuid)
        {
            try
            {
                // The anonymous object is formatted by its ToString, so the log reads like
                // "GetEMailSignatures: { connectingClientGuid = ... }".
                Logger.Instance.WriteToLogFile("GetEMailSignatures: " + new { connectingClientGuid }, EventSeverity.Debug);

                // The access check decides access for the connecting client GUID. A refused client
                // ends in the catch below and receives null.
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    throw new UnauthorizedAccessException();
                }
                
                // The context is disposed when this block ends. The Include calls load the related
                // entities in the same query, so they are already present on the returned objects
                // after disposal.
                using (var context = new UnifiedEMailSignatureContext())
                {
                    var toReturn = context.EMailSignatures
                        .Include(p => p.EMailSignatureLanguage)
                        .Include(p => p.EMailSignatureFiles)
                        .Include(p => p.EMailSignatureConfigurationGroups).ToList();

                    // Only the number of signatures is logged here, not their contents.
                    Logger.Instance.WriteToLogFile(String.Concat("GetEMailSignatures: " + new { connectingClientGuid }, Environment.NewLine, "Returned: " + toReturn.Count), EventSeverity.Debug);

                    return toReturn;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetEMailSignatures: ");
                return null;
            }
        }

        /// <summary>
        /// Looks up a single signature by its EMailSignatureItemId and loads the same related data
        /// as GetEMailSignatures.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public EMailSignature GetEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid)
        {
            try
            {
                Logger.Instance.WriteToLogFile("GetEmailSignature: " + new { connectingClientGuid, eMailSignatureGuid }, EventSeverity.Debug);

                // This check runs before the client approval check. With eMailSignatureGuid equal
                // to Guid.Empty, the method throws, lands in the catch and returns null without
                // ever asking whether the client is approved.
                if (eMailSignatureGuid == Guid.Empty)
                {
                    throw new ArgumentNullException();
                }

                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    throw new UnauthorizedAccessException();
                }

                using (var context = new UnifiedEMailSignatureContext())
                {
                    // Where is applied before FirstOrDefault, so the filter is part of the query.
                    // FirstOrDefault yields null when no row has that id.
                    EMailSignature eMailSignature = context.EMailSignatures
                        .Where(p => p.EMailSignatureItemId == eMailSignatureGuid)
                        .Include(p => p.EMailSignatureLanguage)
                        .Include(p => p.EMailSignatureFiles)
                        .Include(p => p.EMailSignatureConfigurationGroups)
                        .FirstOrDefault();

                    if (eMailSignature != null)
                    {
                        // A found signature is logged at Information level with its id and name,
                        // while a miss below is logged only at Debug.
                        Logger.Instance.WriteToLogFile(String.Concat("GetEmailSignature: " + new { connectingClientGuid, eMailSignatureGuid }, Environment.NewLine, "Returned: " + eMailSignature, Environment.NewLine, "EMailSignature.Id = " + eMailSignature.EMailSignatureItemId, Environment.NewLine, "EMailSignature.Name = " + eMailSignature.EMailSignatureName), EventSeverity.Information);
                    }
                    else
                    {
                        Logger.Instance.WriteToLogFile("Signature with GUID couldn't be found: " + new { eMailSignatureGuid }, EventSeverity.Debug);
                    }

                    // On a miss this returns null, the same value the catch block returns. A
                    // caller therefore cannot tell "not found" apart from an error or a refused
                    // client.
                    return eMailSignature;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the method-name prefix, and then null is returned
                // instead of rethrowing.
                Logger.Instance.WriteException(ex, "GetEmailSignature: ");
                return null;
            }
        }

        #endregion

        #endregion
    }
}
