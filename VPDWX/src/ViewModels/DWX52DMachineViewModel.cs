/*
 * View model for a dry model that fills the status, maintenance, spindle, bur changer and job
 * panels when a machine is selected. It also reacts to operation status changes raised by any
 * machine. The status handler first updates camera status and error state for whichever machine
 * raised the event. On READY or FINISH it also records work time, starts the upload and updates
 * reported properties. Only after that does it return early unless the sender is the machine this
 * view model shows, so the panel refreshes apply to that machine alone.
 */
using System.Windows;
using Livet.Messaging;
using Livet.Messaging.Windows;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.Views;

namespace VPDWX.ViewModels
{
    public class DWX52DMachineViewModel : MillingMachineViewModel
    {
        public const int MillingBurStockerSize = 15;

        public DWX52DMachineViewModel(MillingMachine millingMachine)
            : base(millingMachine)
        {
        }

        /// <summary>
        /// マシン情報の設定
        /// </summary>
        /// <param name="needBeacon"></param>
        public override void InitializeSelectedMachine(bool needBeacon = true)
        {
            // ステータス情報を表示する
            UpdateCurrentPhaseStatus();

            // Statusに表示するメンテナンス文字列を生成する
            this.RaisePropertyChanged("StatusMaintenanceVisibility");
            // Builds the maintenance string shown in the status area, right after the visibility
            // change notification.
            UpdateMaintenanceString();

            // スピンドルの情報を追加する
            UpdateSpindleSpeed();

            // MillingBur Changerを取得する
            UpdateMillingburText();

            // MillingBur Changerの表示データの取得
            _millingBurPanelViewModel.ATCMagazineInfoManager = _millingMachine.ATCMagazineInfoManager;
            // `ATCMagazineInfoManager` is assigned before `Update`, so the bur panel reads the
            // current machine's magazine data.
            _millingBurPanelViewModel.Update();

            // Jobのボタンステータス更新
            UpdateJobStatus();
            JobSkipCommand.RaiseCanExecuteChanged();
            CleaningSupportCommand.RaiseCanExecuteChanged();

            // The beacon is started by default. Callers pass false to skip it.
            if (needBeacon)
            {
                _millingMachine.RemoteController.StartBeacon();
            }

            // 前回のシーケンス結果を表示する。
            ShowMessageUtility.ShowMaintenanceResult(_millingMachine);
        }

        /// <summary>
        /// ControllerStatus属性（OperationStatusプロパティ）に変更があったことをトリガーに呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        protected override async void OnOperationStatusChanged(object sender, System.ComponentModel.PropertyChangedEventArgs eventArgs)
        {
            MillingMachine senderMachine = (MillingMachine)sender;

            // This is an `async void` event handler. The camera update is awaited before the
            // remaining steps run, and exceptions thrown after the await are not returned to
            // whoever raised the event.
            await ChangeStatusForCamera(senderMachine);

            OperationStatus operationStatus = senderMachine.OperationStatus;
            if (OperationStatus.ERROR.Equals(operationStatus))
            {
                senderMachine.SetErrorOccurrenceState(true);
            }
            else
            {
                senderMachine.SetErrorOccurrenceState(false);
            }

            // READY and FINISH both refresh the reported properties. FINISH also adds to total
            // work time and starts the `MachineInfo.xml` upload, which is not awaited, so the
            // handler continues without waiting for it.
            if (OperationStatus.READY.Equals(operationStatus) || OperationStatus.FINISH.Equals(operationStatus))
            {
                if (OperationStatus.FINISH.Equals(operationStatus))
                {
                    // 総作業時間の更新
                    senderMachine.UpdateTotalWorkTime();
                    // 加工終了時にMachineInfo.xmlの内容をファイルサーバへアップロードする
                    senderMachine.UploadMachineInfoFileAsync();
                }
                // DeviceTwinのレポートプロパティを更新
                senderMachine.UpdateDeviceTwinReportedProperties();
            }

            // Everything above runs for any machine whose status changed. The view refreshes below
            // apply only when the sender is the machine this view model shows.
            if (senderMachine != _millingMachine)
            {
                return;
            }

            // ステータス情報を表示する
            UpdateCurrentPhaseStatus();

            // MillingBur Changer情報の反映
            _millingBurPanelViewModel.UpdateMillingBursToolTip();
            // Updates tool numbers and progress indicators together with the tooltips, so the bur
            // panel matches the new status.
            _millingBurPanelViewModel.UpdateStockerToolNumberColors();
            _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfos();

            // JobSkip
            JobSkipCommand.RaiseCanExecuteChanged();

            this.RaisePropertyChanged("StatusMaintenanceVisibility");
        }

        /// <summary>
        /// Called when the application comes to the front. It shows the last maintenance sequence
        /// result again.
        /// </summary>
        public override void ShowOnApplicationActiveFront()
        {
            // 前回のシーケンス結果を表示する。
            ShowMessageUtility.ShowMaintenanceResult(_millingMachine);
        }

        public override int DisplayMillingburStockerSize
        {
            get { return MillingBurStockerSize; }
        }
    }
}
