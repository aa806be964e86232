using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The 53DC's collet maintenance ("colletMaintenance_53dc", ColletMaintenanceViewModel): the
    /// step's instruction, Cancel while the machine allows it, OK once a result is in. The window
    /// closes only when its view model asks it to.
    /// </summary>
    public partial class ColletMaintenanceWindow_53DC : Window
    {
        public ColletMaintenanceWindow_53DC()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as ColletMaintenanceViewModel)?.Initialize();
            Closing += (sender, e) => e.Cancel = !((ColletMaintenanceViewModel)DataContext).RequiredCloseWindow;
        }
    }
}
