/*
 * Index of the message-result slot of a Win32 dialog window.
 */
namespace LordeTro.ExchangeTasks
{
    public enum DWL
    {
        MSGRESULT = 0x00000000,
    }
}
