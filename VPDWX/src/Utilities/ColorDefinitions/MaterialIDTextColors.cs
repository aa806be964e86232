namespace VPDWX.Utilities.ColorDefinitions
{
    /// <summary>
    /// Text color choices for a material ID; DEFAULT is 0 and the default value.
    /// </summary>
    public enum MaterialIDTextColors
    {
        DEFAULT,
        MILLING,
        NO_USE,
        CLEANING,
    }
}
