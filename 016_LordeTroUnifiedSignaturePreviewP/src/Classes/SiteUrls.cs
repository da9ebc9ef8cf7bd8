/*
 * Supplies the app-relative URLs of the signature pages, each formed by appending a page file name
 * to one shared folder prefix, so moving that folder means changing one string.
 */
using System.Web;

namespace LordeTro.UnifiedSignature.PreviewPortal.Classes
{
    internal static class SiteUrls
    {
        #region Fields

        private static readonly string BaseSignatureUrl = $@"{@"~/Pages/Signatures/"}";
        #endregion //Fields

        #region Properties

        public static string SignaturesUrl => BaseSignatureUrl + $@"{@"Signatures.aspx"}";
        public static string SignatureUrl => BaseSignatureUrl + $@"{@"Signature.aspx"}";
        public static string SignatureDetailsUrl => BaseSignatureUrl + $@"{@"SignatureDetails.aspx"}";
        #endregion //Properties
    }
}
