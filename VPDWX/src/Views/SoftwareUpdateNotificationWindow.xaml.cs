using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// The software update dialog over a SoftwareUpdateNotificationViewModel: the versions, the
    /// release notes, the installer download and its progress.
    /// </summary>
    public partial class SoftwareUpdateNotificationWindow : Window
    {
        public SoftwareUpdateNotificationWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
