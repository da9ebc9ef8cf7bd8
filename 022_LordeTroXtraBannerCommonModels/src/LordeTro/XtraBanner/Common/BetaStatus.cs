namespace LordeTro.XtraBanner.Common
{
    public enum BetaStatus
    {
        /// <summary>
        /// FunctionalBeta only warns; ExpiredBeta stops processing (see EnumExtensions.GetMessage).
        /// </summary>
        NonBeta = 0,
        FunctionalBeta,
        ExpiredBeta
    }
}
