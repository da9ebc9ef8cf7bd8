// Stand-in for Add-in Express's ADXOlPropertyPage (AddinExpress.MSO.dll): the base of a page an
// add-in adds to Outlook's Options dialog (the module's PageType, under its PageTitle).
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public class ADXOlPropertyPage : UserControl
    {
    }
}
