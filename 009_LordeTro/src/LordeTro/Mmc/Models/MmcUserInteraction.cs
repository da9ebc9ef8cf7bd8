using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using LordeTro.Forms.Forms;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using Microsoft.ManagementConsole;
using Console = Microsoft.ManagementConsole.Advanced.Console;
using MessageBoxParameters = Microsoft.ManagementConsole.Advanced.MessageBoxParameters;

namespace LordeTro.Mmc.Models
{
    /// <summary>
    /// IUserInteraction inside MMC: messages and questions are shown through the console (or,
    /// once SetPropertySheet was called, through the open property sheet) so that MMC owns them;
    /// with neither, they are plain message boxes. Progress is shown in a progress dialog that is
    /// hidden before each message.
    /// </summary>
    public class MmcUserInteraction : IUserInteraction
    {
        private readonly Console _console;
        private readonly string _title;
        private readonly string _helpFile;
        private readonly Icon _icon;
        private PropertySheet _propertySheet;
        private ProgressForm _progressForm;

        /// <param name="console">The snap-in's console; null shows plain message boxes.</param>
        /// <param name="title">The caption of messages shown without one of their own.</param>
        /// <param name="helpFileOrIcon">The CHM help file ShowHelp opens (a string), or the icon
        /// of the progress dialog (an Icon), or null for neither.</param>
        public MmcUserInteraction(Console console, string title, object helpFileOrIcon = null)
        {
            if (helpFileOrIcon != null && !(helpFileOrIcon is string) && !(helpFileOrIcon is Icon))
                throw new ArgumentException("Expected a help file name or an icon.", "helpFileOrIcon");
            _console = console;
            _title = title;
            _helpFile = helpFileOrIcon as string;
            _icon = helpFileOrIcon as Icon;
        }

        public MmcUserInteraction(PropertySheet propertySheet, string title, string helpFile)
            : this((Console)null, title, helpFile)
        {
            _propertySheet = propertySheet;
        }

        /// <summary>
        /// From now on dialogs are owned by this property sheet (null: by the console again).
        /// </summary>
        public void SetPropertySheet(PropertySheet propertySheet)
        {
            _propertySheet = propertySheet;
        }

        /// <summary>
        /// Shows the message with an OK button. The MMC message box has no "do not show again"
        /// box, so the result is always false.
        /// </summary>
        public bool ShowMessage(string title, string message, EventSeverity messageSeverity, bool neverShowAgainOption = false)
        {
            Show(title, message, MessageBoxButtons.OK, GetIcon(messageSeverity, false));
            return false;
        }

        public bool GetYesNo(string title, string question, EventSeverity questionSeverity)
        {
            Logger.Instance.WriteToLogFile(question, questionSeverity);
            var answer = Show(title, question, MessageBoxButtons.YesNo, GetIcon(questionSeverity, true));
            Logger.Instance.WriteToLogFile(answer.ToString(), questionSeverity);
            // Closing the box any other way counts as no.
            return answer == DialogResult.Yes;
        }

        public void ShowProgress(string activity, string status, string currentOperation, bool showProgress, int percentComplete,
            int secondsRemaining, bool toShow = true)
        {
            if (!toShow)
            {
                HideProgress();
                return;
            }
            // A closed dialog cannot be shown again, so a new one is made then.
            if (_progressForm == null || _progressForm.IsDisposed)
            {
                _progressForm = new ProgressForm(_title, null);
                if (_icon != null) _progressForm.Icon = _icon;
            }
            _progressForm.ShowProgress(activity, status, currentOperation, showProgress, percentComplete, secondsRemaining, true);
        }

        /// <summary>
        /// Logs the exception with its caller, then shows its message.
        /// </summary>
        public void ShowException(string callerName, Exception exception, EventSeverity messageSeverity)
        {
            Logger.Instance.WriteException(exception, callerName, messageSeverity);
            ShowMessage(null, exception.Message, messageSeverity);
        }

        /// <summary>
        /// Opens the address with the program the system has for it; a failure is shown.
        /// </summary>
        public void ShowUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return;
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                ShowException("MmcUserInteraction.ShowUrl", ex, EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Opens the help file at the topic; nothing happens without a help file.
        /// </summary>
        public void ShowHelp(string htmlFileName)
        {
            if (string.IsNullOrEmpty(_helpFile)) return;
            Help.ShowHelp(null, _helpFile, HelpNavigator.KeywordIndex, htmlFileName);
        }

        private DialogResult Show(string title, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            HideProgress();
            // Only null falls back to the default title; an empty title is kept.
            var parameters = new MessageBoxParameters { Caption = title ?? _title, Text = text, Buttons = buttons, Icon = icon };
            if (_propertySheet != null)
                return _propertySheet.ShowDialog(parameters);
            if (_console != null)
                return _console.ShowDialog(parameters);
            return MessageBox.Show(parameters.Text, parameters.Caption, parameters.Buttons, parameters.Icon);
        }

        private void HideProgress()
        {
            if (_progressForm != null && !_progressForm.IsDisposed)
                _progressForm.ShowProgress("", "", "", false, 0, 0, false);
        }

        private static MessageBoxIcon GetIcon(EventSeverity severity, bool isQuestion)
        {
            switch (severity)
            {
                case EventSeverity.Error:
                case EventSeverity.Critical:
                    return MessageBoxIcon.Error;
                case EventSeverity.Warning:
                    return MessageBoxIcon.Warning;
                default:
                    return isQuestion ? MessageBoxIcon.Question : MessageBoxIcon.Information;
            }
        }
    }
}
