/*
 * Shows a list of rules above an embedded browser preview inside a management console form view,
 * and keeps the console's selection data and action pane in step with what the user selects. The
 * hosting RulesSelectionFormView must call Initialize before any list event fires, because every
 * handler reaches that view through the field Initialize sets. Selection changes go through
 * HandleRulesChanged, which rebuilds the per-selection actions and calls ShowRulePreview.
 * ShowRulePreview writes an HTML report file to a temporary or signature folder and points the
 * browser at it. Keyboard, double-click and right-click input is passed on to the form view for
 * editing, deleting, creating rules and opening context menus.
 */
namespace App
{
    using Microsoft.ManagementConsole;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using LordeTro.Shared.Infrastructure;
    using LordeTro.XtraBanner.Common;
    using LordeTro.XtraBanner.Common.Models.Campaigns;
    using LordeTro.XtraBanner.Common.Models.Rules;
    using LordeTro.XtraBanner.MMC;
    using LordeTro.XtraBanner.MMC.MMC;
    using Action = Microsoft.ManagementConsole.Action;

    /// <summary>
    /// Implements IFormViewControl so a console FormView can host it; Initialize is the entry point
    /// that links it to that view.
    /// </summary>
    internal class RulesSelectionControl : UserControl, IFormViewControl
    {
        /// <summary>
        /// Set once in Initialize; every event handler dereferences it, so list events raised
        /// before Initialize would throw.
        /// </summary>
        private RulesSelectionFormView _parentSelectionFormView;
        /// <summary>
        /// InitializeComponent does not create this container, which is why Dispose checks it for
        /// null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Each item's Name is used as the rule id in the selection data, and its Tag must hold the
        /// Rule it shows, since the handlers cast Tag to Rule.
        /// </summary>
        public ListView RulesList;
        /// <summary>
        /// Shows the generated report for a single selected rule, or about:blank otherwise.
        /// </summary>
        public WebBrowser PreviewBrowser;
        private SplitContainer splitContainer1;

        public RulesSelectionControl()
        {
            // Must run first so that RulesList exists before the columns are added to it.
            this.InitializeComponent();
            this.Dock = DockStyle.Fill;
            this.RulesList.View = System.Windows.Forms.View.Details;
            this.RulesList.FullRowSelect = true;
            // The nine columns are added here rather than in InitializeComponent; their order
            // fixes which column each item's subitems appear under.
            this.RulesList.Columns.Add(new ColumnHeader { Text = Strings.MMC_RuleActions_AdType, Width = 0x91, TextAlign = HorizontalAlignment.Left });
            this.RulesList.Columns.Add(new ColumnHeader { Text = Strings.MMC_RuleActions_AdName, Width = 0x49 });
            this.RulesList.Columns.Add(new ColumnHeader { Text = Strings.MMC_RuleActions_AdContent, Width = 0x85, TextAlign = HorizontalAlignment.Left });
            this.RulesList.Columns.Add(new ColumnHeader { Text = Strings.MMC_AdTarget_ColumnHeader_URL, Width = 0xad, TextAlign = HorizontalAlignment.Left });
            this.RulesList.Columns.Add(new ColumnHeader { Text = Strings.MMC_RuleActions_Position, Width = 0x69, TextAlign = HorizontalAlignment.Left });
            this.RulesList.Columns.Add(new ColumnHeader { Text = Strings.MMC_RuleActions_Delay, Width = 0x59, TextAlign = HorizontalAlignment.Left });
            this.RulesList.Columns.Add(new ColumnHeader { Text = Strings.MMC_RuleActions_Repeat, Width = 0x69, TextAlign = HorizontalAlignment.Left });
            this.RulesList.Columns.Add(new ColumnHeader { Text = Strings.MMC_RuleActions_Duration, Width = 0x71, TextAlign = HorizontalAlignment.Left });
            this.RulesList.Columns.Add(new ColumnHeader { Text = Strings.MMC_RuleActions_Contra, Width = 0x61, TextAlign = HorizontalAlignment.Left });
        }

        public void Initialize(FormView parentSelectionFormView)
        {
            // The cast throws if the hosting view is any FormView other than
            // RulesSelectionFormView.
            this._parentSelectionFormView = (RulesSelectionFormView)parentSelectionFormView;
            // Image indexes follow the Add order (flash 0, image 1, empty 2, Signature 3), so any
            // item ImageIndex depends on this order.
            ImageList imageList = new ImageList();
            imageList.Images.Add(LordeTro.XtraBanner.MMC.Properties.Resources.flash);
            imageList.Images.Add(LordeTro.XtraBanner.MMC.Properties.Resources.image);
            imageList.Images.Add(LordeTro.XtraBanner.MMC.Properties.Resources.empty);
            imageList.Images.Add(LordeTro.XtraBanner.MMC.Properties.Resources.Signature);
            this.RulesList.SmallImageList = imageList;
            // Clears per-selection actions; the view-level actions below go on the view's own
            // ActionsPane, which stays visible whatever is selected.
            this._parentSelectionFormView.SelectionData.ActionsPane.Clear();
            // Arguments are display text, description, image index -1 for no image, and a tag that
            // identifies the action when it is triggered.
            this._parentSelectionFormView.ActionsPane.Add(new Action(Strings.MMC_RuleActions_AddEditAds, Strings.MMC_RuleActions_AddEditAdsDescription, -1, Strings.MMC_RuleActions_AddEditAds));
            this._parentSelectionFormView.ActionsPane.Add(new Action(Strings.MMC_RuleActions_EditSchedule, Strings.MMC_RuleActions_EditScheduleDescription, -1, Strings.MMC_RuleActions_EditSchedule));
            this._parentSelectionFormView.ActionsPane.Add(new Action(Strings.MMC_RuleActions_WeeklySchedule, Strings.MMC_RuleActions_WeeklyScheduleDescription, -1, Strings.MMC_RuleActions_WeeklySchedule));
            this._parentSelectionFormView.ActionsPane.Add(new ActionSeparator());
            // The display text gets the shared suffix, but the tag stays the bare rule-type
            // string, so anything matching on the tag is unaffected by the suffix.
            this._parentSelectionFormView.ActionsPane.Add(new Action(Strings.MMC_RuleActions_NewSignaturesRule + Strings.MMC_RuleActions_NewRuleSuffix, Strings.MMC_RuleActions_NewSignaturesRuleDescription, -1, Strings.MMC_RuleActions_NewSignaturesRule));
            this._parentSelectionFormView.ActionsPane.Add(new Action(Strings.MMC_RuleActions_NewResourcesRule + Strings.MMC_RuleActions_NewRuleSuffix, Strings.MMC_RuleActions_NewResourcesRuleDescription, -1, Strings.MMC_RuleActions_NewResourcesRule));
            this._parentSelectionFormView.ActionsPane.Add(new Action(Strings.MMC_RuleActions_NewCampaignsRule + Strings.MMC_RuleActions_NewRuleSuffix, Strings.MMC_RuleActions_NewCampaignsRuleDescription, -1, Strings.MMC_RuleActions_NewCampaignsRule));
            this._parentSelectionFormView.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Refresh, Strings.MMC_RuleActions_RefreshDescription, -1, Strings.MMC_RuleActions_Refresh));
            // Properties is the only standard verb enabled for the selection.
            this._parentSelectionFormView.SelectionData.EnabledStandardVerbs = StandardVerbs.Properties;
        }

        /// <summary>
        /// Joins the Names of selected items, each followed by a comma: items "3" and "7" give
        /// "3,7,". An empty selection gives an empty string.
        /// </summary>
        private string GetSelectedIds()
        {
            StringBuilder builder = new StringBuilder();
            foreach (ListViewItem item in this.RulesList.SelectedItems)
            {
                builder.Append(item.Name + ",");
            }
            return builder.ToString();
        }

        private void RulesList_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                bool includeSelection;
                // GetItemAt returns null when the pointer is over empty space.
                ListViewItem itemAt = this.RulesList.GetItemAt(e.X, e.Y);
                // The context menu includes the selection only when the click lands on an item
                // that is already selected.
                if ((itemAt == null) || !itemAt.Selected)
                {
                    includeSelection = false;
                }
                else
                {
                    includeSelection = true;
                }
                // RulesList fills Panel1, which starts at this control's origin, so converting the
                // list-relative point through this control gives the right screen position.
                this._parentSelectionFormView.ShowContextMenu(this.PointToScreen(e.Location), includeSelection);
            }
        }

        /// <summary>
        /// Wired to SelectedIndexChanged, which fires per item whose state changes, so one user
        /// action can run this several times.
        /// </summary>
        internal void HandleRulesChanged(object sender, EventArgs e)
        {
            try
            {
                // Nothing selected: clear the selection data and blank the preview.
                if (this.RulesList.SelectedItems.Count == 0)
                {
                    this._parentSelectionFormView.SelectionData.Clear();
                    this.ShowRulePreview(null);
                    return;
                }
                if (this.RulesList.SelectedItems.Count == 1)
                {
                    // The false argument marks the selection as a single item.
                    this._parentSelectionFormView.SelectionData.Update(this.GetSelectedIds(), false, null, null);
                    this._parentSelectionFormView.SelectionData.ActionsPane.Clear();
                    this._parentSelectionFormView.SelectionData.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Modify, Strings.MMC_RuleActions_ModifyDescription, -1, Strings.MMC_RuleActions_Modify));
                    Rule rule = (Rule)this.RulesList.SelectedItems[0].Tag;
                    // Only the action matching the current state is offered: Enable for a disabled
                    // rule, Disable for an enabled one.
                    if (!rule.Enabled)
                    {
                        this._parentSelectionFormView.SelectionData.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Enable, Strings.MMC_RuleActions_EnableDescription, -1, Strings.MMC_RuleActions_Enable));
                    }
                    else
                    {
                        this._parentSelectionFormView.SelectionData.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Disable, Strings.MMC_RuleActions_DisableDescription, -1, Strings.MMC_RuleActions_Disable));
                    }
                    // Up and Down compare with the first and last items, so the list must be
                    // ordered by ascending Position: with positions 1, 2, 3, selecting 1 offers no
                    // Up and selecting 3 offers no Down.
                    if (rule.Position > ((Rule)this.RulesList.Items[0].Tag).Position)
                    {
                        this._parentSelectionFormView.SelectionData.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Up, Strings.MMC_RuleActions_UpDescription, -1, Strings.MMC_RuleActions_Up));
                    }
                    if (rule.Position < ((Rule)this.RulesList.Items[this.RulesList.Items.Count - 1].Tag).Position)
                    {
                        this._parentSelectionFormView.SelectionData.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Down, Strings.MMC_RuleActions_DownDescription, -1, Strings.MMC_RuleActions_Down));
                    }
                    this._parentSelectionFormView.SelectionData.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Remove, Strings.MMC_RuleActions_RemoveDescription, -1, Strings.MMC_RuleActions_Remove));
                    this.ShowRulePreview(rule);
                }
                else
                {
                    // For several rules, all four state and order actions are offered whatever the
                    // rules' state; Modify and Remove are not offered, and the preview is blanked.
                    this._parentSelectionFormView.SelectionData.Update(this.GetSelectedIds(), true, null, null);
                    this._parentSelectionFormView.SelectionData.ActionsPane.Clear();
                    this._parentSelectionFormView.SelectionData.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Enable, Strings.MMC_RuleActions_EnableDescription, -1, Strings.MMC_RuleActions_Enable));
                    this._parentSelectionFormView.SelectionData.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Disable, Strings.MMC_RuleActions_DisableDescription, -1, Strings.MMC_RuleActions_Disable));
                    this._parentSelectionFormView.SelectionData.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Up, Strings.MMC_RuleActions_UpDescription, -1, Strings.MMC_RuleActions_Up));
                    this._parentSelectionFormView.SelectionData.ActionsPane.Add(new Action(Strings.MMC_RuleActions_Down, Strings.MMC_RuleActions_DownDescription, -1, Strings.MMC_RuleActions_Down));
                    this.ShowRulePreview(null);
                }
                // Runs after both branches and sets the multi-select flag from the current count.
                this._parentSelectionFormView.SelectionData.Update(this.GetSelectedIds(), this.RulesList.SelectedItems.Count > 1, null, null);
                // A single selection shows the item's Name in the format string, for example the
                // Name "7"; several selections use a fixed name.
                this._parentSelectionFormView.SelectionData.DisplayName = (this.RulesList.SelectedItems.Count == 1) ? string.Format(Strings.RulesSelection_SingleRuleDisplayName, this.RulesList.SelectedItems[0].Name) : Strings.RulesSelection_MultipleRulesDisplayName;
            }
            catch (Exception exception)
            {
                // Any failure, such as a Tag that is not a Rule, is logged and swallowed, so the
                // list stays usable.
                LoggerFactory.GetLogger().Error(exception, Strings.RulesSelection_SelectionChangeFailed);
            }
        }

        private void RulesList_DoubleClick(object sender, EventArgs e)
        {
            // Double-click edits through the form view, which works from its own notion of the
            // selected rule.
            this._parentSelectionFormView.EditSelectedRule();
        }

        internal void ShowRulePreview(Rule rule)
        {
            // A null rule just blanks the browser without writing a file.
            if (rule == null)
            {
                this.PreviewBrowser.Url = new Uri("about:blank");
                return;
            }
            try
            {
                string content = "";
                // The total Playbacks is the denominator for each campaign's percentage; if
                // Campaigns is null, Sum throws and the catch below logs it.
                int sum = rule.Campaigns.Sum(c => c.Playbacks);
                if (sum == 0)
                {
                    // A zero total is replaced so the division cannot divide by zero; every share
                    // then comes out as 0, because each campaign has 0 playbacks.
                    sum = 0x3e8;
                }

                foreach (Campaign campaign in rule.Campaigns)
                {
                    if (campaign != null)
                    {
                        // OfType skips null entries and entries that are not ImageBanner.
                        foreach (ImageBanner banner in campaign.ImageBanners.OfType<ImageBanner>())
                        {
                            BannerStorage.GetInstance().GetBannerPath(banner.Id, banner.Name, banner.CategoryP, this._parentSelectionFormView.SiteName);
                        }
                    }
                    // Integer division truncates: playbacks 30 and 10 give 75 and 25, while 1 of 3
                    // gives 33, so the shares need not add up to 100.
                    content = content + string.Format(Strings.RegisterAction_1, campaign.Name.Replace(Strings.RegisterAction_11, "").Replace(Strings.RegisterAction_12, "").Replace(Strings.RegisterAction_13, Strings.RegisterAction_14), campaign.Playbacks * 100 / sum, campaign.GenerateDataTable(Campaign.GetRuleOptions(), Guid.Empty, false, this._parentSelectionFormView.CurrentSiteConfig.ReportSettings, "Campaign", this._parentSelectionFormView.SiteName));
                }
                // With no campaigns, a single placeholder row is written in place of campaign
                // rows.
                if (content == "")
                {
                    content = content + string.Format(Strings.RegisterAction_1, Strings.NoDataToReport, 0, Campaign.GetRuleOptions());
                }

                string path = string.Empty;
                bool isSignatureFolder = false;
                // A Signatures rule with exactly one campaign holding exactly one banner writes
                // its report into that banner's folder, not the shared temp folder.
                if (rule.Type == RuleType.Signatures)
                {
                    if (rule.Campaigns.Count == 1)
                    {
                        if (rule.Campaigns[0].ImageBanners.Count == 1)
                        {
                            isSignatureFolder = true;
                            SignatureBanner signatureBanner = rule.Campaigns[0].ImageBanners[0] as SignatureBanner;
                            if (signatureBanner != null)
                            {
                                string folder;
                                // The banner's WebSessionString, when set, is used directly as the
                                // output folder.
                                if (!string.IsNullOrEmpty(signatureBanner.WebSessionString))
                                {
                                    folder = signatureBanner.WebSessionString;
                                }
                                else
                                {
                                    // Falls back to the same temp subfolder as other rules;
                                    // CreateDirectory is only called when the folder is missing.
                                    folder = Path.Combine(Path.GetTempPath(), Strings.RuleActions_1);
                                    if (!Directory.Exists(folder))
                                        Directory.CreateDirectory(folder);
                                }
                                path = folder;
                            }
                        }
                    }
                }
                if (!isSignatureFolder)
                {
                    // Every rule not handled above writes into a subfolder of the user's temp
                    // path.
                    path = Path.Combine(Path.GetTempPath(), Strings.RuleActions_1);
                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);
                }

                // The file name is fixed, so each preview overwrites the previous report in the
                // same folder.
                string file = Path.Combine(path, Strings.report_html);
                // CreateText creates the file or truncates an existing one.
                StreamWriter wText = File.CreateText(file);
                string location = Assembly.GetExecutingAssembly().Location;
                string template = Strings.RegisterAction_5;
                string directory = Path.GetDirectoryName(location);
                char[] trimChars = new char[] { '\\' };
                // Fills the template's first placeholder with the assembly's folder, trailing
                // backslashes removed, and its second with another resource string.
                string header = string.Format(template, directory.TrimEnd(trimChars), Strings.RegisterAction_6);
                // Local-resources rules write only the single campaign's table, with options that
                // embed the output folder; with any other campaign count the file is left empty.
                if (rule.Type == RuleType.LocalResources)
                {
                    if (rule.Campaigns != null)
                    {
                        if (rule.Campaigns.Count == 1)
                        {
                            wText.Write(rule.Campaigns[0].GenerateDataTable(string.Format(Strings.RegisterAction_Param, path, Campaign.GetRuleOptions()), Guid.Empty, false, null, "Campaign", null));
                        }
                    }
                }
                else
                {
                    // Formats header and content into the page template as it writes.
                    wText.Write(Strings.RegisterAction_2, header, content);
                }
                // Closing flushes the writer, so the whole file is on disk before the browser
                // loads it.
                wText.Close();
                // The path is absolute, so the Uri becomes a file URI the browser can open.
                this.PreviewBrowser.Url = new Uri(file);
            }
            catch (Exception exception)
            {
                // On failure the browser keeps whatever it showed before.
                LoggerFactory.GetLogger().Write(exception, "Generating report failed", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Keyboard shortcuts for the list; each handled key sets Handled so the ListView does not
        /// also process it.
        /// </summary>
        private void RulesList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this._parentSelectionFormView.EditSelectedRule();
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.Delete)
            {
                this._parentSelectionFormView.DeleteSelectedRules();
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.Insert)
            {
                // Insert always creates a Signatures rule.
                this._parentSelectionFormView.CreateRule(RuleType.Signatures);
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.Apps)
            {
                if ((sender != null) && (sender is ListView))
                {
                    // Anchors the menu at the list's top-left corner in screen coordinates, and
                    // includes the selection whenever anything is selected.
                    this._parentSelectionFormView.ShowContextMenu(this.PointToScreen((sender as ListView).Location), this.RulesList.SelectedItems.Count > 0);
                }
                e.Handled = true;
                return;
            }
            if ((e.KeyCode == Keys.A) && e.Control)
            {
                foreach (ListViewItem item in this.RulesList.Items)
                {
                    // Each assignment raises SelectedIndexChanged, so HandleRulesChanged runs once
                    // per item and the last run leaves the final action set.
                    item.Selected = true;
                }
                e.Handled = true;
            }
        }

        private void RulesList_MouseClick(object sender, MouseEventArgs e)
        {
            // A right click away from any selected item opens the context menu without the
            // selection.
            if (e.Button == MouseButtons.Right)
            {
                ListViewItem itemAt = this.RulesList.GetItemAt(e.X, e.Y);
                if ((itemAt == null) || !itemAt.Selected)
                {
                    this._parentSelectionFormView.ShowContextMenu(this.PointToScreen(e.Location), false);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only managed resources are released when disposing; the base class handles the
                // child controls.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a horizontal split with the list on top (splitter at 272 pixels) and the
        /// browser below, each pane at least 100 pixels, and wires the list's selection, click, key
        /// and mouse events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.RulesList = new ListView();
            this.PreviewBrowser = new WebBrowser();
            this.splitContainer1 = new SplitContainer();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            base.SuspendLayout();
            this.RulesList.Dock = DockStyle.Fill;
            this.RulesList.FullRowSelect = true;
            this.RulesList.HideSelection = false;
            this.RulesList.Location = new Point(0, 0);
            this.RulesList.Name = "lvActions";
            this.RulesList.Size = new Size(0x6b5, 0x110);
            this.RulesList.TabIndex = 0;
            this.RulesList.UseCompatibleStateImageBehavior = false;
            this.RulesList.View = System.Windows.Forms.View.Details;
            this.RulesList.SelectedIndexChanged += new EventHandler(this.HandleRulesChanged);
            this.RulesList.DoubleClick += new EventHandler(this.RulesList_DoubleClick);
            this.RulesList.KeyDown += new KeyEventHandler(this.RulesList_KeyDown);
            this.RulesList.MouseDown += new MouseEventHandler(this.RulesList_MouseDown);
            this.RulesList.MouseClick += new MouseEventHandler(this.RulesList_MouseClick);
            this.PreviewBrowser.Dock = DockStyle.Fill;
            this.PreviewBrowser.Location = new Point(0, 0);
            this.PreviewBrowser.MinimumSize = new Size(27, 25);
            this.PreviewBrowser.Name = "ReportBrowser";
            this.PreviewBrowser.Size = new Size(0x6b5, 0x69);
            this.PreviewBrowser.TabIndex = 0;
            this.PreviewBrowser.Url = new Uri("about:blank", UriKind.Absolute);
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.RulesList);
            this.splitContainer1.Panel1MinSize = 100;
            this.splitContainer1.Panel2.Controls.Add(this.PreviewBrowser);
            this.splitContainer1.Panel2MinSize = 100;
            this.splitContainer1.Size = new Size(0x6b5, 620);
            this.splitContainer1.SplitterDistance = 0x110;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 1;
            base.AutoScaleDimensions = new SizeF(8f, 15f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.splitContainer1);
            base.Name = "RuleActions";
            base.Size = new Size(0x6b5, 620);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
