/*
 * Shows the disconnected mailboxes of an Exchange connection in the console and routes console
 * actions to the hosted control. On initialization it takes the connection and user interaction
 * from its DisconnectedMailboxesNode and has the control display the mailboxes. Node actions,
 * identified by their tag text, start database cleanups or a refresh; selection actions connect or
 * purge the selected mailbox.
 */
using System;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    public class DisconnectedMailboxesFormView : FormView
    {
        private DisconnectedMailboxesNode _scopeNode;
        private DisconnectedMailboxesControl _control;
        private IUserInteraction _ui;

        protected override void OnInitialize(AsyncStatus status)
        {
            //Ensure base is initialized as this is an AsyncStatus method.
            base.OnInitialize(status);

            this._control = (DisconnectedMailboxesControl)Control;
            this._scopeNode = ScopeNode as DisconnectedMailboxesNode;
            // Under any other scope node the view stops here, leaving _ui null and the control
            // empty.
            if (this._scopeNode == null) return;

            this._ui = this._scopeNode.Ui;
            this._control.DisplayDisconnectedMailboxes(this._scopeNode.ExchangeConnection, this._ui);
        }

        #region MMC events
        /// <summary>
        /// Actions without a tag, or arriving before the control is set, are ignored.
        /// </summary>
        protected override void OnSyncAction(SyncAction action, SyncStatus status)
        {
            try
            {
                if (action.Tag == null) return;
                if (this._control == null) return;
                
                switch (action.Tag.ToString())
                {
                    case "Cleanup Selected Database":
                    case "Cleanup Database on Selected Server":
                    case "Cleanup Databases on All Servers":

                        // All three cleanup tags go to one method; the tag text tells the control
                        // which databases to clean.
                        this._control.RunDatabaseCleanup(action.Tag.ToString());
                        break;
                    
                    case "Refresh":
                        this._control.ButtonRefreshClick(this, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from node actions are shown to the user, while selection-action errors
                // below are only logged.
                this._ui.ShowException(null, ex, EventSeverity.Error);
            }
        }

        protected override void OnSyncSelectionAction(SyncAction action, SyncStatus status)
        {
            // The base handler runs before the tag is checked.
            base.OnSyncSelectionAction(action, status);

            try
            {
                if (action.Tag == null) return;
                if (this._control == null) return;

                switch (action.Tag.ToString())
                {
                    case "Connect":
                        this._control.ButtonConnectClick(this, null);
                        break;

                    case "Purge":
                        this._control.ButtonPurgeClick(this, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "RulesSelectionFormView.OnSyncSelectionAction");
            }
        }
        #endregion
    }
}
