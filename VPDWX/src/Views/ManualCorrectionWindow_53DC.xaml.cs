using System.Windows;
using VPDWX.ViewModels.MachineSettings.ManualCorrection;

namespace VPDWX.Views
{
    /// <summary>
    /// The 53DC's manual correction wizard over a ManualCorrectionWindowViewModel_53DC: milling the
    /// thickness piece and entering its thicknesses, then milling the four blocks and entering
    /// their sizes; each step's page shows in its wizard state.
    /// </summary>
    public partial class ManualCorrectionWindow_53DC : Window
    {
        public ManualCorrectionWindow_53DC()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            ContentRendered += (sender, e) => (DataContext as ManualCorrectionWindowViewModel_53DC)?.Initialize();
        }
    }
}
