/*
 * Sequential struct pairing an integer error status with a fixed 256-byte message buffer.
 */
using System.Runtime.InteropServices;

namespace RALTEMEX
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct SaveImageInfo
    {
        public int error_status;
        unsafe public fixed byte error_message[256];
    };
}
