/*
 * Enumerates vertical placements Top, Middle and Bottom, numbered 0 to 2.
 */
namespace LordeTro.XtraBanner.Common
{
    public enum VerticalPosition
    {
        Top = 0,
        Middle,
        Bottom
    }
}
