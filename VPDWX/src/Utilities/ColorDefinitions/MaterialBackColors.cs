namespace VPDWX.Utilities.ColorDefinitions
{
    /// <summary>
    /// Selects a material background color by whether the material exists; EXIST is 0.
    /// </summary>
    public enum MaterialBackColors
    {
        EXIST,
        NOT_EXIST,
    }
}
