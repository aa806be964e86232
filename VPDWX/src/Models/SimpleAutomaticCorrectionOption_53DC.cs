namespace VPDWX.Models
{
    using System;

    /// <summary>
    /// Bit-flag options combined by OR; NONE is 0 and DETAIL_PROCESS_LOG is bit 0, value 1.
    /// </summary>
    [Flags]
    public enum SimpleAutomaticCorrectionOption_53DC
    {
        NONE = 0,
        DETAIL_PROCESS_LOG = 1 << 0,
    }
}
