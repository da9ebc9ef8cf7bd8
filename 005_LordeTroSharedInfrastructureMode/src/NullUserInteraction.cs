/*
 * Implements IUserInteraction without showing anything. Both question-style methods return the
 * settable YesNoAnswer, and the progress, exception, URL and help methods do nothing.
 */
using System;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Shared.Infrastructure.Models
{
    public sealed class NullUserInteraction : IUserInteraction
    {
        public NullUserInteraction()
        {
        }

        /// <summary>
        /// YesNoAnswer defaults to false, so until it is set, every ShowMessage and GetYesNo call
        /// answers false whatever its arguments.
        /// </summary>
        public bool YesNoAnswer { get; set; }

        public bool ShowMessage(string title, string message, EventSeverity messageSeverity, bool neverShowAgainOption = false)
        {
            return YesNoAnswer;
        }

        public bool GetYesNo(string title, string question, EventSeverity questionSeverity)
        {
            return YesNoAnswer;
        }

        public void ShowProgress(string activity, string status, string currentOperation, bool showProgress, int percentComplete, int secondsRemaining, bool toShow)
        {
        }

        public void ShowException(string callerName, Exception exception, EventSeverity messageSeverity)
        {
        }

        public void ShowUrl(string url)
        {
        }

        public void ShowHelp(string htmlFileName)
        {
        }
    }
}
