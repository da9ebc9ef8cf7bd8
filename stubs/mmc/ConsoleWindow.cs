// Stand-in for mmc.exe's window, part of mmc.exe's stand-in: the scope tree, the selected node's
// view, the Actions pane (also the Action menu and context menus) and the status bar. It is the
// IConsoleHost the SDK stand-in (stubs/Microsoft.ManagementConsole) reports its changes to.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using SdkAction = Microsoft.ManagementConsole.Action;

namespace Mmc
{
    internal sealed class ConsoleWindow : Form, IConsoleHost
    {
        private const string DirectoryUsersName = "Active Directory Users and Computers";

        private readonly List<Type> _snapInTypes;
        private readonly bool _extends;
        private readonly List<DirectoryObject> _objects;
        private readonly List<SnapInBase> _snapIns = new List<SnapInBase>();
        private readonly List<Type> _menuExtensionTypes = new List<Type>();
        private readonly Dictionary<Type, object> _menuExtensions = new Dictionary<Type, object>();
        private readonly HashSet<SnapInBase> _initializedSheets = new HashSet<SnapInBase>();

        // IExtendContextMenu extensions get the selected objects (DSOBJECTNAMES in an IDataObject);
        // their items go to the "New" and "All Tasks" sections, and a click calls Command.
        private void AddMenuExtensionItems(List<Section> sections, List<DirectoryObject> selected)
        {
            foreach (var type in _menuExtensionTypes)
            {
                object extension;
                if (!_menuExtensions.TryGetValue(type, out extension))
                {
                    try { extension = Activator.CreateInstance(type, true); }
                    catch (Exception ex) { ReportSnapInError(this, ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex); continue; }
                    _menuExtensions[type] = extension;
                }
                var iface = type.GetInterfaces().FirstOrDefault(i => i.Name == "IExtendContextMenu");
                if (iface == null) continue;
                var addMenuItems = iface.GetMethod("AddMenuItems");
                var command = iface.GetMethod("Command");
                var data = new DsDataObject(DirectoryObject.DsObjectNames(selected));
                var items = new List<object>();
                var callback = new MenuCallbackProxy(addMenuItems.GetParameters()[1].ParameterType, items).GetTransparentProxy();
                var args = new object[] { data, callback, 2 | 4 };
                try { addMenuItems.Invoke(extension, args); }
                catch (TargetInvocationException ex) { ReportSnapInError(this, ex.InnerException); continue; }
                foreach (var item in items)
                {
                    var t = item.GetType();
                    string name = (string)t.GetField("Name").GetValue(item);
                    int id = (int)t.GetField("CommandID").GetValue(item);
                    uint point = (uint)t.GetField("InsertionPointID").GetValue(item);
                    string title = (point & 0xF) == 1 ? "New" : "All Tasks";
                    var section = sections.FirstOrDefault(x => x.Title == title);
                    if (section == null) { section = new Section { Title = title }; sections.Add(section); }
                    var target = extension;
                    section.Entries.Add(new Entry { Text = name, ImageIndex = -1, Invoke = () =>
                    {
                        try { command.Invoke(target, new object[] { id, new DsDataObject(DirectoryObject.DsObjectNames(selected)) }); }
                        catch (TargetInvocationException ex) { ReportSnapInError(this, ex.InnerException); }
                    } });
                }
            }
        }

        private sealed class MenuCallbackProxy : System.Runtime.Remoting.Proxies.RealProxy
        {
            private readonly List<object> _items;
            public MenuCallbackProxy(Type type, List<object> items) : base(type) { _items = items; }
            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage msg)
            {
                var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)msg;
                if (call.MethodName == "AddItem") _items.Add(call.Args[0]);
                return new System.Runtime.Remoting.Messaging.ReturnMessage(null, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }

        private sealed class DsDataObject : System.Runtime.InteropServices.ComTypes.IDataObject
        {
            private readonly byte[] _names;
            public DsDataObject(byte[] names) { _names = names; }
            private static bool IsNames(System.Runtime.InteropServices.ComTypes.FORMATETC format) { return format.cfFormat == (short)DataFormats.GetFormat("DSOBJECTNAMES").Id; }
            public void GetData(ref System.Runtime.InteropServices.ComTypes.FORMATETC format, out System.Runtime.InteropServices.ComTypes.STGMEDIUM medium)
            {
                if (!IsNames(format)) throw new System.Runtime.InteropServices.COMException("DV_E_FORMATETC", unchecked((int)0x80040064));
                var memory = System.Runtime.InteropServices.Marshal.AllocHGlobal(_names.Length);
                System.Runtime.InteropServices.Marshal.Copy(_names, 0, memory, _names.Length);
                medium = new System.Runtime.InteropServices.ComTypes.STGMEDIUM { tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL, unionmember = memory };
            }
            public int QueryGetData(ref System.Runtime.InteropServices.ComTypes.FORMATETC format) { return IsNames(format) ? 0 : unchecked((int)0x80040064); }
            public void GetDataHere(ref System.Runtime.InteropServices.ComTypes.FORMATETC format, ref System.Runtime.InteropServices.ComTypes.STGMEDIUM medium) { throw new NotSupportedException(); }
            public int GetCanonicalFormatEtc(ref System.Runtime.InteropServices.ComTypes.FORMATETC formatIn, out System.Runtime.InteropServices.ComTypes.FORMATETC formatOut) { throw new NotSupportedException(); }
            public void SetData(ref System.Runtime.InteropServices.ComTypes.FORMATETC formatIn, ref System.Runtime.InteropServices.ComTypes.STGMEDIUM medium, bool release) { throw new NotSupportedException(); }
            public System.Runtime.InteropServices.ComTypes.IEnumFORMATETC EnumFormatEtc(System.Runtime.InteropServices.ComTypes.DATADIR direction) { throw new NotSupportedException(); }
            public int DAdvise(ref System.Runtime.InteropServices.ComTypes.FORMATETC pFormatetc, System.Runtime.InteropServices.ComTypes.ADVF advf, System.Runtime.InteropServices.ComTypes.IAdviseSink adviseSink, out int connection) { throw new NotSupportedException(); }
            public void DUnadvise(int connection) { throw new NotSupportedException(); }
            public int EnumDAdvise(out System.Runtime.InteropServices.ComTypes.IEnumSTATDATA enumAdvise) { throw new NotSupportedException(); }
        }
        private readonly List<ScopeNode> _primaryNodes = new List<ScopeNode>();

        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly ImageList _images = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
        private readonly Dictionary<SnapInBase, int> _imageOffsets = new Dictionary<SnapInBase, int>();
        private readonly Label _descriptionBar = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.ControlDark, ForeColor = SystemColors.HighlightText };
        private readonly Panel _resultPane = new Panel { Dock = DockStyle.Fill };
        private readonly FlowLayoutPanel _actionsPane = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, BackColor = SystemColors.Window };
        private readonly ToolStripMenuItem _actionMenu = new ToolStripMenuItem("&Action");
        private readonly ToolStripStatusLabel _status = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ToolTip _toolTip = new ToolTip();
        private readonly ListView _objectList = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, HideSelection = false };

        /// <summary>Tree node of each scope node shown; the extended node's is _extendedRoot.</summary>
        private readonly Dictionary<ScopeNode, TreeNode> _treeNodes = new Dictionary<ScopeNode, TreeNode>();
        /// <summary>Scope nodes whose OnExpand has run.</summary>
        private readonly HashSet<ScopeNode> _expanded = new HashSet<ScopeNode>();
        /// <summary>The view made for a node, with the description it was made from.</summary>
        private readonly Dictionary<ScopeNode, KeyValuePair<ViewDescription, Control>> _results = new Dictionary<ScopeNode, KeyValuePair<ViewDescription, Control>>();
        private readonly Dictionary<ScopeNode, FormView> _views = new Dictionary<ScopeNode, FormView>();
        private TreeNode _extendedRoot;
        private object _shown;

        // Changes reported by the SDK objects, possibly from other threads, applied together on this thread.
        private readonly object _pendingLock = new object();
        private readonly HashSet<ScopeNode> _changedNodes = new HashSet<ScopeNode>();
        private readonly HashSet<ScopeNode> _changedChildren = new HashSet<ScopeNode>();
        private readonly HashSet<ScopeNode> _changedViews = new HashSet<ScopeNode>();
        private bool _actionsChanged;
        private bool _imagesChanged;
        private string _statusText;
        private bool _flushPosted;

        public ConsoleWindow(List<Type> snapInTypes, bool extends, List<DirectoryObject> objects)
        {
            _snapInTypes = snapInTypes;
            _objects = objects;
            _extends = extends || snapInTypes.Any(t => typeof(NamespaceExtension).IsAssignableFrom(t) || typeof(PropertySheetExtension).IsAssignableFrom(t));

            var settings = snapInTypes.Select(t => t.GetCustomAttribute<SnapInSettingsAttribute>()).FirstOrDefault(a => a != null);
            Text = "Console - " + (settings != null && settings.DisplayName != null ? settings.DisplayName : snapInTypes[0].Name);
            ClientSize = new Size(1100, 700);
            StartPosition = FormStartPosition.CenterScreen;

            _images.Images.Add(SystemIcons.Application.ToBitmap());
            _tree.ImageList = _images;
            _tree.BeforeExpand += (s, e) => ExpandNode(e.Node);
            _tree.AfterSelect += (s, e) => ShowSelected();
            _tree.NodeMouseClick += TreeNodeMouseClick;

            _objectList.Columns.Add("Name", 200);
            _objectList.Columns.Add("Type", 100);
            _objectList.Columns.Add("Path", 400);
            foreach (var o in _objects)
            {
                _objectList.Items.Add(new ListViewItem(new[] { o.Name, o.ObjectClass, o.Path }) { Tag = o });
            }
            _objectList.SelectedIndexChanged += (s, e) => ScheduleActions();
            _objectList.DoubleClick += (s, e) => ShowObjectProperties();

            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            _actionMenu.DropDownOpening += (s, e) => FillMenu(_actionMenu.DropDownItems, CurrentSections(true));
            _actionMenu.DropDownItems.Add(new ToolStripMenuItem("(none)"));
            menu.Items.Add(file);
            menu.Items.Add(_actionMenu);

            var actionsHeader = new Label { Dock = DockStyle.Top, Height = 24, Text = "Actions", TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.ControlDark, ForeColor = SystemColors.HighlightText };
            var actionsPanel = new Panel { Dock = DockStyle.Fill };
            actionsPanel.Controls.Add(_actionsPane);
            actionsPanel.Controls.Add(actionsHeader);
            _resultPane.Controls.Add(new Panel());

            var inner = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel2 };
            inner.Panel1.Controls.Add(_resultPane);
            inner.Panel1.Controls.Add(_descriptionBar);
            inner.Panel2.Controls.Add(actionsPanel);
            var outer = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            outer.Panel1.Controls.Add(_tree);
            outer.Panel2.Controls.Add(inner);

            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(_status);
            Controls.Add(outer);
            Controls.Add(statusStrip);
            Controls.Add(menu);
            MainMenuStrip = menu;

            Load += (s, e) =>
            {
                outer.SplitterDistance = 260;
                inner.SplitterDistance = inner.Width - 240;
            };
        }

        /// <summary>True when a snap-in could not be created.</summary>
        public bool Failed { get; private set; }

        #region Start and shutdown

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ConsoleHost.Current = this;
            try
            {
                foreach (var type in _snapInTypes)
                {
                    // a class that is no SnapInBase is a COM context-menu extension (IExtendContextMenu).
                    if (!typeof(SnapInBase).IsAssignableFrom(type)) { _menuExtensionTypes.Add(type); continue; }
                    _snapIns.Add((SnapInBase)Activator.CreateInstance(type, true));
                }
            }
            catch (Exception ex)
            {
                Failed = true;
                ReportSnapInError(this, ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
                Close();
                return;
            }

            _primaryNodes.AddRange(_snapIns.OfType<NamespaceExtension>().Select(n => n.PrimaryNode));
            // The extended node holds the listed objects: that is the data its extensions ask for.
            foreach (var node in _primaryNodes)
            {
                SetDsObjectNames(node.SharedData, _objects);
            }

            foreach (var snapIn in _snapIns)
            {
                // MMC loads a property-sheet extension when its pages are first asked for.
                if (snapIn is PropertySheetExtension) continue;
                Run(snapIn, snapIn.DoInitialize);
            }
            RebuildImages();

            foreach (var snapIn in _snapIns.OfType<SnapIn>())
            {
                if (snapIn.RootNode != null) _tree.Nodes.Add(MakeTreeNode(snapIn.RootNode));
            }
            if (_extends)
            {
                _extendedRoot = new TreeNode(DirectoryUsersName) { Tag = this, ImageIndex = 0, SelectedImageIndex = 0 };
                _tree.Nodes.Add(_extendedRoot);
                SyncChildren(_extendedRoot, _primaryNodes.SelectMany(p => p.Children).ToList());
                _extendedRoot.Expand();
            }

            if (_tree.Nodes.Count > 0)
            {
                _tree.SelectedNode = _tree.Nodes[0];
                _tree.Nodes[0].Expand();
            }
            ShowSelected();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            foreach (var snapIn in _snapIns)
            {
                // MMC shuts down only what it loaded: a property-sheet extension whose pages were never asked for was not.
                if (snapIn is PropertySheetExtension && !_initializedSheets.Contains(snapIn)) continue;
                Run(snapIn, () => snapIn.DoShutdown(new AsyncStatus()));
            }
            base.OnFormClosing(e);
        }

        #endregion

        #region Scope tree

        private TreeNode MakeTreeNode(ScopeNode node)
        {
            var treeNode = new TreeNode { Tag = node };
            _treeNodes[node] = treeNode;
            UpdateTreeNode(node, treeNode);
            if (_expanded.Contains(node))
            {
                SyncChildren(treeNode, node.Children.ToList());
            }
            else
            {
                // Shows the expand mark until OnExpand has run, as MMC does.
                treeNode.Nodes.Add(new TreeNode());
            }
            return treeNode;
        }

        private void UpdateTreeNode(ScopeNode node, TreeNode treeNode)
        {
            treeNode.Text = node.DisplayName ?? string.Empty;
            treeNode.ImageIndex = ImageIndexOf(node.SnapIn, node.ImageIndex);
            treeNode.SelectedImageIndex = ImageIndexOf(node.SnapIn, node.SelectedImageIndex);
        }

        /// <summary>Makes treeNode's children show these scope nodes, keeping the tree nodes of those it already shows.</summary>
        private void SyncChildren(TreeNode treeNode, List<ScopeNode> children)
        {
            for (int i = treeNode.Nodes.Count - 1; i >= 0; i--)
            {
                var child = treeNode.Nodes[i];
                var scopeNode = child.Tag as ScopeNode;
                if (scopeNode == null || !children.Contains(scopeNode))
                {
                    Forget(child);
                    child.Remove();
                }
            }
            for (int i = 0; i < children.Count; i++)
            {
                TreeNode child;
                if (!_treeNodes.TryGetValue(children[i], out child) || child.Parent != treeNode)
                {
                    treeNode.Nodes.Insert(i, MakeTreeNode(children[i]));
                }
                else if (child.Index != i)
                {
                    child.Remove();
                    treeNode.Nodes.Insert(i, child);
                }
            }
        }

        private void Forget(TreeNode treeNode)
        {
            var scopeNode = treeNode.Tag as ScopeNode;
            TreeNode known;
            if (scopeNode != null && _treeNodes.TryGetValue(scopeNode, out known) && known == treeNode)
            {
                _treeNodes.Remove(scopeNode);
            }
            foreach (TreeNode child in treeNode.Nodes) Forget(child);
        }

        /// <summary>Runs a node's OnExpand the first time, then shows its children.</summary>
        private void ExpandNode(TreeNode treeNode)
        {
            var node = treeNode.Tag as ScopeNode;
            if (node == null || !_expanded.Add(node)) return;
            Run(node.SnapIn, () => node.DoExpand(new AsyncStatus()));
            SyncChildren(treeNode, node.Children.ToList());
        }

        private void TreeNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            _tree.SelectedNode = e.Node;
            ShowMenu(CurrentSections(false), _tree.PointToScreen(e.Location));
        }

        #endregion

        #region Result pane

        private void ShowSelected()
        {
            var treeNode = _tree.SelectedNode;
            var previous = _shown;
            _shown = treeNode != null ? treeNode.Tag : null;
            var node = _shown as ScopeNode;
            Control result;
            if (_shown == (object)this)
            {
                result = _objectList;
            }
            else if (node != null)
            {
                // MMC expands a node when it is selected, so its OnExpand runs here too.
                ExpandNode(treeNode);
                result = ResultOf(node);
            }
            else
            {
                result = new Panel();
            }
            UpdateDescriptionBar();

            bool newResult = _resultPane.Controls.Count == 0 || _resultPane.Controls[0] != result;
            if (newResult)
            {
                _resultPane.Controls.Clear();
                result.Dock = DockStyle.Fill;
                _resultPane.Controls.Add(result);
            }
            FormView view;
            if ((newResult || previous != _shown) && node != null && _views.TryGetValue(node, out view))
            {
                Run(node.SnapIn, view.DoShow);
            }
            ScheduleActions();
        }

        private void UpdateDescriptionBar()
        {
            var node = _shown as ScopeNode;
            _descriptionBar.Text = "  " + (_shown == (object)this ? DirectoryUsersName : node != null ? node.DisplayName : string.Empty);
        }

        /// <summary>The control showing a node's default view, made once per view description.</summary>
        private Control ResultOf(ScopeNode node)
        {
            ViewDescription description = node.ViewDescriptions.Count == 0 ? null
                : node.ViewDescriptions[Math.Max(0, Math.Min(node.ViewDescriptions.DefaultIndex, node.ViewDescriptions.Count - 1))];
            KeyValuePair<ViewDescription, Control> made;
            if (description != null && _results.TryGetValue(node, out made) && made.Key == description)
            {
                return made.Value;
            }
            _views.Remove(node);

            Control result;
            var formDescription = description as FormViewDescription;
            var messageDescription = description as MessageViewDescription;
            if (formDescription != null)
            {
                result = MakeFormView(node, formDescription);
            }
            else if (messageDescription != null)
            {
                result = MakeMessageView(messageDescription);
            }
            else
            {
                // A node without a view lists its children.
                var list = new ListView { View = System.Windows.Forms.View.List, SmallImageList = _images };
                foreach (var child in node.Children)
                {
                    list.Items.Add(child.DisplayName, ImageIndexOf(child.SnapIn, child.ImageIndex));
                }
                return list;
            }
            _results[node] = new KeyValuePair<ViewDescription, Control>(description, result);
            return result;
        }

        private Control MakeFormView(ScopeNode node, FormViewDescription description)
        {
            var holder = new Panel { Dock = DockStyle.Fill };
            Run(node.SnapIn, () =>
            {
                var view = (FormView)Activator.CreateInstance(description.ViewType ?? typeof(FormView), true);
                view.ScopeNode = node;
                var control = (Control)Activator.CreateInstance(description.ControlType, true);
                control.Dock = DockStyle.Fill;
                holder.Controls.Add(control);
                view.Control = control;
                _views[node] = view;
                var formViewControl = control as IFormViewControl;
                if (formViewControl != null) formViewControl.Initialize(view);
                view.DoInitialize(new AsyncStatus());
            });
            return holder;
        }

        private static Control MakeMessageView(MessageViewDescription description)
        {
            var panel = new Panel { Dock = DockStyle.Fill, BackColor = SystemColors.Window, Padding = new Padding(16) };
            Icon icon = null;
            switch (description.IconId)
            {
                case MessageViewIcon.Error: icon = SystemIcons.Error; break;
                case MessageViewIcon.Question: icon = SystemIcons.Question; break;
                case MessageViewIcon.Warning: icon = SystemIcons.Warning; break;
                case MessageViewIcon.Information: icon = SystemIcons.Information; break;
            }
            var body = new Label { Dock = DockStyle.Fill, Text = description.BodyText ?? string.Empty, Padding = new Padding(0, 8, 0, 0) };
            var title = new Label { Dock = DockStyle.Top, Height = 30, Text = description.Title ?? string.Empty, Font = new Font(SystemFonts.DefaultFont.FontFamily, 12f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
            panel.Controls.Add(body);
            panel.Controls.Add(title);
            if (icon != null)
            {
                panel.Controls.Add(new PictureBox { Dock = DockStyle.Left, Width = 48, Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.Normal });
            }
            return panel;
        }

        private FormView ShownView
        {
            get
            {
                var node = _shown as ScopeNode;
                FormView view;
                return node != null && _views.TryGetValue(node, out view) ? view : null;
            }
        }

        #endregion

        #region Actions pane and menus

        private sealed class Entry
        {
            public string Text;
            public string Description;
            public int ImageIndex;
            public System.Action Invoke; // null for a separator
        }

        private sealed class Section
        {
            public string Title;
            public readonly List<Entry> Entries = new List<Entry>();
        }

        /// <summary>The shown node's actions (with its view's) and, when asked, the view's selection actions.</summary>
        private List<Section> CurrentSections(bool includeSelection)
        {
            var sections = new List<Section>();
            var node = _shown as ScopeNode;
            if (_shown == (object)this)
            {
                var section = new Section { Title = DirectoryUsersName };
                foreach (var primary in _primaryNodes)
                {
                    AddItems(section, primary.ActionsPaneItems, primary.SnapIn, item => NodeHandler(primary, item));
                }
                sections.Add(section);
                var selected = SelectedObjects();
                if (includeSelection && selected.Count > 0)
                {
                    var selection = new Section { Title = selected.Count == 1 ? selected[0].Name : "Selected objects" };
                    selection.Entries.Add(new Entry { Text = "Properties", ImageIndex = -1, Invoke = ShowObjectProperties });
                    sections.Add(selection);
                    AddMenuExtensionItems(sections, selected);
                }
            }
            else if (node != null)
            {
                var view = ShownView;
                var section = new Section { Title = node.DisplayName };
                AddItems(section, node.ActionsPaneItems, node.SnapIn, item => NodeHandler(node, item));
                if (view != null)
                {
                    AddItems(section, view.ActionsPaneItems, node.SnapIn, item => ViewHandler(view, item, false));
                }
                if ((node.EnabledStandardVerbs & StandardVerbs.Refresh) != 0)
                {
                    section.Entries.Add(new Entry { Text = "Refresh", ImageIndex = -1, Invoke = () => Run(node.SnapIn, () => node.DoRefresh(new AsyncStatus())) });
                }
                if ((node.EnabledStandardVerbs & StandardVerbs.Delete) != 0)
                {
                    section.Entries.Add(new Entry { Text = "Delete", ImageIndex = -1, Invoke = () => Run(node.SnapIn, () => node.DoDelete(new SyncStatus())) });
                }
                sections.Add(section);

                if (includeSelection && view != null && view.SelectionData.SelectionObject != null)
                {
                    var data = view.SelectionData;
                    var selection = new Section { Title = data.DisplayName ?? "Selection" };
                    AddItems(selection, data.ActionsPaneItems, node.SnapIn, item => ViewHandler(view, item, true));
                    if ((data.EnabledStandardVerbs & StandardVerbs.Refresh) != 0)
                    {
                        selection.Entries.Add(new Entry { Text = "Refresh", ImageIndex = -1, Invoke = () => Run(node.SnapIn, () => view.DoRefresh(new AsyncStatus())) });
                    }
                    if ((data.EnabledStandardVerbs & StandardVerbs.Delete) != 0)
                    {
                        selection.Entries.Add(new Entry { Text = "Delete", ImageIndex = -1, Invoke = () => Run(node.SnapIn, () => view.DoDelete(new SyncStatus())) });
                    }
                    if ((data.EnabledStandardVerbs & StandardVerbs.Properties) != 0)
                    {
                        selection.Entries.Add(new Entry { Text = "Properties", ImageIndex = -1, Invoke = () => ShowViewProperties(view, selection.Title) });
                    }
                    sections.Add(selection);
                }
            }
            return sections;
        }

        private void AddItems(Section section, ActionsPaneItemCollection items, SnapInBase snapIn, Func<ActionsPaneExtendedItem, System.Action> handler)
        {
            foreach (var item in items)
            {
                var action = item as ActionsPaneExtendedItem;
                if (action == null)
                {
                    section.Entries.Add(new Entry());
                    continue;
                }
                var invoke = handler(action);
                section.Entries.Add(new Entry
                {
                    Text = action.DisplayName,
                    Description = action.Description,
                    ImageIndex = action.ImageIndex >= 0 ? ImageIndexOf(snapIn, action.ImageIndex) : -1,
                    Invoke = () => Run(snapIn, invoke)
                });
            }
        }

        private static System.Action NodeHandler(ScopeNode node, ActionsPaneExtendedItem item)
        {
            var sync = item as SyncAction;
            if (sync != null) return () => node.DoSyncAction(sync, new SyncStatus());
            return () => node.DoAction((SdkAction)item, new AsyncStatus());
        }

        private static System.Action ViewHandler(FormView view, ActionsPaneExtendedItem item, bool selection)
        {
            var sync = item as SyncAction;
            if (sync != null)
            {
                if (selection) return () => view.DoSyncSelectionAction(sync, new SyncStatus());
                return () => view.DoSyncAction(sync, new SyncStatus());
            }
            var action = (SdkAction)item;
            if (selection) return () => view.DoSelectionAction(action, new AsyncStatus());
            return () => view.DoAction(action, new AsyncStatus());
        }

        private void RebuildActions()
        {
            _actionsPane.SuspendLayout();
            foreach (Control control in _actionsPane.Controls.Cast<Control>().ToList())
            {
                control.Dispose();
            }
            _actionsPane.Controls.Clear();
            int width = Math.Max(120, _actionsPane.ClientSize.Width - 8);
            foreach (var section in CurrentSections(true))
            {
                _actionsPane.Controls.Add(new Label
                {
                    Text = section.Title,
                    AutoEllipsis = true,
                    Width = width,
                    Height = 22,
                    TextAlign = ContentAlignment.MiddleLeft,
                    Font = new Font(Font, FontStyle.Bold),
                    BackColor = SystemColors.ControlLight
                });
                foreach (var entry in section.Entries)
                {
                    if (entry.Invoke == null)
                    {
                        _actionsPane.Controls.Add(new Label { Width = width, Height = 2, BorderStyle = BorderStyle.Fixed3D });
                        continue;
                    }
                    var button = new Button
                    {
                        Text = entry.Text,
                        Width = width,
                        Height = 24,
                        FlatStyle = FlatStyle.Flat,
                        TextAlign = ContentAlignment.MiddleLeft,
                        ImageAlign = ContentAlignment.MiddleLeft,
                        TextImageRelation = TextImageRelation.ImageBeforeText
                    };
                    button.FlatAppearance.BorderSize = 0;
                    if (entry.ImageIndex >= 0 && entry.ImageIndex < _images.Images.Count)
                    {
                        button.Image = _images.Images[entry.ImageIndex];
                    }
                    if (!string.IsNullOrEmpty(entry.Description)) _toolTip.SetToolTip(button, entry.Description);
                    var invoke = entry.Invoke;
                    button.Click += (s, e) => invoke();
                    _actionsPane.Controls.Add(button);
                }
            }
            _actionsPane.ResumeLayout();
        }

        private void FillMenu(ToolStripItemCollection items, List<Section> sections)
        {
            items.Clear();
            foreach (var section in sections)
            {
                if (items.Count > 0) items.Add(new ToolStripSeparator());
                foreach (var entry in section.Entries)
                {
                    if (entry.Invoke == null)
                    {
                        items.Add(new ToolStripSeparator());
                        continue;
                    }
                    var invoke = entry.Invoke;
                    var image = entry.ImageIndex >= 0 && entry.ImageIndex < _images.Images.Count ? _images.Images[entry.ImageIndex] : null;
                    items.Add(new ToolStripMenuItem(entry.Text, image, (s, e) => invoke()) { ToolTipText = entry.Description });
                }
            }
            if (items.Count == 0) items.Add(new ToolStripMenuItem("(none)") { Enabled = false });
        }

        private void ShowMenu(List<Section> sections, Point screenPoint)
        {
            var menu = new ContextMenuStrip();
            FillMenu(menu.Items, sections);
            menu.Show(screenPoint);
        }

        #endregion

        #region Property sheets

        private List<DirectoryObject> SelectedObjects()
        {
            return _objectList.SelectedItems.Cast<ListViewItem>().Select(i => (DirectoryObject)i.Tag).ToList();
        }

        /// <summary>Properties of directory objects: the pages of every PropertySheetExtension, given the objects as DSOBJECTNAMES.</summary>
        private void ShowObjectProperties()
        {
            var selected = SelectedObjects();
            if (selected.Count == 0) return;
            var pages = new PropertyPageCollection();
            foreach (var extension in _snapIns.OfType<PropertySheetExtension>())
            {
                if (_initializedSheets.Add(extension)) Run(extension, extension.DoInitialize);
                SetDsObjectNames(extension.SharedData, selected);
                Run(extension, () => extension.DoAddPropertyPages(pages));
            }
            ShowPropertySheet((selected.Count == 1 ? selected[0].Name : "Multiple Objects") + " Properties", pages);
        }

        private void ShowViewProperties(FormView view, string title)
        {
            var pages = new PropertyPageCollection();
            Run(view.SnapIn, () => view.DoAddPropertyPages(pages));
            ShowPropertySheet(title + " Properties", pages);
        }

        private void ShowPropertySheet(string title, PropertyPageCollection pages)
        {
            if (pages.Count == 0)
            {
                MessageBox.Show(this, "There are no property pages for this item.", title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            using (var dialog = new PropertySheetDialog(title, pages))
            {
                dialog.ShowDialog(this);
            }
        }

        private static void SetDsObjectNames(SharedData sharedData, List<DirectoryObject> objects)
        {
            foreach (var item in sharedData.Items.Where(i => i.ClipboardFormatId == "DSOBJECTNAMES"))
            {
                item.SetData(DirectoryObject.DsObjectNames(objects));
            }
        }

        #endregion

        #region Images

        private void RebuildImages()
        {
            while (_images.Images.Count > 1) _images.Images.RemoveAt(_images.Images.Count - 1);
            _imageOffsets.Clear();
            foreach (var snapIn in _snapIns)
            {
                _imageOffsets[snapIn] = _images.Images.Count;
                foreach (var image in snapIn.SmallImages.Images) _images.Images.Add(image);
            }
            foreach (var pair in _treeNodes) UpdateTreeNode(pair.Key, pair.Value);
        }

        /// <summary>The console image list's index of a snap-in's image; 0 (the console's own) when it has none.</summary>
        private int ImageIndexOf(SnapInBase snapIn, int index)
        {
            int offset;
            if (snapIn == null || !_imageOffsets.TryGetValue(snapIn, out offset) || index < 0 || index >= snapIn.SmallImages.Count)
            {
                return 0;
            }
            return offset + index;
        }

        #endregion

        #region IConsoleHost: changes reported by the SDK objects

        ISynchronizeInvoke IConsoleHost.Invoker
        {
            get { return this; }
        }

        IWin32Window IConsoleHost.Owner
        {
            get { return this; }
        }

        void IConsoleHost.NodeChanged(ScopeNode node)
        {
            Post(() => _changedNodes.Add(node));
        }

        void IConsoleHost.ChildrenChanged(ScopeNode node)
        {
            Post(() => _changedChildren.Add(node));
        }

        void IConsoleHost.ViewsChanged(ScopeNode node)
        {
            Post(() => _changedViews.Add(node));
        }

        void IConsoleHost.ActionsChanged()
        {
            ScheduleActions();
        }

        void IConsoleHost.ImagesChanged()
        {
            Post(() => _imagesChanged = true);
        }

        void IConsoleHost.ReportStatus(string text)
        {
            Post(() => _statusText = text);
        }

        void IConsoleHost.ShowContextMenu(Microsoft.ManagementConsole.View view, Point screenPoint, bool includeSelection)
        {
            if (InvokeRequired)
            {
                BeginInvoke((System.Action)(() => ((IConsoleHost)this).ShowContextMenu(view, screenPoint, includeSelection)));
                return;
            }
            // The menu of the view's node as the Actions pane shows it.
            if (view.ScopeNode == _shown) ShowMenu(CurrentSections(includeSelection), screenPoint);
        }

        private void ScheduleActions()
        {
            Post(() => _actionsChanged = true);
        }

        /// <summary>Notes a change and applies all noted changes once this thread is free.</summary>
        private void Post(System.Action note)
        {
            lock (_pendingLock)
            {
                note();
                if (_flushPosted || !IsHandleCreated || IsDisposed) return;
                _flushPosted = true;
            }
            try
            {
                BeginInvoke((System.Action)Flush);
            }
            catch (InvalidOperationException)
            {
                // The window is gone.
            }
        }

        private void Flush()
        {
            List<ScopeNode> nodes, children, views;
            bool actions, images;
            string status;
            lock (_pendingLock)
            {
                _flushPosted = false;
                nodes = _changedNodes.ToList();
                children = _changedChildren.ToList();
                views = _changedViews.ToList();
                actions = _actionsChanged;
                images = _imagesChanged;
                status = _statusText;
                _changedNodes.Clear();
                _changedChildren.Clear();
                _changedViews.Clear();
                _actionsChanged = _imagesChanged = false;
                _statusText = null;
            }
            if (IsDisposed) return;

            if (images) RebuildImages();
            foreach (var node in children)
            {
                TreeNode treeNode;
                if (_primaryNodes.Contains(node))
                {
                    if (_extendedRoot != null) SyncChildren(_extendedRoot, _primaryNodes.SelectMany(p => p.Children).ToList());
                }
                else if (_expanded.Contains(node) && _treeNodes.TryGetValue(node, out treeNode))
                {
                    SyncChildren(treeNode, node.Children.ToList());
                }
            }
            foreach (var node in nodes)
            {
                TreeNode treeNode;
                if (_treeNodes.TryGetValue(node, out treeNode)) UpdateTreeNode(node, treeNode);
            }
            if (status != null) _status.Text = status;

            var selectedTag = _tree.SelectedNode != null ? _tree.SelectedNode.Tag : null;
            var shownNode = _shown as ScopeNode;
            if (selectedTag != _shown || (shownNode != null && (views.Contains(shownNode) || (children.Contains(shownNode) && shownNode.ViewDescriptions.Count == 0))))
            {
                // The shown node was removed, or its views or (for a plain list) its children changed.
                if (shownNode != null && shownNode.ViewDescriptions.Count == 0) _results.Remove(shownNode);
                ShowSelected();
            }
            else if (actions || (shownNode != null && nodes.Contains(shownNode)))
            {
                UpdateDescriptionBar();
                RebuildActions();
            }
        }

        #endregion

        #region Calling the snap-in

        /// <summary>Calls into a snap-in; an exception is reported as MMC reports a snap-in error.</summary>
        private void Run(SnapInBase snapIn, System.Action call)
        {
            SnapInBase.Current = snapIn;
            try
            {
                call();
            }
            catch (Exception ex)
            {
                ReportSnapInError(this, ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
            }
        }

        internal static void ReportSnapInError(IWin32Window owner, Exception ex)
        {
            Console.Error.WriteLine("mmc: snap-in error: " + ex);
            MessageBox.Show(owner, "The snap-in raised an exception:\n\n" + ex.Message, "MMC", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion
    }
}
