/*
 * View models for the licensing pages, filled by LicensingController and read by its views. The
 * computed properties derive display state from stored counters: usage-day overruns for a module,
 * and percentage and validity for a unit. HasUnits reports whether a unit list has entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LordeTro.UnifiedSignature.Portal.Areas.Admin.Models
{
    public class LicensingModel
    {
        public string ProductName { get; set; }

        public string ProductVersion { get; set; }

        public bool IsEvaluationMode { get; set; }

        public EvaluationInfoModel EvaluationInfo { get; set; }

        public LicenseInfoModel LicenseInfo { get; set; }
    }

    public class EvaluationInfoModel
    {
        public string ProductName { get; set; }

        public int EvaluationTotalDays { get; set; }

        public int EvaluationCurrentDay { get; set; }

        public List<UnitInfoModel> UnitsInfo { get; set; }

        /// <summary>
        /// UnitsInfo must be non-null when this is read, since Any is called on it directly.
        /// </summary>
        public bool HasUnits
        {
            get { return UnitsInfo.Any(); }
        }
    }

    public class LicenseInfoModel
    {
        public List<ModuleInfoModel> Modules { get; set; }
    }

    public class ModuleInfoModel
    {
        public string Name { get; set; }

        public bool IsExpired { get; set; }

        /// <summary>
        /// Plain usage days take precedence: when both plain-day values are set, the unique-day
        /// pair is ignored. For example, day 31 of 30 gives true even if unique days are within
        /// their limit. When neither pair is complete, the result is false.
        /// </summary>
        public bool IsExceeded
        {
            get
            {
                if (this.TotalUsageDays != null && this.CurrentUsageDay != null)
                {
                    return this.CurrentUsageDay > this.TotalUsageDays;
                }

                if (this.TotalUniqueUsageDays != null && this.CurrentUniqueUsageDay != null)
                {
                    return this.CurrentUniqueUsageDay > this.TotalUniqueUsageDays;
                }

                return false;
            }
        }

        public int? TotalUsageDays { get; set; }

        public int? CurrentUsageDay { get; set; }

        public int? TotalUniqueUsageDays { get; set; }

        public int? CurrentUniqueUsageDay { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public List<UnitInfoModel> UnitsInfo { get; set; }

        public bool HasUnits
        {
            get { return UnitsInfo.Any(); }
        }
    }

    public class UnitInfoModel
    {
        public string DisplayName { get; set; }

        public int QuantityLicensed { get; set; }

        public int QuantityCounted { get; set; }

        /// <summary>
        /// Gives counted as a share of licensed, times 100, so 45 of 50 gives 90.0. Because this is
        /// double division, zero licensed yields Infinity, or NaN when counted is also zero.
        /// </summary>
        public double PctCounted
        {
            get { return ((double)QuantityCounted / (double)QuantityLicensed) * 100.0; }
        }

        /// <summary>
        /// Reaching the licensed quantity exactly, such as 50 of 50, still counts as valid. Only
        /// going over makes it false.
        /// </summary>
        public bool IsValid
        {
            get { return QuantityCounted <= QuantityLicensed; }
        }
    }

    public class OfflineActivationModel
    {
        public string MachineCode { get; set; }
    }

    public class EnterLicenseModel
    {
        public string LicenseCode { get; set; }
    }

    public class ResultMessageModel
    {
        public bool IsSuccess { get; set; }

        public string Message { get; set; }
    }
}
