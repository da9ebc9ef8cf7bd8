/*
 * Three service operations that client programs call with their own client GUID: checking whether
 * a signature file is already stored, fetching preloaded placeholder values for a user, and
 * building a user's signature. Each one first checks that the connecting client is approved, then
 * validates its other arguments, and only then queries the database or hands off to
 * GlobalFunctions. They differ on failure: the file check logs the exception and rethrows it,
 * while the other two log it and return null.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;
using EventSeverity = LordeTro.Shared.Infrastructure.EventSeverity;
using Logger = LordeTro.Shared.Infrastructure.Logger;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;

namespace LordeTro.UnifiedSignature.Service.Models;

public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
{
    /// <summary>
    /// The same eight ServiceAccess client types are listed on each of the three operations in this
    /// file.
    /// </summary>
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
    public bool EmailSignatureFileExists(Guid connectingClientGuid, EMailSignatureFile eMailSignatureFile)
    {
        try
        {
            // Approval is checked before any input is validated or logged, so an unapproved client
            // gets UnauthorizedAccessException whatever it sends.
            if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                throw new UnauthorizedAccessException();
            // Validation runs before the log lines below, which read the file object's properties.
            if (!EMailSignatureFile.IsValid(eMailSignatureFile))
                throw new InvalidEMailSignatureFileException();
            Logger.Instance.WriteToLogFile(string.Format("{0}: file {1} of signature {2}.",
                "EmailSignatureFileExists",
                eMailSignatureFile.EMailSignatureFileName,
                eMailSignatureFile.EMailSignatureId), EventSeverity.Information);
            // The using declaration disposes the context when the try block is left, whether the
            // query returns or throws.
            using var ctx = new UnifiedEMailSignatureContext();
            Logger.Instance.WriteToLogFile(string.Format("{0}: looking for {1} (MD5 {2}, extension {3}, {4} bytes).",
                "EmailSignatureFileExists",
                eMailSignatureFile.EMailSignatureFileName,
                eMailSignatureFile.EMailSignatureFileMd5Hash,
                eMailSignatureFile.EMailSignatureFileExtension,
                eMailSignatureFile.EMailSignatureFileLength), EventSeverity.Information);
            // Only the signature id and the MD5 hash are compared; the name, extension and length
            // logged above are not. For example, a stored row with the same id and hash but a
            // different file name still makes this return true.
            return ctx.EMailSignatureFiles.FirstOrDefault(p =>
                p.EMailSignatureId == eMailSignatureFile.EMailSignatureId &&
                p.EMailSignatureFileMd5Hash == eMailSignatureFile.EMailSignatureFileMd5Hash
            ) != null;
        }
        catch (Exception exception)
        {
            Logger.Instance.WriteException(exception, "EmailSignatureFileExists: ");
            // Rethrowing with a bare throw keeps the original stack trace, and unlike the other
            // two operations the caller receives the exception instead of null.
            throw;
        }
    }

    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
    public Dictionary<string,PlaceHolderPreloadedValue> GetEmailSignaturePreloadedValuesForUser(Guid connectingClientGuid, 
        string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType)
    {
        try
        {
            if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                throw new UnauthorizedAccessException();
            // A username that is only whitespace, such as "  ", is rejected here along with null
            // and empty.
            if (string.IsNullOrWhiteSpace(eMailSignatureUsername))
                throw new ArgumentNullException(nameof(eMailSignatureUsername));
            // The dictionary is returned as GlobalFunctions builds it, keyed by string.
            return GlobalFunctions.GetEmailSignaturePreloadedValuesForUser(eMailSignatureUsername, unifiedSignatureServiceDataSourceProviderType);

        }
        catch (Exception exception)
        {
            Logger.Instance.WriteException(exception, "GetEmailSignaturePreloadedValuesForUser: ");
            // Any exception, including a refused client or a blank username, ends up as null, so
            // the caller cannot tell a refusal from a failed lookup.
            return null;
        }
    }

    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
    public EMailSignature GetEmailSignatureForUser(Guid connectingClientGuid, Guid eMailSignatureGuid, 
        string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType, Dictionary<string, string> customDictionary = null)
    {
        try
        {
            if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                throw new UnauthorizedAccessException();
            // An empty GUID is treated as a missing argument and reported as
            // ArgumentNullException, which the catch below then turns into null.
            if (eMailSignatureGuid == Guid.Empty)
                throw new ArgumentNullException(nameof(eMailSignatureGuid));
            // As in the preloaded-values operation, null, empty and whitespace-only usernames are
            // all rejected.
            if (string.IsNullOrWhiteSpace(eMailSignatureUsername))
                throw new ArgumentNullException(nameof(eMailSignatureUsername));
            // A signature that is not found for the user comes back as null from the loading.
            return GlobalFunctions.ConstructEmailSignatureForUser(eMailSignatureGuid, eMailSignatureUsername, unifiedSignatureServiceDataSourceProviderType, customDictionary);
        }
        catch (Exception exception)
        {
            // The log prefix names the operation, so the logged exception is the only record of
            // why null came back.
            Logger.Instance.WriteException(exception, "GetEmailSignatureForUser: ");
            // Null is returned for any failure: refused access, an empty GUID, a blank username, or
            // an error while loading.
            return null;
        }
    }
}
