/*
 * Handlers and helpers for the rule editor's campaign grid and its conditions. The grid is bound
 * to a List<CampaignViewModel>, so row indexes are used directly as list indexes; removing a row
 * edits that list and then calls BindRulesGrid to redraw it. Row add and remove events keep the
 * remove, edit and move-down buttons in step with the row count. AddCondition finds or creates a
 * condition on CurrentRule and passes it to rulesEditor, and BuildRuleSummary turns the rule's
 * exceptions and conditions into summary text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LordeTro.Exceptions;
using LordeTro.Forms.Interfaces;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.MMC;
using LordeTro.XtraBanner.MMC.ViewModels;

namespace App
{
    internal sealed partial class RuleEditorForm : Form
    {
        #region events

        /// <summary>
        /// Removes the selected campaign from the bound list, not just from the grid view, then
        /// rebinds so the grid shows the shortened list.
        /// </summary>
        private void IncreaseSelectedWeight(object sender, EventArgs e)
        {
            try
            {
                // Exits when the selection count is at or below a threshold read from embedded
                // data, so the indexed access below is not reached for too small a selection.
                if (this.campaignGrid.SelectedRows.Count <= EmbeddedBinaryReader.ReadInt32(14840))
                {
                    return;
                }

                List<CampaignViewModel> dataSource = 
                    this.campaignGrid.DataSource as List<CampaignViewModel>;
                // The grid row index doubles as the list index, which holds only while the grid
                // stays bound to this same list in its original order.
                int currentServiceRow = 
                    this.campaignGrid.SelectedRows[EmbeddedBinaryReader.ReadInt32(14844)].Index;

                if (dataSource != null)
                {
                    // The bounds check covers an index that no longer matches the list, such as
                    // the grid's new-row placeholder.
                    if (currentServiceRow < dataSource.Count)
                    {
                       dataSource.RemoveAt(currentServiceRow);

                       BindRulesGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.NotifyError(TraceLogger.Instance, ex, AppointmentStrings.EXCEPTIONINENRICHRULESPREVEXECFUNC);
            }
        }

        /// <summary>
        /// Opens the campaign editor for the selected row's underlying campaign, using the same
        /// selection and bounds checks as the removal handler.
        /// </summary>
        private void EditSelectedCampaign(object sender, EventArgs e)
        {
            try
            {
                if (this.campaignGrid.SelectedRows.Count <= EmbeddedBinaryReader.ReadInt32(14848))
                {
                    return;
                }

                List<CampaignViewModel> dataSource = 
                    this.campaignGrid.DataSource as List<CampaignViewModel>;
                int currentServiceRow =
                    this.campaignGrid.SelectedRows[EmbeddedBinaryReader.ReadInt32(14852)].Index;

                if (dataSource != null)
                {
                    if (currentServiceRow < dataSource.Count)
                    {
                        CampaignViewModel item = dataSource[currentServiceRow];

                        // The model's Campaign object itself is handed to the editor, along with
                        // the form's enrich configuration and context name.
                        CampaignEditorForm.ShowEditor(this, item.Campaign, this.doNotEnrichConfig, this.contextName);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.NotifyError(TraceLogger.Instance, ex, AppointmentStrings.EXCEPTIONINENRICHRULESNEXTEXECFUNC);
            }
        }

        private void HandleCellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Clicks on the count and enabled columns are ignored, so only clicks on other
                // columns call OnCampaignsChanged.
                if (this.columnCount.Index == e.ColumnIndex
                    || this.enabledColumn.Index == e.ColumnIndex)
                {
                    return;
                }

                this.OnCampaignsChanged(sender, e);
            }
            catch (Exception ex)
            {
                ExceptionHandler.NotifyError(TraceLogger.Instance, ex, AppointmentStrings.EXCEPTIONINENRICHRULESCELLFMTEXECFUNC);
            }
        }

        private void HandleCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                this.OnCampaignsChanged(sender, e);
            }
            catch (Exception ex)
            {
                ExceptionHandler.NotifyError(TraceLogger.Instance, ex, AppointmentStrings.EXCEPTIONINENRICHRULESCELLFMTEXECFUNC);
            }
        }

        /// <summary>
        /// Called after rows are added or removed. Each button compares RowCount with its own
        /// threshold from embedded data.
        /// </summary>
        private void UpdateButtonStates()
        {
            this.removeButton.Enabled = this.campaignGrid.RowCount > EmbeddedBinaryReader.ReadInt32(14856);
            // While the form is editable, the edit button ignores the row count and depends only
            // on whether a stored embedded value is nonzero.
            this.editButton.Enabled = !this.isEditable
                ? this.campaignGrid.RowCount > EmbeddedBinaryReader.ReadInt32(14860)
                : EmbeddedBinaryReader.ReadInt32(14864) != 0;
            this.moveDownButton.Enabled = this.campaignGrid.RowCount > EmbeddedBinaryReader.ReadInt32(14868);
        }

        private void HandleRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            try
            {
                this.UpdateButtonStates();
            }
            catch (Exception ex)
            {
                ExceptionHandler.NotifyError(TraceLogger.Instance, ex, EmbeddedStringReader.ReadInternedString(37054));
            }
        }

        private void HandleRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            try
            {
                this.UpdateButtonStates();
            }
            catch (Exception ex)
            {
                ExceptionHandler.NotifyError(TraceLogger.Instance, ex, AppointmentStrings.EXCEPTIONINENRICHROLESADDEDFUNC);
            }
        }

        private void HandleToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            try
            {
                // A header cell has RowIndex -1, so this lookup throws; the empty catch below then
                // leaves the tooltip unset.
                CampaignViewModel campaign = this.campaignGrid.Rows[e.RowIndex].DataBoundItem as CampaignViewModel;

                if (this.columnCount.Index == e.ColumnIndex)
                {
                    List<CampaignViewModel> dataSource = this.campaignGrid.DataSource as List<CampaignViewModel>;
                    // Adds up the weights of every bound campaign, not only the visible rows. A
                    // null data source makes Sum throw, which is also swallowed.
                    int sumWeight =
                        dataSource.Sum(
                            d => d.Weight);
                    // Integer math truncates the share: with weights 1 and 3, sumWeight is 4, and
                    // the hovered row's value is 1 times the embedded multiplier divided by 4,
                    // rounded down. Checking sumWeight first avoids dividing by zero.
                    int percent
                        = sumWeight == 0 ?
                        EmbeddedBinaryReader.ReadInt32(14876) : (campaign.Weight) * EmbeddedBinaryReader.ReadInt32(14872) / sumWeight;

                    // A zero total or a share that truncates to zero shows the plain weight text
                    // instead of a formatted share.
                    if (sumWeight == 0 || percent == 0)
                    {
                        e.ToolTipText = AppointmentStrings.CAMPAIGNWEIGHT;
                    }
                    else
                    {
                        e.ToolTipText = String.Format(
                            AppointmentStrings.CAMPAIGNWEIGHTFORMAT,
                            percent);
                    }

                    return;
                }

                if (this.columnKeyword.Index == e.ColumnIndex
                    || this.columnMessage.Index == e.ColumnIndex)
                {
                    // Keyword and message cells get a tooltip only for campaigns flagged
                    // IsEffectiveCampaign; other rows keep the default.
                    if (campaign.IsEffectiveCampaign)
                    {
                        e.ToolTipText = AppointmentStrings.SYNCDATANOTSUPPORTED;
                    }

                    return;
                }

                if (this.columnResponse.Index == e.ColumnIndex)
                {
                    e.ToolTipText = campaign.Description;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reuses the first condition on CurrentRule that the context's MatchesExpected accepts for
        /// the given isEnabled. Otherwise it makes a new T, so T needs a public parameterless
        /// constructor or Activator throws.
        /// </summary>
        private void AddCondition<T>(bool isEnabled, IRuleElementEditor setControlStatueDelegated) where T : BaseCondition
        {
            var wrapper = new ConditionContext<T>();

            wrapper.ExpectedResult = isEnabled;
            BaseCondition cdtion = this.CurrentRule.Conditions.FirstOrDefault(wrapper.MatchesExpected);
            bool exists = cdtion != null;
            if (!exists)
            {
                cdtion = Activator.CreateInstance<T>();
            }

            // The exists flag tells the editor whether the type, tag and id belong to a condition
            // already on the rule or to a new default instance.
            this.rulesEditor.AddConditionOrException<T>(
                cdtion.ConditionType,
                cdtion.ConditionTag,
                cdtion.ConditionId,
                exists,
                setControlStatueDelegated,
                wrapper.ExpectedResult);
        }
        #endregion

        #region functions
        /// <summary>
        /// Returns null when the rule is not a count configuration or when no summary case below
        /// applies.
        /// </summary>
        private string BuildRuleSummary()
        {
            if (!this.CurrentRule.IsCountConfig())
            {
                return null;
            }

            // With no exceptions, the text is the bracket constants with AND added when any
            // condition exists, or OR when the list is empty, followed by the footer.
            if (this.CurrentRule.Exceptions.Count == 0)
            {
                string format = string.Concat(XtraBannerMMCConstants.LeftBracket,
                    XtraBannerMMCConstants.RightBracket,
                    XtraBannerMMCConstants.RightBracket);

                if (this.CurrentRule.Conditions.Any())
                {
                    format = string.Concat(format,
                        XtraBannerMMCConstants.ANDOPERATOR);
                }
                else
                {
                    format = string.Concat(format,
                        XtraBannerMMCConstants.OROPERATOR);
                }

                format = string.Concat(format,
                    XtraBannerMMCConstants.RightBracket,
                    XtraBannerMMCConstants.RightBracket,
                    XtraBannerMMCConstants.SummaryFooter);

                return format;
            }

            // With exceptions present, the exceptions header is used only when no condition passes
            // either the active check or the condition check.
            if (!this.CurrentRule.Conditions.Any(DelegateCache.Instance.EvaluateActive))
            {
                if (!this.CurrentRule.Conditions.Any(DelegateCache.Instance.EvaluateCondition))
                {
                    return string.Concat(XtraBannerMMCConstants.ExceptionsHeader,
                        XtraBannerMMCConstants.RightBracket,
                        XtraBannerMMCConstants.RightBracket,
                        XtraBannerMMCConstants.SummaryFooter);
                }
            }

            return null;
        }

        private void CheckConditionPanel(object sender, EventArgs e)
        {
            bool isfinish = this.buttonPanel.Capture;
        }

        /// <summary>
        /// Reapplies the security group settings on a refresh request; failures go to the error
        /// notifier rather than escaping the event.
        /// </summary>
        private void HandleRefreshRequest(object sender, EventArgs e)
        {
            try
            {
                this.ApplySecurityGroups();
            }
            catch (Exception ex)
            {
                ExceptionHandler.NotifyError(TraceLogger.Instance, ex, EmbeddedStringReader.ReadInternedString(37679));
            }
        }
        #endregion
    }
}
