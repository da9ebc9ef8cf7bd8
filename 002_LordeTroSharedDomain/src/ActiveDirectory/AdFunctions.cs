using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Security.Principal;
using System.Text;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.Shared.Domain.ActiveDirectory
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state and each call binds its own
    /// directory entries.
    /// </summary>
    public sealed class AdFunctions
    {
        /// <summary>
        /// Returns the account name that Windows resolves from the object's SID, or an empty string
        /// on empty input, an unreadable SID or a failed translation. When objectSid is passed, no
        /// directory bind is made and the DN only has to be non-empty.
        /// </summary>
        public static string GetUserSamAccountName(string userDistinguishedName, byte[] objectSid = null)
        {
            try
            {
                if (string.IsNullOrEmpty(userDistinguishedName))
                {
                    return string.Empty;
                }

                var ldapPath = userDistinguishedName;
                if (!ldapPath.ToUpper().StartsWith("LDAP://"))
                {
                    ldapPath = string.Format("LDAP://{0}", ldapPath);
                }
                
                byte[] sidBytes = null;
                if (objectSid == null)
                {
                    try
                    {
                        var de = new DirectoryEntry(ldapPath);
                        // Indexing [0] throws when the attribute is absent or unreadable; the
                        // inner catch turns that into null, which leads to the empty return below.
                        sidBytes = (byte[])de.Properties["objectSid"][0];
                    }
                    catch (Exception adException)
                    {
                        sidBytes = null;
                        Logger.Instance.WriteException(adException, adException.Message, EventSeverity.Error);
                    }

                    if (sidBytes == null)
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    sidBytes = objectSid;
                }
                
                // Translate throws when the SID has no account mapping; the outer catch logs it
                // and the method returns an empty string. NTAccount.ToString gives the
                // domain-qualified form, such as "CORP\ann".
                var secIdentifier = new SecurityIdentifier(sidBytes, 0);
                var ntAccount = secIdentifier.Translate(typeof(NTAccount)) as NTAccount;
                return ntAccount == null ? string.Empty : ntAccount.ToString();
            }
            catch (Exception adException)
            {
                Logger.Instance.WriteException(adException, adException.Message, EventSeverity.Error);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the raw objectGuid bytes of the object and passes out its Name. Both fall back
        /// to their empty results (null and an empty string) on empty input or any read failure.
        /// </summary>
        public static byte[] GetObjectGuid(string userDistinguishedName, out string name)
        {
            name = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(userDistinguishedName))
                {
                    return null;
                }

                var ldapPath = userDistinguishedName;
                if (!ldapPath.ToUpper().StartsWith("LDAP://"))
                {
                    ldapPath = string.Format("LDAP://{0}", ldapPath);
                }

                byte[] guidBytes = null;
                try
                {
                    var de = new DirectoryEntry(ldapPath);
                    guidBytes = (byte[])de.Properties["objectGuid"][0];
                    // The GUID is read before the name. If reading Name throws, the catch below
                    // discards the GUID as well, so callers never get a GUID with an empty name.
                    name = de.Properties["Name"].Value.ToString();
                }
                catch (Exception adException)
                {
                    guidBytes = null;
                    Logger.Instance.WriteException(adException, adException.Message, EventSeverity.Error);
                }
                
                return guidBytes;
            }
            catch (Exception adException)
            {
                Logger.Instance.WriteException(adException, adException.Message, EventSeverity.Error);
            }

            return null;
        }
        
        /// <summary>
        /// Returns the text after the last separator. For example, "corp.local/Users/Ann" gives
        /// "Ann".
        /// </summary>
        public static string GetShortObjectName(string longName, char seperator = '/')
        {
            var shortName = longName;
            var startIndex = longName.LastIndexOf(seperator);
            var length = longName.Length;
            // The input comes back unchanged when the separator is missing (-1), is only at index
            // 0 ("/Ann" stays "/Ann") or is the last character ("Users/" stays "Users/").
            if (startIndex > 0)
            {
                if (startIndex + 1 < length)
                {
                    shortName = longName.Substring(startIndex + 1, length - startIndex - 1);
                }
            }
            return shortName;
        }

        /// <summary>
        /// Returns the resource entry ENTIRE_DIRECTORY first, followed by the name of each domain
        /// in the current forest.
        /// </summary>
        public static IEnumerable<string> GetDomainAndSubs()
        {
            var domainsList = new List<string>();
            domainsList.Add(Properties.Resources.ENTIRE_DIRECTORY);

            try
            {
                var domains = Forest.GetCurrentForest().Domains;

                // Each domain object is turned into text with ToString, which for Domain gives its
                // name.
                domainsList.AddRange(from object adDomain in domains select adDomain.ToString());
            }
            catch
            {
                // Any failure is logged as a warning, and the list still holds at least the
                // ENTIRE_DIRECTORY entry.
                Logger.Instance.WriteToLogFile("Could not retireve some or all of the domains in the forest", EventSeverity.Warning);
            }

            return domainsList;
        }

        /// <summary>
        /// Sets an Active Directory property.
        /// </summary>
        /// <param name="distinguishedName">Distinguished name.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="value">Property value.</param>
        public static void SetAdProperty(string distinguishedName, string propertyName, string value)
        {
            // An empty DN is a silent no-op. Any failure in binding or committing is swallowed and
            // logged as a generic warning, so callers cannot tell whether the write happened.
            try
            {
                if (string.IsNullOrEmpty(distinguishedName))
                {
                    return;
                }

                var ldapPath = distinguishedName;
                if (!ldapPath.ToUpper().StartsWith("LDAP://"))
                {
                    ldapPath = string.Format("LDAP://{0}", ldapPath);
                }

                using (var de = new DirectoryEntry(ldapPath))
                {
                    // Assigning Value replaces every existing value of the attribute; nothing is
                    // written until CommitChanges.
                    de.Properties[propertyName].Value = value;
                    de.CommitChanges();
                }
            }
            catch
            {
                Logger.Instance.WriteToLogFile("Could not set the property", EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Sets the Active Directory property.
        /// </summary>
        /// <param name="distinguishedName">Distinctieve naam.</param>
        /// <param name="propertyName">Naam van het attribuut.</param>
        /// <param name="value">Waarde van het attribuut.</param>
        public static void SetAdProperty(string distinguishedName, string propertyName, string[] value)
        {
            // Unlike the string overload, this overload has no catch, so bind and commit errors
            // reach the caller. The finally block still disposes the entry.
            if (string.IsNullOrEmpty(distinguishedName))
            {
                return;
            }

            var ldapPath = distinguishedName;
            if (!ldapPath.ToUpper().StartsWith("LDAP://"))
            {
                ldapPath = string.Format("LDAP://{0}", ldapPath);
            }

            var de = new DirectoryEntry(ldapPath);
            try
            {
                // The whole array is stored as the attribute's set of values, replacing any
                // earlier ones.
                de.Properties[propertyName].Value = value;
                de.CommitChanges();
            }
            finally
            {
                de?.Dispose();
            }
        }

        /// <summary>
        /// Searches each global catalog root for an object whose mail or SMTP proxy address
        /// matches. It returns the first type it can recognise and Unknown otherwise.
        /// </summary>
        public static RecipientType GetObjectTypeByEmailAddress(string emailAddress)
        {
            // The address is escaped before it goes into the filter. For example, "a(b)@x" becomes
            // "(|(proxyaddresses=SMTP:a\28b\29@x)(mail=a\28b\29@x))".
            var filter = string.Format("(|(proxyaddresses=SMTP:{0})(mail={1}))", EscapeLdapFilterValue(emailAddress), EscapeLdapFilterValue(emailAddress));

            try
            {
                // Each child of "GC:" is a global catalog root. The children are tried in order,
                // and a child moves on to the next only when its match yields no recognised type.
                using (var globalCatalog = new DirectoryEntry("GC:"))
                {
                    foreach (DirectoryEntry child in globalCatalog.Children)
                    {
                        using (child)
                        {
                            using (var ds = new DirectorySearcher(child, filter,
                                new[]
                                {
                                    "objectClass",
                                    "msExchRecipientDisplayType",
                                    "msExchRecipientTypeDetails",
                                    "displayName"
                                }))
                            {
                                // Referrals are chased so that a match held in another partition
                                // can still be returned.
                                ds.ReferralChasing = ReferralChasingOption.All;
                                // When nothing matches, FindOne returns null and the property
                                // access below throws. The outer empty catch then ends the whole
                                // loop, so any remaining children are not searched and Unknown is
                                // returned.
                                var result = ds.FindOne();

                                // Checks run in a fixed order: msExchRecipientTypeDetails first,
                                // then msExchRecipientDisplayType, then objectClass. For example,
                                // a details value of "128" returns MailUser at once. A details
                                // value not listed falls through, so a display type of "3" then
                                // returns DynamicDistributionGroup.
                                var rtdProperty = result.Properties.Contains("msExchRecipientTypeDetails")
                                    ? result.Properties["msExchRecipientTypeDetails"]
                                    : null;
                                if (rtdProperty != null)
                                {
                                    if (rtdProperty.Count > 0)
                                    {
                                        switch (rtdProperty[0].ToString())
                                        {
                                            case "1":
                                            case "2":
                                            case "4":
                                            case "8":
                                            case "16":
                                            case "32":
                                                return RecipientType.UserMailbox;
                                            case "64":
                                                return RecipientType.MailContact;
                                            case "128":
                                                return RecipientType.MailUser;
                                            case "256":
                                            case "512":
                                                return RecipientType.MailUniversalDistributionGroup;
                                            case "1024":
                                                return RecipientType.MailUniversalSecurityGroup;
                                            case "2048":
                                                return RecipientType.DynamicDistributionGroup;
                                            default:
                                                break;
                                        }
                                    }
                                }

                                var dtProperty = result.Properties.Contains("msExchRecipientDisplayType")
                                    ? result.Properties["msExchRecipientDisplayType"]
                                    : null;
                                if (dtProperty != null)
                                {
                                    if (dtProperty.Count > 0)
                                    {
                                        switch (dtProperty[0].ToString())
                                        {
                                            case "0":
                                                return RecipientType.UserMailbox;
                                            case "1":
                                                return RecipientType.MailUniversalDistributionGroup;
                                            case "3":
                                                return RecipientType.DynamicDistributionGroup;
                                            case "6":
                                                return RecipientType.MailUser;
                                            default:
                                                break;
                                        }
                                    }
                                }

                                // objectClass holds several values, and the first one that maps to
                                // one of the four handled classes decides the result. When none
                                // does, the next catalog child is tried.
                                foreach (string s in result.Properties["objectClass"])
                                {
                                    var objectClass = s.ToObjectClass();
                                    switch (objectClass)
                                    {
                                        case ObjectClasses.User:
                                            return RecipientType.NonExchangeUser;
                                        case ObjectClasses.Group:
                                            return RecipientType.NonExchangeGroup;
                                        case ObjectClasses.Contact:
                                            return RecipientType.NonExchangeContact;
                                        case ObjectClasses.DynamicDistributionList:
                                            return RecipientType.DynamicDistributionGroup;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached when the search throws, or when no catalog child gives a recognised type.
            return RecipientType.Unknown;
        }

        /// <summary>
        /// Escapes the characters that have meaning in an LDAP filter as backslash plus two hex
        /// digits. For example, "a*b\c" becomes "a\2ab\5cc". Null and empty input are returned
        /// unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var builder = new StringBuilder();
            foreach (var c in value)
            {
                switch (c)
                {
                    case '\\':
                        builder.Append("\\5c");
                        break;
                    case '*':
                        builder.Append("\\2a");
                        break;
                    case '(':
                        builder.Append("\\28");
                        break;
                    case ')':
                        builder.Append("\\29");
                        break;
                    case '\0':
                        builder.Append("\\00");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }

            return builder.ToString();
        }
        
        /// <summary>
        /// Lists the NetBIOS name and the DNS root of every crossRef object in the configuration
        /// partition. A domain partition can therefore add two entries, for example "CORP" and
        /// "corp.local".
        /// </summary>
        public static IEnumerable<string> GetDomainsInForest()
        {
            var forestDomains = new List<string>();
            try
            {
                // RootDSE supplies the configuration naming context, and the Partitions container
                // under it holds the crossRef objects that are searched.
                using (var rootDse = new DirectoryEntry("LDAP://RootDSE"))
                using (var partitions = new DirectoryEntry("LDAP://cn=Partitions," + rootDse.Properties["configurationNamingContext"].Value))
                using (var searcher = new DirectorySearcher(partitions) { 
                    Filter = "(&(objectCategory=crossRef))", 
                    SearchScope = SearchScope.Subtree, 
                    PropertiesToLoad = {"nETBIOSName", "dnsRoot"} })
                using (var results = searcher.FindAll())
                foreach (SearchResult result in results) 
                    {
                        // Each attribute is added only when present, so crossRef objects that lack
                        // a NetBIOS name add only their DNS root.
                        if (result.Properties["nETBIOSName"].Count > 0)
                        {
                            forestDomains.Add(result.Properties["nETBIOSName"][0].ToString());
                        }
                        if (result.Properties["dnsRoot"].Count > 0)
                        {
                            forestDomains.Add(result.Properties["dnsRoot"][0].ToString());
                        }
                    }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, "Active Directory not available", EventSeverity.Warning, true, true, 1);
                // Unlike the other lookups here, the failure is logged as a warning and then
                // rethrown, so callers must handle an unreachable directory.
                throw;
            }

            return forestDomains;
        }
    }

}
