/*
 * Shows and edits the storage quota and deleted-item retention settings of one mailbox. Initialize
 * decides whether the page appears at all and stores the mailbox, connection and parent page.
 * RefreshData reads the mailbox properties into the controls. Checkbox handlers keep the dependent
 * fields enabled or disabled and mark the page dirty through Changed. ApplyChanges validates the
 * fields with CheckCmdletParams, builds one Set-MailBox command from the controls and runs it
 * through RunCmdlet, which reports any errors. Online and DirSync connections get a reduced set of
 * controls and parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    /// <summary>
    /// Store quotas control for mailbox
    /// </summary>
    public partial class PropertySheetStorageQuotas : SheetControl, IPropertySheetControl
    {
        #region VARIABLES

        /// <summary>
        /// The single object chosen in Initialize. Its properties feed every Get method, and its Id
        /// and server version address the cmdlet.
        /// </summary>
        private IExchangeObject _exSheetObject;
        private IUserInteraction _ui;
        private IExchangeConnection _exchangeConnection;
        /// <summary>
        /// Stays false until the first RefreshData finishes, so Changed ignores the CheckedChanged
        /// and TextChanged events raised while the controls are first filled.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Dirty flag for this page only. ApplyChanges returns at once while it is false.
        /// </summary>
        private bool _isChanged;
        private IPropertyPage _parent;
        /// <summary>
        /// True for Online and both DirSync connection types. It disables the defaults checkboxes,
        /// the rules box and the deleted-item quota rows, and it keeps their parameters out of the
        /// cmdlet.
        /// </summary>
        private bool _onlineConnection;

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Constructor
        /// </summary>
        public PropertySheetStorageQuotas()
        {
            InitializeComponent();
        }

        #endregion

        #region CALLS

        /// <summary>
        /// Property DisplayName
        /// </summary>
        public override string DisplayName
        {
            get { return Properties.Resources.PROPSHEET_TITLE_MAILBOX_QUOTAS; }
        }

        /// <summary>
        /// Initializes the storage quotas control
        /// </summary>
        /// <param name="selectedObjects"></param>
        /// <param name="parent"></param>
        /// <param name="exchangeTasksHost"></param>
        /// <param name="exchangeConnection"></param>
        /// <returns></returns>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {
            // A null selection or any count other than exactly one keeps the page hidden, because
            // the page edits a single mailbox.
            if (selectedObjects == null || selectedObjects.Count() != 1) return false;

            if (!exchangeTasksHost.LicenseManager.ValidateLicense(""))
                return false;

            _parent = parent;
            _ui = exchangeTasksHost.Ui;
            _exSheetObject = selectedObjects.First();
            _exchangeConnection = exchangeConnection;
            // Computed once here and read by the loaders, the handlers and ApplyChanges, so
            // Initialize must run before RefreshData.
            _onlineConnection = _exchangeConnection.ConnectionType == ConnectionType.Online ||
                                _exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema ||
                                _exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema;

            var gpoLicense = exchangeTasksHost.LicenseManager.ValidateLicense("GPO");

            // Removing the handler before adding it leaves a single subscription even if
            // Initialize is called again. Removing a handler that is not attached does nothing.
            HelpRequested -= OnHelpRequested;
            HelpRequested += OnHelpRequested;

            // User mailboxes return straight after the policy check and skip the legacy and
            // homeMDB tests below. Group mailboxes are excluded.
            if (_exSheetObject.RecipientDisplayType == RecipientType.UserMailbox)
            {
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.GroupMailbox)
                    return false;

                // The page is shown when the policy setting is Enabled or NotConfigured; any other
                // result hides it.
                return GroupPolicy.CheckPolicySetting(gpoLicense, @"\Property Pages", "Storage Quotas Property Page") == GroupPolicySettings.Enabled ||
                       GroupPolicy.CheckPolicySetting(gpoLicense, @"\Property Pages", "Storage Quotas Property Page") == GroupPolicySettings.NotConfigured;
            }

            // All other recipient types must be legacy Exchange objects with a non-empty homeMDB
            // property.
            if (!_exSheetObject.IsLegacyExchange) return false;

            if (string.IsNullOrEmpty(_exSheetObject.GetProperty("homeMDB"))) return false;

            _isChanged = false;

            return GroupPolicy.CheckPolicySetting(gpoLicense, @"\Property Pages", "Storage Quotas Property Page") == GroupPolicySettings.Enabled ||
                   GroupPolicy.CheckPolicySetting(gpoLicense, @"\Property Pages", "Storage Quotas Property Page") == GroupPolicySettings.NotConfigured;
        }

        /// <summary>
        /// Refreshes storage quotas control data
        /// </summary>
        public override void RefreshData()
        {
            // The two defaults loaders run first so their CheckedChanged handlers set Enabled on
            // the dependent checkboxes. The quota handlers read that Enabled state when deciding
            // whether to enable their number and unit fields.
            GetUseMailboxDatabaseDefaultsSetting();
            GetDeletedDefaultsRetentionSetting();
            GetRetainDeletedItemsSetting();
            GetWarningQuotaSetting();
            GetSendQuotaSetting();
            GetReceiveQuotaSetting();
            GetRulesQuotaSetting();
            GetDeletedStoreQuota();
            GetDeletedWarningQuota();
            checkBoxDefaultsSize.Focus();
            // The loaders set Checked and Text in code. After the first load this can reach
            // Changed, so the flag is cleared here; on the first load Changed returns early
            // because _isLoaded is still false.
            _isChanged = false;
            _isLoaded = true;
        }

        /// <summary>
        /// Applies changes from storage quotas control
        /// </summary>
        public override NotifyResult ApplyChanges()
        {
            if (!_isChanged)
                return NotifyResult.NoError;

            // Without an Id or a recipient type string there is nothing to address, so the call
            // reports success and changes nothing.
            if (string.IsNullOrEmpty(_exSheetObject.Id) || string.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString()))
                return NotifyResult.NoError;

            // The flag stays set on this path, so the user can fix the fields marked by
            // CheckCmdletParams and apply again.
            if (!CheckCmdletParams())
            {
                _ui.ShowMessage(null, Properties.Resources.MESSAGE_MISSING_PARAMS, EventSeverity.Warning);
                return NotifyResult.Invalid;
            }

            // The dirty flag is cleared before the cmdlet runs. If this run reports errors, it is
            // set again so a second Apply retries.
            _isChanged = false;

            var runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Storage Quotas", "Set-MailBox", _exSheetObject.ServerVersion);

            // Only these four RecipientTypeDetails values get the cmdlet. Any other type returns
            // NoError without running anything, and the dirty flag has already been cleared.
            if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.LinkedMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SharedMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox)
            {
                // Mailbox quota
                if (!_onlineConnection)
                {
                    // The defaults flags and the rules quota are sent only on non-online
                    // connections, which matches the controls disabled for online ones.
                    runningCmdlet.CmdletParameters["UseDatabaseQuotaDefaults"].CmdletParameterValue = checkBoxDefaultsSize.Checked;
                    runningCmdlet.CmdletParameters["UseDatabaseRetentionDefaults"].CmdletParameterValue = checkBoxDefaultsDeleted.Checked;
                    // The box holds digits only, so a text of 64 becomes 64 followed by the
                    // VALUE_KB resource text.
                    runningCmdlet.CmdletParameters["RulesQuota"].CmdletParameterValue = maskedTextBoxRules.Text + Properties.Resources.VALUE_KB;
                }

                // With database defaults on, the three mailbox quota parameters are left unset.
                if (!checkBoxDefaultsSize.Checked)
                {
                    // Change Warning
                    if (checkBoxWarning.Checked)
                    {
                        // The value is the number followed by the unit, so 500 and MB give 500MB.
                        // An unchecked box sends unlimited. A checked box with empty text cannot
                        // reach here, because CheckCmdletParams rejects that case.
                        if (maskedTextBoxWarning.Text != string.Empty)
                            runningCmdlet.CmdletParameters["IssueWarningQuota"].CmdletParameterValue = maskedTextBoxWarning.Text + comboBoxWarning.Text;
                    }
                    else
                        runningCmdlet.CmdletParameters["IssueWarningQuota"].CmdletParameterValue = "unlimited";
                    // Change Send
                    if (checkBoxSend.Checked)
                    {
                        if (maskedTextBoxSend.Text != string.Empty)
                            runningCmdlet.CmdletParameters["ProhibitSendQuota"].CmdletParameterValue = maskedTextBoxSend.Text + comboBoxSend.Text;
                    }
                    else
                        runningCmdlet.CmdletParameters["ProhibitSendQuota"].CmdletParameterValue = "unlimited";
                    // Change Send Receive
                    if (checkBoxSendReceive.Checked)
                    {
                        if (maskedTextBoxSendReceive.Text != string.Empty)
                            runningCmdlet.CmdletParameters["ProhibitSendReceiveQuota"].CmdletParameterValue = maskedTextBoxSendReceive.Text + comboBoxSendReceive.Text;
                    }
                    else
                        runningCmdlet.CmdletParameters["ProhibitSendReceiveQuota"].CmdletParameterValue = "unlimited";
                }
                // Deleted item retention
                if (!checkBoxDefaultsDeleted.Checked)
                {
                    if (maskedTextBoxRetention.Text != string.Empty)
                    {
                        // A value in days is passed through as typed. A unit that matches none of
                        // the three resource strings sets no retention parameter.
                        if (comboBoxRetention.Text == Properties.Resources.RETENTION_TEXT_DAYS)
                            runningCmdlet.CmdletParameters["RetainDeletedItemsFor"].CmdletParameterValue = maskedTextBoxRetention.Text;
                        else
                        {
                            int retentionDays;
                            if (comboBoxRetention.Text == Properties.Resources.RETENTION_TEXT_WEEKS)
                            {
                                // Weeks and months become days: 3 weeks gives 21, and 2 months
                                // gives 60, because a month counts as 30 days. If TryParse fails,
                                // retentionDays stays 0.
                                int.TryParse(maskedTextBoxRetention.Text, out retentionDays);
                                retentionDays = retentionDays * 7;
                                runningCmdlet.CmdletParameters["RetainDeletedItemsFor"].CmdletParameterValue = retentionDays.ToString(CultureInfo.CurrentCulture);
                            }
                            else if (comboBoxRetention.Text == Properties.Resources.RETENTION_TEXT_MONTHS)
                            {
                                int.TryParse(maskedTextBoxRetention.Text, out retentionDays);
                                retentionDays = retentionDays * 30;
                                runningCmdlet.CmdletParameters["RetainDeletedItemsFor"].CmdletParameterValue = retentionDays.ToString(CultureInfo.CurrentCulture);
                            }
                        }
                    }
                    // The recoverable items quotas and the backup flag are sent only off online
                    // connections and only when retention defaults are off.
                    if (!_onlineConnection)
                    {
                        // Change Deleted Item Warning
                        if (checkBoxDeletedWarning.Checked)
                        {
                            if (maskedTextBoxDeletedWarning.Text != string.Empty)
                                runningCmdlet.CmdletParameters["RecoverableItemsWarningQuota"].CmdletParameterValue = maskedTextBoxDeletedWarning.Text + comboBoxDeletedWarning.Text;
                        }
                        else
                            runningCmdlet.CmdletParameters["RecoverableItemsWarningQuota"].CmdletParameterValue = "unlimited";
                        // Change Deleted Item Store
                        if (checkBoxDeletedStore.Checked)
                        {
                            if (maskedTextBoxDeletedStore.Text != string.Empty)
                                runningCmdlet.CmdletParameters["RecoverableItemsQuota"].CmdletParameterValue = maskedTextBoxDeletedStore.Text + comboBoxDeletedStore.Text;
                        }
                        else
                            runningCmdlet.CmdletParameters["RecoverableItemsQuota"].CmdletParameterValue = "unlimited";
                        // Deleted item retention settings
                        runningCmdlet.CmdletParameters["RetainDeletedItemsUntilBackup"].CmdletParameterValue = checkBoxBackup.Checked;
                    }
                }
                RunCmdlet(runningCmdlet);
                // Any non-null error collection counts as failure. The dirty flag is set again so
                // that a second Apply retries.
                if (_exchangeConnection.GetErrors(null) != null)
                {
                    _isChanged = true;
                    return NotifyResult.Invalid;
                }
            }
            return NotifyResult.NoError;
        }

        /// <summary>
        /// Sets user iteraction
        /// </summary>
        /// <param name="userInteraction"></param>
        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }

        /// <summary>
        /// Shows the errors of the last cmdlet run
        /// </summary>
        private void PowershellExecutor_OnDataReady()
        {
            // The error lines are joined, each followed by a newline, and appended to the failure
            // message in one warning.
            if (_exchangeConnection.GetErrors(null) != null)
            {
                var strErrors = string.Empty;
                foreach (var strError in _exchangeConnection.GetErrors(null))
                    strErrors += strError + Environment.NewLine;
                _ui.ShowMessage(null, Properties.Resources.PROPERTY_SHEET_FAILED_APPLY + strErrors, EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Executes specified cmdlet
        /// </summary>
        /// <param name="runningCmdlet"></param>
        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                if (_exchangeConnection != null)
                {
                    // Progress is shown before the run. The finally block clears it on every path,
                    // including an exception or a null connection.
                    _ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText, true, 0, 0, true);
                    _exchangeConnection.RunCmdlet(runningCmdlet);
                    PowershellExecutor_OnDataReady();
                }
            }
            catch (SystemException ex)
            {
                // The exception is shown, not rethrown, so ApplyChanges still goes on to check the
                // connection errors.
                _ui.ShowException("PropertySheetStorageQuotas.RunCmdlet", ex, EventSeverity.Error);
            }
            finally
            {
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }

        #endregion

        #region FUNCTIONS

        /// <summary>
        /// Checks for cmdlet values before execution
        /// </summary>
        /// <returns></returns>
        private bool CheckCmdletParams()
        {
            // Check that the cmdlet values are not empty
            var valuesExists = true;
            // Each row marks or clears its own required icon, and no row stops the checks early.
            // Every faulty row is flagged in one pass, and marks from an earlier failed Apply
            // clear once the row is fixed.
            if (checkBoxWarning.Checked && (string.IsNullOrEmpty(maskedTextBoxWarning.Text) || string.IsNullOrEmpty(comboBoxWarning.Text)))
            {
                valuesExists = false;
                pictureBoxWarning.Visible = true;
            }
            else
                pictureBoxWarning.Visible = false;
            if (checkBoxSend.Checked && (string.IsNullOrEmpty(maskedTextBoxSend.Text) || string.IsNullOrEmpty(comboBoxSend.Text)))
            {
                valuesExists = false;
                pictureBoxSend.Visible = true;
            }
            else
                pictureBoxSend.Visible = false;
            if (checkBoxSendReceive.Checked && (string.IsNullOrEmpty(maskedTextBoxSendReceive.Text) || string.IsNullOrEmpty(comboBoxSendReceive.Text)))
            {
                valuesExists = false;
                pictureBoxSendReceive.Visible = true;
            }
            else
                pictureBoxSendReceive.Visible = false;
            // The rules value is checked whatever the other boxes say. For example 64 passes,
            // while 16 or 300 fail. The 000 mask allows at most three digits, so Convert.ToInt32
            // always fits.
            if (string.IsNullOrEmpty(maskedTextBoxRules.Text) || Convert.ToInt32(maskedTextBoxRules.Text) > 256 || Convert.ToInt32(maskedTextBoxRules.Text) < 32)
            {
                valuesExists = false;
                pictureBoxRules.Visible = true;
            }
            else
                pictureBoxRules.Visible = false;
            // The retention amount and its unit are required only when retention defaults are off.
            if (!checkBoxDefaultsDeleted.Checked && (string.IsNullOrEmpty(maskedTextBoxRetention.Text) || string.IsNullOrEmpty(comboBoxRetention.Text)))
            {
                valuesExists = false;
                pictureBoxRetention.Visible = true;
            }
            else
                pictureBoxRetention.Visible = false;
            if ((string.IsNullOrEmpty(maskedTextBoxDeletedWarning.Text) || string.IsNullOrEmpty(comboBoxDeletedWarning.Text)) && checkBoxDeletedWarning.Checked)
            {
                valuesExists = false;
                pictureBoxDeletedWarning.Visible = true;
            }
            else
                pictureBoxDeletedWarning.Visible = false;
            if (checkBoxDeletedStore.Checked && (string.IsNullOrEmpty(maskedTextBoxDeletedStore.Text) || string.IsNullOrEmpty(comboBoxDeletedStore.Text)))
            {
                valuesExists = false;
                pictureBoxDeletedStore.Visible = true;
            }
            else
                pictureBoxDeletedStore.Visible = false;

            return valuesExists;
        }

        /// <summary>
        /// Retrieves the "UseDatabaseQuotaDefaults" value and sets the control
        /// </summary>
        private void GetUseMailboxDatabaseDefaultsSetting()
        {
            // Get the settings from the mailbox
            var useMailboxDatabaseDefaults = _exSheetObject.GetProperty("UseDatabaseQuotaDefaults");
            // A missing property counts as using the defaults, and only the exact text True checks
            // the box.
            if (!string.IsNullOrEmpty(useMailboxDatabaseDefaults))
            {
                if (useMailboxDatabaseDefaults == "True")
                    checkBoxDefaultsSize.Checked = true;
                else
                    checkBoxDefaultsSize.Checked = false;
            }
            else
                checkBoxDefaultsSize.Checked = true;

            // On online connections the value is still shown, but the user cannot change it.
            if (_onlineConnection)
                checkBoxDefaultsSize.Enabled = false;
        }

        /// <summary>
        /// Retrieves thr "UseDatabaseRetentionDefaults" value and sets the control
        /// </summary>
        private void GetDeletedDefaultsRetentionSetting()
        {
            //Get the settings from the mailbox
            var databaseRetentionDefaults = _exSheetObject.GetProperty("UseDatabaseRetentionDefaults");
            var retainDeletedItemsBackup = _exSheetObject.GetProperty("RetainDeletedItemsUntilBackup");

            if (!string.IsNullOrEmpty(databaseRetentionDefaults))
            {
                // The backup flag is read only when the retention defaults property is present;
                // otherwise the box keeps its current state.
                checkBoxDefaultsDeleted.Checked = databaseRetentionDefaults == "True";
                checkBoxBackup.Checked = retainDeletedItemsBackup == "True";
            }
            else
                checkBoxDefaultsDeleted.Checked = true;

            if (_onlineConnection)
                checkBoxDefaultsDeleted.Enabled = false;
        }

        /// <summary>
        /// Retrieves the "RetainDeletedItemsFor" value and sets the control
        /// </summary>
        private void GetRetainDeletedItemsSetting()
        {
            var retainForDeletedItems = _exSheetObject.GetProperty("RetainDeletedItemsFor");
            if (!string.IsNullOrEmpty(retainForDeletedItems))
            {
                TimeSpan ts;
                // A value of 14.00:00:00 shows as 14. Hours are dropped, and a failed parse shows
                // 0. The unit is always reset to the first item, so the loaded value is read in
                // days.
                TimeSpan.TryParse(retainForDeletedItems, out ts);
                maskedTextBoxRetention.Text = ts.Days.ToString(CultureInfo.CurrentCulture);
                comboBoxRetention.SelectedIndex = 0;
            }
            else
                maskedTextBoxRetention.Text = string.Empty;
        }

        /// <summary>
        /// Retrieves the "IssueWarningQuota" value and sets the control
        /// </summary>
        private void GetWarningQuotaSetting()
        {
            var warningQuota = _exSheetObject.GetProperty("IssueWarningQuota");
            // An empty value or unlimited leaves the row unchecked.
            if (!string.IsNullOrEmpty(warningQuota) && warningQuota != "unlimited")
            {
                // Checking the box raises CheckBoxWarningCheckedChanged, which resets the unit to
                // the first item. The unit parsed below is written afterwards, so the loaded unit
                // wins.
                checkBoxWarning.Checked = true;
                // A value of the form 2 GB followed by more text gives 2 and GB. A value with no
                // space leaves the fields as they were, though the box stays checked.
                var chunks = warningQuota.Split(new [] { ' ' });
                if (chunks.Length > 1)
                {
                    maskedTextBoxWarning.Text = chunks[0];
                    comboBoxWarning.Text = chunks[1];
                }

            }
            else
                checkBoxWarning.Checked = false;
        }

        /// <summary>
        /// Retrieves the "ProhibitSendQuota" value and sets the control
        /// </summary>
        private void GetSendQuotaSetting()
        {
            var sendQuota = _exSheetObject.GetProperty("ProhibitSendQuota");
            // Loaded the same way as the warning quota. Checking the box first resets the unit,
            // and the parsed unit is then written over it.
            if (!string.IsNullOrEmpty(sendQuota) && sendQuota != "unlimited")
            {
                checkBoxSend.Checked = true;
                var chunks = sendQuota.Split(new [] { ' ' });
                if (chunks.Length > 1)
                {
                    maskedTextBoxSend.Text = chunks[0];
                    comboBoxSend.Text = chunks[1];
                }
            }
            else
                checkBoxSend.Checked = false;
        }

        /// <summary>
        /// Retrieves the "ProhibitSendReceiveQuota" value and sets the control
        /// </summary>
        private void GetReceiveQuotaSetting()
        {
            var receiveQuota = _exSheetObject.GetProperty("ProhibitSendReceiveQuota");
            // Loaded the same way as the warning quota, with the parsed unit written after the
            // handler resets it.
            if (!string.IsNullOrEmpty(receiveQuota) && receiveQuota != "unlimited")
            {
                checkBoxSendReceive.Checked = true;
                var chunks = receiveQuota.Split(new [] { ' ' });
                if (chunks.Length > 1)
                {
                    maskedTextBoxSendReceive.Text = chunks[0];
                    comboBoxSendReceive.Text = chunks[1];
                }
            }
            else
                checkBoxSendReceive.Checked = false;
        }

        /// <summary>
        /// Retrieves the "RulesQuota" value and sets the control
        /// </summary>
        private void GetRulesQuotaSetting()
        {
            var rulesQuota = _exSheetObject.GetProperty("RulesQuota");
            if (!string.IsNullOrEmpty(rulesQuota))
            {
                var chunks = rulesQuota.Split(new [] { ' ' });
                // Only the number is kept, because the rules box is always in KB. A value with no
                // space keeps the designer's 64.
                if (chunks.Length > 1)
                    maskedTextBoxRules.Text = chunks[0];
            }
            if (_onlineConnection)
                maskedTextBoxRules.Enabled = false;
        }

        /// <summary>
        /// Retrieves the "RecoverableItemsWarningQuota" value and sets the control
        /// </summary>
        private void GetDeletedWarningQuota()
        {
            var deletedWarningQuota = _exSheetObject.GetProperty("RecoverableItemsWarningQuota");
            // Same pattern for the recoverable items warning. Its handler enables the fields only
            // if the checkbox is enabled, which GetDeletedDefaultsRetentionSetting has set through
            // the defaults handler.
            if (!string.IsNullOrEmpty(deletedWarningQuota) && deletedWarningQuota != "unlimited")
            {
                checkBoxDeletedWarning.Checked = true;
                var chunks = deletedWarningQuota.Split(new [] { ' ' });
                if (chunks.Length > 1)
                {
                    maskedTextBoxDeletedWarning.Text = chunks[0];
                    comboBoxDeletedWarning.Text = chunks[1];
                }

            }
            else
                checkBoxDeletedWarning.Checked = false;
        }

        /// <summary>
        /// Retrieves the "RecoverableItemsQuota" value and sets the control
        /// </summary>
        private void GetDeletedStoreQuota()
        {
            var deletedStoreQuota = _exSheetObject.GetProperty("RecoverableItemsQuota");
            // Same pattern for the recoverable items quota.
            if (!string.IsNullOrEmpty(deletedStoreQuota) && deletedStoreQuota != "unlimited")
            {
                checkBoxDeletedStore.Checked = true;
                var chunks = deletedStoreQuota.Split(new [] { ' ' });
                if (chunks.Length > 1)
                {
                    maskedTextBoxDeletedStore.Text = chunks[0];
                    comboBoxDeletedStore.Text = chunks[1];
                }
            }
            else
                checkBoxDeletedStore.Checked = false;
        }

        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// Turning the defaults on disables the whole retention section and then clears the three
        /// sub-checkboxes. Their own handlers see them disabled and switch their fields off.
        /// </summary>
        private void CheckBoxDefaultsDeletedCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            labelDeletedSubTitle.Enabled = !checkBoxDefaultsDeleted.Checked;
            labelRetention.Enabled = !checkBoxDefaultsDeleted.Checked;
            maskedTextBoxRetention.Enabled = !checkBoxDefaultsDeleted.Checked;
            checkBoxDeletedWarning.Enabled = !checkBoxDefaultsDeleted.Checked && !_onlineConnection;
            checkBoxDeletedStore.Enabled = !checkBoxDefaultsDeleted.Checked && !_onlineConnection;
            // The retention unit goes back to the first item on every toggle, so a value entered
            // in weeks or months needs its unit picked again.
            comboBoxRetention.SelectedIndex = 0;
            comboBoxRetention.Enabled = !checkBoxDefaultsDeleted.Checked;
            checkBoxBackup.Enabled = !checkBoxDefaultsDeleted.Checked && !_onlineConnection;
            maskedTextBoxDeletedWarning.Enabled = !checkBoxDefaultsDeleted.Checked && checkBoxDeletedWarning.Checked && !_onlineConnection;
            comboBoxDeletedWarning.Enabled = !checkBoxDefaultsDeleted.Checked && checkBoxDeletedWarning.Checked && !_onlineConnection;
            comboBoxDeletedStore.Enabled = !checkBoxDefaultsDeleted.Checked && checkBoxDeletedStore.Checked && !_onlineConnection;
            maskedTextBoxDeletedStore.Enabled = !checkBoxDefaultsDeleted.Checked && checkBoxDeletedStore.Checked && !_onlineConnection;
            if (checkBoxDefaultsDeleted.Checked)
            {
                checkBoxBackup.Checked = false;
                checkBoxDeletedWarning.Checked = false;
                checkBoxDeletedStore.Checked = false;
            }
        }

        private void CheckBoxSendReceiveCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            // Requiring Enabled as well means a box that is unchecked while disabled leaves its
            // fields off. The unit resets to the first item on each toggle.
            maskedTextBoxSendReceive.Enabled = checkBoxSendReceive.Checked && checkBoxSendReceive.Enabled;
            comboBoxSendReceive.SelectedIndex = 0;
            comboBoxSendReceive.Enabled = checkBoxSendReceive.Checked && checkBoxSendReceive.Enabled;
        }

        private void CheckBoxSendCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            maskedTextBoxSend.Enabled = checkBoxSend.Checked && checkBoxSend.Enabled;
            comboBoxSend.SelectedIndex = 0;
            comboBoxSend.Enabled = checkBoxSend.Checked && checkBoxSend.Enabled;
        }

        private void CheckBoxWarningCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            maskedTextBoxWarning.Enabled = (checkBoxWarning.Checked && checkBoxWarning.Enabled);
            comboBoxWarning.SelectedIndex = 0;
            comboBoxWarning.Enabled = (checkBoxWarning.Checked && checkBoxWarning.Enabled);
        }

        /// <summary>
        /// Enabled is set on the three quota checkboxes before they are cleared below, so their
        /// cascaded handlers find them disabled and turn their fields off.
        /// </summary>
        private void CheckBoxDefaultsSizeCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            labelEmailSubTitleSize.Enabled = !checkBoxDefaultsSize.Checked;
            checkBoxWarning.Enabled = !checkBoxDefaultsSize.Checked;
            checkBoxSend.Enabled = !checkBoxDefaultsSize.Checked;
            checkBoxSendReceive.Enabled = !checkBoxDefaultsSize.Checked;
            maskedTextBoxWarning.Enabled = !checkBoxDefaultsSize.Checked && checkBoxWarning.Checked;
            comboBoxWarning.Enabled = !checkBoxDefaultsSize.Checked && checkBoxWarning.Checked;
            maskedTextBoxSend.Enabled = !checkBoxDefaultsSize.Checked && checkBoxSend.Checked;
            comboBoxSend.Enabled = !checkBoxDefaultsSize.Checked && checkBoxSend.Checked;
            maskedTextBoxSendReceive.Enabled = !checkBoxDefaultsSize.Checked && checkBoxSendReceive.Checked;
            comboBoxSendReceive.Enabled = !checkBoxDefaultsSize.Checked && checkBoxSendReceive.Checked;
            if (checkBoxDefaultsSize.Checked)
            {
                checkBoxWarning.Checked = false;
                checkBoxSend.Checked = false;
                checkBoxSendReceive.Checked = false;
            }
        }

        private void CheckBoxDeletedWarningCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            // Same rule as the mailbox quota rows. The checkbox is disabled on online connections,
            // so the fields stay off there.
            maskedTextBoxDeletedWarning.Enabled = checkBoxDeletedWarning.Checked && checkBoxDeletedWarning.Enabled;
            comboBoxDeletedWarning.SelectedIndex = 0;
            comboBoxDeletedWarning.Enabled = (checkBoxDeletedWarning.Checked && checkBoxDeletedWarning.Enabled);
        }

        private void CheckBoxDeletedStoreCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            maskedTextBoxDeletedStore.Enabled = checkBoxDeletedStore.Checked && checkBoxDeletedStore.Enabled;
            comboBoxDeletedStore.SelectedIndex = 0;
            comboBoxDeletedStore.Enabled = checkBoxDeletedStore.Checked && checkBoxDeletedStore.Enabled;
        }

        private void ControlsAllSomethingChanged(object sender, EventArgs e)
        {
            Changed();
        }

        private void MaskedTextBoxRulesTextChanged(object sender, EventArgs e)
        {
            Changed();
        }

        private void MaskedTextBoxRetentionTextChanged(object sender, EventArgs e)
        {
            Changed();
        }

        /// <summary>
        /// Events before the first load or without a parent page are ignored. Otherwise both this
        /// page and the parent page are marked dirty.
        /// </summary>
        private void Changed()
        {
            if (!_isLoaded) return;
            if (_parent == null) return;
            _isChanged = true;
            _parent.Dirty = true;
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _ui.ShowHelp("PropertySheetStorageQuotas.htm");
            // Marking the event handled keeps it from reaching the parent controls, so only this
            // page's help topic opens.
            hlpevent.Handled = true;
        }

        #endregion
    }
}
