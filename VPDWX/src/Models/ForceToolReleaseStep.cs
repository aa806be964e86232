namespace VPDWX.Models
{
    /// <summary>
    /// Steps of a forced tool release; NOT_EXECUTING is value 0, so an unset field of this type
    /// holds it.
    /// </summary>
    public enum ForceToolReleaseStep
    {
        NOT_EXECUTING,
        MOVING,
        WAIT_FOR_COVER_OPEN,
        WAIT_FOR_COVER_CLOSE,
        MOVING_VIEW,
        WAIT_FOR_TOOL_STOCKER_COVER_OPEN,
        WAIT_FOR_TOOL_STOCKER_COVER_CLOSE,
        TAKE_TOOL,
        CLEANING_ADAPTER,
        RETURN_ADAPTER
    }
}
