/*
 * Code-behind for the second dialog of the same cleaning step, built the same way as the first and
 * taking the same view model type. The constructor loads the XAML, calls Initialize to set
 * DataContext, choose the owner and hook Loaded, and then initializes the view model. When the
 * window loads, its native style loses WS_SYSMENU, so the title bar shows no system menu or close
 * button.
 */
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// AutomaticCorrectionWindow_53DC_Step2.xaml の相互作用ロジック
    /// </summary>
    public partial class AutomaticCorrectionWindow_53DC_Step2 : Window
    {
        /// <summary>
        /// How to remove close button
        /// http://stackoverflow.com/questions/35643817/how-to-remove-close-button-in-wpf-window
        /// </summary>

        private class NativeMethods
        {
            [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
            internal static extern int GetWindowLong(System.IntPtr hWnd, int nIndex);

            [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLong")]
            internal static extern int SetWindowLong(System.IntPtr hWnd, int nIndex, int dwNewLong);
        }

        /// <summary>
        /// Style index for GetWindowLong/SetWindowLong, used with the WS_SYSMENU mask below.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        public AutomaticCorrectionWindow_53DC_Step2(AutoCorrectionCleaningStepViewModel viewModel)
        {
            this.InitializeComponent();
            this.Initialize(viewModel);
            // Called after DataContext and Owner are both assigned.
            viewModel.Initialize();
        }

        public void Initialize(object viewModel)
        {
            this.DataContext = viewModel;

            //DialogOwner
            this.Owner = Application.Current.Windows
                 .OfType<Window>()
                 .SingleOrDefault(x => x.IsActive);

            // Falls back to the main window when no window is active at construction time.
            if (this.Owner == null)
            {
                this.Owner = Application.Current.MainWindow;
            }

            // The handle is created later than the constructor, so the style edit is deferred to
            // Loaded.
            this.Loaded += this.Window_Loaded;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            System.IntPtr windowHandle = new WindowInteropHelper(this).Handle;

            // A zero handle means there is no native window yet, so the style is left alone.
            if(windowHandle != System.IntPtr.Zero)
            {
                var getWindowLong = NativeMethods.GetWindowLong(windowHandle, GWL_STYLE);
                // Clearing bit 0x80000 keeps every other style bit, e.g. 0x00CF0000 becomes
                // 0x00C70000.
                NativeMethods.SetWindowLong(windowHandle, GWL_STYLE, getWindowLong & ~WS_SYSMENU);
            }
        }
    }
}
