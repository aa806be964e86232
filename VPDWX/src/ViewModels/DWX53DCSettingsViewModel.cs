/*
 * Settings and maintenance screen for a DWX-53DC milling machine, extending the disc-changer
 * dry-model base by treating _machine as a DWX53DC. The command properties create their
 * ViewModelCommand lazily. Most are enabled by CanBeginMaintenance, the cleaning-adapter command
 * by CanChangeMachineSetting, and the emergency-release and temperature-correction commands by
 * machine flags. InitializeEventListener subscribes to machine property changes, and the handlers
 * re-raise CanExecuteChanged on the affected commands and refresh the cleaning-adapter mode name.
 * Maintenance actions usually confirm with a warning dialog and then either open a child window
 * through Messenger.Raise with a TransitionMessage key, or start an operation on the machine.
 * Actions that start an operation directly wait COMMUNICATION_INTERVAL_FOR_CONTROL_API and then
 * execute CancelCommand.
 */
using JalreTra.Utilities;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.ViewModels.MachineSettings.ManualCorrection;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// DWX-53DCの設定・メンテナンス画面用ViewModel
    /// </summary>
    public class DWX53DCSettingsViewModel : DiscChangerDryModelSettingsViewModel
    {
        /// <summary>
        /// 調整再実行コマンド
        /// </summary>
        private ViewModelCommand _manualCorrectionCommand = null;
        /// <summary>
        /// 清掃部モード設定コマンド
        /// </summary>
        private ViewModelCommand _setCleaningAdapterModeCommand = null;
        /// <summary>
        /// コレットメンテナンスコマンド
        /// </summary>
        private ViewModelCommand _colletMaintenanceCommand = null;
        /// <summary>
        /// 強制ツール解除
        /// </summary>
        private ViewModelCommand _forcedToolReleaseCommand = null;
        /// <summary>
        /// 搬送ポジションへ移動コマンド
        /// </summary>
        private ViewModelCommand _moveToPackingPositionCommand = null;
        /// <summary>
        /// ディスクチェンジャー慣らし運転コマンド
        /// </summary>
        private ViewModelCommand _discChangerRunInCommand = null;
        /// <summary>
        /// 温度変化補正コマンド
        /// </summary>
        private ViewModelCommand _temperatureChangeCorrectionCommand = null;
        /// <summary>
        /// クリーニングアダプターモードの名称
        /// </summary>
        private string _cleaningAdapterModeName = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machine">選択されたDWX-53DC(DCもしくはDCi)</param>
        public DWX53DCSettingsViewModel(MillingMachine machine) : base(machine)
        {
        }

        /// <summary>
        /// <see cref="MillingMachine"/>のイベント情報取得のための初期化を行います。
        /// </summary>
        public override void InitializeEventListener()
        {
            // The base listeners are registered first. The listener created here goes into
            // CompositeDisposable, so it is released together with the view model.
            base.InitializeEventListener();

            //ミリングマシンのイベント取得登録
            CompositeDisposable.Add(new PropertyChangedEventListener(_machine)
            {
                {
                    () => ((DWX53DC)_machine).NeedsEmergencyToolRelease,
                    OnNeedsEmergencyToolReleaseChanged
                },
                {
                    () => ((DWX53DC)_machine).CleaningAdapterMode,
                    OnCleaningAdapterModeChanged
                },
                {
                    () => ((DWX53DC)_machine).NeedsTemperatureChangeCorrection,
                    (_, eventArgs) =>
                    {
                        // This handler does not filter by sender; it only re-evaluates whether
                        // temperature-change correction can run.
                        TemperatureChangeCorrectionCommand.RaiseCanExecuteChanged();
                    }
                }
            });

            // The listeners react only to later changes, so the mode name and the
            // CanChangeMachineSetting binding are initialised here from the machine's current
            // state.
            UpdateCleaningAdapterModeName();
            RaisePropertyChanged("CanChangeMachineSetting");
        }

        /// <summary>
        /// <see cref="MillingMachine.SimpleStatus"/>の変更イベントハンドラ
        /// </summary>
        /// <param name="sender"><see cref="MillingMachine.SimpleStatus"/>のプロパティ変更を通知したオブジェクトです。</param>
        /// <param name="eventArgs">プロパティ変更情報を格納したオブジェクトです。</param>
        protected override void OnSimpleStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Status notifications from any machine other than this screen's machine are ignored.
            if ((MillingMachine)sender != _machine)
            {
                return;
            }

            // Most of these commands use CanBeginMaintenance as their CanExecute, so a status
            // change has to re-query each one or its button keeps its old enabled state.
            AutoCorrectionCommand.RaiseCanExecuteChanged();
            ManualCorrectionCommand.RaiseCanExecuteChanged();
            SpindleRunInCommand.RaiseCanExecuteChanged();
            MoveSpindleReplacementCommand.RaiseCanExecuteChanged();
            ColletMaintenanceCommand.RaiseCanExecuteChanged();
            ForcedToolReleaseCommand.RaiseCanExecuteChanged();
            EmergencyToolReleaseCommand.RaiseCanExecuteChanged();
            CleaningSupportCommand.RaiseCanExecuteChanged();
            MoveToPackingPositionCommand.RaiseCanExecuteChanged();
            DiscChangerRunInCommand.RaiseCanExecuteChanged();
            CustomAdjustmentCommand.RaiseCanExecuteChanged();

        }

        /// <summary>
        /// <see cref="MillingMachine.OperationStatus"/>の変更イベントハンドラ
        /// </summary>
        /// <param name="sender"><see cref="MillingMachine.OperationStatus"/>のプロパティ変更を通知したオブジェクトです。</param>
        /// <param name="eventArgs">プロパティ変更情報を格納したオブジェクトです。</param>
        protected override void OnOperationStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Unlike the SimpleStatus handler, this uses an "as" cast, so a sender that is not a
            // MillingMachine simply fails the comparison and returns.
            if ((sender as MillingMachine) != _machine)
            {
                return;
            }

            // The operation status decides whether settings can be changed, so the mode label, the
            // CanChangeMachineSetting binding, the disc-changer checkbox, the override state and
            // the setting commands are all refreshed together.
            UpdateCleaningAdapterModeName();

            RaisePropertyChanged("CanChangeMachineSetting");
            UpdateEnabledDiscChangerCheckBox();
            UpdateEnableOverride();


            EditNicknameCommand.RaiseCanExecuteChanged();
            SetPortIDCommand.RaiseCanExecuteChanged();
            SetIPCommand.RaiseCanExecuteChanged();
            SetLANCommand.RaiseCanExecuteChanged();
            SetCleaningAdapterModeCommand.RaiseCanExecuteChanged();
            EmergencyToolReleaseCommand.RaiseCanExecuteChanged();
            ResetSpindleWorkTimeCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 緊急ツール解放が必要かどうかの状態の変更イベントハンドラ
        /// </summary>
        /// <param name="sender">緊急ツール解放が必要かどうかの状態を通知したオブジェクトです。</param>
        /// <param name="eventArgs">
        /// プロパティ変更情報を格納したオブジェクトです。
        /// </param>
        private void OnNeedsEmergencyToolReleaseChanged(
            object sender,
            PropertyChangedEventArgs eventArgs
        )
        {
            // Only the emergency release command depends on this flag, through
            // CanEmergencyToolRelease.
            if ((sender as DWX53DC) != _machine)
            {
                return;
            }

            EmergencyToolReleaseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// クリーニングアダプターモードの変更イベントハンドラ
        /// </summary>
        /// <param name="sender">クリーニングアダプターモードを通知したオブジェクトです。</param>
        /// <param name="eventArgs">
        /// プロパティ変更情報を格納したオブジェクトです。
        /// </param>
        private void OnCleaningAdapterModeChanged(
            object sender,
            PropertyChangedEventArgs eventArgs
        )
        {
            // The sender is used as the machine only after it has been confirmed to be this
            // screen's machine.
            DWX53DC machine = sender as DWX53DC;

            if (machine != _machine)
            {
                return;
            }

            // Assigning through the property raises PropertyChanged, so the displayed label
            // follows the machine's mode.
            CleaningAdapterModeName = GetCleaningAdapterModeName(machine.CleaningAdapterMode);
        }

        /// <summary>
        /// カスタム調整の設定を保存して、再度、カスタム調整を実行します。
        /// </summary>
        public ViewModelCommand ManualCorrectionCommand
        {
            get
            {
                if (_manualCorrectionCommand is null)
                {
                    _manualCorrectionCommand = new ViewModelCommand(
                        ManualCorrection, () => CanBeginMaintenance
                    );
                }

                return _manualCorrectionCommand;
            }
        }

        /// <summary>
        /// <see cref="ManualCorrectionCommand"/>の実行時に呼ばれます。
        /// </summary>
        protected void ManualCorrection()
        {
            // Two prerequisites are checked in order, and each one blocks the adjustment with a
            // warning: disc-changer run-in first, then automatic correction. If both are pending,
            // only the run-in message is shown.
            string title = $"{StringTable.Get("ManualCorrectionTable", "ManualCorrection_Title")} - {_machine.PrinterName}";

            if ((_machine as DWX53DC).IsDiscChangerRunInRequired)
            {
                string message = StringTable.Get("MainTable", "Main_RequiredDiscChangerRunIn");

                ShowMessageUtility.ShowWarningMessage(
                    ShowMessageUtility.GetActiveWindow(),
                    title,
                    _machine.PrinterName,
                    string.Empty,
                    message,
                    MessageBoxButton.OK
                );
                return;
            }
            else if (_machine.IsAutomaticCorrectionRequired)
            {
                string message = StringTable.Get("MainTable", "Main_RequiredAutomaticCorrection");

                ShowMessageUtility.ShowWarningMessage(
                    ShowMessageUtility.GetActiveWindow(),
                    title,
                    _machine.PrinterName,
                    string.Empty,
                    message,
                    MessageBoxButton.OK
                );
                return;
            }

            // The child view model is disposed as soon as Messenger.Raise returns for the
            // "manualCorrection53dc" transition.
            using (ManualCorrectionWindowViewModel_53DC manualCorrectionWindowViewModel = new ManualCorrectionWindowViewModel_53DC(_machine as DWX53DC))
            {
                Messenger.Raise(new TransitionMessage(manualCorrectionWindowViewModel, "manualCorrection53dc"));
            }
        }

        /// <summary>
        /// スピンドルの慣らし運転を開始します。
        /// </summary>
        protected override void SpindleRunIn()
        {
            uint _spindleRunInRequireTime;

            // If the required run-in time cannot be read from the machine, the action ends without
            // any dialog.
            if (!_machine.RemoteController.GetSpindleRunInRequireTime(
                SpindleRunInType.NORMAL,
                out _spindleRunInRequireTime
            ))
            {
                return;
            }

            // Converts the seconds to whole minutes, rounding halves away from zero. For example,
            // 150 s becomes 2.5 and then 3 minutes, while 149 s becomes about 2.48 and then 2
            // minutes.
            int spindleRunInRequireTimeMinutes = (int)Math.Round(Math.Round(_spindleRunInRequireTime / 60d, MidpointRounding.AwayFromZero));
            string message = string.Format(StringTable.Get("MaintenanceTable", "Maintenance_ConfirmSpindleRunInAbout"), spindleRunInRequireTimeMinutes);
            string title = $"{StringTable.Get("MaintenanceTable", "Maintenance_SpindleRunInTitle")} - {_machine.PrinterName}";

            var result = ShowMessageUtility.ShowWarningMessage(
                ShowMessageUtility.GetActiveWindow(),
                title,
                string.Empty,
                string.Empty,
                message,
                MessageBoxButton.OKCancel
            );

            if (result != MessageBoxResult.OK)
            {
                return;
            }

            // CanBeginMaintenance is checked again after the user confirms, because the machine
            // state may have changed while the dialog was open.
            if (!CanBeginMaintenance)
            {
                ShowUnableToContinueMaintenanceWarning(title);
                return;
            }

            _machine.RemoteController.BeginSpindleRunIn(SpindleRunInType.NORMAL);

            // Waits for the communication interval after the control call, then executes
            // CancelCommand.
            Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);

            CancelCommand.Execute();
        }

        /// <summary>
        /// 自動調整を実施します。
        /// </summary>
        protected override void AutoCorrection()
        {
            // Nothing happens unless _machine is a DWX53DC.
            DWX53DC machine = _machine as DWX53DC;

            if (machine is null)
            {
                return;
            }

            string title = $"{StringTable.Get("AutoCorrectionTable", "AutoCorrection_Title")} - {_machine.PrinterName}";

            ShowMessageUtility.ShowInformationMessage(
                StringTable.Get("AutoCorrectionTable", "AutoCorrection_Confirmation_Message"),
                title,
                ShowMessageUtility.GetActiveWindow(),
                MessageBoxButton.OK
            );

            // The options are unlocked only if both Ctrl keys are held at the moment this line
            // runs, after the information dialog has closed.
            bool canSelectAutoCorrectionOptions = CanSelectAutoCorrectionOptions();
            AutoCorrectionViewModel_53DC autoCorrectionViewModel = new AutoCorrectionViewModel_53DC(canSelectAutoCorrectionOptions, machine);
            // The cleaning steps run before the correction window opens; if they return false, the
            // window is never shown.
            if (!autoCorrectionViewModel.ExecuteCleaningSteps())
            {
                return;
            }

            Messenger.Raise(new TransitionMessage(autoCorrectionViewModel, "autoCorrectionWindow_53DC"));

            // IsOK is read after Raise returns. If it is false, the user is told maintenance was
            // cancelled and the screen stays open.
            if (!autoCorrectionViewModel.IsOK)
            {
                string message = StringTable.Get("MaintenanceTable", "Maintenance_Cancel");

                ShowMessageUtility.ShowWarningMessage(
                    ShowMessageUtility.GetActiveWindow(),
                    title,
                    string.Empty,
                    string.Empty,
                    message,
                    MessageBoxButton.OK
                );
                return;
            }

            //通信可能になるまでちょっと待ち
            Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);

            CancelCommand.Execute();
        }

        private bool CanSelectAutoCorrectionOptions()
        {
            var canSelectAutoCorrectionOptions = false;
            // Both the left and right Ctrl keys must be down together; holding only one leaves the
            // options locked.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.RightCtrl))
            {
                canSelectAutoCorrectionOptions = true;
            }
            return canSelectAutoCorrectionOptions;
        }

        /// <summary>
        /// クリーニングアダプターモードの名称を更新します。
        /// </summary>
        private void UpdateCleaningAdapterModeName()
        {
            // If _machine is not a DWX53DC, or the mode is null, the STANDARD label is used.
            var cleaningAdapterMode = (_machine as DWX53DC)?.CleaningAdapterMode ?? CleaningAdapterMode.STANDARD;

            CleaningAdapterModeName = GetCleaningAdapterModeName(cleaningAdapterMode);
        }

        /// <summary>
        /// クリーニングアダプターモードの名称を取得します。
        /// </summary>
        /// <param name="cleaningAdapterMode">クリーニングアダプターモード</param>
        /// <returns>クリーニングアダプターモードの名称</returns>
        private string GetCleaningAdapterModeName(CleaningAdapterMode cleaningAdapterMode)
        {
            // The FAST mode maps to the "HighSpeed" string entry, and any value not listed falls
            // back to the standard label.
            switch (cleaningAdapterMode)
            {
                case CleaningAdapterMode.HIGH_QUALITY:
                    {
                        return StringTable.Get("MachineSettingsTable", "Preference_CleaningAdapterHighQuality");
                    }

                case CleaningAdapterMode.STANDARD:
                    {
                        return StringTable.Get("MachineSettingsTable", "Preference_CleaningAdapterStandard");
                    }

                case CleaningAdapterMode.FAST:
                    {
                        return StringTable.Get("MachineSettingsTable", "Preference_CleaningAdapterHighSpeed");
                    }

                default:
                    {
                        return StringTable.Get("MachineSettingsTable", "Preference_CleaningAdapterStandard");
                    }
            }
        }

        /// <summary>
        /// カスタム調整を設定・実行します。
        /// </summary>
        protected override void CustomAdjustment()
        {
            // The _machine as DWX53DC cast is passed straight to the custom adjustment view model,
            // which is disposed when Raise returns.
            using (CustomAdjustmentViewModel_53DC viewModel = new CustomAdjustmentViewModel_53DC(_machine as DWX53DC))
            {
                Messenger.Raise(new TransitionMessage(viewModel, "customAdjustment53DC"));
            }
        }

        /// <summary>
        /// クリーニングアダプターモードの名称
        /// </summary>
        public string CleaningAdapterModeName
        {
            get
            {
                return _cleaningAdapterModeName;
            }
            set
            {
                // PropertyChanged is raised on every assignment, even when the value is unchanged.
                _cleaningAdapterModeName = value;
                RaisePropertyChanged("CleaningAdapterModeName");
            }
        }

        /// <summary>
        /// クリーニングアダプターモードの変更コマンド
        /// </summary>
        public ViewModelCommand SetCleaningAdapterModeCommand
        {
            get
            {
                if (_setCleaningAdapterModeCommand is null)
                {
                    // Enabled by CanChangeMachineSetting, which OnOperationStatusChanged refreshes
                    // along with this command.
                    _setCleaningAdapterModeCommand = new ViewModelCommand(
                        SetCleaningAdapterMode, () => CanChangeMachineSetting
                    );
                }

                return _setCleaningAdapterModeCommand;
            }
        }

        /// <summary>
        /// クリーニングアダプターモードを設定します。
        /// </summary>
        public void SetCleaningAdapterMode()
        {
            // Uses a direct cast, so this screen assumes its machine is a DWX53DC here. The mode
            // dialog view model is disposed after the transition returns.
            using (CleaningAdapterModeViewModel cleaningAdapterModeViewModel
                = new CleaningAdapterModeViewModel((DWX53DC)_machine))
            {
                Messenger.Raise(
                     new TransitionMessage(cleaningAdapterModeViewModel, "cleaningAdapterMode")
                );
            }
        }

        /// <summary>
        /// Collet maintenance command, enabled while CanBeginMaintenance holds and refreshed on
        /// simple-status changes.
        /// </summary>
        public ViewModelCommand ColletMaintenanceCommand
        {
            get
            {
                if (_colletMaintenanceCommand is null)
                {
                    _colletMaintenanceCommand = new ViewModelCommand(
                        ColletMaintenance, () => CanBeginMaintenance
                    );
                }
                return _colletMaintenanceCommand;
            }
        }

        /// <summary>
        /// The collet maintenance window opens only after the user confirms with OK.
        /// CanBeginMaintenance is not checked again after the dialog here.
        /// </summary>
        private void ColletMaintenance()
        {
            string title = StringTable.Get("MaintenanceTable", "Maintenance_ColletMaintenanceTitle") + " - " + _machine.PrinterName;
            string message = StringTable.Get("MaintenanceTable", "Maintenance_ColletMaintenance");

            var result = ShowMessageUtility.ShowWarningMessage(
                ShowMessageUtility.GetActiveWindow(),
                title,
                string.Empty,
                string.Empty,
                message,
                MessageBoxButton.OKCancel
            );

            if (result != MessageBoxResult.OK)
            {
                return;
            }

            using (var viewModel = new ColletMaintenanceViewModel(_machine as DWX53DC))
            {
                Messenger.Raise(new TransitionMessage(viewModel, "colletMaintenance_53dc"));
            }

        }

        /// <summary>
        /// Forced tool release command, gated by CanBeginMaintenance like the other maintenance
        /// commands.
        /// </summary>
        public ViewModelCommand ForcedToolReleaseCommand
        {
            get
            {
                if (_forcedToolReleaseCommand is null)
                {
                    _forcedToolReleaseCommand = new ViewModelCommand(
                        ForcedToolRelease, () => CanBeginMaintenance
                    );
                }
                return _forcedToolReleaseCommand;
            }
        }

        /// <summary>
        /// Any result other than OK, including closing the dialog, cancels before the
        /// forced-release window opens.
        /// </summary>
        private void ForcedToolRelease()
        {
            string title = StringTable.Get("MaintenanceTable", "Maintenance_ForcedToolReleaseTitle") + " - " + _machine.PrinterName;
            string message = StringTable.Get("MaintenanceTable", "Maintenance_ForcedToolRelease");

            MessageBoxResult buttonChosenByUser = ShowMessageUtility.ShowWarningMessage(
                ShowMessageUtility.GetActiveWindow(),
                title,
                string.Empty,
                string.Empty,
                message,
                MessageBoxButton.OKCancel
            );

            if (buttonChosenByUser != MessageBoxResult.OK)
            {
                return;
            }

            using (var viewModel = new ForcedToolReleaseViewModel(_machine as DWX53DC))
            {
                Messenger.Raise(new TransitionMessage(viewModel, "forcedToolRelease"));
            }
        }

        /// <summary>
        /// Packing-position move command, gated by CanBeginMaintenance.
        /// </summary>
        public ViewModelCommand MoveToPackingPositionCommand
        {
            get
            {
                if (_moveToPackingPositionCommand is null)
                {
                    _moveToPackingPositionCommand = new ViewModelCommand(
                        MoveToPackingPosition, () => CanBeginMaintenance
                    );
                }
                return _moveToPackingPositionCommand;
            }
        }

        #region Command
        /// <summary>
        /// Confirms with the user, checks CanBeginMaintenance again, starts the move on the machine
        /// and waits for it to end. It then logs the MaintenanceResult and shows a dialog whose
        /// severity matches that result.
        /// </summary>
        private void MoveToPackingPosition()
        {
            string message = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmMoveToPackingPosition");
            string title = StringTable.Get("MaintenanceTable", "Maintenance_MoveToPackingPositionTitle") + " - " + _machine.PrinterName;

            var result = ShowMessageUtility.ShowWarningMessage(
                ShowMessageUtility.GetActiveWindow(),
                title,
                string.Empty,
                string.Empty,
                message,
                MessageBoxButton.OKCancel
            );

            if (result != MessageBoxResult.OK)
            {
                return;
            }

            if (!CanBeginMaintenance)
            {
                ShowUnableToContinueMaintenanceWarning(title);
                return;
            }

            DWX53DC machine = _machine as DWX53DC;

            if (machine is null)
            {
                return;
            }

            // If the machine reports that the move did not start, the action ends with no log
            // entry and no dialog.
            bool moveToPackingPositionStarted = machine.BeginMoveToPackingPosition();

            if (!moveToPackingPositionStarted)
            {
                return;
            }

            // The delegate lets WaitForMoveEnd read the machine's last packing-position move
            // result.
            GetLastMoveResultDelegate getLastMoveResultDelegate = machine.GetLastMoveToPackingPositionResult;

            // Starts as CANCELED and is then overwritten through the out parameter of
            // WaitForMoveEnd.
            MaintenanceResult maintenanceResult = MaintenanceResult.CANCELED;
            bool checkConnectionAbortedStatus = true;
            // Passing true asks WaitForMoveEnd to also check the connection-aborted status while
            // waiting.
            WaitForMoveEnd(getLastMoveResultDelegate, title, out maintenanceResult, checkConnectionAbortedStatus);

            // The result's format string receives the Main_Seq_Operation text as its argument.
            string messageWithMaintanceResult = string.Format(
                maintenanceResult.MaintenanceResultFormat(), StringTable.Get("MainTable", "Main_Seq_Operation")
            );

            // The result is logged before any dialog is shown, so the log entry is written
            // regardless of how the user dismisses the message.
            _machine.OutputMaintenanceLog(MaintenanceId.MOVE_TO_PACKING_POSITION, maintenanceResult, "", "", "");

            // SUCCESS shows an information box, CANCELED a warning, and any other result an error
            // box.
            switch (maintenanceResult)
            {
                case MaintenanceResult.SUCCESS:
                    ShowMessageUtility.ShowInformationMessage(messageWithMaintanceResult, title, ShowMessageUtility.GetActiveWindow(), MessageBoxButton.OK);
                    break;
                case MaintenanceResult.CANCELED:
                    ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, messageWithMaintanceResult, MessageBoxButton.OK);
                    break;
                default:
                    ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, messageWithMaintanceResult);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// ディスクチェンジャー慣らし運転コマンド
        /// </summary>
        public ViewModelCommand DiscChangerRunInCommand
        {
            get
            {
                if (_discChangerRunInCommand is null)
                {
                    // Disc-changer run-in command, gated by CanBeginMaintenance.
                    _discChangerRunInCommand = new ViewModelCommand(
                        DiscChangerRunIn, () => CanBeginMaintenance
                    );
                }

                return _discChangerRunInCommand;
            }
        }

        /// <summary>
        /// ディスクチェンジャー慣らし運転を開始します。
        /// </summary>
        private void DiscChangerRunIn()
        {
            string title = $"{StringTable.Get("MaintenanceTable", "Maintenance_DiscChangerRunInTitle")} - {_machine.PrinterName}";
            string message = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmDiscChangerRunIn");

            var result = ShowMessageUtility.ShowWarningMessage(
                ShowMessageUtility.GetActiveWindow(),
                title,
                string.Empty,
                string.Empty,
                message,
                MessageBoxButton.OKCancel
            );

            // After OK, the run-in is started without checking CanBeginMaintenance again. If
            // _machine is not a DWX53DC, nothing is started, but the wait and CancelCommand still
            // run.
            if (result != MessageBoxResult.OK)
            {
                return;
            }

            (_machine as DWX53DC)?.BeginDiscChangerRunIn();

            Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);

            CancelCommand.Execute();
        }

        /// <summary>
        /// 温度変化補正コマンド
        /// </summary>
        public ViewModelCommand TemperatureChangeCorrectionCommand
        {
            get
            {
                if (_temperatureChangeCorrectionCommand is null)
                {
                    // Its CanExecute depends on machine flags rather than CanBeginMaintenance, and
                    // it is refreshed by the NeedsTemperatureChangeCorrection listener.
                    _temperatureChangeCorrectionCommand = new ViewModelCommand(
                        TemperatureChangeCorrection, CanPerformTemperatureChangeCorrection
                    );
                }

                return _temperatureChangeCorrectionCommand;
            }
        }

        /// <summary>
        /// 温度変化補正が可能かどうかを判定します。
        /// </summary>
        /// <returns>
        /// 温度変化補正が可能な場合は<c>true</c>、
        /// 自動調整が必要な場合、もしくは温度変化補正が不要な場合は<c>false</c>を返します。
        /// </returns>
        private bool CanPerformTemperatureChangeCorrection()
        {
            // A pending automatic correction takes priority: the command is disabled even when the
            // machine reports that temperature correction is needed.
            if (_machine.IsAutomaticCorrectionRequired)
            {
                return false;
            }

            return (_machine as DWX53DC).NeedsTemperatureChangeCorrection;
        }

        /// <summary>
        /// 温度変化に伴う補正を行います。
        /// </summary>
        private void TemperatureChangeCorrection()
        {
            DWX53DC machine = _machine as DWX53DC;

            if (machine is null)
            {
                return;
            }

            // Like automatic correction, the extra options are unlocked by holding both Ctrl keys
            // when the command runs.
            var viewModel = new TemperatureChangeCorrectionViewModel(CanSelectAutoCorrectionOptions(), machine);

            Messenger.Raise(new TransitionMessage(viewModel, "temperatureChangeCorrection"));

            // If the window closes without IsOK, the screen stays open. Otherwise CancelCommand
            // runs immediately, with no communication wait.
            if (!viewModel.IsOK)
            {
                return;
            }

            CancelCommand.Execute();
        }

        /// <summary>
        /// Enabled only while the machine reports that an emergency tool release is needed, rather
        /// than by CanBeginMaintenance. OnNeedsEmergencyToolReleaseChanged and both status handlers
        /// re-query it.
        /// </summary>
        protected override bool CanEmergencyToolRelease()
        {
            return (_machine as DWX53DC).NeedsEmergencyToolRelease;
        }

        /// <summary>
        /// Asks for confirmation and then opens the emergency tool release window for this machine.
        /// The window's view model is disposed after the transition returns.
        /// </summary>
        protected override void EmergencyToolRelease()
        {
            string title = $"{StringTable.Get("MaintenanceTable", "Maintenance_EmergencyToolReleaseTitle")} - {_machine.PrinterName}";
            string message = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmEmergencyRelease");

            var result = ShowMessageUtility.ShowWarningMessage(
                ShowMessageUtility.GetActiveWindow(),
                title,
                string.Empty,
                string.Empty,
                message,
                MessageBoxButton.OKCancel
            );

            if (result != MessageBoxResult.OK)
            {
                return;
            }

            using (var viewModel = new EmergencyToolReleaseViewModel(
                       _machine as DWX53DC))
            {
                Messenger.Raise(new TransitionMessage(viewModel, "emergencyToolRelease"));
            }
        }

        /// <summary>
        /// Re-evaluates whether the temperature-change correction command can run, whatever the
        /// sender.
        /// </summary>
        private void OnNeedsTemperatureChangeCorrectionChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            TemperatureChangeCorrectionCommand.RaiseCanExecuteChanged();
        }
    }
}
