// Stand-in for PropertySheet, PropertyPage and PropertyPageCollection of the MMC 3.0 SDK
// (Microsoft.ManagementConsole.dll). The console (stubs/mmc) shows the sheet as a dialog with one
// tab per page and OK, Cancel and Apply buttons.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole
{
    /// <summary>An open property sheet; dialogs a page shows are owned by it.</summary>
    public sealed class PropertySheet
    {
        /// <summary>The sheet's dialog, set by the console when it shows the sheet.</summary>
        internal IWin32Window Window { get; set; }

        /// <summary>Told when a page's Dirty changes, so Apply can be enabled.</summary>
        internal System.Action DirtyChanged { get; set; }

        public DialogResult ShowDialog(Form form)
        {
            return Console.ShowDialog(Window, form);
        }

        public DialogResult ShowDialog(MessageBoxParameters parameters)
        {
            return Console.ShowDialog(Window, parameters);
        }
    }

    /// <summary>One page of a property sheet: a control with a title and the sheet's handlers.</summary>
    public class PropertyPage
    {
        private bool _dirty;

        public string Title { get; set; }

        public UserControl Control { get; set; }

        public PropertySheet ParentSheet { get; internal set; }

        /// <summary>True when the page holds changes; the sheet's Apply button follows it.</summary>
        public bool Dirty
        {
            get { return _dirty; }
            set
            {
                _dirty = value;
                if (ParentSheet != null && ParentSheet.DirtyChanged != null) ParentSheet.DirtyChanged();
            }
        }

        /// <summary>Called when the page is first shown.</summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>Apply; false keeps the sheet open.</summary>
        protected virtual bool OnApply()
        {
            return true;
        }

        /// <summary>OK; false keeps the sheet open.</summary>
        protected virtual bool OnOK()
        {
            return true;
        }

        /// <summary>Cancel was pressed; false keeps the sheet open.</summary>
        protected virtual bool QueryCancel()
        {
            return true;
        }

        protected virtual void OnCancel()
        {
        }

        /// <summary>The sheet is closing.</summary>
        protected virtual void OnDestroy()
        {
        }

        internal void DoInitialize() { OnInitialize(); }
        internal bool DoApply() { return OnApply(); }
        internal bool DoOK() { return OnOK(); }
        internal bool DoQueryCancel() { return QueryCancel(); }
        internal void DoCancel() { OnCancel(); }
        internal void DoDestroy() { OnDestroy(); }
    }

    public sealed class PropertyPageCollection : IEnumerable<PropertyPage>
    {
        private readonly List<PropertyPage> _pages = new List<PropertyPage>();

        public int Count
        {
            get { return _pages.Count; }
        }

        public void Add(PropertyPage page)
        {
            _pages.Add(page);
        }

        public IEnumerator<PropertyPage> GetEnumerator()
        {
            return _pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
