using System;
using System.Drawing;
using System.Windows.Forms;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks
{
    /// <summary>
    /// Task wizard page that shows a message in place of the task list (for example when no task
    /// applies), with one button that raises the given handler.
    /// </summary>
    public sealed class TaskSelectionCustomMessage : UserControl
    {
        private PictureBox pictureBoxBanner;
        private Label labelMessage;
        private Panel panelButtons;
        private Button buttonAction;

        public TaskSelectionCustomMessage(string message, EventHandler buttonHandler, Image sideBanner, bool showSideBanner, string buttonText)
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            pictureBoxBanner.Image = sideBanner;
            pictureBoxBanner.Visible = showSideBanner && sideBanner != null;
            labelMessage.Text = message;
            buttonAction.Text = buttonText;
            buttonAction.Click += buttonHandler;
        }

        private void InitializeComponent()
        {
            this.pictureBoxBanner = new PictureBox();
            this.labelMessage = new Label();
            this.panelButtons = new Panel();
            this.buttonAction = new Button();
            this.SuspendLayout();
            // 
            // pictureBoxBanner
            // 
            this.pictureBoxBanner.Dock = DockStyle.Left;
            this.pictureBoxBanner.Name = "pictureBoxBanner";
            this.pictureBoxBanner.Size = new Size(120, 300);
            this.pictureBoxBanner.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // labelMessage
            // 
            this.labelMessage.Dock = DockStyle.Fill;
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Padding = new Padding(10);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonAction);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new Size(440, 36);
            // 
            // buttonAction
            // 
            this.buttonAction.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonAction.Location = new Point(355, 7);
            this.buttonAction.Name = "buttonAction";
            this.buttonAction.Size = new Size(75, 23);
            this.buttonAction.UseVisualStyleBackColor = true;
            // 
            // TaskSelectionCustomMessage
            // 
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.pictureBoxBanner);
            this.Name = "TaskSelectionCustomMessage";
            this.Size = new Size(560, 300);
            this.ResumeLayout(false);
        }
    }
}
