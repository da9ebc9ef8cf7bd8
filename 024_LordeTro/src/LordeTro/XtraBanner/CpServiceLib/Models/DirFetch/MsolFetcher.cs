/*
 * Pulls one site's users, contacts and groups from Office 365 through PowerShell MSOnline cmdlets,
 * resolves each group's members against the fetched entries and writes everything to the directory
 * store. Fetch checks the module and the credentials first, then connects and runs the cmdlets in
 * sequence, reporting progress and errors through the store's sync status. Every step uses the
 * PowerShellExecutor instance keyed by siteId, and the finally block removes it however the try
 * block exits. Groups are kept in a second list as well as the main list, so members are resolved
 * only after all users, contacts and groups are known.
 */
namespace LordeTro.XtraBanner.CpServiceLib.Models.DirFetch
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using LordeTro.Shared.Domain;
    using LordeTro.Shared.Domain.Helpers;
    using LordeTro.Shared.Domain.PowerShell;
    using LordeTro.Shared.Infrastructure;
    using LordeTro.XtraBanner.CpServiceLib.Interfaces;
    using LordeTro.XtraBanner.Common.Models.Config;
    using LordeTro.XtraBanner.Common.Models.Directory;

    internal class MsolFetcher
    {
        /// <summary>
        /// Returns only Failed or SuccessWithChanges. It returns Failed when the module is missing,
        /// a credential is empty, the connection reports an error, an exception is thrown or the
        /// store rejects the items, and SuccessWithChanges otherwise.
        /// </summary>
        internal FetchResult Fetch(string siteId, IDirectoryStore dirStore, DirectoryConfig dirConfig)
        {
            FetchResult retVal = FetchResult.Failed;

            Logger.Instance.WriteToLogFile(
                string.Format("{0}: Start fetching MSOL directory for site '{1}'",
                    "MsolFetcher.Fetch",
                    siteId),
                EventSeverity.Information);

            // The module is checked before any PowerShell instance is requested, so this early
            // return leaves nothing to remove.
            if (!ModuleDetect.IsMsolModuleInstalled())
            {
                Logger.Instance.WriteToLogFile(
                    string.Format("{0} [{1}]: {2}, skipping fetch.",
                        "MsolFetcher.Fetch",
                        siteId,
                        "Fetching Office 365 directory requires the free \"Windows Azure AD Module for Windows PowerShell\" module. Download from: http://aka.ms/aadposh"),
                    EventSeverity.Error);
                dirStore.UpdateSyncStatus("Fetching Office 365 directory requires the free \"Windows Azure AD Module for Windows PowerShell\" module. Download from: http://aka.ms/aadposh", true);
                return FetchResult.Failed;
            }

            // Both credentials must be non-empty, and a null or empty value fails without
            // attempting a connection.
            if (String.IsNullOrEmpty(dirConfig.MsolUser) || String.IsNullOrEmpty(dirConfig.MsolPassword))
            {
                Logger.Instance.WriteToLogFile(
                    string.Format("{0}: Invalid MSOL user name or password for site '{1}', skipping.",
                        "MsolFetcher.Fetch",
                        siteId),
                    EventSeverity.Error);
                dirStore.UpdateSyncStatus("Invalid user name or password", true);
                return FetchResult.Failed;
            }

            try
            {
                dirStore.UpdateSyncStatus("Fetching: connecting to MSOnline...", false);
                // The execution policy is set on the same per-site instance before connecting, so
                // the connect call runs under it.
                PowerShellExecutor.GetInstance(siteId).SetExecutionPolicy();
                PowerShellExecutor.GetInstance(siteId).ConnectMsolService(dirConfig.MsolUser, dirConfig.MsolPassword, null, false);

                // Connection problems are read from the executor's Errors collection rather than
                // caught as exceptions. Only the first error is logged and shown, and returning
                // here still runs the finally block.
                var errors = PowerShellExecutor.GetInstance(siteId).Errors;
                if (errors != null && errors.Count > 0)
                {
                    Logger.Instance.WriteToLogFile(
                        string.Format("{0} [{1}]: {2}",
                            "MsolFetcher.Fetch",
                            siteId,
                            errors[0]),
                        EventSeverity.Error);
                    dirStore.UpdateSyncStatus(errors[0].ToString(), true);
                    return FetchResult.Failed;
                }

                dirStore.UpdateSyncStatus("Fetching users...", false);
                int fetchCount = 0;
                var directoryItems = new List<DirectoryItem>();
                foreach (PSObject commandResult in PowerShellExecutor.GetInstance(siteId).RunCommand("Get-MsolUser -All"))
                {
                    // Only results that carry the user type name are handled, and any other
                    // objects in the output are ignored.
                    if (commandResult.TypeNames.Any(t => t == "Microsoft.Online.Administration.User"))
                    {
                        string displayName = commandResult.Properties["DisplayName"].Value.ToString();
                        // ProxyAddresses is used only when it really is a List<string>. Any other
                        // runtime type gives null and the user is skipped.
                        var addresses = commandResult.Properties["ProxyAddresses"].Value as List<string>;
                        if (addresses != null)
                        {
                            // IsLicensed is compared as the string "True", so a licensed user
                            // becomes UserMailbox and anything else becomes MailUser.
                            bool isLicensed = commandResult.Properties["IsLicensed"].Value.ToString() == "True";
                            string address = addresses.FirstOrDefault(a => a.StartsWith("SMTP:"));
                            if (address != null)
                            {
                                address = address.Replace("SMTP:", "").ToLower();
                                directoryItems.Add(new DirectoryItem()
                                {
                                    DisplayName = displayName,
                                    SmtpAddress = address,
                                    RecipientType = isLicensed ? RecipientType.UserMailbox : RecipientType.MailUser
                                });
                                // The count covers only users actually added, not every object
                                // returned.
                                fetchCount++;
                            }
                        }
                    }
                }

                Logger.Instance.WriteToLogFile(
                    string.Format("{0}: fetched {1} users for site '{2}'.",
                        "MsolFetcher.Fetch",
                        fetchCount,
                        siteId),
                    EventSeverity.Information);

                dirStore.UpdateSyncStatus("Fetching contacts...", false);
                // The counter is reused for each section, so it has to be reset before contacts
                // are counted.
                fetchCount = 0;
                foreach (PSObject commandResult in PowerShellExecutor.GetInstance(siteId).RunCommand("Get-MsolContact -All"))
                {
                    if (commandResult.TypeNames.Any(t => t == "Microsoft.Online.Administration.Contact"))
                    {
                        string displayName = commandResult.Properties["DisplayName"].Value.ToString();
                        // A contact whose EmailAddress is not a string is dropped.
                        string address = commandResult.Properties["EmailAddress"].Value as string;
                        if (address != null)
                        {
                            address = address.ToLower();
                            directoryItems.Add(new DirectoryItem()
                            {
                                DisplayName = displayName,
                                SmtpAddress = address.ToLower(),
                                RecipientType = RecipientType.MailContact
                            });
                            fetchCount++;
                        }
                    }
                }

                Logger.Instance.WriteToLogFile(
                    string.Format("{0}: fetched {1} contacts for site '{2}'.",
                        "MsolFetcher.Fetch",
                        fetchCount,
                        siteId),
                    EventSeverity.Information);

                dirStore.UpdateSyncStatus("Fetching groups...", false);
                fetchCount = 0;
                List<DirectoryItem> groupItems = new List<DirectoryItem>();
                foreach (PSObject commandResult in PowerShellExecutor.GetInstance(siteId).RunCommand("Get-MsolGroup -All"))
                {
                    if (commandResult.TypeNames.Any(t => t == "Microsoft.Online.Administration.Group"))
                    {
                        // System groups are skipped before any other property is read.
                        if (commandResult.Properties["IsSystem"].Value.ToString() == "True") continue;
                        string id = commandResult.Properties["ObjectId"].Value.ToString();
                        // ObjectId is required because it becomes UniqueId, which the member query
                        // below uses.
                        if (string.IsNullOrEmpty(id)) continue;
                        string displayName = commandResult.Properties["DisplayName"].Value.ToString();
                        string address = commandResult.Properties["EmailAddress"].Value as string;
                        if (address != null)
                        {
                            var groupType = commandResult.Properties["GroupType"].Value.ToString();
                            // Only a GroupType of exactly "Security" maps to a security group, and
                            // every other value becomes a distribution group.
                            bool isSecurityGroup = groupType == "Security";
                            DirectoryItem groupItem = new DirectoryItem()
                            {
                                DisplayName = displayName,
                                SmtpAddress = address.ToLower(),
                                RecipientType = isSecurityGroup ? RecipientType.MailUniversalSecurityGroup : RecipientType.MailUniversalDistributionGroup,
                                UniqueId = id
                            };
                            // The same instance goes into both lists, so members added through
                            // groupItems later are also present on the item saved from
                            // directoryItems.
                            groupItems.Add(groupItem);
                            directoryItems.Add(groupItem);
                            fetchCount++;
                        }
                    }
                }

                Logger.Instance.WriteToLogFile(
                    string.Format("{0}: fetched {1} groups for site '{2}'.",
                        "MsolFetcher.Fetch",
                        fetchCount,
                        siteId),
                    EventSeverity.Information);


                fetchCount = 0;
                int groupCount = 0;
                int memberCount = 0;
                // Members are resolved only after all three sections are fetched, so nested groups
                // and contacts can already be found in directoryItems.
                foreach (DirectoryItem groupItem in groupItems)
                {
                    fetchCount++;
                    // Progress shows the 1-based position, for example "(3 of 10)" while the third
                    // of ten groups is processed.
                    dirStore.UpdateSyncStatus(string.Format("Fetching group members ({0} of {1})...", fetchCount, groupItems.Count), false);
                    int groupMemberCount = 0;
                    int groupFetchCount = 0;
                    foreach (PSObject commandResult in PowerShellExecutor.GetInstance(siteId).RunCommand(string.Format("Get-MsolGroupMember -GroupObjectId {0} -All", groupItem.UniqueId)))
                    {
                        string emailAddress = commandResult.Properties["EmailAddress"].Value as string;
                        if (emailAddress != null)
                        {
                            // Matching ignores case against the lowercased stored addresses.
                            // Members whose address was never fetched, such as users without an
                            // uppercase SMTP entry, are dropped. Each lookup is a linear scan of
                            // every item.
                            DirectoryItem item = directoryItems.FirstOrDefault(x => string.Compare(x.SmtpAddress, emailAddress, true) == 0);
                            if (item == null) continue;
                            // Nested groups are counted whether or not AddMember accepts them,
                            // while groupMemberCount grows only when AddMember returns true.
                            if (item.IsGroup)
                            {
                                groupFetchCount++;
                            }

                            if (groupItem.AddMember(item))
                            {
                                groupMemberCount++;
                            }
                        }
                    }

                    Logger.Instance.WriteToLogFile(
                        string.Format("{0}: fetched {1} members (with {2} nested groups) of group '{3}' for site '{4}'.",
                            "MsolFetcher.Fetch",
                            groupMemberCount,
                            groupFetchCount,
                            groupItem.DisplayName,
                            siteId),
                        EventSeverity.Information);


                    // These per-group tallies accumulate into the site-wide totals logged after
                    // the loop.
                    memberCount += groupMemberCount;
                    groupCount += groupFetchCount;
                }

                Logger.Instance.WriteToLogFile(
                    string.Format("{0}: fetched {1} group members (with {2} nested groups) for site '{3}'.",
                        "MsolFetcher.Fetch",
                        memberCount,
                        groupCount,
                        siteId),
                    EventSeverity.Information);

                // Items are passed in display-name order, and a false result from the store turns
                // the whole fetch into Failed.
                retVal = dirStore.AddOrUpdateItems(directoryItems.OrderBy(u => u.DisplayName)) ? FetchResult.SuccessWithChanges : FetchResult.Failed;
            }
            catch (Exception ex)
            {
                // Any exception is logged with the site id and its message becomes the error sync
                // status. The finally block still removes the PowerShell instance.
                Logger.Instance.WriteException(ex, "MsolFetcher.Fetch[" + siteId + "]", EventSeverity.Error);
                dirStore.UpdateSyncStatus(ex.Message, true);
                return FetchResult.Failed;
            }
            finally
            {
                PowerShellExecutor.RemoveInstance(siteId);
            }

            return retVal;
        }
    }
}
