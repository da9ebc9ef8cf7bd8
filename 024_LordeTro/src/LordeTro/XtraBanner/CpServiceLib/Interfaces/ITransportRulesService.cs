/*
 * Defines the duplex WCF contract through which clients drive the service. It covers rule editing
 * and ordering, file transfer, statistics, licensing, data fetches, site and global configuration,
 * directory searches and agent data. Because sessions are required, all calls from one proxy share
 * one service session, and the service can call back into that client through the callback
 * contract on the same channel. Most operations take a siteId that scopes them to one site; the
 * session, licensing, analytics, directory fetch and global operations do not.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LordeTro.Exceptions;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.UnifiedSignature.Common;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Interfaces;
using LordeTro.XtraBanner.Common.Models;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.FileIo;
using LordeTro.XtraBanner.Common.Models.PatternDetection;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.Common.Models.Signatures;

namespace LordeTro.XtraBanner.CpServiceLib.Interfaces
{
    /// <summary>
    /// SessionMode.Required makes the channel fail to open on a binding without session support,
    /// and the callback contract also needs a duplex-capable binding, so endpoint configuration
    /// must match both.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ITransportRulesCallback))]
    public interface ITransportRulesService
    {
        [OperationContract]
        bool Subscribe(ClientInfo clientInfo);

        /// <summary>
        /// Unsubscribe takes no client data, so the service can only tell which subscriber is
        /// leaving from the session the call arrives on, the one opened for Subscribe.
        /// </summary>
        [OperationContract]
        bool Unsubscribe();

        [OperationContract]
        IEnumerable<Rule> GetRules(string siteId);

        [OperationContract]
        Rule GetRule(Guid ruleId, string siteId);

        [OperationContract]
        void CreateRule(Rule bannerRule, string siteId);

        [OperationContract]
        void RemoveRules(IEnumerable<Guid> listGuid, string siteId);

        [OperationContract]
        void UpdateRule(Rule bannerRule, string siteId);

        /// <summary>
        /// Despite its singular name, ruleId is a collection, and the single enabled flag is
        /// applied to every id in it.
        /// </summary>
        [OperationContract]
        void ChangeRulesState(IEnumerable<Guid> ruleId, bool enabled, string siteId);

        /// <summary>
        /// One call moves all listed rules in the same direction, chosen by increasePriority.
        /// </summary>
        [OperationContract]
        void ChangeRulesPriority(IEnumerable<Guid> ruleId, bool increasePriority, string siteId);

        [OperationContract]
        bool TestState();

        /// <summary>
        /// Request and reply are each a single message type, so all transfer details travel inside
        /// DownloadRequest and RemoteFileInfo rather than as separate parameters.
        /// </summary>
        [OperationContract]
        RemoteFileInfo DownloadFile(DownloadRequest request);

        [OperationContract]
        ResponseInfo UploadFile(RemoteFileInfo request);

        /// <summary>
        /// Statistics are keyed by agentId rather than siteId, unlike the two stats queries below.
        /// </summary>
        [OperationContract]
        void SaveStats(string agentId, IEnumerable<MessageRecord> messageRecords);

        [OperationContract]
        IEnumerable<CampaignStats> GetCampaignStatsWithClicks(IEnumerable<Guid> campaignIds, string siteId);

        [OperationContract]
        IEnumerable<CampaignStats> GetRuleStatsWithClicks(string siteId);

		/// <summary>
		/// Gets the worker agents connected to the CP for the given site
		/// </summary>
		[OperationContract]
		IEnumerable<ClientInfo> GetConnectedAgents(string siteId);

		//Licensing

        [OperationContract]
        bool IsLicenseValidated(string moduleName);

        [OperationContract]
        LicenseInfo GetLicenseInfo(string moduleName);

        [OperationContract]
        IDictionary<string,LicenseInfo> GetAllLicensesInfo();

        [OperationContract]
        bool RemoveLicense(string moduleName);

        [OperationContract]
        LicenseInfo ReplaceLicenseV2(string request);

        [OperationContract]
        string GetMachineCode();

        /// <summary>
        /// This fetch takes no site, like FetchDirectoryData, while the signature, data source and
        /// pattern rule fetches each target one site.
        /// </summary>
        [OperationContract]
        void FetchAnalyticsData();

        [OperationContract]
        int GetAnalyticsFetchInterval();

        [OperationContract]
        int GetEmailSignaturesFetchInterval(string siteId);

        [OperationContract]
        int GetDataSourceContentsFetchInterval(string siteId);

        [OperationContract]
        void FetchDirectoryData();

        /// <summary>
        /// Only this fetch declares a fault contract, so only its LordeTroFaultException reaches
        /// clients as a typed fault; others arrive as generic faults.
        /// </summary>
        [FaultContract(typeof(LordeTroFaultException))]
        [OperationContract]
        void FetchEmailSignatures(string siteId);

        [OperationContract]
        void FetchDataSourceContents(string siteId);

        [OperationContract]
        void FetchPatternDetectionRules(string siteId);

        [OperationContract]
        DirectoryCache GetDirectoryStatus(string siteId);

        /// <summary>
        /// The default of false applies only to callers compiling against this interface; a value
        /// is still sent on the wire for every call.
        /// </summary>
        [OperationContract]
        DataSourceCache GetSignatureDataSourceAndStatus(string siteId, bool includeData = false);

        [OperationContract]
        IEnumerable<PatternDetectionRule> GetPatternDetectionRules(string siteId);

		[OperationContract]
		IEnumerable<XtraBannerSignature> GetEmailSignaturesForSite(string siteId);

		[OperationContract]
		IEnumerable<SitePermission> GetCurrentUserPermissions(string siteId);

        [OperationContract]
        IEnumerable<GlobalPermission> GetCurrentUserGlobalPermissions();

        /// <summary>
        /// Returns the <see cref="SiteConfig"/> for the given site.
        /// </summary>
        /// <param name="includeRules"><c>True</c> if rules should be included</param>
        /// <param name="includeSecurity"><c>True</c> if security should be included</param>
        /// <param name="basicOnly"><c>True</c> if only the basic settings should be included</param>
        [OperationContract]
        SiteConfig GetSiteConfig(bool includeRules, bool includeSecurity, bool basicOnly, string siteId);

        [OperationContract]
        void SetSiteConfig(SiteConfig config, string siteId);

        [OperationContract]
        void SetSiteSecurity(SiteSecurityConfiguration securityConfig, string siteId);

        [OperationContract]
        void AddOrUpdateExcludedRecipient(ExcludedAddress address, string siteId);

        [OperationContract]
        IEnumerable<ObjectSearchResult> GetObjectSearchResults(UniqueIdFormat uniqueIdFormat, IEnumerable<RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity);


        /// <summary>
        /// WCF needs distinct operation names unless overloads set Name explicitly, so the variant
        /// with selectedScope is exposed under its own name instead of overloading
        /// GetObjectSearchResults.
        /// </summary>
        [OperationContract]
        IEnumerable<ObjectSearchResult> GetObjectSearchResultsV2(UniqueIdFormat uniqueIdFormat, IEnumerable<RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity, string selectedScope);

        [OperationContract]
        IEnumerable<Site> GetSites();

        /// <summary>
        /// includeSecurity mirrors the flag on GetSiteConfig, letting callers skip security data
        /// when they only need settings.
        /// </summary>
        [OperationContract]
        GlobalConfig GetGlobalConfig(bool includeSecurity);

        [OperationContract]
        void SetGlobalConfig(GlobalConfig config);

        /// <summary>
        /// Security is set through its own operation, separate from SetGlobalConfig, as
        /// SetSiteSecurity is for sites.
        /// </summary>
        [OperationContract]
        void SetGlobalSecurity(GlobalSecurityConfiguration secConfig);

        [OperationContract]
        RecipientType GetUserType(string emailAddress, string siteId);

        [OperationContract]
        IEnumerable<string> GetSearchScopes(string siteId);

        [OperationContract]
        AgentData GetAgentData();

        [OperationContract]
        AgentSiteData GetAgentSiteData(string siteId);
    }
}
