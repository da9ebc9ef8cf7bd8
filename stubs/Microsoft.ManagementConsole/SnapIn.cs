// Stand-in for the snap-in base classes of the MMC 3.0 SDK (Microsoft.ManagementConsole.dll):
// SnapInBase, SnapIn, NamespaceExtension, PropertySheetExtension and their image lists.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Microsoft.ManagementConsole
{
    /// <summary>What every snap-in has: the console, its image lists and its thread.</summary>
    public abstract class SnapInBase
    {
        /// <summary>
        /// The snap-in the console is calling into. A ScopeNode takes it when it is created, as
        /// nodes made in a snap-in's code belong to that snap-in.
        /// </summary>
        internal static SnapInBase Current;

        private readonly Advanced.Console _console;

        protected SnapInBase()
        {
            Current = this;
            _console = new Advanced.Console();
            SmallImages = new SnapInImageList();
            LargeImages = new SnapInImageList();
        }

        public Advanced.Console Console
        {
            get { return _console; }
        }

        public SnapInImageList SmallImages { get; private set; }

        public SnapInImageList LargeImages { get; private set; }

        /// <summary>True when called off the console's thread.</summary>
        public bool InvokeRequired
        {
            get
            {
                var host = ConsoleHost.Current;
                return host != null && host.Invoker.InvokeRequired;
            }
        }

        /// <summary>Runs a delegate on the console's thread and waits for it.</summary>
        public object Invoke(Delegate method, params object[] args)
        {
            var host = ConsoleHost.Current;
            if (host != null && host.Invoker.InvokeRequired)
            {
                return host.Invoker.Invoke(method, args);
            }
            return method.DynamicInvoke(args);
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnShutdown(AsyncStatus status)
        {
        }

        internal void DoInitialize()
        {
            OnInitialize();
        }

        internal void DoShutdown(AsyncStatus status)
        {
            OnShutdown(status);
        }
    }

    /// <summary>A stand-alone snap-in: the console shows its RootNode.</summary>
    public abstract class SnapIn : SnapInBase
    {
        private ScopeNode _rootNode;

        public ScopeNode RootNode
        {
            get { return _rootNode; }
            set
            {
                _rootNode = value;
                if (value != null)
                {
                    value.SetSnapIn(this);
                }
            }
        }
    }

    /// <summary>
    /// Adds nodes under a node of another snap-in: PrimaryNode stands for that node, and the
    /// extension's nodes go into its Children.
    /// </summary>
    public abstract class NamespaceExtension : SnapInBase
    {
        protected NamespaceExtension()
        {
            PrimaryNode = new ScopeNode();
        }

        public ScopeNode PrimaryNode { get; private set; }
    }

    /// <summary>Adds property pages to the Properties of another snap-in's objects.</summary>
    public abstract class PropertySheetExtension : SnapInBase
    {
        protected PropertySheetExtension()
        {
            SharedData = new SharedData();
        }

        /// <summary>The data items the extension asks of the extended object, such as DSOBJECTNAMES.</summary>
        public SharedData SharedData { get; private set; }

        protected virtual void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
        }

        internal void DoAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
            OnAddPropertyPages(propertyPageCollection);
        }
    }

    /// <summary>A snap-in's images; a node or action names one by its index.</summary>
    public sealed class SnapInImageList
    {
        private readonly List<Image> _images = new List<Image>();

        public int Count
        {
            get { return _images.Count; }
        }

        public void Add(Icon icon)
        {
            AddImage(icon.ToBitmap());
        }

        public void Add(Bitmap bitmap)
        {
            AddImage(bitmap);
        }

        internal IList<Image> Images
        {
            get { return _images; }
        }

        private void AddImage(Image image)
        {
            _images.Add(image);
            var host = ConsoleHost.Current;
            if (host != null) host.ImagesChanged();
        }
    }
}
