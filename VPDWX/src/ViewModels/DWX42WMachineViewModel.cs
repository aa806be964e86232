/*
 * Runs the two coolant maintenance flows for this wet-milling model. Each flow opens modal dialogs
 * whose background actions poll the machine's remote controller until it reports a result. After
 * the dialogs close, the method reads the final result once more and warns the user on anything
 * but success. The lambdas write into the method's locals `result` and `step` through closures, so
 * the last values they saw are still available after `ShowDialog` returns. The cancel lambdas call
 * `CancelCurrentSequence`. The filter flow can add a coolant flow check between its first dialog
 * and the final progress window, and it turns a failed or skipped check into
 * `COOLANT_FLOW_ABNORMAL`.
 */
using System;
using System.Threading;
using VPDWX.Common;
using VPDWX.Models;
using System.Windows;
using VPDWX.Views;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class DWX42WMachineViewModel : WetModelMillingMachineViewModel
    {
        public DWX42WMachineViewModel(MillingMachine millingMachine)
            : base(millingMachine)
        {
        }

        /// <summary>
        /// クーラント液交換完了を待つ
        /// </summary>
        protected override MaintenanceResult WaitForCoolantReplacement()
        {
            // `result` is shared between this method and the polling lambda, which overwrites it
            // through `out`.
            MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;

            Action waitPossibleOpeCoolantTank = () =>
            {
                // Polls until the controller reports anything other than `NOT_COMPLETED`, sleeping
                // `COMMUNICATION_INTERVAL_FOR_CONTROL_API` between reads. The loop has no timeout
                // of its own and exits only on a reported result.
                while (true)
                {
                    ((WetModelRemoteController)_millingMachine.RemoteController).GetLastCoolantReplacementResult(out result);
                    if (result != MaintenanceResult.NOT_COMPLETED)
                    {
                        break;
                    }
                    Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                }
            };
            // Given to the dialog as its cancel path. It asks the controller to cancel the running
            // sequence and leaves `result` alone.
            Action finishProgressWin = () =>
            {
                _millingMachine.RemoteController.CancelCurrentSequence();
            };
            // `ShowDialog` blocks this method until the window closes, and the using block then
            // disposes the dialog's view model.
            using (VmCoolantReplacement viewModel = new VmCoolantReplacement(
                waitPossibleOpeCoolantTank,
                finishProgressWin,
                _millingMachine))
            {
                CoolantReplacementWindow dialog = new CoolantReplacementWindow(viewModel);
                dialog.ShowDialog();
            }
            ((WetModelRemoteController)_millingMachine.RemoteController).GetLastCoolantReplacementResult(out result);

            // The result is read again after the window closes, because the window can close
            // before the polling loop sees a final value. A result that is still `NOT_COMPLETED`
            // is reported as `CANCELED`.
            if (result == MaintenanceResult.NOT_COMPLETED)
            {
                result = MaintenanceResult.CANCELED;
            }


            // Any outcome other than `SUCCESS`, including the `CANCELED` set just above, shows a
            // warning. Its text is the result's format string filled with the operation name.
            if (result != MaintenanceResult.SUCCESS)
            {
                string title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantTankTitle") + " - " + _millingMachine.PrinterName;
                string message = string.Format(result.MaintenanceResultFormat(), StringTable.Get("MainTable", "Main_Seq_Operation"));
                ShowMessageUtility.ShowWarningMessage(Application.Current.MainWindow, title, string.Empty, string.Empty,
                    message, MessageBoxButton.OK);
            }

            return result;
        }

        /// <summary>
        /// Runs filter replacement as a chain of modal steps: the replacement dialog, then a
        /// confirmation and flow check only if the machine is waiting to start the coolant visual
        /// test, then a progress window that waits for the final result.
        /// </summary>
        protected override MaintenanceResult WaitForCoolantFilterReplacement()
        {
            MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
            // `step` holds the last replacement step read by any of the lambdas. The branch after
            // the first dialog depends on it, so the lambdas must write it through this captured
            // local.
            CoolantFilterReplacementStep step = CoolantFilterReplacementStep.NOT_EXECUTING;
            Action startWaitCoolantTank = () =>
            {
                while (true)
                {
                    ((WetModelRemoteController)_millingMachine.RemoteController).GetCoolantFilterReplacementStep(out step);
                    // Keeps waiting while the machine is idle or waiting for the tank to be
                    // detached or attached. Any other step, such as
                    // `WAIT_START_COOLANT_VISUAL_TEST`, ends the loop. A reported result also ends
                    // it, which covers a sequence that finishes or fails before reaching a new
                    // step.
                    if (!(step == CoolantFilterReplacementStep.WAIT_TANK_DETACH || step == CoolantFilterReplacementStep.WAIT_TANK_ATTACH || step == CoolantFilterReplacementStep.NOT_EXECUTING))
                    {
                        break;
                    }
                    ((WetModelRemoteController)_millingMachine.RemoteController).GetLastCoolantFilterReplacementResult(out result);
                    if (result != MaintenanceResult.NOT_COMPLETED)
                    {
                        break;
                    }
                    Thread.Sleep(500);
                }
            };
            // Used by the progress window after the visual test starts. It ends when the machine
            // reaches `WAIT_END_COOLANT_VISUAL_TEST`, or earlier if a result arrives.
            Action waitCoolantVisualTestFinish = () =>
            {
                while (true)
                {
                    ((WetModelRemoteController)_millingMachine.RemoteController).GetCoolantFilterReplacementStep(out step);
                    if (step == CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST)
                    {
                        break;
                    }
                    ((WetModelRemoteController)_millingMachine.RemoteController).GetLastCoolantFilterReplacementResult(out result);
                    if (result != MaintenanceResult.NOT_COMPLETED)
                    {
                        break;
                    }
                    Thread.Sleep(500);
                }
            };

            // The final wait ends only when a result is reported, with 500 ms between reads.
            Action waitProgressWinFinish = () =>
            {
                while (true)
                {
                    ((WetModelRemoteController)_millingMachine.RemoteController).GetLastCoolantFilterReplacementResult(out result);
                    if (result != MaintenanceResult.NOT_COMPLETED)
                    {
                        break;
                    }
                    Thread.Sleep(500);
                }
            };
            Action finishProgressWin = () =>
            {
                _millingMachine.RemoteController.CancelCurrentSequence();
            };

            using (VmCoolantFilterReplacement viewModel = new VmCoolantFilterReplacement(
                startWaitCoolantTank,
                finishProgressWin,
                _millingMachine))
            {
                CoolantFilterReplacementWindow dialog = new CoolantFilterReplacementWindow(viewModel);
                dialog.ShowDialog();
            }

            var title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantFilterTitle") + " - " + _millingMachine.PrinterName;
            bool visualTestResult = false;
            // The flow check happens only when the first dialog's loop last saw
            // `WAIT_START_COOLANT_VISUAL_TEST`. Otherwise `visualTestResult` stays false and the
            // method goes straight to the final wait.
            if (step == CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST)
            {
                // ここまでの間にウィンドウを閉じられてしまった場合、前面に戻ってくることがないので、
                // アクティブにしておく。
                App.Current.MainWindow.Activate();

                var messageStart = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmStartCoolantFlowCheck");      // メッセージ文字列
                var retStart = ShowMessageUtility.ShowWarningMessage(Application.Current.MainWindow, title, string.Empty, string.Empty, messageStart,
                    MessageBoxButton.OKCancel);
                // Any answer other than OK cancels the running sequence and skips the flow check,
                // so `visualTestResult` stays false.
                if (retStart != MessageBoxResult.OK)
                {
                    _millingMachine.RemoteController.CancelCurrentSequence();
                }
                else
                {
                    ((WetModelRemoteController)_millingMachine.RemoteController).AdvanceToCoolantVisualTestInCoolantFilterReplacement();
                    // Blocks on a progress window until the machine reaches the end-of-visual-test
                    // step or reports a result. The step that loop last read decides whether the
                    // check window appears.
                    using (VmProgressWindow work = new VmProgressWindow(waitCoolantVisualTestFinish, finishProgressWin, StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))     // Maintenance_WorkOn 作業中
                    {
                        work.Title = title;
                        new ProgressWindow(work).ShowDialog();
                    }

                    // If the progress window ended on a result instead of the step, the check
                    // window is skipped and false is confirmed to the machine.
                    if (step == CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST)
                    {
                        using (var vm = new VmCoolantFlowCheckWindow(_millingMachine))
                        {
                            vm.Title = title;
                            // Opens the flow check window through the Livet messenger under the
                            // "coolantFlowCheck" key. Its `IsOK` is read right after `Raise`
                            // returns and becomes the answer sent to the machine.
                            Messenger.Raise(new Livet.Messaging.TransitionMessage(vm, "coolantFlowCheck"));
                            visualTestResult = vm.IsOK;
                        }
                    }
                    ((WetModelRemoteController)_millingMachine.RemoteController).ConfirmCoolantVisualTestInCoolantFilterReplacement(visualTestResult);
                }
            }

            // This final wait runs on every path, including after a cancel, and ends only when the
            // machine reports a result.
            using (VmProgressWindow work = new VmProgressWindow(waitProgressWinFinish, finishProgressWin, StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))     // Maintenance_WorkOn 作業中
            {
                work.Title = title;
                new ProgressWindow(work).ShowDialog();
            }
            ((WetModelRemoteController)_millingMachine.RemoteController).GetLastCoolantFilterReplacementResult(out result);

            // As in the tank flow, a result still `NOT_COMPLETED` here is treated as `CANCELED`.
            if (result == MaintenanceResult.NOT_COMPLETED)
            {
                result = MaintenanceResult.CANCELED;
            }

            if (result != MaintenanceResult.SUCCESS)
            {
                var message = string.Format(result.MaintenanceResultFormat(), StringTable.Get("MainTable", "Main_Seq_Operation"));
                ShowMessageUtility.ShowWarningMessage(Application.Current.MainWindow, title, string.Empty, string.Empty,
                    message, MessageBoxButton.OK);
            }
            else if (visualTestResult == false)
            {
                // A successful sequence is still reported as `COOLANT_FLOW_ABNORMAL` when
                // `visualTestResult` is false. That covers a failed check and also a check that
                // never ran, for example when the first dialog ended on a step other than
                // `WAIT_START_COOLANT_VISUAL_TEST`.
                result = MaintenanceResult.COOLANT_FLOW_ABNORMAL;
                string message = StringTable.Get("MaintenanceTable", "Maintenance_CheckItemForCoolantFlow");
                ShowMessageUtility.ShowWarningMessage(Application.Current.MainWindow, title, string.Empty, string.Empty,
                    message, MessageBoxButton.OK);
            }

            return result;
        }
    }
}
