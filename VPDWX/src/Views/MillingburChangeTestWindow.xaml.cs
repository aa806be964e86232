using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The stockers to test in a bur change test (VmMillingburChangeTestWindow); OK begins it.
    /// </summary>
    public partial class MillingburChangeTestWindow : Window
    {
        public MillingburChangeTestWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => ((VmMillingburChangeTestWindow)DataContext).Initialize();
        }
    }
}
