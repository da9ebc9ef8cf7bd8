using System;

namespace LordeTro.Shared.Infrastructure.Interfaces
{
    /// <summary>
    /// How a library talks to whoever runs it: message boxes in a form, the MMC console, or
    /// nothing at all (NullUserInteraction).
    /// </summary>
    public interface IUserInteraction
    {
        bool ShowMessage(string title, string message, EventSeverity messageSeverity, bool neverShowAgainOption = false);

        bool GetYesNo(string title, string question, EventSeverity questionSeverity);

        void ShowProgress(string activity, string status, string currentOperation, bool showProgress, int percentComplete, int secondsRemaining, bool toShow);

        void ShowException(string callerName, Exception exception, EventSeverity messageSeverity);

        void ShowUrl(string url);

        void ShowHelp(string htmlFileName);
    }
}
