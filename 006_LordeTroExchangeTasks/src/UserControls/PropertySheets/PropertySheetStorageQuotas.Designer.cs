namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    partial class PropertySheetStorageQuotas
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode dans l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertySheetStorageQuotas));
            this.labelTitle = new System.Windows.Forms.Label();
            this.maskedTextBoxSend = new LordeTro.Forms.UserControls.NumericTextBox();
            this.maskedTextBoxSendReceive = new LordeTro.Forms.UserControls.NumericTextBox();
            this.maskedTextBoxDeletedWarning = new LordeTro.Forms.UserControls.NumericTextBox();
            this.maskedTextBoxDeletedStore = new LordeTro.Forms.UserControls.NumericTextBox();
            this.maskedTextBoxWarning = new LordeTro.Forms.UserControls.NumericTextBox();
            this.pictureBoxDeletedWarning = new System.Windows.Forms.PictureBox();
            this.pictureBoxDeletedStore = new System.Windows.Forms.PictureBox();
            this.comboBoxDeletedStore = new System.Windows.Forms.ComboBox();
            this.comboBoxDeletedWarning = new System.Windows.Forms.ComboBox();
            this.checkBoxDeletedStore = new System.Windows.Forms.CheckBox();
            this.checkBoxDeletedWarning = new System.Windows.Forms.CheckBox();
            this.labelDeletedSubTitle = new System.Windows.Forms.Label();
            this.pictureBoxRules = new System.Windows.Forms.PictureBox();
            this.labelRules = new System.Windows.Forms.Label();
            this.maskedTextBoxRules = new System.Windows.Forms.MaskedTextBox();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.pictureBoxRetention = new System.Windows.Forms.PictureBox();
            this.pictureBoxSendReceive = new System.Windows.Forms.PictureBox();
            this.pictureBoxSend = new System.Windows.Forms.PictureBox();
            this.comboBoxRetention = new System.Windows.Forms.ComboBox();
            this.comboBoxSendReceive = new System.Windows.Forms.ComboBox();
            this.comboBoxSend = new System.Windows.Forms.ComboBox();
            this.comboBoxWarning = new System.Windows.Forms.ComboBox();
            this.labelRetention = new System.Windows.Forms.Label();
            this.checkBoxDefaultsDeleted = new System.Windows.Forms.CheckBox();
            this.maskedTextBoxRetention = new System.Windows.Forms.MaskedTextBox();
            this.checkBoxBackup = new System.Windows.Forms.CheckBox();
            this.checkBoxSendReceive = new System.Windows.Forms.CheckBox();
            this.checkBoxSend = new System.Windows.Forms.CheckBox();
            this.checkBoxWarning = new System.Windows.Forms.CheckBox();
            this.checkBoxDefaultsSize = new System.Windows.Forms.CheckBox();
            this.labelEmailSubTitleSize = new System.Windows.Forms.Label();
            this.horizontalLine1 = new System.Windows.Forms.Label();
            this.groupQuotaConfig = new System.Windows.Forms.GroupBox();
            this.groupBoxDeleted = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeletedWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeletedStore)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRetention)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSendReceive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSend)).BeginInit();
            this.groupQuotaConfig.SuspendLayout();
            this.groupBoxDeleted.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelTitle.Location = new System.Drawing.Point(6, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(287, 15);
            this.labelTitle.TabIndex = 2;
            this.labelTitle.Text = "Mailbox Quotas and Deleted Item Retention";
            // 
            // maskedTextBoxSend
            // 
            this.maskedTextBoxSend.AllowSpace = false;
            this.maskedTextBoxSend.Enabled = false;
            this.maskedTextBoxSend.Location = new System.Drawing.Point(196, 80);
            this.maskedTextBoxSend.MaxLength = 10;
            this.maskedTextBoxSend.Name = "maskedTextBoxSend";
            this.maskedTextBoxSend.Size = new System.Drawing.Size(67, 20);
            this.maskedTextBoxSend.TabIndex = 8;
            this.maskedTextBoxSend.TextChanged += new System.EventHandler(this.ControlsAllSomethingChanged);
            // 
            // maskedTextBoxSendReceive
            // 
            this.maskedTextBoxSendReceive.AllowSpace = false;
            this.maskedTextBoxSendReceive.Enabled = false;
            this.maskedTextBoxSendReceive.Location = new System.Drawing.Point(196, 103);
            this.maskedTextBoxSendReceive.MaxLength = 10;
            this.maskedTextBoxSendReceive.Name = "maskedTextBoxSendReceive";
            this.maskedTextBoxSendReceive.Size = new System.Drawing.Size(67, 20);
            this.maskedTextBoxSendReceive.TabIndex = 11;
            this.maskedTextBoxSendReceive.TextChanged += new System.EventHandler(this.ControlsAllSomethingChanged);
            // 
            // maskedTextBoxDeletedWarning
            // 
            this.maskedTextBoxDeletedWarning.AllowSpace = false;
            this.maskedTextBoxDeletedWarning.Enabled = false;
            this.maskedTextBoxDeletedWarning.Location = new System.Drawing.Point(208, 101);
            this.maskedTextBoxDeletedWarning.MaxLength = 10;
            this.maskedTextBoxDeletedWarning.Name = "maskedTextBoxDeletedWarning";
            this.maskedTextBoxDeletedWarning.Size = new System.Drawing.Size(55, 20);
            this.maskedTextBoxDeletedWarning.TabIndex = 24;
            this.maskedTextBoxDeletedWarning.TextChanged += new System.EventHandler(this.ControlsAllSomethingChanged);
            // 
            // maskedTextBoxDeletedStore
            // 
            this.maskedTextBoxDeletedStore.AllowSpace = false;
            this.maskedTextBoxDeletedStore.Enabled = false;
            this.maskedTextBoxDeletedStore.Location = new System.Drawing.Point(208, 124);
            this.maskedTextBoxDeletedStore.MaxLength = 10;
            this.maskedTextBoxDeletedStore.Name = "maskedTextBoxDeletedStore";
            this.maskedTextBoxDeletedStore.Size = new System.Drawing.Size(55, 20);
            this.maskedTextBoxDeletedStore.TabIndex = 27;
            this.maskedTextBoxDeletedStore.TextChanged += new System.EventHandler(this.ControlsAllSomethingChanged);
            // 
            // maskedTextBoxWarning
            // 
            this.maskedTextBoxWarning.AllowSpace = false;
            this.maskedTextBoxWarning.Enabled = false;
            this.maskedTextBoxWarning.Location = new System.Drawing.Point(196, 58);
            this.maskedTextBoxWarning.MaxLength = 10;
            this.maskedTextBoxWarning.Name = "maskedTextBoxWarning";
            this.maskedTextBoxWarning.Size = new System.Drawing.Size(67, 20);
            this.maskedTextBoxWarning.TabIndex = 5;
            this.maskedTextBoxWarning.TextChanged += new System.EventHandler(this.ControlsAllSomethingChanged);
            // 
            // pictureBoxDeletedWarning
            // 
            this.pictureBoxDeletedWarning.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxDeletedWarning.Image")));
            this.pictureBoxDeletedWarning.Location = new System.Drawing.Point(247, 104);
            this.pictureBoxDeletedWarning.Name = "pictureBoxDeletedWarning";
            this.pictureBoxDeletedWarning.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxDeletedWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxDeletedWarning.TabIndex = 36;
            this.pictureBoxDeletedWarning.TabStop = false;
            this.pictureBoxDeletedWarning.Tag = "Required";
            this.pictureBoxDeletedWarning.Visible = false;
            // 
            // pictureBoxDeletedStore
            // 
            this.pictureBoxDeletedStore.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxDeletedStore.Image")));
            this.pictureBoxDeletedStore.Location = new System.Drawing.Point(247, 126);
            this.pictureBoxDeletedStore.Name = "pictureBoxDeletedStore";
            this.pictureBoxDeletedStore.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxDeletedStore.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxDeletedStore.TabIndex = 35;
            this.pictureBoxDeletedStore.TabStop = false;
            this.pictureBoxDeletedStore.Tag = "Required";
            this.pictureBoxDeletedStore.Visible = false;
            // 
            // comboBoxDeletedStore
            // 
            this.comboBoxDeletedStore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDeletedStore.Enabled = false;
            this.comboBoxDeletedStore.FormattingEnabled = true;
            this.comboBoxDeletedStore.Items.AddRange(new object[] {
            "KB",
            "MB",
            "GB"});
            this.comboBoxDeletedStore.Location = new System.Drawing.Point(269, 124);
            this.comboBoxDeletedStore.Name = "comboBoxDeletedStore";
            this.comboBoxDeletedStore.Size = new System.Drawing.Size(94, 21);
            this.comboBoxDeletedStore.TabIndex = 28;
            this.comboBoxDeletedStore.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            // 
            // comboBoxDeletedWarning
            // 
            this.comboBoxDeletedWarning.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDeletedWarning.Enabled = false;
            this.comboBoxDeletedWarning.FormattingEnabled = true;
            this.comboBoxDeletedWarning.Items.AddRange(new object[] {
            "KB",
            "MB",
            "GB"});
            this.comboBoxDeletedWarning.Location = new System.Drawing.Point(269, 101);
            this.comboBoxDeletedWarning.Name = "comboBoxDeletedWarning";
            this.comboBoxDeletedWarning.Size = new System.Drawing.Size(94, 21);
            this.comboBoxDeletedWarning.TabIndex = 25;
            this.comboBoxDeletedWarning.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            // 
            // checkBoxDeletedStore
            // 
            this.checkBoxDeletedStore.AutoSize = true;
            this.checkBoxDeletedStore.Enabled = false;
            this.checkBoxDeletedStore.Location = new System.Drawing.Point(29, 126);
            this.checkBoxDeletedStore.Name = "checkBoxDeletedStore";
            this.checkBoxDeletedStore.Size = new System.Drawing.Size(102, 17);
            this.checkBoxDeletedStore.TabIndex = 26;
            this.checkBoxDeletedStore.Text = "&Prohibit send at:";
            this.checkBoxDeletedStore.UseVisualStyleBackColor = true;
            this.checkBoxDeletedStore.CheckedChanged += new System.EventHandler(this.CheckBoxDeletedStoreCheckedChanged);
            // 
            // checkBoxDeletedWarning
            // 
            this.checkBoxDeletedWarning.AutoSize = true;
            this.checkBoxDeletedWarning.Enabled = false;
            this.checkBoxDeletedWarning.Location = new System.Drawing.Point(29, 103);
            this.checkBoxDeletedWarning.Name = "checkBoxDeletedWarning";
            this.checkBoxDeletedWarning.Size = new System.Drawing.Size(106, 17);
            this.checkBoxDeletedWarning.TabIndex = 23;
            this.checkBoxDeletedWarning.Text = "Issue &warning at:";
            this.checkBoxDeletedWarning.UseVisualStyleBackColor = true;
            this.checkBoxDeletedWarning.CheckedChanged += new System.EventHandler(this.CheckBoxDeletedWarningCheckedChanged);
            // 
            // labelDeletedSubTitle
            // 
            this.labelDeletedSubTitle.AutoSize = true;
            this.labelDeletedSubTitle.Location = new System.Drawing.Point(3, 81);
            this.labelDeletedSubTitle.Name = "labelDeletedSubTitle";
            this.labelDeletedSubTitle.Size = new System.Drawing.Size(332, 13);
            this.labelDeletedSubTitle.TabIndex = 22;
            this.labelDeletedSubTitle.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelDeletedSubTitle.Text = "When the deleted items retention size exceeds the indicated amount:";
            // 
            // pictureBoxRules
            // 
            this.pictureBoxRules.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRules.Image")));
            this.pictureBoxRules.Location = new System.Drawing.Point(347, 149);
            this.pictureBoxRules.Name = "pictureBoxRules";
            this.pictureBoxRules.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxRules.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxRules.TabIndex = 27;
            this.pictureBoxRules.TabStop = false;
            this.pictureBoxRules.Tag = "Required";
            this.pictureBoxRules.Visible = false;
            // 
            // labelRules
            // 
            this.labelRules.Location = new System.Drawing.Point(3, 130);
            this.labelRules.Name = "labelRules";
            this.labelRules.Size = new System.Drawing.Size(342, 13);
            this.labelRules.TabIndex = 13;
            this.labelRules.Text = "Server-Side Rules Quota in KB (Between 32KB and 256KB):";
            // 
            // maskedTextBoxRules
            // 
            this.maskedTextBoxRules.AsciiOnly = true;
            this.maskedTextBoxRules.BeepOnError = true;
            this.maskedTextBoxRules.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.maskedTextBoxRules.HidePromptOnLeave = true;
            this.maskedTextBoxRules.Location = new System.Drawing.Point(269, 146);
            this.maskedTextBoxRules.Mask = "000";
            this.maskedTextBoxRules.Name = "maskedTextBoxRules";
            this.maskedTextBoxRules.RejectInputOnFirstFailure = true;
            this.maskedTextBoxRules.Size = new System.Drawing.Size(94, 20);
            this.maskedTextBoxRules.TabIndex = 14;
            this.maskedTextBoxRules.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.maskedTextBoxRules.Text = "64";
            this.maskedTextBoxRules.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.maskedTextBoxRules.ValidatingType = typeof(int);
            this.maskedTextBoxRules.TextChanged += new System.EventHandler(this.MaskedTextBoxRulesTextChanged);
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxWarning.Image")));
            this.pictureBoxWarning.Location = new System.Drawing.Point(247, 62);
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxWarning.TabIndex = 21;
            this.pictureBoxWarning.TabStop = false;
            this.pictureBoxWarning.Tag = "Required";
            this.pictureBoxWarning.Visible = false;
            // 
            // pictureBoxRetention
            // 
            this.pictureBoxRetention.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRetention.Image")));
            this.pictureBoxRetention.Location = new System.Drawing.Point(247, 41);
            this.pictureBoxRetention.Name = "pictureBoxRetention";
            this.pictureBoxRetention.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxRetention.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxRetention.TabIndex = 22;
            this.pictureBoxRetention.TabStop = false;
            this.pictureBoxRetention.Tag = "Required";
            this.pictureBoxRetention.Visible = false;
            // 
            // pictureBoxSendReceive
            // 
            this.pictureBoxSendReceive.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSendReceive.Image")));
            this.pictureBoxSendReceive.Location = new System.Drawing.Point(247, 107);
            this.pictureBoxSendReceive.Name = "pictureBoxSendReceive";
            this.pictureBoxSendReceive.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxSendReceive.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxSendReceive.TabIndex = 20;
            this.pictureBoxSendReceive.TabStop = false;
            this.pictureBoxSendReceive.Tag = "Required";
            this.pictureBoxSendReceive.Visible = false;
            // 
            // pictureBoxSend
            // 
            this.pictureBoxSend.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSend.Image")));
            this.pictureBoxSend.Location = new System.Drawing.Point(247, 84);
            this.pictureBoxSend.Name = "pictureBoxSend";
            this.pictureBoxSend.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxSend.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxSend.TabIndex = 18;
            this.pictureBoxSend.TabStop = false;
            this.pictureBoxSend.Tag = "Required";
            this.pictureBoxSend.Visible = false;
            // 
            // comboBoxRetention
            // 
            this.comboBoxRetention.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRetention.Enabled = false;
            this.comboBoxRetention.FormattingEnabled = true;
            this.comboBoxRetention.Items.AddRange(new object[] {
            "Days",
            "Weeks",
            "Months"});
            this.comboBoxRetention.Location = new System.Drawing.Point(269, 38);
            this.comboBoxRetention.Name = "comboBoxRetention";
            this.comboBoxRetention.Size = new System.Drawing.Size(94, 21);
            this.comboBoxRetention.TabIndex = 20;
            this.comboBoxRetention.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            // 
            // comboBoxSendReceive
            // 
            this.comboBoxSendReceive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSendReceive.Enabled = false;
            this.comboBoxSendReceive.FormattingEnabled = true;
            this.comboBoxSendReceive.Items.AddRange(new object[] {
            "KB",
            "MB",
            "GB"});
            this.comboBoxSendReceive.Location = new System.Drawing.Point(269, 103);
            this.comboBoxSendReceive.Name = "comboBoxSendReceive";
            this.comboBoxSendReceive.Size = new System.Drawing.Size(94, 21);
            this.comboBoxSendReceive.TabIndex = 12;
            this.comboBoxSendReceive.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            // 
            // comboBoxSend
            // 
            this.comboBoxSend.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSend.Enabled = false;
            this.comboBoxSend.FormattingEnabled = true;
            this.comboBoxSend.Items.AddRange(new object[] {
            "KB",
            "MB",
            "GB"});
            this.comboBoxSend.Location = new System.Drawing.Point(269, 80);
            this.comboBoxSend.Name = "comboBoxSend";
            this.comboBoxSend.Size = new System.Drawing.Size(94, 21);
            this.comboBoxSend.TabIndex = 9;
            this.comboBoxSend.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            // 
            // comboBoxWarning
            // 
            this.comboBoxWarning.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWarning.Enabled = false;
            this.comboBoxWarning.FormattingEnabled = true;
            this.comboBoxWarning.Items.AddRange(new object[] {
            "KB",
            "MB",
            "GB"});
            this.comboBoxWarning.Location = new System.Drawing.Point(269, 58);
            this.comboBoxWarning.Name = "comboBoxWarning";
            this.comboBoxWarning.Size = new System.Drawing.Size(94, 21);
            this.comboBoxWarning.TabIndex = 6;
            this.comboBoxWarning.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            // 
            // labelRetention
            // 
            this.labelRetention.AutoSize = true;
            this.labelRetention.Enabled = false;
            this.labelRetention.Location = new System.Drawing.Point(26, 41);
            this.labelRetention.Name = "labelRetention";
            this.labelRetention.Size = new System.Drawing.Size(115, 13);
            this.labelRetention.TabIndex = 18;
            this.labelRetention.Text = "Keep deleted items for:";
            // 
            // checkBoxDefaultsDeleted
            // 
            this.checkBoxDefaultsDeleted.AutoSize = true;
            this.checkBoxDefaultsDeleted.Checked = true;
            this.checkBoxDefaultsDeleted.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDefaultsDeleted.Location = new System.Drawing.Point(6, 19);
            this.checkBoxDefaultsDeleted.Name = "checkBoxDefaultsDeleted";
            this.checkBoxDefaultsDeleted.Size = new System.Drawing.Size(170, 17);
            this.checkBoxDefaultsDeleted.TabIndex = 17;
            this.checkBoxDefaultsDeleted.Text = "Use mailbox &database defaults";
            this.checkBoxDefaultsDeleted.UseVisualStyleBackColor = true;
            this.checkBoxDefaultsDeleted.CheckedChanged += new System.EventHandler(this.CheckBoxDefaultsDeletedCheckedChanged);
            // 
            // maskedTextBoxRetention
            // 
            this.maskedTextBoxRetention.AsciiOnly = true;
            this.maskedTextBoxRetention.BeepOnError = true;
            this.maskedTextBoxRetention.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.maskedTextBoxRetention.Enabled = false;
            this.maskedTextBoxRetention.HidePromptOnLeave = true;
            this.maskedTextBoxRetention.Location = new System.Drawing.Point(196, 39);
            this.maskedTextBoxRetention.Mask = "0000000000";
            this.maskedTextBoxRetention.Name = "maskedTextBoxRetention";
            this.maskedTextBoxRetention.RejectInputOnFirstFailure = true;
            this.maskedTextBoxRetention.Size = new System.Drawing.Size(65, 20);
            this.maskedTextBoxRetention.TabIndex = 19;
            this.maskedTextBoxRetention.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.maskedTextBoxRetention.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.maskedTextBoxRetention.ValidatingType = typeof(int);
            this.maskedTextBoxRetention.TextChanged += new System.EventHandler(this.MaskedTextBoxRetentionTextChanged);
            // 
            // checkBoxBackup
            // 
            this.checkBoxBackup.AutoSize = true;
            this.checkBoxBackup.Enabled = false;
            this.checkBoxBackup.Location = new System.Drawing.Point(29, 61);
            this.checkBoxBackup.Name = "checkBoxBackup";
            this.checkBoxBackup.Size = new System.Drawing.Size(275, 17);
            this.checkBoxBackup.TabIndex = 21;
            this.checkBoxBackup.Text = "Delete retained items only after a successful &backup.";
            this.checkBoxBackup.UseVisualStyleBackColor = true;
            this.checkBoxBackup.CheckedChanged += new System.EventHandler(this.ControlsAllSomethingChanged);
            // 
            // checkBoxSendReceive
            // 
            this.checkBoxSendReceive.AutoSize = true;
            this.checkBoxSendReceive.Enabled = false;
            this.checkBoxSendReceive.Location = new System.Drawing.Point(29, 105);
            this.checkBoxSendReceive.Name = "checkBoxSendReceive";
            this.checkBoxSendReceive.Size = new System.Drawing.Size(161, 17);
            this.checkBoxSendReceive.TabIndex = 10;
            this.checkBoxSendReceive.Text = "Prohibit send and &receive at:";
            this.checkBoxSendReceive.UseVisualStyleBackColor = true;
            this.checkBoxSendReceive.CheckedChanged += new System.EventHandler(this.CheckBoxSendReceiveCheckedChanged);
            // 
            // checkBoxSend
            // 
            this.checkBoxSend.AutoSize = true;
            this.checkBoxSend.Enabled = false;
            this.checkBoxSend.Location = new System.Drawing.Point(29, 82);
            this.checkBoxSend.Name = "checkBoxSend";
            this.checkBoxSend.Size = new System.Drawing.Size(102, 17);
            this.checkBoxSend.TabIndex = 7;
            this.checkBoxSend.Text = "&Prohibit send at:";
            this.checkBoxSend.UseVisualStyleBackColor = true;
            this.checkBoxSend.CheckedChanged += new System.EventHandler(this.CheckBoxSendCheckedChanged);
            // 
            // checkBoxWarning
            // 
            this.checkBoxWarning.AutoSize = true;
            this.checkBoxWarning.Enabled = false;
            this.checkBoxWarning.Location = new System.Drawing.Point(29, 60);
            this.checkBoxWarning.Name = "checkBoxWarning";
            this.checkBoxWarning.Size = new System.Drawing.Size(106, 17);
            this.checkBoxWarning.TabIndex = 4;
            this.checkBoxWarning.Text = "Issue &warning at:";
            this.checkBoxWarning.UseVisualStyleBackColor = true;
            this.checkBoxWarning.CheckedChanged += new System.EventHandler(this.CheckBoxWarningCheckedChanged);
            // 
            // checkBoxDefaultsSize
            // 
            this.checkBoxDefaultsSize.AutoSize = true;
            this.checkBoxDefaultsSize.Checked = true;
            this.checkBoxDefaultsSize.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDefaultsSize.Location = new System.Drawing.Point(6, 19);
            this.checkBoxDefaultsSize.Name = "checkBoxDefaultsSize";
            this.checkBoxDefaultsSize.Size = new System.Drawing.Size(170, 17);
            this.checkBoxDefaultsSize.TabIndex = 2;
            this.checkBoxDefaultsSize.Text = "Use &mailbox database defaults";
            this.checkBoxDefaultsSize.UseVisualStyleBackColor = true;
            this.checkBoxDefaultsSize.CheckedChanged += new System.EventHandler(this.CheckBoxDefaultsSizeCheckedChanged);
            // 
            // labelEmailSubTitleSize
            // 
            this.labelEmailSubTitleSize.AutoSize = true;
            this.labelEmailSubTitleSize.Location = new System.Drawing.Point(26, 42);
            this.labelEmailSubTitleSize.Name = "labelEmailSubTitleSize";
            this.labelEmailSubTitleSize.Size = new System.Drawing.Size(261, 13);
            this.labelEmailSubTitleSize.TabIndex = 3;
            this.labelEmailSubTitleSize.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelEmailSubTitleSize.Text = "When the mailbox size exceeds the indicated amount:";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 9;
            // 
            // groupQuotaConfig
            // 
            this.groupQuotaConfig.BackColor = System.Drawing.Color.Transparent;
            this.groupQuotaConfig.Controls.Add(this.pictureBoxSend);
            this.groupQuotaConfig.Controls.Add(this.pictureBoxSendReceive);
            this.groupQuotaConfig.Controls.Add(this.pictureBoxWarning);
            this.groupQuotaConfig.Controls.Add(this.pictureBoxRules);
            this.groupQuotaConfig.Controls.Add(this.maskedTextBoxSend);
            this.groupQuotaConfig.Controls.Add(this.checkBoxDefaultsSize);
            this.groupQuotaConfig.Controls.Add(this.maskedTextBoxSendReceive);
            this.groupQuotaConfig.Controls.Add(this.labelEmailSubTitleSize);
            this.groupQuotaConfig.Controls.Add(this.checkBoxWarning);
            this.groupQuotaConfig.Controls.Add(this.checkBoxSend);
            this.groupQuotaConfig.Controls.Add(this.maskedTextBoxWarning);
            this.groupQuotaConfig.Controls.Add(this.checkBoxSendReceive);
            this.groupQuotaConfig.Controls.Add(this.comboBoxWarning);
            this.groupQuotaConfig.Controls.Add(this.comboBoxSend);
            this.groupQuotaConfig.Controls.Add(this.comboBoxSendReceive);
            this.groupQuotaConfig.Controls.Add(this.maskedTextBoxRules);
            this.groupQuotaConfig.Controls.Add(this.labelRules);
            this.groupQuotaConfig.Location = new System.Drawing.Point(9, 59);
            this.groupQuotaConfig.Name = "groupQuotaConfig";
            this.groupQuotaConfig.Size = new System.Drawing.Size(369, 173);
            this.groupQuotaConfig.TabIndex = 10;
            this.groupQuotaConfig.TabStop = false;
            this.groupQuotaConfig.Text = "Quota configuration";
            // 
            // groupBoxDeleted
            // 
            this.groupBoxDeleted.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxDeleted.Controls.Add(this.pictureBoxDeletedStore);
            this.groupBoxDeleted.Controls.Add(this.pictureBoxDeletedWarning);
            this.groupBoxDeleted.Controls.Add(this.pictureBoxRetention);
            this.groupBoxDeleted.Controls.Add(this.maskedTextBoxDeletedWarning);
            this.groupBoxDeleted.Controls.Add(this.checkBoxDefaultsDeleted);
            this.groupBoxDeleted.Controls.Add(this.maskedTextBoxDeletedStore);
            this.groupBoxDeleted.Controls.Add(this.checkBoxBackup);
            this.groupBoxDeleted.Controls.Add(this.maskedTextBoxRetention);
            this.groupBoxDeleted.Controls.Add(this.labelRetention);
            this.groupBoxDeleted.Controls.Add(this.comboBoxDeletedStore);
            this.groupBoxDeleted.Controls.Add(this.comboBoxRetention);
            this.groupBoxDeleted.Controls.Add(this.comboBoxDeletedWarning);
            this.groupBoxDeleted.Controls.Add(this.checkBoxDeletedStore);
            this.groupBoxDeleted.Controls.Add(this.labelDeletedSubTitle);
            this.groupBoxDeleted.Controls.Add(this.checkBoxDeletedWarning);
            this.groupBoxDeleted.Location = new System.Drawing.Point(9, 238);
            this.groupBoxDeleted.Name = "groupBoxDeleted";
            this.groupBoxDeleted.Size = new System.Drawing.Size(369, 156);
            this.groupBoxDeleted.TabIndex = 11;
            this.groupBoxDeleted.TabStop = false;
            this.groupBoxDeleted.Text = "Deleted item retention";
            // 
            // PropertySheetStorageQuotas
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBoxDeleted);
            this.Controls.Add(this.groupQuotaConfig);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.labelTitle);
            this.Name = "PropertySheetStorageQuotas";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeletedWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeletedStore)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRetention)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSendReceive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSend)).EndInit();
            this.groupQuotaConfig.ResumeLayout(false);
            this.groupQuotaConfig.PerformLayout();
            this.groupBoxDeleted.ResumeLayout(false);
            this.groupBoxDeleted.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.PictureBox pictureBoxDeletedWarning;
        private System.Windows.Forms.PictureBox pictureBoxDeletedStore;
        private System.Windows.Forms.ComboBox comboBoxDeletedStore;
        private System.Windows.Forms.ComboBox comboBoxDeletedWarning;
        private System.Windows.Forms.CheckBox checkBoxDeletedStore;
        private System.Windows.Forms.CheckBox checkBoxDeletedWarning;
        private System.Windows.Forms.Label labelDeletedSubTitle;
        private System.Windows.Forms.PictureBox pictureBoxRules;
        private System.Windows.Forms.Label labelRules;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxRules;
        private System.Windows.Forms.PictureBox pictureBoxWarning;
        private System.Windows.Forms.PictureBox pictureBoxRetention;
        private System.Windows.Forms.PictureBox pictureBoxSendReceive;
        private System.Windows.Forms.PictureBox pictureBoxSend;
        private System.Windows.Forms.ComboBox comboBoxRetention;
        private System.Windows.Forms.ComboBox comboBoxSendReceive;
        private System.Windows.Forms.ComboBox comboBoxSend;
        private System.Windows.Forms.ComboBox comboBoxWarning;
        private System.Windows.Forms.Label labelRetention;
        private System.Windows.Forms.CheckBox checkBoxDefaultsDeleted;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxRetention;
        private System.Windows.Forms.CheckBox checkBoxBackup;
        private System.Windows.Forms.CheckBox checkBoxSendReceive;
        private System.Windows.Forms.CheckBox checkBoxSend;
        private System.Windows.Forms.CheckBox checkBoxWarning;
        private System.Windows.Forms.CheckBox checkBoxDefaultsSize;
        private System.Windows.Forms.Label labelEmailSubTitleSize;
        private LordeTro.Forms.UserControls.NumericTextBox maskedTextBoxWarning;
        private LordeTro.Forms.UserControls.NumericTextBox maskedTextBoxSend;
        private LordeTro.Forms.UserControls.NumericTextBox maskedTextBoxSendReceive;
        private LordeTro.Forms.UserControls.NumericTextBox maskedTextBoxDeletedWarning;
        private LordeTro.Forms.UserControls.NumericTextBox maskedTextBoxDeletedStore;
        private System.Windows.Forms.Label horizontalLine1;
        private System.Windows.Forms.GroupBox groupQuotaConfig;
        private System.Windows.Forms.GroupBox groupBoxDeleted;
    }
}
