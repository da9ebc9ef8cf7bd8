/*
 * Keeps one process-wide store that loads or creates the global configuration and gives each site
 * its own folder, config store, statistics store and directory store, all keyed by site id. On
 * first access to Instance, the constructor reads the global XML if it exists and builds the
 * pattern detection rules. Otherwise it starts a new configuration: it imports a legacy file into
 * the default site folder when it can, checks for a computer domain, adds a default site and
 * writes the global XML. Every site is then provisioned, and the domain list is read only outside
 * workgroup mode. SetGlobalConfig merges incoming sites and saves, and SetPatternDetectionRules
 * rebuilds per-site rule lists from a global JSON file merged with optional per-site files.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using LordeTro.Shared.Domain.ActiveDirectory;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.PatternDetection;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.Common.Models.Signatures;
using LordeTro.XtraBanner.CpServiceLib.Interfaces;
using LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig;
using LordeTro.XtraBanner.CpServiceLib.Properties;
using LordeTro.XtraBanner.CpServiceLib.Signatures;

namespace LordeTro.XtraBanner.CpServiceLib.Models
{
    internal sealed class MultiSiteStore
    {
        /// <summary>
        /// Subfolder name used both under the base path, where legacy images are found, and under
        /// each site folder.
        /// </summary>
        private const string ImagesFolderName = "images";

        /// <summary>
        /// Subfolder name used like ImagesFolderName; GetGoogleKeysPath appends it to a site
        /// folder.
        /// </summary>
        private const string GoogleKeysFolderName = "GoogleKeys";

        /// <summary>
        /// Volatile so that the unlocked null check in Instance reads the reference written under
        /// the lock instead of a cached value.
        /// </summary>
        private static volatile MultiSiteStore _instance;

        private readonly string _basePath;

        /// <summary>
        /// Keyed by Site.Id; ProvisionSite fills it with Add, so provisioning the same id twice
        /// throws ArgumentException.
        /// </summary>
        private readonly Dictionary<string, IConfigStore> _configs;

        private readonly Dictionary<string, DataSourceCache> _dataSources;

        private readonly Dictionary<string, IDirectoryStore> _dirs;

        /// <summary>
        /// Set only when the configuration is not in workgroup mode, so it stays null otherwise.
        /// </summary>
        private readonly IEnumerable<string> _domainsList;

        private readonly GlobalConfig _global;

        /// <summary>
        /// Shared by LoadGlobalConfigFromFile and SaveConfigurationDataToFile so the file is read
        /// and written with the same GlobalConfig shape.
        /// </summary>
        private readonly XmlSerializer _serializer;

        private readonly Dictionary<string, List<XtraBannerSignature>> _signatures;

        private readonly Dictionary<string, XtraBannerSignatureClient> _signatureServiceConnections;

        /// <summary>
        /// Not readonly because SetPatternDetectionRules replaces the whole dictionary on each
        /// call; it is null until that method first runs.
        /// </summary>
        private Dictionary<string, List<PatternDetectionRule>> _patternDectectionRules;

        private readonly Dictionary<string, IStatsStore> _stats;

        private readonly string _xmlFilePath;

        private readonly string _patternDetectionFilePath;

        /// <summary>
        /// Lock object guarding the one-time construction in Instance.
        /// </summary>
        private static object _syncRoot = new Object();

        /// <summary>
        /// Private so that Instance, which runs this at most once per successful construction, is
        /// the only way to build the store.
        /// </summary>
        private MultiSiteStore()
        {
            _configs = new Dictionary<string, IConfigStore>();
            _stats = new Dictionary<string, IStatsStore>();
            _dirs = new Dictionary<string, IDirectoryStore>();
            _signatureServiceConnections = new Dictionary<string, XtraBannerSignatureClient>();
            _signatures = new Dictionary<string, List<XtraBannerSignature>>();
            _dataSources = new Dictionary<string, DataSourceCache>();
            _global = new GlobalConfig();
            _serializer = new XmlSerializer(typeof (GlobalConfig));
            // The data folder comes from the host's configuration; empty keeps the common application data folder.
            _basePath = Path.Combine(string.IsNullOrEmpty(Settings.Default.DataFolder) ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) : Settings.Default.DataFolder,
                        "Northwind Labs") + Path.DirectorySeparatorChar;
            // _basePath ends with a separator, so the plain concatenations that build the two
            // global file paths land inside this folder.
            if (!Directory.Exists(_basePath))
            {
                Directory.CreateDirectory(_basePath);
            }
            _xmlFilePath = _basePath + Resources.CONFIGURATION_GLOBAL_XML_FILE;
            _patternDetectionFilePath = _basePath + Resources.CONFIGURATION_GLOBAL_PATTERNDETECTION_FILE;
            // When the global XML exists, a malformed or unreadable file makes
            // LoadGlobalConfigFromFile rethrow, and construction fails.
            if (File.Exists(_xmlFilePath))
            {
                Logger.Instance.WriteToLogFile("MultiSiteStore: loading global configuration from file.",
                                               EventSeverity.Debug);
                _global = LoadGlobalConfigFromFile();
                // Rules are only built in this branch; on a first run PatternDetectionRules stays
                // null until SetPatternDetectionRules is called again.
                SetPatternDetectionRules();
            }
            else
            {
                // The default configuration is kept unless the legacy import below returns a
                // non-null result.
                _global = new GlobalConfig(true);
                string legacyConfigFile = Path.Combine(_basePath, Resources.CONFIGURATION_SITE_LEGACY_XML_FILE);
                if (File.Exists(legacyConfigFile))
                {
                    string message = string.Format("MultiSiteStore: Legacy configuration file {0} was found, importing...",
                                                   legacyConfigFile);
                    Logger.Instance.WriteToLogFile(message, EventSeverity.Information);
                    Logger.Instance.WriteToEventViewer(message, EventSeverity.Information, 1);
                    // Returns null when the legacy file cannot be read or parsed, which the next
                    // check turns into a warning.
                    GlobalConfig oldGlobalConfig = LoadLegacyConfigFile(legacyConfigFile);

                    if (oldGlobalConfig == null)
                    {
                        Logger.Instance.WriteToLogFile(
                            string.Format(
                                "MultiSiteStore: Legacy configuration could not be imported from {0}. Creating default global configuration.",
                                legacyConfigFile), EventSeverity.Warning);
                    }
                    else
                    {
                        _global = oldGlobalConfig;
                        Logger.Instance.WriteToLogFile(
                            string.Format("MultiSiteStore: Global configuration successfully imported from legacy file {0}.",
                                          legacyConfigFile), EventSeverity.Information);

                        // Legacy data is copied into the folder for Site.DefaultSiteId, created
                        // here if needed.
                        string destinationPath = GetSiteFolderPath(Site.DefaultSiteId);
                        string destinationLegacyConfigFile = Path.Combine(destinationPath, Resources.CONFIGURATION_SITE_LEGACY_XML_FILE);

                        if (!Directory.Exists(destinationPath))
                        {
                            Directory.CreateDirectory(destinationPath);
                        }

                        // File.Copy overwrites the destination if it already exists, for example
                        // when an earlier import copied the files but the global XML was never
                        // written.
                        File.Copy(legacyConfigFile, destinationLegacyConfigFile, true);

                        // The statistics file is copied with overwrite, and only when it exists.
                        string oldStatFilePath = Path.Combine(_basePath, "Banners.Stats.sdf");

                        if (File.Exists(oldStatFilePath))
                        {
                            File.Copy(oldStatFilePath, Path.Combine(destinationPath, "Banners.Stats.sdf"), true);
                        }

                        // Legacy files and folders are copied, not moved, so the originals stay
                        // under the base path.
                        string oldImagesFolder = Path.Combine(_basePath, ImagesFolderName);

                        if (Directory.Exists(oldImagesFolder))
                        {
                            FileIo.CopyFolder(oldImagesFolder, Path.Combine(destinationPath, ImagesFolderName), false, true);
                        }

                        string oldGoogleKeysFolder = Path.Combine(_basePath, GoogleKeysFolderName);

                        if (Directory.Exists(oldGoogleKeysFolder))
                        {
                            FileIo.CopyFolder(oldGoogleKeysFolder, Path.Combine(destinationPath, GoogleKeysFolderName), false, true);
                        }
                    }
                }
                // GetComputerDomain throws when the machine is not joined to a domain; any
                // exception here sets workgroup mode. A loaded configuration skips this check and
                // keeps its saved IsWorkgroup value.
                try
                {
                    Domain.GetComputerDomain();
                }
                catch (Exception)
                {
                    Logger.Instance.WriteToLogFile("MultiSiteStore: Computer domain could not be determined, assuming Workgroup mode.", EventSeverity.Information);
                    _global.IsWorkgroup = true;
                }

                Logger.Instance.WriteToLogFile("MultiSiteStore: creating new default site...", EventSeverity.Information);
                // The new default site is added whether or not a legacy configuration was imported
                // above.
                Site newSite = new Site(true);
                newSite.IsDefault = true;
                _global.Sites.Add(newSite);
                Logger.Instance.WriteToLogFile("MultiSiteStore: saving new global configuration to file.", EventSeverity.Information);
                // Writing the file now means the next start takes the load branch instead of
                // recreating the configuration.
                SaveConfigurationDataToFile(_global);
            }
            // Each site gets its stores here; duplicate site ids in the configuration would make
            // the Add calls in ProvisionSite throw.
            foreach (Site site in _global.Sites)
            {
                ProvisionSite(site);
            }
            // The domain list is only queried when the machine is treated as domain-joined.
            if (!_global.IsWorkgroup)
            {
                _domainsList = AdFunctions.GetDomainAndSubs();
            }
        }

        /// <summary>
        /// Double-checked locking: the first caller runs the constructor with all its file and
        /// directory work. If the constructor throws, _instance stays null and the next access
        /// tries again.
        /// </summary>
        public static MultiSiteStore Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new MultiSiteStore();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers affect every user of the store.
        /// </summary>
        public Dictionary<string, IConfigStore> Configs
        {
            get { return _configs; }
        }

        public Dictionary<string, IStatsStore> Stats
        {
            get { return _stats; }
        }

        public Dictionary<string, IDirectoryStore> Directories
        {
            get { return _dirs; }
        }

        public Dictionary<string, DataSourceCache> DataSources
        {
            get { return _dataSources; }
        }

        /// <summary>
        /// Null until SetPatternDetectionRules has run; afterwards it holds only sites that were
        /// present at that call.
        /// </summary>
        public Dictionary<string, List<PatternDetectionRule>> PatternDetectionRules
        {
            get { return _patternDectectionRules; }
        }

        public Dictionary<string, XtraBannerSignatureClient> SignatureServiceConnections
        {
            get { return _signatureServiceConnections; }
        }

        public Dictionary<string, List<XtraBannerSignature>> Signatures
        {
            get { return _signatures; }
        }

        /// <summary>
        /// Null in workgroup mode because the constructor only fills it for domain-joined
        /// configurations.
        /// </summary>
        public IEnumerable<string> DomainsList
        {
            get { return _domainsList; }
        }

        /// <summary>
        /// Returns the live object, not a copy; changes made through it are only written to disk
        /// when a setter saves.
        /// </summary>
        public GlobalConfig GetGlobalConfig()
        {
            return _global;
        }

        /// <summary>
        /// Merges by site id: Analytics and IsWorkgroup are overwritten and Security is left as it
        /// is. Unknown sites are provisioned and added, known sites get four fields copied, and
        /// sites missing from config are dropped from the config and stats dictionaries. Pattern
        /// detection rules are not rebuilt here.
        /// </summary>
        public void SetGlobalConfig(GlobalConfig config)
        {
            _global.Analytics = config.Analytics;
            _global.IsWorkgroup = config.IsWorkgroup;

            foreach (Site site in config.Sites)
            {
                Site oldSite = _global.Sites.FirstOrDefault(s => s.Id == site.Id);
                if (oldSite == null)
                {
                    // Provisioning runs before the site is added, so a failure leaves the site out
                    // of _global.Sites. Because IsWorkgroup was already updated, the new
                    // XmlConfigStore receives the incoming workgroup flag.
                    ProvisionSite(site);
                    _global.Sites.Add(site);
                }
                else
                {
                    oldSite.IsDefault = site.IsDefault;
                    oldSite.Name = site.Name;
                    oldSite.SenderDomains = site.SenderDomains;
                    oldSite.Status = site.Status;
                }
            }
            // Removals are collected first because removing from _global.Sites while enumerating
            // it would throw InvalidOperationException.
            List<Site> sitesToRemove = new List<Site>();
            foreach (Site site in _global.Sites)
            {
                if (!config.Sites.Any(s => s.Id == site.Id))
                {
                    sitesToRemove.Add(site);
                }
            }
            foreach (Site site in sitesToRemove)
            {
                if (_stats.ContainsKey(site.Id))
                {
                    _stats.Remove(site.Id);
                }
                if (_configs.ContainsKey(site.Id))
                {
                    _configs.Remove(site.Id);
                }
                _global.Sites.Remove(site);
            }
            // The whole merged configuration is rewritten, including the Security section that was
            // left unchanged.
            SaveConfigurationDataToFile(_global);
        }

        /// <summary>
        /// Replaces the entire security section, not single fields, and saves immediately.
        /// </summary>
        public void SetSecurityConfig(GlobalSecurityConfiguration security)
        {
            _global.Security = security;
            SaveConfigurationDataToFile(_global);
        }

        /// <summary>
        /// The trailing separator lets callers append a file name directly; for site id "7" this
        /// gives the site folder, then GoogleKeys, then a separator.
        /// </summary>
        public string GetGoogleKeysPath(string siteId)
        {
            return Path.Combine(GetSiteFolderPath(siteId), GoogleKeysFolderName) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// For site id "7" the folder is the base path plus "XtraBanner-7"; because _basePath
        /// already ends with a separator, Path.Combine adds none.
        /// </summary>
        public string GetSiteFolderPath(string siteId)
        {
            return Path.Combine(_basePath, "XtraBanner-" + siteId);
        }

        /// <summary>
        /// Creates the site folder, then registers the config, stats and directory stores in that
        /// order. If a later store fails to build, the earlier entries stay registered under the
        /// site id.
        /// </summary>
        private void ProvisionSite(Site site)
        {
            string path = GetSiteFolderPath(site.Id);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // The config store gets the legacy site file, the newer site XML, the images folder
            // and the current workgroup flag.
            var configStore = new XmlConfigStore(
                Path.Combine(path, Resources.CONFIGURATION_SITE_LEGACY_XML_FILE),
                Path.Combine(path, Resources.CONFIGURATION_SITE_XML_FILE),
                Path.Combine(path, ImagesFolderName), _global.IsWorkgroup);

            Configs.Add(site.Id, configStore);
            Logger.Instance.WriteToLogFile("MultiSiteStore: creating statistics store instance for site " + site.Id, EventSeverity.Debug); 
            // The statistics store is identified by the site id alone.
            var statsStore = new SqlStatsCountStore.SqlStatsCountStore(site.Id);
            Logger.Instance.WriteToLogFile("MultiSiteStore: statistics store instance created for site " + site.Id, EventSeverity.Debug);
            Stats.Add(site.Id, statsStore);

            // The Google keys folder is created even when no keys exist yet.
            string googleKeyFilePath = GetGoogleKeysPath(site.Id);
            if (!Directory.Exists(googleKeyFilePath))
            {
                Directory.CreateDirectory(googleKeyFilePath);
            }

            Logger.Instance.WriteToLogFile("MultiSiteStore: creating directory store instance for site " + site.Id, EventSeverity.Debug);

            var directoryStore = new XmlDirectoryStore(Path.Combine(path,
                                                                    Resources.CONFIGURATION_DIRECTORY_XML_FILE));

            Logger.Instance.WriteToLogFile("MultiSiteStore: directory store instance created for site " + site.Id, EventSeverity.Debug);
            Directories.Add(site.Id, directoryStore);
        }

        private GlobalConfig LoadGlobalConfigFromFile()
        {
            GlobalConfig data;
            try
            {
                using (var reader = new StreamReader(_xmlFilePath))
                {
                    // The "as" cast yields null instead of throwing if the deserialized root is
                    // not a GlobalConfig.
                    data = _serializer.Deserialize(reader) as GlobalConfig;
                    reader.Close();
                }
            }
            catch (System.Xml.XmlException)
            {
                // Both catches rethrow unchanged, so read and parse errors reach the constructor
                // with their original stack traces.
                throw;
            }
            catch (IOException)
            {
                throw;
            }
            return data;
        }

        private void SaveConfigurationDataToFile(GlobalConfig globalConfigData)
        {
            try
            {
                // StreamWriter replaces the whole file on each save; IO errors are rethrown to the
                // caller.
                using (TextWriter writer = new StreamWriter(_xmlFilePath))
                {
                    _serializer.Serialize(writer, globalConfigData);
                    writer.Close();
                }
            }
            catch (IOException)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null if the file cannot be parsed or read, or if the root is not
        /// ConfigurationPointData. The constructor then falls back to a default configuration.
        /// Exceptions from ToGlobalConfig other than XmlException, IOException and
        /// InvalidOperationException are not caught and reach the caller.
        /// </summary>
        private GlobalConfig LoadLegacyConfigFile(string xmlFilePath)
        {
            GlobalConfig globalConfig;

            var serializer = new XmlSerializer(typeof (ConfigurationPointData));
            // The reader is opened before the try, so an error from opening the file is not caught
            // here; the constructor only calls this after File.Exists succeeds.
            var streamReader = new StreamReader(xmlFilePath);
            try
            {
                // XmlSerializer reports malformed input as InvalidOperationException, which is why
                // that exception is also treated as a failed import.
                var result = serializer.Deserialize(streamReader) as ConfigurationPointData;

                if (result == null)
                {
                    return null;
                }

                globalConfig = result.ToGlobalConfig();
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
            finally
            {
                streamReader.Close();
            }

            return globalConfig;
        }


        internal void SetPatternDetectionRules()
        {
            // The dictionary is replaced first, so any early return or caught exception leaves it
            // empty rather than null, and previously loaded rules are dropped.
            _patternDectectionRules = new Dictionary<string, List<PatternDetectionRule>>();
            try
            {
                // A missing, empty or all-disabled global file returns before the site loop, so
                // per-site rule files are then ignored as well.
                if (!File.Exists(_patternDetectionFilePath))
                {
                    var msg = string.Format("{0}: {1} does not exist.", "SetPatternDetectionRules",
                                            _patternDetectionFilePath);
                    Logger.Instance.WriteToLogFile(msg, EventSeverity.Error);
                    return;
                }

                // The global file is read with Encoding.Default, while the per-site files use
                // ReadAllText's default encoding detection.
                var jsonText = File.ReadAllText(_patternDetectionFilePath, System.Text.Encoding.Default);
                if (string.IsNullOrWhiteSpace(jsonText))
                {
                    Logger.Instance.WriteToLogFile(
                        string.Format("{0}: PatternDetectionRules.json is empty or could not be loaded.",
                                      "PatternDetectionRule"), EventSeverity.Error);
                    return;
                }

                // Where is deferred but runs over an already deserialized list, so Any and each
                // UnionWith re-filter the same rules. A JSON body of null makes Where throw, which
                // the outer catch logs.
                var globalPatternRules = JsonConvert.DeserializeObject<List<PatternDetectionRule>>(jsonText)
                                                    .Where(o => o.IsEnabled);

                if (!globalPatternRules.Any())
                {
                    Logger.Instance.WriteToLogFile(
                        string.Format("{0}: Pattern Detection Rules list is empty or does not have any enabled rules.",
                                      "PatternDetectionRule"), EventSeverity.Warning);
                    return;
                }

                foreach (Site site in _global.Sites)
                {
                    // Site rules go into the set first. UnionWith does not replace elements the
                    // comparer considers equal, so when a global rule matches a site rule, the
                    // site rule wins.
                    HashSet<PatternDetectionRule> sitePatternDetectionRulesHasSet =
                        new HashSet<PatternDetectionRule>(GetSitePatternDetectionRules(site),
                                                          new PatternDetectionRuleComparer());

                    sitePatternDetectionRulesHasSet.UnionWith(globalPatternRules);

                    // Rules are sorted ascending by Priority. A duplicate site id makes Add throw,
                    // and the catch leaves later sites without rules.
                    _patternDectectionRules.Add(site.Id,
                                                sitePatternDetectionRulesHasSet.OrderBy(x => x.Priority).ToList());
                    Logger.Instance.WriteToLogFile(
                        string.Format("{0}: Pattern detection rules for site {1} were added. Total rules {2}",
                                      "PatternDetectionRule", site.Id,
                                      sitePatternDetectionRulesHasSet.Count(o => o.IsEnabled)), EventSeverity.Information);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SetPatternDetectionRules", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Returns an empty sequence when the site file is missing, blank or fails to load. Errors
        /// are logged, not thrown, so the caller still merges the global rules.
        /// </summary>
        private IEnumerable<PatternDetectionRule> GetSitePatternDetectionRules(Site site)
        {
            var rules = Enumerable.Empty<PatternDetectionRule>();
            try
            {
                // For site id "7" this builds the site folder, a separator, then
                // PatternDetectionRules_7.json.
                string sitePatternDetectionRulesFile = string.Format("{0}{2}PatternDetectionRules_{1}.json",
                                                                     GetSiteFolderPath(site.Id), site.Id, Path.DirectorySeparatorChar);
                if (!File.Exists(sitePatternDetectionRulesFile))
                {
                    Logger.Instance.WriteToLogFile(
                        string.Format("{0}: The file {1} does not exist.", "PatternDetectionRule",
                                      sitePatternDetectionRulesFile), EventSeverity.Information);
                    return rules;
                }

                var jsonText = File.ReadAllText(sitePatternDetectionRulesFile);
                if (string.IsNullOrWhiteSpace(jsonText))
                {
                    Logger.Instance.WriteToLogFile(
                        string.Format("{0}: PatternDetectionRules.json is empty or could not be loaded for site {1}.",
                                      "SetPatternDetectionRules", site.Id), EventSeverity.Error);
                    return rules;
                }

                // ToList materializes the enabled rules once, so the logging loop and the caller
                // see the same list; an exception during logging still returns it.
                rules = JsonConvert.DeserializeObject<List<PatternDetectionRule>>(jsonText)
                                   .Where(r => r.IsEnabled).ToList();

                // Each loaded rule is logged at Debug level with its priority, pattern,
                // enforcement flags and version.
                foreach (var rule in rules)
                {
                    Logger.Instance.WriteToLogFile(
                        string.Format("{0}, LoadedRule - Priority: {1}; Pattern: {2};", "GetSitePatternDetectionRules",
                                      rule.Priority, rule.Pattern) +
                        string.Format(" HTML: {0}; RTF: {1}; TEXT: {2}; Forward: {3}; Reply: {4};", rule.HtmlEnforcement,
                                      rule.RtfEnforcement, rule.TextEnforcement, rule.ForwardEnforcement,
                                      rule.ReplyEnforcement) +
                        string.Format(" Version: {0}; Enabled: {1};", rule.Version, rule.IsEnabled),
                        EventSeverity.Debug);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SetPatternDetectionRules", EventSeverity.Error);
            }

            return rules;
        }
    }
}
