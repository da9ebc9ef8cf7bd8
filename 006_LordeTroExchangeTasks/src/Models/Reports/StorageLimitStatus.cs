/*
 * Mailbox storage quota states, from no checking to mailbox disabled.
 */
namespace LordeTro.ExchangeTasks.Models.Reports
{
    public enum StorageLimitStatus
    {
        Unknown,
        NoChecking,
        BelowLimit,
        IssueWarning,
        ProhibitSend,
        MailboxDisabled
    }
}
