/*
 * Dialog procedure signature for callbacks that handle Win32 dialog messages.
 */
using System;

namespace LordeTro.ExchangeTasks
{
    public delegate bool DialogProc(IntPtr hwndDlg, uint uMsg, IntPtr wParam, IntPtr lParam);
}
