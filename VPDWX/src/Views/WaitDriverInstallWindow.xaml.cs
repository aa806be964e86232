using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// Waits at the start until a machine is found (VmWaitDriverInstallWindow); it closes then, or
    /// when cancelled.
    /// </summary>
    public partial class WaitDriverInstallWindow : Window
    {
        public WaitDriverInstallWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as VmWaitDriverInstallWindow)?.Initialize();
        }
    }
}
