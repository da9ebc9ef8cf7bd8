namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    partial class PropertySheetGeneral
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.labelTitle = new System.Windows.Forms.Label();
            this.checkBoxCalendarRepair = new System.Windows.Forms.CheckBox();
            this.labelRecipientTypeValue = new System.Windows.Forms.Label();
            this.labelRecipientType = new System.Windows.Forms.Label();
            this.checkBoxSimpleDisplayName = new System.Windows.Forms.CheckBox();
            this.textBoxSimpleDisplayName = new System.Windows.Forms.TextBox();
            this.labelSimpleDisplayName = new System.Windows.Forms.Label();
            this.checkBoxAlias = new System.Windows.Forms.CheckBox();
            this.textBoxAliasValue = new System.Windows.Forms.TextBox();
            this.checkBoxGAL = new System.Windows.Forms.CheckBox();
            this.labelWait = new System.Windows.Forms.Label();
            this.labelSize = new System.Windows.Forms.Label();
            this.labelServer = new System.Windows.Forms.Label();
            this.labelAlias = new System.Windows.Forms.Label();
            this.labelSizeValue = new System.Windows.Forms.Label();
            this.labelDatabaseValue = new System.Windows.Forms.Label();
            this.labelServerValue = new System.Windows.Forms.Label();
            this.labelTotalItems = new System.Windows.Forms.Label();
            this.labelLastLogonValue = new System.Windows.Forms.Label();
            this.labelDatabase = new System.Windows.Forms.Label();
            this.labelTotalItemsValue = new System.Windows.Forms.Label();
            this.labelLastLogon = new System.Windows.Forms.Label();
            this.horizontalLine1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelTitle.Location = new System.Drawing.Point(6, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(202, 15);
            this.labelTitle.TabIndex = 4;
            this.labelTitle.Text = "Exchange General Information";
            // 
            // checkBoxCalendarRepair
            // 
            this.checkBoxCalendarRepair.Location = new System.Drawing.Point(9, 321);
            this.checkBoxCalendarRepair.Name = "checkBoxCalendarRepair";
            this.checkBoxCalendarRepair.Size = new System.Drawing.Size(169, 17);
            this.checkBoxCalendarRepair.TabIndex = 21;
            this.checkBoxCalendarRepair.Text = "Calendar Repair Disabled";
            this.checkBoxCalendarRepair.UseVisualStyleBackColor = true;
            this.checkBoxCalendarRepair.CheckedChanged += new System.EventHandler(this.CheckBoxCalendarCheckedChanged);
            // 
            // labelRecipientTypeValue
            // 
            this.labelRecipientTypeValue.AutoSize = true;
            this.labelRecipientTypeValue.Location = new System.Drawing.Point(130, 51);
            this.labelRecipientTypeValue.Name = "labelRecipientTypeValue";
            this.labelRecipientTypeValue.Size = new System.Drawing.Size(27, 13);
            this.labelRecipientTypeValue.TabIndex = 1;
            this.labelRecipientTypeValue.Text = "N/A";
            // 
            // labelRecipientType
            // 
            this.labelRecipientType.AutoSize = true;
            this.labelRecipientType.Location = new System.Drawing.Point(6, 51);
            this.labelRecipientType.Name = "labelRecipientType";
            this.labelRecipientType.Size = new System.Drawing.Size(82, 13);
            this.labelRecipientType.TabIndex = 0;
            this.labelRecipientType.Text = "Recipient Type:";
            // 
            // checkBoxSimpleDisplayName
            // 
            this.checkBoxSimpleDisplayName.AutoSize = true;
            this.checkBoxSimpleDisplayName.Location = new System.Drawing.Point(363, 231);
            this.checkBoxSimpleDisplayName.Name = "checkBoxSimpleDisplayName";
            this.checkBoxSimpleDisplayName.Size = new System.Drawing.Size(15, 14);
            this.checkBoxSimpleDisplayName.TabIndex = 14;
            this.checkBoxSimpleDisplayName.UseVisualStyleBackColor = true;
            this.checkBoxSimpleDisplayName.CheckedChanged += new System.EventHandler(this.CheckBoxSimpleDisplayNameCheckedChanged);
            // 
            // textBoxSimpleDisplayName
            // 
            this.textBoxSimpleDisplayName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxSimpleDisplayName.Enabled = false;
            this.textBoxSimpleDisplayName.Location = new System.Drawing.Point(133, 229);
            this.textBoxSimpleDisplayName.MaxLength = 255;
            this.textBoxSimpleDisplayName.Name = "textBoxSimpleDisplayName";
            this.textBoxSimpleDisplayName.Size = new System.Drawing.Size(224, 20);
            this.textBoxSimpleDisplayName.TabIndex = 13;
            // 
            // labelSimpleDisplayName
            // 
            this.labelSimpleDisplayName.AutoSize = true;
            this.labelSimpleDisplayName.Location = new System.Drawing.Point(6, 231);
            this.labelSimpleDisplayName.Name = "labelSimpleDisplayName";
            this.labelSimpleDisplayName.Size = new System.Drawing.Size(109, 13);
            this.labelSimpleDisplayName.TabIndex = 12;
            this.labelSimpleDisplayName.Text = "Simple Display Name:";
            // 
            // checkBoxAlias
            // 
            this.checkBoxAlias.AutoSize = true;
            this.checkBoxAlias.Location = new System.Drawing.Point(363, 261);
            this.checkBoxAlias.Name = "checkBoxAlias";
            this.checkBoxAlias.Size = new System.Drawing.Size(15, 14);
            this.checkBoxAlias.TabIndex = 17;
            this.checkBoxAlias.UseVisualStyleBackColor = true;
            this.checkBoxAlias.CheckedChanged += new System.EventHandler(this.CheckBoxAliasCheckedChanged);
            // 
            // textBoxAliasValue
            // 
            this.textBoxAliasValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxAliasValue.Enabled = false;
            this.textBoxAliasValue.Location = new System.Drawing.Point(133, 259);
            this.textBoxAliasValue.MaxLength = 255;
            this.textBoxAliasValue.Name = "textBoxAliasValue";
            this.textBoxAliasValue.Size = new System.Drawing.Size(224, 20);
            this.textBoxAliasValue.TabIndex = 16;
            this.textBoxAliasValue.TextChanged += new System.EventHandler(this.TextBoxAliasValueTextChanged);
            // 
            // checkBoxGAL
            // 
            this.checkBoxGAL.Location = new System.Drawing.Point(9, 291);
            this.checkBoxGAL.Name = "checkBoxGAL";
            this.checkBoxGAL.Size = new System.Drawing.Size(169, 17);
            this.checkBoxGAL.TabIndex = 18;
            this.checkBoxGAL.Text = "Hidden from Address Lists";
            this.checkBoxGAL.UseVisualStyleBackColor = true;
            this.checkBoxGAL.CheckedChanged += new System.EventHandler(this.CheckBoxGalCheckedChanged);
            // 
            // labelWait
            // 
            this.labelWait.AutoSize = true;
            this.labelWait.Location = new System.Drawing.Point(6, 373);
            this.labelWait.Name = "labelWait";
            this.labelWait.Size = new System.Drawing.Size(216, 13);
            this.labelWait.TabIndex = 19;
            this.labelWait.Text = "Retreiving mailbox information, Please wait...";
            this.labelWait.Visible = false;
            // 
            // labelSize
            // 
            this.labelSize.AutoSize = true;
            this.labelSize.Location = new System.Drawing.Point(6, 141);
            this.labelSize.Name = "labelSize";
            this.labelSize.Size = new System.Drawing.Size(30, 13);
            this.labelSize.TabIndex = 6;
            this.labelSize.Text = "Size:";
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new System.Drawing.Point(6, 171);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(92, 13);
            this.labelServer.TabIndex = 8;
            this.labelServer.Text = "Exchange Server:";
            // 
            // labelAlias
            // 
            this.labelAlias.AutoSize = true;
            this.labelAlias.Location = new System.Drawing.Point(6, 261);
            this.labelAlias.Name = "labelAlias";
            this.labelAlias.Size = new System.Drawing.Size(83, 13);
            this.labelAlias.TabIndex = 15;
            this.labelAlias.Text = "Exchange Alias:";
            // 
            // labelSizeValue
            // 
            this.labelSizeValue.AutoSize = true;
            this.labelSizeValue.Location = new System.Drawing.Point(130, 141);
            this.labelSizeValue.Name = "labelSizeValue";
            this.labelSizeValue.Size = new System.Drawing.Size(27, 13);
            this.labelSizeValue.TabIndex = 7;
            this.labelSizeValue.Text = "N/A";
            // 
            // labelDatabaseValue
            // 
            this.labelDatabaseValue.AutoSize = true;
            this.labelDatabaseValue.Location = new System.Drawing.Point(130, 201);
            this.labelDatabaseValue.Name = "labelDatabaseValue";
            this.labelDatabaseValue.Size = new System.Drawing.Size(27, 13);
            this.labelDatabaseValue.TabIndex = 11;
            this.labelDatabaseValue.Text = "N/A";
            // 
            // labelServerValue
            // 
            this.labelServerValue.AutoSize = true;
            this.labelServerValue.Location = new System.Drawing.Point(130, 171);
            this.labelServerValue.Name = "labelServerValue";
            this.labelServerValue.Size = new System.Drawing.Size(27, 13);
            this.labelServerValue.TabIndex = 9;
            this.labelServerValue.Text = "N/A";
            // 
            // labelTotalItems
            // 
            this.labelTotalItems.AutoSize = true;
            this.labelTotalItems.Location = new System.Drawing.Point(6, 111);
            this.labelTotalItems.Name = "labelTotalItems";
            this.labelTotalItems.Size = new System.Drawing.Size(62, 13);
            this.labelTotalItems.TabIndex = 4;
            this.labelTotalItems.Text = "Total Items:";
            // 
            // labelLastLogonValue
            // 
            this.labelLastLogonValue.AutoSize = true;
            this.labelLastLogonValue.Location = new System.Drawing.Point(130, 81);
            this.labelLastLogonValue.Name = "labelLastLogonValue";
            this.labelLastLogonValue.Size = new System.Drawing.Size(27, 13);
            this.labelLastLogonValue.TabIndex = 3;
            this.labelLastLogonValue.Text = "N/A";
            // 
            // labelDatabase
            // 
            this.labelDatabase.AutoSize = true;
            this.labelDatabase.Location = new System.Drawing.Point(6, 201);
            this.labelDatabase.Name = "labelDatabase";
            this.labelDatabase.Size = new System.Drawing.Size(95, 13);
            this.labelDatabase.TabIndex = 10;
            this.labelDatabase.Text = "Mailbox Database:";
            // 
            // labelTotalItemsValue
            // 
            this.labelTotalItemsValue.AutoSize = true;
            this.labelTotalItemsValue.Location = new System.Drawing.Point(130, 111);
            this.labelTotalItemsValue.Name = "labelTotalItemsValue";
            this.labelTotalItemsValue.Size = new System.Drawing.Size(27, 13);
            this.labelTotalItemsValue.TabIndex = 5;
            this.labelTotalItemsValue.Text = "N/A";
            // 
            // labelLastLogon
            // 
            this.labelLastLogon.AutoSize = true;
            this.labelLastLogon.Location = new System.Drawing.Point(6, 81);
            this.labelLastLogon.Name = "labelLastLogon";
            this.labelLastLogon.Size = new System.Drawing.Size(101, 13);
            this.labelLastLogon.TabIndex = 2;
            this.labelLastLogon.Text = "Last Logged On By:";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 14;
            // 
            // PropertySheetGeneral
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.checkBoxCalendarRepair);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.labelRecipientTypeValue);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelRecipientType);
            this.Controls.Add(this.checkBoxSimpleDisplayName);
            this.Controls.Add(this.textBoxSimpleDisplayName);
            this.Controls.Add(this.labelLastLogon);
            this.Controls.Add(this.labelSimpleDisplayName);
            this.Controls.Add(this.labelTotalItemsValue);
            this.Controls.Add(this.checkBoxAlias);
            this.Controls.Add(this.labelDatabase);
            this.Controls.Add(this.textBoxAliasValue);
            this.Controls.Add(this.labelLastLogonValue);
            this.Controls.Add(this.checkBoxGAL);
            this.Controls.Add(this.labelTotalItems);
            this.Controls.Add(this.labelWait);
            this.Controls.Add(this.labelServerValue);
            this.Controls.Add(this.labelSize);
            this.Controls.Add(this.labelDatabaseValue);
            this.Controls.Add(this.labelServer);
            this.Controls.Add(this.labelSizeValue);
            this.Controls.Add(this.labelAlias);
            this.Name = "PropertySheetGeneral";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.CheckBox checkBoxCalendarRepair;
        private System.Windows.Forms.Label labelRecipientTypeValue;
        private System.Windows.Forms.Label labelRecipientType;
        private System.Windows.Forms.CheckBox checkBoxSimpleDisplayName;
        private System.Windows.Forms.TextBox textBoxSimpleDisplayName;
        private System.Windows.Forms.Label labelSimpleDisplayName;
        private System.Windows.Forms.CheckBox checkBoxAlias;
        private System.Windows.Forms.TextBox textBoxAliasValue;
        private System.Windows.Forms.CheckBox checkBoxGAL;
        private System.Windows.Forms.Label labelWait;
        private System.Windows.Forms.Label labelSize;
        private System.Windows.Forms.Label labelServer;
        private System.Windows.Forms.Label labelAlias;
        private System.Windows.Forms.Label labelSizeValue;
        private System.Windows.Forms.Label labelDatabaseValue;
        private System.Windows.Forms.Label labelServerValue;
        private System.Windows.Forms.Label labelTotalItems;
        private System.Windows.Forms.Label labelLastLogonValue;
        private System.Windows.Forms.Label labelDatabase;
        private System.Windows.Forms.Label labelTotalItemsValue;
        private System.Windows.Forms.Label labelLastLogon;
        private System.Windows.Forms.Label horizontalLine1;
    }
}
