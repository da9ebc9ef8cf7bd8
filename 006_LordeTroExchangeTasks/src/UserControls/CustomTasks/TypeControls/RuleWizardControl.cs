/*
 * Builds a two-step condition picker for a dynamic group filter: a checkbox list of eighteen fixed
 * conditions, and a panel where the checked conditions are shown for editing. Initialize stores
 * the incoming filter text and then builds the list. Each fixed attribute is searched for in that
 * text, and any values found become a checked condition in the working rule. Checking or
 * unchecking a row adds or removes a clone of that row's condition in the working rule and redraws
 * the panel. Value turns the working rule back into filter text each time it is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.RulesWizard;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.ExchangeTasks.Properties;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
    public class RuleWizardControl : UserControl
    {
        /// <summary>
        /// Draws _ruleDynamic into panelRule; it must exist before any row is checked, because the
        /// check handler calls Display on it.
        /// </summary>
        private DynamicGroupRuleViewDetails _ruleViewDetails;
        /// <summary>
        /// Catalogue of every selectable condition; its order fixes the list row order that the
        /// indexes passed to GetParseFilter depend on.
        /// </summary>
        private DynamicGroupRule _ruleMaster;
        /// <summary>
        /// Working rule holding only the checked or parsed conditions, and the sole source of
        /// Value.
        /// </summary>
        private DynamicGroupRule _ruleDynamic;
        private readonly IExchangeObject _exchangeObject;
        private readonly IUserInteraction _ui;
        private bool _isPrecannedFilterType;
        private bool _setCustomFilter;
        /// <summary>
        /// Raw filter text read by GetParseFilter; it is parsed only when InitializeRules runs.
        /// </summary>
        private string _recipientFilter;

        private IContainer components;
        private ListView listViewConditions;
        private ColumnHeader columnHeaderRule;
        private Panel panelRule;
        private Label labelStep2;
        private Label labelStep1;

        public string Value
        {
            // Computed from _ruleDynamic on every read, so it reflects the current checks and
            // edits rather than the text that was passed in.
            get
            {
                return Helpers.GetCmdletParamCustomFilter(_ruleDynamic);
            }
            // Only stores the text; nothing is parsed or checked until InitializeRules runs.
            set
            {
                _recipientFilter = value;
            }
        }

        public RuleWizardControl(IExchangeObject exchangeObject, IUserInteraction ui)
        {
            InitializeComponent();
            _exchangeObject = exchangeObject;
            _ui = ui;
        }

        private void InitializeRules()
        {
            // Created first because setting Checked in GetParseFilter below can reach the
            // ItemCheck handler, which calls Display on this object.
            _ruleViewDetails = new DynamicGroupRuleViewDetails(this, _ui, panelRule);

            _ruleMaster = new DynamicGroupRule();
            _ruleDynamic = new DynamicGroupRule();
            // Each condition gets a label with a {0} slot. There are 18 entries in all: state,
            // department, company, then custom 1 to 15, which become list rows 0 to 17.
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_STATE + " {0}", Resources.DYNAMIC_GROUP_CONDITION_STATE, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_DEPARTMENT + " {0}", Resources.DYNAMIC_GROUP_CONDITION_DEPARTMENT, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_COMPANY + " {0}", Resources.DYNAMIC_GROUP_CONDITION_COMPANY, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM1 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM1, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM2 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM2, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM3 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM3, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM4 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM4, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM5 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM5, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM6 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM6, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM7 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM7, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM8 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM8, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM9 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM9, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM10 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM10, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM11 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM11, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM12 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM12, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM13 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM13, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM14 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM14, null));
            _ruleMaster.Conditions.Add(new DynamicGroupRulesCollections(Resources.DYNAMIC_GROUP_CONDITION_CUSTOM15 + " {0}", Resources.DYNAMIC_GROUP_CONDITION_CUSTOM15, null));
            DynamicGroupRuleViewItem.Prepare(listViewConditions);

            foreach (DynamicGroupRuleCondition condition in _ruleMaster.Conditions)
            {
                // The LinkLabel underlines only the value part of the text, from ValueStart for
                // the length of ValueText. The Tag keeps the master condition, which the check
                // handler and GetParseFilter clone.
                var viewItem = new DynamicGroupRuleViewItem(new LinkLabel
                {
                    Text = condition.Text,
                    LinkArea = new LinkArea(condition.ValueStart, condition.ValueText.Length)
                })
                {
                    Tag = condition
                };

                listViewConditions.Items.Add(viewItem);
            }

            // These indexes must match the order of the Conditions.Add calls above: 0 is state, 1
            // department, 2 company, and 3 to 17 are CustomAttribute1 to 15. An empty filter makes
            // every call return at once.
            GetParseFilter(Resources.DYNAMIC_GROUP_CONDITION_FILTER_STATE_OR_PROVINCE, 0);
            GetParseFilter(Resources.DYNAMIC_GROUP_CONDITION_FILTER_DEPARTMENT, 1);
            GetParseFilter(Resources.DYNAMIC_GROUP_CONDITION_FILTER_COMPANY, 2);
            GetParseFilter("CustomAttribute1", 3);
            GetParseFilter("CustomAttribute2", 4);
            GetParseFilter("CustomAttribute3", 5);
            GetParseFilter("CustomAttribute4", 6);
            GetParseFilter("CustomAttribute5", 7);
            GetParseFilter("CustomAttribute6", 8);
            GetParseFilter("CustomAttribute7", 9);
            GetParseFilter("CustomAttribute8", 10);
            GetParseFilter("CustomAttribute9", 11);
            GetParseFilter("CustomAttribute10", 12);
            GetParseFilter("CustomAttribute11", 13);
            GetParseFilter("CustomAttribute12", 14);
            GetParseFilter("CustomAttribute13", 15);
            GetParseFilter("CustomAttribute14", 16);
            GetParseFilter("CustomAttribute15", 17);
        }

        private void RuleWizardControlLoad(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The filter must be stored before InitializeRules, since GetParseFilter reads it from the
        /// field.
        /// </summary>
        public void Initialize(string value)
        {
            _recipientFilter = value;

            InitializeRules();
        }

        private void ListViewConditionsItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Makes the toggled row the only selected and focused row.
            listViewConditions.SelectedItems.Clear();
            listViewConditions.Items[e.Index].Selected = true;
            listViewConditions.Items[e.Index].Focused = true;

            var item = (DynamicGroupRulePart)listViewConditions.Items[e.Index].Tag;

            if (e.NewValue == CheckState.Checked)
            {
                // On check, a clone of the row's master condition goes into the working rule. It
                // is skipped if a condition with the same TextFormat is already there, as happens
                // when GetParseFilter added it first.
                var condition = (DynamicGroupRuleCondition)item.Clone();

                if (_ruleDynamic.Conditions.FindByFormat(condition.TextFormat) == null)
                {
                    _ruleDynamic.Conditions.Add(condition);
                }
            }
            else
            {
                // On uncheck, the condition found by the row's TextFormat is removed from the
                // working rule.
                _ruleDynamic.Conditions.Remove(_ruleDynamic.Conditions.FindByFormat(item.TextFormat));
            }

            // The panel is redrawn from the working rule after every toggle.
            _ruleViewDetails.Display(_ruleDynamic);
        }

        /// <summary>
        /// Collects every value written for one attribute in the filter. If there are any, it adds
        /// one condition holding them comma-joined and checks that attribute's row.
        /// </summary>
        private void GetParseFilter(string conditionName, int conditionIndex)
        {
            string sFilter = _recipientFilter;
            if (string.IsNullOrEmpty(sFilter))
            {
                return;
            }

            string sEquals = conditionName + Resources.DYNAMIC_CONDITION_EQUALS;
            string sLike = conditionName + Resources.DYNAMIC_CONDITION_LIKE;
            // Example: a filter holding the attribute with the equals suffix and the value Sales,
            // then again with the value HR, yields parseValue "Sales,HR,". After the trailing
            // comma is cut, the condition value is "Sales,HR".
            string parseValue = String.Empty;
            // Each match moves i to the closing quote, so the next search starts beyond the value
            // already taken. Whichever of the equals and like forms occurs first is taken.
            for (int i = 0; i < sFilter.Length; i = i + 1)
            {
                var startIndex = sFilter.IndexOf(sEquals, i);
                var likeIndex = sFilter.IndexOf(sLike, i);
                if (-1 < startIndex && (likeIndex < 0 || startIndex <= likeIndex))
                {
                    startIndex = startIndex + sEquals.Length;
                }
                else
                {
                    startIndex = likeIndex;
                    if (-1 < startIndex)
                    {
                        startIndex = startIndex + sLike.Length;
                    }
                    else
                    {
                        break;
                    }
                }
                // The value runs from the end of the matched suffix up to the next single quote.
                int endIndex = sFilter.IndexOf("'", startIndex);
                string sValue = sFilter.Substring(startIndex, endIndex - startIndex);
                parseValue = parseValue + sValue + ",";
                // i is set to the closing quote, and the loop's increment then moves the next
                // search past it.
                i = endIndex;
            }
            // No match leaves parseValue empty, so no condition is added and the row stays
            // unchecked.
            if (parseValue.Length <= 0)
            {
                return;
            }

            // Works on a clone of the row's master condition and drops the trailing comma from the
            // joined values.
            var ruleCondition = (DynamicGroupRuleCondition)((DynamicGroupRulePart)listViewConditions.Items[conditionIndex].Tag).Clone();
            ruleCondition.Value = parseValue.Substring(0, parseValue.Length - 1);

            // Added before Checked is set because setting Checked can raise ItemCheck. That
            // handler adds a condition only when FindByFormat returns null, then redraws the
            // panel.
            _ruleDynamic.Conditions.Add(ruleCondition);
            listViewConditions.Items[conditionIndex].Checked = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the checkbox list for step 1 above the scrolling panel for step 2, and wires
        /// the list's ItemCheck to the toggle handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewConditions = new System.Windows.Forms.ListView();
            this.columnHeaderRule = new System.Windows.Forms.ColumnHeader();
            this.panelRule = new System.Windows.Forms.Panel();
            this.labelStep2 = new System.Windows.Forms.Label();
            this.labelStep1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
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
            this.listViewConditions.Location = new System.Drawing.Point(3, 20);
            this.listViewConditions.Name = "listViewConditions";
            this.listViewConditions.Size = new System.Drawing.Size(423, 156);
            this.listViewConditions.TabIndex = 5;
            this.listViewConditions.UseCompatibleStateImageBehavior = false;
            this.listViewConditions.View = System.Windows.Forms.View.Details;
            this.listViewConditions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ListViewConditionsItemCheck);
            // 
            // columnHeaderRule
            // 
            this.columnHeaderRule.Width = 400;
            // 
            // panelRule
            // 
            this.panelRule.AutoScroll = true;
            this.panelRule.BackColor = System.Drawing.SystemColors.Window;
            this.panelRule.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelRule.Location = new System.Drawing.Point(3, 200);
            this.panelRule.Name = "panelRule";
            this.panelRule.Size = new System.Drawing.Size(423, 119);
            this.panelRule.TabIndex = 7;
            // 
            // labelStep2
            // 
            this.labelStep2.AutoSize = true;
            this.labelStep2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelStep2.Location = new System.Drawing.Point(0, 184);
            this.labelStep2.Name = "labelStep2";
            this.labelStep2.Size = new System.Drawing.Size(268, 13);
            this.labelStep2.TabIndex = 6;
            this.labelStep2.Text = "Step 2: Edit the condition(s) (Click an underlined value):";
            // 
            // labelStep1
            // 
            this.labelStep1.AutoSize = true;
            this.labelStep1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelStep1.Location = new System.Drawing.Point(0, 4);
            this.labelStep1.Name = "labelStep1";
            this.labelStep1.Size = new System.Drawing.Size(134, 13);
            this.labelStep1.TabIndex = 4;
            this.labelStep1.Text = "Step 1: Select condition(s):";
            // 
            // RuleWizardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewConditions);
            this.Controls.Add(this.panelRule);
            this.Controls.Add(this.labelStep2);
            this.Controls.Add(this.labelStep1);
            this.Name = "RuleWizardControl";
            this.Size = new System.Drawing.Size(428, 321);
            this.Load += new System.EventHandler(this.RuleWizardControlLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
