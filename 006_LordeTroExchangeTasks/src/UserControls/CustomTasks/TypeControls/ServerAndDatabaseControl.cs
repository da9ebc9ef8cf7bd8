/*
 * Lets the user pick a mailbox server and one of its mailbox databases, or tick a box for
 * automatic database choice, which makes Value null. Loading runs a cmdlet search for mailbox-role
 * servers, and choosing a server clears and refills the database box with a search scoped to that
 * server. UpdateComboBox stores the searcher and the target box in fields, starts the
 * BackgroundWorker and pumps messages until the worker is idle. The worker fills the results
 * field, and the completed handler loads those results into the stored box. Because these fields
 * are shared, only one search can run at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.PowerShell;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
    public class ServerAndDatabaseControl : UserControl
    {
        private readonly IExchangeConnection _exchangeConnection;
        /// <summary>
        /// Set from group policy; when true, boxes that get filled stay disabled.
        /// </summary>
        private readonly bool _autoSelectDatabase;
        /// <summary>
        /// Shared between UpdateComboBox, the worker thread and the completed handler: the results,
        /// the searcher to run and the box to fill.
        /// </summary>
        private IEnumerable<IObjectSearchResult> _comboBoxObjectItems;
        private IObjectSearcher _searcher;
        private ComboBox _comboBoxObject;

        private IContainer components;
        private CheckBox checkBoxDatabase;
        private Label labelDatabase;
        private ComboBox comboBoxServer;
        private Label labelServer;
        private ComboBox comboBoxDatabase;
        private BackgroundWorker backgroundWorker;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panelServer;
        private Panel panelDatabase;

        public string Server
        {
            get { return comboBoxServer.Text; }
        }

        public string Database
        {
            get { return comboBoxDatabase.Text; }
        }

        public bool AutoSelect
        {
            get { return checkBoxDatabase.Checked; }
        }

        public string Value
        {
            get
            {
                // Automatic choice yields null instead of a database.
                if (checkBoxDatabase.Checked)
                {
                    return null;
                }
                // Items are display name to id pairs, so a selected item gives its id; otherwise
                // the box text is returned.
                var kvpDatabase = comboBoxDatabase.SelectedItem as KeyValuePair<string, string>?;
                if (kvpDatabase != null)
                {
                    return kvpDatabase.Value.Value;
                }
                return comboBoxDatabase.Text;
            }
            // Setting Value has no effect.
            set{}
        }


        private void ServerAndDatabaseControlLoad(object sender, EventArgs e)
        {
            UpdateComboBox("Get-ExchangeServer | Where-Object {$_.ServerRole -like  \"*Mailbox*\"}", "Get-ExchangeServer | Where-Object {$_.ServerRole -like  \"*Mailbox*\"}", comboBoxServer);
        }

        public ServerAndDatabaseControl(IExchangeConnection exchangeConnection, bool isGpoLicensed)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // Combo items are KeyValuePair entries: the display name is shown and the search
            // result Id is kept as the value.
            comboBoxServer.DisplayMember = "Key";
            comboBoxServer.ValueMember = "Value";
            comboBoxDatabase.DisplayMember = "Key";
            comboBoxDatabase.ValueMember = "Value";
            _exchangeConnection = exchangeConnection;

            // check for group policy setting
            if (GroupPolicy.CheckPolicySetting(isGpoLicensed, "\\General", "Automatically select database") == GroupPolicySettings.Enabled)
            {
                // Locks automatic choice on; setting Checked also raises CheckedChanged, which
                // disables both boxes as well.
                checkBoxDatabase.Checked = true;
                checkBoxDatabase.Enabled = false;
                comboBoxServer.Enabled = false;
                comboBoxDatabase.Enabled = false;
                _autoSelectDatabase = true;
            }
        }

        private void CheckBoxDatabaseCheckedChanged(object sender, EventArgs e)
        {
            comboBoxServer.Enabled = !checkBoxDatabase.Checked;
            comboBoxDatabase.Enabled = !checkBoxDatabase.Checked;
        }

        private void UpdateComboBox(string searchCommand, string searchFilter, ComboBox comboBoxObject)
        {
            var cmdletCommand = new CmdletCommand("*", searchCommand, searchFilter, Settings.Default.ExchangeVersion);
            _searcher = _exchangeConnection.GetSearcherByCmdletCommand(cmdletCommand);

            _comboBoxObject = comboBoxObject;

            // RunWorkerAsync throws if the worker is still busy. The loop pumps UI messages so the
            // completed handler can run on the UI thread, and the call returns only once the
            // worker is no longer busy.
            backgroundWorker.RunWorkerAsync();
            while (backgroundWorker.IsBusy)
            {
                Application.DoEvents();
            }
        }

        private void ComboBoxServerDestinationSelectedIndexChanged(object sender, EventArgs e)
        {
            // Empty text means no server is chosen, so the databases are left as they are.
            if (string.IsNullOrEmpty(comboBoxServer.Text))
            {
                return;
            }

            // clear database
            comboBoxDatabase.Items.Clear();

            // exchange version
            var kvpServer = comboBoxServer.SelectedItem as KeyValuePair<string, string>?;

            string strKey = string.Empty;
            if (kvpServer != null)
            {
                strKey = kvpServer.Value.Key;
            }

            if ((strKey == ExchangeVersions.ExchangeServer2010.ToString()) || (strKey != ExchangeVersions.ExchangeServer2013.ToString()))
            {
                comboBoxDatabase.Enabled = false;
            }

            // Backtick, double quote and dollar are escaped with the PowerShell backtick, backtick
            // first so the added escapes are not doubled. For a server named EX$1, the filter
            // becomes Get-MailboxDatabase -Server:"EX`$1".
            string serverName = comboBoxServer.Text.Replace("`", "``").Replace("\"", "`\"").Replace("$", "`$");
            string strFilter = "Get-MailboxDatabase -Server:\"*\"".Replace("*", serverName);
            // The server box is locked while its databases load, so no second search starts on
            // the busy worker.
            comboBoxServer.Enabled = false;
            UpdateComboBox("Get-MailboxDatabase -Server:\"*\"", strFilter, comboBoxDatabase);
            // Re-enabled afterwards unless automatic choice is ticked.
            comboBoxServer.Enabled = !checkBoxDatabase.Checked;
        }

        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Cleared first so that, if Search throws, the completed handler sees null and
            // disables the box instead of loading an earlier result.
            _comboBoxObjectItems = null;
            _comboBoxObjectItems = _searcher.Search();
        }

        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // With no results, the target box is disabled and its items are left unchanged.
            if ((_comboBoxObjectItems == null) || (!_comboBoxObjectItems.Any()))
            {
                _comboBoxObject.Enabled = false;

                return;
            }

            // Items are appended, not replaced; the server handler clears the database box before
            // each search.
            foreach (IObjectSearchResult item in _comboBoxObjectItems)
            {
                _comboBoxObject.Items.Add(new KeyValuePair<string, string>(item.DisplayName, item.Id));
            }

            if (_comboBoxObject.Items.Count > 0)
            {
                // On the server box, selecting the first item raises SelectedIndexChanged, which
                // starts the database search for that server.
                _comboBoxObject.SelectedIndex = 0;
                _comboBoxObject.Enabled = !_autoSelectDatabase;
            }
            else
            {
                _comboBoxObject.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.checkBoxDatabase = new System.Windows.Forms.CheckBox();
            this.labelDatabase = new System.Windows.Forms.Label();
            this.comboBoxServer = new System.Windows.Forms.ComboBox();
            this.labelServer = new System.Windows.Forms.Label();
            this.comboBoxDatabase = new System.Windows.Forms.ComboBox();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panelServer = new System.Windows.Forms.Panel();
            this.panelDatabase = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1.SuspendLayout();
            this.panelServer.SuspendLayout();
            this.panelDatabase.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxDatabase
            // 
            this.checkBoxDatabase.AutoSize = true;
            this.checkBoxDatabase.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.flowLayoutPanel1.SetFlowBreak(this.checkBoxDatabase, true);
            this.checkBoxDatabase.Location = new System.Drawing.Point(3, 115);
            this.checkBoxDatabase.Name = "checkBoxDatabase";
            this.checkBoxDatabase.Size = new System.Drawing.Size(214, 30);
            this.checkBoxDatabase.TabIndex = 1036;
            this.checkBoxDatabase.Text = "Automatically select the target database\r\n(Exchange Server 2010 and above).";
            this.checkBoxDatabase.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBoxDatabase.UseVisualStyleBackColor = true;
            this.checkBoxDatabase.CheckedChanged += new System.EventHandler(this.CheckBoxDatabaseCheckedChanged);
            // 
            // labelDatabase
            // 
            this.labelDatabase.AutoSize = true;
            this.labelDatabase.Location = new System.Drawing.Point(0, 0);
            this.labelDatabase.Name = "labelDatabase";
            this.labelDatabase.Size = new System.Drawing.Size(95, 13);
            this.labelDatabase.TabIndex = 1033;
            this.labelDatabase.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelDatabase.Text = "Mailbox Database:";
            // 
            // comboBoxServer
            // 
            this.comboBoxServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxServer.FormattingEnabled = true;
            this.comboBoxServer.Location = new System.Drawing.Point(0, 18);
            this.comboBoxServer.Name = "comboBoxServerDestination";
            this.comboBoxServer.Size = new System.Drawing.Size(200, 21);
            this.comboBoxServer.TabIndex = 1032;
            this.comboBoxServer.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.comboBoxServer.SelectedIndexChanged += new System.EventHandler(this.ComboBoxServerDestinationSelectedIndexChanged);
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.labelServer.Location = new System.Drawing.Point(0, 0);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(80, 13);
            this.labelServer.TabIndex = 1031;
            this.labelServer.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelServer.Text = "Mailbox Server:";
            // 
            // comboBoxDatabase
            // 
            this.comboBoxDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDatabase.Enabled = false;
            this.comboBoxDatabase.FormattingEnabled = true;
            this.comboBoxDatabase.Location = new System.Drawing.Point(0, 18);
            this.comboBoxDatabase.Name = "comboBoxDatabaseDestination";
            this.comboBoxDatabase.Size = new System.Drawing.Size(200, 21);
            this.comboBoxDatabase.TabIndex = 1034;
            this.comboBoxDatabase.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorkerDoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorkerRunWorkerCompleted);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.panelServer);
            this.flowLayoutPanel1.Controls.Add(this.panelDatabase);
            this.flowLayoutPanel1.Controls.Add(this.checkBoxDatabase);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(236, 156);
            this.flowLayoutPanel1.TabIndex = 1037;
            // 
            // panelServer
            // 
            this.panelServer.Controls.Add(this.labelServer);
            this.panelServer.Controls.Add(this.comboBoxServer);
            this.panelServer.Location = new System.Drawing.Point(3, 3);
            this.panelServer.Name = "panelServer";
            this.panelServer.Size = new System.Drawing.Size(219, 50);
            this.panelServer.TabIndex = 0;
            // 
            // panelDatabase
            // 
            this.panelDatabase.Controls.Add(this.labelDatabase);
            this.panelDatabase.Controls.Add(this.comboBoxDatabase);
            this.panelDatabase.Location = new System.Drawing.Point(3, 59);
            this.panelDatabase.Name = "panelDatabase";
            this.panelDatabase.Size = new System.Drawing.Size(219, 50);
            this.panelDatabase.TabIndex = 1;
            // 
            // ServerAndDatabaseControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ServerAndDatabaseControl";
            this.Size = new System.Drawing.Size(236, 156);
            this.Load += new System.EventHandler(this.ServerAndDatabaseControlLoad);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panelServer.ResumeLayout(false);
            this.panelServer.PerformLayout();
            this.panelDatabase.ResumeLayout(false);
            this.panelDatabase.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
