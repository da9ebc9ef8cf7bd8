using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LordeTro.Forms.UserControls.DataGridViewObjectType;
using LordeTro.Shared.Domain;

namespace LordeTro.Forms.Forms
{
    partial class ObjectSearchForm
    {
        private IContainer components;
        private ToolStrip toolStrip;
        private GroupBox gbBottom;
        private Panel pnlResults;
        private GroupBox gbResults;
        private Button btnOk;
        private Button btnCancel;
        private ToolStripLabel tslTextToSearch;
        private ToolStripButton tsStart;
        private ToolStripButton tsbClear;
        private ToolStripSeparator tsSeparator3;
        private ToolStripLabel tslFound;
        private ToolStripLabel tslFoundCount;
        private BackgroundWorker bgwObjSearch;
        private ToolStripSeparator tsSeparator2;
        private ToolStripLabel tslDepth;
        private ToolStripTextBox tstbDepth;
        private ToolStripSeparator tsSeparator4;
        private ToolStripSeparator tsSeparator5;
        private Label lblStatus;
        private DataGridView dgResults;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private Label lblSearching;
        private DataGridViewObjectTypeColumn dataGridViewObjectTypeColumn1;
        private ToolStripSeparator tsSeparator1;
        private ToolStripTextBox txtSearchString;
        private DataGridViewObjectTypeColumn colObjectType;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colPath;
        private ToolStripLabel tsbSearchScopes;
        private ToolStripComboBox tscbSearchScope;

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ObjectSearchForm));
            this.toolStrip = new ToolStrip();
            this.tsbSearchScopes = new ToolStripLabel();
            this.tscbSearchScope = new ToolStripComboBox();
            this.tsSeparator1 = new ToolStripSeparator();
            this.tslTextToSearch = new ToolStripLabel();
            this.txtSearchString = new ToolStripTextBox();
            this.tsSeparator2 = new ToolStripSeparator();
            this.tsStart = new ToolStripButton();
            this.tsSeparator3 = new ToolStripSeparator();
            this.tslDepth = new ToolStripLabel();
            this.tstbDepth = new ToolStripTextBox();
            this.tsSeparator4 = new ToolStripSeparator();
            this.tsbClear = new ToolStripButton();
            this.tsSeparator5 = new ToolStripSeparator();
            this.tslFound = new ToolStripLabel();
            this.tslFoundCount = new ToolStripLabel();
            this.gbBottom = new GroupBox();
            this.lblSearching = new Label();
            this.lblStatus = new Label();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.pnlResults = new Panel();
            this.gbResults = new GroupBox();
            this.dgResults = new DataGridView();
            this.colObjectType = new DataGridViewObjectTypeColumn();
            this.colName = new DataGridViewTextBoxColumn();
            this.colPath = new DataGridViewTextBoxColumn();
            this.bgwObjSearch = new BackgroundWorker();
            this.dataGridViewObjectTypeColumn1 = new DataGridViewObjectTypeColumn();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.toolStrip.SuspendLayout();
            this.gbBottom.SuspendLayout();
            this.pnlResults.SuspendLayout();
            this.gbResults.SuspendLayout();
            ((ISupportInitialize)(this.dgResults)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.BackgroundImageLayout = ImageLayout.None;
            this.toolStrip.CanOverflow = false;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
            this.tsbSearchScopes,
            this.tscbSearchScope,
            this.tsSeparator1,
            this.tslTextToSearch,
            this.txtSearchString,
            this.tsSeparator2,
            this.tsStart,
            this.tsSeparator3,
            this.tslDepth,
            this.tstbDepth,
            this.tsSeparator4,
            this.tsbClear,
            this.tsSeparator5,
            this.tslFound,
            this.tslFoundCount});
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new Padding(0, 0, 1, 0);
            this.toolStrip.Size = new Size(784, 25);
            this.toolStrip.Stretch = true;
            this.toolStrip.TabIndex = 0;
            this.toolStrip.TabStop = true;
            // 
            // tsbSearchScopes
            // 
            this.tsbSearchScopes.Name = "tsbSearchScopes";
            this.tsbSearchScopes.Size = new Size(43, 22);
            this.tsbSearchScopes.Text = "Scope:";
            // 
            // tscbSearchScope
            // 
            this.tscbSearchScope.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tscbSearchScope.Name = "tscbSearchScope";
            this.tscbSearchScope.Size = new Size(121, 25);
            // 
            // tsSeparator1
            // 
            this.tsSeparator1.Name = "tsSeparator1";
            this.tsSeparator1.Size = new Size(6, 25);
            // 
            // tslTextToSearch
            // 
            this.tslTextToSearch.Name = "tslTextToSearch";
            this.tslTextToSearch.Size = new Size(31, 22);
            this.tslTextToSearch.Text = "Text:";
            // 
            // txtSearchString
            // 
            this.txtSearchString.AutoSize = false;
            this.txtSearchString.BorderStyle = BorderStyle.FixedSingle;
            this.txtSearchString.MaxLength = 255;
            this.txtSearchString.Name = "txtSearchString";
            this.txtSearchString.Overflow = ToolStripItemOverflow.Never;
            this.txtSearchString.Size = new Size(200, 25);
            this.txtSearchString.Enter += new System.EventHandler(this.txtSearchString_Enter);
            // 
            // tsSeparator2
            // 
            this.tsSeparator2.Name = "tsSeparator2";
            this.tsSeparator2.Size = new Size(6, 25);
            // 
            // tsStart
            // 
            this.tsStart.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.tsStart.Image = ((Image)(resources.GetObject("tsStart.Image")));
            this.tsStart.ImageTransparentColor = Color.Magenta;
            this.tsStart.Name = "tsStart";
            this.tsStart.Overflow = ToolStripItemOverflow.Never;
            this.tsStart.Size = new Size(51, 22);
            this.tsStart.Text = Properties.Resources.SEARCHER_FIND_BUTTON;
            this.tsStart.Click += new System.EventHandler(this.tsStart_Click);
            // 
            // tsSeparator3
            // 
            this.tsSeparator3.Name = "tsSeparator3";
            this.tsSeparator3.Overflow = ToolStripItemOverflow.Never;
            this.tsSeparator3.Size = new Size(6, 25);
            // 
            // tslDepth
            // 
            this.tslDepth.Name = "tslDepth";
            this.tslDepth.Size = new Size(42, 22);
            this.tslDepth.Text = "Depth:";
            // 
            // tstbDepth
            // 
            this.tstbDepth.AutoSize = false;
            this.tstbDepth.AutoToolTip = false;
            this.tstbDepth.BorderStyle = BorderStyle.FixedSingle;
            this.tstbDepth.MaxLength = 3;
            this.tstbDepth.Name = "tstbDepth";
            this.tstbDepth.ShortcutsEnabled = false;
            this.tstbDepth.Size = new Size(30, 25);
            this.tstbDepth.Text = "0";
            this.tstbDepth.TextBoxTextAlign = HorizontalAlignment.Right;
            this.tstbDepth.Enter += new System.EventHandler(this.tstbDepth_Enter);
            // 
            // tsSeparator4
            // 
            this.tsSeparator4.Name = "tsSeparator4";
            this.tsSeparator4.Size = new Size(6, 25);
            // 
            // tsbClear
            // 
            this.tsbClear.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.tsbClear.Image = ((Image)(resources.GetObject("tsbClear.Image")));
            this.tsbClear.ImageTransparentColor = Color.Magenta;
            this.tsbClear.Name = "tsbClear";
            this.tsbClear.Overflow = ToolStripItemOverflow.Never;
            this.tsbClear.Size = new Size(54, 22);
            this.tsbClear.Text = "Clear";
            this.tsbClear.Click += new System.EventHandler(this.tsbClear_Click);
            // 
            // tsSeparator5
            // 
            this.tsSeparator5.Name = "tsSeparator5";
            this.tsSeparator5.Size = new Size(6, 25);
            // 
            // tslFound
            // 
            this.tslFound.Name = "tslFound";
            this.tslFound.Overflow = ToolStripItemOverflow.Never;
            this.tslFound.Size = new Size(44, 22);
            this.tslFound.Text = "Found:";
            // 
            // tslFoundCount
            // 
            this.tslFoundCount.Name = "tslFoundCount";
            this.tslFoundCount.Overflow = ToolStripItemOverflow.Never;
            this.tslFoundCount.Size = new Size(13, 22);
            this.tslFoundCount.Text = "0";
            // 
            // gbBottom
            // 
            this.gbBottom.Controls.Add(this.lblSearching);
            this.gbBottom.Controls.Add(this.lblStatus);
            this.gbBottom.Controls.Add(this.btnCancel);
            this.gbBottom.Controls.Add(this.btnOk);
            this.gbBottom.Dock = DockStyle.Bottom;
            this.gbBottom.Location = new Point(0, 502);
            this.gbBottom.Name = "gbBottom";
            this.gbBottom.Size = new Size(784, 60);
            this.gbBottom.TabIndex = 2;
            this.gbBottom.TabStop = false;
            // 
            // lblSearching
            // 
            this.lblSearching.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblSearching.Image = Properties.Resources.ProgressIndicator;
            this.lblSearching.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblSearching.Location = new Point(12, 24);
            this.lblSearching.Name = "lblSearching";
            this.lblSearching.Size = new Size(120, 23);
            this.lblSearching.TabIndex = 0;
            this.lblSearching.Text = "Searching...";
            this.lblSearching.TextAlign = ContentAlignment.MiddleRight;
            this.lblSearching.Visible = false;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new Point(150, 29);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(0, 13);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(697, 24);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new Point(616, 24);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pnlResults
            // 
            this.pnlResults.Controls.Add(this.gbResults);
            this.pnlResults.Dock = DockStyle.Fill;
            this.pnlResults.Location = new Point(0, 25);
            this.pnlResults.Name = "pnlResults";
            this.pnlResults.Size = new Size(784, 477);
            this.pnlResults.TabIndex = 1;
            // 
            // gbResults
            // 
            this.gbResults.Controls.Add(this.dgResults);
            this.gbResults.Dock = DockStyle.Fill;
            this.gbResults.Location = new Point(0, 0);
            this.gbResults.Name = "gbResults";
            this.gbResults.Size = new Size(784, 477);
            this.gbResults.TabIndex = 0;
            this.gbResults.TabStop = false;
            // 
            // dgResults
            // 
            this.dgResults.AllowUserToAddRows = false;
            this.dgResults.AllowUserToDeleteRows = false;
            this.dgResults.AllowUserToOrderColumns = true;
            this.dgResults.AllowUserToResizeRows = false;
            this.dgResults.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgResults.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgResults.Columns.AddRange(new DataGridViewColumn[] {
            this.colObjectType,
            this.colName,
            this.colPath});
            this.dgResults.Dock = DockStyle.Fill;
            this.dgResults.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgResults.GridColor = SystemColors.ControlLight;
            this.dgResults.Location = new Point(3, 16);
            this.dgResults.Name = "dgResults";
            this.dgResults.ReadOnly = true;
            this.dgResults.RowHeadersVisible = false;
            this.dgResults.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgResults.ShowCellErrors = false;
            this.dgResults.ShowEditingIcon = false;
            this.dgResults.ShowRowErrors = false;
            this.dgResults.Size = new Size(778, 458);
            this.dgResults.TabIndex = 0;
            this.dgResults.CellDoubleClick += new DataGridViewCellEventHandler(this.dgResults_CellDoubleClick);
            this.dgResults.SelectionChanged += new System.EventHandler(this.dgResults_SelectionChanged);
            // 
            // colObjectType
            // 
            this.colObjectType.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.colObjectType.DataPropertyName = "Type";
            this.colObjectType.DefaultObjectClass = ObjectClasses.Unknown;
            this.colObjectType.Frozen = true;
            this.colObjectType.HeaderText = "";
            this.colObjectType.Name = "colObjectType";
            this.colObjectType.ReadOnly = true;
            this.colObjectType.Resizable = DataGridViewTriState.False;
            this.colObjectType.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colObjectType.Width = 24;
            // 
            // colName
            // 
            this.colName.DataPropertyName = "DisplayName";
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colPath
            // 
            this.colPath.DataPropertyName = "AdditionalDisplayInfo";
            this.colPath.HeaderText = "Path";
            this.colPath.Name = "colPath";
            this.colPath.ReadOnly = true;
            // 
            // bgwObjSearch
            // 
            this.bgwObjSearch.WorkerSupportsCancellation = true;
            this.bgwObjSearch.DoWork += new DoWorkEventHandler(this.bgwObjSearch_DoWork);
            this.bgwObjSearch.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bgwObjSearch_RunWorkerCompleted);
            // 
            // dataGridViewObjectTypeColumn1
            // 
            this.dataGridViewObjectTypeColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewObjectTypeColumn1.DataPropertyName = "ObjectClass";
            this.dataGridViewObjectTypeColumn1.DefaultObjectClass = ObjectClasses.Unknown;
            this.dataGridViewObjectTypeColumn1.Frozen = true;
            this.dataGridViewObjectTypeColumn1.HeaderText = "";
            this.dataGridViewObjectTypeColumn1.Name = "dataGridViewObjectTypeColumn1";
            this.dataGridViewObjectTypeColumn1.Resizable = DataGridViewTriState.False;
            this.dataGridViewObjectTypeColumn1.Width = 24;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn1.HeaderText = "Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 300;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Path";
            this.dataGridViewTextBoxColumn2.HeaderText = "Path";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Width = 450;
            // 
            // ObjectSearchForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new Size(784, 562);
            this.Controls.Add(this.pnlResults);
            this.Controls.Add(this.gbBottom);
            this.Controls.Add(this.toolStrip);
            this.KeyPreview = true;
            this.MinimumSize = new Size(600, 400);
            this.Name = "ObjectSearchForm";
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Object search";
            this.FormClosing += new FormClosingEventHandler(this.ObjectSearchForm_FormClosing);
            this.KeyPress += new KeyPressEventHandler(this.ObjectSearchForm_KeyPress);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.gbBottom.ResumeLayout(false);
            this.gbBottom.PerformLayout();
            this.pnlResults.ResumeLayout(false);
            this.gbResults.ResumeLayout(false);
            ((ISupportInitialize)(this.dgResults)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
