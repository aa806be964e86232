using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Livet;
using VPDWX.Models;
using VPDWX.Properties;
using VPDWX.Utilities;
using VPDWX.ViewModels;
using VPDWX.Views;

namespace VPDWX
{
    /// <summary>
    /// The program's start: it applies the saved proxy and log folder; with the start argument
    /// /simulate it first asks which model one slot simulates; without a simulated machine it waits
    /// until a machine's driver is installed; it offers a newly installed machine in the machine
    /// selection; then it creates the chosen machines and opens the main window. Its end closes the
    /// machines.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The start argument that asks for a simulated machine.
        /// </summary>
        public const string SimulateArgument = "/simulate";

        /// <summary>
        /// Whether one slot shows a simulated machine instead of a chosen one.
        /// </summary>
        public static bool IsEnableSimulate { get; set; }

        /// <summary>
        /// The model name of the simulated machine, e.g. "DWX-53DC".
        /// </summary>
        public static string SimulateModel { get; set; } = string.Empty;

        /// <summary>
        /// The slot (0 to 3) the simulated machine takes.
        /// </summary>
        public static int SimulateModelIndex { get; set; }

        /// <summary>
        /// Set while the program shuts down, so no more messages are shown.
        /// </summary>
        public static bool IsTerminating { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DispatcherHelper.UIDispatcher = Dispatcher;
            // The main window hides in the tray when closed; the tray's Exit ends the program.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // The saved proxy and log folder hold from the start, not only after the program settings
            // window's OK; an empty log folder is the default folder that window shows.
            ProxySetting.SetUserProxySetting();
            if (string.IsNullOrEmpty(Settings.Default.LogDirectoryDWINDEX))
            {
                Settings.Default.LogDirectoryDWINDEX = DwindexLogHelper.DefaultLogDirectory;
            }

            if (e.Args.Contains(SimulateArgument, StringComparer.OrdinalIgnoreCase))
            {
                var simulateSelect = new VmSimulateSelect();
                new SimulateSelectWindow { DataContext = simulateSelect }.ShowDialog();
                if (simulateSelect.IsOK && simulateSelect.SelectedSimulatorModel != VmSimulateSelect.SimulateNone)
                {
                    IsEnableSimulate = true;
                    SimulateModel = simulateSelect.SelectedSimulatorModel;
                    // The simulator takes the slot after the chosen machines, so none of them is
                    // left out (the last slot when four are chosen).
                    SimulateModelIndex = Math.Min(Settings.Default.ChosenMachines.Count, 3);
                }
            }

            if (!IsEnableSimulate && Model.EnumMachines() <= 0)
            {
                var waitDriverInstall = new VmWaitDriverInstallWindow();
                new WaitDriverInstallWindow { DataContext = waitDriverInstall }.ShowDialog();
                if (waitDriverInstall.Result != 1)
                {
                    Shutdown();
                    return;
                }
            }

            // A machine installed since the selection's OK last saved the installed machines is
            // offered in the machine selection, whose OK saves the choice.
            var installedMachines = Model.EnumInstalledMachines();
            if (Model.IsIncludedUnregistPrinterInformation(Settings.Default.InstalledMachines, installedMachines))
            {
                var machineSelectionWindow = new MachineSelectionWindow();
                var machineSelection = (VmMachineSelectionWindow)machineSelectionWindow.DataContext;
                machineSelection.InitializeMachines(installedMachines, Settings.Default.ChosenMachines);
                machineSelection.IsEnableLANUI = Model.IsIncludedLANSupport();
                machineSelection.DoShowMessageNewMachineAdd = true;
                machineSelection.IsShowInTaskbar = true;
                machineSelectionWindow.ShowDialog();
            }

            Model.CreateController(Settings.Default.ChosenMachines);
            ShowMainWindow();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            IsTerminating = true;
            // Off the UI thread, so a camera that answers through it cannot hold the end.
            Task.Run(Model.CloseAllCameras).Wait(TimeSpan.FromSeconds(5));
            foreach (MillingMachine machine in Model.MillingMachineList)
            {
                machine.DeleteController();
            }
            Settings.Default.Save();
            base.OnExit(e);
        }
    }
}
