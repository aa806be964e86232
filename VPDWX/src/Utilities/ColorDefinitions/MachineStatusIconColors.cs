/*
 * Maps machine status values to icon fill brushes drawn from the shared VPanelColors instances,
 * matching the border set except for Busy and Pause.
 */
using System.Windows.Media;

namespace VPDWX.Utilities.ColorDefinitions
{
    public static class MachineStatusIconColors
    {
        public static SolidColorBrush NoneColorBrush => VPanelColors.GrayColorBrush;
        public static SolidColorBrush OfflineColorBrush => VPanelColors.GrayColorBrush;
        public static SolidColorBrush ReadyColorBrush => VPanelColors.BrightGreenColorBrush;
        /// <summary>
        /// Busy and Pause both use white here, while the border set uses dark gray for them.
        /// </summary>
        public static SolidColorBrush BusyColorBrush => VPanelColors.WhiteColorBrush;
        public static SolidColorBrush PauseColorBrush => VPanelColors.WhiteColorBrush;
        public static SolidColorBrush FinishColorBrush => VPanelColors.BlueColorBrush;
        public static SolidColorBrush ErrorColorBrush => VPanelColors.RedColorBrush;
        public static SolidColorBrush CoverOpenColorBrush => VPanelColors.YellowColorBrush;
    }
}
