/*
 * Enumerates per-site message actions, numbered 0 for Enrich through 3 for DenyWithNDR.
 */
namespace LordeTro.XtraBanner.Common
{
    public enum SiteStatus
    {
        Enrich = 0,
        Ignore,
        DropSilently,
        DenyWithNDR
    }
}
