using System.Windows;
using VPDWX.ViewModels.EmergencyAdapterRelease;

namespace VPDWX.Views
{
    /// <summary>
    /// The 52DC/52DCi emergency adapter release ("forceadapterrelease",
    /// EmergencyAdapterReleaseViewModel): the screen of the step the machine stands at. The window
    /// closes when the machine no longer needs the release.
    /// </summary>
    public partial class EmergencyAdapterReleaseWindow : Window
    {
        public EmergencyAdapterReleaseWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as EmergencyAdapterReleaseViewModel)?.Initialize();
            Closing += (sender, e) => e.Cancel = !((EmergencyAdapterReleaseViewModel)DataContext).RequiredCloseWindow;
        }
    }
}
