// Stand-in for the result views of the MMC 3.0 SDK (Microsoft.ManagementConsole.dll): view
// descriptions, View, FormView, IFormViewControl and SelectionData.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    /// <summary>How the console shows a node's result pane.</summary>
    public abstract class ViewDescription
    {
        public string DisplayName { get; set; }
        public Type ViewType { get; set; }
        public object Tag { get; set; }
    }

    /// <summary>A WinForms control (ControlType) hosted by a FormView (ViewType).</summary>
    public sealed class FormViewDescription : ViewDescription
    {
        public Type ControlType { get; set; }
    }

    public enum MessageViewIcon
    {
        None = 0,
        Error = 1,
        Question = 2,
        Warning = 3,
        Information = 4
    }

    /// <summary>A title and a text with an icon, in place of a view.</summary>
    public sealed class MessageViewDescription : ViewDescription
    {
        public string Title { get; set; }
        public string BodyText { get; set; }
        public MessageViewIcon IconId { get; set; }
    }

    public sealed class ViewDescriptionCollection
    {
        private readonly ScopeNode _owner;
        private readonly List<ViewDescription> _items = new List<ViewDescription>();
        private int _defaultIndex;

        internal ViewDescriptionCollection(ScopeNode owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public ViewDescription this[int index]
        {
            get { return _items[index]; }
        }

        public int DefaultIndex
        {
            get { return _defaultIndex; }
            set { _defaultIndex = value; NotifyChanged(); }
        }

        public void Add(ViewDescription description)
        {
            _items.Add(description);
            NotifyChanged();
        }

        public void Clear()
        {
            _items.Clear();
            _defaultIndex = 0;
            NotifyChanged();
        }

        private void NotifyChanged()
        {
            var host = ConsoleHost.Current;
            if (host != null) host.ViewsChanged(_owner);
        }
    }

    /// <summary>A node's result pane: its own actions, the selection in it and its handlers.</summary>
    public abstract class View
    {
        protected View()
        {
            ActionsPaneItems = new ActionsPaneItemCollection();
            SelectionData = new SelectionData();
        }

        public ScopeNode ScopeNode { get; internal set; }

        public SnapInBase SnapIn
        {
            get { return ScopeNode != null ? ScopeNode.SnapIn : null; }
        }

        public ActionsPaneItemCollection ActionsPaneItems { get; private set; }

        public SelectionData SelectionData { get; private set; }

        /// <summary>Shows the node's and the view's actions, with the selection's when asked.</summary>
        public void ShowContextMenu(Point screenPoint, bool includeSelection)
        {
            var host = ConsoleHost.Current;
            if (host != null) host.ShowContextMenu(this, screenPoint, includeSelection);
        }

        protected virtual void OnInitialize(AsyncStatus status)
        {
        }

        /// <summary>Called each time the view is shown.</summary>
        protected virtual void OnShow()
        {
        }

        protected virtual void OnAction(Action action, AsyncStatus status)
        {
        }

        protected virtual void OnSyncAction(SyncAction action, SyncStatus status)
        {
        }

        protected virtual void OnSelectionAction(Action action, AsyncStatus status)
        {
        }

        protected virtual void OnSyncSelectionAction(SyncAction action, SyncStatus status)
        {
        }

        /// <summary>The Refresh verb of the selection.</summary>
        protected virtual void OnRefresh(AsyncStatus status)
        {
        }

        /// <summary>The Delete verb of the selection.</summary>
        protected virtual void OnDelete(SyncStatus status)
        {
        }

        /// <summary>The Properties verb of the selection: the pages of its property sheet.</summary>
        protected virtual void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
        }

        internal void DoInitialize(AsyncStatus status) { OnInitialize(status); }
        internal void DoShow() { OnShow(); }
        internal void DoAction(Action action, AsyncStatus status) { OnAction(action, status); }
        internal void DoSyncAction(SyncAction action, SyncStatus status) { OnSyncAction(action, status); }
        internal void DoSelectionAction(Action action, AsyncStatus status) { OnSelectionAction(action, status); }
        internal void DoSyncSelectionAction(SyncAction action, SyncStatus status) { OnSyncSelectionAction(action, status); }
        internal void DoRefresh(AsyncStatus status) { OnRefresh(status); }
        internal void DoDelete(SyncStatus status) { OnDelete(status); }
        internal void DoAddPropertyPages(PropertyPageCollection pages) { OnAddPropertyPages(pages); }
    }

    /// <summary>A view that hosts a WinForms control, made from FormViewDescription.ControlType.</summary>
    public class FormView : View
    {
        public Control Control { get; internal set; }
    }

    /// <summary>A control hosted by a FormView; Initialize is called before the view's OnInitialize.</summary>
    public interface IFormViewControl
    {
        void Initialize(FormView view);
    }

    /// <summary>What is selected in a view, with the actions and verbs that apply to it.</summary>
    public sealed class SelectionData
    {
        private string _displayName;
        private StandardVerbs _enabledStandardVerbs;

        internal SelectionData()
        {
            ActionsPaneItems = new ActionsPaneItemCollection();
        }

        /// <summary>The object the view passed to Update, or null when nothing is selected.</summary>
        public object SelectionObject { get; private set; }

        public bool MultiSelection { get; private set; }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; NotifyChanged(); }
        }

        public ActionsPaneItemCollection ActionsPaneItems { get; private set; }

        public StandardVerbs EnabledStandardVerbs
        {
            get { return _enabledStandardVerbs; }
            set { _enabledStandardVerbs = value; NotifyChanged(); }
        }

        /// <summary>
        /// Sets the selection. The node types and shared data that the real console hands to
        /// extensions of the selection are not used here (the callers pass null).
        /// </summary>
        public void Update(object selectionObject, bool multiSelection, object nodeTypes, SharedData sharedData)
        {
            SelectionObject = selectionObject;
            MultiSelection = multiSelection;
            NotifyChanged();
        }

        public void Clear()
        {
            SelectionObject = null;
            MultiSelection = false;
            NotifyChanged();
        }

        private static void NotifyChanged()
        {
            var host = ConsoleHost.Current;
            if (host != null) host.ActionsChanged();
        }
    }
}
