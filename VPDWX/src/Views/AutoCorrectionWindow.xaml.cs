using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The automatic correction dialog over a VmAutoCorrection (the 53DC's AutoCorrectionViewModel_53DC
    /// too): the time it takes and, where they may be chosen, its options.
    /// </summary>
    public partial class AutoCorrectionWindow : Window
    {
        public AutoCorrectionWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            ContentRendered += (sender, e) => (DataContext as VmAutoCorrection)?.Initialize();
        }
    }
}
