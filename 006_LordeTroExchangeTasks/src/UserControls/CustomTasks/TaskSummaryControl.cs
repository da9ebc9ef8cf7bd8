using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Models.CustomTasks;
using LordeTro.ExchangeTasks.UserControls.DataGridViewTaskStatus;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks
{
    /// <summary>
    /// Last task wizard page: the count of objects per outcome, and per object its outcome with
    /// the output or the errors of the run. Back returns to the task list, Finish closes.
    /// </summary>
    public sealed class TaskSummaryControl : UserControl
    {
        private Label labelTitle;
        private DataGridView dataGridViewTotals;
        private DataGridView dataGridViewResults;
        private Panel panelButtons;
        private Button buttonBack;
        private Button buttonFinish;

        public TaskSummaryControl(TaskResultCollection taskResults, string taskName, EventHandler backHandler, EventHandler finishHandler)
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            labelTitle.Text = taskName;
            buttonBack.Click += backHandler;
            buttonFinish.Click += finishHandler;
            dataGridViewTotals.DataSource = taskResults.Totals.ToList();
            dataGridViewResults.DataSource = taskResults.ToList();
        }

        private static DataGridView NewGrid(string name, params DataGridViewColumn[] columns)
        {
            var grid = new DataGridView
            {
                Name = name,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                AutoGenerateColumns = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells,
                ReadOnly = true,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            grid.Columns.AddRange(columns);
            return grid;
        }

        private static DataGridViewColumn NewStatusColumn()
        {
            return new DataGridViewTaskStatusColumn { DataPropertyName = "Status", HeaderText = "", AutoSizeMode = DataGridViewAutoSizeColumnMode.None, Width = 20, Resizable = DataGridViewTriState.False };
        }

        private static DataGridViewColumn NewTextColumn(string property, string header, float weight)
        {
            return new DataGridViewTextBoxColumn { DataPropertyName = property, HeaderText = header, FillWeight = weight };
        }

        private void InitializeComponent()
        {
            this.labelTitle = new Label();
            this.dataGridViewTotals = NewGrid("dataGridViewTotals", NewStatusColumn(), NewTextColumn("StatusText", "Result", 200), NewTextColumn("ItemCount", "Objects", 60));
            this.dataGridViewResults = NewGrid("dataGridViewResults", NewStatusColumn(), NewTextColumn("ObjectName", "Name", 100), NewTextColumn("RecipientType", "Recipient Type", 80), NewTextColumn("Details", "Details", 200));
            this.panelButtons = new Panel();
            this.buttonBack = new Button();
            this.buttonFinish = new Button();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Dock = DockStyle.Top;
            this.labelTitle.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(440, 24);
            this.labelTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // dataGridViewTotals
            // 
            this.dataGridViewTotals.Dock = DockStyle.Top;
            this.dataGridViewTotals.Size = new Size(440, 110);
            // 
            // dataGridViewResults
            // 
            this.dataGridViewResults.Dock = DockStyle.Fill;
            this.dataGridViewResults.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonBack);
            this.panelButtons.Controls.Add(this.buttonFinish);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new Size(440, 36);
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonBack.Location = new Point(274, 7);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new Size(75, 23);
            this.buttonBack.Text = "< &Back";
            this.buttonBack.UseVisualStyleBackColor = true;
            // 
            // buttonFinish
            // 
            this.buttonFinish.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonFinish.Location = new Point(355, 7);
            this.buttonFinish.Name = "buttonFinish";
            this.buttonFinish.Size = new Size(75, 23);
            this.buttonFinish.Text = "&Finish";
            this.buttonFinish.UseVisualStyleBackColor = true;
            // 
            // TaskSummaryControl
            // 
            this.Controls.Add(this.dataGridViewResults);
            this.Controls.Add(this.dataGridViewTotals);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.panelButtons);
            this.Name = "TaskSummaryControl";
            this.Size = new Size(440, 300);
            this.ResumeLayout(false);
        }
    }
}
