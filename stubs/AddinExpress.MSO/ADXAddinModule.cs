// Stand-in for Add-in Express's ADXAddinModule (AddinExpress.MSO.dll): the base of a COM add-in's
// module. It keeps the module's properties, registers the add-in for Office, raises the add-in
// events when Office connects, starts, shuts down and disconnects it, and passes ribbon callbacks on
// to the ribbon control they name. Office's side (stubs/outlook) calls the "Office calls" members.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace AddinExpress.MSO
{
    public class ADXAddinModule : Component
    {
        private static ADXAddinModule _currentInstance;

        public ADXAddinModule()
        {
            _currentInstance = this;
        }

        /// <summary>The module Office loaded in this application domain.</summary>
        public static ADXAddinModule CurrentInstance
        {
            get { return _currentInstance; }
        }

        /// <summary>The Office application object, from connection to disconnection.</summary>
        public object HostApplication { get; private set; }

        public string AddinName { get; set; }

        public string Description { get; set; }

        public string Namespace { get; set; }

        /// <summary>The title of the Outlook options page named by PageType.</summary>
        public string PageTitle { get; set; }

        /// <summary>The full name of the ADXOlPropertyPage class Outlook shows in its options.</summary>
        public string PageType { get; set; }

        public bool RegisterForAllUsers { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public event ADXEvents_EventHandler AddinInitialize;

        public event ADXEvents_EventHandler AddinStartupComplete;

        public event ADXEvents_EventHandler AddinBeginShutdown;

        public event ADXEvents_EventHandler AddinFinalize;

        /// <summary>The designer's container, which holds the module's ribbon components.</summary>
        public virtual IContainer GetContainer()
        {
            return null;
        }

        /// <summary>
        /// Registers the add-in with the Office applications in SupportedApps, as the COM
        /// registration of the module's assembly does: a key per application under
        /// Software\Microsoft\Office\&lt;app&gt;\Addins named after the ProgId, for all users or for this one.
        /// </summary>
        public static void ADXRegister(Type t)
        {
            using (var module = (ADXAddinModule)Activator.CreateInstance(t))
            {
                foreach (var app in module.Applications())
                {
                    using (var key = module.Hive().CreateSubKey(AddinsKey(app, t)))
                    {
                        key.SetValue("FriendlyName", module.AddinName ?? t.FullName);
                        key.SetValue("Description", module.Description ?? string.Empty);
                        // 3: loaded at start-up.
                        key.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
                    }
                }
            }
        }

        /// <summary>Removes what ADXRegister wrote.</summary>
        public static void ADXUnregister(Type t)
        {
            using (var module = (ADXAddinModule)Activator.CreateInstance(t))
            {
                foreach (var app in module.Applications())
                {
                    module.Hive().DeleteSubKeyTree(AddinsKey(app, t), false);
                }
            }
        }

        #region Office calls

        /// <summary>Office loaded the add-in (IDTExtensibility2.OnConnection): raises AddinInitialize.</summary>
        public void OnConnection(object application)
        {
            HostApplication = application;
            Raise(AddinInitialize);
        }

        /// <summary>Office finished starting (IDTExtensibility2.OnStartupComplete): raises AddinStartupComplete.</summary>
        public void OnStartupComplete()
        {
            Raise(AddinStartupComplete);
        }

        /// <summary>Office is closing (IDTExtensibility2.OnBeginShutdown): raises AddinBeginShutdown.</summary>
        public void OnBeginShutdown()
        {
            Raise(AddinBeginShutdown);
        }

        /// <summary>Office unloads the add-in (IDTExtensibility2.OnDisconnection): raises AddinFinalize.</summary>
        public void OnDisconnection()
        {
            Raise(AddinFinalize);
            HostApplication = null;
        }

        /// <summary>The tabs of the module's ribbon for the given ribbon, as its custom UI describes them.</summary>
        public IList<ADXRibbonTab> GetRibbonTabs(ADXRibbons ribbon)
        {
            var container = GetContainer();
            if (container == null) return new List<ADXRibbonTab>();
            return container.Components.OfType<ADXRibbonTab>().Where(tab => (tab.Ribbons & ribbon) != 0).ToList();
        }

        /// <summary>The ribbon callback of a button (onAction): raises OnClick of the button with that Id.</summary>
        public void OnRibbonButtonAction(IRibbonControl control, bool pressed)
        {
            var button = Find<ADXRibbonButton>(control.Id);
            if (button.Enabled)
                button.RaiseClick(control, pressed);
        }

        /// <summary>
        /// The ribbon callback of a drop-down (onAction with the selected item): selects the item and
        /// raises OnAction of the drop-down with that Id.
        /// </summary>
        public void OnRibbonDropDownAction(IRibbonControl control, string selectedId, int selectedIndex)
        {
            var dropDown = Find<ADXRibbonDropDown>(control.Id);
            if (!dropDown.Enabled) return;
            dropDown.SelectedItemId = selectedId;
            dropDown.SelectedItemIndex = selectedIndex;
            dropDown.RaiseAction(control, selectedId, selectedIndex);
        }

        #endregion Office calls

        private void Raise(ADXEvents_EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private T Find<T>(string id) where T : ADXRibbonComponent
        {
            var container = GetContainer();
            var found = container == null ? null : container.Components.OfType<T>().FirstOrDefault(c => c.Id == id);
            if (found == null)
                throw new ArgumentException("The module has no " + typeof(T).Name + " with the id " + id + ".", "control");
            return found;
        }

        private IEnumerable<string> Applications()
        {
            if ((SupportedApps & ADXOfficeHostApp.ohaExcel) != 0) yield return "Excel";
            if ((SupportedApps & ADXOfficeHostApp.ohaWord) != 0) yield return "Word";
            if ((SupportedApps & ADXOfficeHostApp.ohaOutlook) != 0) yield return "Outlook";
            if ((SupportedApps & ADXOfficeHostApp.ohaPowerPoint) != 0) yield return "PowerPoint";
        }

        private RegistryKey Hive()
        {
            return RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
        }

        private static string AddinsKey(string app, Type t)
        {
            var progId = t.GetCustomAttribute<ProgIdAttribute>();
            return @"Software\Microsoft\Office\" + app + @"\Addins\" + (progId != null ? progId.Value : t.FullName);
        }
    }
}
