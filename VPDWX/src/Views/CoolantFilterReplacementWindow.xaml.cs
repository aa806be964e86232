using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The 42W's coolant filter replacement (VmCoolantFilterReplacement): it stays open while the
    /// machine waits for the tank to be detached and attached.
    /// </summary>
    public partial class CoolantFilterReplacementWindow : Window
    {
        public CoolantFilterReplacementWindow(VmCoolantFilterReplacement viewModel)
        {
            InitializeComponent();
            MessageListener.Listen(this);
            DataContext = viewModel;
            CloseBox.Cancels(this, viewModel, viewModel.CloseWindow);
        }
    }
}
