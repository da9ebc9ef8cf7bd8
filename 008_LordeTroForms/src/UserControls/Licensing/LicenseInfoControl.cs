using System.Windows.Forms;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Forms.UserControls.Licensing
{
    /// <summary>
    /// The licensing view shown when no licence could be read: it offers to enter a key or to
    /// activate offline (both disabled when read-only), or to continue.
    /// </summary>
    public class LicenseInfoControl : UserControl
    {
        public LicenseInfoControl(ProductInfo productInfo, ILicenseManager licenseManager, bool readOnly)
        {
            Padding = new Padding(10);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(NewButton("btnContinue", "Continue", ButtonType.Continue, true));
            buttons.Controls.Add(NewButton("btnOfflineActivation", "Offline activation", ButtonType.OfflineActivation, !readOnly));
            buttons.Controls.Add(NewButton("btnEnterLicense", "Enter license", ButtonType.EnterLicense, !readOnly));
            Controls.Add(new Label { Name = "lblStatus", Dock = DockStyle.Fill, Text = Properties.Resources.MESSAGE_LICENSE_NOT_INSTALLED });
            Controls.Add(new Label { Name = "lblTitle", Dock = DockStyle.Top, Text = productInfo.Name });
            Controls.Add(buttons);
        }

        public event ButtonClickEventHandler ButtonClicked;

        private Button NewButton(string name, string text, ButtonType type, bool enabled)
        {
            var button = new Button { Name = name, Text = text, AutoSize = true, Enabled = enabled };
            button.Click += (sender, e) =>
            {
                if (ButtonClicked != null)
                    ButtonClicked(this, type);
            };
            return button;
        }
    }
}
