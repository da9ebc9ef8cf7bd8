// Stand-in for Microsoft.ManagementConsole.Advanced.Console and MessageBoxParameters of the MMC 3.0
// SDK (Microsoft.ManagementConsole.dll): dialogs a snap-in shows, owned by the console window.
using System;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.Advanced
{
    /// <summary>What MessageBox.Show takes, given to Console.ShowDialog.</summary>
    public sealed class MessageBoxParameters
    {
        public MessageBoxParameters()
        {
            Buttons = MessageBoxButtons.OK;
            Icon = MessageBoxIcon.None;
            DefaultButton = MessageBoxDefaultButton.Button1;
        }

        public string Text { get; set; }
        public string Caption { get; set; }
        public MessageBoxButtons Buttons { get; set; }
        public MessageBoxIcon Icon { get; set; }
        public MessageBoxDefaultButton DefaultButton { get; set; }
    }

    /// <summary>The console a snap-in runs in (SnapInBase.Console).</summary>
    public sealed class Console
    {
        internal Console()
        {
        }

        /// <summary>Shows a form modally over the console window, on the console's thread.</summary>
        public DialogResult ShowDialog(Form form)
        {
            return ShowDialog(null, form);
        }

        public DialogResult ShowDialog(MessageBoxParameters parameters)
        {
            return ShowDialog(null, parameters);
        }

        internal static DialogResult ShowDialog(IWin32Window owner, Form form)
        {
            return OnConsoleThread(() => form.ShowDialog(owner ?? OwnerWindow()));
        }

        internal static DialogResult ShowDialog(IWin32Window owner, MessageBoxParameters p)
        {
            return OnConsoleThread(() => MessageBox.Show(owner ?? OwnerWindow(), p.Text, p.Caption, p.Buttons, p.Icon, p.DefaultButton));
        }

        private static IWin32Window OwnerWindow()
        {
            var host = ConsoleHost.Current;
            return host != null ? host.Owner : null;
        }

        private static DialogResult OnConsoleThread(Func<DialogResult> show)
        {
            var host = ConsoleHost.Current;
            if (host != null && host.Invoker.InvokeRequired)
            {
                return (DialogResult)host.Invoker.Invoke(show, new object[0]);
            }
            return show();
        }
    }
}
