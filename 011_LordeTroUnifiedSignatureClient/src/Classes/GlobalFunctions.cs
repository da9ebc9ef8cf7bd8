/*
 * Writes and clears the names of e-mail signatures in the current user's registry, as defaults for
 * new messages and for replies and forwards. RegisterEmailSignature builds a
 * "<name>_<languageCode>" value and sends it down two routes. ConfigureOutlookProfilesAndAccounts
 * stores it as binary data in every account key under each profile. RegistryWrite stores it as a
 * string under fixed per-version paths, plus policy paths when the signature enforces policy.
 * UnRegisterEmailSignature undoes both routes for every version at once, and each helper catches
 * and logs its own exceptions, so a failed helper call does not stop the calls after it.
 */
using System;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.Shared.Infrastructure;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    internal static class GlobalFunctions
    {
        /// <summary>
        /// These two root paths equal the configure paths for 2003-2010 and 2013 below. Through
        /// them, RegistryWrite and RegistryDelete set or remove string values on the profiles key
        /// itself, while the configure paths are walked down to each account key.
        /// </summary>
        private const string RootRegistryLocationPrimary = "Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles\\";
        private const string RootRegistryLocationSecondary = "Software\\Microsoft\\Office\\15.0\\Outlook\\Profiles\\";

        #region Office 2010 And Lower (Policy)

        /// <summary>
        /// Policy paths are written only when the signature has EMailSignatureEnforcePolicy set,
        /// but UnRegisterEmailSignature deletes from them in every case.
        /// </summary>
        private const string PolicyOffice2003 = "Software\\Policies\\Microsoft\\Office\\11.0\\Common\\MailSettings\\";

        private const string PolicyOffice2007 = "Software\\Policies\\Microsoft\\Office\\12.0\\Common\\MailSettings\\";

        private const string PolicyOffice2010 = "Software\\Policies\\Microsoft\\Office\\14.0\\Common\\MailSettings\\";
        #endregion

        #region Office 2013 (Policy)
        private const string PolicyOffice2013 = "Software\\Policies\\Microsoft\\Office\\15.0\\Common\\MailSettings\\";

        #endregion

        #region Office 2016 (Policy)
        private const string PolicyOffice2016 = "Software\\Policies\\Microsoft\\Office\\16.0\\Common\\MailSettings\\";

        #endregion

        #region Office 2010 And Lower (Configure)
        private const string ConfigureOffice2003To2010 = "Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles\\";

        #endregion

        #region Office 2013 (Configure)
        private const string ConfigureOffice2013 = "Software\\Microsoft\\Office\\15.0\\Outlook\\Profiles\\";

        #endregion

        #region Office 2016 (Configure)
        /// <summary>
        /// Unlike the other two configure paths, the 16.0 profiles path is never walked per
        /// account; it only receives the string values set directly on it.
        /// </summary>
        private const string ConfigureOffice2016 = "Software\\Microsoft\\Office\\16.0\\Outlook\\Profiles\\";

        #endregion

        /// <summary>
        /// The first two value names are used only under the policy paths; the spaced names are
        /// used both on the profile roots and on each account key.
        /// </summary>
        private const string PolicyNewSignature = "NewSignature";
        private const string PolicyReplyForwardSignature = "ReplySignature";
        private const string NewSignature = "New Signature";
        private const string ReplyForwardSignature = "Reply-Forward Signature";

        /// <summary>
        /// Appended after a profile name to reach the key whose subkeys are the accounts. The base
        /// path already ends in a backslash and this value starts and ends with one, so base + "P1"
        /// + this gives "...\Profiles\P1\&lt;this&gt;\".
        /// </summary>
        private const string AccountsKey = "\\9375CFF0413111d3B88A00104B2A6676\\";

        #region Outlook Integration Methods

        /// <summary>
        /// Returns false only when the outer body throws, for example when the signature is
        /// invalid. Write failures inside the helpers are logged and the method still returns true.
        /// </summary>
        internal static bool RegisterEmailSignature(EMailSignature eMailSignature)
        {
            try
            {
                // The signature is not used below beyond its name and flags, but an invalid one is
                // rejected before any registry key is touched.
                if (!EMailSignature.IsValid(eMailSignature))
                {
                    throw new ArgumentNullException();
                }

                // Example: name "Sales" with a language code that prints as "en" gives "Sales_en";
                // this exact text is what every registry value written below holds.
                string eMailSignatureName = string.Format("{0}_{1}", eMailSignature.EMailSignatureName,
                                                          eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode.ToString());


                #region Register With Registry

                #region On Office 2010 And Lower (Registry)

                // Runs whatever the flags are, because the helper checks them itself; with both
                // flags false it only walks the accounts without writing. Its own failures are
                // logged inside it, so the string writes below still run.
                ConfigureOutlookProfilesAndAccounts(ConfigureOffice2003To2010, eMailSignatureName,
                                                    eMailSignature.EMailSignatureConfigureForNewEmails,
                                                    eMailSignature.EMailSignatureConfigureForReplyForward);
                #endregion

                #region On Office 2013 (Registry)

                ConfigureOutlookProfilesAndAccounts(ConfigureOffice2013, eMailSignatureName,
                                                    eMailSignature.EMailSignatureConfigureForNewEmails,
                                                    eMailSignature.EMailSignatureConfigureForReplyForward);

                #endregion

                // New-message block: the policy values are written first, and only when policy is
                // enforced; then the three string values for the older, 15.0 and 16.0 profile
                // roots are written.
                if (eMailSignature.EMailSignatureConfigureForNewEmails)
                {

                    if (eMailSignature.EMailSignatureEnforcePolicy)
                    {
                        #region On Office 2010 And Lower (Policy)

                        // RegistryWrite creates each policy key if it is absent, so these keys
                        // exist afterwards even if they did not exist before.
                        bool writeOfficeOlderPolicySignature =
                            RegistryWrite(PolicyOffice2003, PolicyNewSignature, eMailSignatureName);

                        writeOfficeOlderPolicySignature =
                            RegistryWrite(PolicyOffice2007, PolicyNewSignature, eMailSignatureName);

                        writeOfficeOlderPolicySignature =
                            RegistryWrite(PolicyOffice2010, PolicyNewSignature, eMailSignatureName);

                        #endregion

                        #region On Office 2013 (Policy)

                        bool writeOffice2013PolicySignature =
                            RegistryWrite(PolicyOffice2013, PolicyNewSignature, eMailSignatureName);

                        #endregion

                        #region On Office 2016 (Policy)

                        RegistryWrite(PolicyOffice2016, PolicyNewSignature, eMailSignatureName);

                        #endregion
                    }

                    #region On Office 2010 And Lower (Registry)

                    RegistryWrite(RootRegistryLocationPrimary, NewSignature, eMailSignatureName);

                    #endregion

                    #region On Office 2013 (Registry)

                    bool writeOffice2013RootSignature = RegistryWrite(RootRegistryLocationSecondary, NewSignature,
                                                                      eMailSignatureName);

                    #endregion


                    #region On Office 2016 (Registry)

                    bool writeOffice2016Signature = RegistryWrite(ConfigureOffice2016, NewSignature, eMailSignatureName);

                    #endregion

                }

                // Same layout as the new-message block but with the reply/forward value names;
                // both blocks run when both flags are set.
                if (eMailSignature.EMailSignatureConfigureForReplyForward)
                {

                    if (eMailSignature.EMailSignatureEnforcePolicy)
                    {
                        #region On Office 2010 And Lower (Policy)

                        bool writeOfficeOlderPolicySignature = RegistryWrite(PolicyOffice2003, PolicyReplyForwardSignature,
                                                                   eMailSignatureName);

                        writeOfficeOlderPolicySignature = RegistryWrite(PolicyOffice2007, PolicyReplyForwardSignature,
                                                                   eMailSignatureName);

                        writeOfficeOlderPolicySignature = RegistryWrite(PolicyOffice2010, PolicyReplyForwardSignature,
                                                                   eMailSignatureName);
                        #endregion

                        #region On Office 2013 (Policy)

                        bool writeOffice2013PolicySignature =
                            RegistryWrite(PolicyOffice2013, PolicyReplyForwardSignature, eMailSignatureName);

                        #endregion

                        #region On Office 2016 (Policy)

                        RegistryWrite(PolicyOffice2016, PolicyReplyForwardSignature, eMailSignatureName);

                        #endregion
                    }

                    #region On Office 2010 And Lower (Registry)

                    bool writeOfficeOlderRootSignature = RegistryWrite(RootRegistryLocationPrimary, ReplyForwardSignature,
                                                                 eMailSignatureName);

                    #endregion

                    #region On Office 2013 (Registry)

                    RegistryWrite(RootRegistryLocationSecondary, ReplyForwardSignature,
                                                                      eMailSignatureName);

                    #endregion

                    #region On Office 2016 (Registry)

                    RegistryWrite(ConfigureOffice2016, ReplyForwardSignature, eMailSignatureName);

                    #endregion
                }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "RegisterEmailSignature: ", EventSeverity.Information);
                return false;
            }
        }

        /// <summary>
        /// Removes every known signature value for all versions, whatever the signature was
        /// registered with. The argument is only checked for validity.
        /// </summary>
        internal static bool UnRegisterEmailSignature(EMailSignature eMailSignature)
        {
            try
             {
                 if (!EMailSignature.IsValid(eMailSignature))
                 {
                     throw new ArgumentNullException();
                 }

                #region Remove All Configured Signatures

                // Per-account values are overwritten with zeroed binary data rather than deleted,
                // so the value names stay on each account key.
                UnConfigureOutlookProfilesAndAccounts(ConfigureOffice2003To2010);
                UnConfigureOutlookProfilesAndAccounts(ConfigureOffice2013);

                // Each RegistryDelete call catches its own errors. A missing value makes
                // DeleteValue throw, and that is logged and returns false without stopping the
                // rest, so this method still returns true.
                RegistryDelete(PolicyOffice2003, PolicyNewSignature);
                RegistryDelete(PolicyOffice2007, PolicyNewSignature);
                bool deletePolicySignature = RegistryDelete(PolicyOffice2010, PolicyNewSignature);
                RegistryDelete(PolicyOffice2013, PolicyNewSignature);
                RegistryDelete(PolicyOffice2016, PolicyNewSignature);

                RegistryDelete(RootRegistryLocationPrimary, NewSignature);
                RegistryDelete(RootRegistryLocationSecondary, NewSignature);
                bool deleteRootSignature = RegistryDelete(ConfigureOffice2016, NewSignature);

                RegistryDelete(PolicyOffice2003, PolicyReplyForwardSignature);
                RegistryDelete(PolicyOffice2007, PolicyReplyForwardSignature);
                RegistryDelete(PolicyOffice2010, PolicyReplyForwardSignature);
                RegistryDelete(PolicyOffice2013, PolicyReplyForwardSignature);
                RegistryDelete(PolicyOffice2016, PolicyReplyForwardSignature);

                RegistryDelete(RootRegistryLocationPrimary, ReplyForwardSignature);
                RegistryDelete(RootRegistryLocationSecondary, ReplyForwardSignature);
                bool deleteOffice2016ReplyForwardSignature = RegistryDelete(ConfigureOffice2016, ReplyForwardSignature);

                #endregion
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "UnRegisterEmailSignature: ", EventSeverity.Information);
                return false;
            }
        }

        /// <summary>
        /// Walks HKCU\&lt;base&gt;\&lt;profile&gt;\&lt;accounts key&gt;\&lt;account&gt; for every
        /// profile and account and sets the binary signature values; a profile without the accounts
        /// key is skipped. Any exception ends the whole walk and is only logged, and accounts
        /// already visited keep their new values.
        /// </summary>
        private static void ConfigureOutlookProfilesAndAccounts(string registryKeyBasePath, string emailSignatureName,
                                                                bool eMailSignatureConfigureForNewEmails,
                                                                bool eMailSignatureConfigureForReplyForward)
        {
            try
            {
                RegistryKey outlookRegistry = Registry.CurrentUser;

                RegistryKey outlookProfilesRegistryKey = outlookRegistry.OpenSubKey(registryKeyBasePath);

                // No profiles key for this version means there is nothing to configure, so the
                // method returns without logging.
                if (outlookProfilesRegistryKey == null)
                {
                    return;
                }

                string[] profileSubKeys = outlookProfilesRegistryKey.GetSubKeyNames();

                foreach (string profileKey in profileSubKeys)
                {
                    // Opened read-only from the user root with the full path; only the account
                    // subkeys are opened writable below, since that is where values are set.
                    RegistryKey outlookAccountsRegistryKey =
                        outlookRegistry.OpenSubKey(string.Format("{0}{1}{2}", registryKeyBasePath, profileKey,
                                                                 AccountsKey));

                    if (outlookAccountsRegistryKey != null)
                    {
                        foreach (string accountKey in outlookAccountsRegistryKey.GetSubKeyNames())
                        {
                            RegistryKey outlookProfilesAccountRegistryKey =
                                outlookAccountsRegistryKey.OpenSubKey(accountKey, true);

                            if (outlookProfilesAccountRegistryKey != null)
                            {
                                if (eMailSignatureConfigureForNewEmails)
                                {
                                    // Stored as binary, not string: the value is the name's UTF-16
                                    // bytes, zero-padded by GetBytesFromString. If that returns
                                    // null, SetValue throws and the walk ends in the catch below.
                                    outlookProfilesAccountRegistryKey.SetValue(NewSignature,
                                                                               GetBytesFromString(emailSignatureName),
                                                                               RegistryValueKind.Binary);
                                }

                                if (eMailSignatureConfigureForReplyForward)
                                {
                                    outlookProfilesAccountRegistryKey.SetValue(ReplyForwardSignature,
                                                                               GetBytesFromString(emailSignatureName),
                                                                               RegistryValueKind.Binary);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConfigureOutlookProfilesAndAccounts: ", EventSeverity.Information);
            }
        }

        /// <summary>
        /// Same walk as ConfigureOutlookProfilesAndAccounts, but it clears both values on every
        /// account, whichever of them were set.
        /// </summary>
        private static void UnConfigureOutlookProfilesAndAccounts(string registryKeyBasePath)
        {
            try
            {
                RegistryKey outlookRegistry = Registry.CurrentUser;

                RegistryKey outlookProfilesRegistryKey = outlookRegistry.OpenSubKey(registryKeyBasePath);

                if (outlookProfilesRegistryKey == null)
                {
                    return;
                }

                string[] profileSubKeys = outlookProfilesRegistryKey.GetSubKeyNames();

                foreach (string profileKey in profileSubKeys)
                {
                    RegistryKey outlookAccountsRegistryKey =
                        outlookRegistry.OpenSubKey(string.Format("{0}{1}{2}", registryKeyBasePath, profileKey,
                                                                 AccountsKey));

                    if (outlookAccountsRegistryKey != null)
                    {
                        foreach (string accountKey in outlookAccountsRegistryKey.GetSubKeyNames())
                        {
                            RegistryKey outlookProfilesAccountRegistryKey =
                                outlookAccountsRegistryKey.OpenSubKey(accountKey, true);

                            if (outlookProfilesAccountRegistryKey != null)
                            {
                                // GetBytesFromString(string.Empty) gives 16 zero bytes, so the
                                // value stays present but holds no characters.
                                outlookProfilesAccountRegistryKey.SetValue(NewSignature, GetBytesFromString(string.Empty),
                                                                           RegistryValueKind.Binary);

                                outlookProfilesAccountRegistryKey.SetValue(ReplyForwardSignature,
                                                                           GetBytesFromString(string.Empty),
                                                                           RegistryValueKind.Binary);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "UnConfigureOutlookProfilesAndAccounts: ", EventSeverity.Information);
            }
        }

        /// <summary>
        /// Copies the string's UTF-16 code units in memory order into a buffer of length*2+3 bytes,
        /// at least 16, leaving the tail zero. Example: "abcdefgh" gives 19 bytes, 16 of text and 3
        /// zeros; "ab" gives 16 bytes, 4 of text and 12 zeros. A null input throws inside, is
        /// logged and returns null.
        /// </summary>
        private static byte[] GetBytesFromString(string stringToConvert)
        {
            try
            {
                int bufferSize = stringToConvert.Length * 2 + 3;
                if (bufferSize < 16)
                {
                    bufferSize = 16;
                }
                byte[] buffer = new byte[bufferSize];

                Buffer.BlockCopy(stringToConvert.ToCharArray(), 0, buffer, 0, stringToConvert.Length * 2);

                return buffer;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetBytesFromString: ", EventSeverity.Information);
                return null;
            }
        }

        #region Registry Handling

        /// <summary>
        /// Creates the whole key path under the current user when it is missing, then stores the
        /// value as a string. Returns false only if CreateSubKey returns null or anything throws,
        /// and a throw is logged.
        /// </summary>
        private static bool RegistryWrite(string registryKeyName, string registryValueName, object registryValue)
        {
            try
            {
                RegistryKey localKey = Registry.CurrentUser.CreateSubKey(registryKeyName);

                if (localKey != null)
                {
                    localKey.SetValue(registryValueName, registryValue, RegistryValueKind.String);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "RegistryWrite: ", EventSeverity.Information);
                return false;
            }
        }

        /// <summary>
        /// Opens the key writable but never creates it: a missing key returns false. A missing
        /// value makes DeleteValue throw, which is logged and also returns false.
        /// </summary>
        private static bool RegistryDelete(string registryKeyName, string registryValueName)
        {
            try
            {
                RegistryKey localKey = Registry.CurrentUser.OpenSubKey(registryKeyName, true);

                if (localKey != null)
                {
                    localKey.DeleteValue(registryValueName);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "RegistryDelete: ", EventSeverity.Information);
                return false;
            }
        }

        #endregion

        #endregion
    
    }
}
