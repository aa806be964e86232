namespace VPDWX.Models
{
    /// <summary>
    /// Spindle run-in variants NORMAL, SHORT and LONG, with NORMAL as the default.
    /// </summary>
    public enum SpindleRunInType
    {
        NORMAL,
        SHORT,
        LONG
    }
}
