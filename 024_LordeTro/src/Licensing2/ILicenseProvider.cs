/*
 * Declares lookup of a named license unit under a given license, and listing of the unit names a
 * module exposes.
 */
using System.Collections.Generic;
using LordeTro.Shared.Infrastructure.Models;

namespace Licensing2
{
    internal interface ILicenseProvider
    {
        LicenseUnit GetLicenseUnit(string moduleName, string unitName, License2 license, int currentValue = -1);

        IEnumerable<string> GetLicenseUnitNames(string moduleName);
    }
}
