namespace LordeTro.UnifiedSignature.Client.UnifiedSignaturesServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class UnifiedEMailSignatureServiceClient : System.ServiceModel.DuplexClientBase<LordeTro.UnifiedSignature.Client.UnifiedSignaturesServiceReference.IUnifiedEMailSignatureService>, LordeTro.UnifiedSignature.Client.UnifiedSignaturesServiceReference.IUnifiedEMailSignatureService {
        
        public UnifiedEMailSignatureServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public UnifiedEMailSignatureServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public UnifiedEMailSignatureServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public UnifiedEMailSignatureServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public UnifiedEMailSignatureServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Client.UnifiedSignatureServiceClientInformation Subscribe(LordeTro.UnifiedSignature.Common.Models.Client.UnifiedSignatureServiceClientInformation unifiedSignatureServiceClientInformation) {
            return base.Channel.Subscribe(unifiedSignatureServiceClientInformation);
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Configuration.UnifiedSignatureServiceConfiguration GetUnifiedSignatureServiceConfiguration(System.Guid connectingClientGuid) {
            return base.Channel.GetUnifiedSignatureServiceConfiguration(connectingClientGuid);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse SetUnifiedSignatureServiceConfiguration(System.Guid connectingClientGuid, LordeTro.UnifiedSignature.Common.Models.Configuration.UnifiedSignatureServiceConfiguration unifiedSignatureServiceConfiguration) {
            return base.Channel.SetUnifiedSignatureServiceConfiguration(connectingClientGuid, unifiedSignatureServiceConfiguration);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse ApproveUnifiedSignatureServiceClient(System.Guid connectingClientGuid, System.Guid unifiedSignatureServiceClientGuid) {
            return base.Channel.ApproveUnifiedSignatureServiceClient(connectingClientGuid, unifiedSignatureServiceClientGuid);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse BlockUnifiedSignatureServiceClient(System.Guid connectingClientGuid, System.Guid unifiedSignatureServiceClientGuid) {
            return base.Channel.BlockUnifiedSignatureServiceClient(connectingClientGuid, unifiedSignatureServiceClientGuid);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse RemoveUnifiedSignatureServiceClient(System.Guid connectingClientGuid, System.Guid unifiedSignatureServiceClientGuid) {
            return base.Channel.RemoveUnifiedSignatureServiceClient(connectingClientGuid, unifiedSignatureServiceClientGuid);
        }
        
        public LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceOperationStatus RestartService(System.Guid connectingClientGuid, System.Guid clientGuidForRestart) {
            return base.Channel.RestartService(connectingClientGuid, clientGuidForRestart);
        }
        
        public LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceClientStatus GetUnifiedSignatureServiceClientStatus(System.Guid connectingClientGuid, System.Guid unifiedSignatureServiceClientGuid) {
            return base.Channel.GetUnifiedSignatureServiceClientStatus(connectingClientGuid, unifiedSignatureServiceClientGuid);
        }
        
        public LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState(System.Guid connectingClientGuid, System.Guid unifiedSignatureServiceClientGuid) {
            return base.Channel.GetUnifiedSignatureServiceClientState(connectingClientGuid, unifiedSignatureServiceClientGuid);
        }
        
        public System.Collections.Generic.List<LordeTro.UnifiedSignature.Common.Models.Client.UnifiedSignatureServiceClient> GetUnifiedSignatureServiceClients(System.Guid connectingClientGuid) {
            return base.Channel.GetUnifiedSignatureServiceClients(connectingClientGuid);
        }
        
        public void SendUnifiedSignatureServiceClientStatus(System.Guid connectingClientGuid, LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus) {
            base.Channel.SendUnifiedSignatureServiceClientStatus(connectingClientGuid, unifiedSignatureServiceClientStatus);
        }
        
        public void SendUnifiedSignatureServiceClientState(System.Guid connectingClientGuid, LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceClientState unifiedSignatureServiceClientState, System.Collections.Generic.List<LordeTro.UnifiedSignature.Common.Models.Client.UnifiedSignatureServiceClientEMailSignature> unifiedSignatureServiceClientEMailSignatures) {
            base.Channel.SendUnifiedSignatureServiceClientState(connectingClientGuid, unifiedSignatureServiceClientState, unifiedSignatureServiceClientEMailSignatures);
        }
        
        public System.Collections.Generic.List<LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignature> GetEMailSignatures(System.Guid connectingClientGuid) {
            return base.Channel.GetEMailSignatures(connectingClientGuid);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignature GetEmailSignature(System.Guid connectingClientGuid, System.Guid eMailSignatureGuid) {
            return base.Channel.GetEmailSignature(connectingClientGuid, eMailSignatureGuid);
        }
        
        public System.Collections.Generic.List<LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignatureLanguage> GetEmailSignatureLanguages(System.Guid connectingClientGuid) {
            return base.Channel.GetEmailSignatureLanguages(connectingClientGuid);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignatureLanguage GetEmailSignatureLanguage(System.Guid connectingClientGuid, string emailSignatueLanguageCode) {
            return base.Channel.GetEmailSignatureLanguage(connectingClientGuid, emailSignatueLanguageCode);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse AddNewEmailSignature(System.Guid connectingClientGuid, LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignature eMailSignature) {
            return base.Channel.AddNewEmailSignature(connectingClientGuid, eMailSignature);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse UpdateEmailSignature(System.Guid connectingClientGuid, LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignature eMailSignature) {
            return base.Channel.UpdateEmailSignature(connectingClientGuid, eMailSignature);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse RemoveEmailSignature(System.Guid connectingClientGuid, System.Guid eMailSignatureGuid) {
            return base.Channel.RemoveEmailSignature(connectingClientGuid, eMailSignatureGuid);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse PublishEmailSignature(System.Guid connectingClientGuid, System.Guid eMailSignatureGuid) {
            return base.Channel.PublishEmailSignature(connectingClientGuid, eMailSignatureGuid);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse UnPublishEmailSignature(System.Guid connectingClientGuid, System.Guid eMailSignatureGuid) {
            return base.Channel.UnPublishEmailSignature(connectingClientGuid, eMailSignatureGuid);
        }
        
        public string GetServerFileHash(LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignatureFile eMailSignatureFile) {
            return base.Channel.GetServerFileHash(eMailSignatureFile);
        }
        
        public bool EmailSignatureFileExists(System.Guid connectingClientGuid, LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignatureFile eMailSignatureFile) {
            return base.Channel.EmailSignatureFileExists(connectingClientGuid, eMailSignatureFile);
        }
        
        public System.Collections.Generic.Dictionary<string, LordeTro.Signatures.Common.Models.PlaceHolderPreloadedValue> GetEmailSignaturePreloadedValuesForUser(System.Guid connectingClientGuid, string eMailSignatureUsername, LordeTro.Signatures.Common.Classes.DataSourceProviderType unifiedSignatureServiceDataSourceProviderType) {
            return base.Channel.GetEmailSignaturePreloadedValuesForUser(connectingClientGuid, eMailSignatureUsername, unifiedSignatureServiceDataSourceProviderType);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignature GetEmailSignatureForUser(System.Guid connectingClientGuid, System.Guid eMailSignatureGuid, string eMailSignatureUsername, LordeTro.Signatures.Common.Classes.DataSourceProviderType unifiedSignatureServiceDataSourceProviderType, System.Collections.Generic.Dictionary<string, string> customDictionary) {
            return base.Channel.GetEmailSignatureForUser(connectingClientGuid, eMailSignatureGuid, eMailSignatureUsername, unifiedSignatureServiceDataSourceProviderType, customDictionary);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse ConfigureEmailSignatureOnClient(System.Guid connectingClientGuid, System.Guid unifiedSignatureServiceClientGuid, LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignature eMailSignature) {
            return base.Channel.ConfigureEmailSignatureOnClient(connectingClientGuid, unifiedSignatureServiceClientGuid, eMailSignature);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse UnConfigureEmailSignatureOnClient(System.Guid connectingClientGuid, System.Guid unifiedSignatureServiceClientGuid, LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignature eMailSignature) {
            return base.Channel.UnConfigureEmailSignatureOnClient(connectingClientGuid, unifiedSignatureServiceClientGuid, eMailSignature);
        }
        
        public bool ShouldConfigureEmailSignatureForUser(System.Guid connectingClientGuid, LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignature eMailSignature, string eMailSignatureUsername, LordeTro.Signatures.Common.Classes.DataSourceProviderType unifiedSignatureServiceDataSourceProviderType) {
            return base.Channel.ShouldConfigureEmailSignatureForUser(connectingClientGuid, eMailSignature, eMailSignatureUsername, unifiedSignatureServiceDataSourceProviderType);
        }
        
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse RedownloadEmailSignatureOnClient(System.Guid connectingClientGuid, System.Guid unifiedSignatureServiceClientGuid, LordeTro.UnifiedSignature.Common.Models.EMailSignature.EMailSignature eMailSignature) {
            return base.Channel.RedownloadEmailSignatureOnClient(connectingClientGuid, unifiedSignatureServiceClientGuid, eMailSignature);
        }
        
        public LordeTro.Signatures.Common.Classes.DataSourceProviderType GetConfiguredDataSourceProviderType(System.Guid connectingClientGuid) {
            return base.Channel.GetConfiguredDataSourceProviderType(connectingClientGuid);
        }
        
        public LordeTro.Signatures.Common.Classes.DataSourceUserAttributes GetConfiguredDataSourceUserAttributes(System.Guid connectingClientGuid) {
            return base.Channel.GetConfiguredDataSourceUserAttributes(connectingClientGuid);
        }
        
        public System.Collections.Generic.Dictionary<string, LordeTro.Signatures.Common.Classes.DataSourceUserAttributes> GetAllUsers(System.Guid connectingClientGuid, System.Guid siteId) {
            return base.Channel.GetAllUsers(connectingClientGuid, siteId);
        }
        
        public bool TestState() {
            return base.Channel.TestState();
        }
        
        public void WarmUp() {
            base.Channel.WarmUp();
        }
        
        public bool IsLicenseValidated(string moduleName) {
            return base.Channel.IsLicenseValidated(moduleName);
        }
        
        public LordeTro.Shared.Infrastructure.Models.LicenseInfo GetLicenseInfo(string moduleName) {
            return base.Channel.GetLicenseInfo(moduleName);
        }
        
        public System.Collections.Generic.Dictionary<string, LordeTro.Shared.Infrastructure.Models.LicenseInfo> GetAllLicensesInfo() {
            return base.Channel.GetAllLicensesInfo();
        }
        
        public bool RemoveLicense(string moduleName) {
            return base.Channel.RemoveLicense(moduleName);
        }
        
        public LordeTro.Shared.Infrastructure.Models.LicenseInfo ReplaceLicense(string request) {
            return base.Channel.ReplaceLicense(request);
        }
        
        public string GetMachineCode() {
            return base.Channel.GetMachineCode();
        }
    }
}
