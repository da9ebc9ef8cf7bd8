namespace LordeTro.UnifiedSignature.Portal.Pages.Clients
{
    public partial class ClientDetails
    {
        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.UpdatePanel UpdatePanel;

        protected global::System.Web.UI.WebControls.Label lblClientID;

        protected global::System.Web.UI.WebControls.Label lblClientName;

        protected global::System.Web.UI.WebControls.Label lblClientOperatingSystem;

        protected global::System.Web.UI.WebControls.Label lblClientType;

        protected global::System.Web.UI.WebControls.PlaceHolder phIps;

        protected global::System.Web.UI.WebControls.Label lblClientLastSynced;

        protected global::System.Web.UI.WebControls.Label lblLastStatus;

        protected global::System.Web.UI.WebControls.Label lblLastState;

        protected global::System.Web.UI.WebControls.GridView gvSignatures;

        protected global::System.Web.UI.Timer Timer;

        protected global::System.Web.UI.WebControls.Panel pnlClientModifiers;

        protected global::System.Web.UI.WebControls.Button btnRemoveClient;

        protected global::System.Web.UI.WebControls.Button btnChangeClientState;

        protected global::System.Web.UI.WebControls.Button btnBackToClients;

        protected global::System.Web.UI.WebControls.Label lblError;
    }
}
