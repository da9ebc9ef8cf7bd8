/*
 * Implements the service contract of a configuration point over System.ServiceModel. Clients
 * subscribe with a callback channel, then read and change per-site rules, site and global
 * settings, security groups, licenses, images, statistics, and directory or signature data held in
 * MultiSiteStore. Most operations first test the cached base-license flag, then call an
 * authorization helper. That helper matches the caller's Windows identity against site, rule or
 * global security groups and requires the caller's callback to be in the static Subscribers list.
 * Changes end with NotifyAll, which pushes a NotificationType to subscribed clients of the
 * affected site. Long fetches run on background threads guarded by static volatile flags and
 * notify clients through the OperationContext captured before the thread started; all state is
 * static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.ActiveDirectory;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.XtraBanner.CpServiceLib.Interfaces;
using LordeTro.XtraBanner.CpServiceLib.Models.Fetchers;
using LordeTro.XtraBanner.CpServiceLib.Models.DirFetch;
using LordeTro.XtraBanner.CpServiceLib.Properties;
using LordeTro.XtraBanner.CpServiceLib.Signatures;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Interfaces;
using LordeTro.XtraBanner.Common.Models;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.PatternDetection;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.Common.Models.Signatures;
using LordeTro.XtraBanner.Common.Models.FileIo;
using LordeTro.Exceptions;
using LordeTro.Signatures.Common.Classes;

namespace LordeTro.XtraBanner.CpServiceLib.Models
{
	/// <summary>
	/// Contains all contract implementations for the configuration point service.
	/// </summary>
    public sealed class TransportRulesService : ITransportRulesService
    {
        #region Fields and constructor
        /// <summary>
        /// Domain names of the forest, rebuilt by GetDomainsInForest on every construction.
        /// IsComputerInForest strips them from an agent's account name to decide whether the agent
        /// belongs to the forest. The list stays empty in workgroup mode, where IsComputerInForest
        /// returns true before reading it.
        /// </summary>
        private static List<string> _allowedDomains;
        /// <summary>
        /// Cached result of validating the "Base" module. It is set in the constructor and
        /// refreshed by ReplaceLicenseV2. While it is false, the rule, file, stats and agent-list
        /// operations return an empty object instead of throwing.
        /// </summary>
        private static bool _isBaseLicenseValidated;
        /// <summary>
        /// True while UpdateRuleStatsCache's pool work item is running, so further calls return at
        /// once instead of queuing another rebuild. It is volatile because the pool thread writes
        /// it and request threads read it.
        /// </summary>
        private static volatile bool _countersUpdateInProgress;
        /// <summary>
        /// Per-site rule statistics keyed by site id. UpdateRuleStatsCache replaces the whole
        /// dictionary in one assignment and never edits the published instance. It stays null until
        /// the first rebuild completes, and readers must handle that.
        /// </summary>
        private static volatile Dictionary<string, List<CampaignStats>> _cachedRuleStats;
        /// <summary>
        /// UTC time of the last successful rebuild. It starts at DateTime.MinValue, so the first
        /// UpdateRuleStatsCache call always passes the interval test.
        /// </summary>
        private static DateTime _countersLastUpdated;
        /// <summary>
        /// Seconds that must pass between rebuilds. With 60 and a last update at 10:00:00 UTC, a
        /// call at 10:00:45 returns early because 10:01:00 is later than 10:00:45; a call at
        /// 10:01:05 proceeds.
        /// </summary>
        private static int _minimumCacheInterval = 60;
        /// <summary>
        /// The FetchDataSourceContents worker sets this when it starts and clears it when it
        /// finishes. While it is set, new calls to that method return without starting another
        /// worker.
        /// </summary>
        private static volatile bool _unifiedSignatureServiceFetchingDataSourceContents;
        /// <summary>
        /// The FetchEmailSignatures worker sets this when it starts and clears it when it finishes,
        /// whether or not the fetch succeeded. While it is set, new calls return before any
        /// authorization or fetch work.
        /// </summary>
        private static volatile bool _unifiedSignatureServiceFetchingEmailSignatures;
        /// <summary>
        /// FetchPatternDetectionRules sets this before starting its thread, and the thread clears
        /// it after the rules are reloaded. While it is set, further requests return immediately.
        /// </summary>
        private static volatile bool _xtraBannerServiceFetchingPatternDetectionRules;
        /// <summary>
        /// Connected clients and their callback channels. Every read or change happens under
        /// lock(Subscribers). The authorization helpers find the caller here by comparing callback
        /// references, so a session that never called Subscribe fails their subscription step.
        /// </summary>
        private static readonly List<ClientInfo> Subscribers = new List<ClientInfo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TransportRulesService" /> class.
        /// </summary>        
        public TransportRulesService()
        {
            // These assignments go to the shared Logger.Instance, so each new service instance
            // sets the same log name, product, file and daily rollover again.
            Logger.Instance.EventLogName = Resources.EVENTLOG_NAME;
            Logger.Instance.ProductName = Resources.PRODUCT_NAME;
            Logger.Instance.LogFile = Resources.LOG_FILE_NAME;
            Logger.Instance.UniqueLogFilePerDay = true;

            // The severity threshold comes from the application settings, not the resources, so it
            // can be changed without rebuilding.
            Logger.Instance.MinimumSeverity = Settings.Default.LoggingLevel;
            Logger.Instance.WriteToLogFile(
                string.Format("ConfigurationPointService: starting instance. Assembly version: {0}", Assembly.GetExecutingAssembly().GetName().Version));

            // Registers the Entity Framework configuration used by the signature client. A failure
            // is only logged, so the service still starts. With a debugger attached, the exception
            // filter is false and the exception escapes the constructor.
            try
            {
                System.Data.Entity.DbConfiguration.SetConfiguration(new LordeTro.UnifiedSignature.Client.Classes.UnifiedSignatureClientDbConfiguration());
            }
            catch (Exception) when(!Debugger.IsAttached)
            {
                // Logged at Error severity because later signature-service database access depends
                // on this registration.
                Logger.Instance.WriteToLogFile("ConfigurationPointService: Could not resolve Unified Signaure Service client database configuration context.", EventSeverity.Error);
            }
            
            // Reads the global configuration from the store at construction.
            var globalConfig = MultiSiteStore.Instance.GetGlobalConfig();
            
            // ValidateLicense rethrows licensing errors, so a failure here aborts construction.
            // Otherwise the static flag holds whether the Base module is valid for every later
            // call.
            _isBaseLicenseValidated = ValidateLicense("Base").LicenseStatusCode == LicenseInfo.Status.Valid;

            // gather trusted domains (forest)            
            GetDomainsInForest();

            // compute counters if not cached for easy access later
            if (_cachedRuleStats == null) UpdateRuleStatsCache();
        }
        #endregion

        #region ITransportRulesService Members

        /// <summary>
        /// Lets clients probe that the service answers. It performs no license, version or
        /// authorization check.
        /// </summary>
        public bool TestState()
        {
            return true;
        }

        /// <summary>
        /// Returns a site's banner rules and signature rules, each kind included only when the
        /// caller holds its view permission. A caller with neither permission gets an empty list,
        /// not a fault.
        /// </summary>
        public IEnumerable<Rule> GetRules(string siteId)
        {
            // Returns a list of rules from the datastore.

            var rulesList = new List<Rule>();
            // Exceptions are logged under the rule-error resource and rethrown unchanged, so
            // clients see the original exception, not a wrapped FaultException.
            try
            {
                // Without a valid base license the empty list goes back with no authorization
                // check at all.
                if (!_isBaseLicenseValidated) return rulesList;
                // Throws a CompatibilityFault for subscribers older than 3.1 when the site holds
                // wildcard-domain rules. Its bool result is ignored, so an unsubscribed caller is
                // not stopped here.
                CheckVersionCompatibility(siteId);
                // Both checks pass false, so a missing permission yields false instead of a fault.
                // This lets a user with only one of the two rights still see that kind of rule.
                var hasTransportRulePermission = CheckSiteAuthorization(SitePermission.ShowRulesList, siteId, false);
                var hasSignatureRulePermission = CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId, false);

                // Materialized once so both Where filters below read the same snapshot of the
                // site's rules.
                var rules = MultiSiteStore.Instance.Configs[siteId].GetRules().ToList();

                var transportRulesList = rules.Where(x => x.RuleType == RuleType.BannerRule);
                var signatureRulesList = rules.Where(x => x.RuleType == RuleType.SignatureRule);
                if (hasTransportRulePermission)
                    rulesList.AddRange(transportRulesList);
                if (hasSignatureRulePermission)
                    rulesList.AddRange(signatureRulesList);
            }
            catch (Exception ex)
            {
                // The method name is prefixed to the resource text so the log shows which
                // operation failed.
                Logger.Instance.WriteException(ex,
                    "GetRules: " + Resources.ERROR_GET_RULE);
                throw;
            }
            return rulesList;
        }

        /// <summary>
        /// Looks up one rule by id and applies the view permission matching its type. Without a
        /// base license it returns a new empty Rule; if the id is unknown, it logs a warning and
        /// returns null.
        /// </summary>
        public Rule GetRule(Guid ruleId, string siteId)
        {
            var rule = new Rule();
            try
            {
                // The default-constructed Rule is returned as-is when the base license is not
                // valid.
                if (!_isBaseLicenseValidated) return rule;

                // The store returns null for an unknown id, which the null-conditional checks
                // below rely on.
                rule = MultiSiteStore.Instance.Configs[siteId].GetRule(ruleId);

                // The permission depends on the type of the stored rule, not on anything the
                // caller sends, and these calls throw on failure. For a missing rule neither check
                // runs.
                if (rule?.RuleType == RuleType.BannerRule)
                    CheckSiteAuthorization(SitePermission.ShowRulesList, siteId);
                else if (rule?.RuleType == RuleType.SignatureRule)
                    CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);

                // A missing rule is only a warning; the caller receives null.
                if (rule == null)
                    Logger.Instance.WriteToLogFile(
                        "GetRule: " + Resources.MESSAGE_RULE_NOT_FOUND, EventSeverity.Warning);
            }
            catch (Exception ex)
            {
                // Logged and rethrown so the caller sees the original exception.
                Logger.Instance.WriteException(ex, Resources.ERROR_GET_RULE);
                throw;
            }
            return rule;
        }

        /// <summary>
        /// Adds a rule to the site store after checking the create permission for its type, then
        /// tells the other clients of that site.
        /// </summary>
        public void CreateRule(Rule bannerRule, string siteId)
        {
            try
            {
                // Without a valid base license the call returns silently and nothing is stored.
                if (!_isBaseLicenseValidated) return;
                // The permission is chosen from the RuleType the client sends: AddRule for banner
                // rules, CreateSignatureRule for signature rules.
                if (bannerRule.RuleType == RuleType.BannerRule)
                    CheckSiteAuthorization(SitePermission.AddRule, siteId);
                else if (bannerRule.RuleType == RuleType.SignatureRule)
                    CheckSiteAuthorization(SitePermission.CreateSignatureRule, siteId);

                // Configs is indexed directly by siteId, so an unknown site throws here; the
                // exception is logged below and rethrown.
                MultiSiteStore.Instance.Configs[siteId].AddRule(bannerRule);
                // notifyCaller false: every other subscribed client of the site gets RuleChange,
                // but the client that made the change does not.
                NotifyAll(false, NotificationType.RuleChange, siteId);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "CreateRule");
                throw;
            }
        }

        /// <summary>
        /// Deletes a set of rules together with their per-rule security groups, after checking
        /// site-wide or per-rule delete rights for each kind of rule in the set.
        /// </summary>
        public void RemoveRules(IEnumerable<Guid> listGuids, string siteId)
        {
            try
            {
                // Returns silently without a base license, leaving all rules in place.
                if (!_isBaseLicenseValidated) return;
                // remove rule if some of the current user's security groups have been granted a "RemoveRule"
                CheckVersionCompatibility(siteId);
                // This is a lazy query; it runs again for each Any below, and listGuids.ToList()
                // is rebuilt for every rule it tests.
                var rules = MultiSiteStore.Instance.Configs[siteId].GetRules().Where(x => listGuids.ToList().Contains(x.RuleId));
                // A caller without the site-wide DeleteRule right can still pass when a rule group
                // for any listed rule grants RemoveRule; otherwise CheckRuleAuthorization throws.
                if (rules.Any(x => x.RuleType == RuleType.BannerRule))
                    if (!CheckSiteAuthorization(SitePermission.DeleteRule, siteId, false))
                        CheckRuleAuthorization(RulePermission.RemoveRule, siteId, listGuids);

                // Signature rules are checked separately, so a mixed list needs rights for both
                // kinds.
                if (rules.Any(x => x.RuleType == RuleType.SignatureRule))
                    if (!CheckSiteAuthorization(SitePermission.DeleteSignatureRule, siteId, false))
                        CheckRuleAuthorization(RulePermission.RemoveRule, siteId, listGuids);

                // The rules are removed before their rule groups, so a failure in the security
                // update leaves the rules gone.
                MultiSiteStore.Instance.Configs[siteId].RemoveRules(listGuids);

                // Rule groups that name a removed rule are dropped so they no longer grant rights
                // on a missing id.
                var configuration = MultiSiteStore.Instance.Configs[siteId].GetSecurityConfiguration();
                configuration.RuleGroups.RemoveAll(x => listGuids.Contains(x.RuleId));

                // Null for the site configuration and the edited security configuration are
                // passed, so only the security part is supplied.
                MultiSiteStore.Instance.Configs[siteId].SetConfiguration(null, configuration);
                // Other clients of the site receive RuleChange; the caller is skipped.
                NotifyAll(false, NotificationType.RuleChange, siteId);
            }
            catch (Exception ex)
            {
                // Logged and rethrown unchanged.
                Logger.Instance.WriteException(ex, "RemoveRules");
                throw;
            }
        }

        /// <summary>
        /// Saves changes to one rule after checking the site-wide modify right for its type, or a
        /// ModifyRule grant on that rule alone.
        /// </summary>
        public void UpdateRule(Rule bannerRule, string siteId)
        {
            try
            {
                // Without a base license nothing is saved and no error is reported.
                if (!_isBaseLicenseValidated) return;
                if (bannerRule.RuleType == RuleType.BannerRule)
                {
                    // The non-throwing site check runs first; only if it fails does the per-rule
                    // check run, and that one throws.
                    if (!CheckSiteAuthorization(SitePermission.ModifyRule, siteId, false))
                        CheckRuleAuthorization(RulePermission.ModifyRule, siteId, new[] {bannerRule.RuleId});
                }
                else if (bannerRule.RuleType == RuleType.SignatureRule)
                {
                    if (!CheckSiteAuthorization(SitePermission.ModifySignatureRule, siteId, false))
                        CheckRuleAuthorization(RulePermission.ModifyRule, siteId, new[] {bannerRule.RuleId});
                }

                // UpdateRules takes a list, so the single rule is wrapped.
                MultiSiteStore.Instance.Configs[siteId].UpdateRules(new List<Rule>() {bannerRule});
                // Other clients of the site receive RuleChange.
                NotifyAll(false, NotificationType.RuleChange, siteId);
            }
            catch (Exception ex)
            {
                // The update-error resource text is logged with the method name before the
                // exception is rethrown.
                Logger.Instance.WriteException(ex,
                    "UpdateRule: " + Resources.ERROR_UPDATE);
                throw;
            }
        }

        /// <summary>
        /// Enables or disables a set of rules. It follows the same site-wide or per-rule modify
        /// checks as RemoveRules, with ModifyRule in place of RemoveRule.
        /// </summary>
        public void ChangeRulesState(IEnumerable<Guid> listRuleIds, bool enabled, string siteId)
        {
            try
            {
                // Returns silently without a base license.
                if (!_isBaseLicenseValidated) return;
                // Throws for old clients when wildcard-domain rules exist; the result is otherwise
                // ignored.
                CheckVersionCompatibility(siteId);
                // A lazy query evaluated once by each Any below.
                var rules = MultiSiteStore.Instance.Configs[siteId].GetRules().Where(x => listRuleIds.ToList().Contains(x.RuleId));

                // Banner rules in the set require ModifyRule at site level or through a rule grant
                // on any listed id.
                if (rules.Any(x => x.RuleType == RuleType.BannerRule))
                    if (!CheckSiteAuthorization(SitePermission.ModifyRule, siteId, false))
                        CheckRuleAuthorization(RulePermission.ModifyRule, siteId, listRuleIds);

                // Signature rules in the set require ModifySignatureRule at site level or a rule
                // grant.
                if (rules.Any(x => x.RuleType == RuleType.SignatureRule))
                    if (!CheckSiteAuthorization(SitePermission.ModifySignatureRule, siteId, false))
                        CheckRuleAuthorization(RulePermission.ModifyRule, siteId, listRuleIds);

                // The same enabled value is applied to every listed id.
                MultiSiteStore.Instance.Configs[siteId].ChangeRulesState(listRuleIds, enabled);
                // Other clients of the site are told about the change.
                NotifyAll(false, NotificationType.RuleChange, siteId);
            }
            catch (Exception ex)
            {
                // Logged with the "ChangeState" prefix and rethrown.
                Logger.Instance.WriteException(ex, "ChangeState: " + Resources.ERROR_UPDATE);
                throw;
            }
        }

        /// <summary>
        /// Moves a set of rules up or down in priority, with the same permission pattern as
        /// ChangeRulesState.
        /// </summary>
        public void ChangeRulesPriority(IEnumerable<Guid> ruleIdList, bool increasePriority, string siteId)
        {
            try
            {
                // Returns silently without a base license.
                if (!_isBaseLicenseValidated) return;
                // May throw a CompatibilityFault for clients older than 3.1.
                CheckVersionCompatibility(siteId);
                // Lazy query run once by each Any below.
                var rules = MultiSiteStore.Instance.Configs[siteId].GetRules().Where(x => ruleIdList.ToList().Contains(x.RuleId));

                // Checked per rule kind present in the set.
                if (rules.Any(x => x.RuleType == RuleType.BannerRule))
                    if (!CheckSiteAuthorization(SitePermission.ModifyRule, siteId, false))
                        CheckRuleAuthorization(RulePermission.ModifyRule, siteId, ruleIdList);

                // Signature rules need their own modify right.
                if (rules.Any(x => x.RuleType == RuleType.SignatureRule))
                    if (!CheckSiteAuthorization(SitePermission.ModifySignatureRule, siteId, false))
                        CheckRuleAuthorization(RulePermission.ModifyRule, siteId, ruleIdList);

                // The direction comes from increasePriority; the ordering itself is done by the
                // site store.
                MultiSiteStore.Instance.Configs[siteId].ChangeRulesPriority(ruleIdList, increasePriority);
                // Other clients of the site get RuleChange.
                NotifyAll(false, NotificationType.RuleChange, siteId);
            }
            catch (Exception ex)
            {
                // Logged with the "ChangePriority" prefix and rethrown.
                Logger.Instance.WriteException(ex, "ChangePriority: " + Resources.ERROR_UPDATE);
                throw;
            }
        }

        /// <summary>
        /// Streams a stored banner image to a client. If validation fails, a placeholder file
        /// stream with ErrorMessage set is sent instead. A missing file also yields a placeholder.
        /// </summary>
        public RemoteFileInfo DownloadFile(DownloadRequest request)
        {
            try
            {
                // Created first so the license and site-id guards can return it empty.
                var remoteFile = new RemoteFileInfo();
                if (!_isBaseLicenseValidated) return remoteFile;

                // A request without a site id returns an empty RemoteFileInfo with only a warning
                // logged.
                if (string.IsNullOrEmpty(request.SiteId))
                {
                    Logger.Instance.WriteToLogFile("DownloadFile: SiteID not specified in request.", EventSeverity.Warning);
                    return remoteFile;
                }

                // The all-sites agent-data right suffices. Otherwise ShowRulesList is tried
                // quietly, then ShowSignatureRules, which throws when also missing.
                if (!CheckGlobalAuthorization(GlobalPermission.GetAgentDataAllSites, false))
                {
                    if (!CheckSiteAuthorization(SitePermission.ShowRulesList, request.SiteId, false))
                        CheckSiteAuthorization(SitePermission.ShowSignatureRules, request.SiteId);
                }

                // Logs the site and requested name before any file access.
                Logger.Instance.WriteToLogFile($"DownloadFile: Site={request.SiteId}, Name={request.FileName}");

                // A missing image throws FileNotFoundException, handled by the dedicated catch
                // below.
                var stream = MultiSiteStore.Instance.Configs[request.SiteId].GetImage(request.FileName);

                // ValidateAll takes the stored file's location, the requested position and the
                // site's image limits. It returns an empty result when the image fits and a
                // message otherwise.
                var validationResult = ImageValidator.ValidateAll(
                    MultiSiteStore.Instance.Configs[request.SiteId].GetImageLocation(request.FileName),
                    request.ImagePosition, MultiSiteStore.Instance.Configs[request.SiteId].GetSiteConfig().BannerImageLimits);

                // A non-empty message selects the placeholder path.
                if (!string.IsNullOrEmpty(validationResult))
                {
                    // error state: show error message in place of image
                    Logger.Instance.WriteToLogFile("DownloadFile: " + validationResult, EventSeverity.Warning);

                    // The reported name gets ".tmp" appended and the length is reported as 0, so
                    // the client receives an error marker rather than the real image.
                    remoteFile.Parameters.FileName = request.FileName + ".tmp";
                    // Zero length goes with the placeholder body and the ErrorMessage set below.
                    remoteFile.Parameters.Length = 0;
                    // GetPlaceholderFileName strips any folder. OpenOrCreate creates the
                    // placeholder empty in the process's current directory if it does not exist
                    // yet.
                    remoteFile.FileByteStream = new FileStream(GetPlaceholderFileName(request.FileName), FileMode.OpenOrCreate);
                    // The validation text travels to the client in ErrorMessage.
                    remoteFile.ErrorMessage = validationResult;
                }
                else
                {
                    // normal state, provide the file
                    remoteFile.Parameters.FileName = request.FileName;
                    // The real length comes from the store's stream, which is handed to the client
                    // unread.
                    remoteFile.Parameters.Length = stream.Length;
                    // The stream itself becomes the message body.
                    remoteFile.FileByteStream = stream;
                }

                // Both branches return the same RemoteFileInfo instance.
                return remoteFile;
            }
            catch (FileNotFoundException ex)
            {
                // A missing image is only a warning; the client still gets a reply.
                Logger.Instance.WriteException(ex, "DownloadFile", EventSeverity.Warning);
                // Unlike the validation branch, this placeholder keeps the requested name without
                // ".tmp" and sets no ErrorMessage.
                var remoteFile = new RemoteFileInfo
                                 {
                                     Parameters =
                                     {
                                         FileName = request.FileName,
                                         Length = 0
                                     },
                                     FileByteStream =
                                         new FileStream(GetPlaceholderFileName(request.FileName), FileMode.OpenOrCreate)
                                 };
                // Returned normally, so no fault reaches the client.
                return remoteFile;
            }
            catch (Exception ex)
            {
                // Any other error is logged.
                Logger.Instance.WriteException(ex, "DownloadFile");
                // The error is converted to a plain FaultException carrying only the message.
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Stores an uploaded banner image for a site, then validates the stored copy and reports
        /// any problem through ErrorMessage.
        /// </summary>
        public ResponseInfo UploadFile(RemoteFileInfo request)
        {
            // Read before the try block; a null request or null Parameters throws outside the
            // handler, not as a FaultException.
            var absPos = request.Parameters.AbsolutePosition;

            try
            {
                // Holds the reply; an empty one is returned by the guards below.
                var remoteFile = new ResponseInfo();
                // Without a base license nothing is stored.
                if (!_isBaseLicenseValidated) return remoteFile;

                // A missing site id returns an empty reply after a warning.
                if (string.IsNullOrEmpty(request.SiteId))
                {
                    // Logged as a warning only; no fault is raised.
                    Logger.Instance.WriteToLogFile("UploadFile: SiteID not specified in request.", EventSeverity.Warning);
                    return remoteFile;
                }

                // Either modify right is enough to upload; the second check throws if both are
                // missing.
                if (!CheckSiteAuthorization(SitePermission.ModifyRule, request.SiteId, false))
                    CheckSiteAuthorization(SitePermission.ModifySignatureRule, request.SiteId);

                // Logs the name and the client-declared size before storing.
                Logger.Instance.WriteToLogFile(
                    $"UploadFile: Site={request.SiteId}, Name={request.Parameters.FileName}, Size={request.Parameters.Length} bytes");

                // The image is written before validation, so an image that fails validation
                // remains stored; only the message tells the client.
                MultiSiteStore.Instance.Configs[request.SiteId].PutImage(request.Parameters.FileName, request.FileByteStream);

                // Validates the stored copy against the position sent in the request and the
                // site's image limits.
                var validationResult = ImageValidator.ValidateAll(
                    MultiSiteStore.Instance.Configs[request.SiteId].GetImageLocation(request.Parameters.FileName),
                    absPos, MultiSiteStore.Instance.Configs[request.SiteId].GetSiteConfig().BannerImageLimits);

                // A non-empty result is logged as a warning.
                if (!string.IsNullOrEmpty(validationResult))
                {
                    // error state: show error message in place of image
                    Logger.Instance.WriteToLogFile("UploadFile: " + validationResult, EventSeverity.Warning);
                }

                // Empty when the image passed validation.
                remoteFile.ErrorMessage = validationResult;
                // The reply is returned whether or not validation passed.
                return remoteFile;
            }
            catch (Exception ex)
            {
                // Storage or authorization errors are logged.
                Logger.Instance.WriteException(ex, "UploadFile");
                // Rethrown as a FaultException with the original message.
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Reports whether a module's license is valid; the caller needs ShowGlobalConfig.
        /// </summary>
        public bool IsLicenseValidated(string moduleName)
        {
            // Errors are logged and rethrown unchanged.
            try
            {
                // Throws a fault when the caller lacks ShowGlobalConfig.
                CheckGlobalAuthorization(GlobalPermission.ShowGlobalConfig);

                // "base" in any letter case returns the cached flag. A null moduleName throws
                // here, and the exception is logged and rethrown.
                if (moduleName.ToLower() == "base")
                    return _isBaseLicenseValidated;

                // Other modules are validated afresh on every call.
                return Licensing.Licensing.Instance.ValidateLicense(typeof (TransportRulesService), moduleName)
                            .LicenseStatusCode == LicenseInfo.Status.Valid;
            }
            catch (Exception ex)
            {
                // Logged under the method name before rethrowing.
                Logger.Instance.WriteException(ex, "IsLicenseValidated");
                throw;
            }
        }

        /// <summary>
        /// Returns license details for one module to callers holding ShowGlobalConfig.
        /// </summary>
        public LicenseInfo GetLicenseInfo(string moduleName)
        {
            // Licensing errors are logged and rethrown.
            try
            {
                // The module name is logged before the permission check, so denied requests are
                // recorded too.
                Logger.Instance.WriteToLogFile(string.Format("Getting License Info For Module: {0}", moduleName));

                // Throws a fault when the caller lacks ShowGlobalConfig.
                CheckGlobalAuthorization(GlobalPermission.ShowGlobalConfig);
                // Delegates to the Licensing singleton.
                return Licensing.Licensing.Instance.GetLicenseInfo(moduleName);
            }
            catch (Exception ex)
            {
                // Logged under the "Licensing Error" label and rethrown.
                Logger.Instance.WriteException(ex, "Licensing Error", EventSeverity.Error, true, true);
                throw;
            }
        }

        /// <summary>
        /// Returns every module's license details, keyed by module name, to callers holding
        /// ShowGlobalConfig.
        /// </summary>
        public IDictionary<string, LicenseInfo> GetAllLicensesInfo()
        {
            // Licensing errors are logged and rethrown.
            try
            {
                // Throws a fault when the caller lacks ShowGlobalConfig.
                CheckGlobalAuthorization(GlobalPermission.ShowGlobalConfig);
                // Delegates to the Licensing singleton.
                return Licensing.Licensing.Instance.GetAllLicensesInfo();
            }
            catch (Exception ex)
            {
                // Logged under the "Licensing Error" label and rethrown.
                Logger.Instance.WriteException(ex, "Licensing Error", EventSeverity.Error, true, true);
                throw;
            }
        }

        /// <summary>
        /// Removes a module's license for callers holding SetLicense, then tells the other clients.
        /// </summary>
        public bool RemoveLicense(string moduleName)
        {
            // Licensing errors are logged and rethrown.
            try
            {
                // Throws a fault when the caller lacks SetLicense.
                CheckGlobalAuthorization(GlobalPermission.SetLicense);
                // The result of the removal is kept so it can be returned after notifying.
                var removed = Licensing.Licensing.Instance.RemoveLicense(moduleName);
                // An empty site id sends ApplicationLicenseChange to every subscribed client
                // except the caller.
                NotifyAll(false, NotificationType.ApplicationLicenseChange, "");

                // Returns whether the license was removed.
                return removed;
            }
            catch (Exception ex)
            {
                // Logged under the "Licensing Error" label and rethrown.
                Logger.Instance.WriteException(ex, "Licensing Error", EventSeverity.Error, true, true);
                throw;
            }
        }

        /// <summary>
        /// Installs a license from the request text and returns its status. An unauthorized caller
        /// gets a NotAuthorized status object instead of a fault.
        /// </summary>
        public LicenseInfo ReplaceLicenseV2(string request)
        {
            // Licensing errors are logged and rethrown.
            try
            {
                // A non-throwing check lets the denial travel back as data the client can display.
                if (!CheckGlobalAuthorization(GlobalPermission.SetLicense, false))
                {
                    // The status object carries a readable reason in LicenseStatusMessage.
                    return new LicenseInfo()
                           {
                               LicenseStatusCode = LicenseInfo.Status.NotAuthorized,
                               LicenseStatusMessage = "You do not have the required permission to add or replace application license."
                           };
                }

                // The replacement is processed by the Licensing singleton.
                var result = Licensing.Licensing.Instance.ReplaceLicenseV2(request, typeof(TransportRulesService));
                // Refreshes the cached base flag so license-gated operations follow the new
                // license at once, without a restart.
                _isBaseLicenseValidated =
                    Licensing.Licensing.Instance.ValidateLicense(typeof(TransportRulesService), "Base").LicenseStatusCode ==
                    LicenseInfo.Status.Valid;

                // Other clients are told the application license changed.
                NotifyAll(false, NotificationType.ApplicationLicenseChange, "");

                // Returns the licensing result to the caller.
                return result;
            }
            catch (Exception ex)
            {
                // Logged under the "Licensing Error" label and rethrown.
                Logger.Instance.WriteException(ex, "Licensing Error", EventSeverity.Error, true, true);
                throw;
            }
        }

        /// <summary>
        /// Returns the machine code from the licensing component to callers holding
        /// ShowGlobalConfig.
        /// </summary>
        public string GetMachineCode()
        {
            // Licensing errors are logged and rethrown.
            try
            {
                // Throws a fault when the caller lacks ShowGlobalConfig.
                CheckGlobalAuthorization(GlobalPermission.ShowGlobalConfig);
                // Delegates to the Licensing singleton.
                return Licensing.Licensing.Instance.GetMachineCode();
            }
            catch (Exception ex)
            {
                // Logged under the "Licensing Error" label and rethrown.
                Logger.Instance.WriteException(ex, "Licensing Error", EventSeverity.Error, true, true);
                throw;
            }
        }
                
        /// <summary>
        /// Pulls click data with each site's key files and writes it into site configs and stats.
        /// Data found under the default site is applied to every site. Only loopback callers may
        /// run it, and errors are logged as warnings rather than returned.
        /// </summary>
        public void FetchAnalyticsData()
        {
            // must be called by the agent
            CheckLocalAuthorization();
            
            // The handler below catches everything when no debugger is attached, so the caller
            // never sees a fault from the fetch itself.
            try
            {
                // get the number of days to look for
                var daysBack = MultiSiteStore.Instance.GetGlobalConfig().Analytics.DaysBack;

                // cycle for each site registered on the configuration service
                foreach (var site in MultiSiteStore.Instance.GetGlobalConfig().Sites)
                {
                    // Per-site start time used for the duration log at the end of the loop.
                    var start = DateTime.UtcNow;

                    // only fetch for enabled sites (ignore maintenance/disabled sites)
                    if (site.Status != SiteStatus.Enrich && !site.IsDefault)
                    {
                        // Skipped sites are logged with their status.
                        Logger.Instance.WriteToLogFile(
                            string.Format("{0}: Site '{1}' status is '{2}', skipping.",
                                MethodBase.GetCurrentMethod().Name, site.Id, site.Status));
                        // The next site is processed.
                        continue;
                    }

                    // note the files to fetch data from for each site
                    var localFolder = MultiSiteStore.Instance.GetGoogleKeysPath(site.Id);
                    // A missing key folder skips the site instead of failing the whole run.
                    if (!Directory.Exists(localFolder))
                    {
                        // The missing folder path is logged.
                        Logger.Instance.WriteToLogFile(
                            string.Format("{0}: Google keys folder ({1}) does not exists, skipping.",
                                MethodBase.GetCurrentMethod().Name, localFolder));
                        // The next site is processed.
                        continue;
                    }

                    // Only ".p12" files in the site's key folder are used.
                    var files = Directory.GetFiles(localFolder, "*.p12");
                    // A folder with no key files skips the site.
                    if (!files.Any())
                    {
                        // Logged with the site id.
                        Logger.Instance.WriteToLogFile(
                            $"{MethodBase.GetCurrentMethod().Name}: no Google keys found for site '{site.Id}', skipping.");
                        // The next site is processed.
                        continue;
                    }

                    // The number of key files found is logged before fetching.
                    Logger.Instance.WriteToLogFile(
                        string.Format("{0}: found {1} Google keys found for site '{2}', fetching data.",
                            MethodBase.GetCurrentMethod().Name, files.Length, site.Id));

                    // fetch Google Analytics data
                    var fetch = new GoogleAnalyticsFetcher();
                    // The fetcher reads records from the key files for the configured number of
                    // days back.
                    var records = fetch.Fetch(files, daysBack);

                    // if the "fetch" site is the default "(None)", feed the data to all other sites
                    if (site.IsDefault)
                    {
                        // Marks that the following records are applied to every site.
                        Logger.Instance.WriteToLogFile("FetchAnalyticsData: processing shared data for multiple sites");
                        // Iterates every configured site, including the default one and sites not
                        // in Enrich status.
                        foreach (var additionalSite in MultiSiteStore.Instance.GetGlobalConfig().Sites)
                        {
                            // Each site's config and stats receive the same record set.
                            fetch.UpdateClickRecords(MultiSiteStore.Instance.Configs[additionalSite.Id],
                                MultiSiteStore.Instance.Stats[additionalSite.Id], records);
                        }
                    }
                    else
                    {
                        // if it's specific, feed the data only for that site
                        Logger.Instance.WriteToLogFile(
                            $"{MethodBase.GetCurrentMethod().Name}: processing data for specific site '{site.Id}'");
                        // A specific site's records go only to that site's config and stats.
                        fetch.UpdateClickRecords(MultiSiteStore.Instance.Configs[site.Id],
                            MultiSiteStore.Instance.Stats[site.Id], records);
                    }

                    // Duration of this site's fetch and update.
                    var duration = DateTime.UtcNow - start;
                    // The "g" format prints the TimeSpan in its general short form.
                    Logger.Instance.WriteToLogFile(string.Format(
                        "{0}: Fetch operation for site '{1}' took {2:g} to complete.",
                        MethodBase.GetCurrentMethod().Name, site.Id, duration));
                }

                // update the cache
                UpdateRuleStatsCache();
            }
            catch (Exception ex) when (!Debugger.IsAttached)
            {
                // The exception is logged as a warning under this method's name.
                Logger.Instance.WriteException(ex, MethodBase.GetCurrentMethod().Name, EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Returns the analytics fetch interval from the global configuration; only loopback
        /// callers may read it.
        /// </summary>
        public int GetAnalyticsFetchInterval()
        {
            // must be called by the agent
            CheckLocalAuthorization();

            // The value is passed through unchanged; its unit is whatever the global config
            // stores.
            return MultiSiteStore.Instance.GetGlobalConfig().Analytics.FetchInterval;
        }

        /// <summary>
        /// Returns the site's signature refresh interval to callers holding ShowSignatureRules.
        /// </summary>
        public int GetEmailSignaturesFetchInterval(string siteId)
        {
            // Throws a fault when the right is missing.
            CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);
            
            // An unknown siteId throws from the Configs indexer.
            return MultiSiteStore.Instance.Configs[siteId].GetSiteConfig().SignatureServiceConfig.SignatureServiceSignaturesRefreshInterval;
        }

        /// <summary>
        /// Returns the site's data-source refresh interval to callers holding ShowSignatureRules.
        /// </summary>
        public int GetDataSourceContentsFetchInterval(string siteId)
        {
            // Throws a fault when the right is missing.
            CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);

            // Read from the same SignatureServiceConfig block as the signature interval.
            return MultiSiteStore.Instance.Configs[siteId].GetSiteConfig().SignatureServiceConfig.SignatureServiceDataSourceRefreshInterval;
        }

        /// <summary>
        /// Refreshes fetched directories for sites in Enrich status. Only directories in Msol mode
        /// are fetched. Clients are notified only when the fetch reports changes, and only loopback
        /// callers may run it.
        /// </summary>
        public void FetchDirectoryData()
        {
            // must be called by the agent
            CheckLocalAuthorization();
	    
            // Start of the whole run, used for the total duration log.
            var globalStart = DateTime.UtcNow;
            // cycle for each site registered on the configuration service
            foreach (var site in MultiSiteStore.Instance.GetGlobalConfig().Sites)
            {                
                // only fetch for enabled sites (ignore maintenance/disabled sites)
                if (site.Status != SiteStatus.Enrich)
                {
                    // The skip is logged with the site status.
                    Logger.Instance.WriteToLogFile(
                        $"{MethodBase.GetCurrentMethod().Name}: Site status is '{site.Status}'), skipping.");
                    // The next site is processed.
                    continue;
                }

                // capture the time to fetch data and update the cache
                var start = DateTime.UtcNow;

                // Directory settings of the site; the flag and mode below come from here.
                var config = MultiSiteStore.Instance.Configs[site.Id].GetSiteConfig().DirectoryConfig;

                // only fetch if we have to fetch the directory               
                if (false == config.IsFetchedDirectory) continue;

                // notify clients if the directory was refreshed successfully                
                if (config.Mode == DirectoryType.Msol)
                {
                    // fetch from O365 directory
                    var fetch = new MsolFetcher();
                    // Only SuccessWithChanges triggers a notification, so a fetch that finds
                    // nothing new does not make clients reload.
                    if (fetch.Fetch(site.Id, MultiSiteStore.Instance.Directories[site.Id], config) ==
                        FetchResult.SuccessWithChanges)
                    {
                        // notify all clients with a notification type of "DirectoryChange"
                        NotifyAll(false, NotificationType.DirectoryChange, site.Id);
                    }
                }

                // Logged for every processed site, including those whose mode is not Msol.
                var duration = DateTime.UtcNow - start;
                // The interpolated string is passed through string.Format as the format.
                Logger.Instance.WriteToLogFile(string.Format(
                    $"{MethodBase.GetCurrentMethod().Name}: fetch operation complete, took {duration:g} for site '{site.Id}'."));
            }

            // Total duration across all sites.
            var globalDuration = DateTime.UtcNow - globalStart;
            // The interpolated string is passed through string.Format as the format.
            Logger.Instance.WriteToLogFile(string.Format(
                $"{MethodBase.GetCurrentMethod().Name}: fetch operation complete, took {globalDuration:g} total."));
        }

        /// <summary>
        /// Starts a background download of a site's email signatures and their image files, hashes
        /// the images into the site store, and copies fresh HTML into matching signature rules. It
        /// returns before the work finishes; clients get EmailSignatureUpdate when the work ends.
        /// </summary>
        public void FetchEmailSignatures(string siteId)
        {
            // validate license for the signature module
            if (ValidateLicense("Signatures").LicenseStatusCode != LicenseInfo.Status.Valid)
            {
                // A license failure is logged as an error before the typed fault is thrown.
                Logger.Instance.WriteToLogFile($"{MethodBase.GetCurrentMethod().Name}: License for signature module could not be validated.", EventSeverity.Error);
                // The fault detail carries the same message as the log.
                var exception = new LordeTroFaultException("License for signature module could not be validated.");
                // The client receives a typed fault whose reason is the exception's display
                // message.
                throw new FaultException<LordeTroFaultException>(exception, new FaultReason(exception.DisplayMessage));
            }

            // Prepare email signature list for update (only when the Signature Service is enabled. Otherwise, it's a no-op.)
            if (_unifiedSignatureServiceFetchingEmailSignatures || string.IsNullOrEmpty(siteId)) { return; }

            // Throws a fault unless the caller holds ModifySiteConfig on the site.
            CheckSiteAuthorization(SitePermission.ModifySiteConfig, siteId);

            // Logged before reading the site's signature settings.
            Logger.Instance.WriteToLogFile($"{MethodBase.GetCurrentMethod().Name}: Starting to fetch email signatures to multi-site store for site {siteId}.");

            // get the date the operation was triggered
            var start = DateTime.UtcNow;

            // When the signature service is disabled, nothing is fetched and only the duration is
            // logged.
            var signatureServiceConfig = MultiSiteStore.Instance.Configs[siteId].GetSiteConfig().SignatureServiceConfig;
            // Only enabled sites reach the client setup and worker thread.
            if (signatureServiceConfig.SignatureServiceEnabled)
            {
                // Logged before the client is created or reused.
                Logger.Instance.WriteToLogFile($"{MethodBase.GetCurrentMethod().Name}: Signature Service on site {siteId} was enabled, initializing client.");

                // make sure the client is ok
                InitializeSignatureServiceClientForSite(siteId, signatureServiceConfig);
                
                // Captured here because OperationContext.Current is null on the new thread;
                // NotifyAll falls back to this value to find and skip the requesting client.
                var ctx = OperationContext.Current;
                // start the fetch procedure in a worker thread
                try
                {
                    // The thread is started and the method goes on without waiting, so the
                    // duration logged at the end covers only the setup.
                    new Thread(() =>
                               {
                                   // Set once the thread runs, and cleared below whether or not
                                   // the fetch succeeds.
                                   _unifiedSignatureServiceFetchingEmailSignatures = true;

                                   // Errors inside the worker are logged; they never reach the
                                   // client.
                                   try
                                   {
                                       // data fetched separately from the XMl content
                                       var signatures = MultiSiteStore.Instance.SignatureServiceConnections[siteId].GetXtraBannerSignatures();

                                       // A null result keeps the previously stored list for the
                                       // site.
                                       if (signatures != null)
                                       {
                                           // The store entry for the site is replaced as a whole.
                                           MultiSiteStore.Instance.Signatures[siteId] = signatures;
                                       }
                                       // The count prints empty when the fetch returned null.
                                       Logger.Instance.WriteToLogFile($"{nameof(FetchEmailSignatures)}: Fetched {signatures?.Count} email signatures and saved to site {siteId} store.");

                                       // download image files
                                       foreach (var signature in MultiSiteStore.Instance.Signatures[siteId])
                                       {
                                           // Logged per signature before its files are copied.
                                           Logger.Instance.WriteToLogFile($"{nameof(FetchEmailSignatures)}: Downloading images for email signature {signature.XtraBannerSignatureName} with GUID {signature.XtraBannerSignatureId}");
                                           // The hash list is rebuilt from scratch on every fetch,
                                           // so hashes of removed files do not linger.
                                           signature.XtraBannerSignatureFileHashes = new List<string>();
                                           // Each file path of the signature is read from disk.
                                           foreach (var file in signature.XtraBannerSignatureFiles)
                                           {
                                               // The stored name is the file's content hash plus
                                               // its original extension. For a file "logo.png"
                                               // whose hash text is H, the image is stored as
                                               // "H.png"; files with identical contents share one
                                               // stored image.
                                               var hash = General.GetFileMd5Hash(file) + Path.GetExtension(file);
                                               // Recorded in the same order as the signature's file
                                               // list.
                                               signature.XtraBannerSignatureFileHashes.Add(hash);
                                               // The stream is disposed after PutImage returns.
                                               using (var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                                                   MultiSiteStore.Instance.Configs[siteId].PutImage(hash, fileStream);
                                           }
                                           // Logged once all of this signature's files are stored.
                                           Logger.Instance.WriteToLogFile($"{nameof(FetchEmailSignatures)}: Finished downloading images for email signature {signature.XtraBannerSignatureName} with GUID {signature.XtraBannerSignatureId}");

                                           // Local copy captured by the Where lambda below.
                                           var sig = signature;
                                           // refresh signature rules if they had a Signature rule attached to them
                                           foreach (var rule in MultiSiteStore.Instance.Configs[siteId].GetRules().Where(rule => rule.RuleType == RuleType.SignatureRule && ((SignatureBanner)rule.Campaigns[0].Banners[0]).SignatureBannerId == sig.XtraBannerSignatureId))
                                           {
                                               ((SignatureBanner)rule.Campaigns[0].Banners[0]).SignatureBannerHtmlContent = sig.XtraBannerSignatureHtmlContent;
                                               // The rule filter casts Campaigns[0].Banners[0] to
                                               // SignatureBanner, so a signature rule without a
                                               // campaign or banner throws. That exception lands in
                                               // the catch below and ends the loop for the
                                               // remaining signatures.
                                               Logger.Instance.WriteToLogFile($"{nameof(FetchEmailSignatures)}: Refreshing email signature HTML body for email signature {signature.XtraBannerSignatureName} with GUID {signature.XtraBannerSignatureId} in Signature Rule {rule.Name} with GUID {rule.RuleId}");
                                           }
                                       }
                                   }
                                   catch (Exception ex) when (!Debugger.IsAttached)
                                   {
                                       // Logged as an error; the worker then clears the flag and
                                       // notifies as usual.
                                       Logger.Instance.WriteException(ex, nameof(FetchEmailSignatures), EventSeverity.Error);
                                   }

                                   // Cleared after success or failure so the next request can
                                   // start a new fetch.
                                   _unifiedSignatureServiceFetchingEmailSignatures = false;
                                   // Clients of the site, except the requester identified through
                                   // ctx, are told signatures changed.
                                   NotifyAll(false, NotificationType.EmailSignatureUpdate, siteId, ctx);
                                   // Ends the thread.
                                   return;
                               }).Start();
                }
                catch (Exception ex) when (!Debugger.IsAttached)
                {
                    // Only a failure to create or start the thread reaches this handler.
                    Logger.Instance.WriteException(ex,
                        $"{MethodBase.GetCurrentMethod().Name}", EventSeverity.Error);
                }
            }

            // Measured on the request thread, so this does not include the background fetch.
            var duration = DateTime.UtcNow - start;
            // The interpolated string is passed through string.Format as the format.
            Logger.Instance.WriteToLogFile(string.Format(
                $"{MethodBase.GetCurrentMethod().Name}: fetch operation complete, took {duration:g} total."));
        }

        /// <summary>
        /// Starts a background download of the site's data-source contents into
        /// MultiSiteStore.DataSources. Failures are recorded in the entry's LastResult and
        /// LastSyncAttempt, and clients get DataSourceUpdate when the worker ends.
        /// </summary>
        public void FetchDataSourceContents(string siteId)
        {
            // Returns silently while a previous fetch runs or when no site id is given.
            if (_unifiedSignatureServiceFetchingDataSourceContents || string.IsNullOrEmpty(siteId)) { return; }

            // Throws a fault unless the caller holds ModifySiteConfig.
            CheckSiteAuthorization(SitePermission.ModifySiteConfig, siteId);

            // Logged before reading the site's signature settings.
            Logger.Instance.WriteToLogFile($"{MethodBase.GetCurrentMethod().Name}: Starting to fetch data source contents from multi-site store for site {siteId}.");

            // get the date the operation was triggered
            var start = DateTime.UtcNow;

            // When the service is disabled, only the duration is logged.
            var signatureServiceConfig = MultiSiteStore.Instance.Configs[siteId].GetSiteConfig().SignatureServiceConfig;
            // Only enabled sites reach the client setup and worker thread.
            if (signatureServiceConfig.SignatureServiceEnabled)
            {
                // Logged before the client is created or reused.
                Logger.Instance.WriteToLogFile($"{MethodBase.GetCurrentMethod().Name}: Signature Service on site {siteId} was enabled, initializing client.");

                // make sure the client is ok
                InitializeSignatureServiceClientForSite(siteId, signatureServiceConfig);

                // if no existing data source was generated or pulled out, create instance
                if (!MultiSiteStore.Instance.DataSources.ContainsKey(siteId))
                    MultiSiteStore.Instance.DataSources.Add(siteId, new DataSourceCache());
                // Together with the ContainsKey step above, this ensures a non-null entry exists
                // before the worker starts, so the worker's catch block can write LastResult into
                // it.
                if (MultiSiteStore.Instance.DataSources[siteId] == null)
                    MultiSiteStore.Instance.DataSources[siteId] = new DataSourceCache();

                // Captured for NotifyAll, since the worker thread has no current OperationContext.
                var ctx = OperationContext.Current;
                // start the fetch procedure in a worker thread
                try
                {
                    // The method returns without waiting for this thread.
                    new Thread(() =>
                               {
                                   // Cleared below after success or failure.
                                   _unifiedSignatureServiceFetchingDataSourceContents = true;

                                   // Errors are recorded on the site's entry and logged.
                                   try
                                   {
                                       // data fetched separately from the XMl content
                                       var directory = MultiSiteStore.Instance.SignatureServiceConnections[siteId].GetDataSourceContents();

                                       // Only a non-empty result replaces the cache; a null or
                                       // empty result keeps the previous contents and timestamps.
                                       if (directory?.DataSource != null && directory.DataSource.Count > 0)
                                       {
                                           // Logged with the number of users fetched.
                                           Logger.Instance.WriteToLogFile($"{nameof(FetchDataSourceContents)}: Fetched data source contents with {directory?.DataSource?.Count} users.");
                                           // The whole DataSourceCache returned by the connection
                                           // becomes the site's entry.
                                           MultiSiteStore.Instance.DataSources[siteId] = directory;
                                       }
                                       // Fallback entry with no users, an error text and
                                       // LastSuccessfulSync at DateTime.MinValue, used if the
                                       // entry is null at this point.
                                       if (MultiSiteStore.Instance.DataSources[siteId] == null)
                                           MultiSiteStore.Instance.DataSources[siteId] = new DataSourceCache()
                                                                                         {
                                                                                             DataSource =
                                                                                                 new Dictionary
                                                                                                     <string,
                                                                                                         DataSourceUserAttributes
                                                                                                     >(),
                                                                                             LastResult =
                                                                                                 "Error fetching data source contents from configured provider.",
                                                                                             LastSuccessfulSync = DateTime.MinValue,
                                                                                             LastSyncAttempt = DateTime.Now
                                                                                         };
                                   }
                                   catch (Exception ex)
                                   {
                                       // LastSuccessfulSync is left untouched, so clients can
                                       // still see when the last good sync happened.
                                       MultiSiteStore.Instance.DataSources[siteId].LastResult = "Error fetching data source contents from configured provider: " + ex.Message;
                                       // Local time, unlike the UTC times used for durations.
                                       MultiSiteStore.Instance.DataSources[siteId].LastSyncAttempt = DateTime.Now;
                                       // Logged as an error after the entry is updated.
                                       Logger.Instance.WriteException(ex, nameof(FetchDataSourceContents), EventSeverity.Error);
                                   }

                                   // Cleared so later requests can fetch again.
                                   _unifiedSignatureServiceFetchingDataSourceContents = false;
                                   // Other clients of the site are told the data source changed.
                                   NotifyAll(false, NotificationType.DataSourceUpdate, siteId, ctx);
                                   // Ends the thread.
                                   return;
                               }).Start();
                }
                catch (Exception ex)
                {
                    // Reached only when the thread cannot be created or started. The entry is then
                    // created or updated so status queries report the failure.
                    Logger.Instance.WriteToLogFile($"{MethodBase.GetCurrentMethod().Name}: An error occured while fetching data source contents for site {siteId}: \r\n{ex.Message}");
                    // Creates the entry with the error when none is stored.
                    if (MultiSiteStore.Instance.DataSources[siteId] == null)
                        MultiSiteStore.Instance.DataSources[siteId] = new DataSourceCache()
                                                                      {
                                                                          DataSource = new Dictionary<string, DataSourceUserAttributes>(),
                                                                          LastResult = "Error fetching data source contents from configured provider: " + ex.Message,
                                                                          LastSuccessfulSync = DateTime.MinValue,
                                                                          LastSyncAttempt = DateTime.Now
                                                                      };
                    else
                    {
                        // Otherwise the error text is written onto the existing entry.
                        MultiSiteStore.Instance.DataSources[siteId].LastResult = "Error fetching data source contents from configured provider: " + ex.Message;
                        // Local time, like the other sync timestamps.
                        MultiSiteStore.Instance.DataSources[siteId].LastSyncAttempt = DateTime.Now;
                    }

                    // Logged as an error under this method's name.
                    Logger.Instance.WriteException(ex, $"{MethodBase.GetCurrentMethod().Name}", EventSeverity.Error);
                }
            }

            // Covers only the request-thread work.
            var duration = DateTime.UtcNow - start;
            // The interpolated string is passed through string.Format as the format.
            Logger.Instance.WriteToLogFile(string.Format(
                $"{MethodBase.GetCurrentMethod().Name}: fetch operation complete, took {duration:g} total."));
        }

        /// <summary>
        /// Reloads pattern detection rules in the store on a background thread, then sends
        /// PatternRulesUpdate to the site's clients. siteId is used only to pick who is notified.
        /// </summary>
        public void FetchPatternDetectionRules(string siteId)
        {
            // Returns at once while an earlier reload is still running.
            if (_xtraBannerServiceFetchingPatternDetectionRules) return;
            // Captured for NotifyAll on the worker thread.
            var ctx = OperationContext.Current;
            // Set before the thread starts, so a second request arriving right after is already
            // turned away.
            _xtraBannerServiceFetchingPatternDetectionRules = true;

            new Thread(() =>
                       {
                           // Reloads the store's pattern rules; the reload is not limited to the
                           // given site.
                           MultiSiteStore.Instance.SetPatternDetectionRules();
                           // Cleared once the reload finishes.
                           _xtraBannerServiceFetchingPatternDetectionRules = false;
                           // Clients of the site, except the requester, are notified.
                           NotifyAll(false, NotificationType.PatternRulesUpdate, siteId, ctx);
                       }).Start();
        }

        /// <summary>
        /// Returns the sync status of a site's fetched directory to callers holding
        /// ShowSignatureRules.
        /// </summary>
        public DirectoryCache GetDirectoryStatus(string siteId)
        {
            // Throws a fault when the right is missing.
            CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);
            // A site with no fetched directory gets an empty DirectoryCache rather than an error.
            if (!MultiSiteStore.Instance.Directories.ContainsKey(siteId))
                return new DirectoryCache();
            // Status comes from the directory's own GetSyncStatus.
            return MultiSiteStore.Instance.Directories[siteId].GetSyncStatus();
        }

        /// <summary>
        /// Returns the site's cached data source. When includeData is false, only the sync
        /// timestamps and last result are returned, with an empty user dictionary, so user
        /// attributes are not sent.
        /// </summary>
        public DataSourceCache GetSignatureDataSourceAndStatus(string siteId, bool includeData = false)
        {
            // Throws a fault when the right is missing.
            CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);

            // Logged on every status request.
            Logger.Instance.WriteToLogFile($"{MethodBase.GetCurrentMethod().Name}: Starting to fetch data source contents from multi-site store for site {siteId}.");

            // No entry, or a null entry, yields an empty DataSourceCache.
            if (!MultiSiteStore.Instance.DataSources.ContainsKey(siteId) ||
                MultiSiteStore.Instance.DataSources[siteId] == null)
                return new DataSourceCache();

            // A new object is built so the stored cache keeps its data while the copy travels
            // without it.
            if (!includeData)
                return new DataSourceCache()
                       {
                           DataSource = new Dictionary<string, DataSourceUserAttributes>(),
                           LastSyncAttempt = MultiSiteStore.Instance.DataSources[siteId].LastSyncAttempt,
                           LastSuccessfulSync = MultiSiteStore.Instance.DataSources[siteId].LastSuccessfulSync,
                           LastResult = MultiSiteStore.Instance.DataSources[siteId].LastResult
                       };

            // Returns the stored instance itself, including every user's attributes.
            return MultiSiteStore.Instance.DataSources[siteId];
        }

        /// <summary>
        /// Returns the site's pattern detection rules to callers holding ShowSignatureRules.
        /// </summary>
        public IEnumerable<PatternDetectionRule> GetPatternDetectionRules(string siteId)
        {
            // Throws a fault when the right is missing.
            CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);

            // Logged on each request.
            Logger.Instance.WriteToLogFile($"{MethodBase.GetCurrentMethod().Name}: Starting to fetch pattern detection rules from multi-site store for site {siteId}.");

            // A missing or null entry gives an empty sequence.
            if (!MultiSiteStore.Instance.PatternDetectionRules.ContainsKey(siteId) || MultiSiteStore.Instance.PatternDetectionRules[siteId] == null)
                return Enumerable.Empty<PatternDetectionRule>();

            // Returns the stored collection directly.
            return MultiSiteStore.Instance.PatternDetectionRules[siteId];
        }
        
        /// <summary>
        /// Returns the signatures stored by FetchEmailSignatures for a site, or an empty list
        /// before any fetch.
        /// </summary>
        public IEnumerable<XtraBannerSignature> GetEmailSignaturesForSite(string siteId)
        {
            // Throws a fault when the right is missing.
            CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);
            
            // Logged on each request.
            Logger.Instance.WriteToLogFile($"{MethodBase.GetCurrentMethod().Name}: Starting to fetch email signatures from multi-site store for site {siteId}.");

            // No entry yet for the site: empty list.
            if (!MultiSiteStore.Instance.Signatures.ContainsKey(siteId))
                return new List<XtraBannerSignature>();

            // Returns the stored list directly.
            return MultiSiteStore.Instance.Signatures[siteId];
        }

        /// <summary>
        /// Lists the site permissions the caller holds. Membership in any global group with
        /// ManageAllSites yields every SitePermission value; otherwise it is the union of
        /// permissions from the site groups the caller belongs to.
        /// </summary>
        public IEnumerable<SitePermission> GetCurrentUserPermissions(string siteId)
        {
            // Stays empty when the caller matches no group.
            var permissions = new List<SitePermission>();
            // Only global groups that grant ManageAllSites are scanned here.
            foreach (var globalSecurityGroup
                in MultiSiteStore.Instance.GetGlobalConfig().Security.Groups
                    .Where(g => g.Permissions.Contains(GlobalPermission.ManageAllSites)))
            {
                // Each member entry is tested against the caller's Windows identity.
                foreach (var securityMember in globalSecurityGroup.Members)
                {
                    // Non-matching members are skipped.
                    if (!IsCurrentUserMemberOf(securityMember)) continue;
                    // Enumerates every value of the SitePermission enum.
                    foreach (SitePermission sitePermission in Enum.GetValues(typeof(SitePermission)))
                    {
                        // Each permission is added once.
                        permissions.Add(sitePermission);
                    }
                    // Returns at the first matching member; site groups are not read.
                    return permissions;
                }
            }                
            // Reached only when no ManageAllSites membership matched.
            foreach (SiteSecurityGroup securityGroup in MultiSiteStore.Instance.Configs[siteId].GetSecurityConfiguration().Groups)
            {
                // Each member of the site group is tested.
                foreach (var member in securityGroup.Members)
                {
                    // A match adds the group's permissions.
                    if (IsCurrentUserMemberOf(member))
                    {
                        // Distinct keeps one copy per permission: groups granting {A,B} and {B,C}
                        // give {A,B,C}. The same group is added again for each matching member but
                        // adds nothing new.
                        permissions = permissions.Concat(securityGroup.Permissions).Distinct().ToList();
                    }                    
                }
            }
            // Empty when the caller belongs to no group of the site.
            return permissions;
        }

        /// <summary>
        /// Lists the union of global permissions from every global group that has the caller as a
        /// member. It runs no authorization check of its own.
        /// </summary>
        public IEnumerable<GlobalPermission> GetCurrentUserGlobalPermissions()
        {
            // Stays empty when no member matches.
            var permissions = new List<GlobalPermission>();
            // All global groups are scanned.
            foreach (var globalSecurityGroup 
                in MultiSiteStore.Instance.GetGlobalConfig().Security.Groups)
            {
                // Each member entry is tested against the caller.
                foreach (var securityMember in globalSecurityGroup.Members)
                {
                    // Membership is tested through IsCurrentUserMemberOf.
                    if (IsCurrentUserMemberOf(securityMember))
                    {
                        // Distinct removes permissions granted by several groups.
                        permissions = permissions.Concat(globalSecurityGroup.Permissions).Distinct().ToList();
                    }
                }
            }           
            // Returns the union found.
            return permissions;
        }

        /// <summary>
        /// Builds a new SiteConfig holding selected parts of a site's stored configuration. The
        /// parts depend on the flags and on the rule-view rights the caller holds.
        /// </summary>
        public SiteConfig GetSiteConfig(bool includeRules, bool includeSecurity, bool basicOnly, string siteId)
        {
            // Errors are logged and turned into plain FaultExceptions.
            try
            {
                // With basicOnly false the caller must hold ShowSignatureRules, or a fault is
                // thrown.
                if (!basicOnly)
                    CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);

                // Requesting rules needs ShowRulesList or, failing that, ShowSignatureRules (which
                // throws).
                if (includeRules)
                    if (!CheckSiteAuthorization(SitePermission.ShowRulesList, siteId, false))
                        CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);

                // A fresh object, so unrequested parts stay at their defaults.
                var data = new SiteConfig();
                // The stored configuration the selected fields are copied from.
                var config = MultiSiteStore.Instance.Configs[siteId].GetSiteConfig();

                // DoNotEnrich and DirectoryConfig are always included, even when basicOnly is
                // true.
                data.DoNotEnrich = config.DoNotEnrich;
                // The directory settings object is taken from the stored configuration as is.
                data.DirectoryConfig = config.DirectoryConfig;

                // basicOnly leaves out the image limits and excluded recipients.
                if (!basicOnly)
                {
                    // The stored image limits object is taken as is.
                    data.BannerImageLimits = config.BannerImageLimits;
                    // The stored excluded recipients are taken as is.
                    data.ExcludedRecipients = config.ExcludedRecipients;
                }

                // Read even when includeRules is false.
                var rules = MultiSiteStore.Instance.Configs[siteId].GetRules().ToList();
                // An empty list rather than null when rules are not requested.
                data.Rules = new List<Rule>();
                // Each rule kind is added only if its view right passes quietly, so a caller with
                // one right sees only that kind.
                if (includeRules && CheckSiteAuthorization(SitePermission.ShowRulesList, siteId, false))
                    data.Rules.AddRange(rules.Where(x => x.RuleType == RuleType.BannerRule));
                // Signature rules need ShowSignatureRules.
                if (includeRules && CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId, false))
                    data.Rules.AddRange(rules.Where(x => x.RuleType == RuleType.SignatureRule));

                // The security configuration is included only on request.
                if (includeSecurity)
                    data.Security = MultiSiteStore.Instance.Configs[siteId].GetSecurityConfiguration();

                // Workgroup mode comes from the global configuration.
                data.IsWorkgroup = MultiSiteStore.Instance.GetGlobalConfig().IsWorkgroup;
                // Signature-service settings are included in every reply.
                data.SignatureServiceConfig = config.SignatureServiceConfig;

                // Returns the assembled copy.
                return data;
            }
            catch (Exception ex)
            {
                // Logged as an error.
                Logger.Instance.WriteException(ex, "GetSiteConfig", EventSeverity.Error);
                // Rethrown as a FaultException with the message only.
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Saves a site's configuration for callers holding ModifySiteConfig. It drops the site's
        /// signature-service client when the new settings disable the service, then tells the other
        /// clients.
        /// </summary>
        public void SetSiteConfig(SiteConfig config, string siteId)
        {            
            // Errors are logged and turned into FaultExceptions.
            try
            {
                // Throws a fault when the right is missing.
                CheckSiteAuthorization(SitePermission.ModifySiteConfig, siteId);

                // The site config is passed with null for the security part.
                MultiSiteStore.Instance.Configs[siteId].SetConfiguration(config, null);

                // dispose of the signature service client if necessary
                if (!config.SignatureServiceConfig.SignatureServiceEnabled &&
                    MultiSiteStore.Instance.SignatureServiceConnections.ContainsKey(siteId) &&
                    MultiSiteStore.Instance.SignatureServiceConnections[siteId] != null &&
                    MultiSiteStore.Instance.SignatureServiceConnections[siteId].UnifiedSignatureClient != null)
                {
                    // The client is disposed and its entry removed, so a later
                    // InitializeSignatureServiceClientForSite builds a fresh one from the settings
                    // current at that time.
                    MultiSiteStore.Instance.SignatureServiceConnections[siteId].Dispose();
                    // Removing the key also hides the connection from GetConnectedAgents.
                    MultiSiteStore.Instance.SignatureServiceConnections.Remove(siteId);
                }

                // Other clients of the site get ConfigurationChange.
                NotifyAll(false, NotificationType.ConfigurationChange, siteId);
            }
            catch (Exception ex)
            {
                // Logged as an error.
                Logger.Instance.WriteException(ex, "SetSiteConfig", EventSeverity.Error);
                // Rethrown as a FaultException with the message only.
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Saves a site's security configuration for callers holding ModifyPermissions, then tells
        /// the other clients.
        /// </summary>
        public void SetSiteSecurity(SiteSecurityConfiguration securityConfig, string siteId)
        {
            // Errors are logged and turned into FaultExceptions.
            try
            {
                // Throws a fault when the right is missing.
                CheckSiteAuthorization(SitePermission.ModifyPermissions, siteId);

                // Null for the site config; only the security part is supplied.
                MultiSiteStore.Instance.Configs[siteId].SetConfiguration(null, securityConfig);
                // Other clients of the site get SecurityChange.
                NotifyAll(false, NotificationType.SecurityChange, siteId);
            }
            catch (Exception ex)
            {
                // Logged as an error.
                Logger.Instance.WriteException(ex, "SetSiteSecurity", EventSeverity.Error);
                // Rethrown as a FaultException with the message only.
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Adds or updates an excluded recipient in a site, then notifies every client of the site,
        /// the caller included.
        /// </summary>
        public void AddOrUpdateExcludedRecipient(ExcludedAddress address, string siteId)
        {            
            // Errors are logged and turned into FaultExceptions.
            try
            {
                // Either global agent-data right is enough; otherwise the caller needs
                // ShowSiteConfig on the site, checked with a throwing call.
                if (!CheckGlobalAuthorization(GlobalPermission.GetAgentDataAllSites, false))
                    if (!CheckGlobalAuthorization(GlobalPermission.GetAgentData, false))
                        CheckSiteAuthorization(SitePermission.ShowSiteConfig, siteId);

                // The store adds or updates the entry.
                MultiSiteStore.Instance.Configs[siteId].AddOrUpdateExcludedRecipient(address);
                // notifyCaller is true, so the client that sent the address is notified as well.
                NotifyAll(true, NotificationType.ConfigurationChange, siteId);
            }
            catch (Exception ex)
            {
                // Logged as an error.
                Logger.Instance.WriteException(ex, "AddOrUpdateExcludedRecipient", EventSeverity.Error);
                // Rethrown as a FaultException with the message only.
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Stores message records sent by an agent, split by the site each record belongs to, and
        /// asks for a statistics cache rebuild.
        /// </summary>
        public void SaveStats(string agentId, IEnumerable<MessageRecord> messageRecords)
        {
            // Errors are logged and turned into FaultExceptions.
            try
            {
                // Without a base license the records are dropped silently.
                if (!_isBaseLicenseValidated)
                    return;
                // Throws a fault when the caller lacks GetAgentData.
                CheckGlobalAuthorization(GlobalPermission.GetAgentData);

                // separate the records by siteId
                var recordsBySite = messageRecords.GroupBy(o => o.SiteId).ToDictionary(g => g.Key, g => g.ToList());

                // cycle all sets of stats
                foreach (var siteId in recordsBySite.Keys)
                {
                    // Records are grouped by SiteId first: 3 records for site A and 2 for site B
                    // give two AddReportRecords calls with 3 and 2 records.
                    MultiSiteStore.Instance.Stats[siteId].AddReportRecords(agentId, recordsBySite[siteId]);
                    // Called once per site, but the interval and in-progress checks let at most
                    // one rebuild start; the other calls return at once.
                    UpdateRuleStatsCache();
                }
            }
            catch (Exception ex)
            {
                // Logged under the method name.
                Logger.Instance.WriteException(ex, "SaveStats");
                // Rethrown as a FaultException with the message only.
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Returns statistics for the given campaigns of a site. The caller needs either rule-view
        /// right.
        /// </summary>
        public IEnumerable<CampaignStats> GetCampaignStatsWithClicks(
            IEnumerable<Guid> campaignIds, string siteId)
        {
            // Errors are logged and rethrown.
            try
            {
                // Without a base license an empty list is returned.
                if (!_isBaseLicenseValidated)
                    return new List<CampaignStats>();
                // ShowRulesList is tried quietly, then ShowSignatureRules, which throws.
                if (!CheckSiteAuthorization(SitePermission.ShowRulesList, siteId, false))
                    CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);

                // Computed on demand by the site's stats store, not taken from the cache.
                return MultiSiteStore.Instance.Stats[siteId].GetCampaignStatsWithClicks(campaignIds);
            }
            catch (Exception ex)
            {
                // Logged under the method name.
                Logger.Instance.WriteException(ex, "GetCampaignStatsWithClicks");
                // Rethrown unchanged.
                throw;
            }
        }

        /// <summary>
        /// Returns the cached rule statistics of a site, built by UpdateRuleStatsCache. The caller
        /// needs either rule-view right.
        /// </summary>
        public IEnumerable<CampaignStats> GetRuleStatsWithClicks(string siteId)
        {
            // Errors are logged and rethrown.
            try
            {
                // Without a base license an empty list is returned.
                if (!_isBaseLicenseValidated)
                    return new List<CampaignStats>();

                // ShowRulesList is tried quietly, then ShowSignatureRules, which throws.
                if (!CheckSiteAuthorization(SitePermission.ShowRulesList, siteId, false))
                    CheckSiteAuthorization(SitePermission.ShowSignatureRules, siteId);

                // Read once into a local so a swap by the rebuild thread cannot change the
                // dictionary between the key test and the lookup.
                var cachedRuleStats = _cachedRuleStats;
                // Before the first rebuild, or for a site added since, the caller gets an empty
                // list.
                if (cachedRuleStats == null || !cachedRuleStats.ContainsKey(siteId))
                    return new List<CampaignStats>();

                // Returns the cached list for the site.
                return cachedRuleStats[siteId];
            }
            catch (Exception ex)
            {
                // Logged under the method name.
                Logger.Instance.WriteException(ex, "GetRuleStatsWithClicks");
                // Rethrown unchanged.
                throw;
            }
        }

        /// <summary>
        /// Subscribes the specified client info.
        /// </summary>
        /// <param name="clientInfo">The client info.</param>
        public bool Subscribe(ClientInfo clientInfo)
        {
            var requiredCompatibleVersion = new Version(3, 0, 0, 0);

            // Built from the client-sent values for the log entry written when a fault occurs.
            var message = string.Format("Subscribe ({0} from {1} {2}): ",
                clientInfo.UserName, clientInfo.HostName, clientInfo.IpAddress);

            // Faults are logged and rethrown; other errors are logged and reported as false.
            try
            {
                // remove closed connections first (if any)
                RemoveClosedConnections();

                // A null or missing version counts as incompatible, and the CompatibilityFault
                // code tells the client why.
                if ((clientInfo == null) || ((clientInfo.Version == null) || (clientInfo.Version < requiredCompatibleVersion)))
                    throw new FaultException(string.Format(Resources.ERROR_INCOMPATIBLE_CLIENT, requiredCompatibleVersion), new FaultCode("CompatibilityFault"));

                // This session's callback channel; it is how the authorization helpers recognize
                // this client later.
                var currentCallback = OperationContext.Current.GetCallbackChannel<ITransportRulesCallback>();

                // The user name sent by the client is overwritten with the name of the thread's
                // Windows identity, or the anonymous identity when there is none.
                var currentUser = new WindowsPrincipal(Thread.CurrentPrincipal.Identity as WindowsIdentity ?? WindowsIdentity.GetAnonymous());
                // The server-side identity name replaces the client-sent one.
                clientInfo.UserName = currentUser.Identity.Name;

                // Transport-level endpoint details of the incoming message.
                var prop =
                    OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as
                    RemoteEndpointMessageProperty;
                // The IP address comes from the transport, or "?" when the property is absent.
                clientInfo.IpAddress = prop != null ? prop.Address : "?";

                // check if we've been granted the permission to view any site
                var canViewAnySite = CheckGlobalAuthorization(GlobalPermission.GetAgentDataAllSites, false, true);
                // Stays true unless a site denies access below.
                var hasAccessToAllSites = true;
                // Accumulates the ids of sites the caller may see.
                var siteList = string.Empty;
                // Sites are only tested one by one when the global right is missing.
                if (!canViewAnySite)
                {
                    // Builds the comma-separated site list.
                    var siteBuilder = new StringBuilder();
                    // Starts from the empty string.
                    siteBuilder.Append(siteList);
                    // check site access
                    foreach (var s in MultiSiteStore.Instance.GetGlobalConfig().Sites.Select(s => s.Id))
                    {
                        // Subscription check bypassed for the same reason; each granted site adds
                        // "id,".
                        if (CheckSiteAuthorization(SitePermission.ShowSiteConfig, s, false, true))
                            siteBuilder.Append(s + ",");
                        else
                            hasAccessToAllSites = false;
                    }
                    // With sites A, B, C and access to A and C this yields "A,C,", trimmed below
                    // to "A,C".
                    siteList = siteBuilder.ToString();
                }

                // Both values are already computed, so the non-short-circuit | changes nothing.
                // Access to every site, or the global right, stores "(All)".
                if (hasAccessToAllSites | canViewAnySite)
                    siteList = "(All)";
                else
                    siteList = siteList.TrimEnd(',');

                // remove client of the same type running on the same machine as the currently connecting client
                // we don't want to keep multiple connections
                lock (Subscribers)
                {
                    // A client is keyed by host, user and client type, so reconnecting from the
                    // same machine updates its entry instead of adding a duplicate.
                    var subscriber = Subscribers.FirstOrDefault(
                        s =>
                            s.HostName == clientInfo.HostName && s.UserName == clientInfo.UserName &&
                            s.ClientType == clientInfo.ClientType);
                    // A new key gets a new entry.
                    if (subscriber == null)
                    {
                        // The stored callback ties later operations of this session to the entry.
                        clientInfo.Callback = currentCallback;
                        // Local time of the first connection.
                        clientInfo.TimeConnected = DateTime.Now;
                        // The computed site list, or "(All)".
                        clientInfo.SiteId = siteList;
                        // Added under the lock.
                        Subscribers.Add(clientInfo);
                        // The session id is logged with the new client's details.
                        Logger.Instance.WriteToLogFile(
                            string.Format("Subscribe (new): client type = {0}, hostname = {1}, IP = {2}, sessionId = {3}",
                                clientInfo.ClientType, clientInfo.HostName, clientInfo.IpAddress,
                                OperationContext.Current.SessionId));
                    }
                    else
                    {
                        // The existing entry keeps its original TimeConnected and takes the new
                        // callback, address and site list, so the earlier session's callback no
                        // longer matches.
                        subscriber.Callback = currentCallback;
                        // The address from this connection replaces the stored one.
                        subscriber.IpAddress = clientInfo.IpAddress;
                        // The site list is recomputed on each subscription.
                        subscriber.SiteId = siteList;
                        // Logged as a reconnection of an existing client.
                        Logger.Instance.WriteToLogFile(
                            string.Format(
                                "Subscribe (existing): client type = {0}, hostname = {1}, IP= {2}, sessionId = {3}",
                                clientInfo.ClientType, clientInfo.HostName, clientInfo.IpAddress,
                                OperationContext.Current.SessionId));
                    }
                }

                // True once the entry is added or updated.
                return true;
            }
            catch (FaultException ex)
            {
                // Faults, such as an incompatible version, are logged as warnings and rethrown to
                // the client.
                Logger.Instance.WriteException(ex, message, EventSeverity.Warning, true, true);
                // Rethrown so the client sees the fault code.
                throw;
            }
            catch (Exception ex)
            {
                // Other errors only reach the event log, and the client receives false.
                Logger.Instance.WriteToEventViewer("Subscribe: " + ex.Source + ": " + ex.Message);
                // False signals that subscribing failed.
                return false;
            }
        }

        /// <summary>
        /// Unsubscribes this instance from receiving rule change notifications.
        /// </summary>
        public bool Unsubscribe()
        {
            // Errors are logged to the event viewer and reported as false.
            try
            {
                // This session's callback identifies the entry to remove.
                var currentCallback = OperationContext.Current.GetCallbackChannel<ITransportRulesCallback>();
                // Removal happens under the list's lock.
                lock (Subscribers)
                {
                    // Matched by callback reference.
                    var subscriber =
                        Subscribers.Find(delegate(ClientInfo s) { return s.Callback == currentCallback; });
                    // An unknown callback removes nothing, yet the method still returns true.
                    if (subscriber != null)
                    {
                        // The entry is removed under the lock.
                        Subscribers.Remove(subscriber);
                        // Logged with the client type, host and session id.
                        Logger.Instance.WriteToLogFile(
                            string.Format("Unsubscribe: client type = {0}, hostname = {1}, sessionId = {2}",
                                subscriber.ClientType, subscriber.HostName, OperationContext.Current.SessionId));
                    }
                }
                // True whether or not an entry was found.
                return true;
            }
            catch (Exception ex)
            {
                // Logged to the event viewer.
                Logger.Instance.WriteToEventViewer("Unsubscribe: " + ex.Source + ": " + ex.Message);
                // False signals an error.
                return false;
            }
        }

        /// <summary>
        /// Gets the list of currently-connected clients.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ClientInfo> GetConnectedAgents(string siteId)
        {
            // Errors are logged and rethrown.
            try
            {
                // Without a base license an empty list is returned.
                if (!_isBaseLicenseValidated)
                    return new List<ClientInfo>();
                // An empty site id asks for all clients and needs the global ShowConnections
                // right; otherwise the site right is required.
                var isGlobal = string.IsNullOrEmpty(siteId);
                if (isGlobal)
                    CheckGlobalAuthorization(GlobalPermission.ShowConnections);
                else CheckSiteAuthorization(SitePermission.ShowConnections, siteId);

                // remove closed connections first (if any)
                RemoveClosedConnections();

                // The global view lists every subscriber plus every signature-service connection.
                if (isGlobal) // get all connected agents
                {
                    // Collects subscribers and connection entries.
                    var allClients = new List<ClientInfo>();
                    // Copied under the lock so the list can be extended and returned outside it.
                    lock (Subscribers) allClients.AddRange(Subscribers);

                    // generate the client info for the signature service
                    foreach (var client in MultiSiteStore.Instance.SignatureServiceConnections)
                    {
                        // Host, address, user and version come from the connection's client
                        // information; SiteId comes from the connection.
                        var cInfo = new ClientInfo()
                        {
                            ClientType = ClientType.SignatureService,
                            HostName =
                                MultiSiteStore.Instance.SignatureServiceConnections[client.Key]
                                    .UnifiedSignatureClient.UnifiedSignatureServiceClientInformation
                                    .UnifiedSignatureServiceClientInformationHostName,
                            IpAddress =
                                MultiSiteStore.Instance.SignatureServiceConnections[client.Key]
                                    .UnifiedSignatureClient.UnifiedSignatureServiceClientInformation
                                    .UnifiedSignatureServiceClientInformationIpAddress,
                            SiteId = MultiSiteStore.Instance.SignatureServiceConnections[client.Key].SiteId,
                            UserName =
                                MultiSiteStore.Instance.SignatureServiceConnections[client.Key]
                                    .UnifiedSignatureClient.UnifiedSignatureServiceClientInformation
                                    .UnifiedSignatureServiceClientInformationUserName,
                            Version =
                                MultiSiteStore.Instance.SignatureServiceConnections[client.Key]
                                    .UnifiedSignatureClient.UnifiedSignatureServiceClientInformation
                                    .UnifiedSignatureServiceClientInformationVersion
                        };

                        // A connection with no recorded connect time is shown with
                        // DateTime.MinValue.
                        if (!MultiSiteStore.Instance.SignatureServiceConnections[client.Key]
                             .UnifiedSignatureClient.UnifiedSignatureServiceClientInformation
                             .UnifiedSignatureServiceClientInformationTimeConnected.HasValue)
                        {
                            // Minimum date used when no connect time exists.
                            cInfo.TimeConnected = DateTime.MinValue;
                        }
                        else
                        {
                            // The recorded connect time is used.
                            cInfo.TimeConnected = MultiSiteStore.Instance.SignatureServiceConnections[client.Key]
                                .UnifiedSignatureClient.UnifiedSignatureServiceClientInformation
                                .UnifiedSignatureServiceClientInformationTimeConnected.Value;
                        }

                        // Added after the subscribers.
                        allClients.Add(cInfo);
                    }

                    // Returned without the per-site filter.
                    return allClients;

                }

                // The site view keeps only subscribers whose site list includes siteId.
                var clients = new List<ClientInfo>();

                // apply filters per site
                lock (Subscribers)
                    foreach (var client in Subscribers)
                        if (client.IsInSite(siteId)) clients.Add(client);

                // generate the client info for the signature service
                if (MultiSiteStore.Instance.Configs[siteId].GetSiteConfig().SignatureServiceConfig.SignatureServiceEnabled &&
                     MultiSiteStore.Instance.SignatureServiceConnections.ContainsKey(siteId) &&
                     MultiSiteStore.Instance.SignatureServiceConnections[siteId] != null)
                {
                    // The site's signature-service connection is added only when the service is
                    // enabled in the site configuration and a non-null connection is stored.
                    var cInfo = new ClientInfo()
                    {
                        ClientType = ClientType.SignatureService,
                        HostName =
                            MultiSiteStore.Instance.SignatureServiceConnections[siteId].UnifiedSignatureClient
                                .UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationHostName,
                        IpAddress =
                            MultiSiteStore.Instance.SignatureServiceConnections[siteId].UnifiedSignatureClient
                                .UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationIpAddress,
                        SiteId = MultiSiteStore.Instance.SignatureServiceConnections[siteId].SiteId,
                        UserName =
                            MultiSiteStore.Instance.SignatureServiceConnections[siteId].UnifiedSignatureClient
                                .UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationUserName,
                        Version =
                            MultiSiteStore.Instance.SignatureServiceConnections[siteId].UnifiedSignatureClient
                                .UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationVersion
                    };

                    // A missing connect time becomes DateTime.MinValue, as in the global view.
                    if (!MultiSiteStore.Instance.SignatureServiceConnections[siteId].UnifiedSignatureClient
                         .UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationTimeConnected
                         .HasValue)
                    {
                        // Minimum date used when no connect time exists.
                        cInfo.TimeConnected = DateTime.MinValue;
                    }
                    else
                    {
                        // The recorded connect time is used.
                        cInfo.TimeConnected = MultiSiteStore.Instance.SignatureServiceConnections[siteId]
                            .UnifiedSignatureClient.UnifiedSignatureServiceClientInformation
                            .UnifiedSignatureServiceClientInformationTimeConnected.Value;
                    }

                    // Added after the filtered subscribers.
                    clients.Add(cInfo);
                }

                // Returns the filtered list.
                return clients;
            }
            catch (Exception ex)
            {
                // Logged under the method name.
                Logger.Instance.WriteException(ex, "GetConnectedAgents");
                // Rethrown unchanged.
                throw;
            }
        }

        /// <summary>
        /// Searches directory objects with no scope; it delegates to GetObjectSearchResultsV2 with
        /// an empty scope.
        /// </summary>
        public IEnumerable<ObjectSearchResult> GetObjectSearchResults(UniqueIdFormat uniqueIdFormat,
            IEnumerable<RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity)
        {
            // An empty string stands for no selected scope.
            return GetObjectSearchResultsV2(uniqueIdFormat, recipientTypes, filter, maxResults, siteId, isSecurity, string.Empty);
        }

        /// <summary>
        /// Searches users, groups or other recipients. The directory source is Active Directory,
        /// the site's fetched directory, or local users, depending on mode and caller. Results are
        /// converted to ObjectSearchResult.
        /// </summary>
        public IEnumerable<ObjectSearchResult> GetObjectSearchResultsV2(UniqueIdFormat uniqueIdFormat,
            IEnumerable<RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity,
            string selectedScope)
        {
            // An empty site id needs ShowGlobalConfig; a site needs ShowSiteConfig.
            if (string.IsNullOrEmpty(siteId))
                CheckGlobalAuthorization(GlobalPermission.ShowGlobalConfig);
            else CheckSiteAuthorization(SitePermission.ShowSiteConfig, siteId);

            // default and security side operations read directory from LDAP
            var isDefaultSite = string.IsNullOrEmpty(siteId) ||
                                MultiSiteStore.Instance.GetGlobalConfig().Sites.Any(s => s.Id == siteId && s.IsDefault);
            // Only set for site searches, where the site's directory settings are read.
            bool isFetchedDirectory = false;
            // Chosen in the branches below.
            DirectoryType directoryType;
            // Security-side searches and global searches ignore the site's mode. They use Active
            // Directory, or DirectoryType.None in workgroup mode, which then falls to the local
            // users searcher.
            if (isSecurity || string.IsNullOrEmpty(siteId))
            {
                // force active directory/local user search when asking from security side
                directoryType = MultiSiteStore.Instance.GetGlobalConfig().IsWorkgroup
                    ? DirectoryType.None
                    : DirectoryType.ActiveDirectory;
            }
            else
            {
                // The site's configured directory mode.
                directoryType = MultiSiteStore.Instance.Configs[siteId].GetSiteConfig().DirectoryConfig.Mode;
                // Read from the same directory settings as the mode.
                isFetchedDirectory = MultiSiteStore.Instance.Configs[siteId].GetSiteConfig().DirectoryConfig.IsFetchedDirectory;
            }

            // Assigned in one of the three branches below.
            IObjectSearcher objectSearcher;
            // The Active Directory path also applies when the site mode itself is ActiveDirectory.
            if (directoryType == DirectoryType.ActiveDirectory)
            {
                // A null or empty recipientTypes list searches users and groups.
                if (recipientTypes != null && recipientTypes.Any())
                    objectSearcher = new ActiveDirectorySearcher(uniqueIdFormat, recipientTypes, filter, maxResults, selectedScope);
                else objectSearcher = new ActiveDirectorySearcher(uniqueIdFormat, ActiveDirectorySearcher.CommonObjectTypes.UsersGroups, filter, maxResults, selectedScope);

                // Non-default sites get an extra OR filter that limits results to objects tied to
                // the site.
                if (!isDefaultSite)
                {
                    // add a filter matching the site id in description, info or company,
                    // or one of the site's sender domains
                    var site = MultiSiteStore.Instance.GetGlobalConfig().Sites.FirstOrDefault(s => s.Id == siteId);
                    // Stays empty when the site has no sender domains.
                    var domainStr = "";
                    // Domain filters are built only for non-default sites with at least one sender
                    // domain.
                    if (site != null && !site.IsDefault && site.SenderDomains.Any())
                    {
                        // Accumulates one proxyAddresses term per domain.
                        var domainBuilder = new StringBuilder();
                        // Starts from the empty string.
                        domainBuilder.Append(domainStr);
                        // Each sender domain adds one term.
                        foreach (var smtpDomain in site.SenderDomains)
                        {
                            domainBuilder.Append($"(proxyAddresses=*{(smtpDomain.IncludeSubDomains ? "" : "@")}{smtpDomain.Fqdn})");
                        }

                        // The joined terms are spliced into the OR filter below.
                        domainStr = domainBuilder.ToString();
                    }

                    // The site id is escaped before use in the filter: "a(b)" becomes "a\28b\29".
                    // The final filter reads
                    // "(|(description=S)(info=S)(company=S)(proxyAddresses=...))".
                    var escapedSiteId = EscapeLdapFilterValue(siteId);
                    ((ActiveDirectorySearcher)objectSearcher).AddLdapFilter(
                        $"(|(description={escapedSiteId})(info={escapedSiteId})(company={escapedSiteId}){domainStr})");
                }
            }
            else if (isFetchedDirectory)
            {
                // A fetched directory is searched in memory from the source returned for filter
                // and recipientTypes. maxResults, uniqueIdFormat and selectedScope are not passed
                // here.
                objectSearcher = new CollectionSearcher(MultiSiteStore.Instance.Directories[siteId].GetSearchSource(filter, recipientTypes), "", 1000);
            }
            else
            {
                // Local users; non-default sites pass their id, while the default site passes an
                // empty string.
                objectSearcher = new LocalUsersSearcher(uniqueIdFormat, recipientTypes, filter, maxResults, isDefaultSite ? string.Empty : siteId);
            }
            // execute search query
            var results = objectSearcher.Search();
            
            // generate a ObjectSearchResult array
            var searcherResults = new List<ObjectSearchResult>();

            // Each found object becomes one ObjectSearchResult.
            foreach (var o in results)
            {
                // Type, id, display name and extra display text are copied.
                var s = new ObjectSearchResult(o.Type, o.Id, o.DisplayName, o.AdditionalDisplayInfo);
                // Added in search order.
                searcherResults.Add(s);
            }
            // Returns the converted results.
            return searcherResults;
        }

        /// <summary>
        /// Returns the sites on which the caller holds ShowSiteConfig. Holders of ManageAllSites
        /// see all of them through CheckSiteAuthorization's first step.
        /// </summary>
        public IEnumerable<Site> GetSites()
        {
            // Filled with the permitted sites.
            var ret = new List<Site>();

            // Errors are logged and rethrown.
            try
            {
                // Every configured site is tested.
                foreach (var site in MultiSiteStore.Instance.GetGlobalConfig().Sites)
                {
                    // The non-throwing check skips sites the caller may not see instead of failing
                    // the call.
                    if (CheckSiteAuthorization(SitePermission.ShowSiteConfig, site.Id, false))
                        ret.Add(site);
                }
            }
            catch (Exception ex)
            {
                // Logged with the "GetSites" prefix.
                Logger.Instance.WriteException(ex,
                    "GetSites: " + Resources.ERROR_GET_RULE);
                // Rethrown unchanged.
                throw;
            }

            // Returns only the permitted sites.
            return ret;
        }

        /// <summary>
        /// Returns analytics settings, workgroup flag and sites from the global configuration, plus
        /// the global security settings when asked, to callers holding ShowGlobalConfig.
        /// </summary>
        public GlobalConfig GetGlobalConfig(bool includeSecurity)
        {
            // Errors are logged and turned into FaultExceptions.
            try
            {
                // Throws a fault when the right is missing.
                CheckGlobalAuthorization(GlobalPermission.ShowGlobalConfig);

                // A new GlobalConfig is filled with the selected parts only.
                var ret = new GlobalConfig()
                          {
                              Analytics = MultiSiteStore.Instance.GetGlobalConfig().Analytics,
                              IsWorkgroup = MultiSiteStore.Instance.GetGlobalConfig().IsWorkgroup,
                              Sites = MultiSiteStore.Instance.GetGlobalConfig().Sites
                          };

                // Security settings are included only on request.
                if (includeSecurity)
                    ret.Security = MultiSiteStore.Instance.GetGlobalConfig().Security;

                // Returns the assembled object.
                return ret;
            }
            catch (Exception ex)
            {
                // Logged as an error.
                Logger.Instance.WriteException(ex, "GetGlobalConfig", EventSeverity.Error);
                // Rethrown as a FaultException with the message only.
                throw new FaultException(ex.Message);
            }

        }

        /// <summary>
        /// Saves the global configuration when the number of active sites fits the license, then
        /// notifies every client.
        /// </summary>
        public void SetGlobalConfig(GlobalConfig config)
        {
            // Errors are logged and turned into FaultExceptions.
            try
            {
                // Throws a fault unless the caller holds ModifyGlobalConfig.
                CheckGlobalAuthorization(GlobalPermission.ModifyGlobalConfig);

                // The site limit of the installed license, queried with a null feature.
                var limit = Licensing.Licensing.Instance.GetSiteLimitByFeature(null);

                // A limit of 5 rejects a configuration with 6 active sites; exactly 5 is accepted.
                // The message reaches the client through the catch below.
                if (config.GetActiveSitesCount() > limit)
                {
                    // The message states the license limit.
                    throw new FaultException($"Currently installed license is limited to {limit} active sites.", new FaultCode("LicensingFault"));
                }
                
                // Stored only after the limit check passes.
                MultiSiteStore.Instance.SetGlobalConfig(config);
                // Every subscribed client, the caller included, gets GlobalConfigurationChange.
                NotifyAll(true, NotificationType.GlobalConfigurationChange, "");
            }
            catch (Exception ex)
            {
                // Logged as an error.
                Logger.Instance.WriteException(ex, "SetGlobalConfig", EventSeverity.Error);
                // Rethrown as a FaultException with the message only.
                throw new FaultException(ex.Message);
            }
        }

        /// <summary>
        /// Saves the global security configuration for callers holding ModifyPermissions, then
        /// notifies every client.
        /// </summary>
        public void SetGlobalSecurity(GlobalSecurityConfiguration secConfig)
        {
            // Errors are logged and turned into FaultExceptions.
            try
            {
                // Throws a fault when the right is missing.
                CheckGlobalAuthorization(GlobalPermission.ModifyPermissions);
                // The new security settings are stored.
                MultiSiteStore.Instance.SetSecurityConfig(secConfig);
                // Sent to every client, the caller included.
                NotifyAll(true, NotificationType.GlobalConfigurationChange, "");
            }
            catch (Exception ex)
            {
                // Logged as an error.
                Logger.Instance.WriteException(ex, "SetGlobalSecurity", EventSeverity.Error);
                // Rethrown as a FaultException with the message only.
                throw new FaultException(ex.Message);
            }
        }
        /// <summary>
        /// Classifies an e-mail address as a mailbox or mail user using the site's sender domains,
        /// its fetched directory, or Active Directory, depending on the directory mode.
        /// </summary>
        public RecipientType GetUserType(string emailAddress, string siteId)
        {
            // Throws a fault unless the caller holds ShowSiteConfig.
            CheckSiteAuthorization(SitePermission.ShowSiteConfig, siteId);

            // Null for an unknown site id, in which case the domain test below gives MailUser.
            var config = MultiSiteStore.Instance.GetGlobalConfig().Sites.FirstOrDefault(s => s.Id == siteId);
            // The site's directory settings pick the branch.
            var directoryConfig = MultiSiteStore.Instance.Configs[siteId].GetSiteConfig().DirectoryConfig;

            // With no directory, the address's domain decides the type.
            if (directoryConfig.IsModeNone)
            {
                // An address without "@" is treated as a mail user.
                if (!emailAddress.Contains("@")) return RecipientType.MailUser;

                var domain = emailAddress.Split('@')[1];
                // A domain served by the site gives UserMailbox; any other domain gives MailUser.
                return config != null && config.IsFqdnInSite(domain) ? RecipientType.UserMailbox : RecipientType.MailUser;
            }

            // A fetched directory is searched for an item matching the address.
            if (directoryConfig.IsFetchedDirectory)
            {
                // An address without "@" is treated as a mail user.
                if (!emailAddress.Contains("@")) return RecipientType.MailUser;
                // The first matching directory item supplies the type.
                var item =
                    MultiSiteStore.Instance.Directories[siteId].GetItems()
                        .FirstOrDefault(u => u.IsMatching(emailAddress));
                // A matching item returns its own type.
                if (item != null) return item.RecipientType;
                // No match gives MailUser.
                return RecipientType.MailUser;
            }
            else
                return AdFunctions.GetObjectTypeByEmailAddress(emailAddress);
        }

        /// <summary>
        /// Returns the store's domain list for scope selection; the list does not depend on the
        /// site.
        /// </summary>
        public IEnumerable<string> GetSearchScopes(string siteId)
        {
            // An empty site id needs ShowGlobalConfig; otherwise ShowSiteConfig on the site.
            if (string.IsNullOrEmpty(siteId))
                CheckGlobalAuthorization(GlobalPermission.ShowGlobalConfig);
            else CheckSiteAuthorization(SitePermission.ShowSiteConfig, siteId);
            
            // The same list is returned for every site.
            return MultiSiteStore.Instance.DomainsList;
        }

        /// <summary>
        /// Gathers what an agent needs for every site it may read: site configs, rules for licensed
        /// Enrich sites, and directory groups for Enrich sites.
        /// </summary>
        public AgentData GetAgentData()
        {
            // Throws a fault unless the caller holds GetAgentData.
            CheckGlobalAuthorization(GlobalPermission.GetAgentData);
            // The quiet check decides whether per-site checks are skipped below.
            var viewAnySite = CheckGlobalAuthorization(GlobalPermission.GetAgentDataAllSites, false);

            // Sites and their data are added in matching order.
            var data = new AgentData();

            // OrderBy on a bool places false first, so non-default sites come before the default
            // one.
            foreach (var site in MultiSiteStore.Instance.GetGlobalConfig().Sites
                .OrderBy(s => s.IsDefault))
            {
                // Without the all-sites right, sites lacking ShowSiteConfig are skipped silently.
                if (!viewAnySite && !CheckSiteAuthorization(SitePermission.ShowSiteConfig, site.Id, false)) continue;
                
                // The site configuration the rules are attached to.
                var c = MultiSiteStore.Instance.Configs[site.Id].GetSiteConfig();

                // only retrieve rules for enabled sites
                if (_isBaseLicenseValidated && site.Status == SiteStatus.Enrich)
                {
                    // Rules are attached only with a valid base license and Enrich status;
                    // otherwise the config goes out with the rules it already had.
                    c.Rules = MultiSiteStore.Instance.Configs[site.Id].GetRules().ToList();
                }

                // The site data wraps the id and configuration and records whether the signature
                // service is enabled.
                var d = new AgentSiteData(site.Id, c)
                        {
                            SignatureServiceEnabled = c.SignatureServiceConfig.SignatureServiceEnabled,
                        };

                // only fetch directory for enabled sites
                if (site.Status == SiteStatus.Enrich)
                {                    
                    // Referenced groups are expanded only for Enrich sites.
                    d.Directory = GetAgentRelatedDirectory(d);
                }

                // Skipped sites appear in neither list, so Sites and SitesData stay aligned.
                data.Sites.Add(site);
                // Added in the same order as Sites.
                data.SitesData.Add(d);
            }

            // Returns the gathered data.
            return data;
        }

        /// <summary>
        /// Returns one site's agent data. Unlike GetAgentData, directory groups are expanded
        /// regardless of site status.
        /// </summary>
        public AgentSiteData GetAgentSiteData(string siteId)
        {
            // Throws a fault unless the caller holds GetAgentData.
            CheckGlobalAuthorization(GlobalPermission.GetAgentData);

            // The all-sites right skips the site check; otherwise ShowSiteConfig is required and
            // throws when missing.
            if (!CheckGlobalAuthorization(GlobalPermission.GetAgentDataAllSites, false))
                CheckSiteAuthorization(SitePermission.ShowSiteConfig, siteId);
            
            // The site configuration the rules are attached to.
            var c = MultiSiteStore.Instance.Configs[siteId].GetSiteConfig();

            // Rules are attached only with a valid base license; site status is not checked here.
            if (_isBaseLicenseValidated)
            {
                // The site's rules are listed into the configuration.
                c.Rules = MultiSiteStore.Instance.Configs[siteId].GetRules().ToList();
            }

            // Wraps the id and configuration.
            var d = new AgentSiteData(siteId, c);
            // Expanded groups for rules that reference them, if the directory is fetched.
            d.Directory = GetAgentRelatedDirectory(d);
            // Records whether the signature service is enabled.
            d.SignatureServiceEnabled = c.SignatureServiceConfig.SignatureServiceEnabled;

            // Returns the site data.
            return d;
        }

        #endregion

        #region Private methods

        // placeholder file used in place of an image, kept in the working folder
        private static string GetPlaceholderFileName(string fileName)
        {
            // Path.GetFileName drops any folder, so "img/banner.png" becomes "banner.png.tmp",
            // resolved against the process's current directory.
            return Path.GetFileName(fileName) + ".tmp";
        }
        
        /// <summary>
        /// Creates the site's signature-service client from the endpoint settings when no entry, or
        /// a null entry, exists, then initializes it. An existing client is reused with the
        /// endpoint it was built with.
        /// </summary>
        private static void InitializeSignatureServiceClientForSite(string siteId, UnifiedSignatureServiceConfig signatureServiceConfig)
        {
            // No entry yet: a client is created from the configured address and ports and added.
            if (!MultiSiteStore.Instance.SignatureServiceConnections.ContainsKey(siteId))
            {
                // instantiate another client
                MultiSiteStore.Instance.SignatureServiceConnections.Add(siteId, new XtraBannerSignatureClient(signatureServiceConfig.SignatureServiceEndpoint.UnifiedSignatureServiceAddress,
                                                                                       signatureServiceConfig.SignatureServiceEndpoint.UnifiedSignatureServicePort,
                                                                                       signatureServiceConfig.SignatureServiceEndpoint.UnifiedSignatureServiceFileTransferPort,
                                                                                       siteId));
            }
            // An entry stored as null is replaced the same way.
            if (MultiSiteStore.Instance.SignatureServiceConnections[siteId] == null)
            {
                // Built from the same endpoint settings as a new entry.
                MultiSiteStore.Instance.SignatureServiceConnections[siteId] = new XtraBannerSignatureClient(signatureServiceConfig.SignatureServiceEndpoint.UnifiedSignatureServiceAddress,
                                                                                                             signatureServiceConfig.SignatureServiceEndpoint.UnifiedSignatureServicePort,
                                                                                                             signatureServiceConfig.SignatureServiceEndpoint.UnifiedSignatureServiceFileTransferPort,
                                                                                                             siteId);
            }

            // Initialize runs on every call, including for an existing client.
            MultiSiteStore.Instance.SignatureServiceConnections[siteId].Initialize();
        }
        
        /// <summary>
        /// Builds, for sites with a fetched directory, a list of the groups that the site's rules
        /// reference. Each group lists its member addresses, so the agent can resolve group targets
        /// without directory access.
        /// </summary>
        private static List<DirectoryItem> GetAgentRelatedDirectory(AgentSiteData siteData)
        {
            // Stays empty when nothing applies.
            var ret = new List<DirectoryItem>();

            // Sites whose directory is not fetched get no groups.
            if (!siteData.DirectoryConfig.IsFetchedDirectory) return ret;
            // Only rules that reference groups matter.
            var rules = siteData.Rules.Where(r => r.HasGroupReferences());
            // No such rules: nothing to expand.
            if (!rules.Any()) return ret;
            // The site's fetched directory store.
            var store = MultiSiteStore.Instance.Directories[siteData.SiteId];

            // Distinct means a group referenced by several rules is expanded once.
            foreach (var item in rules.SelectMany(r => r.GetReferencedGroups()).Distinct())
            {
                // Looked up by SMTP address.
                var directoryItem = store.GetItems().FirstOrDefault(g => g.SmtpAddress == item);
                // A group missing from the directory is logged as a warning and left out.
                if (directoryItem == null)
                {
                    // Logged with the group address and site id.
                    Logger.Instance.WriteToLogFile($"{MethodBase.GetCurrentMethod().Name}: group '{item}' reffered by a rule in site '{siteData.SiteId}' could not be found in directory.", EventSeverity.Warning);
                    // The next group is processed.
                    continue;
                }
                // Members come back from the store keyed by the group's SMTP address.
                var groupMembers = store.GetGroupMembers(directoryItem.SmtpAddress);
                // Only the address and recipient type are copied; the display name is left empty.
                var tgt = new DirectoryItem() { DisplayName = "", RecipientType = directoryItem.RecipientType, SmtpAddress = directoryItem.SmtpAddress };
                // Each member is added with only its address and an Unknown recipient type.
                foreach (var member in groupMembers)
                    tgt.AddMember(new DirectoryItem() { DisplayName = "", RecipientType = RecipientType.Unknown, SmtpAddress = member });
                // Added once per found group.
                ret.Add(tgt);
            }

            // Returns the expanded groups.
            return ret;
        }

        // recomputes the cached rule statistics in the background
        private static void UpdateRuleStatsCache()
        {          
            // skip if already updating, don't do more frequently than configured, 
            if (_countersUpdateInProgress) return;
            // Returns when the last successful rebuild is less than _minimumCacheInterval seconds
            // old.
            if (_countersLastUpdated.AddSeconds(_minimumCacheInterval) > DateTime.UtcNow) return;
            // Set before queuing so a call arriving in the meantime sees a rebuild as already
            // running.
            _countersUpdateInProgress = true;
            // Captured because the pool thread has no current OperationContext; NotifyAll uses it
            // when sending StatisticsUpdate.
            var ctx = OperationContext.Current;

            // The rebuild runs on a pool thread; the caller does not wait for it.
            ThreadPool.QueueUserWorkItem(a =>
                                        {
                                            // Errors are logged and leave the previous cache in
                                            // place.
                                            try
                                            {
                                                // built aside and swapped in whole: readers index the cached dictionary meanwhile
                                                var cachedRuleStats = _cachedRuleStats == null
                                                    ? new Dictionary<string, List<CampaignStats>>()
                                                    : new Dictionary<string, List<CampaignStats>>(_cachedRuleStats);
                                                // Every configured site is recomputed. Sites removed
                                                // from the configuration keep their old entries,
                                                // since the copy starts from the previous
                                                // dictionary.
                                                foreach (var site in MultiSiteStore.Instance.GetGlobalConfig().Sites)
                                                {
                                                    // New sites get a key before assignment.
                                                    if (!cachedRuleStats.ContainsKey(site.Id))
                                                        cachedRuleStats.Add(site.Id, null);

                                                    // Each site's stats are computed for the id
                                                    // hierarchy of its current rules and materialized
                                                    // into a list.
                                                    cachedRuleStats[site.Id] = MultiSiteStore.Instance.Stats[site.Id].GetRuleStatsWithClicks(
                                                        MultiSiteStore.Instance.Configs[site.Id].GetRules().GetIdHierarchy()).ToList();
                                                }
                                                // One reference assignment publishes the whole new
                                                // dictionary to readers.
                                                _cachedRuleStats = cachedRuleStats;
                                                // Set only after success, so after a failure the
                                                // next call tries again at once.
                                                _countersLastUpdated = DateTime.UtcNow;
                                            }
                                            catch (Exception ex) when (!Debugger.IsAttached)
                                            {
                                                // Logged as an error under the method name.
                                                Logger.Instance.WriteException(ex, nameof(UpdateRuleStatsCache), EventSeverity.Error);
                                            }
                                            // Cleared whether the rebuild succeeded or failed.
                                            _countersUpdateInProgress = false;

                                            // Every client, the caller included, is told
                                            // statistics changed. With no current context and a
                                            // null ctx, NotifyAll sends nothing.
                                            NotifyAll(true, NotificationType.StatisticsUpdate, "", ctx);
                                        });
        }

        /// <summary>
        /// Validates a module's license for this service type and logs the status code; licensing
        /// errors are logged and rethrown.
        /// </summary>
        private static LicenseInfo ValidateLicense(string moduleName)
        {
            // Licensing errors are logged and rethrown.
            try
            {
                // Validated against this service type.
                var result = Licensing.Licensing.Instance.ValidateLicense(typeof (TransportRulesService), moduleName);
                // The status code is logged on each validation.
                Logger.Instance.WriteToLogFile("ValidateLicense LicenseStatusCode: " + result.LicenseStatusCode);
                // Returns the licensing result.
                return result;
            }
            catch (Exception ex)
            {
                // Logged under the "Licensing Error" label.
                Logger.Instance.WriteException(ex, "Licensing Error", EventSeverity.Error, true, true);
                // Rethrown to the caller.
                throw;
            }
        }

        // is the given computer inside the AD forest
        private static bool IsComputerInForest(string computerSamName)
        {
            // In workgroup mode every computer counts as inside the forest.
            if (MultiSiteStore.Instance.GetGlobalConfig().IsWorkgroup) return true;
            // No domain list: not inside.
            if (_allowedDomains == null) return false;
            // Empty domain list: not inside.
            if (_allowedDomains.Count == 0) return false;

            // A name that starts or ends with "@" or "\" is rejected, since it lacks either the
            // account or the domain part.
            if (computerSamName.EndsWith("@") || computerSamName.StartsWith("@")
                || computerSamName.EndsWith("\\") || computerSamName.StartsWith("\\"))
                return false;

            // An empty name is rejected.
            if (string.IsNullOrEmpty(computerSamName)) return false;
            // The name must contain "@" or "\" to carry a domain part at all.
            if (!(computerSamName.IndexOf("@", StringComparison.Ordinal) >= 0 ||
                  computerSamName.IndexOf("\\", StringComparison.Ordinal) >= 0))
                return false;

            // some userPrincipalName don't use the domain, just the username
            foreach (var domain in _allowedDomains)
            {
                // Replace removes every occurrence of the domain, ignoring case.
                // "pc01$@corp.example.com" with domain "corp.example.com" gives "pc01$@", which
                // ends with "@"; "CORP\PC01$" with domain "corp" gives "\pc01$", which starts with
                // "\". Both return true.
                var s = computerSamName.ToLower().Replace(domain.ToLower(), "");

                // if we have stripped the domain out and there's still a trailing @, or the first character is a backslash
                // then it is a user tied to the current forest

                if (s.EndsWith("@") || s.StartsWith("\\")) return true;
            }
            // No domain left a separator at the edge: the computer is treated as outside the
            // forest.
            return false;
        }

        // sets list of domains in forest allowed for clients
        private static void GetDomainsInForest()
        {
            // A new list on every call, so each construction replaces the previous domains.
            _allowedDomains = new List<string>();

            // Workgroup mode leaves the list empty.
            if (MultiSiteStore.Instance.GetGlobalConfig().IsWorkgroup) return;

            // Domains come from the forest query in AdFunctions.
            _allowedDomains.AddRange(AdFunctions.GetDomainsInForest());
        }

        private static bool CheckLocalAuthorization(bool throwFaultExceptions = true)
        {
            // Read from the transport properties of the incoming message.
            var prop = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            // Compared as literal strings, so only these two loopback forms pass.
            if (prop.Address != "127.0.0.1" && prop.Address != "::1")
            {
                // The message names the rejected address.
                var msg = string.Format("Authorization Failure: the IP address {0} is not authorized to perform this action.", prop.Address);
                // Logged as a warning when a fault follows, otherwise as information.
                Logger.Instance.WriteToLogFile(msg, throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions) throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // Loopback callers pass.
            return true;

        }

        /// <summary>
        /// Evaluates whether the current user has the specified permission.
        /// </summary>
        /// <param name="permission">The permission to check for.</param>
        /// <param name="throwFaultExceptions">Optional: whether to throw an exception in case of failure.</param>
        /// <param name="bypassSubscriptionCheck">Optional: whether to bypass the check for a connected client (useful for unit testing)</param>
        /// <returns>True if the user has been granted the given permission, False otherwise.</returns>
        private static bool CheckSiteAuthorization(SitePermission permission, string siteId, bool throwFaultExceptions = true, bool bypassSubscriptionCheck = false)
        {
            // Holders of global ManageAllSites pass every site check. That quiet global check
            // already applies its own subscription and forest steps.
            if (CheckGlobalAuthorization(GlobalPermission.ManageAllSites, false)) return true;
            // The identity comes from the service security context, or the anonymous identity when
            // there is none.
            var currentUser = new WindowsPrincipal(ServiceSecurityContext.Current?.WindowsIdentity ?? WindowsIdentity.GetAnonymous());

            // Transport-level endpoint details of the incoming message.
            var prop =
                OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as
                RemoteEndpointMessageProperty;
            // Loopback literals only, as in CheckLocalAuthorization.
            var isLocal = prop.Address == "127.0.0.1" || prop.Address == "::1";
            // Each check is logged with site, user and address.
            Logger.Instance.WriteToLogFile(
                $"Checking site authorization for site [{siteId}] user [{currentUser.Identity.Name}] from {prop.Address} ({(isLocal ? "local" : "remote")})");

            // When the setting allows it, local callers skip the group, subscription and forest
            // steps.
            if (isLocal && Settings.Default.IsLocalConnectionsBypassAuthorization)
                return true;

            // if this is some system account used by an app pool or a service and we don't require authentication, allow them in
            if (currentUser.Identity.Name.EndsWith("$") &&
                !MultiSiteStore.Instance.GetGlobalConfig().Security.RequireAgentsAuth)
            {
                // Account names ending in "$" pass when the global security settings do not
                // require agent authentication.
                return true;
            }
            // find members of groups allowed to perform this operation
            var authorizedUsers = MultiSiteStore.Instance
                .Configs[siteId].GetSecurityConfiguration()
                .Groups.Where(g => g.Permissions.Contains(permission))
                .SelectMany(g => g.Members);

            // Becomes true at the first matching member.
            var authorized = false;
            // Members of any site group granting the permission qualify.
            foreach (var su in authorizedUsers)
            {
                // Tested through IsCurrentUserMemberOf.
                if (IsCurrentUserMemberOf(su))
                {
                    // authorized, continue
                    authorized = true;
                    // One match is enough.
                    break;
                }
            }

            // No matching member: denied.
            if (!authorized)
            {
                // not authorized, return false
                var msg =
                    string.Format(
                        "Authorization Failure: the user {0} is not authorized to perform this action. \nA \"{1}\" permission is required for performing this action.",
                        currentUser.Identity.Name, permission.FriendlyName());
                // Logged as a warning when a fault follows, otherwise as information.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // Subscribe passes true here, since its caller is not yet in the list.
            if (bypassSubscriptionCheck) return true;

            // only allow authenticated sessions (but watch out from "trust" from the banner sweeper side,
            // because it might not be subscribed, yet could be trusted because rule lookups have higher
            // priority than connection setups
            if (Subscribers == null || Subscribers.Count == 0)
            {
                // An empty list means the caller cannot be subscribed.
                var msg =
                    string.Format(
                        "Authorization Failure: user [{0}] is not in the subscription list.",
                        currentUser.Identity.Name);
                // Logged at the same severity rule as above.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // This session's callback channel.
            var currentCallback = OperationContext.Current.GetCallbackChannel<ITransportRulesCallback>();
            // Filled by the search under the lock.
            ClientInfo subscriber;
            // Found by reference equality with the callback stored at Subscribe.
            lock (Subscribers) subscriber = Subscribers.Find(s => (s.Callback == currentCallback));
            // A session that never subscribed is denied.
            if (subscriber == null)
            {
                // The message names the current user.
                var msg =
                    string.Format(
                        "Authorization Failure: user [{0}] is not in the subscription list.",
                        currentUser.Identity.Name);
                // Logged at the same severity rule as above.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // prevent machines not in forest from connecting
            if (subscriber.ClientType == ClientType.Agent && !IsComputerInForest(subscriber.UserName))
            {
                // Only Agent clients face the forest test, which uses the user name recorded at
                // Subscribe; the message shows the current identity's name.
                var msg =
                    string.Format(
                        "Authorization Failure: computer [{0}] is not in the active forest.",
                        currentUser.Identity.Name);
                // Logged at the same severity rule as above.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // All steps passed.
            return true;

        }

        /// <summary>
        /// Runs the same sequence as CheckSiteAuthorization against the global security groups:
        /// loopback bypass, "$" accounts, group membership, subscription, forest. It has no
        /// ManageAllSites shortcut.
        /// </summary>
        private static bool CheckGlobalAuthorization(GlobalPermission permission, bool throwFaultExceptions = true, bool bypassSubscriptionCheck = false)
        {
            // The identity comes from the service security context, or the anonymous identity when
            // there is none.
            var currentUser = new WindowsPrincipal(ServiceSecurityContext.Current?.WindowsIdentity ?? WindowsIdentity.GetAnonymous());

            // Transport-level endpoint details of the incoming message.
            var prop =
                OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as
                    RemoteEndpointMessageProperty;
            // Loopback literals only.
            var isLocal = prop.Address == "127.0.0.1" || prop.Address == "::1";
            // Each check is logged with user and address.
            Logger.Instance.WriteToLogFile(
                $"Checking global authorization for user [{currentUser.Identity.Name}] from {prop.Address} ({(isLocal ? "local" : "remote")})");

            // Local callers bypass when the setting allows it.
            if (isLocal && Settings.Default.IsLocalConnectionsBypassAuthorization)
                return true;

            // if this is some system account used by an app pool or a service and we don't require authentication, allow them in
            var sec = MultiSiteStore.Instance.GetGlobalConfig().Security;

            // Accounts ending in "$" pass unless agent authentication is required.
            if (!sec.RequireAgentsAuth && currentUser.Identity.Name.EndsWith("$"))
            {
                // Such accounts skip the remaining steps.
                return true;
            }
            // Any stops at the first global group member that matches the caller.
            if (!sec.Groups.Where(g => g.Permissions.Contains(permission))
                    .SelectMany(g => g.Members)
                    .Any(member => IsCurrentUserMemberOf(member)))
            {
                // not authorized, return false
                var msg =
                    string.Format(
                        "Global authorization Failure: the user {0} is not authorized to perform this action. \nA \"{1}\" permission is required for performing this action.",
                        currentUser.Identity.Name, permission.FriendlyName());
                // Logged as a warning when a fault follows, otherwise as information.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // Used by Subscribe, whose caller is not yet listed.
            if (bypassSubscriptionCheck) return true;

            // only allow authenticated sessions (but watch out from "trust" from the banner sweeper side,
            // because it might not be subscribed, yet could be trusted because rule lookups have higher
            // priority than connection setups
            if (Subscribers == null || Subscribers.Count == 0)
            {
                // An empty list means the caller cannot be subscribed.
                var msg =
                    string.Format(
                        "Global authorization Failure: user [{0}] is not in the subscription list.",
                        currentUser.Identity.Name);
                // Logged at the same severity rule as above.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // This session's callback channel.
            var currentCallback = OperationContext.Current.GetCallbackChannel<ITransportRulesCallback>();
            // Filled by the search under the lock.
            ClientInfo subscriber;
            // Found by reference equality with the callback stored at Subscribe.
            lock (Subscribers) subscriber = Subscribers.Find(s => (s.Callback == currentCallback));
            // A session that never subscribed is denied.
            if (subscriber == null)
            {
                // The message names the current user.
                var msg =
                    string.Format(
                        "Global authorization Failure: user [{0}] is not in the subscription list.",
                        currentUser.Identity.Name);
                // Logged at the same severity rule as above.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // prevent machines not in forest from connecting
            if (subscriber.ClientType == ClientType.Agent && !IsComputerInForest(subscriber.UserName))
            {
                // Only Agent clients face the forest test, using the user name recorded at
                // Subscribe.
                var msg =
                    string.Format(
                        "Global authorization Failure: computer [{0}] is not in the active forest.",
                        currentUser.Identity.Name);
                // Logged at the same severity rule as above.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // All steps passed.
            return true;

        }

        /// <summary>
        /// Evaluates whether the current user has the specified permission.
        /// </summary>
        /// <param name="permission">The permission to check for.</param>
        /// <param name="throwFaultExceptions">Optional: whether to throw an exception in case of failure.</param>
        /// <param name="bypassSubscriptionCheck">Optional: whether to bypass the check for a connected client (useful for unit testing)</param>
        /// <returns>True if the user has been granted the given permission, False otherwise.</returns>
        private static bool CheckRuleAuthorization(RulePermission permission, string siteId, IEnumerable<Guid> ruleIds, bool throwFaultExceptions = true, bool bypassSubscriptionCheck = false)
        {
            // The identity comes from the service security context, or the anonymous identity when
            // there is none.
            var currentUser = new WindowsPrincipal(ServiceSecurityContext.Current?.WindowsIdentity ?? WindowsIdentity.GetAnonymous());

            // Transport-level endpoint details of the incoming message.
            var prop =
                OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as
                    RemoteEndpointMessageProperty;
            // Loopback literals only.
            var isLocal = prop.Address == "127.0.0.1" || prop.Address == "::1";
            // The log lists every rule id being checked.
            Logger.Instance.WriteToLogFile(
                $"Checking rule authorization for site [{siteId}] rules [{string.Join(",", ruleIds)}] user [{currentUser.Identity.Name}] from {prop.Address} ({(isLocal ? "local" : "remote")})");

            // Local callers bypass when the setting allows it.
            if (isLocal && Settings.Default.IsLocalConnectionsBypassAuthorization)
                return true;

            // if this is some system account used by an app pool or a service and we don't require authentication, allow them in
            if (currentUser.Identity.Name.EndsWith("$") &&
                !MultiSiteStore.Instance.GetGlobalConfig().Security.RequireAgentsAuth)
            {
                // Accounts ending in "$" pass unless agent authentication is required.
                return true;
            }
            // find members of groups allowed to perform this operation
            var permittedUsers = MultiSiteStore.Instance
                .Configs[siteId].GetSecurityConfiguration()
                .RuleGroups.Where(g => ruleIds.Contains(g.RuleId) && g.Permissions.Contains(permission))
                .SelectMany(g => g.Members);

            // Becomes true at the first matching member.
            var authorized = false;
            // Members of the qualifying rule groups are tested in turn.
            foreach (var su in permittedUsers)
            {
                // Tested through IsCurrentUserMemberOf.
                if (IsCurrentUserMemberOf(su))
                {
                    // authorized, continue
                    authorized = true;
                    // One match is enough.
                    break;
                }
            }
            // No qualifying member: denied.
            if (!authorized)
            {
                // not authorized, return false
                var msg =
                    string.Format(
                        "Authorization Failure: the user {0} is not authorized to perform this action. \nA \"{1}\" permission is required for performing this action.",
                        currentUser.Identity.Name, Common.EnumExtensions.GetEnumDescription(permission));
                // Logged as a warning when a fault follows, otherwise as information.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }


            // Skips the subscription and forest steps when asked.
            if (bypassSubscriptionCheck) return true;

            // only allow authenticated sessions (but watch out from "trust" from the banner sweeper side,
            // because it might not be subscribed, yet could be trusted because rule lookups have higher
            // priority than connection setups
            if (Subscribers == null || Subscribers.Count == 0)
            {
                // An empty list means the caller cannot be subscribed.
                var msg =
                    string.Format(
                        "Authorization Failure: user [{0}] is not in the subscription list.",
                        currentUser.Identity.Name);
                // Logged at the same severity rule as above.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // This session's callback channel.
            var currentCallback = OperationContext.Current.GetCallbackChannel<ITransportRulesCallback>();
            // Filled by the search under the lock.
            ClientInfo subscriber;
            // Found by reference equality with the stored callback.
            lock (Subscribers) subscriber = Subscribers.Find(s => (s.Callback == currentCallback));
            // A session that never subscribed is denied.
            if (subscriber == null)
            {
                // The message names the current user.
                var msg =
                    string.Format(
                        "Authorization Failure: user [{0}] is not in the subscription list.",
                        currentUser.Identity.Name);
                // Logged at the same severity rule as above.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // prevent machines not in forest from connecting
            if (subscriber.ClientType == ClientType.Agent && !IsComputerInForest(subscriber.UserName))
            {
                // Only Agent clients face the forest test.
                var msg =
                    string.Format(
                        "Authorization Failure: computer [{0}] is not in the active forest.",
                        currentUser.Identity.Name);
                // Logged at the same severity rule as above.
                Logger.Instance.WriteToLogFile(msg,
                    throwFaultExceptions ? EventSeverity.Warning : EventSeverity.Information);
                // Throws with the AuthorizationFault code.
                if (throwFaultExceptions)
                    throw new FaultException(msg, new FaultCode("AuthorizationFault"));
                // Returned only when throwFaultExceptions is false.
                return false;
            }

            // All steps passed.
            return true;

        }
        
        /// <summary>
        /// Refuses clients older than 3.1 when the site holds rules with wildcard domains. An empty
        /// site id always passes.
        /// </summary>
        private static bool CheckVersionCompatibility(string siteId, bool throwFaultExceptions = true)
        {
            // No site means no rules to inspect.
            if (string.IsNullOrEmpty(siteId))
                return true;

            // This session's callback identifies the subscriber.
            var callback = OperationContext.Current.GetCallbackChannel<ITransportRulesCallback>();
            // Filled by the search under the lock.
            ClientInfo subscriber;
            // The subscriber list is read under its lock.
            lock (Subscribers)
                subscriber = Subscribers.FirstOrDefault(
                    s => s.Callback == callback);
            // An unsubscribed caller, or one with no version, gets false without a fault, whatever
            // throwFaultExceptions says.
            if (subscriber?.Version == null)
            {
                // Returned in place of a fault.
                return false;
            }
            // The version recorded at Subscribe.
            var subscriberVersion = subscriber.Version; // we need to have the subscriber info

            // older clients can't handle rules with wildcard domains
            var minVersion = new Version(3, 1, 0, 0);
            if (subscriberVersion < minVersion)
            {
                // Only a rule with wildcard domains makes an old client incompatible.
                if (MultiSiteStore.Instance.Configs[siteId].GetRules().Any(r => r.HasWildcardDomains()))
                {
                    // The quiet mode reports false.
                    if (!throwFaultExceptions) return false;
                    // The fault names the minimum version and carries the CompatibilityFault code.
                    throw new FaultException(string.Format(Resources.ERROR_INCOMPATIBLE_CLIENT, minVersion), new FaultCode("CompatibilityFault"));
                }
            }
            // Compatible, or no wildcard rules present.
            return true;
        }
        
        /// <summary>
        /// Sends a notification over the callback of each open subscriber in the site, or of every
        /// subscriber when siteId is empty. When notifyCaller is false, the requesting client is
        /// skipped.
        /// </summary>
        private static void NotifyAll(bool notifyCaller, NotificationType notificationType, string siteId, OperationContext ctx = null)
        {
            // Prefers the current request context and falls back to ctx on worker threads.
            var context = OperationContext.Current ?? ctx;
            // Without any context nothing is sent.
            if (context == null) return;

            // -1 means no caller is excluded.
            var currentHashCode = -1;
            // The caller's identity is needed only when it should be skipped.
            if (!notifyCaller)
            {
                // Failing to read the caller's callback is logged, and everyone gets notified.
                try
                {
                    // The caller's callback channel from the chosen context.
                    var currentCallback = context.GetCallbackChannel<ITransportRulesCallback>();
                    // The caller is recognized by its callback's hash code, compared with each
                    // subscriber's below.
                    currentHashCode = currentCallback.GetHashCode();
                }
                catch (Exception ex)
                {
                    // Logged as an error; currentHashCode stays -1.
                    Logger.Instance.WriteException(ex, MethodBase.GetCurrentMethod().Name, EventSeverity.Error);
                }
            }

            // remove closed connections first (if any)
            RemoveClosedConnections();

            // the clients are called on a copy of the list, outside its lock
            List<ClientInfo> subscribers;
            // Copied under the lock so the callbacks run without holding it.
            lock (Subscribers) subscribers = Subscribers.ToList();
            // Each copied subscriber is handled in turn.
            subscribers.ForEach(delegate(ClientInfo clientInfo)
                                {
                                    // The subscriber's stored callback.
                                    var currentCallback = clientInfo.Callback;
                                    // Channels that are not open are skipped.
                                    if (((ICommunicationObject)currentCallback).State != CommunicationState.Opened)
                                        return;

                                    // Decided from siteId and the client's site list.
                                    bool notifyClient;
                                    // An empty site id reaches every client; otherwise the
                                    // client's site list must include the site.
                                    if (string.IsNullOrEmpty(siteId))
                                        notifyClient = true;
                                    else if (clientInfo.IsInSite(siteId))
                                        notifyClient = true;
                                    else notifyClient = false;

                                    // Clients outside the site are skipped.
                                    if (!notifyClient) return;

                                    // Sent when the caller should hear it too, when no caller is
                                    // known, or when this is another client.
                                    if (notifyCaller || currentHashCode == -1 ||
                                        currentCallback.GetHashCode() != currentHashCode)
                                    {
                                        // Only ObjectDisposedException is handled here.
                                        try
                                        {
                                            // The notification type and site id are passed to the
                                            // client's callback.
                                            currentCallback.NotifyUpdate(notificationType, siteId);
                                        }
                                        catch (ObjectDisposedException)
                                        {
                                            // Mono: the channel of a client gone without unsubscribing still reads Opened; aborting it drops the subscriber
                                            ((ICommunicationObject)currentCallback).Abort();
                                            // The aborted channel is no longer open, so the next
                                            // RemoveClosedConnections drops it.
                                            return;
                                        }
                                        // Each delivered notification is logged with the
                                        // recipient.
                                        Logger.Instance.WriteToLogFile($"{nameof(NotifyAll)}: sent notification of type {notificationType} for site [{siteId}] to {clientInfo.ClientType}: {clientInfo.HostName} / {clientInfo.UserName}");
                                    }
                                });
        }

        /// <summary>
        /// Removes the closed connections from the subscribers list.
        /// </summary>
        private static void RemoveClosedConnections()
        {
            // The whole scan and removal run under the lock.
            lock (Subscribers)
            {
                // Collected first because the list cannot change while ForEach runs over it.
                var removeList = new List<ClientInfo>();
                // Each subscriber's channel state is checked.
                Subscribers.ForEach(delegate(ClientInfo clientInfo)
                                    {
                                        // Any state other than Opened marks the subscriber for
                                        // removal.
                                        if (((ICommunicationObject)clientInfo.Callback).State != CommunicationState.Opened)
                                        {
                                            // Marked for removal after the scan.
                                            removeList.Add(clientInfo);
                                            // Each removal is logged with client type and host.
                                            Logger.Instance.WriteToLogFile("RemoveClosedConnections: removed stale subscriber " +
                                                           clientInfo.ClientType + ":" + clientInfo.HostName);
                                        }
                                    });
                // now remove the closed connections
                foreach (var c in removeList)
                    Subscribers.Remove(c);
            }
        }

        /// <summary>
        /// Determines whether the current user is the member of the given security group.
        /// </summary>
        /// <param name="member">The group to check membership for.</param>
        /// <returns></returns>
        private static bool IsCurrentUserMemberOf(SecurityMember member)
        {
            // The identity comes from the service security context, or the anonymous identity when
            // there is none.
            var currentUser = new WindowsPrincipal(ServiceSecurityContext.Current?.WindowsIdentity ?? WindowsIdentity.GetAnonymous());
            // The member type selects how the name is tested.
            switch (member.Type)
            {
                // A user entry is tested with the same role test as groups.
                case MemberType.User:
                // Groups are tested by name.
                case MemberType.Group:
                // Directory groups are tested the same way.
                case MemberType.DirectoryGroup:
                    // The name is tested through the principal's role check.
                    if (currentUser.IsInRole(member.Name))
                        return true;
                    // No match for this entry.
                    break;
                // Built-in groups are mapped to Windows built-in roles.
                case MemberType.BuiltInGroup:
                    // Only "ADMINS" and "USERS" are recognized; any other built-in name never
                    // matches.
                    if (member.Name=="ADMINS" && currentUser.IsInRole(WindowsBuiltInRole.Administrator))
                        return true;
                    // "USERS" maps to the built-in Users role.
                    if (member.Name == "USERS" && currentUser.IsInRole(WindowsBuiltInRole.User))
                        return true;
                    // No match for this entry.
                    break;
            }
            // Unknown member types never match.
            return false;
        }

        /// <summary>
        /// Escapes the special characters of a value used inside an LDAP search filter.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty values come back unchanged.
            if (string.IsNullOrEmpty(value)) return value;

            // Receives the escaped characters.
            var builder = new StringBuilder();
            // Each character is replaced by a backslash and two hex digits of its code, or copied
            // as is. "site*(1)" becomes "site\2a\281\29".
            foreach (var ch in value)
            {
                // The five characters with special meaning in a filter value are escaped.
                switch (ch)
                {
                    // The backslash is handled like the other four special characters.
                    case '\\': builder.Append("\\5c"); break;
                    // A literal "*" would otherwise act as a wildcard.
                    case '*': builder.Append("\\2a"); break;
                    // A literal "(" would otherwise open a filter clause.
                    case '(': builder.Append("\\28"); break;
                    // A literal ")" would otherwise close a filter clause.
                    case ')': builder.Append("\\29"); break;
                    // The null character is escaped as well.
                    case '\0': builder.Append("\\00"); break;
                    // All other characters are copied.
                    default: builder.Append(ch); break;
                }
            }
            // Returns the escaped value.
            return builder.ToString();
        }

        #endregion        
        
    }
}
