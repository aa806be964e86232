/*
 * Maps machine status values to border brushes for the status icon, each returning a shared
 * VPanelColors brush instance rather than a new one.
 */
using System.Windows.Media;

namespace VPDWX.Utilities.ColorDefinitions
{
    public static class MachineStatusIconBorderColors
    {
        /// <summary>
        /// None and Offline share one gray brush, as Busy and Pause share dark gray, so they look
        /// alike.
        /// </summary>
        public static SolidColorBrush NoneColorBrush => VPanelColors.GrayColorBrush;
        public static SolidColorBrush OfflineColorBrush => VPanelColors.GrayColorBrush;
        public static SolidColorBrush ReadyColorBrush => VPanelColors.BrightGreenColorBrush;
        public static SolidColorBrush BusyColorBrush => VPanelColors.DarkGrayColorBrush;
        public static SolidColorBrush PauseColorBrush => VPanelColors.DarkGrayColorBrush;
        public static SolidColorBrush FinishColorBrush => VPanelColors.BlueColorBrush;
        public static SolidColorBrush ErrorColorBrush => VPanelColors.RedColorBrush;
        public static SolidColorBrush CoverOpenColorBrush => VPanelColors.YellowColorBrush;
    }
}
