/*
 * Enumerates why a message was skipped; None is 0 and means no skip.
 */
namespace LordeTro.XtraBanner.Common
{
    public enum SkipReason
    {
        None = 0,
        NotHtmlFormat,
        NoRules,
        ContainsBanner,
        NoRuleMatch,
        IncomingMessage,
        MissingImage,
        CannotDecodeBody,
        SitePolicy,
        UnhandledType,
        NoMatchInDataSource,
        /// <summary>
        /// Implicit numbering makes this 11, and inserting an earlier member renumbers it.
        /// </summary>
        FormatConversionFailed
    }
}
