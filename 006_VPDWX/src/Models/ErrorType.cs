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
        FATAL
    }
}
