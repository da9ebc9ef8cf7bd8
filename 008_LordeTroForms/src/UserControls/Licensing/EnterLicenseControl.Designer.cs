using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace LordeTro.Forms.UserControls.Licensing
{
	public partial class EnterLicenseControl
	{
		///<summary>
		///  This method is required for Windows Forms designer support.
		///  Do not change the method contents inside the source code editor. The Forms designer might
		///  not be able to load this method if it was changed manually.
		///</summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.mLblWarningMessage = new Label();
			this.mTxtLicense = new TextBox();
			this.mBtnClear = new Button();
			this.mBtnLoadLicenseFile = new Button();
			this.mPnlButtons = new Panel();
			this.mBtnRequestTrial = new Button();
			this.mBtnRenew = new Button();
			this.mBtnOk = new Button();
			this.mPnlEnterKey = new Panel();
			this.mBtnCancel = new Button();
			this.mLblInformation = new Label();
			this.mButtonToolTip = new ToolTip(this.components);
			this.mPnlButtons.SuspendLayout();
			this.mPnlEnterKey.SuspendLayout();
			this.SuspendLayout();
			// 
			// mLblWarningMessage
			// 
			this.mLblWarningMessage.Dock = DockStyle.Top;
			this.mLblWarningMessage.Location = new Point(0, 0);
			this.mLblWarningMessage.Margin = new Padding(4, 0, 4, 0);
			this.mLblWarningMessage.Name = "mLblWarningMessage";
			this.mLblWarningMessage.Size = new Size(476, 50);
			this.mLblWarningMessage.TabIndex = 1;
			this.mLblWarningMessage.Text = "Enter license key";
			// 
			// mTxtLicense
			// 
			this.mTxtLicense.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) 
			            | AnchorStyles.Right);
			this.mTxtLicense.Location = new Point(3, 68);
			this.mTxtLicense.Margin = new Padding(4);
			this.mTxtLicense.Multiline = true;
			this.mTxtLicense.Name = "mTxtLicense";
			this.mTxtLicense.ScrollBars = ScrollBars.Vertical;
			this.mTxtLicense.Size = new Size(470, 222);
			this.mTxtLicense.TabIndex = 4;
			// 
			// mBtnClear
			// 
			this.mBtnClear.Anchor = (((AnchorStyles.Bottom | AnchorStyles.Top) 
			            | AnchorStyles.Left) 
			            | AnchorStyles.Right);
			this.mBtnClear.BackgroundImage = global::LordeTro.Forms.Images.FormImages.GreenButtonBackground;
			this.mBtnClear.Location = new Point(3, 0);
			this.mBtnClear.Margin = new Padding(4);
			this.mBtnClear.Name = "mBtnClear";
			this.mBtnClear.Size = new Size(470, 55);
			this.mBtnClear.TabIndex = 5;
			this.mButtonToolTip.SetToolTip(this.mBtnClear, "Clear");
			this.mBtnClear.Click += new EventHandler(this.OnClearButtonClick);
			// 
			// mBtnLoadLicenseFile
			// 
			this.mBtnLoadLicenseFile.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.mBtnLoadLicenseFile.BackgroundImage = global::LordeTro.Forms.Images.FormImages.BlueButtonBackground;
			this.mBtnLoadLicenseFile.Location = new Point(441, 4);
			this.mBtnLoadLicenseFile.Margin = new Padding(4);
			this.mBtnLoadLicenseFile.Name = "mBtnLoadLicenseFile";
			this.mBtnLoadLicenseFile.Size = new Size(32, 32);
			this.mBtnLoadLicenseFile.TabIndex = 6;
			this.mButtonToolTip.SetToolTip(this.mBtnLoadLicenseFile, "Load license file");
			this.mBtnLoadLicenseFile.Click += new EventHandler(this.OnLoadLicenseFileButtonClick);
			// 
			// mPnlButtons
			// 
			this.mPnlButtons.Controls.Add (this.mBtnRequestTrial);
			this.mPnlButtons.Controls.Add (this.mBtnRenew);
			this.mPnlButtons.Controls.Add (this.mBtnOk);
			this.mPnlButtons.Dock = DockStyle.Fill;
			this.mPnlButtons.Location = new Point(0, 130);
			this.mPnlButtons.Name = "mPnlButtons";
			this.mPnlButtons.Size = new Size(476, 56);
			this.mPnlButtons.TabIndex = 6;
			// 
			// mBtnRequestTrial
			// 
			this.mBtnRequestTrial.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.mBtnRequestTrial.Location = new Point(238, 0);
			this.mBtnRequestTrial.Margin = new Padding(4);
			this.mBtnRequestTrial.Name = "mBtnRequestTrial";
			this.mBtnRequestTrial.Size = new Size(232, 55);
			this.mBtnRequestTrial.TabIndex = 8;
			this.mBtnRequestTrial.Text = Resources.Locale.ButtonRequestTrial;
			this.mBtnRequestTrial.Click += new EventHandler(this.OnRequestTrialButtonClick);
			// 
			// mBtnRenew
			// 
			this.mBtnRenew.Anchor = (((AnchorStyles.Bottom | AnchorStyles.Top) 
			            | AnchorStyles.Left) 
			            | AnchorStyles.Right);
			this.mBtnRenew.Location = new Point(3, -1);
			this.mBtnRenew.Margin = new Padding(4);
			this.mBtnRenew.Name = "mBtnRenew";
			this.mBtnRenew.Size = new Size(470, 55);
			this.mBtnRenew.TabIndex = 9;
			this.mBtnRenew.Text = Resources.Locale.ButtonRenew;
			this.mBtnRenew.Click += new EventHandler(this.OnRenewButtonClick);
			// 
			// mBtnOk
			// 
			this.mBtnOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.mBtnOk.Location = new Point(3, 0);
			this.mBtnOk.Margin = new Padding(4);
			this.mBtnOk.Name = "mBtnOk";
			this.mBtnOk.Size = new Size(232, 55);
			this.mBtnOk.TabIndex = 7;
			this.mBtnOk.Text = Resources.Locale.Ok;
			this.mBtnOk.Click += new EventHandler(this.OnOkButtonClick);
			// 
			// mPnlEnterKey
			// 
			this.mPnlEnterKey.Controls.Add (this.mBtnCancel);
			this.mPnlEnterKey.Controls.Add (this.mTxtLicense);
			this.mPnlEnterKey.Controls.Add (this.mBtnClear);
			this.mPnlEnterKey.Controls.Add (this.mBtnLoadLicenseFile);
			this.mPnlEnterKey.Dock = DockStyle.Fill;
			this.mPnlEnterKey.Location = new Point(0, 130);
			this.mPnlEnterKey.Name = "mPnlEnterKey";
			this.mPnlEnterKey.Size = new Size(476, 55);
			this.mPnlEnterKey.TabIndex = 9;
			// 
			// mBtnCancel
			// 
			this.mBtnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.mBtnCancel.BackgroundImage = global::LordeTro.Forms.Images.FormImages.BlueButtonBackground;
			this.mBtnCancel.Location = new Point(441, 36);
			this.mBtnCancel.Margin = new Padding(4);
			this.mBtnCancel.Name = "mBtnCancel";
			this.mBtnCancel.Size = new Size(32, 32);
			this.mBtnCancel.TabIndex = 8;
			this.mButtonToolTip.SetToolTip(this.mBtnCancel, "Cancel");
			this.mBtnCancel.Click += new EventHandler(this.OnCancelButtonClick);
			// 
			// mLblInformation
			// 
			this.mLblInformation.Dock = DockStyle.Top;
			this.mLblInformation.ForeColor = Color.Red;
			this.mLblInformation.Location = new Point(0, 50);
			this.mLblInformation.Margin = new Padding(0);
			this.mLblInformation.Name = "mLblInformation";
			this.mLblInformation.Size = new Size(476, 80);
			this.mLblInformation.TabIndex = 1;
			this.mLblInformation.Text = "Information";
			this.mLblInformation.Visible = false;
			// 
			// EnterLicenseControl
			// 
			this.AutoScaleDimensions = new SizeF(9f, 20f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.mPnlButtons);
			this.Controls.Add (this.mLblInformation);
			this.Controls.Add (this.mPnlEnterKey);
			this.Controls.Add (this.mLblWarningMessage);
			this.Name = "EnterLicenseControl";
			this.Size = new Size(476, 390);
			this.mPnlButtons.ResumeLayout(false);
			this.mPnlEnterKey.ResumeLayout(false);
			this.mPnlEnterKey.PerformLayout();
			this.ResumeLayout(false);
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private IContainer components;
		private Label mLblWarningMessage;
		private TextBox mTxtLicense;
		private Button mBtnClear;
		private Button mBtnLoadLicenseFile;
		private Panel mPnlButtons;
		private Button mBtnRequestTrial;
		private Button mBtnRenew;
		private Button mBtnOk;
		private Panel mPnlEnterKey;
		private Label mLblInformation;
		private ToolTip mButtonToolTip;
		private Button mBtnCancel;
	}
}
