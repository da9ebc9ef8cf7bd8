/*
 * The contract ReplaceLicense uses for per-module limits: list a module's unit names, then measure
 * each unit against a given license.
 */
using System.Collections.Generic;
using LogicNP.CryptoLicensing;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Licensing
{
    interface ILicenseUnitManager
    {
        LicenseUnit GetLicenseUnit(string moduleName, string unitName, CryptoLicense license, int currentValue = -1);
        IEnumerable<string> GetLicenseUnitNames(string moduleName);
    }
}
