namespace LordeTro.XtraBanner.Common
{
    public enum EMessageFormat
    {
        /// <summary>
        /// Body formats a rule can be limited to.
        /// </summary>
        Html = 0,
        Rtf,
        Text
    }
}
