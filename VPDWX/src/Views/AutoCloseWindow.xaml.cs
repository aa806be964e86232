using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// A message box that closes itself when its view model's action ends (VmAutoCloseWindow).
    /// </summary>
    public partial class AutoCloseWindow : Window
    {
        public AutoCloseWindow(VmAutoCloseWindow viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
