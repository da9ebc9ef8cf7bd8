using System.Runtime.InteropServices;
using LordeTro.Mmc.Models;

namespace LordeTro.Mmc.Structs
{
    /// <summary>
    /// MMC's CONTEXTMENUITEM: one item a snap-in adds through IContextMenuCallback.AddItem.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ContextMenuItem
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Name;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string StatusBarText;

        public int CommandID;

        /// <summary>
        /// Where the item goes, one of CCM's INSERTIONPOINTID values.
        /// </summary>
        public uint InsertionPointID;

        public int Flags;

        public int SpecialFlags;
    }

    /// <summary>
    /// The sections of a context menu MMC lets an extension add to (the pInsertionAllowed bits of
    /// IExtendContextMenu.AddMenuItems); the values are CCM's.
    /// </summary>
    [System.Flags]
    public enum MmcCtxMenu : uint
    {
        CCM_INSERTIONALLOWED_TOP = CCM.INSERTIONALLOWED_TOP,
        CCM_INSERTIONALLOWED_NEW = CCM.INSERTIONALLOWED_NEW,
        CCM_INSERTIONALLOWED_TASK = CCM.INSERTIONALLOWED_TASK,
        CCM_INSERTIONALLOWED_VIEW = CCM.INSERTIONALLOWED_VIEW
    }
}
