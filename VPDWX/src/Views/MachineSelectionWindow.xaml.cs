using System;
using System.Windows;
using VPDWX.ViewModels;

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

        /// <summary>
        /// The view model's Initialize runs once the window is shown, after the opener filled its
        /// lists, so OK and the numbering follow the chosen list the window shows.
        /// </summary>
        private void OnContentRendered(object sender, EventArgs e)
        {
            (DataContext as VmMachineSelectionWindow)?.Initialize();
        }
    }
}
