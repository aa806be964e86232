using System.Windows;
using VPDWX.ViewModels.ForceAdapterRelease;

namespace VPDWX.Views
{
    /// <summary>
    /// The 53DC's emergency adapter release ("emergencyAdapterRelease_53DC",
    /// EmergencyAdapterReleaseViewModel_53DC): the machine's progress and, when it waits for it,
    /// the button that confirms the release. The window closes when the release ends.
    /// </summary>
    public partial class EmergencyAdapterReleaseWindow_53DC : Window
    {
        public EmergencyAdapterReleaseWindow_53DC()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as EmergencyAdapterReleaseViewModel_53DC)?.Initialize();
            Closing += (sender, e) => e.Cancel = !((EmergencyAdapterReleaseViewModel_53DC)DataContext).RequiredCloseWindow;
        }
    }
}
