/*
 * View model for a temperature change correction dialog that drives one DWX53DC machine.
 * Initialize listens for the machine's SimpleStatus changes and re-raises the OK command's
 * CanExecuteChanged, so the OK button follows IsReadyForMaintenance through CanOK. When OK is
 * pressed, OnPreOK copies KeepLog onto the machine and checks readiness again, warning and
 * stopping if the machine is not ready. If it is ready, it records the starting temperatures, sets
 * the correction option and runs the correction, showing an error with the progress text if that
 * fails.
 */
using System.Windows;
using System.Windows.Threading;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;

using VPDWX.Common;
using VPDWX.Utilities;
using VPDWX.Models;

namespace VPDWX.ViewModels
{
    public class TemperatureChangeCorrectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Machine supplied by the constructor; every status check, setting and correction call in
        /// this class goes through it.
        /// </summary>
        private readonly DWX53DC _dwx53DC;

        /// <summary>
        /// メインメニュー等プリンタ選択可能な場合に使用するコンストラクタ
        /// </summary>
        /// <param name="canSelectOptions"></param>
        public TemperatureChangeCorrectionViewModel(bool canSelectOptions, DWX53DC machine)
        {
            this.CanSelectOptions = canSelectOptions;
            this._dwx53DC = machine;
        }

        public void Initialize()
        {
            // Without this listener the OK button would keep its first enabled state, because
            // nothing else here raises CanExecuteChanged; adding it to CompositeDisposable
            // releases it when the view model is disposed.
            this.CompositeDisposable.Add(new PropertyChangedEventListener(this._dwx53DC)
            {
                {()=>this._dwx53DC.SimpleStatus, (sender, e) =>
                    {
                        this.OKCommand.RaiseCanExecuteChanged(); // もし必要ならOK処理無効化
                    }},
            });
        }

        /// <summary>
        /// ウィンドウタイトル
        /// </summary>
        public string Title
        {
            get
            {
                // Evaluated on every read, so the title always shows the machine's current
                // PrinterName.
                return StringTable.Get("TemperatureChangeCorrectionTable", "TemperatureChangeCorrection_Title") + " - " + this._dwx53DC.PrinterName;
            }
        }

        /// <summary>
        /// メインメニュー等プリンタ選択可能な場合にtrue、出荷時調整においてtrue
        /// </summary>
        public bool CanSelectOptions { get; set; }

        /// <summary>
        /// 温度補正結果をログに保存するか
        /// </summary>
        public bool KeepLog { get; set; }

        /// <summary>
        /// OKボタンが押せるか
        /// </summary>
        /// <returns></returns>
        protected override bool CanOK()
        {
            return this._dwx53DC.IsReadyForMaintenance;
        }

        /// <summary>
        /// OKボタンが押されて確定処理前
        /// </summary>
        /// <returns></returns>
        protected override bool OnPreOK()
        {
            // The option is fixed to DETAIL_PROCESS_LOG whatever KeepLog is; KeepLog only sets
            // IsKeepCorrectionLog.
            SimpleAutomaticCorrectionOption_53DC simpleAutomaticCorrectionOption_53DC = SimpleAutomaticCorrectionOption_53DC.DETAIL_PROCESS_LOG;

            // The log flag is written before the readiness check, so the machine keeps it even
            // when the run is abandoned.
            if(this.KeepLog)
            {
                this._dwx53DC.IsKeepCorrectionLog = true;
            }
            else
            {
                this._dwx53DC.IsKeepCorrectionLog = false;
            }

            // The status can change between the button being enabled and the click, so readiness
            // is checked again here.
            if (!this.CanContinueMaintenance())
            {
                //メンテナンスを続行できない場合は中断
                return true;
            }

            // Temperatures are captured before TemperatureChangeCorrection runs, so they describe
            // the state at the start.
            SaveTemperatureBeforeCorrectionStart();

            this._dwx53DC.SimpleAutomaticCorrectionOptionList = simpleAutomaticCorrectionOption_53DC;
            if (!this._dwx53DC.TemperatureChangeCorrection())
            {
                // The progress string is read from the machine so the message shows how far the
                // sequence got.
                string sequenceString = MessageStringBuilder.GetMaintenanceSequenceString(this._dwx53DC); //進行状況を取得
                string message = string.Format(StringTable.Get("MainTable", "Main_SequenceCommunicationFailure"), sequenceString);
                ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, message);
            }
            // Returns true on every path, including a refused start and a failed correction.
            return true;
        }

        /// <summary>
        /// メンテナンスを続行できるか
        /// </summary>
        /// <returns>メンテナンスを続行できる場合true</returns>
        protected bool CanContinueMaintenance()
        {
            if (this._dwx53DC.IsReadyForMaintenance)
            {
                return true;
            }
            //警告メッセージ
            string message;
            // Any not-ready state other than an open cover shows the Main_NotOutput message.
            if (this._dwx53DC.IsSimpleStatusCoverOpen)
            {
                //カバーオープン中
                message = StringTable.Get("MaintenanceTable", "Maintenance_CoverClose");
            }
            else
            {
                //排紙中
                message = StringTable.Get("MainTable", "Main_NotOutput");
            }
            ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, message, MessageBoxButton.OK);
            return false;
        }

        /// <summary>
        /// ゼロクロス位相補正等開始前の温度情報を保存
        /// </summary>
        private void SaveTemperatureBeforeCorrectionStart()
        {
            int baseTemperature = 0;
            int machineTemperature = 0;

            // Both values are out parameters, so the callee must assign them and the zero
            // initializers are always overwritten.
            this._dwx53DC.GetTemperatureAtLastTemperatureChangeCorrection(out baseTemperature);
            this._dwx53DC.GetCurrentMachineEnvironmentTemperature(out machineTemperature);

            this._dwx53DC.BaseTemperatureAtCorrectionStart = baseTemperature;
            this._dwx53DC.MachineTemperatureAtCorrectionStart = machineTemperature;
        }
    }
}
