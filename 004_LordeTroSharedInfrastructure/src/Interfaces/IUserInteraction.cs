using System;

namespace LordeTro.Shared.Infrastructure.Interfaces
{
    /// <summary>
    /// How a library talks to whoever runs it: message boxes in a form, the MMC console, or
    /// nothing at all (NullUserInteraction).
    /// </summary>
    public interface IUserInteraction
    {
        bool ShowMessage(string title, string message, EventSeverity messageSeverity = EventSeverity.Information, bool neverShowAgainOption = false);

        bool GetYesNo(string title, string question, EventSeverity questionSeverity = EventSeverity.Information);

        void ShowProgress(string activity, string status, string currentOperation, bool showProgress = true, int percentComplete = 0, int secondsRemaining = 0, bool toShow = true);

        void ShowException(string callerName, Exception exception, EventSeverity messageSeverity = EventSeverity.Error);

        void ShowUrl(string url);

        void ShowHelp(string htmlFileName);
    }
}
