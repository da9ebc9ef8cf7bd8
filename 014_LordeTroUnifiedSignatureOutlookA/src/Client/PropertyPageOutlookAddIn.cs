namespace LordeTro.UnifiedSignature.OutlookAddIn.Client
{
    using AddinExpress.MSO;
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Windows.Forms;

    /// <summary>
    /// ProgId and Guid give the class its COM identity, so changing either one changes how it is
    /// registered.
    /// </summary>
    [ProgId("LordeTro.UnifiedSignature.OutlookAddIn.Client.PropertyPageOutlookAddIn"), Guid("B06546E1-3406-4F82-A4A8-7910C3614C96"), PermissionSet(SecurityAction.Demand, Name="FullTrust")]
    public class PropertyPageOutlookAddIn : ADXOlPropertyPage
    {
        private System.Windows.Forms.PictureBox pictureBoxBanner;
        private IContainer components;
        private LinkLabel linkLabelSupportB;
        private LinkLabel linkLabelSupportA;
        private Label labelSupportE;
        private Label labelSupportD;
        private Label labelBottom;
        private Label labelSupportC;
        private Label labelSupportF;
        private Label labelSupportB;
        private Label labelSupportA;
        private Label labelSupportTitle;
        private Label labelLegal;
        private Label labelLegalTitle;
        private LinkLabel linkLabelURL;
        private Label labelCopyright;
        private Label labelProductNameVersion;
        private Label labelTop;

        public PropertyPageOutlookAddIn()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from a
            // finalizer, and base.Dispose runs in both cases.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The banner image and the two long texts are loaded from resources keyed by the class
        /// type and the control names, so renaming either breaks the lookup. Layout stays suspended
        /// while the controls are built and added, then runs once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyPageOutlookAddIn));
            this.pictureBoxBanner = new System.Windows.Forms.PictureBox();
            this.linkLabelSupportB = new System.Windows.Forms.LinkLabel();
            this.linkLabelSupportA = new System.Windows.Forms.LinkLabel();
            this.labelSupportE = new System.Windows.Forms.Label();
            this.labelSupportD = new System.Windows.Forms.Label();
            this.labelBottom = new System.Windows.Forms.Label();
            this.labelSupportC = new System.Windows.Forms.Label();
            this.labelSupportF = new System.Windows.Forms.Label();
            this.labelSupportB = new System.Windows.Forms.Label();
            this.labelSupportA = new System.Windows.Forms.Label();
            this.labelSupportTitle = new System.Windows.Forms.Label();
            this.labelLegal = new System.Windows.Forms.Label();
            this.labelLegalTitle = new System.Windows.Forms.Label();
            this.linkLabelURL = new System.Windows.Forms.LinkLabel();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelProductNameVersion = new System.Windows.Forms.Label();
            this.labelTop = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxBanner
            // 
            this.pictureBoxBanner.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxBanner.Image")));
            this.pictureBoxBanner.Location = new System.Drawing.Point(-65, 0);
            this.pictureBoxBanner.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBoxBanner.Name = "pictureBoxBanner";
            this.pictureBoxBanner.Size = new System.Drawing.Size(490, 58);
            this.pictureBoxBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxBanner.TabIndex = 52;
            this.pictureBoxBanner.TabStop = false;
            // 
            // linkLabelSupportB
            // 
            this.linkLabelSupportB.AutoSize = true;
            this.linkLabelSupportB.DisabledLinkColor = System.Drawing.Color.Blue;
            this.linkLabelSupportB.ForeColor = System.Drawing.Color.Blue;
            this.linkLabelSupportB.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelSupportB.LinkColor = System.Drawing.Color.Blue;
            this.linkLabelSupportB.Location = new System.Drawing.Point(151, 197);
            this.linkLabelSupportB.Name = "linkLabelSupportB";
            this.linkLabelSupportB.Size = new System.Drawing.Size(112, 13);
            this.linkLabelSupportB.TabIndex = 9;
            this.linkLabelSupportB.TabStop = true;
            this.linkLabelSupportB.Text = "support@contoso.example";
            this.linkLabelSupportB.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelSupportB.VisitedLinkColor = System.Drawing.Color.Blue;
            // 
            // linkLabelSupportA
            // 
            this.linkLabelSupportA.AutoSize = true;
            this.linkLabelSupportA.DisabledLinkColor = System.Drawing.Color.Blue;
            this.linkLabelSupportA.ForeColor = System.Drawing.Color.Blue;
            this.linkLabelSupportA.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelSupportA.LinkColor = System.Drawing.Color.Blue;
            this.linkLabelSupportA.Location = new System.Drawing.Point(219, 177);
            this.linkLabelSupportA.Name = "linkLabelSupportA";
            this.linkLabelSupportA.Size = new System.Drawing.Size(124, 13);
            this.linkLabelSupportA.TabIndex = 7;
            this.linkLabelSupportA.TabStop = true;
            this.linkLabelSupportA.Text = "http://www.contoso.example";
            this.linkLabelSupportA.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelSupportA.VisitedLinkColor = System.Drawing.Color.Blue;
            // 
            // labelSupportE
            // 
            this.labelSupportE.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSupportE.Location = new System.Drawing.Point(11, 306);
            this.labelSupportE.Name = "labelSupportE";
            this.labelSupportE.Size = new System.Drawing.Size(400, 31);
            this.labelSupportE.TabIndex = 12;
            this.labelSupportE.Text = "U-BTech’s support services are subject to the current terms and conditions, which" +
    " are subject to change without notice.";
            // 
            // labelSupportD
            // 
            this.labelSupportD.AutoSize = true;
            this.labelSupportD.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSupportD.Location = new System.Drawing.Point(11, 286);
            this.labelSupportD.Name = "labelSupportD";
            this.labelSupportD.Size = new System.Drawing.Size(59, 13);
            this.labelSupportD.TabIndex = 11;
            this.labelSupportD.Text = "Conditions:";
            // 
            // labelBottom
            // 
            this.labelBottom.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelBottom.Location = new System.Drawing.Point(11, 343);
            this.labelBottom.Name = "labelBottom";
            this.labelBottom.Size = new System.Drawing.Size(378, 2);
            this.labelBottom.TabIndex = 13;
            // 
            // labelSupportC
            // 
            this.labelSupportC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSupportC.Location = new System.Drawing.Point(11, 216);
            this.labelSupportC.Name = "labelSupportC";
            this.labelSupportC.Size = new System.Drawing.Size(400, 70);
            this.labelSupportC.TabIndex = 10;
            this.labelSupportC.Text = resources.GetString("labelSupportC.Text");
            // 
            // labelSupportF
            // 
            this.labelSupportF.AutoSize = true;
            this.labelSupportF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSupportF.Location = new System.Drawing.Point(11, 197);
            this.labelSupportF.Name = "labelSupportF";
            this.labelSupportF.Size = new System.Drawing.Size(134, 13);
            this.labelSupportF.TabIndex = 8;
            this.labelSupportF.Text = "Or by simple emailing us at:";
            // 
            // labelSupportB
            // 
            this.labelSupportB.AutoSize = true;
            this.labelSupportB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSupportB.Location = new System.Drawing.Point(11, 177);
            this.labelSupportB.Name = "labelSupportB";
            this.labelSupportB.Size = new System.Drawing.Size(202, 13);
            this.labelSupportB.TabIndex = 6;
            this.labelSupportB.Text = "You can reach us through our website at:";
            // 
            // labelSupportA
            // 
            this.labelSupportA.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSupportA.Location = new System.Drawing.Point(11, 157);
            this.labelSupportA.Name = "labelSupportA";
            this.labelSupportA.Size = new System.Drawing.Size(400, 13);
            this.labelSupportA.TabIndex = 5;
            this.labelSupportA.Text = "For any questions or assistance please feel free to contact our support department" +
    ".";
            // 
            // labelSupportTitle
            // 
            this.labelSupportTitle.AutoSize = true;
            this.labelSupportTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSupportTitle.Location = new System.Drawing.Point(11, 137);
            this.labelSupportTitle.Name = "labelSupportTitle";
            this.labelSupportTitle.Size = new System.Drawing.Size(91, 13);
            this.labelSupportTitle.TabIndex = 4;
            this.labelSupportTitle.Text = "Support Services:";
            // 
            // labelLegal
            // 
            this.labelLegal.Location = new System.Drawing.Point(11, 367);
            this.labelLegal.Name = "labelLegal";
            this.labelLegal.Size = new System.Drawing.Size(400, 66);
            this.labelLegal.TabIndex = 15;
            this.labelLegal.Text = resources.GetString("labelLegal.Text");
            this.labelLegal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelLegalTitle
            // 
            this.labelLegalTitle.AutoSize = true;
            this.labelLegalTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelLegalTitle.Location = new System.Drawing.Point(11, 350);
            this.labelLegalTitle.Name = "labelLegalTitle";
            this.labelLegalTitle.Size = new System.Drawing.Size(63, 13);
            this.labelLegalTitle.TabIndex = 14;
            this.labelLegalTitle.Text = "WARNING:";
            // 
            // linkLabelURL
            // 
            this.linkLabelURL.DisabledLinkColor = System.Drawing.Color.Blue;
            this.linkLabelURL.ForeColor = System.Drawing.Color.Blue;
            this.linkLabelURL.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelURL.LinkColor = System.Drawing.Color.Blue;
            this.linkLabelURL.Location = new System.Drawing.Point(0, 109);
            this.linkLabelURL.Name = "linkLabelURL";
            this.linkLabelURL.Size = new System.Drawing.Size(425, 19);
            this.linkLabelURL.TabIndex = 2;
            this.linkLabelURL.TabStop = true;
            this.linkLabelURL.Text = "http://www.contoso.example";
            this.linkLabelURL.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.linkLabelURL.VisitedLinkColor = System.Drawing.Color.Blue;
            // 
            // labelCopyright
            // 
            this.labelCopyright.Location = new System.Drawing.Point(0, 89);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(425, 20);
            this.labelCopyright.TabIndex = 1;
            this.labelCopyright.Text = "Copyright 2007-2017 U-BTech Solutions LTD. All rights reserved";
            this.labelCopyright.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelProductNameVersion
            // 
            this.labelProductNameVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelProductNameVersion.Location = new System.Drawing.Point(0, 58);
            this.labelProductNameVersion.Name = "labelProductNameVersion";
            this.labelProductNameVersion.Size = new System.Drawing.Size(425, 31);
            this.labelProductNameVersion.TabIndex = 0;
            this.labelProductNameVersion.Text = "U-BTech\'s Unified Signature Service Microsoft Outlook Add-In";
            this.labelProductNameVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelTop
            // 
            this.labelTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelTop.Location = new System.Drawing.Point(11, 128);
            this.labelTop.Name = "labelTop";
            this.labelTop.Size = new System.Drawing.Size(378, 2);
            this.labelTop.TabIndex = 3;
            // 
            // PropertyPageOutlookAddIn
            // 
            this.Controls.Add(this.pictureBoxBanner);
            this.Controls.Add(this.linkLabelSupportB);
            this.Controls.Add(this.linkLabelSupportA);
            this.Controls.Add(this.labelSupportE);
            this.Controls.Add(this.labelSupportD);
            this.Controls.Add(this.labelBottom);
            this.Controls.Add(this.labelSupportC);
            this.Controls.Add(this.labelSupportF);
            this.Controls.Add(this.labelSupportB);
            this.Controls.Add(this.labelSupportA);
            this.Controls.Add(this.labelSupportTitle);
            this.Controls.Add(this.labelLegal);
            this.Controls.Add(this.labelLegalTitle);
            this.Controls.Add(this.linkLabelURL);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.labelProductNameVersion);
            this.Controls.Add(this.labelTop);
            this.Name = "PropertyPageOutlookAddIn";
            this.Size = new System.Drawing.Size(425, 435);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBanner)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
