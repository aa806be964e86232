namespace VPDWX.Models
{
    /// <summary>
    /// NONE is 0 and the default; the rest follow declaration order.
    /// </summary>
    public enum ErrorType
    {
        NONE,
        RESUMABLE,
        RECOVERABLE,
        FATAL,
        /// <summary>
        /// An error of the machine's debug functions, which the program does not report.
        /// </summary>
        DEBUG_ERROR
    }
}
