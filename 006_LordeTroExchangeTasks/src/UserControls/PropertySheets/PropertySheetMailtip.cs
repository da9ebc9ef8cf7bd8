/*
 * Shows and edits the MailTip of one selected Exchange recipient on a property page. Initialize
 * decides whether the sheet appears and stores the object, connection, parent page and UI.
 * RefreshData then reads the object's MailTip property into the check box and text box. Edits in
 * either control set isDirty and, once the sheet has loaded, mark the parent page dirty.
 * ApplyChanges turns the controls' state into one Set cmdlet, chosen by recipient type, and runs
 * it on the stored connection. Initialize must run before RefreshData or ApplyChanges, since both
 * read the object it stores.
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
    /// PropertySheetMailtip
    /// </summary>
    public partial class PropertySheetMailtip : SheetControl, IPropertySheetControl
    {
        /// <summary>
        /// user interactions
        /// </summary>
        private IUserInteraction _ui;

        /// <summary>
        /// Active connection to Exchange
        /// </summary>
        private IExchangeConnection _exchangeConnection;
        /// <summary>
        /// Distinguished name of the selected object, sent as the cmdlet Identity; Initialize hides
        /// the sheet when it is empty.
        /// </summary>
        private string userDn;
        /// <summary>
        /// Object Id, given as the first argument when the Set cmdlet is built.
        /// </summary>
        private string objectId;
        /// <summary>
        /// Holds the last cmdlet built by ApplyChanges.
        /// </summary>
        private CmdletCommand runningCmdletSetMailtip;

        /// <summary>
        /// PropertySheetMailtip
        /// </summary>
        public PropertySheetMailtip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by either control's change handler and cleared by RefreshData; while it is false,
        /// ApplyChanges sends nothing.
        /// </summary>
        private bool isDirty;
        /// <summary>
        /// MailTip as last read from the object, with a missing property stored as an empty string.
        /// </summary>
        private string objectMailTip;

        #region Overrides

        /// <summary>
        /// Display name.
        /// </summary>
        public override string DisplayName => Resources.PROPSHEET_TITLE_MAILTIP;

        /// <summary>
        /// Selected Exchange object (container).
        /// </summary>
        private IExchangeObject _exSheetObject;

        /// <summary>
        /// False until the first RefreshData finishes; Changed ignores edits before then, so the
        /// programmatic load does not mark the parent page dirty.
        /// </summary>
        private bool _isLoaded;
        private IPropertyPage _parent;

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
            _exchangeConnection = exchangeConnection;
            _exSheetObject = selectedObjects.First();
            userDn = _exSheetObject.GetProperty("DistinguishedName") ?? string.Empty;
            objectId = _exSheetObject.Id;
            _parent = parent;
            _ui = exchangeTasksHost.Ui;
            if (userDn == string.Empty)
                return false;

            // Servers older than Exchange 2010 hide the page.
            if (selectedObjects.First().ServerVersion < ExchangeVersions.ExchangeServer2010)
            {
                return false;
            }
            var gpoAvailable = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);
            // Removing the handler before adding it keeps a single subscription when Initialize is
            // called more than once on the same control.
            HelpRequested -= OnHelpRequested;
            HelpRequested += OnHelpRequested;
            // The sheet is shown when the policy setting is Enabled or NotConfigured; any other
            // setting hides it.
            return 
                GroupPolicy.CheckPolicySetting(gpoAvailable, @"\Property Pages", "Mailtip Property Page") ==
                GroupPolicySettings.Enabled ||
                GroupPolicy.CheckPolicySetting(gpoAvailable, @"\Property Pages", "Mailtip Property Page") ==
                GroupPolicySettings.NotConfigured;            
        }

        /// <summary>
        /// Save changes to Active Directory.
        /// </summary>
        /// <returns>result.</returns>
        public override NotifyResult ApplyChanges()
        {
            // With no edits since the last refresh, nothing is sent and the apply counts as
            // successful.
            if (!isDirty)
                return NotifyResult.NoError;
            // Room, equipment and shared mailboxes change both the cmdlet chosen for mail users
            // and the MailTip format below.
            bool isRoomOrEquipmentOrShared = _exSheetObject.RecipientTypeDetails ==
                RecipientTypeDetails.RoomMailbox || _exSheetObject.RecipientTypeDetails ==
                RecipientTypeDetails.EquipmentMailbox || _exSheetObject.RecipientTypeDetails ==
                RecipientTypeDetails.SharedMailbox;

            string commandName = "";
            // Picks the Set cmdlet from the display type; for example, a MailUser whose details
            // are SharedMailbox gets Set-RemoteMailbox instead of Set-MailUser.
            switch (_exSheetObject.RecipientDisplayType)
            {
                case RecipientType.MailUser:
                    commandName = "Set-MailUser";
                    if (isRoomOrEquipmentOrShared)
                        commandName = "Set-RemoteMailbox";
                    break;
                case RecipientType.UserMailbox:
                    commandName = "Set-MailBox";
                    break;
                case RecipientType.MailContact:
                    commandName = "Set-MailContact";
                    break;
                case RecipientType.DynamicDistributionGroup:
                    commandName = "Set-DynamicDistributionGroup";
                    break;
                case RecipientType.MailUniversalSecurityGroup:
                case RecipientType.MailUniversalDistributionGroup:
                    commandName = "Set-DistributionGroup";
                    break;

                // Other recipient types have no matching cmdlet here, so the edits are not sent
                // and NoError is returned.
                default:
                    return NotifyResult.NoError;
            }

            runningCmdletSetMailtip = new CmdletCommand(objectId, "Set Mailtip", commandName, Settings.Default.ExchangeVersion);
            runningCmdletSetMailtip.CmdletParameters["Identity"].CmdletParameterValue = userDn;
            // An unchecked box clears the text, so the text box alone decides the value sent next.
            if (!checkBoxMailtipEnable.Checked)
            {
                textBoxObjectMailtip.Text = "";
            }
            if (string.IsNullOrEmpty(textBoxObjectMailtip.Text))
            {
                // An empty text sends a null MailTip.
                runningCmdletSetMailtip.CmdletParameters["MailTip"].CmdletParameterValue = null;
            }
            else if (isRoomOrEquipmentOrShared)
            {
                // For these mailbox types the text gets a "default:" prefix; for example, "Out
                // today" is sent as "default:Out today".
                runningCmdletSetMailtip.CmdletParameters["MailTip"].CmdletParameterValue = "default:" + textBoxObjectMailtip.Text;
            }
            else
            {
                runningCmdletSetMailtip.CmdletParameters["MailTip"].CmdletParameterValue = textBoxObjectMailtip.Text;
            }
            _exchangeConnection.RunCmdlet(runningCmdletSetMailtip);
            // Errors are shown and make the result Invalid, so a failed apply keeps the sheet
            // open.
            if (_exchangeConnection.GetErrors() != null)
            {
                var errorTxt = "";
                // Joins each error on its own line after the failure message.
                foreach (var err in _exchangeConnection.GetErrors())
                {
                    errorTxt = errorTxt + err + Environment.NewLine;
                }
                _ui.ShowMessage(null,Resources.PROPERTY_SHEET_FAILED_APPLY + errorTxt,
                    EventSeverity.Error);
                return NotifyResult.Invalid;
            }
            return NotifyResult.NoError;
        }

        /// <summary>
        /// Update the displayed information.
        /// </summary>
        public override void RefreshData()
        {
            // GetObjectMailtip sets Checked and Text, which fire the change handlers and set
            // isDirty; resetting it afterwards keeps a plain load from counting as an edit.
            GetObjectMailtip();
            isDirty = false;
            _isLoaded = true;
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

        private void checkBoxMailtipEnable_CheckedChanged(object sender, EventArgs e)
        {
            // The text box is editable only while the box is checked.
            textBoxObjectMailtip.Enabled = checkBoxMailtipEnable.Checked;
            isDirty = true;
            Changed();
        }

        /// <summary>
        /// Get Mailtip Value
        /// </summary>
        private void GetObjectMailtip()
        {
            objectMailTip = _exSheetObject.GetProperty("MailTip") ?? string.Empty;
            // An empty or missing MailTip leaves the box unchecked and the text box disabled,
            // without changing the text it holds.
            if (objectMailTip == "")
            {
                checkBoxMailtipEnable.Checked = false;
                textBoxObjectMailtip.Enabled = false;
            }
            else
            {
                checkBoxMailtipEnable.Checked = true;
                textBoxObjectMailtip.Enabled = true;
                textBoxObjectMailtip.Text = objectMailTip;
            }
        }

        /// <summary>
        /// Notify the parent that it needs to Apply the changes.
        /// </summary>
        private void Changed()
        {
            var parent = _parent;

            // Edits during the first load are ignored, and the parent is told only while isDirty
            // is set.
            if (!_isLoaded)
                return;

            if (parent != null && isDirty)
                parent.Dirty = true;
        }

        private void textBoxObjectMailtip_TextChanged(object sender, EventArgs e)
        {
            isDirty = true;
            Changed();
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens this sheet's own help topic and marks the request handled.
            _ui.ShowHelp("PropertySheetMailtip.htm");
            hlpevent.Handled = true;
        }
    }
}
