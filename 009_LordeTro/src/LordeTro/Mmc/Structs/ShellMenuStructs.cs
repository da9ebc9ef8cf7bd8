using System;
using System.Runtime.InteropServices;

namespace LordeTro.Mmc.Structs
{
    /// <summary>
    /// Win32 MENUITEMINFO (Unicode), given to InsertMenuItem.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct MENUITEMINFO
    {
        public uint cbSize;
        public MIIM fMask;
        public MFT fType;
        public MFS fState;
        public uint wID;
        public IntPtr hSubMenu;
        public IntPtr hbmpChecked;
        public IntPtr hbmpUnchecked;
        public IntPtr dwItemData;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string dwTypeData;
        public uint cch;
        public IntPtr hbmpItem;
    }

    /// <summary>
    /// Which MENUITEMINFO members are set.
    /// </summary>
    [Flags]
    public enum MIIM : uint
    {
        MIIM_STATE = 0x1,
        MIIM_ID = 0x2,
        MIIM_TYPE = 0x10,
        MIIM_STRING = 0x40,
        MIIM_FTYPE = 0x100
    }

    /// <summary>
    /// Menu item types.
    /// </summary>
    public enum MFT : uint
    {
        MFT_STRING = 0x0,
        MFT_SEPARATOR = 0x800
    }

    /// <summary>
    /// Menu item states.
    /// </summary>
    public enum MFS : uint
    {
        MFS_ENABLED = 0x0
    }

    /// <summary>
    /// The shell's CMINVOKECOMMANDINFO, passed to IContextMenu.InvokeCommand. verb is either a
    /// command offset (high word zero) or a pointer to an ANSI verb string.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CMINVOKECOMMANDINFO
    {
        public int cbSize;
        public CMIC_MASK fMask;
        public IntPtr hwnd;
        public IntPtr verb;
        public IntPtr parameters;
        public IntPtr directory;
        public int nShow;
        public int dwHotKey;
        public IntPtr hIcon;

        [Flags]
        public enum CMIC_MASK : uint
        {
            CMIC_MASK_UNICODE = 0x4000
        }
    }

    /// <summary>
    /// The shell's CMINVOKECOMMANDINFOEX; the W members hold the Unicode verb and texts when fMask
    /// has CMIC_MASK_UNICODE.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CMINVOKECOMMANDINFOEX
    {
        public int cbSize;
        public CMINVOKECOMMANDINFO.CMIC_MASK fMask;
        public IntPtr hwnd;
        public IntPtr verb;
        public IntPtr parameters;
        public IntPtr directory;
        public int nShow;
        public int dwHotKey;
        public IntPtr hIcon;
        public IntPtr title;
        public IntPtr verbW;
        public IntPtr parametersW;
        public IntPtr directoryW;
        public IntPtr titleW;
        public int ptInvokeX;
        public int ptInvokeY;
    }

    /// <summary>
    /// The user32 call and the helpers the context-menu extension uses.
    /// </summary>
    public static class NativeMethods
    {
        public const int E_FAIL = unchecked((int)0x80004005);

        [DllImport("user32.dll", EntryPoint = "InsertMenuItemW", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool InsertMenuItem(IntPtr hMenu, uint uItem, [MarshalAs(UnmanagedType.Bool)] bool fByPosition, ref MENUITEMINFO lpmii);

        public static int HighWord(int number)
        {
            return (number >> 16) & 0xffff;
        }

        public static int LowWord(int number)
        {
            return number & 0xffff;
        }
    }
}
