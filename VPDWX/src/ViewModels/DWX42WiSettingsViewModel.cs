/*
 * Runs the automatic correction flow for the DWX-42Wi settings screen. Modifier keys held when the
 * flow starts choose two hidden options, and a confirmation dialog collects the user's choices.
 * Those choices become AutomaticCorrectionOption flags and machine flags. The code then checks
 * again that maintenance can begin, starts the correction on the machine, and closes the settings
 * window only when the start succeeds.
 */
using System;
using System.Windows;
using System.Windows.Input;
using VPDWX.Models;
using VPDWX.Utilities;
using Livet.Messaging;

namespace VPDWX.ViewModels
{
    //DWX-42Wi 設定画面用ViewModel
    public class DWX42WiSettingsViewModel : WetModelSettingsViewModel
    {
        /// <summary>
        /// Passes the machine straight to the wet-model base; this class keeps no state of its own.
        /// </summary>
        public DWX42WiSettingsViewModel(MillingMachine machine) : base(machine)
        {
        }

        //入力コントロールとのイベント通知を初期化する
        public override void InitializeEventListener()
        {
            // Only delegates to the base; the override adds no listeners.
            base.InitializeEventListener();
        }

        //自動補正の実施
        //メソッドの細分化による静的解析結果への影響無しのためチェック済みとする
        protected override void AutoCorrection()
        {
            // Starts from NONE so each later OR adds only the options the user picked.
            AutomaticCorrectionOption option = AutomaticCorrectionOption.NONE;

            bool bIsClearPinHolding = false;
            bool bEnableCleaningSupport = false;
            
            // Both Ctrl keys must be held together to set pin-holding clearing. Because of the
            // else-if, Alt on either side sets cleaning support only when that Ctrl pair is not
            // held. For example, Left Ctrl + Right Ctrl + Alt gives only bIsClearPinHolding =
            // true.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.RightCtrl))
            {
                bIsClearPinHolding = true;
            }
            else if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                bEnableCleaningSupport = true;
            }

            //自動補正開始確認
            using (VmAutoCorrection vm = new VmAutoCorrection(bIsClearPinHolding, bEnableCleaningSupport, _machine))
            {
                Messenger.Raise(new TransitionMessage(vm, "autoCorrectionForDWX42W"));

                // If the dialog was not confirmed, nothing is sent and no machine flag is changed.
                if (!vm.IsOK)
                {
                    return;
                }
                
                // Detailed process logging is added on every confirmed run, whatever else was
                // chosen.
                option |= AutomaticCorrectionOption.DETAIL_PROCESS_LOG;


                if (vm.EnableClearOffset)
                {
                    option |= AutomaticCorrectionOption.CLEAR_FIRST;
                }

                //補正ログ保存設定の設定
                if (vm.KeepLog)
                {
                    // The keep-log setting is written on both branches, so it always mirrors the
                    // latest dialog answer.
                    _machine.IsKeepCorrectionLog = true;
                }
                else
                {
                    _machine.IsKeepCorrectionLog = false;
                }

                //ダミーピン放置設定
                if (vm.EnableDummyPin)
                {
                    option |= AutomaticCorrectionOption.WITH_DUMMY_PIN;
                }

                //エンドレスループ設定
                if (vm.EnableLoop)
                {
                    // The loop flag is only set here; the branch below clears it again if
                    // maintenance cannot begin.
                    _machine.MaintenanceStatus.IsInfiniteLoop = true;
                }
            }

            //タイトル文字列の作成
            string strTitle = string.Format("{0} - {1}", StringTable.Get("AutoCorrectionTable", "AutoCorrection_Title"), _machine.PrinterName);

            //メンテナンス開始可能判定追加
            if (!CanBeginMaintenance)
            {
                ShowUnableToContinueMaintenanceWarning(strTitle);
                // The endless-loop request is withdrawn because the correction will not run.
                _machine.MaintenanceStatus.IsInfiniteLoop = false;
                return;
            }

            // On a failed start, the warning names the current maintenance sequence, and the
            // window stays open.
            if (!_machine.AutomaticCorrection(option))
            {
                string sequenceName = MessageStringBuilder.GetMaintenanceSequenceString(_machine);
                string sequenceErrorMsg = String.Format(StringTable.Get("MainTable", "Main_SequenceCommunicationFailure"), sequenceName);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), strTitle, string.Empty, string.Empty, sequenceErrorMsg, MessageBoxButton.OK);
                return;
            }

            //ウィンドウを閉じる
            CancelCommand.Execute();
        }
    }
}
