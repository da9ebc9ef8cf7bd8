/*
 * Shows general Exchange details for one selected recipient and lets the user edit its alias,
 * simple display name, address-list visibility and calendar repair flag. Initialize decides
 * whether the sheet applies and stores the object, connection, UI and parent page. RefreshData
 * then fills the labels and inputs. Edit handlers mark the sheet dirty through Changed, and
 * ApplyChanges sends the edits in one Set- cmdlet chosen by the recipient's type details. Both
 * RefreshData and ApplyChanges go through RunCmdlet, which reports failure through the shared
 * _runFailed flag. Initialize must run before RefreshData or ApplyChanges, because those read
 * _exObject and _exchangeConnection without null checks.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

#endregion

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    public partial class PropertySheetGeneral : SheetControl, IPropertySheetControl
    {
        /// <summary>
        /// The recipient shown on this sheet, taken from the single selected object in Initialize
        /// and read by every later step.
        /// </summary>
        private IExchangeObject _exObject;
        private IExchangeConnection _exchangeConnection;
        private IUserInteraction _ui;
        /// <summary>
        /// Stays false until the first RefreshData finishes, so Changed ignores the checkbox events
        /// raised while the controls are first filled.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Set by Changed and cleared after a load or a successful apply; ApplyChanges does nothing
        /// while it is false.
        /// </summary>
        private bool _isChanged;
        private IPropertyPage _parent;
        /// <summary>
        /// Cleared at the start of each RunCmdlet and set when the cmdlet throws or the connection
        /// reports errors; ApplyChanges reads it right after the call.
        /// </summary>
        private bool _runFailed;

        public PropertySheetGeneral()
        {
            InitializeComponent();
        }

        public override string DisplayName
        {
            get { return Properties.Resources.PROPSHEET_TITLE_GENERAL; }
        }

        /// <summary>
        /// Returns true only when exactly one object is selected, the license is valid, the display
        /// type is in the list below, the object is not the system attendant mailbox and the group
        /// policy allows the page. Some fields are assigned before the later checks, so they can be
        /// set even when this returns false.
        /// </summary>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects,
            IPropertyPage parent,
            IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)

        {
            // Any multi-selection, an empty selection or a null selection means the sheet is not
            // offered.
            if (selectedObjects == null || selectedObjects.Count() != 1)
                return false;

            //if license not valid, return false
            if (!exchangeTasksHost.LicenseManager.ValidateLicense(string.Empty, true))
                return false;


            _parent = parent;
            _ui = exchangeTasksHost.Ui;
            _exObject = selectedObjects.First();
            _exchangeConnection = exchangeConnection;
            labelRecipientTypeValue.Text = _exObject.RecipientDisplayType.ToRecipientTypeString();

            // On DirSync connections the alias and address-list checkboxes are hidden, and
            // ApplyChanges sends RemoveParameter for the same two cmdlet parameters.
            if (_exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema ||
                _exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema)
            {
                checkBoxAlias.Visible = false;
                checkBoxGAL.Visible = false;
            }

            if (_exObject.RecipientDisplayType == RecipientType.UserMailbox ||
                _exObject.RecipientDisplayType == RecipientType.MailUser ||
                _exObject.RecipientDisplayType == RecipientType.MailContact ||
                _exObject.RecipientDisplayType == RecipientType.MailNonUniversalGroup ||
                _exObject.RecipientDisplayType == RecipientType.DynamicDistributionGroup ||
                _exObject.RecipientDisplayType == RecipientType.DynamicDistributionGroup)
            {
                if (_exObject.RecipientTypeDetails ==
                    RecipientTypeDetails.SystemAttendantMailbox) //exclude system attendant mailbox
                    return false;

                // The result of the "GPO" license check is passed to the policy lookup below.
                var enterpriseLicense = exchangeTasksHost.LicenseManager.ValidateLicense("GPO",
                    true);

                // Register our Help event handler:
                HelpRequested -= OnHelpRequested;
                // Removing the handler before adding it keeps a single subscription if Initialize
                // runs again on the same control.
                HelpRequested += OnHelpRequested;
                // The page is shown when the setting is Enabled or NotConfigured; any other
                // setting hides it.
                if (GroupPolicy.CheckPolicySetting(enterpriseLicense, "\\Property Pages",
                    "Exchange General Property Page") == GroupPolicySettings.Enabled ||
                    GroupPolicy.CheckPolicySetting(enterpriseLicense, "\\Property Pages",
                        "Exchange General Property Page") == GroupPolicySettings.NotConfigured)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Fills the sheet synchronously. Mailbox statistics go to the labels through RunCmdlet and
        /// PowershellExecutor_OnDataReady, and the other values are read from the object's
        /// properties. The wait label is visible only while this runs.
        /// </summary>
        public override void RefreshData()
        {
            labelWait.Visible = true;
            labelWait.Select();

            if (_exObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
                _exObject.RecipientTypeDetails == RecipientTypeDetails.SharedMailbox ||
                _exObject.RecipientTypeDetails == RecipientTypeDetails.LinkedMailbox ||
                _exObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox)
            {
                // Legacy Exchange objects skip the statistics cmdlet, so the statistic labels keep
                // "N/A" or their earlier values.
                if (_exObject.IsLegacyExchange == false)
                {
                    var mailstat =
                        new CmdletCommand(_exObject.Id, "Get-MailBoxStatistics", "Get-MailBoxStatistics",
                            _exObject.ServerVersion);
                    RunCmdlet(mailstat);
                }
            }

            checkBoxGAL.Checked = _exObject.IsHiddenFromGal;

            GetExchangeAlias();
            GetSimpleDisplayName();
            // Only the exact string "True" ticks the box; null or any other value leaves it
            // unchecked.
            checkBoxCalendarRepair.Checked = _exObject.GetProperty("CalendarRepairDisabled") == "True";

            // Unticking fires the edit handlers, which disable both text boxes again, so the
            // loaded values are read-only until the user ticks a box.
            checkBoxAlias.Checked = false;
            checkBoxSimpleDisplayName.Checked = false;

            labelWait.Visible = false;
            // On later refreshes _isLoaded is already true, so the checkbox updates above call
            // Changed. This line then clears the flag those calls set.
            _isChanged = false;
            _isLoaded = true;
        }


        /// <summary>
        /// Returns NoError without work when nothing changed. It returns Invalid when the object
        /// lacks an id or type, when the user declines a required upgrade, or when the cmdlet
        /// fails; otherwise it returns NoError and resets the edit state.
        /// </summary>
        public override NotifyResult ApplyChanges()
        {
            if (!_isChanged)
                return NotifyResult.NoError;
            if (string.IsNullOrEmpty(_exObject.Id) || string.IsNullOrEmpty(_exObject.RecipientDisplayType.ToRecipientTypeString()))
                return NotifyResult.Invalid;
            Logger.Instance.WriteToLogFile("ForceUpgrade " + _exObject.RecipientDisplayType + " " + _exObject.ServerVersion, EventSeverity.Debug);
            // Mail contacts and non-universal groups on servers older than Exchange 2010 need the
            // user's consent. "Yes" sets ForceUpgrade on the object itself, so the question is not
            // asked again for it. "No" aborts before any cmdlet runs.
            if (!_exObject.ForceUpgrade)
            {
                if (_exObject.RecipientDisplayType == RecipientType.MailContact || 
                    _exObject.RecipientDisplayType == RecipientType.MailNonUniversalGroup ||
                    string.IsNullOrEmpty(_exObject.RecipientDisplayType.ToRecipientTypeString()))
                    //mail contacts and mail group, value is null for many objects, so check null as well
                {
                    if (_exObject.ServerVersion < ExchangeVersions.ExchangeServer2010)
                    {
                        var message = string.Format(Properties.Resources.MESSAGE_FORCE_UPGRADE, _exObject.ExObjectName);
                         if (_ui.GetYesNo(null, message, EventSeverity.Warning))
                            _exObject.ForceUpgrade = true;
                        else
                            return NotifyResult.Invalid;
                    }
                }
            }


            // The first matching branch picks the cmdlet. A legacy object reaches
            // Set-DistributionGroup only if no earlier type matched. If nothing matches, cmdlet
            // stays null, nothing is sent, and the method still clears the flags and returns
            // NoError.
            CmdletCommand cmdlet = null;
            if (_exObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
                _exObject.RecipientTypeDetails == RecipientTypeDetails.SharedMailbox ||
                _exObject.RecipientTypeDetails == RecipientTypeDetails.LinkedMailbox ||
                _exObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox)
            {

                cmdlet = new CmdletCommand(_exObject.Id, "Change Alias and Simple Display Name", "Set-MailBox",
                    _exObject.ServerVersion);

                // Only the Set-MailBox branch sends the calendar repair flag, so that checkbox has
                // no effect for other recipient types.
                cmdlet.CmdletParameters["CalendarRepairDisabled"].CmdletParameterValue = checkBoxCalendarRepair.Checked;

            }
            else if (_exObject.RecipientTypeDetails == RecipientTypeDetails.RemoteRoomMailbox ||
                     _exObject.RecipientTypeDetails == RecipientTypeDetails.RemoteSharedMailbox ||
                     _exObject.RecipientTypeDetails == RecipientTypeDetails.RemoteUserMailbox)
            {
                cmdlet = new CmdletCommand(_exObject.Id, "Change Alias and Simple Display Name", "Set-RemoteMailbox",
                    _exObject.ServerVersion);

            }
            else if (_exObject.RecipientTypeDetails == RecipientTypeDetails.MailUser)
            {
                cmdlet = new CmdletCommand(_exObject.Id, "Change Alias and Simple Display Name", "Set-MailUser",
                    _exObject.ServerVersion);

            }
            else if (_exObject.RecipientTypeDetails == RecipientTypeDetails.MailContact)
            {
                cmdlet = new CmdletCommand(_exObject.Id, "Change Alias and Simple Display Name", "Set-MailContact",
                    _exObject.ServerVersion);

            }
            else if (_exObject.RecipientTypeDetails == RecipientTypeDetails.MailUniversalDistributionGroup ||
                     _exObject.RecipientTypeDetails == RecipientTypeDetails.MailUniversalSecurityGroup ||
                     _exObject.IsLegacyExchange)
            {
                cmdlet = new CmdletCommand(_exObject.Id, "Change Alias and Simple Display Name",
                    "Set-DistributionGroup", _exObject.ServerVersion);
            }
            else if (_exObject.RecipientTypeDetails == RecipientTypeDetails.DynamicDistributionGroup)
            {
                cmdlet = new CmdletCommand(_exObject.Id, "Change Alias and Simple Display Name", "Set-DynamicDistributionGroup",
                   _exObject.ServerVersion);
            }

            if (cmdlet != null)
            {
                if (_exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema ||
                    _exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema)
                {
                    // These parameters are set to RemoveParameter instead of the hidden controls'
                    // values.
                    cmdlet.CmdletParameters["HiddenFromAddressListsEnabled"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    cmdlet.CmdletParameters["Alias"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                }
                else
                {
                    // The alias box's current text is sent whether or not checkBoxAlias is ticked;
                    // if untouched, it holds the alias loaded in RefreshData.
                    cmdlet.CmdletParameters["HiddenFromAddressListsEnabled"].CmdletParameterValue = checkBoxGAL.Checked;
                    cmdlet.CmdletParameters["Alias"].CmdletParameterValue = textBoxAliasValue.Text;
                }

                // SimpleDisplayName is set only when the chosen cmdlet has that key, while the
                // keys above are indexed directly.
                if (cmdlet.CmdletParameters.ContainsKey("SimpleDisplayName"))
                    cmdlet.CmdletParameters["SimpleDisplayName"].CmdletParameterValue = textBoxSimpleDisplayName.Text;

                // Set either by the prompt above or by an earlier apply on the same object.
                if (_exObject.ForceUpgrade)
                {
                    cmdlet.CmdletParameters["ForceUpgrade"].CmdletParameterValue = true;
                }

                RunCmdlet(cmdlet);
                // On failure the method returns before _isChanged is cleared, so the next apply
                // tries again.
                if (_runFailed)
                    return NotifyResult.Invalid;
            }

            checkBoxAlias.Checked = false;
            checkBoxSimpleDisplayName.Checked = false;
            _isChanged = false;
            return NotifyResult.NoError;
        }

        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }

        /// <summary>
        /// A non-null error collection from the connection counts as failure: each message is
        /// joined with a newline into one warning. Otherwise each returned item overwrites the
        /// labels, so with several items the last one wins, and a missing property shows "Unknown".
        /// </summary>
        private void PowershellExecutor_OnDataReady(IEnumerable<PsObj> data)
        {
            if (_exchangeConnection.GetErrors() != null)
            {
                string outputMessage = "";
                foreach (string o in _exchangeConnection.GetErrors())
                {
                    outputMessage = outputMessage + o + Environment.NewLine;
                }
                _ui.ShowMessage(null, Properties.Resources.PROPERTY_SHEET_FAILED_APPLY + outputMessage,
                    EventSeverity.Warning, false);
                _runFailed = true;
                return;
            }
            foreach (var item in data)
            {
                labelLastLogonValue.Text = item["LastLoggedOnUserAccount"] ?? "Unknown";
                labelTotalItemsValue.Text = item["ItemCount"] ?? "Unknown";
                labelSizeValue.Text = item["TotalItemSize"] ?? "Unknown";
                labelServerValue.Text = item["ServerName"] ?? "Unknown";
                labelDatabaseValue.Text = item["DatabaseName"] ?? "Unknown";
            }
        }

        /// <summary>
        /// Shows progress, runs the cmdlet on the connection and hands the returned data to
        /// PowershellExecutor_OnDataReady. A SystemException is shown to the user and marks the run
        /// as failed. The finally block always clears the progress display.
        /// </summary>
        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            _runFailed = false;

            try
            {
                // With no connection nothing runs and _runFailed stays false, so callers see
                // success.
                if (_exchangeConnection != null)
                {
                    _ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText,
                        true, 20, 0, true);
                    var data = _exchangeConnection.RunCmdlet(runningCmdlet, true);
                    PowershellExecutor_OnDataReady(data);
                }
            }
            catch (SystemException ex)
            {
                _ui.ShowException("PropertySheetGeneral.RunCmdlet", ex, EventSeverity.Error);
                _runFailed = true;
            }
            finally
            {
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }

        /// <summary>
        /// An empty alias leaves the text box unchanged rather than clearing it.
        /// </summary>
        private void GetExchangeAlias()
        {
            string alias = _exObject.GetProperty("Alias");
            if (string.IsNullOrEmpty(alias))
                return;
            textBoxAliasValue.Text = alias;
            textBoxAliasValue.Enabled = false;
        }

        /// <summary>
        /// For remote mailbox types the checkbox is disabled, so the user cannot enable the text
        /// box. ApplyChanges still sends its text when the cmdlet accepts SimpleDisplayName.
        /// </summary>
        private void GetSimpleDisplayName()
        {
            if (_exObject.RecipientTypeDetails == RecipientTypeDetails.RemoteRoomMailbox ||
                _exObject.RecipientTypeDetails == RecipientTypeDetails.RemoteSharedMailbox ||
                _exObject.RecipientTypeDetails == RecipientTypeDetails.RemoteUserMailbox)
            {
                checkBoxSimpleDisplayName.Enabled = false;
            }

            string simpleDisplayName = _exObject.GetProperty("SimpleDisplayName");
            // Like the alias, an empty value leaves whatever text the box already held.
            if (string.IsNullOrEmpty(simpleDisplayName))
                return;
            textBoxSimpleDisplayName.Text = simpleDisplayName;
            textBoxSimpleDisplayName.Enabled = false;
        }


        /// <summary>
        /// Ticking enables the alias box and marks the sheet changed; unticking disables it but
        /// also counts as a change.
        /// </summary>
        private void CheckBoxAliasCheckedChanged(object sender, EventArgs e)
        {
            textBoxAliasValue.Enabled = checkBoxAlias.Checked;
            Changed();
        }

        private void CheckBoxGalCheckedChanged(object sender, EventArgs e)
        {
            Changed();
        }

        private void CheckBoxSimpleDisplayNameCheckedChanged(object sender, EventArgs e)
        {
            textBoxSimpleDisplayName.Enabled = checkBoxSimpleDisplayName.Checked;
            Changed();
        }

        /// <summary>
        /// Typing in the alias box does not call Changed; the sheet becomes dirty only through
        /// ticking checkBoxAlias, which is also what enables the box.
        /// </summary>
        private void TextBoxAliasValueTextChanged(object sender, EventArgs e)
        {
        }

        private void CheckBoxCalendarCheckedChanged(object sender, EventArgs e)
        {
            Changed();
        }

        /// <summary>
        /// Changes count only after the first load and when a parent page exists. In that case the
        /// local flag and the parent's Dirty flag are set together, which tells the page there is
        /// something to apply.
        /// </summary>
        private void Changed()
        {
            if (!_isLoaded)
                return;
            if (_parent != null)
            {
                _isChanged = true;
                _parent.Dirty = true;
            }
        }

        /// <summary>
        /// Marking the event handled stops it from reaching parent controls after the help page is
        /// opened.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _ui.ShowHelp("PropertySheetGeneral.htm");
            hlpevent.Handled = true;
        }
    }
}
