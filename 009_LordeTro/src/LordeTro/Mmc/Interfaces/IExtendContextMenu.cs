using System.Runtime.InteropServices;
using LordeTro.Mmc.Structs;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace LordeTro.Mmc.Interfaces
{
    /// <summary>
    /// MMC's IExtendContextMenu: a snap-in extension adds items to a node's context menu and runs
    /// the one picked.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4F3B7A4F-CFAC-11CF-B8E3-00C04FD8D5B0")]
    public interface IExtendContextMenu
    {
        void AddMenuItems(IDataObject piDataObject, IContextMenuCallback piCallback, ref int pInsertionAllowed);

        void Command(int lCommandID, IDataObject piDataObject);
    }

    /// <summary>
    /// MMC's IContextMenuCallback, through which AddMenuItems adds each item.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("43136EB7-D36C-11CF-ADBC-00AA00A80033")]
    public interface IContextMenuCallback
    {
        void AddItem(ref ContextMenuItem pItem);
    }
}
