/*
 * Gives hyperlink foreground brushes, dark blue normally and blue on hover, as shared VPanelColors
 * instances.
 */
using System.Windows.Media;

namespace VPDWX.Utilities.ColorDefinitions
{
    public static class HyperlinkColors
    {
        public static SolidColorBrush DefaultForgroundColorBrush => VPanelColors.DarkBlueColorBrush;
        public static SolidColorBrush HoverForgroundColorBrush => VPanelColors.BlueColorBrush;
    }
}
