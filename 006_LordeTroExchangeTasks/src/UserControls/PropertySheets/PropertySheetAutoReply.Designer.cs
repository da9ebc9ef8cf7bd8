namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    partial class PropertySheetAutoReply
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
            this.textBoxObjectExtAutoreply = new System.Windows.Forms.TextBox();
            this.textBoxObjectIntAutoreply = new System.Windows.Forms.TextBox();
            this.labelAutoreplyExternalMessage = new System.Windows.Forms.Label();
            this.lblAutoReplyIntText = new System.Windows.Forms.Label();
            this.dateTimePickerEndDate = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerStartDate = new System.Windows.Forms.DateTimePicker();
            this.labelEndDate = new System.Windows.Forms.Label();
            this.labelStartDate = new System.Windows.Forms.Label();
            this.lblAutoRepyState = new System.Windows.Forms.Label();
            this.comboBoxAutoReplyState = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.horizontalLine1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxObjectExtAutoreply
            // 
            this.textBoxObjectExtAutoreply.Location = new System.Drawing.Point(9, 296);
            this.textBoxObjectExtAutoreply.Multiline = true;
            this.textBoxObjectExtAutoreply.Name = "textBoxObjectExtAutoreply";
            this.textBoxObjectExtAutoreply.Size = new System.Drawing.Size(369, 92);
            this.textBoxObjectExtAutoreply.TabIndex = 14;
            this.textBoxObjectExtAutoreply.TextChanged += new System.EventHandler(this.textBoxObjectExtAutoreply_TextChanged);
            // 
            // textBoxObjectIntAutoreply
            // 
            this.textBoxObjectIntAutoreply.Location = new System.Drawing.Point(9, 174);
            this.textBoxObjectIntAutoreply.Multiline = true;
            this.textBoxObjectIntAutoreply.Name = "textBoxObjectIntAutoreply";
            this.textBoxObjectIntAutoreply.Size = new System.Drawing.Size(369, 92);
            this.textBoxObjectIntAutoreply.TabIndex = 13;
            this.textBoxObjectIntAutoreply.TextChanged += new System.EventHandler(this.textBoxObjectIntAutoreply_TextChanged);
            // 
            // labelAutoreplyExternalMessage
            // 
            this.labelAutoreplyExternalMessage.AutoSize = true;
            this.labelAutoreplyExternalMessage.Location = new System.Drawing.Point(6, 280);
            this.labelAutoreplyExternalMessage.Name = "labelAutoreplyExternalMessage";
            this.labelAutoreplyExternalMessage.Size = new System.Drawing.Size(146, 13);
            this.labelAutoreplyExternalMessage.TabIndex = 12;
            this.labelAutoreplyExternalMessage.Text = "Auto Reply External Message";
            // 
            // lblAutoReplyIntText
            // 
            this.lblAutoReplyIntText.AutoSize = true;
            this.lblAutoReplyIntText.Location = new System.Drawing.Point(6, 158);
            this.lblAutoReplyIntText.Name = "lblAutoReplyIntText";
            this.lblAutoReplyIntText.Size = new System.Drawing.Size(143, 13);
            this.lblAutoReplyIntText.TabIndex = 12;
            this.lblAutoReplyIntText.Text = "Auto Reply Internal Message";
            // 
            // dateTimePickerEndDate
            // 
            this.dateTimePickerEndDate.CustomFormat = "dddd, dd/MM/yyyy HH:mm:ss tt";
            this.dateTimePickerEndDate.Enabled = false;
            this.dateTimePickerEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerEndDate.Location = new System.Drawing.Point(150, 126);
            this.dateTimePickerEndDate.Name = "dateTimePickerEndDate";
            this.dateTimePickerEndDate.Size = new System.Drawing.Size(228, 20);
            this.dateTimePickerEndDate.TabIndex = 11;
            this.dateTimePickerEndDate.ValueChanged += new System.EventHandler(this.dateTimePickerEndDate_ValueChanged);
            // 
            // dateTimePickerStartDate
            // 
            this.dateTimePickerStartDate.CustomFormat = "dddd, dd/MM/yyyy HH:mm:ss tt";
            this.dateTimePickerStartDate.Enabled = false;
            this.dateTimePickerStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerStartDate.Location = new System.Drawing.Point(150, 91);
            this.dateTimePickerStartDate.Name = "dateTimePickerStartDate";
            this.dateTimePickerStartDate.Size = new System.Drawing.Size(228, 20);
            this.dateTimePickerStartDate.TabIndex = 9;
            this.dateTimePickerStartDate.ValueChanged += new System.EventHandler(this.dateTimePickerStartDate_ValueChanged);
            // 
            // labelEndDate
            // 
            this.labelEndDate.AutoSize = true;
            this.labelEndDate.Location = new System.Drawing.Point(6, 129);
            this.labelEndDate.Name = "labelEndDate";
            this.labelEndDate.Size = new System.Drawing.Size(55, 13);
            this.labelEndDate.TabIndex = 1;
            this.labelEndDate.Text = "End Date:";
            // 
            // labelStartDate
            // 
            this.labelStartDate.AutoSize = true;
            this.labelStartDate.Location = new System.Drawing.Point(6, 94);
            this.labelStartDate.Name = "labelStartDate";
            this.labelStartDate.Size = new System.Drawing.Size(58, 13);
            this.labelStartDate.TabIndex = 1;
            this.labelStartDate.Text = "Start Date:";
            // 
            // lblAutoRepyState
            // 
            this.lblAutoRepyState.AutoSize = true;
            this.lblAutoRepyState.Location = new System.Drawing.Point(6, 56);
            this.lblAutoRepyState.Name = "lblAutoRepyState";
            this.lblAutoRepyState.Size = new System.Drawing.Size(120, 13);
            this.lblAutoRepyState.TabIndex = 1;
            this.lblAutoRepyState.Text = "Select AutoReply State:";
            // 
            // comboBoxAutoReplyState
            // 
            this.comboBoxAutoReplyState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAutoReplyState.FormattingEnabled = true;
            this.comboBoxAutoReplyState.Items.AddRange(new object[] {
            "Disabled",
            "Enabled",
            "Scheduled"});
            this.comboBoxAutoReplyState.Location = new System.Drawing.Point(150, 53);
            this.comboBoxAutoReplyState.Name = "comboBoxAutoReplyState";
            this.comboBoxAutoReplyState.Size = new System.Drawing.Size(228, 21);
            this.comboBoxAutoReplyState.TabIndex = 0;
            this.comboBoxAutoReplyState.SelectedIndexChanged += new System.EventHandler(this.comboBoxAutoReplyState_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label2.Location = new System.Drawing.Point(6, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(170, 15);
            this.label2.TabIndex = 7;
            this.label2.Text = "Auto Reply (Out Of Office)";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 14;
            // 
            // PropertySheetAutoReply
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.textBoxObjectExtAutoreply);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.textBoxObjectIntAutoreply);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelAutoreplyExternalMessage);
            this.Controls.Add(this.lblAutoReplyIntText);
            this.Controls.Add(this.lblAutoRepyState);
            this.Controls.Add(this.dateTimePickerEndDate);
            this.Controls.Add(this.comboBoxAutoReplyState);
            this.Controls.Add(this.dateTimePickerStartDate);
            this.Controls.Add(this.labelStartDate);
            this.Controls.Add(this.labelEndDate);
            this.Name = "PropertySheetAutoReply";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblAutoRepyState;
        private System.Windows.Forms.ComboBox comboBoxAutoReplyState;
        private System.Windows.Forms.DateTimePicker dateTimePickerEndDate;
        private System.Windows.Forms.DateTimePicker dateTimePickerStartDate;
        private System.Windows.Forms.Label labelEndDate;
        private System.Windows.Forms.Label labelStartDate;
        private System.Windows.Forms.Label lblAutoReplyIntText;
        private System.Windows.Forms.Label labelAutoreplyExternalMessage;
        private System.Windows.Forms.TextBox textBoxObjectExtAutoreply;
        private System.Windows.Forms.TextBox textBoxObjectIntAutoreply;
        private System.Windows.Forms.Label horizontalLine1;
    }
}
