/*
 * Static helpers shared by the agent. They read values from the applicationSettings of the agent
 * assembly's configuration file and decide whether a message's recipient, sender or subject
 * matches a rule's lists. They also convert text to and from Base64 and write debug log lines
 * tagged with the message subject. The matching methods accept wildcard, domain, plain-address and
 * group entries. Groups are resolved either through the site's fetched directory cache or, when no
 * directory was fetched, through the Exchange address book of the SMTP server.
 */
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.Rules;

namespace LordeTro.XtraBanner.Agent.Classes
{
    internal sealed class GlobalFunctions
    {
        /// <summary>
        /// Opens this assembly's configuration file on every call. It scans every section of the
        /// applicationSettings group for a setting whose name matches param, ignoring case. If
        /// several sections hold the name, the last one scanned wins; a missing group or name gives
        /// an empty string.
        /// </summary>
        internal static string GetConfigParam(string param)
        {
            var value = string.Empty;
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetAssembly(typeof(GlobalFunctions)).Location);
            var section = config.GetSectionGroup("applicationSettings");
            if (section != null)
            {
                foreach (var t in section.Sections)
                {
                    var elements = (ClientSettingsSection)t;
                    foreach (SettingElement item in elements.Settings)
                    {
                        if (string.Compare(item.Name, param, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            value = item.Value.ValueXml.InnerText;
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Returns 0 when the setting is missing, empty or not a valid int. For example, "42" gives
        /// 42 and "4x" gives 0.
        /// </summary>
        internal static int GetConfigParamInt(string param)
        {
            var s = GetConfigParam(param);
            var i = 0;
            if (!string.IsNullOrEmpty(s))
            {
                int.TryParse(s, out i);
            }
            return i;
        }

        /// <summary>
        /// Returns true as soon as one rule entry matches the envelope recipient. A wildcard is
        /// matched as a case-insensitive regex on the full address. A domain is compared exactly
        /// with the address's domain part, so sub.example.com does not match example.com. Any other
        /// entry is first compared with the full address, ignoring case, and only then is a group
        /// entry resolved. A null recipient or an empty list gives false, and any exception is
        /// logged and gives false.
        /// </summary>
        internal static bool CheckTargetRecipients(IEnumerable<Recipient> targetRecipients, string messageSubject, EnvelopeRecipient recipient, EmailMessage eMailMessage, SmtpServer smtpServer, AgentSiteData siteData)
        {
            try
            {
                if (recipient == null || targetRecipients == null || !targetRecipients.Any())
                {
                    return false;
                }

                foreach (Recipient targetRecipient in targetRecipients)
                {
                    if (targetRecipient.Type == UserType.WildCard)
                    {
                        var reg = new Regex(General.WildcardToRegex(targetRecipient.Address), RegexOptions.IgnoreCase);
                        if (!reg.IsMatch(recipient.Address.ToString()))
                            continue;

                        return true;
                    }

                    if (targetRecipient.Type == UserType.Domain)
                    {
                        if (string.Compare(recipient.Address.DomainPart, targetRecipient.Address, true) != 0)
                            continue;

                        return true;
                    }

                    if (string.Compare(recipient.Address.ToString(), targetRecipient.Address, true) == 0)
                    {
                        return true;
                    }

                    // With a fetched directory, only Group entries are resolved, through the
                    // cached directory items. A group missing from the cache is logged and
                    // skipped.
                    if (siteData.DirectoryConfig.IsFetchedDirectory)
                    {
                        if (targetRecipient.Type != UserType.Group) continue;
                        DirectoryItem dirItem = siteData.Directory.FirstOrDefault(g => g.IsMatching(targetRecipient.Address));
                        if (dirItem == null)
                        {
                            WriteToLogFileDebug("CheckTargetRecipients", eMailMessage.Subject, targetRecipient.Address + " is a group, but not found in cached directory.", EventSeverity.Error);
                            continue;
                        }

                        WriteToLogFileDebug("CheckTargetRecipients", eMailMessage.Subject, targetRecipient.Address + " is a group, found in cached directory.");

                        if (!dirItem.IsMember(recipient.Address.ToString()))
                            continue;

                        return true;
                    }
                    else
                    {
                        // Without a fetched directory, groups go through the Exchange address
                        // book, and the entry must be a Group or Alias before membership is
                        // tested. With no SMTP server, only the exact-address check above could
                        // have matched.
                        if (smtpServer != null)
                        {
                            AddressBookEntry groupEntry = null;
                            if (targetRecipient.Type == UserType.Group)
                            {
                                groupEntry = smtpServer.AddressBook.Find(new RoutingAddress(targetRecipient.Address));
                            }

                            if (groupEntry != null)
                            {
                                if (groupEntry.RecipientType == RecipientType.Group || groupEntry.RecipientType == RecipientType.Alias)
                                {
                                    WriteToLogFileDebug("CheckTargetRecipients", eMailMessage.Subject, targetRecipient.Address + " is a group.");

                                    if (smtpServer.AddressBook.IsMemberOf(new RoutingAddress(recipient.Address.ToString()), groupEntry.PrimaryAddress))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                return false;
            }
            catch (System.Exception ex)
            {
                Logger.Instance.WriteException(ex, "CheckTargetRecipients");
                return false;
            }
        }

        /// <summary>
        /// Same matching for the message sender, whose SMTP address is lower-cased first. Unlike
        /// CheckTargetRecipients, the plain-address comparison sits inside each directory branch
        /// rather than before them. A null sender or null list throws inside the try and gives
        /// false.
        /// </summary>
        internal static bool CheckSenders(IEnumerable<Recipient> senders, EmailMessage eMailMessage, SmtpServer smtpServer, AgentSiteData siteData)
        {
            try
            {
                var sender = eMailMessage.Sender.SmtpAddress.ToLower();

                foreach (Recipient ruleSender in senders)
                {
                    if (ruleSender.Type == UserType.WildCard)
                    {
                        WriteToLogFileDebug("CheckSenders", eMailMessage.Subject, ruleSender.Address + " is a wildcard pattern.");

                        var reg = new Regex(General.WildcardToRegex(ruleSender.Address), RegexOptions.IgnoreCase);
                        if (!reg.IsMatch(sender))
                            continue;

                        return true;
                    }

                    if (ruleSender.Type == UserType.Domain)
                    {
                        WriteToLogFileDebug("CheckSenders", eMailMessage.Subject, ruleSender.Address + " is a domain.");

                        if (!sender.EndsWith("@" + ruleSender.Address, StringComparison.OrdinalIgnoreCase))
                            continue;

                        return true;
                    }

                    if (siteData.DirectoryConfig.IsFetchedDirectory)
                    {
                        if (ruleSender.Type == UserType.Group)
                        {
                            DirectoryItem dirItem = siteData.Directory.FirstOrDefault(g => g.IsMatching(ruleSender.Address));
                            if (dirItem == null)
                            {
                                WriteToLogFileDebug("CheckSenders", eMailMessage.Subject, ruleSender.Address + " is a group, but not found in cached directory.", EventSeverity.Error);
                                continue;
                            }

                            WriteToLogFileDebug("CheckSenders", eMailMessage.Subject, ruleSender.Address + " is a group, found in cached directory.");

                            if (!dirItem.IsMember(sender))
                                continue;

                            return true;
                        }
                        else
                        {
                            if (string.Compare(sender, ruleSender.Address, true) != 0)
                                continue;

                            return true;
                        }
                    }
                    else
                    {
                        if (smtpServer != null)
                        {
                            AddressBookEntry groupEntry = null;
                            if (ruleSender.Type == UserType.Group)
                            {
                                groupEntry = smtpServer.AddressBook.Find(new RoutingAddress(ruleSender.Address));
                            }

                            // An entry not found in the address book, or found as a user, is
                            // compared as a plain address. A found entry whose type is neither
                            // Group nor Alias is skipped.
                            if (groupEntry == null || groupEntry.RecipientType == RecipientType.User)
                            {
                                WriteToLogFileDebug("CheckSenders", eMailMessage.Subject, ruleSender.Address + " is a user.");

                                if (string.Compare(sender, ruleSender.Address, true) != 0)
                                    continue;

                                return true;
                            }
                            else
                            {
                                if (groupEntry.RecipientType != RecipientType.Group && groupEntry.RecipientType != RecipientType.Alias)
                                    continue;

                                WriteToLogFileDebug("CheckSenders", eMailMessage.Subject, ruleSender.Address + " is a group.");

                                if (!smtpServer.AddressBook.IsMemberOf(new RoutingAddress(sender), groupEntry.PrimaryAddress))
                                    continue;

                                return true;
                            }
                        }
                        else
                        {
                            // Without the address book, every entry type, groups included, falls
                            // back to a case-insensitive address comparison.
                            WriteToLogFileDebug("CheckSenders", eMailMessage.Subject, "SMTP server object is not available, using simple string comparison.", EventSeverity.Error);
                            if (string.Compare(sender, ruleSender.Address, true) == 0)
                                return true;
                        }
                    }
                }

                return false;
            }
            catch (System.Exception ex)
            {
                Logger.Instance.WriteException(ex, "CheckSenders");
                return false;
            }
        }

        /// <summary>
        /// Case-insensitive substring search that returns true on the first keyword found. An empty
        /// keyword matches any non-empty subject, and a null keyword throws and gives false.
        /// </summary>
        internal static bool CheckSubjectKeywords(IEnumerable<string> valuesToSearch, string messageSubject)
        {
            try
            {
                if (valuesToSearch == null || string.IsNullOrEmpty(messageSubject))
                {
                    return false;
                }

                var lowerCaseSubject = messageSubject.ToLower();

                foreach (var s in valuesToSearch)
                {
                    if (lowerCaseSubject.Contains(s.ToLower()))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (System.Exception ex)
            {
                Logger.Instance.WriteException(ex, "CheckSubjectKeywords");
                return false;
            }
        }

        /// <summary>
        /// Encodes the text as UTF-16 little-endian before Base64. For example, "A" becomes the
        /// bytes 41 00 and then "QQA="; Base64ToText reverses it.
        /// </summary>
        internal static string TextToBase64(string stringTextValue)
        {
            var encUnicode = new UnicodeEncoding();
            var bytes = encUnicode.GetBytes(stringTextValue);

            return Convert.ToBase64String(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Expects Base64 of UTF-16 little-endian bytes, as made by TextToBase64; invalid Base64
        /// throws FormatException to the caller.
        /// </summary>
        internal static string Base64ToText(string stringBase64Value)
        {
            var bytes = Convert.FromBase64String(stringBase64Value);
            var encUnicode = new UnicodeEncoding();

            return encUnicode.GetString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Prefixes the message with its source and the email subject; the default severity is
        /// Debug.
        /// </summary>
        internal static void WriteToLogFileDebug(string source, string emailSubject, string message, EventSeverity severity = EventSeverity.Debug)
        {
            var logMsg = string.Format("{0} [Subject={1}]: {2}", source, emailSubject, message);
            Logger.Instance.WriteToLogFile(logMsg, severity);
        }
    }
}
