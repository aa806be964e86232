using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The coolant visual test ("coolantFlowCheck", VmCoolantFlowCheckWindow): OK when the coolant
    /// flows properly; it closes by itself when the machine leaves its maintenance.
    /// </summary>
    public partial class CoolantFlowCheckWindow : Window
    {
        public CoolantFlowCheckWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as VmCoolantFlowCheckWindow)?.Initialize();
        }
    }
}
