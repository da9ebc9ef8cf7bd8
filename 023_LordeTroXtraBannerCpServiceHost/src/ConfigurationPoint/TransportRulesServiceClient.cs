using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.IO;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Interfaces;
using LordeTro.XtraBanner.Common.Models;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.Shared.Infrastructure;
using System.Collections.Concurrent;
using LordeTro.XtraBanner.Common.Models.FileIo;

namespace LordeTro.XtraBanner.CpServiceHost.ConfigurationPoint
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class TransportRulesServiceClient : System.ServiceModel.DuplexClientBase<ITransportRulesService>, ITransportRulesService {

    public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
        base(callbackInstance)
    {
    }

    public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
        base(callbackInstance, endpointConfigurationName)
    {
    }

    public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
        base(callbackInstance, endpointConfigurationName, remoteAddress)
    {
    }

    public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
        base(callbackInstance, endpointConfigurationName, remoteAddress)
    {
    }

    public TransportRulesServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
        base(callbackInstance, binding, remoteAddress)
    {
    }

    public bool Subscribe(ClientInfo clientInfo) {
        return base.Channel.Subscribe(clientInfo);
    }

    public bool Unsubscribe() {
        return base.Channel.Unsubscribe();
    }

    public System.Collections.Generic.List<LordeTro.XtraBanner.Common.Models.Rules.Rule> GetRules(string siteId) {
        return base.Channel.GetRules(siteId);
    }

    public Rule GetRule(System.Guid ruleId, string siteId) {
        return base.Channel.GetRule(ruleId, siteId);
    }

    public void CreateRule(Rule bannerRule, string siteId) {
        base.Channel.CreateRule(bannerRule, siteId);
    }

    public void RemoveRules(System.Collections.Generic.List<System.Guid> listGuid, string siteId) {
        base.Channel.RemoveRules(listGuid, siteId);
    }

    public void UpdateRule(Rule bannerRule, string siteId) {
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

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    RemoteFileInfo ITransportRulesService.DownloadFile(DownloadRequest request) {
    return base.Channel.DownloadFile(request);
    }

    public string DownloadFile(string FileName, AbsolutePosition ImagePosition, ref string SiteId, out RemoteFileParameters Parameters, out Stream FileByteStream)
    {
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

    public void UploadFile(ref string ErrorMessage, RemoteFileParameters Parameters, string SiteId, System.IO.Stream FileByteStream)
    {
        var inValue = new RemoteFileInfo();
        inValue.ErrorMessage = ErrorMessage;
        inValue.Parameters = Parameters;
        inValue.SiteId = SiteId;
        inValue.FileByteStream = FileByteStream;
        var retVal = ((ITransportRulesService)(this)).UploadFile(inValue);
        ErrorMessage = retVal.ErrorMessage;
    }

    public void SaveStats(string agentId, List<MessageRecord> messageRecords) {
        base.Channel.SaveStats(agentId, messageRecords);
    }

    public List<CampaignStats> GetCampaignStatsWithClicks(List<Guid> campaignIds, string siteId) {
        return base.Channel.GetCampaignStatsWithClicks(campaignIds, siteId);
    }

    public List<CampaignStats> GetRuleStatsWithClicks(string siteId) {
        return base.Channel.GetRuleStatsWithClicks(siteId);
    }

    public List<ClientInfo> GetConnectedAgents(string siteId) {
        return base.Channel.GetConnectedAgents(siteId);
    }

    public bool IsLicenseValidated(string moduleName) {
        return base.Channel.IsLicenseValidated(moduleName);
    }

    public LicenseInfo GetLicenseInfo(string moduleName) {
        return base.Channel.GetLicenseInfo(moduleName);
    }

    public System.Collections.Generic.Dictionary<string, LicenseInfo> GetAllLicensesInfo() {
        return base.Channel.GetAllLicensesInfo();
    }

    public bool RemoveLicense(string moduleName) {
        return base.Channel.RemoveLicense(moduleName);
    }

    public LicenseInfo ReplaceLicenseV2(string request) {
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

    public System.Collections.Generic.List<SitePermission> GetCurrentUserPermissions(string siteId) {
        return base.Channel.GetCurrentUserPermissions(siteId);
    }

    public System.Collections.Generic.List<GlobalPermission> GetCurrentUserGlobalPermissions() {
        return base.Channel.GetCurrentUserGlobalPermissions();
    }

    public SiteConfig GetSiteConfig(bool includeRules, bool includeSecurity, bool basicOnly, string siteId) {
        return base.Channel.GetSiteConfig(includeRules, includeSecurity, basicOnly, siteId);
    }

    public void SetSiteConfig(SiteConfig config, string siteId) {
        base.Channel.SetSiteConfig(config, siteId);
    }

    public void SetSiteSecurity(SiteSecurityConfiguration securityConfig, string siteId) {
        base.Channel.SetSiteSecurity(securityConfig, siteId);
    }

    public void AddOrUpdateExcludedRecipient(ExcludedAddress address, string siteId) {
        base.Channel.AddOrUpdateExcludedRecipient(address, siteId);
    }

    public List<LordeTro.Shared.Domain.Models.ObjectSearchers.ObjectSearchResult> GetObjectSearchResults(UniqueIdFormat uniqueIdFormat, List<RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity) {
        return base.Channel.GetObjectSearchResults(uniqueIdFormat, recipientTypes, filter, maxResults, siteId, isSecurity);
    }

    public List<LordeTro.Shared.Domain.Models.ObjectSearchers.ObjectSearchResult> GetObjectSearchResultsV2(UniqueIdFormat uniqueIdFormat, List<RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity, string selectedScope) {
        return base.Channel.GetObjectSearchResultsV2(uniqueIdFormat, recipientTypes, filter, maxResults, siteId, isSecurity, selectedScope);
    }

    public System.Collections.Generic.List<Site> GetSites()
    {
        return base.Channel.GetSites();
    }

    public GlobalConfig GetGlobalConfig(bool includeSecurity)
    {
        return base.Channel.GetGlobalConfig(includeSecurity);
    }

    public void SetGlobalConfig(GlobalConfig config)
    {
        base.Channel.SetGlobalConfig(config);
    }

    public void SetGlobalSecurity(GlobalSecurityConfiguration secConfig)
    {
        base.Channel.SetGlobalSecurity(secConfig);
    }

    public RecipientType GetUserType(string emailAddress, string siteId)
    {
        return base.Channel.GetUserType(emailAddress, siteId);
    }


    public List<string> GetSearchScopes(string siteId) {
        return base.Channel.GetSearchScopes(siteId);
    }

    public AgentData GetAgentData() {
        return base.Channel.GetAgentData();
    }

    public AgentSiteData GetAgentSiteData(string siteId) {
        return base.Channel.GetAgentSiteData(siteId);
    }

}
}
