using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The machine settings over a VmSettingsWindow: the settings ViewModel of the machine's model,
    /// with only the controls whose members that ViewModel has; it also opens the windows that
    /// ViewModel's messages name, and starts its listeners once it shows.
    /// </summary>
    public partial class SettingsWindow : Window
    {
        public SettingsWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            DataContextChanged += (sender, e) =>
            {
                if (!(e.NewValue is VmSettingsWindow viewModel))
                {
                    return;
                }
                foreach (SettingsViewModel machineSettings in new SettingsViewModel[] { viewModel.DWX52DCSettingsViewModel, viewModel.DWX52DSettingsViewModel, viewModel.DWX42WSettingsViewModel, viewModel.DWX42WiSettingsViewModel, viewModel.DWX53DCSettingsViewModel })
                {
                    if (machineSettings != null)
                    {
                        MessageListener.Listen(this, machineSettings);
                    }
                }
            };
            Loaded += (sender, e) => (DataContext as VmSettingsWindow)?.Initialize();
        }
    }
}
