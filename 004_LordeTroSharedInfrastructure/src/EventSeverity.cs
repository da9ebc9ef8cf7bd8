/*
 * Five ascending severity levels, each tagged with a Description matching its name, passed to the
 * logger and to user messages.
 */
using System.ComponentModel;

namespace LordeTro.Shared.Infrastructure
{
    public enum EventSeverity
    {
        [Description("Debug")]
        Debug,

        [Description("Information")]
        Information,

        [Description("Warning")]
        Warning,

        [Description("Error")]
        Error,

        [Description("Critical")]
        Critical
    }
}
