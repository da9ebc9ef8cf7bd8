/*
 * Win32 notification header: sender window, control id and notification code.
 */
using System;

namespace LordeTro.ExchangeTasks
{
    public struct NMHDR
    {
        public IntPtr hwndFrom;
        public IntPtr idFrom;
        public uint code;
    }
}
