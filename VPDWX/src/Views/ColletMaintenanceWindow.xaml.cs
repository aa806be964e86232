using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// The dry models' collet maintenance ("colletMaintenance", VmColletMaintenance), shown once
    /// the collet has opened; OK closes it.
    /// </summary>
    public partial class ColletMaintenanceWindow : Window
    {
        public ColletMaintenanceWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
