using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Models.CustomTasks;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks
{
    /// <summary>
    /// Task wizard page that lists the applicable tasks by category and shows the details of the
    /// selected one, including whether its signature was verified; the button (or a double click)
    /// raises the next handler.
    /// </summary>
    public sealed class TaskSelection : UserControl
    {
        private PictureBox pictureBoxBanner;
        private ListView listViewTasks;
        private ColumnHeader columnHeaderName;
        private ImageList imageListTasks;
        private TextBox textBoxDetails;
        private Panel panelButtons;
        private Button buttonNext;

        public TaskSelection(IEnumerable<CustomTask> tasks, EventHandler nextHandler, Image sideBanner, bool showSideBanner, string buttonText)
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            pictureBoxBanner.Image = sideBanner;
            pictureBoxBanner.Visible = showSideBanner && sideBanner != null;
            buttonNext.Text = buttonText;
            buttonNext.Click += nextHandler;

            foreach (var task in tasks)
            {
                var category = string.IsNullOrEmpty(task.Category) ? "General" : task.Category;
                var group = listViewTasks.Groups.Cast<ListViewGroup>().FirstOrDefault(g => g.Header == category)
                            ?? listViewTasks.Groups.Add(category, category);
                var item = new ListViewItem(task.Name, group) { Tag = task };
                if (task.Picture != null)
                {
                    imageListTasks.Images.Add(task.Picture);
                    item.ImageIndex = imageListTasks.Images.Count - 1;
                }
                listViewTasks.Items.Add(item);
            }

            if (listViewTasks.Items.Count > 0)
            {
                listViewTasks.Items[0].Selected = true;
            }
            ShowDetails();
        }

        public CustomTask GetSelectedTask()
        {
            return listViewTasks.SelectedItems.Count == 0 ? null : listViewTasks.SelectedItems[0].Tag as CustomTask;
        }

        private void ShowDetails()
        {
            var task = GetSelectedTask();
            buttonNext.Enabled = task != null;
            if (task == null)
            {
                textBoxDetails.Text = string.Empty;
                return;
            }

            var signature = !task.Signed ? "Not signed" : task.SignatureValid ? "Signed, signature verified" : "Signed, signature not verified";
            textBoxDetails.Text = string.Join(Environment.NewLine, new[]
            {
                task.Name,
                "Author: " + task.Author,
                signature,
                string.Empty,
                task.Description,
                string.Empty,
                task.Disclaimer
            });
        }

        private void ListViewTasksSelectedIndexChanged(object sender, EventArgs e)
        {
            ShowDetails();
        }

        private void ListViewTasksDoubleClick(object sender, EventArgs e)
        {
            if (GetSelectedTask() != null)
            {
                buttonNext.PerformClick();
            }
        }

        private void InitializeComponent()
        {
            this.pictureBoxBanner = new PictureBox();
            this.listViewTasks = new ListView();
            this.columnHeaderName = new ColumnHeader();
            this.imageListTasks = new ImageList();
            this.textBoxDetails = new TextBox();
            this.panelButtons = new Panel();
            this.buttonNext = new Button();
            this.SuspendLayout();
            // 
            // pictureBoxBanner
            // 
            this.pictureBoxBanner.Dock = DockStyle.Left;
            this.pictureBoxBanner.Name = "pictureBoxBanner";
            this.pictureBoxBanner.Size = new Size(120, 300);
            this.pictureBoxBanner.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // listViewTasks
            // 
            this.listViewTasks.Columns.Add(this.columnHeaderName);
            this.listViewTasks.Dock = DockStyle.Fill;
            this.listViewTasks.FullRowSelect = true;
            this.listViewTasks.HeaderStyle = ColumnHeaderStyle.None;
            this.listViewTasks.HideSelection = false;
            this.listViewTasks.MultiSelect = false;
            this.listViewTasks.Name = "listViewTasks";
            this.listViewTasks.SmallImageList = this.imageListTasks;
            this.listViewTasks.View = View.Details;
            this.listViewTasks.SelectedIndexChanged += new EventHandler(this.ListViewTasksSelectedIndexChanged);
            this.listViewTasks.DoubleClick += new EventHandler(this.ListViewTasksDoubleClick);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Task";
            this.columnHeaderName.Width = 300;
            // 
            // imageListTasks
            // 
            this.imageListTasks.ColorDepth = ColorDepth.Depth32Bit;
            this.imageListTasks.ImageSize = new Size(16, 16);
            // 
            // textBoxDetails
            // 
            this.textBoxDetails.Dock = DockStyle.Bottom;
            this.textBoxDetails.Multiline = true;
            this.textBoxDetails.Name = "textBoxDetails";
            this.textBoxDetails.ReadOnly = true;
            this.textBoxDetails.ScrollBars = ScrollBars.Vertical;
            this.textBoxDetails.Size = new Size(440, 110);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonNext);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new Size(440, 36);
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonNext.Location = new Point(355, 7);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new Size(75, 23);
            this.buttonNext.UseVisualStyleBackColor = true;
            // 
            // TaskSelection
            // 
            this.Controls.Add(this.listViewTasks);
            this.Controls.Add(this.textBoxDetails);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.pictureBoxBanner);
            this.Name = "TaskSelection";
            this.Size = new Size(560, 300);
            this.ResumeLayout(false);
        }
    }
}
