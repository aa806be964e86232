using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The 42Wi's coolant filter replacement (VmCoolantFilterReplacement42Wi): OK tells the machine
    /// that the filter is replaced (its end of operation).
    /// </summary>
    public partial class CoolantFilterReplacementWindow42Wi : Window
    {
        public CoolantFilterReplacementWindow42Wi(VmCoolantFilterReplacement42Wi viewModel)
        {
            InitializeComponent();
            MessageListener.Listen(this);
            DataContext = viewModel;
            CloseBox.Cancels(this, viewModel, viewModel.CloseWindow);
        }
    }
}
