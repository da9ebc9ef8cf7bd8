/*
 * Implements a modal dialog for picking an email signature banner. The constructor fetches the
 * signatures for a site name through the configuration proxy and binds them to a drop-down.
 * SelectSignatureBanner builds the form, can preselect the caller's current banner, and shows it
 * modally. On OK it copies the chosen signature into a new SignatureBanner model, including a
 * preview folder taken from the first image's path. OK_Button_Click closes the form only when
 * ConfirmDialogClosing accepts the selection; selection changes refresh the size and image-count
 * labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Signatures;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.XtraBanner.MMC.Properties;

namespace App
{
    internal sealed class SignatureBannerForm : Form
    {
        /// <summary>
        /// Taken from the constructor's third argument, which SelectSignatureBanner fills from
        /// allowVersionChange; read only on Load.
        /// </summary>
        private readonly bool _isNew;
        /// <summary>
        /// Carries the hint text on the preview picture so that OK_Button_Click can read it back
        /// into its warning message.
        /// </summary>
        private readonly ToolTip _tooltip = new ToolTip();
        /// <summary>
        /// Data source of cbo_Signatures; stays null if the proxy call throws.
        /// </summary>
        private readonly List<XtraBannerSignature> _signatures;
        private IContainer components;
        private Button OK_Button;
        private Button Cancel_Button;
        private OpenFileDialog openFileDialog;
        private FlowLayoutPanel flowLayoutPanel;
        private GroupBox grp_Signature;
        private Label lbl_Signature;
        private Label lbl_RawSize;
        private Label lbl_ImageCount;
        private Label lbl_FileSize;
        private PictureBox pic_PreViewSignature;
        private Label bos_FileSize;
        private Label obj_FileSize;
        private Label raw_Size;
        private ComboBox cbo_Signatures;
        private Label txt_Version;

        private SignatureBannerForm(string title, string addressName, bool isNew)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            txt_Version.Visible = true;
            // Processes pending window messages before the blocking proxy call.
            Application.DoEvents();
            try
            {
                this._signatures = ConfigurationPointProxy.ClientProxy.GetEmailSignaturesForSite(addressName);
                this.cbo_Signatures.DataSource = this._signatures;
                // The designer creates the combo disabled, so it stays unusable unless at least
                // one signature came back.
                if (this._signatures != null)
                {
                    if (this._signatures.Count > 0)
                    {
                        this.cbo_Signatures.Enabled = true;
                    }
                }

                txt_Version.Visible = false;
            }
            catch (Exception ex)
            {
                txt_Version.Visible = false;
                Application.DoEvents();
                var result = MessageBox.Show(
                    this, Resources.LOAD_FAILED, Resources.Title, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                Logger.Instance.WriteException(ex, "Signature banner dialog error.");
            }
            this.Icon = Resources.Signature_Icon;
            this.Text = title;
            this._isNew = isNew;
        }

        private void SignatureBannerForm_Load(object sender, EventArgs e)
        {
            // When set, the form takes focus and OK is enabled; otherwise OK keeps its designer
            // state.
            if (_isNew)
            {
                this.Activate();
                this.OK_Button.Enabled = true;
            }
        }

        /// <summary>
        /// Returns null on Cancel, when nothing is selected, or when any step throws (logged).
        /// beginAt is formatted into the title and copied to the result's AbsolutePosition.
        /// </summary>
        internal static SignatureBanner SelectSignatureBanner(IWin32Window owner, AbsolutePosition beginAt, bool showLookup, SignatureBanner beSelected, string addressName, bool allowVersionChange)
        {
            var model = beSelected;
            try
            {
                var dialog = new SignatureBannerForm(string.Format(Resources.TITLE_FORMAT, beginAt), addressName, allowVersionChange);
                // Preselects the signature whose id matches the caller's banner; the same match is
                // stored in the combo Tag.
                if (showLookup && model != null)
                {
                    dialog.cbo_Signatures.SelectedItem = dialog._signatures.FirstOrDefault(item => item.XtraBannerSignatureId == model.SignatureBannerId);
                    dialog.cbo_Signatures.Tag = dialog._signatures.FirstOrDefault(item => item.XtraBannerSignatureId == model.SignatureBannerId);
                }

                if (dialog.ShowDialog(owner) == DialogResult.OK)
                {
                    XtraBannerSignature selected = dialog.cbo_Signatures.SelectedItem as XtraBannerSignature;
                    if (selected == null)
                    {
                        return null;
                    }
                    var selectedSignatureVersion = selected.XtraBannerSignatureLastChanged;
                    var imagePath = selected.XtraBannerSignatureFiles.FirstOrDefault();

                    var imageFolder = string.Empty;
                    // Preview folder is the parent of the first image's directory, e.g.
                    // "C:\a\b\c.png" gives directory "C:\a\b" and folder "C:\a"; with no images or
                    // no parent it stays empty.
                    if (!string.IsNullOrEmpty(imagePath))
                    {
                        var parentFolder = new DirectoryInfo(Path.GetDirectoryName(imagePath));
                        if (parentFolder.Parent != null)
                        {
                            var x = parentFolder.Parent.FullName;
                            if (!string.IsNullOrEmpty(x))
                            {
                                imageFolder = x;
                            }
                        }
                    }

                    var newModel = new SignatureBanner();
                    newModel.SignatureBannerId = ((XtraBannerSignature)dialog.cbo_Signatures.SelectedItem).XtraBannerSignatureId;
                    newModel.SignatureImages = selected.XtraBannerSignatureFiles;
                    newModel.SignatureBannerHtmlContent = selected.XtraBannerSignatureHtmlContent;
                    newModel.AbsolutePosition = beginAt;
                    newModel.SignatureImageHashes = selected.XtraBannerSignatureFileHashes;
                    newModel.SignatureBannerPreviewFolder = imageFolder;

                    return newModel;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "Failed to select the signature banner.");
            }
            return null;
        }


        private void OK_Button_Click(object sender, EventArgs e)
        {
            // Closing is allowed only when the check passes; otherwise a warning is shown and the
            // form stays open.
            if (ConfirmDialogClosing())
            {
                this.DialogResult = DialogResult.OK;
                return;
            }

            var hint = string.Empty;
            // The picture is visible when the check just flagged the selection, so the tooltip
            // hint it set is appended to the message.
            if (this.pic_PreViewSignature.Visible)
            {
                hint = hint + Resources.SAVE_SUCCESSFULLY + "\r\n" + _tooltip.GetToolTip(this.pic_PreViewSignature);
            }
            var result = MessageBox.Show(
                this, Resources.Hit_SAVE + hint, Resources.Title,
                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            // None keeps the modal dialog open after the warning.
            this.DialogResult = DialogResult.None;
        }

        /// <summary>
        /// Returns true when the combo text is empty or the selection is a signature with a
        /// non-empty id. If text is present without such a signature, it shows the preview picture
        /// with a hint tooltip and returns false. Earlier tooltips are cleared first. Exceptions
        /// are logged and count as true, letting the dialog close.
        /// </summary>
        private bool ConfirmDialogClosing()
        {
            try
            {
                var dialogResult = true;
                _tooltip.RemoveAll();
                if (!string.IsNullOrEmpty(this.cbo_Signatures.Text))
                {
                    var selectedSignature = this.cbo_Signatures.SelectedItem as XtraBannerSignature;

                    if (selectedSignature != null && selectedSignature.XtraBannerSignatureId != Guid.Empty)
                    {
                        this.pic_PreViewSignature.Visible = false;
                        dialogResult = true;
                    }
                    else
                    {
                        _tooltip.SetToolTip(this.pic_PreViewSignature, Resources.Hit_Pic);
                        this.pic_PreViewSignature.Visible = true;
                        dialogResult = false;
                    }
                }
                else
                {
                    // An empty selection passes here; SelectSignatureBanner then sees no selected
                    // item and returns null.
                    this.pic_PreViewSignature.Visible = false;
                    dialogResult = true;
                }
                return dialogResult;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "Signature banner dialog error.");
                return true;
            }
        }

        private void cbo_Signatures_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selected = this.cbo_Signatures.SelectedItem as XtraBannerSignature;
            // No selection, or an empty id, resets all three value labels to "-".
            if (selected == null || selected.XtraBannerSignatureId == Guid.Empty)
            {
                this.raw_Size.Text = "-";
                this.obj_FileSize.Text = "-";
                this.bos_FileSize.Text = "-";
                return;
            }
            this.raw_Size.Text = selected.XtraBannerSignatureSize.ToString();
            var imageCount = selected.XtraBannerSignatureFiles.Count;
            this.obj_FileSize.Text = imageCount.ToString();
            // Byte size divided by 1024 for the "File size (KB):" label, e.g. 3072 shows as 3.
            var fileSize = selected.XtraBannerSignatureSize / 1024;
            this.bos_FileSize.Text = fileSize.ToString();
            // Tag is kept in step with the current selection.
            this.cbo_Signatures.Tag = selected;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The combo starts disabled and the preview picture hidden. Cancel carries
        /// DialogResult.Cancel, so it closes the form directly. OK has no DialogResult, so closing
        /// through it depends on OK_Button_Click; it is also the AcceptButton, so Enter follows the
        /// same path.
        /// </summary>
        private void InitializeComponent()
        {
            this.OK_Button = new Button();
            this.Cancel_Button = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.flowLayoutPanel = new FlowLayoutPanel();
            this.grp_Signature = new GroupBox();
            this.txt_Version = new Label();
            this.bos_FileSize = new Label();
            this.obj_FileSize = new Label();
            this.raw_Size = new Label();
            this.cbo_Signatures = new ComboBox();
            this.lbl_Signature = new Label();
            this.lbl_RawSize = new Label();
            this.lbl_ImageCount = new Label();
            this.lbl_FileSize = new Label();
            this.pic_PreViewSignature = new PictureBox();
            this.flowLayoutPanel.SuspendLayout();
            this.grp_Signature.SuspendLayout();
            ((ISupportInitialize)(this.pic_PreViewSignature)).BeginInit();
            this.SuspendLayout();
            // 
            // OK_Button
            // 
            this.OK_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OK_Button.Location = new Point(236, 288);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new Size(75, 23);
            this.OK_Button.TabIndex = 1;
            this.OK_Button.Text = Resources.BUTTON_OK;
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new EventHandler(this.OK_Button_Click);
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Cancel_Button.DialogResult = DialogResult.Cancel;
            this.Cancel_Button.Location = new Point(317, 288);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new Size(75, 23);
            this.Cancel_Button.TabIndex = 2;
            this.Cancel_Button.Text = Resources.BUTTON_CANCEL;
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Image files (*.png;*.jpg;*.jpeg;*.gif;*.bmp)|*.png;*.jpg;*.jpeg;*.gif;*.bmp|All files (*.*)|*.*";
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.Title = "Select an image";
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.AutoScroll = true;
            this.flowLayoutPanel.Controls.Add(this.grp_Signature);
            this.flowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel.Location = new Point(12, 12);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new Size(380, 270);
            this.flowLayoutPanel.TabIndex = 0;
            this.flowLayoutPanel.WrapContents = false;
            // 
            // grp_Signature
            // 
            this.grp_Signature.Controls.Add(this.txt_Version);
            this.grp_Signature.Controls.Add(this.bos_FileSize);
            this.grp_Signature.Controls.Add(this.obj_FileSize);
            this.grp_Signature.Controls.Add(this.raw_Size);
            this.grp_Signature.Controls.Add(this.cbo_Signatures);
            this.grp_Signature.Controls.Add(this.lbl_Signature);
            this.grp_Signature.Controls.Add(this.lbl_RawSize);
            this.grp_Signature.Controls.Add(this.lbl_ImageCount);
            this.grp_Signature.Controls.Add(this.lbl_FileSize);
            this.grp_Signature.Controls.Add(this.pic_PreViewSignature);
            this.grp_Signature.Location = new Point(3, 3);
            this.grp_Signature.Name = "grp_Signature";
            this.grp_Signature.Size = new Size(365, 262);
            this.grp_Signature.TabIndex = 0;
            this.grp_Signature.TabStop = false;
            this.grp_Signature.Text = "Signature";
            // 
            // txt_Version
            // 
            this.txt_Version.AutoSize = true;
            this.txt_Version.Location = new Point(6, 240);
            this.txt_Version.Name = "txt_Version";
            this.txt_Version.Size = new Size(175, 13);
            this.txt_Version.TabIndex = 9;
            this.txt_Version.Text = "Loading signatures, please wait...";
            // 
            // bos_FileSize
            // 
            this.bos_FileSize.AutoSize = true;
            this.bos_FileSize.Location = new Point(90, 94);
            this.bos_FileSize.Name = "bos_FileSize";
            this.bos_FileSize.Size = new Size(13, 13);
            this.bos_FileSize.TabIndex = 7;
            this.bos_FileSize.Text = "0";
            // 
            // obj_FileSize
            // 
            this.obj_FileSize.AutoSize = true;
            this.obj_FileSize.Location = new Point(90, 72);
            this.obj_FileSize.Name = "obj_FileSize";
            this.obj_FileSize.Size = new Size(13, 13);
            this.obj_FileSize.TabIndex = 5;
            this.obj_FileSize.Text = "0";
            // 
            // raw_Size
            // 
            this.raw_Size.AutoSize = true;
            this.raw_Size.Location = new Point(90, 50);
            this.raw_Size.Name = "raw_Size";
            this.raw_Size.Size = new Size(13, 13);
            this.raw_Size.TabIndex = 3;
            this.raw_Size.Text = "0";
            // 
            // cbo_Signatures
            // 
            this.cbo_Signatures.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbo_Signatures.Enabled = false;
            this.cbo_Signatures.FormattingEnabled = true;
            this.cbo_Signatures.Location = new Point(90, 19);
            this.cbo_Signatures.Name = "cbo_Signatures";
            this.cbo_Signatures.Size = new Size(265, 21);
            this.cbo_Signatures.TabIndex = 1;
            this.cbo_Signatures.SelectedIndexChanged += new EventHandler(this.cbo_Signatures_SelectedIndexChanged);
            // 
            // lbl_Signature
            // 
            this.lbl_Signature.AutoSize = true;
            this.lbl_Signature.Location = new Point(6, 22);
            this.lbl_Signature.Name = "lbl_Signature";
            this.lbl_Signature.Size = new Size(55, 13);
            this.lbl_Signature.TabIndex = 0;
            this.lbl_Signature.Text = "Signature:";
            // 
            // lbl_RawSize
            // 
            this.lbl_RawSize.AutoSize = true;
            this.lbl_RawSize.Location = new Point(6, 50);
            this.lbl_RawSize.Name = "lbl_RawSize";
            this.lbl_RawSize.Size = new Size(30, 13);
            this.lbl_RawSize.TabIndex = 2;
            this.lbl_RawSize.Text = "Size:";
            // 
            // lbl_ImageCount
            // 
            this.lbl_ImageCount.AutoSize = true;
            this.lbl_ImageCount.Location = new Point(6, 72);
            this.lbl_ImageCount.Name = "lbl_ImageCount";
            this.lbl_ImageCount.Size = new Size(44, 13);
            this.lbl_ImageCount.TabIndex = 4;
            this.lbl_ImageCount.Text = "Images:";
            // 
            // lbl_FileSize
            // 
            this.lbl_FileSize.AutoSize = true;
            this.lbl_FileSize.Location = new Point(6, 94);
            this.lbl_FileSize.Name = "lbl_FileSize";
            this.lbl_FileSize.Size = new Size(77, 13);
            this.lbl_FileSize.TabIndex = 6;
            this.lbl_FileSize.Text = "File size (KB):";
            // 
            // pic_PreViewSignature
            // 
            this.pic_PreViewSignature.Image = Resources.Image_NoImage;
            this.pic_PreViewSignature.Location = new Point(90, 116);
            this.pic_PreViewSignature.Name = "pic_PreViewSignature";
            this.pic_PreViewSignature.Size = new Size(265, 118);
            this.pic_PreViewSignature.SizeMode = PictureBoxSizeMode.Zoom;
            this.pic_PreViewSignature.TabIndex = 8;
            this.pic_PreViewSignature.TabStop = false;
            this.pic_PreViewSignature.Tag = Resources.Hit_Pic;
            this.pic_PreViewSignature.Visible = false;
            // 
            // SignatureBannerForm
            // 
            this.AcceptButton = this.OK_Button;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new Size(404, 323);
            this.Controls.Add(this.flowLayoutPanel);
            this.Controls.Add(this.OK_Button);
            this.Controls.Add(this.Cancel_Button);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SignatureBannerForm";
            this.Padding = new Padding(9);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Signature Banner";
            this.Load += new EventHandler(this.SignatureBannerForm_Load);
            this.flowLayoutPanel.ResumeLayout(false);
            this.grp_Signature.ResumeLayout(false);
            this.grp_Signature.PerformLayout();
            ((ISupportInitialize)(this.pic_PreViewSignature)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
