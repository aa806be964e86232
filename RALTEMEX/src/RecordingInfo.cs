/*
 * Sequential struct holding only a fixed 256-byte error message buffer.
 */
using System.Runtime.InteropServices;

namespace RALTEMEX
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct RecordingInfo
    {
        unsafe public fixed byte error_message[256];
    }
}
