/*
 * Turns a directory search result collection into a list of EMailSignatureGroup objects, each with
 * its members resolved. ToEMailSignatureGroupsAndMembers walks each entry and copies its
 * single-valued attributes. For entries whose objectClass includes the group class, it passes each
 * member DN to ToEMailSignatureGroupMember, which binds a DirectoryEntry on the group's server and
 * reads that member's attributes. Both methods write every value they read to the shared
 * Logger.Instance at Debug level. A failure in the group loop ends the conversion and returns the
 * groups built so far, while a failed member lookup returns null so that member is dropped. The
 * conversion disposes the collection it was given, so the caller cannot reuse it.
 */
namespace LordeTro.UnifiedSignature.Common.Classes
{
    using System;
    using System.Collections.Generic;
    using System.DirectoryServices;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using LordeTro.Shared.Infrastructure;
    using LordeTro.Signatures.Common.Classes;
    using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

    /// <summary>
    /// Represents additional methods to the classes.
    /// </summary>
    public static class ExtensionMethods
    {
        #region Methods

        /// <summary>
        /// Converts a <see cref=" SearchResultCollection"/> type to a <see cref="List{EMailSignatureGroup}"/> type.
        /// </summary>
        /// <param name="searchResults">
        /// The <see cref="SearchResultCollection"/> that will be converted to a <see cref="List{EMailSignatureGroup}"/>.
        /// </param>
        /// <returns>
        /// The <see cref="List{EMailSignatureGroup}" /> that is filled from the <paramref name="searchResults"/>.
        /// </returns>
        [SuppressMessage("Microsoft.Security", "CA5122:PInvokeDeclarationsShouldBeSafeCritical", Justification = "P/Invoke declarations should be SafeCritical, Internal methods should be SafeCritical, If they are called from multiple Critical sites")]
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Any method that transitively calls a P/Invoke or unsafe code method that is protected by a LinkDemand for FullTrust should also be protected by a LinkDemand for FullTrust.")]
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Any method that transitively calls a P/Invoke or unsafe code method that is protected by a LinkDemand for FullTrust should also be protected by a LinkDemand for FullTrust.")]
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Any method that transitively calls a P/Invoke or unsafe code method that is protected by a LinkDemand for FullTrust should also be protected by a LinkDemand for FullTrust.")]
        public static List<EMailSignatureGroup> ToEMailSignatureGroupsAndMembers(this SearchResultCollection searchResults)
        {
            // The list is returned even when the loop stops on an exception, so a caller may get
            // only the groups converted before the failure.
            List<EMailSignatureGroup> result = new List<EMailSignatureGroup>();
            // Name of this method, passed into every trace message and to WriteException so the
            // log lines can be traced back here.
            string methodName = MethodBase.GetCurrentMethod().Name;
            // Null and empty collections are rejected the same way. The throw sits before the try,
            // so it reaches the caller without being logged, and the finally that disposes the
            // collection does not run.
            if (null == searchResults || 0 >= searchResults.Count)
            {
                throw new ArgumentNullException(Resources.STATUSMESSAGE_SEARCHRESULTISEMPTY);
            }

            try
            {
                // Indexed loop over the SearchResultCollection; each searchResults[index]
                // expression reads the entry from the collection again.
                for (int index = 0; index < searchResults.Count; index++)
                {
                    // Null entries are skipped without a log line, so the result can hold fewer
                    // items than searchResults.Count.
                    if (searchResults[index] != null)
                    {
                        // Every value read below is also written at Debug level, so a full trace
                        // shows each group's attributes exactly as they were converted.
                        Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_SEARCHRESULTSCOUNT, methodName, index), EventSeverity.Debug);
                        // A new group object is made for each non-null entry and added to the
                        // result even when the entry is not of the group class.
                        var newItem = new EMailSignatureGroup();
                        // Each single-valued attribute follows the same rule: it is copied only
                        // when exactly one value exists. A missing attribute and a multi-valued
                        // one both give an empty string, never null.
                        newItem.EMailSignatureGroupCn = searchResults[index].Properties[Resources.AD_CN] != null &&
                                                searchResults[index].Properties[Resources.AD_CN].Count == 1 ?
                            searchResults[index].Properties[Resources.AD_CN][0].ToString() :
                            string.Empty;

                        Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_ADGROUPCANCONICALNAMEVALUE, methodName, newItem.EMailSignatureGroupCn), EventSeverity.Debug);

                        // Read here, but replaced below by the cn whenever the cn is not blank.
                        newItem.EMailSignatureGroupName = searchResults[index].Properties[Resources.AD_NAME] != null &&
                                       searchResults[index].Properties[Resources.AD_NAME].Count == 1 ?
                            searchResults[index].Properties[Resources.AD_NAME][0].ToString() :
                            string.Empty;

                        Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_ADGROUPNAMECNVALUE, methodName, newItem.EMailSignatureGroupName), EventSeverity.Debug);

                        newItem.EMailSignatureGroupDistinguishedName = searchResults[index].Properties[Resources.AD_DISTINGUISHEDNAME] != null &&
                                                    searchResults[index].Properties[Resources.AD_DISTINGUISHEDNAME].Count == 1 ?
                            searchResults[index].Properties[Resources.AD_DISTINGUISHEDNAME][0].ToString() : 
                            string.Empty;

                        Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_ADGROUPDISTINGUISHEDNAMEVALUE, methodName, newItem.EMailSignatureGroupDistinguishedName), EventSeverity.Debug);

                        // objectGuid normally comes back as a byte array, which new Guid turns
                        // into its hyphenated text form; any other value type is kept as its
                        // ToString text. A byte array that is not 16 bytes long makes the Guid
                        // constructor throw, which ends the whole loop in the catch below.
                        newItem.EMailSignatureGroupObjectGuid = searchResults[index].Properties[Resources.AD_OBJECTGUID] != null &&
                                                  searchResults[index].Properties[Resources.AD_OBJECTGUID].Count == 1 ?
                            (searchResults[index].Properties[Resources.AD_OBJECTGUID][0] is byte[] groupGuid ? new Guid(groupGuid).ToString() : searchResults[index].Properties[Resources.AD_OBJECTGUID][0].ToString()) :
                            string.Empty;

                        Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_ADGROUPOBJECTGUIDVALUE, methodName, newItem.EMailSignatureGroupObjectGuid), EventSeverity.Debug);

                        newItem.EMailSignatureGroupSamAccountName = searchResults[index].Properties[Resources.AD_SAMACCOUNTNAME] != null &&
                                                 searchResults[index].Properties[Resources.AD_SAMACCOUNTNAME].Count == 1 ?
                            searchResults[index].Properties[Resources.AD_SAMACCOUNTNAME][0].ToString() :
                            string.Empty;

                        Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_ADGROUPSAMVALUE, methodName, newItem.EMailSignatureGroupSamAccountName), EventSeverity.Debug);

                        newItem.EMailSignatureGroupEmailAddress = searchResults[index].Properties[Resources.AD_EMAILADDRESS] != null &&
                                               searchResults[index].Properties[Resources.AD_EMAILADDRESS].Count == 1 ?
                            searchResults[index].Properties[Resources.AD_EMAILADDRESS][0].ToString() :
                            string.Empty;

                        Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_ADGROUPEMAILADDRESSVALUE, methodName, newItem.EMailSignatureGroupEmailAddress), EventSeverity.Debug);

                        // The cn wins over the name: with cn "Sales" and name "Sales-Old", the
                        // group name becomes "Sales". Only a blank or whitespace cn keeps the name
                        // read above.
                        newItem.EMailSignatureGroupName = !string.IsNullOrWhiteSpace(newItem.EMailSignatureGroupCn) ?
                            newItem.EMailSignatureGroupCn :
                            newItem.EMailSignatureGroupName;

                        Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_ADGROUPGROUPNAMEVALUE, methodName, newItem.EMailSignatureGroupName), EventSeverity.Debug);

                        // Description, ManagedBy and Members are filled only when one of the
                        // objectClass values (a group carries several, e.g. top and group) equals
                        // GROUPCLASS. Otherwise they keep their defaults, and the record is still
                        // added to the result.
                        if (searchResults[index].Properties[Resources.AD_OBJECTCLASS] != null &&
                            searchResults[index].Properties[Resources.AD_OBJECTCLASS].Contains(Resources.GROUPCLASS))
                        {
                            // Description and manager follow the single-value rule; the manager is
                            // stored as the raw attribute text.
                            newItem.EMailSignatureGroupDescription = searchResults[index].Properties[Resources.AD_DESCRIPTION] != null &&
                                                  searchResults[index].Properties[Resources.AD_DESCRIPTION].Count == 1 ?
                                searchResults[index].Properties[Resources.AD_DESCRIPTION][0].ToString() :
                                string.Empty;

                            Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_ADGROUPDESCRIPTIONVALUE, methodName, newItem.EMailSignatureGroupDescription), EventSeverity.Debug);

                            newItem.EMailSignatureGroupManager = searchResults[index].Properties[Resources.AD_MANAGEDBY] != null &&
                                                searchResults[index].Properties[Resources.AD_MANAGEDBY].Count == 1 ?
                                searchResults[index].Properties[Resources.AD_MANAGEDBY][0].ToString() :
                                string.Empty;

                            Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_ADGROUPMANAGEDBYVALUE, methodName, newItem.EMailSignatureGroupManager), EventSeverity.Debug);

                            // A group with no member values adds nothing to
                            // EMailSignatureGroupMembers and only logs that none were found.
                            if (searchResults[index].Properties[Resources.AD_MEMBER] != null &&
                                searchResults[index].Properties[Resources.AD_MEMBER].Count > 0)
                            {
                                Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_GROUPMEMBERSCOUNT, methodName, searchResults[index].Properties[Resources.AD_MEMBER].Count), EventSeverity.Debug);
                                // Members are read on the server the group was found on: the group's path
                                // up to its distinguished name ("LDAP://" when it names no server). Mono
                                // takes the DN of a path without a server ("LDAP://<dn>") for a host name.
                                string groupPath = searchResults[index].Path;
                                string serverPath = groupPath.EndsWith(newItem.EMailSignatureGroupDistinguishedName, StringComparison.OrdinalIgnoreCase)
                                    ? groupPath.Substring(0, groupPath.Length - newItem.EMailSignatureGroupDistinguishedName.Length)
                                    : string.Format(Resources.LDAP_PATH_FORMAT, string.Empty);
                                // The foreach casts each value to string. A value of any other
                                // type throws InvalidCastException, which the outer catch handles
                                // by stopping the whole conversion.
                                foreach (string item in searchResults[index].Properties[Resources.AD_MEMBER])
                                {
                                    Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_GROUPMEMBERSVALUE, methodName, newItem.EMailSignatureGroupCn, item), EventSeverity.Debug); 
                                    // Each member costs one directory bind, so a group with 500
                                    // members makes 500 lookups. The member's parent DN is taken
                                    // from the group, not read from the member's own entry.
                                    EMailSignatureGroupMember newMemberItem = item.ToEMailSignatureGroupMember(newItem.EMailSignatureGroupDistinguishedName, serverPath);
                                    // Null means the member lookup failed and was already logged
                                    // inside ToEMailSignatureGroupMember; the member is dropped
                                    // and the loop moves on to the next value.
                                    if (newMemberItem != null)
                                    {
                                        Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_GROUPMEMBERITEMADDINGNEW, methodName, newItem.EMailSignatureGroupCn, item), EventSeverity.Debug); 
                                        newItem.EMailSignatureGroupMembers.Add(newMemberItem);
                                    }
                                }
                            }
                            else
                            {
                                Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_GROUPMEMBERSVALUE_NONE, methodName), EventSeverity.Debug);
                            }
                        }

                        // Add new group to the result
                        result.Add(newItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the loop ends processing of the remaining results. Groups
                // already added stay in result and are returned below, so an error is visible only
                // in the log.
                Logger.Instance.WriteException(ex, methodName);
            }
            finally
            {
                  // The collection is disposed on success and on failure alike. It belongs to this
                  // method once the call is made, and callers must not read it afterwards.
                  searchResults.Dispose();
            }

            // Groups appear in the same order as their entries in searchResults, with null entries
            // left out.
            return result;
        }

        /// <summary>
        /// Converts a <see cref="string"/> type to a <see cref="EMailSignatureGroupMember"/> type.
        /// </summary>
        /// <param name="distinguishedName">
        /// The distinguished name of the member that will be converted to a <see cref="EMailSignatureGroupMember"/>. You can get the distinguished 
        /// name from <see cref="EMailSignatureGroupMember"/>.DistinguishedName.
        /// </param>
        /// <param name="groupDistinguishedName">
        /// The distinguished name of the parent group.
        /// </param>
        /// <param name="serverPath">
        /// The path of the server the parent group was found on ("LDAP://host:port/" or "LDAP://").
        /// </param>
        /// <returns>
        /// The <see cref="EMailSignatureGroupMember" /> that is filled from the <paramref name="distinguishedName"/>.
        /// </returns>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "The next Link Demand is acceptabe in this case, this should be fully trusted!")]
        [SuppressMessage("Microsoft.Security", "CA5122:PInvokeDeclarationsShouldBeSafeCritical", Justification = "The next Link Demand is acceptabe in this case, this should be fully trusted!")]
        private static EMailSignatureGroupMember ToEMailSignatureGroupMember(this string distinguishedName, string groupDistinguishedName, string serverPath)
        {
            // Created before the try; on any failure it is discarded and null is returned instead.
            EMailSignatureGroupMember result = new EMailSignatureGroupMember();
            // Used only to tag trace lines and logged exceptions with this method's name.
            string methodName = MethodBase.GetCurrentMethod().Name;
            try
            {
                // This throw is inside the try, so a blank DN is logged by the catch below and
                // becomes a null return rather than an exception for the caller.
                if (string.IsNullOrWhiteSpace(distinguishedName))
                {
                    throw new ArgumentNullException(Resources.STATUSMESSAGE_DISTINGUISHEDNAMEISNULLOREMPTY);
                }

                using (DirectoryEntry directoryObject = new DirectoryEntry(serverPath + distinguishedName))
                {
                    Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_GROUPMEMBERSVALUE, methodName, groupDistinguishedName, distinguishedName), EventSeverity.Debug);
                    // The same single-value rule applies as for groups, but unlike the group
                    // conversion, the member name is not replaced by the cn.
                    result.EMailSignatureGroupMemberCn = directoryObject.Properties[Resources.AD_CN] != null && directoryObject.Properties[Resources.AD_CN].Count == 1 ?
                        directoryObject.Properties[Resources.AD_CN][0].ToString() :
                        string.Empty;

                    Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_MEMBERCANONICALNAMEVALUE, methodName, groupDistinguishedName, result.EMailSignatureGroupMemberCn), EventSeverity.Debug);

                    result.EMailSignatureGroupMemberName = directoryObject.Properties[Resources.AD_NAME] != null && directoryObject.Properties[Resources.AD_NAME].Count == 1 ?
                        directoryObject.Properties[Resources.AD_NAME][0].ToString() :
                        string.Empty;

                    Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_MEMBERNAMEVALUE, methodName, groupDistinguishedName, result.EMailSignatureGroupMemberName), EventSeverity.Debug);

                    // The DN read back from the entry can be empty if the attribute is missing or
                    // multi-valued, even though distinguishedName itself was not blank.
                    result.EMailSignatureGroupMemberDistinguishedName = directoryObject.Properties[Resources.AD_DISTINGUISHEDNAME] != null && directoryObject.Properties[Resources.AD_DISTINGUISHEDNAME].Count == 1 ?
                        directoryObject.Properties[Resources.AD_DISTINGUISHEDNAME][0].ToString() :
                        string.Empty;

                    Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_MEMBERDISTINGUISHEDNAMEVALUE, methodName, groupDistinguishedName, result.EMailSignatureGroupMemberDistinguishedName), EventSeverity.Debug);
                    // Taken from the argument, so it always names the group that passed this
                    // member in, whatever the member's own attributes hold.
                    result.EMailSignatureGroupMemberParentDistinguishedName = groupDistinguishedName;
                    Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_MEMBERGROUPDISTINGUISHEDNAMEVALUE, methodName, groupDistinguishedName, result.EMailSignatureGroupMemberParentDistinguishedName), EventSeverity.Debug);

                    // GUID handling mirrors the group conversion: a byte array becomes Guid text,
                    // and any other type is kept as its ToString text.
                    result.EMailSignatureGroupMemberObjectGuid = directoryObject.Properties[Resources.AD_OBJECTGUID] != null && directoryObject.Properties[Resources.AD_OBJECTGUID].Count == 1 ?
                        (directoryObject.Properties[Resources.AD_OBJECTGUID][0] is byte[] memberGuid ? new Guid(memberGuid).ToString() : directoryObject.Properties[Resources.AD_OBJECTGUID][0].ToString()) :
                        string.Empty;

                    Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_MEMBEROBJECTGUIDVALUE, methodName, groupDistinguishedName, result.EMailSignatureGroupMemberObjectGuid), EventSeverity.Debug);

                    result.EMailSignatureGroupMemberSamAccountName = directoryObject.Properties[Resources.AD_SAMACCOUNTNAME] != null && directoryObject.Properties[Resources.AD_SAMACCOUNTNAME].Count == 1 ?
                        directoryObject.Properties[Resources.AD_SAMACCOUNTNAME][0].ToString() :
                        string.Empty;

                    Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_MEMBERSAMVALUE, methodName, groupDistinguishedName, result.EMailSignatureGroupMemberSamAccountName), EventSeverity.Debug);

                    // The email address follows the single-value rule; its trace line below uses
                    // the mailbox-name message format.
                    result.EMailSignatureGroupMemberEmailAddress = ((directoryObject.Properties[Resources.AD_EMAILADDRESS] != null) &&
                                                  (directoryObject.Properties[Resources.AD_EMAILADDRESS].Count == 1)) ?
                        directoryObject.Properties[Resources.AD_EMAILADDRESS][0].ToString() :
                        string.Empty;

                    Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_USERCONTAINEREXCHANGEMAILBOXNAME, methodName, groupDistinguishedName, result.EMailSignatureGroupMemberEmailAddress), EventSeverity.Debug);

                    // With a blank schema class name, the object type is left unset and no type
                    // line is logged.
                    if (!string.IsNullOrWhiteSpace(directoryObject.SchemaClassName))
                    {
                        string schemaClassName = directoryObject.SchemaClassName;
                        // Plain == is an ordinal, case-sensitive comparison, so the class name
                        // must match GROUPCLASS or INETORGPERSON exactly to count as a group or
                        // user.
                        if (schemaClassName == Resources.GROUPCLASS)
                        {
                            result.EMailSignatureGroupMemberObjectType = ActiveDirectoryObjectType.Group;
                        }
                        else if (schemaClassName == Resources.INETORGPERSON)
                        {
                            // Only the INETORGPERSON schema class maps to User in this chain.
                            result.EMailSignatureGroupMemberObjectType = ActiveDirectoryObjectType.User;
                        }
                        else
                        {
                            // Any class not matched above, including a differently cased spelling
                            // of a matched one, is recorded as Other.
                            result.EMailSignatureGroupMemberObjectType = ActiveDirectoryObjectType.Other;
                        }

                        Logger.Instance.WriteToLogFile(string.Format(Resources.TRACEMESSAGE_USERGROUPMEMBERTYPE, methodName, groupDistinguishedName, result.EMailSignatureGroupMemberObjectType), EventSeverity.Debug);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged through the same Logger.Instance as the group conversion; the null return
                // tells the caller to skip this member and carry on.
                Logger.Instance.WriteException(ex, methodName);
                return null;
            }

            // A filled member is returned only when the bind and every property read succeeded.
            return result;
        }

        #endregion Methods
    }
}
