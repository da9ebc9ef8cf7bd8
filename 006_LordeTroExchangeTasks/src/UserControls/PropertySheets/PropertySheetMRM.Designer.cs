namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    partial class PropertySheetMRM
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
            this.buttonRetentionBrowse = new System.Windows.Forms.Button();
            this.labelRetentionPolicy = new System.Windows.Forms.Label();
            this.checkBoxRetentionPolicy = new System.Windows.Forms.CheckBox();
            this.dateTimePickerEndDate = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerStartDate = new System.Windows.Forms.DateTimePicker();
            this.checkBoxEndDate = new System.Windows.Forms.CheckBox();
            this.checkBoxRetentionHoldEnabled = new System.Windows.Forms.CheckBox();
            this.checkBoxStartDate = new System.Windows.Forms.CheckBox();
            this.buttonManagedFoldersBrowse = new System.Windows.Forms.Button();
            this.labelManagedFoldersPolicy = new System.Windows.Forms.Label();
            this.checkBoxManagedFolders = new System.Windows.Forms.CheckBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.horizontalLine1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonRetentionBrowse
            // 
            this.buttonRetentionBrowse.Enabled = false;
            this.buttonRetentionBrowse.Location = new System.Drawing.Point(292, 77);
            this.buttonRetentionBrowse.Name = "buttonRetentionBrowse";
            this.buttonRetentionBrowse.Size = new System.Drawing.Size(86, 22);
            this.buttonRetentionBrowse.TabIndex = 9;
            this.buttonRetentionBrowse.Text = "&Browse...";
            this.buttonRetentionBrowse.UseVisualStyleBackColor = true;
            this.buttonRetentionBrowse.Click += new System.EventHandler(this.ButtonRetentionBrowseClick);
            // 
            // labelRetentionPolicy
            // 
            this.labelRetentionPolicy.AutoEllipsis = true;
            this.labelRetentionPolicy.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelRetentionPolicy.Enabled = false;
            this.labelRetentionPolicy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelRetentionPolicy.Location = new System.Drawing.Point(29, 77);
            this.labelRetentionPolicy.Name = "labelRetentionPolicy";
            this.labelRetentionPolicy.Size = new System.Drawing.Size(258, 22);
            this.labelRetentionPolicy.TabIndex = 10;
            // 
            // checkBoxRetentionPolicy
            // 
            this.checkBoxRetentionPolicy.AutoSize = true;
            this.checkBoxRetentionPolicy.Location = new System.Drawing.Point(9, 53);
            this.checkBoxRetentionPolicy.Name = "checkBoxRetentionPolicy";
            this.checkBoxRetentionPolicy.Size = new System.Drawing.Size(135, 17);
            this.checkBoxRetentionPolicy.TabIndex = 8;
            this.checkBoxRetentionPolicy.Text = "Apply Retention &Policy:";
            this.checkBoxRetentionPolicy.UseVisualStyleBackColor = true;
            this.checkBoxRetentionPolicy.CheckedChanged += new System.EventHandler(this.CheckBoxRetentionPolicyCheckedChanged);
            // 
            // dateTimePickerEndDate
            // 
            this.dateTimePickerEndDate.CustomFormat = "dddd, dd/MM/yyyy HH:mm:ss tt";
            this.dateTimePickerEndDate.Enabled = false;
            this.dateTimePickerEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerEndDate.Location = new System.Drawing.Point(141, 255);
            this.dateTimePickerEndDate.Name = "dateTimePickerEndDate";
            this.dateTimePickerEndDate.Size = new System.Drawing.Size(237, 20);
            this.dateTimePickerEndDate.TabIndex = 7;
            this.dateTimePickerEndDate.ValueChanged += new System.EventHandler(this.DateTimePickerAllValueChanged);
            // 
            // dateTimePickerStartDate
            // 
            this.dateTimePickerStartDate.CustomFormat = "dddd, dd/MM/yyyy HH:mm:ss tt";
            this.dateTimePickerStartDate.Enabled = false;
            this.dateTimePickerStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerStartDate.Location = new System.Drawing.Point(141, 223);
            this.dateTimePickerStartDate.Name = "dateTimePickerStartDate";
            this.dateTimePickerStartDate.Size = new System.Drawing.Size(237, 20);
            this.dateTimePickerStartDate.TabIndex = 5;
            this.dateTimePickerStartDate.ValueChanged += new System.EventHandler(this.DateTimePickerAllValueChanged);
            // 
            // checkBoxEndDate
            // 
            this.checkBoxEndDate.AutoSize = true;
            this.checkBoxEndDate.Enabled = false;
            this.checkBoxEndDate.Location = new System.Drawing.Point(29, 255);
            this.checkBoxEndDate.Name = "checkBoxEndDate";
            this.checkBoxEndDate.Size = new System.Drawing.Size(72, 17);
            this.checkBoxEndDate.TabIndex = 6;
            this.checkBoxEndDate.Text = "&End date:";
            this.checkBoxEndDate.UseVisualStyleBackColor = true;
            this.checkBoxEndDate.CheckedChanged += new System.EventHandler(this.CheckBoxEndDateCheckedChanged);
            // 
            // checkBoxRetentionHoldEnabled
            // 
            this.checkBoxRetentionHoldEnabled.AutoSize = true;
            this.checkBoxRetentionHoldEnabled.Location = new System.Drawing.Point(9, 190);
            this.checkBoxRetentionHoldEnabled.Name = "checkBoxRetentionHoldEnabled";
            this.checkBoxRetentionHoldEnabled.Size = new System.Drawing.Size(239, 17);
            this.checkBoxRetentionHoldEnabled.TabIndex = 3;
            this.checkBoxRetentionHoldEnabled.Text = "Enable &retention hold for items in this mailbox:";
            this.checkBoxRetentionHoldEnabled.UseVisualStyleBackColor = true;
            this.checkBoxRetentionHoldEnabled.CheckedChanged += new System.EventHandler(this.CheckBoxRetentionHoldEnabledCheckedChanged);
            // 
            // checkBoxStartDate
            // 
            this.checkBoxStartDate.AutoSize = true;
            this.checkBoxStartDate.Enabled = false;
            this.checkBoxStartDate.Location = new System.Drawing.Point(29, 223);
            this.checkBoxStartDate.Name = "checkBoxStartDate";
            this.checkBoxStartDate.Size = new System.Drawing.Size(75, 17);
            this.checkBoxStartDate.TabIndex = 4;
            this.checkBoxStartDate.Text = "S&tart date:";
            this.checkBoxStartDate.UseVisualStyleBackColor = true;
            this.checkBoxStartDate.CheckedChanged += new System.EventHandler(this.CheckBoxStartDateCheckedChanged);
            // 
            // buttonManagedFoldersBrowse
            // 
            this.buttonManagedFoldersBrowse.Enabled = false;
            this.buttonManagedFoldersBrowse.Location = new System.Drawing.Point(295, 143);
            this.buttonManagedFoldersBrowse.Name = "buttonManagedFoldersBrowse";
            this.buttonManagedFoldersBrowse.Size = new System.Drawing.Size(83, 22);
            this.buttonManagedFoldersBrowse.TabIndex = 1;
            this.buttonManagedFoldersBrowse.Text = "&Browse...";
            this.buttonManagedFoldersBrowse.UseVisualStyleBackColor = true;
            this.buttonManagedFoldersBrowse.Click += new System.EventHandler(this.ButtonManagedFoldersBrowseClick);
            // 
            // labelManagedFoldersPolicy
            // 
            this.labelManagedFoldersPolicy.AutoEllipsis = true;
            this.labelManagedFoldersPolicy.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelManagedFoldersPolicy.Enabled = false;
            this.labelManagedFoldersPolicy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelManagedFoldersPolicy.Location = new System.Drawing.Point(29, 143);
            this.labelManagedFoldersPolicy.Name = "labelManagedFoldersPolicy";
            this.labelManagedFoldersPolicy.Size = new System.Drawing.Size(258, 22);
            this.labelManagedFoldersPolicy.TabIndex = 2;
            // 
            // checkBoxManagedFolders
            // 
            this.checkBoxManagedFolders.AutoSize = true;
            this.checkBoxManagedFolders.Location = new System.Drawing.Point(9, 121);
            this.checkBoxManagedFolders.Name = "checkBoxManagedFolders";
            this.checkBoxManagedFolders.Size = new System.Drawing.Size(176, 17);
            this.checkBoxManagedFolders.TabIndex = 0;
            this.checkBoxManagedFolders.Text = "Managed &Folder Mailbox Policy:";
            this.checkBoxManagedFolders.UseVisualStyleBackColor = true;
            this.checkBoxManagedFolders.CheckedChanged += new System.EventHandler(this.CheckBoxManagedFoldersCheckedChanged);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelTitle.Location = new System.Drawing.Point(6, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(222, 15);
            this.labelTitle.TabIndex = 2;
            this.labelTitle.Text = "Messaging Records Management";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 9;
            // 
            // PropertySheetMRM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.buttonRetentionBrowse);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.labelRetentionPolicy);
            this.Controls.Add(this.checkBoxRetentionPolicy);
            this.Controls.Add(this.dateTimePickerEndDate);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.dateTimePickerStartDate);
            this.Controls.Add(this.checkBoxManagedFolders);
            this.Controls.Add(this.checkBoxEndDate);
            this.Controls.Add(this.labelManagedFoldersPolicy);
            this.Controls.Add(this.checkBoxStartDate);
            this.Controls.Add(this.buttonManagedFoldersBrowse);
            this.Controls.Add(this.checkBoxRetentionHoldEnabled);
            this.Name = "PropertySheetMRM";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button buttonRetentionBrowse;
        private System.Windows.Forms.Label labelRetentionPolicy;
        private System.Windows.Forms.CheckBox checkBoxRetentionPolicy;
        private System.Windows.Forms.DateTimePicker dateTimePickerEndDate;
        private System.Windows.Forms.DateTimePicker dateTimePickerStartDate;
        private System.Windows.Forms.CheckBox checkBoxEndDate;
        private System.Windows.Forms.CheckBox checkBoxRetentionHoldEnabled;
        private System.Windows.Forms.CheckBox checkBoxStartDate;
        private System.Windows.Forms.Button buttonManagedFoldersBrowse;
        private System.Windows.Forms.Label labelManagedFoldersPolicy;
        private System.Windows.Forms.CheckBox checkBoxManagedFolders;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label horizontalLine1;
    }
}
