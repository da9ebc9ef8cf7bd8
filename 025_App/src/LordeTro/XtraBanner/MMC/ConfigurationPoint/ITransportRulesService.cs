namespace LordeTro.XtraBanner.MMC.ConfigurationPoint {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ConfigurationPoint.ITransportRulesService", SessionMode=System.ServiceModel.SessionMode.Required, CallbackContract=typeof(LordeTro.XtraBanner.MMC.ConfigurationPoint.ITransportRulesServiceCallback))]
    internal interface ITransportRulesService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/Subscribe", ReplyAction="http://tempuri.org/ITransportRulesService/SubscribeResponse")]
        bool Subscribe(LordeTro.XtraBanner.Common.Models.ClientInfo clientInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/Unsubscribe", ReplyAction="http://tempuri.org/ITransportRulesService/UnsubscribeResponse")]
        bool Unsubscribe();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetRules", ReplyAction="http://tempuri.org/ITransportRulesService/GetRulesResponse")]
        System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Rules.Rule> GetRules(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetRule", ReplyAction="http://tempuri.org/ITransportRulesService/GetRuleResponse")]
        LordeTro.XtraBanner.Common.Models.Rules.Rule GetRule(System.Guid ruleId, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/CreateRule", ReplyAction="http://tempuri.org/ITransportRulesService/CreateRuleResponse")]
        void CreateRule(LordeTro.XtraBanner.Common.Models.Rules.Rule bannerRule, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/RemoveRules", ReplyAction="http://tempuri.org/ITransportRulesService/RemoveRulesResponse")]
        void RemoveRules(System.Collections.Generic.List<System.Guid> listGuid, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/UpdateRule", ReplyAction="http://tempuri.org/ITransportRulesService/UpdateRuleResponse")]
        void UpdateRule(LordeTro.XtraBanner.Common.Models.Rules.Rule bannerRule, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/ChangeRulesState", ReplyAction="http://tempuri.org/ITransportRulesService/ChangeRulesStateResponse")]
        void ChangeRulesState(System.Collections.Generic.List<System.Guid> ruleId, bool enabled, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/ChangeRulesPriority", ReplyAction="http://tempuri.org/ITransportRulesService/ChangeRulesPriorityResponse")]
        void ChangeRulesPriority(System.Collections.Generic.List<System.Guid> ruleId, bool increasePriority, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/TestState", ReplyAction="http://tempuri.org/ITransportRulesService/TestStateResponse")]
        bool TestState();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/DownloadFile", ReplyAction="http://tempuri.org/ITransportRulesService/DownloadFileResponse")]
        LordeTro.XtraBanner.MMC.ConfigurationPoint.RemoteFileInfo DownloadFile(LordeTro.XtraBanner.MMC.ConfigurationPoint.DownloadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/UploadFile", ReplyAction="http://tempuri.org/ITransportRulesService/UploadFileResponse")]
        LordeTro.XtraBanner.MMC.ConfigurationPoint.ResponseInfo UploadFile(LordeTro.XtraBanner.MMC.ConfigurationPoint.RemoteFileInfo request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/SaveStats", ReplyAction="http://tempuri.org/ITransportRulesService/SaveStatsResponse")]
        void SaveStats(string agentId, System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.MessageRecord> messageRecords);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetCampaignStatsWithClicks", ReplyAction="http://tempuri.org/ITransportRulesService/GetCampaignStatsWithClicksResponse")]
        System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.CampaignStats> GetCampaignStatsWithClicks(System.Collections.Generic.List<System.Guid> campaignIds, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetRuleStatsWithClicks", ReplyAction="http://tempuri.org/ITransportRulesService/GetRuleStatsWithClicksResponse")]
        System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.CampaignStats> GetRuleStatsWithClicks(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetConnectedAgents", ReplyAction="http://tempuri.org/ITransportRulesService/GetConnectedAgentsResponse")]
        System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.ClientInfo> GetConnectedAgents(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/IsLicenseValidated", ReplyAction="http://tempuri.org/ITransportRulesService/IsLicenseValidatedResponse")]
        bool IsLicenseValidated(string moduleName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetLicenseInfo", ReplyAction="http://tempuri.org/ITransportRulesService/GetLicenseInfoResponse")]
        LordeTro.Shared.Infrastructure.Models.LicenseInfo GetLicenseInfo(string moduleName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetAllLicensesInfo", ReplyAction="http://tempuri.org/ITransportRulesService/GetAllLicensesInfoResponse")]
        System.Collections.Generic.Dictionary<string, LordeTro.Shared.Infrastructure.Models.LicenseInfo> GetAllLicensesInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/RemoveLicense", ReplyAction="http://tempuri.org/ITransportRulesService/RemoveLicenseResponse")]
        bool RemoveLicense(string moduleName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/ReplaceLicenseV2", ReplyAction="http://tempuri.org/ITransportRulesService/ReplaceLicenseV2Response")]
        LordeTro.Shared.Infrastructure.Models.LicenseInfo ReplaceLicenseV2(string request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetMachineCode", ReplyAction="http://tempuri.org/ITransportRulesService/GetMachineCodeResponse")]
        string GetMachineCode();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/FetchAnalyticsData", ReplyAction="http://tempuri.org/ITransportRulesService/FetchAnalyticsDataResponse")]
        void FetchAnalyticsData();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetAnalyticsFetchInterval", ReplyAction="http://tempuri.org/ITransportRulesService/GetAnalyticsFetchIntervalResponse")]
        int GetAnalyticsFetchInterval();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetEmailSignaturesFetchInterval", ReplyAction="http://tempuri.org/ITransportRulesService/GetEmailSignaturesFetchIntervalResponse")]
        int GetEmailSignaturesFetchInterval(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetDataSourceContentsFetchInterval", ReplyAction="http://tempuri.org/ITransportRulesService/GetDataSourceContentsFetchIntervalResponse")]
        int GetDataSourceContentsFetchInterval(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/FetchDirectoryData", ReplyAction="http://tempuri.org/ITransportRulesService/FetchDirectoryDataResponse")]
        void FetchDirectoryData();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/FetchEmailSignatures", ReplyAction="http://tempuri.org/ITransportRulesService/FetchEmailSignaturesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(LordeTro.Exceptions.LordeTroFaultException), Action="http://tempuri.org/ITransportRulesService/FetchEmailSignaturesLordeTroFaultExceptionFault" +
            "", Name="LordeTroFaultException", Namespace="http://schemas.datacontract.org/2004/07/LordeTro.Exceptions")]
        void FetchEmailSignatures(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/FetchDataSourceContents", ReplyAction="http://tempuri.org/ITransportRulesService/FetchDataSourceContentsResponse")]
        void FetchDataSourceContents(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/FetchPatternDetectionRules", ReplyAction="http://tempuri.org/ITransportRulesService/FetchPatternDetectionRulesResponse")]
        void FetchPatternDetectionRules(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetDirectoryStatus", ReplyAction="http://tempuri.org/ITransportRulesService/GetDirectoryStatusResponse")]
        LordeTro.XtraBanner.Common.Models.Directory.DirectoryCache GetDirectoryStatus(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetSignatureDataSourceAndStatus", ReplyAction="http://tempuri.org/ITransportRulesService/GetSignatureDataSourceAndStatusResponse")]
        LordeTro.XtraBanner.Common.Models.Directory.DataSourceCache GetSignatureDataSourceAndStatus(string siteId, bool includeData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetPatternDetectionRules", ReplyAction="http://tempuri.org/ITransportRulesService/GetPatternDetectionRulesResponse")]
        System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.PatternDetection.PatternDetectionRule> GetPatternDetectionRules(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetEmailSignaturesForSite", ReplyAction="http://tempuri.org/ITransportRulesService/GetEmailSignaturesForSiteResponse")]
        System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Signatures.XtraBannerSignature> GetEmailSignaturesForSite(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetCurrentUserPermissions", ReplyAction="http://tempuri.org/ITransportRulesService/GetCurrentUserPermissionsResponse")]
        System.Collections.Generic.List<LordeTro.XtraBanner.Common.SitePermission> GetCurrentUserPermissions(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetCurrentUserGlobalPermissions", ReplyAction="http://tempuri.org/ITransportRulesService/GetCurrentUserGlobalPermissionsResponse")]
        System.Collections.Generic.List<LordeTro.XtraBanner.Common.GlobalPermission> GetCurrentUserGlobalPermissions();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetSiteConfig", ReplyAction="http://tempuri.org/ITransportRulesService/GetSiteConfigResponse")]
        LordeTro.XtraBanner.Common.Models.Config.SiteConfig GetSiteConfig(bool includeRules, bool includeSecurity, bool basicOnly, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/SetSiteConfig", ReplyAction="http://tempuri.org/ITransportRulesService/SetSiteConfigResponse")]
        void SetSiteConfig(LordeTro.XtraBanner.Common.Models.Config.SiteConfig config, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/SetSiteSecurity", ReplyAction="http://tempuri.org/ITransportRulesService/SetSiteSecurityResponse")]
        void SetSiteSecurity(LordeTro.XtraBanner.Common.Models.Security.SiteSecurityConfiguration securityConfig, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/AddOrUpdateExcludedRecipient", ReplyAction="http://tempuri.org/ITransportRulesService/AddOrUpdateExcludedRecipientResponse")]
        void AddOrUpdateExcludedRecipient(LordeTro.XtraBanner.Common.Models.Config.ExcludedAddress address, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetObjectSearchResults", ReplyAction="http://tempuri.org/ITransportRulesService/GetObjectSearchResultsResponse")]
        System.Collections.Generic.List<LordeTro.Shared.Domain.Models.ObjectSearchers.ObjectSearchResult> GetObjectSearchResults(LordeTro.Shared.Domain.UniqueIdFormat uniqueIdFormat, System.Collections.Generic.List<LordeTro.Shared.Domain.RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetObjectSearchResultsV2", ReplyAction="http://tempuri.org/ITransportRulesService/GetObjectSearchResultsV2Response")]
        System.Collections.Generic.List<LordeTro.Shared.Domain.Models.ObjectSearchers.ObjectSearchResult> GetObjectSearchResultsV2(LordeTro.Shared.Domain.UniqueIdFormat uniqueIdFormat, System.Collections.Generic.List<LordeTro.Shared.Domain.RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity, string selectedScope);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetSites", ReplyAction="http://tempuri.org/ITransportRulesService/GetSitesResponse")]
        System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Config.Site> GetSites();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetGlobalConfig", ReplyAction="http://tempuri.org/ITransportRulesService/GetGlobalConfigResponse")]
        LordeTro.XtraBanner.Common.Models.Config.GlobalConfig GetGlobalConfig(bool includeSecurity);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/SetGlobalConfig", ReplyAction="http://tempuri.org/ITransportRulesService/SetGlobalConfigResponse")]
        void SetGlobalConfig(LordeTro.XtraBanner.Common.Models.Config.GlobalConfig config);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/SetGlobalSecurity", ReplyAction="http://tempuri.org/ITransportRulesService/SetGlobalSecurityResponse")]
        void SetGlobalSecurity(LordeTro.XtraBanner.Common.Models.Security.GlobalSecurityConfiguration secConfig);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetUserType", ReplyAction="http://tempuri.org/ITransportRulesService/GetUserTypeResponse")]
        LordeTro.Shared.Domain.RecipientType GetUserType(string emailAddress, string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetSearchScopes", ReplyAction="http://tempuri.org/ITransportRulesService/GetSearchScopesResponse")]
        System.Collections.Generic.List<string> GetSearchScopes(string siteId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetAgentData", ReplyAction="http://tempuri.org/ITransportRulesService/GetAgentDataResponse")]
        LordeTro.XtraBanner.Common.Models.Config.AgentData GetAgentData();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITransportRulesService/GetAgentSiteData", ReplyAction="http://tempuri.org/ITransportRulesService/GetAgentSiteDataResponse")]
        LordeTro.XtraBanner.Common.Models.Config.AgentSiteData GetAgentSiteData(string siteId);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal interface ITransportRulesServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/ITransportRulesService/NotifyUpdate")]
        void NotifyUpdate(LordeTro.XtraBanner.Common.NotificationType notificationType, string siteId);
    }
}
