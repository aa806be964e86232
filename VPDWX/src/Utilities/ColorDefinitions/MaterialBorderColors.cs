namespace VPDWX.Utilities.ColorDefinitions
{
    /// <summary>
    /// Selects a material border color by whether the material exists; EXIST is 0.
    /// </summary>
    public enum MaterialBorderColors
    {
        EXIST,
        NOT_EXIST,
    }
}
