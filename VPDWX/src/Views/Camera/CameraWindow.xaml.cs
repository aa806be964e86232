using System.Windows;
using System.Windows.Controls;
using VPDWX.ViewModels;

namespace VPDWX.Views.Camera
{
    /// <summary>
    /// A machine's camera (DWXCameraWindowViewModel): the camera and resolution to open, the flip,
    /// the live preview, disconnecting and the recording folder.
    /// </summary>
    public partial class CameraWindow : Window
    {
        public CameraWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }

        private void OnCameraSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as DWXCameraWindowViewModel)?.CameraSelectionChangedCommand.Execute();
        }

        private void OnResolutionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as DWXCameraWindowViewModel)?.ResolutionSelectionChangedCommand.Execute();
        }
    }
}
