using System.Collections.Generic;
using LordeTro.Shared.Infrastructure.Classes;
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
            return LicenseRegistry.Instance.ValidateLicense(moduleName);
        }

        public IEnumerable<LicenseUnit> GetLicensedUnits(string moduleName)
        {
            moduleName = string.IsNullOrWhiteSpace(moduleName) ? "LordeTro.XtraBanner.Core" : moduleName;
            return LicenseRegistry.Instance.GetLicenseInfo(moduleName).Units;
        }

        public LicenseInfo GetLicenseInfo(string moduleName)
        {
            moduleName = string.IsNullOrWhiteSpace(moduleName) ? "LordeTro.XtraBanner.Core" : moduleName;
            return LicenseRegistry.Instance.GetLicenseInfo(moduleName);
        }

        public IDictionary<string, LicenseInfo> GetAllLicensesInfo()
        {
            return LicenseRegistry.Instance.GetAllLicensesInfo();
        }

        public LicenseInfo ReplaceLicense(string licenseCodeOrSerial)
        {
            return LicenseRegistry.Instance.ReplaceLicense(licenseCodeOrSerial);

        }

        /// <summary>
        /// No default name applies here, unlike the lookups above.
        /// </summary>
        public string RemoveLicense(string moduleName)
        {
            var result = LicenseRegistry.Instance.RemoveLicense(moduleName);

            // Turns an empty or whitespace-only registry result into null, so callers only have to
            // check for null.
            return string.IsNullOrWhiteSpace(result) ? null : result;
        }
        
        public string GetMachineCode()
        {
            return LicenseRegistry.Instance.GetMachineCode();
        }
    }
}
