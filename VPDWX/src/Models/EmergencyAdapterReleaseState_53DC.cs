namespace VPDWX.Models
{
    /// <summary>
    /// States of the 53DC emergency adapter release, from NOT_EXECUTING to FINISHED.
    /// </summary>
    public enum EmergencyAdapterReleaseState_53DC
    {
        NOT_EXECUTING,
        WAIT_MOVING,
        MOVING,
        WAIT_FOR_CONFIRM,
        FINISHED,
    }
}
