// The generated WCF client of ITransportRulesService (svcutil shape, as 019's ConfigurationPoint client),
// with the operations of this snap-in's contract.
using System.IO;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.FileIo;

namespace LordeTro.XtraBanner.MMC.ConfigurationPoint
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class TransportRulesServiceClient : System.ServiceModel.DuplexClientBase<ITransportRulesService>, ITransportRulesService
    {
        public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(callbackInstance, binding, remoteAddress)
        {
        }

        public bool Subscribe(LordeTro.XtraBanner.Common.Models.ClientInfo clientInfo) {
            return base.Channel.Subscribe(clientInfo);
        }

        public bool Unsubscribe() {
            return base.Channel.Unsubscribe();
        }

        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Rules.Rule> GetRules(string siteId) {
            return base.Channel.GetRules(siteId);
        }

        public LordeTro.XtraBanner.Common.Models.Rules.Rule GetRule(System.Guid ruleId, string siteId) {
            return base.Channel.GetRule(ruleId, siteId);
        }

        public void CreateRule(LordeTro.XtraBanner.Common.Models.Rules.Rule bannerRule, string siteId) {
            base.Channel.CreateRule(bannerRule, siteId);
        }

        public void RemoveRules(System.Collections.Generic.List<System.Guid> listGuid, string siteId) {
            base.Channel.RemoveRules(listGuid, siteId);
        }

        public void UpdateRule(LordeTro.XtraBanner.Common.Models.Rules.Rule bannerRule, string siteId) {
            base.Channel.UpdateRule(bannerRule, siteId);
        }

        public void ChangeRulesState(System.Collections.Generic.List<System.Guid> ruleId, bool enabled, string siteId) {
            base.Channel.ChangeRulesState(ruleId, enabled, siteId);
        }

        public void ChangeRulesPriority(System.Collections.Generic.List<System.Guid> ruleId, bool increasePriority, string siteId) {
            base.Channel.ChangeRulesPriority(ruleId, increasePriority, siteId);
        }

        public bool TestState() {
            return base.Channel.TestState();
        }

        public void SaveStats(string agentId, System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.MessageRecord> messageRecords) {
            base.Channel.SaveStats(agentId, messageRecords);
        }

        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.CampaignStats> GetCampaignStatsWithClicks(System.Collections.Generic.List<System.Guid> campaignIds, string siteId) {
            return base.Channel.GetCampaignStatsWithClicks(campaignIds, siteId);
        }

        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Reporting.CampaignStats> GetRuleStatsWithClicks(string siteId) {
            return base.Channel.GetRuleStatsWithClicks(siteId);
        }

        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.ClientInfo> GetConnectedAgents(string siteId) {
            return base.Channel.GetConnectedAgents(siteId);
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

        public LordeTro.Shared.Infrastructure.Models.LicenseInfo ReplaceLicenseV2(string request) {
            return base.Channel.ReplaceLicenseV2(request);
        }

        public string GetMachineCode() {
            return base.Channel.GetMachineCode();
        }

        public void FetchAnalyticsData() {
            base.Channel.FetchAnalyticsData();
        }

        public int GetAnalyticsFetchInterval() {
            return base.Channel.GetAnalyticsFetchInterval();
        }

        public int GetEmailSignaturesFetchInterval(string siteId) {
            return base.Channel.GetEmailSignaturesFetchInterval(siteId);
        }

        public int GetDataSourceContentsFetchInterval(string siteId) {
            return base.Channel.GetDataSourceContentsFetchInterval(siteId);
        }

        public void FetchDirectoryData() {
            base.Channel.FetchDirectoryData();
        }

        public void FetchEmailSignatures(string siteId) {
            base.Channel.FetchEmailSignatures(siteId);
        }

        public void FetchDataSourceContents(string siteId) {
            base.Channel.FetchDataSourceContents(siteId);
        }

        public void FetchPatternDetectionRules(string siteId) {
            base.Channel.FetchPatternDetectionRules(siteId);
        }

        public LordeTro.XtraBanner.Common.Models.Directory.DirectoryCache GetDirectoryStatus(string siteId) {
            return base.Channel.GetDirectoryStatus(siteId);
        }

        public LordeTro.XtraBanner.Common.Models.Directory.DataSourceCache GetSignatureDataSourceAndStatus(string siteId, bool includeData) {
            return base.Channel.GetSignatureDataSourceAndStatus(siteId, includeData);
        }

        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.PatternDetection.PatternDetectionRule> GetPatternDetectionRules(string siteId) {
            return base.Channel.GetPatternDetectionRules(siteId);
        }

        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Signatures.XtraBannerSignature> GetEmailSignaturesForSite(string siteId) {
            return base.Channel.GetEmailSignaturesForSite(siteId);
        }

        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.SitePermission> GetCurrentUserPermissions(string siteId) {
            return base.Channel.GetCurrentUserPermissions(siteId);
        }

        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.GlobalPermission> GetCurrentUserGlobalPermissions() {
            return base.Channel.GetCurrentUserGlobalPermissions();
        }

        public LordeTro.XtraBanner.Common.Models.Config.SiteConfig GetSiteConfig(bool includeRules, bool includeSecurity, bool basicOnly, string siteId) {
            return base.Channel.GetSiteConfig(includeRules, includeSecurity, basicOnly, siteId);
        }

        public void SetSiteConfig(LordeTro.XtraBanner.Common.Models.Config.SiteConfig config, string siteId) {
            base.Channel.SetSiteConfig(config, siteId);
        }

        public void SetSiteSecurity(LordeTro.XtraBanner.Common.Models.Security.SiteSecurityConfiguration securityConfig, string siteId) {
            base.Channel.SetSiteSecurity(securityConfig, siteId);
        }

        public void AddOrUpdateExcludedRecipient(LordeTro.XtraBanner.Common.Models.Config.ExcludedAddress address, string siteId) {
            base.Channel.AddOrUpdateExcludedRecipient(address, siteId);
        }

        public System.Collections.Generic.List<LordeTro.Shared.Domain.Models.ObjectSearchers.ObjectSearchResult> GetObjectSearchResults(LordeTro.Shared.Domain.UniqueIdFormat uniqueIdFormat, System.Collections.Generic.List<LordeTro.Shared.Domain.RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity) {
            return base.Channel.GetObjectSearchResults(uniqueIdFormat, recipientTypes, filter, maxResults, siteId, isSecurity);
        }

        public System.Collections.Generic.List<LordeTro.Shared.Domain.Models.ObjectSearchers.ObjectSearchResult> GetObjectSearchResultsV2(LordeTro.Shared.Domain.UniqueIdFormat uniqueIdFormat, System.Collections.Generic.List<LordeTro.Shared.Domain.RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity, string selectedScope) {
            return base.Channel.GetObjectSearchResultsV2(uniqueIdFormat, recipientTypes, filter, maxResults, siteId, isSecurity, selectedScope);
        }

        public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Config.Site> GetSites() {
            return base.Channel.GetSites();
        }

        public LordeTro.XtraBanner.Common.Models.Config.GlobalConfig GetGlobalConfig(bool includeSecurity) {
            return base.Channel.GetGlobalConfig(includeSecurity);
        }

        public void SetGlobalConfig(LordeTro.XtraBanner.Common.Models.Config.GlobalConfig config) {
            base.Channel.SetGlobalConfig(config);
        }

        public void SetGlobalSecurity(LordeTro.XtraBanner.Common.Models.Security.GlobalSecurityConfiguration secConfig) {
            base.Channel.SetGlobalSecurity(secConfig);
        }

        public LordeTro.Shared.Domain.RecipientType GetUserType(string emailAddress, string siteId) {
            return base.Channel.GetUserType(emailAddress, siteId);
        }

        public System.Collections.Generic.List<string> GetSearchScopes(string siteId) {
            return base.Channel.GetSearchScopes(siteId);
        }

        public LordeTro.XtraBanner.Common.Models.Config.AgentData GetAgentData() {
            return base.Channel.GetAgentData();
        }

        public LordeTro.XtraBanner.Common.Models.Config.AgentSiteData GetAgentSiteData(string siteId) {
            return base.Channel.GetAgentSiteData(siteId);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoteFileInfo ITransportRulesService.DownloadFile(DownloadRequest request) {
            return base.Channel.DownloadFile(request);
        }

        public string DownloadFile(string FileName, AbsolutePosition ImagePosition, ref string SiteId, out RemoteFileParameters Parameters, out Stream FileByteStream) {
            var inValue = new DownloadRequest();
            inValue.FileName = FileName;
            inValue.ImagePosition = ImagePosition;
            inValue.SiteId = SiteId;
            var retVal = ((ITransportRulesService)(this)).DownloadFile(inValue);
            Parameters = retVal.Parameters;
            SiteId = retVal.SiteId;
            FileByteStream = retVal.FileByteStream;
            return retVal.ErrorMessage;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ResponseInfo ITransportRulesService.UploadFile(RemoteFileInfo request) {
            return base.Channel.UploadFile(request);
        }

        public void UploadFile(ref string ErrorMessage, RemoteFileParameters Parameters, string SiteId, Stream FileByteStream) {
            var inValue = new RemoteFileInfo();
            inValue.ErrorMessage = ErrorMessage;
            inValue.Parameters = Parameters;
            inValue.SiteId = SiteId;
            inValue.FileByteStream = FileByteStream;
            var retVal = ((ITransportRulesService)(this)).UploadFile(inValue);
            ErrorMessage = retVal.ErrorMessage;
        }
    }
}
