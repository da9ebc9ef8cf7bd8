/*
 * Results a property page returns to a property sheet notification.
 */
namespace LordeTro.ExchangeTasks
{
    public enum PSNRET : uint
    {
        NOERROR = 0,
        INVALID = 1,
        INVALID_NOCHANGEPAGE = 2,
        MESSAGEHANDLED = 3
    }
}
