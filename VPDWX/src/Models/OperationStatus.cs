namespace VPDWX.Models
{
    /// <summary>
    /// Machine operation states from OFFLINE to SKIPPING; OFFLINE is 0 and the default.
    /// </summary>
    public enum OperationStatus
    {
        OFFLINE,
        INITIAL,
        READY,
        ERROR,
        MILLING,
        PAUSE,
        CANCELING,
        FINISH,
        MAINTENANCE,
        SKIPPING,
    }
}
