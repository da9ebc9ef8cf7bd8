/*
 * Declares the lookups ReplaceLicense uses to check each named unit of a module against a
 * candidate license.
 */
namespace LordeTro.Licensing
{
    using LogicNP.CryptoLicensing;
    using LordeTro.Shared.Infrastructure.Models;
    using System.Collections;
    using System.Collections.Generic;

    internal interface ILicenseUnitManager
    {
        LicenseUnit GetLicenseUnit(string moduleName, string unitName, CryptoLicense license, int currentValue = -1);
        IEnumerable<string> GetLicenseUnitNames(string moduleName);
    }
}
