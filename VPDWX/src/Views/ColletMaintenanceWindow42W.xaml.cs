using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The 42W's collet maintenance at its cover (VmColletMaintenance42W): it stays open while the
    /// machine waits for the cover to open and close.
    /// </summary>
    public partial class ColletMaintenanceWindow42W : Window
    {
        public ColletMaintenanceWindow42W(VmColletMaintenance42W viewModel)
        {
            InitializeComponent();
            MessageListener.Listen(this);
            DataContext = viewModel;
            CloseBox.Cancels(this, viewModel, viewModel.CloseWindow);
        }
    }
}
