/*
 * Maps machine status values to text brushes from the shared VPanelColors palette, using the same
 * hues as the icon set except for Busy and Pause.
 */
using System.Windows.Media;

namespace VPDWX.Utilities.ColorDefinitions
{
    public static class MachineStatusTextColors
    {
        public static SolidColorBrush NoneColorBrush => VPanelColors.GrayColorBrush;
        public static SolidColorBrush OfflineColorBrush => VPanelColors.GrayColorBrush;
        public static SolidColorBrush ReadyColorBrush => VPanelColors.BrightGreenColorBrush;
        /// <summary>
        /// Busy and Pause both render in the palette's black, so the text color alone does not tell
        /// them apart.
        /// </summary>
        public static SolidColorBrush BusyColorBrush => VPanelColors.BlackColorBrush;
        public static SolidColorBrush PauseColorBrush => VPanelColors.BlackColorBrush;
        public static SolidColorBrush FinishColorBrush => VPanelColors.BlueColorBrush;
        public static SolidColorBrush ErrorColorBrush => VPanelColors.RedColorBrush;
        public static SolidColorBrush CoverOpenColorBrush => VPanelColors.YellowColorBrush;
    }
}
