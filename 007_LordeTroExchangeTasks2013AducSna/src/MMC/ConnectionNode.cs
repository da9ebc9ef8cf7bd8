/*
 * Represents one saved Exchange connection as a console tree node, showing its state through its
 * display name and icons. The constructor builds the node's form view and starts it with the
 * disconnected icons; on-premise connections also get a disconnected-mailboxes child.
 * SetPowerShellService must run afterwards: it stores the services, starts a connection on a
 * background thread when the settings ask for one, and gives the child node the connection and
 * user interaction. A lost connection either goes to the handler given to
 * SubscribeConnectionFailure or is logged and shown as disconnected. Deleting asks for
 * confirmation and is refused while connected.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using LordeTro.ExchangeTasks;
using LordeTro.Shared.Infrastructure;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.ExchangeTasks2013.AducSnapin.Interfaces;
using LordeTro.ExchangeTasks2013.AducSnapin.Models;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;
using LordeTro.Mmc.Models;
using System.Threading;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    internal sealed class ConnectionNode : ScopeNode
    {
        /// <summary>
        /// Shared with the parent node; OnDelete removes this connection from it by its Id.
        /// </summary>
        public readonly ConnectionCollection ConnectionCollection;
        public ConnectionSettings Connection { get; private set; }
        public IRemotePowerShellService RemotePowerShellService;
        /// <summary>
        /// Stays null until SetPowerShellService runs on an attached node or OnDelete needs it;
        /// OnDelete creates it on demand.
        /// </summary>
        private IUserInteraction _ui;
        public string ProductName;
        /// <summary>
        /// Set by the connect thread only after a normal Connect run, and cleared by
        /// OnDisconnected; OnDelete refuses to delete while it is true.
        /// </summary>
        public bool IsConnected;
        /// <summary>
        /// Holds the PowerShell errors of the last attempt, each followed by a newline, or the
        /// exception message if Connect threw.
        /// </summary>
        public string Errors { get; set; }
        private IExchangeConnection _exchangeConnection;

        /// <summary>
        /// When set, OnDisconnected calls this handler instead of collecting errors and resetting
        /// the icons itself.
        /// </summary>
        private EventHandler _onDisconnected;

        public ConnectionNode(ConnectionCollection connectionCollection, ConnectionSettings connection)
        {
            this.ConnectionCollection = connectionCollection;
            CheckExchangeExtendedSchema(connection);

	        this.Connection = connection;

            // A failure while building the view is logged and the node is still created, possibly
            // without its view or icons.
            try
            {
                this.DisplayName = connection.Name;

                //Create control view
                var formViewDesc = new FormViewDescription();
                formViewDesc.DisplayName = "Connection (FormView)";
                formViewDesc.ViewType = typeof(ConnectionFormView);
                formViewDesc.ControlType = typeof(ConnectionControl);
               
                this.ViewDescriptions.Add(formViewDesc);
                // Index 0 selects the form view just added as the view shown for this node.
                this.ViewDescriptions.DefaultIndex = 0;

                // These are the same icons ShowDisconnected uses: 10 for on-premise and 4 for any
                // other type, so a new node starts out looking disconnected.
                this.ImageIndex = Connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise ? 10 : 4;
                this.SelectedImageIndex =  Connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise ? 10 : 4;
                // Delete is handled by OnDelete below.
                this.EnabledStandardVerbs = StandardVerbs.Refresh | StandardVerbs.Delete;

                // The child receives its connection and user interaction later, in
                // SetPowerShellService.
                if (connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise)
                {
                    var disconnectedMailboxesNode = new DisconnectedMailboxesNode();
                    this.Children.Add(disconnectedMailboxesNode);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ExchangeTasksNode");
            }
		}

        public void SetPowerShellService(IRemotePowerShellService remotePowerShellService, IExchangeTasksHost appHost, IExchangeConnection exchangeConnection)
        {
            this.RemotePowerShellService = remotePowerShellService;
            this.ProductName = appHost.ProductInfo.Name;
	        this._exchangeConnection = exchangeConnection;

			// Before the root node is attached to a snap-in (its first Initialize) SnapIn is still
			// null; the user interaction is made on the later call, once the node is attached.
			if (this.SnapIn != null) this._ui = new MmcUserInteraction(this.SnapIn.Console, appHost.ProductInfo.Name, null);

			// On-premise connections connect even when AutoConnection is false.
			if (Connection.AutoConnection || Connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise)
            {
                this.ConnectAction();
            }

            if (Connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise)
            {
                // The child receives _ui as it is at this point, which is still null if the node
                // was not yet attached to a snap-in.
                foreach (var node in this.Children)
                {
                    if (node is DisconnectedMailboxesNode)
                    {
                        ((DisconnectedMailboxesNode)node).ExchangeConnection = this._exchangeConnection;
                        ((DisconnectedMailboxesNode)node).Ui = this._ui;
                    }
                }
            }

        }

        private void ConnectAction()
        {
	        // Does nothing before SetPowerShellService has supplied a service; a node built by the
	        // root node's constructor stays disconnected for this reason.
	        if (RemotePowerShellService == null || Connection == null)
				return;

	        // An automatic connection that names a user but has an empty password is skipped
	        // instead of being attempted without credentials.
	        if (Connection.AutoConnection && !string.IsNullOrEmpty(Connection.UserName) && string.IsNullOrEmpty(Connection.Password))
				return;

	        // Connecting state: icon 8 for on-premise, 2 otherwise, and a prefixed name, so
	        // "Exchange On Premise" shows as "(Connecting...) Exchange On Premise" until Connect
	        // finishes.
	        this.ImageIndex = Connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise ? 8 : 2;
	        this.SelectedImageIndex = Connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise ? 8 : 2;
	        this.DisplayName = string.Format("(Connecting...) {0}", Connection.Name);

	        // Connect runs on its own thread, so the console is not held up while the remote
	        // session opens.
	        ThreadStart connectionStart = new ThreadStart(this.Connect);
	        Thread thread = new Thread(connectionStart);
	        thread.Start();
        }

        private void Connect()
        {
            try
            {
	            bool connected = false;
	            // Cleared before each attempt so errors from an earlier attempt are not shown
	            // again.
	            this.Errors = string.Empty;

	            connected = this.RemotePowerShellService.Connect(this.Connection);

				if (connected)
	            {
					this.DisplayName = Connection.Name;
		            // Connected icons: 9 for on-premise, 3 otherwise.
		            this.ImageIndex = Connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise ? 9 : 3;
		            this.SelectedImageIndex = Connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise ? 9 : 3;
					// Routes later failures of this connection, found by its Id, to
					// OnDisconnected.
					this._exchangeConnection.SubscribeConnectionFailure(this.Connection.Id, this.OnDisconnected); 
	            }
	            else
	            {
					// Errors are looked up by the connection Id as a string; a null result leaves
					// Errors empty and logs nothing.
					var powerShellErrors = RemotePowerShellService.GetErrors(this.Connection.Id.ToString());
		            if (powerShellErrors != null)
		            {
			            // Joins the errors: two errors "A" and "B" give "A", newline, "B",
			            // newline.
			            this.Errors = "";
			            foreach (var error in powerShellErrors)
			            {
				            this.Errors += error + Environment.NewLine;
			            }

				        Logger.Instance.WriteToLogFile(this.Errors, EventSeverity.Warning);
		            }			
					

					this.ShowDisconnected(Connection);
	            }

	            // Reached only without an exception, so a thrown connect leaves the previous value
	            // in place.
	            this.IsConnected = connected;
			}
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "Connect Thread");
	            // On an exception IsConnected is left unchanged, the message is kept in Errors and
	            // the node shows the disconnected name and icons again.
	            this.Errors = ex.Message;
	            this.ShowDisconnected(Connection);
            }
        }

        protected override void OnDelete(SyncStatus status)
        {
            try
            {
                // The node may have been attached after SetPowerShellService ran, so the user
                // interaction is built here if it is still missing.
                if (this._ui == null) this._ui = new MmcUserInteraction(this.SnapIn.Console, ProductName, null);

                if (this.IsConnected)
                {
                    this._ui.ShowMessage(null, "To delete this connection, please disconnect first", EventSeverity.Warning, false);
                    return;
                }

                if (this._ui.GetYesNo(null, "Are you sure that you want to delete this connection?", EventSeverity.Warning))
                {
                    // The base call runs first; the connection is then removed from the shared
                    // collection and from the parent's children.
                    base.OnDelete(status);

                    if (this.Connection != null)
                    {
                        this.ConnectionCollection.RemoveConnection(this.Connection.Id.ToString());

                        var exchangeTasksNode = this.Parent as ExchangeTasksNode;
                        // With a parent of any other type, the node is not removed from the tree
                        // by this method.
                        if (exchangeTasksNode != null)
                        {
                            exchangeTasksNode.RemoveConnectionNode(this.Connection.Id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "OnDelete");
                this._ui.ShowException(null, ex, EventSeverity.Warning);
            }
        }

        public void SubscribeConnectionFailure(EventHandler eventHandler)
        {
            // Registers the handler for this connection's failures and keeps it so OnDisconnected
            // forwards to it.
            this._exchangeConnection.SubscribeConnectionFailure(this.Connection.Id, eventHandler);
            this._onDisconnected = eventHandler;
        }

        private void OnDisconnected(object sender, EventArgs e)
        {
            // With a subscribed handler, that handler is responsible for the node's display;
            // errors are neither collected nor logged here.
            if (_onDisconnected != null)
            {
                _onDisconnected(sender, e);
                
            }
            else
            {
                var powerShellErrors = RemotePowerShellService.GetErrors(this.Connection.Id.ToString());
                if (powerShellErrors != null)
                {
                    this.Errors = "";
                    foreach (var error in powerShellErrors)
                    {
                        this.Errors += error + Environment.NewLine;
                    }

                    Logger.Instance.WriteToLogFile(this.Errors, EventSeverity.Warning);
                }

                this.ShowDisconnected(Connection);
            }

            // Cleared on both paths, so a deleted node can then be removed.
            this.IsConnected = false;
        }

        /// <summary>
        /// Shows the connection's name and the disconnected icons of its kind.
        /// </summary>
        internal void ShowDisconnected(ConnectionSettings connection)
        {
            this.DisplayName = connection.Name;
            this.ImageIndex = connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise ? 10 : 4;
            this.SelectedImageIndex = connection.ConnectionType == ExchangeTasks.ConnectionType.OnPremise ? 10 : 4;
        }

        public void CheckExchangeExtendedSchema(ConnectionSettings connection)
        {
            // Returns at once for any type other than on-premise.
            if (connection.ConnectionType != LordeTro.ExchangeTasks.ConnectionType.OnPremise) return;

            try
            {
                var currentDomain = Domain.GetCurrentDomain();

                var schema = new DirectoryEntry("LDAP://" + currentDomain.Forest.Schema);

                try
                {
                    DirectoryEntry exchangeSchema =
                        new DirectoryEntry("LDAP://CN=ms-Exch-Schema-Version-Pt," + currentDomain.Forest.Schema);

                    // DirectoryEntry binds when its properties are first read, so a schema object
                    // that cannot be found throws DirectoryServicesCOMException here and goes to
                    // the inner catch.
                    if (exchangeSchema.Properties["rangeUpper"].Value != null)
                    {
                        connection.ConnectionType = ExchangeTasks.ConnectionType.OnPremise;
                    }
                }
                catch (DirectoryServicesCOMException)
                {
                   connection.ConnectionType = ExchangeTasks.ConnectionType.OnPremise;
                }
            }
            catch (Exception ex)
            {
                // Other failures, such as finding no current domain, are only logged and the
                // settings are left unchanged.
                Logger.Instance.WriteException(ex, "CheckExchangeExtendedSchema");
            }
        }
    }
}
