using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// The port ID of a machine (VmPortIDWindow), sent to it on OK.
    /// </summary>
    public partial class PortIDWindow : Window
    {
        public PortIDWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
