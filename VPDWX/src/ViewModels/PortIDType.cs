namespace VPDWX.ViewModels
{
    /// <summary>
    /// Port identifiers A to D, plus OTHER as a fifth value; A is the default.
    /// </summary>
    public enum PortIDType
    {
        A,
        B,
        C,
        D,
        OTHER
    }
}
