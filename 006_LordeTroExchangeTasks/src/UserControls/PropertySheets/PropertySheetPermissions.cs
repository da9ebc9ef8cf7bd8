/*
 * Shows and edits the permissions on one selected user mailbox as a property-sheet page.
 * Initialize decides whether the page applies and stores the connection, host UI and parent page.
 * RefreshData runs Get-MailboxPermission, and its results are appended to the shared _permissions
 * list and drawn by DisplayListView. The Add and Remove buttons only change that list in memory:
 * new entries carry IsAdded, and existing ones are flagged IsRemoved. ApplyChanges later turns
 * those flags into Remove-MailboxPermission and Add-MailboxPermission calls. Changed reports edits
 * to the parent page, but only after the first load has finished.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Management.Automation;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.ExchangeTasks.ViewModels;
using LordeTro.ExchangeTasks.Forms;
using Resources = LordeTro.ExchangeTasks.Properties.Resources;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Forms;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    public partial class PropertySheetPermissions : SheetControl, IPropertySheetControl
    {
        /// <summary>
        /// Every permission known to the page: entries loaded from the server, entries added but
        /// not yet applied, and entries flagged as removed. The list view shows only the entries
        /// not flagged as removed, in this list's order, and the remove handler relies on that
        /// order matching.
        /// </summary>
        private readonly List<PermissionViewModel> _permissions = new List<PermissionViewModel>();
        private IExchangeObject _exSheetObject;
        private IExchangeConnection _exchangeConnection;
        private IUserInteraction _ui;
        /// <summary>
        /// Set at the end of RefreshData; until then Changed ignores edits, so loading data never
        /// marks the parent dirty.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// True while edits are still waiting to be applied; ApplyChanges does nothing while this
        /// is false.
        /// </summary>
        private bool _isChanged;
        private IPropertyPage _parent;

        public PropertySheetPermissions()
        {
            InitializeComponent();
        }

        public override string DisplayName
        {
            get { return Resources.PROPSHEET_TITLE_PERMISSIONS; }
        }

        /// <summary>
        /// Returns true only when exactly one object is selected, the license check passes, the
        /// object is a user mailbox that is not a linked user, and group policy does not disable
        /// this page. The fields are stored before the recipient-type checks, so they are set even
        /// when the page is then rejected.
        /// </summary>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {
            if (selectedObjects == null || selectedObjects.Count() != 1) return false;

            if (!exchangeTasksHost.LicenseManager.ValidateLicense("", true)) return false;

            _parent = parent;
            _ui = exchangeTasksHost.Ui;
            _exSheetObject = selectedObjects.First();
            _exchangeConnection = exchangeConnection;
            _isChanged = false;

            if (_exSheetObject.RecipientDisplayType != RecipientType.UserMailbox) return false;

            bool gpoValidated = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);

            // Removing the handler before adding it keeps a repeated Initialize from subscribing
            // twice, which would open help twice.
            HelpRequested -= OnHelpRequested;
            HelpRequested += OnHelpRequested;

            switch (_exSheetObject.RecipientDisplayType)
            {
                case RecipientType.UserMailbox:

                    if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.LinkedUser)
                        return false;
                    if (GroupPolicy.CheckPolicySetting(gpoValidated, "\\Property Pages", "Mailbox Permissions Property Page")
                        == GroupPolicySettings.Disabled
                        || GroupPolicy.CheckPolicySetting(gpoValidated, "\\Property Pages", "Mailbox Permissions Property Page")
                        == GroupPolicySettings.Disabled)
                        return false;

                    return true;

                default:

                    if (!_exSheetObject.IsLegacyExchange) return false;
                    if (!String.IsNullOrEmpty(_exSheetObject.GetProperty("homeMDB"))
                        && GroupPolicy.CheckPolicySetting(
                            gpoValidated,
                            "\\Property Pages",
                            "Mailbox Permissions Property Page")
                        != GroupPolicySettings.Disabled)
                            GroupPolicy.CheckPolicySetting(gpoValidated, "\\Property Pages", "Mailbox Permissions Property Page");

                    return false;
            }
        }

        /// <summary>
        /// Clears the list and reloads it from the server. The Add and Remove buttons stay disabled
        /// and the wait label stays visible while the cmdlet runs. The cmdlet is only run for user,
        /// scheduling, room and equipment mailboxes, or for legacy Exchange objects. The Add button
        /// is enabled again afterwards even when nothing was loaded.
        /// </summary>
        public override void RefreshData()
        {
            if (!String.IsNullOrEmpty(_exSheetObject.Id))
            {
                buttonAdd.Enabled = false;
                buttonRemove.Enabled = false;

                labelWait.Visible = true;
                labelWait.Select();
                _permissions.Clear();
                _isChanged = false;

                // The results are not handled here. RunCmdlet passes the data of a
                // Get-MailboxPermission run on to PowershellExecutor_OnDataReady, which fills
                // _permissions and redraws the list.
                var cmdlet = new CmdletCommand(_exSheetObject.Id, "Get-MailboxPermission", "Get-MailboxPermission", _exSheetObject.ServerVersion);

                if (_exSheetObject.RecipientDisplayType == RecipientType.UserMailbox)
                    if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
                        _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SchedulingMailbox ||
                        _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox ||
                        _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox ||
                        _exSheetObject.IsLegacyExchange)
                        RunCmdlet(cmdlet);
            }

            _isChanged = false;

            labelWait.Visible = false;
            buttonAdd.Enabled = true;
            _isLoaded = true;
        }

        /// <summary>
        /// Removals run before additions. For example, if an existing grant for a user is removed
        /// and then added again with other rights, the old grant is taken off before the new one is
        /// put on. It returns Invalid when there is no connection, and also at the first addition
        /// that leaves connection errors. In both cases _isChanged stays true, so the pending edits
        /// remain.
        /// </summary>
        public override NotifyResult ApplyChanges()
        {
            if (!_isChanged) return NotifyResult.NoError;

            if (_exchangeConnection != null)
            {
                CmdletCommand cmdlet = new CmdletCommand(_exSheetObject.Id, "Remove-MailboxPermission", "Remove-MailboxPermission", _exSheetObject.ServerVersion);

                // execute remove cmdlets
                foreach (var permission in _permissions)
                {
                    // Only entries loaded from the server can carry IsRemoved. Entries that were
                    // added and then removed before applying are dropped from the list by the
                    // remove handler, so they never reach the server.
                    if (permission.IsRemoved)
                    {
                        cmdlet.CmdletParameters["AccessRights"].CmdletParameterValue = new[] { permission.AccessRights.ToString() };
                        cmdlet.CmdletParameters["User"].CmdletParameterValue = permission.UserOrGroup;
                        // Deny holds text such as "True" or "False", as read from the cmdlet
                        // output. Convert.ToBoolean turns a null string into false.
                        cmdlet.CmdletParameters["Deny"].CmdletParameterValue = Convert.ToBoolean(permission.Deny);
                        RunCmdlet(cmdlet);
                    }
                }

                cmdlet = new CmdletCommand(_exSheetObject.Id, "Add-MailboxPermission", "Add-MailboxPermission", _exSheetObject.ServerVersion);

                // execute add cmdlets
                foreach (var permission in _permissions)
                {
                    if (permission.IsAdded)
                    {
                        // Each addition gets a fresh command object, so InheritanceType, which is
                        // set only when present, does not carry over from an earlier entry.
                        cmdlet = new CmdletCommand(_exSheetObject.Id, "Add-MailboxPermission", "Add-MailboxPermission", _exSheetObject.ServerVersion);
                        cmdlet.CmdletParameters["AccessRights"].CmdletParameterValue = permission.AccessRights;
                        if (!String.IsNullOrEmpty(permission.Inheritance)) cmdlet.CmdletParameters["InheritanceType"].CmdletParameterValue = permission.Inheritance;
                        cmdlet.CmdletParameters["Deny"].CmdletParameterValue = Convert.ToBoolean(permission.Deny);
                        cmdlet.CmdletParameters["User"].CmdletParameterValue = permission.UserOrGroup;
                        RunCmdlet(cmdlet);
                        
                        if (_exchangeConnection.GetErrors() != null)
                            return NotifyResult.Invalid;

                    }
                }
            }
            else return NotifyResult.Invalid;

            _isChanged = false;
            return NotifyResult.NoError;
        }

        #region Public
        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }
        #endregion

        #region Private
        /// <summary>
        /// Runs after a command returns. If the connection reports any errors, all of them are
        /// joined, one per line, into a single warning, and the data is ignored. Otherwise each
        /// returned object becomes a PermissionViewModel that is appended to _permissions, and the
        /// list is redrawn.
        /// </summary>
        private void PowershellExecutor_OnDataReady(IEnumerable<PsObj> data)
        {
            if (_exchangeConnection.GetErrors() != null)
            {
                string errors = "";
                foreach (string err in _exchangeConnection.GetErrors())
                {
                    errors += err + Environment.NewLine;
                }
                _ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + errors, EventSeverity.Warning);
                return;
            }
            foreach (var item in data)
            {
                var permission = new PermissionViewModel
                {
                    UserOrGroup = item["User"],
                    AccessRights = item["AccessRights"],
                    IsInherited = item["IsInherited"].ToNullableBool(),
                    Deny = item["Deny"]
                };
                _permissions.Add(permission);
            }
            DisplayListView();
        }

        /// <summary>
        /// Rebuilds every row from _permissions, skipping removed entries. A row holds user,
        /// rights, inherited and deny cells, and a missing user, inherited or deny value shows as
        /// "Unknown".
        /// </summary>
        private void DisplayListView()
        {
            listViewPermissions.Items.Clear();
            foreach (var perm in _permissions)
            {
                if (perm.IsRemoved) continue;
                var item = new ListViewItem();
                item.Text = perm.UserOrGroup ?? "Unknown";

                var accessrights = perm.AccessRights;
                if (accessrights != null)
                {
                    // Multi-valued rights are joined with ", " and null members are skipped; for
                    // example, FullAccess and ReadPermission show as "FullAccess, ReadPermission".
                    // The CSV export quotes this cell because of those commas.
                    if (accessrights is ICollection)
                    {
                        var objCol = (ICollection) accessrights;
                        var strJoinedString = "";
                        foreach (object obj in objCol)
                        {
                            if (obj != null)
                            {
                                if (!String.IsNullOrEmpty(strJoinedString)) strJoinedString += ", ";
                                strJoinedString += obj;
                            }
                        }
                        item.SubItems.Add(strJoinedString);
                    }
                    else item.SubItems.Add(accessrights.ToString());
                }

                if (!perm.IsInherited.HasValue)
                    item.SubItems.Add("Unknown");
                else
                {
                    var inherited = perm.IsInherited.Value;
                    item.SubItems.Add(inherited.ToString());
                    // Rows for explicitly set, non-inherited permissions are shown in bold.
                    if (!inherited)
                        item.Font = new Font(listViewPermissions.Font, FontStyle.Bold);
                }
                item.SubItems.Add(perm.Deny ?? "Unknown");
                item.ImageIndex = 0;
                item.Tag = perm.Id;
                listViewPermissions.Items.Add(item);
            }

            // The export button is enabled and the columns resized only when at least one row is
            // shown. An empty list leaves the column widths as they were.
            if (listViewPermissions.Items.Count > 0)
            {
                buttonCSV.Enabled = true;

                listViewPermissions.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                listViewPermissions.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                listViewPermissions.Columns[2].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                listViewPermissions.Columns[3].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        /// <summary>
        /// Shows progress while the command runs, and the finally block always clears the progress
        /// display. Results go to PowershellExecutor_OnDataReady when the command was
        /// Get-MailboxPermission or when the connection has errors, so failed removals and
        /// additions are reported too. System exceptions are shown to the user, not thrown.
        /// </summary>
        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                if (_exchangeConnection != null)
                {
                    _ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText, true, 50, 0, true);
                    var data = _exchangeConnection.RunCmdlet(runningCmdlet);
                    if (_exchangeConnection.GetErrors() != null || runningCmdlet.CmdletName == "Get-MailboxPermission")
                        PowershellExecutor_OnDataReady(data);
                }
            }
            catch (SystemException exc)
            {
                _ui.ShowException("PropertySheetPermissions.RunCmdlet", exc, EventSeverity.Error);
            }
            finally
            {
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }
        #endregion

        #region Event Handlers
        private void ListViewPermissionsSelectedIndexChanged(object sender, EventArgs e)
        {
            buttonRemove.Enabled = listViewPermissions.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Maps each selected row back to its entry by position among the non-removed entries,
        /// which is the order DisplayListView draws them in. Entries that were added but not yet
        /// applied are deleted outright, while loaded entries are only flagged, so that
        /// ApplyChanges can remove them on the server. They are collected first and removed
        /// afterwards, which keeps the positions valid while the selection is read.
        /// </summary>
        private void ButtonRemoveClick(object sender, EventArgs e)
        {
            if (listViewPermissions.SelectedItems.Count < 1) return;
            if (String.IsNullOrEmpty(_exSheetObject.Id)
                || String.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString())) return;

            if (_exSheetObject.RecipientDisplayType == RecipientType.UserMailbox)
            {
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
                    _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SchedulingMailbox ||
                    _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox ||
                    _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox ||
                    _exSheetObject.IsLegacyExchange)
                {
                    var toBeRemoved = new List<PermissionViewModel>();
                    var displayed = _permissions.Where(p => !p.IsRemoved).ToList();
                    foreach (ListViewItem item in listViewPermissions.SelectedItems)
                    {
                        var permission = displayed[item.Index];
                        if (permission.IsAdded) toBeRemoved.Add(permission);
                        else permission.IsRemoved = true;
                    }

                    foreach (var permission in toBeRemoved) _permissions.Remove(permission);
                    Changed();
                }
            }
            DisplayListView();
        }

        private void ButtonAddClick(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(_exSheetObject.Id)
                || String.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString())) return;

            if (_exSheetObject.RecipientDisplayType == RecipientType.UserMailbox)
            {
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
                    _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SchedulingMailbox ||
                    _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox ||
                    _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox ||
                    _exSheetObject.IsLegacyExchange)
                {
                    var addedPermissions = new List<PermissionViewModel>();
                    // The dialog fills addedPermissions. The page is only changed and redrawn when
                    // the user confirms and at least one permission came back.
                    var result = MailboxPermissionsAdd.GetMailboxPermissionsAdd(this, addedPermissions, _exchangeConnection, _ui);
                    if (result == DialogResult.OK && addedPermissions.Count > 0)
                    {
                        _permissions.AddRange(addedPermissions);
                        DisplayListView();
                        Changed();
                    }
                }
            }
        }

        /// <summary>
        /// Writes exactly what the list view currently shows: a header row, then one line per
        /// visible row, so pending but unapplied edits are exported too. Sub-item 0 is the row's
        /// own text (the user), so index 1 is the rights cell, which is quoted because it may
        /// contain commas. The writer is closed in finally even if writing fails, and errors are
        /// shown to the user.
        /// </summary>
        private void ButtonCsvClick(object sender, EventArgs e)
        {
            if (saveFileDialogPermissions.ShowDialog(this) != DialogResult.OK) return;
            var fileName = saveFileDialogPermissions.FileName;
            if (String.IsNullOrEmpty(fileName)) return;

            StreamWriter output = null;
            try
            {
                output = File.CreateText(fileName);
                foreach (ColumnHeader header in listViewPermissions.Columns)
                {
                    if (header.Index == listViewPermissions.Columns.Count - 1)
                        output.WriteLine(header.Text);
                    else
                        output.Write(header.Text + ",");
                }

                foreach (ListViewItem item in listViewPermissions.Items)
                {
                    for (int i = 0; i < item.SubItems.Count; i++)
                    {
                        if (i == item.SubItems.Count - 1)
                            output.WriteLine(item.SubItems[i].Text);
                        else if (i == 1)
                            output.Write("\"" + item.SubItems[i].Text + "\",");
                        else
                            output.Write(item.SubItems[i].Text + ",");
                    }
                }
            }
            catch (SystemException exc)
            {
                _ui.ShowException("PropertySheetPermissions.buttonCSV_Click", exc, EventSeverity.Error);
            }
            finally
            {
                if (output != null)
                {
                    output.Close();
                    output.Dispose();
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// This method sets dirty property on parent form to allow OK button.
        /// </summary>
        private void Changed()
        {
            // Edits made before the first load has finished, or with no parent page, are not
            // recorded, so _isChanged also stays false in those cases.
            if (!_isLoaded) return;

            if (_parent != null)
            {
                _isChanged = true;
                _parent.Dirty = true;
            }
        }
        #endregion

        /// <summary>
        /// Marks the help request as handled so it is not passed on to parent controls.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _ui.ShowHelp("PropertySheetPermissions.htm");
            hlpevent.Handled = true;
        }
    }
}
