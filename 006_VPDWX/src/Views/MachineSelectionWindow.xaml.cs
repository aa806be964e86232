using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// The installed machines and the (at most four) chosen for the dashboard, in their order; its
    /// own VmMachineSelectionWindow, which the opener fills, saves the choice on OK.
    /// </summary>
    public partial class MachineSelectionWindow : Window
    {
        public MachineSelectionWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
