/*
 * Page callback signature, called with a PSPCB message and the page pointer.
 */
using System;

namespace LordeTro.ExchangeTasks
{
    public delegate uint PropSheetCallback(IntPtr hwnd, uint uMsg, IntPtr ppsp);
}
