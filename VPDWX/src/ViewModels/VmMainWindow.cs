/*
 * Acts as the main window's view model: it keeps the index of the selected slot in
 * Model.MillingMachineList, relays change events from each machine to the status panel, the tray
 * icon and a view model for each machine type, and opens the other windows through the Livet
 * Messenger. Initialize must run first; it wires the selection-change and sign-out events, selects
 * a starting machine and registers listeners through InitializeEventListener. After that,
 * _selectedMachineIndex is the shared state that most properties, commands and CanExecute checks
 * read, and only InitializeSelectedMachine changes it. Sign-in, update-check and file-drop logic
 * also route through the selected machine or the settings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Views;
using VPDWX.Views.Camera;
using VPDWX.Utilities;
using JalreTra.Utilities;
using VPDWX.SelbeRa.Utilities;
using VPDWX.Properties;
using Livet.Commands;

namespace VPDWX.ViewModels
{
    public partial class VmMainWindow : ViewModelBase
    {
        #region メンバ変数

        /// <summary>
        /// True while SignInAsync is running. ToggleSignInButtonClickability flips it once at the
        /// start and once at the end, and CanSignIn returns its negation, so the sign-in button
        /// stays disabled while a request is pending.
        /// </summary>
        private bool _isSigningInOrOut;
        /// <summary>
        /// Index into Model.MillingMachineList for the machine shown in the window. It starts at 0,
        /// and only InitializeSelectedMachine assigns it.
        /// </summary>
        private int _selectedMachineIndex;
        /// <summary>
        /// Each command field starts null. Its property getter creates the command on first access
        /// and returns that same instance afterwards.
        /// </summary>
        private ViewModelCommand _outputfileCommand;
        private ViewModelCommand _openMillingburManageWindowCommand;
        private ViewModelCommand _settingsCommand;
        private ViewModelCommand _openVPanelSettingsWindowCommand;
        private ViewModelCommand _signInCommand;
        private ViewModelCommand _openExternalLinkCommand;
        private ViewModelCommand _openCameraWindowCommand;
        private ListenerCommand<DragEventArgs> _fileDropCommand;
        /// <summary>
        /// The timer is started or stopped by SetAutoUpdateCheckTimer to follow the
        /// EnableAutoCheckUpdate setting. IsUpdateAvailable and GetLatestAppInformation are read by
        /// the notification text, the balloon and ShowUpdateWindow.
        /// </summary>
        private AutoUpdateChecker _autoUpdateChecker = new AutoUpdateChecker();

        /// <summary>
        /// Each machine-type view model is built up front around its own model object.
        /// UpdateSelectedMachineViewModel later assigns the selected machine to the matching one,
        /// and the DWX52DC view model also serves DWX52DCi and unmatched types.
        /// </summary>
        private DWX52DCMachineViewModel _dwx52DCMachineViewModel = new DWX52DCMachineViewModel(new DWX52DC());
        private DWX52DMachineViewModel _dwx52DMachineViewModel = new DWX52DMachineViewModel(new DWX52D());
        private DWX42WMachineViewModel _dwx42WMachineViewModel = new DWX42WMachineViewModel(new DWX42W());
        private DWX42WiMachineViewModel _dwx42WiMachineViewModel = new DWX42WiMachineViewModel(new DWX42Wi());
        private DWX53DCMachineViewModel _dwx53DCMachineViewModel = new DWX53DCMachineViewModel(new DWX53DC());

        /// <summary>
        /// Exposed through the TaskbarIconViewModel and MachineStatusViewModel properties, which
        /// the event handlers below use instead of these fields.
        /// </summary>
        protected TaskbarIconViewModel _taskbarIconViewModel = new ViewModels.TaskbarIconViewModel();
        protected MachineStatusViewModel _machineStatusViewModel = new ViewModels.MachineStatusViewModel();

        /// <summary>
        /// Two display modes, numbered 0 for the per-machine view and 1 for the list view.
        /// </summary>
        public enum MachineStatusType
        {
            DisplayTypeEachMachine = 0,
            DisplayTypeList = 1,
        }

        /// <summary>
        /// Commands for the custom title bar and its system buttons, created lazily like the
        /// others.
        /// </summary>
        private ViewModelCommand _onStateChangedCommand;
        private ViewModelCommand _minimizeCommand;
        private ViewModelCommand _maxmizeCommand;
        private ViewModelCommand _closeMainWindowCommand;
        private ViewModelCommand _titleBarIconDoubleClickCommand;
        private ViewModelCommand _titleBarIconClickCommand;

        private Livet.Commands.ViewModelCommand _showUpdateWindowCommand;
        private Livet.Commands.ViewModelCommand _showFeedbackFormCommand;
        /// <summary>
        /// Created with the view model and exposed through NotificationListViewModel.
        /// </summary>
        private NotificationService.NotificationListViewModel _notificationListViewModel = new NotificationService.NotificationListViewModel();

        #endregion

        /// <summary>
        /// The constructor does no setup. Event wiring and the first machine selection happen in
        /// Initialize, which callers must invoke before relying on any selected-machine property.
        /// </summary>
        public VmMainWindow()
        {
        }

        /// <summary>
        /// The order matters. Handlers are subscribed first, then the selection list and the
        /// per-slot availability flags are filled, then a machine is selected, and only after that
        /// are the remaining listeners registered. The update timer and the location lookup come
        /// last.
        /// </summary>
        public void Initialize()
        {
            MachineStatusViewModel.SelectedMachineChangedEvent += OnSelectedMachineChangedEvent;
            PeriodicSilentSignIn.AutomaticSignOutEvent += OnAutomaticSignOut;

            // minimal
            MachineStatusViewModel.UpdateMachineSelectionList();
            // Slots 0 to 3 are copied, so Model.MillingMachineList must hold at least four
            // entries; indexing past its end would throw here.
            for (int i = 0; i < 4; i++)
            {
                MachineStatusViewModel.IsAvailablePauseJobList[i] = Model.MillingMachineList[i].IsAvailablePauseJob;
                MachineStatusViewModel.IsAvailableResetMachineList[i] = Model.MillingMachineList[i].IsAvailableResetMachine;
            }
            // In simulation mode the starting slot comes from App.SimulateModelIndex; otherwise
            // slot 0 is selected.
            if (App.IsEnableSimulate)
            {
                // needBeacon is false at startup and is passed down through
                // UpdateSelectedMachineViewModel to the machine view model's
                // InitializeSelectedMachine.
                InitializeSelectedMachine(App.SimulateModelIndex, false);
            }
            else
            {
                InitializeSelectedMachine(0, false);
            }
            // Registers the per-machine listeners. UpdateForConnectedMachineListChange calls it
            // again after clearing the previous registrations.
            InitializeEventListener();

            // asynchronus
            SetAutoUpdateCheckTimer();

            // The lookup runs on the thread pool and is not awaited, so Initialize returns without
            // waiting for it.
            var geoLocation = GeoLocation.Instance;
            Task.Run(() => { return geoLocation.GetLocation(); });
        }

        /// <summary>
        /// The IsUpdateAvailable notification is always raised. The balloon and the text refresh
        /// need the same two conditions that the IsUpdateAvailable getter combines: an update is
        /// available and auto-checking is enabled.
        /// </summary>
        private void OnIsUpdateAvailableChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            RaisePropertyChanged("IsUpdateAvailable");

            if (_autoUpdateChecker.IsUpdateAvailable && Properties.Settings.Default.EnableAutoCheckUpdate)
            {
                var version = _autoUpdateChecker.GetLatestAppInformation().Version;
                TaskbarIconViewModel.ShowUpdateAvailableBalloon(version);

                RaisePropertyChanged("UpdateNotificationText");
            }
        }

        /// <summary>
        /// Relays the camera change so bindings re-read CurrentCameraStatus, which always reflects
        /// the currently selected machine.
        /// </summary>
        private void OnCameraStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            RaisePropertyChanged("CurrentCameraStatus");
        }

        /// <summary>
        /// Rebuilds the port name list first, then runs the duplicate port ID check against the
        /// current values.
        /// </summary>
        private void OnPortIdChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            MachineStatusViewModel.UpdatePortNameList();
            CheckExistSamePortID();
        }

        /// <summary>
        /// Virtual so a derived view model can add to the refresh of printer names.
        /// </summary>
        protected virtual void OnPrinterNameChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            MachineStatusViewModel.UpdatePrinterNameList();
        }

        /// <summary>
        /// Virtual like OnPrinterNameChanged; it refreshes the nickname list shown for the
        /// machines.
        /// </summary>
        protected virtual void OnDeviceNameChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            MachineStatusViewModel.UpdateNicknameList();
        }

        /// <summary>
        /// Senders that are not MillingMachine are ignored. Any machine's status change refreshes
        /// the panel, and wet models also go to ShowUnexpectedPowerOff, which receives the machine
        /// cast to WetModelMillingMachine.
        /// </summary>
        private void OnSimpleStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            MachineStatusViewModel.UpdateMachineStatusUIPanel();

            // The cast on the next line is valid only because MachineModelChecker has classified
            // the machine as a wet model.
            if (MachineModelChecker.IsWetModelMachine(machine))
            {
                ShowMessageUtility.ShowUnexpectedPowerOff((WetModelMillingMachine)machine);
            }
        }

        /// <summary>
        /// Does the most work of the relay handlers. It refreshes the tray icon and tooltip, the
        /// maintenance messages, the progress percentage, the CanExecute state of three commands,
        /// and the per-slot button flags for the machine that raised the event.
        /// </summary>
        private void OnOperationStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }


            TaskbarIconViewModel.UpdateTaskTrayIcon();
            TaskbarIconViewModel.UpdateToolTipText();

            // メンテナンス要求メッセージ
            ShowMessageUtility.ShowMaintenanceRequiredMessage(machine, false);

            // システムトレイ メンテナンス要求通知
            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);

            MachineStatusViewModel.UpdateJobProgressPercent();

            // Each command's CanExecute depends on the selected machine's operation status, so WPF
            // must re-query them after a status change.
            OutputFileCommand.RaiseCanExecuteChanged();
            OpenMillingburManageWindowCommand.RaiseCanExecuteChanged();
            SettingsCommand.RaiseCanExecuteChanged();

            // 加工中にON/OFFを切り替えるボタンの活性/非活性の更新
            for (int i = 0; i < 4; i++)
            {
                if (Model.MillingMachineList[i] != machine)
                {
                    continue;
                }

                MachineStatusViewModel.CanCancelOperationList[i] = machine.CanCancelOperation;
                MachineStatusViewModel.CanPauseJobList[i] = machine.CanPauseJob;
                MachineStatusViewModel.CanResetList[i] = machine.CanResetMachineCondition;

                // A machine sits in exactly one slot, so the loop stops once it is found, whether
                // or not it is the selected one.
                if (_selectedMachineIndex != i)
                {
                    break;
                }

                MachineStatusViewModel.CanCancelOperationSelectedMachine = machine.CanCancelOperation;
                MachineStatusViewModel.CanPauseJobSelectedMachine = machine.CanPauseJob;
                MachineStatusViewModel.CanResetSelectedMachine = machine.CanResetMachineCondition;
                break;
            }

            // Raised for any machine, although the getter reads only the selected machine's
            // buffering state.
            RaisePropertyChanged("IsEnableCameraFunction");
        }

        /// <summary>
        /// Follows the slot-matching pattern of OnOperationStatusChanged but only updates the
        /// resume flags. For example, if slot 1 is selected and raises the event, both
        /// CanResumeJobList[1] and CanResumeJobSelectedMachine are set.
        /// </summary>
        private void OnMachineStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            // 加工中にON/OFFを切り替えるボタンの活性/非活性の更新
            for (int i = 0; i < 4; i++)
            {
                if (Model.MillingMachineList[i] != machine)
                {
                    continue;
                }

                MachineStatusViewModel.CanResumeJobList[i] = machine.CanResume;

                if (_selectedMachineIndex != i)
                {
                    break;
                }

                MachineStatusViewModel.CanResumeJobSelectedMachine = machine.CanResume;
                break;
            }
        }

        /// <summary>
        /// Refreshes the cancel flags for the machine's slot before the error dialog and balloon,
        /// so the panel already has the new button state when the dialog appears.
        /// </summary>
        private void OnIsErrorOccurChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            // 加工中にON/OFFを切り替えるボタンの活性/非活性の更新
            for (int i = 0; i < 4; i++)
            {
                if (Model.MillingMachineList[i] != machine)
                {
                    continue;
                }

                MachineStatusViewModel.CanCancelOperationList[i] = machine.CanCancelOperation;

                if (_selectedMachineIndex != i)
                {
                    break;
                }

                MachineStatusViewModel.CanCancelOperationSelectedMachine = machine.CanCancelOperation;
                break;
            }

            ShowMessageUtility.ShowError(machine);
            TaskbarIconViewModel.ShowErrorBalloon(machine);
        }

        /// <summary>
        /// The first mail method checks its own settings and the finished/canceled flags. The
        /// second one is called only while signed in to the account service, and it also checks
        /// those flags. The balloon is shown regardless.
        /// </summary>
        private void OnIsMillingFinishedChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            SendMillingFinishedMail(machine);
            if (CyneviaAccountManager.IsSignedIn)
            {
                SendMillingFinishedMailV2(machine);
            }

            TaskbarIconViewModel.ShowMillingFinishedBalloon(machine);
        }

        /// <summary>
        /// Only the tray balloon reacts to a cancel; the CanExecute and button flags refresh
        /// through the operation-status handler instead.
        /// </summary>
        private void OnIsMillingCanceledChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMillingCanceledBalloon(machine);
        }

        /// <summary>
        /// This maintenance handler and the ones that follow are identical apart from which
        /// property raised the change. Each one shows the maintenance balloon for the sending
        /// machine and refreshes the tray tooltip.
        /// </summary>
        private void OnIsRequirementSpindleRunInChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        private void OnIsAutomaticCorrectionRequiredChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        private void OnNeedsTemperatureChangeCorrectionChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        private void OnIsDiscChangerRunInRequiredChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        private void OnIsRequirementSpindleRunInLongChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        private void OnIsRequirementSpindleRunInShortChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        private void OnIsRequirementBodyMaintenanceChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        private void OnIsRequirementColletMaintenanceChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        private void OnIsRequirementCoolantFilterMaintenanceChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        private void OnIsRequirementCoolantMaintenanceChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as MillingMachine;
            if (null == machine)
            {
                return;
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(machine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        /// <summary>
        /// The adapter-count warning affects only the tooltip, so no balloon or sender check is
        /// needed.
        /// </summary>
        private void OnNumberOfAdaptersMoreThanPermittedChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            TaskbarIconViewModel.UpdateToolTipText();
        }

        /// <summary>
        /// A model change can switch which panel layout the selected machine needs, so bindings
        /// re-read PanelLayoutType.
        /// </summary>
        private void OnModelChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            RaisePropertyChanged("PanelLayoutType");
        }

        /// <summary>
        /// Lets bindings re-read ProductSerialNumber, which always reports the selected machine.
        /// </summary>
        private void OnProductSerialNumberChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            RaisePropertyChanged("ProductSerialNumber");
        }

        /// <summary>
        /// Runs as async void, so nothing awaits it. The camera command is re-queried first because
        /// CanOpenCameraWindow depends on buffering, and then that machine's camera is closed
        /// whenever buffering has just turned on.
        /// </summary>
        private async void OnIsEnableBufferingChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            OpenCameraWindowCommand.RaiseCanExecuteChanged();

            var machine = (MillingMachine)sender;
            if (machine.IsEnableBuffering)
            {
                await machine.Camera.Close();
            }
        }

        /// <summary>
        /// Both elapsed-time and estimated-time changes recompute the same displayed job time.
        /// </summary>
        private void OnJobManagerElapsedTimeChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            this.MachineStatusViewModel.UpdateDisplayJobTime();
        }

        private void OnJobManagerTotalEstimatedTimeChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            this.MachineStatusViewModel.UpdateDisplayJobTime();
        }

        /// <summary>
        /// A change in remaining time only affects the progress percentage.
        /// </summary>
        private void OnJobManagerTotalRemainingTimeChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            this.MachineStatusViewModel.UpdateJobProgressPercent();
        }

        /// <summary>
        /// The stocker type appears only in the tooltip text.
        /// </summary>
        private void OnMillingBurStockerTypeNumberChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            TaskbarIconViewModel.UpdateToolTipText();
        }

        /// <summary>
        /// The sender is one bur's IsOverLifeTime collection. It is matched by reference against
        /// every bur of every machine, and the first machine that owns it is used. For example, if
        /// the collection belongs to a bur of list[2], targetMachine becomes list[2]; if no bur
        /// owns it, null is passed on.
        /// </summary>
        private void OnMillingBurIsOverLifeTimeChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            var senderIsOverLifeTime = (Livet.ObservableSynchronizedCollection<bool>)sender;

            // Find MillingMachine that has same IsOverLifeTime.
            MillingMachine targetMachine = null;
            foreach (MillingMachine machine in Model.MillingMachineList)
            {
                foreach (MillingBurInformation info in machine.ATCMagazineInfoManager.MillingBurInformations)
                {
                    if (senderIsOverLifeTime == info.IsOverLifeTime)
                    {
                        targetMachine = machine;
                        break;
                    }
                }
                // Ends the outer loop as soon as the inner loop has found the owner.
                if (targetMachine != null)
                {
                    break;
                }
            }

            TaskbarIconViewModel.ShowMaintenanceRequiredBalloon(targetMachine);
            TaskbarIconViewModel.UpdateToolTipText();
        }

        /// <summary>
        /// Raised by MachineStatusViewModel when the user picks another machine. The selection uses
        /// the default needBeacon of true, and the nickname refresh is started without being
        /// awaited.
        /// </summary>
        private void OnSelectedMachineChangedEvent(int selectedMachineIndex)
        {
            InitializeSelectedMachine(selectedMachineIndex);
            Model.MillingMachineList[selectedMachineIndex].UpdateNicknameAsync();
        }

        /// <summary>
        /// Called when the set of connected machines changes. It rebuilds the selection list and
        /// the availability flags, moves the selection to a slot that still has a machine, disposes
        /// all listener registrations, detaches the tray window events and registers everything
        /// again.
        /// </summary>
        public void UpdateForConnectedMachineListChange()
        {
            // タブのプルダウンから削除されるマシンが選択されていた場合は見える選択されたマシンインデックスの値を更新
            MachineStatusViewModel.UpdateMachineSelectionList();

            for (int i = 0; i < 4; i++)
            {
                MachineStatusViewModel.IsAvailablePauseJobList[i] = Model.MillingMachineList[i].IsAvailablePauseJob;
                MachineStatusViewModel.IsAvailableResetMachineList[i] = Model.MillingMachineList[i].IsAvailableResetMachine;
            }

            // The index is revised before reselecting, so a slot that lost its machine is not kept
            // as the selection.
            InitializeSelectedMachine(GetRevisedSelectedMachineIndex());

            // Clearing a Livet CompositeDisposable disposes what it holds, which drops the
            // subscriptions kept by this view model and by every machine-type view model before
            // InitializeEventListener adds new ones.
            CompositeDisposable.Clear();
            _dwx52DCMachineViewModel.CompositeDisposable.Clear();
            _dwx52DMachineViewModel.CompositeDisposable.Clear();
            _dwx42WMachineViewModel.CompositeDisposable.Clear();
            _dwx42WiMachineViewModel.CompositeDisposable.Clear();
            _dwx53DCMachineViewModel.CompositeDisposable.Clear();

            // Removed here, just before InitializeEventListener runs again.
            TaskbarIconViewModel.ShowMainWindowEvent -= OnShowMainWindowEvent;
            TaskbarIconViewModel.ExitMainWindowEvent -= OnExitMainWindowEvent;

            InitializeEventListener();
        }

        /// <summary>
        /// Walks down from the current index to 0 and returns the first slot whose machine has a
        /// non-empty Name. For example, if slot 2 is selected and empty but slot 1 is named, it
        /// returns 1. If slots 0 to 2 are all empty, the current index 2 is kept.
        /// </summary>
        private int GetRevisedSelectedMachineIndex()
        {
            int machineIndex = _selectedMachineIndex;
            for (int index = _selectedMachineIndex; index >= 0; --index)
            {
                if (!string.IsNullOrEmpty(Model.MillingMachineList[index].Name))
                {
                    machineIndex = index;
                    break;
                }
            }

            return machineIndex;
        }

        /// <summary>
        /// Clicks on a slot whose machine has no Name are ignored, so an empty slot never becomes
        /// the selection this way.
        /// </summary>
        public void UpdateSelectedMachineForClick(int iMachineIndex)
        {
            if (string.IsNullOrEmpty(Model.MillingMachineList[iMachineIndex].Name))
            {
                return;
            }

            InitializeSelectedMachine(iMachineIndex);
        }

        /// <summary>
        /// The camera windows of the previous machine are closed first. The status panel is then
        /// initialized with the new index before _selectedMachineIndex changes. The field must be
        /// set before the notifications and CanExecute refreshes that follow, because their getters
        /// read it.
        /// </summary>
        private void InitializeSelectedMachine(int index, bool needBeacon = true)
        {
            CloseCameraWindow();
            MachineStatusViewModel.InitializeMachineStatus(index);
            _selectedMachineIndex = index;
            RaisePropertyChanged("PanelLayoutType");
            RaisePropertyChanged("ProductSerialNumber");
            TaskbarIconViewModel.UpdateTaskTrayIcon();
            TaskbarIconViewModel.UpdateToolTipText();

            // Change IsOperationStatus, IsEnableJobFile
            OutputFileCommand.RaiseCanExecuteChanged();
            OpenMillingburManageWindowCommand.RaiseCanExecuteChanged();
            SettingsCommand.RaiseCanExecuteChanged();
            OpenCameraWindowCommand.RaiseCanExecuteChanged();

            // Shows any pending error, and then the output-file message for an open cover, for the
            // machine just selected.
            ShowMessageUtility.ShowError(Model.MillingMachineList[_selectedMachineIndex]);

            ShowMessageUtility.ShowOutputFileAtOpeningCover(Model.MillingMachineList[_selectedMachineIndex]);
            RaisePropertyChanged("IsEnableCameraFunction");
            RaisePropertyChanged("CurrentCameraStatus");
            RaisePropertyChanged("IsUpdateAvailable");
            RaisePropertyChanged("IsSignedIn");
            RaisePropertyChanged("AccountInformation");

            // Runs last, so the machine-type view model is initialized after every main-window
            // property already points at the new machine.
            UpdateSelectedMachineViewModel(needBeacon);
        }

        /// <summary>
        /// Both conditions are needed: an available update is not reported while auto-checking is
        /// switched off in the settings.
        /// </summary>
        public bool IsUpdateAvailable
        {
            get
            {
                return _autoUpdateChecker.IsUpdateAvailable && Properties.Settings.Default.EnableAutoCheckUpdate;
            }
        }

        public bool IsSignedIn
        {
            get
            {
                return CyneviaAccountManager.IsSignedIn;
            }
        }

        public string AccountInformation
        {
            get
            {
                return CyneviaAccountManager.CompanyName;
            }
        }

        /// <summary>
        /// The camera function is off while the selected machine has buffering enabled;
        /// CanOpenCameraWindow checks this first.
        /// </summary>
        public bool IsEnableCameraFunction
        {
            get
            {
                return !Model.MillingMachineList[_selectedMachineIndex].IsEnableBuffering;
            }
        }

        /// <summary>
        /// The enum is cast to int for binding, so a CameraStatus of numeric value 2 is reported as
        /// 2.
        /// </summary>
        public int CurrentCameraStatus
        {
            get
            {
                return (int)Model.MillingMachineList[_selectedMachineIndex].Camera.CameraStatus;
            }
        }

        public PanelLayoutType PanelLayoutType
        {
            get
            {
                return GetPanelLayoutType();
            }
        }

        /// <summary>
        /// The checks run top to bottom and an is-check also matches subclasses, so the first
        /// matching branch wins. DWX52DCi shares the DWX52DC layout, and any unmatched type gets
        /// the DWX52D layout.
        /// </summary>
        private PanelLayoutType GetPanelLayoutType()
        {
            MillingMachine selectedMachine = Model.MillingMachineList[_selectedMachineIndex];

            if (selectedMachine is DWX52DC || selectedMachine is DWX52DCi)
            {
                return PanelLayoutType.DWX52DC;
            }
            else if (selectedMachine is DWX52D)
            {
                return PanelLayoutType.DWX52D;
            }
            else if (selectedMachine is DWX42W)
            {
                return PanelLayoutType.DWX42W;
            }
            else if (selectedMachine is DWX42Wi)
            {
                return PanelLayoutType.DWX42Wi;
            }
            else if (selectedMachine is DWX53DC)
            {
                return PanelLayoutType.DWX53DC;
            }
            else
            {
                return PanelLayoutType.DWX52D;
            }
        }

        /// <summary>
        /// Sends only when milling has finished, was not canceled, and both the general mail switch
        /// and the milling-finished switch are on. The subject is built as the printer name, the
        /// serial in parentheses, a space and then the status text. For a printer "A" with serial
        /// "S1", it is "A(S1) " followed by the finish status and sub-status strings.
        /// </summary>
        private void SendMillingFinishedMail(MillingMachine millingMachine)
        {
            if (false == millingMachine.IsMillingFinished)
            {
                return;
            }
            if (true == millingMachine.IsMillingCanceled)
            {
                return;
            }
            if (false == VPDWX.Models.MailServices.MailSender.Instance.IsEnableSend)
            {
                return;
            }

            if (false == VPDWX.Models.MailServices.MailSender.Instance.IsEnableSendMillingFinished)
            {
                return;
            }

            string millingMachineName = millingMachine.PrinterName;
            string serialNumber = millingMachine.ProductSerialNumber;
            string statusName = StringTable.Get("StatusTable", "Status_Finish") + MessageStringBuilder.GetSubStatusString(millingMachine);

            string subject = millingMachineName + "(" + serialNumber + ") " + statusName;
            string bodyAddToFooter = MessageStringBuilder.GetRequiredMaintenanceString(millingMachine, true);
            VPDWX.Models.MailServices.MailSender.Instance.Send(subject, bodyAddToFooter);
        }

        /// <summary>
        /// Has the same finished and not-canceled guards but reads the V2 switches from application
        /// settings. Recipients come from MailV2To split on commas and semicolons without trimming
        /// or dropping empty parts. For example, "p,q; r" yields three entries, the last one " r"
        /// with its leading space.
        /// </summary>
        private void SendMillingFinishedMailV2(MillingMachine millingMachine)
        {
            if (false == millingMachine.IsMillingFinished)
            {
                return;
            }
            if (true == millingMachine.IsMillingCanceled)
            {
                return;
            }
            if (false == Properties.Settings.Default.IsEnabledMailV2)
            {
                return;
            }

            if (false == Properties.Settings.Default.IsEnabledMailV2MillingFinished)
            {
                return;
            }
            string subject = VPDWX.Models.MailServices.MailStringBuilder.GetMillingFinishedMailSubject(millingMachine);
            string bodyAddToFooter = VPDWX.Models.MailServices.MailStringBuilder.GetMillingFinishedMailBody(millingMachine);
            char[] delimiterChars = { ',', ';' };
            VPDWX.Models.MailServices.MailV2Sender.SendMillingFinishedMail(Properties.Settings.Default.MailV2To.Split(delimiterChars).ToList<string>(), subject, bodyAddToFooter);
        }

        /// <summary>
        /// Also called after the VPanel settings window closes, so changing the setting there takes
        /// effect at once.
        /// </summary>
        private void SetAutoUpdateCheckTimer()
        {
            if (Properties.Settings.Default.EnableAutoCheckUpdate)
            {
                _autoUpdateChecker.StartTimer();
            }
            else
            {
                _autoUpdateChecker.StopTimer();
            }
        }

        /// <summary>
        /// The upload happens only when WriteClearLogAsync reports success. The uploaded path is
        /// derived from the same model name and serial number that were used to write the log.
        /// </summary>
        private async Task WriteAndUploadManualCorrectionClearLogAsync_53dc(DWX53DC dwx53DC)
        {
            string modelName = dwx53DC.ModelName;
            string serialNumber = dwx53DC.ProductSerialNumber;
            if (await Models.ManualCorrection.Log.ManualCorrectionLogWriter_53DC.WriteClearLogAsync(modelName, serialNumber))
            {
                string logFilePath = Models.ManualCorrection.Log.ManualCorrectionLogWriter_53DC.GetLogFilePath(modelName, serialNumber);
                await dwx53DC.UploadManualCorrectionLogAsync(logFilePath);
            }
        }

        #region プロパティ

        /// <summary>
        /// Always reflects the selected slot. It is re-notified on selection change and on the
        /// machine's own serial change.
        /// </summary>
        public string ProductSerialNumber
        {
            get
            {
                return Model.MillingMachineList[_selectedMachineIndex].ProductSerialNumber;
            }
        }

        /// <summary>
        /// These view model properties have private setters with an equality guard, so assigning
        /// the same instance raises no notification.
        /// </summary>
        public DWX52DCMachineViewModel DWX52DCMachineViewModel
        {
            get { return _dwx52DCMachineViewModel; }
            private set
            {
                if (_dwx52DCMachineViewModel == value)
                {
                    return;
                }
                _dwx52DCMachineViewModel = value;
                RaisePropertyChanged("DWX52DCMachineViewModel");
            }
        }

        public DWX52DMachineViewModel DWX52DMachineViewModel
        {
            get { return _dwx52DMachineViewModel; }
            private set
            {
                if (_dwx52DMachineViewModel == value)
                {
                    return;
                }
                _dwx52DMachineViewModel = value;
                RaisePropertyChanged("DWX52DMachineViewModel");
            }
        }

        public DWX42WMachineViewModel DWX42WMachineViewModel
        {
            get { return _dwx42WMachineViewModel; }
            private set
            {
                if (_dwx42WMachineViewModel == value)
                {
                    return;
                }
                _dwx42WMachineViewModel = value;
                RaisePropertyChanged("DWX42WMachineViewModel");
            }
        }

        public DWX42WiMachineViewModel DWX42WiMachineViewModel
        {
            get { return _dwx42WiMachineViewModel; }
            private set
            {
                if (_dwx42WiMachineViewModel == value)
                {
                    return;
                }
                _dwx42WiMachineViewModel = value;
                RaisePropertyChanged("DWX42WiMachineViewModel");
            }
        }

        public DWX53DCMachineViewModel DWX53DCMachineViewModel
        {
            get { return _dwx53DCMachineViewModel; }
            private set
            {
                if (_dwx53DCMachineViewModel == value)
                {
                    return;
                }
                _dwx53DCMachineViewModel = value;
                RaisePropertyChanged("DWX53DCMachineViewModel");
            }
        }

        /// <summary>
        /// Public setter with an equality guard. The handlers in this class always reach the tray
        /// icon through this property.
        /// </summary>
        public TaskbarIconViewModel TaskbarIconViewModel
        {
            get { return _taskbarIconViewModel; }
            set
            {
                if (_taskbarIconViewModel == value)
                {
                    return;
                }
                _taskbarIconViewModel = value;
                RaisePropertyChanged("TaskbarIconViewModel");
            }
        }

        /// <summary>
        /// Every status-panel refresh in this class goes through this property rather than the
        /// field.
        /// </summary>
        public MachineStatusViewModel MachineStatusViewModel
        {
            get { return _machineStatusViewModel; }
            set
            {
                if (_machineStatusViewModel == value)
                {
                    return;
                }
                _machineStatusViewModel = value;
                RaisePropertyChanged("MachineStatusViewModel");
            }
        }

        /// <summary>
        /// Public setter with an equality guard, like the other child view model properties.
        /// </summary>
        public NotificationService.NotificationListViewModel NotificationListViewModel
        {
            get { return _notificationListViewModel; }
            set
            {
                if (_notificationListViewModel == value)
                {
                    return;
                }
                _notificationListViewModel = value;
                RaisePropertyChanged("NotificationListViewModel");
            }
        }

        #endregion

        #region コマンド

        /// <summary>
        /// 加工データを出力
        /// </summary>
        public ViewModelCommand OutputFileCommand
        {
            get
            {
                // Created once with CanOutputFile as its CanExecute. The status handlers and
                // InitializeSelectedMachine call RaiseCanExecuteChanged on it.
                if (_outputfileCommand == null)
                    _outputfileCommand = new ViewModelCommand(OutputFile, CanOutputFile);
                return _outputfileCommand;
            }
        }

        /// <summary>
        /// 加工データを出力
        /// </summary>
        private void OutputFile()
        {
            // NeedsMaintenance shows its own warning or dialog, so this method just stops when it
            // returns true.
            if (NeedsMaintenance())
            {
                return;
            }

            // The output window receives the machine object of the selected slot, not its index.
            this.Messenger.Raise(new Livet.Messaging.TransitionMessage(new VmOutputFileWindow(Model.MillingMachineList[_selectedMachineIndex]), "outputfile"));

            return;
        }

        /// <summary>
        /// メンテナンスが必要な場合に専用ウィンドウやダイアログを表示
        /// </summary>
        private bool NeedsMaintenance()
        {
            // Only the first matching condition in the else-if chain is handled, checked in this
            // order: disc changer run-in (DWX53DC), automatic correction (any model), temperature
            // change correction (DWX53DC) and collet maintenance (DWX42W).
            MillingMachine selectedMachine = Model.MillingMachineList[_selectedMachineIndex];

            if (selectedMachine is DWX53DC && (selectedMachine as DWX53DC).IsDiscChangerRunInRequired)
            {
                string messageDiscChangerInRequired = StringTable.Get("MainTable", "Main_RequiredDiscChangerRunIn");
                ShowMessageUtility.ShowWarningMessage(selectedMachine.PrinterName, string.Empty, messageDiscChangerInRequired, selectedMachine.PrinterName, Application.Current.MainWindow);
                return true;
            }
            else if (selectedMachine.IsAutomaticCorrectionRequired)
            {
                string messageAutomaticCorrectionRequired = StringTable.Get("MainTable", "Main_RequiredAutomaticCorrection");
                ShowMessageUtility.ShowWarningMessage(selectedMachine.PrinterName, string.Empty, messageAutomaticCorrectionRequired, selectedMachine.PrinterName, Application.Current.MainWindow);
                return true;
            }
            else if (selectedMachine is DWX53DC && (selectedMachine as DWX53DC).NeedsTemperatureChangeCorrection)
            {
                var message = StringTable.Get("TemperatureChangeCorrectionTable", "TemperatureChangeCorrection_Confirmation");
                // Unlike the other branches, this one asks Yes/No. It returns true only when the
                // user answers Yes and the correction view model's IsOK is set after Raise
                // returns; every other outcome reaches the final return false.
                var result = ShowMessageUtility.ShowWarningMessage(
                    message,
                    selectedMachine.PrinterName,
                    MessageBoxButton.YesNo,
                    Application.Current.MainWindow);
                if (result == MessageBoxResult.Yes)
                {
                    var vm = new TemperatureChangeCorrectionViewModel(false, selectedMachine as DWX53DC);
                    this.Messenger.Raise(new Livet.Messaging.TransitionMessage(vm, "temperatureChangeCorrection"));
                    if (vm.IsOK)
                    {
                        return true;
                    }
                }
            }
            else if ((selectedMachine as DWX42W)?.IsRequirementColletMaintenance ?? false)
            {
                string messageColletMaintenanceRequired = StringTable.Get("MainTable", "Main_RequiredColletMaintenance");
                ShowMessageUtility.ShowWarningMessage(selectedMachine.PrinterName, string.Empty, messageColletMaintenanceRequired, selectedMachine.PrinterName, Application.Current.MainWindow);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 加工データ出力ボタンの活性/非活性判定
        /// </summary>
        /// <returns>true:活性 false:非活性</returns>
        private bool CanOutputFile()
        {
            // In the designer the command stays enabled so the button renders active.
            if (Utility.IsInDesignMode)
            {
                return true;
            }

            // Enabled while the selected machine is Ready, Milling or Finish. FileDrop also
            // accepts Pause.
            return Model.MillingMachineList[_selectedMachineIndex].IsOperationStatusReady
                || Model.MillingMachineList[_selectedMachineIndex].IsOperationStatusMilling
                || Model.MillingMachineList[_selectedMachineIndex].IsOperationStatusFinish;
        }

        /// <summary>
        /// 加工用バー管理
        /// </summary>
        public ViewModelCommand OpenMillingburManageWindowCommand
        {
            get
            {
                // CanOpenMillingburManageWindow is re-queried on every operation-status change and
                // on every selection.
                if (_openMillingburManageWindowCommand == null)
                    _openMillingburManageWindowCommand = new ViewModelCommand(OpenMillingburManageWindow, CanOpenMillingburManageWindow);
                return _openMillingburManageWindowCommand;
            }
        }

        /// <summary>
        /// 加工用バー管理
        /// </summary>
        private void OpenMillingburManageWindow()
        {
            // The using block disposes the view model after Raise returns. A stocker size of 7 or
            // less picks the "millingburmanage_6bur" window key, so a size of 6 opens that variant
            // and a size of 10 opens "millingburmanage".
            using (var vmMillingburManageWindow = new VmMillingburManageWindow(Model.MillingMachineList[_selectedMachineIndex]))
            {
                // Name property is for finding propper window by AttachingWindow.cs.
                if (Model.MillingMachineList[_selectedMachineIndex].ATCMagazineInfoManager.MillingburStockerSize <= 7)
                {
                    this.Messenger.Raise(new Livet.Messaging.TransitionMessage(vmMillingburManageWindow, "millingburmanage_6bur"));
                }
                else
                {
                    this.Messenger.Raise(new Livet.Messaging.TransitionMessage(vmMillingburManageWindow, "millingburmanage"));
                }
            }

            return;
        }

        /// <summary>
        /// 加工用バー管理ボタンの活性/非活性判定
        /// </summary>
        /// <returns>true:活性 false:非活性</returns>
        private bool CanOpenMillingburManageWindow()
        {
            // Allowed in Ready, Finish or Maintenance, but not while milling.
            return Model.MillingMachineList[_selectedMachineIndex].IsOperationStatusReady
                || Model.MillingMachineList[_selectedMachineIndex].IsOperationStatusFinish
                || Model.MillingMachineList[_selectedMachineIndex].IsOperationStatusMaintenance;
        }

        /// <summary>
        /// 設定
        /// </summary>
        public ViewModelCommand SettingsCommand
        {
            get
            {
                if (_settingsCommand == null)
                {
                    _settingsCommand = new ViewModelCommand(Settings, CanSettings);
                }
                return _settingsCommand;
            }
        }

        /// <summary>
        /// 設定
        /// </summary>
        private void Settings()
        {
            // Camera windows are closed before settings open, as in OpenVPanelSettingsWindow.
            this.CloseCameraWindow();

            MillingMachine millingMachine = Model.MillingMachineList[_selectedMachineIndex];
            using (var vmSettingsWindow = new VmSettingsWindow(millingMachine))
            {
                // For DWX52DC and DWX52DCi only, holding D, C and left Alt while the command runs
                // enables the disc changer setting before the window is shown. Keyboard.IsKeyDown
                // reads the key state at that moment.
                if (millingMachine is DWX52DC || millingMachine is DWX52DCi)
                {
                    // 設定モード画面表示中のキー操作で隠し設定を有効にする
                    if (Keyboard.IsKeyDown(Key.D)
                        && Keyboard.IsKeyDown(Key.C)
                        && Keyboard.IsKeyDown(Key.LeftAlt))
                    {
                        vmSettingsWindow.DWX52DCSettingsViewModel.EnableDiscChangerSetting();
                    }
                }
                this.Messenger.Raise(new Livet.Messaging.TransitionMessage(vmSettingsWindow, "settings"));
            }
        }

        /// <summary>
        /// 設定ボタンの活性/非活性判定
        /// </summary>
        /// <returns>true:活性 false:非活性</returns>
        private bool CanSettings()
        {
            if (Utility.IsInDesignMode)
            {
                return true;
            }

            // The only block is maintenance status; every other status allows settings.
            return !Model.MillingMachineList[_selectedMachineIndex].IsOperationStatusMaintenance;
        }

        /// <summary>
        /// VPanel設定ウィンドウを開く
        /// </summary>
        public ViewModelCommand OpenVPanelSettingsWindowCommand
        {
            get
            {
                if (_openVPanelSettingsWindowCommand == null)
                {
                    _openVPanelSettingsWindowCommand = new ViewModelCommand(OpenVPanelSettingsWindow);
                }

                return _openVPanelSettingsWindowCommand;
            }
        }


        /// <summary>
        /// VPanel設定ウィンドウを開く
        /// </summary>
        private void OpenVPanelSettingsWindow()
        {
            // After the dialog returns, every property the settings can affect is re-notified and
            // the update timer is re-evaluated, because the sign-in state and auto-update may have
            // changed inside the dialog.
            CloseCameraWindow();
            using (var vpanelSettingsWindowViewModel = new VPanelSettingsWindowViewModel())
            {
                this.Messenger.Raise(new Livet.Messaging.TransitionMessage(vpanelSettingsWindowViewModel, "vpanelsettings"));
            }

            RaisePropertyChanged("IsUpdateAvailable");
            RaisePropertyChanged("UpdateNotificationText");
            RaisePropertyChanged("IsSignedIn");
            RaisePropertyChanged("AccountInformation");
            MachineStatusViewModel.UpdateNicknameList();

            SetAutoUpdateCheckTimer();
        }

        /// <summary>
        /// サインイン
        /// </summary>
        public ViewModelCommand SignInCommand
        {
            get
            {
                if (_signInCommand == null)
                {
                    _signInCommand = new ViewModelCommand(SignInAsync, CanSignIn);
                }

                return _signInCommand;
            }
        }

        /// <summary>
        /// サインイン・サインアウトボタンの活性/非活性判定
        /// </summary>
        /// <returns>true:活性 false:非活性</returns>
        private bool CanSignIn()
        {
            // Depends only on the in-progress flag, so the button is disabled while SignInAsync
            // runs.
            return !_isSigningInOrOut;
        }

        /// <summary>
        /// サインイン
        /// </summary>
        private async void SignInAsync()
        {
            // The first toggle sets the in-progress flag and disables the button; the matching
            // toggle at the end clears it.
            ToggleSignInButtonClickability();

            string title = ApplicationAttribute.Title + " - CYNEVIA CLOUD";

            // When already signed in, the same command signs out, but only after the user confirms
            // with OK. Cancel leaves the session and the silent sign-in timer running.
            if (true == IsSignedIn)
            {
                // サインアウト
                string warningMessage = StringTable.Get("SettingsTable", "Settings_SignOut_Message");
                var res = ShowMessageUtility.ShowWarningMessage(
                    ShowMessageUtility.GetActiveWindow(),
                    title,
                    string.Empty,
                    string.Empty,
                    warningMessage,
                    MessageBoxButton.OKCancel
                );
                if (MessageBoxResult.OK == res)
                {
                    await CyneviaAccountManager.SignOut();
                    PeriodicSilentSignIn.StopSilentSignInTimer();
                }
            }
            else
            {
                // サインイン
                if (await CyneviaAccountManager.SignIn())
                {
                    // After a successful sign-in, the periodic silent sign-in starts, and each
                    // machine that is not offline is registered as an IoT device.
                    PeriodicSilentSignIn.StartSilentSignInTimer();
                    // ユーザーの登録Idを更新
                    foreach (MillingMachine millingMachine in Model.MillingMachineList)
                    {
                        if (!millingMachine.IsSimpleStatusOffline)
                        {
                            // Each machine gets its own background task, discarded with _ and
                            // never awaited. The device twin update and the log upload run only
                            // when registration returns true.
                            _ = Task.Run(async () =>
                            {
                                var result = await millingMachine.RegisterAsIoTDevice();
                                if (result)
                                {
                                    await millingMachine.UpdateDeviceTwinReportedProperties();
                                    // With no IotDeviceClient, the ?? supplies an already
                                    // completed task, so the await finishes at once.
                                    await (millingMachine.IotDeviceClient?.UploadDwindexLogFilesAsync() ?? Task.FromResult(false));
                                }
                            });
                        }
                    }
                }
                else
                {
                    // ProxyAuthenticationRequired
                    if ((int)CyneviaAccountManager.GetSignInHttpStatusCode() == (int)System.Net.HttpStatusCode.ProxyAuthenticationRequired)
                    {
                        string errorMessage = StringTable.Get("SettingsTable", "Settings_Proxy_Error_Message");
                        ShowMessageUtility.ShowErrorMessage(
                            ShowMessageUtility.GetActiveWindow(),
                            title,
                            string.Empty,
                            string.Empty,
                            errorMessage
                        );
                    }
                    else
                    {
                        string errorMessage = StringTable.Get("SettingsTable", "Settings_SignIn_Error_Message");
                        ShowMessageUtility.ShowErrorMessage(
                            ShowMessageUtility.GetActiveWindow(),
                            title,
                            string.Empty,
                            string.Empty,
                            errorMessage
                        );
                    }
                }
            }

            // Runs after sign-in, sign-out, cancel or failure alike, so the bindings always show
            // the current account state.
            RaisePropertyChanged("IsSignedIn");
            RaisePropertyChanged("AccountInformation");
            MachineStatusViewModel.UpdateNicknameList();

            ToggleSignInButtonClickability();
        }

        /// <summary>
        /// Flips the flag and re-queries CanSignIn. SignInAsync calls it as a pair, so the first
        /// call disables the button and the second enables it again.
        /// </summary>
        private void ToggleSignInButtonClickability()
        {
            _isSigningInOrOut = !_isSigningInOrOut;
            this.SignInCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ダウンロードページをブラウザで開く
        /// </summary>
        public ViewModelCommand OpenExternalLinkCommand
        {
            get
            {
                if (_openExternalLinkCommand == null)
                {
                    _openExternalLinkCommand = new ViewModelCommand(OpenExternalLink);
                }

                return _openExternalLinkCommand;
            }
        }

        private void OpenExternalLink()
        {
            // Passing a web address to Process.Start makes the shell open it in the default
            // browser.
            Process.Start("https://www.cloud-portal.example/cloud-dental/");
        }

        /// <summary>
        /// カメラ画面を開く
        /// </summary>
        public ViewModelCommand OpenCameraWindowCommand
        {
            get
            {
                if (_openCameraWindowCommand == null)
                    _openCameraWindowCommand = new ViewModelCommand(OpenCameraWindow, CanOpenCameraWindow);
                return _openCameraWindowCommand;
            }
        }

        /// <summary>
        /// カメラ画面を開く
        /// </summary>
        private void OpenCameraWindow()
        {
            // Prepair to open OpenH264dll.
            bool result = OpenH264dllManager.GetOpenH264Dll();
            // Required to close CameraWindow when closing main window.
            // OpenH264dllManager.GetOpenH264dll() might show message dialog
            // and in the meanwhile main window might be closed by user action.
            RequiredCloseWindow = true;
            // The window flag above is set even when the DLL setup fails, and in that case the
            // window does not open.
            if (!result)
            {
                return;
            }
            // 加工機別カメラ詳細を選択した加工機IDにて起動
            this.Messenger.Raise(new Livet.Messaging.TransitionMessage(new DWXCameraWindowViewModel(_selectedMachineIndex), "OpenCameraWindow"));
        }

        /// <summary>
        /// カメラ画面ボタンの活性/非活性判定
        /// </summary>
        /// <returns>true:活性 false:非活性</returns>
        private bool CanOpenCameraWindow()
        {
            // Disabled while buffering, and also while any CameraWindow is open anywhere in the
            // application, which keeps a second camera window from being opened.
            if (!IsEnableCameraFunction)
            {
                return false;
            }

            // 通信中以外にカメラ画面開くボタンを押下するとカメラウィンドウが複数表示される問題に対する既存対応
            var cameraWindows = Application.Current.Windows.OfType<Window>().Where(window => window.GetType() == typeof(CameraWindow));
            if (cameraWindows.Any())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// カメラウィンドウを全て閉じる
        /// </summary>
        public void CloseCameraWindow()
        {
            // Only windows owned by the main window are checked. Each camera window is activated,
            // then closed, and the main window is reactivated afterwards. Any exception, for
            // instance when there is no main window, is swallowed, so callers such as
            // InitializeSelectedMachine and Settings carry on.
            try
            {
                foreach (Window window in Application.Current.MainWindow.OwnedWindows)
                {
                    if (window.GetType() == typeof(CameraWindow))
                    {
                        window.Activate();
                        window.Close();
                    }
                }

                Application.Current.MainWindow.Activate();
            }
            catch
            {
                // nothing to do
            }
        }

        /// <summary>
        /// アプリケーションについてを開く
        /// </summary>
        public void ViewAbout()
        {
            // The About window receives the selected index and is disposed once Raise returns.
            using (var vmAboutWindow = new VmAboutWindow(_selectedMachineIndex))
            {
                this.Messenger.Raise(new Livet.Messaging.TransitionMessage(vmAboutWindow, "about"));
            }
        }

        /// <summary>
        /// ライセンス情報を開く
        /// </summary>
        public void ViewLicenseInformation()
        {
            // The license page is expected next to the executable; if the file is missing, nothing
            // happens.
            string path = AppDomain.CurrentDomain.BaseDirectory + "LicenseInformation.html";

            if (System.IO.File.Exists(path))
            {
                Process.Start(new ProcessStartInfo(path));
            }
        }

        #endregion

        #region 加工データドロップ

        /// <summary>
        /// 加工データドロップ
        /// </summary>
        public ListenerCommand<DragEventArgs> FileDropCommand
        {
            get
            {
                if (_fileDropCommand == null)
                {
                    // A ListenerCommand is used so the handler receives the DragEventArgs from the
                    // drop.
                    _fileDropCommand = new ListenerCommand<DragEventArgs>(FileDrop);
                }
                return _fileDropCommand;
            }
        }

        /// <summary>
        /// ファイルドロップ
        /// </summary>
        /// <param name="e">DragEventArgs</param>
        private void FileDrop(DragEventArgs e)
        {
            // Test
            if (!canFileDrop())
            {
                return;
            }

            // The checks run in order: owned windows, then operation status, then maintenance.
            // Only after all three pass are the dropped paths read and validated.
            MillingMachine selectedMillingMachine = Model.MillingMachineList[_selectedMachineIndex];
            string[] paths;

            // 状態
            if (!selectedMillingMachine.IsOperationStatusReady && !selectedMillingMachine.IsOperationStatusMilling && !selectedMillingMachine.IsOperationStatusFinish && !selectedMillingMachine.IsOperationStatusPause)
            {
                string messageCannotOutput = StringTable.Get("MainTable", "Main_NotOutput");
                ShowMessageUtility.ShowWarningMessage(selectedMillingMachine.PrinterName, string.Empty, messageCannotOutput, selectedMillingMachine.PrinterName, Application.Current.MainWindow);
                return;
            }

            // メンテナンス要求
            if (NeedsMaintenance())
            {
                return;
            }

            // ドロップされたファイルのパスを取得
            paths = this.GetPathByDropFile(this, e);

            // A null result from GetPathByDropFile, meaning no file list was dropped, ends the
            // handler silently.
            if (paths != null)
            {
                // 対応する拡張子
                var extensions = new List<string> { ".rml", ".prn", ".nc", ".ncd", ".nct", ".txt" };

                // ファイルが対応する拡張子か判定
                foreach (var path in paths)
                {
                    // The extension is compared in lower case, so "JOB.NC" gives ".nc" and is
                    // accepted. A file without an extension gives "" and is rejected.
                    var extension = System.IO.Path.GetExtension(path).ToLower();
                    if (!extensions.Contains(extension))
                    {
                        // 対応していないファイル名の場合は処理しない
                        ShowMessageUtility.ShowWarningMessage(StringTable.Get("MainTable", "Main_InvalidFileFormat"), selectedMillingMachine.PrinterName, Application.Current.MainWindow);
                        // One unsupported file rejects the whole drop, and none of the files is
                        // passed on.
                        return;
                    }
                }

                // 加工データ出力画面を開く
                using (var outputFileWindow = new VmOutputFileWindow(selectedMillingMachine))
                {
                    // ドロップされたファイルを加工データ出力画面に受け渡し
                    foreach (var path in paths)
                    {
                        // ドロップしたファイルのファイル名を収集
                        outputFileWindow.FileNames.Add(path);
                    }

                    // 加工データ出力ファイルを最前面に表示する
                    Application.Current.MainWindow.Activate();
                    this.Messenger.Raise(new Livet.Messaging.TransitionMessage(outputFileWindow, "outputfile"));
                }
            }
        }

        /// <summary>
        /// ファイルドロップ可否テストメソッド
        /// </summary>
        /// <returns>true:ドロップ可能 false:ドロップ不可能</returns>
        private bool canFileDrop()
        {
            // カメラウィンドウを表示している場合は、mainウィンドウはドラッグ＆ドロップできないようにする
            int ownedWindowCameraCount = 0;
            // The counter only ever becomes 0 or 1, however many camera windows are open. For
            // example, one camera window alone gives 1 - 1 = 0 and the drop is allowed, a camera
            // window plus a settings window gives 2 - 1 = 1 and the drop is refused, and no owned
            // windows gives 0.
            foreach (var ownedWindow in Application.Current.MainWindow.OwnedWindows)
            {
                if (ownedWindow.GetType() == typeof(CameraWindow))
                {
                    ownedWindowCameraCount = 1;
                }
            }

            // メインウィンドウにカメラウィンドウをカウントしても0より大きい場合は処理しない
            if (0 < Application.Current.MainWindow.OwnedWindows.Count - ownedWindowCameraCount)
            {
                return false;
            }

            // その他
            return true;
        }

        /// <summary>
        /// ファイルパスを取得する
        /// </summary>
        /// <param name="sender">フィールドのスレッドのインスタンス</param>
        /// <param name="e">ドロップされたファイル</param>
        private string[] GetPathByDropFile(object sender, DragEventArgs e)
        {
            // With autoConvert true, compatible formats count as a file drop. The as-cast yields
            // null if the data is not a string array, and FileDrop treats null as nothing dropped.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                return e.Data.GetData(DataFormats.FileDrop, true) as string[];
            }
            return null;
        }

        #endregion

        #region ウィンドウのイベント

        /// <summary>
        /// Runs as async void. The window is made visible, and after a 100 ms delay it is
        /// activated; after another 100 ms the selected machine's view model is brought to the
        /// front and pending errors and maintenance messages are shown again.
        /// </summary>
        private async void OnShowMainWindowEvent()
        {
            Application.Current.MainWindow.Visibility = Visibility.Visible;
            await Task.Delay(100);
            Application.Current.MainWindow.Activate();

            await Task.Delay(100);
            GetMachineViewModel(Model.MillingMachineList[_selectedMachineIndex]).ShowOnApplicationActiveFront();
            ShowMessageUtility.ShowError(Model.MillingMachineList[_selectedMachineIndex]);
            ShowMessageUtility.ShowMaintenanceRequiredMessage(Model.MillingMachineList[_selectedMachineIndex], true);
        }

        /// <summary>
        /// Uses the same type order as GetPanelLayoutType. DWX52DCi and unmatched types map to the
        /// DWX52DC view model, while the layout fallback is DWX52D.
        /// </summary>
        private MillingMachineViewModel GetMachineViewModel(MillingMachine selectedMachine)
        {
            if (selectedMachine is DWX52DC || selectedMachine is DWX52DCi)
            {
                return DWX52DCMachineViewModel;
            }
            else if (selectedMachine is DWX52D)
            {
                return DWX52DMachineViewModel;
            }
            else if (selectedMachine is DWX42W)
            {
                return DWX42WMachineViewModel;
            }
            else if (selectedMachine is DWX42Wi)
            {
                return DWX42WiMachineViewModel;
            }
            else if (selectedMachine is DWX53DC)
            {
                return DWX53DCMachineViewModel;
            }
            else
            {
                return DWX52DCMachineViewModel;
            }
        }

        /// <summary>
        /// Hands the selected machine object to the matching type view model and initializes it
        /// with needBeacon. Only one type view model is updated per call; the others keep their
        /// previous machine.
        /// </summary>
        private void UpdateSelectedMachineViewModel(bool needBeacon = true)
        {
            MillingMachine selectedMachine = Model.MillingMachineList[_selectedMachineIndex];

            if (selectedMachine is DWX52DC || selectedMachine is DWX52DCi)
            {
                DWX52DCMachineViewModel.MillingMachine = Model.MillingMachineList[_selectedMachineIndex];
                DWX52DCMachineViewModel.InitializeSelectedMachine(needBeacon);
            }
            else if (selectedMachine is DWX52D)
            {
                DWX52DMachineViewModel.MillingMachine = Model.MillingMachineList[_selectedMachineIndex];
                DWX52DMachineViewModel.InitializeSelectedMachine(needBeacon);
            }
            else if (selectedMachine is DWX42W)
            {
                DWX42WMachineViewModel.MillingMachine = Model.MillingMachineList[_selectedMachineIndex];
                DWX42WMachineViewModel.InitializeSelectedMachine(needBeacon);
            }
            else if (selectedMachine is DWX42Wi)
            {
                DWX42WiMachineViewModel.MillingMachine = Model.MillingMachineList[_selectedMachineIndex];
                DWX42WiMachineViewModel.InitializeSelectedMachine(needBeacon);
            }
            else if (selectedMachine is DWX53DC)
            {
                DWX53DCMachineViewModel.MillingMachine = Model.MillingMachineList[_selectedMachineIndex];
                DWX53DCMachineViewModel.InitializeSelectedMachine(needBeacon);
            }
            else
            {
                DWX52DCMachineViewModel.MillingMachine = Model.MillingMachineList[_selectedMachineIndex];
                DWX52DCMachineViewModel.InitializeSelectedMachine(needBeacon);
            }
        }


        // ログイン状態を維持できる期限が尽きて自動ログアウトされた際に非同期で呼び出される
        private void OnAutomaticSignOut()
        {
            // The silent sign-in timer is stopped first, so no further silent attempt follows the
            // automatic sign-out.
            PeriodicSilentSignIn.StopSilentSignInTimer();

            RaisePropertyChanged("IsSignedIn");
            RaisePropertyChanged("AccountInformation");
            MachineStatusViewModel.UpdateNicknameList();

            string title = ApplicationAttribute.Title + " - CYNEVIA CLOUD";
            string warningMessage = StringTable.Get("SettingsTable", "Settings_Arbitrary_SignOut");

            // The warning box is queued through Task.Run and shown on the UI thread by
            // Dispatcher.Invoke, so this handler returns without waiting for the user to close it.
            Task.Run(() => {
                Application.Current.Dispatcher.Invoke(() => {
                    ShowMessageUtility.ShowWarningMessage(
                        Application.Current.MainWindow,
                        title,
                        string.Empty,
                        string.Empty,
                        warningMessage,
                        MessageBoxButton.OK
                        );
                    return;
                });
                return;
            });
        }

        /// <summary>
        /// Main Window を隠す
        /// </summary>
        public void HideMainWindow()
        {
            Application.Current.MainWindow.Visibility = Visibility.Hidden;
        }

        #endregion

        #region ウィンドウのサイズ

        /// <summary>
        /// タイトルバーの高さ
        /// </summary>
        public double TitleBarHeight
        {
            // Fixed at 68, and TitleBarIconClick uses it to place the system menu below the title
            // bar.
            get { return 68.0; }
        }

        /// <summary>
        /// マウス ポインターをシステム サイズ変更カーソルに置き代えるサイズ変更領域を含む境界の幅
        /// </summary>
        public Thickness MainWindowResizeBorderThickness
        {
            // Read from the system on every access, so it follows the current system metrics.
            get { return System.Windows.SystemParameters.WindowResizeBorderThickness; }
        }

        /// <summary>
        /// CaptionHeightとResizeBorderThickness + 表示境界をプログラムで選択した場合の周囲のガラス枠フレームの幅
        /// </summary>
        public Thickness MainWindowGlassFrameThickness
        {
            // A fixed 1-pixel glass frame on every side.
            get { return new Thickness(1.0); }
        }

        /// <summary>
        /// ウィンドウが最大化状態か判定する
        /// </summary>
        public bool IsWindowMaximized
        {
            get
            {
                // Reads the live window state. OnStateChanged re-notifies it so maximize and
                // restore bindings stay current.
                return (Application.Current.MainWindow.WindowState == WindowState.Maximized);
            }
        }

        public ViewModelCommand OnStateChangedCommand
        {
            get
            {
                if (_onStateChangedCommand == null)
                {
                    _onStateChangedCommand = new ViewModelCommand(OnStateChanged);
                }

                return _onStateChangedCommand;
            }
        }

        /// <summary>
        /// ウィンドウの大きさが変わったときに呼ばれるメソッド
        /// </summary>
        private void OnStateChanged()
        {
            // Keeps the maximize/restore button in sync with the window state.
            RaisePropertyChanged("IsWindowMaximized");
        }

        #endregion

        #region ウィンドウ右上のボタン系処理

        /// <summary>
        /// 最小化ボタンを押下
        /// </summary>
        public ViewModelCommand MinimizeCommand
        {
            get
            {
                if (_minimizeCommand == null)
                {
                    _minimizeCommand = new ViewModelCommand(Minimize);
                }
                return _minimizeCommand;
            }
        }

        private void Minimize()
        {
            SystemCommands.MinimizeWindow(Application.Current.MainWindow);
        }

        /// <summary>
        /// 最大化ボタン（リストア）ボタンを押下
        /// </summary>
        public ViewModelCommand MaxmizeCommand
        {
            get
            {
                if (_maxmizeCommand == null)
                {
                    _maxmizeCommand = new ViewModelCommand(Maxmize);
                }
                return _maxmizeCommand;
            }
        }

        private void Maxmize()
        {
            var parent = Application.Current.MainWindow;
            // Restores the window if it is maximized, otherwise maximizes it, using the same
            // IsWindowMaximized check the binding uses.
            if (IsWindowMaximized)
            {
                SystemCommands.RestoreWindow(parent);
            }
            else
            {
                SystemCommands.MaximizeWindow(parent);
            }
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        public ViewModelCommand CloseMainWindowCommand
        {
            get
            {
                if (_closeMainWindowCommand == null)
                {
                    _closeMainWindowCommand = new ViewModelCommand(CloseMainWindow);
                }
                return _closeMainWindowCommand;
            }
        }

        private void CloseMainWindow()
        {
            // Goes through SystemCommands, the same route the window's own close button would
            // take.
            SystemCommands.CloseWindow(Application.Current.MainWindow);
        }

        /// <summary>
        /// タイトルバーアイコンダブルクリック
        /// </summary>
        public ViewModelCommand TitleBarIconDoublClickCommand
        {
            get
            {
                if (_titleBarIconDoubleClickCommand == null)
                {
                    _titleBarIconDoubleClickCommand = new ViewModelCommand(TitleBarIconClose);
                }
                return _titleBarIconDoubleClickCommand;
            }
        }

        /// <summary>
        /// A double-click on the title bar icon closes the window only while the left mouse button
        /// is held.
        /// </summary>
        private void TitleBarIconClose()
        {
            // 左ボタンが押されている場合のみ
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                Application.Current.MainWindow.Close();
            }
        }

        /// <summary>
        /// タイトルバーアイコンシングルクリック
        /// </summary>
        public ViewModelCommand TitleBarIconClickCommand
        {
            get
            {
                if (_titleBarIconClickCommand == null)
                {
                    _titleBarIconClickCommand = new ViewModelCommand(TitleBarIconClick);
                }
                return _titleBarIconClickCommand;
            }
        }

        /// <summary>
        /// タイトルバーアイコンシングルクリック
        /// </summary>
        private void TitleBarIconClick()
        {
            var mainWindow = Application.Current.MainWindow;

            // ウィンドウの状態に応じて、システムメニューボタンの表示位置を設定
            double widthForShowPosition = 0;
            double heightForShowPosition = 0;
            double mainWindowLeft = 0;
            double mainWindowTop = 0;
            // The menu point is computed in screen coordinates. With the window at Left 100, Top
            // 50 and a border of 4, the Normal case gives (104, 122). When maximized it gives (0,
            // 64). A minimized window shows no menu.
            switch (mainWindow.WindowState)
            {
                case WindowState.Normal:
                    widthForShowPosition = MainWindowResizeBorderThickness.Left;
                    heightForShowPosition = TitleBarHeight + MainWindowResizeBorderThickness.Top;
                    mainWindowLeft = mainWindow.Left;
                    mainWindowTop = mainWindow.Top;
                    break;

                case WindowState.Maximized:
                    // 最大化画面の場合は左端、上端になるため、ResizeBorderThicknessの値は設定しない
                    widthForShowPosition = 0;
                    heightForShowPosition = TitleBarHeight - MainWindowResizeBorderThickness.Top;
                    mainWindowLeft = 0;
                    mainWindowTop = 0;
                    break;

                default:
                    return;   // 処理終了
            }

            SystemCommands.ShowSystemMenu(
                mainWindow,
                new Point(mainWindowLeft + widthForShowPosition, mainWindowTop + heightForShowPosition)
            );
        }

        #endregion

        #region ソフトウェア更新通知

        /// <summary>
        /// Returns one of three texts: the plain title when auto-check is off, "up to date" when no
        /// update is available, or the formatted latest and current versions. It returns "" if
        /// either version string fails to parse.
        /// </summary>
        public string UpdateNotificationText
        {
            get
            {
                if (Properties.Settings.Default.EnableAutoCheckUpdate)
                {
                    if (true == _autoUpdateChecker.IsUpdateAvailable)
                    {
                        var currentVersion = CyneviaAppVersion.CreateFrom(ApplicationAttribute.VersionFull);
                        if (currentVersion.IsInvalid())
                        {
                            return "";
                        }
                        var latestVersion = CyneviaAppVersion.CreateFrom(_autoUpdateChecker.GetLatestAppInformation().Version);
                        if (latestVersion.IsInvalid())
                        {
                            return "";
                        }
                        return string.Format(StringTable.Get("SoftwareUpdate", "SoftwareUpdate_UpdateIsAvailable"), latestVersion.UserStr, currentVersion.UserStr);
                    }
                    else
                    {
                        return StringTable.Get("SoftwareUpdate", "SoftwareUpdate_UpToDate");
                    }
                }
                else
                {
                    return StringTable.Get("SoftwareUpdate", "SoftwareUpdate_Title");
                }
            }
        }

        public Livet.Commands.ViewModelCommand ShowUpdateWindowCommand
        {
            get
            {
                if (_showUpdateWindowCommand == null)
                {
                    _showUpdateWindowCommand = new Livet.Commands.ViewModelCommand(ShowUpdateWindow);
                }

                return _showUpdateWindowCommand;
            }
        }

        /// <summary>
        /// Any of slots 0 to 3 that is busy, paused, in error or with its cover open blocks the
        /// update with an information message. Otherwise the modal dialog opens only when the
        /// latest information has a non-blank installer URI.
        /// </summary>
        public void ShowUpdateWindow()
        {
            // show error
            for (int i = 0; i < 4; ++i)
            {
                if (Model.MillingMachineList[i].IsSimpleStatusBusy || Model.MillingMachineList[i].IsSimpleStatusPause || Model.MillingMachineList[i].IsSimpleStatusError || Model.MillingMachineList[i].IsSimpleStatusCoverOpen)
                {
                    var title2 = StringTable.Get("SoftwareUpdate", "SoftwareUpdate_Title");
                    var message = StringTable.Get("SoftwareUpdate", "SoftwareUpdate_NeedStatusOffline");
                    ShowMessageUtility.ShowInformationMessage(
                        message,
                        title2,
                        Application.Current.MainWindow
                    );
                    return;
                }
            }

            var latestAppInformation = _autoUpdateChecker.GetLatestAppInformation();
            if (!string.IsNullOrWhiteSpace(latestAppInformation.InstallerUri))
            {
                using (var vmSoftwareUpdateNotification = new SoftwareUpdateNotificationViewModel(latestAppInformation))
                {
                    var tm = new Livet.Messaging.TransitionMessage(vmSoftwareUpdateNotification, "softwareupdatedlg");
                    // Modal mode makes Raise return only after the dialog closes, so the using
                    // block disposes the view model after use.
                    tm.Mode = Livet.Messaging.TransitionMode.Modal;
                    this.Messenger.Raise(tm);
                }
            }
        }

        #endregion

        #region フィードバック

        public Livet.Commands.ViewModelCommand ShowFeedbackFormCommand
        {
            get
            {
                if (_showFeedbackFormCommand == null)
                {
                    _showFeedbackFormCommand = new Livet.Commands.ViewModelCommand(ShowFeedbackForm);
                }

                return _showFeedbackFormCommand;
            }
        }

        private void ShowFeedbackForm()
        {
            // Opens the fixed feedback form address in the default browser through the shell.
            Process.Start("https://forms.office.com/r/FEEDBACK_FORM_ID");
        }

        #endregion

    }
}
