/*
 * Shows a modal dialog that gathers the target user and an optional resource-mailbox type for a
 * running cmdlet. The static GetConnectMailboxParameters method builds the form and seeds the
 * account label with the caller's title. It enables each mailbox-type box according to group
 * policy, shows the dialog and, on OK, writes the chosen values into the cmdlet's parameters. The
 * browse button runs a Get-User search through the stored Exchange connection and puts the picked
 * account's Id in the label's Tag and its display name in its Text. OK only closes the form when
 * that label shows text; Stop returns Abort, while Skip and the title-bar close return Cancel.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Forms.Forms;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.ExchangeTasks.Properties;
using FormsResources = LordeTro.Forms.Properties.Resources;

#endregion

namespace LordeTro.ExchangeTasks.Forms
{
	public sealed class ConnectMailboxParameters : Form
	{
	    /// <summary>
	    /// Assigned by GetConnectMailboxParameters before ShowDialog, so it is set by the time the
	    /// browse handler uses it.
	    /// </summary>
	    IExchangeConnection _exchangeConnection;
        readonly IUserInteraction _ui;

        IContainer components;
        Button buttonOK;
        GroupBox groupBoxMain;
        Label labelLine1;
        Label labelResource;
        Button buttonSkip;
        Button buttonBrowseTargetAccount;
        PictureBox pictureBoxTargetAccount;
        Label labelTargetAccount;
        Label labelUser;
        CheckBox checkBoxShared;
        CheckBox checkBoxRoom;
        CheckBox checkBoxEquipment;
        Button buttonStop;

		/// <summary>
		/// Constructor for the class.
		/// </summary>
		ConnectMailboxParameters(IUserInteraction userInteraction)
		{
			Icon = FormsResources.LordeTroIcon;

			// Required for Win Form Designer support
			InitializeComponent();

            _ui = userInteraction;
            // Assigned after InitializeComponent, which sets its own caption; the resource text
            // therefore wins.
            Text = Resources.PARAMETERS_CONNECT_MAILBOX;
		}// ConnectMailboxParameters

		// Show UI and collect Cmdlet parameter info
		public static DialogResult GetConnectMailboxParameters(
		    IWin32Window sender,
			string title,
			CmdletCommand runningCmdlet,
			IExchangeConnection exchangeConnection,
			bool isGpoLicensed,
            IUserInteraction userInteraction
			)
		{
            // Every value is read from the form inside this block, before the using statement
            // disposes it.
            using (var form = new ConnectMailboxParameters(
                userInteraction))
            {
                // Tag is the value sent as the User parameter and Text is what the user sees.
                // Until Browse is used, the title serves as both, so a non-empty title alone lets
                // OK succeed.
                form.labelTargetAccount.Tag = title;
                form.labelTargetAccount.Text = title;
                form._exchangeConnection = exchangeConnection;

                // A box stays usable when its policy reads Enabled or NotConfigured; any other
                // setting greys it out, so it cannot be checked.
                form.checkBoxRoom.Enabled = (GroupPolicy.CheckPolicySetting(isGpoLicensed,
                        "\\MailboxType",
                        "Room Mailbox") == GroupPolicySettings.Enabled) ||
                    (GroupPolicy.CheckPolicySetting(isGpoLicensed,
                        "\\MailboxType",
                        "Room Mailbox") == GroupPolicySettings.NotConfigured);
                form.checkBoxEquipment.Enabled = (GroupPolicy.CheckPolicySetting(isGpoLicensed,
                        "\\MailboxType",
                        "Equipment Mailbox") == GroupPolicySettings.Enabled) ||
                    (GroupPolicy.CheckPolicySetting(isGpoLicensed,
                        "\\MailboxType",
                        "Equipment Mailbox") == GroupPolicySettings.NotConfigured);
                form.checkBoxShared.Enabled = (GroupPolicy.CheckPolicySetting(isGpoLicensed,
                        "\\MailboxType",
                        "Shared Mailbox") == GroupPolicySettings.Enabled) ||
                    (GroupPolicy.CheckPolicySetting(isGpoLicensed,
                        "\\MailboxType",
                        "Shared Mailbox") == GroupPolicySettings.NotConfigured);

                var dlgResult = form.ShowDialog(sender);
                if (dlgResult == DialogResult.OK)
                {
                    // Text cannot be empty here because CheckCmdletParams blocks OK until it is
                    // filled.
                    runningCmdlet.CmdletParameters["User"].CmdletParameterValue =
                        form.labelTargetAccount.Tag.ToString();

                    // CheckBoxAllCheckedChanged keeps at most one box checked, so at most one
                    // switch is set. With none checked, Equipment, Room and Shared are all left
                    // untouched.
                    if (form.checkBoxEquipment.Checked)
                        runningCmdlet.CmdletParameters["Equipment"].CmdletParameterValue = true;
                    else if (form.checkBoxRoom.Checked)
                        runningCmdlet.CmdletParameters["Room"].CmdletParameterValue = true;
                    else if (form.checkBoxShared.Checked)
                        runningCmdlet.CmdletParameters["Shared"].CmdletParameterValue = true;
                }
                return dlgResult;
            }
		}// GetConnectMailboxParameters

		bool CheckCmdletParams()
		{
			var result = true;

			// Only the visible text is tested. An empty label shows the required-field marker and
			// keeps the dialog open.
			if (String.IsNullOrEmpty(labelTargetAccount.Text))
			{
				pictureBoxTargetAccount.Visible = true;
				result = false;
			}
			else
				pictureBoxTargetAccount.Visible = false;

			return result;
		} // CheckCmdletParams

		void ButtonOkClick(object sender, EventArgs e)
		{
			if (CheckCmdletParams())
				DialogResult = DialogResult.OK;
			else
			{
				_ui.ShowMessage(null, Resources.MESSAGE_MISSING_PARAMS, EventSeverity.Warning, false);
				// Reset so that this form won't close.
				DialogResult = DialogResult.None;
			}
		}// ButtonOkClick

		void ButtonBrowseTargetAccountClick(object sender, EventArgs e)
		{
			// Disabled while the search form is open and re-enabled afterwards, whether or not an
			// account was chosen.
			buttonBrowseTargetAccount.Enabled = false;

			var getAccountSearcher = new CmdletCommand(
				"*",
				"Get-User",
				"Get-User",
				Settings.Default.ExchangeVersion);
			// Limits the Get-User search to recipients whose RecipientTypeDetails is User.
			getAccountSearcher.CmdletParameters["RecipientTypeDetails"].CmdletParameterValue = "User";

			var searcher = _exchangeConnection.GetSearcherByCmdletCommand(getAccountSearcher);
			var selectedAccount = ObjectSearchForm.GetObject(this, searcher, false, null);

			// A null result leaves the earlier Tag and Text unchanged, so cancelling the search
			// keeps the previous choice.
			if (selectedAccount != null)
			{
				labelTargetAccount.Tag = selectedAccount.Id;
				var sAccountName = selectedAccount.DisplayName;

				labelTargetAccount.Text = sAccountName;
			}

			buttonBrowseTargetAccount.Enabled = true;
		}// ButtonBrowseTargetAccountClick

		void CheckBoxAllCheckedChanged(object sender, EventArgs e)
		{
			var chkBox = sender as CheckBox;
            if (chkBox == null)
                return;

			// Matches on the Name strings set in InitializeComponent, so renaming a control
			// silently disables its case. Clearing the other boxes re-enters this handler with
			// Checked false, which does nothing, so the calls do not cascade.
			switch (chkBox.Name)
			{
				case "checkBoxEquipment":
					// Unchecking a box changes nothing, which is how the user can end up with no
					// mailbox type selected.
					if (chkBox.Checked)
					{
						checkBoxRoom.Checked = false;
						checkBoxShared.Checked = false;
					}
					break;
				case "checkBoxRoom":
					if (chkBox.Checked)
					{
						checkBoxEquipment.Checked = false;
						checkBoxShared.Checked = false;
					}
					break;
				case "checkBoxShared":
					if (chkBox.Checked)
					{
						checkBoxEquipment.Checked = false;
						checkBoxRoom.Checked = false;
					}
					break;
			}
		}// CheckBoxAllCheckedChanged

		void ConnectMailboxParametersFormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing through a DialogResult button reports CloseReason.None (Mono reports UserClosing
			// and keeps the result set) and keeps that result. Other closes, such as the title-bar X,
			// become Cancel and are treated like Skip.
			if (e.CloseReason != CloseReason.None && DialogResult == DialogResult.None)
				DialogResult = DialogResult.Cancel;
		} // ConnectMailboxParametersFormClosing

		void ButtonStopClick(object sender, EventArgs e)
		{
			// Abort tells the caller to stop processing, as opposed to Skip's Cancel.
			DialogResult = DialogResult.Abort;
		} // ButtonStopClick

        private void Form_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            _ui.ShowHelp("Connect_Mailbox_for_User.htm");
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F1 opens the same help topic as the title-bar help button. Returning true marks the
            // key as handled. The null arguments are harmless because the help handler ignores
            // them.
            if (keyData == Keys.F1)
            {
                this.Form_HelpButtonClicked(null, null);
                return true;
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container along with the form.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, lays them out and wires the Click, CheckedChanged,
        /// HelpButtonClicked and FormClosing handlers. The constructor must call it before setting
        /// its own fields and caption.
        /// </summary>
        void InitializeComponent()
        {
            this.buttonOK = new Button();
            this.groupBoxMain = new GroupBox();
            this.checkBoxShared = new CheckBox();
            this.checkBoxRoom = new CheckBox();
            this.checkBoxEquipment = new CheckBox();
            this.labelUser = new Label();
            this.buttonBrowseTargetAccount = new Button();
            this.pictureBoxTargetAccount = new PictureBox();
            this.labelTargetAccount = new Label();
            this.labelLine1 = new Label();
            this.labelResource = new Label();
            this.buttonSkip = new Button();
            this.buttonStop = new Button();
            this.groupBoxMain.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxTargetAccount).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new Point(30, 165);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(102, 30);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.ButtonOkClick);
            // 
            // groupBoxMain
            // 
            this.groupBoxMain.Controls.Add(this.checkBoxShared);
            this.groupBoxMain.Controls.Add(this.checkBoxRoom);
            this.groupBoxMain.Controls.Add(this.checkBoxEquipment);
            this.groupBoxMain.Controls.Add(this.labelUser);
            this.groupBoxMain.Controls.Add(this.buttonBrowseTargetAccount);
            this.groupBoxMain.Controls.Add(this.pictureBoxTargetAccount);
            this.groupBoxMain.Controls.Add(this.labelTargetAccount);
            this.groupBoxMain.Controls.Add(this.labelLine1);
            this.groupBoxMain.Controls.Add(this.labelResource);
            this.groupBoxMain.Location = new Point(3, 2);
            this.groupBoxMain.Name = "groupBoxMain";
            this.groupBoxMain.Size = new Size(343, 157);
            this.groupBoxMain.TabIndex = 0;
            this.groupBoxMain.TabStop = false;
            // 
            // checkBoxShared
            // 
            this.checkBoxShared.AutoSize = true;
            this.checkBoxShared.Location = new Point(10, 133);
            this.checkBoxShared.Name = "checkBoxShared";
            this.checkBoxShared.Size = new Size(141, 17);
            this.checkBoxShared.TabIndex = 7;
            this.checkBoxShared.Text = "This is a Shared Mailbox";
            this.checkBoxShared.UseVisualStyleBackColor = true;
            this.checkBoxShared.CheckedChanged += new EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // checkBoxRoom
            // 
            this.checkBoxRoom.AutoSize = true;
            this.checkBoxRoom.Location = new Point(10, 110);
            this.checkBoxRoom.Name = "checkBoxRoom";
            this.checkBoxRoom.Size = new Size(135, 17);
            this.checkBoxRoom.TabIndex = 6;
            this.checkBoxRoom.Text = "This is a Room Mailbox";
            this.checkBoxRoom.UseVisualStyleBackColor = true;
            this.checkBoxRoom.CheckedChanged += new EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // checkBoxEquipment
            // 
            this.checkBoxEquipment.AutoSize = true;
            this.checkBoxEquipment.Location = new Point(10, 88);
            this.checkBoxEquipment.Name = "checkBoxEquipment";
            this.checkBoxEquipment.Size = new Size(163, 17);
            this.checkBoxEquipment.TabIndex = 5;
            this.checkBoxEquipment.Text = "This is an Equipment Mailbox";
            this.checkBoxEquipment.UseVisualStyleBackColor = true;
            this.checkBoxEquipment.CheckedChanged += new EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // labelUser
            // 
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new Point(6, 16);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new Size(104, 13);
            this.labelUser.TabIndex = 0;
            this.labelUser.Text = "Connect to this user:";
            // 
            // buttonBrowseTargetAccount
            // 
            this.buttonBrowseTargetAccount.Location = new Point(281, 37);
            this.buttonBrowseTargetAccount.Name = "buttonBrowseTargetAccount";
            this.buttonBrowseTargetAccount.Size = new Size(26, 22);
            this.buttonBrowseTargetAccount.TabIndex = 2;
            this.buttonBrowseTargetAccount.Text = "...";
            this.buttonBrowseTargetAccount.UseVisualStyleBackColor = true;
            this.buttonBrowseTargetAccount.Click += new EventHandler(this.ButtonBrowseTargetAccountClick);
            // 
            // pictureBoxTargetAccount
            // 
            this.pictureBoxTargetAccount.Image = Resources.Required;
            this.pictureBoxTargetAccount.Location = new Point(310, 40);
            this.pictureBoxTargetAccount.Name = "pictureBoxTargetAccount";
            this.pictureBoxTargetAccount.Size = new Size(14, 14);
            this.pictureBoxTargetAccount.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBoxTargetAccount.TabIndex = 1131;
            this.pictureBoxTargetAccount.TabStop = false;
            this.pictureBoxTargetAccount.Tag = "Required";
            this.pictureBoxTargetAccount.Visible = false;
            // 
            // labelTargetAccount
            // 
            this.labelTargetAccount.AutoEllipsis = true;
            this.labelTargetAccount.BorderStyle = BorderStyle.FixedSingle;
            this.labelTargetAccount.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.labelTargetAccount.Location = new Point(10, 37);
            this.labelTargetAccount.Name = "labelTargetAccount";
            this.labelTargetAccount.Size = new Size(264, 20);
            this.labelTargetAccount.TabIndex = 1;
            this.labelTargetAccount.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labelLine1
            // 
            this.labelLine1.BorderStyle = BorderStyle.Fixed3D;
            this.labelLine1.Location = new Point(108, 76);
            this.labelLine1.Name = "labelLine1";
            this.labelLine1.Size = new Size(224, 2);
            this.labelLine1.TabIndex = 4;
            // 
            // labelResource
            // 
            this.labelResource.AutoSize = true;
            this.labelResource.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(177)));
            this.labelResource.Location = new Point(6, 69);
            this.labelResource.Name = "labelResource";
            this.labelResource.Size = new Size(92, 13);
            this.labelResource.TabIndex = 3;
            this.labelResource.Tag = "";
            this.labelResource.Text = "Resource Mailbox";
            // 
            // buttonSkip
            // 
            this.buttonSkip.DialogResult = DialogResult.Cancel;
            this.buttonSkip.Location = new Point(246, 165);
            this.buttonSkip.Name = "buttonSkip";
            this.buttonSkip.Size = new Size(102, 30);
            this.buttonSkip.TabIndex = 2;
            this.buttonSkip.Text = "Skip O&bject";
            this.buttonSkip.UseVisualStyleBackColor = true;
            // 
            // buttonStop
            // 
            this.buttonStop.DialogResult = DialogResult.Abort;
            this.buttonStop.Location = new Point(138, 165);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new Size(102, 30);
            this.buttonStop.TabIndex = 3;
            this.buttonStop.Text = "&Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new EventHandler(this.ButtonStopClick);
            // 
            // ConnectMailboxParameters
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(349, 200);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonSkip);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxMain);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.HelpButtonClicked += new CancelEventHandler(this.Form_HelpButtonClicked);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectMailboxParameters";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Exchange Tasks: Connect Mailbox";
            this.FormClosing += new FormClosingEventHandler(this.ConnectMailboxParametersFormClosing);
            this.groupBoxMain.ResumeLayout(false);
            this.groupBoxMain.PerformLayout();
            ((ISupportInitialize)this.pictureBoxTargetAccount).EndInit();
            this.ResumeLayout(false);
        }
    }
}
