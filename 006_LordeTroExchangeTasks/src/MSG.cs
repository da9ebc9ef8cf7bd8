/*
 * Managed copy of the Win32 message structure, including the cursor point.
 */
using System;

namespace LordeTro.ExchangeTasks
{
    public struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        public POINT pt;
    }
}
