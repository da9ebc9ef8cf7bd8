namespace LordeTro.XtraBanner.Common
{
    public enum DoNotEnrichType
    {
        /// <summary>
        /// How recipients opt out: not at all, by a mailto link, or through the removal portal.
        /// </summary>
        None = 0,
        MailTo,
        RemovalPortal
    }
}
