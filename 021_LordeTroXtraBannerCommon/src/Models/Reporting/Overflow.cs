/*
 * Declares the handler signature for events that carry OverflowEventArgs.
 */
namespace LordeTro.XtraBanner.Common.Models.Reporting
{
    public delegate void OverflowEventHandler(object sender, OverflowEventArgs e);
}
