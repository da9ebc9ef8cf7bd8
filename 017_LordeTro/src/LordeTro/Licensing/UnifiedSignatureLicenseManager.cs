using System.Collections.Generic;
using System.Linq;
using LogicNP.CryptoLicensing;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Licensing
{
    /// <summary>
    /// The licences of the signature service (written for this build in place of the obfuscated
    /// Core/LicenseManager.cs), one CryptoLicense per module, loaded once per process: a module
    /// without a stored licence gets its trial code. "Base" and "Signatures" are the modules the
    /// admin portal reads from GetAllLicensesInfo. Replacing goes through
    /// CryptoLicensingHelper.ReplaceLicense; the checks of every licence stay with the library.
    /// </summary>
    internal sealed class UnifiedSignatureLicenseManager : ILicenseManager
    {
        private static readonly object SyncRoot = new object();
        private static UnifiedSignatureLicenseManager _instance;

        private readonly List<LicenseModule> _licenseModules = new List<LicenseModule>
        {
            new LicenseModule { Name = "Base", DisplayName = "Base" },
            new LicenseModule { Name = "Signatures", DisplayName = "Signatures" }
        };

        private readonly Dictionary<string, CryptoLicense> _licenses = new Dictionary<string, CryptoLicense>();

        private UnifiedSignatureLicenseManager()
        {
            foreach (var module in _licenseModules)
            {
                var license = new CryptoLicense(LicenseStorageMode.ToRegistry, module.ValidationKey);
                if (!license.Load())
                {
                    license.LicenseCode = module.TrialCode;
                    license.Save();
                    Logger.Instance.WriteToLogFile(string.Format("Default trial license loaded for module '{0}'.", module.Name), EventSeverity.Information);
                }
                _licenses.Add(module.Name, license);
            }
        }

        internal static UnifiedSignatureLicenseManager Instance
        {
            get
            {
                lock (SyncRoot)
                {
                    return _instance ?? (_instance = new UnifiedSignatureLicenseManager());
                }
            }
        }

        /// <summary>True when the module's licence is valid ("Base" when no name is given).</summary>
        public bool ValidateLicense(string moduleName = "", bool showDialog = true)
        {
            CryptoLicense license;
            return _licenses.TryGetValue(string.IsNullOrEmpty(moduleName) ? "Base" : moduleName, out license)
                   && license.Status == LicenseStatus.Valid;
        }

        /// <summary>True when any module of the service is licensed.</summary>
        internal bool IsAnyModuleLicensed()
        {
            return _licenseModules.Any(m => ValidateLicense(m.Name, false));
        }

        /// <summary>No module of the service counts units.</summary>
        public IEnumerable<LicenseUnit> GetLicensedUnits(string moduleName = "")
        {
            return new List<LicenseUnit>();
        }

        public LicenseInfo GetLicenseInfo(string moduleName = "")
        {
            CryptoLicense license;
            if (!_licenses.TryGetValue(string.IsNullOrEmpty(moduleName) ? "Base" : moduleName, out license))
            {
                return null;
            }
            var result = license.ToLicenseInfo();
            result.LicenseStatusCode = (LicenseInfo.Status)license.Status;
            return result;
        }

        public IDictionary<string, LicenseInfo> GetAllLicensesInfo()
        {
            return _licenses.Keys.ToDictionary(name => name, name => GetLicenseInfo(name));
        }

        public LicenseInfo ReplaceLicense(string licenseCodeOrSerial)
        {
            return CryptoLicensingHelper.ReplaceLicense(licenseCodeOrSerial, _licenseModules, _licenses);
        }

        /// <summary>
        /// Puts the module back on its trial code; null on success, else the reason.
        /// </summary>
        public string RemoveLicense(string moduleName = "")
        {
            var module = _licenseModules.FirstOrDefault(m => m.Name == (string.IsNullOrEmpty(moduleName) ? "Base" : moduleName));
            if (module == null)
            {
                return "Module not found.";
            }
            var license = new CryptoLicense(LicenseStorageMode.ToRegistry, module.ValidationKey);
            license.LicenseCode = module.TrialCode;
            license.Save();
            _licenses[module.Name] = license;
            return null;
        }

        /// <summary>The machine code is the same for every module on this machine.</summary>
        public string GetMachineCode()
        {
            var license = _licenses.Values.FirstOrDefault(l => l != null);
            return license == null ? string.Empty : license.GetLocalMachineCodeAsString();
        }
    }
}
