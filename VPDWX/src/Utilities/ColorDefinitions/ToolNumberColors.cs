/*
 * Chooses brushes for tool numbers from VPanelColors, pairing each lifetime warning level with a
 * lighter variant for non-optimal tools.
 */
using System.Windows.Media;

namespace VPDWX.Utilities.ColorDefinitions
{
    public static class ToolNumberColors
    {
        public static SolidColorBrush OptimalToolNumberColorBrush => VPanelColors.BlackColorBrush;
        /// <summary>
        /// Non-optimal tools use the lighter palette entry of the same hue, so black becomes light
        /// gray and orange becomes light orange.
        /// </summary>
        public static SolidColorBrush NonOptimalToolNumberColorBrush => VPanelColors.LightGrayColorBrush;
        public static SolidColorBrush VeryShortLifeTimeToolNumberColorBrush => VPanelColors.OrangeColorBrush;
        public static SolidColorBrush NonOptimalVeryShortLifeTimeToolNumberColorBrush => VPanelColors.LightOrangeColorBrush;
        public static SolidColorBrush NoLifeTimeToolNumberColorBrush => VPanelColors.RedColorBrush;
        public static SolidColorBrush NonOptimalNoLifeTimeToolNumberColorBrush => VPanelColors.LightRedColorBrush;
    }
}
