// Stand-in for Outlook's explorer window, part of OUTLOOK.EXE's stand-in: the add-in module's ribbon
// tabs above an (empty) Inbox. It connects the module, calls it back when a ribbon control is used,
// redraws a control when the module changes it, and disconnects the module when it closes.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace Outlook
{
    internal sealed class ExplorerWindow : Form
    {
        private const int GroupHeight = 96;

        private readonly OutlookApplication _application;
        private readonly ADXAddinModule _module;
        private readonly ToolTip _toolTip = new ToolTip();

        public ExplorerWindow(OutlookApplication application, Type moduleType)
        {
            _application = application;
            Text = "Inbox - " + Environment.UserName + " - Outlook";
            ClientSize = new Size(1220, 420);
            StartPosition = FormStartPosition.CenterScreen;

            var inbox = new Label { Dock = DockStyle.Fill, Text = "Inbox", TextAlign = ContentAlignment.TopLeft, Padding = new Padding(8), BackColor = SystemColors.Window };
            var ribbon = new TabControl { Dock = DockStyle.Top, Height = GroupHeight + 70 };
            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&Options...", null, (sender, e) => ShowOptions());
            file.DropDownItems.Add("E&xit", null, (sender, e) => Close());
            menu.Items.Add(file);
            Controls.Add(inbox);
            Controls.Add(ribbon);
            Controls.Add(menu);
            MainMenuStrip = menu;

            // Outlook connects its add-ins before its first window shows, and then loads their ribbons.
            _application.Explorer = this;
            _module = (ADXAddinModule)Activator.CreateInstance(moduleType);
            _module.OnConnection(_application);
            ribbon.TabPages.Add(new TabPage("Home"));
            foreach (var tab in _module.GetRibbonTabs(ADXRibbons.msrOutlookExplorer))
            {
                var page = new TabPage(tab.Caption);
                var groups = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
                foreach (var group in tab.Controls.OfType<ADXRibbonGroup>())
                    groups.Controls.Add(Group(group));
                page.Controls.Add(groups);
                ribbon.TabPages.Add(page);
                ribbon.SelectedTab = page;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Start-up is complete once the window is up.
            BeginInvoke((Action)_module.OnStartupComplete);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _module.OnBeginShutdown();
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _module.OnDisconnection();
            _application.Explorer = null;
            _module.Dispose();
            base.OnFormClosed(e);
        }

        private void ShowOptions()
        {
            using (var options = new OptionsDialog(_module))
            {
                options.ShowDialog(this);
            }
        }

        private Control Group(ADXRibbonGroup group)
        {
            var panel = new Panel { BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(2) };
            var body = new Panel { Location = new Point(0, 0), Height = GroupHeight };
            var caption = new Label { Location = new Point(0, GroupHeight), Height = 18, TextAlign = ContentAlignment.MiddleCenter, ForeColor = SystemColors.GrayText };
            Action arrange = () => Arrange(panel, body, caption);
            foreach (var control in group.Controls)
                body.Controls.Add(Render(control, arrange));
            Bind(group, arrange, () => caption.Text = group.Caption);
            panel.Controls.Add(body);
            panel.Controls.Add(caption);
            arrange();
            return panel;
        }

        /// <summary>Lays a group's controls out in columns, top to bottom, as the ribbon does, its caption below.</summary>
        private static void Arrange(Panel panel, Panel body, Label caption)
        {
            int x = 0, y = 0, columnWidth = 0;
            foreach (Control control in body.Controls)
            {
                var size = control.AutoSize ? control.PreferredSize : control.Size;
                if (y > 0 && y + size.Height > GroupHeight)
                {
                    x += columnWidth + 4;
                    y = 0;
                    columnWidth = 0;
                }
                control.Bounds = new Rectangle(new Point(x, y), size);
                y += size.Height + 2;
                columnWidth = Math.Max(columnWidth, size.Width);
            }
            body.Width = Math.Max(x + columnWidth + 2, caption.PreferredWidth);
            caption.Width = body.Width;
            panel.Size = new Size(body.Width + 2, GroupHeight + caption.Height + 2);
        }

        private Control Render(ADXRibbonComponent component, Action arrange)
        {
            var box = component as ADXRibbonBox;
            if (box != null)
            {
                var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0) };
                foreach (var child in box.Controls)
                    row.Controls.Add(Render(child, arrange));
                return row;
            }

            if (component is ADXRibbonSeparator)
                return new Label { Width = 2, Height = GroupHeight - 6, BorderStyle = BorderStyle.Fixed3D };

            var label = component as ADXRibbonLabel;
            if (label != null)
            {
                var text = new Label { AutoSize = true, Margin = new Padding(2, 6, 2, 0) };
                Bind(label, arrange, () => text.Text = label.Caption, () => Tip(text, label));
                return text;
            }

            var dropDown = component as ADXRibbonDropDown;
            if (dropDown != null)
                return DropDown(dropDown, arrange);

            var button = (ADXRibbonButton)component;
            if (button.Size != ADXRibbonXControlSize.Large && !button.ShowCaption)
            {
                // A small icon-only button; the Office icon (ImageMso) is not drawn here.
                var icon = new Label { Width = 16, Height = 16, BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(2, 4, 2, 0) };
                _toolTip.SetToolTip(icon, button.ImageMso);
                return icon;
            }

            // Without the Office icons, every large button shows its caption.
            var large = new Button { Width = button.Size == ADXRibbonXControlSize.Large ? 72 : 96, Height = button.Size == ADXRibbonXControlSize.Large ? GroupHeight - 6 : 24 };
            large.Click += (sender, e) => _module.OnRibbonButtonAction(new RibbonControl(button.Id, _application.ActiveWindow()), false);
            Bind(button, arrange, () => large.Text = button.Caption, () => large.Enabled = button.Enabled, () => Tip(large, button));
            return large;
        }

        private Control DropDown(ADXRibbonDropDown dropDown, Action arrange)
        {
            var panel = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0) };
            var caption = new Label { AutoSize = true, Margin = new Padding(2, 6, 2, 0) };
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
            var updating = false;
            combo.SelectedIndexChanged += (sender, e) =>
            {
                if (updating || combo.SelectedIndex < 0) return;
                _module.OnRibbonDropDownAction(new RibbonControl(dropDown.Id, _application.ActiveWindow()), dropDown.Items[combo.SelectedIndex].Id, combo.SelectedIndex);
            };
            Bind(dropDown, arrange, () => caption.Text = dropDown.Caption, () => combo.Enabled = dropDown.Enabled, () =>
            {
                updating = true;
                combo.Items.Clear();
                foreach (var item in dropDown.Items.ToList())
                    combo.Items.Add(item.Caption);
                combo.SelectedIndex = dropDown.SelectedItemIndex < combo.Items.Count ? dropDown.SelectedItemIndex : -1;
                updating = false;
            }, () => Tip(combo, dropDown));
            panel.Controls.Add(caption);
            panel.Controls.Add(combo);
            return panel;
        }

        private void Tip(Control control, ADXRibbonControl ribbonControl)
        {
            _toolTip.SetToolTip(control, string.IsNullOrEmpty(ribbonControl.SuperTip) ? ribbonControl.ScreenTip : ribbonControl.SuperTip);
        }

        /// <summary>
        /// Draws the control now and again whenever the add-in invalidates it, on this window's thread
        /// whichever thread the add-in changed it on.
        /// </summary>
        private void Bind(ADXRibbonComponent component, Action arrange, params Action[] updates)
        {
            Action update = () =>
            {
                foreach (var action in updates)
                    action();
                arrange();
            };
            update();
            component.PropertyChanged += (sender, e) =>
            {
                if (IsDisposed) return;
                if (InvokeRequired || !IsHandleCreated)
                {
                    if (IsHandleCreated) BeginInvoke(update);
                }
                else
                {
                    update();
                }
            };
        }
    }
}
