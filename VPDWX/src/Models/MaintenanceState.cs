namespace VPDWX.Models
{
    /// <summary>
    /// Lifecycle of a maintenance run, from NOT_STARTED through RUNNING to COMPLETED.
    /// </summary>
    public enum MaintenanceState
    {
        NOT_STARTED,
        RUNNING,
        CANCELING,
        ABORTING,
        COMPLETED
    }
}
