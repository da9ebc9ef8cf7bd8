/*
 * Hosts a Windows Forms control as a page of a native Win32 property sheet. GetPSP fills a
 * PROPSHEETPAGE that points at an in-memory dialog template and at two managed callbacks. When the
 * native dialog sends WM_INITDIALOG, the control is reparented into it and RefreshData runs.
 * WM_NOTIFY messages go to OnNotify, which applies changes on Apply and drives Tab navigation, and
 * its result is written back to the dialog with SetWindowLong. KeepAlive and the page release
 * callback add the control to and remove it from a static list, and release also closes the Parent
 * page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Forms.Properties;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks
{
    public class SheetControl : UserControl, IPropertySheetControl
    {
        private PROPSHEETPAGE psp;
        /// <summary>
        /// Both delegates are held in fields so they stay reachable as long as the control lives,
        /// because native code calls them through the pointers placed in psp.
        /// </summary>
        private DialogProc dlgProc;
        private PropSheetCallback callback;
        private bool shift;
        protected NotifyIcon SheetIcon;
        private IContainer components;
        /// <summary>
        /// Allocated by GetDialogTemplate on its first call and reused on every later call.
        /// </summary>
        private IntPtr dlgTemplate = IntPtr.Zero;
        private string title = "dwProperty";
        protected IntPtr hWin32Dlg = IntPtr.Zero;
        /// <summary>
        /// Static list holding the controls passed to KeepAlive, which keeps them reachable until
        /// PropSheetPageProc removes them on release.
        /// </summary>
        private static ArrayList arrKeepAlive = new ArrayList();

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern long SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        public string SheetTitle
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        public IPropertyPage Parent { get; set; }

        /// <summary>
        /// SheetIcon is created inside InitializeComponent, so its icon can only be set after that
        /// call. The icon handle later becomes the page icon in GetPSP.
        /// </summary>
        public SheetControl()
        {
            this.InitializeComponent();
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.SheetIcon.Icon = Resources.LordeTroIcon;
            this.dlgProc = new DialogProc(this.PropPageDialogProc);
            this.callback = new PropSheetCallback(this.PropSheetPageProc);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// DLGINDIRECT makes pResource an in-memory template rather than a resource id, and
        /// USECALLBACK makes the sheet call PropSheetPageProc. USEHICON is added only when an icon
        /// handle exists, and USETITLE only when the title is not null. The title is dwProperty
        /// unless SheetTitle was set.
        /// </summary>
        public PROPSHEETPAGE GetPSP(short cX, short cY)
        {
            this.psp = new PROPSHEETPAGE();
            this.psp.dwSize = Marshal.SizeOf(typeof(PROPSHEETPAGE));
            this.psp.hInstance = IntPtr.Zero;
            this.psp.dwFlags = PSP.DLGINDIRECT | PSP.USECALLBACK;
            this.psp.pResource = this.GetDialogTemplate(cX, cY);
            this.psp.lParam = IntPtr.Zero;
            this.psp.pszTitle = this.title;
            if (this.SheetIcon.Icon != null)
                this.psp.hIcon = this.SheetIcon.Icon.Handle;
            else
                this.psp.hIcon = IntPtr.Zero;
            this.psp.pfnDlgProc = this.dlgProc;
            this.psp.pfnCallback = this.callback;
            if (this.psp.hIcon != IntPtr.Zero)
                this.psp.dwFlags |= PSP.USEHICON;
            if (this.psp.pszTitle != null)
                this.psp.dwFlags |= PSP.USETITLE;
            return this.psp;
        }

        /// <summary>
        /// Builds a DLGTEMPLATE with DS_SETFONT and an 8 point MS Shell Dlg font. Once it is built,
        /// later calls return the same pointer, so sizes passed after the first call have no
        /// effect.
        /// </summary>
        private IntPtr GetDialogTemplate(short cX, short cY)
        {
            if (this.dlgTemplate != IntPtr.Zero)
                return this.dlgTemplate;
            DLGTEMPLATE template = new DLGTEMPLATE();
            template.cx = cX;
            template.cy = cY;
            template.style = DS.SETFONT;
            template.fontPointSize = 8;
            byte[] fontName = SheetControl.StringToByteArray("MS Shell Dlg");
            int templateSize = Marshal.SizeOf(typeof(DLGTEMPLATE));
            this.dlgTemplate = Marshal.AllocHGlobal(templateSize + fontName.Length);
            Marshal.StructureToPtr(template, this.dlgTemplate, false);
            // The font name is copied straight after the template, at offset templateSize.
            Marshal.Copy(fontName, 0, new IntPtr(this.dlgTemplate.ToInt64() + templateSize), fontName.Length);
            return this.dlgTemplate;
        }

        /// <summary>
        /// Returns true for INITDIALOG and NOTIFY, marking them handled, and false for every other
        /// message so default dialog handling runs. On INITDIALOG the control becomes a child of
        /// the native page window before loading its data.
        /// </summary>
        public bool PropPageDialogProc(IntPtr hwndDlg, uint msg, IntPtr wParam, IntPtr lParam)
        {
            switch ((WM)msg)
            {
                case WM.INITDIALOG:
                    this.hWin32Dlg = hwndDlg;
                    SheetControl.SetParent(this.Handle, this.hWin32Dlg);
                    this.RefreshData();
                    break;
                case WM.NOTIFY:
                    int pResult;
                    // pResult is stored only when OnNotify claims the notification. DWL.MSGRESULT
                    // is where a dialog procedure leaves the value that the sheet reads back.
                    if (this.OnNotify(wParam, lParam, out pResult))
                        SheetControl.SetWindowLong(this.hWin32Dlg, (int)DWL.MSGRESULT, pResult);
                    break;
                case WM.PAINT:
                    return false;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Notifications from a sender that is neither this page nor its parent sheet window are
        /// ignored and return false.
        /// </summary>
        protected virtual bool OnNotify(IntPtr wParam, IntPtr lParam, out int pResult)
        {
            NMHDR nmhdr = (NMHDR)Marshal.PtrToStructure(lParam, typeof(NMHDR));
            pResult = 0;
            if (nmhdr.hwndFrom != this.hWin32Dlg && nmhdr.hwndFrom != SheetControl.GetParent(this.hWin32Dlg))
                return false;
            switch ((PSN)nmhdr.code)
            {
                case PSN.APPLY:
                    // Changes are applied only when the parent marks them dirty. The flag is
                    // cleared after a successful save so a second Apply does nothing.
                    NotifyResult applyResult = NotifyResult.NoError;
                    if (this.Parent != null && this.Parent.Dirty)
                    {
                        applyResult = this.ApplyChanges();
                        if (applyResult == NotifyResult.NoError)
                            this.Parent.Dirty = false;
                    }
                    // When the page is not dirty, nothing is saved and NoError is reported. When
                    // ApplyChanges returns any other result, Dirty stays set, so a later Apply
                    // tries again.
                    pResult = (int)applyResult;
                    return true;
                case PSN.KILLACTIVE:
                    pResult = 0;
                    return true;
                case PSN.SETACTIVE:
                    pResult = 0;
                    return true;
                case PSN.QUERYINITIALFOCUS:
                    pResult = 0;
                    return true;
                case PSN.TRANSLATEACCELERATOR:
                    // Tracks the Shift key as it goes down and up, so that Tab can move focus
                    // backwards. MESSAGEHANDLED tells the sheet the key was handled.
                    MSG keyMessage = (MSG)Marshal.PtrToStructure(((PSHNOTIFY)Marshal.PtrToStructure(lParam, typeof(PSHNOTIFY))).lParam, typeof(MSG));
                    pResult = 0;
                    if (keyMessage.wParam.ToInt64() == (long)Keys.ShiftKey)
                    {
                        if (keyMessage.message == (uint)WM.KEYDOWN)
                            this.shift = true;
                        else if (keyMessage.message == (uint)WM.KEYUP)
                            this.shift = false;
                    }
                    if (keyMessage.wParam.ToInt64() == (long)Keys.Tab && keyMessage.message == (uint)WM.KEYDOWN)
                    {
                        this.ProcessTabKey(!this.shift);
                        pResult = (int)PSNRET.MESSAGEHANDLED;
                    }
                    return true;
                // These codes are claimed as handled but leave pResult at 0.
                case PSN.QUERYCANCEL:
                case PSN.RESET:
                case PSN.WIZBACK:
                case PSN.WIZNEXT:
                case PSN.WIZFINISH:
                case PSN.HELP:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// CREATE returns 1, which lets the sheet create the page. On RELEASE the Parent page is
        /// closed and the control leaves the keep-alive list.
        /// </summary>
        public uint PropSheetPageProc(IntPtr hWnd, uint uMsg, IntPtr ppsp)
        {
            switch ((PSPCB)uMsg)
            {
                case PSPCB.CREATE:
                    return 1;
                case PSPCB.RELEASE:
                    if (this.Parent != null)
                        this.Parent.Close();
                    SheetControl.arrKeepAlive.Remove(this);
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Writes each character as its low byte followed by a zero byte, then two zero bytes as a
        /// terminator. For MS Shell Dlg, 12 characters give 26 bytes.
        /// </summary>
        public static byte[] StringToByteArray(string input)
        {
            int length = input.Length;
            byte[] bytes = new byte[(length + 1) * 2];
            char[] chars = input.ToCharArray();
            int byteIndex = 0;
            for (int charIndex = 0; charIndex < length; ++charIndex)
            {
                bytes[byteIndex++] = (byte)chars[charIndex];
                bytes[byteIndex++] = 0;
            }
            bytes[byteIndex++] = 0;
            bytes[byteIndex] = 0;
            return bytes;
        }

        public void KeepAlive()
        {
            SheetControl.arrKeepAlive.Add(this);
        }

        /// <summary>
        /// Runs from the constructor, so SheetIcon.Text takes DisplayName as a derived class
        /// overrides it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.SheetIcon = new NotifyIcon(this.components);
            this.SheetIcon.Text = this.DisplayName;
            this.Name = "SheetControl";
            this.Size = new Size(462, 409);
        }

        public virtual string DisplayName
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// The base version only records parent and returns false.
        /// </summary>
        public virtual bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {
            this.Parent = parent;
            return false;
        }

        public virtual void RefreshData()
        {
        }

        public virtual NotifyResult ApplyChanges()
        {
            return NotifyResult.NoError;
        }

        public virtual void SetUi(IUserInteraction userInteraction)
        {
        }
    }
}
