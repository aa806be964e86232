using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The program settings (VPanelSettingsWindowViewModel): mail, cloud mail addresses, layout, start,
    /// update check, sign-in, log folder and proxy. Its view model is initialized once the window is
    /// shown; the cloud mail part raises its own messages.
    /// </summary>
    public partial class VPanelSettingsWindow : Window
    {
        public VPanelSettingsWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            MessageListener.Listen(this, EmailV2Settings);
            Loaded += (sender, e) => (DataContext as VPanelSettingsWindowViewModel)?.Initialize();
        }
    }
}
