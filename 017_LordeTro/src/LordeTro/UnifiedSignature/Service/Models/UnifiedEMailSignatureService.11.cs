using System;
using System.ServiceModel;
using LordeTro.Exceptions.Licensing;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.Signatures.Common.Models;
using System.Linq;
using LordeTro.Exceptions;
using LordeTro.UnifiedSignature.Common;
using LordeTro.UnifiedSignature.Service;
using LordeTro.UnifiedSignature.Service.Interfaces;
using System.Data.Entity;
using Core;

namespace LordeTro.UnifiedSignature.Service.Models {
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService {
        [ServiceAccess(UnifiedSignatureServiceClientType.Admin)]
        [ServiceAccess(UnifiedSignatureServiceClientType.VirtualSigner)]
        public UnifiedSignatureServiceOperationResponse AddNewEmailSignature(Guid connectingClientGuid, EMailSignature eMailSignature) {
            try {
                Logger.WriteEvent(string.Format(Properties.Resources.Log_SignatureServiceAddEmailSignature, "AddNewEmailSignature", connectingClientGuid), EventSeverity.Information);

                #region [ Check Access ]
                {
                    Guid cGuid = connectingClientGuid;
                    string message = Properties.Resources.Exception_SignatureServiceDacOperationAccessDenied;
                    bool isGuidValid = SignatureServiceHelper.CheckServiceClientAccess(cGuid, message);
                    if (!isGuidValid) throw new SignatureServiceAdminAccessRightsException();
                }
                #endregion

                Logger.WriteEvent(string.Format(Properties.Resources.Log_Message_CheckDemoLicenseBegin, "AddNewEmailSignature"), EventSeverity.Information);
                DataSourceProviderType providerType = Properties.Settings.Default.UNIFIED_SIGNATURE_DATASOURCE;

                DataSourceUserAttributes keyPairs = null;
                switch (providerType) {
                    case DataSourceProviderType.EntityFramework:
                    case DataSourceProviderType.SqlServer:
                        keyPairs = Properties.Settings.Default.UNIFIED_SIGNATURE_MAX_ELEMENT_COUNT_LICENSE_EF;
                        break;

                    case DataSourceProviderType.SqliteEntityFramework:
                    case DataSourceProviderType.Sqlite:
                        keyPairs = Properties.Settings.Default.UNIFIED_SIGNATURE_MAX_ELEMENT_COUNT_LICENSE_SQL;
                        break;

                    case DataSourceProviderType.OracleEntityFramework:
                    case DataSourceProviderType.Oracle:
                        keyPairs = Properties.Settings.Default.UNIFIED_SIGNATURE_MAX_ELEMENT_COUNT_LICENSE_ORACLE;
                        break;

                    case DataSourceProviderType.Dac:
                    default:
                        return null;
                }

                Logger.WriteEvent(string.Format(Properties.Resources.Log_Message_CheckDemoLicenseBegin, "AddNewEmailSignature", keyPairs), EventSeverity.Information);
                
                Logger.WriteEvent(string.Format(Properties.Resources.Log_Message_CheckDemoLicenseBegin, "AddNewEmailSignature"), EventSeverity.Information);

                #region [ Check Demo Version ]
                if (keyPairs != null) {
                    var result = Properties.Settings.Default.UNIFIED_SIGNATURE_DATASOURCE;
                    if (result != DataSourceProviderType.Dac) {
                        var placeHolderDictionaryValue = keyPairs.FirstOrDefault(info => (string)info.Value?.Value == UnifiedSignatureHelper.GetClientTypeAsString(connectingClientGuid));
                        var demoValue = placeHolderDictionaryValue.Key;

                        if (demoValue == null) {
                            string ex = string.Format(Properties.Resources.Exception_SignatureServiceDemoVersionInvalid, "AddNewEmailSignature");
                            Logger.WriteEvent(ex, EventSeverity.Error);
                            var invalidDemoResponse = UnifiedSignatureServiceOperationResponse.Create(UnifiedSignatureServiceOperationStatus.InvalidEMailSignature, Properties.Resources.Exception_SignatureServiceDemoVersionInvalid);
                            return invalidDemoResponse;
                        }

                        var message = string.Format(Properties.Resources.Exception_SignatureServiceDemoVersionInvalid, "AddNewEmailSignature", demoValue);
                        Logger.WriteEvent(message, EventSeverity.Information);
                    }
                }
                #endregion
                #region [ Is EMail Signature Valid ? ]
                if (!EMailSignatureHelper.IsEmailSignatureValid(eMailSignature))
                    {
                        throw new InvalidEMailSignatureException();                        
                    }
                #endregion

                #region [ Check if Field excedes limit ] 
                var entityAllowedLength = UnifiedSignatureHelper.CheckIfFieldExcedesLimit(this, Properties.Resources.License_AddEmailSignaturePrimaryKey);
                if (!entityAllowedLength)
                {
                    var alternativeAllowedLength = UnifiedSignatureHelper.CheckIfFieldExcedesLimit(this, Properties.Resources.License_AddEmailSignatureSecondaryKey);
                    if (!alternativeAllowedLength)
                    {
                        throw new LicenseException(Properties.Resources.Exception_SignatureServiceInvalidJsonMessageLength);
                    }
                }
                #endregion        
                #region [ Try-Finally for UnifiedEMailSignatureContext ]
                using (var ctx = new UnifiedEMailSignatureContext()) {
                    var existingEntries = ctx.DigitalSignatureEntries.Where((entry =>
                        entry.EMailSignatureName == eMailSignature.EMailSignatureName &&
                        entry.EMailSignatureLanguage.EMailSignatueLanguageCode ==
                        eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode)).Include(
                        conversionInterface => conversionInterface.EMailSignatureLanguage).Include(info => info.EMailSignatureFiles);
                    if (existingEntries.FirstOrDefault() != null) {
                        var message = Properties.Resources.Exception_SignatureServiceDuplicatedEMailSignature;
                        throw new Exception(message);                        
                    }
                    ctx.DigitalSignatureEntries.Add(eMailSignature);
                    ctx.EmailSignatureLanguage.Attach(eMailSignature.EMailSignatureLanguage);
                    ctx.ChangeTracker.DetectChanges();
                    ctx.SaveChanges();
                    // notify all clients
                    var item = UnifiedSignatureServiceNotificationType.AddEmailItem;
                    BroadcastNotification(true, item, eMailSignature);
                }
                #endregion
                Logger.WriteEvent(string.Format(Properties.Resources.Log_SignatureServiceAddCmsAttributesFinished, "AddNewEmailSignature", eMailSignature.EMailSignatureGuid, eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureFiles.Count, connectingClientGuid), EventSeverity.Information);
                return UnifiedSignatureServiceOperationResponse.Create(UnifiedSignatureServiceOperationStatus.Ok);
            }
            catch (Exception ex) {
                Logger.WriteError(ex, "AddNewEmailSignature");
                return UnifiedSignatureServiceOperationResponse.Create(UnifiedSignatureServiceOperationStatus.ExceptionRaised, ex.Message);
            }
        }
    }
}
