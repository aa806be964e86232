using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The 53DC's emergency tool release ("emergencyToolRelease", EmergencyToolReleaseViewModel):
    /// the step's instruction, Cancel, and OK once a result is in. The window closes only when its
    /// view model asks it to.
    /// </summary>
    public partial class EmergencyToolReleaseWindow : Window
    {
        public EmergencyToolReleaseWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as EmergencyToolReleaseViewModel)?.Initialize();
            Closing += (sender, e) => e.Cancel = !((EmergencyToolReleaseViewModel)DataContext).RequiredCloseWindow;
        }
    }
}
