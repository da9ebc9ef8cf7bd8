using System.Collections.Generic;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Shared.Infrastructure.Interfaces
{
    /// <summary>
    /// The licence operations a product host offers to the shared licensing forms.
    /// </summary>
    public interface ILicenseManager
    {
        bool ValidateLicense(string moduleName = "", bool showDialog = true);

        IEnumerable<LicenseUnit> GetLicensedUnits(string moduleName = "");

        LicenseInfo GetLicenseInfo(string moduleName = "");

        IDictionary<string, LicenseInfo> GetAllLicensesInfo();

        LicenseInfo ReplaceLicense(string licenseCodeOrSerial);

        string RemoveLicense(string moduleName = "");

        string GetMachineCode();
    }
}
