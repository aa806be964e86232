namespace VPDWX.Models
{
    /// <summary>
    /// Steps of an emergency tool release; NOT_EXECUTING is 0, so an unset field reads as it.
    /// </summary>
    public enum EmergencyToolReleaseStep
    {
        NOT_EXECUTING,
        WAIT_FOR_COVER_CLOSE,
        MOVING,
        WAIT_FOR_COVER_OPEN,
    }
}
