namespace VPDWX.ViewModels
{
    /// <summary>
    /// Bur layout choices BUR_15 and BUR_6; BUR_15 is 0 and the default.
    /// </summary>
    public enum BurLayoutType // NOLINT(readability-identifier-naming)
    {
        BUR_15,
        BUR_6
    }
}
