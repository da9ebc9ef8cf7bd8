// Stand-in for the Outlook object model's _Application interface (Microsoft.Office.Interop.Outlook,
// the Outlook primary interop assembly): the one member 014 calls. Outlook (here stubs/outlook)
// implements it and passes it to the add-in as its host application.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [Guid("00063001-0000-0000-C000-000000000046")]
    public interface _Application
    {
        /// <summary>
        /// The topmost Outlook window on the desktop, an Explorer or an Inspector, or null when
        /// none is open. Callers read its Caption late-bound.
        /// </summary>
        object ActiveWindow();
    }
}
