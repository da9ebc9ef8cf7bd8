// Stand-in for the commercial LogicNP CryptoLicensing library (class LogicNP.CryptoLicensing.CryptoLicense
// in LogicNP.CryptoLicensing.dll) and the licence server it talks to, with the members parts 007 and 017
// call. It holds none of the vendor's verification keys and reaches no licence server, so it ALWAYS
// refuses: no licence code, trial code or serial ever validates. Status is NotValidated while no code is
// set and SignatureInvalid once one is; a serial is never exchanged for a code (Invalid). Load and Save
// keep the code per validation key for the life of the process only, so a stored code comes back on Load
// but is still refused. A refused licence has no features, limits, dates or user data.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace LogicNP.CryptoLicensing
{
    /// <summary>Where a licence code is kept.</summary>
    public enum LicenseStorageMode
    {
        AutoDetect,
        ToRegistry
    }

    /// <summary>
    /// The result of validating a licence; flags with the numbers LordeTro.Shared.Infrastructure's
    /// LicenseInfo.Status mirrors.
    /// </summary>
    [Flags]
    public enum LicenseStatus
    {
        Valid = 0,
        NotValidated = 1 << 0,
        SerialCodeInvalid = 1 << 1,
        SignatureInvalid = 1 << 2
    }

    /// <summary>The outcome of exchanging a serial for a licence code at the licence server.</summary>
    public enum SerialValidationResult
    {
        Success,
        Invalid,
        SerialRequired
    }

    /// <summary>The feature bits a licence code may carry.</summary>
    [Flags]
    public enum LicenseFeatures
    {
        None = 0,
        Feature1 = 1 << 0,
        Feature2 = 1 << 1,
        Feature3 = 1 << 2,
        Feature4 = 1 << 3,
        Feature5 = 1 << 4,
        Feature6 = 1 << 5,
        Feature7 = 1 << 6,
        Feature8 = 1 << 7,
        Feature9 = 1 << 8,
        Feature10 = 1 << 9,
        Feature11 = 1 << 10,
        Feature12 = 1 << 11,
        Feature13 = 1 << 12,
        Feature14 = 1 << 13,
        Feature15 = 1 << 14
    }

    public class CryptoLicense
    {
        // Codes saved in this process, by storage mode and validation key.
        private static readonly Dictionary<string, string> Stored = new Dictionary<string, string>();

        private readonly LicenseStorageMode _storageMode;
        private readonly string _validationKey;

        public CryptoLicense(LicenseStorageMode storageMode, string validationKey)
        {
            _storageMode = storageMode;
            _validationKey = validationKey ?? string.Empty;
        }

        public string LicenseCode { get; set; }

        public string LicenseServiceURL { get; set; }

        public string LicenseServiceSettingsFilePath { get; set; }

        public Assembly HostAssembly { get; set; }

        /// <summary>Never Valid: a code cannot be verified without the vendor's keys.</summary>
        public LicenseStatus Status
        {
            get { return string.IsNullOrEmpty(LicenseCode) ? LicenseStatus.NotValidated : LicenseStatus.SignatureInvalid; }
        }

        public LicenseFeatures Features => LicenseFeatures.None;

        public bool HasMaxUsageDays => false;
        public bool HasMaxUniqueUsageDays => false;
        public bool HasMaxExecutions => false;
        public bool HasMaxActivations => false;
        public bool HasMachineCode => false;
        public bool HasDateExpires => false;
        public bool HasMaxCumulativeRuntime => false;
        public bool HasMaxRuntime => false;
        public bool HasLeaseExpires => false;

        public short MaxUsageDays => 0;
        public short CurrentUsageDays => 0;
        public short MaxUniqueUsageDays => 0;
        public short CurrentUniqueUsageDays => 0;
        public short MaxExecutions => 0;
        public short CurrentExecutions => 0;

        public DateTime DateExpires => DateTime.MinValue;

        public string UserData => string.Empty;

        private string StoreKey => _storageMode + "|" + _validationKey;

        /// <summary>Reads the saved code; false when none was saved.</summary>
        public bool Load()
        {
            lock (Stored)
            {
                string code;
                if (!Stored.TryGetValue(StoreKey, out code)) return false;
                LicenseCode = code;
                return true;
            }
        }

        public void Save()
        {
            lock (Stored)
            {
                Stored[StoreKey] = LicenseCode;
            }
        }

        /// <summary>Takes over the code of another licence object.</summary>
        public void CopySettingsFrom(CryptoLicense license)
        {
            LicenseCode = license.LicenseCode;
        }

        public bool IsEvaluationLicense() => false;

        public bool IsEvaluationExpired() => false;

        public bool IsFeaturePresent(LicenseFeatures feature, bool throwException)
        {
            if (throwException) throw new InvalidOperationException("The licence is not valid: " + Status);
            return false;
        }

        /// <summary>A serial is a short dash-separated key; a licence code is a long Base64 text.</summary>
        public static bool IsSerial(string text)
        {
            return !string.IsNullOrEmpty(text) && text.Length < 64 && text.IndexOf('-') > 0;
        }

        /// <summary>The licence server refuses every serial.</summary>
        public SerialValidationResult GetLicenseFromSerial(string serial)
        {
            return SerialValidationResult.Invalid;
        }

        /// <summary>A code naming this machine, from its name and the user domain.</summary>
        public string GetLocalMachineCodeAsString()
        {
            var bytes = Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserDomainName);
            using (var sha = System.Security.Cryptography.SHA1.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(bytes));
            }
        }
    }
}
