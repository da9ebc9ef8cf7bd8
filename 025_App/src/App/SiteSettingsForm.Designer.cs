using LordeTro.Forms.UserControls.DataGridViewNumericUpDown;

namespace App
{
	partial class SiteSettingsForm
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			this._bottomPanel = new System.Windows.Forms.Panel();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._mainPanel = new System.Windows.Forms.Panel();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._siteTableTabPage = new System.Windows.Forms.TabPage();
			this._siteUnloadedImage = new System.Windows.Forms.PictureBox();
			this._siteDataGridView = new System.Windows.Forms.DataGridView();
			this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._buttonPanel = new System.Windows.Forms.Panel();
			this._deleteButton = new System.Windows.Forms.Button();
			this._modifyButton = new System.Windows.Forms.Button();
			this._addButton = new System.Windows.Forms.Button();
			this._advancedTabPage = new System.Windows.Forms.TabPage();
			this._analyticsGroupBox = new System.Windows.Forms.GroupBox();
			this._fetchIntervalNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this._daysBackNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this._fetchIntervalLabel = new System.Windows.Forms.Label();
			this._daysBackLabel = new System.Windows.Forms.Label();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._configsColumn = new System.Windows.Forms.DataGridViewImageColumn();
			this._applicationIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._emailAddressesColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._siteTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._applicationNumericUpDown = new LordeTro.Forms.UserControls.DataGridViewNumericUpDown.DataGridViewNumericUpDownColumn();
			this._siteStatusColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._statusImageColumn0 = new System.Windows.Forms.DataGridViewImageColumn();
			this._siteIdColumn0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._siteCreatedTimeColumn0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._isMainColumn0 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this._siteApplicationIdColumn0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._applicationIdColumn0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._bottomPanel.SuspendLayout();
			this._mainPanel.SuspendLayout();
			this._tabControl.SuspendLayout();
			this._siteTableTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._siteUnloadedImage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._siteDataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
			this._buttonPanel.SuspendLayout();
			this._advancedTabPage.SuspendLayout();
			this._analyticsGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._fetchIntervalNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._daysBackNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// _bottomPanel
			// 
			this._bottomPanel.Controls.Add(this._cancelButton);
			this._bottomPanel.Controls.Add(this._okButton);
			this._bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._bottomPanel.Location = new System.Drawing.Point(0, 539);
			this._bottomPanel.Name = "_bottomPanel";
			this._bottomPanel.Size = new System.Drawing.Size(789, 59);
			this._bottomPanel.TabIndex = 1;
			// 
			// _cancelButton
			// 
			this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Location = new System.Drawing.Point(476, 15);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 28);
			this._cancelButton.TabIndex = 0;
			this._cancelButton.Text = "取消";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._okButton.Location = new System.Drawing.Point(595, 15);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(75, 28);
			this._okButton.TabIndex = 0;
			this._okButton.Text = "确定";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _mainPanel
			// 
			this._mainPanel.Controls.Add(this._tabControl);
			this._mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._mainPanel.Location = new System.Drawing.Point(0, 0);
			this._mainPanel.Name = "_mainPanel";
			this._mainPanel.Padding = new System.Windows.Forms.Padding(6, 6, 6, 0);
			this._mainPanel.Size = new System.Drawing.Size(789, 539);
			this._mainPanel.TabIndex = 0;
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._siteTableTabPage);
			this._tabControl.Controls.Add(this._advancedTabPage);
			this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tabControl.Location = new System.Drawing.Point(6, 6);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._tabControl.Size = new System.Drawing.Size(777, 533);
			this._tabControl.TabIndex = 0;
			// 
			// _siteTableTabPage
			// 
			this._siteTableTabPage.Controls.Add(this._siteUnloadedImage);
			this._siteTableTabPage.Controls.Add(this._siteDataGridView);
			this._siteTableTabPage.Controls.Add(this._buttonPanel);
			this._siteTableTabPage.Location = new System.Drawing.Point(4, 22);
			this._siteTableTabPage.Name = "_siteTableTabPage";
			this._siteTableTabPage.Padding = new System.Windows.Forms.Padding(3);
			this._siteTableTabPage.Size = new System.Drawing.Size(769, 507);
			this._siteTableTabPage.TabIndex = 0;
			this._siteTableTabPage.Text = "站点基本信息";
			this._siteTableTabPage.UseVisualStyleBackColor = true;
			// 
			// _siteUnloadedImage
			// 
			this._siteUnloadedImage.Image = global::LordeTro.XtraBanner.MMC.Resources.Resources.Unloaded;
			this._siteUnloadedImage.InitialImage = global::LordeTro.XtraBanner.MMC.Resources.Resources.Unloaded;
			this._siteUnloadedImage.Location = new System.Drawing.Point(6, 472);
			this._siteUnloadedImage.Name = "_siteUnloadedImage";
			this._siteUnloadedImage.Size = new System.Drawing.Size(24, 29);
			this._siteUnloadedImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this._siteUnloadedImage.TabIndex = 0;
			this._siteUnloadedImage.TabStop = false;
			this._siteUnloadedImage.Visible = false;
			// 
			// _siteDataGridView
			// 
			this._siteDataGridView.AllowUserToAddRows = false;
			this._siteDataGridView.AllowUserToDeleteRows = false;
			this._siteDataGridView.AllowUserToOrderColumns = true;
			this._siteDataGridView.AllowUserToResizeColumns = false;
			this._siteDataGridView.AllowUserToResizeRows = false;
			this._siteDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this._siteDataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this._siteDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this._siteDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._siteDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this._siteDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._statusImageColumn0,
            this._siteIdColumn0,
            this._siteCreatedTimeColumn0,
            this._isMainColumn0,
            this._siteApplicationIdColumn0,
            this._applicationIdColumn0});
			this._siteDataGridView.DataSource = this._bindingSource;
			this._siteDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this._siteDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this._siteDataGridView.Location = new System.Drawing.Point(3, 3);
			this._siteDataGridView.MultiSelect = false;
			this._siteDataGridView.Name = "_siteDataGridView";
			this._siteDataGridView.ReadOnly = true;
			this._siteDataGridView.RowHeadersVisible = false;
			this._siteDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this._siteDataGridView.ShowEditingIcon = false;
			this._siteDataGridView.Size = new System.Drawing.Size(763, 461);
			this._siteDataGridView.TabIndex = 1;
			this._siteDataGridView.VirtualMode = true;
			this._siteDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this._siteDataGridView_CellDoubleClick);
			this._siteDataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this._siteDataGridView_CellValueNeeded);
			this._siteDataGridView.SelectionChanged += new System.EventHandler(this._siteDataGridView_SelectionChanged);
			// 
			// _buttonPanel
			// 
			this._buttonPanel.Controls.Add(this._deleteButton);
			this._buttonPanel.Controls.Add(this._modifyButton);
			this._buttonPanel.Controls.Add(this._addButton);
			this._buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._buttonPanel.Location = new System.Drawing.Point(3, 464);
			this._buttonPanel.Name = "_buttonPanel";
			this._buttonPanel.Size = new System.Drawing.Size(763, 40);
			this._buttonPanel.TabIndex = 2;
			// 
			// _deleteButton
			// 
			this._deleteButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this._deleteButton.Enabled = false;
			this._deleteButton.Location = new System.Drawing.Point(685, 6);
			this._deleteButton.Name = "_deleteButton";
			this._deleteButton.Size = new System.Drawing.Size(75, 28);
			this._deleteButton.TabIndex = 2;
			this._deleteButton.Text = "删除";
			this._deleteButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._deleteButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this._deleteButton.UseVisualStyleBackColor = true;
			this._deleteButton.Click += new System.EventHandler(this._deleteButton_Click);
			// 
			// _modifyButton
			// 
			this._modifyButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this._modifyButton.Enabled = false;
			this._modifyButton.Location = new System.Drawing.Point(604, 6);
			this._modifyButton.Name = "_modifyButton";
			this._modifyButton.Size = new System.Drawing.Size(75, 28);
			this._modifyButton.TabIndex = 1;
			this._modifyButton.Text = "修改";
			this._modifyButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._modifyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this._modifyButton.UseVisualStyleBackColor = true;
			this._modifyButton.Click += new System.EventHandler(this._modifyButton_Click);
			// 
			// _addButton
			// 
			this._addButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this._addButton.Location = new System.Drawing.Point(523, 6);
			this._addButton.Name = "_addButton";
			this._addButton.Size = new System.Drawing.Size(75, 28);
			this._addButton.TabIndex = 0;
			this._addButton.Text = "添加";
			this._addButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._addButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this._addButton.UseVisualStyleBackColor = true;
			this._addButton.Click += new System.EventHandler(this._addButton_Click);
			// 
			// _advancedTabPage
			// 
			this._advancedTabPage.Controls.Add(this._analyticsGroupBox);
			this._advancedTabPage.Location = new System.Drawing.Point(4, 22);
			this._advancedTabPage.Name = "_advancedTabPage";
			this._advancedTabPage.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
			this._advancedTabPage.Size = new System.Drawing.Size(769, 507);
			this._advancedTabPage.TabIndex = 1;
			this._advancedTabPage.Text = "其他设置";
			this._advancedTabPage.UseVisualStyleBackColor = true;
			// 
			// _analyticsGroupBox
			// 
			this._analyticsGroupBox.Controls.Add(this._fetchIntervalNumericUpDown);
			this._analyticsGroupBox.Controls.Add(this._daysBackNumericUpDown);
			this._analyticsGroupBox.Controls.Add(this._fetchIntervalLabel);
			this._analyticsGroupBox.Controls.Add(this._daysBackLabel);
			this._analyticsGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
			this._analyticsGroupBox.Location = new System.Drawing.Point(3, 3);
			this._analyticsGroupBox.Name = "_analyticsGroupBox";
			this._analyticsGroupBox.Size = new System.Drawing.Size(763, 80);
			this._analyticsGroupBox.TabIndex = 0;
			this._analyticsGroupBox.TabStop = false;
			this._analyticsGroupBox.Text = "同步与聚合";
			// 
			// _fetchIntervalNumericUpDown
			// 
			this._fetchIntervalNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._fetchIntervalNumericUpDown.Location = new System.Drawing.Point(99, 20);
			this._fetchIntervalNumericUpDown.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
			this._fetchIntervalNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._fetchIntervalNumericUpDown.Name = "_fetchIntervalNumericUpDown";
			this._fetchIntervalNumericUpDown.Size = new System.Drawing.Size(62, 21);
			this._fetchIntervalNumericUpDown.TabIndex = 0;
			this._fetchIntervalNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._fetchIntervalNumericUpDown.ThousandsSeparator = true;
			this._fetchIntervalNumericUpDown.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
			// 
			// _daysBackNumericUpDown
			// 
			this._daysBackNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._daysBackNumericUpDown.Location = new System.Drawing.Point(99, 47);
			this._daysBackNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this._daysBackNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._daysBackNumericUpDown.Name = "_daysBackNumericUpDown";
			this._daysBackNumericUpDown.Size = new System.Drawing.Size(62, 21);
			this._daysBackNumericUpDown.TabIndex = 1;
			this._daysBackNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._daysBackNumericUpDown.ThousandsSeparator = true;
			this._daysBackNumericUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// _fetchIntervalLabel
			// 
			this._fetchIntervalLabel.AutoSize = true;
			this._fetchIntervalLabel.Location = new System.Drawing.Point(15, 22);
			this._fetchIntervalLabel.Name = "_fetchIntervalLabel";
			this._fetchIntervalLabel.Size = new System.Drawing.Size(65, 12);
			this._fetchIntervalLabel.TabIndex = 2;
			this._fetchIntervalLabel.Text = "池化时次(s)";
			// 
			// _daysBackLabel
			// 
			this._daysBackLabel.AutoSize = true;
			this._daysBackLabel.Location = new System.Drawing.Point(15, 49);
			this._daysBackLabel.Name = "_daysBackLabel";
			this._daysBackLabel.Size = new System.Drawing.Size(77, 12);
			this._daysBackLabel.TabIndex = 3;
			this._daysBackLabel.Text = "丢弃最大余量";
			// 
			// _configsColumn
			// 
			this._configsColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._configsColumn.DefaultCellStyle = dataGridViewCellStyle1;
			this._configsColumn.HeaderText = "C";
			this._configsColumn.Image = global::LordeTro.XtraBanner.MMC.Resources.Resources.StatusUnknown;
			this._configsColumn.Name = "_configsColumn";
			this._configsColumn.ReadOnly = true;
			this._configsColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this._configsColumn.Width = 24;
			// 
			// _applicationIdColumn
			// 
			this._applicationIdColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this._applicationIdColumn.DataPropertyName = "AppId";
			this._applicationIdColumn.FillWeight = 50F;
			this._applicationIdColumn.HeaderText = "应用标识（点击修改）";
			this._applicationIdColumn.MaxInputLength = 64;
			this._applicationIdColumn.MinimumWidth = 60;
			this._applicationIdColumn.Name = "_applicationIdColumn";
			this._applicationIdColumn.ReadOnly = true;
			// 
			// _emailAddressesColumn
			// 
			this._emailAddressesColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this._emailAddressesColumn.DataPropertyName = "EmailAddresses";
			dataGridViewCellStyle2.Format = "yyyy-MM-dd HH:mm:ss";
			this._emailAddressesColumn.DefaultCellStyle = dataGridViewCellStyle2;
			this._emailAddressesColumn.HeaderText = "M";
			this._emailAddressesColumn.MaxInputLength = 256;
			this._emailAddressesColumn.MinimumWidth = 30;
			this._emailAddressesColumn.Name = "_emailAddressesColumn";
			this._emailAddressesColumn.Width = 30;
			// 
			// _siteTypeColumn
			// 
			this._siteTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this._siteTypeColumn.DataPropertyName = "SiteType";
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this._siteTypeColumn.DefaultCellStyle = dataGridViewCellStyle3;
			this._siteTypeColumn.FillWeight = 50F;
			this._siteTypeColumn.HeaderText = "类型";
			this._siteTypeColumn.MaxInputLength = 32;
			this._siteTypeColumn.MinimumWidth = 40;
			this._siteTypeColumn.Name = "_siteTypeColumn";
			// 
			// _applicationNumericUpDown
			// 
			this._applicationNumericUpDown.DataPropertyName = "App";
			this._applicationNumericUpDown.HeaderText = "App";
			this._applicationNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._applicationNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this._applicationNumericUpDown.MinimumWidth = 70;
			this._applicationNumericUpDown.Name = "_applicationNumericUpDown";
			this._applicationNumericUpDown.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this._applicationNumericUpDown.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._applicationNumericUpDown.Visible = false;
			this._applicationNumericUpDown.Width = 70;
			// 
			// _siteStatusColumn
			// 
			this._siteStatusColumn.DataPropertyName = "SiteStatus";
			this._siteStatusColumn.HeaderText = "状态";
			this._siteStatusColumn.MaxInputLength = 32;
			this._siteStatusColumn.MinimumWidth = 40;
			this._siteStatusColumn.Name = "_siteStatusColumn";
			this._siteStatusColumn.Width = 40;
			// 
			// _statusImageColumn0
			// 
			this._statusImageColumn0.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._statusImageColumn0.DefaultCellStyle = dataGridViewCellStyle4;
			this._statusImageColumn0.HeaderText = "状态";
			this._statusImageColumn0.Name = "_statusImageColumn0";
			this._statusImageColumn0.ReadOnly = true;
			this._statusImageColumn0.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this._statusImageColumn0.Width = 47;
			// 
			// _siteIdColumn0
			// 
			this._siteIdColumn0.DataPropertyName = "Id";
			this._siteIdColumn0.FillWeight = 100F;
			this._siteIdColumn0.HeaderText = "站点ID";
			this._siteIdColumn0.MaxInputLength = 64;
			this._siteIdColumn0.Name = "_siteIdColumn0";
			this._siteIdColumn0.ReadOnly = true;
			// 
			// _siteCreatedTimeColumn0
			// 
			this._siteCreatedTimeColumn0.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this._siteCreatedTimeColumn0.DataPropertyName = "CreatedTime";
			dataGridViewCellStyle5.Format = "yyyy-MM-dd HH:mm:ss";
			this._siteCreatedTimeColumn0.DefaultCellStyle = dataGridViewCellStyle5;
			this._siteCreatedTimeColumn0.HeaderText = "创建时间";
			this._siteCreatedTimeColumn0.MaxInputLength = 32;
			this._siteCreatedTimeColumn0.Name = "_siteCreatedTimeColumn0";
			this._siteCreatedTimeColumn0.ReadOnly = true;
			this._siteCreatedTimeColumn0.Width = 80;
			// 
			// _isMainColumn0
			// 
			this._isMainColumn0.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this._isMainColumn0.DataPropertyName = "IsDefault";
			this._isMainColumn0.HeaderText = "主站点";
			this._isMainColumn0.Name = "_isMainColumn0";
			this._isMainColumn0.ReadOnly = true;
			this._isMainColumn0.Width = 47;
			// 
			// _siteApplicationIdColumn0
			// 
			this._siteApplicationIdColumn0.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this._siteApplicationIdColumn0.DataPropertyName = "Name";
			this._siteApplicationIdColumn0.HeaderText = "AppId";
			this._siteApplicationIdColumn0.Name = "_siteApplicationIdColumn0";
			this._siteApplicationIdColumn0.ReadOnly = true;
			this._siteApplicationIdColumn0.Width = 60;
			// 
			// _applicationIdColumn0
			// 
			this._applicationIdColumn0.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this._applicationIdColumn0.DataPropertyName = "SenderDomainsString";
			dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this._applicationIdColumn0.DefaultCellStyle = dataGridViewCellStyle6;
			this._applicationIdColumn0.FillWeight = 50F;
			this._applicationIdColumn0.HeaderText = "应用标识";
			this._applicationIdColumn0.Name = "_applicationIdColumn0";
			this._applicationIdColumn0.ReadOnly = true;
			// 
			// SiteSettingsForm
			// 
			this.AcceptButton = this._okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.ClientSize = new System.Drawing.Size(789, 598);
			this.Controls.Add(this._mainPanel);
			this.Controls.Add(this._bottomPanel);
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(805, 637);
			this.Name = "SiteSettingsForm";
			this.Text = "配置站点 的额外属性";
			this._bottomPanel.ResumeLayout(false);
			this._mainPanel.ResumeLayout(false);
			this._tabControl.ResumeLayout(false);
			this._siteTableTabPage.ResumeLayout(false);
			this._siteTableTabPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._siteUnloadedImage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._siteDataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
			this._buttonPanel.ResumeLayout(false);
			this._advancedTabPage.ResumeLayout(false);
			this._analyticsGroupBox.ResumeLayout(false);
			this._analyticsGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._fetchIntervalNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._daysBackNumericUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Panel _bottomPanel;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Panel _mainPanel;
		private System.Windows.Forms.BindingSource _bindingSource;
		private System.Windows.Forms.DataGridViewTextBoxColumn _applicationIdColumn;
		private DataGridViewNumericUpDownColumn _applicationNumericUpDown;
		private System.Windows.Forms.DataGridViewTextBoxColumn _emailAddressesColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn _siteTypeColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn _siteStatusColumn;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _siteTableTabPage;
		private System.Windows.Forms.TabPage _advancedTabPage;
		private System.Windows.Forms.GroupBox _analyticsGroupBox;
		private System.Windows.Forms.NumericUpDown _fetchIntervalNumericUpDown;
		private System.Windows.Forms.NumericUpDown _daysBackNumericUpDown;
		private System.Windows.Forms.Label _fetchIntervalLabel;
		private System.Windows.Forms.Label _daysBackLabel;
		private System.Windows.Forms.DataGridView _siteDataGridView;
		private System.Windows.Forms.PictureBox _siteUnloadedImage;
		private System.Windows.Forms.DataGridViewImageColumn _configsColumn;
		private System.Windows.Forms.Panel _buttonPanel;
		private System.Windows.Forms.Button _deleteButton;
		private System.Windows.Forms.Button _addButton;
		private System.Windows.Forms.Button _modifyButton;
		private System.Windows.Forms.DataGridViewImageColumn _statusImageColumn0;
		private System.Windows.Forms.DataGridViewTextBoxColumn _siteIdColumn0;
		private System.Windows.Forms.DataGridViewTextBoxColumn _siteCreatedTimeColumn0;
		private System.Windows.Forms.DataGridViewCheckBoxColumn _isMainColumn0;
		private System.Windows.Forms.DataGridViewTextBoxColumn _siteApplicationIdColumn0;
		private System.Windows.Forms.DataGridViewTextBoxColumn _applicationIdColumn0;
	}
}
