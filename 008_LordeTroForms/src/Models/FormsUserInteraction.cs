/*
 * Implements the user-interaction interface with Windows Forms dialogs: messages, yes/no
 * questions, exceptions, a URL confirmation, help lookup and a progress window. Every modal dialog
 * first hides the progress window through CloseProgressBarIfOpen, so the two never show together.
 * Question text and answers are written to the shared Logger. A severity picks the dialog icon,
 * and right-to-left layout follows IsRtl. The progress window is static, so all instances share
 * one window.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using LordeTro.Forms.Forms;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.Forms.Models
{
    public class FormsUserInteraction : IUserInteraction
    {
        /// <summary>
        /// Shared by every instance; it is recreated only when it is null or has been disposed.
        /// </summary>
        private static ProgressForm _progressForm;

        /// <summary>
        /// Set only by the three-argument constructor; while it is null or empty, ShowHelp does
        /// nothing.
        /// </summary>
        private readonly string _chmHelpFileName;

        private readonly string _defaultTitle;

        private bool _isRtl;

        public FormsUserInteraction(bool isRtl = false)
        {
            _defaultTitle = "LanGuard-0062-09876";
            IsRtl = isRtl;
        }

        public FormsUserInteraction(string title, bool isRtl = false)
        {
            _defaultTitle = title;
            IsRtl = isRtl;
        }

        public FormsUserInteraction(string title, string chmHelpFileName, bool isRtl = false)
        {
            _defaultTitle = title;
            _chmHelpFileName = chmHelpFileName;
            IsRtl = isRtl;
        }

        #region IUserInteraction Members

        public bool IsRtl
        {
            set
            {
                _isRtl = value;
            }
            get
            {
                return _isRtl;
            }
        }

        public bool ShowMessage(string title, string message, EventSeverity messageSeverity,
            bool neverShowAgainOption = false)
        {
            // Passes allowYesNo false, so the private overload neither logs the message nor uses
            // the Question icon for plain information.
            return ShowMessage(title, message, messageSeverity, false, neverShowAgainOption);
        }

        public bool GetYesNo(string title, string question, EventSeverity questionSeverity)
        {
            // A null title falls back to the title given at construction.
            var displayTitle = title ?? _defaultTitle;
            CloseProgressBarIfOpen();
            Logger.Instance.WriteToLogFile(
                String.Format(CultureInfo.InvariantCulture, "{0}", question), questionSeverity);
            DialogResult answer;
            // Passing true here turns Information (and any other non-error, non-warning severity)
            // into a Question icon, which suits a yes/no prompt.
            using (var customMessage = new CustomMessage(displayTitle, question, GetMessageBoxIconBySeverity(questionSeverity, true),
                MessageBoxButtons.YesNo, false))
            {
                customMessage.RightToLeft = IsRtl ? RightToLeft.Yes : RightToLeft.No;
                answer = customMessage.ShowDialog();
            }

            // The answer is logged at the same severity as the question, so the log pairs each
            // prompt with its reply.
            Logger.Instance.WriteToLogFile(
                String.Format(CultureInfo.InvariantCulture, "{0}", answer), questionSeverity);
            return (answer == DialogResult.Yes);
        }

        public void ShowProgress(string activity, string status, string currentOperation,
            bool showProgress, int percentComplete, int secondsRemaining = 0, bool toShow = true)
        {
            // The first call, or the first after disposal, builds the window with the default
            // title. Later calls retitle it with the cancel-operation text instead.
            if (_progressForm == null || _progressForm.IsDisposed)
                _progressForm = new ProgressForm(_defaultTitle, null);
            else
                _progressForm.Text = FormsSR.CancelOperation;

            _progressForm.ShowProgress(activity, status, currentOperation,
                showProgress, percentComplete, secondsRemaining, toShow);
        }

        public void ShowException(string callerName, Exception exception, EventSeverity messageSeverity)
        {
            string exceptionMsg = exception.ToString();
            if (!String.IsNullOrEmpty(callerName))
            {
                // Gives the full exception text, then the localized fragment, then the caller in
                // parentheses, for example "...{fragment}(FormsUserInteraction.ShowUrl)".
                exceptionMsg = String.Format(CultureInfo.InvariantCulture, "{0}{2}({1})", exceptionMsg, callerName, FormsSR.OccurredLogPart);
                Logger.Instance.WriteToLogFile(exceptionMsg, messageSeverity);
            }
            else
            {
                exceptionMsg = String.Format(CultureInfo.InvariantCulture, "{0}{1}", exceptionMsg, FormsSR.AnErrorOccurred);
                Logger.Instance.WriteToLogFile(exceptionMsg, messageSeverity);
            }

            // The logged text is reused for the dialog, with a blank line and the short Message
            // appended. A null exception fails at ToString before anything is logged.
            exceptionMsg = String.Format(CultureInfo.InvariantCulture, "{0}{2}{2}{1}", exceptionMsg,
                exception.Message,
                Environment.NewLine);
            // The never-show-again result is ignored, and the null title selects the default
            // title.
            ShowMessage(null, exceptionMsg, messageSeverity);
        }

        public void ShowUrl(string url)
        {
            if (String.IsNullOrEmpty(url)) return;
            // Confirmed with an Information severity, which GetYesNo shows with a Question icon.
            if (!GetYesNo(null, FormsSR.OpenRed, EventSeverity.Information)) return;
            // Opened with the program the system has for it; a failure (no such program) is shown.
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                ShowException("FormsUserInteraction.ShowUrl", ex, EventSeverity.Warning);
            }
        }

        public void ShowHelp(string htmlFileName)
        {
            if (String.IsNullOrEmpty(_chmHelpFileName)) return;
            // Opens the help file's keyword index and looks up htmlFileName as the keyword.
            Help.ShowHelp(null, _chmHelpFileName, HelpNavigator.KeywordIndex,
                          htmlFileName);
        }

        #endregion IUserInteraction Members

        private void CloseProgressBarIfOpen()
        {
            if (_progressForm != null && !_progressForm.IsDisposed)
            {
                // Passing toShow false with empty texts and zero progress hides the window without
                // disposing it, so a later ShowProgress can reuse it.
                _progressForm.ShowProgress("", "", "",
                    false, 0, 0, false);
            }
        }

        private bool ShowMessage(string title, string message, EventSeverity messageSeverity,
            bool allowYesNo, bool neverShowAgainOption = false)
        {
            if (allowYesNo)
            {
                Logger.Instance.WriteToLogFile(
                    String.Format(CultureInfo.InvariantCulture, "{0}", message), messageSeverity);
            }

            var displayTitle = title ?? _defaultTitle;
            CloseProgressBarIfOpen();

            using (var customMessage = new CustomMessage(displayTitle, message,
                GetMessageBoxIconBySeverity(messageSeverity, allowYesNo),
                neverShowAgainOption))
            {
                customMessage.RightToLeft = IsRtl ? RightToLeft.Yes : RightToLeft.No;
                DialogResult answer = customMessage.ShowDialog();
                // The dialog result is discarded. Callers get only the checkbox state, which is
                // the never-show-again choice when that option is offered.
                return customMessage.Checked;
            }
        }

        private MessageBoxIcon GetMessageBoxIconBySeverity(EventSeverity severity, bool allowYesNo)
        {
            switch (severity)
            {
                case EventSeverity.Error:
                case EventSeverity.Critical:
                    return MessageBoxIcon.Error;
                case EventSeverity.Warning:
                    return MessageBoxIcon.Warning;
                default:
                    // For example, Information with allowYesNo true gives Question, and with false
                    // gives Information.
                    if (allowYesNo)
                        return MessageBoxIcon.Question;
                    return MessageBoxIcon.Information;
            }
        }
    }
}
