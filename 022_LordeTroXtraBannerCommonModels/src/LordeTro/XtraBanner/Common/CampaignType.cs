namespace LordeTro.XtraBanner.Common
{
    public enum CampaignType
    {
        /// <summary>
        /// Zero is the default, so a new campaign holds banners; a signature campaign holds
        /// SignatureBanners whose placeholders are filled per sender.
        /// </summary>
        Banner = 0,
        Signature
    }
}
