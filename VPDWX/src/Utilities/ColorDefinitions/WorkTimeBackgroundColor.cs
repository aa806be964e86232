namespace VPDWX.Utilities.ColorDefinitions
{
    /// <summary>
    /// Work time background states DEFAULT, NEAR and OVER; DEFAULT is 0 and the default.
    /// </summary>
    public enum WorkTimeBackgroundColor
    {
        DEFAULT,
        NEAR,
        OVER,
    }
}
