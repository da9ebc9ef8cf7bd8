/*
 * Looks up the native window handle of an Outlook window object and exposes it through
 * IWin32Window, so it can be passed where Windows Forms expects a window. The constructor reads
 * the object's Caption late-bound, then searches top-level windows by class name and that caption.
 * If the Win32 import cannot load, it matches the caption against the open forms instead.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Reflection;
using System.Windows.Forms; 

namespace LordeTro.UnifiedSignature.OutlookAddIn.Classes
{
    class OutlookWin32Window : IWin32Window
    {
        [DllImport("user32")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        public IntPtr Handle { get; private set; }

        internal OutlookWin32Window(object windowObject)
        {
            // Caption is read by reflection on the runtime type, so any object with a readable
            // Caption property works; a null caption makes ToString throw.
            string windowCaption = windowObject.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, windowObject, null).ToString();
            try
            {
                Handle = FindWindow("rctrl_renwnd32\0", windowCaption);
            }
            catch (TypeLoadException)
            {
                // No Win32 FindWindow here (Mono): the open form with that caption is the window.
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == windowCaption);
                // A caption with no match leaves Handle as IntPtr.Zero.
                Handle = form != null ? form.Handle : IntPtr.Zero;
            }
        }
    }
}
