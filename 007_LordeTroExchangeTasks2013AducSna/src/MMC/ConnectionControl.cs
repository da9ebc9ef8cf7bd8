using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using LordeTro.ExchangeTasks.Models;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    /// <summary>
    /// The view of a connection node: the connection's settings and the errors of the last
    /// attempt. It gives the view its first actions, Connect (or Disconnect while the node is
    /// connected) at index 0 and Edit; ConnectionFormView swaps index 0 as the state changes and
    /// calls Refresh after each change.
    /// </summary>
    public class ConnectionControl : UserControl, IFormViewControl
    {
        private FormView _view;
        private readonly Label _labelName = new Label { AutoSize = true, Font = new Font(SystemFonts.DefaultFont.FontFamily, 12f, FontStyle.Bold), Location = new Point(16, 16) };
        private readonly Label _labelSettings = new Label { AutoSize = true, Location = new Point(16, 52) };
        private readonly TextBox _textErrors = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Location = new Point(16, 132), Size = new Size(520, 160), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

        public ConnectionControl()
        {
            BackColor = SystemColors.Window;
            Controls.Add(_labelName);
            Controls.Add(_labelSettings);
            Controls.Add(_textErrors);
        }

        public void Initialize(FormView view)
        {
            _view = view;
            var node = view.ScopeNode as ConnectionNode;
            view.ActionsPaneItems.Add(node != null && node.IsConnected
                ? new SyncAction("Disconnect", "Disconnect from Exchange", 14, "Disconnect")
                : new SyncAction("Connect", "Connect to Exchange", 13, "Connect"));
            view.ActionsPaneItems.Add(new SyncAction("Edit...", "Edit the connection settings", 12, "Edit"));
        }

        /// <summary>Shows the connection as it is now, then repaints.</summary>
        public override void Refresh()
        {
            ShowState();
            base.Refresh();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowState();
        }

        private void ShowState()
        {
            var node = _view == null ? null : _view.ScopeNode as ConnectionNode;
            var formView = _view as ConnectionFormView;
            ConnectionSettings connection = formView != null && formView.Connection != null ? formView.Connection : node != null ? node.Connection : null;
            if (connection == null) return;

            _labelName.Text = connection.Name;
            _labelSettings.Text = string.Format("Type: {0}\nServer: {1}\nUser: {2}\nConnect automatically: {3}",
                connection.ConnectionType,
                string.IsNullOrEmpty(connection.ServerName) ? "(automatic)" : connection.ServerName,
                string.IsNullOrEmpty(connection.UserName) ? "(current user)" : connection.UserName,
                connection.AutoConnection ? "yes" : "no");
            string errors = formView != null && !string.IsNullOrEmpty(formView.Errors) ? formView.Errors : node != null ? node.Errors : null;
            _textErrors.Text = string.IsNullOrEmpty(errors) ? "No errors." : errors;
        }
    }
}
