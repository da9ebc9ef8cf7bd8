/*
 * Shows and edits the records-management settings of one mailbox: a retention policy, a managed
 * folder mailbox policy, and a retention hold with optional start and end dates. Initialize
 * decides whether the page appears and stores the parent page, UI and connection. RefreshData then
 * copies the object's properties into the controls and sets which controls are enabled. Each edit
 * goes through Changed, which marks the page dirty only after RefreshData has set _isLoaded.
 * ApplyChanges builds Set-MailBox commands from the control state and runs them through RunCmdlet,
 * which shows progress and reports the connection's errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Forms.Forms;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    public partial class PropertySheetMRM : SheetControl, IPropertySheetControl
    {
        /// <summary>
        /// The single selected object, set in Initialize; every read and every command in this
        /// class uses its Id, type and properties.
        /// </summary>
        private IExchangeObject _exSheetObject;
        private IUserInteraction _ui;
        private IExchangeConnection _exchangeConnection;
        /// <summary>
        /// Stays false until the first RefreshData finishes, so CheckedChanged events raised while
        /// stored values are copied into the controls do not mark the page dirty.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Result of the GPO license check, passed to every GroupPolicy.CheckPolicySetting call in
        /// this class.
        /// </summary>
        private bool _isGpoLicensed;
        /// <summary>
        /// Set by Changed and cleared by RefreshData and by a successful ApplyChanges; while it is
        /// false, ApplyChanges sends nothing.
        /// </summary>
        private bool _isChanged;
        private IPropertyPage _parent;

        /// <summary>
        /// True for Online and both DirSync connection types; in that case the managed folder
        /// controls stay disabled and their parameters are removed from the command.
        /// </summary>
        private bool _onlineConnection;

        public PropertySheetMRM()
        {
            InitializeComponent();
        }

        public override string DisplayName
        {
            get { return Resources.PROPSHEET_TITLE_MRM; }
        }

        /// <summary>
        /// Returning false hides the page. The checks run in order: exactly one selected object,
        /// the base license, then the recipient's type and state, and finally the page's group
        /// policy setting.
        /// </summary>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {
            if (selectedObjects == null || selectedObjects.Count() != 1)
            {
                return false;
            }

            if (!exchangeTasksHost.LicenseManager.ValidateLicense(string.Empty, true))
            {
                return false;
            }

            _parent = parent;
            _ui = exchangeTasksHost.Ui;
            _exSheetObject = selectedObjects.First();
            _exchangeConnection = exchangeConnection;
            // Online and the two DirSync schema types are all treated as online connections.
            _onlineConnection = _exchangeConnection.ConnectionType == ConnectionType.Online || _exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema || _exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema;

            _isGpoLicensed = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);

            if (_onlineConnection)
            {
                checkBoxManagedFolders.Enabled = false;
            }


            if (_exSheetObject.RecipientDisplayType == RecipientType.UserMailbox)
            {
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.DisabledUser)
                {
                    return false;
                }
                if (_exSheetObject.IsLegacyExchange)
                {
                    return false;
                }
                // Removing the handler before adding it keeps a single subscription if Initialize
                // runs more than once on the same control.
                HelpRequested -= OnHelpRequested;
                HelpRequested += OnHelpRequested;
                // The page is shown only when the setting is Enabled or NotConfigured; any other
                // result hides it.
                return GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\Property Pages", "Messaging Records Management Property Page") == GroupPolicySettings.Enabled || GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\Property Pages", "Messaging Records Management Property Page") == GroupPolicySettings.NotConfigured;
            }
            // Any recipient type other than UserMailbox hides the page.
            return false;
        }

        public override void RefreshData()
        {
            // The loaders run first because their checkbox assignments fire the CheckedChanged
            // handlers, which enable labels and buttons; the enable rules below then override
            // those states.
            GetMailboxPolicySetting();
            GetRetentionStartDateSetting();
            GetRetentionEndDateSetting();

            // For servers older than 2007 the retention controls are disabled, but the block below
            // still re-enables them when the mailbox has no archive.
            if (_exSheetObject.ServerVersion < ExchangeVersions.ExchangeServer2007)
            {
                checkBoxRetentionPolicy.Enabled = false;
                buttonRetentionBrowse.Enabled = false;
            }

            if (!_exSheetObject.IsArchiveEnabled)
            {
                // Without an archive, each checkbox and its browse button are enabled only when
                // the group policy setting is Enabled or NotConfigured; the managed folder pair
                // also needs a non-online connection.
                buttonRetentionBrowse.Enabled = checkBoxRetentionPolicy.Enabled = GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General", "Configure Retention Policy") == GroupPolicySettings.Enabled || GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General", "Configure Retention Policy") == GroupPolicySettings.NotConfigured;
                buttonManagedFoldersBrowse.Enabled = checkBoxManagedFolders.Enabled = !_onlineConnection && (GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General", "Configure Managed Folder Policy") == GroupPolicySettings.Enabled || GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General", "Configure Managed Folder Policy") == GroupPolicySettings.NotConfigured);
            }

            checkBoxManagedFolders.Focus();
            // The flag is reset here because loading values can fire handlers that call Changed.
            _isChanged = false;
            _isLoaded = true;
        }

        public override NotifyResult ApplyChanges()
        {
            // Nothing is sent when the page has no edits, or when the object lacks an Id or a
            // recipient type string; both cases report NoError.
            if (!_isChanged)
            {
                return NotifyResult.NoError;
            }
            if ((string.IsNullOrEmpty(_exSheetObject.Id)) ||
                (string.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString())))
            {
                _isChanged = false;
                return NotifyResult.NoError;
            }

            // The main command is filled in below and runs only for the four mailbox types checked
            // next.
            var runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Messaging Records Management", "Set-MailBox", _exSheetObject.ServerVersion);

            // For other recipient types no command runs, and the flag is cleared as if the changes
            // had been applied.
            if ((_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox) ||
                (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SharedMailbox) ||
                (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.TeamMailbox) ||
                (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox))
            {
                // When the hold is checked, a separate Set-MailBox that carries only
                // RetentionHoldEnabled runs before the main command.
                if (checkBoxRetentionHoldEnabled.Checked)
                {
                    var runningRetentionHold = new CmdletCommand(_exSheetObject.Id, "Messaging Records Management", "Set-MailBox", _exSheetObject.ServerVersion);
                    runningRetentionHold.CmdletParameters["RetentionHoldEnabled"].CmdletParameterValue = checkBoxRetentionHoldEnabled.Checked;
                    // CmdletCommand.RemoveParameter is a marker value. Any
                    // parameter set to it is left out of the command, which is different from
                    // null, because null is sent as an explicit clear.
                    runningRetentionHold.CmdletParameters["StartDateForRetentionHold"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningRetentionHold.CmdletParameters["EndDateForRetentionHold"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningRetentionHold.CmdletParameters["RetentionPolicy"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningRetentionHold.CmdletParameters["ManagedFolderMailboxPolicy"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningRetentionHold.CmdletParameters["ManagedFolderMailboxPolicyAllowed"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    RunCmdlet(runningRetentionHold);
                }

                // With an archive enabled, the two policy parameters are not assigned here.
                if (!_exSheetObject.IsArchiveEnabled)
                {
                    if (checkBoxRetentionPolicy.Enabled)
                    {
                        // An enabled checkbox sends the label's text, and an empty label sends
                        // null. Unchecking the box empties the label, so that case also sends
                        // null.
                        runningCmdlet.CmdletParameters["RetentionPolicy"].CmdletParameterValue = !string.IsNullOrEmpty(labelRetentionPolicy.Text) ? labelRetentionPolicy.Text : null;
                    }
                    else if (GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General", "Configure Retention Policy") == GroupPolicySettings.NotConfigured)
                    {
                        runningCmdlet.CmdletParameters["RetentionPolicy"].CmdletParameterValue = null;
                    }
                    else
                    {
                        runningCmdlet.CmdletParameters["RetentionPolicy"].CmdletParameterValue = labelRetentionPolicy.Tag != null && !string.IsNullOrEmpty(labelRetentionPolicy.Tag.ToString()) ? labelRetentionPolicy.Tag.ToString() : null;
                    }

                    if (checkBoxManagedFolders.Enabled)
                    {
                        runningCmdlet.CmdletParameters["ManagedFolderMailboxPolicy"].CmdletParameterValue = !string.IsNullOrEmpty(labelManagedFoldersPolicy.Text) ? labelManagedFoldersPolicy.Text : null;
                    }
                    else if (GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General", "Configure Managed Folder Policy") == GroupPolicySettings.NotConfigured)
                    {
                        runningCmdlet.CmdletParameters["ManagedFolderMailboxPolicy"].CmdletParameterValue = null;
                    }
                    else
                    {
                        runningCmdlet.CmdletParameters["ManagedFolderMailboxPolicy"].CmdletParameterValue = labelManagedFoldersPolicy.Tag != null && !string.IsNullOrEmpty(labelManagedFoldersPolicy.Tag.ToString()) ? labelManagedFoldersPolicy.Tag.ToString() : null;
                    }
                }

                // Online connections remove both managed folder parameters, overriding whatever
                // was assigned above.
                if (_onlineConnection)
                {
                    runningCmdlet.CmdletParameters["ManagedFolderMailboxPolicyAllowed"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ManagedFolderMailboxPolicy"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                }

                // Dates are sent in UTC, converted from the pickers' local values. For example,
                // with the hold on, the start date checked and the end date unchecked, the start
                // parameter gets the UTC time and the end parameter gets null.
                runningCmdlet.CmdletParameters["RetentionHoldEnabled"].CmdletParameterValue = checkBoxRetentionHoldEnabled.Checked;
                if (checkBoxRetentionHoldEnabled.Checked)
                {
                    if (checkBoxStartDate.Checked)
                    {
                        runningCmdlet.CmdletParameters["StartDateForRetentionHold"].CmdletParameterValue = dateTimePickerStartDate.Value.ToUniversalTime();
                    }
                    else
                    {
                        runningCmdlet.CmdletParameters["StartDateForRetentionHold"].CmdletParameterValue = null;
                    }

                    if (checkBoxEndDate.Checked)
                    {
                        runningCmdlet.CmdletParameters["EndDateForRetentionHold"].CmdletParameterValue = dateTimePickerEndDate.Value.ToUniversalTime(); ;
                    }
                    else
                    {
                        runningCmdlet.CmdletParameters["EndDateForRetentionHold"].CmdletParameterValue = null;
                    }
                }
                else
                {
                    runningCmdlet.CmdletParameters["StartDateForRetentionHold"].CmdletParameterValue = null;
                    runningCmdlet.CmdletParameters["EndDateForRetentionHold"].CmdletParameterValue = null;
                }
                RunCmdlet(runningCmdlet);
                // Any error list from the connection returns Invalid and leaves _isChanged true,
                // so the next apply sends the command again.
                if (_exchangeConnection.GetErrors() != null)
                {
                    return NotifyResult.Invalid;
                }
            }
            _isChanged = false;
            return NotifyResult.NoError;
        }

        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }

        private void PowershellExecutor_OnDataReady()
        {
            // Joins the errors, one per line, into a single warning after the failure text;
            // RunCmdlet calls this after each command it runs.
            if (_exchangeConnection.GetErrors() != null)
            {
                var errorOutput = string.Empty;
                foreach (var error in _exchangeConnection.GetErrors())
                {
                    errorOutput += error + Environment.NewLine;
                }

                _ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + errorOutput, EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Shows progress, runs the command when a connection exists, then reports errors. A
        /// SystemException is shown to the user instead of being thrown, and the finally block
        /// resets the progress display whether or not the command failed.
        /// </summary>
        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                _ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText, true, 0, 0, true);
                if (_exchangeConnection != null)
                {
                    _exchangeConnection.RunCmdlet(runningCmdlet, true);
                    PowershellExecutor_OnDataReady();
                }
            }
            catch (SystemException ex)
            {
                _ui.ShowException("PropertySheetMrm.RunCmdlet", ex, EventSeverity.Error);
            }
            finally
            {
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }

        /// <summary>
        /// The retention and managed folder checkboxes exclude each other: checking one unchecks
        /// the other, and that box's handler then empties its label.
        /// </summary>
        private void CheckBoxRetentionPolicyCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            labelRetentionPolicy.Enabled = checkBoxRetentionPolicy.Checked;
            buttonRetentionBrowse.Enabled = checkBoxRetentionPolicy.Checked;
            if (checkBoxRetentionPolicy.Checked)
            {
                checkBoxManagedFolders.Checked = false;
            }
            else
            {
                labelRetentionPolicy.Text = string.Empty;
            }
        }

        private void ButtonRetentionBrowseClick(object sender, EventArgs e)
        {
            // The button stays disabled while the search dialog is open. A null result, such as a
            // cancelled search, leaves the label and the dirty state unchanged.
            buttonRetentionBrowse.Enabled = false;
            IObjectSearcher objectSearcher = _exchangeConnection.GetSearcherRetentionPolicies();
            IObjectSearchResult objectSearchResult = ObjectSearchForm.GetObject(this, objectSearcher, true);
            if (objectSearchResult != null)
            {
                string displayName = objectSearchResult.DisplayName;

                labelRetentionPolicy.Text = displayName;
                Changed();
            }
            buttonRetentionBrowse.Enabled = true;
        }

        private void CheckBoxManagedFoldersCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            labelManagedFoldersPolicy.Enabled = checkBoxManagedFolders.Checked;
            buttonManagedFoldersBrowse.Enabled = checkBoxManagedFolders.Checked;
            if (checkBoxManagedFolders.Checked)
            {
                checkBoxRetentionPolicy.Checked = false;
            }
            else
            {
                labelManagedFoldersPolicy.Text = string.Empty;
            }
        }

        private void ButtonManagedFoldersBrowseClick(object sender, EventArgs e)
        {
            buttonManagedFoldersBrowse.Enabled = false;
            // Managed folder policies are found with a searcher built from the cmdlet name, while
            // retention policies use a dedicated searcher.
            IObjectSearcher objectSearcher = _exchangeConnection.GetSearcherByCommand("Get-ManagedFolderMailboxPolicy");
            IObjectSearchResult objectSearchResult = ObjectSearchForm.GetObject(this, objectSearcher, true);
            if (objectSearchResult != null)
            {
                string displayName = objectSearchResult.DisplayName;

                labelManagedFoldersPolicy.Text = displayName;
                Changed();
            }
            buttonManagedFoldersBrowse.Enabled = true;
        }

        private void CheckBoxRetentionHoldEnabledCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            checkBoxStartDate.Enabled = checkBoxRetentionHoldEnabled.Checked;
            checkBoxEndDate.Enabled = checkBoxRetentionHoldEnabled.Checked;

            // Unchecking the hold also unchecks both date checkboxes, and their handlers then
            // disable the date pickers.
            if (!checkBoxRetentionHoldEnabled.Checked)
            {
                checkBoxStartDate.Checked = checkBoxRetentionHoldEnabled.Checked;
                checkBoxEndDate.Checked = checkBoxRetentionHoldEnabled.Checked;
            }
        }

        private void CheckBoxStartDateCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            dateTimePickerStartDate.Enabled = checkBoxStartDate.Checked;
        }

        private void CheckBoxEndDateCheckedChanged(object sender, EventArgs e)
        {
            Changed();
            dateTimePickerEndDate.Enabled = checkBoxEndDate.Checked;
        }

        /// <summary>
        /// Copies both policy names into the labels and derives the checkbox states from them. A
        /// Label given a null Text reads back as an empty string, so a missing property leaves its
        /// checkbox unchecked.
        /// </summary>
        private void GetMailboxPolicySetting()
        {
            var policyValue = _exSheetObject.GetProperty("RetentionPolicy");
            var managedFoldersValue = _exSheetObject.GetProperty("ManagedFolderMailboxPolicy");

            if (!string.IsNullOrEmpty(policyValue))
            {
                // Keeps only the text after the last backslash, so "a\b\P" becomes "P". A
                // backslash at index 0 leaves the value unchanged.
                int index = policyValue.LastIndexOf("\\");
                if (index > 0)
                {
                    policyValue = policyValue.Substring(index + 1, policyValue.Length - index - 1);
                }
            }

            labelRetentionPolicy.Text = policyValue;
            labelManagedFoldersPolicy.Text = managedFoldersValue;
            // These assignments fire the handlers. If both policies have values, checking managed
            // folders afterwards unchecks retention and clears its label, so only the managed
            // folder policy remains shown.
            checkBoxRetentionPolicy.Checked = labelRetentionPolicy.Text != string.Empty;
            checkBoxManagedFolders.Checked = labelManagedFoldersPolicy.Text != string.Empty;

            // The default archive policies are shown as the checkbox text instead of in the label.
            // If an archive exists, all policy controls are locked. If not, the managed folder
            // label is emptied and the retention label keeps the default policy for apply.
            if ((policyValue == Resources.MRM_POLICY_DEFAULT_ARCHIVE) ||
                (policyValue == Resources.MRM_POLICY_DEFAULT_ARCHIVE_RETENTION))
            {
                checkBoxRetentionPolicy.Checked = true;
                checkBoxRetentionPolicy.Text = policyValue;

                if (_exSheetObject.IsArchiveEnabled)
                {
                    checkBoxRetentionPolicy.Enabled = false;
                    buttonRetentionBrowse.Enabled = false;
                    checkBoxManagedFolders.Enabled = false;
                    buttonManagedFoldersBrowse.Enabled = false;
                }
                else
                {
                    checkBoxManagedFolders.Checked = false;
                    labelRetentionPolicy.Text = policyValue;
                    labelManagedFoldersPolicy.Text = string.Empty;
                }
            }

        }

        private void GetRetentionStartDateSetting()
        {
            // A non-empty start date turns on the hold and the start checkbox. If the text cannot
            // be parsed, the picker keeps its current value but both boxes stay checked. An empty
            // value unchecks only the start box and leaves the hold unchanged.
            var startDateValue = _exSheetObject.GetProperty("StartDateForRetentionHold");
            if (!string.IsNullOrEmpty(startDateValue))
            {
                checkBoxRetentionHoldEnabled.Checked = true;
                checkBoxStartDate.Checked = true;

                try
                {
                    dateTimePickerStartDate.Value = DateTime.Parse(startDateValue);
                }
                catch (FormatException)
                {
                }
            }
            else
            {
                checkBoxStartDate.Checked = false;
            }
        }

        private void GetRetentionEndDateSetting()
        {
            // Follows the same rules as the start date, applied to the end date controls.
            var endDateValue = _exSheetObject.GetProperty("EndDateForRetentionHold");
            if (!string.IsNullOrEmpty(endDateValue))
            {
                checkBoxRetentionHoldEnabled.Checked = true;
                checkBoxEndDate.Checked = true;

                try
                {
                    dateTimePickerEndDate.Value = DateTime.Parse(endDateValue);
                }
                catch (FormatException)
                {
                }
            }
            else
            {
                checkBoxEndDate.Checked = false;
            }
        }

        /// <summary>
        /// Both date pickers share this handler, so any date edit marks the page dirty.
        /// </summary>
        private void DateTimePickerAllValueChanged(object sender, EventArgs e)
        {
            Changed();
        }

        private void Changed()
        {
            // Edits are ignored until loading finishes, and also when there is no parent page to
            // mark dirty.
            if (!_isLoaded) { return; }
            if (_parent != null)
            {
                _isChanged = true;
                _parent.Dirty = true;
            }
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _ui.ShowHelp("PropertySheetMRM.htm");
            // Marking the event handled keeps the help request from reaching parent controls.
            hlpevent.Handled = true;
        }
    }
}
