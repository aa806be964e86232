using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The custom adjustment dialog over a CustomAdjustmentViewModel: scaling, A axis backside
    /// correction and milling position; over the 53DC's CustomAdjustmentViewModel_53DC, which has
    /// no backside correction, scaling and milling position only.
    /// </summary>
    public partial class CustomAdjustmentWindow : Window
    {
        public CustomAdjustmentWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            DataContextChanged += (sender, e) =>
                BacksideCorrection.Visibility = DataContext is CustomAdjustmentViewModel_53DC ? Visibility.Collapsed : Visibility.Visible;
            ContentRendered += (sender, e) => (DataContext as CustomAdjustmentViewModel)?.Initialize();
        }
    }
}
