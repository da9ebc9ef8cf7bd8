/*
 * Presents a modal dialog that collects a server URL, an Exchange Online flag, a username, a
 * password and an SSL flag, and turns them into an OnlineConnection. Pressing OK runs Covalidate,
 * which marks each empty required field with an error icon. The dialog closes with OK only once
 * both the server and username fields hold text. After the dialog returns, callers read the
 * entered values through GetOnlineConnection, and each call copies the current field values into
 * one cached object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LordeTro.ExchangeTasks2013.AducSnapin.Models;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Forms
{
    public sealed class AddConnection : Form
    {
        // Fields
        private IContainer components;
        private Label lblAdvancedServer;
        private TextBox txtAdvancedServer;
        private Button btnOk;
        private CheckBox chkAdvancedExchangeOnline;
        private Button btnCancel;
        private PictureBox picServerValidation;
        protected GroupBox groupBox1;
        private FlowLayoutPanel pnlContent;
        private Label lblAdvancedUsername;
        private PictureBox picUsernameValidation;
        private CheckBox chkAdvancedSSL;
        private TextBox txtAdvancedUsername;
        private TextBox txtAdvancedPassword;
        private Label lblAdvancedPassword;
        private Panel pnlAdvancedButtons;
        protected GroupBox groupBox3;
        private readonly IUserInteraction _userInteraction;
        /// <summary>
        /// Created on the first call to GetOnlineConnection and reused afterwards, so every caller
        /// receives the same instance.
        /// </summary>
        private OnlineConnection _onlineConnection;

        // Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="AddConnection" /> class.
        /// </summary>
        /// <param name="userInteraction">The user interaction.</param>
        public AddConnection(IUserInteraction userInteraction)
        {
            this.InitializeComponent();
            _userInteraction = userInteraction;
        }

        /// <summary>
        /// Gets the online connection.
        /// </summary>
        /// <returns></returns>
        internal OnlineConnection GetOnlineConnection()
        {
            if (_onlineConnection == null)
            {
                // The first call builds the object from the controls; an empty password field is
                // stored as String.Empty.
                _onlineConnection = new OnlineConnection
                                        {
                                            Server = txtAdvancedServer.Text,
                                            ExchangeOnline = chkAdvancedExchangeOnline.Checked,
                                            Username = txtAdvancedUsername.Text,
                                            Password = txtAdvancedPassword.Text.Length > 0 ?  txtAdvancedPassword.Text : String.Empty,
                                            UseSsl = chkAdvancedSSL.Checked
                                        };
            }
            else
            {
                // Overwrites every property from the controls, so a caller still holding the
                // earlier reference sees the new values too.
                _onlineConnection.Server = txtAdvancedServer.Text;
                _onlineConnection.ExchangeOnline = chkAdvancedExchangeOnline.Checked;
                _onlineConnection.Username = txtAdvancedUsername.Text;
                _onlineConnection.Password = txtAdvancedPassword.Text.Length > 0 ? txtAdvancedPassword.Text : String.Empty;
                _onlineConnection.UseSsl = chkAdvancedSSL.Checked;
            }
            return _onlineConnection;
        }

        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // The OK button's own DialogResult of OK is applied before this Click handler runs, so
            // the handler must overwrite it. Pressing Enter also reaches here because btnOk is the
            // AcceptButton.
            if (Covalidate())
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                // None keeps the modal dialog open so the user can fill in the fields marked by
                // the icons.
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Covalidates this instance.
        /// </summary>
        /// <returns></returns>
        private bool Covalidate()
        {
            // Both checks always run rather than stopping at the first failure, so each field's
            // icon is shown or hidden on every press. Example: an empty server with a filled
            // username shows only the server icon and returns false.
            bool validateUrl = true;

            if (txtAdvancedServer.Text.Length == 0)
            {
                picServerValidation.Visible = true;
                validateUrl = false;
            }
            else
            {
                picServerValidation.Visible = false;
            }

            if (txtAdvancedUsername.Text.Length == 0)
            {
                picUsernameValidation.Visible = true;
                validateUrl = false;
            }
            else
            {
                picUsernameValidation.Visible = false;
            }
            return validateUrl;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the child controls are released by
            // base.Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lblAdvancedServer = new Label();
            txtAdvancedServer = new TextBox();
            btnOk = new Button();
            chkAdvancedExchangeOnline = new CheckBox();
            btnCancel = new Button();
            picServerValidation = new PictureBox();
            groupBox1 = new GroupBox();
            pnlContent = new FlowLayoutPanel();
            groupBox3 = new GroupBox();
            lblAdvancedUsername = new Label();
            picUsernameValidation = new PictureBox();
            chkAdvancedSSL = new CheckBox();
            txtAdvancedUsername = new TextBox();
            txtAdvancedPassword = new TextBox();
            lblAdvancedPassword = new Label();
            pnlAdvancedButtons = new Panel();
            ((ISupportInitialize)picServerValidation).BeginInit();
            groupBox1.SuspendLayout();
            pnlContent.SuspendLayout();
            groupBox3.SuspendLayout();
            ((ISupportInitialize)picUsernameValidation).BeginInit();
            pnlAdvancedButtons.SuspendLayout();
            SuspendLayout();
            // 
            // lblAdvancedServer
            // 
            lblAdvancedServer.AutoSize = true;
            lblAdvancedServer.Location = new Point(21, 24);
            lblAdvancedServer.Name = "lblAdvancedServer";
            lblAdvancedServer.Size = new Size(66, 13);
            lblAdvancedServer.TabIndex = 0;
            lblAdvancedServer.Text = "Server URL:";
            // 
            // txtAdvancedServer
            // 
            txtAdvancedServer.Location = new Point(21, 43);
            txtAdvancedServer.Name = "txtAdvancedServer";
            txtAdvancedServer.Size = new Size(332, 20);
            txtAdvancedServer.TabIndex = 1;
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Right;
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(285, 6);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 0;
            btnOk.Text = "&OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += new EventHandler(btnOk_Click);
            // 
            // chkAdvancedExchangeOnline
            // 
            chkAdvancedExchangeOnline.AutoSize = true;
            chkAdvancedExchangeOnline.Location = new Point(21, 72);
            chkAdvancedExchangeOnline.Name = "chkAdvancedExchangeOnline";
            chkAdvancedExchangeOnline.Size = new Size(163, 17);
            chkAdvancedExchangeOnline.TabIndex = 2;
            chkAdvancedExchangeOnline.Text = "Connect to Exchange Online";
            chkAdvancedExchangeOnline.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(366, 6);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(76, 23);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // picServerValidation
            // 
            picServerValidation.BackColor = Color.Transparent;
            picServerValidation.Image = Resources.Resources.Error;
            picServerValidation.Location = new Point(359, 45);
            picServerValidation.Name = "picServerValidation";
            picServerValidation.Size = new Size(16, 16);
            picServerValidation.SizeMode = PictureBoxSizeMode.StretchImage;
            picServerValidation.TabIndex = 3;
            picServerValidation.TabStop = false;
            picServerValidation.Tag = "Required";
            picServerValidation.Visible = false;
            // 
            // groupBox1
            // 
            groupBox1.AutoSize = true;
            groupBox1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            groupBox1.Controls.Add(picServerValidation);
            groupBox1.Controls.Add(lblAdvancedServer);
            groupBox1.Controls.Add(txtAdvancedServer);
            groupBox1.Controls.Add(chkAdvancedExchangeOnline);
            groupBox1.Location = new Point(3, 3);
            groupBox1.Margin = new Padding(3, 3, 3, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(9, 9, 9, 9);
            groupBox1.Size = new Size(393, 111);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            // 
            // pnlContent
            // 
            pnlContent.AutoScroll = true;
            pnlContent.AutoSize = true;
            pnlContent.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnlContent.Controls.Add(groupBox1);
            pnlContent.Controls.Add(groupBox3);
            pnlContent.Dock = DockStyle.Fill;
            pnlContent.Location = new Point(9, 9);
            pnlContent.Name = "pnlContent";
            pnlContent.Size = new Size(447, 246);
            pnlContent.TabIndex = 0;
            // 
            // groupBox3
            // 
            groupBox3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            groupBox3.Controls.Add(lblAdvancedUsername);
            groupBox3.Controls.Add(picUsernameValidation);
            groupBox3.Controls.Add(chkAdvancedSSL);
            groupBox3.Controls.Add(txtAdvancedUsername);
            groupBox3.Controls.Add(txtAdvancedPassword);
            groupBox3.Controls.Add(lblAdvancedPassword);
            groupBox3.Location = new Point(3, 120);
            groupBox3.Margin = new Padding(3, 3, 3, 3);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(9, 9, 9, 9);
            groupBox3.Size = new Size(393, 123);
            groupBox3.TabIndex = 1;
            groupBox3.TabStop = false;
            groupBox3.Text = "Exchange Online";
            // 
            // lblAdvancedUsername
            // 
            lblAdvancedUsername.AutoSize = true;
            lblAdvancedUsername.Location = new Point(21, 24);
            lblAdvancedUsername.Name = "lblAdvancedUsername";
            lblAdvancedUsername.Size = new Size(58, 13);
            lblAdvancedUsername.TabIndex = 0;
            lblAdvancedUsername.Text = "Username:";
            // 
            // picUsernameValidation
            // 
            picUsernameValidation.BackColor = Color.Transparent;
            picUsernameValidation.Image = Resources.Resources.Error;
            picUsernameValidation.Location = new Point(359, 45);
            picUsernameValidation.Name = "picUsernameValidation";
            picUsernameValidation.Size = new Size(16, 16);
            picUsernameValidation.SizeMode = PictureBoxSizeMode.StretchImage;
            picUsernameValidation.TabIndex = 5;
            picUsernameValidation.TabStop = false;
            picUsernameValidation.Tag = "Required";
            picUsernameValidation.Visible = false;
            // 
            // chkAdvancedSSL
            // 
            chkAdvancedSSL.AutoSize = true;
            chkAdvancedSSL.Checked = true;
            chkAdvancedSSL.CheckState = CheckState.Checked;
            chkAdvancedSSL.Location = new Point(21, 95);
            chkAdvancedSSL.Margin = new Padding(0);
            chkAdvancedSSL.Name = "chkAdvancedSSL";
            chkAdvancedSSL.Size = new Size(171, 17);
            chkAdvancedSSL.TabIndex = 4;
            chkAdvancedSSL.Text = "Use SSL to Connect to Server";
            chkAdvancedSSL.UseVisualStyleBackColor = true;
            // 
            // txtAdvancedUsername
            // 
            txtAdvancedUsername.Location = new Point(21, 43);
            txtAdvancedUsername.Name = "txtAdvancedUsername";
            txtAdvancedUsername.Size = new Size(332, 20);
            txtAdvancedUsername.TabIndex = 1;
            // 
            // txtAdvancedPassword
            // 
            txtAdvancedPassword.Location = new Point(99, 69);
            txtAdvancedPassword.Name = "txtAdvancedPassword";
            txtAdvancedPassword.PasswordChar = '*';
            txtAdvancedPassword.Size = new Size(254, 20);
            txtAdvancedPassword.TabIndex = 3;
            txtAdvancedPassword.UseSystemPasswordChar = true;
            // 
            // lblAdvancedPassword
            // 
            lblAdvancedPassword.AutoSize = true;
            lblAdvancedPassword.Location = new Point(21, 72);
            lblAdvancedPassword.Name = "lblAdvancedPassword";
            lblAdvancedPassword.Size = new Size(56, 13);
            lblAdvancedPassword.TabIndex = 2;
            lblAdvancedPassword.Text = "Password:";
            // 
            // pnlAdvancedButtons
            // 
            pnlAdvancedButtons.Controls.Add(btnCancel);
            pnlAdvancedButtons.Controls.Add(btnOk);
            pnlAdvancedButtons.Dock = DockStyle.Bottom;
            pnlAdvancedButtons.Location = new Point(9, 255);
            pnlAdvancedButtons.Name = "pnlAdvancedButtons";
            pnlAdvancedButtons.Size = new Size(447, 35);
            pnlAdvancedButtons.TabIndex = 1;
            // 
            // AddConnection
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = btnCancel;
            ClientSize = new Size(465, 299);
            ControlBox = false;
            Controls.Add(pnlAdvancedButtons);
            Controls.Add(pnlContent);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "AddConnection";
            Padding = new Padding(9);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add Connection";
            ((ISupportInitialize)picServerValidation).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            pnlContent.ResumeLayout(false);
            pnlContent.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ((ISupportInitialize)picUsernameValidation).EndInit();
            pnlAdvancedButtons.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
