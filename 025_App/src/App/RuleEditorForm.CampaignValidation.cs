/*
 * Checks the rule editor's inputs before the dialog closes. Each problem shows an icon beside the
 * relevant area, switches to that area's tab and attaches the message as a tooltip. The rule name,
 * the rules editor's error text and the campaigns bound to the grid are checked in that order, so
 * when several fail, the tab of the last failing check stays selected. ValidateCampaigns returns
 * true when at least one check flagged a problem, and false when none did or when an exception was
 * caught and logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.MMC.Properties;
using LordeTro.XtraBanner.MMC.ViewModels;

namespace App
{
    internal sealed partial class RuleEditorForm : Form
    {
        private bool ValidateCampaigns()
        {
            try
            {
                var dialogCompletedSuccessfully = false;
                // Clears tooltips from an earlier pass so only messages raised now remain; icon
                // visibility is reset separately in each branch below.
                toolTip.RemoveAll();

                if (string.IsNullOrEmpty(ruleNameTextBox.Text))
                {
                    logoPictureBox.Visible = true;
                    mainTabs.SelectedTab = generalTab;
                    toolTip.SetToolTip(logoPictureBox, Resources.RuleNameRequired);
                    dialogCompletedSuccessfully = true;
                }
                else
                {
                    logoPictureBox.Visible = false;
                    // A non-empty name is tested against every existing campaign name through
                    // MatchesRuleEntry, and any match is flagged as a duplicate.
                    if (campaignNames.Any(MatchesRuleEntry))
                    {
                        logoPictureBox.Visible = true;
                        mainTabs.SelectedTab = generalTab;
                        toolTip.SetToolTip(logoPictureBox, Resources.RuleNameAlreadyExists);
                        dialogCompletedSuccessfully = true;
                    }
                }

                string rulesError = rulesEditor.ErrorMessage;
                if (rulesError == string.Empty)
                {
                    previewPictureBox.Visible = false;
                    iconPictureBox.Visible = false;
                }
                else
                {
                    previewPictureBox.Visible = true;
                    iconPictureBox.Visible = true;
                    mainTabs.SelectedTab = invalidTabPage;
                    toolTip.SetToolTip(previewPictureBox, rulesError);
                    toolTip.SetToolTip(iconPictureBox, rulesError);
                    dialogCompletedSuccessfully = true;
                }

                // When the grid is not bound to a non-empty list of view models, all campaign
                // checks are skipped and the campaign icon keeps its earlier visibility.
                if (campaignGrid.DataSource is List<CampaignViewModel> campaigns && campaigns.Count > 0)
                {
                    // A published campaign flags the grid on its own, and banner validation runs
                    // only when no campaign is published.
                    if (campaigns.Any(c => c.IsPublished))
                    {
                        campaignIconPictureBox.Visible = true;
                        mainTabs.SelectedTab = campaignGridTab;
                        toolTip.SetToolTip(campaignIconPictureBox, Resources.CampaignOnAir);
                        dialogCompletedSuccessfully = true;
                    }
                    else
                    {
                        // This query is deferred, so it is enumerated once by the loops below and
                        // again by Sum.
                        var eligibleCampaigns = campaigns.Select(c => c.Campaign);
                        var erroneousCampaigns = new List<string>();
                        foreach (var campaign in eligibleCampaigns)
                        {
                            foreach (var banner in campaign.BaseBanners)
                            {
                                // Each banner error becomes one formatted line naming the
                                // campaign, the banner id and the error.
                                foreach (var error in banner.GetValidationErrors(campaign.Id))
                                    erroneousCampaigns.Add(string.Format(Resources.BannerSignatureFormat, campaign.Name, banner.Id, error));
                            }
                        }

                        // A total priority of zero, for example two campaigns both at priority 0,
                        // adds its own message even when no banner reported an error.
                        if (eligibleCampaigns.Sum(c => c.Priority) == 0)
                            erroneousCampaigns.Add(Resources.NoBannerFoundError);

                        if (erroneousCampaigns.Any())
                        {
                            campaignIconPictureBox.Visible = true;
                            mainTabs.SelectedTab = campaignGridTab;
                            // Messages are joined one per line into a single tooltip.
                            toolTip.SetToolTip(campaignIconPictureBox, string.Join(System.Environment.NewLine, erroneousCampaigns.ToArray()));
                            dialogCompletedSuccessfully = true;
                        }
                        else
                        {
                            campaignIconPictureBox.Visible = false;
                            // With no errors, the icon is hidden and its tooltip is set to an
                            // empty string.
                            toolTip.SetToolTip(campaignIconPictureBox, "");
                        }
                    }
                }
                return dialogCompletedSuccessfully;
            }
            catch (Exception ex)
            {
                // The exception is logged and the method returns false, the same result as when no
                // problem was found.
                LoggerFactory.GetLogger().Error(ex, Resources.CampaignDialogStartProgressFailureMessage);
                return false;
            }
        }
    }
}
