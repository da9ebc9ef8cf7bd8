namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using LordeTro.ExchangeTasks.Properties;

    /// <summary>
    /// The property sheet email addresses user control.
    /// </summary>
    public partial class PropertySheetEmailAddresses
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var listViewGroup1 = new ListViewGroup("SMTP", HorizontalAlignment.Left);
            var listViewGroup2 = new ListViewGroup("External E-Mail Address", HorizontalAlignment.Left);
            var resources = new ComponentResourceManager(typeof(PropertySheetEmailAddresses));
            this.buttonExternal = new Button();
            this.buttonSetReply = new Button();
            this.pictureBoxEmailAddress = new PictureBox();
            this.buttonRemove = new Button();
            this.buttonEdit = new Button();
            this.buttonAdd = new Button();
            this.checkBoxPolicyUpdate = new CheckBox();
            this.listViewAddresses = new ListView();
            this.columnHeaderSMTP = new ColumnHeader();
            this.labelSubTitle = new Label();
            this.labelTitle = new Label();
            this.horizontalLine1 = new Label();
            this.labelDirSyncWarning = new Label();
            this.pictureBoxWarning = new PictureBox();
            ((ISupportInitialize)(this.pictureBoxEmailAddress)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.SuspendLayout();

            // buttonExternal

            this.buttonExternal.Enabled = false;
            this.buttonExternal.FlatStyle = FlatStyle.Popup;
            this.buttonExternal.Image = Resources.External;
            this.buttonExternal.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonExternal.Location = new Point(262, 122);
            this.buttonExternal.Name = "buttonExternal";
            this.buttonExternal.Size = new Size(116, 30);
            this.buttonExternal.TabIndex = 4;
            this.buttonExternal.Text = " Set as E&xternal";
            this.buttonExternal.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonExternal.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.buttonExternal.UseVisualStyleBackColor = true;
            this.buttonExternal.Click += new EventHandler(this.ButtonExternalClick);

            // buttonSetReply

            this.buttonSetReply.Enabled = false;
            this.buttonSetReply.FlatStyle = FlatStyle.Popup;
            this.buttonSetReply.Image = Resources.Reply;
            this.buttonSetReply.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonSetReply.Location = new Point(153, 122);
            this.buttonSetReply.Name = "buttonSetReply";
            this.buttonSetReply.Size = new Size(103, 30);
            this.buttonSetReply.TabIndex = 3;
            this.buttonSetReply.Text = " Set as &Reply";
            this.buttonSetReply.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonSetReply.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.buttonSetReply.UseVisualStyleBackColor = true;
            this.buttonSetReply.Click += new EventHandler(this.ButtonSetReplyClick);

            // pictureBoxEmailAddress

            this.pictureBoxEmailAddress.Image = Resources.Required;
            this.pictureBoxEmailAddress.Location = new Point(364, 105);
            this.pictureBoxEmailAddress.Name = "pictureBoxEmailAddress";
            this.pictureBoxEmailAddress.Size = new Size(14, 14);
            this.pictureBoxEmailAddress.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBoxEmailAddress.TabIndex = 1007;
            this.pictureBoxEmailAddress.TabStop = false;
            this.pictureBoxEmailAddress.Tag = "Required";
            this.pictureBoxEmailAddress.Visible = false;

            // buttonRemove

            this.buttonRemove.Enabled = false;
            this.buttonRemove.FlatStyle = FlatStyle.Popup;
            this.buttonRemove.Image = Resources.Remove;
            this.buttonRemove.Location = new Point(117, 122);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new Size(30, 30);
            this.buttonRemove.TabIndex = 6;
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new EventHandler(this.ButtonRemoveClick);

            // buttonEdit

            this.buttonEdit.Enabled = false;
            this.buttonEdit.FlatStyle = FlatStyle.Popup;
            this.buttonEdit.Image = Resources.Edit;
            this.buttonEdit.Location = new Point(81, 122);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new Size(30, 30);
            this.buttonEdit.TabIndex = 2;
            this.buttonEdit.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonEdit.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new EventHandler(this.ButtonEditClick);

            // buttonAdd

            this.buttonAdd.FlatStyle = FlatStyle.Popup;
            this.buttonAdd.Image = Resources.Add;
            this.buttonAdd.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonAdd.Location = new Point(9, 122);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new Size(66, 30);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = " &Add...";
            this.buttonAdd.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonAdd.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new EventHandler(this.ButtonAddClick);

            // checkBoxPolicyUpdate

            this.checkBoxPolicyUpdate.BackColor = Color.Transparent;
            this.checkBoxPolicyUpdate.CheckAlign = ContentAlignment.TopLeft;
            this.checkBoxPolicyUpdate.Checked = true;
            this.checkBoxPolicyUpdate.CheckState = CheckState.Checked;
            this.checkBoxPolicyUpdate.Location = new Point(9, 356);
            this.checkBoxPolicyUpdate.Name = "checkBoxPolicyUpdate";
            this.checkBoxPolicyUpdate.Size = new Size(369, 38);
            this.checkBoxPolicyUpdate.TabIndex = 9;
            this.checkBoxPolicyUpdate.Text = "Automatically update email addresses based on the email address &policy.";
            this.checkBoxPolicyUpdate.TextAlign = ContentAlignment.TopLeft;
            this.checkBoxPolicyUpdate.UseVisualStyleBackColor = false;
            this.checkBoxPolicyUpdate.CheckedChanged += new EventHandler(this.CheckBoxPolicyUpdateCheckedChanged);

            // listViewAddresses

            this.listViewAddresses.AutoArrange = false;
            this.listViewAddresses.Columns.AddRange(new[] { this.columnHeaderSMTP });
            this.listViewAddresses.FullRowSelect = true;
            this.listViewAddresses.GridLines = true;
            listViewGroup1.Header = "SMTP";
            listViewGroup1.Name = "listViewGroupSMTP";
            listViewGroup2.Header = "External E-Mail Address";
            listViewGroup2.Name = "listViewGroupExternal";
            this.listViewAddresses.Groups.AddRange(new[] { listViewGroup1, listViewGroup2 });
            this.listViewAddresses.HeaderStyle = ColumnHeaderStyle.None;
            this.listViewAddresses.HideSelection = false;
            this.listViewAddresses.LabelEdit = true;
            this.listViewAddresses.LabelWrap = false;
            this.listViewAddresses.Location = new Point(9, 158);
            this.listViewAddresses.Name = "listViewAddresses";
            this.listViewAddresses.ShowItemToolTips = true;
            this.listViewAddresses.Size = new Size(369, 195);
            this.listViewAddresses.TabIndex = 8;
            this.listViewAddresses.UseCompatibleStateImageBehavior = false;
            this.listViewAddresses.View = View.Details;
            this.listViewAddresses.AfterLabelEdit += new LabelEditEventHandler(this.ListViewAddressesAfterLabelEdit);
            this.listViewAddresses.BeforeLabelEdit += new LabelEditEventHandler(this.ListViewAddressesBeforeLabelEdit);
            this.listViewAddresses.SelectedIndexChanged += new EventHandler(this.ListViewAddressesSelectedIndexChanged);

            // columnHeaderSMTP

            this.columnHeaderSMTP.Text = "SMTP Address";
            this.columnHeaderSMTP.Width = 390;

            // labelSubTitle

            this.labelSubTitle.BackColor = Color.Transparent;
            this.labelSubTitle.Font = new Font(
                "Microsoft Sans Serif",
                8.25F,
                FontStyle.Regular,
                GraphicsUnit.Point,
                ((byte)(177)));
            this.labelSubTitle.Location = new Point(6, 50);
            this.labelSubTitle.Name = "labelSubTitle";
            this.labelSubTitle.Size = new Size(372, 69);
            this.labelSubTitle.TabIndex = 0;
            this.labelSubTitle.Text = resources.GetString("labelSubTitle.Text");

            // labelTitle

            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new Font(
                "Microsoft Sans Serif",
                9F,
                FontStyle.Bold,
                GraphicsUnit.Point,
                ((byte)(177)));
            this.labelTitle.Location = new Point(6, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(114, 15);
            this.labelTitle.TabIndex = 2;
            this.labelTitle.Text = "Email Addresses";

            // horizontalLine1

            this.horizontalLine1.BorderStyle = BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new Size(369, 2);
            this.horizontalLine1.TabIndex = 14;

            // labelDirSyncWarning

            this.labelDirSyncWarning.AutoSize = true;
            this.labelDirSyncWarning.BackColor = Color.Transparent;
            this.labelDirSyncWarning.ImageAlign = ContentAlignment.MiddleLeft;
            this.labelDirSyncWarning.Location = new Point(27, 368);
            this.labelDirSyncWarning.Name = "labelDirSyncWarning";
            this.labelDirSyncWarning.Size = new Size(0, 13);
            this.labelDirSyncWarning.TabIndex = 1008;

            // pictureBoxWarning

            this.pictureBoxWarning.ErrorImage = Resources.Warning;
            this.pictureBoxWarning.Image = Resources.NotApplicable_task;
            this.pictureBoxWarning.Location = new Point(9, 368);
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.Size = new Size(16, 16);
            this.pictureBoxWarning.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBoxWarning.TabIndex = 1009;
            this.pictureBoxWarning.TabStop = false;
            this.pictureBoxWarning.Tag = "Required";
            this.pictureBoxWarning.Visible = false;

            // PropertySheetEmailAddresses

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.pictureBoxWarning);
            this.Controls.Add(this.labelDirSyncWarning);
            this.Controls.Add(this.buttonExternal);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.buttonSetReply);
            this.Controls.Add(this.pictureBoxEmailAddress);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.labelSubTitle);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.checkBoxPolicyUpdate);
            this.Controls.Add(this.listViewAddresses);
            this.Name = "PropertySheetEmailAddresses";
            this.Padding = new Padding(3);
            this.Size = new Size(402, 400);
            ((ISupportInitialize)(this.pictureBoxEmailAddress)).EndInit();
            ((ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The button external.
        /// </summary>
        private Button buttonExternal;

        /// <summary>
        /// The button set reply.
        /// </summary>
        private Button buttonSetReply;

        /// <summary>
        /// The required email address marker.
        /// </summary>
        private PictureBox pictureBoxEmailAddress;

        /// <summary>
        /// The button remove.
        /// </summary>
        private Button buttonRemove;

        /// <summary>
        /// The button edit.
        /// </summary>
        private Button buttonEdit;

        /// <summary>
        /// The button add.
        /// </summary>
        private Button buttonAdd;

        /// <summary>
        /// The check box policy update.
        /// </summary>
        private CheckBox checkBoxPolicyUpdate;

        /// <summary>
        /// The list view addresses.
        /// </summary>
        private ListView listViewAddresses;

        /// <summary>
        /// The column header smtp.
        /// </summary>
        private ColumnHeader columnHeaderSMTP;

        /// <summary>
        /// The label sub title.
        /// </summary>
        private Label labelSubTitle;

        /// <summary>
        /// The label title.
        /// </summary>
        private Label labelTitle;

        /// <summary>
        /// The horizontal line.
        /// </summary>
        private Label horizontalLine1;

        /// <summary>
        /// The label dir sync warning.
        /// </summary>
        private Label labelDirSyncWarning;

        /// <summary>
        /// The picture box warning.
        /// </summary>
        private PictureBox pictureBoxWarning;
    }
}
