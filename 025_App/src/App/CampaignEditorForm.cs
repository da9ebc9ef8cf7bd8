/*
 * Edits a campaign's banners in a modal dialog that lays out eight picture-box slots around a
 * preview panel. Each slot keeps its banner object in its Tag. The constructor fills the slots
 * from the campaign's banners by absolute position. Clicks and the context menu open a banner or
 * signature-banner dialog and write any returned banner back into the slot's Tag and icon. OK
 * validates the slot banners and closes only when there are no errors, after which EditCampaign
 * rebuilds a campaign from the Tags; the save button renders the current slots to a file and opens
 * it in a sized pop-up window.
 */
namespace App
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using LordeTro.Shared.Infrastructure;
    using Common = LordeTro.XtraBanner.Common;
    using Models = LordeTro.XtraBanner.Common.Models;

    /// <summary>
    /// Slot state lives only in each PictureBox's Tag: a BaseBanner there means the slot is filled,
    /// and anything else, including null, means empty. Every handler, GetAssets and the save path
    /// rely on this rule.
    /// </summary>
    internal class CampaignEditorForm : Form
    {
        /// <summary>
        /// Drives the branching throughout. Admin and any other type use BannerEditorForm. Override
        /// uses SignatureBannerForm, hides five slots and lets the UI hold at most one banner.
        /// </summary>
        private readonly Common.CampaignType campaignType;
        private readonly Models.Config.DoNotEnrichConfig config;
        /// <summary>
        /// The eight slots in a fixed order. This order decides the order of the banners that
        /// GetAssets and btnSave_Click collect, and which slot counts as the first filled one in
        /// pbBanner_Click. It is assigned only when both the campaign and its banner list are
        /// non-null.
        /// </summary>
        private readonly PictureBox[] banners;
        /// <summary>
        /// When true, the OK button and the markup tab are disabled and empty slots cannot be
        /// filled, but filled slots can still be opened; the flag is passed on to the banner
        /// dialogs.
        /// </summary>
        private readonly bool readOnly;
        private readonly string saveFolderPath;
        /// <summary>
        /// Placement of the most recent signature banner put into a slot. It is assigned only when
        /// a SignatureBanner lands in a slot. For Override campaigns, btnSave_Click uses it as the
        /// preview folder when it is non-empty.
        /// </summary>
        private string signaturePlacement;

        private IContainer components;
        private Panel pnlPreview;
        private PictureBox pbLeftCenter;
        private PictureBox pbRightCenter;
        private Button btnSave;
        private WebBrowser webBrowser;
        private PictureBox pbBottomCenter;
        private PictureBox pbTopCenter;
        private PictureBox pbBottomLeft;
        private PictureBox pbBottomRight;
        private PictureBox pbTopLeft;
        private PictureBox pbTopRight;
        private Label lblName;
        private PictureBox pbWarning;
        private Button btnCancel;
        private Button btnOk;
        private ContextMenuStrip cmsc;
        private ToolStripMenuItem tsmAdd;
        private ToolStripMenuItem tsmDelete;
        private ToolStripMenuItem tsmEdit;
        private TabControl tabControl;
        private TabPage tabPageBanners;
        private TabPage tabPageMarkup;
        private CheckBox cbMarkupCustomSign;
        private Label lblMarkup;
        private ToolTip tipProvider;

        /// <summary>
        /// Builds the controls first and returns early, with the type-specific setup and the slot
        /// array left unassigned, when the campaign or its banner list is null. Otherwise it
        /// applies the title and layout for the campaign type and places each banner in the slot
        /// for its position. Empty slots then get an icon when editable, or a plain cursor when
        /// read-only.
        /// </summary>
        private CampaignEditorForm(Models.Campaigns.Campaign campaign, Models.Config.DoNotEnrichConfig config, string saveFolderPath, bool readOnly)
        {
            // Set before InitializeComponent so that controls without a font of their own inherit
            // the message-box font.
            this.Font = SystemFonts.MessageBoxFont;
            InitializeComponent();

            if (campaign == null)
            {
                return;
            }

            // Taken before the banner-list check, so the type is known even when the constructor
            // returns early at the next step.
            this.campaignType = campaign.CampaignType;
            var banners = campaign.Banners;
            if (banners == null)
            {
                return;
            }

            this.config = config;
            this.saveFolderPath = saveFolderPath;
            this.readOnly = readOnly;

            // Fixed slot order: the top row, then the bottom row, then the two side slots.
            // GetAssets and btnSave_Click emit banners in this order.
            this.banners = new[]
            {
                this.pbTopLeft,
                this.pbTopCenter,
                this.pbTopRight,
                this.pbBottomLeft,
                this.pbBottomCenter,
                this.pbBottomRight,
                this.pbLeftCenter,
                this.pbRightCenter
            };

            // Admin keeps all eight slots and changes only the name label, the window title and a
            // tab caption.
            if (this.campaignType == Common.CampaignType.Admin)
            {
                this.lblName.Text = "Do Not Enrich Banner Name";
                this.Text = Properties.Resources.DoNotEnrichTitle + campaign.Name;
                this.tabControl.TabPages[EmbeddedBinaryReader.ReadInt32(11092)].Text = EmbeddedStringReader.ReadInternedString(31764);
            }
            else if (this.campaignType == Common.CampaignType.Override)
            {
                this.lblName.Text = "Signature Legend Banner Name";
                this.Text = Properties.Resources.SignatureLegendTitle + campaign.Name;
                this.tabControl.TabPages[EmbeddedBinaryReader.ReadInt32(11100)].Text = EmbeddedStringReader.ReadInternedString(14968);

                // Override leaves only the three bottom slots usable. A disabled, hidden slot
                // receives no clicks, so only BottomLeft, BottomCenter and BottomRight can hold a
                // signature banner.
                this.pbTopLeft.Enabled = false;
                this.pbTopLeft.Visible = false;
                this.pbTopCenter.Enabled = false;
                this.pbTopCenter.Visible = false;
                this.pbTopRight.Enabled = false;
                this.pbTopRight.Visible = false;
                this.pbLeftCenter.Enabled = false;
                this.pbLeftCenter.Visible = false;
                this.pbRightCenter.Enabled = false;
                this.pbRightCenter.Visible = false;

                // Only the checkbox is locked; its checked state is still copied from the campaign
                // below.
                this.cbMarkupCustomSign.Enabled = false;
            }

            // Update UI
            this.Tag = campaign.Id;
            // The Tag holds the campaign Id, and GetAssets copies it back only when it is a Guid.
            this.cbMarkupCustomSign.Checked = campaign.IsMarketingSign;

            // Update banners
            foreach (Models.Campaigns.BaseBanner banner in banners)
            {
                PictureBox pbControl = null;

                // Maps each position to its slot, with Center and Left going to the top row. A
                // position not listed here, such as Signature, leaves pbControl null, so that
                // banner is not shown and is not returned by GetAssets. When two banners share a
                // position, the later one overwrites the earlier one's Tag.
                switch (banner.AbsolutePositionType)
                {
                    case Common.AbsolutePosition.Center:
                        pbControl = this.pbTopCenter;
                        break;

                    case Common.AbsolutePosition.CenterLeft:
                        pbControl = this.pbLeftCenter;
                        break;

                    case Common.AbsolutePosition.CenterRight:
                        pbControl = this.pbRightCenter;
                        break;

                    case Common.AbsolutePosition.Left:
                        pbControl = this.pbTopLeft;
                        break;

                    case Common.AbsolutePosition.LowerCenter:
                        pbControl = this.pbBottomCenter;
                        break;

                    case Common.AbsolutePosition.LowerLeft:
                        pbControl = this.pbBottomLeft;
                        break;

                    case Common.AbsolutePosition.LowerRight:
                        pbControl = this.pbBottomRight;
                        break;

                    case Common.AbsolutePosition.Right:
                        pbControl = this.pbTopRight;
                        break;
                }

                if (pbControl != null)
                {
                    // Storing the banner in the Tag marks the slot as filled for every other
                    // method; the icon only reflects the banner's concrete type.
                    pbControl.Tag = banner;
                    if (banner is Models.Campaigns.ImageBanner)
                    {
                        pbControl.Image = Properties.Resources.ImageIcon;
                    }
                    else if (banner is Models.Campaigns.TextBanner)
                    {
                        pbControl.Image = Properties.Resources.TextIcon;
                    }
                    else if (banner is Models.Campaigns.SignatureBanner)
                    {
                        pbControl.Image = Properties.Resources.SignatureIcon;
                        // With several signature banners, the last one in list order sets the
                        // placement.
                        this.signaturePlacement = ((Models.Campaigns.SignatureBanner)banner).Placement;
                    }
                }
            }

            // Read-only mode gives empty slots a default cursor, so only filled slots keep the
            // hand cursor; clicking an empty slot does nothing in pbBanner_Click.
            if (this.readOnly)
            {
                this.tabPageMarkup.Enabled = false;
                this.btnOk.Enabled = false;

                foreach (var pb in this.banners.Where(pb => !(pb.Tag is Models.Campaigns.BaseBanner)))
                {
                    pb.Cursor = Cursors.Default;
                }
            }
            else
            {
                // Editable empty slots show the empty-slot icon that tsmDelete_Click also
                // restores.
                foreach (var pb in this.banners.Where(pb => !(pb.Tag is Models.Campaigns.BaseBanner)))
                {
                    pb.Image = Properties.Resources.EmptyBannerIcon;
                }
            }
        }

        /// <summary>
        /// Forwards to Form.Text unchanged. Sealing it means no subclass override can run when the
        /// constructor assigns Text.
        /// </summary>
        public sealed override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Shows the editor modally and returns a newly built Campaign only on OK. Cancel, any
        /// other result, or an exception (logged as critical) returns null.
        /// </summary>
        internal static Models.Campaigns.Campaign EditCampaign(IWin32Window owner, Models.Campaigns.Campaign campaign, Models.Config.DoNotEnrichConfig config, string saveFolderPath, bool readOnly)
        {
            try
            {
                var frmCreate = new CampaignEditorForm(campaign, config, saveFolderPath, readOnly);
                // btnOk_Click resets DialogResult to None when validation fails, so an OK result
                // here means the slots passed validation.
                if (frmCreate.ShowDialog(owner) == DialogResult.OK)
                {
                    return frmCreate.GetAssets();
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.GetLogger().Critical(ex, EmbeddedStringReader.ReadInternedString(30051));
                return null;
            }
        }

        /// <summary>
        /// Builds a read-only editor without showing it and runs the save-and-preview path
        /// directly. The preview pop-up therefore opens with no editor dialog on screen, and
        /// because the browser has no document yet, the DocumentCompleted path is taken.
        /// </summary>
        internal static void ShowEditor(IWin32Window owner, Models.Campaigns.Campaign campaign, Models.Config.DoNotEnrichConfig config, string saveFolderPath)
        {
            try
            {
                var frmCreate = new CampaignEditorForm(campaign, config, saveFolderPath, true);
                // btnSave_Click does not use its arguments, so passing the owner as sender has no
                // effect.
                frmCreate.btnSave_Click(owner, null);
            }
            catch (Exception ex)
            {
                Logger.GetLogger().Critical(ex, EmbeddedStringReader.ReadInternedString(30076));
            }
        }

        /// <summary>
        /// Builds a new Campaign instead of updating the one that was passed in. Only the Id (when
        /// the form Tag is a Guid), the filled slots' banners and the markup checkbox are set; Name
        /// and any other properties keep whatever Campaign's constructor gives them.
        /// </summary>
        private Models.Campaigns.Campaign GetAssets()
        {
            var campaign = new Models.Campaigns.Campaign();

            if (this.Tag != null)
            {
                // The form Tag is set only when the constructor received a campaign; without one,
                // Id keeps its default.
                if (this.Tag is Guid)
                {
                    campaign.Id = (Guid)this.Tag;
                }
            }

            // Filtering by type drops empty slots. For example, if TopLeft and BottomRight are
            // filled, the list is [TopLeft banner, BottomRight banner], following the slot-array
            // order.
            campaign.Banners = this.banners.Where(pb => pb.Tag is Models.Campaigns.BaseBanner)
                                           .Select(pb => pb.Tag as Models.Campaigns.BaseBanner)
                                           .ToList();
            campaign.IsMarketingSign = this.cbMarkupCustomSign.Checked;

            return campaign;
        }

        /// <summary>
        /// Handles both the Add and the Edit menu items. If the right-clicked slot holds a banner,
        /// that banner is reopened in the dialog for the campaign type; otherwise an empty dialog
        /// opens for the slot's position. A non-null result replaces the slot's Tag and icon, and a
        /// null result leaves the slot as it was.
        /// </summary>
        private void tsmEdit_Click(object sender, EventArgs e)
        {
            try
            {
                Models.Campaigns.BaseBanner banner = null;

                // SourceControl is the slot the context menu was opened on.
                if (this.cmsc.SourceControl.Tag != null && this.cmsc.SourceControl.Tag is Models.Campaigns.BaseBanner)
                {
                    var current = this.cmsc.SourceControl.Tag as Models.Campaigns.BaseBanner;
                    switch (this.campaignType)
                    {
                        case Common.CampaignType.Admin:
                            banner = BannerEditorForm.ShowBannerDialog(this, current.AbsolutePositionType, EmbeddedBinaryReader.ReadInt32(9968) != 0, current, this.saveFolderPath, this.readOnly);
                            break;

                        case Common.CampaignType.Override:
                            banner = SignatureBannerForm.SelectSignatureBanner(this, current.AbsolutePositionType, EmbeddedBinaryReader.ReadInt32(9972) != 0, current as Models.Campaigns.SignatureBanner, this.saveFolderPath, this.readOnly);
                            break;

                        default:
                            banner = BannerEditorForm.ShowBannerDialog(this, current.AbsolutePositionType, EmbeddedBinaryReader.ReadInt32(9976) != 0, current, this.saveFolderPath, this.readOnly);
                            break;
                    }
                }
                else
                {
                    // Enforces one banner for Override: once any slot is filled, adding to another
                    // slot only shows the single-banner message.
                    if (this.campaignType == Common.CampaignType.Override && this.banners.Any(pb => pb.Tag is Models.Campaigns.BaseBanner))
                    {
                        MessageBox.Show(this, Properties.Resources.SingleBannerMessage, Properties.Resources.MessageCaption, (MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(10024), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(10028), (MessageBoxDefaultButton)EmbeddedBinaryReader.ReadInt32(10032));
                        return;
                    }

                    var pictureBox = this.cmsc.SourceControl as PictureBox;
                    // If the menu's source is not one of the eight slots, banner stays null and
                    // the method returns without changes.
                    if (pictureBox != null && this.banners.Contains(pictureBox))
                    {
                        // The position is recovered from the control's Name, so slot names must
                        // match those tested in GetAbsolutionPositionType.
                        var absolutePosition = this.GetAbsolutionPositionType(this.cmsc.SourceControl.Name);
                        switch (this.campaignType)
                        {
                            case Common.CampaignType.Admin:
                                banner = BannerEditorForm.ShowBannerDialog(this, absolutePosition, EmbeddedBinaryReader.ReadInt32(9984) != 0, null, this.saveFolderPath, this.readOnly);
                                break;

                            case Common.CampaignType.Override:
                                banner = SignatureBannerForm.SelectSignatureBanner(this, absolutePosition, EmbeddedBinaryReader.ReadInt32(9988) != 0, null, this.saveFolderPath, this.readOnly);
                                break;

                            default:
                                banner = BannerEditorForm.ShowBannerDialog(this, absolutePosition, EmbeddedBinaryReader.ReadInt32(9992) != 0, null, this.saveFolderPath, this.readOnly);
                                break;
                        }
                    }
                }

                // A null result from the dialog leaves the slot untouched.
                if (banner == null)
                {
                    return;
                }

                var pbControl = this.cmsc.SourceControl as PictureBox;
                if (pbControl == null)
                {
                    return;
                }

                pbControl.Tag = banner;
                if (banner is Models.Campaigns.ImageBanner)
                {
                    pbControl.Image = Properties.Resources.ImageIcon;
                }
                else if (banner is Models.Campaigns.TextBanner)
                {
                    pbControl.Image = Properties.Resources.TextIcon;
                }
                else if (banner is Models.Campaigns.SignatureBanner)
                {
                    pbControl.Image = Properties.Resources.SignatureIcon;
                    this.signaturePlacement = ((Models.Campaigns.SignatureBanner)banner).Placement;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialogs are logged with message, source and stack trace and
                // are not rethrown, so the slot keeps its previous state.
                Logger.GetLogger().Error(ex.Message + EmbeddedStringReader.ReadInternedString(30107) + ex.Source + EmbeddedStringReader.ReadInternedString(126) + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles Click and DoubleClick for every slot. The flow is the same as tsmEdit_Click,
        /// except that a read-only editor ignores empty slots and the Override single-banner check
        /// works per slot.
        /// </summary>
        private void pbBanner_Click(object sender, EventArgs e)
        {
            try
            {
                Models.Campaigns.BaseBanner banner;
                var pbControl = sender as PictureBox;
                if (pbControl == null)
                {
                    return;
                }

                // For Override, once any slot holds a banner, only the first filled slot in array
                // order responds. For example, with the banner in BottomCenter, clicking
                // BottomLeft shows the single-banner message.
                if (this.banners.Where(pb => pb.Tag is Models.Campaigns.BaseBanner).Select(pb => pb.Tag as Models.Campaigns.BaseBanner).Any() && this.campaignType == Common.CampaignType.Override)
                {
                    var firstBanner = this.banners.FirstOrDefault(pb => pb.Tag is Models.Campaigns.BaseBanner);
                    if (pbControl != firstBanner)
                    {
                        MessageBox.Show(this, Properties.Resources.SingleBannerMessage, Properties.Resources.MessageCaption, (MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(10024), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(10028), (MessageBoxDefaultButton)EmbeddedBinaryReader.ReadInt32(10032));
                        return;
                    }
                }

                if (pbControl.Tag != null && pbControl.Tag is Models.Campaigns.BaseBanner)
                {
                    var current = pbControl.Tag as Models.Campaigns.BaseBanner;
                    switch (this.campaignType)
                    {
                        case Common.CampaignType.Admin:
                            banner = BannerEditorForm.ShowBannerDialog(this, current.AbsolutePositionType, EmbeddedBinaryReader.ReadInt32(10040) != 0, current, this.saveFolderPath, this.readOnly);
                            break;

                        case Common.CampaignType.Override:
                            banner = SignatureBannerForm.SelectSignatureBanner(this, current.AbsolutePositionType, EmbeddedBinaryReader.ReadInt32(10044) != 0, current as Models.Campaigns.SignatureBanner, this.saveFolderPath, this.readOnly);
                            break;

                        default:
                            banner = BannerEditorForm.ShowBannerDialog(this, current.AbsolutePositionType, EmbeddedBinaryReader.ReadInt32(10048) != 0, current, this.saveFolderPath, this.readOnly);
                            break;
                    }
                }
                else
                {
                    // Read-only mode blocks creating banners, but filled slots still open in their
                    // dialogs with readOnly passed through.
                    if (this.readOnly)
                    {
                        return;
                    }

                    var absolutePosition = this.GetAbsolutionPositionType(pbControl.Name);
                    switch (this.campaignType)
                    {
                        case Common.CampaignType.Admin:
                            banner = BannerEditorForm.ShowBannerDialog(this, absolutePosition, EmbeddedBinaryReader.ReadInt32(10056) != 0, null, this.saveFolderPath, this.readOnly);
                            break;

                        case Common.CampaignType.Override:
                            banner = SignatureBannerForm.SelectSignatureBanner(this, absolutePosition, EmbeddedBinaryReader.ReadInt32(10060) != 0, null, this.saveFolderPath, this.readOnly);
                            break;

                        default:
                            banner = BannerEditorForm.ShowBannerDialog(this, absolutePosition, EmbeddedBinaryReader.ReadInt32(10064) != 0, null, this.saveFolderPath, this.readOnly);
                            break;
                    }
                }

                // The Tag and icon are updated together so that the icon always matches the banner
                // type held in the slot.
                if (banner != null)
                {
                    pbControl.Tag = banner;
                    if (banner is Models.Campaigns.ImageBanner)
                    {
                        pbControl.Image = Properties.Resources.ImageIcon;
                    }
                    else if (banner is Models.Campaigns.TextBanner)
                    {
                        pbControl.Image = Properties.Resources.TextIcon;
                    }
                    else if (banner is Models.Campaigns.SignatureBanner)
                    {
                        pbControl.Image = Properties.Resources.SignatureIcon;
                        this.signaturePlacement = ((Models.Campaigns.SignatureBanner)banner).Placement;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.GetLogger().Error(ex.Message + EmbeddedStringReader.ReadInternedString(30204) + ex.Source + EmbeddedStringReader.ReadInternedString(126) + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reverses the constructor's position-to-slot mapping by comparing control names. A name
        /// that matches no slot falls through to Signature, which the constructor's switch does not
        /// place in any slot.
        /// </summary>
        private Common.AbsolutePosition GetAbsolutionPositionType(string componentName)
        {
            if (componentName == this.pbTopLeft.Name)
            {
                return Common.AbsolutePosition.Left;
            }
            else if (componentName == this.pbTopCenter.Name)
            {
                return Common.AbsolutePosition.Center;
            }
            else if (componentName == this.pbTopRight.Name)
            {
                return Common.AbsolutePosition.Right;
            }
            else if (componentName == this.pbBottomLeft.Name)
            {
                return Common.AbsolutePosition.LowerLeft;
            }
            else if (componentName == this.pbBottomCenter.Name)
            {
                return Common.AbsolutePosition.LowerCenter;
            }
            else if (componentName == this.pbBottomRight.Name)
            {
                return Common.AbsolutePosition.LowerRight;
            }
            else if (componentName == this.pbLeftCenter.Name)
            {
                return Common.AbsolutePosition.CenterLeft;
            }
            else if (componentName == this.pbRightCenter.Name)
            {
                return Common.AbsolutePosition.CenterRight;
            }
            return Common.AbsolutePosition.Signature;
        }

        /// <summary>
        /// Dropping the Tag empties the slot for GetAssets, the save path and validation.
        /// signaturePlacement is not changed here.
        /// </summary>
        private void tsmDelete_Click(object sender, EventArgs e)
        {
            PictureBox pb = this.cmsc.SourceControl as PictureBox;
            if (pb != null)
            {
                pb.Tag = null;
                pb.Image = Properties.Resources.EmptyBannerIcon;
            }
        }

        /// <summary>
        /// Picks the visible menu items from the slot's state. A filled slot shows Edit, plus
        /// Delete unless read-only. An empty slot shows only Add, and only when editable, so a
        /// read-only empty slot gets no visible items.
        /// </summary>
        private void cmsc_Opening(object sender, CancelEventArgs e)
        {
            if (this.cmsc.SourceControl.Tag != null)
            {
                if (this.cmsc.SourceControl.Tag is Models.Campaigns.BaseBanner)
                {
                    this.tsmAdd.Visible = false;
                    this.tsmEdit.Visible = true;
                    this.tsmDelete.Visible = !this.readOnly;
                    return;
                }
            }
            this.tsmAdd.Visible = !this.readOnly;
            this.tsmEdit.Visible = false;
            this.tsmDelete.Visible = false;
        }

        /// <summary>
        /// Renders a preview. It collects the filled slots' banners into a new campaign, saves the
        /// image assets of image banners, writes the campaign's template output to a file, and
        /// opens that file in a browser pop-up sized from the primary screen. The button stays
        /// disabled while this runs.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                this.btnSave.Enabled = false;

                var campaign = new Models.Campaigns.Campaign
                {
                    Name = EmbeddedStringReader.ReadInternedString(8133),
                    IsMarketingSign = this.cbMarkupCustomSign.Checked
                };

                // Banners are added in slot-array order, so the template receives them in the same
                // order that GetAssets uses.
                foreach (var pbControl in this.banners)
                {
                    if (pbControl.Tag != null && pbControl.Tag is Models.Campaigns.BaseBanner)
                    {
                        var banner = pbControl.Tag as Models.Campaigns.BaseBanner;
                        campaign.Banners.Add(banner);
                        if (banner is Models.Campaigns.ImageBanner)
                        {
                            var imageBanner = banner as Models.Campaigns.ImageBanner;
                            // Each image banner's asset is stored under its Id, order and position
                            // in saveFolderPath before the template that refers to it is written.
                            BannerStore.Instance.SaveImage(imageBanner.Id, imageBanner.Order, imageBanner.AbsolutePositionType, this.saveFolderPath);
                        }
                    }
                }

                string folderPath;
                // For Override, the folder is the signature placement when one is set, or else a
                // fixed subfolder of the temp path. Other types always use that temp subfolder.
                // Only the non-Override branch creates the folder when it is missing.
                if (this.campaignType == Common.CampaignType.Override)
                {
                    folderPath = !string.IsNullOrEmpty(this.signaturePlacement)
                        ? Path.Combine(this.signaturePlacement)
                        : Path.Combine(Path.GetTempPath(), EmbeddedStringReader.ReadInternedString(255));
                }
                else
                {
                    folderPath = Path.Combine(Path.GetTempPath(), EmbeddedStringReader.ReadInternedString(255));
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                }

                // StreamWriter with a path overwrites the file, so each save replaces the previous
                // preview.
                var saveFile = Path.Combine(folderPath, EmbeddedStringReader.ReadInternedString(30293));
                using (var sw = new StreamWriter(saveFile))
                {
                    // The template file path is built from the template folder and name resources;
                    // the campaign's rendered output is written as the file's whole content.
                    sw.Write(campaign.Template(Properties.Resources.TemplateFolder + Properties.Resources.TemplateName, Guid.Empty, EmbeddedBinaryReader.ReadInt32(10176) != 0, this.config, EmbeddedStringReader.ReadInternedString(15452), this.saveFolderPath));
                    sw.Flush();
                }
                GC.Collect();

                // The pop-up size is the primary screen size minus stored margins. Its offsets
                // follow screenWidth / d1 − rWidth / d2 − offset, and the same pattern with the
                // height values for yFactor, where every divisor and offset is read from the
                // embedded table.
                Rectangle rec = Screen.PrimaryScreen.Bounds;
                int rWidth = int.Parse(rec.Width.ToString()) - EmbeddedBinaryReader.ReadInt32(10180);

                rec = Screen.PrimaryScreen.Bounds;
                int rHeight = int.Parse(rec.Height.ToString()) - EmbeddedBinaryReader.ReadInt32(10184);

                rec = Screen.PrimaryScreen.Bounds;
                int xFactor = int.Parse(rec.Width.ToString()) / EmbeddedBinaryReader.ReadInt32(10188) - int.Parse(rWidth.ToString()) / EmbeddedBinaryReader.ReadInt32(10192) - EmbeddedBinaryReader.ReadInt32(10196);

                rec = Screen.PrimaryScreen.Bounds;
                int yFactor = int.Parse(rec.Height.ToString()) / EmbeddedBinaryReader.ReadInt32(10200) - int.Parse(rHeight.ToString()) / EmbeddedBinaryReader.ReadInt32(10204) - EmbeddedBinaryReader.ReadInt32(10208);

                // Navigate loads the saved file into the form's browser control, which provides
                // the HtmlWindow used to open the pop-up.
                this.webBrowser.Navigate(saveFile);
                // Document is only non-null once the embedded browser has a loaded page. Until
                // then (the first preview, and every ShowEditor) the pop-up window opens when
                // Navigate's page has loaded, through a handler that removes itself.
                WebBrowserDocumentCompletedEventHandler openPreview = null;
                openPreview = (s, args) =>
                {
                    // Detaching before doing any work means a later Navigate completing cannot
                    // make this handler open a second pop-up.
                    this.webBrowser.DocumentCompleted -= openPreview;
                    if (this.webBrowser.Document.Window != null)
                    {
                        var htmlWindow = this.webBrowser.Document.Window;
                        // The features argument interleaves stored text fragments with rHeight,
                        // xFactor, yFactor and rWidth, in that order, and the last argument comes
                        // from the embedded table.
                        htmlWindow.Open(saveFile, EmbeddedStringReader.ReadInternedString(30318), string.Concat(new object[]
                        {
                            EmbeddedStringReader.ReadInternedString(30331),
                            rHeight,
                            EmbeddedStringReader.ReadInternedString(30406),
                            xFactor,
                            EmbeddedStringReader.ReadInternedString(30419),
                            yFactor,
                            EmbeddedStringReader.ReadInternedString(30601),
                            rWidth
                        }), EmbeddedBinaryReader.ReadInt32(10248) != 0);
                    }
                };
                // When a page is already loaded (a repeat save in the open editor), the pop-up
                // opens at once instead of waiting for the event.
                if (this.webBrowser.Document != null)
                {
                    openPreview(this.webBrowser, null);
                }
                else
                {
                    this.webBrowser.DocumentCompleted += openPreview;
                }

                this.btnSave.Enabled = true;
            }
            catch (Exception ex)
            {
                // Errors are logged with a severity read from the embedded table and are not
                // rethrown to the caller.
                Logger.GetLogger().Log(ex, EmbeddedStringReader.ReadInternedString(30616), (EventSeverity)EmbeddedBinaryReader.ReadInt32(10256));
            }
        }

        /// <summary>
        /// Runs after the constructor has filled the slots, so the tooltips reflect the banners as
        /// loaded.
        /// </summary>
        private void CampaignEditorForm_Load(object sender, EventArgs e)
        {
            this.UpdateToolTips();
        }

        /// <summary>
        /// Filled slots get one tip and editable empty slots another; read-only empty slots get
        /// none. Tips are set only from Load, so later edits do not change them.
        /// </summary>
        private void UpdateToolTips()
        {
            foreach (var pb in this.banners)
            {
                if (pb.Tag is Models.Campaigns.BaseBanner)
                {
                    this.tipProvider.SetToolTip(pb, EmbeddedStringReader.ReadInternedString(30677));
                }
                else if (!this.readOnly)
                {
                    this.tipProvider.SetToolTip(pb, EmbeddedStringReader.ReadInternedString(30706));
                }
            }

            // Update Tool Tip
            this.tipProvider.SetToolTip(this.btnSave, "Save Banner");
        }

        /// <summary>
        /// Validates the current slots. Every non-signature banner runs its own Validate with the
        /// markup flag, and Admin campaigns get one extra all-empty check. With no errors the
        /// dialog closes with OK; otherwise a warning icon and a message box list the errors and
        /// the dialog stays open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            var errors = new List<string>();
            // GetAssets is used so that validation sees exactly what EditCampaign will return.
            Models.Campaigns.Campaign campaign = this.GetAssets();

            foreach (var banner in campaign.Banners)
            {
                if (banner != null)
                {
                    if (!(banner is Models.Campaigns.SignatureBanner))
                    {
                        var messages = banner.Validate(campaign.IsMarketingSign);
                        // Materializing the result once avoids enumerating Validate twice when Any
                        // and Select both read it.
                        var bannerErrors = messages as string[] ?? messages.ToArray();
                        if (bannerErrors.Any())
                        {
                            // Each message is prefixed with the banner's position name, for
                            // example "Left" followed by the stored separator and the message, so
                            // the user can tell which slot failed.
                            errors.AddRange(bannerErrors.Select(message => banner.AbsolutePositionType + EmbeddedStringReader.ReadInternedString(43235) + message));
                        }
                    }
                }
            }

            if (this.campaignType == Common.CampaignType.Admin)
            {
                if (!BannerStore.Instance.Contains(EmbeddedStringReader.ReadInternedString(14955)))
                {
                    // The all-empty rule applies only when the store lacks a given entry and the
                    // banner count is above a stored threshold. Because the count check comes
                    // first, All does not treat an empty banner list as all empty here.
                    if (campaign.Banners.Count > EmbeddedBinaryReader.ReadInt32(10268))
                    {
                        if (campaign.Banners.All(b => b.IsEmpty))
                        {
                            errors.Add(EmbeddedStringReader.ReadInternedString(30754));
                        }
                    }
                }
            }

            if (errors.Count == 0)
            {
                // Setting DialogResult on a modal form closes it. EditCampaign then calls
                // GetAssets again and returns that rebuilt campaign.
                this.DialogResult = DialogResult.OK;
                return;
            }

            this.pbWarning.Visible = true;
            // The header is inserted at a stored index, and the list is joined with a stored
            // separator, to form the message text.
            errors.Insert(EmbeddedBinaryReader.ReadInt32(10280), Properties.Resources.ValidationErrorsHeader);
            string text = string.Join(EmbeddedStringReader.ReadInternedString(30886), errors.ToArray());
            MessageBox.Show(this, text, Properties.Resources.MessageCaption, (MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(10284), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(10288), (MessageBoxDefaultButton)EmbeddedBinaryReader.ReadInt32(10292));
            // None cancels the close that the OK button's own DialogResult would otherwise cause.
            this.DialogResult = DialogResult.None;
        }

        /// <summary>
        /// components owns the context menu and the tooltip provider; base.Dispose disposes the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out every control. All eight slots share the context menu and
        /// pbBanner_Click for both Click and DoubleClick, and both the Add and Edit items are wired
        /// to tsmEdit_Click. Slot names are assigned here, and GetAbsolutionPositionType relies on
        /// them being distinct.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CampaignEditorForm));
            this.pnlPreview = new Panel();
            this.pbLeftCenter = new PictureBox();
            this.cmsc = new ContextMenuStrip(this.components);
            this.tsmAdd = new ToolStripMenuItem();
            this.tsmDelete = new ToolStripMenuItem();
            this.tsmEdit = new ToolStripMenuItem();
            this.pbRightCenter = new PictureBox();
            this.btnSave = new Button();
            this.webBrowser = new WebBrowser();
            this.pbBottomCenter = new PictureBox();
            this.pbTopCenter = new PictureBox();
            this.pbBottomLeft = new PictureBox();
            this.pbBottomRight = new PictureBox();
            this.pbTopLeft = new PictureBox();
            this.pbTopRight = new PictureBox();
            this.lblName = new Label();
            this.pbWarning = new PictureBox();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.tabControl = new TabControl();
            this.tabPageBanners = new TabPage();
            this.tabPageMarkup = new TabPage();
            this.lblMarkup = new Label();
            this.cbMarkupCustomSign = new CheckBox();
            this.tipProvider = new ToolTip(this.components);
            this.pnlPreview.SuspendLayout();
            ((ISupportInitialize)this.pbLeftCenter).BeginInit();
            this.cmsc.SuspendLayout();
            ((ISupportInitialize)this.pbRightCenter).BeginInit();
            ((ISupportInitialize)this.pbBottomCenter).BeginInit();
            ((ISupportInitialize)this.pbTopCenter).BeginInit();
            ((ISupportInitialize)this.pbBottomLeft).BeginInit();
            ((ISupportInitialize)this.pbBottomRight).BeginInit();
            ((ISupportInitialize)this.pbTopLeft).BeginInit();
            ((ISupportInitialize)this.pbTopRight).BeginInit();
            ((ISupportInitialize)this.pbWarning).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPageBanners.SuspendLayout();
            this.tabPageMarkup.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlPreview
            // 
            this.pnlPreview.BackColor = Color.White;
            this.pnlPreview.Controls.Add(this.pbLeftCenter);
            this.pnlPreview.Controls.Add(this.pbRightCenter);
            this.pnlPreview.Controls.Add(this.btnSave);
            this.pnlPreview.Controls.Add(this.webBrowser);
            this.pnlPreview.Controls.Add(this.pbBottomCenter);
            this.pnlPreview.Controls.Add(this.pbTopCenter);
            this.pnlPreview.Controls.Add(this.pbBottomLeft);
            this.pnlPreview.Controls.Add(this.pbBottomRight);
            this.pnlPreview.Controls.Add(this.pbTopLeft);
            this.pnlPreview.Controls.Add(this.pbTopRight);
            this.pnlPreview.Location = new Point(EmbeddedBinaryReader.ReadInt32(10300), EmbeddedBinaryReader.ReadInt32(10304));
            this.pnlPreview.Name = EmbeddedStringReader.ReadInternedString(30893);
            this.pnlPreview.Size = new Size(EmbeddedBinaryReader.ReadInt32(10308), EmbeddedBinaryReader.ReadInt32(10312));
            this.pnlPreview.TabIndex = EmbeddedBinaryReader.ReadInt32(10316);
            // 
            // pbLeftCenter
            // 
            this.pbLeftCenter.BackgroundImageLayout = (ImageLayout)EmbeddedBinaryReader.ReadInt32(10320);
            this.pbLeftCenter.BorderStyle = (BorderStyle)EmbeddedBinaryReader.ReadInt32(10324);
            this.pbLeftCenter.ContextMenuStrip = this.cmsc;
            this.pbLeftCenter.Cursor = Cursors.Hand;
            this.pbLeftCenter.Location = new Point(EmbeddedBinaryReader.ReadInt32(10328), EmbeddedBinaryReader.ReadInt32(10332));
            this.pbLeftCenter.Name = EmbeddedStringReader.ReadInternedString(30916);
            this.pbLeftCenter.Size = new Size(EmbeddedBinaryReader.ReadInt32(10336), EmbeddedBinaryReader.ReadInt32(10340));
            this.pbLeftCenter.TabIndex = EmbeddedBinaryReader.ReadInt32(10344);
            this.pbLeftCenter.TabStop = EmbeddedBinaryReader.ReadInt32(10348) != 0;
            this.pbLeftCenter.Click += new EventHandler(this.pbBanner_Click);
            this.pbLeftCenter.DoubleClick += new EventHandler(this.pbBanner_Click);
            // 
            // cmsc
            // 
            this.cmsc.Items.AddRange(new ToolStripItem[]
            {
                this.tsmAdd,
                this.tsmDelete,
                this.tsmEdit
            });
            this.cmsc.Name = EmbeddedStringReader.ReadInternedString(30953);
            this.cmsc.Size = new Size(EmbeddedBinaryReader.ReadInt32(10368), EmbeddedBinaryReader.ReadInt32(10372));
            this.cmsc.Opening += new CancelEventHandler(this.cmsc_Opening);
            // 
            // tsmAdd
            // 
            this.tsmAdd.Name = EmbeddedStringReader.ReadInternedString(31000);
            this.tsmAdd.Size = new Size(EmbeddedBinaryReader.ReadInt32(10376), EmbeddedBinaryReader.ReadInt32(10380));
            this.tsmAdd.Text = Properties.Resources.MenuAddText;
            this.tsmAdd.Click += new EventHandler(this.tsmEdit_Click);
            // 
            // tsmDelete
            // 
            this.tsmDelete.Name = EmbeddedStringReader.ReadInternedString(31041);
            this.tsmDelete.Size = new Size(EmbeddedBinaryReader.ReadInt32(10384), EmbeddedBinaryReader.ReadInt32(10388));
            this.tsmDelete.Text = Properties.Resources.MenuDeleteText;
            this.tsmDelete.Click += new EventHandler(this.tsmDelete_Click);
            // 
            // tsmEdit
            // 
            this.tsmEdit.DisplayStyle = (ToolStripItemDisplayStyle)EmbeddedBinaryReader.ReadInt32(10392);
            this.tsmEdit.Name = EmbeddedStringReader.ReadInternedString(31088);
            this.tsmEdit.Size = new Size(EmbeddedBinaryReader.ReadInt32(10396), EmbeddedBinaryReader.ReadInt32(10400));
            this.tsmEdit.Text = Properties.Resources.MenuEditText;
            this.tsmEdit.Click += new EventHandler(this.tsmEdit_Click);
            // 
            // pbRightCenter
            // 
            this.pbRightCenter.BackgroundImageLayout = (ImageLayout)EmbeddedBinaryReader.ReadInt32(10404);
            this.pbRightCenter.BorderStyle = (BorderStyle)EmbeddedBinaryReader.ReadInt32(10408);
            this.pbRightCenter.ContextMenuStrip = this.cmsc;
            this.pbRightCenter.Cursor = Cursors.Hand;
            this.pbRightCenter.Location = new Point(EmbeddedBinaryReader.ReadInt32(10412), EmbeddedBinaryReader.ReadInt32(10416));
            this.pbRightCenter.Name = EmbeddedStringReader.ReadInternedString(31143);
            this.pbRightCenter.Size = new Size(EmbeddedBinaryReader.ReadInt32(10420), EmbeddedBinaryReader.ReadInt32(10424));
            this.pbRightCenter.TabIndex = EmbeddedBinaryReader.ReadInt32(10428);
            this.pbRightCenter.TabStop = EmbeddedBinaryReader.ReadInt32(10432) != 0;
            this.pbRightCenter.Click += new EventHandler(this.pbBanner_Click);
            this.pbRightCenter.DoubleClick += new EventHandler(this.pbBanner_Click);
            // 
            // btnSave
            // 
            this.btnSave.AutoSizeMode = (AutoSizeMode)EmbeddedBinaryReader.ReadInt32(10436);
            this.btnSave.BackColor = Color.Transparent;
            this.btnSave.Image = (Image)resources.GetObject(EmbeddedStringReader.ReadInternedString(31182));
            this.btnSave.BackgroundImageLayout = (ImageLayout)EmbeddedBinaryReader.ReadInt32(10440);
            this.btnSave.Cursor = Cursors.Hand;
            this.btnSave.FlatStyle = (FlatStyle)EmbeddedBinaryReader.ReadInt32(10444);
            this.btnSave.Location = new Point(EmbeddedBinaryReader.ReadInt32(10448), EmbeddedBinaryReader.ReadInt32(10452));
            this.btnSave.Name = EmbeddedStringReader.ReadInternedString(31241);
            this.btnSave.Size = new Size(EmbeddedBinaryReader.ReadInt32(10456), EmbeddedBinaryReader.ReadInt32(10460));
            this.btnSave.TabIndex = EmbeddedBinaryReader.ReadInt32(10464);
            this.btnSave.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(10468) != 0;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // webBrowser
            // 
            this.webBrowser.AllowNavigation = EmbeddedBinaryReader.ReadInt32(10472) != 0;
            this.webBrowser.AllowWebBrowserDrop = EmbeddedBinaryReader.ReadInt32(10476) != 0;
            this.webBrowser.IsWebBrowserContextMenuEnabled = EmbeddedBinaryReader.ReadInt32(10480) != 0;
            this.webBrowser.Location = new Point(EmbeddedBinaryReader.ReadInt32(10484), EmbeddedBinaryReader.ReadInt32(10488));
            this.webBrowser.MinimumSize = new Size(EmbeddedBinaryReader.ReadInt32(10492), EmbeddedBinaryReader.ReadInt32(10496));
            this.webBrowser.Name = EmbeddedStringReader.ReadInternedString(31268);
            this.webBrowser.ScriptErrorsSuppressed = EmbeddedBinaryReader.ReadInt32(10500) != 0;
            this.webBrowser.ScrollBarsEnabled = EmbeddedBinaryReader.ReadInt32(10504) != 0;
            this.webBrowser.Size = new Size(EmbeddedBinaryReader.ReadInt32(10508), EmbeddedBinaryReader.ReadInt32(10512));
            this.webBrowser.TabIndex = EmbeddedBinaryReader.ReadInt32(10516);
            this.webBrowser.TabStop = EmbeddedBinaryReader.ReadInt32(10520) != 0;
            this.webBrowser.Visible = EmbeddedBinaryReader.ReadInt32(10524) != 0;
            this.webBrowser.WebBrowserShortcutsEnabled = EmbeddedBinaryReader.ReadInt32(10528) != 0;
            // 
            // pbBottomCenter
            // 
            this.pbBottomCenter.BackgroundImageLayout = (ImageLayout)EmbeddedBinaryReader.ReadInt32(10532);
            this.pbBottomCenter.BorderStyle = (BorderStyle)EmbeddedBinaryReader.ReadInt32(10536);
            this.pbBottomCenter.ContextMenuStrip = this.cmsc;
            this.pbBottomCenter.Cursor = Cursors.Hand;
            this.pbBottomCenter.Location = new Point(EmbeddedBinaryReader.ReadInt32(10540), EmbeddedBinaryReader.ReadInt32(10544));
            this.pbBottomCenter.Name = EmbeddedStringReader.ReadInternedString(31303);
            this.pbBottomCenter.Size = new Size(EmbeddedBinaryReader.ReadInt32(10548), EmbeddedBinaryReader.ReadInt32(10552));
            this.pbBottomCenter.TabIndex = EmbeddedBinaryReader.ReadInt32(10556);
            this.pbBottomCenter.TabStop = EmbeddedBinaryReader.ReadInt32(10560) != 0;
            this.pbBottomCenter.Click += new EventHandler(this.pbBanner_Click);
            this.pbBottomCenter.DoubleClick += new EventHandler(this.pbBanner_Click);
            // 
            // pbTopCenter
            // 
            this.pbTopCenter.BackgroundImageLayout = (ImageLayout)EmbeddedBinaryReader.ReadInt32(10564);
            this.pbTopCenter.BorderStyle = (BorderStyle)EmbeddedBinaryReader.ReadInt32(10568);
            this.pbTopCenter.ContextMenuStrip = this.cmsc;
            this.pbTopCenter.Cursor = Cursors.Hand;
            this.pbTopCenter.Location = new Point(EmbeddedBinaryReader.ReadInt32(10572), EmbeddedBinaryReader.ReadInt32(10576));
            this.pbTopCenter.Name = EmbeddedStringReader.ReadInternedString(31348);
            this.pbTopCenter.Size = new Size(EmbeddedBinaryReader.ReadInt32(10580), EmbeddedBinaryReader.ReadInt32(10584));
            this.pbTopCenter.TabIndex = EmbeddedBinaryReader.ReadInt32(10588);
            this.pbTopCenter.TabStop = EmbeddedBinaryReader.ReadInt32(10592) != 0;
            this.pbTopCenter.Click += new EventHandler(this.pbBanner_Click);
            this.pbTopCenter.DoubleClick += new EventHandler(this.pbBanner_Click);
            // 
            // pbBottomLeft
            // 
            this.pbBottomLeft.BackgroundImageLayout = (ImageLayout)EmbeddedBinaryReader.ReadInt32(10596);
            this.pbBottomLeft.BorderStyle = (BorderStyle)EmbeddedBinaryReader.ReadInt32(10600);
            this.pbBottomLeft.ContextMenuStrip = this.cmsc;
            this.pbBottomLeft.Cursor = Cursors.Hand;
            this.pbBottomLeft.Location = new Point(EmbeddedBinaryReader.ReadInt32(10604), EmbeddedBinaryReader.ReadInt32(10608));
            this.pbBottomLeft.Name = EmbeddedStringReader.ReadInternedString(31387);
            this.pbBottomLeft.Size = new Size(EmbeddedBinaryReader.ReadInt32(10612), EmbeddedBinaryReader.ReadInt32(10616));
            this.pbBottomLeft.TabIndex = EmbeddedBinaryReader.ReadInt32(10620);
            this.pbBottomLeft.TabStop = EmbeddedBinaryReader.ReadInt32(10624) != 0;
            this.pbBottomLeft.Click += new EventHandler(this.pbBanner_Click);
            this.pbBottomLeft.DoubleClick += new EventHandler(this.pbBanner_Click);
            // 
            // pbBottomRight
            // 
            this.pbBottomRight.BackgroundImageLayout = (ImageLayout)EmbeddedBinaryReader.ReadInt32(10628);
            this.pbBottomRight.BorderStyle = (BorderStyle)EmbeddedBinaryReader.ReadInt32(10632);
            this.pbBottomRight.ContextMenuStrip = this.cmsc;
            this.pbBottomRight.Cursor = Cursors.Hand;
            this.pbBottomRight.Location = new Point(EmbeddedBinaryReader.ReadInt32(10636), EmbeddedBinaryReader.ReadInt32(10640));
            this.pbBottomRight.Name = EmbeddedStringReader.ReadInternedString(31428);
            this.pbBottomRight.Size = new Size(EmbeddedBinaryReader.ReadInt32(10644), EmbeddedBinaryReader.ReadInt32(10648));
            this.pbBottomRight.TabIndex = EmbeddedBinaryReader.ReadInt32(10652);
            this.pbBottomRight.TabStop = EmbeddedBinaryReader.ReadInt32(10656) != 0;
            this.pbBottomRight.Click += new EventHandler(this.pbBanner_Click);
            this.pbBottomRight.DoubleClick += new EventHandler(this.pbBanner_Click);
            // 
            // pbTopLeft
            // 
            this.pbTopLeft.BackgroundImageLayout = (ImageLayout)EmbeddedBinaryReader.ReadInt32(10660);
            this.pbTopLeft.BorderStyle = (BorderStyle)EmbeddedBinaryReader.ReadInt32(10664);
            this.pbTopLeft.ContextMenuStrip = this.cmsc;
            this.pbTopLeft.Cursor = Cursors.Hand;
            this.pbTopLeft.Location = new Point(EmbeddedBinaryReader.ReadInt32(10668), EmbeddedBinaryReader.ReadInt32(10672));
            this.pbTopLeft.Name = EmbeddedStringReader.ReadInternedString(31471);
            this.pbTopLeft.Size = new Size(EmbeddedBinaryReader.ReadInt32(10676), EmbeddedBinaryReader.ReadInt32(10680));
            this.pbTopLeft.TabIndex = EmbeddedBinaryReader.ReadInt32(10684);
            this.pbTopLeft.TabStop = EmbeddedBinaryReader.ReadInt32(10688) != 0;
            this.pbTopLeft.Click += new EventHandler(this.pbBanner_Click);
            this.pbTopLeft.DoubleClick += new EventHandler(this.pbBanner_Click);
            // 
            // pbTopRight
            // 
            this.pbTopRight.BackgroundImageLayout = (ImageLayout)EmbeddedBinaryReader.ReadInt32(10692);
            this.pbTopRight.BorderStyle = (BorderStyle)EmbeddedBinaryReader.ReadInt32(10696);
            this.pbTopRight.ContextMenuStrip = this.cmsc;
            this.pbTopRight.Cursor = Cursors.Hand;
            this.pbTopRight.Location = new Point(EmbeddedBinaryReader.ReadInt32(10700), EmbeddedBinaryReader.ReadInt32(10704));
            this.pbTopRight.Name = EmbeddedStringReader.ReadInternedString(31506);
            this.pbTopRight.Size = new Size(EmbeddedBinaryReader.ReadInt32(10708), EmbeddedBinaryReader.ReadInt32(10712));
            this.pbTopRight.TabIndex = EmbeddedBinaryReader.ReadInt32(10716);
            this.pbTopRight.TabStop = EmbeddedBinaryReader.ReadInt32(10720) != 0;
            this.pbTopRight.Click += new EventHandler(this.pbBanner_Click);
            this.pbTopRight.DoubleClick += new EventHandler(this.pbBanner_Click);
            // 
            // lblName
            // 
            this.lblName.AutoSize = EmbeddedBinaryReader.ReadInt32(10724) != 0;
            this.lblName.Font = new Font(EmbeddedStringReader.ReadInternedString(20195), EmbeddedBinaryReader.ReadSingle(10728), (FontStyle)EmbeddedBinaryReader.ReadInt32(10732), (GraphicsUnit)EmbeddedBinaryReader.ReadInt32(10736), (byte)EmbeddedBinaryReader.ReadInt32(10740));
            this.lblName.Location = new Point(EmbeddedBinaryReader.ReadInt32(10744), EmbeddedBinaryReader.ReadInt32(10748));
            this.lblName.Name = EmbeddedStringReader.ReadInternedString(31543);
            this.lblName.Size = new Size(EmbeddedBinaryReader.ReadInt32(10752), EmbeddedBinaryReader.ReadInt32(10756));
            this.lblName.TabIndex = EmbeddedBinaryReader.ReadInt32(10760);
            this.lblName.Text = EmbeddedStringReader.ReadInternedString(31566);
            // 
            // pbWarning
            // 
            this.pbWarning.Image = Properties.Resources.WarningIcon;
            this.pbWarning.Location = new Point(EmbeddedBinaryReader.ReadInt32(10764), EmbeddedBinaryReader.ReadInt32(10768));
            this.pbWarning.Name = EmbeddedStringReader.ReadInternedString(31702);
            this.pbWarning.Size = new Size(EmbeddedBinaryReader.ReadInt32(10772), EmbeddedBinaryReader.ReadInt32(10776));
            this.pbWarning.SizeMode = (PictureBoxSizeMode)EmbeddedBinaryReader.ReadInt32(10780);
            this.pbWarning.TabIndex = EmbeddedBinaryReader.ReadInt32(10784);
            this.pbWarning.TabStop = EmbeddedBinaryReader.ReadInt32(10788) != 0;
            this.pbWarning.Tag = EmbeddedStringReader.ReadInternedString(8381);
            this.pbWarning.Visible = EmbeddedBinaryReader.ReadInt32(10792) != 0;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = (DialogResult)EmbeddedBinaryReader.ReadInt32(10796);
            this.btnCancel.Location = new Point(EmbeddedBinaryReader.ReadInt32(10800), EmbeddedBinaryReader.ReadInt32(10804));
            this.btnCancel.Name = EmbeddedStringReader.ReadInternedString(17270);
            this.btnCancel.Size = new Size(EmbeddedBinaryReader.ReadInt32(10808), EmbeddedBinaryReader.ReadInt32(10812));
            this.btnCancel.TabIndex = EmbeddedBinaryReader.ReadInt32(10816);
            this.btnCancel.Text = Properties.Resources.CancelText;
            this.btnCancel.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(10820) != 0;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = (DialogResult)EmbeddedBinaryReader.ReadInt32(10824);
            this.btnOk.Location = new Point(EmbeddedBinaryReader.ReadInt32(10828), EmbeddedBinaryReader.ReadInt32(10832));
            this.btnOk.Name = EmbeddedStringReader.ReadInternedString(17253);
            this.btnOk.Size = new Size(EmbeddedBinaryReader.ReadInt32(10836), EmbeddedBinaryReader.ReadInt32(10840));
            this.btnOk.TabIndex = EmbeddedBinaryReader.ReadInt32(10844);
            this.btnOk.Text = Properties.Resources.OkText;
            this.btnOk.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(10848) != 0;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageBanners);
            this.tabControl.Controls.Add(this.tabPageMarkup);
            this.tabControl.Location = new Point(EmbeddedBinaryReader.ReadInt32(10852), EmbeddedBinaryReader.ReadInt32(10856));
            this.tabControl.Name = EmbeddedStringReader.ReadInternedString(18541);
            this.tabControl.SelectedIndex = EmbeddedBinaryReader.ReadInt32(10860);
            this.tabControl.Size = new Size(EmbeddedBinaryReader.ReadInt32(10864), EmbeddedBinaryReader.ReadInt32(10868));
            this.tabControl.TabIndex = EmbeddedBinaryReader.ReadInt32(10872);
            // 
            // tabPageBanners
            // 
            this.tabPageBanners.Controls.Add(this.pnlPreview);
            this.tabPageBanners.Controls.Add(this.lblName);
            this.tabPageBanners.Controls.Add(this.pbWarning);
            this.tabPageBanners.Location = new Point(EmbeddedBinaryReader.ReadInt32(10876), EmbeddedBinaryReader.ReadInt32(10880));
            this.tabPageBanners.Name = EmbeddedStringReader.ReadInternedString(31735);
            this.tabPageBanners.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(10884));
            this.tabPageBanners.Size = new Size(EmbeddedBinaryReader.ReadInt32(10888), EmbeddedBinaryReader.ReadInt32(10892));
            this.tabPageBanners.TabIndex = EmbeddedBinaryReader.ReadInt32(10896);
            this.tabPageBanners.Text = EmbeddedStringReader.ReadInternedString(31764);
            this.tabPageBanners.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(10900) != 0;
            // 
            // tabPageMarkup
            // 
            this.tabPageMarkup.Controls.Add(this.lblMarkup);
            this.tabPageMarkup.Controls.Add(this.cbMarkupCustomSign);
            this.tabPageMarkup.Location = new Point(EmbeddedBinaryReader.ReadInt32(10904), EmbeddedBinaryReader.ReadInt32(10908));
            this.tabPageMarkup.Name = EmbeddedStringReader.ReadInternedString(31779);
            this.tabPageMarkup.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(10912));
            this.tabPageMarkup.Size = new Size(EmbeddedBinaryReader.ReadInt32(10916), EmbeddedBinaryReader.ReadInt32(10920));
            this.tabPageMarkup.TabIndex = EmbeddedBinaryReader.ReadInt32(10924);
            this.tabPageMarkup.Text = EmbeddedStringReader.ReadInternedString(31812);
            this.tabPageMarkup.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(10928) != 0;
            // 
            // lblMarkup
            // 
            this.lblMarkup.Location = new Point(EmbeddedBinaryReader.ReadInt32(10932), EmbeddedBinaryReader.ReadInt32(10936));
            this.lblMarkup.Name = EmbeddedStringReader.ReadInternedString(27939);
            this.lblMarkup.Size = new Size(EmbeddedBinaryReader.ReadInt32(10940), EmbeddedBinaryReader.ReadInt32(10944));
            this.lblMarkup.TabIndex = EmbeddedBinaryReader.ReadInt32(10948);
            this.lblMarkup.Text = EmbeddedStringReader.ReadInternedString(31831);
            // 
            // cbMarkupCustomSign
            // 
            this.cbMarkupCustomSign.AutoSize = EmbeddedBinaryReader.ReadInt32(10952) != 0;
            this.cbMarkupCustomSign.Location = new Point(EmbeddedBinaryReader.ReadInt32(10956), EmbeddedBinaryReader.ReadInt32(10960));
            this.cbMarkupCustomSign.Name = EmbeddedStringReader.ReadInternedString(32221);
            this.cbMarkupCustomSign.Size = new Size(EmbeddedBinaryReader.ReadInt32(10964), EmbeddedBinaryReader.ReadInt32(10968));
            this.cbMarkupCustomSign.TabIndex = EmbeddedBinaryReader.ReadInt32(10972);
            this.cbMarkupCustomSign.Text = EmbeddedStringReader.ReadInternedString(32254);
            this.cbMarkupCustomSign.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(10976) != 0;
            // 
            // tipProvider
            // 
            this.tipProvider.AutoPopDelay = EmbeddedBinaryReader.ReadInt32(10980);
            this.tipProvider.InitialDelay = EmbeddedBinaryReader.ReadInt32(10984);
            this.tipProvider.ReshowDelay = EmbeddedBinaryReader.ReadInt32(10988);
            this.tipProvider.ShowAlways = EmbeddedBinaryReader.ReadInt32(10992) != 0;
            // 
            // CampaignEditorForm
            // 
            this.AutoScaleDimensions = new SizeF(EmbeddedBinaryReader.ReadSingle(10996), EmbeddedBinaryReader.ReadSingle(11000));
            this.AutoScaleMode = (AutoScaleMode)EmbeddedBinaryReader.ReadInt32(11004);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(EmbeddedBinaryReader.ReadInt32(11008), EmbeddedBinaryReader.ReadInt32(11012));
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = (FormBorderStyle)EmbeddedBinaryReader.ReadInt32(11016);
            this.MaximizeBox = EmbeddedBinaryReader.ReadInt32(11020) != 0;
            this.MinimizeBox = EmbeddedBinaryReader.ReadInt32(11024) != 0;
            this.Name = EmbeddedStringReader.ReadInternedString(32355);
            this.StartPosition = (FormStartPosition)EmbeddedBinaryReader.ReadInt32(11028);
            this.Text = EmbeddedStringReader.ReadInternedString(32380);
            this.Load += new EventHandler(this.CampaignEditorForm_Load);
            this.pnlPreview.ResumeLayout(EmbeddedBinaryReader.ReadInt32(11032) != 0);
            ((ISupportInitialize)this.pbLeftCenter).EndInit();
            this.cmsc.ResumeLayout(EmbeddedBinaryReader.ReadInt32(11036) != 0);
            ((ISupportInitialize)this.pbRightCenter).EndInit();
            ((ISupportInitialize)this.pbBottomCenter).EndInit();
            ((ISupportInitialize)this.pbTopCenter).EndInit();
            ((ISupportInitialize)this.pbBottomLeft).EndInit();
            ((ISupportInitialize)this.pbBottomRight).EndInit();
            ((ISupportInitialize)this.pbTopLeft).EndInit();
            ((ISupportInitialize)this.pbTopRight).EndInit();
            ((ISupportInitialize)this.pbWarning).EndInit();
            this.tabControl.ResumeLayout(EmbeddedBinaryReader.ReadInt32(11040) != 0);
            this.tabPageBanners.ResumeLayout(EmbeddedBinaryReader.ReadInt32(11044) != 0);
            this.tabPageBanners.PerformLayout();
            this.tabPageMarkup.ResumeLayout(EmbeddedBinaryReader.ReadInt32(11048) != 0);
            this.tabPageMarkup.PerformLayout();
            this.ResumeLayout(EmbeddedBinaryReader.ReadInt32(11052) != 0);
        }
    }
}
