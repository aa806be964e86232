/*
 * Maps each arc progress lifetime state to a Color from VPanelColors, returning plain Color values
 * rather than brushes, read afresh on every access.
 */
using System.Windows.Media;

namespace VPDWX.Utilities.ColorDefinitions
{
    public static class ArcProgressColors
    {
        public static Color UnsetColorBrush => VPanelColors.DarkGray;
        public static Color LongLifeTimeColorBrush => VPanelColors.Blue;
        public static Color ShortLifeTimeColorBrush => VPanelColors.Yellow;
        public static Color VeryShortLifeTimeColorBrush => VPanelColors.Orange;
        public static Color NoLifeTimeColorBrush => VPanelColors.Red;
        /// <summary>
        /// Inactive states reuse the lighter palette entry of their active hue, so Blue becomes
        /// LightBlue.
        /// </summary>
        public static Color InactiveLongLifeTimeColorBrush => VPanelColors.LightBlue;
        public static Color InactiveShortLifeTimeColorBrush => VPanelColors.LightYellow;
        public static Color InactiveVeryShortLifeTimeColorBrush => VPanelColors.LightOrange;
        public static Color InactiveNoLifeTimeColorBrush => VPanelColors.LightRed;
    }
}
