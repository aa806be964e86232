using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// The cleaning adapter mode of a 53DC (CleaningAdapterModeViewModel).
    /// </summary>
    public partial class CleaningAdapterModeWindow : Window
    {
        public CleaningAdapterModeWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
