/*
 * Converts CryptoLicensing licenses into LicenseInfo results and replaces a module's license with
 * a code or serial the user pastes in. ReplaceLicense walks the license modules and builds a
 * candidate license for each from that module's validation key. It checks the candidate against
 * the module's current license in the dictionary, against unit counts from an optional
 * ILicenseUnitManager, and against an activation rule. A candidate that passes every check is
 * copied into the current license and saved; otherwise the returned LicenseInfo carries a status
 * code and message.
 */
using LogicNP.CryptoLicensing;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Licensing
{
    using LordeTro.Shared.Infrastructure;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;

    internal static class CryptoLicensingHelper
    {
        /// <summary>
        /// Copies feature flags, evaluation state, usage and execution limits with their current
        /// counts, expiry date and user data into a new LicenseInfo; status code and message are
        /// left to the caller.
        /// </summary>
        internal static LicenseInfo ToLicenseInfo(this CryptoLicense license)
        {
            var li = new LicenseInfo();
            li.FeaturesMap = (LicenseInfo.Features)license.Features;
            li.IsEvaluationLicense = license.IsEvaluationLicense();
            li.IsEvaluationExpired = license.IsEvaluationExpired() == true;
            li.HasMaxUsageDays = license.HasMaxUsageDays;
            li.HasMaxUniqueUsageDays = license.HasMaxUniqueUsageDays;
            li.HasMaxExecutions = license.HasMaxExecutions;
            li.MaxUsageDays = license.MaxUsageDays;
            li.CurrentUsageDays = license.CurrentUsageDays;
            li.MaxUniqueUsageDays = license.MaxUniqueUsageDays;
            li.CurrentUniqueUsageDays = license.CurrentUniqueUsageDays;
            li.MaxExecutions = license.MaxExecutions;
            li.CurrentExecutions = license.CurrentExecutions;
            li.HasDateExpires = license.HasDateExpires;
            li.DateExpires = license.DateExpires;
            li.UserData = license.UserData;
            return li;
        }

        internal static LicenseInfo ReplaceLicense(string licenseCodeOrSerial, IEnumerable<LicenseModule> licenseModules,
            Dictionary<string, CryptoLicense> licenses, ILicenseUnitManager unitManager = null)
        {
            // Only line breaks and spaces at the ends are trimmed here; inner ones in a license
            // code are dropped later by RemoveNonBase64Chars.
            var licenseTrimmed = licenseCodeOrSerial.Trim(new char[] { '\r', '\n', ' ' });
            // Returned unchanged when no module has a non-null current license in the dictionary,
            // including when the dictionary itself is null.
            var licence = new LicenseInfo() { LicenseStatusCode = LicenseInfo.Status.GenericFailure, LicenseStatusMessage = "General failure." };
            foreach(var m in licenseModules)
            {
                // The candidate is built anew for every module so that it validates with that
                // module's own key.
                var license = new CryptoLicense(LicenseStorageMode.AutoDetect, m.ValidationKey);
                license.LicenseServiceURL = "https://licensing.example/Service.asmx";
                license.LicenseServiceSettingsFilePath = m.ServiceSettingsFile;
                license.HostAssembly = Assembly.GetExecutingAssembly();
                if(licenses == null)
                {
                    continue;
                }
                if(!licenses.ContainsKey(m.Name))
                {
                    continue;
                }
                if(licenses[m.Name] == null)
                {
                    continue;
                }
                var currentLicense = licenses[m.Name];
                // The result starts from the installed license's data, so a rejection still
                // reports what is installed now.
                licence = currentLicense.ToLicenseInfo();
                // SerialRequired also marks input that is not a serial, which is then treated as a
                // license code below.
                SerialValidationResult retValueInitial = SerialValidationResult.SerialRequired;
                if(CryptoLicense.IsSerial(licenseTrimmed))
                {
                    retValueInitial = license.GetLicenseFromSerial(licenseTrimmed);
                    if(retValueInitial == SerialValidationResult.Invalid)
                    {
                        licence.LicenseStatusCode = LicenseInfo.Status.SerialCodeInvalid;
                        licence.LicenseStatusMessage = $"Replacing the license failed: {licence.LicenseStatusCode}";
                        // An invalid serial for this module does not end the search; if no later
                        // module changes the result, this status is what gets returned.
                        continue;
                    }
                }
                if(retValueInitial == SerialValidationResult.SerialRequired)
                {
                    license.LicenseCode = licenseTrimmed.RemoveNonBase64Chars();
                }
                // The comparison uses the candidate's code as set above, so breaks or quotes in a
                // pasted code do not hide a duplicate.
                if(license.LicenseCode == currentLicense.LicenseCode)
                {
                    var message = "Supplied license is identical to the existing one.";
                    Logger.Instance.WriteToEventViewer($"ReplaceLicense: {message}", EventSeverity.Information);
                    Logger.Instance.WriteToLogFile($"ReplaceLicense: {message}", EventSeverity.Information);
                    licence.LicenseStatusCode = LicenseInfo.Status.IdenticalLicnese;
                    licence.LicenseStatusMessage = message;
                    return licence;
                }
                bool isReplacementLicenseInvalid = false;
                // Units are counted only against a candidate that validated; each unit invalid
                // under it adds one line, while the status and header are set once, on the first.
                if(unitManager != null && license.Status == LicenseStatus.Valid)
                {
                    // cannot have replacement with fewer units than currently in use
                    foreach(var unitName in unitManager.GetLicenseUnitNames(m.Name))
                    {
                        var licenseUnit = unitManager.GetLicenseUnit(m.Name, unitName, license);
                        if(licenseUnit != null && !licenseUnit.IsValid)
                        {
                            if(!isReplacementLicenseInvalid)
                            {
                                isReplacementLicenseInvalid = true;
                                licence.LicenseStatusCode = LicenseInfo.Status.UnitCountExceeded;
                                licence.LicenseStatusMessage = "Supplied license is invalid because a licensed limit was exceeded:";
                            }
                            // With QuantityLicensed 5, QuantityCounted 7 and DisplayName "users"
                            // this reads "current license has 5 users limit, found 7 users."
                            var line = string.Format("current license has {0} {2} limit, found {1} {2}.", licenseUnit.QuantityLicensed, licenseUnit.QuantityCounted, licenseUnit.DisplayName);
                            licence.LicenseStatusMessage = $"{licence.LicenseStatusMessage}{Environment.NewLine}{line}";
                        }
                    }
                }
                if(isReplacementLicenseInvalid)
                {
                    Logger.Instance.WriteToEventViewer($"ReplaceLicense: {licence.LicenseStatusMessage}", EventSeverity.Error);
                    Logger.Instance.WriteToLogFile($"ReplaceLicense: {licence.LicenseStatusMessage}", EventSeverity.Error);
                    return licence;
                }
                if(license.Status == LicenseStatus.Valid)
                {
                    // A valid license is refused if it has no activation limit, no machine code
                    // and no evaluation, date, usage, execution, runtime or lease limit, because
                    // nothing would then restrict it.
                    if (!license.HasMaxActivations && !license.HasMachineCode &&
                        !(license.IsEvaluationLicense() ||
                          license.HasDateExpires || license.HasMaxUsageDays || license.HasMaxUniqueUsageDays ||
                          license.HasMaxExecutions || license.HasMaxRuntime || license.HasMaxCumulativeRuntime || license.HasLeaseExpires))
                    {
                        licence.LicenseStatusCode = LicenseInfo.Status.ActivationFailed;
                        licence.LicenseStatusMessage = "Cannot use unrestricted license without activation.";
                        return licence;
                    }
                }
                if(license.Status == LicenseStatus.Valid)
                {
                    // Settings are copied into the existing object instead of replacing the
                    // dictionary entry, and saved before the result is read back from it.
                    currentLicense.CopySettingsFrom(license);
                    currentLicense.Save();
                    licence = currentLicense.ToLicenseInfo();
                    licence.LicenseStatusMessage = "Supplied license is valid.";
                    licence.LicenseStatusCode = LicenseInfo.Status.Valid;
                    return licence;
                }
                // Other statuses are cast directly onto LicenseInfo.Status, so the two enums must
                // share values; Expired lets the loop try the next module, any other status is
                // returned.
                licence.LicenseStatusCode = ( LicenseInfo.Status ) license.Status;
                licence.LicenseStatusMessage = "";
                if(licence.LicenseStatusCode != LicenseInfo.Status.Expired)
                {
                    return licence;
                }
            }
            return licence;
        }

        /// <summary>
        /// A licence code is Base64; characters a paste brings along (breaks, spaces, quotes) are
        /// dropped.
        /// </summary>
        private static string RemoveNonBase64Chars(this string text)
        {
            // For example, pasted text AB C"D= keeps ABCD=.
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
