namespace LordeTro.UnifiedSignature.Portal.Pages.Clients
{
    public partial class Clients
    {
        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.UpdatePanel UpdatePanel;

        protected global::System.Web.UI.WebControls.GridView gvClients;

        protected global::System.Web.UI.WebControls.Label lblError;

        protected global::System.Web.UI.Timer Timer;
    }
}
