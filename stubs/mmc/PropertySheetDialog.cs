// Stand-in for MMC's property sheet window, part of mmc.exe's stand-in: one tab per PropertyPage,
// with OK, Cancel and Apply calling the pages' handlers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;

namespace Mmc
{
    internal sealed class PropertySheetDialog : Form
    {
        private readonly List<PropertyPage> _pages;
        private readonly HashSet<PropertyPage> _initialized = new HashSet<PropertyPage>();
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly Button _apply = new Button { Text = "&Apply", Enabled = false };
        private bool _closingByButton;

        public PropertySheetDialog(string title, IEnumerable<PropertyPage> pages)
        {
            _pages = pages.ToList();
            Text = title;
            ClientSize = new Size(490, 500);
            FormBorderStyle = FormBorderStyle.Sizable;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;

            var sheet = new PropertySheet { Window = this };
            sheet.DirtyChanged = () => RunOnThread(UpdateApply);
            foreach (var page in _pages)
            {
                page.ParentSheet = sheet;
                var tab = new TabPage(page.Title ?? string.Empty) { Tag = page };
                if (page.Control != null)
                {
                    page.Control.Dock = DockStyle.Fill;
                    tab.Controls.Add(page.Control);
                }
                _tabs.TabPages.Add(tab);
            }
            _tabs.SelectedIndexChanged += (s, e) => InitializeSelected();

            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Cancel" };
            ok.Click += (s, e) => { if (ApplyPages(true)) CloseWith(DialogResult.OK); };
            cancel.Click += (s, e) => { if (QueryCancel()) CloseWith(DialogResult.Cancel); };
            _apply.Click += (s, e) => ApplyPages(false);

            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Height = 38,
                Padding = new Padding(4)
            };
            buttons.Controls.Add(_apply);
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(_tabs);
            Controls.Add(buttons);
            AcceptButton = ok;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            InitializeSelected();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing the window by its frame is Cancel.
            if (!_closingByButton && !QueryCancel())
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (var page in _pages.Where(_initialized.Contains))
            {
                Guard(page.DoDestroy);
            }
            base.OnFormClosed(e);
        }

        /// <summary>A page is initialized when it is first shown, as MMC creates its window then.</summary>
        private void InitializeSelected()
        {
            var page = _tabs.SelectedTab != null ? (PropertyPage)_tabs.SelectedTab.Tag : null;
            if (page == null || !_initialized.Add(page)) return;
            Guard(page.DoInitialize);
            UpdateApply();
        }

        /// <summary>OK or Apply on every page that was shown; a page returning false keeps the sheet open on it.</summary>
        private bool ApplyPages(bool ok)
        {
            foreach (var page in _pages.Where(_initialized.Contains))
            {
                bool accepted = false;
                Guard(() => accepted = ok ? page.DoOK() : page.DoApply());
                if (!accepted)
                {
                    _tabs.SelectedIndex = _pages.IndexOf(page);
                    return false;
                }
            }
            foreach (var page in _pages.Where(_initialized.Contains))
            {
                page.Dirty = false;
            }
            return true;
        }

        private bool QueryCancel()
        {
            var shown = _pages.Where(_initialized.Contains).ToList();
            foreach (var page in shown)
            {
                bool accepted = false;
                Guard(() => accepted = page.DoQueryCancel());
                if (!accepted) return false;
            }
            foreach (var page in shown)
            {
                Guard(page.DoCancel);
            }
            return true;
        }

        private void CloseWith(DialogResult result)
        {
            _closingByButton = true;
            DialogResult = result;
            Close();
        }

        private void UpdateApply()
        {
            _apply.Enabled = _pages.Any(p => p.Dirty);
        }

        private void RunOnThread(System.Action action)
        {
            if (IsHandleCreated && InvokeRequired) BeginInvoke(action);
            else action();
        }

        private void Guard(System.Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ConsoleWindow.ReportSnapInError(this, ex);
            }
        }
    }
}
