using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using Core;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Properties;
using LordeTro.Exceptions.Classes;
using EventSeverity = LordeTro.Shared.Infrastructure.EventSeverity;
using Logger = LordeTro.Shared.Infrastructure.Logger;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;

namespace LordeTro.UnifiedSignature.Service.Models;

public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
{
    /// <summary>
    /// Each attribute lists one client type allowed to call this method; all three methods list the
    /// same eight types.
    /// </summary>
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementService)]
    [ServiceAccess(UnifiedSignatureServiceClientType.SmtpServer)]
    [ServiceAccess(UnifiedSignatureServiceClientType.ExchangeServer)]
    [ServiceAccess(UnifiedSignatureServiceClientType.CrmApplication)]
    [ServiceAccess(UnifiedSignatureServiceClientType.SmtpSignatureMaker)]
    [ServiceAccess(UnifiedSignatureServiceClientType.ArmApplication)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementConsole)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureBrowserLauncher)]
    public bool EmailSignatureFileExists(Guid connectingClientGuid, EMailSignatureFile eMailSignatureFile)
    {
        try
        {
            // Access is checked before any input is read, so an unrecognised client is refused
            // even when its file model is invalid.
            if (!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid,
                    Resources.UnifiedEMailSignatureService_EmailSignatureFileExists_SMTP_Signature_File_Exists))
                throw new ServiceDoesNotRecognizeRequestException();
            // Validation runs before the logging below, which reads the file's name, id, hash,
            // extension and size.
            if (!ValidateUnifiedEMailSignatureFile(eMailSignatureFile))
                throw new EmailSignatureModelException();
            Logger.WriteQueuedLogEvent(new EventInfo(Resources.UnifiedEMailSignatureService_EmailSignatureFileExists_Event,
                Resources.UnifiedEMailSignatureService_EmailSignatureFileExists_SMTP_Signature_File_Exists,
                eMailSignatureFile.GetEmailSignatureFileNameWithExtension(),
                eMailSignatureFile.EMailSignatureId), EventSeverity.Information);
            // The data context is disposed when the method returns, whether the query succeeds or
            // throws.
            using var ctx = GetNewDataContextObject();
            Logger.WriteQueuedLogEvent(string.Format(Resources.UnifiedEMailSignatureService_EmailSignatureFileExists_,
                Resources.UnifiedEMailSignatureService_EmailSignatureFileExists_SMTP_Signature_File_Exists,
                eMailSignatureFile.GetEmailSignatureFileNameWithExtension(),
                eMailSignatureFile.EMailSignatureFileMd5Hash,
                eMailSignatureFile.EMailSignatureFileExtension,
                eMailSignatureFile.EMailSignatureFileSize), EventSeverity.Information);
            // A stored file counts as a match only when both the signature id and the MD5 hash
            // agree, so a changed file under the same id reads as not stored. Name, extension and
            // size are logged but play no part in the match.
            return ctx.EMailSignatureFiles.FirstOrDefault(p =>
                p.EMailSignatureId == eMailSignatureFile.EMailSignatureId &&
                p.EMailSignatureFileMd5Hash == eMailSignatureFile.EMailSignatureFileMd5Hash
            ) != null;
        }
        catch (Exception exception)
        {
            Logger.LogException(exception, Resources.UnifiedEMailSignatureService_EmailSignatureFileExists_SMTP_Signature_File_Exists);
            // Unlike the two lookups below, this method rethrows after logging, so callers see the
            // failure instead of a false result that would read as "file not stored".
            throw;
        }
    }

    [ServiceAccess(UnifiedSignatureServiceClientType.ExchangeServer)]
    [ServiceAccess(UnifiedSignatureServiceClientType.SmtpSignatureMaker)]
    [ServiceAccess(UnifiedSignatureServiceClientType.SmtpServer)]
    [ServiceAccess(UnifiedSignatureServiceClientType.ArmApplication)]
    [ServiceAccess(UnifiedSignatureServiceClientType.CrmApplication)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementService)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementConsole)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureBrowserLauncher)]
    public Dictionary<string,PlaceHolderPreloadedValue> GetEmailSignaturePreloadedValuesForUser(Guid connectingClientGuid, 
        string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType)
    {
        try
        {
            if (!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid,
                    Resources.UnifiedEMailSignatureService_GetEmailSignatureForUser_Get_Email_Signature_File_For_User))
                throw new ServiceDoesNotRecognizeRequestException();
            // A username that is null, empty or only white space is rejected, and the rejection
            // ends in the catch below like any other error.
            if (string.IsNullOrWhiteSpace(eMailSignatureUsername))
                throw new ArgumentNullException(Resources.Generic_Method_Username_cannot_be_NULL);
            return SignatureServiceHelper.GetPlaceholderValues(eMailSignatureUsername, unifiedSignatureServiceDataSourceProviderType);

        }
        catch (Exception exception)
        {
            Logger.LogException(exception, Resources.UnifiedEMailSignatureService_GetEmailSignaturePreloadedValuesForUser);
            // A null result here covers every failure, including refused access and a blank
            // username, so callers cannot tell an error from a user with no placeholder values.
            return null;
        }
    }

    [ServiceAccess(UnifiedSignatureServiceClientType.SmtpServer)]
    [ServiceAccess(UnifiedSignatureServiceClientType.SmtpSignatureMaker)]
    [ServiceAccess(UnifiedSignatureServiceClientType.ArmApplication)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementConsole)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureBrowserLauncher)]
    [ServiceAccess(UnifiedSignatureServiceClientType.CrmApplication)]
    [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementService)]
    [ServiceAccess(UnifiedSignatureServiceClientType.ExchangeServer)]
    public EMailSignature GetEmailSignatureForUser(Guid connectingClientGuid, Guid eMailSignatureGuid, 
        string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType, Dictionary<string, string> customDictionary = null)
    {
        try
        {
            if (!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid,
                    Resources.UnifiedEMailSignatureService_GetEmailSignatureForUser_Get_Email_Signature_File_For_User))
                throw new ServiceDoesNotRecognizeRequestException();
            // Guid.Empty is handled like a missing id.
            if (eMailSignatureGuid == Guid.Empty)
                throw new ArgumentNullException(Resources.Generic_Method_GUID_cannot_be_null);
            if (string.IsNullOrWhiteSpace(eMailSignatureUsername))
                throw new ArgumentNullException(Resources.Generic_Method_Username_cannot_be_NULL);
            // The administration zone is tried first and the corporate administration zone only
            // when that fails; a signature in neither zone is reported as not found.
            if (!IsEmailSignatureInAdministrationZone(Resources.UnifiedEMailSignatureService_AdministrationZone))
                if (!IsEmailSignatureInAdministrationZone(Resources.UnifiedEMailSignatureService_CorporateAdministrationZone))
                    throw new NullReferenceException(Resources.DeserializedEmailSignatureIsNull_Could_not_find_an_email_signature__nthat_has_the_specified_guid_and_is_assigned_to_the_specified_username);

            return SignatureServiceHelper.LoadEMailSignature(eMailSignatureGuid, eMailSignatureUsername, unifiedSignatureServiceDataSourceProviderType, customDictionary);
        }
        catch (Exception exception)
        {
            Logger.LogException(exception, Resources.UnifiedEMailSignatureService_GetEmailSignatureForUser_Get_Email_Signature_File_For_User);
            // Null is returned for any failure: refused access, an empty GUID, a blank username, a
            // signature outside both zones, or an error while loading.
            return null;
        }
    }
}
