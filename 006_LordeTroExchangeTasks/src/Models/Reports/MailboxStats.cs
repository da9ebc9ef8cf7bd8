/*
 * Holds one mailbox's statistics as plain settable properties: item and deleted-item counts with
 * their total sizes, its server and database, storage-limit status, and nullable last logon and
 * logoff times.
 */
using System;

namespace LordeTro.ExchangeTasks.Models.Reports
{
    public class MailboxStats
    {
        public string DisplayName { get; set; }
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public int ItemCount { get; set; }
        public long TotalItemSize { get; set; }
        public int DeletedItemCount { get; set; }
        public long TotalDeletedItemSize { get; set; }
        public string StorageLimitStatus { get; set; }
        public DateTime? LastLogonTime { get; set; }
        public DateTime? LastLogoffTime { get; set; }
        public string LastLoggedOnUserAccount { get; set; }
    }
}
