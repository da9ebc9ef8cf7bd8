#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.CpServiceLib.Interfaces;
using LordeTro.XtraBanner.CpServiceLib.Properties;
using Rule = LordeTro.XtraBanner.Common.Models.Rules.Rule;

#endregion

namespace LordeTro.XtraBanner.CpServiceLib.Models
{
    /// <summary>
    ///     Class that implements the IConfigStore interface to provide access to the Xml-based configuration store
    /// </summary>
    public sealed class XmlConfigStore : IConfigStore
    {
        #region Static data

        /// <summary>
        /// All instances share this lock, so every store in the process serializes file reads and
        /// writes through one object.
        /// </summary>
        private static          object _syncRoot = new object();
        #endregion

        #region Instance data

        private readonly string _xmlFilePath;
        private readonly string _imagesFolderPath;
        private readonly XmlSerializer _serializer;
        private readonly bool _isWorkgroup;

        #endregion

        /// <summary>
        /// Returns null rather than throwing when the file deserializes to something other than
        /// SiteConfig; XML and IO errors propagate unchanged to the caller.
        /// </summary>
        private SiteConfig LoadConfigurationDataFromFile()
        {
            SiteConfig siteConfig;
            try
            {
                using (StreamReader reader = new StreamReader(_xmlFilePath))
                {
                    siteConfig = _serializer.Deserialize(reader) as SiteConfig;
                    reader.Close();
                }
            }
            catch (System.Xml.XmlException)
            {
                throw;
            }
            catch (IOException)
            {
                throw;
            }
            return siteConfig;
        }

        /// <summary>
        /// Overwrites the whole file on each save; StreamWriter truncates it first, so a failure
        /// mid-write can leave it partial.
        /// </summary>
        private void SaveConfigurationDataToFile(SiteConfig configData)
        {
            try
            {
                using (TextWriter w = new StreamWriter(_xmlFilePath))
                {
                    _serializer.Serialize(w, configData);
                    w.Close();
                }
            }
            catch (IOException)
            {
                throw;
            }
        }

        #region Implementation of IConfigStore

        #region Private data

        private SiteConfig _configData;

        #endregion

        /// <summary>
        /// Creates an instance of XmlConfigStore and maintains a live copy of configuration data.
        /// If the configuration file does not exist, it will be created with a default set of data.
        /// </summary>
        /// <exception cref="System.Xml.XmlException">
        /// Thrown when there is an XML Parse Error while deserialization of the configuration data.
        /// </exception>
        /// <exception cref="IOException">Thrown when there is a error in IO, while saving the configuration data to file.</exception>
        public XmlConfigStore(string legacyXmlFilePath, string xmlFilePath, string imagesFolderPath, bool isWorkgroup)
        {
            _xmlFilePath = xmlFilePath;
            _imagesFolderPath = imagesFolderPath;
            _isWorkgroup = isWorkgroup;

            // Polymorphic lists need every concrete subtype registered as a named element, or
            // serialization throws on unknown types.
            XmlAttributeOverrides xmlAttributeOverrides = new XmlAttributeOverrides();
            Type baseCondType = typeof (BaseCondition);
            // Only subclasses defined in the same assembly as BaseCondition are found; a subtype
            // declared elsewhere is not registered.
            var condTypes = baseCondType.Assembly.GetTypes().Where(t => t.IsSubclassOf(baseCondType));
            XmlAttributes xmlAttributes = new XmlAttributes();

            // Element names come from the type name, so renaming a condition class breaks reading
            // of files written earlier.
            foreach (Type conditionType in condTypes)
                xmlAttributes.XmlElements.Add(new System.Xml.Serialization.XmlElementAttribute(conditionType.Name, conditionType));

            xmlAttributeOverrides.Add(typeof (Rule), "ConditionsAndExceptions", xmlAttributes);

            Type baseBannerType = typeof (BaseBanner);
            var bannerTypes = baseBannerType.Assembly.GetTypes().Where(t => t.IsSubclassOf(baseBannerType));
            xmlAttributes = new XmlAttributes();

            foreach (Type bannerType in bannerTypes)
                xmlAttributes.XmlElements.Add(new System.Xml.Serialization.XmlElementAttribute(bannerType.Name, bannerType));

            xmlAttributeOverrides.Add(typeof (Campaign), "Banners", xmlAttributes);
            // The serializer is built once per instance with these overrides; constructing
            // XmlSerializer with overrides is not cached by the framework.
            _serializer = new XmlSerializer(typeof (SiteConfig), xmlAttributeOverrides);
            
            lock (_syncRoot)
            {
                if (File.Exists(_xmlFilePath))
                {
                    _configData = LoadConfigurationDataFromFile();
                }
                else
                {
                    // A default config is created first so it is kept whenever the legacy import
                    // is absent or fails.
                    _configData = new SiteConfig(true);
                    _configData.DirectoryConfig.Mode = isWorkgroup ? DirectoryType.None : DirectoryType.ActiveDirectory;

                    if (File.Exists(legacyXmlFilePath))
                    {
                        string message = string.Format("Legacy configuration file {0} was found, importing...", legacyXmlFilePath);
                        Logger.Instance.WriteToLogFile(message, EventSeverity.Information);
                        Logger.Instance.WriteToEventViewer(message, EventSeverity.Information, 1);

                        // Returns null on parse or IO failure, and the default config built above
                        // stays in place.
                        SiteConfig siteConfig = LoadLegacyConfigFile(legacyXmlFilePath);
                        if (siteConfig == null)
                        {
                            Logger.Instance.WriteToLogFile(string.Format("Legacy configuration could not be imported from {0}. Creating default configuration.", legacyXmlFilePath), EventSeverity.Warning);
                        }
                        else
                        {
                            _configData = siteConfig;
                            Logger.Instance.WriteToLogFile(string.Format("Site configuration successfully imported from legacy file {0}.", legacyXmlFilePath), EventSeverity.Information);
                        }
                    }

                    // The new file is always written here, so the next start loads it and never
                    // imports the legacy file again.
                    SaveConfigurationDataToFile(_configData);
                    string createMessage = string.Format("New configuration data file {0} was created.",  _xmlFilePath);
                    Logger.Instance.WriteToLogFile(createMessage, EventSeverity.Information);
                    Logger.Instance.WriteToEventViewer(createMessage, EventSeverity.Information, 1);
                }

                bool configFileDirty = false;

                // Active Directory not applicable in Workgroup mode
                if (_isWorkgroup && _configData.DirectoryConfig.Mode == DirectoryType.ActiveDirectory)
                {
                    configFileDirty = true;
                    _configData.DirectoryConfig.Mode = DirectoryType.None;
                    Logger.Instance.WriteToLogFile("Setting directory mode to 'None' for this site. Active Directory cannot be configured in Workgroup mode.", EventSeverity.Information);
                }

                // If hide powered-by is enabled on all banners in this set, this is an error. Simply revert to showing powered-by.
                foreach (Rule rule in _configData.Rules)
                {
                    foreach (Campaign campaign in rule.Campaigns)
                    {
                        // An empty banner list is skipped, since All() would be true for it and
                        // there is nothing to reset.
                        if (campaign.Banners.Any())
                        {
                            if (campaign.Banners.All(b => b.HidePoweredBy))
                            {
                                configFileDirty = true;
                                foreach (BaseBanner banner in campaign.Banners)
                                    banner.HidePoweredBy = false;
                                Logger.Instance.WriteToLogFile(
                                    string.Format(
                                                  "All banners in the '{0}/{1}' campaign are set to hide 'Powered By'. This is not allowed. Setting all banners in this campaign to show 'Powered by'."
                                                      , rule.Name
                                                      , campaign.Name
                                                  )
                                    , EventSeverity.Warning
                                    );
                            }
                        }
                    }
                }

                // Save configuration changes due to process above.
                if (configFileDirty)
                    SaveConfigurationDataToFile(_configData);

                // Maintain the images directory
                if (!Directory.Exists(_imagesFolderPath))
                    Directory.CreateDirectory(_imagesFolderPath);
            }
        }

        /// <summary>
        /// Any XML or IO failure yields null so the caller can fall back to defaults; other
        /// exceptions still propagate.
        /// </summary>
        private SiteConfig LoadLegacyConfigFile(string xmlFilePath)
        {
            SiteConfig siteConfig;
            XmlSerializer serializer = new XmlSerializer(typeof (LegacyConfig.ConfigurationPointData));
            // The reader is closed in finally, including on the early null return.
            StreamReader fs = new StreamReader(xmlFilePath);
            try
            {
                LegacyConfig.ConfigurationPointData legacyConfig = serializer.Deserialize(fs) as LegacyConfig.ConfigurationPointData;
                if (legacyConfig == null)
                    return null;
                siteConfig = legacyConfig.ToSiteConfig();
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            finally
            {
                fs.Close();
            }
            return siteConfig;
        }

        /// <summary>
        ///     Gets the banner rule having the specified GUID value
        /// </summary>
        /// <param name="ruleGuid">GUID of the banner rule sought</param>
        /// <returns>The rule if exists else returns null</returns>
        public Rule GetRule(Guid ruleGuid)
        {
            lock (_syncRoot)
            {
                // Returns the live instance, not a copy; changes to it are not saved until another
                // save call.
                return _configData.Rules.FirstOrDefault(r => r.RuleId == ruleGuid);
            }
        }

        /// <summary>
        ///     Gets all banner rules in the store ordered by priority
        /// </summary>
        /// <returns>Collection of all banner rules in the configuration store</returns>
        public IEnumerable<Rule> GetRules()
        {
            lock (_syncRoot)
            {
                // OrderBy is lazy, so the ordering runs after the lock is released, when the
                // caller enumerates.
                return _configData.Rules.OrderBy(r => r.Priority);
            }
        }

        /// <summary>
        ///     Adds the banner rule to the store file. The name and GUID must be unique identifiers
        /// </summary>
        /// <param name="bannerRule">The banner rule to be added to the store file</param>
        public void AddRule(Rule bannerRule)
        {
            lock (_syncRoot)
            {
                // Name comparison is exact and case-sensitive.
                if (_configData.Rules.FirstOrDefault(r => r.Name == bannerRule.Name) != null)
                    throw new InvalidConstraintException(Resources.MESSAGE_DUPLICATE_NAME);
                if (_configData.Rules.FirstOrDefault(r => r.RuleId == bannerRule.RuleId) != null)
                    throw new InvalidConstraintException(Resources.MESSAGE_DUPLICATE_GUID);

                // Only these properties are copied, including bannerRule.RuleId.
                Rule rule = new Rule
                {
                    RuleId = bannerRule.RuleId,
                    Name = bannerRule.Name,
                    StartDate = bannerRule.StartDate,
                    EndDate = bannerRule.EndDate,
                    Priority = bannerRule.Priority,
                    Enabled = bannerRule.Enabled,
                    ConditionsAndExceptions = bannerRule.ConditionsAndExceptions,
                    Campaigns = bannerRule.Campaigns,
                    RuleType = bannerRule.RuleType
                };

                _configData.Rules.Add(rule);
                // Sorts before renumbering so numbering follows the existing priorities; equal
                // priorities keep insertion order because OrderBy is stable.
                _configData.Rules = _configData.Rules.OrderByPriority();
                _configData.Rules.ReAssignPriorities();
                SaveConfigurationDataToFile(_configData);
            }
        }

        /// <summary>
        /// Removes banner rules having the specified GUID
        /// </summary>
        /// <param name="ruleGuids">Collection of GUIDs corresponding to the banner rules to be removed</param>
        public void RemoveRules(IEnumerable<Guid> ruleGuids)
        {
            // Count() enumerates the argument, and Contains below enumerates it again for each
            // rule.
            if (ruleGuids == null || ruleGuids.Count() < 1)
                return;
            lock (_syncRoot)
            {
                _configData.Rules.RemoveAll(r => ruleGuids.Contains(r.RuleId));
                SaveConfigurationDataToFile(_configData);
            }
        }


        /// <summary>
        ///     Updates the banner rules. The banner rule corresponding to the GUID must exist
        /// </summary>
        /// <param name="rules">Collection of banner rules to be updated</param>
        public void UpdateRules(IEnumerable<Rule> rules)
        {
            if (rules == null || rules.Count() < 1)
                return;
            lock (_syncRoot)
            {
                // Deferred query over the caller's collection; it is evaluated during RemoveAll,
                // before AddRange changes the list.
                IEnumerable<Guid> ruleGuids = rules.Select(r => r.RuleId);
                _configData.Rules.RemoveAll(r => ruleGuids.Contains(r.RuleId));
                // Rules whose GUID was not present are added as new rather than rejected.
                _configData.Rules.AddRange(rules);
                _configData.Rules = _configData.Rules.OrderByPriority();
                _configData.Rules.ReAssignPriorities();
                SaveConfigurationDataToFile(_configData);
            }
        }

        /// <summary>
        /// Changes the state of the banner rules having the specified GUIDs
        /// </summary>
        /// <param name="ruleGuids">Collection of GUIDs corresponding to banner rules whose state is to be changed</param>
        /// <param name="isEnabled">True to enable the banner rules else false to disable</param>
        public void ChangeRulesState(IEnumerable<Guid> ruleGuids, bool isEnabled)
        {
            if (ruleGuids == null || ruleGuids.Count() < 1)
                return;
            lock (_syncRoot)
            {
                // Unknown GUIDs are ignored silently; the file is saved even when nothing matched.
                foreach (Rule rule in _configData.Rules.Where(r => ruleGuids.Contains(r.RuleId)))
                    rule.Enabled = isEnabled;

                SaveConfigurationDataToFile(_configData);
            }
        }

        /// <summary>
        /// Changes the priority level of the banner rules
        /// </summary>
        /// <param name="ruleGuids">Collection of GUIDs of the banner rules whose priority level needs to be changed</param>
        /// <param name="increasePriorityValue">
        /// Specifies the operation type to be used while changing the priority level.
        /// True for using the Increase operation, False for using the Decrease Operation
        /// </param>
        public void ChangeRulesPriority(IEnumerable<Guid> ruleGuids, bool increasePriorityValue)
        {
            lock (_syncRoot)
            {
                if (increasePriorityValue)
                {
                    // When the selection already holds the last rule of its RuleType, nothing
                    // moves, so the relative order of the block is kept.
                    if (_configData.Rules.GroupBy(r => r.RuleType).Any(g => ruleGuids.Contains(g.Last().RuleId)))
                    {
                        return;
                    }
                    // Processed last-to-first so that moving one rule down does not swap it with a
                    // selected neighbour still waiting to move.
                    foreach (Guid ruleId in ruleGuids.Reverse())
                    {
                        _configData.Rules.IncreasePriorityValue(ruleId);
                    }
                }
                else
                {
                    // Same guard at the top: a selection that includes the first rule of its
                    // RuleType is left unchanged.
                    if (_configData.Rules.GroupBy(r => r.RuleType).Any(g => ruleGuids.Contains(g.First().RuleId)))
                    {
                        return;
                    }
                    foreach (Guid ruleId in ruleGuids)
                    {
                        _configData.Rules.DecreasePriorityValue(ruleId);
                    }
                }
                // The list is not renumbered here, so priorities are whatever the extension
                // methods assigned.
                _configData.Rules = _configData.Rules.OrderByPriority();
                SaveConfigurationDataToFile(_configData);
            }
        }

        /// <summary>
        /// Gets the image data stream for the specified file name if exists else a FileNotFoundException
        /// </summary>
        /// <param name="fileName">Name of the image to be serviced</param>
        /// <returns>Stream containing the image data</returns>
        /// <exception cref="FileNotFoundException">
        /// Thrown in the case of an exception to the image identified by the file name not found exception
        /// </exception>
        public Stream GetImage(string fileName)
        {
            lock (_syncRoot)
            {
                string imageFilePath = Path.Combine(_imagesFolderPath, fileName);
                // Rejects names with ".." or rooted paths that resolve outside the images folder,
                // reporting them as not found.
                if (!IsInsideImagesFolder(imageFilePath))
                    throw new FileNotFoundException("File not found", fileName);
                FileInfo fileInfo = new FileInfo(imageFilePath);
                if (!fileInfo.Exists)
                    throw new FileNotFoundException("File not found", fileName);

                // This branch is executed only when file is present at the given location
                Stream fileStream = new FileStream(imageFilePath, FileMode.Open, FileAccess.Read);
                // The caller owns the stream and must dispose it; the lock covers only opening it.
                return fileStream;
            }
        }

        public string GetImageLocation(string fileName)
        {
            string imageFilePath = Path.Combine(_imagesFolderPath, fileName);
            if (!IsInsideImagesFolder(imageFilePath))
                throw new ArgumentException("Invalid image file name", "fileName");
            return imageFilePath;
        }

        private bool IsInsideImagesFolder(string path)
        {
            // The trailing separator on the prefix keeps a sibling folder such as "images2" from
            // matching "images".
            string baseFolder = Path.GetFullPath(string.IsNullOrEmpty(_imagesFolderPath) ? "." : _imagesFolderPath);
            string fullPath = Path.GetFullPath(string.IsNullOrEmpty(_imagesFolderPath) ? Path.Combine(baseFolder, path) : path);
            string prefix = baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFolder : baseFolder + Path.DirectorySeparatorChar;
            // Case-insensitive to match the file system's path comparison.
            return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Creates an instance of file using the name and contents
        /// </summary>
        /// <param name="fileName">Name of the file to be created in the file system</param>
        /// <param name="fileStream">Stream containing the image data</param>
        public void PutImage(string fileName, Stream fileStream)
        {
            lock (_syncRoot)
            {
                FileStream outStream = null;
                if (!Directory.Exists(_imagesFolderPath))
                    Directory.CreateDirectory(_imagesFolderPath);

                string outputFileFullPath = Path.Combine(_imagesFolderPath, fileName);
                if (!IsInsideImagesFolder(outputFileFullPath))
                    throw new ArgumentException("Invalid image file name", "fileName");

                using (outStream = new FileStream(outputFileFullPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // Copies in 65000-byte chunks; the source stream is closed here, so callers
                    // cannot reuse it.
                    byte[] buffer = new byte[65000];
                    int bytesRead = 0;
                    while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                        outStream.Write(buffer, 0, bytesRead);
                    outStream.Close();
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Gets the Site Configuration containing the server settings.
        /// </summary>
        /// <returns>Object containing the Site Configuration</returns>
        public SiteConfig GetSiteConfig()
        {
            // The new SiteConfig shares these sections with the live config, so edits by the
            // caller change stored data without saving.
            return new SiteConfig
                   {
                       BannerImageLimits = _configData.BannerImageLimits,
                       ExcludedRecipients = _configData.ExcludedRecipients,
                       DoNotEnrich = _configData.DoNotEnrich,
                       DirectoryConfig = _configData.DirectoryConfig,
                       SignatureServiceConfig = _configData.SignatureServiceConfig
                   };
        }

        /// <summary>
        /// Gets the Security Configuration section.
        /// </summary>
        /// <returns>Object containing the Security Configuration section</returns>
        public SiteSecurityConfiguration GetSecurityConfiguration()
        {
            return _configData.Security;
        }

        /// <summary>
        /// Change the configuration
        /// </summary>
        /// <param name="siteConfig">Server Config object containing the new configuration</param>
        /// <param name="securityConfig">Security Config object containing the new configuration</param>
        public void SetConfiguration(SiteConfig siteConfig, SiteSecurityConfiguration securityConfig)
        {
            lock (_syncRoot)
            {
            // A null argument leaves its section unchanged; the file is saved either way.
            if (siteConfig != null)
            {
                _configData.BannerImageLimits = siteConfig.BannerImageLimits;
                _configData.DoNotEnrich = siteConfig.DoNotEnrich;
                _configData.ExcludedRecipients = siteConfig.ExcludedRecipients;
                _configData.DirectoryConfig = siteConfig.DirectoryConfig;
                _configData.SignatureServiceConfig = siteConfig.SignatureServiceConfig;
            }
            if (securityConfig != null)
                _configData.Security = securityConfig;

            SaveConfigurationDataToFile(_configData);
            }
        }

        public void AddOrUpdateExcludedRecipient(ExcludedAddress address)
        {
            lock (_syncRoot)
            {
            // Addresses are matched case-insensitively and new ones stored lowercased, so case
            // variants collapse into one entry.
            ExcludedAddress existingAddress = _configData.ExcludedRecipients.FirstOrDefault(r => string.Equals(r.EmailAddress, address.EmailAddress, StringComparison.OrdinalIgnoreCase));
            if (existingAddress == null)
            {
                ExcludedAddress newAddress = new ExcludedAddress
                {
                    EmailAddress = address.EmailAddress.ToLower(),
                    IsExcluded = address.IsExcluded,
                    History = address.History
                };
                _configData.ExcludedRecipients.Add(newAddress);
                SaveConfigurationDataToFile(_configData);
            }
            else
            {
                existingAddress.IsExcluded = address.IsExcluded;
                // History is appended, not replaced; a null History on either side throws.
                existingAddress.History.AddRange(address.History);
                SaveConfigurationDataToFile(_configData);
            }
            }
        }
        #endregion
    }
}
