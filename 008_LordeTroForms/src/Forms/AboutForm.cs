/*
 * Shows an about dialog for the product. The constructor builds a fixed-size window that centers
 * on its parent and cannot be resized, then hosts an AboutControl created from the product info
 * and the user-interaction service. The control's OK button serves as both the accept button and
 * the cancel button, so Enter and Escape both go through it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LordeTro.Forms.UserControls;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Forms.Forms
{
    public class AboutForm : Form
    {
        private IContainer _components;

        public AboutForm(ProductInfo productInfo, IUserInteraction ui)
        {
            InitializeComponent();

            var control = new AboutControl(productInfo, ui);

            AcceptButton = control.ButtonOK;
            CancelButton = control.ButtonOK;
            // The window title is the product name with a fixed label in front of it.
            Text = $"关于{productInfo.Name}";
            Icon = SystemIcons.Application;
            Controls.Add(control);
            // OK is selected after the control is added, so keyboard focus starts on it.
            control.ButtonOK.Select();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_components != null)
                {
                    _components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScroll = false;
            ClientSize = new Size(451, 435);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "AboutForm";
            ResumeLayout(false);
        }

        #endregion
    }
}
