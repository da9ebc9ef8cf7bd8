/*
 * Builds LicenseInfo snapshots from CryptoLicense objects and replaces a module's stored license
 * with one made from a pasted serial or license code. ReplaceLicense walks the supplied modules
 * and acts only on modules that already have a license in the dictionary. For each such module it
 * builds a candidate license and checks it in a fixed order: identity, unit limits, then a rule
 * that refuses unrestricted licenses. Only then does it copy the candidate into the stored license
 * and save it. RemoveNonBase64Chars cleans license codes before they are assigned; serials are not
 * cleaned.
 */
using LogicNP.CryptoLicensing;
using System;
using System.Collections.Generic;
using System.Reflection;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Licensing
{
    internal static class CryptoLicensingHelper
    {
        /// <summary>
        /// Copies the limits and usage counters into a new LicenseInfo. The status code and message
        /// are not set here; callers fill them in afterwards.
        /// </summary>
        internal static LicenseInfo ToLicenseInfo(this CryptoLicense license)
        {
            return new LicenseInfo
            {
                FeaturesMap = (LicenseInfo.Features)license.Features,
                IsEvaluationLicense = license.IsEvaluationLicense(),
                IsEvaluationExpired = license.IsEvaluationExpired(),
                HasMaxUsageDays = license.HasMaxUsageDays,
                HasMaxUniqueUsageDays = license.HasMaxUniqueUsageDays,
                HasMaxExecutions = license.HasMaxExecutions,
                MaxUsageDays = license.MaxUsageDays,
                CurrentUsageDays = license.CurrentUsageDays,
                MaxUniqueUsageDays = license.MaxUniqueUsageDays,
                CurrentUniqueUsageDays = license.CurrentUniqueUsageDays,
                MaxExecutions = license.MaxExecutions,
                CurrentExecutions = license.CurrentExecutions,
                HasDateExpires = license.HasDateExpires,
                DateExpires = license.DateExpires,
                UserData = license.UserData,
            };
        }

        /// <summary>
        /// Returns the outcome for the first module that reaches a decision. Modules with no stored
        /// license are skipped entirely.
        /// </summary>
        internal static LicenseInfo ReplaceLicense(string licenseCodeOrSerial, IEnumerable<LicenseModule> licenseModules, Dictionary<string, CryptoLicense> licenses, ILicenseUnitManager unitManager = null)
        {
            // Only the outer line breaks and spaces are trimmed here. Inner characters are
            // stripped later, and only for license codes.
            var licenseCodeValue = licenseCodeOrSerial.Trim('\r', '\n', ' ');
            // This default is what the caller receives if the module list is empty or no module
            // has a stored license.
            LicenseInfo result = new LicenseInfo
            {
                LicenseStatusCode = LicenseInfo.Status.GenericFailure,
                LicenseStatusMessage = "General failure.",
            };
            // Process licenses for supplied modules
            foreach (LicenseModule licenseModule in licenseModules)
            {
                // A fresh candidate is built for each module with that module's validation key, so
                // the same code can be valid for one module and invalid for another.
                CryptoLicense cryptoLicense = new CryptoLicense(LicenseStorageMode.AutoDetect, licenseModule.ValidationKey);
                // Set license service
                cryptoLicense.LicenseServiceURL = "https://licensing.example/Service.asmx";
                // Set license service settings
                cryptoLicense.LicenseServiceSettingsFilePath = licenseModule.ServiceSettingsFile;
                // Set host assembly
                cryptoLicense.HostAssembly = Assembly.GetExecutingAssembly();
                // If license exists for the module
                if (licenses != null && licenses.ContainsKey(licenseModule.Name) && (licenses[licenseModule.Name] != null))
                {
                    // Get license to replace
                    CryptoLicense currentLicense = licenses[licenseModule.Name];
                    // Fill result
                    result = currentLicense.ToLicenseInfo();
                    // Determine if it is serial or license code and get license
                    SerialValidationResult serialValidationResult = SerialValidationResult.SerialRequired;
                    // serialValidationResult starts as SerialRequired, so input that is not a
                    // serial falls through to the license-code branch. A serial lookup that
                    // returns anything other than Invalid or SerialRequired skips that branch and
                    // leaves the candidate as the lookup set it.
                    if (CryptoLicense.IsSerial(licenseCodeValue))
                    {
                        serialValidationResult = cryptoLicense.GetLicenseFromSerial(licenseCodeValue);
                        if (serialValidationResult == SerialValidationResult.Invalid)
                        {
                            result.LicenseStatusCode = LicenseInfo.Status.SerialCodeInvalid;
                            result.LicenseStatusMessage = string.Format("Replacing the license failed: {0}", result.LicenseStatusCode);
                            // The failure stays in result while the next module is tried. If this
                            // was the last module, the caller gets SerialCodeInvalid.
                            continue;
                        }
                    }
                    if (serialValidationResult == SerialValidationResult.SerialRequired)
                    {
                        // For example, "ABC+/=\r\n 12" becomes "ABC+/=12".
                        cryptoLicense.LicenseCode = licenseCodeValue.RemoveNonBase64Chars();
                    }
                    // If licenses are identical 
                    if (cryptoLicense.LicenseCode == currentLicense.LicenseCode)
                    {
                        var message = "Supplied license is identical to the existing one.";
                        // An identical code ends the whole call, not just this module, and nothing
                        // is saved.
                        Logger.Instance.WriteToEventViewer("ReplaceLicense: " + message, EventSeverity.Information, 1);
                        Logger.Instance.WriteToLogFile("ReplaceLicense: " + message, EventSeverity.Information);
                        // Fill result
                        result.LicenseStatusCode = LicenseInfo.Status.IdenticalLicnese;
                        result.LicenseStatusMessage = message;
                        return result;
                    }
                    bool hasInvalidUnit = false;
                    // If a unit manager is provided
                    if (unitManager != null && cryptoLicense.Status == LicenseStatus.Valid)
                    {
                        // Check limited units counters
                        foreach (string type in unitManager.GetLicenseUnitNames(licenseModule.Name))
                        {
                            // Each unit is measured against the candidate license, not the stored
                            // one. A null unit is treated as not limited.
                            var limit = unitManager.GetLicenseUnit(licenseModule.Name, type, cryptoLicense);
                            if ((limit != null) && !limit.IsValid)
                            {
                                // The first failing unit sets the heading. Every failing unit then
                                // appends a line: with 10 licensed, 12 counted and the name
                                // "users", the line reads "current license has 10 users limit,
                                // found 12 users.".
                                if (!hasInvalidUnit)
                                {
                                    hasInvalidUnit = true;
                                    result.LicenseStatusCode = LicenseInfo.Status.UnitCountExceeded;
                                    result.LicenseStatusMessage = "Supplied license is invalid because a licensed limit was exceeded:";
                                }
                                var message = String.Format("current license has {0} {2} limit, found {1} {2}.",
                                    limit.QuantityLicensed, limit.QuantityCounted, limit.DisplayName);
                                // Each failure line is prefixed with "\n\r" and appended to the
                                // heading.
                                result.LicenseStatusMessage += "\n\r" + message;
                            }
                        }
                    }
                    if (hasInvalidUnit)
                    {
                        Logger.Instance.WriteToEventViewer("ReplaceLicense: " + result.LicenseStatusMessage, EventSeverity.Warning, 1);
                        Logger.Instance.WriteToLogFile("ReplaceLicense: " + result.LicenseStatusMessage, EventSeverity.Warning);
                        // Returning here skips the save, so the stored license stays unchanged.
                        return result;
                    }
                    // Check if unlimited license is provided without activation.
                    if (cryptoLicense.Status == LicenseStatus.Valid &&
                            !cryptoLicense.HasMaxActivations &&
                            !cryptoLicense.HasMachineCode &&
                            !cryptoLicense.HasDateExpires &&
                            !cryptoLicense.HasMaxUniqueUsageDays &&
                            !cryptoLicense.HasMaxUsageDays &&
                            !cryptoLicense.IsEvaluationLicense() &&
                            !cryptoLicense.HasMaxExecutions &&
                            !cryptoLicense.HasMaxCumulativeRuntime &&
                            !cryptoLicense.HasMaxRuntime &&
                            !cryptoLicense.HasLeaseExpires)
                    {
                        // A valid license that carries none of the listed restrictions is refused.
                        // Any one of them, such as a machine code or an expiry date, lets it
                        // through.
                        result.LicenseStatusCode = LicenseInfo.Status.ActivationFailed;
                        result.LicenseStatusMessage = "Cannot use unrestricted license without activation.";
                        return result;
                    }
                    // If everything went OK, copy the settings to the current license and save it
                    if (cryptoLicense.Status == LicenseStatus.Valid)
                    {
                        // The settings go into the existing object held in the dictionary, so
                        // callers sharing that instance see the new license. Save persists it, and
                        // result is rebuilt from the updated license.
                        currentLicense.CopySettingsFrom(cryptoLicense);
                        currentLicense.Save();
                        result = currentLicense.ToLicenseInfo();
                        result.LicenseStatusMessage = "Supplied license is valid.";
                        result.LicenseStatusCode = LicenseInfo.Status.Valid;
                        return result;
                    }
                    // The cast relies on LicenseInfo.Status sharing its numbering with
                    // LicenseStatus.
                    result.LicenseStatusCode = (LicenseInfo.Status)cryptoLicense.Status;
                    result.LicenseStatusMessage = "";
                    // Only SerialCodeInvalid moves on to the next module; every other non-valid
                    // status returns at once.
                    if (result.LicenseStatusCode == LicenseInfo.Status.SerialCodeInvalid)
                    {
                        continue;
                    }
                    return result;
                }
            }
            // Reached only when no module returned, so result is either the generic-failure
            // default or the last SerialCodeInvalid kept by a continue.
            return result;
        }

        /// <summary>
        /// A licence code is Base64; characters a paste brings along (breaks, spaces, quotes) are
        /// dropped.
        /// </summary>
        private static string RemoveNonBase64Chars(this string text)
        {
            // Keeps only A–Z, a–z, 0–9, '+', '/' and '='. An empty string or one with no such
            // characters yields "".
            var kept = new System.Text.StringBuilder(text.Length);
            foreach (var c in text)
            {
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '+' || c == '/' || c == '=')
                {
                    kept.Append(c);
                }
            }
            return kept.ToString();
        }
    }
}
