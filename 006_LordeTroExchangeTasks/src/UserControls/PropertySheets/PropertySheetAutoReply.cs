/*
 * Shows and edits one mailbox's auto-reply settings through the Exchange cmdlets
 * Get-MailboxAutoReplyConfiguration and Set-MailboxAutoReplyConfiguration. Initialize must run
 * first: it rejects unsuitable selections and builds both cmdlet commands, keyed by the mailbox's
 * distinguished name. RefreshData runs the get command and fills the controls. The control change
 * handlers set isDirty, and Changed passes that on to the parent page. ApplyChanges sends the set
 * command only when something was edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    public partial class PropertySheetAutoReply : SheetControl, IPropertySheetControl
    {
        private IExchangeObject _exSheetObject;
        /// <summary>
        /// Distinguished name passed as Identity to both cmdlets; an empty value makes Initialize
        /// reject the page.
        /// </summary>
        private string userDn;
        private string objectId;
        private IExchangeConnection _exchangeConnection;
        /// <summary>
        /// Both commands are built once in Initialize and reused on every refresh and apply, so
        /// RefreshData and ApplyChanges fail on null if Initialize returned early.
        /// </summary>
        private CmdletCommand runningCmdletSetAutoReply;
        private CmdletCommand runningCmdletGetAutoReply;
        private bool isDirty;
        /// <summary>
        /// Stays false until the first RefreshData finishes, so change events raised while the
        /// controls are first filled never mark the parent dirty.
        /// </summary>
        private bool _isLoaded;
        private IUserInteraction _ui;
        private IPropertyPage _parent;
		public PropertySheetAutoReply()
        {
            InitializeComponent();
        }

        public override string DisplayName
        {
            get { return Resources.PROPSHEET_TITLE_AUTOREPLY; }
        }
        /// <summary>
        /// Returns false, which keeps the page from showing, on the first failed check: not exactly
        /// one selected object, license, recipient type, empty distinguished name, then server
        /// version.
        /// </summary>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {

            //only if one mailbox is selected proceed
            if (selectedObjects == null || selectedObjects.Count() != 1)
                return false;

            //get local reference to EX mailbox objects ex_SheetObject
            _exSheetObject = selectedObjects.First();

            //validate the license
            if (!exchangeTasksHost.LicenseManager.ValidateLicense(string.Empty, true))
            {
                return false;                    
            }

            if (_exSheetObject.RecipientDisplayType != RecipientType.UserMailbox)
            { return false; }

            _exchangeConnection = exchangeConnection;

            //Get reliable unique identifier
            userDn = _exSheetObject.GetProperty("DistinguishedName") ?? string.Empty;

            objectId = _exSheetObject.Id;


            //Get a reference to who is calling us
            _parent = parent;

            //Get a refrence to user interface
            _ui = exchangeTasksHost.Ui;

            //if the distinguished name is empty exit.
            if (userDn == string.Empty)
                return false;

            if (selectedObjects.First().ServerVersion < ExchangeVersions.ExchangeServer2010Sp1)
                return false;//stop load when right click on exchange 2007 mailboxes.

            // Both commands get the same object id and the configured Exchange version; only their
            // parameter values differ later.
            runningCmdletSetAutoReply =
                 new CmdletCommand(objectId,
                             "Set-MailboxAutoReplyConfiguration",
                             "Set-MailboxAutoReplyConfiguration",
                             Settings.Default.ExchangeVersion);

            runningCmdletGetAutoReply = new CmdletCommand(objectId,
                                        "Get-MailboxAutoReplyConfiguration",
                                        "Get-MailboxAutoReplyConfiguration",
                                        Settings.Default.ExchangeVersion);

            //mark as -Identity the distinguished name
            runningCmdletSetAutoReply.CmdletParameters["Identity"].CmdletParameterValue = userDn;
            runningCmdletGetAutoReply.CmdletParameters["Identity"].CmdletParameterValue = userDn;

                    
            //validate license to stay on the page.
            var canModifyGroupPolicy = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);


            // Removing the handler before adding it keeps repeated Initialize calls from attaching
            // it twice, which would open help twice.
            HelpRequested -= OnHelpRequested;
            HelpRequested += OnHelpRequested;

            // The page is shown only when the policy is Enabled or NotConfigured; any other policy
            // result hides it.
            return GroupPolicy.CheckPolicySetting(canModifyGroupPolicy,
                "\\Property Pages", "Auto Reply Property Page") == GroupPolicySettings.Enabled ||
            GroupPolicy.CheckPolicySetting(canModifyGroupPolicy,
                "\\Property Pages", "Auto Reply Property Page") == GroupPolicySettings.NotConfigured;

        }

        public override void RefreshData()
        {
            // Filling the controls raises their change handlers, which set isDirty; clearing it
            // afterwards stops a plain load from counting as an edit.
            GetMailboxAutoReply();

            //mark as clean
            isDirty = false;
            _isLoaded = true;

        }

        public override NotifyResult ApplyChanges()
        {

            // No edits means no cmdlet run at all, so an untouched page never writes to the
            // mailbox.
            if (!isDirty) return NotifyResult.NoError;

            SetObjectMailboxAutoReply();
            // SetObjectMailboxAutoReply has already shown the errors of a failed run.
            if (_exchangeConnection.GetErrors() != null)
                return NotifyResult.Invalid;

            return NotifyResult.NoError;
        }
        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }

        /// <summary>
        /// Every parameter is first reset to a default so values from an earlier apply do not carry
        /// over. For example, Disabled sends empty messages, StartTime DateTime.MinValue and
        /// EndTime DateTime.MaxValue.
        /// </summary>
        private void SetObjectMailboxAutoReply()
        {
            runningCmdletSetAutoReply.CmdletParameters["AutoReplyState"].CmdletParameterValue = comboBoxAutoReplyState.Text;
            runningCmdletSetAutoReply.CmdletParameters["InternalMessage"].CmdletParameterValue = "";
            runningCmdletSetAutoReply.CmdletParameters["ExternalMessage"].CmdletParameterValue = "";
            runningCmdletSetAutoReply.CmdletParameters["StartTime"].CmdletParameterValue = DateTime.MinValue;
            runningCmdletSetAutoReply.CmdletParameters["EndTime"].CmdletParameterValue = DateTime.MaxValue;
           


            // Any text other than Enabled or Scheduled keeps the defaults set above.
            switch (comboBoxAutoReplyState.Text)
            {
                case "Enabled":
                    runningCmdletSetAutoReply.CmdletParameters["InternalMessage"].CmdletParameterValue = textBoxObjectIntAutoreply.Text;
                    runningCmdletSetAutoReply.CmdletParameters["ExternalMessage"].CmdletParameterValue = textBoxObjectExtAutoreply.Text;
                    runningCmdletSetAutoReply.CmdletParameters["StartTime"].CmdletParameterValue = DateTime.MinValue;
                    runningCmdletSetAutoReply.CmdletParameters["EndTime"].CmdletParameterValue = DateTime.MaxValue;
                    break;

                case "Scheduled":
                    // The pickers hold local times; converting them to UTC here sends an absolute
                    // window to the cmdlet.
                    runningCmdletSetAutoReply.CmdletParameters["StartTime"].CmdletParameterValue = dateTimePickerStartDate.Value.ToUniversalTime();
                    runningCmdletSetAutoReply.CmdletParameters["EndTime"].CmdletParameterValue = dateTimePickerEndDate.Value.ToUniversalTime();
                    runningCmdletSetAutoReply.CmdletParameters["InternalMessage"].CmdletParameterValue = textBoxObjectIntAutoreply.Text;
                    runningCmdletSetAutoReply.CmdletParameters["ExternalMessage"].CmdletParameterValue = textBoxObjectExtAutoreply.Text;
                    break;

                case "Disabled":
                    break;
            }


            _exchangeConnection.RunCmdlet(runningCmdletSetAutoReply, true);

            // Each error goes on its own line after the failure text. ApplyChanges reads GetErrors
            // again to decide its result.
            if (_exchangeConnection.GetErrors() != null)
            {
                string errors = "";
                foreach (string error in _exchangeConnection.GetErrors())
                {
                    errors = errors + error + Environment.NewLine;
                }

                _ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + errors, EventSeverity.Error);
                return;
            }

         
        }

        /// <summary>
        /// Enables the controls to match the selected state. Messages can be edited when Enabled or
        /// Scheduled, dates only when Scheduled. Disabled and any unrecognised text disable all
        /// four controls.
        /// </summary>
        private void updateFormField()
        {
            switch (comboBoxAutoReplyState.Text)
            {
                case "Enabled":
                    dateTimePickerStartDate.Enabled = false;
                    dateTimePickerEndDate.Enabled = false;
                    textBoxObjectIntAutoreply.Enabled = true;
                    textBoxObjectExtAutoreply.Enabled = true;
                    break;

                case "Scheduled":
                    dateTimePickerStartDate.Enabled = true;
                    dateTimePickerEndDate.Enabled = true;
                    textBoxObjectIntAutoreply.Enabled = true;
                    textBoxObjectExtAutoreply.Enabled = true;
                    break;

                case "Disabled":
                default:
                    dateTimePickerStartDate.Enabled = false;
                    dateTimePickerEndDate.Enabled = false;
                    textBoxObjectIntAutoreply.Enabled = false;
                    textBoxObjectExtAutoreply.Enabled = false;
                    break;
            }

            
        }

         /// <summary>
         /// Only the first result row is used. Its fields are written into the controls as strings,
         /// which sets the combo box and parses the picker text.
         /// </summary>
         private void GetMailboxAutoReply()
        {
            try
            {
                _ui.ShowProgress(runningCmdletGetAutoReply.ActionName, runningCmdletGetAutoReply.CmdletName,
                    runningCmdletGetAutoReply.CmdletText, true, 50, 0, true);

                var results = _exchangeConnection.RunCmdlet(runningCmdletGetAutoReply, true);

                // On errors the controls keep their previous values. The field update below still
                // runs, so the enabled state follows whatever state the combo box already shows.
                if (_exchangeConnection.GetErrors() != null)
                {
                    string errors = "";
                    foreach (string error in _exchangeConnection.GetErrors())
                    {
                        errors = errors + error + Environment.NewLine;
                    }

                    _ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + errors, EventSeverity.Error);
                }
                else if (results != null && results.Any())
                {
                    comboBoxAutoReplyState.Text = results.First()["AutoReplyState"];
                    dateTimePickerStartDate.Text = results.First()["StartTime"];
                    dateTimePickerEndDate.Text = results.First()["EndTime"];
                    textBoxObjectIntAutoreply.Text = results.First()["InternalMessage"];
                    textBoxObjectExtAutoreply.Text = results.First()["ExternalMessage"];
                }

            }

            finally

            {
                // Runs even if the cmdlet throws, so the progress display opened above is always
                // reset. After a throw, updateFormField below is skipped.
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
                
            }

            updateFormField();
        }

        /// <summary>
        /// Passes the dirty flag on to the parent only after loading, and only while isDirty is
        /// set.
        /// </summary>
        private void Changed()
        {
            if (!_isLoaded) return;
            if (_parent != null && isDirty)
            {
                _parent.Dirty = true;
            }

        }

        /// <summary>
        /// A state change also enables or disables the date and message controls before the parent
        /// is marked dirty.
        /// </summary>
        private void comboBoxAutoReplyState_SelectedIndexChanged(object sender, EventArgs e)
        {

            isDirty = true;
            updateFormField();
            Changed();
        }

        private void dateTimePickerStartDate_ValueChanged(object sender, EventArgs e)
        {
            isDirty = true;
            Changed();
        }

        private void dateTimePickerEndDate_ValueChanged(object sender, EventArgs e)
        {
            isDirty = true;
            Changed();
        }

        private void richTextBoxObjectMailtip_TextChanged(object sender, EventArgs e)
        {
            isDirty = true;
            Changed();
        }

        private void textBoxObjectIntAutoreply_TextChanged(object sender, EventArgs e)
        {
            isDirty = true;
            Changed();
        }

        private void textBoxObjectExtAutoreply_TextChanged(object sender, EventArgs e)
        {
            isDirty = true;
            Changed();
        }

        /// <summary>
        /// Setting Handled stops the help request from going on to default processing after the
        /// page's own help topic is shown.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _ui.ShowHelp("PropertySheetAutoReply.htm");
            hlpevent.Handled = true;
        }
	}
}
