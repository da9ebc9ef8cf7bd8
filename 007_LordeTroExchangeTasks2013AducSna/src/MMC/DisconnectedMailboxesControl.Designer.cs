namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
  partial class DisconnectedMailboxesControl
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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisconnectedMailboxesControl));
      this.comboBoxStatisticsDatabase = new System.Windows.Forms.ComboBox();
      this.menuItemCleanupDatabase = new System.Windows.Forms.ToolStripMenuItem();
      this.radioButtonStatisticsDatabase = new System.Windows.Forms.RadioButton();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.menuItemCleanupAllServers = new System.Windows.Forms.ToolStripMenuItem();
      this.radioButtonStatisticsServer = new System.Windows.Forms.RadioButton();
      this.listViewNoFlickerMailboxes = new LordeTro.Forms.UserControls.ListViewNoFlicker();
      this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderDatabase = new System.Windows.Forms.ColumnHeader();
      this.labelDisconnectedTotal = new System.Windows.Forms.Label();
      this.pictureBoxStatisticsServer = new System.Windows.Forms.PictureBox();
      this.buttonConnect = new System.Windows.Forms.Button();
      this.buttonRefresh = new System.Windows.Forms.Button();
      this.buttonPurge = new System.Windows.Forms.Button();
      this.comboBoxStatisticsServer = new System.Windows.Forms.ComboBox();
      this.buttonCleanup = new System.Windows.Forms.Button();
      this.contextMenuCleanup = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemCleanupServer = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatisticsServer)).BeginInit();
      this.contextMenuCleanup.SuspendLayout();
      this.SuspendLayout();
      //
      // comboBoxStatisticsDatabase
      //
      this.comboBoxStatisticsDatabase.DisplayMember = "xxx";
      this.comboBoxStatisticsDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxStatisticsDatabase.Enabled = false;
      this.comboBoxStatisticsDatabase.FormattingEnabled = true;
      this.comboBoxStatisticsDatabase.Location = new System.Drawing.Point(231, 29);
      this.comboBoxStatisticsDatabase.Name = "comboBoxStatisticsDatabase";
      this.comboBoxStatisticsDatabase.Size = new System.Drawing.Size(214, 21);
      this.comboBoxStatisticsDatabase.TabIndex = 57;
      this.comboBoxStatisticsDatabase.Tag = "";
      this.comboBoxStatisticsDatabase.SelectedIndexChanged += new System.EventHandler(this.ComboBoxStatisticsDatabaseSelectedIndexChanged);
      //
      // menuItemCleanupDatabase
      //
      this.menuItemCleanupDatabase.Name = "menuItemCleanupDatabase";
      this.menuItemCleanupDatabase.Size = new System.Drawing.Size(268, 22);
      this.menuItemCleanupDatabase.Text = "Cleanup Selected Database";
      //
      // radioButtonStatisticsDatabase
      //
      this.radioButtonStatisticsDatabase.AutoSize = true;
      this.radioButtonStatisticsDatabase.Location = new System.Drawing.Point(7, 30);
      this.radioButtonStatisticsDatabase.Name = "radioButtonStatisticsDatabase";
      this.radioButtonStatisticsDatabase.Size = new System.Drawing.Size(207, 17);
      this.radioButtonStatisticsDatabase.TabIndex = 56;
      this.radioButtonStatisticsDatabase.Text = "Use the following Exchange database:";
      this.radioButtonStatisticsDatabase.UseVisualStyleBackColor = true;
      this.radioButtonStatisticsDatabase.CheckedChanged += new System.EventHandler(this.RadioButtonStatisticsDatabaseCheckedChanged);
      //
      // pictureBox1
      //
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(451, 33);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(14, 14);
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pictureBox1.TabIndex = 64;
      this.pictureBox1.TabStop = false;
      this.pictureBox1.Tag = "Required";
      this.pictureBox1.Visible = false;
      //
      // menuItemCleanupAllServers
      //
      this.menuItemCleanupAllServers.Name = "menuItemCleanupAllServers";
      this.menuItemCleanupAllServers.Size = new System.Drawing.Size(268, 22);
      this.menuItemCleanupAllServers.Text = "Cleanup Databases on All Servers";
      //
      // radioButtonStatisticsServer
      //
      this.radioButtonStatisticsServer.AutoSize = true;
      this.radioButtonStatisticsServer.Checked = true;
      this.radioButtonStatisticsServer.Location = new System.Drawing.Point(7, 3);
      this.radioButtonStatisticsServer.Name = "radioButtonStatisticsServer";
      this.radioButtonStatisticsServer.Size = new System.Drawing.Size(192, 17);
      this.radioButtonStatisticsServer.TabIndex = 53;
      this.radioButtonStatisticsServer.TabStop = true;
      this.radioButtonStatisticsServer.Text = "Use the following Exchange server:";
      this.radioButtonStatisticsServer.UseVisualStyleBackColor = true;
      this.radioButtonStatisticsServer.CheckedChanged += new System.EventHandler(this.RadioButtonStatisticsServerCheckedChanged);
      //
      // listViewNoFlickerMailboxes
      //
      this.listViewNoFlickerMailboxes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listViewNoFlickerMailboxes.AutoArrange = false;
      this.listViewNoFlickerMailboxes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderDatabase});
      this.listViewNoFlickerMailboxes.FullRowSelect = true;
      this.listViewNoFlickerMailboxes.GridLines = true;
      this.listViewNoFlickerMailboxes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.listViewNoFlickerMailboxes.HideSelection = false;
      this.listViewNoFlickerMailboxes.LabelWrap = false;
      this.listViewNoFlickerMailboxes.Location = new System.Drawing.Point(0, 88);
      this.listViewNoFlickerMailboxes.Name = "listViewNoFlickerMailboxes";
      this.listViewNoFlickerMailboxes.ShowItemToolTips = true;
      this.listViewNoFlickerMailboxes.Size = new System.Drawing.Size(745, 391);
      this.listViewNoFlickerMailboxes.TabIndex = 59;
      this.listViewNoFlickerMailboxes.UseCompatibleStateImageBehavior = false;
      this.listViewNoFlickerMailboxes.View = System.Windows.Forms.View.Details;
      this.listViewNoFlickerMailboxes.SelectedIndexChanged += new System.EventHandler(this.ListViewMailboxesSelectedIndexChanged);
      this.listViewNoFlickerMailboxes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListViewNoFlickerMailboxesKeyDown);
      this.listViewNoFlickerMailboxes.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ListViewNoFlickerMailboxesMouseClick);
      this.listViewNoFlickerMailboxes.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListViewNoFlickerMailboxesMouseUp);
      //
      // columnHeaderName
      //
      this.columnHeaderName.Text = "Name";
      this.columnHeaderName.Width = 162;
      //
      // columnHeaderDatabase
      //
      this.columnHeaderDatabase.Text = "Database";
      this.columnHeaderDatabase.Width = 171;
      //
      // labelDisconnectedTotal
      //
      this.labelDisconnectedTotal.AutoSize = true;
      this.labelDisconnectedTotal.Location = new System.Drawing.Point(470, 63);
      this.labelDisconnectedTotal.Name = "labelDisconnectedTotal";
      this.labelDisconnectedTotal.Size = new System.Drawing.Size(218, 13);
      this.labelDisconnectedTotal.TabIndex = 60;
      this.labelDisconnectedTotal.Text = "Currently showing 0 disconnected mailboxes.";
      //
      // pictureBoxStatisticsServer
      //
      this.pictureBoxStatisticsServer.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxStatisticsServer.Image")));
      this.pictureBoxStatisticsServer.Location = new System.Drawing.Point(451, 6);
      this.pictureBoxStatisticsServer.Name = "pictureBoxStatisticsServer";
      this.pictureBoxStatisticsServer.Size = new System.Drawing.Size(14, 14);
      this.pictureBoxStatisticsServer.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pictureBoxStatisticsServer.TabIndex = 63;
      this.pictureBoxStatisticsServer.TabStop = false;
      this.pictureBoxStatisticsServer.Tag = "Required";
      this.pictureBoxStatisticsServer.Visible = false;
      //
      // buttonConnect
      //
      this.buttonConnect.Enabled = false;
      this.buttonConnect.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.buttonConnect.Image = global::LordeTro.ExchangeTasks2013.AducSnapin.Properties.Resources.ConnectMailbox;
      this.buttonConnect.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.buttonConnect.Location = new System.Drawing.Point(81, 56);
      this.buttonConnect.Name = "buttonConnect";
      this.buttonConnect.Size = new System.Drawing.Size(72, 26);
      this.buttonConnect.TabIndex = 61;
      this.buttonConnect.Text = "Connect";
      this.buttonConnect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.buttonConnect.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonConnect.UseVisualStyleBackColor = true;
      this.buttonConnect.Click += new System.EventHandler(this.ButtonConnectClick);
      //
      // buttonRefresh
      //
      this.buttonRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.buttonRefresh.Image = global::LordeTro.ExchangeTasks2013.AducSnapin.Properties.Resources.Refresh;
      this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.buttonRefresh.Location = new System.Drawing.Point(4, 56);
      this.buttonRefresh.Name = "buttonRefresh";
      this.buttonRefresh.Size = new System.Drawing.Size(72, 26);
      this.buttonRefresh.TabIndex = 58;
      this.buttonRefresh.Text = "&Refresh";
      this.buttonRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.buttonRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonRefresh.UseVisualStyleBackColor = true;
      this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefreshClick);
      //
      // buttonPurge
      //
      this.buttonPurge.Enabled = false;
      this.buttonPurge.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.buttonPurge.Location = new System.Drawing.Point(158, 56);
      this.buttonPurge.Name = "buttonPurge";
      this.buttonPurge.Size = new System.Drawing.Size(72, 26);
      this.buttonPurge.TabIndex = 62;
      this.buttonPurge.Text = "Purge";
      this.buttonPurge.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.buttonPurge.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonPurge.UseVisualStyleBackColor = true;
      this.buttonPurge.Click += new System.EventHandler(this.ButtonPurgeClick);
      //
      // comboBoxStatisticsServer
      //
      this.comboBoxStatisticsServer.DisplayMember = "xxx";
      this.comboBoxStatisticsServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxStatisticsServer.FormattingEnabled = true;
      this.comboBoxStatisticsServer.Location = new System.Drawing.Point(231, 2);
      this.comboBoxStatisticsServer.Name = "comboBoxStatisticsServer";
      this.comboBoxStatisticsServer.Size = new System.Drawing.Size(214, 21);
      this.comboBoxStatisticsServer.TabIndex = 54;
      this.comboBoxStatisticsServer.Tag = "";
      this.comboBoxStatisticsServer.SelectedIndexChanged += new System.EventHandler(this.ComboBoxStatisticsServerSelectedIndexChanged);
      //
      // buttonCleanup
      //
      this.buttonCleanup.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.buttonCleanup.Location = new System.Drawing.Point(235, 56);
      this.buttonCleanup.Name = "buttonCleanup";
      this.buttonCleanup.Size = new System.Drawing.Size(138, 26);
      this.buttonCleanup.TabIndex = 55;
      this.buttonCleanup.Text = "Run Database &Cleanup...";
      this.buttonCleanup.UseVisualStyleBackColor = true;
      this.buttonCleanup.Click += new System.EventHandler(this.ButtonCleanupClick);
      //
      // contextMenuCleanup
      //
      this.contextMenuCleanup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.menuItemCleanupServer,
            this.toolStripMenuItem2});
      this.contextMenuCleanup.Name = "contextMenuCleanup";
      this.contextMenuCleanup.Size = new System.Drawing.Size(269, 70);
      this.contextMenuCleanup.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuCleanupOpening);
      //
      // toolStripMenuItem1
      //
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      this.toolStripMenuItem1.Size = new System.Drawing.Size(268, 22);
      this.toolStripMenuItem1.Text = "Cleanup Selected Database";
      this.toolStripMenuItem1.Click += new System.EventHandler(this.MenuCleanupDatabaseClick);
      //
      // menuItemCleanupServer
      //
      this.menuItemCleanupServer.Name = "menuItemCleanupServer";
      this.menuItemCleanupServer.Size = new System.Drawing.Size(268, 22);
      this.menuItemCleanupServer.Text = "Cleanup Database on Selected Server";
      this.menuItemCleanupServer.Click += new System.EventHandler(this.MenuCleanupServerClick);
      //
      // toolStripMenuItem2
      //
      this.toolStripMenuItem2.Name = "toolStripMenuItem2";
      this.toolStripMenuItem2.Size = new System.Drawing.Size(268, 22);
      this.toolStripMenuItem2.Text = "Cleanup Databases on All Servers";
      this.toolStripMenuItem2.Click += new System.EventHandler(this.ButtonCleanupAllClick);
      //
      // DisconnectedMailboxesControl
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.buttonCleanup);
      this.Controls.Add(this.buttonPurge);
      this.Controls.Add(this.buttonRefresh);
      this.Controls.Add(this.buttonConnect);
      this.Controls.Add(this.comboBoxStatisticsServer);
      this.Controls.Add(this.pictureBoxStatisticsServer);
      this.Controls.Add(this.labelDisconnectedTotal);
      this.Controls.Add(this.listViewNoFlickerMailboxes);
      this.Controls.Add(this.radioButtonStatisticsServer);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.radioButtonStatisticsDatabase);
      this.Controls.Add(this.comboBoxStatisticsDatabase);
      this.Name = "DisconnectedMailboxesControl";
      this.Size = new System.Drawing.Size(745, 480);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatisticsServer)).EndInit();
      this.contextMenuCleanup.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ComboBox comboBoxStatisticsDatabase;
    private System.Windows.Forms.ToolStripMenuItem menuItemCleanupDatabase;
    private System.Windows.Forms.RadioButton radioButtonStatisticsDatabase;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.ToolStripMenuItem menuItemCleanupAllServers;
    private System.Windows.Forms.RadioButton radioButtonStatisticsServer;
    private LordeTro.Forms.UserControls.ListViewNoFlicker listViewNoFlickerMailboxes;
    private System.Windows.Forms.Label labelDisconnectedTotal;
    private System.Windows.Forms.PictureBox pictureBoxStatisticsServer;
    private System.Windows.Forms.Button buttonConnect;
    private System.Windows.Forms.Button buttonRefresh;
    private System.Windows.Forms.Button buttonPurge;
    private System.Windows.Forms.ColumnHeader columnHeaderName;
    private System.Windows.Forms.ColumnHeader columnHeaderDatabase;
    private System.Windows.Forms.ComboBox comboBoxStatisticsServer;
    private System.Windows.Forms.Button buttonCleanup;
    private System.Windows.Forms.ContextMenuStrip contextMenuCleanup;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
    private System.Windows.Forms.ToolStripMenuItem menuItemCleanupServer;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
  }
}
