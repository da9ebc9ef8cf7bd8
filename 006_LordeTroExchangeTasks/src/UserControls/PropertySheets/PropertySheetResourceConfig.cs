/*
 * Backs a property page that shows and edits the resource capacity of a single room or equipment
 * mailbox. Initialize accepts the selection and keeps the object, connection and UI; RefreshData
 * then reads the stored capacity into the masked text box, and user edits flag the page and the
 * parent page dirty. ApplyChanges turns the box's text into a Set-MailBox command, runs it through
 * RunCmdlet, and shows any connection errors to the user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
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
    public partial class PropertySheetResource : SheetControl, IPropertySheetControl
    {
        private IExchangeObject   _exSheetObject;
        private IExchangeConnection _exchangeConnection;
        private IUserInteraction _ui;

        /// <summary>
        /// _isLoaded stays false until the first RefreshData ends, so text set while loading does
        /// not mark the parent dirty.
        /// </summary>
        private bool _isLoaded, _isChanged;
        private IPropertyPage _parent;

        public PropertySheetResource()
        {
            InitializeComponent();
        }

        public override string DisplayName
        {
            get { return Resources.PROPSHEET_TITLE_RESOURCE; }
        }

        #region IPropertySheetControl Members

        /// <summary>
        /// Returns true only for exactly one selected room or equipment mailbox, when the license
        /// check passes and the group policy setting is not configured or is enabled.
        /// </summary>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects,IPropertyPage parent, IExchangeTasksHost exchangeTasksHost,IExchangeConnection exchangeConnection)
        {
            if (selectedObjects == null || selectedObjects.Count() != 1)
                return false;
            if (!exchangeTasksHost.LicenseManager.ValidateLicense("", true))
                return false;
            _parent = parent;
            _ui = exchangeTasksHost.Ui;

            _exSheetObject = selectedObjects.First();
            _exchangeConnection = exchangeConnection;
            _isChanged = false;

            if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox)
            {
                var licensedFeature = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);
                // Removing the handler before adding it keeps repeated Initialize calls from
                // subscribing it more than once.
                HelpRequested -= OnHelpRequested;
                HelpRequested += OnHelpRequested;

                return GroupPolicy.CheckPolicySetting(licensedFeature, @"\Property Pages", "Resource Management Property Page") == GroupPolicySettings.NotConfigured ||
                GroupPolicy.CheckPolicySetting(licensedFeature, @"\Property Pages", "Resource Management Property Page") == GroupPolicySettings.Enabled;
            }

            return false;
        }

        /// <summary>
        /// Setting the box's text raises TextChanged and sets _isChanged, so the flag is cleared
        /// after loading; _isLoaded is set last for the same reason.
        /// </summary>
        public override void RefreshData()
        {
            GetCurrentCapacity();
            maskedTextBoxCapacity.Focus();
            _isChanged = false;
            _isLoaded = true;
        }

        public override NotifyResult ApplyChanges()
        {
            if (!_isChanged)
                return NotifyResult.NoError;

            if (string.IsNullOrEmpty(_exSheetObject.Id) || string.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString()))
                return NotifyResult.NoError;      //if object name or type is null or empty then do nothing.

            // The flag is cleared before the command runs. A failed save sets it again and is
            // reported as Invalid, so the next apply retries.
            _isChanged = false;
            var setCapacityCmdlet = new CmdletCommand(_exSheetObject.Id, "Set Capacity", "Set-MailBox",
                _exSheetObject.ServerVersion);

            if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox)
            {
                // An empty box sends null rather than an empty string. The mask limits input to
                // ASCII digits, at most five of them.
                setCapacityCmdlet.CmdletParameters["ResourceCapacity"].CmdletParameterValue = 
                    string.IsNullOrEmpty(maskedTextBoxCapacity.Text) ? (object)null : maskedTextBoxCapacity.Text;
                RunCmdlet(setCapacityCmdlet);
                // Errors on the connection after the run count as failure, whether they came from
                // the command or were reported by PowershellExecutor_OnDataReady.
                if (_exchangeConnection.GetErrors() != null)
                {
                    _isChanged = true;
                    return NotifyResult.Invalid;
                }
            }

            return  NotifyResult.NoError;
        }
        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }

        #endregion

        private void PowershellExecutor_OnDataReady()
        {
            if (_exchangeConnection.GetErrors(null) != null)
            {
                var strErrors = string.Empty;
                // Each error is followed by a newline, so errors "a" and "b" give "a\nb\n" after
                // the failure text.
                foreach (var error in _exchangeConnection.GetErrors(null))
                {
                    strErrors = strErrors + error + Environment.NewLine;
                };

                _ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + strErrors, EventSeverity.Error, false);
            }
        }

        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                // With no connection nothing runs, but the finally block still hides the progress
                // display.
                if (_exchangeConnection != null)
                {
                    _ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText, true, 0, 0, true);
                    _exchangeConnection.RunCmdlet(runningCmdlet,true,null);
                    PowershellExecutor_OnDataReady();
                }
            }
            catch (SystemException ex)
            {
                _ui.ShowException("PropertySheetResourceConfig.RunCmdlet", ex, EventSeverity.Critical);
            }
            finally
            {
                // The last argument false hides the progress display; the other arguments are
                // fixed placeholder text.
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }

        private void GetCurrentCapacity()
        {
            var resourceCapacity = _exSheetObject.GetProperty("ResourceCapacity");
            // A missing or empty property leaves the box empty.
            maskedTextBoxCapacity.Text = !string.IsNullOrEmpty(resourceCapacity) ? resourceCapacity : string.Empty;
        }

        private void TextBoxCapacityTextChanged(object sender, EventArgs e)
        {
            _isChanged = true;
            Changed();
        }

        private void Changed()
        {
            // Edits before the first load finishes, or with no parent page, do not mark the parent
            // dirty.
            if (!_isLoaded)
                return;
            if (_parent != null)
            {
                _isChanged = true;
                _parent.Dirty = true;
            }
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _ui.ShowHelp("PropertySheetResource.htm");
            // Marking the event handled keeps it from passing to parent controls.
            hlpevent.Handled = true;
        }
    }
}
