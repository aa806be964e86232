using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// Shows a VmProgressWindow's message while its work runs; it closes when the work ends.
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public ProgressWindow(VmProgressWindow viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
