using System;
using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// Cleaning support ("cleaningSupport", CleaningSupportViewModel): moves to the cleaning
    /// positions the model supports, the dust collector, and a guide picture of the position under
    /// the pointer. Closing, by its button or the close box, runs the view model's close (dust
    /// collector off, back to the view position, the cleaning log).
    /// </summary>
    public partial class CleaningSupportWindow : Window
    {
        public CleaningSupportWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            ShowsPicture(Front, vm => vm.ChangeFrontImage());
            ShowsPicture(Rear, vm => vm.ChangeRearImage());
            ShowsPicture(Reverse, vm => vm.ChangeReverseImage());
            ShowsPicture(Spindle, vm => vm.ChangeSpindleImage());
            ShowsPicture(BarcodeSensor, vm => vm.ChangeBarcodeSensorImage());
            ShowsPicture(Vacuum, vm => vm.ChangeVacuumImage());
            Closing += (sender, e) => ClosesThroughViewModel(this, e);
        }

        /// <summary>The element's picture while the pointer is over it, the cleaning picture after.</summary>
        internal static void ShowsPicture(FrameworkElement element, Action<CleaningSupportViewModel> change)
        {
            element.MouseEnter += (sender, e) => change((CleaningSupportViewModel)element.DataContext);
            element.MouseLeave += (sender, e) => ((CleaningSupportViewModel)element.DataContext).ChangeCleaningImage();
        }

        internal static void ClosesThroughViewModel(Window window, System.ComponentModel.CancelEventArgs e)
        {
            var viewModel = (CleaningSupportViewModel)window.DataContext;
            if (!viewModel.CanClose)
            {
                e.Cancel = true;
                viewModel.CloseWindow();
            }
        }
    }
}
