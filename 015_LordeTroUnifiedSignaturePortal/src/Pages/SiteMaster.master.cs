namespace LordeTro.UnifiedSignature.Portal.Pages
{
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using LordeTro.UnifiedSignature.Portal.Models;

    public partial class SiteMaster : MasterPage
    {

    }
}
