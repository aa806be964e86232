/*
 * Runs the coolant tank and coolant filter maintenance flows for this wet model through modal
 * dialogs whose actions poll the remote controller. The closures write the last read result and
 * step into the methods' locals. This model's controller is cast to `DWX42WiController`, and the
 * dialogs get an extra action that calls that controller's end-operation method. In the filter
 * flow, the first dialog's wait stops as soon as the sequence leaves `NOT_EXECUTING`. After the
 * dialogs close, each method re-reads the result, maps `NOT_COMPLETED` to `CANCELED`, and warns on
 * any non-success. The filter flow also turns a failed or skipped flow check into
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
    public class DWX42WiMachineViewModel : WetModelMillingMachineViewModel
    {
        public DWX42WiMachineViewModel(MillingMachine millingMachine)
            : base(millingMachine)
        {
        }

        /// <summary>
        /// クーラント液交換完了を待つ
        /// </summary>
        protected override MaintenanceResult WaitForCoolantReplacement()
        {
            // `result` is captured by the polling lambda below and overwritten through `out`, so
            // the value it last saw survives the dialog.
            MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;

            // The dialog's view model receives three actions: a polling loop, a call to
            // `EndCoolantReplacementOperation` on the `DWX42WiController`, and a cancel of the
            // current sequence. The dialog decides when each one runs.
            using (VmCoolantReplacement42Wi viewModel = new VmCoolantReplacement42Wi(
                () =>
                {
                    // Polls until any result other than `NOT_COMPLETED` is reported, sleeping
                    // `COMMUNICATION_INTERVAL_FOR_CONTROL_API` between reads. The loop itself has
                    // no timeout.
                    while (true)
                    {
                        ((WetModelRemoteController)_millingMachine.RemoteController).GetLastCoolantReplacementResult(out result);
                        if (result != MaintenanceResult.NOT_COMPLETED)
                        {
                            break;
                        }
                        Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                    }
                },
                () =>
                {
                    ((DWX42WiController)_millingMachine.RemoteController).EndCoolantReplacementOperation();
                },
                () =>
                {
                    // The cancel path only asks the controller to cancel the sequence. The outcome
                    // is read after the dialog closes.
                    _millingMachine.RemoteController.CancelCurrentSequence();
                },        
                _millingMachine))
            {
                CoolantReplacementWindow42Wi dialog = new CoolantReplacementWindow42Wi(viewModel);
                dialog.ShowDialog();
            }
            ((WetModelRemoteController)_millingMachine.RemoteController).GetLastCoolantReplacementResult(out result);

            // The result is read again after the window closes, because the window can close
            // before a final value arrives. `NOT_COMPLETED` is then reported as `CANCELED`.
            if (result == MaintenanceResult.NOT_COMPLETED)
            {
                result = MaintenanceResult.CANCELED;
            }


            // Every non-success result, including the `CANCELED` set just above, shows a warning
            // built from the result's format string and the operation name.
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
        /// Runs filter replacement as the replacement dialog, then an optional confirmation and
        /// flow check, then a progress window that waits for the final result.
        /// </summary>
        protected override MaintenanceResult WaitForCoolantFilterReplacement()
        {
            MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
            CoolantFilterReplacementStep step = CoolantFilterReplacementStep.NOT_EXECUTING;
            // The loop stops at the first step other than `NOT_EXECUTING`, or at any reported
            // result, so the dialog moves on as soon as the sequence has started. `step` keeps the
            // last value read for the branch after the dialog.
            Action startWaitCoolantFilter = () =>
            {
                while (true)
                {
                    ((WetModelRemoteController)_millingMachine.RemoteController).GetCoolantFilterReplacementStep(out step);
                    if (step != CoolantFilterReplacementStep.NOT_EXECUTING)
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
            // Used by the progress window after the visual test starts. It ends at
            // `WAIT_END_COOLANT_VISUAL_TEST`, or earlier if a result arrives, polling every 500
            // ms.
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

            // The final wait ends only when the controller reports a result.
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
            // Shared cancel action for the dialog and both progress windows. It cancels the
            // running sequence on the controller.
            Action finishProgressWin = () =>
            {
                _millingMachine.RemoteController.CancelCurrentSequence();
            };
            // Calls `EndCoolantFilterReplacementOperation` on the `DWX42WiController`. The
            // replacement dialog receives it alongside the start and cancel actions.
            Action finishCoolantVisualTest = () =>
            {
                ((DWX42WiController)_millingMachine.RemoteController).EndCoolantFilterReplacementOperation();
            };


            using (VmCoolantFilterReplacement42Wi viewModel = new VmCoolantFilterReplacement42Wi(
                startWaitCoolantFilter,
                finishCoolantVisualTest,
                finishProgressWin,
                _millingMachine))
            {
                CoolantFilterReplacementWindow42Wi dialog = new CoolantFilterReplacementWindow42Wi(viewModel);
                dialog.ShowDialog();
            }

            var title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantFilterTitle") + " - " + _millingMachine.PrinterName;
            bool visualTestResult = false;
            // The flow check runs only when the last step read before the dialog closed was
            // `WAIT_START_COOLANT_VISUAL_TEST`. On any other step, `visualTestResult` stays false.
            if (step == CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST)
            {
                // ここまでの間にウィンドウを閉じられてしまった場合、前面に戻ってくることがないので、
                // アクティブにしておく。
                App.Current.MainWindow.Activate();

                var messageStart = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmStartCoolantFlowCheck");      // メッセージ文字列
                var retStart = ShowMessageUtility.ShowWarningMessage(Application.Current.MainWindow, title, string.Empty, string.Empty, messageStart,
                    MessageBoxButton.OKCancel);
                // Any answer other than OK cancels the sequence and skips the check.
                if (retStart != MessageBoxResult.OK)
                {
                    _millingMachine.RemoteController.CancelCurrentSequence();
                }
                else
                {
                    ((WetModelRemoteController)_millingMachine.RemoteController).AdvanceToCoolantVisualTestInCoolantFilterReplacement();
                    // Blocks until the machine reaches the end-of-visual-test step or reports a
                    // result. The step read here decides whether the check window appears.
                    using (VmProgressWindow work = new VmProgressWindow(waitCoolantVisualTestFinish, finishProgressWin, StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))     // Maintenance_WorkOn 作業中
                    {
                        work.Title = title;
                        new ProgressWindow(work).ShowDialog();
                    }

                    // If the wait ended on a result instead of the step, no check window appears
                    // and false is confirmed to the machine.
                    if (step == CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST)
                    {
                        using (var vm = new VmCoolantFlowCheckWindow(_millingMachine))
                        {
                            vm.Title = title;
                            // Opens the flow check window through the Livet messenger with the
                            // "coolantFlowCheck" key. Its `IsOK` becomes the answer passed to
                            // `ConfirmCoolantVisualTestInCoolantFilterReplacement`.
                            Messenger.Raise(new Livet.Messaging.TransitionMessage(vm, "coolantFlowCheck"));
                            visualTestResult = vm.IsOK;
                        }
                    }
                    ((WetModelRemoteController)_millingMachine.RemoteController).ConfirmCoolantVisualTestInCoolantFilterReplacement(visualTestResult);
                }
            }

            // Runs on every path, including after a cancel, and returns once a result is reported.
            using (VmProgressWindow work = new VmProgressWindow(waitProgressWinFinish, finishProgressWin, StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))     // Maintenance_WorkOn 作業中
            {
                work.Title = title;
                new ProgressWindow(work).ShowDialog();
            }
            ((WetModelRemoteController)_millingMachine.RemoteController).GetLastCoolantFilterReplacementResult(out result);

            // A result still `NOT_COMPLETED` after the final wait is reported as `CANCELED`.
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
            else if(visualTestResult == false)
            {
                // A successful sequence becomes `COOLANT_FLOW_ABNORMAL` whenever
                // `visualTestResult` is false, whether the check failed or was never shown.
                result = MaintenanceResult.COOLANT_FLOW_ABNORMAL;
                string message = StringTable.Get("MaintenanceTable", "Maintenance_CheckItemForCoolantFlow");
                ShowMessageUtility.ShowWarningMessage(Application.Current.MainWindow, title, string.Empty, string.Empty,
                    message, MessageBoxButton.OK);
            }

            return result;
        }
    }
}
