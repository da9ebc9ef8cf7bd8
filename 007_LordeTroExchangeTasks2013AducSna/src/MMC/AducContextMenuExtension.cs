/*
 * Adds Exchange task entries to the Active Directory Users and Computers console, working both as
 * an MMC context menu extension and as a shell context menu and property sheet extension. MMC
 * calls AddMenuItems and then Command, passing a data object each time. The shell calls Initialize
 * first, which stores the selection in _selectedObjects for the later QueryContextMenu,
 * InvokeCommand and AddPages calls. Both paths decode the selected directory objects through
 * GetSelectedObjects and send a chosen command to ExecuteSelectedCommand, which opens the matching
 * modal form. One ExchangeConnection and one task host, created in the constructor, are shared by
 * every call, and the connection is closed after each command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LordeTro.Mmc.Interfaces;
using LordeTro.Mmc.Models;
using System.Runtime.InteropServices;
using System.Management.Automation;
using Microsoft.ManagementConsole;
using System.Management.Automation.Runspaces;
using Microsoft.ManagementConsole.Advanced;
using LordeTro.ExchangeTasks.Interfaces;
using System.Windows.Forms;
using System.ComponentModel.Design;
using LordeTro.Shared.Domain;
using LordeTro.ExchangeTasks2013.AducSnapin.Models;
using LordeTro.ExchangeTasks.Models;
using LordeTro.ExchangeTasks.Models.CustomTasks;
using LordeTro.ExchangeTasks.Forms;
using System.Reflection;
using LordeTro.ExchangeTasks2013.AducSnapin.PropertyPages;
using LordeTro.Mmc.Structs;
using System.Data;
using LordeTro.Shared.Domain.Models;
using System.ServiceModel;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Domain.Helpers;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    /// <summary>
    /// Exposed to COM under a fixed GUID with no generated class interface, so callers reach it
    /// only through the four implemented interfaces. The GUID must stay stable for existing
    /// registrations to find the class.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
    Guid("3C73A8DC-55CC-4451-BCAD-7696ACBB6E9B"),
    ComVisible(true)]
    public class AducContextMenuExtension : LordeTro.Mmc.Interfaces.IExtendContextMenu, LordeTro.Mmc.Interfaces.IContextMenu, LordeTro.Mmc.Interfaces.IShellExtInit, LordeTro.Mmc.Interfaces.IShellPropSheetExt
    {
        /// <summary>
        /// Native comctl32 entry point, called only through the public CreatePropertySheetPage
        /// wrapper, which turns a null handle into an exception.
        /// </summary>
        [DllImport("comctl32.dll", EntryPoint = "CreatePropertySheetPage")]
        extern static IntPtr CreatePropertySheetPage_(ref LordeTro.ExchangeTasks.PROPSHEETPAGE psp);

        /// <summary>
        /// Signature of the shell's add-page callback that AddPages receives as a raw function
        /// pointer; CallCallback treats a return of zero as failure.
        /// </summary>
        public delegate int LPFNADDPROPSHEETPAGE(IntPtr hPropSheetPage, IntPtr lParam);

        /// <summary>
        /// The only string verb InvokeCommand accepts; any other string verb makes it throw E_FAIL.
        /// </summary>
        private const string verb = "exchangetasks";
        private IExchangeTasksHost _appHost = null;
        private ExchangeConnection _exchangeConnection = null;
        /// <summary>
        /// Set only by Initialize on the shell path. The MMC path decodes the selection again from
        /// its data object on each call.
        /// </summary>
        private AducObjectCollection _selectedObjects = null;

        public AducContextMenuExtension()
        {
            Application.EnableVisualStyles();
            // The connection is keyed by the current process ID and the name "Default";
            // ExecuteSelectedCommand builds the same one again if this field is ever null.
            _exchangeConnection = new ExchangeConnection(System.Diagnostics.Process.GetCurrentProcess().Id, "Default");
            _appHost = new ExchangeTasksHost(_exchangeConnection.MailboxCount, null, false);
            Logger.Instance.ProductName = Properties.Resources.PRODUCT_DISPLAY_NAME;
            Logger.Instance.EventLogName = Properties.Resources.EVENTLOG_NAME;
            Logger.Instance.LogFile = Properties.Resources.LOG_FILE_CONTEXT_MENU;
            Logger.Instance.UniqueLogFilePerDay = true;
            // When the policy reports "Debug mode on" as Enabled, every severity down to Debug is
            // logged; otherwise the level comes from configuration.
            if (GroupPolicy.CheckPolicySetting(_appHost.LicenseManager.ValidateLicense("GPO", false), "\\General", "Debug mode on") == GroupPolicySettings.Enabled)
            {
                Logger.Instance.MinimumSeverity = EventSeverity.Debug;
            }
            else
            {
                // Enum.Parse throws when the configured LoggingLevel does not name an
                // EventSeverity member, and the whole constructor then fails.
                Logger.Instance.MinimumSeverity = (EventSeverity)Enum.Parse(typeof(EventSeverity), Helpers.AppConfiguration.GetConfigParam("LoggingLevel"));
            }
        }

        /// <summary>
        /// This method allows your extension to add items to the context menu.
        /// </summary>
        /// <param name="piDataObject">Pointer to an IDataObject representing the selected object(s).</param>
        /// <param name="piCallback">Pointer to an IContextMenuCallback used to add items</param>
        /// <param name="pInsertionAllowed">A combination of flags from MmcCtxMenu,
        /// indicating the type of available insertions.</param>
        public void AddMenuItems(System.Runtime.InteropServices.ComTypes.IDataObject piDataObject, IContextMenuCallback piCallback, ref int pInsertionAllowed)
        {
            bool isExchangeLicensed = _appHost.LicenseManager.ValidateLicense("GPO", false);
            // True for Enabled or NotConfigured, so an unset policy leaves tasks on. The same
            // policy is read twice.
            bool enableTasks = GroupPolicy.CheckPolicySetting(isExchangeLicensed, @"\Tasks", @"Enable Tasks Engine") == GroupPolicySettings.Enabled || GroupPolicy.CheckPolicySetting(isExchangeLicensed, @"\Tasks", @"Enable Tasks Engine") == GroupPolicySettings.NotConfigured;

            try
            {
                AducObjectCollection selectedObjects = GetSelectedObjects(piDataObject);
                if (selectedObjects == null)
                {
                    return;
                }

                // Groups and containers have members or children that can be expanded, so only a
                // selection that includes one gets the Child Objects entry.
                bool hasChildObjects = selectedObjects.Objects.Any(aducObj => aducObj.Type == ObjectClasses.Group
                    || aducObj.Type == ObjectClasses.Container);

                // pInsertionAllowed is a bit mask; the task entries are added only when MMC allows
                // insertions at the task point.
                if ((pInsertionAllowed & (uint)MmcCtxMenu.CCM_INSERTIONALLOWED_TASK) != 0)
                {
                    if (enableTasks)
                    {
                        ContextMenuItem item;
                        item.Flags = 0;
                        item.SpecialFlags = 4;
                        item.CommandID = (int)ContextMenuCommands.ExchangeTasks;
                        item.InsertionPointID = 0x90000002;
                        item.Name = "Exchange Tasks 2013...";
                        item.StatusBarText = "Exchange Tasks 2013";
                        piCallback.AddItem(ref item);
                    }

                    if (enableTasks && hasChildObjects)
                    {
                        ContextMenuItem item;
                        item.Flags = 0;
                        item.SpecialFlags = 0;
                        item.CommandID = (int)ContextMenuCommands.ChildObjects;
                        item.InsertionPointID = 0x90000002;
                        item.Name = "Exchange Tasks 2013 (Child Objects)...";
                        item.StatusBarText = "Exchange Tasks 2013 Select all items";
                        piCallback.AddItem(ref item);
                    }

                    // The Reports entry sits outside the enableTasks checks, so it appears
                    // whenever task insertion is allowed, even with the tasks engine disabled by
                    // policy.
                    ContextMenuItem reports;
                    reports.Flags = 0;
                    reports.SpecialFlags = 0;
                    reports.CommandID = (int)ContextMenuCommands.Reports;
                    reports.InsertionPointID = 0x90000002;
                    reports.Name = "Exchange Tasks 2013 Reports...";
                    reports.StatusBarText = "Exchange Tasks 2013 Reports";
                    piCallback.AddItem(ref reports);
                }

                // The New Exchange Object entry needs both the tasks policy and the NEW insertion
                // bit.
                if (enableTasks && (pInsertionAllowed & (uint)MmcCtxMenu.CCM_INSERTIONALLOWED_NEW) != 0)
                {
                    ContextMenuItem item;
                    item.Flags = 0;
                    item.SpecialFlags = 4;
                    item.InsertionPointID = 0x90000001;
                    item.Name = "New Exchange Object...";
                    item.StatusBarText = "New Exchange Object";
                    item.CommandID = (int)ContextMenuCommands.NewObjects;
                    piCallback.AddItem(ref item);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown to the user and not passed back to MMC, so a failure here
                // only leaves some entries missing.
                _appHost.Ui.ShowException(@"AducContextMenuExtension.AddMenuItems", ex, EventSeverity.Critical);
            }
        }

        /// <summary>
        /// This method allows your extension to respond to user selection 
        /// when the context menu or settings menu is invoked.
        /// </summary>
        /// <param name="lCommandID">The ID of the menu item selected by the user.</param>
        /// <param name="piDataObject">Pointer to an IDataObject representing the selected object(s).</param>
        public void Command(Int32 lCommandID, System.Runtime.InteropServices.ComTypes.IDataObject piDataObject)
        {
            try
            {
                AducObjectCollection selectedObjects = GetSelectedObjects(piDataObject);
                // The cast is unchecked. An ID that is not a ContextMenuCommands value reaches the
                // default branch of ExecuteSelectedCommand and does nothing.
                ContextMenuCommands selectedCommand = (ContextMenuCommands)lCommandID;
                if (selectedObjects == null)
                {
                    return;
                }
                if (selectedCommand == ContextMenuCommands.ExchangeTasks)
                {
                    ExecuteSelectedCommand(selectedCommand, selectedObjects);
                }
                else if (selectedCommand == ContextMenuCommands.Reports)
                {
                    ExecuteSelectedCommand(selectedCommand, selectedObjects);
                }
                else
                {
                    ExecuteSelectedCommand(selectedCommand, selectedObjects);
                }
            }
            catch (Exception ex)
            {
                _appHost.Ui.ShowException(@"AducContextMenuExtension.Command", ex, EventSeverity.Critical);
            }
            finally
            {
                // Runs even after the early return for a null selection, so the shared connection
                // is closed after every command, whether it succeeded or failed.
                _exchangeConnection.Close();
            }
        }

        private void ExecuteSelectedCommand(ContextMenuCommands selectedCommand, AducObjectCollection selectedObjects)
        {
            List<IExchangeObject> selectedObjectsList = new List<IExchangeObject>();
            // A new connection is built only when the field is null.
            if (_exchangeConnection == null)
            {
                _exchangeConnection = new ExchangeConnection(System.Diagnostics.Process.GetCurrentProcess().Id, "Default");
            }
            switch (selectedCommand)
            {
                case ContextMenuCommands.ExchangeTasks:
                    // Becomes true if any selected object is a user, group or computer. The form
                    // then opens in Recipient scope; otherwise it opens in New scope.
                    bool isGroupOrUser = false;
                    foreach (AducObject o in selectedObjects.Objects)
                    {
                        string aliasOrObjectId = o.Id;
                        if (aliasOrObjectId.Contains("/"))
                        {
                            aliasOrObjectId = aliasOrObjectId.Substring(aliasOrObjectId.LastIndexOf('/') + 1);
                        }
                        if (o.Type == LordeTro.Shared.Domain.ObjectClasses.User || o.Type == LordeTro.Shared.Domain.ObjectClasses.Group || o.Type == LordeTro.Shared.Domain.ObjectClasses.Computer)
                        {
                            isGroupOrUser = true;
                        }
                        // The AducObject is changed in place, so the trimmed Id and DisplayName
                        // stay on the shared collection for any later reader.
                        o.Id = aliasOrObjectId;
                        o.DisplayName = o.Id;
                        selectedObjectsList.Add(o);
                    }
                    CustomTasksForm tasksForm = new CustomTasksForm(isGroupOrUser ? TaskScope.Recipient : TaskScope.New, "", selectedObjectsList, _exchangeConnection, _appHost, "", isGroupOrUser);
                    tasksForm.ShowDialog();
                    break;
                case ContextMenuCommands.ChildObjects:
                    // Ids are left whole here. GetExpandedObject, passed to the form as a
                    // delegate, trims the Id itself for the group filter and uses the full Id as
                    // the container search root.
                    foreach (AducObject o in selectedObjects.Objects)
                    {
                        string aliasOrObjectId = o.Id;
                        o.Id = aliasOrObjectId;
                        o.DisplayName = o.Id;
                        selectedObjectsList.Add(o);
                    }
                    // The delegate lets the form expand each selected group or container into its
                    // members or children when it needs them.
                    CustomTasksForm childObjectsForm = new CustomTasksForm(TaskScope.Recipient, "", selectedObjectsList, _exchangeConnection, _appHost, "", true, new GetExpandedObjectDelegate(GetExpandedObject));
                    childObjectsForm.ShowDialog();
                    break;
                case ContextMenuCommands.NewObjects:
                    foreach (AducObject o in selectedObjects.Objects)
                    {
                        string aliasOrObjectId = o.Id;
                        // Same trimming to the last path segment as in the ExchangeTasks case.
                        if (aliasOrObjectId.Contains("/"))
                        {
                            aliasOrObjectId = aliasOrObjectId.Substring(aliasOrObjectId.LastIndexOf('/') + 1);
                        }
                        o.Id = aliasOrObjectId;
                        o.DisplayName = o.Id;
                        selectedObjectsList.Add(o);
                    }
                    CustomTasksForm newObjectsForm = new CustomTasksForm(TaskScope.New, "New", selectedObjectsList, _exchangeConnection, _appHost, "");
                    newObjectsForm.ShowDialog();
                    break;
                case ContextMenuCommands.Reports:
                    foreach (AducObject o in selectedObjects.Objects)
                    {
                        string aliasOrObjectId = o.Id;
                        // Same trimming, so the report form receives the trimmed Ids.
                        if (aliasOrObjectId.Contains("/"))
                        {
                            aliasOrObjectId = aliasOrObjectId.Substring(aliasOrObjectId.LastIndexOf('/') + 1);
                        }
                        o.Id = aliasOrObjectId;
                        o.DisplayName = o.Id;
                        selectedObjectsList.Add(o);
                    }
                    LordeTro.ExchangeTasks.Reports.ReportForm reportForm = new LordeTro.ExchangeTasks.Reports.ReportForm(selectedObjectsList, _exchangeConnection, _appHost, false);
                    reportForm.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, for anything that is not an AducObject or is neither a
        /// Group nor a Container, so callers must handle both.
        /// </summary>
        private ICollection<IExchangeObject> GetExpandedObject(IExchangeObject selectedObject)
        {
            List<IExchangeObject> result = new List<IExchangeObject>();
            AducObject aducObj = selectedObject as AducObject;
            if (aducObj == null)
            {
                return null;
            }
            string alias = aducObj.Id;
            if (alias.Contains("/"))
            {
                alias = alias.Substring(alias.LastIndexOf('/') + 1);
            }
            LordeTro.Shared.Domain.Interfaces.IObjectSearcher searcher;
            if (aducObj.Type == ObjectClasses.Group)
            {
                searcher = new ActiveDirectorySearcher(UniqueIdFormat.DistinguishedName, string.Format(@"(&(objectClass=*)(memberOf={0}))", alias), "", 1000, "");
            }
            else if (aducObj.Type == ObjectClasses.Container)
            {
                // A container is expanded with no filter, using its untrimmed Id as the search
                // root.
                searcher = new ActiveDirectorySearcher(UniqueIdFormat.DistinguishedName, "", "", 1000, aducObj.Id);
            }
            else
            {
                return null;
            }
            foreach (LordeTro.Shared.Domain.Interfaces.IObjectSearchResult r in searcher.Search())
            {
                // Each search hit is wrapped as a new AducObject holding only its Id, DisplayName
                // and Type.
                AducObject item = new AducObject()
                {
                    Id = r.Id,
                    DisplayName = r.DisplayName,
                    Type = r.Type
                };
                result.Add(item);
            }
            return result;
        }

        private AducObjectCollection GetSelectedObjects(System.Runtime.InteropServices.ComTypes.IDataObject piDataObject)
        {
            System.Runtime.InteropServices.ComTypes.FORMATETC formatetc = new System.Runtime.InteropServices.ComTypes.FORMATETC();
            System.Runtime.InteropServices.ComTypes.STGMEDIUM medium;
            System.Runtime.InteropServices.ComTypes.IDataObject pDataObject = piDataObject;
            // multi-select?
            formatetc.cfFormat = (short)System.Windows.Forms.DataFormats.GetFormat("CCF_MMC_MULTISELECT_DATAOBJECT").Id;
            formatetc.dwAspect = System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT;
            formatetc.lindex = -1;
            formatetc.ptd = new System.IntPtr(0);
            formatetc.tymed = System.Runtime.InteropServices.ComTypes.TYMED.TYMED_HGLOBAL;
            // QueryGetData returns S_OK (0) only when MMC offers the multi-select format.
            // Otherwise the selection comes from a single snap-in and the original data object is
            // read directly.
            if (piDataObject.QueryGetData(ref formatetc) == 0)
            {
                piDataObject.GetData(ref formatetc, out medium);
                if ((int)Marshal.ReadInt32(medium.unionmember, 0) == 1) // multiselect
                {
                    // The CCF_MULTI_SELECT_SNAPINS block starts with a count of snap-ins followed
                    // by their data object pointers. Only a count of exactly one is accepted; any
                    // other count returns null.
                    formatetc.cfFormat = (short)System.Windows.Forms.DataFormats.GetFormat("CCF_MULTI_SELECT_SNAPINS").Id;
                    piDataObject.GetData(ref formatetc, out medium);
                    if ((int)Marshal.ReadInt32(medium.unionmember, 0) != 1)
                    {
                        return null;
                    }
                    else
                    {
                        // Reads the first data object pointer, which sits IntPtr.Size bytes past
                        // the start of the block, just after the count.
                        pDataObject = Marshal.GetObjectForIUnknown(Marshal.ReadIntPtr(medium.unionmember, IntPtr.Size)) as System.Runtime.InteropServices.ComTypes.IDataObject;
                        if (pDataObject == null)
                        {
                            return null;
                        }
                    }
                }
            }
            // DSOBJECTNAMES is read from whichever data object was chosen above, and its HGLOBAL
            // is handed to AducObjectCollection to parse.
            formatetc.cfFormat = (short)System.Windows.Forms.DataFormats.GetFormat("DSOBJECTNAMES").Id;
            pDataObject.GetData(ref formatetc, out medium);
            return new AducObjectCollection(medium.unionmember);
        }

        //
        // IContextMenu implementation
        //

        public int QueryContextMenu(IntPtr hMenu, uint iMenu, uint idCmdFirst, uint idCmdLast, uint uFlags)
        {
            // Without a selection from Initialize, no items are added and zero command IDs are
            // reported as used.
            if (_selectedObjects == null || _selectedObjects.Count == 0)
            {
                return 0;
            }
            // Exit if the flag indicating default action is set
            if ((uFlags & 0x00000001) != 0)
                return 0;
            bool isExchangeLicensed = _appHost.LicenseManager.ValidateLicense("GPO", false);
            bool enableTasks = GroupPolicy.CheckPolicySetting(isExchangeLicensed, @"\Tasks", @"Enable Tasks Engine") == GroupPolicySettings.Enabled || GroupPolicy.CheckPolicySetting(isExchangeLicensed, @"\Tasks", @"Enable Tasks Engine") == GroupPolicySettings.NotConfigured;

            if (!enableTasks)
                return 0;
            // The position advances after each insert, so the items appear in order: separator,
            // tasks, the optional child objects entry, then reports.
            uint menuPosition = iMenu;

            MENUITEMINFO separator = new MENUITEMINFO();
            separator.cbSize = (uint)Marshal.SizeOf(separator);
            separator.fMask = MIIM.MIIM_TYPE;
            separator.fType = MFT.MFT_SEPARATOR;
            if (!NativeMethods.InsertMenuItem(hMenu, menuPosition++, true, ref separator))
            {
                // On a failed insert the HRESULT built from the last Win32 error is returned, and
                // no further items are added.
                return Marshal.GetHRForLastWin32Error();
            }

            bool hasChildObjects = _selectedObjects.Objects.Any(aducObj => aducObj.Type == ObjectClasses.Group
                || aducObj.Type == ObjectClasses.Container);

            // Add a new item to the context menu extension
            MENUITEMINFO firstMenuItem = new MENUITEMINFO();
            firstMenuItem.cbSize = (uint)Marshal.SizeOf(firstMenuItem);
            firstMenuItem.fMask = MIIM.MIIM_STATE | MIIM.MIIM_ID | MIIM.MIIM_STRING | MIIM.MIIM_FTYPE;
            // Each wID is idCmdFirst plus the enum value, so the shell later passes that enum
            // value back as the offset that InvokeCommand reads from the verb's low word.
            firstMenuItem.wID = idCmdFirst + (uint)ContextMenuCommands.ExchangeTasks;
            firstMenuItem.fType = MFT.MFT_STRING;
            firstMenuItem.dwTypeData = "Exchange Tasks 2013...";
            firstMenuItem.fState = MFS.MFS_ENABLED;
            firstMenuItem.hbmpItem = System.IntPtr.Zero;

            if (!NativeMethods.InsertMenuItem(hMenu, menuPosition++, true, ref firstMenuItem))
            {
                return Marshal.GetHRForLastWin32Error();
            }

            if (hasChildObjects)
            {
                MENUITEMINFO secondMenuItem = new MENUITEMINFO();
                secondMenuItem.cbSize = (uint)Marshal.SizeOf(secondMenuItem);
                secondMenuItem.fMask = MIIM.MIIM_STATE | MIIM.MIIM_ID | MIIM.MIIM_STRING | MIIM.MIIM_FTYPE;
                secondMenuItem.wID = idCmdFirst + (uint)ContextMenuCommands.ChildObjects;
                secondMenuItem.fType = MFT.MFT_STRING;
                secondMenuItem.dwTypeData = "Exchange Tasks 2013 (Child Objects)...";
                secondMenuItem.fState = MFS.MFS_ENABLED;
                secondMenuItem.hbmpItem = System.IntPtr.Zero;

                if (!NativeMethods.InsertMenuItem(hMenu, menuPosition++, true, ref secondMenuItem))
                {
                    return Marshal.GetHRForLastWin32Error();
                }
            }

            MENUITEMINFO thirdMenuItem = new MENUITEMINFO();
            thirdMenuItem.cbSize = (uint)Marshal.SizeOf(thirdMenuItem);
            thirdMenuItem.fMask = MIIM.MIIM_STATE | MIIM.MIIM_ID | MIIM.MIIM_STRING | MIIM.MIIM_FTYPE;
            thirdMenuItem.wID = idCmdFirst + (uint)ContextMenuCommands.Reports;
            thirdMenuItem.fType = MFT.MFT_STRING;
            thirdMenuItem.dwTypeData = "Exchange Tasks 2013 Reports...";
            thirdMenuItem.fState = MFS.MFS_ENABLED;
            thirdMenuItem.hbmpItem = System.IntPtr.Zero;

            if (!NativeMethods.InsertMenuItem(hMenu, menuPosition++, true, ref thirdMenuItem))
            {
                return Marshal.GetHRForLastWin32Error();
            }

            // Returns the largest ContextMenuCommands value plus one (for example 4 if the largest
            // is 3). This tells the shell how many command IDs past idCmdFirst are reserved, as a
            // success code.
            return Enum.GetValues(typeof(ContextMenuCommands)).Cast<int>().Max() + 1;
        }

        public void InvokeCommand(IntPtr pici)
        {
            try
            {
                bool isUnicode = false;
                // The base structure is read first so its cbSize and mask can show whether the
                // caller passed the extended Unicode form.
                CMINVOKECOMMANDINFO invoke = (CMINVOKECOMMANDINFO)Marshal.PtrToStructure(pici, typeof(CMINVOKECOMMANDINFO));
                CMINVOKECOMMANDINFOEX invokeCommandInfoEx;
                // The wide verb is read only when the caller passed the extended structure's size
                // and set the Unicode flag.
                if (invoke.cbSize == Marshal.SizeOf(typeof(CMINVOKECOMMANDINFOEX)) && (invoke.fMask & CMINVOKECOMMANDINFO.CMIC_MASK.CMIC_MASK_UNICODE) != 0)
                {
                    isUnicode = true;
                    invokeCommandInfoEx = (CMINVOKECOMMANDINFOEX)Marshal.PtrToStructure(pici, typeof(CMINVOKECOMMANDINFOEX));
                }
                else
                {
                    invokeCommandInfoEx = new CMINVOKECOMMANDINFOEX();
                }
                // A nonzero high word means the verb points to a string. A zero high word means it
                // holds an integer command offset.
                if (!isUnicode && NativeMethods.HighWord(invoke.verb.ToInt32()) != 0) // preferred invocation
                {
                    string invokedVerb = Marshal.PtrToStringAnsi(invoke.verb);
                    if (invokedVerb != verb)
                    {
                        Marshal.ThrowExceptionForHR(NativeMethods.E_FAIL);
                    }
                }
                else if (isUnicode && NativeMethods.HighWord(invokeCommandInfoEx.verbW.ToInt32()) != 0) // preferred invocation
                {
                    string invokedVerb = Marshal.PtrToStringUni(invokeCommandInfoEx.verbW);
                    if (invokedVerb != verb)
                    {
                        Marshal.ThrowExceptionForHR(NativeMethods.E_FAIL);
                    }
                }
                else
                {
                    // The low word is the offset from idCmdFirst, which equals the enum value
                    // because of how QueryContextMenu set each wID.
                    int cmdID = NativeMethods.LowWord(invoke.verb.ToInt32());
                    if (Enum.IsDefined(typeof(ContextMenuCommands), cmdID))
                    {
                        ExecuteSelectedCommand((ContextMenuCommands)cmdID, _selectedObjects);
                    }
                    else
                    {
                        Marshal.ThrowExceptionForHR(NativeMethods.E_FAIL);
                    }
                }
            }
            catch (Exception ex)
            {
                _appHost.Ui.ShowException(@"AducContextMenuExtension.InvokeCommand", ex, EventSeverity.Critical);
                // Every exception, including the E_FAIL thrown inside the try, is shown to the
                // user and then rethrown as E_FAIL, so the shell sees the command fail.
                Marshal.ThrowExceptionForHR(NativeMethods.E_FAIL);
            }
            finally
            {
                // As in Command, the shared connection is closed after each invocation.
                _exchangeConnection.Close();
            }
        }

        /// <summary>
        /// Writes nothing to pszName, so the shell gets no help text or verb names for these items.
        /// </summary>
        public void GetCommandString(UIntPtr idCmd, uint uFlags, IntPtr pReserved, System.Text.StringBuilder pszName, uint cchMax)
        {

        }

        //
        // IShellExtInit implementation
        //

        public void Initialize(IntPtr pidlFolder, IntPtr pDataObj, IntPtr hKeyProgID)
        {
            try
            {
                // Wraps the raw data object pointer. Any failure in it or in GetSelectedObjects
                // leaves the selection null.
                System.Runtime.InteropServices.ComTypes.IDataObject o = Marshal.GetObjectForIUnknown(pDataObj) as System.Runtime.InteropServices.ComTypes.IDataObject;
                _selectedObjects = GetSelectedObjects(o);
            }
            catch (Exception)
            {
                // A null selection makes QueryContextMenu add nothing.
                _selectedObjects = null;
            }
        }

        // Helper methods
        public static IntPtr CreatePropertySheetPage(ref LordeTro.ExchangeTasks.PROPSHEETPAGE psp)
        {
            IntPtr hPSP = CreatePropertySheetPage_(ref psp);
            // The native call returns a null handle on failure, and that is turned into an
            // exception for the caller.
            if (hPSP == (IntPtr)0)
                throw new Exception("CreatePropertySheetPage failed");
            return hPSP;
        }

        public static int CallCallback(IntPtr lpfnAddPage, IntPtr hProp, IntPtr lParam)
        {
            // Converts the shell's native function pointer into a delegate. A return of zero
            // (FALSE) is turned into an exception.
            LPFNADDPROPSHEETPAGE callback = (LPFNADDPROPSHEETPAGE)Marshal.GetDelegateForFunctionPointer(lpfnAddPage, typeof(LPFNADDPROPSHEETPAGE));
            int result = callback(hProp, lParam);
            if (result == 0)
                throw new Exception("Callback failed");
            return result;
        }

        //
        // IShellPropSheetExt implementation
        //

        public int AddPages(IntPtr lpfnAddPage, IntPtr lParam)
        {
            // Reads the selection stored by Initialize. If it is null, the loop below throws and
            // the outer catch only logs it.
            AducObjectCollection selectedObjects = _selectedObjects;
            try
            { 
                List<IExchangeObject> selectedObjectsList = new List<IExchangeObject>();
                foreach (AducObject o in selectedObjects.Objects)
                {
                    try
                    {
                        string aliasOrObjectId = o.Id;
                        if (aliasOrObjectId.Contains("/"))
                        {
                            aliasOrObjectId = aliasOrObjectId.Substring(aliasOrObjectId.LastIndexOf('/') + 1);
                        }
                        o.Id = aliasOrObjectId;
                        // Full recipient properties are loaded only when exactly one object is
                        // selected.
                        if (selectedObjects.Objects.Count() == 1)
                        { 
                            var propList = _exchangeConnection.GetRecipientProperties(o);
                            if (propList != null)
                            foreach (var prop in propList)
                            {
                                o.PopulateProperties(prop, _exchangeConnection);
                            }
                        }
                        selectedObjectsList.Add(o);
                    }
                    catch (Exception e)
                    {
                        // A failure for one object is shown in a message box, that object is left
                        // out of the list, and the loop continues.
                        MessageBox.Show(e.Message);
                    }
                }

                // Returns without adding pages when no object was processed successfully.
                if (selectedObjectsList.Count < 1)
                {
                    return 0;
                }

                List<IPropertySheetControl> propertyPages = new List<IPropertySheetControl>();

                // Page types are looked up in this assembly and in the assembly that defines
                // IPropertySheetControl.
                IEnumerable<Assembly> assemblies = new Assembly[]
                    {
                        Assembly.GetExecutingAssembly(),
                        Assembly.GetAssembly(typeof(IPropertySheetControl)),
                    };

                //used to filter misc controls out of the displayed list
                Type interfaceType = typeof(IPropertySheetControl);

                //find all classes within the assemblies that implement the interface
                var pageType = assemblies.SelectMany(s => s.GetTypes()).Where(p => (p.IsClass && interfaceType.IsAssignableFrom(p)));
                // Each matching class is created with Activator.CreateInstance, which needs a
                // public parameterless constructor.
                foreach (Type type in pageType)
                {
                    if (type.Equals(typeof(LordeTro.ExchangeTasks.UserControls.PropertySheets.PropertySheetMemberOf)) && 
                        selectedObjects.Count == 1 && ((AducObject)selectedObjects.Objects.First()).RecipientDisplayType != RecipientType.MailUser)
                    {
                        // don't show group page for non-mailuser since get-member throws an error
                    }
                    else
                    {
                        IPropertySheetControl page = (IPropertySheetControl)Activator.CreateInstance(type);
                        propertyPages.Add(page);
                    }
                }
                    
                foreach (IPropertySheetControl customPage in propertyPages)
                {
                    //
                    // Add property page to a property sheet and to the list of pages
                    //
                    FindPropertyPage testPage = new FindPropertyPage(customPage, selectedObjects.Objects.FirstOrDefault(), _exchangeConnection, _appHost.Ui);
                    // Only pages that are SheetControl instances become sheet pages. Other pages
                    // are created but never added.
                    if (customPage is LordeTro.ExchangeTasks.SheetControl)
                    {
                        LordeTro.ExchangeTasks.SheetControl writePage = customPage as LordeTro.ExchangeTasks.SheetControl;
                        // The page gets every selected object. If Initialize returns false, the
                        // page is skipped.
                        if (customPage.Initialize(selectedObjects.Objects.Cast<IExchangeObject>(), testPage, _appHost, _exchangeConnection))
                        {

                            writePage.SheetTitle = customPage.DisplayName;
                            writePage.Parent = testPage;
                            LordeTro.ExchangeTasks.PROPSHEETPAGE psp = writePage.GetPSP(302, 250);
                            IntPtr page = CreatePropertySheetPage(ref psp);
                            // If the shell's callback rejects the page, CallCallback throws. The
                            // outer catch then logs the error and the remaining pages are not
                            // added.
                            CallCallback(lpfnAddPage, page, lParam);
                            writePage.KeepAlive();
                            testPage.Setup();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are only logged, and the method still returns 0.
                Logger.Instance.WriteException(ex, @"AducContextMenuExtension.AddPages");
            }
            // Return 0 to indicate that no more pages need to be added.
            return 0;
        }

        public int ReplacePage(uint uPageId, IntPtr lpfnReplacePage, IntPtr lParam)
        {
            // Shows a message box and a debug message, then returns 0 without replacing any page.
            MessageBox.Show("!");
            _appHost.Ui.ShowMessage(@"ReplacePage", @"ReplacePage", EventSeverity.Debug, false);
            return 0;
        }
    }
}
