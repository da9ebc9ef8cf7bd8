// Stand-in for Outlook's Options dialog, part of OUTLOOK.EXE's stand-in: the pages add-ins add to it
// (an add-in module's PageType, titled PageTitle).
using System;
using System.Drawing;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace Outlook
{
    internal sealed class OptionsDialog : Form
    {
        public OptionsDialog(ADXAddinModule module)
        {
            Text = "Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            var tabs = new TabControl { Dock = DockStyle.Fill };
            if (!string.IsNullOrEmpty(module.PageType))
            {
                var pageType = module.GetType().Assembly.GetType(module.PageType, true);
                var page = (ADXOlPropertyPage)Activator.CreateInstance(pageType);
                var tab = new TabPage(string.IsNullOrEmpty(module.PageTitle) ? module.AddinName : module.PageTitle);
                tab.Controls.Add(page);
                tabs.TabPages.Add(tab);
                ClientSize = new Size(page.Width + 16, page.Height + 72);
            }

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(tabs);
            Controls.Add(buttons);
        }
    }
}
