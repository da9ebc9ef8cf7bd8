/*
 * Holds the outcome of a licence check as a plain mutable data object. It carries a status code
 * and message, evaluation flags, paired Has/Max/Current counters for usage days, unique usage days
 * and executions, an optional expiry date, a feature bit map, a list of units and descriptive
 * licence fields. It has no logic of its own: code elsewhere fills the properties and callers read
 * them.
 */
using System;
using System.Collections.Generic;

namespace LordeTro.Shared.Infrastructure.Models
{
    public sealed class LicenseInfo
    {
        public LicenseInfo()
        {
            // Starting with an empty list lets callers add units without a null check, though the
            // setter can still replace it with null; other reference properties such as UserData
            // start null.
            LicenseUnits = new List<LicenseUnit>();
        }

        public bool IsEvaluationLicense { get; set; }
        public bool IsEvaluationExpired { get; set; }

        /// <summary>
        /// Each Has flag pairs with a Max/Current counter below, and nothing here ties them
        /// together, so a reader should check the flag before comparing Current against Max.
        /// </summary>
        public bool HasMaxUsageDays { get; set; }
        public bool HasMaxUniqueUsageDays { get; set; }
        public bool HasMaxExecutions { get; set; }

        /// <summary>
        /// The counters are short, so each one holds values from -32768 to 32767.
        /// </summary>
        public short MaxUsageDays { get; set; }
        public short CurrentUsageDays { get; set; }

        public short MaxUniqueUsageDays { get; set; }
        public short CurrentUniqueUsageDays { get; set; }

        public short MaxExecutions { get; set; }
        public short CurrentExecutions { get; set; }

        public string UserData { get; set; }

        /// <summary>
        /// Status is a flags enum, so one value can combine several failure bits: Expired |
        /// DebuggerDetected is 16 + 524288 = 524304. Test such values with HasFlag or a mask, but
        /// test Valid with ==, because HasFlag(Valid) is true for every value when Valid is 0.
        /// </summary>
        public Status LicenseStatusCode { get; set; }
        public string LicenseStatusMessage { get; set; }

        [Flags]
        public enum Status
        {
            /// <summary>
            /// At -1 every bit is set, so NullLicense passes any HasFlag test.
            /// </summary>
            NullLicense = -1,

            Valid = 0,
            NotValidated = 1 << 0,
            SerialCodeInvalid = 1 << 1,
            SignatureInvalid = 1 << 2,
            MachineCodeInvalid = 1 << 3,
            Expired = 1 << 4,
            UsageModeInvalid = 1 << 5,
            ActivationFailed = 1 << 6,
            UsageDaysExceeded = 1 << 7,
            UniqueUsageDaysExceeded = 1 << 8,
            ExecutionsExceeded = 1 << 9,
            EvaluationlTampered = 1 << 10,
            GenericFailure = 1 << 11,
            InstancesExceeded = 1 << 12,
            RunTimeExceeded = 1 << 13,
            CumulativeRunTimeExceeded = 1 << 14,
            EvaluationExpired = 26496,
            ServiceNotificationFailed = 1 << 15,
            HostAssemblyDifferent = 1 << 16,
            StrongNameVerificationFailed = 1 << 17,
            Deactivated = 1 << 18,
            DebuggerDetected = 1 << 19,
            DomainInvalid = 1 << 20,
            DateRollbackDetected = 1 << 21,
            LocalTimeInvalid = 1 << 22,
            CryptoLicensingModuleTampered = 1 << 23,
            RemoteSessionDetected = 1 << 24,
            LicenseServerMachineCodeInvalid = 1 << 25,
            UnitCountExceeded = 1 << 26,
            IdenticalLicnese = 1 << 27,
            NotAuthorized = 1 << 28,
            InValid = 67108861,
        }

        /// <summary>
        /// Feature1 to Feature31 take bits 0 to 30, so every defined value stays positive in the
        /// int-backed enum; for example, Feature1 | Feature3 is 1 + 4 = 5.
        /// </summary>
        public Features FeaturesMap { get; set; }

        [Flags]
        public enum Features
        {
            DoesNotMatter = 0,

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
            Feature15 = 1 << 14,
            Feature16 = 1 << 15,
            Feature17 = 1 << 16,
            Feature18 = 1 << 17,
            Feature19 = 1 << 18,
            Feature20 = 1 << 19,
            Feature21 = 1 << 20,
            Feature22 = 1 << 21,
            Feature23 = 1 << 22,
            Feature24 = 1 << 23,
            Feature25 = 1 << 24,
            Feature26 = 1 << 25,
            Feature27 = 1 << 26,
            Feature28 = 1 << 27,
            Feature29 = 1 << 28,
            Feature30 = 1 << 29,
            Feature31 = 1 << 30,
        }

        /// <summary>
        /// A DateTime cannot be null, so HasDateExpires records whether DateExpires holds a real
        /// date; when it is never assigned, it stays at DateTime.MinValue.
        /// </summary>
        public bool HasDateExpires { get; set; }

        public DateTime DateExpires { get; set; }

        public List<LicenseUnit> LicenseUnits { get; set; }

        /// <summary>
        /// Fields a licence file carries besides the counters (XtraBanner's licences).
        /// </summary>
        public string BaseInfo { get; set; }
        public string BannerAreas { get; set; }
        public string MacAddress { get; set; }
        public int MonitorCount { get; set; }
        public bool NotExternalDisplayFlag { get; set; }
        public string CompanyName { get; set; }
        public string CpSerialNo { get; set; }
        public bool HasLicenseServerLicense { get; set; }
        public string RouterIpAddress { get; set; }
        public string ClientProductId { get; set; }
        public string ProductVersion { get; set; }
    }
}
