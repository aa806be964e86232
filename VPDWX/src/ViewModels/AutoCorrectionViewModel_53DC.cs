/*
 * Runs automatic correction on a DWX53DC from a dialog view model. ExecuteCleaningSteps walks the
 * user through two cleaning positions with the dust collector on, giving each position its own
 * step view model and window. Pressing OK builds the correction option flags from the dialog
 * settings, checks readiness, starts correction and reports a communication failure. Pressing
 * Cancel moves the machine back to the view position when it is ready. Both the OK and Cancel
 * hooks return true, so the dialog closes in every case.
 */
using System;
using System.Windows;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.Views;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// ViewModel for AutoCorrection
    /// </summary>
    public class AutoCorrectionViewModel_53DC : VmAutoCorrection
    {
        private readonly DWX53DC _machine;

        /// <summary>
        /// AutoCorrectionViewModel constructor
        /// </summary>
        /// <param name="canSelectOptions"></param>
        /// <param name="dwx53DCMachine"></param>
        public AutoCorrectionViewModel_53DC(
            bool canSelectOptions,
            DWX53DC dwx53DCMachine) : base( canSelectOptions, false, dwx53DCMachine )
        {
            _machine = dwx53DCMachine;
            Title = StringTable.Get("AutoCorrectionTable", "AutoCorrection_Title") + " - " + _machine.PrinterName;
        }

        /// <summary>
        /// Execute cleaning steps for automatic correction
        /// </summary>
        /// <returns>true if cleaning steps has executed properly, false otherwise</returns>
        public bool ExecuteCleaningSteps()
        {
            // The dust collector is turned off at the end only when both steps finish; the step
            // view model's OnPreCancel turns it off when it runs with the machine ready.
            _machine.TurnOnDustCollector();
            // Each step gets a new view model, disposed at the end of its block before the next
            // step starts.
            using (var AutoCorrectionCleaningStepVM = new AutoCorrectionCleaningStepViewModel(_machine))
            {
                // A false result returns here without a further message; MoveToCleaningPosition
                // itself shows a warning or error for any non-SUCCESS result.
                if (AutoCorrectionCleaningStepVM.MoveToCleaningPosition(CleaningPosID.ROTARY_FRONT_SIDE_AND_DUMMY_PIN) == false)
                {
                    return false;
                }
                new AutomaticCorrectionWindow_53DC_Step1(AutoCorrectionCleaningStepVM).ShowDialog();
                // When IsOK is false after the step window closes, the sequence stops with a
                // cancel warning and the second position is never visited.
                if (AutoCorrectionCleaningStepVM.IsOK == false)
                {
                    ShowMaintenanceCanceledMessage();
                    return false;
                }
            }
            using (var AutoCorrectionCleaningStepVM = new AutoCorrectionCleaningStepViewModel(_machine))
            {
                if (AutoCorrectionCleaningStepVM.MoveToCleaningPosition(CleaningPosID.ROTARY_BACK_SIDE_AND_ATC) == false)
                {
                    return false;
                }
                new AutomaticCorrectionWindow_53DC_Step2(AutoCorrectionCleaningStepVM).ShowDialog();
                if (AutoCorrectionCleaningStepVM.IsOK == false)
                {
                    ShowMaintenanceCanceledMessage();
                    return false;
                }
            }
            _machine.TurnOffDustCollector();

            return true;
        }

        /// <summary>
        /// Shows canceled message
        /// </summary>
        private void ShowMaintenanceCanceledMessage()
        {
            var message = StringTable.Get("MaintenanceTable", "Maintenance_Cancel");
            ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, message, MessageBoxButton.OK);
        }

        /// <summary>
        /// Executes when OK button is pushed
        /// </summary>
        /// <returns>Values indicating whether the window can be closed</returns>
        protected override bool OnPreOK()
        {
            //Do AutomaticCorrection
            AutomaticCorrectionOption correctionOption = AutomaticCorrectionOption.NONE;
            // Detailed process logging is always requested; for example, with EnableClearOffset
            // set the flags become DETAIL_PROCESS_LOG | CLEAR_FIRST, otherwise DETAIL_PROCESS_LOG
            // alone.
            correctionOption |= AutomaticCorrectionOption.DETAIL_PROCESS_LOG;
            if (EnableClearOffset == true)
            {
                //Clear offsets first before processing
                correctionOption |= AutomaticCorrectionOption.CLEAR_FIRST;
            }
            // The machine's log-keeping flag mirrors KeepLog on every OK, whether true or false.
            if (KeepLog == true)
            {
                _machine.IsKeepCorrectionLog = true;
            }
            else
            {
                _machine.IsKeepCorrectionLog = false;
            }
            // Only a true EnableLoop writes the flag; a false one leaves IsInfiniteLoop as it was
            // unless the readiness check below fails.
            if (EnableLoop)
            {
                _machine.MaintenanceStatus.IsInfiniteLoop = true;
            }
            // If the machine is not ready, the loop flag is cleared and true is returned, so the
            // dialog closes without starting correction after CanContinueMaintenance has warned
            // the user.
            if (!CanContinueMaintenance())
            {
                _machine.MaintenanceStatus.IsInfiniteLoop = false;
                return true;
            }

            if (!_machine.AutomaticCorrection(correctionOption))
            {
                // The current maintenance sequence text is inserted into the communication-failure
                // template; the dialog still closes afterwards.
                string message = MessageStringBuilder.GetMaintenanceSequenceString(_machine);
                message = string.Format(StringTable.Get("MainTable", "Main_SequenceCommunicationFailure"), message);

                ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, message);
            }
            //転写メガネ用処理（自動補正終了後、手動補正もしくは自動補正が適用されているか確認する）
            _machine.UpdateIsManualCorrectionApplied();
            return true;
        }

        /// <summary>
        /// Check the machine state before start automatic correction process.
        /// </summary>
        /// <returns> If the machine is ready to work, then return true. Otherwise, return false. </returns>
        protected bool CanContinueMaintenance()
        {
            if (_machine.IsReadyForMaintenance == true)
            {
                return true;
            }

            string message;
            // An open cover gets its own close-the-cover message; any other not-ready state gets
            // the generic one.
            if (_machine.IsSimpleStatusCoverOpen == true)
            {
                message = StringTable.Get("MaintenanceTable", "Maintenance_CoverClose");
            }
            else
            {
                message = StringTable.Get("MainTable", "Main_NotOutput");
            }
            ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, message, MessageBoxButton.OK);
            return false;
        }

        /// <summary>
        /// Executes when CANCEL button is pushed
        /// </summary>
        /// <returns>Values indicating whether the window can be closed</returns>
        protected override bool OnPreCancel()
        {
            // Unlike the cleaning step's cancel, this one only returns the machine to the view
            // position and does not touch the dust collector.
            if (!_machine.IsReadyForMaintenance) return true;
            using (var vmProgress = new VmProgressWindow(() =>
            {
                System.Threading.Tasks.Task.Run(async () =>
                  {
                      await _machine.ExecuteMoveToViewPositionProcessAsync();
                  }).Wait();
            },
            null,
            StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))
            {
                vmProgress.Title = Title;
                new ProgressWindow(vmProgress).ShowDialog();
            }
            return true;
        }
    }
}
