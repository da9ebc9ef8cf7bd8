/*
 * Tracks the license of each module of a configuration service and checks it against the number of
 * mailboxes and hosted sites found. A single instance, created lazily, builds three modules. Each
 * module gets its own License2, stored by module name in a shared dictionary. When a license is
 * not activated, the module's trial code is written in its place. The directory mailbox count is
 * taken once per initialization and cached. ValidateLicense finds the module's license, builds its
 * LicenseInfo through GetLicenseInfo, and compares each unit's counted quantity with a limit that
 * GetMailboxLimitByFeature or GetSiteLimitByFeature derives from feature flags. Replacing a
 * license rebuilds every module through InitLicenses, while removing one resets only that module's
 * entry.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Reflection;
using Licensing2;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.CpServiceLib.Models;
using LicenseState = LordeTro.Shared.Infrastructure.Models.LicenseInfo.Status;

namespace LordeTro.XtraBanner.CpServiceLib.Licensing
{
    /// <summary>
    /// Serves as the ILicenseProvider. Callers normally go through Instance, but the constructor is
    /// public, and each construction runs InitLicenses, which reassigns the static license
    /// dictionary.
    /// </summary>
    internal sealed class Licensing : ILicenseProvider
    {
        /// <summary>
        /// Identifies mailboxes using properties defined for various Exchange mailboxes including
        /// user mailboxes, shared mailboxes, resource (room and equipment) mailboxes, and hybrid mailboxes.
        /// 
        /// Hybrid mailboxes only have the ListInAddressBook property, not the sAMAccountName property
        /// So, this clause identifies and returns hybrid mailboxes that are hidden (i.e., ListInAddressBook=$false) 
        /// but still require a mailboxwhich cannot be done just by checking for objectClass=User
        /// </summary>
        private const string MailboxFilter = "(&(objectCategory=person)(objectClass=user)(homeMDB=*)(mailNickname=*)(proxyAddresses=*)(!msExchRecipientDisplayType=7)(!msExchRecipientDisplayType=8)(|(name=*)(sAMAccountName=*)))";

        /// <summary>
        /// Lock used only while the singleton is being created.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Marked volatile so a thread that reads the field outside the lock sees either null or a
        /// fully constructed instance.
        /// </summary>
        private static volatile Licensing _instance;

        public static Licensing Instance
        {
            get
            {
                // This outer check skips the lock once the instance exists.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        // Two threads can both pass the outer check, so the check is repeated
                        // under the lock to make sure only one of them constructs the instance.
                        if (_instance == null)
                            _instance = new Licensing();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Keyed by module name ("Base", "Abroad", "Signatures"). The whole dictionary is replaced
        /// on every InitLicenses call, and RemoveLicense replaces single entries.
        /// </summary>
        private static Dictionary<string, License2> _licenses;
        /// <summary>
        /// Module definitions that the other methods look up by Name. ValidateLicense and
        /// RemoveLicense match names case-sensitively, while LoadDefaultLicense ignores case.
        /// </summary>
        private LicenseModule[] _licensingModules;

        /// <summary>
        /// For license overage purposes, total mailbox count is ALL mailboxes including things like shared mailboxes, equipment mailboxes, etc.
        /// Total also includes active and disabled mailboxes.
        /// </summary>
        private int _totalMailboxCount = int.MaxValue;

        /// <summary>
        /// fallback for GetMailboxCount when AD can't be queried.
        /// </summary>
        private const int FallbackMailboxCount = 2000;

        /// <summary>
        /// Starts false. After the first ValidateLicense pass reaches the unit loop, units within
        /// their limits are logged at Information instead of Warning.
        /// </summary>
        private bool _licenseChecked;

        public Licensing()
        {
            InitLicenses();
        }

        private void InitLicenses()
        {
            // A fresh dictionary is created on each call, so rerunning this after a replacement
            // does not hit duplicate keys in the Add below.
            _licenses = new Dictionary<string, License2>();
            Logger.Instance.WriteToLogFile("Licensing.Constructor: Initializing...");

            var baseModule = new LicenseModule
            {
                Name = "Base",
                DisplayName = "Configuration Point License",
                ServiceSettingsFile = @"%AppDomainAppPath%App_Data\BannerTransportAgent_v4_settings.xml",
                ValidationKey = "AAABQADBjPycfduoKw7VTCMlFXJmewgVcvBqsdv0WEOV4ixq+clmfl6/+jhhjbrwTuK1dRQ7vXO+pOJGzqM3/b8mYS53AwABAAE=",
                TrialCode = "FgK9EftROIrH7NEBHwABAEMeVUJUZWNoLlh0cmFCYW5uZXIuQ3BTZXJ2aWNlTGliBAAAAFivDQs+hqUmAgEEUqX2N5mb1HtetzYq8qFjb259WL4ZRH98KNl/blZnHo42OELEumwbkqYy9Ovdxcd8dqZffW8qL6n1CTmbrK3wzQ=="
            };

            // The empty trial code means LoadDefaultLicense writes nothing for this module, so it
            // has no fallback license.
            var abroadModule = new LicenseModule
            {
                Name = "Abroad",
                DisplayName = "Abroad Configuration Module",
                ServiceSettingsFile = @"%AppDomainAppPath%App_Data\BannerTransportAgent_v4_Abroad_settings.xml",
                ValidationKey = "AAABQADMQOkMX526xGgfTBCM10fBmh3bFawX69HnLANEgMM4A22ujxpSnhkR18eV8U9QVPZy93MUk0oiGjrOKEIRoQBFAwABAAE=",
                TrialCode = string.Empty
            };

            var signaturesModule = new LicenseModule
                {
                    Name = "Signatures",
                    DisplayName = "Signatures Module",
                    ServiceSettingsFile = @"%AppDomainAppPath%App_Data\BannerTransportAgent_v4_Signatures_settings.xml",
                    ValidationKey = "AAABQACeWpjJuiIggb4NTrmE9zizon9wTElp0V+KdCLfhmO+Bn/ASZ3Ta/vWEV4P1djQ6XRvmhI4UOQAPlxHkOTh7ULPAwABAAE=",
                    TrialCode = "FgKhERuxBcT87NEBHwABAAEBBdslKyAlBJgJjKAykrJ4H/to/w+Bvdl5DDOZy5nkS65NwKNQw9rsm4Czs4NBlVDQ+HuAT4DDnfSjb+rd2d5RWw=="
                };

            _licensingModules = new[] { baseModule, abroadModule, signaturesModule };

            foreach (LicenseModule module in _licensingModules)
            {
                // Each license is built from its module's validation key and starts in the Paused
                // stage.
                var license = new License2(ProcessingStage.Paused, module.ValidationKey);
                Logger.Instance.WriteToLogFile($"Created License For Module: {module.Name}");
                _licenses.Add(module.Name, license);

                // unobtrusively instantiate a trial license
                if (!license.IsActivated())
                {
                    // Writes the module's trial code into the license and saves it to file, but
                    // only if the module has a trial code.
                    LoadDefaultLicense(module.Name);
                    Logger.Instance.WriteToLogFile($"Could Not Load License For Module: {module.Name}");
                }

                Logger.Instance.WriteToLogFile($"Added License For Module: {module.Name}");
            }

            // The mailbox count is queried only here. It stays at int.MaxValue until this line
            // runs, and ValidateLicense and GetLicenseInfo reuse it without querying again.
            _totalMailboxCount = GetMailboxCount();

            Logger.Instance.WriteToLogFile("Licensing.Constructor: Created");
        }

        /// <summary>
        /// Returns null when there are no licenses, the module name is unknown, or its entry is
        /// missing or null. Otherwise the LicenseInfo status is the license's own status (not valid
        /// or revoked), UnitCountExceeded, or Valid.
        /// </summary>
        public LicenseInfo ValidateLicense(Type assemblyType, string moduleName = "Base")
        {
            Logger.Instance.WriteToLogFile($"Validate License For Module: {moduleName}");

            if (_licenses == null || !_licenses.Any())
            {
                return null;
            }

            // The cached count comes from construction time. Sites, by contrast, are recounted on
            // every call.
            int mailboxCount = _totalMailboxCount;
            int siteCount = GetSitesCount();

            Logger.Instance.WriteToLogFile($"mailboxCount: {mailboxCount}");
            Logger.Instance.WriteToLogFile($"totalSites: {siteCount}");

            LicenseModule module = _licensingModules.FirstOrDefault(l => l.Name == moduleName);
            if (module == null)
            {
                Logger.Instance.WriteToLogFile($"Module Not Found: {moduleName}");
                return null;
            }

            Logger.Instance.WriteToLogFile($"Verifying Licenses Contains Module: {moduleName}");

            if (!_licenses.ContainsKey(module.Name))
            {
                return null;
            }

            Logger.Instance.WriteToLogFile($"Licenses Contains Module: {moduleName}");

            License2 license = _licenses[module.Name];
            if (license == null)
            {
                return null;
            }

            // The status is read before the settings file path, time server and query assembly are
            // assigned below, so those assignments do not affect this result.
            var isValidLicense = license.Status == LicenseState.Valid;

            // For Base and Signatures this info already carries the MBX and SITE units that the
            // loop below checks. For Abroad it carries no added units.
            LicenseInfo licenseInfo = GetLicenseInfo(module.Name);

            Logger.Instance.WriteToLogFile($"Retrieved License Info For Module: {module.Name}, License Status: {license.Status}");

            license.ServiceSettingsFilePath = module.ServiceSettingsFile;
            license.TimeServerUrl = "https://licensing.example/Service.asmx";

            // Assembly.GetAssembly throws ArgumentNullException when assemblyType is null, so a
            // null type fails here.
            Logger.Instance.WriteToLogFile("Licensing.ValidateLicense Passed Assembly: " + Assembly.GetAssembly(assemblyType).GetName().Name);
            license.QueryAssembly = Assembly.GetAssembly(assemblyType);

            // When the license is not valid, its status is reported and the module's trial code is
            // written before returning. Unit limits are not checked in this case.
            if (!isValidLicense)
            {
                Logger.Instance.WriteToLogFile($"Module: {module.Name} has no active license. Status: {license.Status}", EventSeverity.Warning);

                licenseInfo.LicenseStatusCode = license.Status;
                licenseInfo.LicenseStatusMessage = $"Module: {module.Name} has no active license. Status: {license.Status}";

                LoadDefaultLicense(module.Name);
                return licenseInfo;
            }

            // Both the revoked flag and the IsRevoked call must be true for the license to be
            // treated as revoked.
            if (license.IsLicenseRevoked && license.IsRevoked())
            {
                Logger.Instance.WriteToLogFile("Licensing.ValidateLicense: currently installed license has been revoked.", EventSeverity.Error);
                licenseInfo.LicenseStatusCode = license.Status;
                licenseInfo.LicenseStatusMessage = "Currently installed license has been revoked: " + licenseInfo.LicenseStatusCode;

                return licenseInfo;
            }

            licenseInfo.FeaturesMap = license.FeaturesMap;

            // Units within their limits are logged at Warning only until the first check
            // completes.
            var severity = _licenseChecked ? EventSeverity.Information : EventSeverity.Warning;
            var failedValidation = false;
            foreach (var licenseUnit in licenseInfo.LicenseUnits)
            {
                // int.MaxValue means unlimited. For example, a limit of 75 with 120 found gives
                // "current license has a 75 User Mailboxes limit, found 120 User Mailboxes."
                var licensedQuantity = (licenseUnit.QuantityLicensed == int.MaxValue) ? "no" : string.Format("a {0}", licenseUnit.QuantityLicensed);
                var message = string.Format("current license has {0} {2} limit, found {1} {2}.", licensedQuantity, licenseUnit.QuantityCounted, licenseUnit.DisplayName);
                Logger.Instance.WriteToLogFile(message, licenseUnit.IsValid ? severity : EventSeverity.Critical);

                if (licenseUnit.IsValid)
                {
                    continue;
                }

                // The status and header are set only on the first failing unit. Each failing
                // unit's message is then appended, so two exceeded units produce the header plus
                // two lines.
                if (!failedValidation)
                {
                    failedValidation = true;
                    licenseInfo.LicenseStatusCode = LicenseInfo.Status.UnitCountExceeded;
                    licenseInfo.LicenseStatusMessage = "Currently installed license is invalid because a licensed limit was exceeded:";
                }

                // A failing unit is logged twice: at Critical above and at Error here.
                Logger.Instance.WriteToLogFile(message, EventSeverity.Error);
                licenseInfo.LicenseStatusMessage += $"\n\r{message}";
            }

            // Set even when validation failed, so later passes use the Information severity.
            _licenseChecked = true;

            if (failedValidation)
            {
                return licenseInfo;
            }

            // Reached only when every unit is valid, or when there are no units to check.
            licenseInfo.LicenseStatusMessage = "Currently installed license is valid.";
            licenseInfo.LicenseStatusCode = LicenseInfo.Status.Valid;
            Logger.Instance.WriteToLogFile($"Module: {module.Name} has an active license. Status: {license.Status}", EventSeverity.Warning);
            return licenseInfo;
        }

        /// <summary>
        /// The result comes from LicenseExtensions.ReplaceLicense before the rebuild. InitLicenses
        /// then recreates every module's license and recounts mailboxes.
        /// </summary>
        public LicenseInfo ReplaceLicenseV2(string newLicense, Type assemblyType)
        {
            var result = LicenseExtensions.ReplaceLicense(newLicense, _licensingModules, _licenses, this);
            this.InitLicenses();

            return result;
        }

        public string GetMachineCode()
        {
            if (_licenses == null || !_licenses.Any())
            {
                return string.Empty;
            }

            // Uses whichever non-null entry the dictionary enumeration yields first. Returns an
            // empty string if none exists.
            License2 license = _licenses.FirstOrDefault(kp => kp.Value != null).Value;
            return license == null ? string.Empty : license.GetMachineCode2();
        }

        public bool RemoveLicense(string moduleName)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown name before the
            // overload's module check runs.
            License2 license = _licenses[moduleName];
            return RemoveLicense(license, moduleName);
        }

        /// <summary>
        /// The module is matched ignoring case, but the dictionary lookup above it needs the exact
        /// name. First throws if no module matches.
        /// </summary>
        internal void LoadDefaultLicense(string moduleName)
        {
            License2 license = _licenses[moduleName];
            LicenseModule module = _licensingModules.First(x => x.Name.ToLower() == moduleName.ToLower());
            if (!string.IsNullOrEmpty(module.TrialCode))
            {
                license.CurrentLicenseStr = module.TrialCode;
                license.SaveCurrentLicenseToFile();
                Logger.Instance.WriteToLogFile($"Default Trial license loaded for module '{moduleName}'.", EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Returns what Deactivate reported. The module's entry is replaced with a new license
        /// whether or not deactivation succeeded.
        /// </summary>
        public bool RemoveLicense(License2 license, string moduleName = "Base")
        {
            Logger.Instance.WriteToLogFile($"Removing license for module '{moduleName}'.");
            if (_licensingModules == null)
            {
                return false;
            }

            LicenseModule module = _licensingModules.FirstOrDefault(m => m.Name == moduleName);
            if (module == null)
            {
                Logger.Instance.WriteToLogFile($"Could not remove license for module '{moduleName}'. Module not found.");
                return false;
            }

            // The passed license is deactivated first. From here on the method works on a new
            // instance built from the module's validation key.
            var isActivated = license.Deactivate();
            // Use the module validation key when re-creating the license.
            license = new License2(ProcessingStage.Paused, module.ValidationKey);

            // Reset it to trial if the module has a trial code.
            license.CurrentLicenseStr = module.TrialCode;
            // Saves the trial code, which is empty for Abroad, so the file no longer holds the
            // removed license.
            license.SaveCurrentLicenseToFile();
            // Overwrite the license for the module the validation key.
            _licenses[module.Name] = license;
            if (isActivated)
            {
                Logger.Instance.WriteToLogFile($"Removed license for module '{moduleName}'.", EventSeverity.Warning);
                // Writes the trial code into the new dictionary entry again and saves it, but only
                // when a trial code exists.
                LoadDefaultLicense(moduleName);
            }

            return isActivated;
        }

        /// <summary>
        /// The indexer throws for a module name that is not in the dictionary.
        /// </summary>
        public LicenseInfo GetLicenseInfo(string moduleName)
        {
            Logger.Instance.WriteToLogFile($"Getting License Info For Module: {moduleName}");
            LicenseInfo licenseInfo = LicenseExtensions.BuildLicenseInfo(_licenses[moduleName]);
            Logger.Instance.WriteToLogFile($"License Info For Module: {moduleName}, IsEvaluationLicense: {licenseInfo.IsEvaluationLicense}, FeaturesMap: {licenseInfo.FeaturesMap}");

            // Add the SITE and Mailbox units to the base module since they are concurrently tracked
            if (moduleName != "Base" && moduleName != "Signatures")
            {
                return licenseInfo;
            }

            // Signatures also receives units calculated from the Base license's features, so both
            // modules are checked against the same mailbox and site limits. Mailboxes use the
            // cached count; sites are counted again below.
            licenseInfo.LicenseUnits.Add(GetLicenseUnit("Base", "MBX", _licenses["Base"], _totalMailboxCount));
            licenseInfo.LicenseUnits.Add(GetLicenseUnit("Base", "SITE", _licenses["Base"], GetSitesCount()));
            return licenseInfo;
        }

        /// <summary>
        /// Unlike GetLicenseInfo, this adds no MBX or SITE units, so each entry reflects only what
        /// BuildLicenseInfo produces.
        /// </summary>
        public IDictionary<string, LicenseInfo> GetAllLicensesInfo()
        {
            Logger.Instance.WriteToLogFile("Getting All Licenses Info");
            var licensesInfo = new Dictionary<string, LicenseInfo>();
            if (_licenses == null || !_licenses.Any())
            {
                return licensesInfo;
            }

            foreach (var kvp in _licenses)
            {
                Logger.Instance.WriteToLogFile($"Getting License Info For License: {kvp.Key}");
                var licenseInfo = LicenseExtensions.BuildLicenseInfo(kvp.Value);
                licensesInfo.Add(kvp.Key, licenseInfo);
            }

            return licensesInfo;
        }

        /// <summary>
        /// A DirectorySearcher with no search root searches the current domain. Any exception, such
        /// as being unable to reach a domain controller, yields the fallback count of 2000.
        /// </summary>
        private static int GetMailboxCount()
        {
            try
            {
                using (DirectorySearcher ldapQuery = new DirectorySearcher())
                {
                    ldapQuery.Filter = MailboxFilter;
                    ldapQuery.SearchScope = SearchScope.Subtree;

                    // Specifying the PageSize enables AD paging support which bypasses the 1000 user limit
                    ldapQuery.PageSize = 1000;

                    // Only the number of results is used, so a single attribute is loaded to keep
                    // each result small.
                    ldapQuery.PropertiesToLoad.Clear();
                    ldapQuery.PropertiesToLoad.Add("sAMAccountName");

                    SearchResultCollection results = ldapQuery.FindAll();
                    return results.Count;
                }
            }
            catch (Exception)
            {
                Logger.Instance.WriteToLogFile("GetMailboxCount: could not query AD for mailbox count, assuming " + FallbackMailboxCount + " mailboxes.", EventSeverity.Warning);
                return FallbackMailboxCount;
            }
        }

        /// <summary>
        /// Returns 0 when no global config is available.
        /// </summary>
        private static int GetSitesCount()
        {
            GlobalConfig globalConfig = MultiSiteStore.Instance.GetGlobalConfig();
            return globalConfig == null ? 0 : globalConfig.GetActiveSitesCount();
        }

        /// <summary>
        /// Returns int.MaxValue for a null license or either unlimited flag. Otherwise the tiers
        /// that are on are added together: 75 and 200 give 275. With no tier on, the limit is 0.
        /// </summary>
        internal int GetMailboxLimitByFeature(License2 license = null)
        {
            License2 baseLicense = license ?? _licenses["Base"];
            if (baseLicense == null)
            {
                return int.MaxValue;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.AllMailboxUnlimited))
            {
                return int.MaxValue;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.BusinessMailboxUnlimited))
            {
                return int.MaxValue;
            }

            var limit = 0;
            if (baseLicense.IsFeatureOn(LicenseFeature.BusinessMailbox75))
            {
                limit += 75;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.BusinessMailbox100))
            {
                limit += 100;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.BusinessMailbox200))
            {
                limit += 200;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.BusinessMailbox400))
            {
                limit += 400;

            }

            if (baseLicense.IsFeatureOn(LicenseFeature.BusinessMailbox600))
            {
                limit += 600;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.BusinessMailbox1000))
            {
                limit += 1000;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.BusinessMailbox2000))
            {
                limit += 2000;
            }

            return limit;
        }

        /// <summary>
        /// Works the same way as the mailbox limit. EnterpriseSites1 plus EnterpriseSites5 gives 6,
        /// no tiers give 0, and the unlimited flag or a null license gives int.MaxValue.
        /// </summary>
        internal int GetSiteLimitByFeature(License2 license = null)
        {
            License2 baseLicense = license ?? _licenses["Base"];
            if (baseLicense == null)
            {
                return int.MaxValue;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.EnterpriseSitesUnlimited))
            {
                return int.MaxValue;
            }

            int limit = 0;
            if (baseLicense.IsFeatureOn(LicenseFeature.EnterpriseSites1))
            {
                limit += 1;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.EnterpriseSites2))
            {
                limit += 2;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.EnterpriseSites5))
            {
                limit += 5;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.EnterpriseSites10))
            {
                limit += 10;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.EnterpriseSites20))
            {
                limit += 20;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.EnterpriseSites40))
            {
                limit += 40;
            }

            if (baseLicense.IsFeatureOn(LicenseFeature.EnterpriseSites80))
            {
                limit += 80;
            }

            return limit;
        }

        /// <summary>
        /// A currentValue of -1 means use the cached mailbox count or the live site count. Modules
        /// other than Base and Signatures, and unit names other than MBX and SITE, return null.
        /// </summary>
        public LicenseUnit GetLicenseUnit(string moduleName, string unitName, License2 license, int currentValue = -1)
        {
            if (moduleName != "Base" && moduleName != "Signatures")
            {
                return null;
            }

            if (unitName == "MBX")
            {
                return new LicenseUnit
                {
                    Name = "MBX",
                    DisplayName = "User Mailboxes",
                    QuantityCounted = (currentValue == -1) ? _totalMailboxCount : currentValue,
                    QuantityLicensed = GetMailboxLimitByFeature(license)
                };
            }

            if (unitName == "SITE")
            {
                // Sites are counted even when currentValue is supplied and the count is not used.
                int totalSites = GetSitesCount();
                return new LicenseUnit
                {
                    Name = "SITE",
                    DisplayName = "Hosted Sites",
                    QuantityCounted = (currentValue == -1) ? totalSites : currentValue,
                    QuantityLicensed = GetSiteLimitByFeature(license)
                };
            }

            return null;
        }

        /// <summary>
        /// Only Base lists unit names. Every other module gets an empty list, Signatures included,
        /// even though GetLicenseInfo adds units for it.
        /// </summary>
        public IEnumerable<string> GetLicenseUnitNames(string moduleName)
        {
            var list = new List<string>();
            if (moduleName == "Base")
            {
                list.Add("MBX");
                list.Add("SITE");
            }

            return list;
        }
    }
}
