namespace VPDWX.Models
{
    /// <summary>
    /// Steps of the 53DC forced tool release, which, unlike ForceToolReleaseStep, names separate
    /// milling-area and tool-area covers and a dummy pin step.
    /// </summary>
    public enum ForceToolReleaseStep_53DC
    {
        NOT_EXECUTING,
        MOVING,
        WAIT_FOR_MILLING_AREA_COVER_OPEN,
        WAIT_FOR_MILLING_AREA_COVER_CLOSE,
        WAIT_FOR_TOOL_AREA_COVER_OPEN,
        WAIT_FOR_TOOL_AREA_COVER_CLOSE,
        MOVING_VIEW,
        WAIT_FOR_TOOL_AREA_COVER_OPEN_FOR_RETURN_TOOL,
        WAIT_FOR_TOOL_AREA_COVER_CLOSE_FOR_RETURN_TOOL,
        GET_DUMMY_PIN,
        CLEANING_ADAPTER,
        RETURN_ADAPTER,
    }
}
