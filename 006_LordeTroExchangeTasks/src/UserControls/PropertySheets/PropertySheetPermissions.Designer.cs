namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    partial class PropertySheetPermissions
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelADPermission;
        private System.Windows.Forms.Button buttonCSV;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.ListView listViewPermissions;
        private System.Windows.Forms.ColumnHeader columnHeaderUser;
        private System.Windows.Forms.ColumnHeader columnHeaderPermission;
        private System.Windows.Forms.ColumnHeader columnHeaderInherited;
        private System.Windows.Forms.ColumnHeader columnHeaderDeny;
        private System.Windows.Forms.Label labelWait;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.SaveFileDialog saveFileDialogPermissions;
        private System.Windows.Forms.ImageList imageListPermission;
        private System.Windows.Forms.Label horizontalLine1;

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
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertySheetPermissions));
            this.labelADPermission = new System.Windows.Forms.Label();
            this.buttonCSV = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.listViewPermissions = new System.Windows.Forms.ListView();
            this.columnHeaderUser = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPermission = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderInherited = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDeny = new System.Windows.Forms.ColumnHeader();
            this.imageListPermission = new System.Windows.Forms.ImageList(this.components);
            this.labelWait = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.saveFileDialogPermissions = new System.Windows.Forms.SaveFileDialog();
            this.horizontalLine1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // labelADPermission
            //
            this.labelADPermission.Location = new System.Drawing.Point(6, 50);
            this.labelADPermission.Name = "labelADPermission";
            this.labelADPermission.Size = new System.Drawing.Size(372, 49);
            this.labelADPermission.TabIndex = 4;
            this.labelADPermission.Text = "This interface manages mailbox permissions. To manage Active Directory permission" +
                "s, use the ADUC security tab (Make sure \'Advanced Features\' under the view menu " +
                "is checked).";
            //
            // buttonCSV
            //
            this.buttonCSV.Enabled = false;
            this.buttonCSV.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonCSV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.buttonCSV.Location = new System.Drawing.Point(166, 102);
            this.buttonCSV.Name = "buttonCSV";
            this.buttonCSV.Size = new System.Drawing.Size(92, 22);
            this.buttonCSV.TabIndex = 2;
            this.buttonCSV.Text = "Export to CSV...";
            this.buttonCSV.UseVisualStyleBackColor = true;
            this.buttonCSV.Click += new System.EventHandler(this.ButtonCsvClick);
            //
            // buttonRemove
            //
            this.buttonRemove.Enabled = false;
            this.buttonRemove.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonRemove.Image = ((System.Drawing.Image)(global::LordeTro.ExchangeTasks.Properties.Resources.Remove));
            this.buttonRemove.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRemove.Location = new System.Drawing.Point(79, 102);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(81, 22);
            this.buttonRemove.TabIndex = 1;
            this.buttonRemove.Text = "Remove...";
            this.buttonRemove.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.ButtonRemoveClick);
            //
            // buttonAdd
            //
            this.buttonAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonAdd.Image = ((System.Drawing.Image)(global::LordeTro.ExchangeTasks.Properties.Resources.Add));
            this.buttonAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAdd.Location = new System.Drawing.Point(9, 102);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(64, 22);
            this.buttonAdd.TabIndex = 0;
            this.buttonAdd.Text = "Add...";
            this.buttonAdd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.ButtonAddClick);
            //
            // listViewPermissions
            //
            this.listViewPermissions.AutoArrange = false;
            this.listViewPermissions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderUser,
            this.columnHeaderPermission,
            this.columnHeaderInherited,
            this.columnHeaderDeny});
            this.listViewPermissions.FullRowSelect = true;
            this.listViewPermissions.GridLines = true;
            this.listViewPermissions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewPermissions.HideSelection = false;
            this.listViewPermissions.LabelWrap = false;
            this.listViewPermissions.LargeImageList = this.imageListPermission;
            this.listViewPermissions.Location = new System.Drawing.Point(9, 129);
            this.listViewPermissions.Name = "listViewPermissions";
            this.listViewPermissions.ShowItemToolTips = true;
            this.listViewPermissions.Size = new System.Drawing.Size(369, 246);
            this.listViewPermissions.SmallImageList = this.imageListPermission;
            this.listViewPermissions.TabIndex = 3;
            this.listViewPermissions.UseCompatibleStateImageBehavior = false;
            this.listViewPermissions.View = System.Windows.Forms.View.Details;
            this.listViewPermissions.SelectedIndexChanged += new System.EventHandler(this.ListViewPermissionsSelectedIndexChanged);
            //
            // columnHeaderUser
            //
            this.columnHeaderUser.Text = "User/Group";
            this.columnHeaderUser.Width = 90;
            //
            // columnHeaderPermission
            //
            this.columnHeaderPermission.Text = "Permission";
            this.columnHeaderPermission.Width = 88;
            //
            // columnHeaderInherited
            //
            this.columnHeaderInherited.Text = "Inherited";
            this.columnHeaderInherited.Width = 89;
            //
            // columnHeaderDeny
            //
            this.columnHeaderDeny.Text = "Deny";
            this.columnHeaderDeny.Width = 120;
            //
            // imageListPermission
            //
            this.imageListPermission.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListPermission.ImageStream")));
            this.imageListPermission.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListPermission.Images.SetKeyName(0, "Edit.bmp");
            //
            // labelWait
            //
            this.labelWait.AutoSize = true;
            this.labelWait.Location = new System.Drawing.Point(6, 379);
            this.labelWait.Name = "labelWait";
            this.labelWait.Size = new System.Drawing.Size(216, 13);
            this.labelWait.TabIndex = 4;
            this.labelWait.Text = "Retreiving mailbox information, Please wait...";
            this.labelWait.Visible = false;
            //
            // labelTitle
            //
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelTitle.Location = new System.Drawing.Point(6, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(141, 15);
            this.labelTitle.TabIndex = 3;
            this.labelTitle.Text = "Mailbox Permissions";
            //
            // saveFileDialogPermissions
            //
            this.saveFileDialogPermissions.DefaultExt = "csv";
            this.saveFileDialogPermissions.Filter = "CSV Files|*.csv";
            this.saveFileDialogPermissions.Title = "Export to CSV";
            //
            // horizontalLine1
            //
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 9;
            //
            // PropertySheetPermissions
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.buttonCSV);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.labelADPermission);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.listViewPermissions);
            this.Controls.Add(this.labelWait);
            this.Controls.Add(this.labelTitle);
            this.Name = "PropertySheetPermissions";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
