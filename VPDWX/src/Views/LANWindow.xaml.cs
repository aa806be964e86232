using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The network printer of a USB machine (VmLANWindow): its name and the machine's IP settings, read
    /// when the window opens; on OK the settings go to the machine and the printer is added on a TCP/IP
    /// port.
    /// </summary>
    public partial class LANWindow : Window
    {
        public LANWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as VmLANWindow)?.Initialize();
        }
    }
}
