/*
 * Handles the save, close, load, tab and campaign events of RuleEditorForm. OnSaveClicked passes
 * values read from the form's controls, entries from campaignGrid and conditions from rulesEditor
 * to calls on CurrentRule. It then sets the form's DialogResult through SelfInstanceHolder5, in
 * some cases after a prompt built by BuildRuleSummary. OnAddCampaignClicked and OnCampaignsChanged
 * both go through EditCampaign, which opens CampaignEditorForm and writes back only when that
 * editor returns a non-null campaign. campaignGrid's data source, read as a
 * List<CampaignViewModel>, is the state the campaign handlers and saving share. Every handler
 * except OnTabSelected logs exceptions through Holder105 and does not rethrow them.
 */
namespace App
{
    using System.Linq;
    using LordeTro.Forms.UserControls;
    using LordeTro.XtraBanner.Common.Models.Config;
    using LordeTro.XtraBanner.Common;
    using LordeTro.XtraBanner.Common.Models.Campaigns;
    using LordeTro.XtraBanner.Common.Models.Rules;
    using LordeTro.XtraBanner.MMC.ViewModels;
    using System.Windows.Forms;
    using System;
    using System.Collections.Generic;
    
    
    internal sealed partial class RuleEditorForm : Form
    {
        
        private void OnSaveClicked(object sender, System.EventArgs e)
        {
            try {
                // The `as` cast yields null when the grid's data source is not a
                // List<CampaignViewModel>. In that case the campaign loop below is skipped and
                // does not fail.
                var campaigns = MarkerType069.ca5961aa109661e8f2becca9a4cbc08e2(campaignGrid) as List<CampaignViewModel>;
                // When ValidateCampaigns returns false, nothing reaches CurrentRule. The else
                // branch only reports the problem and sets a DialogResult.
                if (ValidateCampaigns()) {
                    StaticHolder058.ca5961aa109661e8f2becca9a4cbc08e2(this.CurrentRule, SelfInstanceHolder27.ca5961aa109661e8f2becca9a4cbc08e2(ruleNameTextBox));
                    System.DateTime startValue, startOffset, startDate;
                    // When SingletonHolder93 returns false for the picker, the start date is
                    // default(DateTime), which is DateTime.MinValue (0001-01-01 00:00). The
                    // picker's value is not used.
                    if (!SingletonHolder93.ca5961aa109661e8f2becca9a4cbc08e2(startDatePicker)) {
                        startDate = default(System.DateTime);
                    }
                    else {
                        // Both calls take their argument by ref, so each needs its own local read
                        // from the same picker. The date is startValue combined by ValveGroups
                        // with the negated result of SelfInstanceHolder12 on startOffset.
                        startValue = Kame.ca5961aa109661e8f2becca9a4cbc08e2(startDatePicker);
                        startOffset = Kame.ca5961aa109661e8f2becca9a4cbc08e2(startDatePicker);
                        startDate = ValveGroups.c44c1cfa166dbd8d52a924f1d0e1a6c87(ref startValue, -SelfInstanceHolder12.c44c1cfa166dbd8d52a924f1d0e1a6c87(ref startOffset));
                    }
                    StaticHolder123.ca5961aa109661e8f2becca9a4cbc08e2(this.CurrentRule, startDate);
                    System.DateTime endValue, endOffset, endDate;
                    // The end date follows the same rule as the start date: default(DateTime) when
                    // SingletonHolder93 is false, otherwise derived from two reads of
                    // endDatePicker.
                    if (!SingletonHolder93.ca5961aa109661e8f2becca9a4cbc08e2(endDatePicker)) {
                        endDate = default(System.DateTime);
                    }
                    else {
                        endValue = Kame.ca5961aa109661e8f2becca9a4cbc08e2(endDatePicker);
                        endOffset = Kame.ca5961aa109661e8f2becca9a4cbc08e2(endDatePicker);
                        endDate = ValveGroups.c44c1cfa166dbd8d52a924f1d0e1a6c87(ref endValue, -SelfInstanceHolder12.c44c1cfa166dbd8d52a924f1d0e1a6c87(ref endOffset));
                    }
                    Holder123.ca5961aa109661e8f2becca9a4cbc08e2(this.CurrentRule, endDate);
                    IconSet.ca5961aa109661e8f2becca9a4cbc08e2(this.CurrentRule, Holder009.c44c1cfa166dbd8d52a924f1d0e1a6c87(InstanceHolder050.ca5961aa109661e8f2becca9a4cbc08e2(limitUpDown)));
                    MarkerType139.ca5961aa109661e8f2becca9a4cbc08e2(this.CurrentRule, CheckedReader.ca5961aa109661e8f2becca9a4cbc08e2(enabledCheckBox));
                    SingletonHolder29.ca5961aa109661e8f2becca9a4cbc08e2(this.CurrentRule, SelfInstanceHolder42.c44c1cfa166dbd8d52a924f1d0e1a6c87());
                    InstanceHolder073.ca5961aa109661e8f2becca9a4cbc08e2(this.CurrentRule, Holder026.c44c1cfa166dbd8d52a924f1d0e1a6c87());
                    // A null list from the cast skips all campaign handling for the rule.
                    // Conditions and the DialogResult below still run.
                    if ((campaigns != null)) {
                        // OrderByDescending is stable, so campaigns with equal GetStatusCode
                        // values keep their grid order. ToList builds a new list, so the grid's
                        // own list keeps its order; only the handing over to the rule follows the
                        // sort.
                        campaigns = campaigns.OrderByDescending<CampaignViewModel, byte>(DelegateCache.Instance.GetStatusCode).ToList();
                        foreach (var campaign in campaigns) {
                            // Only campaigns whose Holder082 value exceeds the stored threshold
                            // are passed on with BrakeCurves of CurrentRule. The rest are not
                            // passed.
                            if ((Holder082.ca5961aa109661e8f2becca9a4cbc08e2(campaign) > EmbeddedBinaryReader.ReadInt32(14712))) {
                                SuspensionTuning.ca5961aa109661e8f2becca9a4cbc08e2(BrakeCurves.ca5961aa109661e8f2becca9a4cbc08e2(this.CurrentRule), SelfInstanceHolder13.ca5961aa109661e8f2becca9a4cbc08e2(campaign));
                            }
                        }
                    }
                    // The three boolean arguments to Holder114 come from stored ints, each read as
                    // true when it is non-zero.
                    foreach (var ruleElement in Holder114.ca5961aa109661e8f2becca9a4cbc08e2(rulesEditor, (EmbeddedBinaryReader.ReadInt32(14716) != 0), (EmbeddedBinaryReader.ReadInt32(14720) != 0), (EmbeddedBinaryReader.ReadInt32(14724) != 0))) {
                        // Elements for which Holder013 returns true are skipped. Holder013 is
                        // given the element's type information and the BaseCondition type handle.
                        if (!Holder013.c44c1cfa166dbd8d52a924f1d0e1a6c87(WeatherCycle.ca5961aa109661e8f2becca9a4cbc08e2(MarkerType059.ca5961aa109661e8f2becca9a4cbc08e2(ruleElement)), ListTypeProvider.c44c1cfa166dbd8d52a924f1d0e1a6c87(typeof(BaseCondition).TypeHandle))) {
                            // The `as` cast leaves condition null for any object that is not a
                            // BaseCondition, and such elements are skipped without error.
                            var condition = SelfInstanceHolder77.c44c1cfa166dbd8d52a924f1d0e1a6c87(MarkerType059.ca5961aa109661e8f2becca9a4cbc08e2(ruleElement)) as BaseCondition;
                            if (!((condition == null))) {
                                // Two values from the element are passed to the condition before
                                // the condition is handed to the MarkerType128 collection of
                                // CurrentRule. The condition therefore already carries them at
                                // that point.
                                SingletonHolder81.ca5961aa109661e8f2becca9a4cbc08e2(condition, TaxRegion.ca5961aa109661e8f2becca9a4cbc08e2(ruleElement));
                                InstanceHolder121.ca5961aa109661e8f2becca9a4cbc08e2(condition, SliderScale.ca5961aa109661e8f2becca9a4cbc08e2(ruleElement));
                                TrapTriggers.ca5961aa109661e8f2becca9a4cbc08e2(MarkerType128.ca5961aa109661e8f2becca9a4cbc08e2(this.CurrentRule), condition);
                            }
                        }
                    }
                    // A null summary skips the prompt and goes straight to the DialogResult at the
                    // end of this branch.
                    var summary = BuildRuleSummary();
                    if ((summary != null)) {
                        // The prompt's result is compared as an int with a stored value. On a
                        // match the form gets one DialogResult and returns early; otherwise
                        // control falls through to the other DialogResult below.
                        if ((((int)(InstanceHolder112.c44c1cfa166dbd8d52a924f1d0e1a6c87(this, summary, SingletonHolder38.c44c1cfa166dbd8d52a924f1d0e1a6c87(), ((MessageBoxButtons)(EmbeddedBinaryReader.ReadInt32(14728))), ((MessageBoxIcon)(EmbeddedBinaryReader.ReadInt32(14732))), ((MessageBoxDefaultButton)(EmbeddedBinaryReader.ReadInt32(14736))))) 
                                    == EmbeddedBinaryReader.ReadInt32(14740)))) {
                            SelfInstanceHolder5.c44c1cfa166dbd8d52a924f1d0e1a6c87(this, ((DialogResult)(EmbeddedBinaryReader.ReadInt32(14744))));
                            return;
                        }
                    }
                    // Reached when there is no summary or when the prompt answer did not match.
                    SelfInstanceHolder5.c44c1cfa166dbd8d52a924f1d0e1a6c87(this, ((DialogResult)(EmbeddedBinaryReader.ReadInt32(14748))));
                }
                else {
                    // Validation failed. The message starts from Delta() and gains the tooltip
                    // text of each of the three picture boxes for which Holder122 returns false.
                    var message = Delta.c44c1cfa166dbd8d52a924f1d0e1a6c87();
                    if (!Holder122.c44c1cfa166dbd8d52a924f1d0e1a6c87(InstanceHolder045.ca5961aa109661e8f2becca9a4cbc08e2(this.toolTip, this.logoPictureBox))) {
                        // The logo and campaign icon tooltips are joined through
                        // SelfInstanceHolder46, with MarkerType096's value and a stored string.
                        // The preview tooltip instead goes through Holder108, which takes no
                        // stored string.
                        message = SelfInstanceHolder46.c44c1cfa166dbd8d52a924f1d0e1a6c87(message, MarkerType096.c44c1cfa166dbd8d52a924f1d0e1a6c87(), EmbeddedStringReader.ReadInternedString(17176), InstanceHolder045.ca5961aa109661e8f2becca9a4cbc08e2(this.toolTip, this.logoPictureBox));
                    }
                    if (!Holder122.c44c1cfa166dbd8d52a924f1d0e1a6c87(InstanceHolder045.ca5961aa109661e8f2becca9a4cbc08e2(this.toolTip, this.campaignIconPictureBox))) {
                        message = SelfInstanceHolder46.c44c1cfa166dbd8d52a924f1d0e1a6c87(message, MarkerType096.c44c1cfa166dbd8d52a924f1d0e1a6c87(), EmbeddedStringReader.ReadInternedString(17176), InstanceHolder045.ca5961aa109661e8f2becca9a4cbc08e2(this.toolTip, this.campaignIconPictureBox));
                    }
                    if (!Holder122.c44c1cfa166dbd8d52a924f1d0e1a6c87(InstanceHolder045.ca5961aa109661e8f2becca9a4cbc08e2(this.toolTip, this.previewPictureBox))) {
                        message = Holder108.c44c1cfa166dbd8d52a924f1d0e1a6c87(message, MarkerType096.c44c1cfa166dbd8d52a924f1d0e1a6c87(), InstanceHolder045.ca5961aa109661e8f2becca9a4cbc08e2(this.toolTip, this.previewPictureBox));
                    }
                    // The result of this message box is not checked, so the DialogResult that
                    // follows is set whatever the user picks.
                    InstanceHolder112.c44c1cfa166dbd8d52a924f1d0e1a6c87(this, message, SingletonHolder38.c44c1cfa166dbd8d52a924f1d0e1a6c87(), ((MessageBoxButtons)(EmbeddedBinaryReader.ReadInt32(14752))), ((MessageBoxIcon)(EmbeddedBinaryReader.ReadInt32(14756))), ((MessageBoxDefaultButton)(EmbeddedBinaryReader.ReadInt32(14760))));
                    SelfInstanceHolder5.c44c1cfa166dbd8d52a924f1d0e1a6c87(this, ((DialogResult)(EmbeddedBinaryReader.ReadInt32(14764))));
                }
            }
            catch (Exception ex) {
                // The exception is logged with a stored message and not rethrown, so the click
                // event ends normally.
                Holder105.ca5961aa109661e8f2becca9a4cbc08e2(LoggerFactory.c44c1cfa166dbd8d52a924f1d0e1a6c87(), ex, EmbeddedStringReader.ReadInternedString(36258));
            }
        }
        
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            try {
                // A DialogResult is set only when the close reason, compared as an int, equals a
                // stored value. For any other reason this handler leaves the DialogResult
                // unchanged.
                if (((int)CloseReasonReader.ca5961aa109661e8f2becca9a4cbc08e2(e) == EmbeddedBinaryReader.ReadInt32(14768))) {
                    SelfInstanceHolder5.c44c1cfa166dbd8d52a924f1d0e1a6c87(this, ((DialogResult)(EmbeddedBinaryReader.ReadInt32(14772))));
                }
            }
            catch (Exception ex) {
                Holder105.ca5961aa109661e8f2becca9a4cbc08e2(LoggerFactory.c44c1cfa166dbd8d52a924f1d0e1a6c87(), ex, EmbeddedStringReader.ReadInternedString(36311));
            }
        }
        
        private void OnNameTextBoxChanged(object sender, System.EventArgs e)
        {
            try {
                // Every text change hands ruleNameTextBox to the same call, and any result is
                // discarded.
                c8841f612d148a0100d1127bb4fe2d8ee.ca5961aa109661e8f2becca9a4cbc08e2(this.ruleNameTextBox);
            }
            catch (Exception ex) {
                Holder105.ca5961aa109661e8f2becca9a4cbc08e2(LoggerFactory.c44c1cfa166dbd8d52a924f1d0e1a6c87(), ex, EmbeddedStringReader.ReadInternedString(36380));
            }
        }
        
        private void OnFormLoad(object sender, System.EventArgs e)
        {
            try {
                // The form, then mainTabs with generalTab, then ruleNameTextBox are passed to
                // their calls in this order, once when the form loads.
                Holder065.c44c1cfa166dbd8d52a924f1d0e1a6c87(this);
                StaticHolder138.ca5961aa109661e8f2becca9a4cbc08e2(this.mainTabs, this.generalTab);
                TrafficFlow.ca5961aa109661e8f2becca9a4cbc08e2(this.ruleNameTextBox);
            }
            catch (Exception ex) {
                Holder105.ca5961aa109661e8f2becca9a4cbc08e2(LoggerFactory.c44c1cfa166dbd8d52a924f1d0e1a6c87(), ex, EmbeddedStringReader.ReadInternedString(36439));
            }
        }
        
        private void OnTabSelected(object sender, TabControlEventArgs e)
        {
            // Holder044 gives an int key: 0 and 1 send buttonPanel to StaticHolder029, 2 and 3
            // send it to SelfInstanceHolder117, and any other value does nothing. This handler has
            // no try/catch, so an exception reaches its caller.
            switch (Holder044.ca5961aa109661e8f2becca9a4cbc08e2(e)) {
                case 0:
                case 1:
                    StaticHolder029.ca5961aa109661e8f2becca9a4cbc08e2(this.buttonPanel);
                    return;
                case 2:
                case 3:
                    SelfInstanceHolder117.ca5961aa109661e8f2becca9a4cbc08e2(this.buttonPanel);
                    return;
            }
        }
        
        private void OnAddCampaignClicked(object sender, System.EventArgs e)
        {
            try {
                var campaigns = MarkerType069.ca5961aa109661e8f2becca9a4cbc08e2(campaignGrid) as List<CampaignViewModel>;
                var rebindGrid = (byte)EmbeddedBinaryReader.ReadInt32(14776) != 0;
                // A null list, or one for which MarkerType141 reports zero, is replaced by a new
                // list from MarkerType103. In that case rebindGrid is taken from a second stored
                // value. The flag decides whether campaignGrid is given the list after editing.
                if (((campaigns == null) 
                            || (MarkerType141.ca5961aa109661e8f2becca9a4cbc08e2(campaigns) == 0))) {
                    campaigns = MarkerType103.c44c1cfa166dbd8d52a924f1d0e1a6c87();
                    rebindGrid = (byte)EmbeddedBinaryReader.ReadInt32(14780) != 0;
                }
                // When MarkerType141 equals a stored value and CurrentRule's SelfInstanceHolder6
                // value equals another stored value, a stored message is shown and no campaign is
                // created.
                if ((MarkerType141.ca5961aa109661e8f2becca9a4cbc08e2(campaigns) == EmbeddedBinaryReader.ReadInt32(14784))) {
                    if (((int)SelfInstanceHolder6.ca5961aa109661e8f2becca9a4cbc08e2(CurrentRule) == EmbeddedBinaryReader.ReadInt32(14788))) {
                        InstanceHolder112.c44c1cfa166dbd8d52a924f1d0e1a6c87(this, EmbeddedStringReader.ReadInternedString(36494), SingletonHolder38.c44c1cfa166dbd8d52a924f1d0e1a6c87(), ((MessageBoxButtons)(EmbeddedBinaryReader.ReadInt32(14792))), ((MessageBoxIcon)(EmbeddedBinaryReader.ReadInt32(14796))), ((MessageBoxDefaultButton)(EmbeddedBinaryReader.ReadInt32(14800))));
                        return;
                    }
                }
                // The presets depend on SelfInstanceHolder6 of CurrentRule. The first stored value
                // selects one set, zero selects another, and any other value leaves the campaign
                // as StaticHolder016 made it. If the stored value is itself zero, the first set
                // applies.
                var newCampaign = StaticHolder016.c44c1cfa166dbd8d52a924f1d0e1a6c87();
                if (((int)SelfInstanceHolder6.ca5961aa109661e8f2becca9a4cbc08e2(CurrentRule) == EmbeddedBinaryReader.ReadInt32(14804))) {
                    SingletonHolder92.ca5961aa109661e8f2becca9a4cbc08e2(newCampaign, EmbeddedStringReader.ReadInternedString(36587));
                    SingletonHolder102.ca5961aa109661e8f2becca9a4cbc08e2(newCampaign, ((byte)(EmbeddedBinaryReader.ReadInt32(14808))));
                    StaticHolder010.ca5961aa109661e8f2becca9a4cbc08e2(newCampaign, ((CampaignType)(EmbeddedBinaryReader.ReadInt32(14812))));
                }
                else {
                    if ((SelfInstanceHolder6.ca5961aa109661e8f2becca9a4cbc08e2(CurrentRule) == 0)) {
                        SingletonHolder92.ca5961aa109661e8f2becca9a4cbc08e2(newCampaign, EmbeddedStringReader.ReadInternedString(36646));
                        SingletonHolder102.ca5961aa109661e8f2becca9a4cbc08e2(newCampaign, ((byte)(EmbeddedBinaryReader.ReadInt32(14816))));
                        StaticHolder010.ca5961aa109661e8f2becca9a4cbc08e2(newCampaign, ((CampaignType)(EmbeddedBinaryReader.ReadInt32(14820))));
                    }
                }
                // The campaign joins the list only when EditCampaign returns true. A cancelled
                // edit leaves it out.
                if (EditCampaign(newCampaign)) {
                    CampaignListAdder.ca5961aa109661e8f2becca9a4cbc08e2(campaigns, newCampaign);
                }
                if ((rebindGrid == true)) {
                    Holder084.ca5961aa109661e8f2becca9a4cbc08e2(campaignGrid, campaigns);
                }
                // BindRulesGrid runs whether or not a campaign was added or the grid was rebound.
                BindRulesGrid();
            }
            catch (Exception ex) {
                Holder105.ca5961aa109661e8f2becca9a4cbc08e2(LoggerFactory.c44c1cfa166dbd8d52a924f1d0e1a6c87(), ex, EmbeddedStringReader.ReadInternedString(36699));
            }
        }
        
        private void OnCampaignsChanged(object sender, System.EventArgs e)
        {
            try {
                // Returns early unless Spire's value for the grid's SingletonHolder87 exceeds a
                // stored value.
                if ((Spire.ca5961aa109661e8f2becca9a4cbc08e2(SingletonHolder87.ca5961aa109661e8f2becca9a4cbc08e2(campaignGrid)) <= EmbeddedBinaryReader.ReadInt32(14824))) {
                    return;
                }
                var campaigns = MarkerType069.ca5961aa109661e8f2becca9a4cbc08e2(campaignGrid) as List<CampaignViewModel>;
                // The index is read from the item at a stored position in SingletonHolder87. It
                // must be below MarkerType141(campaigns), and a null list skips editing.
                var selectedIndex = SelfInstanceHolder103.ca5961aa109661e8f2becca9a4cbc08e2(ButtonSkin.ca5961aa109661e8f2becca9a4cbc08e2(SingletonHolder87.ca5961aa109661e8f2becca9a4cbc08e2(campaignGrid), EmbeddedBinaryReader.ReadInt32(14828)));
                if (((campaigns != null) 
                            && (selectedIndex < MarkerType141.ca5961aa109661e8f2becca9a4cbc08e2(campaigns)))) {
                    // EditCampaign's result is ignored here, because changes are written into the
                    // existing view model. The grid is not rebound.
                    EditCampaign(StaticHolder084.ca5961aa109661e8f2becca9a4cbc08e2(campaigns, selectedIndex));
                }
            }
            catch (Exception ex) {
                Holder105.ca5961aa109661e8f2becca9a4cbc08e2(LoggerFactory.c44c1cfa166dbd8d52a924f1d0e1a6c87(), ex, EmbeddedStringReader.ReadInternedString(36770));
            }
        }
        
        /// <summary>
        /// Opens CampaignEditorForm on the object from SelfInstanceHolder13, passing the form's
        /// doNotEnrichConfig, contextName and isEditable. A null result means nothing changed, and
        /// the method returns false. Otherwise SingletonHolder83 of the result is passed into that
        /// same object, Inlet of the result is stored on the view model, and the method returns
        /// true.
        /// </summary>
        private bool EditCampaign(LordeTro.XtraBanner.MMC.ViewModels.CampaignViewModel campaignViewModel)
        {
            var editedCampaign = CampaignEditorForm.EditCampaign(this, SelfInstanceHolder13.ca5961aa109661e8f2becca9a4cbc08e2(campaignViewModel), doNotEnrichConfig, contextName, isEditable);
            if ((editedCampaign != null)) {
                // Both write-backs finish before true is returned, so OnAddCampaignClicked adds a
                // view model that already holds the edited state.
                InstanceHolder134.ca5961aa109661e8f2becca9a4cbc08e2(SelfInstanceHolder13.ca5961aa109661e8f2becca9a4cbc08e2(campaignViewModel), SingletonHolder83.ca5961aa109661e8f2becca9a4cbc08e2(editedCampaign));
                SingletonHolder13.ca5961aa109661e8f2becca9a4cbc08e2(campaignViewModel, Inlet.ca5961aa109661e8f2becca9a4cbc08e2(editedCampaign));
                return true;
            }
            return false;
        }
    }
}
