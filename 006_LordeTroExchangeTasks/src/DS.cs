/*
 * Win32 dialog style bits, stored in DLGTEMPLATE.style.
 */
namespace LordeTro.ExchangeTasks
{
    public enum DS : uint
    {
        SETFONT = 0x00000040,
        FIXEDSYS = 0x00000008,
    }
}
