namespace LordeTro.XtraBanner.Common
{
    public enum AbsolutePosition
    {
        /// <summary>
        /// The eight banner places around the message body: three above, one on each side, three
        /// below.
        /// </summary>
        TopLeft = 0,
        TopCenter,
        TopRight,
        SideLeft,
        SideRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
