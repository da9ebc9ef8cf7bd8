// Stand-in for ScopeNode, ScopeNodeCollection and StandardVerbs of the MMC 3.0 SDK
// (Microsoft.ManagementConsole.dll): a node of the console's scope tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.ManagementConsole
{
    /// <summary>The verbs the console offers beside a node's or a selection's own actions.</summary>
    [Flags]
    public enum StandardVerbs
    {
        None = 0,
        Delete = 0x2,
        Properties = 0x10,
        Refresh = 0x20
    }

    public class ScopeNode
    {
        private SnapInBase _snapIn;
        private string _displayName;
        private int _imageIndex;
        private int _selectedImageIndex;
        private StandardVerbs _enabledStandardVerbs;

        public ScopeNode()
        {
            _snapIn = SnapInBase.Current;
            Children = new ScopeNodeCollection(this);
            ActionsPaneItems = new ActionsPaneItemCollection();
            ViewDescriptions = new ViewDescriptionCollection(this);
            SharedData = new SharedData();
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; NotifyChanged(); }
        }

        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; NotifyChanged(); }
        }

        public int SelectedImageIndex
        {
            get { return _selectedImageIndex; }
            set { _selectedImageIndex = value; NotifyChanged(); }
        }

        public object Tag { get; set; }

        public string LanguageIndependentName { get; set; }

        public string HelpTopic { get; set; }

        public ScopeNode Parent { get; internal set; }

        /// <summary>The snap-in the node belongs to: the one that made it, or its parent's.</summary>
        public SnapInBase SnapIn
        {
            get { return _snapIn ?? (Parent != null ? Parent.SnapIn : null); }
        }

        public ScopeNodeCollection Children { get; private set; }

        public ActionsPaneItemCollection ActionsPaneItems { get; private set; }

        public ViewDescriptionCollection ViewDescriptions { get; private set; }

        public SharedData SharedData { get; private set; }

        public StandardVerbs EnabledStandardVerbs
        {
            get { return _enabledStandardVerbs; }
            set
            {
                _enabledStandardVerbs = value;
                var host = ConsoleHost.Current;
                if (host != null) host.ActionsChanged();
            }
        }

        /// <summary>Called the first time the console expands the node.</summary>
        protected virtual void OnExpand(AsyncStatus status)
        {
        }

        protected virtual void OnAction(Action action, AsyncStatus status)
        {
        }

        protected virtual void OnSyncAction(SyncAction action, SyncStatus status)
        {
        }

        protected virtual void OnRefresh(AsyncStatus status)
        {
        }

        protected virtual void OnDelete(SyncStatus status)
        {
        }

        internal void DoExpand(AsyncStatus status) { OnExpand(status); }
        internal void DoAction(Action action, AsyncStatus status) { OnAction(action, status); }
        internal void DoSyncAction(SyncAction action, SyncStatus status) { OnSyncAction(action, status); }
        internal void DoRefresh(AsyncStatus status) { OnRefresh(status); }
        internal void DoDelete(SyncStatus status) { OnDelete(status); }

        internal void SetSnapIn(SnapInBase snapIn)
        {
            _snapIn = snapIn;
        }

        private void NotifyChanged()
        {
            var host = ConsoleHost.Current;
            if (host != null) host.NodeChanged(this);
        }
    }

    /// <summary>A node's child nodes; adding or removing one updates the scope tree.</summary>
    public sealed class ScopeNodeCollection : IEnumerable<ScopeNode>
    {
        private readonly ScopeNode _owner;
        private readonly List<ScopeNode> _nodes = new List<ScopeNode>();

        internal ScopeNodeCollection(ScopeNode owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { lock (_nodes) return _nodes.Count; }
        }

        public ScopeNode this[int index]
        {
            get { lock (_nodes) return _nodes[index]; }
        }

        public void Add(ScopeNode node)
        {
            lock (_nodes) _nodes.Add(node);
            node.Parent = _owner;
            NotifyChanged();
        }

        public void Remove(ScopeNode node)
        {
            bool removed;
            lock (_nodes) removed = _nodes.Remove(node);
            if (!removed) return;
            node.Parent = null;
            NotifyChanged();
        }

        public void Clear()
        {
            List<ScopeNode> old;
            lock (_nodes)
            {
                old = new List<ScopeNode>(_nodes);
                _nodes.Clear();
            }
            foreach (var node in old) node.Parent = null;
            NotifyChanged();
        }

        /// <summary>Enumerates a copy, so the console can read it while another thread adds nodes.</summary>
        public IEnumerator<ScopeNode> GetEnumerator()
        {
            lock (_nodes) return new List<ScopeNode>(_nodes).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void NotifyChanged()
        {
            var host = ConsoleHost.Current;
            if (host != null) host.ChildrenChanged(_owner);
        }
    }
}
