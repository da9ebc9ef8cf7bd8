namespace LordeTro.XtraBanner.Common
{
    public enum RuleType
    {
        /// <summary>
        /// Zero is the default, so a new rule is a banner rule; AgentSiteData groups rules by this.
        /// </summary>
        BannerRule = 0,
        SignatureRule
    }
}
