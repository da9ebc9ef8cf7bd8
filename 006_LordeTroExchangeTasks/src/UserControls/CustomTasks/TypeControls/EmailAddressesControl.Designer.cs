namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
    partial class EmailAddressesControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("SMTP", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("External E-Mail Address", System.Windows.Forms.HorizontalAlignment.Left);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailAddressesControl));
            this.buttonExternal = new System.Windows.Forms.Button();
            this.buttonSetReply = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.pictureBoxEmailAddress = new System.Windows.Forms.PictureBox();
            this.checkBoxPolicyUpdate = new System.Windows.Forms.CheckBox();
            this.listViewAddresses = new System.Windows.Forms.ListView();
            this.columnHeaderSMTP = new System.Windows.Forms.ColumnHeader();
            this.labelEmail = new System.Windows.Forms.Label();
            this.labelSubTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEmailAddress)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonExternal
            // 
            this.buttonExternal.Enabled = false;
            this.buttonExternal.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonExternal.Image = global::LordeTro.ExchangeTasks.Properties.Resources.External;
            this.buttonExternal.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonExternal.Location = new System.Drawing.Point(354, 57);
            this.buttonExternal.Name = "buttonExternal";
            this.buttonExternal.Size = new System.Drawing.Size(122, 22);
            this.buttonExternal.TabIndex = 1012;
            this.buttonExternal.Text = "    Set as E&xternal";
            this.buttonExternal.UseVisualStyleBackColor = true;
            this.buttonExternal.Click += new System.EventHandler(this.ButtonExternalClick);
            // 
            // buttonSetReply
            // 
            this.buttonSetReply.Enabled = false;
            this.buttonSetReply.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonSetReply.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Reply;
            this.buttonSetReply.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSetReply.Location = new System.Drawing.Point(228, 57);
            this.buttonSetReply.Name = "buttonSetReply";
            this.buttonSetReply.Size = new System.Drawing.Size(122, 22);
            this.buttonSetReply.TabIndex = 1010;
            this.buttonSetReply.Text = "Set as &Reply";
            this.buttonSetReply.UseVisualStyleBackColor = true;
            this.buttonSetReply.Click += new System.EventHandler(this.ButtonSetReplyClick);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Enabled = false;
            this.buttonRemove.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonRemove.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Remove;
            this.buttonRemove.Location = new System.Drawing.Point(197, 57);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(26, 22);
            this.buttonRemove.TabIndex = 1011;
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.ButtonRemoveClick);
            // 
            // buttonEdit
            // 
            this.buttonEdit.Enabled = false;
            this.buttonEdit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonEdit.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Edit;
            this.buttonEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonEdit.Location = new System.Drawing.Point(103, 57);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(90, 22);
            this.buttonEdit.TabIndex = 1009;
            this.buttonEdit.Text = "&Edit";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.ButtonEditClick);
            // 
            // buttonAdd
            // 
            this.buttonAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonAdd.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Add;
            this.buttonAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAdd.Location = new System.Drawing.Point(3, 57);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(90, 22);
            this.buttonAdd.TabIndex = 1008;
            this.buttonAdd.Text = "&Add...";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.ButtonAddClick);
            // 
            // pictureBoxEmailAddress
            // 
            this.pictureBoxEmailAddress.Location = new System.Drawing.Point(462, 82);
            this.pictureBoxEmailAddress.Name = "pictureBoxEmailAddress";
            this.pictureBoxEmailAddress.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxEmailAddress.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxEmailAddress.TabIndex = 1007;
            this.pictureBoxEmailAddress.TabStop = false;
            this.pictureBoxEmailAddress.Tag = "Required";
            this.pictureBoxEmailAddress.Visible = false;
            // 
            // checkBoxPolicyUpdate
            // 
            this.checkBoxPolicyUpdate.Checked = true;
            this.checkBoxPolicyUpdate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxPolicyUpdate.Location = new System.Drawing.Point(3, 343);
            this.checkBoxPolicyUpdate.Name = "checkBoxPolicyUpdate";
            this.checkBoxPolicyUpdate.Size = new System.Drawing.Size(426, 17);
            this.checkBoxPolicyUpdate.TabIndex = 8;
            this.checkBoxPolicyUpdate.Text = "Automatically update email addresses based on the email address &policy.";
            this.checkBoxPolicyUpdate.UseVisualStyleBackColor = true;
            this.checkBoxPolicyUpdate.CheckedChanged += new System.EventHandler(this.CheckBoxPolicyUpdateCheckedChanged);
            // 
            // listViewAddresses
            // 
            this.listViewAddresses.AutoArrange = false;
            this.listViewAddresses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderSMTP});
            this.listViewAddresses.FullRowSelect = true;
            this.listViewAddresses.GridLines = true;
            listViewGroup1.Header = "SMTP";
            listViewGroup1.Name = "listViewGroupSMTP";
            listViewGroup2.Header = "External E-Mail Address";
            listViewGroup2.Name = "listViewGroupExternal";
            this.listViewAddresses.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroup1,
            listViewGroup2});
            this.listViewAddresses.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewAddresses.HideSelection = false;
            this.listViewAddresses.LabelEdit = true;
            this.listViewAddresses.LabelWrap = false;
            this.listViewAddresses.Location = new System.Drawing.Point(3, 98);
            this.listViewAddresses.Name = "listViewAddresses";
            this.listViewAddresses.ShowItemToolTips = true;
            this.listViewAddresses.Size = new System.Drawing.Size(473, 239);
            this.listViewAddresses.TabIndex = 7;
            this.listViewAddresses.UseCompatibleStateImageBehavior = false;
            this.listViewAddresses.View = System.Windows.Forms.View.Details;
            this.listViewAddresses.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.ListViewAddressesAfterLabelEdit);
            this.listViewAddresses.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.ListViewAddressesBeforeLabelEdit);
            this.listViewAddresses.SelectedIndexChanged += new System.EventHandler(this.ListViewAddressesSelectedIndexChanged);
            // 
            // columnHeaderSMTP
            // 
            this.columnHeaderSMTP.Text = "SMTP Address";
            this.columnHeaderSMTP.Width = 390;
            // 
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelEmail.Location = new System.Drawing.Point(0, 82);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new System.Drawing.Size(87, 13);
            this.labelEmail.TabIndex = 6;
            this.labelEmail.Tag = global::LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelEmail.Text = "Email Addresses:";
            // 
            // labelSubTitle
            // 
            this.labelSubTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSubTitle.Location = new System.Drawing.Point(0, 0);
            this.labelSubTitle.Name = "labelSubTitle";
            this.labelSubTitle.Size = new System.Drawing.Size(476, 54);
            this.labelSubTitle.TabIndex = 0;
            this.labelSubTitle.Text = resources.GetString("labelSubTitle.Text");
            // 
            // EmailAddressesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonExternal);
            this.Controls.Add(this.buttonSetReply);
            this.Controls.Add(this.labelSubTitle);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.listViewAddresses);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.checkBoxPolicyUpdate);
            this.Controls.Add(this.pictureBoxEmailAddress);
            this.Name = "EmailAddressesControl";
            this.Size = new System.Drawing.Size(480, 364);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEmailAddress)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxEmailAddress;
        private System.Windows.Forms.CheckBox checkBoxPolicyUpdate;
        private System.Windows.Forms.ListView listViewAddresses;
        private System.Windows.Forms.ColumnHeader columnHeaderSMTP;
        private System.Windows.Forms.Label labelEmail;
        private System.Windows.Forms.Label labelSubTitle;
        private System.Windows.Forms.Button buttonSetReply;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonExternal;
    }
}
