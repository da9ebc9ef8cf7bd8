/*
 * Point with two 32-bit coordinates, laid out sequentially for interop.
 */
using System.Runtime.InteropServices;

namespace LordeTro.ExchangeTasks
{
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }
}
