/*
 * Connects the main window to its models. It listens to the update checker and tray icon events,
 * then adds a set of listeners for each machine in Model.MillingMachineList and keeps them in
 * CompositeDisposable. Each machine is then handed to the panel for its model, which adds
 * listeners of its own. Handlers that update per-slot lists locate a machine's slot by its
 * position in that list. The file also warns when two USB machines report the same port ID, and
 * handles the tray icon's Exit.
 */
using System.Linq;
using System.Windows;
using Livet.EventListeners;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public partial class VmMainWindow
    {
        /// <summary>
        /// Subscribes the main window's handlers to the update checker, the tray icon and each of
        /// the four machines (its statuses, names, camera, job manager, adapters and ATC magazine),
        /// and hands each machine to the panel of its model. UpdateForConnectedMachineListChange
        /// drops them all before it calls this again.
        /// </summary>
        private void InitializeEventListener()
        {
            CompositeDisposable.Add(new PropertyChangedEventListener(_autoUpdateChecker)
            {
                { () => _autoUpdateChecker.IsUpdateAvailable, OnIsUpdateAvailableChanged },
            });
            TaskbarIconViewModel.ShowMainWindowEvent += OnShowMainWindowEvent;
            TaskbarIconViewModel.ExitMainWindowEvent += OnExitMainWindowEvent;

            foreach (MillingMachine machine in Model.MillingMachineList)
            {
                // Properties that exist only on DWX53DC or WetModelMillingMachine are given by
                // name as strings, because the lambda form needs the property on MillingMachine
                // itself. Those handlers run only when a machine raises a change with that name.
                CompositeDisposable.Add(new PropertyChangedEventListener(machine)
                {
                    { () => machine.SimpleStatus, OnSimpleStatusChanged },
                    { () => machine.OperationStatus, OnOperationStatusChanged },
                    { () => machine.IsErrorOccur, OnIsErrorOccurChanged },
                    { () => machine.IsMillingFinished, OnIsMillingFinishedChanged },
                    { () => machine.IsMillingCanceled, OnIsMillingCanceledChanged },
                    { () => machine.IsRequirementSpindleRunIn, OnIsRequirementSpindleRunInChanged },
                    { () => machine.IsAutomaticCorrectionRequired, OnIsAutomaticCorrectionRequiredChanged },
                    { () => machine.PortID, OnPortIdChanged },
                    { () => machine.PrinterName, OnPrinterNameChanged },
                    { () => machine.Nickname, OnDeviceNameChanged },
                    { () => machine.ModelName, OnModelChanged },
                    { () => machine.ProductSerialNumber, OnProductSerialNumberChanged },
                    { () => machine.IsEnableBuffering, OnIsEnableBufferingChanged },
                    { nameof(DWX53DC.MachineStatus), OnMachineStatusChanged },
                    { nameof(DWX53DC.NeedsTemperatureChangeCorrection), OnNeedsTemperatureChangeCorrectionChanged },
                    { nameof(DWX53DC.IsDiscChangerRunInRequired), OnIsDiscChangerRunInRequiredChanged },
                    { nameof(WetModelMillingMachine.IsRequirementSpindleRunInLong), OnIsRequirementSpindleRunInLongChanged },
                    { nameof(WetModelMillingMachine.IsRequirementSpindleRunInShort), OnIsRequirementSpindleRunInShortChanged },
                    { nameof(WetModelMillingMachine.IsRequirementBodyMaintenance), OnIsRequirementBodyMaintenanceChanged },
                    { nameof(WetModelMillingMachine.IsRequirementColletMaintenance), OnIsRequirementColletMaintenanceChanged },
                    { nameof(WetModelMillingMachine.IsRequirementCoolantFilterMaintenance), OnIsRequirementCoolantFilterMaintenanceChanged },
                    { nameof(WetModelMillingMachine.IsRequirementCoolantMaintenance), OnIsRequirementCoolantMaintenanceChanged },
                });
                CompositeDisposable.Add(new PropertyChangedEventListener(machine.Camera)
                {
                    { () => machine.Camera.CameraStatus, OnCameraStatusChanged },
                });
                CompositeDisposable.Add(new PropertyChangedEventListener(machine.JobManager)
                {
                    { () => machine.JobManager.ElapsedTime, OnJobManagerElapsedTimeChanged },
                    { () => machine.JobManager.TotalEstimatedTime, OnJobManagerTotalEstimatedTimeChanged },
                    { () => machine.JobManager.TotalRemainingTime, OnJobManagerTotalRemainingTimeChanged },
                    { () => machine.JobManager.CanCancel, (sender, eventArgs) => OnJobManagerCanCancelChanged(machine) },
                });
                CompositeDisposable.Add(new PropertyChangedEventListener(machine.MaintenanceStatus)
                {
                    { () => machine.MaintenanceStatus.LastResult, (sender, eventArgs) => TaskbarIconViewModel.ShowMaintenanceResultBalloon() },
                });
                // Only disc-changer machines have AdapterInfo, so the other models get no adapter
                // listener.
                if (machine is DiscChangerDryModelMillingMachine discChanger)
                {
                    CompositeDisposable.Add(new PropertyChangedEventListener(discChanger.AdapterInfo)
                    {
                        { () => discChanger.AdapterInfo.NumberOfAdaptersMoreThanPermitted, OnNumberOfAdaptersMoreThanPermittedChanged },
                    });
                }
                foreach (MillingBurStockerInformation stocker in machine.ATCMagazineInfoManager.MillingBurStockerInformations)
                {
                    CompositeDisposable.Add(new PropertyChangedEventListener(stocker)
                    {
                        { () => stocker.TypeNumber, OnMillingBurStockerTypeNumberChanged },
                    });
                }
                foreach (MillingBurInformation bur in machine.ATCMagazineInfoManager.MillingBurInformations)
                {
                    // Only over-life changes are followed here; the panel's own listeners follow
                    // the other bur properties.
                    CompositeDisposable.Add(new CollectionChangedEventListener(bur.IsOverLifeTime) { OnMillingBurIsOverLifeTimeChanged });
                }

                // Called last for each machine, after the window's own listeners are in place. The
                // panel adds its listeners to its own CompositeDisposable.
                GetMachineViewModel(machine).InitializeEventListener(machine);
            }
        }

        /// <summary>
        /// The slot's Cancel and Reset follow the machine after each poll: the job manager's cancel
        /// right is taken on the poll after the operation status it rests on, so it may change when
        /// that status does not.
        /// </summary>
        private void OnJobManagerCanCancelChanged(MillingMachine machine)
        {
            // The status lists are indexed like Model.MillingMachineList, so the machine's
            // position there is its slot. A machine that is no longer in the list has no slot, and
            // the change is ignored.
            int index = Model.MillingMachineList.IndexOf(machine);
            if (index < 0)
            {
                return;
            }
            // Both flags are refreshed together because each depends on the same machine state.
            MachineStatusViewModel.CanCancelOperationList[index] = machine.CanCancelOperation;
            MachineStatusViewModel.CanResetList[index] = machine.CanResetMachineCondition;
        }

        /// <summary>
        /// Machines on USB are told apart by their port IDs; when two of them answer with the same
        /// one, the user is asked to give one of them another.
        /// </summary>
        private void CheckExistSamePortID()
        {
            // Only USB machines with a real port ID take part; empty IDs and "-" are left out. For
            // port IDs "1", "2", "1", group "1" has two machines and is the one reported. When
            // several IDs clash, only the first group found is shown.
            string samePortID = Model.MillingMachineList
                .Where(machine => machine.Connection == Model.EConnection.USB && !string.IsNullOrEmpty(machine.PortID) && machine.PortID != "-")
                .GroupBy(machine => machine.PortID)
                .FirstOrDefault(machines => machines.Count() > 1)?.Key;
            if (samePortID == null)
            {
                return;
            }
            ShowMessageUtility.ShowWarningMessage(string.Format(StringTable.Get("PortIDTable", "PortID_SameIDExists"), samePortID), StringTable.Get("PortIDTable", "PortID_Title"), Application.Current.MainWindow);
        }

        /// <summary>
        /// The tray icon's Exit: the program ends, and App's exit closes the machines.
        /// </summary>
        private void OnExitMainWindowEvent()
        {
            // The flag is set and the camera window closed before Shutdown is called, so both
            // already hold once the application begins to exit.
            App.IsTerminating = true;
            CloseCameraWindow();
            Application.Current.Shutdown();
        }
    }
}
