using System.Collections.Generic;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;

namespace App
{
    /// <summary>
    /// Passes licence calls on to the registry and falls back to the default core module when no
    /// name is given.
    /// </summary>
    class LicenseManager : ILicenseManager
    {
        public bool ValidateLicense(string moduleName, bool showDialog = true)
        {
            // A null, empty or whitespace-only name is treated as the default module.
            moduleName = string.IsNullOrWhiteSpace(moduleName) ? "LordeTro.XtraBanner.Core" : moduleName;
            return ConfigurationPointProxy.ClientProxy.IsLicenseValidated(moduleName);
        }

        public IEnumerable<LicenseUnit> GetLicensedUnits(string moduleName)
        {
            moduleName = string.IsNullOrWhiteSpace(moduleName) ? "LordeTro.XtraBanner.Core" : moduleName;
            return ConfigurationPointProxy.ClientProxy.GetLicenseInfo(moduleName).LicenseUnits;
        }

        public LicenseInfo GetLicenseInfo(string moduleName)
        {
            moduleName = string.IsNullOrWhiteSpace(moduleName) ? "LordeTro.XtraBanner.Core" : moduleName;
            return ConfigurationPointProxy.ClientProxy.GetLicenseInfo(moduleName);
        }

        public IDictionary<string, LicenseInfo> GetAllLicensesInfo()
        {
            return ConfigurationPointProxy.ClientProxy.GetAllLicensesInfo();
        }

        public LicenseInfo ReplaceLicense(string licenseCodeOrSerial)
        {
            return ConfigurationPointProxy.ClientProxy.ReplaceLicense(licenseCodeOrSerial);

        }

        /// <summary>
        /// No default name applies here, unlike the lookups above.
        /// </summary>
        public string RemoveLicense(string moduleName)
        {
            var result = ConfigurationPointProxy.ClientProxy.RemoveLicense(moduleName);

            // Turns an empty or whitespace-only registry result into null, so callers only have to
            // check for null.
            return string.IsNullOrWhiteSpace(result) ? null : result;
        }
        
        public string GetMachineCode()
        {
            return ConfigurationPointProxy.ClientProxy.GetMachineCode();
        }
    }
}
