using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Security.Principal;
using System.Text;
using LordeTro.Shared.Domain.Properties;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.Shared.Domain.ActiveDirectory
{
    public sealed class AdFunctions
    {
        /// <summary>
        /// Get the SAMAccountName (Pre W2K) of an object from the DN of an object
        /// </summary>
        /// <param name="userDistinguishedName">The DN of an object</param>
        /// <param name="objectSid">The ObjectSid</param>
        /// <returns>Pre-W2K name</returns>
        public static String GetUserSamAccountName(string userDistinguishedName, byte[] objectSid = null)
        {
            try
            {
                // A null or empty DN returns an empty string before any directory access.
                if (String.IsNullOrEmpty(userDistinguishedName))
                {
                    return String.Empty;
                }

                // create the ldap connection string if it's not already there
                var server = userDistinguishedName;
                if (!server.ToUpper().StartsWith("LDAP://"))
                {
                    server = String.Format("LDAP://{0}", server);
                }

                byte[] sidBytes;

                // get the sid bytes
                if (objectSid == null)
                {
                    // create directory entry and open it
                    try
                    {
                        var de = new DirectoryEntry(server);
                        // Any exception while binding or reading the first objectSid value is
                        // logged and leaves sidBytes null, which leads to the empty-string return
                        // below.
                        sidBytes = (byte[]) de.Properties["objectSid"][0];
                    }
                    catch (Exception ex)
                    {
                        sidBytes = null;
                        Logger.Instance.WriteException(ex, ex.Message);
                    }

                    if (sidBytes == null)
                    {
                        return String.Empty;
                    }
                }
                else
                {
                    // A caller-supplied SID skips the directory bind entirely, so the DN is only
                    // checked for emptiness and the built LDAP path is unused.
                    sidBytes = objectSid;
                }

                // The SID is parsed from its binary form at offset 0. If Translate cannot map it
                // to an account, it throws, and the outer catch turns that into an empty string.
                var lSid = new SecurityIdentifier(sidBytes, 0);

                // Translate the Security Identifier into an Account Name
                var acctName = lSid.Translate(typeof (NTAccount)) as NTAccount;

                // An NTAccount string has the form "DOMAIN\name".
                return acctName == null ? String.Empty : acctName.ToString();
            }
            catch (Exception ex)
            {
                // The outer catch covers SID parsing and translation failures, which the inner
                // catch around the bind does not reach.
                Logger.Instance.WriteException(ex, ex.Message);
                return String.Empty;
            }
        }

        public static byte[] GetObjectGuid(string userDistinguishedName, out string name)
        {
            // name is cleared first so it has a defined value on every return path, including the
            // early null return.
            name = string.Empty;

            try
            {
                if (String.IsNullOrEmpty(userDistinguishedName))
                {
                    return null;
                }

                // create the ldap connection string if it's not already there
                String server = userDistinguishedName;
                if (!server.ToUpper().StartsWith("LDAP://"))
                {
                    server = String.Format("LDAP://{0}", server);
                }

                byte[] guidBytes;

                // create directory entry and open it
                try
                {
                    var de = new DirectoryEntry(server);
                    guidBytes = (byte[]) de.Properties["objectGuid"][0];
                    // Name is read after the GUID, so a failure here also discards the GUID,
                    // because the catch resets guidBytes to null and name stays empty.
                    name = de.Properties["Name"].Value.ToString();
                }
                catch (Exception ex)
                {
                    guidBytes = null;
                    Logger.Instance.WriteException(ex, ex.Message);
                }
                return guidBytes;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Strips the common container prefix
        /// </summary>
        public static string GetShortObjectName(string longName, char seperator = '/')
        {
            var parsedObjectName = longName;
            // The method returns the text after the last separator, e.g. "dom.com/Users/Jo" gives
            // "Jo". With no separator (pos -1), a separator only at index 0 ("/Jo"), or a trailing
            // one ("a/b/"), the input is returned unchanged. A null longName throws here.
            var pos = longName.LastIndexOf(seperator);
            var len = longName.Length;
            if (pos > 0)
            {
                if ((pos + 1) < len)
                {
                    parsedObjectName = longName.Substring(pos + 1, len - pos - 1);
                }
            }
            return parsedObjectName;
        }

        public static IEnumerable<string> GetDomainAndSubs()
        {
            // The list starts with the resource entry for the whole directory, so a caller gets at
            // least one item even if the forest cannot be read.
            var domains = new List<string> {Resources.ENTIRE_DIRECTORY};
            try
            {
                //...forest domain and children subdomains
                DomainCollection forestDomains = Forest.GetCurrentForest().Domains;

                // Each domain of the current forest contributes its ToString text.
                domains.AddRange(from object adDomain in forestDomains select adDomain.ToString());
            }
            catch
            {
                // The failure is logged as a warning only, and the list built so far is still
                // returned.
                Logger.Instance.WriteToLogFile("Could not retireve some or all of the domains in the forest",
                                               EventSeverity.Warning);
            }

            return domains;
        }

        /// <summary>
        /// Conveniently sets propertyname and valueto specified string value
        /// </summary>
        public static void SetAdProperty(string distinguishedName, string propertyName, string value)
        {
            try
            {
                if (String.IsNullOrEmpty(distinguishedName))
                {
                    return;
                }
                var address = distinguishedName;
                if (!address.ToUpper().StartsWith("LDAP://"))
                {
                    address = String.Format("LDAP://{0}", address);
                }
                using (var userEntry = new DirectoryEntry(address))
                {
                    // Assigning Value replaces any existing values with this single string.
                    // CommitChanges then writes the cached change to the directory.
                    userEntry.Properties[propertyName].Value = value;
                    userEntry.CommitChanges();
                }
            }
            catch
            {
                // Bind and commit failures are swallowed here, and only a fixed warning is logged,
                // without the exception.
                Logger.Instance.WriteToLogFile("Could not set the property", EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Sets/un-sets the AD values 
        /// </summary>
        public static void SetAdProperty(string distinguishedName, string propertyName, string[] value)
        {
            if (String.IsNullOrEmpty(distinguishedName))
            {
                return;
            }
            var address = distinguishedName;
            if (!address.ToUpper().StartsWith("LDAP://"))
            {
                address = String.Format("LDAP://{0}", address);
            }
            using (var userEntry = new DirectoryEntry(address))
            {
                // An array value sets every value of a multi-valued attribute at once. No
                // try/catch surrounds this, so failures propagate to the caller.
                userEntry.Properties[propertyName].Value = value;
                userEntry.CommitChanges();
            }
        }

        /// <summary>
        /// Gets the recipient type based on the given user's email address
        /// </summary>
        /// <param name="emailAddress">Email address of recipient.</param>
        /// <returns>Recipient Type of user</returns>
        public static RecipientType GetObjectTypeByEmailAddress(string emailAddress)
        {
            // Escaping keeps filter characters in the address from changing the query, e.g.
            // "a*b@x" becomes "a\2ab@x". The filter then matches either a proxyAddresses value
            // with the "SMTP:" prefix or the mail attribute.
            var escapedAddress = EscapeLdapFilterValue(emailAddress);
            var ldapFilter = string.Format("(|(proxyaddresses=SMTP:{0})(mail={1}))", escapedAddress, escapedAddress);
            try
            {
                // "GC:" binds to the global catalog root, and its children are searched one at a
                // time until one yields a classification.
                using (var directoryEntry = new DirectoryEntry("GC:"))
                {
                    foreach (DirectoryEntry childEntry in directoryEntry.Children)
                    {
                        // Each child entry is disposed after its search, including when a return
                        // leaves the loop early.
                        using (childEntry)
                        {
                            using (var directorySearcher = new DirectorySearcher(childEntry, ldapFilter,
                                                                                 new[] //list of needed fields
                                                                                     {
                                                                                         "objectClass",
                                                                                         "msExchRecipientDisplayType",
                                                                                         "msExchRecipientTypeDetails", "displayName"
                                                                                     }))
                            {
                                // Referrals are chased so that a match held by another domain can
                                // still be returned.
                                directorySearcher.ReferralChasing = ReferralChasingOption.All;
                                var results = directorySearcher.FindOne();
                                // Classification tries three attributes in order:
                                // msExchRecipientTypeDetails, then msExchRecipientDisplayType,
                                // then objectClass. The first recognised value wins. Each switch
                                // compares the string form of the first value, e.g. 128 becomes
                                // "128" and gives MailUser.
                                var recipientTypeDetails = results.Properties.Contains("msExchRecipientTypeDetails")
                                                               ? results.Properties["msExchRecipientTypeDetails"]
                                                               : null;
                                if (recipientTypeDetails != null && recipientTypeDetails.Count > 0)
                                {
                                    switch (recipientTypeDetails[0].ToString())
                                    {
                                        case "1":
                                        case "2": //mailbox enabled users
                                        case "4":
                                        case "8":
                                        case "16":
                                        case "32":
                                            return RecipientType.UserMailbox;
                                        case "64": //"mail enabled contacts"
                                            return RecipientType.MailContact;
                                        case "128": //mail-enabled users
                                            return RecipientType.MailUser;
                                        case "256": //mail-enabled universal distribution group
                                        case "512":
                                            return
                                                RecipientType.MailUniversalDistributionGroup;
                                        case "1024": //mail-enabled universal security group
                                            return RecipientType.MailUniversalSecurityGroup;
                                        case "2048": //dynamic distribution group
                                            return RecipientType.DynamicDistributionGroup;
                                    }
                                }

                                // This attribute is consulted only when the type-details attribute
                                // is absent or holds a value not listed above.
                                var recipientDisplayType = results.Properties.Contains("msExchRecipientDisplayType")
                                                               ? results.Properties["msExchRecipientDisplayType"]
                                                               : null;
                                if (recipientDisplayType != null && recipientDisplayType.Count > 0)
                                {
                                    switch (recipientDisplayType[0].ToString())
                                    {
                                        case "0":
                                            return RecipientType.UserMailbox;
                                        case "1":
                                            return RecipientType.MailUniversalDistributionGroup;
                                        case "3":
                                            return RecipientType.DynamicDistributionGroup;
                                        case "6":
                                            return RecipientType.MailUser;
                                    }
                                }

                                // objectClass values are checked in the order returned, and the
                                // first that EnumExtensions.ToObjectClass maps to User, Group,
                                // Contact or DynamicDistributionList decides. Other classes are
                                // skipped, and if none match, the next catalog child is searched.
                                foreach (var o in results.Properties["objectClass"])
                                {
                                    switch (EnumExtensions.ToObjectClass(o.ToString()))
                                    {
                                        case ObjectClasses.User:
                                            return RecipientType.NonExchangeUser;
                                        case ObjectClasses.Group:
                                            return RecipientType.NonExchangeGroup;
                                        case ObjectClasses.Contact:
                                            return
                                                RecipientType.NonExchangeContact;
                                        case ObjectClasses.DynamicDistributionList:
                                            //dynamic distribution
                                            return
                                                RecipientType.DynamicDistributionGroup;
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
            // This is reached when no child gives a classification or when any exception is
            // swallowed by the empty catch above.
            return RecipientType.Unknown;
        }

        /// <summary>
        /// Escapes the characters that have a special meaning in an LDAP filter
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty input is returned as it is.
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }
            // Each of the five special characters becomes a backslash and its two-digit hex code,
            // and all other characters are copied unchanged. For example, "(a)" becomes "\28a\29".
            var builder = new StringBuilder();
            foreach (var c in value)
            {
                switch (c)
                {
                    case '\\':
                        builder.Append(@"\5c");
                        break;
                    case '*':
                        builder.Append(@"\2a");
                        break;
                    case '(':
                        builder.Append(@"\28");
                        break;
                    case ')':
                        builder.Append(@"\29");
                        break;
                    case '\0':
                        builder.Append(@"\00");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Gets the netbios and dns names of domains in the forest
        /// </summary>
        /// <returns>IEnumerable of string</returns>
        public static IEnumerable<string> GetDomainsInForest()
        {
            var returnValue = new List<string>();

            try
            {
                // The configuration naming context read from RootDSE locates the Partitions
                // container, whose crossRef objects are searched over the whole subtree.
                using (var rootDse = new DirectoryEntry("LDAP://RootDSE"))
                using (var partitions = new DirectoryEntry("LDAP://cn=Partitions," + rootDse.Properties["configurationNamingContext"].Value))
                using (var ds = new DirectorySearcher(partitions)
                {
                    Filter = "(&(objectCategory=crossRef))",
                    SearchScope = SearchScope.Subtree,
                    PropertiesToLoad = { "nETBIOSName", "dnsRoot" }
                })
                using (var results = ds.FindAll())
                foreach (SearchResult resEnt in results)
                {
                    // Each crossRef adds its NetBIOS name, its DNS root, both, or neither to one
                    // flat list, so the count per domain is not fixed and names are not paired.
                    if (resEnt.Properties["nETBIOSName"].Count > 0)
                    {
                        returnValue.Add(resEnt.Properties["nETBIOSName"][0].ToString());
                    }
                    if (resEnt.Properties["dnsRoot"].Count > 0)
                    {
                        returnValue.Add(resEnt.Properties["dnsRoot"][0].ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike the other helpers, this method logs and then rethrows, so callers must
                // handle an unreachable directory, and any names already collected are lost.
                Logger.Instance.WriteException(e, "Active Directory not available", EventSeverity.Warning);
                throw;
            }
            return returnValue;
        }
    }
}
