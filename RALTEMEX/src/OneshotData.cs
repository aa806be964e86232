/*
 * Sequential-layout struct holding a frame's size, stride, width and height, plus pixel bytes.
 */
using System.Runtime.InteropServices;

namespace RALTEMEX
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct OneshotData
    {
        public int size;
        public int stride;
        public int width;
        public int height;
        /// <summary>
        /// Inline fixed buffer of 11000000 bytes, so the struct itself is very large.
        /// </summary>
        unsafe public fixed byte buffer[11000000];
    };
}
