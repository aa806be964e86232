using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The 42W's coolant replacement (VmCoolantReplacement): it stays open until the machine reports
    /// the replacement's result.
    /// </summary>
    public partial class CoolantReplacementWindow : Window
    {
        public CoolantReplacementWindow(VmCoolantReplacement viewModel)
        {
            InitializeComponent();
            MessageListener.Listen(this);
            DataContext = viewModel;
            CloseBox.Cancels(this, viewModel, viewModel.CloseWindow);
        }
    }
}
