// Stand-in for the Actions pane items of the MMC 3.0 SDK (Microsoft.ManagementConsole.dll):
// ActionsPaneItem, Action, SyncAction, ActionSeparator and ActionsPaneItemCollection.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.ManagementConsole
{
    public abstract class ActionsPaneItem
    {
    }

    /// <summary>A line between groups of actions.</summary>
    public sealed class ActionSeparator : ActionsPaneItem
    {
    }

    /// <summary>An action with a name, a description, an image of the snap-in and a tag.</summary>
    public abstract class ActionsPaneExtendedItem : ActionsPaneItem
    {
        protected ActionsPaneExtendedItem(string displayName, string description, int imageIndex, object tag)
        {
            DisplayName = displayName;
            Description = description;
            ImageIndex = imageIndex;
            Tag = tag;
        }

        public string DisplayName { get; set; }
        public string Description { get; set; }
        public int ImageIndex { get; set; }
        public object Tag { get; set; }
    }

    /// <summary>An action whose handler is OnAction, given an AsyncStatus.</summary>
    public class Action : ActionsPaneExtendedItem
    {
        public Action(string displayName, string description, int imageIndex, object tag)
            : base(displayName, description, imageIndex, tag)
        {
        }
    }

    /// <summary>An action whose handler is OnSyncAction, given a SyncStatus.</summary>
    public class SyncAction : ActionsPaneExtendedItem
    {
        public SyncAction(string displayName, string description, int imageIndex, object tag)
            : base(displayName, description, imageIndex, tag)
        {
        }
    }

    /// <summary>The actions of a node, a view or a selection; a change redraws the Actions pane.</summary>
    public sealed class ActionsPaneItemCollection : IEnumerable<ActionsPaneItem>
    {
        private readonly List<ActionsPaneItem> _items = new List<ActionsPaneItem>();

        public int Count
        {
            get { lock (_items) return _items.Count; }
        }

        public ActionsPaneItem this[int index]
        {
            get { lock (_items) return _items[index]; }
        }

        public void Add(ActionsPaneItem item)
        {
            lock (_items) _items.Add(item);
            NotifyChanged();
        }

        public void Insert(int index, ActionsPaneItem item)
        {
            lock (_items) _items.Insert(index, item);
            NotifyChanged();
        }

        public void Remove(ActionsPaneItem item)
        {
            lock (_items) _items.Remove(item);
            NotifyChanged();
        }

        public void Clear()
        {
            lock (_items) _items.Clear();
            NotifyChanged();
        }

        public IEnumerator<ActionsPaneItem> GetEnumerator()
        {
            lock (_items) return new List<ActionsPaneItem>(_items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static void NotifyChanged()
        {
            var host = ConsoleHost.Current;
            if (host != null) host.ActionsChanged();
        }
    }
}
