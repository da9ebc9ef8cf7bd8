/*
 * Win32 property sheet page description; dwFlags selects which optional fields are read, and
 * pfnDlgProc and pfnCallback carry the managed delegates for messages and page lifetime.
 */
using System;

namespace LordeTro.ExchangeTasks
{
    public struct PROPSHEETPAGE
    {
        public Int32 dwSize;
        public PSP dwFlags;
        public IntPtr hInstance;
        public IntPtr pResource;
        public IntPtr hIcon;
        public string pszTitle;
        public DialogProc pfnDlgProc;
        public IntPtr lParam;
        public PropSheetCallback pfnCallback;
        public int pcRefParent;
        public string pszHeaderTitle;
        public string pszHeaderSubTitle;
    }
}
