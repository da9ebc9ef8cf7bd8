/*
 * Implements the property page that edits a dynamic distribution group's membership filter: which
 * attribute conditions apply, which recipient types are included, and which container is searched.
 * The constructor builds one template condition per list row. RefreshData parses the object's
 * RecipientFilter into chosen conditions held in _ruleDynamic and into the recipient-type
 * controls, then marks the page loaded so later edits flag the parent dirty. ApplyChanges turns
 * _ruleDynamic and the controls into a Set-DynamicDistributionGroup command. If any value holds a
 * wildcard, it sends one RecipientFilter and removes the Conditional and IncludedRecipients
 * parameters; otherwise it sends those parameters. The preview button applies first, reloads the
 * object, and lists matching recipients with Get-Recipient.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeTro.Forms.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models;
using LordeTro.ExchangeTasks.Models.RulesWizard;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    /// <summary>
    /// Page for one dynamic distribution group. The expected call order is constructor, Initialize,
    /// RefreshData, user edits, then ApplyChanges or the preview button.
    /// </summary>
    public class PropertySheetFilterAndConditions : SheetControl, IPropertySheetControl
    {
        #region Constants and Fields

        /// <summary>
        /// The single selected object. Its Id and ServerVersion address every cmdlet, and
        /// ButtonPreviewClick swaps in the refreshed copy after applying.
        /// </summary>
        IExchangeObject _exSheetObject;
        /// <summary>
        /// Runs the cmdlets, supplies their error lines through GetErrors, and builds the searchers
        /// used by Browse and Preview.
        /// </summary>
        IExchangeConnection _exchangeConnection;
        private Button buttonPreview;
        private PictureBox pictureBoxGroupFilter;
        private CheckBox checkBoxGroups;
        private CheckBox checkBoxContacts;
        private CheckBox checkBoxResources;
        private CheckBox checkBoxUsersEmails;
        private CheckBox checkBoxUsersMailboxes;
        private RadioButton radioButtonSpecificRecipientTypes;
        private RadioButton radioButtonAllRecipientTypes;
        private Button buttonOUBrowse;
        private Label labelFilterContainer;
        private Label labelFilterContainerSelection;
        private ListView listViewConditions;
        private ColumnHeader columnHeaderRule;
        private Label labelStep2;
        private Label labelStep1;
        private Panel panelRule;
        /// <summary>
        /// Set by Initialize or SetUi. Used for progress, messages, help and confirmations.
        /// </summary>
        IUserInteraction _ui;
        /// <summary>
        /// Stays false until RefreshData ends, so Changed ignores the control updates made while
        /// loading.
        /// </summary>
        bool _isLoaded;
        /// <summary>
        /// ApplyChanges does nothing while this is false. The radio-button handler sets it directly
        /// without checking _isLoaded, which is why RefreshData clears it at the end.
        /// </summary>
        bool _isChanged;
        private Panel panelPrecanned;
        internal static bool IsChanged;
        /// <summary>
        /// True when the object's recipientFilterType property is "Precanned". GetDlQueryFilter
        /// then reads IncludedRecipients instead of parsing RecipientFilter.
        /// </summary>
        private bool _isPrecannedFilterType;
        /// <summary>
        /// Host page. Changed sets its Dirty flag, and Preview asks it to reload the object's
        /// properties.
        /// </summary>
        private IPropertyPage _parent;

        /// <summary>
        /// Renders the chosen conditions of _ruleDynamic into panelRule and is refreshed after
        /// every row check change.
        /// </summary>
        private DynamicGroupRuleViewDetails _ruleViewDetails;
        /// <summary>
        /// Template conditions, one per list row in a fixed order. RefreshData addresses rows by
        /// index 0 to 17, so that order must match the template order.
        /// </summary>
        private DynamicGroupRule _ruleMaster;
        /// <summary>
        /// The conditions the user has actually chosen. GetParseFilter and
        /// ListViewConditionsItemCheck fill it, and GetCmdletParam and CheckCmdletParams read it.
        /// </summary>
        private DynamicGroupRule _ruleDynamic;
        /// <summary>
        /// Cleared at the start of each apply. GetCmdletParam sets it when any condition value
        /// holds * or ?, switching the apply to a single RecipientFilter.
        /// </summary>
        private bool _setCustomFilter;
        private IContainer components;

        #endregion

        /// <summary>
        /// The designer controls must exist before InitializeRules, because it fills
        /// listViewConditions and hands panelRule to the details view.
        /// </summary>
        public PropertySheetFilterAndConditions()
        {
            InitializeComponent();

            InitializeRules();
        }

        private void InitializeRules()
        {
            _ruleViewDetails = new DynamicGroupRuleViewDetails(this, _ui, panelRule);
            _ruleMaster = new DynamicGroupRule();
            _ruleDynamic = new DynamicGroupRule();

            // Each template's format is the resource label followed by a " {0}" value placeholder.
            // The same label string is what GetCmdletParam compares with DefaultValueText, so the
            // two must stay identical for each condition. These 18 additions define row order:
            // state, department, company, then custom attributes 1 to 15.
            _ruleMaster.Conditions.Add(
                new DynamicGroupRulesCollections(
                    Resources.DYNAMIC_GROUP_CONDITION_STATE + " {0}",
                    Resources.DYNAMIC_GROUP_CONDITION_STATE, null));

            _ruleMaster.Conditions.Add(
                new DynamicGroupRulesCollections(
                    Resources.DYNAMIC_GROUP_CONDITION_DEPARTMENT + " {0}",
                    Resources.DYNAMIC_GROUP_CONDITION_DEPARTMENT, null));

            _ruleMaster.Conditions.Add(
                new DynamicGroupRulesCollections(
                    Resources.DYNAMIC_GROUP_CONDITION_COMPANY + " {0}",
                    Resources.DYNAMIC_GROUP_CONDITION_COMPANY, null));

            _ruleMaster.Conditions.Add(
              new DynamicGroupRulesCollections(
                  Resources.DYNAMIC_GROUP_CONDITION_CUSTOM1 + " {0}",
                  Resources.DYNAMIC_GROUP_CONDITION_CUSTOM1, null));

            _ruleMaster.Conditions.Add(
              new DynamicGroupRulesCollections(
                  Resources.DYNAMIC_GROUP_CONDITION_CUSTOM2 + " {0}",
                  Resources.DYNAMIC_GROUP_CONDITION_CUSTOM2, null));

            _ruleMaster.Conditions.Add(
              new DynamicGroupRulesCollections(
                  Resources.DYNAMIC_GROUP_CONDITION_CUSTOM3 + " {0}",
                  Resources.DYNAMIC_GROUP_CONDITION_CUSTOM3, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM4 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM4, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM5 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM5, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM6 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM6, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM7 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM7, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM8 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM8, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM9 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM9, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM10 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM10, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM11 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM11, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM12 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM12, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM13 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM13, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM14 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM14, null));

            _ruleMaster.Conditions.Add(
            new DynamicGroupRulesCollections(
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM15 + " {0}",
                Resources.DYNAMIC_GROUP_CONDITION_CUSTOM15, null));

            DynamicGroupRuleViewItem.Prepare(listViewConditions);

            foreach (DynamicGroupRuleCondition condition in _ruleMaster.Conditions)
            {
                // Each row shows the template text as a link label whose link area starts at
                // ValueStart and spans ValueText's length, so only the value part is the clickable
                // region.
                DynamicGroupRuleViewItem viewItem =
                        new DynamicGroupRuleViewItem(
                            new LinkLabel
                            {
                                Text = condition.Text,
                                LinkArea = new LinkArea(
                                                        condition.ValueStart,
                                                        condition.ValueText.Length)
                            });
                // The row keeps its template in Tag. Both the check handler and GetParseFilter
                // clone it, so what enters _ruleDynamic is always a copy and the template stays
                // unchanged.
                viewItem.Tag = condition;
                listViewConditions.Items.Add(viewItem);
            }
        }

        #region IPropertySheetControl Members

        public override string DisplayName
        {
            get
            {
                return Resources.PROPSHEET_TITLE_DYNAMIC_FILTER_AND_CONDITIONS;
            }
        }

        /// <summary>
        /// Returns false unless exactly one non-null object is selected, the basic license check
        /// passes, and the object is a dynamic distribution group. For such a group the answer then
        /// depends on group policy.
        /// </summary>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {
            // A null list and a list of zero or several objects are all rejected, since this page
            // edits one group only.
            if (selectedObjects == null || selectedObjects.Count() != 1) 
                return false;

            if (!exchangeTasksHost.LicenseManager.ValidateLicense(string.Empty))
                return false;

            _parent = parent;
            _ui = exchangeTasksHost.Ui;
            _exSheetObject = selectedObjects.First();
            _exchangeConnection = exchangeConnection;

            if (_exSheetObject == null)
                return false;

            if (_exSheetObject.RecipientDisplayType == RecipientType.DynamicDistributionGroup)
            {
                // The result of the "GPO" license check is passed to the policy lookup as its
                // enterprise flag.
                var enterpriseInstallation = exchangeTasksHost.LicenseManager.ValidateLicense("GPO");
                // Removing the handler before adding it keeps it attached once, even if Initialize
                // runs more than once on the same instance.
                HelpRequested -= OnHelpRequested;
                HelpRequested += OnHelpRequested;

                // The page is shown when the policy setting reads Enabled or NotConfigured. Any
                // other setting returns false. The setting is looked up once for each comparison.
                return ((GroupPolicy.CheckPolicySetting(enterpriseInstallation, @"\Property Pages", @"Dynamic Group Filter Property Page") == GroupPolicySettings.Enabled) 
                    || (GroupPolicy.CheckPolicySetting(enterpriseInstallation, @"\Property Pages", @"Dynamic Group Filter Property Page") == GroupPolicySettings.NotConfigured));
            }
            return false;
        }

        /// <summary>
        /// Each GetParseFilter call pairs a filter attribute name with the index of its row. Index
        /// 0 is state, 1 department, 2 company, and 3 to 17 are custom attributes 1 to 15, matching
        /// the template order. Checking a row here fires ItemCheck, but Changed is ignored because
        /// _isLoaded is still false on the first load.
        /// </summary>
        public override void RefreshData()
        {
            // State or Province
            GetParseFilter(Resources.DYNAMIC_GROUP_CONDITION_FILTER_STATE_OR_PROVINCE, 0);
            // Department
            GetParseFilter(Resources.DYNAMIC_GROUP_CONDITION_FILTER_DEPARTMENT, 1);
            // Company
            GetParseFilter(Resources.DYNAMIC_GROUP_CONDITION_FILTER_COMPANY, 2);
            // CUSTOM1
            GetParseFilter("CustomAttribute1", 3);
            // CUSTOM2
            GetParseFilter("CustomAttribute2", 4);
            // CUSTOM3
            GetParseFilter("CustomAttribute3", 5);
            // CUSTOM4
            GetParseFilter("CustomAttribute4", 6);
            // CUSTOM5
            GetParseFilter("CustomAttribute5", 7);
            // CUSTOM6
            GetParseFilter("CustomAttribute6", 8);
            // CUSTOM7
            GetParseFilter("CustomAttribute7", 9);
            // CUSTOM8
            GetParseFilter("CustomAttribute8", 10);
            // CUSTOM9
            GetParseFilter("CustomAttribute9", 11);
            // CUSTOM10
            GetParseFilter("CustomAttribute10", 12);
            // CUSTOM11
            GetParseFilter("CustomAttribute11", 13);
            // CUSTOM12
            GetParseFilter("CustomAttribute12", 14);
            // CUSTOM13
            GetParseFilter("CustomAttribute13", 15);
            // CUSTOM14
            GetParseFilter("CustomAttribute14", 16);
            // CUSTOM15
            GetParseFilter("CustomAttribute15", 17);

            // Must be set before GetDlQueryFilter, which branches on it.
            _isPrecannedFilterType = _exSheetObject.GetProperty("recipientFilterType") == "Precanned";
            panelPrecanned.Visible = true;

            // Fills the container label. GetDlQueryFilter then sets the radio buttons and
            // checkboxes, whose CheckedChanged handlers run during this load.
            GetDlBaseDn();
           
            GetDlQueryFilter();

            buttonOUBrowse.Focus();
            // Clears the change flag that those handlers set while the controls were being filled,
            // so an untouched page does not send a cmdlet.
            _isChanged = false;
            // From here on, edits reach Changed and mark the parent page dirty.
            _isLoaded = true;
        }

        /// <summary>
        /// Builds one Set-DynamicDistributionGroup command from the page state and runs it. It
        /// returns NoError when nothing changed or the object is not a dynamic group, and Invalid
        /// on missing identity, failed validation or cmdlet errors.
        /// </summary>
        public override NotifyResult ApplyChanges()
        {
            // Nothing was edited, so no cmdlet is built or run.
            if (!_isChanged) return NotifyResult.NoError;

            if (string.IsNullOrEmpty(_exSheetObject.Id) || string.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString()))
                return NotifyResult.Invalid;

            // Validation also shows or hides the required marker beside the recipient-type
            // options.
            if (CheckCmdletParams() == false)
            {
                _ui.ShowMessage(null, Resources.MESSAGE_MISSING_PARAMS, EventSeverity.Warning);
                return NotifyResult.Invalid;
            }

            // Cleared before the cmdlet runs; a failed run marks the page changed again below.
            _isChanged = false;

            // The command targets the object Id. The second argument is the action name the
            // progress display shows.
            CmdletCommand runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Dynamic Group Conditions and Recipients Filter",
                                                            "Set-DynamicDistributionGroup", _exSheetObject.ServerVersion);

            if (_exSheetObject.RecipientDisplayType == RecipientType.DynamicDistributionGroup)
            {
                // Must be cleared before the GetCmdletParam calls below, since each one can only
                // set it. Each Conditional parameter receives its condition's comma-split values,
                // or null when that condition is not chosen or has no value.
                _setCustomFilter = false;
                // state or province
                runningCmdlet.CmdletParameters["ConditionalStateOrProvince"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_STATE);
                // Department
                runningCmdlet.CmdletParameters["ConditionalDepartment"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_DEPARTMENT);
                // Company
                runningCmdlet.CmdletParameters["ConditionalCompany"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_COMPANY);
                // CUSTOM1
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute1"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM1);
                // CUSTOM2
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute2"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM2);
                // CUSTOM3
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute3"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM3);
                // CUSTOM4
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute4"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM4);
                // CUSTOM5
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute5"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM5);
                // CUSTOM6
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute6"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM6);
                // CUSTOM7
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute7"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM7);
                // CUSTOM8
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute8"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM8);
                // CUSTOM9
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute9"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM9);
                // CUSTOM10
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute10"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM10);
                // CUSTOM11
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute11"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM11);
                // CUSTOM12
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute12"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM12);
                // CUSTOM13
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute13"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM13);
                // CUSTOM14
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute14"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM14);
                // CUSTOM15
                runningCmdlet.CmdletParameters["ConditionalCustomAttribute15"].CmdletParameterValue =
                    GetCmdletParam(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM15);

                // recipient types

                if (radioButtonAllRecipientTypes.Checked)
                {
                    // The radio button's designer Tag, "AllRecipients", is sent as the value.
                    runningCmdlet.CmdletParameters["IncludedRecipients"].CmdletParameterValue = radioButtonAllRecipientTypes.Tag.ToString();
                }
                else
                {
                    // Joins the Tags of the checked boxes with commas. For example, Contacts and
                    // Groups give "MailContacts,MailGroups,", and the trim below yields
                    // "MailContacts,MailGroups". With specific types selected, CheckCmdletParams
                    // has already required at least one checked box.
                    var allRecipients = checkBoxContacts.Checked ? checkBoxContacts.Tag + "," : null;
                    allRecipients += checkBoxGroups.Checked ? checkBoxGroups.Tag + "," : null;
                    allRecipients += checkBoxResources.Checked ? checkBoxResources.Tag + "," : null;
                    allRecipients += checkBoxUsersEmails.Checked ? checkBoxUsersEmails.Tag + "," : null;
                    allRecipients += checkBoxUsersMailboxes.Checked ? checkBoxUsersMailboxes.Tag : null;

                    if (allRecipients.EndsWith(",")) { allRecipients = allRecipients.Substring(0, allRecipients.Length - 1); }

                    runningCmdlet.CmdletParameters["IncludedRecipients"].CmdletParameterValue = allRecipients;
                }

                // Recipient Rule
                if (_setCustomFilter)
                {
                    // Example: if the custom filter is F and only MailUser is checked, the result
                    // is "F -and ((RecipientType -eq 'MailUser'))". With an empty custom filter
                    // the type clauses are sent alone, and with no types F is sent alone.
                    var customFilter = Helpers.GetCmdletParamCustomFilter(_ruleDynamic);
                    var recipientTypeFilter = GetIncludeRecipientsFilter();

                    if (!string.IsNullOrEmpty(customFilter) && !string.IsNullOrEmpty(recipientTypeFilter))
                        recipientTypeFilter = " -and (" + recipientTypeFilter + ")";

                    runningCmdlet.CmdletParameters["RecipientFilter"].CmdletParameterValue =
                        customFilter + recipientTypeFilter;

                    // clear the Dynamic conditions
                    runningCmdlet.CmdletParameters["ConditionalStateOrProvince"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    // These removals overwrite the Conditional values assigned above. In wildcard
                    // mode the conditions travel only inside RecipientFilter.
                    runningCmdlet.CmdletParameters["ConditionalDepartment"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCompany"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute1"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute2"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute3"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute4"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute5"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute6"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute7"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute8"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute9"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute10"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute11"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute12"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute13"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute14"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    runningCmdlet.CmdletParameters["ConditionalCustomAttribute15"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                    // IncludedRecipients is also removed, because the recipient-type choice is
                    // already folded into RecipientFilter.
                    runningCmdlet.CmdletParameters["IncludedRecipients"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                }
                // all others cases
                if (labelFilterContainerSelection.Tag != null)
                    runningCmdlet.CmdletParameters["RecipientContainer"].CmdletParameterValue =
                        labelFilterContainerSelection.Tag.ToString();
                
                // RecipientContainer is sent only when Browse stored an Id in the label's Tag.
                // GetDlBaseDn clears that Tag on load, so an unchanged container is not resent.
                RunCmdlet(runningCmdlet);

                // Any error lines cause Invalid to be returned to the host, after the user has
                // already been shown them by PowershellExecutor_OnDataReady.
                if (_exchangeConnection.GetErrors() != null)
                {
                    _isChanged = true;
                    return NotifyResult.Invalid;
                }
            }
            // Objects of other recipient types also reach here and get NoError without a cmdlet
            // being run.
            return NotifyResult.NoError;
        }

        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }

        /// <summary>
        /// Returns false when specific types are selected but none is checked, or when any chosen
        /// condition has no value. It also shows the required marker only in the first case. An
        /// empty _ruleDynamic passes.
        /// </summary>
        private bool CheckCmdletParams()
        {
            var status = true;

            if (radioButtonSpecificRecipientTypes.Checked)
            {
                if (checkBoxContacts.Checked == false && checkBoxGroups.Checked == false && checkBoxResources.Checked == false 
                    && checkBoxUsersEmails.Checked == false && checkBoxUsersMailboxes.Checked == false)
                {
                    pictureBoxGroupFilter.Visible = true;
                    status = false;
                }
                else
                    pictureBoxGroupFilter.Visible = false;
            }
            else
                pictureBoxGroupFilter.Visible = false;

            if (_ruleDynamic.Conditions.Count > 0)
            {
                foreach (var condition in _ruleDynamic.Conditions)
                {
                    // One condition with an empty value is enough to fail. The loop stops at the
                    // first one.
                    if (condition.HasValue == false)
                    {
                        status = false;
                        break;
                    }
                }
            }
            return status;
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Runs synchronously right after the cmdlet. It joins every error line with a newline and
        /// shows them after the failure message. With no errors it shows nothing.
        /// </summary>
        private void PowershellExecutor_OnDataReady()
        {
            // Error check
            if (_exchangeConnection.GetErrors() != null)
            {
                var error = "";
                foreach (var errLine in _exchangeConnection.GetErrors())
                {
                    error += errLine + Environment.NewLine;
                }

                _ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + error, EventSeverity.Warning);
            }
            else
            {
                return;
            }
        }
        #endregion

        #region Execute Cmdlet

        /// <summary>
        /// Shows progress, runs the command, then reports errors. A SystemException is shown
        /// instead of propagating, and the finally block clears the progress display on every path,
        /// including when there is no connection and nothing runs.
        /// </summary>
        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                if (_exchangeConnection != null)
                {
                    _ui.ShowProgress(runningCmdlet.ActionName,
                                     runningCmdlet.CmdletName,
                                     runningCmdlet.CmdletText, true, 0, 0, true);

                    _exchangeConnection.RunCmdlet(runningCmdlet, true);
                    PowershellExecutor_OnDataReady();
                }
            }
            catch (SystemException exp)
            {
                _ui.ShowException("PropertySheetDynamicFilter.RunCmdlet", exp, EventSeverity.Error);
            }
            finally
            {
                // The false final argument hides the progress display. The literal texts are only
                // placeholders for that call.
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);//Clear
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// The label shows the stored container, but its Tag is cleared so ApplyChanges sends no
        /// container until Browse picks one.
        /// </summary>
        private void GetDlBaseDn()
        {
           labelFilterContainerSelection.Text = _exSheetObject.GetProperty("RecipientContainer");
           labelFilterContainerSelection.Tag = null;
        }

        /// <summary>
        /// Starts from "All recipient types" and switches to specific types only when at least one
        /// type is found. Each checkbox is set on or off explicitly, so stale checks from the
        /// designer do not survive.
        /// </summary>
        private void GetDlQueryFilter()
        {
            radioButtonAllRecipientTypes.Checked = true;
            if (_isPrecannedFilterType)
            {
                var getFilter = _exSheetObject.GetProperty("IncludedRecipients");
                // An empty value or the all-recipients value leaves the All option checked and the
                // checkboxes untouched.
                if (string.IsNullOrEmpty(getFilter))
                    return;

                if (getFilter == Resources.DYNAMIC_FILTER_ALL_RECIPIENTS)
                    return;

                // Include MailContact
                if (getFilter.IndexOf(Resources.DYNAMIC_FILTER_MAIL_CONTACT) > -1)
                {
                    radioButtonSpecificRecipientTypes.Checked = true;
                    checkBoxContacts.Checked = true;
                }
                else
                    checkBoxContacts.Checked = false;

                // UniversalDistributionGroup - Include Group
                if (getFilter.IndexOf(Resources.DYNAMIC_FILTER_GROUP) > -1)
                {
                    radioButtonSpecificRecipientTypes.Checked = true;
                    checkBoxGroups.Checked = true;
                }
                else
                    checkBoxGroups.Checked = false;

                // Include Resources
                if (getFilter.IndexOf(Resources.DYNAMIC_FILTER_RESOURCE) > -1)
                {
                    radioButtonSpecificRecipientTypes.Checked = true;
                    checkBoxResources.Checked = true;
                }
                else
                    checkBoxResources.Checked = false;

                // Include MailUsers
                if (getFilter.IndexOf(Resources.DYNAMIC_FILTER_MAIL_USER) > -1)
                {
                    radioButtonSpecificRecipientTypes.Checked = true;
                    checkBoxUsersEmails.Checked = true;
                }
                else
                    checkBoxUsersEmails.Checked = false;

                // Include UserMailbox
                if (getFilter.IndexOf(Resources.DYNAMIC_FILTER_MAILBOX) > -1)
                {
                    radioButtonSpecificRecipientTypes.Checked = true;
                    checkBoxUsersMailboxes.Checked = true;
                }
                else
                    checkBoxUsersMailboxes.Checked = false;
            }
            else
            {
                // The custom branch searches for the exact clause texts that
                // GetIncludeRecipientsFilter writes, so the two methods must stay in step.
                string recipientFilter = _exSheetObject.GetProperty("RecipientFilter");
                if (String.IsNullOrEmpty(recipientFilter))
                    return;

                // Include MailContact

                if (recipientFilter.IndexOf("(RecipientType -eq 'MailContact')") > -1)
                {
                    radioButtonSpecificRecipientTypes.Checked = true;
                    checkBoxContacts.Checked = true;
                }
                else
                    checkBoxContacts.Checked = false;

                // Include Group
                if (
                    recipientFilter.IndexOf(
                        "(RecipientType -eq 'MailUniversalDistributionGroup')") > -1
                    && recipientFilter.IndexOf(
                        "(RecipientType -eq 'MailUniversalSecurityGroup')") > -1
                    && recipientFilter.IndexOf(
                        "(RecipientType -eq 'MailNonUniversalGroup')") > -1
                    && recipientFilter.IndexOf(
                        "(RecipientType -eq 'DynamicDistributionGroup')") > -1)
                {
                    // Groups count only when all four group clauses appear, matching the single
                    // combined clause written for the Groups checkbox.
                    radioButtonSpecificRecipientTypes.Checked = true;
                    checkBoxGroups.Checked = true;
                }
                else
                    checkBoxGroups.Checked = false;

                // Include Resources
                if (recipientFilter.IndexOf("(RecipientType -eq 'UserMailbox') -and (ResourceMetaData -like 'ResourceType:*')") > -1)
                {
                    radioButtonSpecificRecipientTypes.Checked = true;
                    checkBoxResources.Checked = true;
                    var index = recipientFilter.IndexOf("(RecipientType -eq 'UserMailbox') -and (ResourceMetaData -like 'ResourceType:*')");
                    // The resource clause is cut out of the local copy before the MailUser and
                    // mailbox checks. Otherwise its inner UserMailbox clause would also tick
                    // "Users with Exchange mailboxes". For example, a filter holding only the
                    // resource clause checks Resources and leaves Mailboxes unchecked.
                    recipientFilter = recipientFilter.Remove(index, "(RecipientType -eq 'UserMailbox') -and (ResourceMetaData -like 'ResourceType:*')".Length);
                }
                else
                    checkBoxResources.Checked = false;

                // Include MailUsers

                if (recipientFilter.IndexOf("(RecipientType -eq 'MailUser')") > -1)
                {
                    radioButtonSpecificRecipientTypes.Checked = true;
                    checkBoxUsersEmails.Checked = true;
                }
                else
                    checkBoxUsersEmails.Checked = false;

                // Include UserMailbox
                if (recipientFilter.IndexOf("(RecipientType -eq 'UserMailbox')") > -1
                    && recipientFilter.IndexOf("(RecipientType -eq 'UserMailbox') -and (ResourceMetaData -like 'ResourceType:*')") < 0)
                {
                    radioButtonSpecificRecipientTypes.Checked = true;
                    checkBoxUsersMailboxes.Checked = true;
                }
                else
                    checkBoxUsersMailboxes.Checked = false;  
            }
        }

        /// <summary>
        /// Returns an empty string for all recipient types. Otherwise it joins the clause of each
        /// checked type with " -or ". For example, Contacts and MailUser give "(RecipientType -eq
        /// 'MailContact') -or (RecipientType -eq 'MailUser')".
        /// </summary>
        private string GetIncludeRecipientsFilter()
        {
            var valueAddToFilter = "";
            if (radioButtonAllRecipientTypes.Checked)
            {
                valueAddToFilter = "";
            }
            else
            {
                var recipientTypes = new List<string>();
                if (checkBoxContacts.Checked)
                    recipientTypes.Add("(RecipientType -eq 'MailContact')");
                if (checkBoxGroups.Checked)
                    recipientTypes.Add(
                        "(RecipientType -eq 'MailUniversalDistributionGroup') -or (RecipientType -eq 'MailUniversalSecurityGroup') -or (RecipientType -eq 'MailNonUniversalGroup') -or (RecipientType -eq 'DynamicDistributionGroup')");
                if (checkBoxResources.Checked)
                    recipientTypes.Add("((RecipientType -eq 'UserMailbox') -and (ResourceMetaData -like 'ResourceType:*'))");
                if (checkBoxUsersEmails.Checked)
                    recipientTypes.Add("(RecipientType -eq 'MailUser')");
                if (checkBoxUsersMailboxes.Checked)
                    recipientTypes.Add("(RecipientType -eq 'UserMailbox')");

                foreach (var itemTypeFilter in recipientTypes)
                {
                    if (!string.IsNullOrEmpty(valueAddToFilter)) { valueAddToFilter += " -or "; }

                    valueAddToFilter += itemTypeFilter;
                }
            }
            return valueAddToFilter;
        }

        /// <summary>
        /// The button stays disabled while the modal OU search is open. A chosen OU puts its
        /// display text in the label and its Id in the Tag for ApplyChanges. Cancelling leaves both
        /// unchanged.
        /// </summary>
        private void ButtonOuBrowseClick(object sender, EventArgs e)
        {
            buttonOUBrowse.Enabled = false;

            var searcher = _exchangeConnection.GetSearcherByCommand("Get-OrganizationalUnit");
            var selectedQueryResult = ObjectSearchForm.GetObject(this, searcher, true, null);

            if (selectedQueryResult != null)
            {
                labelFilterContainerSelection.Text = selectedQueryResult.AdditionalDisplayInfo;
                labelFilterContainerSelection.Tag = selectedQueryResult.Id;
                _isChanged = true;
                Changed();
            }

            buttonOUBrowse.Enabled = true;
        }

        /// <summary>
        /// The checkboxes are usable only in specific-types mode. It sets _isChanged itself before
        /// calling Changed, so it counts even during loading.
        /// </summary>
        private void RadioButtonAllRecipientTypesCheckedChanged(object sender, EventArgs e)
        {
            checkBoxContacts.Enabled = ! radioButtonAllRecipientTypes.Checked;
            checkBoxGroups.Enabled = !radioButtonAllRecipientTypes.Checked;
            checkBoxResources.Enabled = !radioButtonAllRecipientTypes.Checked;
            checkBoxUsersEmails.Enabled = !radioButtonAllRecipientTypes.Checked;
            checkBoxUsersMailboxes.Enabled = !radioButtonAllRecipientTypes.Checked;
            _isChanged = true;
            Changed();
        }

        /// <summary>
        /// Shared by the specific-types radio button and all five checkboxes.
        /// </summary>
        private void RadioButtonAllCheckedChanged(object sender, EventArgs e)
        {
            _isChanged = true;
            Changed();
        }

        /// <summary>
        /// ItemCheck fires before the row's state changes, so e.NewValue gives the state being set.
        /// The row is selected and focused so the user sees which condition changed.
        /// </summary>
        private void ListViewConditionsItemCheck(object sender, ItemCheckEventArgs e)
        {
            listViewConditions.SelectedItems.Clear();
            listViewConditions.Items[e.Index].Selected = true;
            listViewConditions.Items[e.Index].Focused = true;
            
            DynamicGroupRulePart part = (DynamicGroupRulePart)listViewConditions.Items[e.Index].Tag;

            if (e.NewValue == CheckState.Checked)
            {
                DynamicGroupRuleCondition anotherCondition = (DynamicGroupRuleCondition)part.Clone();
                // Adding only when no condition with the same format exists prevents duplicates.
                // That case arises when GetParseFilter has already added a parsed copy before
                // checking the row.
                if (_ruleDynamic.Conditions.FindByFormat(anotherCondition.TextFormat) == null)
                {
                    _ruleDynamic.Conditions.Add(anotherCondition);
                }
            }
            else
            {
                // Unchecking removes the chosen condition that has this row's format, discarding
                // any value entered for it.
                _ruleDynamic.Conditions.Remove(
                    _ruleDynamic.Conditions.FindByFormat(part.TextFormat));
            }
            Changed();

            // Redraws the details panel so it always mirrors the current _ruleDynamic.
            _ruleViewDetails.Display(_ruleDynamic);
        }

        /// <summary>
        /// Finds the first chosen condition whose DefaultValueText equals the given label. It
        /// returns null when there is no match or the value is empty, and otherwise the value split
        /// on commas. For example, "Sales,HR" gives ["Sales", "HR"].
        /// </summary>
        private string[] GetCmdletParam(string ruleConditionType)
        {
            string[] cmdletParam = null;

            foreach (var ruleCondition in _ruleDynamic.Conditions)
            {
                if (ruleCondition.DefaultValueText == ruleConditionType)
                {
                    if (ruleCondition.HasValue == false)
                        break;
                    else
                    {
                        cmdletParam = ruleCondition.Value.Split(',');
                        // A value such as "Sal*" turns on custom-filter mode. The |= keeps that
                        // mode on once any condition has set it during this apply.
                        _setCustomFilter |= (ruleCondition.Value.Contains("*") || ruleCondition.Value.Contains("?"));
                    }
                    break;
                }
            }
            return cmdletParam;
        }

        /// <summary>
        /// Collects every value given for one attribute in RecipientFilter. Each value is the text
        /// after the equals or like form of the name, up to the next single quote. The values are
        /// joined with commas, so two matches A and B yield "A,B". When at least one value is
        /// found, a cloned condition with that value is chosen and its row is checked.
        /// </summary>
        private void GetParseFilter(string conditionName, int conditionIndex)
        {
            var recipientFilter = _exSheetObject.GetProperty("RecipientFilter");
            var equalsForm = conditionName + Resources.DYNAMIC_CONDITION_EQUALS;
            var likeForm = conditionName + Resources.DYNAMIC_CONDITION_LIKE;
            var resultValue = String.Empty;

            for (int pos = 0; pos < recipientFilter.Length; pos++)
            {
                // Whichever of the equals and like forms comes first after pos is taken.
                int indexHasValue = recipientFilter.IndexOf(equalsForm, pos);
                int indexLike = recipientFilter.IndexOf(likeForm, pos);
                if (indexHasValue > -1 && (indexLike < 0 || indexHasValue < indexLike))
                    indexHasValue += equalsForm.Length;
                else
                {
                    indexHasValue = indexLike;
                    if (indexHasValue > -1)
                        indexHasValue += likeForm.Length;
                    else
                        break;
                }

                int indexHasValueEnd = recipientFilter.IndexOf(@"'", indexHasValue);

                string itemValue = recipientFilter.Substring(indexHasValue, indexHasValueEnd - indexHasValue);
                resultValue = resultValue + itemValue + @",";

                // The scan resumes just after the closing quote, because the loop increment moves
                // past it, so the same occurrence is not read twice.
                pos = indexHasValueEnd;
            }

            if (resultValue.Length > 0)
            {

                // The clone is added to _ruleDynamic before its row is checked. The ItemCheck
                // handler then finds the same format and adds no second copy.
                var newCondition =
                        (DynamicGroupRuleCondition)
                        ((DynamicGroupRulePart)listViewConditions.Items[conditionIndex].
                            Tag).Clone();

                // Drops the trailing comma left by the join loop.
                newCondition.Value = resultValue.Substring(0, resultValue.Length - 1);
                _ruleDynamic.Conditions.Add(newCondition);
                listViewConditions.Items[conditionIndex].Checked = true;
            }
        }

        /// <summary>
        /// After a yes/no confirmation and validation, it applies the page and reloads the object.
        /// It then opens a search listing recipients that match the stored filter within the
        /// label's container.
        /// </summary>
        private void ButtonPreviewClick(object sender, EventArgs e)
        {
            if (!_ui.GetYesNo(null, Resources.MESSAGE_PROPERTY_PAGES_APPLY, EventSeverity.Information))
            {
                return;
            }

            if (CheckCmdletParams() == false)
            {
                _ui.ShowMessage(null, Resources.MESSAGE_MISSING_PARAMS, EventSeverity.Warning);
                return;
            }

            buttonPreview.Enabled = false;

            // Changed sets _isChanged (once the page is loaded and has a parent) so that
            // ApplyChanges does not return before running.
            Changed();
            ApplyChanges();

            // The preview reads RecipientFilter from the reloaded object, so it reflects what the
            // server stored after the apply. A null result keeps the previous object.
            var refreshedObject = _parent.RefreshObjectProperties();
            if (refreshedObject != null)
            {
                _exSheetObject = refreshedObject;
            }

            var runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Get-Recipient", "Get-Recipient", _exSheetObject.ServerVersion);
            runningCmdlet.CmdletParameters["RecipientPreviewFilter"].CmdletParameterValue = _exSheetObject.GetProperty("RecipientFilter");
            runningCmdlet.CmdletParameters["OrganizationalUnit"].CmdletParameterValue =
                        labelFilterContainerSelection.Text;
            // PropertySet is removed from the Get-Recipient command.
            runningCmdlet.CmdletParameters["PropertySet"].CmdletParameterValue = CmdletCommand.RemoveParameter;

            IObjectSearcher searcher = _exchangeConnection.GetSearcherByCmdletCommand(runningCmdlet);
            ObjectSearchForm.GetObject(this, searcher, true, null);

            buttonPreview.Enabled = true;
        }
        #endregion

        #region UI Events
    
        /// <summary>
        /// Edits before loading ends, or on a page without a host, are ignored. Otherwise the page
        /// and its host are both marked changed.
        /// </summary>
        void Changed()
        {
            if (!_isLoaded) return;
            if (_parent != null)
            {
                _isChanged = true;
                _parent.Dirty = true;
            }
        }

        #endregion

        #region Help
        /// <summary>
        /// Marks the event handled after showing this page's help topic.
        /// </summary>
        void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _ui.ShowHelp("PropertySheetFilterAndConditions.htm");
            hlpevent.Handled = true;
        }
        #endregion

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The Tags on the All radio button and on the checkboxes are the exact
        /// values ApplyChanges sends as IncludedRecipients, and the checkboxes start disabled with
        /// All selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonPreview = new System.Windows.Forms.Button();
            this.panelRule = new System.Windows.Forms.Panel();
            this.listViewConditions = new System.Windows.Forms.ListView();
            this.columnHeaderRule = new System.Windows.Forms.ColumnHeader();
            this.labelStep2 = new System.Windows.Forms.Label();
            this.labelStep1 = new System.Windows.Forms.Label();
            this.buttonOUBrowse = new System.Windows.Forms.Button();
            this.labelFilterContainer = new System.Windows.Forms.Label();
            this.labelFilterContainerSelection = new System.Windows.Forms.Label();
            this.pictureBoxGroupFilter = new System.Windows.Forms.PictureBox();
            this.radioButtonAllRecipientTypes = new System.Windows.Forms.RadioButton();
            this.checkBoxGroups = new System.Windows.Forms.CheckBox();
            this.radioButtonSpecificRecipientTypes = new System.Windows.Forms.RadioButton();
            this.checkBoxContacts = new System.Windows.Forms.CheckBox();
            this.checkBoxUsersMailboxes = new System.Windows.Forms.CheckBox();
            this.checkBoxResources = new System.Windows.Forms.CheckBox();
            this.checkBoxUsersEmails = new System.Windows.Forms.CheckBox();
            this.panelPrecanned = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGroupFilter)).BeginInit();
            this.panelPrecanned.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPreview
            // 
            this.buttonPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonPreview.Location = new System.Drawing.Point(301, 370);
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.Size = new System.Drawing.Size(77, 22);
            this.buttonPreview.TabIndex = 13;
            this.buttonPreview.Text = "&Preview";
            this.buttonPreview.UseVisualStyleBackColor = true;
            this.buttonPreview.Click += new System.EventHandler(this.ButtonPreviewClick);
            // 
            // panelRule
            // 
            this.panelRule.AutoScroll = true;
            this.panelRule.BackColor = System.Drawing.SystemColors.Window;
            this.panelRule.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelRule.Location = new System.Drawing.Point(9, 190);
            this.panelRule.Name = "panelRule";
            this.panelRule.Size = new System.Drawing.Size(369, 84);
            this.panelRule.TabIndex = 5;
            // 
            // listViewConditions
            // 
            this.listViewConditions.CheckBoxes = true;
            this.listViewConditions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderRule});
            this.listViewConditions.FullRowSelect = true;
            this.listViewConditions.GridLines = true;
            this.listViewConditions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewConditions.LabelWrap = false;
            this.listViewConditions.Location = new System.Drawing.Point(9, 85);
            this.listViewConditions.Name = "listViewConditions";
            this.listViewConditions.Size = new System.Drawing.Size(369, 86);
            this.listViewConditions.TabIndex = 4;
            this.listViewConditions.UseCompatibleStateImageBehavior = false;
            this.listViewConditions.View = System.Windows.Forms.View.Details;
            this.listViewConditions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ListViewConditionsItemCheck);
            // 
            // columnHeaderRule
            // 
            this.columnHeaderRule.Text = "Rule";
            this.columnHeaderRule.Width = 340;
            // 
            // labelStep2
            // 
            this.labelStep2.AutoSize = true;
            this.labelStep2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelStep2.Location = new System.Drawing.Point(6, 174);
            this.labelStep2.Name = "labelStep2";
            this.labelStep2.Size = new System.Drawing.Size(231, 13);
            this.labelStep2.TabIndex = 1056;
            this.labelStep2.Text = "Edit the condition(s) (Click an underlined value):";
            // 
            // labelStep1
            // 
            this.labelStep1.AutoSize = true;
            this.labelStep1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelStep1.Location = new System.Drawing.Point(6, 69);
            this.labelStep1.Name = "labelStep1";
            this.labelStep1.Size = new System.Drawing.Size(97, 13);
            this.labelStep1.TabIndex = 1054;
            this.labelStep1.Text = "Select condition(s):";
            // 
            // buttonOUBrowse
            // 
            this.buttonOUBrowse.Location = new System.Drawing.Point(301, 36);
            this.buttonOUBrowse.Name = "buttonOUBrowse";
            this.buttonOUBrowse.Size = new System.Drawing.Size(77, 22);
            this.buttonOUBrowse.TabIndex = 3;
            this.buttonOUBrowse.Text = "&Browse...";
            this.buttonOUBrowse.UseVisualStyleBackColor = true;
            this.buttonOUBrowse.Click += new System.EventHandler(this.ButtonOuBrowseClick);
            // 
            // labelFilterContainer
            // 
            this.labelFilterContainer.Location = new System.Drawing.Point(6, 18);
            this.labelFilterContainer.Name = "labelFilterContainer";
            this.labelFilterContainer.Size = new System.Drawing.Size(369, 18);
            this.labelFilterContainer.TabIndex = 1;
            this.labelFilterContainer.Text = "Select the recipient container where you want to apply this filter:";
            // 
            // labelFilterContainerSelection
            // 
            this.labelFilterContainerSelection.AutoEllipsis = true;
            this.labelFilterContainerSelection.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelFilterContainerSelection.Location = new System.Drawing.Point(9, 36);
            this.labelFilterContainerSelection.Name = "labelFilterContainerSelection";
            this.labelFilterContainerSelection.Size = new System.Drawing.Size(282, 22);
            this.labelFilterContainerSelection.TabIndex = 2;
            this.labelFilterContainerSelection.Text = "Selected OU";
            this.labelFilterContainerSelection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBoxGroupFilter
            // 
            this.pictureBoxGroupFilter.Location = new System.Drawing.Point(361, 6);
            this.pictureBoxGroupFilter.Name = "pictureBoxGroupFilter";
            this.pictureBoxGroupFilter.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxGroupFilter.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxGroupFilter.TabIndex = 1052;
            this.pictureBoxGroupFilter.TabStop = false;
            this.pictureBoxGroupFilter.Tag = "Required";
            this.pictureBoxGroupFilter.Visible = false;
            // 
            // radioButtonAllRecipientTypes
            // 
            this.radioButtonAllRecipientTypes.AutoSize = true;
            this.radioButtonAllRecipientTypes.Checked = true;
            this.radioButtonAllRecipientTypes.Location = new System.Drawing.Point(6, 87);
            this.radioButtonAllRecipientTypes.Name = "radioButtonAllRecipientTypes";
            this.radioButtonAllRecipientTypes.Size = new System.Drawing.Size(107, 17);
            this.radioButtonAllRecipientTypes.TabIndex = 12;
            this.radioButtonAllRecipientTypes.TabStop = true;
            this.radioButtonAllRecipientTypes.Tag = "AllRecipients";
            this.radioButtonAllRecipientTypes.Text = "All recipient types";
            this.radioButtonAllRecipientTypes.UseVisualStyleBackColor = true;
            this.radioButtonAllRecipientTypes.CheckedChanged += new System.EventHandler(this.RadioButtonAllRecipientTypesCheckedChanged);
            // 
            // checkBoxGroups
            // 
            this.checkBoxGroups.AutoSize = true;
            this.checkBoxGroups.Enabled = false;
            this.checkBoxGroups.Location = new System.Drawing.Point(235, 44);
            this.checkBoxGroups.Name = "checkBoxGroups";
            this.checkBoxGroups.Size = new System.Drawing.Size(122, 17);
            this.checkBoxGroups.TabIndex = 11;
            this.checkBoxGroups.Tag = "MailGroups";
            this.checkBoxGroups.Text = "Mail-Enabled groups";
            this.checkBoxGroups.UseVisualStyleBackColor = true;
            this.checkBoxGroups.CheckedChanged += new System.EventHandler(this.RadioButtonAllCheckedChanged);
            // 
            // radioButtonSpecificRecipientTypes
            // 
            this.radioButtonSpecificRecipientTypes.AutoSize = true;
            this.radioButtonSpecificRecipientTypes.Location = new System.Drawing.Point(6, 3);
            this.radioButtonSpecificRecipientTypes.Name = "radioButtonSpecificRecipientTypes";
            this.radioButtonSpecificRecipientTypes.Size = new System.Drawing.Size(158, 17);
            this.radioButtonSpecificRecipientTypes.TabIndex = 6;
            this.radioButtonSpecificRecipientTypes.TabStop = true;
            this.radioButtonSpecificRecipientTypes.Text = "The following specific types:";
            this.radioButtonSpecificRecipientTypes.UseVisualStyleBackColor = true;
            this.radioButtonSpecificRecipientTypes.CheckedChanged += new System.EventHandler(this.RadioButtonAllCheckedChanged);
            // 
            // checkBoxContacts
            // 
            this.checkBoxContacts.AutoSize = true;
            this.checkBoxContacts.Enabled = false;
            this.checkBoxContacts.Location = new System.Drawing.Point(22, 64);
            this.checkBoxContacts.Name = "checkBoxContacts";
            this.checkBoxContacts.Size = new System.Drawing.Size(211, 17);
            this.checkBoxContacts.TabIndex = 9;
            this.checkBoxContacts.Tag = "MailContacts";
            this.checkBoxContacts.Text = "Contacts with external e-mail addresses";
            this.checkBoxContacts.UseVisualStyleBackColor = true;
            this.checkBoxContacts.CheckedChanged += new System.EventHandler(this.RadioButtonAllCheckedChanged);
            // 
            // checkBoxUsersMailboxes
            // 
            this.checkBoxUsersMailboxes.AutoSize = true;
            this.checkBoxUsersMailboxes.Enabled = false;
            this.checkBoxUsersMailboxes.Location = new System.Drawing.Point(22, 24);
            this.checkBoxUsersMailboxes.Name = "checkBoxUsersMailboxes";
            this.checkBoxUsersMailboxes.Size = new System.Drawing.Size(175, 17);
            this.checkBoxUsersMailboxes.TabIndex = 7;
            this.checkBoxUsersMailboxes.Tag = "MailboxUsers";
            this.checkBoxUsersMailboxes.Text = "Users with Exchange mailboxes";
            this.checkBoxUsersMailboxes.UseVisualStyleBackColor = true;
            this.checkBoxUsersMailboxes.CheckedChanged += new System.EventHandler(this.RadioButtonAllCheckedChanged);
            // 
            // checkBoxResources
            // 
            this.checkBoxResources.AutoSize = true;
            this.checkBoxResources.Enabled = false;
            this.checkBoxResources.Location = new System.Drawing.Point(235, 24);
            this.checkBoxResources.Name = "checkBoxResources";
            this.checkBoxResources.Size = new System.Drawing.Size(121, 17);
            this.checkBoxResources.TabIndex = 10;
            this.checkBoxResources.Tag = "Resources";
            this.checkBoxResources.Text = "Resource mailboxes";
            this.checkBoxResources.UseVisualStyleBackColor = true;
            this.checkBoxResources.CheckedChanged += new System.EventHandler(this.RadioButtonAllCheckedChanged);
            // 
            // checkBoxUsersEmails
            // 
            this.checkBoxUsersEmails.AutoSize = true;
            this.checkBoxUsersEmails.Enabled = false;
            this.checkBoxUsersEmails.Location = new System.Drawing.Point(22, 44);
            this.checkBoxUsersEmails.Name = "checkBoxUsersEmails";
            this.checkBoxUsersEmails.Size = new System.Drawing.Size(196, 17);
            this.checkBoxUsersEmails.TabIndex = 8;
            this.checkBoxUsersEmails.Tag = "MailUsers";
            this.checkBoxUsersEmails.Text = "Users with external e-mail addresses";
            this.checkBoxUsersEmails.UseVisualStyleBackColor = true;
            this.checkBoxUsersEmails.CheckedChanged += new System.EventHandler(this.RadioButtonAllCheckedChanged);
            // 
            // panelPrecanned
            // 
            this.panelPrecanned.Controls.Add(this.radioButtonSpecificRecipientTypes);
            this.panelPrecanned.Controls.Add(this.checkBoxUsersEmails);
            this.panelPrecanned.Controls.Add(this.checkBoxResources);
            this.panelPrecanned.Controls.Add(this.pictureBoxGroupFilter);
            this.panelPrecanned.Controls.Add(this.checkBoxUsersMailboxes);
            this.panelPrecanned.Controls.Add(this.radioButtonAllRecipientTypes);
            this.panelPrecanned.Controls.Add(this.checkBoxContacts);
            this.panelPrecanned.Controls.Add(this.checkBoxGroups);
            this.panelPrecanned.Location = new System.Drawing.Point(3, 280);
            this.panelPrecanned.Margin = new System.Windows.Forms.Padding(0);
            this.panelPrecanned.Name = "panelPrecanned";
            this.panelPrecanned.Size = new System.Drawing.Size(380, 108);
            this.panelPrecanned.TabIndex = 1057;
            // 
            // PropertySheetFilterAndConditions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.buttonPreview);
            this.Controls.Add(this.panelPrecanned);
            this.Controls.Add(this.panelRule);
            this.Controls.Add(this.listViewConditions);
            this.Controls.Add(this.labelStep2);
            this.Controls.Add(this.labelFilterContainer);
            this.Controls.Add(this.labelStep1);
            this.Controls.Add(this.labelFilterContainerSelection);
            this.Controls.Add(this.buttonOUBrowse);
            this.Name = "PropertySheetFilterAndConditions";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGroupFilter)).EndInit();
            this.panelPrecanned.ResumeLayout(false);
            this.panelPrecanned.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
