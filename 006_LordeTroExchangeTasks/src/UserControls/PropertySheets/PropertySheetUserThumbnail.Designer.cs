using System.Windows.Forms;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
	partial class PropertySheetUserThumbnail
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
			if (disposing && (components != null)) {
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
            this.lblImageWarning = new System.Windows.Forms.Label();
            this.buttonLoadCurrent = new System.Windows.Forms.Button();
            this.pictureBoxUserThumbnail = new System.Windows.Forms.PictureBox();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonChange = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.horizontalLine1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUserThumbnail)).BeginInit();
            this.SuspendLayout();
            // 
            // lblImageWarning
            // 
            this.lblImageWarning.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lblImageWarning.Location = new System.Drawing.Point(6, 56);
            this.lblImageWarning.Name = "lblImageWarning";
            this.lblImageWarning.Size = new System.Drawing.Size(85, 69);
            this.lblImageWarning.TabIndex = 1;
            this.lblImageWarning.Text = "Image size limit is 10KB. ";
            // 
            // buttonLoadCurrent
            // 
            this.buttonLoadCurrent.Enabled = false;
            this.buttonLoadCurrent.Location = new System.Drawing.Point(303, 148);
            this.buttonLoadCurrent.Name = "buttonLoadCurrent";
            this.buttonLoadCurrent.Size = new System.Drawing.Size(75, 23);
            this.buttonLoadCurrent.TabIndex = 0;
            this.buttonLoadCurrent.Text = "Current";
            this.buttonLoadCurrent.UseVisualStyleBackColor = true;
            this.buttonLoadCurrent.Visible = false;
            this.buttonLoadCurrent.Click += new System.EventHandler(this.buttonLoadCurrent_Click);
            // 
            // pictureBoxUserThumbnail
            // 
            this.pictureBoxUserThumbnail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxUserThumbnail.Location = new System.Drawing.Point(160, 56);
            this.pictureBoxUserThumbnail.Name = "pictureBoxUserThumbnail";
            this.pictureBoxUserThumbnail.Size = new System.Drawing.Size(115, 115);
            this.pictureBoxUserThumbnail.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxUserThumbnail.TabIndex = 1;
            this.pictureBoxUserThumbnail.TabStop = false;
            // 
            // buttonRemove
            // 
            this.buttonRemove.Location = new System.Drawing.Point(303, 100);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(75, 23);
            this.buttonRemove.TabIndex = 0;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // buttonChange
            // 
            this.buttonChange.Location = new System.Drawing.Point(303, 56);
            this.buttonChange.Name = "buttonChange";
            this.buttonChange.Size = new System.Drawing.Size(75, 23);
            this.buttonChange.TabIndex = 0;
            this.buttonChange.Text = "Change";
            this.buttonChange.UseVisualStyleBackColor = true;
            this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label2.Location = new System.Drawing.Point(6, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(109, 15);
            this.label2.TabIndex = 5;
            this.label2.Text = "User Thumbnail";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 9;
            // 
            // PropertySheetUserThumbnail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblImageWarning);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.buttonLoadCurrent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pictureBoxUserThumbnail);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonChange);
            this.Name = "PropertySheetUserThumbnail";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUserThumbnail)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

        private PictureBox pictureBoxUserThumbnail;
        private Button buttonRemove;
        private Button buttonChange;
        private Button buttonLoadCurrent;
        private Label lblImageWarning;
        private Label label2;
        private Label horizontalLine1;
	}
}
