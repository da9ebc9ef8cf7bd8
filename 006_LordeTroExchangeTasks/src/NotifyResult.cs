/*
 * Property page apply results; values 0 to 2 match PSNRET.
 */
namespace LordeTro.ExchangeTasks
{
    public enum NotifyResult
    {
        NoError = 0,
        Invalid = 1,
        InvalidNoChangePage = 2
    }
}
