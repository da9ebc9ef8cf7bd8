/*
 * Shows and edits the maximum send and receive message sizes of one selected Exchange recipient as
 * a property sheet page. Initialize decides whether the page applies to the selection and stores
 * the connection, UI and object; RefreshData then loads the two sizes into the check box, number
 * and unit controls, and ApplyChanges validates them and sends them through a Set- cmdlet chosen
 * by recipient type. User edits reach Changed, which sets the shared _isChanged flag and marks the
 * parent dirty only after the first load has finished. On an online connection the check boxes are
 * disabled and ApplyChanges runs no command.
 */
# region Using Directives
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Forms.UserControls;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using Logger = LordeTro.Shared.Infrastructure.Logger;
using LordeTro.Shared.Infrastructure.Interfaces;
# endregion Using Directives

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    /// <summary>
    /// The PropertySheetMessageSize class is used to present the PropertySheetMessageSize window
    /// </summary>
    public partial class PropertySheetMessageSize : SheetControl, IPropertySheetControl
    {
        # region Private Members
        /// <summary>
        /// The single recipient chosen in Initialize; every later read and cmdlet call uses it.
        /// </summary>
        private IExchangeObject _exSheetObject;
        private IExchangeConnection _exchangeConnection;
        private IUserInteraction _ui;
        /// <summary>
        /// False until the first RefreshData finishes, so control events fired while loading are
        /// not counted as user edits.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Set by Changed and cleared by RefreshData and ApplyChanges; ApplyChanges does nothing
        /// while it is false.
        /// </summary>
        private bool _isChanged;
        private IPropertyPage _parent;
        /// <summary>
        /// Set in Initialize; when true the size controls stay read-only and ApplyChanges builds no
        /// command.
        /// </summary>
        private bool _onlineConnection;
        # endregion Private Members

        # region Constructors

        /// <summary>
        /// Initializes a new instance of the PropertySheetMessageSize class
        /// </summary>
        public PropertySheetMessageSize()
        {
            InitializeComponent();
        }
        # endregion Constructors

        # region Public SheetControl Methods
        public override string DisplayName
        {
            // Resource text shown as the page title.
            get { return Resources.PROPSHEET_TITLE_MESSAGE_SIZE; }
        }

        /// <summary>
        /// The Initialize method is used by the main form to allow control of the entire sheet control set and proper 
        /// selection and display of control sheets.
        /// </summary>
        /// <param name="selectedObjects">The IExchangeObject collection based on the selection the user has made in the main tasks tree</param>
        /// <param name="parent">The right hand panel window that implements IPropertyPage</param>
        /// <param name="exchangeTasksHost">The main ExchangeTasks form</param>
        /// <param name="exchangeConnection">The ExchangeManager </param>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {
            // The page edits one recipient at a time, so an empty or multi-item selection hides
            // it.
            if (selectedObjects == null || selectedObjects.Count() != 1)
            {
                return false;
            }
            if (exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema || exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema)
            {
                //disable support for Dir Sync mode
                return false;
            }
            // Without a valid base license the page is not offered.
            if (!exchangeTasksHost.LicenseManager.ValidateLicense(string.Empty, true))
            {
                return false;
            }
            _parent = parent;
            _ui = exchangeTasksHost.Ui;
            _exSheetObject = selectedObjects.First();
            _exchangeConnection = exchangeConnection;
            _onlineConnection = _exchangeConnection.ConnectionType == ConnectionType.Online || _exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema || _exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema;
            // Only mail groups and mail contacts, judged by display type, can reach the group
            // policy check; every other type returns false at the end.
            if (_exSheetObject.RecipientDisplayType == RecipientType.MailUniversalDistributionGroup || _exSheetObject.RecipientDisplayType == RecipientType.MailContact || _exSheetObject.RecipientDisplayType == RecipientType.MailNonUniversalGroup || _exSheetObject.RecipientDisplayType == RecipientType.MailUniversalDistributionGroup || _exSheetObject.RecipientDisplayType == RecipientType.MailUniversalSecurityGroup || _exSheetObject.RecipientDisplayType == RecipientType.MailContact)
            {
                // Group mailboxes and room lists are excluded even when their display type matched
                // above.
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.GroupMailbox || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.GroupMailbox || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.GroupMailbox || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomList)
                {
                    return false;
                }

                var isLicensed = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);
                // Removing before adding keeps exactly one help handler when Initialize runs more
                // than once on the same control.
                HelpRequested -= OnHelpRequested;
                HelpRequested += OnHelpRequested;
                // The page is shown when the group policy setting is Enabled or NotConfigured, so
                // only an explicit Disabled setting hides it.
                return (GroupPolicy.CheckPolicySetting(isLicensed, "\\Property Pages", "Message Size Restrictions Property Page") == GroupPolicySettings.Enabled || GroupPolicy.CheckPolicySetting(isLicensed, "\\Property Pages", "Message Size Restrictions Property Page") == GroupPolicySettings.NotConfigured);
            }

            return false;
        }

        /// <summary>
        /// RefreshData is called by the containing form when the user has clicked on a different object
        /// in the tasks tree view.  This method is responsible for refreshing data on the window that
        /// implements IPropertyPage
        /// </summary>
        public override void RefreshData()
        {
            // Online connections get read-only check boxes, and the number and unit fields stay
            // disabled because the load routines leave the boxes unchecked there.
            if (_onlineConnection)
            {
                checkBoxMaxSend.Enabled = false;
                checkBoxMaxReceive.Enabled = false;
            }
            GetSendMessageSizeSetting();
            GetReceiveMessageSizeSetting();
            // Cleared after loading, because setting Checked in the load routines raises the check
            // box handlers, which call Changed once _isLoaded is already true on later refreshes.
            this.checkBoxMaxSend.Focus();
            _isChanged = false;
            _isLoaded = true;
        }

        /// <summary>
        /// ApplyChanges is called by the main form when the user has made changes that have been
        /// Notified to the parent window (that implements IPropertyPage) and the user has 
        /// clicked the Apply or OK button.  This method is responsible for gathering changed data
        /// and creating and running a command set to apply the values
        /// </summary>
        public override NotifyResult ApplyChanges()
        {
            if (!_isChanged)
            {
                return NotifyResult.NoError;
            }
            // Without an identity or a recipient type string no cmdlet can target the object.
            if (string.IsNullOrEmpty(_exSheetObject.Id) || string.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString()))
            {
                return NotifyResult.Invalid;
            }
            Logger.Instance.WriteToLogFile("ForceUpgrade " + _exSheetObject.RecipientDisplayType + " " + _exSheetObject.ServerVersion, EventSeverity.Information);
            if (!_exSheetObject.ForceUpgrade)
            {
                //if legacy distribution groups then we need to prompt user
                if (_exSheetObject.RecipientDisplayType == RecipientType.MailNonUniversalGroup || _exSheetObject.RecipientDisplayType == RecipientType.MailUniversalDistributionGroup || string.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString()))
                {
                    // Only objects on servers older than Exchange 2013 prompt; answering Yes sets
                    // ForceUpgrade, which later adds that parameter to Set-DistributionGroup, and
                    // No returns Invalid while _isChanged stays true.
                    if (_exSheetObject.ServerVersion < ExchangeVersions.ExchangeServer2013)
                    {
                        var msg = string.Format(Resources.MESSAGE_FORCE_UPGRADE, _exSheetObject.ExObjectName);
                        if (_ui.GetYesNo(null, msg, EventSeverity.Warning))
                        {
                            _exSheetObject.ForceUpgrade = true;
                        }
                        else
                        {
                            return NotifyResult.Invalid;
                        }
                    }
                }
            }
            // Stops before anything runs when a checked size lacks a number or unit;
            // CheckCmdletParams has already shown the required icon beside it.
            if (!CheckCmdletParams())
            {
                _ui.ShowMessage(null, Resources.MESSAGE_MISSING_PARAMS, EventSeverity.Warning, false);
                return NotifyResult.Invalid;
            }
            // The flag is cleared before the command runs. If the command fails, it is set again
            // so a second Apply retries.
            _isChanged = false;
            CmdletCommand runningCmdlet = null;
            // These checks are not one else-if chain: the branches below test again and replace
            // runningCmdlet, so a legacy Exchange mailbox, for example, ends up with
            // Set-DistributionGroup.
            if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
                   _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox
                || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SharedMailbox)
            {
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Size Restrictions", "Set-MailBox", _exSheetObject.ServerVersion);
            }
            else if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUser)
            {
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Size Restrictions", "Set-MailUser", _exSheetObject.ServerVersion);
            }
            else if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailContact)
            {
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Size Restrictions", "Set-MailContact", _exSheetObject.ServerVersion);
            }
            if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteRoomMailbox || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUniversalDistributionGroup || _exSheetObject.IsLegacyExchange)
            {
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Size Restrictions", "Set-DistributionGroup", _exSheetObject.ServerVersion);
                if (_exSheetObject.ForceUpgrade)
                {
                    runningCmdlet.CmdletParameters["ForceUpgrade"].CmdletParameterValue = true;
                }
            }
            if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.DynamicDistributionGroup)
            {
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Size Restrictions", "Set-DynamicDistributionGroup", _exSheetObject.ServerVersion);
            }
            // If no recipient type matched, or the connection is online, nothing runs and NoError
            // is returned with _isChanged already cleared.
            if (runningCmdlet != null && !_onlineConnection)
            {
                if (checkBoxMaxSend.Checked)
                {
                    if (maskedTextBoxMaxSend.Text != string.Empty)
                    {
                        // Number and unit are joined with no space, so 10 with MB gives 10MB; the
                        // empty-text test cannot fail here because CheckCmdletParams rejected that
                        // case.
                        runningCmdlet.CmdletParameters["MaxSendSize"].CmdletParameterValue = maskedTextBoxMaxSend.Text + comboBoxMaxSend.Text;
                    }
                }
                else
                {
                    // An unchecked box sends unlimited, which removes the limit rather than
                    // leaving the old one in place.
                    runningCmdlet.CmdletParameters["MaxSendSize"].CmdletParameterValue = "unlimited";
                }
                if (checkBoxMaxReceive.Checked)
                {
                    if (maskedTextBoxMaxReceive.Text != string.Empty)
                    {
                        runningCmdlet.CmdletParameters["MaxReceiveSize"].CmdletParameterValue = maskedTextBoxMaxReceive.Text + comboBoxMaxReceive.Text;
                    }
                }
                else
                {
                    runningCmdlet.CmdletParameters["MaxReceiveSize"].CmdletParameterValue = "unlimited";
                }
                RunCmdlet(runningCmdlet);
                // A non-null error list from the connection counts as failure; _isChanged is
                // restored so the next Apply retries.
                if (_exchangeConnection.GetErrors() != null)
                {
                    _isChanged = true;
                    return NotifyResult.Invalid;
                }
            }
            return NotifyResult.NoError;
        }

        public override void SetUi(IUserInteraction userInteraction)
        {
            // Lets the host swap the UI used for prompts, progress and help after Initialize.
            _ui = userInteraction;
        }

        #endregion Public SheetControl Methods

        # region Private Methods

        /// <summary>
        /// Show error message if any error exists
        /// </summary>
        private void PowershellExecutor_OnDataReady()
        {
            // Builds one message with each error on its own line after the failure prefix, and
            // shows nothing when the list is null.
            if (_exchangeConnection.GetErrors() != null)
            {
                string strMessage = "";
                foreach (var strError in _exchangeConnection.GetErrors())
                {
                    strMessage += strError + Environment.NewLine;
                }
                _ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + strMessage, EventSeverity.Warning, false);
            }
        }

        /// <summary>
        /// Execute the specific command to update Exchange
        /// </summary>
        /// <param name="runningCmdlet">the command which has all parameters to update Exchange</param>
        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                if (_exchangeConnection != null)
                {
                    // Progress is shown before the cmdlet runs, and errors are reported right
                    // after it returns, while the progress display is still up.
                    _ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText, true, 0, 0, true);
                    _exchangeConnection.RunCmdlet(runningCmdlet, true);
                    PowershellExecutor_OnDataReady();
                }
            }
            catch (SystemException caught)
            {
                // Only SystemException is caught here; the error is shown and ApplyChanges then
                // checks GetErrors as usual.
                _ui.ShowException("PropertySheetMessageSize.RunCmdlet", caught, EventSeverity.Error);
            }
            finally
            {
                // Runs in finally so this second progress call, passing false where the first
                // passed true, happens after success and after a caught exception.
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }

        /// <summary>
        /// Checks both directions in one pass so both required icons are updated together; a
        /// checked size needs both a number and a unit, and an unchecked size always hides its
        /// icon.
        /// </summary>
        private bool CheckCmdletParams()
        {
            bool isValid = true;
            if (checkBoxMaxSend.Checked)
            {
                if (string.IsNullOrEmpty(maskedTextBoxMaxSend.Text) || string.IsNullOrEmpty(comboBoxMaxSend.Text))
                {
                    isValid = false;
                    pictureBoxMaxSend.Visible = true;
                }
                else
                {
                    pictureBoxMaxSend.Visible = false;
                }
            }
            else
            {
                pictureBoxMaxSend.Visible = false;
            }
            if (checkBoxMaxReceive.Checked)
            {
                if (string.IsNullOrEmpty(maskedTextBoxMaxReceive.Text) || string.IsNullOrEmpty(comboBoxMaxReceive.Text))
                {
                    isValid = false;
                    pictureBoxMaxReceive.Visible = true;
                }
                else
                {
                    pictureBoxMaxReceive.Visible = false;
                }
            }
            else
            {
                pictureBoxMaxReceive.Visible = false;
            }
            return isValid;
        }

        private void CheckBoxMaxSendCheckedChanged(object sender, EventArgs e)
        {
            // Every toggle resets the unit to the first item (KB) and clears the number, so
            // unchecking and checking again loses the earlier value.
            Changed();
            comboBoxMaxSend.SelectedIndex = 0;
            maskedTextBoxMaxSend.Enabled = checkBoxMaxSend.Checked;
            comboBoxMaxSend.Enabled = checkBoxMaxSend.Checked;
            maskedTextBoxMaxSend.Text = string.Empty;
        }

        private void CheckBoxMaxReceiveCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            comboBoxMaxReceive.SelectedIndex = 0;
            maskedTextBoxMaxReceive.Enabled = checkBoxMaxReceive.Checked;
            comboBoxMaxReceive.Enabled = checkBoxMaxReceive.Checked;
            maskedTextBoxMaxReceive.Text = string.Empty;
        }

        private void GetSendMessageSizeSetting()
        {
            // A value such as 25 MB splits on spaces into 25 and MB, which fill the number and
            // unit fields; any further words are ignored.
            var value = _exSheetObject.GetProperty("MaxSendSize");
            if (!string.IsNullOrEmpty(value) && value != "unlimited")
            {
                // Checked is set before the fields because the check box handler clears the number
                // and resets the unit; filling the fields afterwards keeps the loaded values.
                checkBoxMaxSend.Checked = !_onlineConnection;
                string[] s = value.Split(' ');
                // A non-empty value with no space leaves the check box set but the fields as the
                // handler left them, empty number and KB, if the checked state changed.
                if (s.Length > 1)
                {
                    maskedTextBoxMaxSend.Text = s[0];
                    comboBoxMaxSend.Text = s[1];
                    return;

                }
            }
            else
            {
                // Empty or unlimited means no limit, shown as an unchecked box.
                checkBoxMaxSend.Checked = false;
            }
        }

        private void GetReceiveMessageSizeSetting()
        {
            // Same parsing as the send size: a value such as 2 GB gives 2 and GB, and empty or
            // unlimited leaves the box unchecked.
            var value = _exSheetObject.GetProperty("MaxReceiveSize");
            if (!string.IsNullOrEmpty(value) && value != "unlimited")
            {
                checkBoxMaxReceive.Checked = !_onlineConnection;
                string[] s = value.Split(' ');
                if (s.Length > 1)
                {
                    maskedTextBoxMaxReceive.Text = s[0];
                    comboBoxMaxReceive.Text = s[1];
                    return;

                }
            }
            else
            {
                checkBoxMaxReceive.Checked = false;
            }
        }

        /// <summary>
        /// Shared by both number fields and both unit lists so any edit marks the page changed.
        /// </summary>
        private void PageControlChanged(object sender, EventArgs e)
        {
            Changed();
        }

        private void Changed()
        {
            // Ignores events raised while the controls are being filled before the first load
            // completes.
            if (!_isLoaded) 
            {
                return;
            }
            // Without a parent page nothing is marked changed, so ApplyChanges would skip the
            // edit.
            if (_parent != null)
            {
                _isChanged = true;
                _parent.Dirty = true;
            }
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
	        // Opens the page's own help topic through the UI set in Initialize or SetUi.
	        _ui.ShowHelp("PropertySheetMessageSize.htm");
	        // ensure that control doesn't call help
	        hlpevent.Handled = true;
        }
        # endregion Private Methods
    }
}
