/*
 * Bit flags for data buffering: bit 0 enabled, bit 1 error; both set give 3.
 */
using System;

namespace VPDWX.Models
{
    [Flags]
    public enum DataBufferingEnableState
    {
        NONE = 0,
        ENABLE_BIT = (1 << 0),
        ERROR_BIT = (1 << 1),
    }
} // namespace VPDWX.Models
