/*
 * Declares a parameterless callback that reports its outcome as a bool.
 */
namespace LordeTro.XtraBanner.Common.Models.Reporting
{
    public delegate bool UpdateDelegate();
}
