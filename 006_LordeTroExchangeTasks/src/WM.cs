/*
 * Win32 window message codes; KEYFIRST and KEYLAST share values with KEYDOWN and UNICHAR and bound
 * the keyboard range 0x0100 to 0x0109, while USER starts the application-defined range.
 */
namespace LordeTro.ExchangeTasks
{
    public enum WM : uint
    {
        INITDIALOG = 0x0110,
        COMMAND = 0x0111,
        DESTROY = 0x0002,
        NOTIFY = 0x004E,
        PAINT = 0x000F,
        USER = 0x0400,
        SETFOCUS = 0x0007,
        KILLFOCUS = 0x0008,
        GETDLGCODE = 0x0087,
        NEXTDLGCTL = 0x0028,
        KEYFIRST = 0x0100,
        KEYDOWN = 0x0100,
        KEYUP = 0x0101,
        CHAR = 0x0102,
        DEADCHAR = 0x0103,
        SYSKEYDOWN = 0x0104,
        SYSKEYUP = 0x0105,
        SYSCHAR = 0x0106,
        SYSDEADCHAR = 0x0107,
        UNICHAR = 0x0109,
        KEYLAST = 0x0109,
    }
}
