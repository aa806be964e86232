using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The long spindle run-in's manual work (VmSpindleRunInLongManualWork): it stays open while the
    /// machine waits at its cover, and closes when the spindle turns again or the run-in ends.
    /// </summary>
    public partial class SpindleRunInLongManualWorkWindow : Window
    {
        public SpindleRunInLongManualWorkWindow(VmSpindleRunInLongManualWork viewModel)
        {
            InitializeComponent();
            MessageListener.Listen(this);
            DataContext = viewModel;
            CloseBox.Cancels(this, viewModel, viewModel.CloseWindow);
        }
    }
}
