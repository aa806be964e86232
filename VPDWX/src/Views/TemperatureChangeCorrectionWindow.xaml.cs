using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The 53DC's temperature change correction dialog over a TemperatureChangeCorrectionViewModel.
    /// </summary>
    public partial class TemperatureChangeCorrectionWindow : Window
    {
        public TemperatureChangeCorrectionWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            ContentRendered += (sender, e) => (DataContext as TemperatureChangeCorrectionViewModel)?.Initialize();
        }
    }
}
