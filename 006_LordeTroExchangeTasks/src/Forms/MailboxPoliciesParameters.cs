/*
 * Shows a modal dialog in which the user picks one mailbox policy by name, and returns that name.
 * GetMailboxPolicy stores the object, command and connection, then fills the label from
 * currentPolicy or, when that is null or empty, from the object's own policy property. Browse
 * searches through the connection with the stored command and copies the chosen object's
 * DisplayName into the label. OK closes the dialog only after CheckCmdletParams passes, and any
 * other close returns currentPolicy unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LordeTro.Forms.Forms;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.ExchangeTasks.Interfaces;

namespace LordeTro.ExchangeTasks.Forms
{
    /// <summary>
    /// Dialog to enter parameters for commands that require input
    /// </summary>
    public sealed partial class MailboxPoliciesParameters : Form
    {
        /// <summary>
        /// Object whose ActiveSync or OWA policy GetCurrentPolicy reads when no current policy is
        /// passed in.
        /// </summary>
        private IExchangeObject _runningObject;
        private readonly IUserInteraction _ui;
        private string _getCommand;
        private IExchangeConnection _exchangeConnection;

        #region Constructor

        private MailboxPoliciesParameters(IUserInteraction userInteraction)
        {
            Icon = LordeTro.Forms.Properties.Resources.LordeTroIcon;
            InitializeComponent();
            _ui = userInteraction;

            Text = Properties.Resources.PARAMETERS_POLICY_NAME;
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Returns the label text when the dialog ends with OK, otherwise currentPolicy as passed,
        /// which may be null even when the label showed a policy read from the object.
        /// </summary>
        public static string GetMailboxPolicy(IWin32Window sender, IUserInteraction userInteraction, IExchangeObject runningObject, string policyType, string getCommand, bool showCheckbox, string currentPolicy, IExchangeConnection exchangeConnection)
        {
            using (var paramWindow = new MailboxPoliciesParameters(userInteraction))
            {
                paramWindow._runningObject = runningObject;
                paramWindow._getCommand = getCommand;
                paramWindow._exchangeConnection = exchangeConnection;

                // With the checkbox visible, the label and Browse stay disabled until the box is
                // checked; without it they are enabled at once and a policy is required.
                if (showCheckbox)
                {
                    paramWindow.checkBoxPolicy.Visible = true;
                }
                else
                {
                    paramWindow.checkBoxPolicy.Visible = false;
                    paramWindow.labelPolicy.Enabled = true;
                    paramWindow.buttonPolicyBrowse.Enabled = true;
                }

                if (!string.IsNullOrEmpty(currentPolicy))
                {
                    paramWindow.labelPolicy.Text = currentPolicy;
                }
                else
                {
                    // Runs after _runningObject is set above, because the policy is read from that
                    // object.
                    paramWindow.GetCurrentPolicy(policyType);
                }

                paramWindow.Text = policyType;

                return paramWindow.ShowDialog(sender) == DialogResult.OK
                    ? paramWindow.labelPolicy.Text
                    : currentPolicy;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Check parameters
        /// </summary>
        /// <returns></returns>
        private bool CheckCmdletParams()
        {
            // Only a hidden checkbox makes a name required: an empty label then fails and shows
            // the required marker, while with the checkbox visible any text, even empty, passes.
            var result = true;
            if (!checkBoxPolicy.Visible)
            {
                if (string.IsNullOrEmpty(labelPolicy.Text))
                {
                    pictureBoxPolicy.Visible = true;
                    result = false;
                }
                else
                {
                    pictureBoxPolicy.Visible = false;
                }
            }
            else
            {
                pictureBoxPolicy.Visible = false;
            }

            return result;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            if (CheckCmdletParams())
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                _ui.ShowMessage(null, Properties.Resources.MESSAGE_MISSING_PARAMS, EventSeverity.Warning, false);
                // Resetting to None keeps the modal dialog open so the user can correct the input.
                DialogResult = DialogResult.None;
            }
        }

        private void ButtonPolicyBrowseClick(object sender, EventArgs e)
        {
            // Browse is disabled while the search form is shown and re-enabled once it returns; a
            // null result leaves the label as it was.
            buttonPolicyBrowse.Enabled = false;
            var getCmdlet = _exchangeConnection.GetSearcherByCommand(_getCommand);
            var selectedObject = ObjectSearchForm.GetObject(this, getCmdlet, true, null);
            if (selectedObject != null)
            {
                labelPolicy.Text = selectedObject.DisplayName;
            }
            buttonPolicyBrowse.Enabled = true;
        }

        /// <summary>
        /// Each toggle clears the label, so checking starts empty, and unchecking then pressing OK
        /// returns an empty name rather than currentPolicy.
        /// </summary>
        private void CheckBoxPolicyCheckedChanged(object sender, EventArgs e)
        {
            labelPolicy.Enabled = checkBoxPolicy.Checked;
            buttonPolicyBrowse.Enabled = checkBoxPolicy.Checked;
            labelPolicy.Text = string.Empty;
        }

        private void GetCurrentPolicy(string policyType)
        {
            // Matches policyType against the resource strings; for any other type the label keeps
            // its default empty text.
            if (policyType == Properties.Resources.FEATURES_ACTIVESYNC_POLICY)
            {
                labelPolicy.Text = _runningObject.GetProperty("ActiveSyncMailboxPolicy");
            }
            else if(policyType == Properties.Resources.FEATURES_OWA_POLICY)
            {
                labelPolicy.Text = _runningObject.GetProperty("OwaMailboxPolicy");
            }
        }

        private void MailboxPoliciesParametersFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing via a DialogResult set in code reports CloseReason.None (Mono reports
            // UserClosing and keeps the result set). Every other close, such as the window X or a
            // shutdown, is treated as Cancel.
            if (e.CloseReason != CloseReason.None && DialogResult == DialogResult.None)
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        #endregion
    }
}
