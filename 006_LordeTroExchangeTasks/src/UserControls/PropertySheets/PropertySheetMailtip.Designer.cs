using System.ComponentModel;
using System.Windows.Forms;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    public partial class PropertySheetMailtip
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxObjectMailtip = new System.Windows.Forms.TextBox();
            this.lblMailtipText = new System.Windows.Forms.Label();
            this.checkBoxMailtipEnable = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.horizontalLine1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxObjectMailtip
            // 
            this.textBoxObjectMailtip.Location = new System.Drawing.Point(31, 101);
            this.textBoxObjectMailtip.Multiline = true;
            this.textBoxObjectMailtip.Name = "textBoxObjectMailtip";
            this.textBoxObjectMailtip.Size = new System.Drawing.Size(347, 123);
            this.textBoxObjectMailtip.TabIndex = 4;
            this.textBoxObjectMailtip.TextChanged += new System.EventHandler(this.textBoxObjectMailtip_TextChanged);
            // 
            // lblMailtipText
            // 
            this.lblMailtipText.AutoSize = true;
            this.lblMailtipText.Location = new System.Drawing.Point(28, 85);
            this.lblMailtipText.Name = "lblMailtipText";
            this.lblMailtipText.Size = new System.Drawing.Size(126, 13);
            this.lblMailtipText.TabIndex = 2;
            this.lblMailtipText.Text = "MailTips for this recipient:";
            // 
            // checkBoxMailtipEnable
            // 
            this.checkBoxMailtipEnable.AutoSize = true;
            this.checkBoxMailtipEnable.Location = new System.Drawing.Point(9, 54);
            this.checkBoxMailtipEnable.Name = "checkBoxMailtipEnable";
            this.checkBoxMailtipEnable.Size = new System.Drawing.Size(162, 17);
            this.checkBoxMailtipEnable.TabIndex = 0;
            this.checkBoxMailtipEnable.Text = "Enable MailTip for this object";
            this.checkBoxMailtipEnable.UseVisualStyleBackColor = true;
            this.checkBoxMailtipEnable.CheckedChanged += new System.EventHandler(this.checkBoxMailtipEnable_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label2.Location = new System.Drawing.Point(6, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(62, 15);
            this.label2.TabIndex = 6;
            this.label2.Text = "MailTips";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 8;
            // 
            // PropertySheetMailtip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.textBoxObjectMailtip);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.lblMailtipText);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.checkBoxMailtipEnable);
            this.Name = "PropertySheetMailtip";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TextBox textBoxObjectMailtip;
        private Label lblMailtipText;
        private CheckBox checkBoxMailtipEnable;
        private Label label2;
        private Label horizontalLine1;
    }
}
