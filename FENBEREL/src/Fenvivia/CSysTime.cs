/*
 * Declares Kernel32 imports that fill a SYSTEMTIME, passed by reference, with the current UTC or
 * local time.
 */
using System.Runtime.InteropServices;

namespace Fenvivia
{
    class CSysTime
    {
        [DllImport("Kernel32.dll")]
        public static extern bool GetSystemTime(ref SYSTEMTIME time);

        [DllImport("Kernel32.dll")]
        public static extern bool GetLocalTime(ref SYSTEMTIME time);
    }
}
