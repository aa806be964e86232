/*
 * Base view model for dry-model settings screens. It exposes lazily created maintenance commands
 * (cleaning support, collet open and close, spindle run-in, move to the spindle replacement
 * position, spindle and cleaning-tool time resets, cleaning-tool lifetime editing) and the move
 * and spindle override sliders. Machine status events make the view re-query which commands may
 * run. The collet and spindle-position sequences follow one order: confirm, recheck
 * CanBeginMaintenance, begin on the DryModelRemoteController, poll in a modal progress window
 * until the result leaves NOT_COMPLETED, read the final result, log it, and report it.
 * Cleaning-tool figures come from the magazine entry at the 1-based cleaning-tool type number.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.ViewModels.MachineSettings;
using VPDWX.Views;
using System.Windows;
using Livet;
using Livet.Commands;
using Livet.Messaging;

namespace VPDWX.ViewModels
{
    //ドライモデルの設定画面用ViewModelの基底クラス
    public abstract class DryModelSettingsViewModel : SettingsViewModel
    {
        /// <summary>
        /// 1-based type number of the cleaning tool; its magazine entry sits at index value − 1.
        /// Values below 1 disable the cleaning-tool commands and skip the display updates.
        /// </summary>
        protected int _cleaningToolTypeNumber;
        /// <summary>
        /// Both override values start at 100 until a reading from the controller replaces them. The
        /// setters ignore writes equal to the current value, so a reading of 100 sends nothing back
        /// to the controller.
        /// </summary>
        private int _moveOverride = 100;
        private int _spindleOverride = 100;
        private ViewModelCommand _cleaningSupportCommand;
        private ViewModelCommand _openColletCommand;
        private ViewModelCommand _closeColletCommand;
        private ViewModelCommand _resetSpindleWorkTimeCommand;
        private ViewModelCommand _spindleRunInCommand;
        private ViewModelCommand _moveSpindleReplacementCommand;
        private ViewModelCommand _resetCleaningToolWorkTimeCommand;
        private ViewModelCommand _setCleaningToolLifeTimeCommand;

        /// <summary>
        /// Starts false, so the first UpdateEnableOverride in an operable state fetches the current
        /// override values before the sliders are enabled.
        /// </summary>
        private bool _bEnableOperateOverride;
        private string _cleaningToolWorkTime;
        private string _cleaningToolLifeTime;
        private string _strCleaningToolLifeTimeH;
        private string _strCleaningToolLifeTimeM;

        /// <summary>
        /// _atcMagazineInfoManager is read here after the base constructor has run, and the type
        /// number is not refreshed later.
        /// </summary>
        public DryModelSettingsViewModel(MillingMachine machine) : base(machine)
        {
            //工具切れ検知用に、各マシンモデルのクリーニングバーのツール種別番号を取得しておく
            _cleaningToolTypeNumber = _atcMagazineInfoManager.TypeNumberOfCleaningTool;
        }

        //プロパティ変更通知イベント処理
        protected override void OnSimpleStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Events from any object other than this machine are ignored.
            if (sender != _machine)
            {
                return;
            }

            // Each call makes the view re-evaluate the command's predicate, which for these
            // commands is mostly CanBeginMaintenance, so buttons follow the machine state.
            AutoCorrectionCommand.RaiseCanExecuteChanged(); //自動補正
            CleaningSupportCommand.RaiseCanExecuteChanged(); //クリーニング支援
            MillingburChangeTestCommand.RaiseCanExecuteChanged();   //切れ刃交換テスト
            OpenColletCommand.RaiseCanExecuteChanged(); //コレットオープン
            CloseColletCommand.RaiseCanExecuteChanged();    //コレットクローズ
            SpindleRunInCommand.RaiseCanExecuteChanged();   //スピンドル慣らし
            MoveSpindleReplacementCommand.RaiseCanExecuteChanged(); //スピンドル交換位置へ移動
            EmergencyToolReleaseCommand.RaiseCanExecuteChanged();   //緊急ツールリリース
            CustomAdjustmentCommand.RaiseCanExecuteChanged(); //自動補正(4方向)
        }

        //クリーニングツールの累積使用時間が変更されたときのイベント通知の処理
        protected virtual void OnCleaningToolWorkTimeChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // The sender is cast to the work-time collection type, so this handler expects to be
            // attached only to such collections.
            ObservableSynchronizedCollection<int> senderWorkTime = (ObservableSynchronizedCollection<int>)sender;

            bool bIsCleaningTool = false;

            //通知した要素がツール情報に属しているか確認
            foreach (MillingBurInformation burInfo in _atcMagazineInfoManager.MillingBurInformations)
            {
                // Reference comparison: the change counts only if the sender is the very WorkTime
                // collection of one of the magazine entries, not just an equal one. Any entry
                // matches, not only the cleaning tool's.
                if (senderWorkTime == burInfo.WorkTime)
                {
                    bIsCleaningTool = true;
                    break;
                }
            }

            //ツール情報に属する変更でなければ、処理しない
            if (!(bIsCleaningTool))
            {
                return;
            }

            // Reformats the display from the cleaning tool's first WorkTime slot.
            UpdateCleaningToolWorkTime();
        }

        //「クリーニング支援」ボタンの処理
        public ViewModelCommand CleaningSupportCommand
        {
            get
            {
                // The command is built once and the same instance is returned afterward, so
                // RaiseCanExecuteChanged reaches the one the view bound to.
                if (_cleaningSupportCommand == null)
                {
                    _cleaningSupportCommand = new ViewModelCommand(CleaningSupport,
                            () => CanBeginMaintenance);
                }
                return _cleaningSupportCommand;
            }
        }

        //クリーニング支援ソフトを起動する
        //メソッドの細分化による静的解析結果への影響無しのためチェック済みとする
        private void CleaningSupport()
        {
            // The factory picks the view model for this machine; it is disposed once the
            // transition call returns.
            using (CleaningSupportViewModel vm = CleaningSupportViewModelFactory.Create(_machine))
            {
                Messenger.Raise(new TransitionMessage(vm, vm.TriggerMessageKey));
            }
        }

        //「開く」ボタンの処理
        public ViewModelCommand OpenColletCommand
        {
            get
            {
                if (_openColletCommand == null)
                {
                    _openColletCommand = new ViewModelCommand(OpenCollet,
                            () => CanBeginMaintenance);
                }
                return _openColletCommand;
            }
        }

        //コレットを開ける
        //メソッドの細分化による静的解析結果への影響無しのためチェック済みとする
        private void OpenCollet()
        {
            // This title is reused for every dialog of the sequence, so all messages name the
            // printer.
            string strTitle = StringTable.Get("MaintenanceTable", "Maintenance_OpenColletTitle") + " - " + _machine.PrinterName;
            string strConfirm = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmOpenCollet");

            // Any answer other than OK ends the method without contacting the machine.
            if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), strTitle, string.Empty, string.Empty, strConfirm, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            //メンテナンス開始可能判定追加
            if (!CanBeginMaintenance)
            {
                // Checked again after the confirmation, because the machine state can change while
                // the dialog is open.
                ShowUnableToContinueMaintenanceWarning(strTitle);
                return;
            }

            // If the start request fails, the method returns without logging or showing a message.
            if (!((DryModelRemoteController)_machine.RemoteController).BeginOpenCollet())
            {
                return;
            }

            // Polls every COMMUNICATION_INTERVAL_FOR_CONTROL_API milliseconds. The loop ends when
            // the result leaves NOT_COMPLETED or when the query itself fails, so lost
            // communication also ends it.
            Action workAction = ()
                =>
            {
                while (true)
                {
                    MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
                    if (!((DryModelRemoteController)_machine.RemoteController).GetLastOpenColletResult(out result) || result != MaintenanceResult.NOT_COMPLETED)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                }
            };

            // Requests cancellation of the running sequence, then waits the same way, so the
            // cancel path ends only once the controller reports a final state or the query fails.
            Action cancelAction = ()
                =>
            {
                _machine.RemoteController.CancelCurrentSequence();

                while (true)
                {
                    MaintenanceResult cancelResult = MaintenanceResult.NOT_COMPLETED;
                    if (!((DryModelRemoteController)_machine.RemoteController).GetLastOpenColletResult(out cancelResult) || cancelResult != MaintenanceResult.NOT_COMPLETED)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                }
            };

            MaintenanceResult result2;
            // ShowDialog blocks until the progress window closes after running workAction (or
            // cancelAction). The view model is disposed only after that.
            using (VmProgressWindow vm = new VmProgressWindow(workAction, cancelAction, StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))
            {
                vm.Title = strTitle;

                ProgressWindow window = new ProgressWindow(vm);
                window.ShowDialog();
            }

            // The final outcome is read once more after the window closes. It drives both the log
            // entry and the message below.
            result2 = MaintenanceResult.NOT_COMPLETED;
            ((DryModelRemoteController)_machine.RemoteController).GetLastOpenColletResult(out result2);

            //コレット開けの実行ログを出力する
            _machine.OutputMaintenanceLog(MaintenanceId.OPEN_COLLET, result2, ((int)result2).ToString());

            string message4;
            // SUCCESS opens the collet maintenance screen, and CANCELED shows a warning. Every
            // other value, NOT_COMPLETED included, shows the failure error.
            switch (result2)
            {
                case MaintenanceResult.SUCCESS:
                    using (VmColletMaintenance vmWork = new VmColletMaintenance(_machine))
                    {
                        // After this screen, the total work time is sent to the IoT client only
                        // when one exists; the async call is not awaited.
                        Messenger.Raise(new TransitionMessage(vmWork, "colletMaintenance"));

                        // 最新の工具メンテ完了累計稼働時間(秒)をIoTへ通知する
                        _machine.IotDeviceClient?.SetLastColletMaintenanceTotalWorkTimeSecAsync(_machine.TotalWorkTimeSec);
                    }
                    break;
                case MaintenanceResult.CANCELED:
                    {
                        string strMessage = StringTable.Get("MaintenanceTable", "Maintenance_Cancel");
                        ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), strTitle, string.Empty, string.Empty, strMessage, MessageBoxButton.OK);
                        break;
                    }
                default:
                    message4 = StringTable.Get("MaintenanceTable", "Maintenance_Failure");
                    ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), strTitle, string.Empty, string.Empty, message4);
                    break;
            }
        }

        //「クローズ」ボタンの処理
        public ViewModelCommand CloseColletCommand
        {
            get
            {
                if (_closeColletCommand == null)
                {
                    _closeColletCommand = new ViewModelCommand(CloseCollet,
                            () => CanBeginMaintenance);
                }
                return _closeColletCommand;
            }
        }

        //コレットを閉じる
        //メソッドの細分化による静的解析結果への影響無しのためチェック済みとする
        private void CloseCollet()
        {
            // Same sequence as OpenCollet, but it uses the close-collet controller calls and ends
            // with a completion message instead of a follow-up screen.
            string strTitle = StringTable.Get("MaintenanceTable", "Maintenance_CloseColletTitle") + " - " + _machine.PrinterName;
            string strConfirm = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmCloseCollet");

            if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), strTitle, string.Empty, string.Empty, strConfirm, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            //メンテナンス開始可能判定追加
            if (!CanBeginMaintenance)
            {
                ShowUnableToContinueMaintenanceWarning(strTitle);
                return;
            }

            // A failed start returns silently, as in OpenCollet.
            if (!((DryModelRemoteController)_machine.RemoteController).BeginCloseCollet())
            {
                return;
            }

            Action workAction = ()
                =>
            {
                while (true)
                {
                    MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
                    if (!((DryModelRemoteController)_machine.RemoteController).GetLastCloseColletResult(out result) || result != MaintenanceResult.NOT_COMPLETED)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                }
            };

            Action cancelAction = ()
                =>
            {
                _machine.RemoteController.CancelCurrentSequence();

                while (true)
                {
                    MaintenanceResult cancelResult = MaintenanceResult.NOT_COMPLETED;
                    if (!((DryModelRemoteController)_machine.RemoteController).GetLastCloseColletResult(out cancelResult) || cancelResult != MaintenanceResult.NOT_COMPLETED)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                }
            };

            MaintenanceResult result2;
            using (VmProgressWindow vm = new VmProgressWindow(workAction, cancelAction, StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))
            {
                vm.Title = strTitle;

                ProgressWindow window = new ProgressWindow(vm);
                window.ShowDialog();
            }

            result2 = MaintenanceResult.NOT_COMPLETED;
            ((DryModelRemoteController)_machine.RemoteController).GetLastCloseColletResult(out result2);

            //コレット閉じるの実行ログを出力する
            _machine.OutputMaintenanceLog(MaintenanceId.CLOSE_COLLET, result2, ((int)result2).ToString());

            // SUCCESS shows a completion notice, CANCELED a warning, and any other result the
            // failure error.
            switch (result2)
            {
                case MaintenanceResult.SUCCESS:
                    {
                        //完了メッセージ表示
                        string message3 = StringTable.Get("MaintenanceTable", "Maintenance_Complete");
                        ShowMessageUtility.ShowInformationMessage(message3, strTitle, ShowMessageUtility.GetActiveWindow(), MessageBoxButton.OK);

                        break;
                    }
                case MaintenanceResult.CANCELED:
                    {
                        string strMessage = StringTable.Get("MaintenanceTable", "Maintenance_Cancel");
                        ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), strTitle, string.Empty, string.Empty, strMessage, MessageBoxButton.OK);
                        break;
                    }
                default:
                    string message5 = StringTable.Get("MaintenanceTable", "Maintenance_Failure");
                    ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), strTitle, string.Empty, string.Empty, message5);
                    break;
            }
        }

        //「スピンドル使用時間・回数リセット」ボタンの処理
        public ViewModelCommand ResetSpindleWorkTimeCommand
        {
            get
            {
                if (_resetSpindleWorkTimeCommand == null)
                {
                    // Gated by CanChangeMachineSetting rather than CanBeginMaintenance, because
                    // this only resets a counter.
                    _resetSpindleWorkTimeCommand = new ViewModelCommand(ResetSpindleWorkTime,
                            () => CanChangeMachineSetting);
                }
                return _resetSpindleWorkTimeCommand;
            }
        }

        //スピンドルユニットの累積使用時間/回数をリセットする
        private void ResetSpindleWorkTime()
        {
            //クリア確認
            if (ShowMessageUtility.ShowWarningMessage(StringTable.Get("MaintenanceTable", "Maintenance_ConfirmResetSpindle"), _machine.PrinterName, MessageBoxButton.OKCancel, ShowMessageUtility.GetActiveWindow()) != MessageBoxResult.OK)
            {
                return;
            }

            uint workTime;

            // The time is read before the clear, so the log records the value that was reset.
            bool bGetResult = _machine.RemoteController.GetSpindleUnitWorkTime(out workTime);
            bool bClearResult = false;

            //累積使用時間をクリアする
            if (_machine.IsDryModel())
            {
                // The clear is attempted only for dry models; otherwise bClearResult stays false
                // and a failure is logged.
                bClearResult = ((DryModelRemoteController)_machine.RemoteController).ClearSpindleUnitWorkTime();
            }

            // Both calls have already run, so the non-short-circuit & only combines their results.
            // Example: read succeeds, clear fails, so API_CALL_FAILURE is logged with the read
            // time.
            if (bGetResult & bClearResult)
            {
                //リセットログ出力
                _machine.OutputMaintenanceLog(MaintenanceId.RESET_SPINDLE_WORK_TIME, MaintenanceResult.SUCCESS, workTime.ToString());
            }
            else
            {
                //リセットログ出力
                _machine.OutputMaintenanceLog(MaintenanceId.RESET_SPINDLE_WORK_TIME, MaintenanceResult.API_CALL_FAILURE, workTime.ToString());
            }
        }

        //「慣らし」ボタンの処理
        public ViewModelCommand SpindleRunInCommand
        {
            get
            {
                if (_spindleRunInCommand == null)
                {
                    _spindleRunInCommand = new ViewModelCommand(SpindleRunIn,
                            () => CanBeginMaintenance);
                }
                return _spindleRunInCommand;
            }
        }

        //スピンドル慣らしを実行する
        //メソッドの細分化による静的解析結果への影響無しのためチェック済みとする
        protected virtual void SpindleRunIn()
        {
            uint workTime;

            // If the required time cannot be read, no dialog is shown.
            if (!_machine.RemoteController.GetSpindleRunInRequireTime(SpindleRunInType.NORMAL, out workTime))
            {
                return;
            }
            //WebAPIインタフェース上、秒で取得される。しかし、本ソフトでは表示単位は分まで。Web側とインターフェースを合わせて分で取得するよう要望出しを行い上記対応とする。
            //痛し痒し。
            int workTimeMinute = (int)Math.Round(Math.Round(((double)workTime / 60), MidpointRounding.AwayFromZero), MidpointRounding.AwayFromZero);

            // workTime is in seconds and is converted to whole minutes, rounding halves away from
            // zero. Example: 90 s is 1.5, which shows 2 minutes; 89 s is about 1.48, which shows
            // 1.
            string strMessage = String.Format(StringTable.Get("MaintenanceTable", "Maintenance_ConfirmSpindleRunInUpTo"), workTimeMinute);
            string strTitle = StringTable.Get("MaintenanceTable", "Maintenance_SpindleRunInTitle") + " - " + _machine.PrinterName;

            if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), strTitle, string.Empty, string.Empty, strMessage, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            //メンテナンス開始可能判定追加
            if (!CanBeginMaintenance)
            {
                ShowUnableToContinueMaintenanceWarning(strTitle);
                return;
            }

            // The start call's return value is not checked, and the settings window is closed
            // right after.
            _machine.RemoteController.BeginSpindleRunIn(SpindleRunInType.NORMAL);

            //ウィンドウを閉じる
            CancelCommand.Execute();
        }

        //「スピンドル交換位置へ移動」ボタンの処理
        public ViewModelCommand MoveSpindleReplacementCommand
        {
            get
            {
                if (_moveSpindleReplacementCommand == null)
                {
                    _moveSpindleReplacementCommand = new ViewModelCommand(MoveSpindleReplacement,
                            () => CanBeginMaintenance);
                }
                return _moveSpindleReplacementCommand;
            }
        }

        //スピンドル交換位置へ移動する
        //メソッドの細分化による静的解析結果への影響無しのためチェック済みとする
        private void MoveSpindleReplacement()
        {
            // Same confirm-and-recheck order as the collet sequences, but the start call's return
            // value is not checked before polling.
            string strTitle = StringTable.Get("MaintenanceTable", "Maintenance_SpindleReplacementTitle") + " - " + _machine.PrinterName;
            string strConfirm = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmMoveSpindleReplacement");

            if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), strTitle, string.Empty, string.Empty, strConfirm, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return;
            }

            //メンテナンス開始可能判定追加
            if (!CanBeginMaintenance)
            {
                ShowUnableToContinueMaintenanceWarning(strTitle);
                return;
            }

            ((DryModelRemoteController)_machine.RemoteController).BeginMoveToSpindleReplacementPosition();

            // Polls until the result leaves NOT_COMPLETED, sleeping
            // COMMUNICATION_INTERVAL_FOR_CONTROL_API milliseconds between queries.
            Action workAction = ()
                =>
            {
                while (true)
                {
                    MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
                    ((DryModelRemoteController)_machine.RemoteController).GetLastMoveToSpindleReplacementPositionResult(out result);

                    if (result != MaintenanceResult.NOT_COMPLETED)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                }
            };

            Action cancelAction = ()
                =>
            {
                _machine.RemoteController.CancelCurrentSequence();

                while (true)
                {
                    MaintenanceResult cancelResult = MaintenanceResult.NOT_COMPLETED;
                    if (!((DryModelRemoteController)_machine.RemoteController).GetLastMoveToSpindleReplacementPositionResult(out cancelResult) || cancelResult != MaintenanceResult.NOT_COMPLETED)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                }
            };

            MaintenanceResult result2;
            using (VmProgressWindow vm = new VmProgressWindow(workAction, cancelAction, StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))
            {
                vm.Title = strTitle;

                ProgressWindow window = new ProgressWindow(vm);
                window.ShowDialog();
            }

            result2 = MaintenanceResult.NOT_COMPLETED;
            ((DryModelRemoteController)_machine.RemoteController).GetLastMoveToSpindleReplacementPositionResult(out result2);

            //スピンドルユニット交換位置への移動の実行ログを出力する
            _machine.OutputMaintenanceLog(MaintenanceId.MOVE_TO_SPINDLE_REPLACEMENT_POSITION, result2, "", "", "");

            // Adds a HOLDING_TOOL case with its own message, and reports cancellation as
            // information rather than as a warning.
            switch (result2)
            {
                case MaintenanceResult.SUCCESS:
                    ShowMessageUtility.ShowInformationMessage(StringTable.Get("MaintenanceTable", "Maintenance_Complete"), strTitle, ShowMessageUtility.GetActiveWindow(), MessageBoxButton.OK);
                    break;
                case MaintenanceResult.CANCELED:
                    ShowMessageUtility.ShowInformationMessage(StringTable.Get("MaintenanceTable", "Maintenance_Cancel"), strTitle, ShowMessageUtility.GetActiveWindow(), MessageBoxButton.OK);
                    break;
                case MaintenanceResult.HOLDING_TOOL:
                    ShowMessageUtility.ShowInformationMessage(StringTable.Get("MainTable", "Main_SequenceHoldingTool"), strTitle, ShowMessageUtility.GetActiveWindow(), MessageBoxButton.OK);
                    break;
                default:
                    ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), strTitle, string.Empty, string.Empty, StringTable.Get("MaintenanceTable", "Maintenance_Failure"));
                    break;
            }
        }

        //「クリーニングツール使用時間リセット」ボタンの処理
        public ViewModelCommand ResetCleaningToolWorkTimeCommand
        {
            get
            {
                if (_resetCleaningToolWorkTimeCommand == null)
                {
                    // Both cleaning-tool commands share the CanSettingCleaningTool predicate.
                    _resetCleaningToolWorkTimeCommand = new ViewModelCommand(ResetCleaningToolWorkTime, CanSettingCleaningTool);
                }
                return _resetCleaningToolWorkTimeCommand;
            }
        }

        //クリーニングツールの累積使用時間をリセットする
        private void ResetCleaningToolWorkTime()
        {
            var strMessage = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmResetCleaningTool");

            //確認メッセージ
            if (ShowMessageUtility.ShowWarningMessage(strMessage, _machine.PrinterName, MessageBoxButton.OKCancel, ShowMessageUtility.GetActiveWindow()) != MessageBoxResult.OK)
            {
                return;
            }

            //クリーニングバーの寿命時間取得
            int cleaningToolLifeTime = _atcMagazineInfoManager.MillingBurInformations[_cleaningToolTypeNumber - 1].LifeTime;
            // Passed to SetToolWorkTime together with the lifetime; on success its first element
            // is stored as the new work time.
            int[] integers = new int[3];

            //使用時間リセット指示
            System.Boolean result = (_machine.RemoteController.SetToolWorkTime((uint)_cleaningToolTypeNumber, cleaningToolLifeTime, integers));

            //使用時間リセットログを出力する
            if (result)
            {
                // The log value is the lifetime sent to the controller, not the old work time.
                _machine.OutputMaintenanceLog(MaintenanceId.RESET_CLEANING_TOOL_WORK_TIME, MaintenanceResult.SUCCESS, cleaningToolLifeTime.ToString());
                // Updates the cached work time directly, so the display changes without waiting
                // for a collection notification.
                _atcMagazineInfoManager.MillingBurInformations[_cleaningToolTypeNumber - 1].WorkTime[0] = integers[0];

                UpdateCleaningToolWorkTimeString(integers[0]);
            }
            else
            {
                _machine.OutputMaintenanceLog(MaintenanceId.RESET_CLEANING_TOOL_WORK_TIME, MaintenanceResult.API_CALL_FAILURE, cleaningToolLifeTime.ToString());
            }
        }

        //使用行うことができるか検証する
        private bool CanSettingCleaningTool()
        {
            // Without a valid cleaning-tool number the commands stay disabled, whatever the
            // machine setting state.
            if (_cleaningToolTypeNumber < 1)
            {
                return false;
            }

            return CanChangeMachineSetting;
        }

        //「クリーニングツール寿命設定」ボタンの処理
        public ViewModelCommand SetCleaningToolLifeTimeCommand
        {
            get
            {
                if (_setCleaningToolLifeTimeCommand == null)
                {
                    _setCleaningToolLifeTimeCommand = new ViewModelCommand(SetCleaningToolLifeTime, CanSettingCleaningTool);
                }
                return _setCleaningToolLifeTimeCommand;
            }
        }

        //クリーニングツール寿命時間編集画面を開く
        //メソッドの細分化による静的解析結果への影響無しのためチェック済みとする
        public void SetCleaningToolLifeTime()
        {
            // The machine is cast to DryModelMillingMachine for the editor. After the transition
            // returns, the lifetime display is rebuilt from the magazine info.
            using (CleaningToolSettingViewModel vm = new CleaningToolSettingViewModel((DryModelMillingMachine)_machine))
            {
                Messenger.Raise(new TransitionMessage(vm, "cleaningToolSetting"));
            }
            UpdateCleaningToolLifeTime();
        }
        #region オーバーライド機能

        //プロパティ Move用 オーバーライド率の更新処理
        private void UpdateMoveOverride()
        {
            // Does nothing for non-dry models or on a failed read. On success it assigns through
            // the MoveOverride setter, which also sends a changed value back to the controller.
            uint speed;

            if (_machine.IsDryModel())
            {
                bool result = ((DryModelRemoteController)_machine.RemoteController).GetMoveOverrideSpeed(out speed);
                {
                    if (result)
                    {
                        //値の形式が異なるので、格納後にキャスト
                        MoveOverride = (int)speed;
                    }
                }
            }
        }

        //プロパティ Move用/Spindle用 オーバーライド率の更新処理　エラー状態等からのオーバーライド使用不可状態から使用可状態へ遷移した際の処理
        protected void UpdateEnableOverride()
        {
            //工作機械稼動状態が以下の条件の場合はオーバーライド操作を行わせない（報告書P.18参照）
            if (_machine.IsOperationStatusOffline ||
                _machine.IsOperationStatusMaintenance ||
                _machine.IsOperationStatusError ||
                _machine.IsOperationStatusCanceling ||
                _machine.IsOperationStatusSkipping)
            {
                // Any of these statuses disables the sliders.
                IsEnableOperateOverride = false;
            }
            else//以下の動作を行わないケースはオーバーライド操作可能を初期化しようとしたときの初期状態から変更時しかない
            {
                //オーバーライド操作不許可がらの復帰と同時に、APIで取得した現在オーバーライド値を格納しておく
                if (!IsEnableOperateOverride)
                {
                    // Current values are fetched only on the change from disabled to enabled, so
                    // the user's slider positions are not overwritten on every status event.
                    uint speed;

                    if (_machine.IsDryModel())
                    {
                        bool result = ((DryModelRemoteController)_machine.RemoteController).GetMoveOverrideSpeed(out speed);
                        if (result)
                        {
                            //値の形式が異なるので、格納後にキャスト
                            MoveOverride = (int)speed;
                        }
                    }

                    if (_machine.IsDryModel())
                    {
                        bool result = ((DryModelRemoteController)_machine.RemoteController).GetSpindleOverrideSpeed(out speed);
                        if (result)
                        {
                            //値の形式が異なるので、格納後にキャスト
                            SpindleOverride = (int)speed;
                        }
                    }
                }

                // Set after the values are loaded, so the sliders become operable already showing
                // the controller's values.
                IsEnableOperateOverride = true;
            }
        }



        //プロパティ Spindle用 オーバーライド率の更新処理
        private void UpdateSpindleOverride()
        {
            // Same as UpdateMoveOverride, but for the spindle value.
            uint speed;

            if (_machine.IsDryModel())
            {
                bool result = ((DryModelRemoteController)_machine.RemoteController).GetSpindleOverrideSpeed(out speed);
                {
                    if (result)
                    {
                        //値の形式が異なるので、格納後にキャスト
                        SpindleOverride = (int)speed;
                    }
                }
            }
        }

        //プロパティ Move用 オーバーライド率 (スライダーが使用されると通知処理)
        public int MoveOverride
        {
            get { return _moveOverride; }
            set
            {
                //値が変化した時にのみ値更新
                //スライダーバーの特性として、アプリケーションからの書き換えでも通知処理は行われるので一番上記に入れること
                if (_moveOverride != value)
                {
                    // Stored before sending, so the controller receives the new value. Example:
                    // the slider moves from 100 to 110, 110 is stored, SetMoveOverrideSpeed(110)
                    // is called, and the view is notified.
                    _moveOverride = value;

                    //開発用などのスタンプされた決定した写像ファイルが読み込まれると、APIの処理と紐づかず、クラッシュが発生する。
                    //スタンプされた写像ファイルから接続先機を決定したマシン型式を取得する。ドライモデルでのみ実行させるように対策
                    if (_machine?.RemoteController?.IsDryModel == true)
                    {
                        ((DryModelRemoteController)_machine.RemoteController).SetMoveOverrideSpeed((uint)_moveOverride);
                    }

                    //プロパティ変更通知
                    RaisePropertyChanged();
                }
            }
        }

        //プロパティ Move用/Spindle用 オーバーライドレバー操作可能状態。スライダーバーマウスボタンダウンイベント連動
        public bool IsEnableOperateOverride
        {
            get { return _bEnableOperateOverride; }
            set
            {
                //値が変化した時にのみ値更新
                //スライダーバーの特性として、アプリケーションからの書き換えでも通知処理は行われるので一番上記に入れること
                if (_bEnableOperateOverride != value)
                {
                    // Only the flag and its notification change; no controller call is made here.
                    _bEnableOperateOverride = value;

                    //プロパティ変更通知
                    RaisePropertyChanged();
                }
            }
        }

        //プロパティ Spindle用 オーバーライド率 (スライダーが使用されると通知処理)
        public int SpindleOverride
        {
            get { return _spindleOverride; }
            set
            {
                //値が変化した時にのみ値更新
                //スライダーバーの特性として、アプリケーションからの書き換えでも通知処理は行われるので一番上記に入れること
                if (_spindleOverride != value)
                {
                    // Same flow as MoveOverride, but sent through SetSpindleOverrideSpeed.
                    _spindleOverride = value;

                    //開発用などのスタンプされた決定した写像ファイルが読み込まれると、APIの処理と紐づかず、クラッシュが発生する。
                    //スタンプされた写像ファイルから接続先機を決定したマシン型式を取得する。ドライモデルでのみ実行させるように対策
                    if (_machine?.RemoteController?.IsDryModel == true)
                    {
                        ((DryModelRemoteController)_machine.RemoteController).SetSpindleOverrideSpeed((uint)_spindleOverride);
                    }

                    //プロパティ変更通知
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        //画面表示文字列の更新処理
        private void UpdateCleaningToolWorkTimeString(int workTime)
        {
            // The seconds value is cast to uint and formatted by ToStringSecToHourMinute with "D2"
            // fields and "h"/"m" units.
            CleaningToolWorkTime = ((uint)workTime).ToStringSecToHourMinute("D2", "D2", "h", "m");
        }

        //クリーニングツール使用時間の表示を更新する
        protected void UpdateCleaningToolWorkTime()
        {
            // Skipped when there is no cleaning tool, so the magazine list is never indexed at −1.
            if (0 < _cleaningToolTypeNumber)
            {
                UpdateCleaningToolWorkTimeString(_atcMagazineInfoManager.MillingBurInformations[_cleaningToolTypeNumber - 1].WorkTime[0]);
            }
        }

        //クリーニングツール寿命の表示を更新する
        protected void UpdateCleaningToolLifeTime()
        {
            if (0 < _cleaningToolTypeNumber)
            {
                // One lifetime value in seconds feeds three strings: total hours, minutes, and the
                // combined hour-minute form.
                int lifeTime = _atcMagazineInfoManager.MillingBurInformations[_cleaningToolTypeNumber - 1].LifeTime;
                CleaningToolLifeTimeH = lifeTime.ToStringSecToTotalHours("D3");
                CleaningToolLifeTimeM = lifeTime.ToStringSecToMinutes("D2");
                CleaningToolLifeTime = ((uint)lifeTime).ToStringSecToHourMinute("D2", "D2", "h", "m");
            }
        }

        //プロパティ クリーニングツール使用時間
        public string CleaningToolWorkTime
        {
            get
            {
                return _cleaningToolWorkTime;
            }
            set
            {
                // Equal values return early, so bindings are not notified again.
                if (_cleaningToolWorkTime == value)
                {
                    return;
                }

                _cleaningToolWorkTime = value;

                //プロパティ変更通知
                RaisePropertyChanged();
            }
        }

        //プロパティ クリーニングツール寿命
        public string CleaningToolLifeTime
        {
            get
            {
                return _cleaningToolLifeTime;
            }
            set
            {
                if (_cleaningToolLifeTime == value)
                {
                    return;
                }
                _cleaningToolLifeTime = value;

                //プロパティ変更通知
                RaisePropertyChanged();
            }
        }

        //プロパティ クリーニングツール寿命(時)
        public string CleaningToolLifeTimeH
        {
            get
            {
                return _strCleaningToolLifeTimeH;
            }
            set
            {
                if (_strCleaningToolLifeTimeH == value)
                {
                    return;
                }
                _strCleaningToolLifeTimeH = value;

                //プロパティ変更通知
                RaisePropertyChanged();
            }
        }

        //プロパティ クリーニングツール寿命(分)
        public string CleaningToolLifeTimeM
        {
            get
            {
                return _strCleaningToolLifeTimeM;
            }
            set
            {
                // Unlike the other string properties, this setter notifies on every assignment,
                // including equal values.
                _strCleaningToolLifeTimeM = value;

                //プロパティ変更通知
                RaisePropertyChanged();
            }
        }
    }
}
