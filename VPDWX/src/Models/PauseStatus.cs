namespace VPDWX.Models
{
    /// <summary>
    /// Pause lifecycle: NONE, then PAUSING, PAUSE and RESUMING, with a recovery wait state.
    /// </summary>
    public enum PauseStatus
    {
        NONE,
        PAUSING,
        WAIT_FOR_RECOVER_PAUSE,
        PAUSE,
        RESUMING
    }
}
