using System;
using System.Windows.Forms;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
    /// <summary>
    /// Override the Entry Control to have the functionality for picking up a picture and put it in the value but not show it.
    /// </summary>
    public class PictureControl : UserControl
    {
        #region Fields

        private const string DIALOG_FILTER = "Image Files|*.jpeg;*.jpg";
        private string _imageString;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value
        {
            get
            {
                // Value returns only a file path chosen with Change, never image data. After
                // Remove it is empty. A picture loaded from a base64 value leaves it unset.
                return pictureBox.ImageLocation;
            }

            set
            {
                // Null or empty input shows the placeholder image and clears any chosen file.
                if (string.IsNullOrEmpty(value))
                {
                    pictureBox.ImageLocation = "";
                    pictureBox.Image = Properties.Resources.NoThumbnail;
                    return;
                }

                // Once a file has been chosen, incoming values are ignored so the pending choice
                // is not overwritten.
                if(!string.IsNullOrEmpty(pictureBox.ImageLocation))
                {
                    return;
                }

                // no need for refresh, same image
                if (value == _imageString)
                {
                    return;
                }

                // The value must be valid base64, or this throws FormatException. GDI+ needs the
                // source stream to stay open for the life of the Image, so the stream is not
                // disposed here.
                byte[] bytes = Convert.FromBase64String(value);
                System.IO.MemoryStream stream = new System.IO.MemoryStream(bytes, 0, bytes.Length);
                stream.Write(bytes, 0, bytes.Length);
                stream.Position = 0;
                pictureBox.Image = System.Drawing.Image.FromStream(stream, true);
                // The string is recorded only after decoding succeeds, so a failed value is
                // attempted again next time.
                _imageString = value;
            }
        }

        #endregion
        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PictureControl"/> class.
        /// </summary>
        public PictureControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Misc

        /// <summary>
        /// Point to a new picture.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void ButtonChangeClick(object sender, EventArgs e)
        {
            try
            {
                // Only JPEG files are offered. Errors are logged rather than shown, and the
                // previous picture stays in place.
                var fileDialog = new OpenFileDialog();
                fileDialog.Filter = DIALOG_FILTER;
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    pictureBox.ImageLocation = fileDialog.FileName;
                }
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "Load Picture");
            }
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // Clearing ImageLocation makes Value empty. The placeholder image is shown in place of
            // the picture.
            pictureBox.ImageLocation = "";
            pictureBox.Image = Properties.Resources.NoThumbnail;
        }

        #endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonChange = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();

            // pictureBox
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox.Location = new System.Drawing.Point(3, 3);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(115, 115);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox.TabIndex = 4;
            this.pictureBox.TabStop = false;

            // buttonRemove
            this.buttonRemove.Location = new System.Drawing.Point(124, 32);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(75, 23);
            this.buttonRemove.TabIndex = 3;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);

            // buttonChange
            this.buttonChange.Location = new System.Drawing.Point(124, 3);
            this.buttonChange.Name = "buttonChange";
            this.buttonChange.Size = new System.Drawing.Size(75, 23);
            this.buttonChange.TabIndex = 2;
            this.buttonChange.Text = "Change";
            this.buttonChange.UseVisualStyleBackColor = true;
            this.buttonChange.Click += new System.EventHandler(this.ButtonChangeClick);

            // PictureControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonChange);
            this.Name = "PictureControl";
            this.Size = new System.Drawing.Size(200, 124);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonChange;

        #endregion
    }
}
