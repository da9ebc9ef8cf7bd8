/*
 * Lists the groups that one selected recipient belongs to, read-only. Initialize accepts a single
 * recipient of certain mail-enabled display types, checks the license and group policy, and stores
 * the object, connection and UI. RefreshData builds a Get-Group cmdlet filtered on the group
 * Members attribute and runs it through RunCmdlet under a progress display.
 * PowershellExecutor_OnDataReady then fills the list view with each returned group's Identity, or
 * shows the connection's errors instead. ApplyChanges saves nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    /// <summary>
    /// PropertySheetMemberOf
    /// </summary>
    public partial class PropertySheetMemberOf : SheetControl, IPropertySheetControl
    {
        /// <summary>
        /// Selected Exchange object (container).
        /// </summary>
        private IExchangeObject _exSheetObject;

        /// <summary>
        /// user interactions
        /// </summary>
        private IUserInteraction _ui;
        /// <summary>
        /// Runs Get-Group; its ConnectionType also decides the filter format in RefreshData.
        /// </summary>
        private IExchangeConnection _exchangeConnection;

        /// <summary>
        /// PropertySheetMemberOf
        /// </summary>
        public PropertySheetMemberOf()
        {
            InitializeComponent();
        }

        #region Overrides

        /// <summary>
        /// Display name.
        /// </summary>
        public override string DisplayName => Resources.PROPSHEET_TITLE_MEMBER_OF;

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="selectedObjects">objects to display</param>
        /// <param name="parent">parent page</param>
        /// <param name="exchangeTasksHost">IExchangeTasksHost</param>
        /// <param name="exchangeConnection">exchange connection</param>
        /// <returns>need page.</returns>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent,
            IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {
            // The sheet is shown only for exactly one selected object; none or several return
            // false.
            if (selectedObjects == null || selectedObjects.Count() != 1)
                return false;
            if (!exchangeTasksHost.LicenseManager.ValidateLicense("", true)) return false;
            _ui = exchangeTasksHost.Ui;
            _exSheetObject = selectedObjects.First();
            _exchangeConnection = exchangeConnection;
            // Only these six display types can show the sheet; every other type returns false.
            if (_exSheetObject.RecipientDisplayType == RecipientType.UserMailbox ||
                _exSheetObject.RecipientDisplayType == RecipientType.MailUser ||
                _exSheetObject.RecipientDisplayType == RecipientType.MailUniversalSecurityGroup ||
                _exSheetObject.RecipientDisplayType == RecipientType.MailUniversalDistributionGroup ||
                _exSheetObject.RecipientDisplayType == RecipientType.DynamicDistributionGroup ||
                _exSheetObject.RecipientDisplayType == RecipientType.MailContact)
            {
                // Within those types, an object whose details are UserMailbox hides the sheet.
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox)
                    return false;
                var gpoAvailable = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);
                // Removing the handler before adding it keeps a single subscription when
                // Initialize is called more than once.
                HelpRequested -= OnHelpRequested;
                HelpRequested += OnHelpRequested;
                // The sheet is shown when the policy setting is Enabled or NotConfigured.
                if (
                GroupPolicy.CheckPolicySetting(gpoAvailable, @"\Property Pages", "Exchange Member of Property Page") == GroupPolicySettings.Enabled ||
                GroupPolicy.CheckPolicySetting(gpoAvailable, @"\Property Pages", "Exchange Member of Property Page") == GroupPolicySettings.NotConfigured)
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Save changes to Active Directory.
        /// </summary>
        /// <returns>result.</returns>
        public override NotifyResult ApplyChanges()
        {
            // Nothing on this sheet is editable, so there is nothing to save.
            return NotifyResult.NoError;
        }

        /// <summary>
        /// Update the displayed information.
        /// </summary>
        public override void RefreshData()
        {
            // Identity is removed so that Get-Group selects groups by the Filter alone.
            var runningCmdlet = new CmdletCommand("*", "Get-Group", "Get-Group", _exSheetObject.ServerVersion);
            runningCmdlet.CmdletParameters["Identity"].CmdletParameterValue = CmdletCommand.RemoveParameter;
            

            // The identity is placed inside a double-quoted filter string, so backticks and quotes
            // in it are escaped first.
            var objectDn = EscapePowershellString(_exSheetObject.ExObjectIdentity);
            // For Online and DirSync connections, the member value is written as
            // OrganizationalUnit/identity, with the identity's backslashes doubled and its slashes
            // escaped; for example, Sales/East becomes Sales\/East.
            if (_exchangeConnection.ConnectionType == ConnectionType.Online || _exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema ||
                _exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema)
            {
                // Backslashes are doubled before slashes are escaped; in the reverse order, the
                // backslash added for each slash would be doubled too.
                objectDn = objectDn.Replace(@"\", @"\\");
                objectDn = objectDn.Replace(@"/", @"\/");
                runningCmdlet.CmdletParameters["Filter"].CmdletParameterValue =
                    string.Format ("Members -eq \"{0}/{1}\"", _exSheetObject.GetProperty("OrganizationalUnit"), objectDn);
            }
            else
                runningCmdlet.CmdletParameters["Filter"].CmdletParameterValue = string.Format("Members -eq \"{0}\"", objectDn);
            
            RunCmdlet(runningCmdlet);
        }

        /// <summary>
        /// Set user interface.
        /// </summary>
        /// <param name="userInteraction">interface.</param>
        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }

        #endregion

        private static string EscapePowershellString(string str)
        {
            // Backticks are doubled before quotes are escaped, so the backtick added for each
            // quote is not doubled; for example, a"b becomes a`"b and a`b becomes a``b.
            str = str.Replace("`", "``");
            str = str.Replace("\"", "`\"");
            return str;
        }

        private void PowershellExecutor_OnDataReady(IEnumerable<PsObj> data)
        {
            // On errors the message is shown and the list is left as it was, without clearing it.
            if (_exchangeConnection.GetErrors() != null)
            {
                var errorTxt = "";
                foreach (var err in _exchangeConnection.GetErrors())
                {
                    errorTxt = errorTxt + err + Environment.NewLine;
                }
                _ui.ShowMessage(null,
                    Resources.PROPERTY_SHEET_FAILED_APPLY + errorTxt,
                    EventSeverity.Error);
                return;
            }
            listViewGroups.Items.Clear();

            foreach (var o in data)
            {
                // Rows whose Identity is null or empty are skipped.
                var name = o["Identity"] ?? "";
                if (!string.IsNullOrEmpty(name))
                {
                    listViewGroups.Items.Add(new System.Windows.Forms.ListViewItem(name));
                }
            }
            // The column is sized to its content only when at least one group was listed.
            if (listViewGroups.Items.Count > 0)
            {
                listViewGroups.Columns[0].AutoResize(System.Windows.Forms.ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                // With no connection nothing runs, but the finally block still resets the progress
                // display.
                if (_exchangeConnection != null)
                {
                    _ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName,
                        runningCmdlet.CmdletText, true, 80, 0, true);
                    // The cmdlet's results go straight to PowershellExecutor_OnDataReady, which
                    // also checks the connection's errors.
                    var data = _exchangeConnection.RunCmdlet(runningCmdlet);
                    PowershellExecutor_OnDataReady(data);
                }
            }
            catch (SystemException ex)
            {
                // Only SystemException is caught here; the failure is shown under this label.
                _ui.ShowException("PropertySheetMembers.RunCmdlet", ex, EventSeverity.Error);
            }
            finally
            {
                // Calls ShowProgress again with placeholder text and the last flag false, whether
                // the cmdlet succeeded or threw.
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens this sheet's own help topic and marks the request handled.
            _ui.ShowHelp("PropertySheetMemberOf.htm");
            hlpevent.Handled = true;
        }
    }
}
