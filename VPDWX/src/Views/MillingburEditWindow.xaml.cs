using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// A machine's milling bur types (VmMillingburEditWindow): the registered burs and the new-bur
    /// row, the chosen one's name, life time and work times, and saving, adding and deleting them.
    /// </summary>
    public partial class MillingburEditWindow : Window
    {
        public MillingburEditWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => ((VmMillingburEditWindow)DataContext).Initialize();
        }
    }
}
