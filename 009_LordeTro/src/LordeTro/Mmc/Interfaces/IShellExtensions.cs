using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LordeTro.Mmc.Interfaces
{
    /// <summary>
    /// The shell's IShellExtInit: hands an extension the selected objects before it is asked for
    /// menu items or pages.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E8-0000-0000-C000-000000000046")]
    public interface IShellExtInit
    {
        void Initialize(IntPtr pidlFolder, IntPtr pDataObj, IntPtr hKeyProgID);
    }

    /// <summary>
    /// The shell's IContextMenu. QueryContextMenu returns the number of command ids it used.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E4-0000-0000-C000-000000000046")]
    public interface IContextMenu
    {
        [PreserveSig]
        int QueryContextMenu(IntPtr hMenu, uint iMenu, uint idCmdFirst, uint idCmdLast, uint uFlags);

        void InvokeCommand(IntPtr pici);

        void GetCommandString(UIntPtr idCmd, uint uFlags, IntPtr pReserved, [MarshalAs(UnmanagedType.LPStr)] StringBuilder pszName, uint cchMax);
    }

    /// <summary>
    /// The shell's IShellPropSheetExt: adds pages to an object's property sheet.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E9-0000-0000-C000-000000000046")]
    public interface IShellPropSheetExt
    {
        [PreserveSig]
        int AddPages(IntPtr lpfnAddPage, IntPtr lParam);

        [PreserveSig]
        int ReplacePage(uint uPageID, IntPtr lpfnReplacePage, IntPtr lParam);
    }
}
