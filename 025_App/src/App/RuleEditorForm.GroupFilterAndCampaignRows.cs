/*
 * Supplies the rule editor form with its help handler, security-group checks against the current
 * rule, and small helpers for campaign and condition filtering. The help handler picks a topic
 * from the selected tab. The group checks compare ids with CurrentRule.SecurityGroupId, so
 * CurrentRule must be set before they run. DelegateCache holds static delegate slots and instance
 * methods that select or convert campaign and condition values, and ConditionContext filters
 * conditions by type and active state.
 */
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.MMC.HelpProvider;
using LordeTro.XtraBanner.MMC.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App
{
    internal sealed partial class RuleEditorForm : Form
    {
        #region Event Handlers

        private void HandleHelpRequested(object sender, HelpEventArgs e)
        {
            // Starts from the general rule form topic; tabs not listed below keep it unchanged.
            string helpTopic = HelpTopics.RuleForm;

            switch (mainTabs.SelectedIndex)
            {
                case (int)RuleFormTab.Targeting:
                    // Targeting replaces the topic outright, while Campaigns and Deployments
                    // append a suffix to the rule form topic.
                    helpTopic = HelpTopics.RuleTargetingDetailsWindow;
                    break;

                case (int)RuleFormTab.Campaigns:
                    helpTopic = string.Concat(helpTopic, HelpTopics.RuleCampaigns);
                    break;

                case (int)RuleFormTab.Deployments:
                    helpTopic = string.Concat(helpTopic, HelpTopics.RuleCreatives);
                    break;
            }

            Help.ShowHelp(this, HelpFile.Default, HelpNavigator.Topic, helpTopic);
            // Marking the event handled keeps the help request from being passed on to parent
            // controls.
            e.Handled = true;
        }

        #endregion
        #region Private Singles
        /// <summary>
        /// True only when the pair's key is the current rule's security group and its value equals
        /// the rule name box text, ignoring case; for example, "Promo" matches "PROMO".
        /// </summary>
        private bool MatchesRuleEntry(KeyValuePair<Guid, string> groupKeyValuePair)
        {
            if (groupKeyValuePair.Key == CurrentRule.SecurityGroupId)
            {
                return string.Compare(groupKeyValuePair.Value, ruleNameTextBox.Text, true) == 0;
            }

            return false;
        }

        /// <summary>
        /// This and IsGroupVisible both compare the group's id with the current rule's group id, so
        /// only the rule's own group passes.
        /// </summary>
        private bool CanAccessGroup(RuleSecurityGroup securityGroup)
        {
            return securityGroup.Id == CurrentRule.SecurityGroupId;
        }

        private bool IsGroupVisible(
            RuleSecurityGroup securityGroup)
        {
            return securityGroup.Id == CurrentRule.SecurityGroupId;
        }

        #endregion

        /// <summary>
        /// Pairs a campaign view model with a check against campaign statistics; Campaign must be
        /// assigned before Matches is called.
        /// </summary>
        private sealed class CampaignRow
        {
            public CampaignViewModel Campaign;

            public CampaignRow()
            {
            }

            internal bool Matches(CampaignStats campaignStats)
            {
                // Matching uses the security group id alone, not the campaign id.
                return campaignStats.SecurityGroupId == Campaign.SecurityGroupId;
            }
        }

        [Serializable]
        internal sealed class DelegateCache
        {
            /// <summary>
            /// Static delegate slots shared across all instances; they start null and are not
            /// assigned here.
            /// </summary>
            public static Func<Campaign, CampaignViewModel> ViewModelMapper;
            public static Func<Campaign, Guid> CampaignIdSelector;
            public static Func<CampaignViewModel, bool> VisibleFilter;
            public static Func<CampaignViewModel, Campaign> CampaignMapper;
            public static Func<Campaign, int> SortOrderSelector;
            public static Func<CampaignViewModel, byte> StatusCodeSelector;
            public static Func<CampaignViewModel, int> WeightSelector;
            public static Func<BaseCondition, bool> ActiveConditionFilter;
            public static Func<BaseCondition, bool> SatisfiedConditionFilter;

            /// <summary>
            /// Single shared instance whose methods can be bound to the delegate fields.
            /// </summary>
            public static readonly DelegateCache Instance = new DelegateCache();

            public DelegateCache()
            {
            }

            internal CampaignViewModel MapToViewModel(Campaign campaign)
            {
                // Returns the same campaign, typed as a view model through the conversion the
                // types define.
                return campaign;
            }

            internal Guid GetCampaignId(Campaign campaign)
            {
                return campaign.Id;
            }

            internal bool IsPublished(CampaignViewModel campaignViewModel)
            {
                // True only when the user's access level on the campaign equals the Admin level.
                return campaignViewModel.UserAccessLevel == (byte)SecurityGroupAccessLevel.Admin;
            }

            internal Campaign MapToCampaign(CampaignViewModel campaignViewModel)
            {
                return campaignViewModel;
            }

            internal int GetPriority(Campaign campaign)
            {
                // Uses the object's hash code as the ordering key.
                return campaign.GetHashCode();
            }

            internal byte GetStatusCode(CampaignViewModel campaignViewModel)
            {
                // The status code and the weight both read the view model's Priority byte;
                // GetWeight widens it to int.
                return campaignViewModel.Priority;
            }

            internal int GetWeight(CampaignViewModel campaignViewModel)
            {
                return campaignViewModel.Priority;
            }

            internal bool EvaluateActive(BaseCondition condition)
            {
                // EvaluateActive and EvaluateCondition both return the condition's IsActive flag.
                return condition.IsActive;
            }

            internal bool EvaluateCondition(BaseCondition condition)
            {
                return condition.IsActive;
            }
        }

        /// <summary>
        /// MatchesExpected returns false for any condition that is not a TCondition, and otherwise
        /// compares IsActive with ExpectedResult, which defaults to false.
        /// </summary>
        private sealed class ConditionContext<TCondition> where TCondition : BaseCondition
        {
            public bool ExpectedResult;

            public ConditionContext()
            {
            }

            internal bool MatchesExpected(BaseCondition condition)
            {
                return condition is TCondition && ((TCondition)condition).IsActive == ExpectedResult;
            }
        }
    }
}
