/*
 * Runs the licensing for the Exchange Tasks snap-in. It defines three license modules and, for
 * each one, loads a CryptoLicensing license from registry storage or saves a new one with the
 * trial code. It then counts mailboxes in Active Directory and compares the count with the limit
 * taken from the Base license's feature flags. Both constructors call Init to build ProductInfo
 * and then, unless told not to, call InitLicenses, which fills the static license dictionary and
 * mailbox unit once and shares them with all later instances. Most public licensing methods call
 * InitLicenses first, so a host built with loadLicenses false loads on first use. ValidateLicense
 * combines the license status, the mailbox unit and the user's last answer to the licensing
 * dialog, and it limits how often that dialog appears.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LogicNP.CryptoLicensing;
using Microsoft.ManagementConsole.Advanced;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Forms.Forms;
using LordeTro.Mmc.Models;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.Licensing;
using Microsoft.ManagementConsole;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Models
{
    /// <summary>
    /// Acts as the host and as its own license and license-unit manager; LicenseManager returns
    /// this same instance.
    /// </summary>
    public class ExchangeTasksHost : IExchangeTasksHost, ILicenseManager, ILicenseUnitManager
    {
        private const string ProductName = "Exchange Tasks 2013";
        private const string HelpFileName = "ExchangeTasks2013.chm";
        /// <summary>
        /// LDAP filter for mail-enabled users: person/user objects that have a home mailbox
        /// database, an alias and proxy addresses, excluding two msExchRecipientDisplayType values;
        /// the final OR clause matches any object that has a name or an account name.
        /// </summary>
        private const string MailboxFilter = "(&(objectCategory=person)(objectClass=user)(homeMDB=*)(mailNickname=*)(proxyAddresses=*)(!msExchRecipientDisplayType=7)(!msExchRecipientDisplayType=8)(|(name=*)(sAMAccountName=*)))";

        /// <summary>
        /// Shared by all instances and keyed by module name; InitLicenses rebuilds it only while it
        /// is null or empty, so the first load stays in use for the process.
        /// </summary>
        private static Dictionary<string, CryptoLicense> _licenses;
        /// <summary>
        /// Time the licensing dialog last appeared; it starts at DateTime.MinValue, so the first
        /// throttle check always passes.
        /// </summary>
        private static DateTime _licenseErrorDisplayed;
        /// <summary>
        /// Set by the last licensing dialog: a cancel makes each later ValidateLicense result false
        /// until a later dialog is closed some other way.
        /// </summary>
        private static bool _userAcceptedDialog = true;

        /// <summary>
        /// Static mailbox unit built from the Base license; although MailboxCount belongs to each
        /// instance, only the first load reads it.
        /// </summary>
        private static LicenseUnit _mailboxUnit;
        /// <summary>
        /// Mailboxes counted in the directory; a positive value given to the constructor is used
        /// instead of a fresh query.
        /// </summary>
        public int MailboxCount { get; private set; }

        #region IExchangeTasksHost Members

        public IUserInteraction Ui { get; private set; }

        public ProductInfo ProductInfo { get; private set; }
        public Image SideBannerImage { get { return Resources.PropertySheetBackground; } }

        #endregion

        #region ILicenseManager Members

        public ILicenseManager LicenseManager { get { return this; } }
        /// <summary>
        /// An empty module name means Base; a missing product info, module or loaded license
        /// returns false without any dialog.
        /// </summary>
        public bool ValidateLicense(string moduleName = "", bool showDialog = true)
        {
            InitLicenses();

            if (ProductInfo == null || ProductInfo.LicenseModules == null || !ProductInfo.LicenseModules.Any())
            {
                return false;
            }

            LicenseModule module = ProductInfo.LicenseModules.FirstOrDefault(l => l.Name == (string.IsNullOrEmpty(moduleName) ? "Base" : moduleName));
            if (module == null)
            {
                return false;
            }

            if (!_licenses.ContainsKey(module.Name))
            {
                return false;
            }

            CryptoLicense license = _licenses[module.Name];
            if (license == null)
            {
                return false;
            }

            // A valid license still fails if the user cancelled the last dialog, and the Base
            // module also fails when the mailbox unit is not valid.
            bool result = license.Status == LicenseStatus.Valid && _userAcceptedDialog;

            if (module.Name == "Base" && !_mailboxUnit.IsValid)
            {
                result = false;
            }

            bool ignoreErrors = false;
            // With showDialog false the result is returned and the dialog state is left as it was.
            if (!showDialog)
            {
                return result;
            }

			// Throttles the dialog: after a passing check it can show again only after 120
			// seconds, after a failing one after 3 seconds; two failing calls 2 seconds apart show
			// it once.
			if (result && _licenseErrorDisplayed.AddSeconds(120) < DateTime.Now ||
				!result && _licenseErrorDisplayed.AddSeconds(3) < DateTime.Now)
			{
				// Counts as near expiry when the expiry date is less than 14 days away or has
				// already passed.
				bool hasValidLicenseNearingTrialExpiration = license.HasDateExpires && license.DateExpires.AddDays(-14) < DateTime.Now;
			    // The dialog appears for evaluation licenses, licenses near expiry, or any failed
			    // check; a valid full license far from expiry only refreshes the timestamp.
			    if (license.IsEvaluationLicense() || hasValidLicenseNearingTrialExpiration && !ignoreErrors || !result)
			    {
			        var dialog = new LicensingForm(this, ProductInfo, Ui, false);
			        // Any close other than Cancel counts as acceptance and lets later checks pass
			        // again.
			        _userAcceptedDialog = dialog.ShowDialog() != DialogResult.Cancel;
                    if (!_userAcceptedDialog)
                    {
                        if (_licenseErrorDisplayed.AddSeconds(3) < DateTime.Now)
                        {
                            _licenseErrorDisplayed = DateTime.Now;
                        }
                        // A cancel returns false even when the license itself is valid.
                        return false;
                     }
			    }
				_licenseErrorDisplayed = DateTime.Now;
			}

            return result;
        }
        /// <summary>
        /// Only Base or an empty name has units; the shared mailbox unit is returned, and an empty
        /// list is returned when no Base license is loaded.
        /// </summary>
        public IEnumerable<LicenseUnit> GetLicensedUnits(string moduleName = "")
        {
            InitLicenses();

            var units = new List<LicenseUnit>();

            if (moduleName != "Base" && moduleName != "")
            {
                return units;
            }

            if (!_licenses.ContainsKey("Base"))
            {
                return units;
            }

            units.Add(_mailboxUnit);

            return units;
        }
        /// <summary>
        /// Converts the stored license to LicenseInfo and returns null for an unknown module; for
        /// Base, an invalid mailbox unit changes the status to a generic failure with the message
        /// Mailbox Count Exceeded.
        /// </summary>
        public LicenseInfo GetLicenseInfo(string moduleName = "")
        {
            InitLicenses();

            string name = string.IsNullOrEmpty(moduleName) ? "Base" : moduleName;
            if (!_licenses.ContainsKey(name))
            {
                return null;
            }

            LicenseInfo result = _licenses[name].ToLicenseInfo();

            if (name == "Base" && !_mailboxUnit.IsValid)
            {
                result.LicenseStatusCode = LicenseInfo.Status.GenericFailure;
                result.LicenseStatusMessage = "Mailbox Count Exceeded";
            }

            return result;
        }
        /// <summary>
        /// Applies the same conversion and mailbox override as GetLicenseInfo to each loaded
        /// module; returns an empty dictionary when nothing is loaded.
        /// </summary>
        public IDictionary<string, LicenseInfo> GetAllLicensesInfo()
        {
            InitLicenses();

            var result = new Dictionary<string, LicenseInfo>();
            if (_licenses == null || !_licenses.Any())
            {
            	return result;
            }

        	foreach (var kp in _licenses)
        	{
        		LicenseInfo info = kp.Value.ToLicenseInfo();

        		if (kp.Key == "Base" && !_mailboxUnit.IsValid)
        		{
        			info.LicenseStatusCode = LicenseInfo.Status.GenericFailure;
        			info.LicenseStatusMessage = "Mailbox Count Exceeded";
        		}
				
				result.Add(kp.Key, info);
        	}

        	return result;
        }
        /// <summary>
        /// The helper receives the shared dictionary; when the result is valid and a Base license
        /// exists, the mailbox limit is recomputed from that license while the counted value is
        /// kept.
        /// </summary>
        public LicenseInfo ReplaceLicense(string licenseCodeOrSerial)
        {
            InitLicenses();

            var result = CryptoLicensingHelper.ReplaceLicense(licenseCodeOrSerial, ProductInfo.LicenseModules, _licenses, this);
            if (result.LicenseStatusCode == LicenseInfo.Status.Valid && _licenses.ContainsKey("Base") && _mailboxUnit != null)
            {
                _mailboxUnit.QuantityLicensed = GetMailboxLimitByFeature(_licenses["Base"]);
            }
            return result;
        }
	    /// <summary>
	    /// Resets a module to its trial code by saving a new registry-stored license and putting it
	    /// in the cache; returns null on success, or a message when the module list or module is
	    /// missing. The mailbox unit's limit is not recomputed here.
	    /// </summary>
	    public string RemoveLicense(string moduleName = "")
        {
        	InitLicenses();

            string modName = string.IsNullOrEmpty(moduleName) ? "Base" : moduleName;
            if (ProductInfo == null || ProductInfo.LicenseModules == null)
            {
                return "Modules list is empty.";
            }

            LicenseModule module = ProductInfo.LicenseModules.FirstOrDefault(m => m.Name == modName);
            if (module == null)
            {
                return "Module not found.";
            }


            var license = new CryptoLicense(LicenseStorageMode.ToRegistry, module.ValidationKey);
            license.LicenseCode = module.TrialCode;
        	license.Save();

            if (_licenses.ContainsKey(module.Name))
            {
                _licenses[module.Name] = license;
            }
            else
            {
                _licenses.Add(module.Name, license);
            }
            return null;
        }
        /// <summary>
        /// The machine code comes from the first non-null license in the dictionary; returns an
        /// empty string when none is loaded.
        /// </summary>
        public string GetMachineCode()
        {
            InitLicenses();

            if (_licenses == null || !_licenses.Any())
            {
				return string.Empty;
            }

            CryptoLicense license = _licenses.FirstOrDefault(kp => kp.Value != null).Value;
            if (license == null)
            {
                return string.Empty;
            }

            return license.GetLocalMachineCodeAsString();
        }

        /// <summary>
        /// Builds a new mailbox unit for a given license and leaves the shared unit unchanged: the
        /// limit comes from that license's features, and a currentValue of -1 reuses the stored
        /// count. Any other module or unit name returns null. It reads _mailboxUnit, so
        /// InitLicenses must have run first.
        /// </summary>
        public LicenseUnit GetLicenseUnit(string moduleName, string unitName, CryptoLicense license, int currentValue = -1)
        {
            if (moduleName != "Base")
            {
                return null;
            }

            if (unitName != _mailboxUnit.Name)
            {
                return null;
            }

            var result = new LicenseUnit
                             {
                                 Name = _mailboxUnit.Name,
                                 DisplayName = _mailboxUnit.DisplayName,
                                 QuantityLicensed = GetMailboxLimitByFeature(license),
                                 QuantityCounted = currentValue == -1 ? _mailboxUnit.QuantityCounted : currentValue
                             };

            return result;
        }
        /// <summary>
        /// Ignores moduleName and always returns the single mailbox unit name.
        /// </summary>
        public IEnumerable<string> GetLicenseUnitNames(string moduleName)
        {
            return new List<string>() { _mailboxUnit.Name };
        }
        #endregion

        /// <summary>
        /// Defines the Base, GPO and RPT modules, each with its own validation key, trial code and
        /// settings file, and builds ProductInfo with the executing assembly's version; Group
        /// Policy is then set up with the registry prefix from ProductInfo.
        /// </summary>
        private void Init()
        {
			var baseModule = new LicenseModule
								 {
									 Name = "Base",
									 DisplayName = "Application License",
									 ServiceSettingsFile = @"%AppDomainAppPath%App_Data\ExchangeTasks2013v1_Base_settings.xml",
									 ValidationKey = "<BASE_VALIDATION_KEY>",
									 TrialCode = "<BASE_TRIAL_CODE>"
								 };
            var gpoModule = new LicenseModule
                            {
                                Name = "GPO",
                                DisplayName = "GPO Module",
                                ServiceSettingsFile = @"%AppDomainAppPath%App_Data\ExchangeTasks2013v1_GPO_settings.xml",
                                ValidationKey = "<GPO_VALIDATION_KEY>",
                                TrialCode = "<GPO_TRIAL_CODE>"
                            };
            var rptModule = new LicenseModule
                            {
                                Name = "RPT",
                                DisplayName = "Reporting Module",
                                ServiceSettingsFile = @"%AppDomainAppPath%App_Data\ExchangeTasks2013v1_Reports_settings.xml",
                                ValidationKey = "<RPT_VALIDATION_KEY>",
                                TrialCode = "<RPT_TRIAL_CODE>"
                            };

	        var modules = new List<LicenseModule> { baseModule, gpoModule, rptModule };

			ProductInfo = new ProductInfo(
				Assembly.GetExecutingAssembly().GetName().Version,
				ProductName,
				@"http://www.vendor.example/downloads/ExchangeTasks2013Version.dat",
                string.Empty,
				modules,
				"ExchangeTasks2013",
				@"http://www.vendor.example/products/exchange-tasks-2013");

			GroupPolicy.GroupPolicyInit(ProductInfo.GroupPolicyRegPrefix);
		}

        /// <summary>
        /// Loads each module's license from registry storage; if a license fails to load, the
        /// module's trial code is saved in its place, so every module ends up with an entry.
        /// </summary>
        private void InitLicenses()
        {
            if (_licenses == null || !_licenses.Any())
            {
                _licenses = new Dictionary<string, CryptoLicense>();

                foreach (LicenseModule module in ProductInfo.LicenseModules)
                {
                    var license = new CryptoLicense(LicenseStorageMode.ToRegistry, module.ValidationKey);
                    if (!license.Load())
                    {
                        license.LicenseCode = module.TrialCode;
                        license.Save();

                        Logger.Instance.WriteToLogFile(string.Format("Default Trial license loaded for module '{0}'.", module.Name), EventSeverity.Information);
                    }
                    else if (license.HasDateExpires)
                    {
                        // A loaded license that expires on either of these two fixed days is also
                        // overwritten with the trial code.
                        if ((license.DateExpires.Day == 30 && license.DateExpires.Month == 9 && license.DateExpires.Year == 2013) ||
                            (license.DateExpires.Day == 31 && license.DateExpires.Month == 10 && license.DateExpires.Year == 2013))
                        {
                            license.LicenseCode = module.TrialCode;
                            license.Save();

                            Logger.Instance.WriteToLogFile(string.Format("Old beta license for '{0}' module replaced with default trial code.", module.Name), EventSeverity.Information);
                        }
                    }

                    _licenses.Add(module.Name, license);

                    // Only the Base license defines the mailbox unit; the directory is queried
                    // unless the constructor gave a positive count, and the count is written back
                    // to MailboxCount.
                    if (module.Name == "Base")
                    {
                        int maxMailboxes = GetMailboxLimitByFeature(license);
                        _mailboxUnit = new LicenseUnit
                                           {
                                               Name = "MBX",
                                               DisplayName = "User Mailboxes",
                                               QuantityLicensed = maxMailboxes,
                                               QuantityCounted = MailboxCount > 0 ? MailboxCount : GetMailboxCount(maxMailboxes),
                                           };
                        MailboxCount = _mailboxUnit.QuantityCounted;
                    }
                }
            }
        }
        /// <summary>
        /// A mailboxCount that is not positive, such as the default -1, makes license loading query
        /// the directory; loadLicenses false leaves loading to the first licensing call.
        /// </summary>
        public ExchangeTasksHost(int mailboxCount = -1, Microsoft.ManagementConsole.Advanced.Console console = null, bool loadLicenses = true)
        {
            MailboxCount = mailboxCount;
            Init();
            Ui = new MmcUserInteraction(console, ProductInfo.Name, HelpFileName);
            if (loadLicenses)
            {
                InitLicenses();
            }
        }

        /// <summary>
        /// MailboxCount stays 0 here, so loading queries the directory unless the shared licenses
        /// were already loaded.
        /// </summary>
        public ExchangeTasksHost(PropertySheet propertySheet, bool loadLicenses = true)
        {
            Init();
            Ui = new MmcUserInteraction(propertySheet, ProductInfo.Name, HelpFileName);
            if (loadLicenses)
            {
                InitLicenses();
            }
        }

        /// <summary>
        /// Returns int.MaxValue without a query when the limit is unlimited, and also on any
        /// directory error.
        /// </summary>
        private static int GetMailboxCount(int maximumCount)
        {
            try
            {
                if (maximumCount == int.MaxValue)
                {
                    return int.MaxValue;
                }

                using (DirectorySearcher searcher = new DirectorySearcher())
                {
                    searcher.Filter = MailboxFilter;
                    searcher.SearchScope = SearchScope.Subtree;
                    searcher.PageSize = 1000;

                    // Asking for one more result than the limit shows the limit was exceeded
                    // without reading every mailbox; a limit of 25 stops at 26 results. A limit of
                    // -1, from an evaluation license, sets no size limit.
                    if (maximumCount != -1)
                    {
                        searcher.SizeLimit = maximumCount + 1;
                    }

                    // Only one attribute is loaded, because only the count of results is used.
                    searcher.PropertiesToLoad.Clear();
                    searcher.PropertiesToLoad.Add("sAMAccountName");

                    SearchResultCollection results = searcher.FindAll();
                    return results.Count;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetMailboxCount");
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Turns the license's feature flags into a mailbox limit: null gives int.MaxValue, an
        /// evaluation license gives -1 (no search size limit), and Feature15 means unlimited.
        /// </summary>
        private static int GetMailboxLimitByFeature(CryptoLicense license)
        {
            if (license == null)
            {
                return int.MaxValue;
            }

            if (license.IsEvaluationLicense())
            {
                return -1;
            }

            if (license.IsFeaturePresent(LicenseFeatures.Feature15, throwException: false))
            {
                return int.MaxValue;
            }

            // Otherwise each feature present adds its fixed amount; Feature1 and Feature3 give 5 +
            // 20 = 25, and with none present the limit is 0.
            int quantity = 0;
            if (license.IsFeaturePresent(LicenseFeatures.Feature1, throwException: false))
            {
                quantity += 5;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature2, throwException: false))
            {
                quantity += 10;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature3, throwException: false))
            {
                quantity += 20;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature4, throwException: false))
            {
                quantity += 40;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature5, throwException: false))
            {
                quantity += 80;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature6, throwException: false))
            {
                quantity += 100;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature7, throwException: false))
            {
                quantity += 200;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature8, throwException: false))
            {
                quantity += 400;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature9, throwException: false))
            {
                quantity += 800;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature10, throwException: false))
            {
                quantity += 1000;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature11, throwException: false))
            {
                quantity += 2000;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature12, throwException: false))
            {
                quantity += 4000;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature13, throwException: false))
            {
                quantity += 8000;
            }
            if (license.IsFeaturePresent(LicenseFeatures.Feature14, throwException: false))
            {
                quantity += 10000;
            }

            return quantity;
        }
    }
}
