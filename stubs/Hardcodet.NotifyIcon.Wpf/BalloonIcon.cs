// Stand-in for Hardcodet's WPF NotifyIcon library (not served): only the balloon icon kinds that the
// tray balloons name. The program's tray icon itself is a Windows Forms NotifyIcon (Views.TaskbarIcon).
namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        Info,
        Warning,
        Error,
    }
}
