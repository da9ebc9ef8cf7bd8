/*
 * A fixed dialog with no control box that shows an activity caption and either a status line or a
 * progress bar. ShowProgress sets these controls and shows or hides the form, switching to the UI
 * thread first if needed. UpdateProgress sets the same controls on the caller's thread and leaves
 * showing or hiding to the caller. Both record a hide request in the cancel flag.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LordeTro.Forms.Forms
{
    public sealed class ProgressForm : Form
    {
        private readonly string _title;
        private IWin32Window _owner;
        private bool _cancel;
        private IContainer components;
        private PictureBox picLogo;
        private Label lblActivity;
        private Label lblStatus;
        private Panel panelForMarquee;
        private ProgressBar progressBar1;

        public ProgressForm(string title, IWin32Window owner)
        {
            InitializeComponent();
            _title = title;
            _owner = owner;
            Text = title;
            // Replaces the CenterScreen position set in InitializeComponent.
            StartPosition = FormStartPosition.CenterParent;
        }

        public void SetOwner(IWin32Window newOwner)
        {
            // Passing the form itself is ignored, so it never stores itself as owner.
            if (newOwner != this)
                _owner = newOwner;
        }

        public void ShowProgress(string activity, string status, string currentOperation, bool showProgress, int percentComplete,
            int secondsRemaining, bool toShow = true)
        {
            if (InvokeRequired)
            {
                // Invoke blocks until the UI thread runs this same call, where InvokeRequired is
                // false.
                Invoke(new MethodInvoker(() => ShowProgress(activity, status, currentOperation, showProgress, percentComplete,
                    secondsRemaining, toShow)));
            }
            else
            {
                _cancel = toShow == false;
                if (toShow)
                {
                    lblActivity.Text = activity;
                    lblStatus.Text = status;
                    // The status text appears only when the bar is hidden.
                    lblStatus.Visible = showProgress == false;
                    // With the bar's default 0–100 range, a value outside it throws
                    // ArgumentOutOfRangeException.
                    progressBar1.Value = percentComplete;
                    progressBar1.Visible = showProgress;

                    if (!Visible)
                    {
                        Show();
                    }
                }
                else
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Returns true if the controls changed while the form is hidden, false for a hide request,
        /// and null if the form is already visible.
        /// </summary>
        public bool? UpdateProgress(string activity, string status, string currentOperation, bool showProgress, int percentComplete,
            int secondsRemaining, bool toShow = true)
        {
            _cancel = toShow == false;
            if (toShow)
            {
                lblActivity.Text = activity;
                lblStatus.Text = status;
                lblStatus.Visible = showProgress == false;
                progressBar1.Value = percentComplete;
                progressBar1.Visible = showProgress;
                if (!Visible)
                    return true;
            }
            else
            {
                return false;
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var controlResources = new ComponentResourceManager(typeof (ProgressForm));
            picLogo = new PictureBox();
            lblActivity = new Label();
            lblStatus = new Label();
            panelForMarquee = new Panel();
            progressBar1 = new ProgressBar();
            ((ISupportInitialize)(picLogo)).BeginInit();
            panelForMarquee.SuspendLayout();
            SuspendLayout();
            // 
            // picLogo
            // 
            picLogo.BackgroundImage = Properties.Resources.UBLogoAnimation;
            picLogo.Location = new Point(19, 13);
            picLogo.Name = "picLogo";
            picLogo.Size = new Size(128, 54);
            picLogo.SizeMode = PictureBoxSizeMode.StretchImage;
            picLogo.TabIndex = 0;
            picLogo.TabStop = false;
            // 
            // lblActivity
            // 
            lblActivity.Font = new Font("Microsoft Sans Serif", 9.749999F, FontStyle.Bold, GraphicsUnit.Point, 163);
            lblActivity.Location = new Point(151, 13);
            lblActivity.Name = "lblActivity";
            lblActivity.Size = new Size(63, 15);
            lblActivity.TabIndex = 13;
            lblActivity.Text = "Hoạt động";
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.Location = new Point(151, 40);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(39, 13);
            lblStatus.TabIndex = 18;
            lblStatus.Text = "Trạng thái";
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panelForMarquee
            // 
            panelForMarquee.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            panelForMarquee.Controls.Add(progressBar1);
            panelForMarquee.Controls.Add(picLogo);
            panelForMarquee.Controls.Add(lblStatus);
            panelForMarquee.Controls.Add(lblActivity);
            panelForMarquee.Location = new Point(10, 116);
            panelForMarquee.Name = "panelForMarquee";
            panelForMarquee.Size = new Size(322, 32);
            panelForMarquee.Dock = DockStyle.Fill;
            panelForMarquee.TabIndex = 49;
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(10, 83);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(322, 26);
            progressBar1.TabIndex = 48;
            progressBar1.Visible = false;
            // 
            // ProgressForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(340, 153);
            ControlBox = false;
            Controls.Add(panelForMarquee);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((Icon)(controlResources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProgressForm";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Form";
            ((ISupportInitialize)(picLogo)).EndInit();
            panelForMarquee.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
