using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// Asks at the start which model one slot simulates (VmSimulateSelect).
    /// </summary>
    public partial class SimulateSelectWindow : Window
    {
        public SimulateSelectWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
