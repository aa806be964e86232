using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The 53DC's forced tool release ("forcedToolRelease", ForcedToolReleaseViewModel): the
    /// step's picture and instruction, Cancel, and OK once a result is in. The window closes only
    /// when its view model asks it to.
    /// </summary>
    public partial class ForcedToolReleaseWindow : Window
    {
        public ForcedToolReleaseWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as ForcedToolReleaseViewModel)?.Initialize();
            Closing += (sender, e) => e.Cancel = !((ForcedToolReleaseViewModel)DataContext).RequiredCloseWindow;
        }
    }
}
