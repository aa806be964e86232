using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The 42Wi's coolant replacement (VmCoolantReplacement42Wi): OK tells the machine that the coolant
    /// is replaced (its end of operation).
    /// </summary>
    public partial class CoolantReplacementWindow42Wi : Window
    {
        public CoolantReplacementWindow42Wi(VmCoolantReplacement42Wi viewModel)
        {
            InitializeComponent();
            MessageListener.Listen(this);
            DataContext = viewModel;
            CloseBox.Cancels(this, viewModel, viewModel.CloseWindow);
        }
    }
}
