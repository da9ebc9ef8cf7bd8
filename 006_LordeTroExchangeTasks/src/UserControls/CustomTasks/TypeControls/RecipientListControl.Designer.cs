using LordeTro.Forms.UserControls.DataGridViewObjectType;
using LordeTro.ExchangeTasks.Properties;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
    partial class RecipientListControl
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
            this.dgvRecipients = new System.Windows.Forms.DataGridView();
            this.AcceptObjectTypeColumn = new LordeTro.Forms.UserControls.DataGridViewObjectType.DataGridViewObjectTypeColumn();
            this.AcceptDisplayNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AcceptPathColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRecipients)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvRecipients
            // 
            this.dgvRecipients.AllowUserToAddRows = false;
            this.dgvRecipients.AllowUserToDeleteRows = false;
            this.dgvRecipients.AllowUserToResizeRows = false;
            this.dgvRecipients.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvRecipients.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgvRecipients.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvRecipients.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvRecipients.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvRecipients.ColumnHeadersVisible = false;
            this.dgvRecipients.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.AcceptObjectTypeColumn,
            this.AcceptDisplayNameColumn,
            this.AcceptPathColumn});
            this.dgvRecipients.GridColor = System.Drawing.SystemColors.Control;
            this.dgvRecipients.Location = new System.Drawing.Point(3, 28);
            this.dgvRecipients.Name = "dgvRecipients";
            this.dgvRecipients.ReadOnly = true;
            this.dgvRecipients.RowHeadersVisible = false;
            this.dgvRecipients.RowTemplate.Height = 20;
            this.dgvRecipients.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvRecipients.Size = new System.Drawing.Size(368, 106);
            this.dgvRecipients.TabIndex = 1012;
            // 
            // AcceptObjectTypeColumn
            // 
            this.AcceptObjectTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.AcceptObjectTypeColumn.DataPropertyName = "Type";
            this.AcceptObjectTypeColumn.DefaultObjectClass = LordeTro.Shared.Domain.ObjectClasses.Unknown;
            this.AcceptObjectTypeColumn.HeaderText = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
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
            // buttonRemove
            // 
            this.buttonRemove.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonRemove.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Remove;
            this.buttonRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRemove.Location = new System.Drawing.Point(99, 0);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(90, 22);
            this.buttonRemove.TabIndex = 1011;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.ButtonRemoveClick);
            // 
            // buttonAdd
            // 
            this.buttonAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonAdd.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Add;
            this.buttonAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAdd.Location = new System.Drawing.Point(3, 0);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(90, 22);
            this.buttonAdd.TabIndex = 1010;
            this.buttonAdd.Text = "A&dd...";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.ButtonAddClick);
            // 
            // RecipientListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvRecipients);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonAdd);
            this.Name = "RecipientListControl";
            this.Size = new System.Drawing.Size(375, 138);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRecipients)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView dgvRecipients;
        private DataGridViewObjectTypeColumn AcceptObjectTypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn AcceptDisplayNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn AcceptPathColumn;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonAdd;
    }
}
