/*
 * Property sheet notification: a notification header plus one extra parameter.
 */
using System;

namespace LordeTro.ExchangeTasks
{
    public struct PSHNOTIFY
    {
        public NMHDR hdr;
        public IntPtr lParam;
    }
}
