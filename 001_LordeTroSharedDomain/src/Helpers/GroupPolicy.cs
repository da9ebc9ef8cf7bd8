using System;
using Microsoft.Win32;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.Shared.Domain.Helpers
{
    /// <summary>
    /// Reads the product's Group Policy settings. A policy is a DWORD value under
    /// SOFTWARE\Policies\LordeTro\{product prefix}{key path}: 1 is Enabled, 0 is Disabled, and no value
    /// is NotConfigured. The machine policy wins over the user policy. Policies only apply when the
    /// GPO module is licensed.
    /// </summary>
    public static class GroupPolicy
    {
        public const string PolicyRoot = @"SOFTWARE\Policies\LordeTro";

        private static string _regPrefix = string.Empty;

        /// <summary>
        /// Sets the product part of the policy key, such as "ExchangeTasks2013".
        /// </summary>
        public static void GroupPolicyInit(string groupPolicyRegPrefix)
        {
            _regPrefix = groupPolicyRegPrefix ?? string.Empty;
        }

        /// <summary>
        /// The registry key (under HKLM or HKCU) that holds the policies of keyPath, e.g. "\General".
        /// </summary>
        public static string GetPolicyKeyPath(string keyPath)
        {
            string prefix = string.IsNullOrEmpty(_regPrefix) ? string.Empty : @"\" + _regPrefix.Trim('\\');
            return PolicyRoot + prefix + (keyPath ?? string.Empty).TrimEnd('\\');
        }

        public static GroupPolicySettings CheckPolicySetting(bool isLicensed, string keyPath, string valueName)
        {
            if (!isLicensed) return GroupPolicySettings.NotConfigured;

            string path = GetPolicyKeyPath(keyPath);
            foreach (var hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                try
                {
                    using (var key = hive.OpenSubKey(path))
                    {
                        object value = key == null ? null : key.GetValue(valueName);
                        if (value == null) continue;
                        return Convert.ToInt32(value) != 0 ? GroupPolicySettings.Enabled : GroupPolicySettings.Disabled;
                    }
                }
                catch (Exception ex)
                {
                    // An unreadable hive or a value that is not a number counts as not configured there.
                    Logger.Instance.WriteException(ex, "GroupPolicy.CheckPolicySetting " + path + "\\" + valueName, EventSeverity.Warning);
                }
            }
            return GroupPolicySettings.NotConfigured;
        }
    }
}
