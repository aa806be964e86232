namespace VPDWX.Models
{
    /// <summary>
    /// NC calculation kinds numbered 0 to 4, with NONE as 0.
    /// </summary>
    public enum NCCalcType
    {
        NONE = 0,
        ALL = 1,
        F = 2,
        IJKRXYZA = 3,
        UNDEFINED = 4
    }
}
