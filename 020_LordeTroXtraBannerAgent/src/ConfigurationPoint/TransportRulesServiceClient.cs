namespace LordeTro.XtraBanner.Agent.ConfigurationPoint {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class TransportRulesServiceClient : System.ServiceModel.DuplexClientBase<ITransportRulesService>, ITransportRulesService {
        
        public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public bool Subscribe(LordeTro.XtraBanner.Common.Models.ClientInfo clientInfo) {
            return base.Channel.Subscribe(clientInfo);
        }
        
        public System.Threading.Tasks.Task<bool> SubscribeAsync(LordeTro.XtraBanner.Common.Models.ClientInfo clientInfo) {
            return base.Channel.SubscribeAsync(clientInfo);
        }
        
        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }
        
        public System.Threading.Tasks.Task<bool> UnsubscribeAsync() {
            return base.Channel.UnsubscribeAsync();
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Rules.Rule> GetRules(string siteId) {
            return base.Channel.GetRules(siteId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Rules.Rule>> GetRulesAsync(string siteId) {
            return base.Channel.GetRulesAsync(siteId);
        }
        
        public LordeTro.XtraBanner.Common.Models.Rules.Rule GetRule(System.Guid ruleId, string siteId) {
            return base.Channel.GetRule(ruleId, siteId);
        }
        
        public System.Threading.Tasks.Task<LordeTro.XtraBanner.Common.Models.Rules.Rule> GetRuleAsync(System.Guid ruleId, string siteId) {
            return base.Channel.GetRuleAsync(ruleId, siteId);
        }
        
        public void CreateRule(LordeTro.XtraBanner.Common.Models.Rules.Rule bannerRule, string siteId) {
            base.Channel.CreateRule(bannerRule, siteId);
        }
        
        public System.Threading.Tasks.Task CreateRuleAsync(LordeTro.XtraBanner.Common.Models.Rules.Rule bannerRule, string siteId) {
            return base.Channel.CreateRuleAsync(bannerRule, siteId);
        }
        
        public void RemoveRules(System.Collections.Generic.List<System.Guid> listGuid, string siteId) {
            base.Channel.RemoveRules(listGuid, siteId);
        }
        
        public System.Threading.Tasks.Task RemoveRulesAsync(System.Collections.Generic.List<System.Guid> listGuid, string siteId) {
            return base.Channel.RemoveRulesAsync(listGuid, siteId);
        }
        
        public void UpdateRule(LordeTro.XtraBanner.Common.Models.Rules.Rule bannerRule, string siteId) {
            base.Channel.UpdateRule(bannerRule, siteId);
        }
        
        public System.Threading.Tasks.Task UpdateRuleAsync(LordeTro.XtraBanner.Common.Models.Rules.Rule bannerRule, string siteId) {
            return base.Channel.UpdateRuleAsync(bannerRule, siteId);
        }
        
        public void ChangeRulesState(System.Collections.Generic.List<System.Guid> ruleId, bool enabled, string siteId) {
            base.Channel.ChangeRulesState(ruleId, enabled, siteId);
        }
        
        public System.Threading.Tasks.Task ChangeRulesStateAsync(System.Collections.Generic.List<System.Guid> ruleId, bool enabled, string siteId) {
            return base.Channel.ChangeRulesStateAsync(ruleId, enabled, siteId);
        }
        
        public void ChangeRulesPriority(System.Collections.Generic.List<System.Guid> ruleId, bool increasePriority, string siteId) {
            base.Channel.ChangeRulesPriority(ruleId, increasePriority, siteId);
        }
        
        public System.Threading.Tasks.Task ChangeRulesPriorityAsync(System.Collections.Generic.List<System.Guid> ruleId, bool increasePriority, string siteId) {
            return base.Channel.ChangeRulesPriorityAsync(ruleId, increasePriority, siteId);
        }
        
        public bool TestState() {
            return base.Channel.TestState();
        }
        
        public System.Threading.Tasks.Task<bool> TestStateAsync() {
            return base.Channel.TestStateAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LordeTro.XtraBanner.Agent.ConfigurationPoint.RemoteFileInfo LordeTro.XtraBanner.Agent.ConfigurationPoint.ITransportRulesService.DownloadFile(LordeTro.XtraBanner.Agent.ConfigurationPoint.DownloadRequest request) {
            return base.Channel.DownloadFile(request);
        }
        
        public string DownloadFile(string FileName, LordeTro.XtraBanner.Common.AbsolutePosition ImagePosition, ref string SiteId, out LordeTro.XtraBanner.Common.Models.FileIo.RemoteFileParameters Parameters, out System.IO.Stream FileByteStream) {
            LordeTro.XtraBanner.Agent.ConfigurationPoint.DownloadRequest inValue = new LordeTro.XtraBanner.Agent.ConfigurationPoint.DownloadRequest();
            inValue.FileName = FileName;
            inValue.ImagePosition = ImagePosition;
            inValue.SiteId = SiteId;
            LordeTro.XtraBanner.Agent.ConfigurationPoint.RemoteFileInfo retVal = ((LordeTro.XtraBanner.Agent.ConfigurationPoint.ITransportRulesService)(this)).DownloadFile(inValue);
            Parameters = retVal.Parameters;
            SiteId = retVal.SiteId;
            FileByteStream = retVal.FileByteStream;
            return retVal.ErrorMessage;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LordeTro.XtraBanner.Agent.ConfigurationPoint.RemoteFileInfo> LordeTro.XtraBanner.Agent.ConfigurationPoint.ITransportRulesService.DownloadFileAsync(LordeTro.XtraBanner.Agent.ConfigurationPoint.DownloadRequest request) {
            return base.Channel.DownloadFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<LordeTro.XtraBanner.Agent.ConfigurationPoint.RemoteFileInfo> DownloadFileAsync(string FileName, LordeTro.XtraBanner.Common.AbsolutePosition ImagePosition, string SiteId) {
            LordeTro.XtraBanner.Agent.ConfigurationPoint.DownloadRequest inValue = new LordeTro.XtraBanner.Agent.ConfigurationPoint.DownloadRequest();
            inValue.FileName = FileName;
            inValue.ImagePosition = ImagePosition;
            inValue.SiteId = SiteId;
            return ((LordeTro.XtraBanner.Agent.ConfigurationPoint.ITransportRulesService)(this)).DownloadFileAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LordeTro.XtraBanner.Agent.ConfigurationPoint.ResponseInfo LordeTro.XtraBanner.Agent.ConfigurationPoint.ITransportRulesService.UploadFile(LordeTro.XtraBanner.Agent.ConfigurationPoint.RemoteFileInfo request) {
            return base.Channel.UploadFile(request);
        }
        
        public void UploadFile(ref string ErrorMessage, LordeTro.XtraBanner.Common.Models.FileIo.RemoteFileParameters Parameters, string SiteId, System.IO.Stream FileByteStream) {
            LordeTro.XtraBanner.Agent.ConfigurationPoint.RemoteFileInfo inValue = new LordeTro.XtraBanner.Agent.ConfigurationPoint.RemoteFileInfo();
            inValue.ErrorMessage = ErrorMessage;
            inValue.Parameters = Parameters;
            inValue.SiteId = SiteId;
            inValue.FileByteStream = FileByteStream;
            LordeTro.XtraBanner.Agent.ConfigurationPoint.ResponseInfo retVal = ((LordeTro.XtraBanner.Agent.ConfigurationPoint.ITransportRulesService)(this)).UploadFile(inValue);
            ErrorMessage = retVal.ErrorMessage;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LordeTro.XtraBanner.Agent.ConfigurationPoint.ResponseInfo> LordeTro.XtraBanner.Agent.ConfigurationPoint.ITransportRulesService.UploadFileAsync(LordeTro.XtraBanner.Agent.ConfigurationPoint.RemoteFileInfo request) {
            return base.Channel.UploadFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<LordeTro.XtraBanner.Agent.ConfigurationPoint.ResponseInfo> UploadFileAsync(string ErrorMessage, LordeTro.XtraBanner.Common.Models.FileIo.RemoteFileParameters Parameters, string SiteId, System.IO.Stream FileByteStream) {
            LordeTro.XtraBanner.Agent.ConfigurationPoint.RemoteFileInfo inValue = new LordeTro.XtraBanner.Agent.ConfigurationPoint.RemoteFileInfo();
            inValue.ErrorMessage = ErrorMessage;
            inValue.Parameters = Parameters;
            inValue.SiteId = SiteId;
            inValue.FileByteStream = FileByteStream;
            return ((LordeTro.XtraBanner.Agent.ConfigurationPoint.ITransportRulesService)(this)).UploadFileAsync(inValue);
        }
        
        public void SaveStats(string agentId, System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.MessageRecord> messageRecords) {
            base.Channel.SaveStats(agentId, messageRecords);
        }
        
        public System.Threading.Tasks.Task SaveStatsAsync(string agentId, System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.MessageRecord> messageRecords) {
            return base.Channel.SaveStatsAsync(agentId, messageRecords);
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.CampaignStats> GetCampaignStatsWithClicks(System.Collections.Generic.List<System.Guid> campaignIds, string siteId) {
            return base.Channel.GetCampaignStatsWithClicks(campaignIds, siteId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.CampaignStats>> GetCampaignStatsWithClicksAsync(System.Collections.Generic.List<System.Guid> campaignIds, string siteId) {
            return base.Channel.GetCampaignStatsWithClicksAsync(campaignIds, siteId);
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.CampaignStats> GetRuleStatsWithClicks(string siteId) {
            return base.Channel.GetRuleStatsWithClicks(siteId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.CampaignStats>> GetRuleStatsWithClicksAsync(string siteId) {
            return base.Channel.GetRuleStatsWithClicksAsync(siteId);
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.ClientInfo> GetConnectedAgents(string siteId) {
            return base.Channel.GetConnectedAgents(siteId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.ClientInfo>> GetConnectedAgentsAsync(string siteId) {
            return base.Channel.GetConnectedAgentsAsync(siteId);
        }
        
        public bool IsLicenseValidated(string moduleName) {
            return base.Channel.IsLicenseValidated(moduleName);
        }
        
        public System.Threading.Tasks.Task<bool> IsLicenseValidatedAsync(string moduleName) {
            return base.Channel.IsLicenseValidatedAsync(moduleName);
        }
        
        public LordeTro.Shared.Infrastructure.Models.LicenseInfo GetLicenseInfo(string moduleName) {
            return base.Channel.GetLicenseInfo(moduleName);
        }
        
        public System.Threading.Tasks.Task<LordeTro.Shared.Infrastructure.Models.LicenseInfo> GetLicenseInfoAsync(string moduleName) {
            return base.Channel.GetLicenseInfoAsync(moduleName);
        }
        
        public System.Collections.Generic.Dictionary<string, LordeTro.Shared.Infrastructure.Models.LicenseInfo> GetAllLicensesInfo() {
            return base.Channel.GetAllLicensesInfo();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, LordeTro.Shared.Infrastructure.Models.LicenseInfo>> GetAllLicensesInfoAsync() {
            return base.Channel.GetAllLicensesInfoAsync();
        }
        
        public bool RemoveLicense(string moduleName) {
            return base.Channel.RemoveLicense(moduleName);
        }
        
        public System.Threading.Tasks.Task<bool> RemoveLicenseAsync(string moduleName) {
            return base.Channel.RemoveLicenseAsync(moduleName);
        }
        
        public LordeTro.Shared.Infrastructure.Models.LicenseInfo ReplaceLicenseV2(string request) {
            return base.Channel.ReplaceLicenseV2(request);
        }
        
        public System.Threading.Tasks.Task<LordeTro.Shared.Infrastructure.Models.LicenseInfo> ReplaceLicenseV2Async(string request) {
            return base.Channel.ReplaceLicenseV2Async(request);
        }
        
        public string GetMachineCode() {
            return base.Channel.GetMachineCode();
        }
        
        public System.Threading.Tasks.Task<string> GetMachineCodeAsync() {
            return base.Channel.GetMachineCodeAsync();
        }
        
        public void FetchAnalyticsData() {
            base.Channel.FetchAnalyticsData();
        }
        
        public System.Threading.Tasks.Task FetchAnalyticsDataAsync() {
            return base.Channel.FetchAnalyticsDataAsync();
        }
        
        public int GetAnalyticsFetchInterval() {
            return base.Channel.GetAnalyticsFetchInterval();
        }
        
        public System.Threading.Tasks.Task<int> GetAnalyticsFetchIntervalAsync() {
            return base.Channel.GetAnalyticsFetchIntervalAsync();
        }
        
        public int GetEmailSignaturesFetchInterval(string siteId) {
            return base.Channel.GetEmailSignaturesFetchInterval(siteId);
        }
        
        public System.Threading.Tasks.Task<int> GetEmailSignaturesFetchIntervalAsync(string siteId) {
            return base.Channel.GetEmailSignaturesFetchIntervalAsync(siteId);
        }
        
        public int GetDataSourceContentsFetchInterval(string siteId) {
            return base.Channel.GetDataSourceContentsFetchInterval(siteId);
        }
        
        public System.Threading.Tasks.Task<int> GetDataSourceContentsFetchIntervalAsync(string siteId) {
            return base.Channel.GetDataSourceContentsFetchIntervalAsync(siteId);
        }
        
        public void FetchDirectoryData() {
            base.Channel.FetchDirectoryData();
        }
        
        public System.Threading.Tasks.Task FetchDirectoryDataAsync() {
            return base.Channel.FetchDirectoryDataAsync();
        }
        
        public void FetchEmailSignatures(string siteId) {
            base.Channel.FetchEmailSignatures(siteId);
        }
        
        public System.Threading.Tasks.Task FetchEmailSignaturesAsync(string siteId) {
            return base.Channel.FetchEmailSignaturesAsync(siteId);
        }
        
        public void FetchDataSourceContents(string siteId) {
            base.Channel.FetchDataSourceContents(siteId);
        }
        
        public System.Threading.Tasks.Task FetchDataSourceContentsAsync(string siteId) {
            return base.Channel.FetchDataSourceContentsAsync(siteId);
        }
        
        public void FetchPatternDetectionRules(string siteId) {
            base.Channel.FetchPatternDetectionRules(siteId);
        }
        
        public System.Threading.Tasks.Task FetchPatternDetectionRulesAsync(string siteId) {
            return base.Channel.FetchPatternDetectionRulesAsync(siteId);
        }
        
        public LordeTro.XtraBanner.Common.Models.Directory.DirectoryCache GetDirectoryStatus(string siteId) {
            return base.Channel.GetDirectoryStatus(siteId);
        }
        
        public System.Threading.Tasks.Task<LordeTro.XtraBanner.Common.Models.Directory.DirectoryCache> GetDirectoryStatusAsync(string siteId) {
            return base.Channel.GetDirectoryStatusAsync(siteId);
        }
        
        public LordeTro.XtraBanner.Common.Models.Directory.DataSourceCache GetSignatureDataSourceAndStatus(string siteId, bool includeData) {
            return base.Channel.GetSignatureDataSourceAndStatus(siteId, includeData);
        }
        
        public System.Threading.Tasks.Task<LordeTro.XtraBanner.Common.Models.Directory.DataSourceCache> GetSignatureDataSourceAndStatusAsync(string siteId, bool includeData) {
            return base.Channel.GetSignatureDataSourceAndStatusAsync(siteId, includeData);
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.PatternDetection.PatternDetectionRule> GetPatternDetectionRules(string siteId) {
            return base.Channel.GetPatternDetectionRules(siteId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.PatternDetection.PatternDetectionRule>> GetPatternDetectionRulesAsync(string siteId) {
            return base.Channel.GetPatternDetectionRulesAsync(siteId);
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Signatures.XtraBannerSignature> GetEmailSignaturesForSite(string siteId) {
            return base.Channel.GetEmailSignaturesForSite(siteId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Signatures.XtraBannerSignature>> GetEmailSignaturesForSiteAsync(string siteId) {
            return base.Channel.GetEmailSignaturesForSiteAsync(siteId);
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.SitePermission> GetCurrentUserPermissions(string siteId) {
            return base.Channel.GetCurrentUserPermissions(siteId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Common.SitePermission>> GetCurrentUserPermissionsAsync(string siteId) {
            return base.Channel.GetCurrentUserPermissionsAsync(siteId);
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.GlobalPermission> GetCurrentUserGlobalPermissions() {
            return base.Channel.GetCurrentUserGlobalPermissions();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Common.GlobalPermission>> GetCurrentUserGlobalPermissionsAsync() {
            return base.Channel.GetCurrentUserGlobalPermissionsAsync();
        }
        
        public LordeTro.XtraBanner.Common.Models.Config.SiteConfig GetSiteConfig(bool includeRules, bool includeSecurity, bool basicOnly, string siteId) {
            return base.Channel.GetSiteConfig(includeRules, includeSecurity, basicOnly, siteId);
        }
        
        public System.Threading.Tasks.Task<LordeTro.XtraBanner.Common.Models.Config.SiteConfig> GetSiteConfigAsync(bool includeRules, bool includeSecurity, bool basicOnly, string siteId) {
            return base.Channel.GetSiteConfigAsync(includeRules, includeSecurity, basicOnly, siteId);
        }
        
        public void SetSiteConfig(LordeTro.XtraBanner.Common.Models.Config.SiteConfig config, string siteId) {
            base.Channel.SetSiteConfig(config, siteId);
        }
        
        public System.Threading.Tasks.Task SetSiteConfigAsync(LordeTro.XtraBanner.Common.Models.Config.SiteConfig config, string siteId) {
            return base.Channel.SetSiteConfigAsync(config, siteId);
        }
        
        public void SetSiteSecurity(LordeTro.XtraBanner.Common.Models.Security.SiteSecurityConfiguration securityConfig, string siteId) {
            base.Channel.SetSiteSecurity(securityConfig, siteId);
        }
        
        public System.Threading.Tasks.Task SetSiteSecurityAsync(LordeTro.XtraBanner.Common.Models.Security.SiteSecurityConfiguration securityConfig, string siteId) {
            return base.Channel.SetSiteSecurityAsync(securityConfig, siteId);
        }
        
        public void AddOrUpdateExcludedRecipient(LordeTro.XtraBanner.Common.Models.Config.ExcludedAddress address, string siteId) {
            base.Channel.AddOrUpdateExcludedRecipient(address, siteId);
        }
        
        public System.Threading.Tasks.Task AddOrUpdateExcludedRecipientAsync(LordeTro.XtraBanner.Common.Models.Config.ExcludedAddress address, string siteId) {
            return base.Channel.AddOrUpdateExcludedRecipientAsync(address, siteId);
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Agent.ConfigurationPoint.ObjectSearchResult> GetObjectSearchResults(LordeTro.XtraBanner.Agent.ConfigurationPoint.UniqueIdFormat uniqueIdFormat, System.Collections.Generic.List<LordeTro.XtraBanner.Agent.ConfigurationPoint.RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity) {
            return base.Channel.GetObjectSearchResults(uniqueIdFormat, recipientTypes, filter, maxResults, siteId, isSecurity);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Agent.ConfigurationPoint.ObjectSearchResult>> GetObjectSearchResultsAsync(LordeTro.XtraBanner.Agent.ConfigurationPoint.UniqueIdFormat uniqueIdFormat, System.Collections.Generic.List<LordeTro.XtraBanner.Agent.ConfigurationPoint.RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity) {
            return base.Channel.GetObjectSearchResultsAsync(uniqueIdFormat, recipientTypes, filter, maxResults, siteId, isSecurity);
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Agent.ConfigurationPoint.ObjectSearchResult> GetObjectSearchResultsV2(LordeTro.XtraBanner.Agent.ConfigurationPoint.UniqueIdFormat uniqueIdFormat, System.Collections.Generic.List<LordeTro.XtraBanner.Agent.ConfigurationPoint.RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity, string selectedScope) {
            return base.Channel.GetObjectSearchResultsV2(uniqueIdFormat, recipientTypes, filter, maxResults, siteId, isSecurity, selectedScope);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Agent.ConfigurationPoint.ObjectSearchResult>> GetObjectSearchResultsV2Async(LordeTro.XtraBanner.Agent.ConfigurationPoint.UniqueIdFormat uniqueIdFormat, System.Collections.Generic.List<LordeTro.XtraBanner.Agent.ConfigurationPoint.RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity, string selectedScope) {
            return base.Channel.GetObjectSearchResultsV2Async(uniqueIdFormat, recipientTypes, filter, maxResults, siteId, isSecurity, selectedScope);
        }
        
        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Config.Site> GetSites() {
            return base.Channel.GetSites();
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Config.Site>> GetSitesAsync() {
            return base.Channel.GetSitesAsync();
        }
        
        public LordeTro.XtraBanner.Common.Models.Config.GlobalConfig GetGlobalConfig(bool includeSecurity) {
            return base.Channel.GetGlobalConfig(includeSecurity);
        }
        
        public System.Threading.Tasks.Task<LordeTro.XtraBanner.Common.Models.Config.GlobalConfig> GetGlobalConfigAsync(bool includeSecurity) {
            return base.Channel.GetGlobalConfigAsync(includeSecurity);
        }
        
        public void SetGlobalConfig(LordeTro.XtraBanner.Common.Models.Config.GlobalConfig config) {
            base.Channel.SetGlobalConfig(config);
        }
        
        public System.Threading.Tasks.Task SetGlobalConfigAsync(LordeTro.XtraBanner.Common.Models.Config.GlobalConfig config) {
            return base.Channel.SetGlobalConfigAsync(config);
        }
        
        public void SetGlobalSecurity(LordeTro.XtraBanner.Common.Models.Security.GlobalSecurityConfiguration secConfig) {
            base.Channel.SetGlobalSecurity(secConfig);
        }
        
        public System.Threading.Tasks.Task SetGlobalSecurityAsync(LordeTro.XtraBanner.Common.Models.Security.GlobalSecurityConfiguration secConfig) {
            return base.Channel.SetGlobalSecurityAsync(secConfig);
        }
        
        public LordeTro.XtraBanner.Agent.ConfigurationPoint.RecipientType GetUserType(string emailAddress, string siteId) {
            return base.Channel.GetUserType(emailAddress, siteId);
        }
        
        public System.Threading.Tasks.Task<LordeTro.XtraBanner.Agent.ConfigurationPoint.RecipientType> GetUserTypeAsync(string emailAddress, string siteId) {
            return base.Channel.GetUserTypeAsync(emailAddress, siteId);
        }
        
        public System.Collections.Generic.List<string> GetSearchScopes(string siteId) {
            return base.Channel.GetSearchScopes(siteId);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetSearchScopesAsync(string siteId) {
            return base.Channel.GetSearchScopesAsync(siteId);
        }
        
        public LordeTro.XtraBanner.Common.Models.Config.AgentData GetAgentData() {
            return base.Channel.GetAgentData();
        }
        
        public System.Threading.Tasks.Task<LordeTro.XtraBanner.Common.Models.Config.AgentData> GetAgentDataAsync() {
            return base.Channel.GetAgentDataAsync();
        }
        
        public LordeTro.XtraBanner.Common.Models.Config.AgentSiteData GetAgentSiteData(string siteId) {
            return base.Channel.GetAgentSiteData(siteId);
        }
        
        public System.Threading.Tasks.Task<LordeTro.XtraBanner.Common.Models.Config.AgentSiteData> GetAgentSiteDataAsync(string siteId) {
            return base.Channel.GetAgentSiteDataAsync(siteId);
        }
    }
}
