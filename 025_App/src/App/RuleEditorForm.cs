/*
 * Builds a Windows Forms dialog for one rule. The constructor sets up the designer controls,
 * stores the passed settings and picks the Rule object the form works on. When newRule is true and
 * a rule is given, the rule's name, dates, limit, enabled flag and campaigns fill the controls.
 * Each campaign row also gets impressions, clicks and conversions from ReportingService. The rules
 * grid is bound afterwards in every case, and an isEditable value of true then locks the form. Any
 * exception during setup goes to FaultMessageHandler instead of leaving the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LordeTro.Exceptions;
using LordeTro.Forms.UserControls;
using LordeTro.Mmc;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Infrastructure;
using LordeTro.XtraBanner.Infrastructure.Constants;
using LordeTro.XtraBanner.Infrastructure.Extensions;
using LordeTro.XtraBanner.MMC.ViewModels;

namespace App
{
    internal sealed partial class RuleEditorForm : Form
    {
        private readonly bool isReadOnly;
        private readonly DoNotEnrichConfig doNotEnrichConfig;
        /// <summary>
        /// Holds the campaignStates argument as passed.
        /// </summary>
        private readonly IDictionary<Guid, string> campaignNames;
        private readonly bool isEditable;
        /// <summary>
        /// Holds the dateFormatLong argument, which is later passed to GetCampaignStats.
        /// </summary>
        private readonly string contextName;
        private readonly ToolTip toolTip;
        /// <summary>
        /// The rule the form works on, readable by callers. It is the caller's own instance only
        /// when newRule is true and a rule was passed, and a fresh Rule otherwise.
        /// </summary>
        internal readonly Rule CurrentRule;
        private IContainer components;
        private Button saveButton;
        private Button cancelButton;
        private TextBox ruleNameTextBox;
        private Label labelSubtitle;
        private Label descriptionLabel;
        private Label infoLabel;
        private PictureBox logoPictureBox;
        private Label statusLabel;
        private TabControl mainTabs;
        private TabPage generalTab;
        private TabPage invalidTabPage;
        private Label startLabel;
        private Label endLabel;
        private TabPage campaignsTab;
        private Label campaignsLabel;
        private Label ruleLabel;
        private DateTimePicker endDatePicker;
        private DateTimePicker startDatePicker;
        private Label enabledLabel;
        private CheckBox enabledCheckBox;
        private Label priorityLabel;
        private Label rateLabel;
        private Label limitLabel;
        private NumericUpDown limitUpDown;
        private Label notesLabel;
        private PictureBox previewPictureBox;
        private PictureBox iconPictureBox;
        private TabPage campaignGridTab;
        private DataGridView campaignGrid;
        private Button addButton;
        private Button editButton;
        private Button removeButton;
        private Button moveDownButton;
        private PictureBox campaignIconPictureBox;
        private DataGridViewTextBoxColumn columnSender;
        private DataGridViewNumericUpDown.DataGridViewNumericUpDownColumn columnCount;
        private DataGridViewTextBoxColumn columnSubject;
        private DataGridViewCheckBoxColumn enabledColumn;
        private DataGridViewTextBoxColumn columnKeyword;
        private DataGridViewTextBoxColumn columnMessage;
        private DataGridViewTextBoxColumn columnResponse;
        private DataGridViewTextBoxColumn notesColumn;
        private CheckedListBox channelList;
        private CheckedListBox checkedListRecipients;
        private FlowLayoutPanel buttonPanel;
        private RulesEditorComponent rulesEditor;
        private Button closeButton;

        /// <summary>
        /// Argument order matters to callers: the two booleans editable and readOnly come after the
        /// config and string, and ruleType defaults to Advertising when omitted.
        /// </summary>
        internal RuleEditorForm(bool newRule, Rule rule, IDictionary<Guid, string> campaignStates, DoNotEnrichConfig config, string dateFormatLong, bool editable, bool readOnly, RuleType ruleType = RuleType.Advertising)
        {
            // Created before the try block, so the tooltip exists even when the setup inside it
            // fails.
            toolTip = new ToolTip();
            try
            {
                // Set before InitializeComponent so the designer's layout is built with the
                // message-box font.
                Font = SystemFonts.MessageBoxFont;
                InitializeComponent();
                doNotEnrichConfig = config;
                contextName = dateFormatLong;
                isEditable = editable;
                campaignNames = campaignStates;
                isReadOnly = readOnly;
                HelpRequested += HandleHelpRequested;

                // When newRule is false, any passed rule is ignored and a new empty Rule is used.
                CurrentRule = newRule && rule != null ? rule : new Rule();
                // Overwrites whatever type the passed rule carried, so ruleType is what counts
                // from here on.
                CurrentRule.RuleType = ruleType;

                ApplyRuleType(ruleType, newRule);
                // The close button is shown only for the newRule case.
                closeButton.Visible = newRule;

                if (newRule && rule != null)
                {
                    // Only Retail and Advertising set a title; any other rule type keeps the title
                    // from InitializeComponent.
                    if (ruleType == RuleType.Retail)
                    {
                        Text = Strings.RetailRuleTitle + rule.Name;
                    }
                    else if (ruleType == RuleType.Advertising)
                    {
                        Text = Strings.AdvertisingRuleTitle + rule.Name;
                    }
                    ruleNameTextBox.Text = rule.Name;

                    List<CampaignViewModel> campaigns;
                    // Year 1 is the year of default(DateTime), so such a date counts as unset and
                    // the picker stays unchecked.
                    if (rule.StartDate.Year != 1)
                    {
                        startDatePicker.Value = rule.StartDate;
                        startDatePicker.Checked = true;
                    }
                    if (rule.EndDate.Year != 1)
                    {
                        endDatePicker.Value = rule.EndDate;
                        endDatePicker.Checked = true;
                    }
                    // NumericUpDown throws when the value lies outside its Minimum..Maximum range.
                    // Such a limit jumps to the catch block and leaves the later fields unfilled.
                    limitUpDown.Value = rule.Limit;
                    enabledCheckBox.Checked = rule.Enabled;

                    // Starts empty so the grid is still bound to a list when rule.Campaigns is
                    // null.
                    campaigns = new List<CampaignViewModel>();
                    if (rule.Campaigns != null)
                    {
                        campaigns = rule.Campaigns.Select(MapToViewModel).ToList();
                        IEnumerable<Guid> campaignIds = rule.Campaigns.Select(GetCampaignId);
                        // One reporting call fetches stats for all campaigns at once, instead of
                        // one call per row.
                        List<CampaignStats> campaignStats = ReportingService.Instance.GetCampaignStats(campaignIds, contextName).ToList();
                        foreach (var campaign in campaigns)
                        {
                            // Only the first matching stats entry is used; a campaign with no
                            // match keeps the statistics it had before.
                            CampaignStats stats = campaignStats.FirstOrDefault(s => Matches(campaign, s));
                            if (stats != null)
                            {
                                campaign.SetStatistics(stats.Impressions, stats.Clicks, stats.Conversions);
                            }
                        }
                    }
                    campaignGrid.DataSource = campaigns;
                }

                // Runs for new and existing rules alike, after the campaign grid is set up.
                BindRulesGrid();
                if (isEditable)
                {
                    // A true isEditable value switches the whole form to read-only and disables
                    // the editor and the add, edit and save buttons.
                    this.MakeReadOnly();
                    rulesEditor.Enabled = false;
                    addButton.Enabled = false;
                    editButton.Enabled = false;
                    saveButton.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // The error is reported here and the constructor returns normally, so the form can
                // be shown partly set up.
                FaultMessageHandler.Handle(MethodBase.GetCurrentMethod(), ex, Errors.InitialiseForm);
            }
        }
    }
}
