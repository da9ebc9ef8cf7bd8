/*
 * Keeps the agent's configuration and per-site data in one shared instance, downloading it from
 * the Configuration Point proxy at most every five minutes and falling back to an XML cache file
 * on disk when the first download fails. Sites refreshes the whole data set and GetSiteData
 * refreshes a single site, and both rebuild the map of do-not-enrich destination addresses after a
 * successful download. RulesChanged, registered with the proxy in the constructor, marks data
 * stale so that the next read downloads again. Image files for banners are fetched into a per-site
 * folder under the common application data directory and recorded in XtraBannerAgent.ImagePaths.
 * Every download from the proxy happens under the shared static lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Rules;

namespace LordeTro.XtraBanner.Agent.Classes
{
    public sealed class AgentConfig
    {
        private readonly XmlSerializer _serializer;
        private AgentData _agentData;
        private Dictionary<string, string> _destDneAddresses;
        /// <summary>
        /// True until the first Sites read finishes; it allows the cache-file fallback and holds
        /// back image pre-download on that read.
        /// </summary>
        private bool _firstRun;
        private DateTime _lastDataUpdate;
        /// <summary>
        /// Five minutes (days, hours, minutes, seconds); data older than this is downloaded again
        /// on the next read.
        /// </summary>
        private readonly TimeSpan _updateTimeInterval = new TimeSpan(0, 0, 5, 0);
        private string _xmlFilePath;

        private AgentConfig()
        {
            Logger.Instance.WriteToLogFile("AgentConfig: constructor initialize",EventSeverity.Information);
            // new DateTime() equals DateTime.MinValue, so the first Sites read always finds the
            // data stale and downloads it.
            _lastDataUpdate = new DateTime();
            _agentData = new AgentData();
            _destDneAddresses = new Dictionary<string, string>();
            _firstRun = true;

            // xml file name and location
            _xmlFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                       "Fabrikam Software", "AgentCache", "AgentData.xml");

            // build XmlAttributeOverrdides for polymorphism
            var xmlOr = new XmlAttributeOverrides();

            // create a set of concrete condition types
            Type baseCondType = typeof(BaseCondition);
            // Reflection finds every subclass of BaseCondition in the assembly that declares it,
            // and each one is mapped to an XML element named after the type, so
            // Rule.ConditionsAndExceptions can hold mixed concrete conditions in the cache file.
            IEnumerable<Type> conditionTypes =
                baseCondType.Assembly.GetTypes().Where(t => t.IsSubclassOf(baseCondType));

            // create xml attributes for conditions serialization
            var xmlAttrRuleAndException = new XmlAttributes();
            foreach (Type t in conditionTypes)
                xmlAttrRuleAndException.XmlElements.Add(new XmlElementAttribute(t.Name, t));

            xmlOr.Add(typeof(Rule), "ConditionsAndExceptions", xmlAttrRuleAndException);

            // create a set of concrete banner types
            Type baseBannerType = typeof(BaseBanner);
            // The same mapping is built for BaseBanner subclasses on Campaign.Banners.
            IEnumerable<Type> bannerTypes =
                baseBannerType.Assembly.GetTypes().Where(t => t.IsSubclassOf(baseBannerType));

            // create xml attributes for banners serialization
            var xmlAttrBanners = new XmlAttributes();
            foreach (Type t in bannerTypes)
                xmlAttrBanners.XmlElements.Add(new XmlElementAttribute(t.Name, t));

            xmlOr.Add(typeof(Campaign), "Banners", xmlAttrBanners);

            // create xml serialier
            _serializer = new XmlSerializer(typeof (AgentData), xmlOr);
           

            // From here on, notifications from the proxy go to RulesChanged, which only marks data
            // stale.
            ConfigurationPointProxy.Instance.SetNotificationDelegate(RulesChanged);
        }

        /// <summary>
        /// Static lock shared by singleton creation and by every download and cache-file read or
        /// write in this class.
        /// </summary>
        private static object _syncRoot = new Object();


        internal List<Site> Sites
        {
            get
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}: data last updated: {1}", "AgentConfig.Sites", _lastDataUpdate == DateTime.MinValue ? "Never" : _lastDataUpdate.ToString()),EventSeverity.Information);
     
                // Example: last update at 10:00 UTC and a read at 10:06 gives 6 minutes, more than
                // 5, so data is downloaded; a read at 10:04 returns the data already held without
                // calling the proxy.
                if (DateTime.UtcNow - _lastDataUpdate > _updateTimeInterval)
                {
                    lock (_syncRoot)
                    {
                        AgentData data = ConfigurationPointProxy.Instance.GetAgentData() ;
                        if (data != null)
                        {
                            // The new data must be in place before UpdateDestDneAddresses, which
                            // reads _agentData.SitesData.
                            _lastDataUpdate = DateTime.UtcNow;
                            _agentData = data;
                            UpdateDestDneAddresses();

                            if (_agentData.SitesData != null)
                            {
                                foreach (AgentSiteData sitesData in _agentData.SitesData)
                                {
                                    // Stamping each site lets GetSiteData treat these sites as
                                    // fresh for five minutes instead of downloading them one by
                                    // one straight after.
                                    sitesData.LastUpdate = DateTime.UtcNow;
                                }
                            }
                            Logger.Instance.WriteToLogFile(string.Format("{0}: successfully downloaded configuration and data for {1} sites from CP.", "AgentConfig.Sites", data.Sites.Count));
                            // The cache file is overwritten with the fresh data so a later start
                            // can fall back on it.
                            SaveAgentDataToCache();

                            // pre-download image files only AFTER first full update of AgentData
                            if (!_firstRun)
                            {
                                PreDownloadImageFiles();                                
                            }
                        }
                        else
                        {
                            // try to retrieve data from local-cache file if this is first run and unable to download fresh data
                            if (_firstRun)
                            {
                                Logger.Instance.WriteToLogFile(string.Format("{0}: loading locally-cached agent data...", "AgentConfig.Sites"), EventSeverity.Warning);
                                // On success _agentData holds the cached data but _lastDataUpdate
                                // stays unchanged, so the next read still tries to download.
                                if (LoadCachedData())
                                {
                                    UpdateDestDneAddresses();
                                    Logger.Instance.WriteToLogFile(string.Format("{0}: successfully loaded configuration and data for {1} sites from local cache.", "AgentConfig.Sites", _agentData.Sites.Count), EventSeverity.Warning);
                                }
                                else
                                {
                                    Logger.Instance.WriteToLogFile(string.Format("{0}: could not load configuration and data from local cache. Please check connectivity with Configuration Point", "AgentConfig.Sites"), EventSeverity.Critical);
                                }
                            }
                        }
                    }
                }
                // Cleared after the first read whatever its outcome, so later download failures
                // keep the data already in memory instead of reading the cache file again.
                _firstRun = false;
                return _agentData.Sites;
            }
        }


        internal Dictionary<string, string> DestDneAddresses
        {
            // UpdateDestDneAddresses swaps in a whole new dictionary, so a caller holding the
            // returned one keeps seeing the map as it was when read.
            get { return _destDneAddresses; }
        }

        /// <summary>
        /// Returns null for a site ID missing from the current data, without trying to download it.
        /// When the site's data is older than five minutes it asks the proxy for that site alone;
        /// if the proxy returns null, the older data is returned.
        /// </summary>
        internal AgentSiteData GetSiteData(string siteId)
        {
            string logRecord = "AgentConfig.GetSiteData(" + siteId + ")";
            AgentSiteData siteData = _agentData.SitesData.FirstOrDefault(s => s.SiteId == siteId);
            if (siteData == null)
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}: invalid site ID requested.", logRecord), EventSeverity.Error);
                return null;
            }

            Logger.Instance.WriteToLogFile(string.Format("{0}: data last updated: {1}", logRecord, siteData.LastUpdate == DateTime.MinValue ? "Never" : siteData.LastUpdate.ToString()));       

            if (DateTime.UtcNow - siteData.LastUpdate > _updateTimeInterval)
            {
                lock (_syncRoot)
                {
                    AgentSiteData newSiteData = ConfigurationPointProxy.Instance.GetAgentSiteData(siteId);
                    if (newSiteData != null)
                    {
                        newSiteData.LastUpdate = DateTime.UtcNow;
                        // RemoveAll then Add replaces the entry and moves it to the end of the
                        // list.
                        _agentData.SitesData.RemoveAll(s => s.SiteId == siteId);
                        _agentData.SitesData.Add(newSiteData);
                        siteData = newSiteData;
                        // The refreshed site may have a different do-not-enrich destination, so
                        // the map is rebuilt.
                        UpdateDestDneAddresses();
                        Logger.Instance.WriteToLogFile(string.Format("{0}: successfully downloaded configuration and data for specific site from CP.", logRecord));
                    }
                }
            }
            return siteData;
        }

        /// <summary>
        /// Maps each mail-to do-not-enrich destination address to its site ID. Filling a new
        /// dictionary and assigning it only at the end means DestDneAddresses is never a
        /// half-filled map.
        /// </summary>
        private void UpdateDestDneAddresses()
        {
            var tempDestDneAddresses = new Dictionary<string, string>();
            foreach (AgentSiteData siteData in _agentData.SitesData)
            {
                if (siteData.DoNotEnrich.IsModeMailTo)
                {
                    // If two sites share one destination address, the first site keeps it.
                    if (!tempDestDneAddresses.ContainsKey(siteData.DoNotEnrich.DestinationEmailAddress))
                        tempDestDneAddresses.Add(siteData.DoNotEnrich.DestinationEmailAddress, siteData.SiteId);
                }
            }
            _destDneAddresses = tempDestDneAddresses;
        }

        /// <summary>
        /// Walks the campaigns of every rule of every site and fetches the file named by each image
        /// banner and each image hash listed by signature banners; files already in the local cache
        /// are not downloaded again (see GetImageFile).
        /// </summary>
        internal void PreDownloadImageFiles()
        {
            // for all sites
            foreach (AgentSiteData siteData in _agentData.SitesData)
            {
                // for all rules
                foreach (ImageBanner imageBanner in
                            from r in siteData.Rules
                            from c in r.Campaigns
                            from b in c.Banners.OfType<ImageBanner>()
                            select b)
                {
                    GetImageFile(imageBanner.FileName, imageBanner.AbsolutePosition, siteData.SiteId);
                }

                foreach (SignatureBanner signatureBanner in
                            from r in siteData.Rules
                            from c in r.Campaigns
                            from b in c.Banners.OfType<SignatureBanner>()
                            select b)
                {
                    foreach (string imageName in signatureBanner.SignatureImageHashes)
                    {
                        GetImageFile(imageName, signatureBanner.AbsolutePosition, siteData.SiteId);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the full path of the named file under AgentCache/&lt;siteId&gt; in the common
        /// application data folder, downloading it through the proxy when it is not on disk, or
        /// null when the download fails. Found or downloaded files are recorded in
        /// XtraBannerAgent.ImagePaths keyed by the name, and a failed download removes any such
        /// entry.
        /// </summary>
        internal string GetImageFile(string md5Name, AbsolutePosition absolutePosition, string siteId)
        {
            // does directory exist in local cache?
            // if not create it and cache file
            // return file full path

            string localCacheDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Fabrikam Software");
            if (!Directory.Exists(localCacheDirectory))
            {
                Directory.CreateDirectory(localCacheDirectory);
            }
            localCacheDirectory = Path.Combine(localCacheDirectory, @"AgentCache");

            if (!Directory.Exists(localCacheDirectory))
            {
                Directory.CreateDirectory(localCacheDirectory);
            }
            localCacheDirectory = Path.Combine(localCacheDirectory, siteId);

            if (!Directory.Exists(localCacheDirectory))
            {
                Directory.CreateDirectory(localCacheDirectory);
            }

            string localFile = Path.Combine(localCacheDirectory, md5Name);
            // This first check runs without the lock, so files already cached are returned without
            // waiting on downloads in progress.
            if (File.Exists(localFile))
            {
                if (!XtraBannerAgent.ImagePaths.ContainsKey(md5Name))
                {
                    XtraBannerAgent.ImagePaths.Add(md5Name, localFile);
                }

                return localFile;
            }

            lock (_syncRoot)
            {
                // check, the file download may complete while we block
                if (File.Exists(localFile))
                    return localFile;

                Logger.Instance.WriteToLogFile(string.Format("GetImageFile: downloading image file for site '{0}' to local cache '{1}'", siteId, localFile));

                if (ConfigurationPointProxy.Instance.DownloadFile(localCacheDirectory, md5Name, absolutePosition, siteId))
                {
                    if (!XtraBannerAgent.ImagePaths.ContainsKey(md5Name))
                    {
                        XtraBannerAgent.ImagePaths.Add(md5Name, localFile);
                    }
                    return localFile;
                }
            }

            // Reached only when the download failed; dropping the entry keeps ImagePaths from
            // pointing at this missing file.
            if (XtraBannerAgent.ImagePaths.ContainsKey(md5Name))
            {
                             XtraBannerAgent.ImagePaths.Remove(md5Name);
            }


            return null;
        }


        /// <summary>
        /// Called by the proxy when rules change; nothing is downloaded here. A null or empty
        /// siteId moves _lastDataUpdate one hour back, beyond the five-minute interval, so the next
        /// Sites read downloads everything; otherwise only the named site is marked stale for
        /// GetSiteData, and an unknown site ID is ignored.
        /// </summary>
        internal void RulesChanged(NotificationType notificationType, string siteId)
        {
            if (String.IsNullOrEmpty(siteId))
            {
                _lastDataUpdate = DateTime.UtcNow.AddHours(-1);
            }
            else
            {
                AgentSiteData siteData = _agentData.SitesData.FirstOrDefault(s => s.SiteId == siteId);
                if (siteData == null)
                    return;
                siteData.LastUpdate = DateTime.UtcNow.AddHours(-1);
            }
        }


        /// <summary>
        /// Returns false when the file is missing or reading throws, leaving _agentData untouched;
        /// otherwise returns true, and replaces _agentData only if the result is an AgentData.
        /// </summary>
        private bool LoadCachedData()
        {
            if (!File.Exists(_xmlFilePath))
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}: Cannot load agent data from cache, file doesn't exist: {1}", "LoadCachedData", _xmlFilePath), EventSeverity.Warning);
                return false;
            }

            try
            {
                using (var reader = new StreamReader(_xmlFilePath))
                {
                    var data = _serializer.Deserialize(reader) as AgentData;
                    reader.Close();
                    if (data != null)
                    {
                        _agentData = data;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, "LoadCachedData", EventSeverity.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the cache folder when needed and overwrites the cache file with the current
        /// data; any error is logged as a warning and swallowed, so a failed write does not stop
        /// the refresh in Sites.
        /// </summary>
        private void SaveAgentDataToCache()
        {
            Logger.Instance.WriteToLogFile(string.Format("{0}: Writing agent data to cache file: {1}", "SaveAgentDataToCache", _xmlFilePath));


            try
            {
                // does directory exist in local cache?
                // if not create it and cache xml file

                string localCacheDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Fabrikam Software");
                if (!Directory.Exists(localCacheDirectory))
                {
                    Directory.CreateDirectory(localCacheDirectory);
                }
                localCacheDirectory = Path.Combine(localCacheDirectory, @"AgentCache");

                if (!Directory.Exists(localCacheDirectory))
                {
                    Directory.CreateDirectory(localCacheDirectory);
                }

                using (TextWriter writer = new StreamWriter(_xmlFilePath))
                {
                    _serializer.Serialize(writer, _agentData);
                    writer.Close();
                }
            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, "SaveAgentDataToCache", EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Double-checked creation: the unlocked null test skips the lock once the instance exists,
        /// and the second test inside the lock stops two threads from both constructing it;
        /// _instance is volatile so other threads see the assignment.
        /// </summary>
        public static AgentConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            return _instance = new AgentConfig();
                    }
                }
                return _instance;
            }
        }

        private static volatile AgentConfig _instance;
    }

    enum RuleEvaluation
    {
        CheckAllConditions = 0,
        CheckMessageConditions = 1,
        CheckRecipientConditions = 2,
    }
}
