/*
 * Sequential layout packed on 2-byte boundaries, modelled on the Win32 dialog template header;
 * fontTypeface is marshaled as a pointer to a Unicode string.
 */
using System.Runtime.InteropServices;

namespace LordeTro.ExchangeTasks
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 2)]
    public struct DLGTEMPLATE
    {
        internal DS style;
        internal uint extendedStyle;
        /// <summary>
        /// cdit holds the count of dialog items.
        /// </summary>
        internal ushort cdit;
        internal short x;
        internal short y;
        internal short cx;
        internal short cy;
        internal short menuResource;
        internal short windowClass;
        internal short titleArray;
        internal short fontPointSize;
        [MarshalAs(UnmanagedType.LPWStr)]
        internal string fontTypeface;
    }
}
