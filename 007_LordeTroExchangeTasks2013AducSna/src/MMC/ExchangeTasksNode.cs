/*
 * Root scope node of the console tree for the Exchange tasks. The constructor adds the create,
 * about and licensing actions and calls Initialize, which loads the saved connections, adds a
 * default on-premise entry when none exists, and creates one ConnectionNode per entry. Because
 * Initialize runs before SetPowerShellService, the service passed to these nodes is still null and
 * they cannot connect yet. New connections made through the create action get the stored service
 * and host, and ConnectionNode.OnDelete calls RemoveConnectionNode to take its node out of the
 * tree.
 */
using System;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models;
using LordeTro.Forms.Forms;
using LordeTro.Shared.Infrastructure;
using LordeTro.ExchangeTasks2013.AducSnapin.Interfaces;
using LordeTro.ExchangeTasks2013.AducSnapin.Models;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;
using LordeTro.Mmc.Models;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    internal sealed class ExchangeTasksNode : ScopeNode
    {
        private IExchangeTasksHost _appHost;
		private IExchangeConnection _exchangeConnection;
		private MmcUserInteraction _ui;
		private ConnectionCollection _connections;
		private IRemotePowerShellService _remotePowerShellService;

        public ExchangeTasksNode(IExchangeTasksHost appHost, IExchangeConnection exchangeConnection)
        {
            this._appHost = appHost;
	        this._exchangeConnection = exchangeConnection;
            // Uses appHost before the try block, so a failure here escapes the constructor instead
            // of being logged; before the node is attached to a snap-in the user interaction is
            // created on first use.
            if (this.SnapIn != null) this._ui = new MmcUserInteraction(this.SnapIn.Console, this._appHost.ProductInfo.Name, null);

            try
            {
                // The last argument is the tag that OnSyncAction compares against ("Create",
                // "About", "Licensing").
                this.ActionsPaneItems.Add(new SyncAction("Create Exchange Connection...",
                    "Create Exchange Connection", 11, "Create"));
                
                this.ActionsPaneItems.Add(new ActionSeparator());

                this.ActionsPaneItems.Add(new SyncAction("About...", "About " + appHost.ProductInfo.Name + "...", 6, "About"));
                this.ActionsPaneItems.Add(new SyncAction("Licensing...", appHost.ProductInfo.Name + " Licensing...", 5, "Licensing"));

                // Called here while _remotePowerShellService is still null, so each
                // ConnectionNode's ConnectAction returns without connecting.
                this.Initialize();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ExchangeTasksNode");
            }
        }

        /// <summary>
        /// Replaces the host and the connection given to the constructor (the connection exists only
        /// once the service is open); nodes created earlier keep the values they were given.
        /// </summary>
        public void SetPowerShellService(IRemotePowerShellService remotePowerShellService, IExchangeTasksHost appHost, IExchangeConnection exchangeConnection)
        {
            this._remotePowerShellService = remotePowerShellService;
            this._appHost = appHost;
            this._exchangeConnection = exchangeConnection;
        }

        protected override void OnSyncAction(SyncAction action, SyncStatus status)
        {
            try
            {
                if (action.Tag != null)
                {
                    if (action.Tag.ToString() == "Create")
                    {
                        var form = new ConnectionForm(false, this._appHost.Ui, null);
                        if (this.SnapIn.Console.ShowDialog(form) == DialogResult.OK)
                        {
                            var settings = form.GetSettings();
                            if (settings != null)
                            {
                                // Any type other than Online counts as on-premise here, and only
                                // one on-premise connection is allowed.
                                if (settings.ConnectionType != LordeTro.ExchangeTasks.ConnectionType.Online && this._connections.ContainsOnPremiseConnection)
                                {
                                    if (this._ui == null) this._ui = new MmcUserInteraction(this.SnapIn.Console, this._appHost.ProductInfo.Name, null);
                                    this._ui.ShowMessage(null, Resources.MESSAGE_ONPREM_CONNECTION_EXISTS, EventSeverity.Warning, false);
                                    return;
                                }

                                // Added to the shared collection before the node is built, so the
                                // node's later deletion can remove it again.
                                this._connections.AddConnection(settings);

                                var connNode = new ConnectionNode(this._connections, settings);
                                // The node is added to the tree before SetPowerShellService, so
                                // that on an attached tree its SnapIn is available when it builds
                                // its user interaction.
                                this.Children.Add(connNode);
                                connNode.SetPowerShellService(this._remotePowerShellService, this._appHost, this._exchangeConnection);
                            }
                        }

                    }

                    // The tags are compared separately, but each action has one tag, so only one
                    // branch runs.
                    if (action.Tag.ToString() == "About")
                    {
                        var aboutForm = new AboutForm(this._appHost.ProductInfo, this._appHost.Ui);
                        this.SnapIn.Console.ShowDialog(aboutForm);
                    }

                    if (action.Tag.ToString() == "Licensing")
                    {
                        var licensingForm = new LicensingForm(this._appHost.LicenseManager, this._appHost.ProductInfo, this._appHost.Ui, false);
                        this.SnapIn.Console.ShowDialog(licensingForm);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ExchangeTasksNode.OnSyncAction");
            }
        }

        public void Initialize()
        {
            // Clearing first keeps a repeated call from adding a second node for each connection.
            this.Children.Clear();

            this._connections = ConnectionCollection.LoadSettings();
            // A null load result is replaced by an empty collection, which then gets the default
            // on-premise entry below.
            if (this._connections == null) this._connections = new ConnectionCollection();

            // Ensures an on-premise entry exists; it is marked for automatic connection, with an
            // empty server name.
            if (!this._connections.ContainsOnPremiseConnection)
            {
                ConnectionSettings onpremConnectionSettings = new ConnectionSettings
                {
                    Id = default(Guid),
                    Name = "Exchange On Premise",
                    ConnectionType = LordeTro.ExchangeTasks.ConnectionType.OnPremise,
                    ServerName = "",
                    AutoConnection = true
                };

                this._connections.AddConnection(onpremConnectionSettings);
                // Reloaded after adding, so the nodes below are built from what LoadSettings
                // returns and not from the in-memory list.
                this._connections = ConnectionCollection.LoadSettings();
            }

            //Add Exchange Connection nodes
            if (this._connections.SettingsCollection != null)
            {
                foreach (var connSettings in this._connections.SettingsCollection)
                {
                    // Null entries in the loaded list are skipped.
                    if (connSettings != null)
                    {
                        var connNode = new ConnectionNode(this._connections, connSettings);

                        this.Children.Add(connNode);
                        connNode.SetPowerShellService(this._remotePowerShellService, this._appHost, this._exchangeConnection);
                    }
                }
            }
        }

        public void RemoveConnectionNode(Guid connectionId)
        {
            // Removes only the first node with a matching Id.
            foreach (var node in this.Children)
            {
                var cnode = node as ConnectionNode;
                if (cnode != null && cnode.Connection.Id == connectionId)
                {
                    this.Children.Remove(cnode);
                    // Stops right after Remove, so the loop does not go on enumerating the
                    // children it has just changed.
                    break;
                }
            }
        }
    }
}
