using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// A machine's system report and error log (VmReportWindow).
    /// </summary>
    public partial class ReportWindow : Window
    {
        public ReportWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
