namespace VPDWX.Models
{
    /// <summary>
    /// Coarse machine status, from OFFLINE to COVEROPEN; OFFLINE is the default.
    /// </summary>
    public enum SimpleStatus
    {
        OFFLINE,
        READY,
        BUSY,
        PAUSE,
        FINISH,
        ERROR,
        COVEROPEN
    }
}
