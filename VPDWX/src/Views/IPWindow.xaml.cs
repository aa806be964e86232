using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// A LAN machine's IP address, subnet mask and gateway (VmIPWindow), read from the machine when the
    /// window opens and sent to it and its printer port on OK.
    /// </summary>
    public partial class IPWindow : Window
    {
        public IPWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as VmIPWindow)?.Initialize();
        }
    }
}
