namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    partial class PropertySheetMessageSize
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
            this.pictureBoxMaxSend = new System.Windows.Forms.PictureBox();
            this.pictureBoxMaxReceive = new System.Windows.Forms.PictureBox();
            this.comboBoxMaxReceive = new System.Windows.Forms.ComboBox();
            this.comboBoxMaxSend = new System.Windows.Forms.ComboBox();
            this.maskedTextBoxMaxSend = new LordeTro.Forms.UserControls.NumericTextBox();
            this.maskedTextBoxMaxReceive = new LordeTro.Forms.UserControls.NumericTextBox();
            this.checkBoxMaxSend = new System.Windows.Forms.CheckBox();
            this.checkBoxMaxReceive = new System.Windows.Forms.CheckBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.horizontalLine1 = new System.Windows.Forms.Label();
            this.groupBoxSending = new System.Windows.Forms.GroupBox();
            this.groupBoxReceiving = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMaxSend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMaxReceive)).BeginInit();
            this.groupBoxSending.SuspendLayout();
            this.groupBoxReceiving.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxMaxSend
            // 
            this.pictureBoxMaxSend.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Required;
            this.pictureBoxMaxSend.Location = new System.Drawing.Point(243, 30);
            this.pictureBoxMaxSend.Name = "pictureBoxMaxSend";
            this.pictureBoxMaxSend.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxMaxSend.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxMaxSend.TabIndex = 1020;
            this.pictureBoxMaxSend.TabStop = false;
            this.pictureBoxMaxSend.Tag = "Required";
            this.pictureBoxMaxSend.Visible = false;
            // 
            // pictureBoxMaxReceive
            // 
            this.pictureBoxMaxReceive.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Required;
            this.pictureBoxMaxReceive.Location = new System.Drawing.Point(243, 31);
            this.pictureBoxMaxReceive.Name = "pictureBoxMaxReceive";
            this.pictureBoxMaxReceive.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxMaxReceive.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxMaxReceive.TabIndex = 1017;
            this.pictureBoxMaxReceive.TabStop = false;
            this.pictureBoxMaxReceive.Tag = "Required";
            this.pictureBoxMaxReceive.Visible = false;
            // 
            // comboBoxMaxReceive
            // 
            this.comboBoxMaxReceive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMaxReceive.Enabled = false;
            this.comboBoxMaxReceive.FormattingEnabled = true;
            this.comboBoxMaxReceive.Items.AddRange(new object[] {
            "KB",
            "MB",
            "GB"});
            this.comboBoxMaxReceive.Location = new System.Drawing.Point(265, 28);
            this.comboBoxMaxReceive.Name = "comboBoxMaxReceive";
            this.comboBoxMaxReceive.Size = new System.Drawing.Size(93, 21);
            this.comboBoxMaxReceive.TabIndex = 9;
            this.comboBoxMaxReceive.Tag = global::LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.comboBoxMaxReceive.SelectedIndexChanged += new System.EventHandler(this.PageControlChanged);
            // 
            // comboBoxMaxSend
            // 
            this.comboBoxMaxSend.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMaxSend.Enabled = false;
            this.comboBoxMaxSend.FormattingEnabled = true;
            this.comboBoxMaxSend.Items.AddRange(new object[] {
            "KB",
            "MB",
            "GB"});
            this.comboBoxMaxSend.Location = new System.Drawing.Point(265, 27);
            this.comboBoxMaxSend.Name = "comboBoxMaxSend";
            this.comboBoxMaxSend.Size = new System.Drawing.Size(93, 21);
            this.comboBoxMaxSend.TabIndex = 4;
            this.comboBoxMaxSend.Tag = global::LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.comboBoxMaxSend.SelectedIndexChanged += new System.EventHandler(this.PageControlChanged);
            // 
            // maskedTextBoxMaxSend
            // 
            this.maskedTextBoxMaxSend.AllowSpace = false;
            this.maskedTextBoxMaxSend.Enabled = false;
            this.maskedTextBoxMaxSend.Location = new System.Drawing.Point(192, 27);
            this.maskedTextBoxMaxSend.MaxLength = 10;
            this.maskedTextBoxMaxSend.Name = "maskedTextBoxMaxSend";
            this.maskedTextBoxMaxSend.Size = new System.Drawing.Size(67, 20);
            this.maskedTextBoxMaxSend.TabIndex = 3;
            this.maskedTextBoxMaxSend.Tag = global::LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.maskedTextBoxMaxSend.TextChanged += new System.EventHandler(this.PageControlChanged);
            // 
            // maskedTextBoxMaxReceive
            // 
            this.maskedTextBoxMaxReceive.AllowSpace = false;
            this.maskedTextBoxMaxReceive.Enabled = false;
            this.maskedTextBoxMaxReceive.Location = new System.Drawing.Point(192, 28);
            this.maskedTextBoxMaxReceive.MaxLength = 10;
            this.maskedTextBoxMaxReceive.Name = "maskedTextBoxMaxReceive";
            this.maskedTextBoxMaxReceive.Size = new System.Drawing.Size(67, 20);
            this.maskedTextBoxMaxReceive.TabIndex = 8;
            this.maskedTextBoxMaxReceive.Tag = global::LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.maskedTextBoxMaxReceive.TextChanged += new System.EventHandler(this.PageControlChanged);
            // 
            // checkBoxMaxSend
            // 
            this.checkBoxMaxSend.AutoSize = true;
            this.checkBoxMaxSend.Location = new System.Drawing.Point(6, 29);
            this.checkBoxMaxSend.Name = "checkBoxMaxSend";
            this.checkBoxMaxSend.Size = new System.Drawing.Size(139, 17);
            this.checkBoxMaxSend.TabIndex = 2;
            this.checkBoxMaxSend.Text = "&Maximum message size:";
            this.checkBoxMaxSend.UseVisualStyleBackColor = true;
            this.checkBoxMaxSend.CheckedChanged += new System.EventHandler(this.CheckBoxMaxSendCheckedChanged);
            // 
            // checkBoxMaxReceive
            // 
            this.checkBoxMaxReceive.AutoSize = true;
            this.checkBoxMaxReceive.Location = new System.Drawing.Point(6, 30);
            this.checkBoxMaxReceive.Name = "checkBoxMaxReceive";
            this.checkBoxMaxReceive.Size = new System.Drawing.Size(139, 17);
            this.checkBoxMaxReceive.TabIndex = 7;
            this.checkBoxMaxReceive.Text = "Ma&ximum message size:";
            this.checkBoxMaxReceive.UseVisualStyleBackColor = true;
            this.checkBoxMaxReceive.CheckedChanged += new System.EventHandler(this.CheckBoxMaxReceiveCheckedChanged);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelTitle.Location = new System.Drawing.Point(6, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(153, 15);
            this.labelTitle.TabIndex = 1027;
            this.labelTitle.Text = "Message Size Settings";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 1030;
            // 
            // groupBoxSending
            // 
            this.groupBoxSending.Controls.Add(this.pictureBoxMaxSend);
            this.groupBoxSending.Controls.Add(this.checkBoxMaxSend);
            this.groupBoxSending.Controls.Add(this.maskedTextBoxMaxSend);
            this.groupBoxSending.Controls.Add(this.comboBoxMaxSend);
            this.groupBoxSending.Location = new System.Drawing.Point(13, 59);
            this.groupBoxSending.Name = "groupBoxSending";
            this.groupBoxSending.Size = new System.Drawing.Size(364, 73);
            this.groupBoxSending.TabIndex = 1031;
            this.groupBoxSending.TabStop = false;
            this.groupBoxSending.Text = "Sending message size";
            // 
            // groupBoxReceiving
            // 
            this.groupBoxReceiving.Controls.Add(this.pictureBoxMaxReceive);
            this.groupBoxReceiving.Controls.Add(this.checkBoxMaxReceive);
            this.groupBoxReceiving.Controls.Add(this.comboBoxMaxReceive);
            this.groupBoxReceiving.Controls.Add(this.maskedTextBoxMaxReceive);
            this.groupBoxReceiving.Location = new System.Drawing.Point(13, 152);
            this.groupBoxReceiving.Name = "groupBoxReceiving";
            this.groupBoxReceiving.Size = new System.Drawing.Size(365, 85);
            this.groupBoxReceiving.TabIndex = 1032;
            this.groupBoxReceiving.TabStop = false;
            this.groupBoxReceiving.Text = "Receiving message size";
            // 
            // PropertySheetMessageSize
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBoxReceiving);
            this.Controls.Add(this.groupBoxSending);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.labelTitle);
            this.Name = "PropertySheetMessageSize";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMaxSend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMaxReceive)).EndInit();
            this.groupBoxSending.ResumeLayout(false);
            this.groupBoxSending.PerformLayout();
            this.groupBoxReceiving.ResumeLayout(false);
            this.groupBoxReceiving.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxMaxSend;
        private System.Windows.Forms.PictureBox pictureBoxMaxReceive;
        private System.Windows.Forms.ComboBox comboBoxMaxReceive;
        private System.Windows.Forms.ComboBox comboBoxMaxSend;
        private LordeTro.Forms.UserControls.NumericTextBox maskedTextBoxMaxSend;
        private LordeTro.Forms.UserControls.NumericTextBox maskedTextBoxMaxReceive;
        private System.Windows.Forms.CheckBox checkBoxMaxSend;
        private System.Windows.Forms.CheckBox checkBoxMaxReceive;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label horizontalLine1;
        private System.Windows.Forms.GroupBox groupBoxSending;
        private System.Windows.Forms.GroupBox groupBoxReceiving;
    }
}
