using System.Drawing;
using System.Windows.Forms;

namespace LordeTro.Forms.Forms
{
    /// <summary>
    /// A message box that can also offer a "do not show again" check box; Checked reports it after
    /// the dialog closes.
    /// </summary>
    public sealed class CustomMessage : Form
    {
        private readonly CheckBox _checkBox;

        public CustomMessage(string title, string message, MessageBoxIcon icon, bool neverShowAgainOption)
            : this(title, message, icon, MessageBoxButtons.OK, neverShowAgainOption)
        {
        }

        public CustomMessage(string title, string message, MessageBoxIcon icon, MessageBoxButtons buttons, bool neverShowAgainOption)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(12);

            var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
            var iconImage = GetIcon(icon);
            if (iconImage != null)
                layout.Controls.Add(new PictureBox { Image = iconImage.ToBitmap(), Size = new Size(32, 32), Margin = new Padding(0, 0, 12, 0) }, 0, 0);
            layout.Controls.Add(new Label { Name = "lblMessage", Text = message, AutoSize = true, MaximumSize = new Size(420, 0) }, 1, 0);

            _checkBox = new CheckBox { Name = "chkNeverShowAgain", Text = "Do not show this message again", AutoSize = true, Visible = neverShowAgainOption };
            layout.Controls.Add(_checkBox, 1, 1);

            var buttonPanel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Anchor = AnchorStyles.Right };
            // Added right to left, so the last button of each set is the first one added.
            var results = GetResults(buttons);
            for (var i = results.Length - 1; i >= 0; i--)
            {
                var button = new Button { Text = results[i].ToString(), DialogResult = results[i], Name = "btn" + results[i] };
                buttonPanel.Controls.Add(button);
                if (i == 0) AcceptButton = button;
            }
            // Esc closes with the last choice (No, Cancel or OK).
            CancelButton = (IButtonControl)buttonPanel.Controls[0];
            layout.Controls.Add(buttonPanel, 0, 2);
            layout.SetColumnSpan(buttonPanel, 2);
            Controls.Add(layout);
        }

        /// <summary>
        /// Whether the user ticked "do not show this message again".
        /// </summary>
        public bool Checked
        {
            get { return _checkBox.Checked; }
        }

        private static DialogResult[] GetResults(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                default:
                    return new[] { DialogResult.OK };
            }
        }

        private static Icon GetIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error;
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                case MessageBoxIcon.Information:
                    return SystemIcons.Information;
                default:
                    return null;
            }
        }
    }
}
