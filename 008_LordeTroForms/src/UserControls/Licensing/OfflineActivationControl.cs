/*
 * Shows this machine's code for offline activation, with links and a copy button to help the user
 * get an activation code. On Load the large central label is filled from the license manager. The
 * copy button puts that label's text on the clipboard, so it copies whatever the label holds at
 * that moment. Each link click opens a URL string from resources through the user-interaction
 * service. The back button raises ButtonClicked with ButtonType.Cancel, and the host decides what
 * happens next.
 */
namespace LordeTro.Forms.UserControls.Licensing
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using LordeTro.Shared.Infrastructure;
    using LordeTro.Shared.Infrastructure.Interfaces;
    using LordeTro.Shared.Infrastructure.Models;

    public class OfflineActivationControl : UserControl
    {
        /// <summary>
        /// Supplies the machine code, which is read once in the Load handler.
        /// </summary>
        private readonly ILicenseManager _licenseManager;
        private readonly ProductInfo _productInfo;
        private readonly IUserInteraction _userInteraction;
        private IContainer components;
        private LinkLabel _llRequestActivationCode;
        private LinkLabel _llEmailActvnCodeRequest;
        private LinkLabel _llVisitWebsiteForActivation;
        private Label _lblStep1Cap;
        private Label _lblStep2Cap;
        private Label _lblStep3Cap;
        private Label _lblStep4Cap;
        private Button _btnCancel;
        private Label _lblRequestActivationCode;
        private Panel _pnlActivationCode;
        private Panel _pnlButtons;
        private Button _btnCopyActivationCode;
        private Label _lblStep1;

        /// <summary>
        /// Raised only by the back button, and only with ButtonType.Cancel.
        /// </summary>
        public event ButtonClickEventHandler ButtonClicked;

        public OfflineActivationControl(ILicenseManager licenseManager, IUserInteraction userInteraction, ProductInfo productInfo)
        {
            // Storing the services after InitializeComponent is fine, because the handlers it
            // wires only run after construction ends.
            this.InitializeComponent();
            this._userInteraction = userInteraction;
            this._licenseManager = licenseManager;
            this._productInfo = productInfo;
        }

        private void OpenWebsiteForOfflineActivation(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this._userInteraction.ShowUrl(LordeTro.Forms.Resources.LicensingStrings.EmailActivationRequestUrl);
        }

        private void EmailActivationRequest(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this._userInteraction.ShowUrl(LordeTro.Forms.Properties.Resources.URL_SUPPORT_MAIL);
        }

        private void OpenWebsiteForActivation(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this._userInteraction.ShowUrl(LordeTro.Forms.Resources.LicensingStrings.UrlForActivation);
        }

        private void CopyActivationCode_LinkClick(object sender, EventArgs e)
        {
            // The one-argument SetDataObject overload does not keep the text on the clipboard
            // after the process exits.
            Clipboard.SetDataObject(new DataObject(DataFormats.Text, this._lblRequestActivationCode.Text));
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // With no subscriber, clicking the button does nothing.
            if(this.ButtonClicked != null)
            {
                this.ButtonClicked(this, ButtonType.Cancel);
            }
        }

        private void ShellForm_Load(object sender, EventArgs e)
        {
            // Runs when the Load event fires, which InitializeComponent wires last; until then the
            // label is empty.
            this._lblRequestActivationCode.Text = this._licenseManager.GetMachineCode();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose, while the base class
            // always gets the call.
            if(disposing)
            {
                if(this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._llRequestActivationCode = new LinkLabel();
            this._llVisitWebsiteForActivation = new LinkLabel();
            this._llEmailActvnCodeRequest = new LinkLabel();
            this._lblStep1Cap = new Label();
            this._lblStep2Cap = new Label();
            this._lblStep3Cap = new Label();
            this._lblStep4Cap = new Label();
            this._btnCopyActivationCode = new Button();
            this._lblStep1 = new Label();
            this._pnlActivationCode = new Panel();
            this._lblRequestActivationCode = new Label();
            this._pnlButtons = new Panel();
            this._btnCancel = new Button();
            this._pnlActivationCode.SuspendLayout();
            this._pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // _llVisitWebsiteForActivation
            // 
            this._llVisitWebsiteForActivation.ActiveLinkColor = System.Drawing.SystemColors.HotTrack;
            this._llVisitWebsiteForActivation.Dock = DockStyle.Top;
            this._llVisitWebsiteForActivation.ForeColor = System.Drawing.SystemColors.ControlText;
            this._llVisitWebsiteForActivation.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._llVisitWebsiteForActivation.LinkArea = new LinkArea(50, 7);
            this._llVisitWebsiteForActivation.LinkBehavior = LinkBehavior.NeverUnderline;
            this._llVisitWebsiteForActivation.LinkColor = System.Drawing.SystemColors.HotTrack;
            this._llVisitWebsiteForActivation.Location = new System.Drawing.Point(673, 65);
            this._llVisitWebsiteForActivation.Margin = new Padding(20, 20, 20, 20);
            this._llVisitWebsiteForActivation.Name = "_llVisitWebsiteForActivation";
            this._llVisitWebsiteForActivation.Size = new System.Drawing.Size(152, 60);
            this._llVisitWebsiteForActivation.TabIndex = 2;
            this._llVisitWebsiteForActivation.TabStop = true;
            this._llVisitWebsiteForActivation.Text = LordeTro.Forms.Resources.LicensingStrings.LinkToVisitWebsiteForActivation;
            this._llVisitWebsiteForActivation.UseCompatibleTextRendering = true;
            this._llVisitWebsiteForActivation.VisitedLinkColor = System.Drawing.SystemColors.HotTrack;
            this._llVisitWebsiteForActivation.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenWebsiteForActivation);
            // 
            // _llEmailActvnCodeRequest
            // 
            this._llEmailActvnCodeRequest.ActiveLinkColor = System.Drawing.SystemColors.HotTrack;
            this._llEmailActvnCodeRequest.Dock = DockStyle.Top;
            this._llEmailActvnCodeRequest.ForeColor = System.Drawing.SystemColors.ControlText;
            this._llEmailActvnCodeRequest.LinkArea = new LinkArea(74, 40);
            this._llEmailActvnCodeRequest.LinkBehavior = LinkBehavior.NeverUnderline;
            this._llEmailActvnCodeRequest.LinkColor = System.Drawing.SystemColors.HotTrack;
            this._llEmailActvnCodeRequest.Location = new System.Drawing.Point(490, 65);
            this._llEmailActvnCodeRequest.Margin = new Padding(20, 20, 20, 20);
            this._llEmailActvnCodeRequest.Name = "_llEmailActvnCodeRequest";
            this._llEmailActvnCodeRequest.Size = new System.Drawing.Size(183, 60);
            this._llEmailActvnCodeRequest.TabIndex = 1;
            this._llEmailActvnCodeRequest.TabStop = true;
            this._llEmailActvnCodeRequest.Text = LordeTro.Forms.Resources.LicensingStrings.LinkToEmailActvnCodeRequest;
            this._llEmailActvnCodeRequest.UseCompatibleTextRendering = true;
            this._llEmailActvnCodeRequest.VisitedLinkColor = System.Drawing.SystemColors.HotTrack;
            this._llEmailActvnCodeRequest.LinkClicked += new LinkLabelLinkClickedEventHandler(this.EmailActivationRequest);
            // 
            // _llRequestActivationCode
            // 
            this._llRequestActivationCode.ActiveLinkColor = System.Drawing.SystemColors.HotTrack;
            this._llRequestActivationCode.Dock = DockStyle.Top;
            this._llRequestActivationCode.ForeColor = System.Drawing.SystemColors.HotTrack;
            this._llRequestActivationCode.LinkBehavior = LinkBehavior.NeverUnderline;
            this._llRequestActivationCode.LinkColor = System.Drawing.SystemColors.HotTrack;
            this._llRequestActivationCode.Location = new System.Drawing.Point(251, 65);
            this._llRequestActivationCode.Margin = new Padding(20, 20, 20, 20);
            this._llRequestActivationCode.Name = "_llRequestActivationCode";
            this._llRequestActivationCode.Size = new System.Drawing.Size(183, 60);
            this._llRequestActivationCode.TabIndex = 0;
            this._llRequestActivationCode.TabStop = true;
            this._llRequestActivationCode.Text = LordeTro.Forms.Resources.LicensingStrings.LinkCopyCodeToClipboard;
            this._llRequestActivationCode.VisitedLinkColor = System.Drawing.SystemColors.HotTrack;
            this._llRequestActivationCode.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OpenWebsiteForOfflineActivation);
            // 
            // _lblStep1Cap
            // 
            this._lblStep1Cap.Dock = DockStyle.Top;
            this._lblStep1Cap.Font = new System.Drawing.Font(LordeTro.Forms.Resources.LicensingStrings.DefaultFontName, 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this._lblStep1Cap.Location = new System.Drawing.Point(3, 42);
            this._lblStep1Cap.Margin = new Padding(0, 10, 0, 0);
            this._lblStep1Cap.Name = "_lblStep1Cap";
            this._lblStep1Cap.Size = new System.Drawing.Size(843, 23);
            this._lblStep1Cap.TabIndex = 30;
            this._lblStep1Cap.Text = LordeTro.Forms.Resources.LicensingStrings.RequestForActivationCode;
            // 
            // _lblStep2Cap
            // 
            this._lblStep2Cap.Dock = DockStyle.Top;
            this._lblStep2Cap.Font = new System.Drawing.Font(LordeTro.Forms.Resources.LicensingStrings.DefaultFontName, 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this._lblStep2Cap.Location = new System.Drawing.Point(3, 402);
            this._lblStep2Cap.Margin = new Padding(0, 10, 0, 0);
            this._lblStep2Cap.Name = "_lblStep2Cap";
            this._lblStep2Cap.Size = new System.Drawing.Size(843, 25);
            this._lblStep2Cap.TabIndex = 31;
            this._lblStep2Cap.Text = LordeTro.Forms.Resources.LicensingStrings.WhenActivationCodeIsArrived;
            // 
            // _lblStep3Cap
            // 
            this._lblStep3Cap.Dock = DockStyle.Top;
            this._lblStep3Cap.Font = new System.Drawing.Font(LordeTro.Forms.Resources.LicensingStrings.DefaultFontName, 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this._lblStep3Cap.Location = new System.Drawing.Point(3, 347);
            this._lblStep3Cap.Margin = new Padding(0, 10, 0, 0);
            this._lblStep3Cap.Name = "_lblStep3Cap";
            this._lblStep3Cap.Size = new System.Drawing.Size(843, 22);
            this._lblStep3Cap.TabIndex = 32;
            this._lblStep3Cap.Text = LordeTro.Forms.Resources.LicensingStrings.WhileWaitingForActivationCode;
            // 
            // _lblStep4Cap
            // 
            this._lblStep4Cap.Dock = DockStyle.Top;
            this._lblStep4Cap.Font = new System.Drawing.Font(LordeTro.Forms.Resources.LicensingStrings.DefaultFontName, 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this._lblStep4Cap.Location = new System.Drawing.Point(3, 628);
            this._lblStep4Cap.Margin = new Padding(0, 10, 0, 0);
            this._lblStep4Cap.Name = "_lblStep4Cap";
            this._lblStep4Cap.Size = new System.Drawing.Size(843, 23);
            this._lblStep4Cap.TabIndex = 33;
            this._lblStep4Cap.Text = LordeTro.Forms.Resources.LicensingStrings.ToCancelActivation;
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._btnCancel.Location = new System.Drawing.Point(745, 6);
            this._btnCancel.Margin = new Padding(2);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(99, 23);
            this._btnCancel.TabIndex = 5;
            this._btnCancel.Text = LordeTro.Forms.Resources.LicensingStrings.ButtonBack;
            this._btnCancel.Click += new EventHandler(this.CancelButton_Click);
            // 
            // _lblRequestActivationCode
            // 
            this._lblRequestActivationCode.Anchor = AnchorStyles.None;
            this._lblRequestActivationCode.BorderStyle = BorderStyle.FixedSingle;
            this._lblRequestActivationCode.Font = new System.Drawing.Font(LordeTro.Forms.Resources.LicensingStrings.DefaultFontName, 45F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this._lblRequestActivationCode.Location = new System.Drawing.Point(200, 200);
            this._lblRequestActivationCode.Name = "_lblRequestActivationCode";
            this._lblRequestActivationCode.Padding = new Padding(8);
            this._lblRequestActivationCode.Size = new System.Drawing.Size(342, 88);
            this._lblRequestActivationCode.TabIndex = 6;
            this._lblRequestActivationCode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _pnlActivationCode
            // 
            this._pnlActivationCode.Controls.Add(this._lblRequestActivationCode);
            this._pnlActivationCode.Controls.Add(this._btnCopyActivationCode);
            this._pnlActivationCode.Dock = DockStyle.Top;
            this._pnlActivationCode.Location = new System.Drawing.Point(0, 98);
            this._pnlActivationCode.Name = "_pnlActivationCode";
            this._pnlActivationCode.Size = new System.Drawing.Size(849, 304);
            this._pnlActivationCode.TabIndex = 661;
            // 
            // _pnlButtons
            // 
            this._pnlButtons.Controls.Add(this._btnCancel);
            this._pnlButtons.Dock = DockStyle.Top;
            this._pnlButtons.Location = new System.Drawing.Point(0, 618);
            this._pnlButtons.Name = "_pnlButtons";
            this._pnlButtons.Size = new System.Drawing.Size(849, 35);
            this._pnlButtons.TabIndex = 662;
            // 
            // _btnCopyActivationCode
            // 
            this._btnCopyActivationCode.Anchor = AnchorStyles.None;
            this._btnCopyActivationCode.Image = LordeTro.Forms.Properties.Resources.Copy;
            this._btnCopyActivationCode.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnCopyActivationCode.Location = new System.Drawing.Point(560, 232);
            this._btnCopyActivationCode.Margin = new Padding(2);
            this._btnCopyActivationCode.Name = "_btnCopyActivationCode";
            this._btnCopyActivationCode.Size = new System.Drawing.Size(99, 23);
            this._btnCopyActivationCode.TabIndex = 663;
            this._btnCopyActivationCode.Text = LordeTro.Forms.Resources.LicensingStrings.ButtonCaptionViewHelp;
            this._btnCopyActivationCode.TextImageRelation = TextImageRelation.ImageBeforeText;
            this._btnCopyActivationCode.Click += new EventHandler(this.CopyActivationCode_LinkClick);
            // 
            // _lblStep1
            // 
            this._lblStep1.Location = new System.Drawing.Point(0, 0);
            this._lblStep1.Size = new System.Drawing.Size(777, 157);
            this._lblStep1.TabIndex = 0;
            this._lblStep1.Text = LordeTro.Forms.Resources.LicensingStrings.RequestActivationCode;
            this._lblStep1.Dock = DockStyle.Top;
            this._lblStep1.Margin = new Padding(0, 72, 0, 0);
            this._lblStep1.Name = "_lblStep1";
            // 
            // OfflineActivationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._pnlButtons);
            this.Controls.Add(this._lblStep1Cap);
            this.Controls.Add(this._lblStep2Cap);
            this.Controls.Add(this._llVisitWebsiteForActivation);
            this.Controls.Add(this._llEmailActvnCodeRequest);
            this.Controls.Add(this._lblStep3Cap);
            this.Controls.Add(this._lblStep4Cap);
            this.Controls.Add(this._pnlActivationCode);
            this.Controls.Add(this._llRequestActivationCode);
            this.Controls.Add(this._lblStep1);
            this.Name = "OfflineActivationControl";
            this.Size = new System.Drawing.Size(849, 653);
            this.Load += new EventHandler(this.ShellForm_Load);
            this._pnlActivationCode.ResumeLayout(false);
            this._pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Windows Designer generated code
    }
}
