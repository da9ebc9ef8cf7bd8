namespace LordeTro.XtraBanner.Common
{
    public enum HorizontalPosition
    {
        /// <summary>
        /// Zero is the default, so an unknown placement is left.
        /// </summary>
        Left = 0,
        Center,
        Right
    }
}
