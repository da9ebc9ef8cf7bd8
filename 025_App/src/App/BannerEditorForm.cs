/*
 * Edits one balloon banner in a modal dialog, as either an image banner or a text banner, and
 * returns the new banner object or null. ShowBannerDialog builds the form, copies an existing
 * banner into the controls and shows it. After an OK result it builds a new ImageBanner or
 * TextBanner from the control values. OK runs ValidateForm, which marks bad fields with error
 * icons whose messages are kept in a shared tooltip, and uploads a newly browsed image before the
 * dialog may close. _refresh, set by the browse handler, decides whether that upload happens and
 * where the image file name comes from.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LordeTro.Mmc;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using Properties = LordeTro.XtraBanner.MMC.Properties;

namespace App
{
    /// <summary>
    /// Only ShowBannerDialog creates instances, because the constructor is private.
    /// </summary>
    internal sealed class BannerEditorForm : Form
    {
        readonly bool _isOverridable;
        readonly string _machineName;
        /// <summary>
        /// ShowBannerDialog sets this after construction but before ShowDialog, because
        /// ValidateForm passes it to the image upload.
        /// </summary>
        AbsolutePosition _position;
        /// <summary>
        /// Becomes true once a file is picked in the browse dialog and is never reset. While true,
        /// validation uploads that file and the result takes its name from the picked path instead
        /// of m_image.
        /// </summary>
        bool _refresh;
        System.ComponentModel.IContainer components;
        Label lblImagePath;
        RadioButton optImage;
        Button btnBrowse;
        TextBox txtTop;
        RadioButton optText;
        Label lblTop;
        Label lblBottom;
        Label lblTextUrl;
        Label lblExpanded;
        PictureBox picTextUrlError;
        PictureBox picExpandedError;
        PictureBox picBottomError;
        PictureBox picTopError;
        TextBox txtTextUrl;
        TextBox txtExpanded;
        TextBox txtBottom;
        PictureBox picImageError;
        Button btnOK;
        Button btnCancel;
        Label lblImageUrl;
        TextBox txtImageUrl;
        OpenFileDialog brwdlgOpenFile;
        PictureBox picImageUrlError;
        Label lblImage;
        GroupBox grpType;
        GroupBox grpImage;
        FlowLayoutPanel flpOptions;
        GroupBox grpText;
        GroupBox grpOptions;
        CheckBox chbUpdated;
        /// <summary>
        /// Holds the message for each visible error icon; OnOkClick reads the messages back from
        /// here to build its summary.
        /// </summary>
        readonly ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// File name taken from a loaded image banner; it is used for the result when no new file
        /// was browsed.
        /// </summary>
        string m_image = "";

        BannerEditorForm(string caption, string machineName, bool isOverridable)
        {
            Icon = Properties.Resources.icon;
            InitializeComponent();
            // The caption is assigned after InitializeComponent, because the designer code sets
            // Text to the form name.
            Text = caption;
            _machineName = machineName;
            _isOverridable = isOverridable;
        }

        /// <summary>
        /// Runs on Load, after ShowBannerDialog has filled the controls. When the banner is
        /// overridable, Browse and OK are disabled, so the dialog can only close through Cancel or
        /// the close box, and ShowBannerDialog then returns null.
        /// </summary>
        void OnFormLoad(object sender, EventArgs e)
        {
            if (_isOverridable)
            {
                this.SetReadOnly();
                btnBrowse.Enabled = false;
                btnOK.Enabled = false;
            }
        }

        /// <summary>
        /// Provides GUI for balloon banner management.
        /// </summary>
        /// <param name="owner">IWin32Window owner.</param>
        /// <param name="position">Position of the balloon.</param>
        /// <param name="save">Whether the given banner is loaded into the form.</param>
        /// <param name="banner">Banner which will be edited. Set null for create new one.</param>
        /// <param name="machineName">Name of computer the banner belongs to.</param>
        /// <param name="isOverridable">Disables editing when set.</param>
        /// <returns>Created object or null if cancel.</returns>
        internal static BaseBanner ShowBannerDialog(IWin32Window owner, AbsolutePosition position, bool save, BaseBanner banner, string machineName, bool isOverridable)
        {
            try
            {
                using (var form = new BannerEditorForm(string.Format(Strings.EditBalloon, position), machineName, isOverridable))
                {
                    // Without save, or with a null banner, the form opens with the designer
                    // defaults: image type selected and every field empty.
                    if (save)
                    {
                        if (banner != null)
                        {
                            if (banner is ImageBanner)
                            {
                                var imageBanner = (ImageBanner)banner;
                                form.optImage.Checked = true;
                                form.lblImagePath.Text = imageBanner.FileLocation;
                                // Text is what the label displays, while Tag holds the path that
                                // browsing and the result read; both start with the same location.
                                form.lblImagePath.Tag = imageBanner.FileLocation;
                                form.txtImageUrl.Text = imageBanner.Link;
                                form.m_image = imageBanner.FileName;
                            }
                            else if (banner is TextBanner)
                            {
                                var textBanner = (TextBanner)banner;
                                // Checking optText unchecks optImage, and both changes fire
                                // OnBannerTypeChanged, which swaps the visible group to the text
                                // fields.
                                form.optText.Checked = true;
                                form.txtTop.Text = textBanner.Title;
                                form.txtBottom.Text = textBanner.Line1;
                                form.txtExpanded.Text = textBanner.Line2;
                                form.txtTextUrl.Text = textBanner.Link;
                            }
                            // The checkbox maps to HidePoweredBy for both banner types.
                            form.chbUpdated.Checked = banner.HidePoweredBy;
                        }
                    }
                    form._position = position;
                    // The result is OK only when OnOkClick passed validation; Cancel and the close
                    // box fall through to null.
                    if (form.ShowDialog(owner) == DialogResult.OK)
                    {
                        if (form.optImage.Checked)
                        {
                            string path = Convert.ToString(form.lblImagePath.Tag);
                            // A picked file such as pics\logo.png gives the name "logo.png", which
                            // is the same name ValidateForm used for the upload.
                            if (form._refresh)
                            {
                                string name = Path.GetFileNameWithoutExtension(path) + Path.GetExtension(path);
                                return new ImageBanner(position, name, path, form.txtImageUrl.Text, form.chbUpdated.Checked);
                            }
                            // No new file was picked, so the loaded banner's file name is kept
                            // together with the stored location.
                            return new ImageBanner(position, form.m_image, path, form.txtImageUrl.Text, form.chbUpdated.Checked);
                        }
                        if (form.optText.Checked)
                        {
                            return new TextBanner(position, form.txtTop.Text, form.txtBottom.Text, form.txtExpanded.Text, form.txtTextUrl.Text, form.chbUpdated.Checked);
                        }
                    }
                    // Reached on cancel, or when neither type is checked.
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by a banner constructor, is logged and
                // returned to the caller as null, the same as a cancel.
                Logger.Instance.WriteException(ex, "Error while editing the balloon banner.");
            }
            return null;
        }

        /// <summary>
        /// Handles CheckedChanged of both radio buttons, so it runs twice per switch. Hiding both
        /// groups first and then showing the checked one gives the right result in whatever order
        /// the two events arrive. The top-down flow panel closes the gap left by the hidden group.
        /// </summary>
        void OnBannerTypeChanged(object sender, EventArgs e)
        {
            grpImage.Visible = false;
            grpText.Visible = false;
            if (optImage.Checked)
            {
                grpImage.Visible = true;
            }
            if (optText.Checked)
            {
                grpText.Visible = true;
            }
        }

        /// <summary>
        /// When validation fails, builds one warning from the tooltip text of every visible error
        /// icon. Each message goes on its own line after " - ", in the fixed order image, image
        /// URL, top, bottom, expanded, text URL.
        /// </summary>
        void OnOkClick(object sender, EventArgs e)
        {
            if (ValidateForm())
            {
                DialogResult = DialogResult.OK;
                return;
            }
            string errors = string.Empty;
            if (picImageError.Visible)
                errors += Environment.NewLine + " - " + _toolTip.GetToolTip(picImageError);
            if (picImageUrlError.Visible)
                errors += Environment.NewLine + " - " + _toolTip.GetToolTip(picImageUrlError);
            if (picTopError.Visible)
                errors += Environment.NewLine + " - " + _toolTip.GetToolTip(picTopError);
            if (picBottomError.Visible)
                errors += Environment.NewLine + " - " + _toolTip.GetToolTip(picBottomError);
            if (picExpandedError.Visible)
                errors += Environment.NewLine + " - " + _toolTip.GetToolTip(picExpandedError);
            if (picTextUrlError.Visible)
                errors += Environment.NewLine + " - " + _toolTip.GetToolTip(picTextUrlError);
            MessageBox.Show(this, Strings.ValidationFailed + errors, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            // Setting DialogResult to None keeps the modal dialog open so the user can correct the
            // fields.
            DialogResult = DialogResult.None;
        }

        /// <summary>
        /// Clears all tooltip messages first, then checks only the fields of the selected type and
        /// hides the error icons of the other type, so messages from an earlier attempt do not
        /// reach the summary. A valid URL is written back in normalized form, and that is the value
        /// ShowBannerDialog later copies into the banner. Any exception is logged and counts as
        /// invalid.
        /// </summary>
        bool ValidateForm()
        {
            try
            {
                bool valid = true;
                _toolTip.RemoveAll();
                if (optImage.Checked)
                {
                    // The label holds the path, so empty means no image was loaded or browsed.
                    if (string.IsNullOrEmpty(lblImagePath.Text))
                    {
                        picImageError.Visible = true;
                        valid = false;
                        _toolTip.SetToolTip(picImageError, Strings.ImageRequired);
                    }
                    else if (_refresh)
                    {
                        string path = Convert.ToString(lblImagePath.Tag);
                        string name = Path.GetFileNameWithoutExtension(path) + Path.GetExtension(path);
                        // The upload happens here, before the dialog closes. A null or empty
                        // return means success; any other string becomes the error icon's message.
                        // The name is derived from the path the same way as in ShowBannerDialog.
                        string error = LordeTroBannerSnapIn.Instance.UploadImage(path, name, _position, _machineName);
                        if (!string.IsNullOrEmpty(error))
                        {
                            picImageError.Visible = true;
                            valid = false;
                            _toolTip.SetToolTip(picImageError, error);
                        }
                        else
                        {
                            picImageError.Visible = false;
                        }
                    }
                    picImageUrlError.Visible = false;
                    // The link is optional, so an empty field passes without an error.
                    if (!string.IsNullOrEmpty(txtImageUrl.Text))
                    {
                        string url = NormalizeUrl(txtImageUrl.Text);
                        if (string.IsNullOrEmpty(url))
                        {
                            picImageUrlError.Visible = true;
                            valid = false;
                            _toolTip.SetToolTip(picImageUrlError, Strings.InvalidUrl);
                        }
                        else
                        {
                            txtImageUrl.Text = url;
                        }
                    }
                }
                else
                {
                    picImageError.Visible = false;
                    picImageUrlError.Visible = false;
                }
                if (optText.Checked)
                {
                    if (string.IsNullOrEmpty(txtTop.Text))
                    {
                        picTopError.Visible = true;
                        valid = false;
                        _toolTip.SetToolTip(picTopError, Strings.TopLineRequired);
                    }
                    else
                    {
                        picTopError.Visible = false;
                    }
                    // The text link is optional too; in text mode only the top line is required.
                    if (string.IsNullOrEmpty(txtTextUrl.Text))
                    {
                        picTextUrlError.Visible = false;
                    }
                    else
                    {
                        picTextUrlError.Visible = false;
                        string url = NormalizeUrl(txtTextUrl.Text);
                        if (string.IsNullOrEmpty(url))
                        {
                            picTextUrlError.Visible = true;
                            valid = false;
                            _toolTip.SetToolTip(picTextUrlError, Strings.InvalidUrl);
                        }
                        else
                        {
                            txtTextUrl.Text = url;
                        }
                    }
                }
                else
                {
                    picTopError.Visible = false;
                    picBottomError.Visible = false;
                    picExpandedError.Visible = false;
                    picTextUrlError.Visible = false;
                }
                return valid;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "Error while validating the balloon banner.");
                return false;
            }
        }

        string NormalizeUrl(string value)
        {
            try
            {
                string url = value;
                if (!Uri.IsWellFormedUriString(value, UriKind.Absolute))
                {
                    url = "http://" + url;
                }
                return new Uri(url).ToString();
            }
            catch (UriFormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Opens the file dialog at the current image's folder with its file name preselected, or
        /// at an Images folder beside the running assembly when no image is set yet. On OK it
        /// stores the picked path in both the label's Text and Tag and sets _refresh, so the next
        /// validation uploads the file.
        /// </summary>
        void OnBrowseClick(object sender, EventArgs e)
        {
            try
            {
                if (lblImagePath.Tag == null)
                {
                    brwdlgOpenFile.InitialDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\Images";
                    brwdlgOpenFile.FileName = "";
                }
                else
                {
                    brwdlgOpenFile.InitialDirectory = Path.GetDirectoryName(Convert.ToString(lblImagePath.Tag));
                    brwdlgOpenFile.FileName = Path.GetFileName(Convert.ToString(lblImagePath.Tag));
                }
                if (brwdlgOpenFile.ShowDialog() == DialogResult.OK)
                {
                    lblImagePath.Text = brwdlgOpenFile.FileName;
                    lblImagePath.Tag = brwdlgOpenFile.FileName;
                    _refresh = true;
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, leaving the previously chosen image and _refresh as
                // they were.
                Logger.Instance.WriteException(ex, "Error while selecting the balloon image.");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// optImage starts checked and grpText hidden, which matches the state OnBannerTypeChanged
        /// gives the image type. The groups sit in a top-down flow panel with no wrapping, so a
        /// hidden group takes no space. Length limits are 25 for the top line, 30 for the bottom,
        /// 270 for the expanded line and 255 for the text URL; the image URL box has none.
        /// AcceptButton and CancelButton map Enter to OK and Escape to Cancel.
        /// </summary>
        void InitializeComponent()
        {
            this.lblImage = new System.Windows.Forms.Label();
            this.picImageUrlError = new System.Windows.Forms.PictureBox();
            this.lblImageUrl = new System.Windows.Forms.Label();
            this.txtImageUrl = new System.Windows.Forms.TextBox();
            this.lblTop = new System.Windows.Forms.Label();
            this.lblBottom = new System.Windows.Forms.Label();
            this.lblTextUrl = new System.Windows.Forms.Label();
            this.lblExpanded = new System.Windows.Forms.Label();
            this.picTextUrlError = new System.Windows.Forms.PictureBox();
            this.picExpandedError = new System.Windows.Forms.PictureBox();
            this.picBottomError = new System.Windows.Forms.PictureBox();
            this.picTopError = new System.Windows.Forms.PictureBox();
            this.txtTextUrl = new System.Windows.Forms.TextBox();
            this.txtExpanded = new System.Windows.Forms.TextBox();
            this.txtBottom = new System.Windows.Forms.TextBox();
            this.txtTop = new System.Windows.Forms.TextBox();
            this.optText = new System.Windows.Forms.RadioButton();
            this.picImageError = new System.Windows.Forms.PictureBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblImagePath = new System.Windows.Forms.Label();
            this.optImage = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.brwdlgOpenFile = new System.Windows.Forms.OpenFileDialog();
            this.grpType = new System.Windows.Forms.GroupBox();
            this.grpImage = new System.Windows.Forms.GroupBox();
            this.flpOptions = new System.Windows.Forms.FlowLayoutPanel();
            this.grpText = new System.Windows.Forms.GroupBox();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.chbUpdated = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.picImageUrlError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTextUrlError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picExpandedError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBottomError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTopError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picImageError)).BeginInit();
            this.grpType.SuspendLayout();
            this.grpImage.SuspendLayout();
            this.flpOptions.SuspendLayout();
            this.grpText.SuspendLayout();
            this.grpOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblImage
            // 
            this.lblImage.AutoSize = true;
            this.lblImage.Location = new System.Drawing.Point(6, 22);
            this.lblImage.Name = "lblImage";
            this.lblImage.Size = new System.Drawing.Size(39, 13);
            this.lblImage.TabIndex = 0;
            this.lblImage.Text = "LordeTro.XtraBanner.Common.Strings.ExpandedImage.4";
            // 
            // picImageUrlError
            // 
            this.picImageUrlError.Image = Properties.Resources.error;
            this.picImageUrlError.Location = new System.Drawing.Point(246, 51);
            this.picImageUrlError.Name = "picImageUrlError";
            this.picImageUrlError.Size = new System.Drawing.Size(16, 16);
            this.picImageUrlError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picImageUrlError.TabIndex = 6;
            this.picImageUrlError.TabStop = false;
            this.picImageUrlError.Tag = "";
            this.picImageUrlError.Visible = false;
            // 
            // lblImageUrl
            // 
            this.lblImageUrl.AutoSize = true;
            this.lblImageUrl.Location = new System.Drawing.Point(6, 52);
            this.lblImageUrl.Name = "lblImageUrl";
            this.lblImageUrl.Size = new System.Drawing.Size(32, 13);
            this.lblImageUrl.TabIndex = 4;
            this.lblImageUrl.Text = "LordeTro.XtraBanner.Common.Strings.ImageURL.4";
            // 
            // txtImageUrl
            // 
            this.txtImageUrl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtImageUrl.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
            this.txtImageUrl.Location = new System.Drawing.Point(60, 49);
            this.txtImageUrl.Name = "txtImageUrl";
            this.txtImageUrl.Size = new System.Drawing.Size(180, 20);
            this.txtImageUrl.TabIndex = 5;
            // 
            // lblTop
            // 
            this.lblTop.AutoSize = true;
            this.lblTop.Location = new System.Drawing.Point(6, 22);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(50, 13);
            this.lblTop.TabIndex = 0;
            this.lblTop.Text = "LordeTro.XtraBanner.Common.Strings.TopLine.4";
            // 
            // lblBottom
            // 
            this.lblBottom.AutoSize = true;
            this.lblBottom.Location = new System.Drawing.Point(6, 48);
            this.lblBottom.Name = "lblBottom";
            this.lblBottom.Size = new System.Drawing.Size(64, 13);
            this.lblBottom.TabIndex = 3;
            this.lblBottom.Text = "LordeTro.XtraBanner.Common.Strings.BottomLine.4";
            // 
            // lblTextUrl
            // 
            this.lblTextUrl.AutoSize = true;
            this.lblTextUrl.Location = new System.Drawing.Point(6, 100);
            this.lblTextUrl.Name = "lblTextUrl";
            this.lblTextUrl.Size = new System.Drawing.Size(32, 13);
            this.lblTextUrl.TabIndex = 9;
            this.lblTextUrl.Text = "LordeTro.XtraBanner.Common.Strings.ImageURL.4";
            // 
            // lblExpanded
            // 
            this.lblExpanded.AutoSize = true;
            this.lblExpanded.Location = new System.Drawing.Point(6, 74);
            this.lblExpanded.Name = "lblExpanded";
            this.lblExpanded.Size = new System.Drawing.Size(55, 13);
            this.lblExpanded.TabIndex = 6;
            this.lblExpanded.Text = "LordeTro.XtraBanner.Common.Strings.Expanded.4";
            // 
            // picTextUrlError
            // 
            this.picTextUrlError.Image = Properties.Resources.error;
            this.picTextUrlError.Location = new System.Drawing.Point(246, 99);
            this.picTextUrlError.Name = "picTextUrlError";
            this.picTextUrlError.Size = new System.Drawing.Size(16, 16);
            this.picTextUrlError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picTextUrlError.TabIndex = 11;
            this.picTextUrlError.TabStop = false;
            this.picTextUrlError.Tag = "";
            this.picTextUrlError.Visible = false;
            // 
            // picExpandedError
            // 
            this.picExpandedError.Image = Properties.Resources.error;
            this.picExpandedError.Location = new System.Drawing.Point(246, 73);
            this.picExpandedError.Name = "picExpandedError";
            this.picExpandedError.Size = new System.Drawing.Size(16, 16);
            this.picExpandedError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picExpandedError.TabIndex = 8;
            this.picExpandedError.TabStop = false;
            this.picExpandedError.Tag = "";
            this.picExpandedError.Visible = false;
            // 
            // picBottomError
            // 
            this.picBottomError.Image = Properties.Resources.error;
            this.picBottomError.Location = new System.Drawing.Point(246, 47);
            this.picBottomError.Name = "picBottomError";
            this.picBottomError.Size = new System.Drawing.Size(16, 16);
            this.picBottomError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBottomError.TabIndex = 5;
            this.picBottomError.TabStop = false;
            this.picBottomError.Tag = "";
            this.picBottomError.Visible = false;
            // 
            // picTopError
            // 
            this.picTopError.Image = Properties.Resources.error;
            this.picTopError.Location = new System.Drawing.Point(246, 21);
            this.picTopError.Name = "picTopError";
            this.picTopError.Size = new System.Drawing.Size(16, 16);
            this.picTopError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picTopError.TabIndex = 2;
            this.picTopError.TabStop = false;
            this.picTopError.Tag = string.Empty;
            this.picTopError.Visible = false;
            // 
            // txtTextUrl
            // 
            this.txtTextUrl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtTextUrl.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
            this.txtTextUrl.Location = new System.Drawing.Point(90, 97);
            this.txtTextUrl.MaxLength = 255;
            this.txtTextUrl.Name = "txtTextUrl";
            this.txtTextUrl.Size = new System.Drawing.Size(150, 20);
            this.txtTextUrl.TabIndex = 10;
            // 
            // txtExpanded
            // 
            this.txtExpanded.Location = new System.Drawing.Point(90, 71);
            this.txtExpanded.MaxLength = 270;
            this.txtExpanded.Name = "txtExpanded";
            this.txtExpanded.Size = new System.Drawing.Size(150, 20);
            this.txtExpanded.TabIndex = 7;
            // 
            // txtBottom
            // 
            this.txtBottom.Location = new System.Drawing.Point(90, 45);
            this.txtBottom.MaxLength = 30;
            this.txtBottom.Name = "txtBottom";
            this.txtBottom.Size = new System.Drawing.Size(150, 20);
            this.txtBottom.TabIndex = 4;
            // 
            // txtTop
            // 
            this.txtTop.Location = new System.Drawing.Point(90, 19);
            this.txtTop.MaxLength = 25;
            this.txtTop.Name = "txtTop";
            this.txtTop.Size = new System.Drawing.Size(150, 20);
            this.txtTop.TabIndex = 1;
            // 
            // optText
            // 
            this.optText.AutoSize = true;
            this.optText.Location = new System.Drawing.Point(120, 19);
            this.optText.Name = "optText";
            this.optText.Size = new System.Drawing.Size(85, 17);
            this.optText.TabIndex = 1;
            this.optText.Text = "LordeTro.XtraBanner.Common.Strings.Text.4";
            this.optText.UseVisualStyleBackColor = true;
            this.optText.CheckedChanged += new System.EventHandler(this.OnBannerTypeChanged);
            // 
            // picImageError
            // 
            this.picImageError.Image = Properties.Resources.error;
            this.picImageError.Location = new System.Drawing.Point(246, 21);
            this.picImageError.Name = "picImageError";
            this.picImageError.Size = new System.Drawing.Size(16, 16);
            this.picImageError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picImageError.TabIndex = 2;
            this.picImageError.TabStop = false;
            this.picImageError.Tag = "";
            this.picImageError.Visible = false;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(270, 17);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 3;
            this.btnBrowse.Text = LordeTro.Forms.Strings.Browse;
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.OnBrowseClick);
            // 
            // lblImagePath
            // 
            this.lblImagePath.AutoEllipsis = true;
            this.lblImagePath.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblImagePath.CausesValidation = false;
            this.lblImagePath.Location = new System.Drawing.Point(60, 18);
            this.lblImagePath.Name = "lblImagePath";
            this.lblImagePath.Size = new System.Drawing.Size(180, 21);
            this.lblImagePath.TabIndex = 1;
            this.lblImagePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblImagePath.UseMnemonic = false;
            // 
            // optImage
            // 
            this.optImage.AutoSize = true;
            this.optImage.Checked = true;
            this.optImage.Location = new System.Drawing.Point(6, 19);
            this.optImage.Name = "optImage";
            this.optImage.Size = new System.Drawing.Size(85, 17);
            this.optImage.TabIndex = 0;
            this.optImage.TabStop = true;
            this.optImage.Text = "LordeTro.XtraBanner.Common.Strings.Image.4";
            this.optImage.UseVisualStyleBackColor = true;
            this.optImage.CheckedChanged += new System.EventHandler(this.OnBannerTypeChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(226, 370);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = LordeTro.Forms.Strings.BtnSave;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnOkClick);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(307, 370);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = LordeTro.Forms.Strings.BtnCancel;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // brwdlgOpenFile
            // 
            this.brwdlgOpenFile.Filter = "LordeTro.XtraBanner.Common.dll|LordeTro.XtraBanner.Common.dll|All files(*.*)|*.*";
            this.brwdlgOpenFile.RestoreDirectory = true;
            this.brwdlgOpenFile.Title = "LordeTro.XtraBanner.Common.Strings.OpenImageFile.4";
            // 
            // grpType
            // 
            this.grpType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpType.Controls.Add(this.optText);
            this.grpType.Controls.Add(this.optImage);
            this.grpType.Location = new System.Drawing.Point(3, 3);
            this.grpType.Name = "grpType";
            this.grpType.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
            this.grpType.Size = new System.Drawing.Size(360, 48);
            this.grpType.TabIndex = 0;
            this.grpType.TabStop = false;
            this.grpType.Text = "Type";
            // 
            // grpImage
            // 
            this.grpImage.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpImage.Controls.Add(this.lblImage);
            this.grpImage.Controls.Add(this.picImageUrlError);
            this.grpImage.Controls.Add(this.lblImagePath);
            this.grpImage.Controls.Add(this.lblImageUrl);
            this.grpImage.Controls.Add(this.btnBrowse);
            this.grpImage.Controls.Add(this.txtImageUrl);
            this.grpImage.Controls.Add(this.picImageError);
            this.grpImage.Location = new System.Drawing.Point(3, 57);
            this.grpImage.Name = "grpImage";
            this.grpImage.Size = new System.Drawing.Size(360, 100);
            this.grpImage.TabIndex = 1;
            this.grpImage.TabStop = false;
            this.grpImage.Text = "LordeTro.XtraBanner.Common.Strings.Image.4";
            // 
            // flpOptions
            // 
            this.flpOptions.AutoSize = true;
            this.flpOptions.Controls.Add(this.grpType);
            this.flpOptions.Controls.Add(this.grpImage);
            this.flpOptions.Controls.Add(this.grpText);
            this.flpOptions.Controls.Add(this.grpOptions);
            this.flpOptions.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpOptions.Location = new System.Drawing.Point(12, 12);
            this.flpOptions.Name = "flpOptions";
            this.flpOptions.Size = new System.Drawing.Size(370, 350);
            this.flpOptions.TabIndex = 0;
            this.flpOptions.WrapContents = false;
            // 
            // grpText
            // 
            this.grpText.Controls.Add(this.lblTop);
            this.grpText.Controls.Add(this.lblExpanded);
            this.grpText.Controls.Add(this.lblBottom);
            this.grpText.Controls.Add(this.txtTop);
            this.grpText.Controls.Add(this.lblTextUrl);
            this.grpText.Controls.Add(this.txtBottom);
            this.grpText.Controls.Add(this.txtExpanded);
            this.grpText.Controls.Add(this.picTextUrlError);
            this.grpText.Controls.Add(this.txtTextUrl);
            this.grpText.Controls.Add(this.picExpandedError);
            this.grpText.Controls.Add(this.picTopError);
            this.grpText.Controls.Add(this.picBottomError);
            this.grpText.Location = new System.Drawing.Point(3, 163);
            this.grpText.Name = "grpText";
            this.grpText.Size = new System.Drawing.Size(360, 130);
            this.grpText.TabIndex = 2;
            this.grpText.TabStop = false;
            this.grpText.Text = "LordeTro.XtraBanner.Common.Strings.Text.4";
            this.grpText.Visible = false;
            // 
            // grpOptions
            // 
            this.grpOptions.Controls.Add(this.chbUpdated);
            this.grpOptions.Location = new System.Drawing.Point(3, 299);
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.Size = new System.Drawing.Size(360, 45);
            this.grpOptions.TabIndex = 3;
            this.grpOptions.TabStop = false;
            this.grpOptions.Text = "Options";
            // 
            // chbUpdated
            // 
            this.chbUpdated.AutoSize = true;
            this.chbUpdated.Location = new System.Drawing.Point(6, 19);
            this.chbUpdated.Name = "chbUpdated";
            this.chbUpdated.Size = new System.Drawing.Size(67, 17);
            this.chbUpdated.TabIndex = 0;
            this.chbUpdated.Text = "Updated";
            this.chbUpdated.UseVisualStyleBackColor = true;
            // 
            // BannerEditorForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(394, 405);
            this.Controls.Add(this.flpOptions);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BannerEditorForm";
            this.Padding = new System.Windows.Forms.Padding(9);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BannerEditorForm";
            this.Load += new System.EventHandler(this.OnFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.picImageUrlError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTextUrlError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picExpandedError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBottomError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTopError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picImageError)).EndInit();
            this.grpType.ResumeLayout(false);
            this.grpType.PerformLayout();
            this.grpImage.ResumeLayout(false);
            this.grpImage.PerformLayout();
            this.flpOptions.ResumeLayout(false);
            this.grpText.ResumeLayout(false);
            this.grpText.PerformLayout();
            this.grpOptions.ResumeLayout(false);
            this.grpOptions.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
