/*
 * Adds Exchange property pages to the Active Directory Users and Computers property sheet for the
 * selected directory objects. The constructor registers the DSOBJECTNAMES shared data item and
 * logging. OnInitialize creates the connection for this process, then the host using that
 * connection's mailbox count, then sets the log level. OnAddPropertyPages reads the selection,
 * trims ids, and loads recipient properties when one object is selected. It then finds
 * IPropertySheetControl classes by reflection and adds a CustomPropertyPage for each control whose
 * Initialize accepts the selection. GetSelectedObjects reads the same selection from a COM data
 * object, unwrapping MMC's multi-select format.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Infrastructure;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.UserControls.PropertySheets;
using LordeTro.ExchangeTasks2013.AducSnapin.Helpers;
using LordeTro.ExchangeTasks2013.AducSnapin.Models;
using LordeTro.ExchangeTasks2013.AducSnapin.PropertyPages;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;
using LordeTro.Forms.Properties;
using Console = Microsoft.ManagementConsole.Advanced.Console;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
using Resources = LordeTro.ExchangeTasks2013.AducSnapin.Properties.Resources;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    [SnapInSettings("{4C2CF946-CA15-45B7-9266-D3E4A577746C}",
                    DisplayName = "U-BTech's Exchange Tasks 2013 Property Sheet Extension",
                    Description = "Extends the Active Directory Users and Computers Snapin with new functions for management of Microsoft Exchange on-premise and online services.")]
    [ExtendsNodeType("{E355E538-1C2E-11D0-8C37-00C04FD8FE93}")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("4C2CF946-CA15-45B7-9266-D3E4A577746C")]
    [ComVisible(true)]
    public class AducPropertySheetExtension : PropertySheetExtension
    {
        /// <summary>
        /// The item whose GetData feeds the selection in OnAddPropertyPages.
        /// </summary>
        readonly SharedDataItem _sharedDataItem;
        IExchangeTasksHost _appHost;
        ExchangeConnection _exchangeConnection;
        private AducObjectCollection _selectedObjects;

        /// <summary>
        /// Initializes a new instance of the <see cref="LordeTro.ExchangeTasks2013.AducSnapin.MMC.AducPropertySheetExtension"/> class.
        /// </summary>
        public AducPropertySheetExtension()
        {
            // Enabled before any page controls are created so they draw with visual styles.
            Application.EnableVisualStyles();

            _sharedDataItem = new SharedDataItem("DSOBJECTNAMES");
            SharedData.Add(_sharedDataItem);

            Logger.Instance.ProductName = Resources.PRODUCT_DISPLAY_NAME;
            Logger.Instance.EventLogName = Resources.EVENTLOG_NAME;
            Logger.Instance.LogFile = Resources.LOG_FILE_PROPERTY_PAGES;
            Logger.Instance.UniqueLogFilePerDay = true;
        }

        /// <summary>
        /// Called when the namespace extension is initialized.
        /// </summary>
        protected override void OnInitialize()
        {
            // Must come first, because the host constructor below reads this connection's
            // MailboxCount.
            _exchangeConnection = new ExchangeConnection(System.Diagnostics.Process.GetCurrentProcess().Id, "Default");

            _appHost = new ExchangeTasksHost(_exchangeConnection.MailboxCount, (Console)null, true);

            if (GroupPolicy.CheckPolicySetting(_appHost.LicenseManager.ValidateLicense("GPO", false), "\\General", "Debug mode on") == GroupPolicySettings.Enabled)
            {
                // Debug mode enabled via Group Policy
                Logger.Instance.MinimumSeverity = EventSeverity.Debug;
            }
            else
            {
                // Debug mode not enabled via Group Policy
                Logger.Instance.MinimumSeverity = (EventSeverity)Enum.Parse(typeof(EventSeverity), AppConfiguration.GetConfigParam("LoggingLevel"));
            }
        }

        /// <summary>
        /// Called when the application is shut down.
        /// </summary>
        /// <param name="status">The status.</param>
        protected override void OnShutdown(AsyncStatus status)
        {
            _exchangeConnection.Close();

            base.OnShutdown(status);
        }

        protected override void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
            // Parses the raw DSOBJECTNAMES data that MMC supplied for the current selection.
            var selectedObjects = new AducObjectCollection(_sharedDataItem.GetData());

            var exchangeObjects = new List<IExchangeObject>();

            foreach (AducObject aducObject in selectedObjects.Objects)
            {
                try
                {
                    string objectId = aducObject.Id;

                    if (objectId.Contains("/"))
                    {
                        objectId = objectId.Substring(objectId.LastIndexOf('/') + 1);
                    }

                    // The trimmed id is written back, so later users of selectedObjects see it
                    // too.
                    aducObject.Id = objectId;

                    // Recipient properties are fetched only for a single selection. A null result
                    // leaves the object unpopulated but still adds it.
                    if (selectedObjects.Objects.Count() == 1)
                    {
                        var recipientProperties = _exchangeConnection.GetRecipientProperties(aducObject);

                        if (recipientProperties != null)
                        {
                            foreach (PsObj recipientProperty in recipientProperties)
                            {
                                aducObject.PopulateProperties(recipientProperty, _exchangeConnection);
                            }
                        }
                    }

                    exchangeObjects.Add(aducObject);
                }

                catch (Exception ex)
                {
                    // A failure shows its message and leaves that object out of exchangeObjects,
                    // and the loop goes on with the next object.
                    MessageBox.Show(ex.Message);
                }
            }

            // No pages are added when nothing was selected or every object failed above.
            if (exchangeObjects.Count < 1)
                return;

            // This framework will handle the creation of all the property pages. Any concrete user
            // controls must implement the IPropertySheetControl interface.

            List<IPropertySheetControl> controls = new List<IPropertySheetControl>();

            // Initialize the factory
            Type interfaceType = typeof(IPropertySheetControl);

            // Only these two assemblies are scanned. Activator.CreateInstance later needs a
            // parameterless constructor on each match.
            List<Assembly> assemblies = new List<Assembly> { Assembly.GetExecutingAssembly(), Assembly.GetAssembly(typeof(IPropertySheetControl)) };

            // Loop through the assemblies and type instances looking for implementations of the interface
            foreach (Type type in assemblies.SelectMany(s => s.GetTypes())
                                            .Where(p => p.IsClass
                                                        && interfaceType.IsAssignableFrom(p)))
            {
                // PropertySheetMemberOf is left out only when exactly one object is selected and
                // its display type is not NonExchangeUser. A multi-selection always gets it.
                if (type == typeof(PropertySheetMemberOf))
                {
                    if (selectedObjects.Count == 1 && selectedObjects.Objects.First().RecipientDisplayType != RecipientType.NonExchangeUser)
                    {
                        // Skip the 'MemberOf' tab when editing a single non-user object
                        continue;
                    }
                }

                var dynamicControl = (IPropertySheetControl)Activator.CreateInstance(type);
                controls.Add(dynamicControl);
            }

            foreach (IPropertySheetControl control in controls)
            {
                // Each page gets the first selected object, or null if there is none, plus the
                // connection and the host's UI.
                CustomPropertyPage p = new CustomPropertyPage(control, selectedObjects.Objects.FirstOrDefault(), _exchangeConnection, _appHost.Ui);

                // Initialize receives the whole selection as held in selectedObjects. A control
                // that returns false gets no page.
                if (control.Initialize(selectedObjects.Objects.Cast<IExchangeObject>(), p, _appHost, _exchangeConnection))
                    propertyPageCollection.Add(p);
            }
        }

        // Retrieve a IDataObject from NamespaceExtension via IComponent via Console
        private AducObjectCollection GetSelectedObjects(IDataObject piDataObject)
        {
            FORMATETC formatetc = new FORMATETC();
            IDataObject idataobject = piDataObject;

            // The format id is registered by name. QueryGetData returns 0 (S_OK) only if the data
            // object offers this format.
            formatetc.cfFormat = (short)DataFormats.GetFormat("CCF_MMC_MULTISELECT_DATAOBJECT").Id;
            formatetc.dwAspect = DVASPECT.DVASPECT_CONTENT;
            formatetc.lindex = -1;
            formatetc.ptd = new IntPtr(0);
            formatetc.tymed = TYMED.TYMED_HGLOBAL;

            STGMEDIUM stgmedium;

            if (piDataObject.QueryGetData(ref formatetc) == 0)
            {
                piDataObject.GetData(ref formatetc, out stgmedium);

                // When the first Int32 of the multi-select data is 1, the snap-in list is read.
                // Its leading count must be exactly 1, otherwise the method returns null.
                if (Marshal.ReadInt32(stgmedium.unionmember, 0) == 1)
                {
                    formatetc.cfFormat = (short)DataFormats.GetFormat("CCF_MULTI_SELECT_SNAPINS").Id;

                    piDataObject.GetData(ref formatetc, out stgmedium);

                    if (Marshal.ReadInt32(stgmedium.unionmember, 0) != 1)
                        return null;

                    // The data object pointer is read just after the count, at offset IntPtr.Size,
                    // and must cast to IDataObject or the method returns null.
                    idataobject = Marshal.GetObjectForIUnknown(Marshal.ReadIntPtr(stgmedium.unionmember, IntPtr.Size)) as IDataObject;

                    if (idataobject == null)
                        return null;
                }
            }

            // Reuses the same FORMATETC (HGLOBAL, content) but asks for DSOBJECTNAMES, from either
            // the original or the unwrapped data object.
            formatetc.cfFormat = (short)DataFormats.GetFormat("DSOBJECTNAMES").Id;

            idataobject.GetData(ref formatetc, out stgmedium);

            // The collection is built from the returned HGLOBAL pointer.
            return new AducObjectCollection(stgmedium.unionmember);
        }
    }
}
