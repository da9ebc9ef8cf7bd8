using System.ComponentModel;
using System.Windows.Forms;

namespace LordeTro.ExchangeTasks.Forms
{
    partial class MailboxPoliciesParameters
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        #region Windows Form Designer generated code        

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxMain = new System.Windows.Forms.GroupBox();
            this.labelPolicy = new System.Windows.Forms.Label();
            this.checkBoxPolicy = new System.Windows.Forms.CheckBox();
            this.buttonPolicyBrowse = new System.Windows.Forms.Button();
            this.pictureBoxPolicy = new System.Windows.Forms.PictureBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPolicy)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(287, 56);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(119, 30);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // groupBoxMain
            // 
            this.groupBoxMain.Controls.Add(this.labelPolicy);
            this.groupBoxMain.Controls.Add(this.checkBoxPolicy);
            this.groupBoxMain.Controls.Add(this.buttonPolicyBrowse);
            this.groupBoxMain.Controls.Add(this.pictureBoxPolicy);
            this.groupBoxMain.Location = new System.Drawing.Point(2, 4);
            this.groupBoxMain.Name = "groupBoxMain";
            this.groupBoxMain.Size = new System.Drawing.Size(530, 46);
            this.groupBoxMain.TabIndex = 0;
            this.groupBoxMain.TabStop = false;
            // 
            // labelPolicy
            // 
            this.labelPolicy.AutoEllipsis = true;
            this.labelPolicy.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelPolicy.Enabled = false;
            this.labelPolicy.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelPolicy.Location = new System.Drawing.Point(32, 14);
            this.labelPolicy.Name = "labelPolicy";
            this.labelPolicy.Size = new System.Drawing.Size(375, 22);
            this.labelPolicy.TabIndex = 1;
            // 
            // checkBoxPolicy
            // 
            this.checkBoxPolicy.AutoSize = true;
            this.checkBoxPolicy.Location = new System.Drawing.Point(10, 18);
            this.checkBoxPolicy.Name = "checkBoxPolicy";
            this.checkBoxPolicy.Size = new System.Drawing.Size(15, 14);
            this.checkBoxPolicy.TabIndex = 0;
            this.checkBoxPolicy.UseVisualStyleBackColor = true;
            this.checkBoxPolicy.Visible = false;
            this.checkBoxPolicy.CheckedChanged += new System.EventHandler(this.CheckBoxPolicyCheckedChanged);
            // 
            // buttonPolicyBrowse
            // 
            this.buttonPolicyBrowse.Enabled = false;
            this.buttonPolicyBrowse.Location = new System.Drawing.Point(414, 14);
            this.buttonPolicyBrowse.Name = "buttonPolicyBrowse";
            this.buttonPolicyBrowse.Size = new System.Drawing.Size(86, 22);
            this.buttonPolicyBrowse.TabIndex = 2;
            this.buttonPolicyBrowse.Text = "&Browse...";
            this.buttonPolicyBrowse.UseVisualStyleBackColor = true;
            this.buttonPolicyBrowse.Click += new System.EventHandler(this.ButtonPolicyBrowseClick);
            // 
            // pictureBoxPolicy
            // 
            this.pictureBoxPolicy.Image = global::LordeTro.ExchangeTasks.Properties.Resources.Required;
            this.pictureBoxPolicy.Location = new System.Drawing.Point(506, 18);
            this.pictureBoxPolicy.Name = "pictureBoxPolicy";
            this.pictureBoxPolicy.Size = new System.Drawing.Size(14, 14);
            this.pictureBoxPolicy.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxPolicy.TabIndex = 11;
            this.pictureBoxPolicy.TabStop = false;
            this.pictureBoxPolicy.Tag = "Required";
            this.pictureBoxPolicy.Visible = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(413, 56);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(119, 30);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // MailboxPoliciesParameters
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(538, 97);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MailboxPoliciesParameters";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Exchange Tasks: Policy Name";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MailboxPoliciesParametersFormClosing);
            this.groupBoxMain.ResumeLayout(false);
            this.groupBoxMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPolicy)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Button buttonOK;
        private PictureBox pictureBoxPolicy;
        private GroupBox groupBoxMain;
        private CheckBox checkBoxPolicy;
        private Button buttonPolicyBrowse;
        private Button buttonCancel;
        private Label labelPolicy;
    }
}
