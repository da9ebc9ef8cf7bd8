namespace LordeTro.UnifiedSignature.Portal.Classes
{
    /// <summary>
    /// App-relative ("~/") addresses of the pages the portal redirects between.
    /// </summary>
    internal static class SiteUrls
    {
        private const string BaseClientsUrl = "~/Pages/Clients/";
        private const string BaseSignaturesUrl = "~/Pages/Signatures/";

        public static string ClientsUrl => BaseClientsUrl + "Clients.aspx";
        public static string ClientsDetailsUrl => BaseClientsUrl + "ClientDetails.aspx";
        public static string SignaturesUrl => BaseSignaturesUrl + "Signatures.aspx";
        /// <summary>The page that creates a signature, or edits one when Session["operation"] is "edit".</summary>
        public static string SignatureUrl => BaseSignaturesUrl + "NewSignature.aspx";
        public static string SignatureDetailsUrl => BaseSignaturesUrl + "SignatureDetails.aspx";
    }
}
