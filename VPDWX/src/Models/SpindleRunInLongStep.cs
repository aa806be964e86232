namespace VPDWX.Models
{
    /// <summary>
    /// Steps of a long spindle run-in, starting from NOT_EXECUTING as 0.
    /// </summary>
    public enum SpindleRunInLongStep
    {
        NOT_EXECUTING,
        MOVING,
        MOVED,
        WAIT_COVER_OPEN,
        WAIT_COVER_CLOSE,
        TURNING,
    }
}
