using System.Windows;
using VPDWX.ViewModels;
using VPDWX.Views;

namespace VPDWX
{
    public partial class App
    {
        private TaskbarIcon _taskbarIcon;

        /// <summary>
        /// The main window over a VmMainWindow: it also opens the windows the machine panels ask
        /// for, takes dropped milling files, and hides in the tray when closed; the tray icon shows
        /// the machines' state and balloons. Initialize starts the dashboard once the window shows.
        /// </summary>
        private void ShowMainWindow()
        {
            var viewModel = new VmMainWindow();
            var window = new MainWindow { DataContext = viewModel };
            foreach (MillingMachineViewModel panel in new MillingMachineViewModel[] { viewModel.DWX52DCMachineViewModel, viewModel.DWX52DMachineViewModel, viewModel.DWX42WMachineViewModel, viewModel.DWX42WiMachineViewModel, viewModel.DWX53DCMachineViewModel })
            {
                MessageListener.Listen(window, panel);
            }
            window.AboutButton.Click += (sender, e) => viewModel.ViewAbout();
            window.LicenseButton.Click += (sender, e) => viewModel.ViewLicenseInformation();
            window.Drop += (sender, e) => viewModel.FileDropCommand.Execute(e);
            window.StateChanged += (sender, e) => viewModel.OnStateChangedCommand.Execute();
            window.Closing += (sender, e) =>
            {
                if (!IsTerminating)
                {
                    e.Cancel = true;
                    viewModel.HideMainWindow();
                }
            };
            _taskbarIcon = new TaskbarIcon(viewModel.TaskbarIconViewModel);
            Exit += (sender, e) => _taskbarIcon.Dispose();

            MainWindow = window;
            window.Show();
            viewModel.Initialize();
        }
    }
}
