using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// The burs a stocker may take (VmMillingburSelectWindow; the blank one empties it), the one it
    /// holds chosen.
    /// </summary>
    public partial class MillingburSelectWindow : Window
    {
        public MillingburSelectWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
