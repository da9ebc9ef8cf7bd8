namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    partial class PropertySheetDeliveryRestrictions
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
            this.buttonAcceptRemove = new System.Windows.Forms.Button();
            this.labelTitle = new System.Windows.Forms.Label();
            this.buttonAcceptAdd = new System.Windows.Forms.Button();
            this.radioButtonAcceptAll = new System.Windows.Forms.RadioButton();
            this.radioButtonAcceptSelected = new System.Windows.Forms.RadioButton();
            this.checkBoxRequireAuthentication = new System.Windows.Forms.CheckBox();
            this.pictureBoxAccept = new System.Windows.Forms.PictureBox();
            this.dgvAccept = new System.Windows.Forms.DataGridView();
            this.AcceptObjectTypeColumn = new LordeTro.Forms.UserControls.DataGridViewObjectType.DataGridViewObjectTypeColumn();
            this.AcceptDisplayNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AcceptPathColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelAcceptMessagesFrom = new System.Windows.Forms.Label();
            this.horizontalLine1 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButtonRejectNone = new System.Windows.Forms.RadioButton();
            this.radioButtonRejectSelected = new System.Windows.Forms.RadioButton();
            this.buttonRejectAdd = new System.Windows.Forms.Button();
            this.buttonRejectRemove = new System.Windows.Forms.Button();
            this.listViewReject = new System.Windows.Forms.ListView();
            this.columnHeaderNameReject = new System.Windows.Forms.ColumnHeader();
            this.pictureBoxReject = new System.Windows.Forms.PictureBox();
            this.panelAccept = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAccept)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAccept)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxReject)).BeginInit();
            this.panelAccept.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonAcceptRemove
            // 
            this.buttonAcceptRemove.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonAcceptRemove.Enabled = false;
            this.buttonAcceptRemove.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonAcceptRemove.Image = LordeTro.ExchangeTasks.Properties.Resources.Remove;
            this.buttonAcceptRemove.Location = new System.Drawing.Point(102, 82);
            this.buttonAcceptRemove.Name = "buttonAcceptRemove";
            this.buttonAcceptRemove.Size = new System.Drawing.Size(30, 22);
            this.buttonAcceptRemove.TabIndex = 5;
            this.buttonAcceptRemove.UseVisualStyleBackColor = true;
            this.buttonAcceptRemove.Click += new System.EventHandler(this.ButtonAcceptRemoveClick);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 177);
            this.labelTitle.Location = new System.Drawing.Point(6, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(138, 15);
            this.labelTitle.TabIndex = 2;
            this.labelTitle.Text = "Delivery Restrictions";
            // 
            // buttonAcceptAdd
            // 
            this.buttonAcceptAdd.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonAcceptAdd.Enabled = false;
            this.buttonAcceptAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonAcceptAdd.Image = LordeTro.ExchangeTasks.Properties.Resources.Add;
            this.buttonAcceptAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAcceptAdd.Location = new System.Drawing.Point(6, 82);
            this.buttonAcceptAdd.Name = "buttonAcceptAdd";
            this.buttonAcceptAdd.Size = new System.Drawing.Size(90, 22);
            this.buttonAcceptAdd.TabIndex = 4;
            this.buttonAcceptAdd.Text = "A&dd...";
            this.buttonAcceptAdd.UseVisualStyleBackColor = true;
            this.buttonAcceptAdd.Click += new System.EventHandler(this.ButtonAcceptAddClick);
            // 
            // radioButtonAcceptAll
            // 
            this.radioButtonAcceptAll.AutoSize = true;
            this.radioButtonAcceptAll.Checked = true;
            this.radioButtonAcceptAll.Location = new System.Drawing.Point(6, 36);
            this.radioButtonAcceptAll.Name = "radioButtonAcceptAll";
            this.radioButtonAcceptAll.Size = new System.Drawing.Size(76, 17);
            this.radioButtonAcceptAll.TabIndex = 2;
            this.radioButtonAcceptAll.TabStop = true;
            this.radioButtonAcceptAll.Text = "A&ll senders";
            this.radioButtonAcceptAll.UseVisualStyleBackColor = true;
            // 
            // radioButtonAcceptSelected
            // 
            this.radioButtonAcceptSelected.AutoSize = true;
            this.radioButtonAcceptSelected.Location = new System.Drawing.Point(6, 59);
            this.radioButtonAcceptSelected.Name = "radioButtonAcceptSelected";
            this.radioButtonAcceptSelected.Size = new System.Drawing.Size(177, 17);
            this.radioButtonAcceptSelected.TabIndex = 3;
            this.radioButtonAcceptSelected.TabStop = true;
            this.radioButtonAcceptSelected.Text = "Only senders in the &following list:";
            this.radioButtonAcceptSelected.UseVisualStyleBackColor = true;
            this.radioButtonAcceptSelected.CheckedChanged += new System.EventHandler(this.RadioButtonAcceptSelectedCheckedChanged);
            // 
            // checkBoxRequireAuthentication
            // 
            this.checkBoxRequireAuthentication.AutoSize = true;
            this.checkBoxRequireAuthentication.Location = new System.Drawing.Point(6, 181);
            this.checkBoxRequireAuthentication.Name = "checkBoxRequireAuthentication";
            this.checkBoxRequireAuthentication.Size = new System.Drawing.Size(226, 17);
            this.checkBoxRequireAuthentication.TabIndex = 7;
            this.checkBoxRequireAuthentication.Text = "&Require that all senders are authenticated.";
            this.checkBoxRequireAuthentication.UseVisualStyleBackColor = true;
            this.checkBoxRequireAuthentication.CheckedChanged += new System.EventHandler(this.CheckBoxRequireAuthenticationCheckedChanged);
            // 
            // pictureBoxAccept
            // 
            this.pictureBoxAccept.Image = LordeTro.ExchangeTasks.Properties.Resources.Required;
            this.pictureBoxAccept.Location = new System.Drawing.Point(361, 90);
            this.pictureBoxAccept.Name = "pictureBoxAccept";
            this.pictureBoxAccept.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxAccept.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxAccept.TabIndex = 1008;
            this.pictureBoxAccept.TabStop = false;
            this.pictureBoxAccept.Tag = "Required";
            this.pictureBoxAccept.Visible = false;
            // 
            // dgvAccept
            // 
            this.dgvAccept.AllowUserToAddRows = false;
            this.dgvAccept.AllowUserToDeleteRows = false;
            this.dgvAccept.AllowUserToResizeRows = false;
            this.dgvAccept.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvAccept.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgvAccept.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvAccept.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvAccept.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAccept.ColumnHeadersVisible = false;
            this.dgvAccept.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.AcceptObjectTypeColumn,
            this.AcceptDisplayNameColumn,
            this.AcceptPathColumn});
            this.dgvAccept.Enabled = false;
            this.dgvAccept.GridColor = System.Drawing.SystemColors.Control;
            this.dgvAccept.Location = new System.Drawing.Point(6, 109);
            this.dgvAccept.Name = "dgvAccept";
            this.dgvAccept.ReadOnly = true;
            this.dgvAccept.RowHeadersVisible = false;
            this.dgvAccept.RowTemplate.Height = 20;
            this.dgvAccept.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAccept.Size = new System.Drawing.Size(369, 66);
            this.dgvAccept.TabIndex = 1009;
            this.dgvAccept.SelectionChanged += new System.EventHandler(this.DgvAcceptSelectionChanged);
            // 
            // AcceptObjectTypeColumn
            // 
            this.AcceptObjectTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.AcceptObjectTypeColumn.DataPropertyName = "Type";
            this.AcceptObjectTypeColumn.DefaultObjectClass = LordeTro.Shared.Domain.ObjectClasses.Unknown;
            this.AcceptObjectTypeColumn.HeaderText = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.AcceptObjectTypeColumn.MinimumWidth = 20;
            this.AcceptObjectTypeColumn.Name = "AcceptObjectTypeColumn";
            this.AcceptObjectTypeColumn.ReadOnly = true;
            this.AcceptObjectTypeColumn.Width = 20;
            // 
            // AcceptDisplayNameColumn
            // 
            this.AcceptDisplayNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.AcceptDisplayNameColumn.DataPropertyName = "DisplayName";
            this.AcceptDisplayNameColumn.HeaderText = "Name";
            this.AcceptDisplayNameColumn.Name = "AcceptDisplayNameColumn";
            this.AcceptDisplayNameColumn.ReadOnly = true;
            this.AcceptDisplayNameColumn.Width = 5;
            // 
            // AcceptPathColumn
            // 
            this.AcceptPathColumn.DataPropertyName = "AdditionalDisplayInfo";
            this.AcceptPathColumn.HeaderText = "Path";
            this.AcceptPathColumn.Name = "AcceptPathColumn";
            this.AcceptPathColumn.ReadOnly = true;
            // 
            // labelAcceptMessagesFrom
            // 
            this.labelAcceptMessagesFrom.AutoSize = true;
            this.labelAcceptMessagesFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 177);
            this.labelAcceptMessagesFrom.Location = new System.Drawing.Point(3, 14);
            this.labelAcceptMessagesFrom.Name = "labelAcceptMessagesFrom";
            this.labelAcceptMessagesFrom.Size = new System.Drawing.Size(114, 13);
            this.labelAcceptMessagesFrom.TabIndex = 1033;
            this.labelAcceptMessagesFrom.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelAcceptMessagesFrom.Text = "Accept messages from";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 21);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 1034;
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(9, 244);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(369, 2);
            this.label1.TabIndex = 1034;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 177);
            this.label2.Location = new System.Drawing.Point(6, 237);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 13);
            this.label2.TabIndex = 1033;
            this.label2.Tag = LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.label2.Text = "Reject messages from";
            // 
            // radioButtonRejectNone
            // 
            this.radioButtonRejectNone.AutoSize = true;
            this.radioButtonRejectNone.Checked = true;
            this.radioButtonRejectNone.Location = new System.Drawing.Point(9, 260);
            this.radioButtonRejectNone.Name = "radioButtonRejectNone";
            this.radioButtonRejectNone.Size = new System.Drawing.Size(79, 17);
            this.radioButtonRejectNone.TabIndex = 2;
            this.radioButtonRejectNone.TabStop = true;
            this.radioButtonRejectNone.Text = "&No senders";
            this.radioButtonRejectNone.UseVisualStyleBackColor = true;
            // 
            // radioButtonRejectSelected
            // 
            this.radioButtonRejectSelected.AutoSize = true;
            this.radioButtonRejectSelected.Location = new System.Drawing.Point(9, 280);
            this.radioButtonRejectSelected.Name = "radioButtonRejectSelected";
            this.radioButtonRejectSelected.Size = new System.Drawing.Size(177, 17);
            this.radioButtonRejectSelected.TabIndex = 3;
            this.radioButtonRejectSelected.TabStop = true;
            this.radioButtonRejectSelected.Text = "Only senders in the following lis&t:";
            this.radioButtonRejectSelected.UseVisualStyleBackColor = true;
            this.radioButtonRejectSelected.CheckedChanged += new System.EventHandler(this.RadioButtonRejectSelectedCheckedChanged);
            // 
            // buttonRejectAdd
            // 
            this.buttonRejectAdd.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonRejectAdd.Enabled = false;
            this.buttonRejectAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonRejectAdd.Image = LordeTro.ExchangeTasks.Properties.Resources.Add;
            this.buttonRejectAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRejectAdd.Location = new System.Drawing.Point(9, 302);
            this.buttonRejectAdd.Name = "buttonRejectAdd";
            this.buttonRejectAdd.Size = new System.Drawing.Size(90, 22);
            this.buttonRejectAdd.TabIndex = 4;
            this.buttonRejectAdd.Text = "Add&...";
            this.buttonRejectAdd.UseVisualStyleBackColor = true;
            this.buttonRejectAdd.Click += new System.EventHandler(this.ButtonRejectAddClick);
            // 
            // buttonRejectRemove
            // 
            this.buttonRejectRemove.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonRejectRemove.Enabled = false;
            this.buttonRejectRemove.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonRejectRemove.Image = LordeTro.ExchangeTasks.Properties.Resources.Remove;
            this.buttonRejectRemove.Location = new System.Drawing.Point(105, 302);
            this.buttonRejectRemove.Name = "buttonRejectRemove";
            this.buttonRejectRemove.Size = new System.Drawing.Size(30, 22);
            this.buttonRejectRemove.TabIndex = 5;
            this.buttonRejectRemove.UseVisualStyleBackColor = true;
            this.buttonRejectRemove.Click += new System.EventHandler(this.ButtonRejectRemoveClick);
            // 
            // listViewReject
            // 
            this.listViewReject.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderNameReject});
            this.listViewReject.Enabled = false;
            this.listViewReject.FullRowSelect = true;
            this.listViewReject.GridLines = true;
            this.listViewReject.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewReject.LabelWrap = false;
            this.listViewReject.Location = new System.Drawing.Point(9, 331);
            this.listViewReject.Name = "listViewReject";
            this.listViewReject.ShowGroups = false;
            this.listViewReject.Size = new System.Drawing.Size(369, 59);
            this.listViewReject.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewReject.TabIndex = 6;
            this.listViewReject.UseCompatibleStateImageBehavior = false;
            this.listViewReject.View = System.Windows.Forms.View.Details;
            this.listViewReject.SelectedIndexChanged += new System.EventHandler(this.ListViewRejectSelectedIndexChanged);
            // 
            // columnHeaderNameReject
            // 
            this.columnHeaderNameReject.Text = "Name";
            // 
            // pictureBoxReject
            // 
            this.pictureBoxReject.Image = LordeTro.ExchangeTasks.Properties.Resources.Required;
            this.pictureBoxReject.Location = new System.Drawing.Point(364, 311);
            this.pictureBoxReject.Name = "pictureBoxReject";
            this.pictureBoxReject.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxReject.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxReject.TabIndex = 1009;
            this.pictureBoxReject.TabStop = false;
            this.pictureBoxReject.Tag = "Required";
            this.pictureBoxReject.Visible = false;
            // 
            // panelAccept
            // 
            this.panelAccept.BackColor = System.Drawing.Color.Transparent;
            this.panelAccept.Controls.Add(this.labelAcceptMessagesFrom);
            this.panelAccept.Controls.Add(this.dgvAccept);
            this.panelAccept.Controls.Add(this.radioButtonAcceptSelected);
            this.panelAccept.Controls.Add(this.radioButtonAcceptAll);
            this.panelAccept.Controls.Add(this.buttonAcceptAdd);
            this.panelAccept.Controls.Add(this.buttonAcceptRemove);
            this.panelAccept.Controls.Add(this.checkBoxRequireAuthentication);
            this.panelAccept.Controls.Add(this.horizontalLine1);
            this.panelAccept.Controls.Add(this.pictureBoxAccept);
            this.panelAccept.Location = new System.Drawing.Point(3, 20);
            this.panelAccept.Name = "panelAccept";
            this.panelAccept.Size = new System.Drawing.Size(384, 212);
            this.panelAccept.TabIndex = 1035;
            // 
            // PropertySheetDeliveryRestrictions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pictureBoxReject);
            this.Controls.Add(this.listViewReject);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonRejectRemove);
            this.Controls.Add(this.buttonRejectAdd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioButtonRejectSelected);
            this.Controls.Add(this.radioButtonRejectNone);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.panelAccept);
            this.Name = "PropertySheetDeliveryRestrictions";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAccept)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAccept)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxReject)).EndInit();
            this.panelAccept.ResumeLayout(false);
            this.panelAccept.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonAcceptRemove;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Button buttonAcceptAdd;
        private System.Windows.Forms.RadioButton radioButtonAcceptAll;
        private System.Windows.Forms.RadioButton radioButtonAcceptSelected;
        private System.Windows.Forms.CheckBox checkBoxRequireAuthentication;
        private System.Windows.Forms.PictureBox pictureBoxAccept;
        private System.Windows.Forms.DataGridView dgvAccept;
        private LordeTro.Forms.UserControls.DataGridViewObjectType.DataGridViewObjectTypeColumn AcceptObjectTypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn AcceptDisplayNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn AcceptPathColumn;
        private System.Windows.Forms.Label labelAcceptMessagesFrom;
        private System.Windows.Forms.Label horizontalLine1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton radioButtonRejectNone;
        private System.Windows.Forms.RadioButton radioButtonRejectSelected;
        private System.Windows.Forms.Button buttonRejectAdd;
        private System.Windows.Forms.Button buttonRejectRemove;
        private System.Windows.Forms.ListView listViewReject;
        private System.Windows.Forms.ColumnHeader columnHeaderNameReject;
        private System.Windows.Forms.PictureBox pictureBoxReject;
        private System.Windows.Forms.Panel panelAccept;
    }
}
