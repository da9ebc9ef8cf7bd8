using System.Drawing;
using System.Windows.Forms;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;

namespace LordeTro.Forms.UserControls
{
    /// <summary>
    /// The about box's content: product name, version and edition, a link to the product's web
    /// page and the OK button that closes the dialog.
    /// </summary>
    public class AboutControl : UserControl
    {
        public AboutControl(ProductInfo productInfo, IUserInteraction ui)
        {
            Dock = DockStyle.Fill;
            Padding = new Padding(12);

            ButtonOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(ButtonOK);

            var lines = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            lines.Controls.Add(new PictureBox { Image = Properties.Resources.Banner, SizeMode = PictureBoxSizeMode.AutoSize });
            lines.Controls.Add(new Label { Name = "lblName", Text = productInfo.Name, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
            lines.Controls.Add(new Label { Name = "lblVersion", Text = string.Format("Version {0}", productInfo.Version), AutoSize = true });
            if (!string.IsNullOrEmpty(productInfo.Edition))
                lines.Controls.Add(new Label { Name = "lblEdition", Text = productInfo.Edition, AutoSize = true });
            var link = new LinkLabel { Name = "llWebPage", Text = productInfo.ProductWebPage, AutoSize = true };
            link.LinkClicked += (sender, e) => ui.ShowUrl(productInfo.ProductWebPage);
            lines.Controls.Add(link);

            Controls.Add(lines);
            Controls.Add(buttons);
        }

        public Button ButtonOK { get; private set; }
    }
}
