namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
	partial class PropertySheetDeliveryOptions
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.pictureBoxRecipientsLimit = new System.Windows.Forms.PictureBox();
			this.maskedTextBoxMaximumRecipients = new System.Windows.Forms.MaskedTextBox();
			this.checkBoxRecipientsLimit = new System.Windows.Forms.CheckBox();
			this.checkBoxDeliverToBoth = new System.Windows.Forms.CheckBox();
			this.buttonMessageForwardingBrowse = new System.Windows.Forms.Button();
			this.labelMessageForwardingAddress = new System.Windows.Forms.Label();
			this.checkBoxMessageForwarding = new System.Windows.Forms.CheckBox();
			this.listViewSendOnBehalf = new System.Windows.Forms.ListView();
			this.pictureBoxMessageForwarding = new System.Windows.Forms.PictureBox();
			this.buttonRemoveSendOnBehalf = new System.Windows.Forms.Button();
			this.buttonAddSendOnBehalf = new System.Windows.Forms.Button();
			this.labelSendOnBehalf = new System.Windows.Forms.Label();
			this.labelTitle = new System.Windows.Forms.Label();
			this.horizontalLine1 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.labelMessageForwarding = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelRecipientsLimit = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRecipientsLimit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessageForwarding)).BeginInit();
			this.SuspendLayout();
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Name";
			// 
			// pictureBoxRecipientsLimit
			// 
			this.pictureBoxRecipientsLimit.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Required;
			this.pictureBoxRecipientsLimit.Location = new System.Drawing.Point(284, 369);
			this.pictureBoxRecipientsLimit.Name = "pictureBoxRecipientsLimit";
			this.pictureBoxRecipientsLimit.Size = new System.Drawing.Size(14, 14);
			this.pictureBoxRecipientsLimit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxRecipientsLimit.TabIndex = 1020;
			this.pictureBoxRecipientsLimit.TabStop = false;
			this.pictureBoxRecipientsLimit.Tag = "Required";
			this.pictureBoxRecipientsLimit.Visible = false;
			// 
			// maskedTextBoxMaximumRecipients
			// 
			this.maskedTextBoxMaximumRecipients.Enabled = false;
			this.maskedTextBoxMaximumRecipients.Location = new System.Drawing.Point(304, 366);
			this.maskedTextBoxMaximumRecipients.Mask = "0000000000";
			this.maskedTextBoxMaximumRecipients.Name = "maskedTextBoxMaximumRecipients";
			this.maskedTextBoxMaximumRecipients.Size = new System.Drawing.Size(74, 20);
			this.maskedTextBoxMaximumRecipients.TabIndex = 14;
			this.maskedTextBoxMaximumRecipients.TextChanged += new System.EventHandler(this.MaskedTextBoxMaximumRecipientsTextChanged);
			this.maskedTextBoxMaximumRecipients.Enter += new System.EventHandler(this.MaskedTextBoxMaximumRecipientsEnter);
			// 
			// checkBoxRecipientsLimit
			// 
			this.checkBoxRecipientsLimit.AutoSize = true;
			this.checkBoxRecipientsLimit.Location = new System.Drawing.Point(9, 368);
			this.checkBoxRecipientsLimit.Name = "checkBoxRecipientsLimit";
			this.checkBoxRecipientsLimit.Size = new System.Drawing.Size(171, 17);
			this.checkBoxRecipientsLimit.TabIndex = 13;
			this.checkBoxRecipientsLimit.Text = "&Maximum number of recipients:";
			this.checkBoxRecipientsLimit.UseVisualStyleBackColor = true;
			this.checkBoxRecipientsLimit.CheckedChanged += new System.EventHandler(this.CheckBoxRecipientsLimitCheckedChanged);
			// 
			// checkBoxDeliverToBoth
			// 
			this.checkBoxDeliverToBoth.AutoSize = true;
			this.checkBoxDeliverToBoth.Enabled = false;
			this.checkBoxDeliverToBoth.Location = new System.Drawing.Point(27, 299);
			this.checkBoxDeliverToBoth.Name = "checkBoxDeliverToBoth";
			this.checkBoxDeliverToBoth.Size = new System.Drawing.Size(294, 17);
			this.checkBoxDeliverToBoth.TabIndex = 10;
			this.checkBoxDeliverToBoth.Text = "Deliver message to both forwarding address and mailbo&x.";
			this.checkBoxDeliverToBoth.UseVisualStyleBackColor = true;
			// 
			// buttonMessageForwardingBrowse
			// 
			this.buttonMessageForwardingBrowse.Enabled = false;
			this.buttonMessageForwardingBrowse.Location = new System.Drawing.Point(304, 270);
			this.buttonMessageForwardingBrowse.Name = "buttonMessageForwardingBrowse";
			this.buttonMessageForwardingBrowse.Size = new System.Drawing.Size(74, 22);
			this.buttonMessageForwardingBrowse.TabIndex = 9;
			this.buttonMessageForwardingBrowse.Text = "&Browse...";
			this.buttonMessageForwardingBrowse.UseVisualStyleBackColor = true;
			this.buttonMessageForwardingBrowse.Click += new System.EventHandler(this.ButtonMessageForwardingBrowseClick);
			// 
			// labelMessageForwardingAddress
			// 
			this.labelMessageForwardingAddress.AutoEllipsis = true;
			this.labelMessageForwardingAddress.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelMessageForwardingAddress.Enabled = false;
			this.labelMessageForwardingAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelMessageForwardingAddress.Location = new System.Drawing.Point(27, 270);
			this.labelMessageForwardingAddress.Name = "labelMessageForwardingAddress";
			this.labelMessageForwardingAddress.Size = new System.Drawing.Size(271, 22);
			this.labelMessageForwardingAddress.TabIndex = 8;
			// 
			// checkBoxMessageForwarding
			// 
			this.checkBoxMessageForwarding.AutoSize = true;
			this.checkBoxMessageForwarding.Location = new System.Drawing.Point(9, 248);
			this.checkBoxMessageForwarding.Name = "checkBoxMessageForwarding";
			this.checkBoxMessageForwarding.Size = new System.Drawing.Size(79, 17);
			this.checkBoxMessageForwarding.TabIndex = 7;
			this.checkBoxMessageForwarding.Text = "&Forward to:";
			this.checkBoxMessageForwarding.UseVisualStyleBackColor = true;
			// 
			// listViewSendOnBehalf
			// 
			this.listViewSendOnBehalf.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderName});
			this.listViewSendOnBehalf.FullRowSelect = true;
			this.listViewSendOnBehalf.GridLines = true;
			this.listViewSendOnBehalf.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewSendOnBehalf.Location = new System.Drawing.Point(9, 91);
			this.listViewSendOnBehalf.Name = "listViewSendOnBehalf";
			this.listViewSendOnBehalf.Size = new System.Drawing.Size(369, 106);
			this.listViewSendOnBehalf.TabIndex = 4;
			this.listViewSendOnBehalf.UseCompatibleStateImageBehavior = false;
			this.listViewSendOnBehalf.View = System.Windows.Forms.View.Details;
			this.listViewSendOnBehalf.SelectedIndexChanged += new System.EventHandler(this.ListViewSendOnBehalfSelectedIndexChanged);
			// 
			// pictureBoxMessageForwarding
			// 
			this.pictureBoxMessageForwarding.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Required;
			this.pictureBoxMessageForwarding.Location = new System.Drawing.Point(284, 274);
			this.pictureBoxMessageForwarding.Name = "pictureBoxMessageForwarding";
			this.pictureBoxMessageForwarding.Size = new System.Drawing.Size(14, 14);
			this.pictureBoxMessageForwarding.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxMessageForwarding.TabIndex = 1007;
			this.pictureBoxMessageForwarding.TabStop = false;
			this.pictureBoxMessageForwarding.Tag = "Required";
			this.pictureBoxMessageForwarding.Visible = false;
			// 
			// buttonRemoveSendOnBehalf
			// 
			this.buttonRemoveSendOnBehalf.Enabled = false;
			this.buttonRemoveSendOnBehalf.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonRemoveSendOnBehalf.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Remove;
			this.buttonRemoveSendOnBehalf.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonRemoveSendOnBehalf.Location = new System.Drawing.Point(105, 63);
			this.buttonRemoveSendOnBehalf.Name = "buttonRemoveSendOnBehalf";
			this.buttonRemoveSendOnBehalf.Size = new System.Drawing.Size(90, 22);
			this.buttonRemoveSendOnBehalf.TabIndex = 3;
			this.buttonRemoveSendOnBehalf.Text = "Remove";
			this.buttonRemoveSendOnBehalf.UseVisualStyleBackColor = true;
			this.buttonRemoveSendOnBehalf.Click += new System.EventHandler(this.ButtonRemoveSendOnBehalfClick);
			// 
			// buttonAddSendOnBehalf
			// 
			this.buttonAddSendOnBehalf.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonAddSendOnBehalf.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Add;
			this.buttonAddSendOnBehalf.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonAddSendOnBehalf.Location = new System.Drawing.Point(9, 63);
			this.buttonAddSendOnBehalf.Name = "buttonAddSendOnBehalf";
			this.buttonAddSendOnBehalf.Size = new System.Drawing.Size(90, 22);
			this.buttonAddSendOnBehalf.TabIndex = 2;
			this.buttonAddSendOnBehalf.Text = "A&dd...";
			this.buttonAddSendOnBehalf.UseVisualStyleBackColor = true;
			this.buttonAddSendOnBehalf.Click += new System.EventHandler(this.ButtonAddSendOnBehalfClick);
			// 
			// labelSendOnBehalf
			// 
			this.labelSendOnBehalf.AutoSize = true;
			this.labelSendOnBehalf.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelSendOnBehalf.Location = new System.Drawing.Point(6, 38);
			this.labelSendOnBehalf.Name = "labelSendOnBehalf";
			this.labelSendOnBehalf.Size = new System.Drawing.Size(79, 13);
			this.labelSendOnBehalf.TabIndex = 0;
			this.labelSendOnBehalf.Tag = global::LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
			this.labelSendOnBehalf.Text = "Send on behalf";
			// 
			// labelTitle
			// 
			this.labelTitle.AutoSize = true;
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelTitle.Location = new System.Drawing.Point(6, 12);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(111, 15);
			this.labelTitle.TabIndex = 1029;
			this.labelTitle.Text = "Delivery Options";
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.horizontalLine1.Location = new System.Drawing.Point(9, 45);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
			this.horizontalLine1.TabIndex = 1032;
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Location = new System.Drawing.Point(9, 229);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(369, 2);
			this.label1.TabIndex = 1032;
			// 
			// labelMessageForwarding
			// 
			this.labelMessageForwarding.AutoSize = true;
			this.labelMessageForwarding.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelMessageForwarding.Location = new System.Drawing.Point(6, 222);
			this.labelMessageForwarding.Name = "labelMessageForwarding";
			this.labelMessageForwarding.Size = new System.Drawing.Size(102, 13);
			this.labelMessageForwarding.TabIndex = 0;
			this.labelMessageForwarding.Tag = global::LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
			this.labelMessageForwarding.Text = "Message forwarding";
			// 
			// label2
			// 
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.Location = new System.Drawing.Point(9, 350);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(369, 2);
			this.label2.TabIndex = 1032;
			// 
			// labelRecipientsLimit
			// 
			this.labelRecipientsLimit.AutoSize = true;
			this.labelRecipientsLimit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelRecipientsLimit.Location = new System.Drawing.Point(6, 343);
			this.labelRecipientsLimit.Name = "labelRecipientsLimit";
			this.labelRecipientsLimit.Size = new System.Drawing.Size(77, 13);
			this.labelRecipientsLimit.TabIndex = 0;
			this.labelRecipientsLimit.Tag = global::LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
			this.labelRecipientsLimit.Text = "Recipients limit";
			// 
			// PropertySheetDeliveryOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.pictureBoxMessageForwarding);
			this.Controls.Add(this.pictureBoxRecipientsLimit);
			this.Controls.Add(this.labelRecipientsLimit);
			this.Controls.Add(this.maskedTextBoxMaximumRecipients);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.checkBoxRecipientsLimit);
			this.Controls.Add(this.labelMessageForwarding);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelSendOnBehalf);
			this.Controls.Add(this.horizontalLine1);
			this.Controls.Add(this.checkBoxDeliverToBoth);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.buttonMessageForwardingBrowse);
			this.Controls.Add(this.buttonAddSendOnBehalf);
			this.Controls.Add(this.labelMessageForwardingAddress);
			this.Controls.Add(this.buttonRemoveSendOnBehalf);
			this.Controls.Add(this.checkBoxMessageForwarding);
			this.Controls.Add(this.listViewSendOnBehalf);
			this.Name = "PropertySheetDeliveryOptions";
			this.Padding = new System.Windows.Forms.Padding(3);
			this.Size = new System.Drawing.Size(402, 400);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRecipientsLimit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessageForwarding)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.PictureBox pictureBoxRecipientsLimit;
		private System.Windows.Forms.MaskedTextBox maskedTextBoxMaximumRecipients;
		private System.Windows.Forms.CheckBox checkBoxRecipientsLimit;
		private System.Windows.Forms.CheckBox checkBoxDeliverToBoth;
		private System.Windows.Forms.Button buttonMessageForwardingBrowse;
		private System.Windows.Forms.Label labelMessageForwardingAddress;
		private System.Windows.Forms.CheckBox checkBoxMessageForwarding;
		private System.Windows.Forms.ListView listViewSendOnBehalf;
		private System.Windows.Forms.PictureBox pictureBoxMessageForwarding;
		private System.Windows.Forms.Button buttonRemoveSendOnBehalf;
		private System.Windows.Forms.Button buttonAddSendOnBehalf;
		private System.Windows.Forms.Label labelSendOnBehalf;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label horizontalLine1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelMessageForwarding;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelRecipientsLimit;
	}
}
