namespace VPDWX.ViewModels
{
    /// <summary>
    /// Horizontal or Vertical layout orientation; Horizontal is 0 and the default.
    /// </summary>
    public enum LayoutOrientation
    {
        Horizontal,
        Vertical
    }
}
