/*
 * Shared constants for the cloud service endpoint and beta expiry, plus the product's beta-status
 * check.
 */
namespace LordeTro.XtraBanner.Common
{
    public class Globals
    {
        public const string CloudServiceAddr = "banner-cloud.example";
        public const int CloudServicePort = 2891;
        public const string BetaExpiration = "";

        /// <summary>
        /// Beta status of the product
        /// </summary>
        public static BetaStatus GetBetaStatus()
        {
            return BetaStatus.NonBeta;
        }
    }
}
