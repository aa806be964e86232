/*
 * Runs the 53DC's cleaning support window: pointing at a position element swaps the view model's
 * guide picture through CleaningSupportWindow.ShowsPicture, and closing is cancelled while
 * CanClose is false so the view model's CloseWindow runs instead.
 */
using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The 53DC's cleaning support ("cleaningSupport_53DC", CleaningSupportViewModel_53DC): as
    /// CleaningSupportWindow, with the disc changer's position and the cleaning manuals.
    /// </summary>
    public partial class CleaningSupportWindow_53DC : Window
    {
        public CleaningSupportWindow_53DC()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            // The handlers read each element's DataContext when the pointer moves, so the view
            // model may be set after construction.
            CleaningSupportWindow.ShowsPicture(Front, vm => vm.ChangeFrontImage());
            CleaningSupportWindow.ShowsPicture(Rear, vm => vm.ChangeRearImage());
            CleaningSupportWindow.ShowsPicture(Reverse, vm => vm.ChangeReverseImage());
            CleaningSupportWindow.ShowsPicture(Spindle, vm => vm.ChangeSpindleImage());
            // The cast reaches the 53DC-only disc changer picture and requires that DataContext be
            // a CleaningSupportViewModel_53DC.
            CleaningSupportWindow.ShowsPicture(DiscChanger, vm => ((CleaningSupportViewModel_53DC)vm).ChangeDiscChangerImage());
            CleaningSupportWindow.ShowsPicture(Vacuum, vm => vm.ChangeVacuumImage());
            Closing += (sender, e) => CleaningSupportWindow.ClosesThroughViewModel(this, e);
        }
    }
}
