/*
 * Hosts an MMC form view for a connection scope node, letting the user edit, connect or disconnect
 * an Exchange remote PowerShell connection from the actions pane. OnInitialize copies the node's
 * connection, connection collection, PowerShell service and error text into this view.
 * OnSyncAction dispatches on the action tag to the edit dialog, a background connect or a
 * disconnect. Connect and disconnect swap the first actions-pane item between Connect and
 * Disconnect and update the node's icon and display name. A connection-failure event from the node
 * leads back into disconnect and error collection.
 */
using Microsoft.ManagementConsole;
using System;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.ExchangeTasks.Models;
using LordeTro.ExchangeTasks2013.AducSnapin.Interfaces;
using LordeTro.ExchangeTasks2013.AducSnapin.Models;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;
using LordeTro.Forms.Models;
using LordeTro.Mmc.Models;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    public class ConnectionFormView : FormView
    {
        private ConnectionControl _selectionControl;
        private ConnectionNode _scopeNode;

        private ConnectionCollection _connectionCollection;
        private IRemotePowerShellService _remotePowerShellService;
        private IUserInteraction _ui;
        
        public ConnectionSettings Connection { get; private set; }
        public string Errors { get; private set; }

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            this._selectionControl = (ConnectionControl)this.Control;
            // If the scope node is not a ConnectionNode, Connection and the service stay null, and
            // the actions below return early.
            this._scopeNode = this.ScopeNode as ConnectionNode;
            if (_scopeNode != null)
            {
                Connection = _scopeNode.Connection;
                _connectionCollection = _scopeNode.ConnectionCollection;
                _remotePowerShellService = _scopeNode.RemotePowerShellService;
                Errors = _scopeNode.Errors;                
            }
        }

        protected override void OnSyncAction(SyncAction action, SyncStatus status)
        {
            try
            {
                // The interaction helper is created on the first action, from the snap-in console
                // and the node's product name.
                if (_ui == null)
                {
                    _ui = new MmcUserInteraction(SnapIn.Console, _scopeNode.ProductName, null);
                }
                if (action.Tag == null)
                    return;

                if (Connection == null)
                    return;

                if (action.Tag.ToString() == "Edit")
                {
                    UpdateConnection();
                }
                else
                    if (action.Tag.ToString() == "Connect")
                    {
                        // A saved user name with an empty password opens the edit dialog first.
                        // For example, with UserName "admin" and no password, cancelling the
                        // dialog makes UpdateConnection return false, so no connect is attempted.
                        bool updated = true;
                        if (string.IsNullOrEmpty(Connection.Password) && !string.IsNullOrEmpty(Connection.UserName))
                        {
                            updated = UpdateConnection();
                        }
                        if (updated)
                        {
                            ConnectAction();
                        }
                    }
                    else
                        if (action.Tag.ToString() == "Disconnect")
                        {
                            DisconnectAction();
                        }
            }
            catch (Exception e)
            {
                _ui.ShowException(null, e, EventSeverity.Error);
            }
        }

        /// <summary>
        /// Returns true whenever the dialog ends with OK, even if the settings were then rejected
        /// or null, so a pending connect still goes ahead with the current Connection.
        /// </summary>
        private bool UpdateConnection()
        {
            var connectionDlg = new ConnectionForm(false, new FormsUserInteraction("Exchange Tasks 2013", false), Connection);
            if (SnapIn.Console.ShowDialog(connectionDlg) == DialogResult.OK)
            {
                var settings = connectionDlg.GetSettings();
                if (settings != null)
                {
                    // A hybrid connection cannot be changed to another type while the collection
                    // already holds an on-premise connection; only a warning is shown and nothing
                    // is saved.
                    if (Connection.ConnectionType == LordeTro.ExchangeTasks.ConnectionType.Hybrid
                        && settings.ConnectionType != ExchangeTasks.ConnectionType.Hybrid
                        && _connectionCollection.ContainsOnPremiseConnection)
                    {
                        _ui.ShowMessage(null, Resources.MESSAGE_ONPREM_CONNECTION_EXISTS, EventSeverity.Warning, false);                        
                    }
                    else
                    {
                        // The schema check runs first, then the collection is updated, and only
                        // then does the view adopt the new settings and rename the node.
                        _scopeNode.CheckExchangeExtendedSchema(settings);
                        _connectionCollection.UpdateConnection(settings);
                        Connection = settings;
                        _scopeNode.DisplayName = settings.Name;
                    }
                }
                return true;
            }
            return false;
        }

        private void ConnectAction()
        {
            if (_remotePowerShellService == null || Connection == null)
                return;

            // Icon indices 8 (on-premise) and 2 (other types) are used while connecting; 9 and 3
            // once connected.
            _scopeNode.ImageIndex = Connection.ConnectionType == LordeTro.ExchangeTasks.ConnectionType.OnPremise ? 8 : 2;
            _scopeNode.SelectedImageIndex = Connection.ConnectionType == LordeTro.ExchangeTasks.ConnectionType.OnPremise ? 8 : 2;
            _scopeNode.DisplayName = string.Format("(Connecting...) {0}", Connection.Name);

            // Removes the Connect item so it cannot be clicked again during the attempt. Connect
            // later inserts either Disconnect or Connect back at index 0.
            ActionsPaneItems.Remove(ActionsPaneItems[0]);
            Errors = string.Empty;
            _selectionControl.Refresh();

            // The connect attempt runs on a new thread so the console is not blocked. Only the
            // control refresh is routed through Invoke.
            var connection = new System.Threading.Thread(Connect);
            connection.Start();
        }

        private void Connect()
        {
            try
            {
                bool connected = false;

                connected = _remotePowerShellService.Connect(Connection);

                if (connected)
                {
                    _scopeNode.DisplayName = Connection.Name;
                    ActionsPaneItems.Insert(0, new SyncAction("Disconnect", "Disconnect from Exchange", 14, "Disconnect"));
                    _scopeNode.ImageIndex = Connection.ConnectionType == LordeTro.ExchangeTasks.ConnectionType.OnPremise ? 9 : 3;
                    _scopeNode.SelectedImageIndex = Connection.ConnectionType == LordeTro.ExchangeTasks.ConnectionType.OnPremise ? 9 : 3;
                    // Subscribes OnDisconnected so that a later connection failure reverts this
                    // view to the disconnected state.
                    _scopeNode.SubscribeConnectionFailure(OnDisconnected);
                }
                else
                {
                    // On failure, the service's error text is gathered before the node is shown as
                    // disconnected.
                    DisplayErrors();
                    _scopeNode.ShowDisconnected(Connection);
                    ActionsPaneItems.Insert(0, new SyncAction("Connect", "Connect to Exchange", 13, "Connect"));
                }

                if (_selectionControl.InvokeRequired)
                {
                    _selectionControl.Invoke(new MethodInvoker(() =>
                    {
                        _selectionControl.Refresh();
                    }));
                }
                else
                {
                    _selectionControl.Refresh();
                }

                // IsConnected is set last, after the pane and node reflect the outcome.
                _scopeNode.IsConnected = connected;
            }
            catch (Exception e)
            {
                // An exception here leaves IsConnected unchanged, stores the message for display
                // and restores the Connect item.
                Logger.Instance.WriteException(e, "Connect Thread");
                Errors = e.Message;
                _scopeNode.ShowDisconnected(Connection);
                ActionsPaneItems.Insert(0, new SyncAction("Connect", "Connect to Exchange", 13, "Connect"));
            }
        }

        private void DisplayErrors()
        {
            // Errors are looked up by the connection Id string. A null result leaves the previous
            // Errors text as it was. Each message is followed by a newline, so ["a","b"] becomes
            // "a\nb\n".
            var errors = _remotePowerShellService.GetErrors(Connection.Id.ToString());
            if (errors != null)
            {
                Errors = "";
                foreach (string s in errors)
                {
                    Errors = Errors + s + Environment.NewLine;
                }
                Logger.Instance.WriteToLogFile(Errors, EventSeverity.Warning);
            }
        }
        private void DisconnectAction()
        {
            if (_remotePowerShellService != null)
            {
                // Replaces the Disconnect item with Connect around the service disconnect. Nothing
                // happens if no service is available.
                ActionsPaneItems.Remove(ActionsPaneItems[0]);
                _remotePowerShellService.Disconnect(Connection);
                _scopeNode.ShowDisconnected(Connection);
                ActionsPaneItems.Insert(0, new SyncAction("Connect", "Connect to Exchange", 13, "Connect"));

                _scopeNode.IsConnected = false;
            }
        }


        /// <summary>
        /// Handles the node's connection-failure notification: it disconnects first, then collects
        /// the service's errors for this connection.
        /// </summary>
        public void OnDisconnected(object sender, EventArgs e)
        {
            DisconnectAction();
            DisplayErrors();
        }
    }
}
