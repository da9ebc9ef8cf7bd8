using System.Windows.Forms;

using LordeTro.ExchangeTasks.Properties;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    partial class PropertySheetResource
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.labelTitle = new System.Windows.Forms.Label();
            this.maskedTextBoxCapacity = new System.Windows.Forms.MaskedTextBox();
            this.labelCapacity = new System.Windows.Forms.Label();
            this.labelSubTitle = new System.Windows.Forms.Label();
            this.horizontalLine1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelTitle.Location = new System.Drawing.Point(6, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(175, 15);
            this.labelTitle.TabIndex = 2;
            this.labelTitle.Text = "Resource Capacity Setting";
            // 
            // maskedTextBoxCapacity
            // 
            this.maskedTextBoxCapacity.AllowPromptAsInput = false;
            this.maskedTextBoxCapacity.AsciiOnly = true;
            this.maskedTextBoxCapacity.BeepOnError = true;
            this.maskedTextBoxCapacity.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.maskedTextBoxCapacity.HidePromptOnLeave = true;
            this.maskedTextBoxCapacity.Location = new System.Drawing.Point(92, 83);
            this.maskedTextBoxCapacity.Mask = "00000";
            this.maskedTextBoxCapacity.Name = "maskedTextBoxCapacity";
            this.maskedTextBoxCapacity.RejectInputOnFirstFailure = true;
            this.maskedTextBoxCapacity.Size = new System.Drawing.Size(286, 20);
            this.maskedTextBoxCapacity.TabIndex = 12;
            this.maskedTextBoxCapacity.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.maskedTextBoxCapacity.ValidatingType = typeof(int);
            this.maskedTextBoxCapacity.TextChanged += new System.EventHandler(this.TextBoxCapacityTextChanged);
            // 
            // labelCapacity
            // 
            this.labelCapacity.AutoSize = true;
            this.labelCapacity.Location = new System.Drawing.Point(6, 86);
            this.labelCapacity.Name = "labelCapacity";
            this.labelCapacity.Size = new System.Drawing.Size(51, 13);
            this.labelCapacity.TabIndex = 1;
            this.labelCapacity.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelCapacity.Text = "Capacity:";
            // 
            // labelSubTitle
            // 
            this.labelSubTitle.AutoSize = true;
            this.labelSubTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelSubTitle.Location = new System.Drawing.Point(6, 53);
            this.labelSubTitle.Name = "labelSubTitle";
            this.labelSubTitle.Size = new System.Drawing.Size(336, 13);
            this.labelSubTitle.TabIndex = 0;
            this.labelSubTitle.Text = "Please type the amount of users that can accommodate this resource.";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 9;
            // 
            // PropertySheetResource
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.maskedTextBoxCapacity);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.labelCapacity);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelSubTitle);
            this.Name = "PropertySheetResource";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Label labelTitle;
        private MaskedTextBox maskedTextBoxCapacity;
        private Label labelCapacity;
        private Label labelSubTitle;
        private Label horizontalLine1;
    }
}
