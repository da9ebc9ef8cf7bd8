/*
 * Property sheet notification codes counted down from FIRST = -200; for example APPLY is -200 - 2
 * = -202 and QUERYINITIALFOCUS is -213.
 */
namespace LordeTro.ExchangeTasks
{
    public enum PSN
    {
        FIRST = 0 - 200,
        LAST = 0 - 299,
        SETACTIVE = 0 - 200,
        KILLACTIVE = @FIRST - 1,
        APPLY = @FIRST - 2,
        RESET = @FIRST - 3,
        HELP = @FIRST - 5,
        WIZBACK = @FIRST - 6,
        WIZNEXT = @FIRST - 7,
        WIZFINISH = @FIRST - 8,
        QUERYCANCEL = @FIRST - 9,
        GETOBJECT = @FIRST - 10,
        TRANSLATEACCELERATOR = @FIRST - 12,
        QUERYINITIALFOCUS = @FIRST - 13,
    }
}
