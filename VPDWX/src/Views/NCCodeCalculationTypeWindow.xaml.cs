using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// The NC code calculation type of a machine (NCCodeCalculationTypeViewModel), sent to it on OK.
    /// </summary>
    public partial class NCCodeCalculationTypeWindow : Window
    {
        public NCCodeCalculationTypeWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
