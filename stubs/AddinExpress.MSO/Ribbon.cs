// Stand-in for the ribbon components of Add-in Express (AddinExpress.MSO.dll): tab, group, box,
// button, label, separator, drop-down and its items. Each is a component of the module's container;
// a property change is reported (PropertyChanged) as the ribbon invalidation Office then redraws from.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace AddinExpress.MSO
{
    /// <summary>What every ribbon component has: its id, the ribbons it is on and change notification.</summary>
    public abstract class ADXRibbonComponent : Component, IRibbonControl, INotifyPropertyChanged
    {
        private string _id;

        protected ADXRibbonComponent()
        {
            // Add-in Express gives every component a unique id until the designer sets one.
            _id = GetType().Name.Replace("ADXRibbon", "adxRibbon") + "_" + Guid.NewGuid().ToString("N");
        }

        protected ADXRibbonComponent(IContainer container) : this()
        {
            if (container != null)
                container.Add(this);
        }

        public string Id
        {
            get { return _id; }
            set { Set(ref _id, value); }
        }

        public ADXRibbons Ribbons { get; set; }

        object IRibbonControl.Context
        {
            get { return null; }
        }

        string IRibbonControl.Tag
        {
            get { return string.Empty; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            OnChanged(name);
        }

        protected void OnChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>The properties shared by the visible ribbon controls.</summary>
    public abstract class ADXRibbonControl : ADXRibbonComponent
    {
        private string _caption = string.Empty;
        private bool _enabled = true;
        private string _screenTip = string.Empty;
        private string _superTip = string.Empty;

        protected ADXRibbonControl()
        {
            ShowCaption = true;
        }

        protected ADXRibbonControl(IContainer container) : base(container)
        {
            ShowCaption = true;
        }

        public string Caption
        {
            get { return _caption; }
            set { Set(ref _caption, value); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { Set(ref _enabled, value); }
        }

        public string Description { get; set; }

        /// <summary>The name of the built-in Office icon shown on the control.</summary>
        public string ImageMso { get; set; }

        public Color ImageTransparentColor { get; set; }

        public string ScreenTip
        {
            get { return _screenTip; }
            set { Set(ref _screenTip, value); }
        }

        public string SuperTip
        {
            get { return _superTip; }
            set { Set(ref _superTip, value); }
        }

        public bool ShowCaption { get; set; }
    }

    /// <summary>The child controls of a tab, group or box, in the order they are shown.</summary>
    public class ADXRibbonControls : Collection<ADXRibbonComponent>
    {
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        private readonly ADXRibbonControls _controls = new ADXRibbonControls();

        public ADXRibbonTab(IContainer container) : base(container)
        {
        }

        public ADXRibbonControls Controls
        {
            get { return _controls; }
        }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        private readonly ADXRibbonControls _controls = new ADXRibbonControls();

        public ADXRibbonGroup(IContainer container) : base(container)
        {
        }

        public ADXRibbonControls Controls
        {
            get { return _controls; }
        }
    }

    /// <summary>A row of controls inside a group.</summary>
    public class ADXRibbonBox : ADXRibbonComponent
    {
        private readonly ADXRibbonControls _controls = new ADXRibbonControls();

        public ADXRibbonBox(IContainer container) : base(container)
        {
        }

        public ADXRibbonControls Controls
        {
            get { return _controls; }
        }
    }

    public class ADXRibbonSeparator : ADXRibbonComponent
    {
        public ADXRibbonSeparator(IContainer container) : base(container)
        {
        }
    }

    public class ADXRibbonLabel : ADXRibbonControl
    {
        public ADXRibbonLabel(IContainer container) : base(container)
        {
        }
    }

    public class ADXRibbonButton : ADXRibbonControl
    {
        public ADXRibbonButton(IContainer container) : base(container)
        {
        }

        public ADXRibbonXControlSize Size { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;

        internal void RaiseClick(IRibbonControl control, bool pressed)
        {
            var handler = OnClick;
            if (handler != null)
                handler(this, control, pressed);
        }
    }

    public class ADXRibbonItem : ADXRibbonControl
    {
        public ADXRibbonItem()
        {
        }
    }

    /// <summary>The items of a drop-down; adding or clearing them invalidates the drop-down.</summary>
    public class ADXRibbonItems : Collection<ADXRibbonItem>
    {
        private readonly ADXRibbonDropDown _owner;

        internal ADXRibbonItems(ADXRibbonDropDown owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, ADXRibbonItem item)
        {
            base.InsertItem(index, item);
            _owner.ItemsChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _owner.ItemsChanged();
        }
    }

    public class ADXRibbonDropDown : ADXRibbonControl
    {
        private readonly ADXRibbonItems _items;
        private string _selectedItemId = string.Empty;
        private int _selectedItemIndex = -1;

        public ADXRibbonDropDown(IContainer container) : base(container)
        {
            _items = new ADXRibbonItems(this);
        }

        public ADXRibbonItems Items
        {
            get { return _items; }
        }

        public string SelectedItemId
        {
            get { return _selectedItemId; }
            set { Set(ref _selectedItemId, value); }
        }

        public int SelectedItemIndex
        {
            get { return _selectedItemIndex; }
            set { Set(ref _selectedItemIndex, value); }
        }

        public event ADXRibbonOnActionSelected_EventHandler OnAction;

        internal void ItemsChanged()
        {
            OnChanged("Items");
        }

        internal void RaiseAction(IRibbonControl control, string selectedId, int selectedIndex)
        {
            var handler = OnAction;
            if (handler != null)
                handler(this, control, selectedId, selectedIndex);
        }
    }
}
