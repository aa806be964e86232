/*
 * Drives one cleaning step of automatic correction on a DWX53DC. MoveToCleaningPosition runs the
 * move behind a modal progress window and reports the outcome, and Initialize ties the OK button's
 * enabled state to the machine's SimpleStatus. The caller invokes MoveToCleaningPosition before
 * showing the step window, and the OK and Cancel hooks then decide whether that window may close.
 * Cancelling while the machine is ready also returns it to the view position and stops the dust
 * collector.
 */
using Livet.EventListeners;
using System;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class AutoCorrectionCleaningStepViewModel : ViewModelBase
    {
        private readonly DWX53DC _machine;
        private string _title = "";

        public AutoCorrectionCleaningStepViewModel(DWX53DC millingMachine)
        {
            _machine = millingMachine;// _dWX53DC Instance
            Title = StringTable.Get("AutoCorrectionTable", "AutoCorrection_Title") + " - " + _machine.PrinterName;
        }

        /// <summary>
        /// Title property
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Returns true only when the move call itself returned true and the machine then reports
        /// SUCCESS as its last cleaning-position result; every other last result also shows a
        /// message before returning.
        /// </summary>
        public bool MoveToCleaningPosition(CleaningPosID position)
        {
            bool moveToCleaningPositionResult = false;

            using (var vmProgress = new VmProgressWindow(() =>
            {
                // The progress window's action blocks on Wait, so the dialog stays up until both
                // the move and the busy polling below have finished.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    moveToCleaningPositionResult = await _machine.ExecuteMoveToCleaningPositionProcessAsync(position);
                    // Wait the end of MoveToCleaningPosition Procees
                    do
                    {
                        await System.Threading.Tasks.Task.Delay(500);
                    } while (_machine.SimpleStatus == SimpleStatus.BUSY);
                    moveToCleaningPositionResult = moveToCleaningPositionResult && _machine.LastMoveToCleaningPositionResult == MaintenanceResult.SUCCESS;
                }).Wait();
            },
            null,
            StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))
            {
                vmProgress.Title = Title;
                new Views.ProgressWindow(vmProgress).ShowDialog();
            }

            // The branches test the machine's last result rather than the local flag; CANCELED or
            // ABORTED get a warning, and any other non-SUCCESS result gets an error.
            if (_machine.LastMoveToCleaningPositionResult == MaintenanceResult.SUCCESS)
            {
                return moveToCleaningPositionResult;
            }
            else if (_machine.LastMoveToCleaningPositionResult == MaintenanceResult.CANCELED ||
                     _machine.LastMoveToCleaningPositionResult == MaintenanceResult.ABORTED)
            {
                var message = StringTable.Get("MaintenanceTable", "Maintenance_Cancel");
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, message, System.Windows.MessageBoxButton.OK);
                return moveToCleaningPositionResult;
            }
            else
            {
                var message = StringTable.Get("MaintenanceTable", "Maintenance_Failure");
                ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, message);
                return moveToCleaningPositionResult;
            }
        }

        public void Initialize()
        {
            // Re-evaluates OK's CanExecute on every SimpleStatus change, because CanOK depends on
            // machine readiness; the listener is kept in CompositeDisposable with the view model's
            // other disposables.
            CompositeDisposable.Add(new PropertyChangedEventListener(_machine)
            {
                { () => _machine.SimpleStatus, (s, e) => OKCommand.RaiseCanExecuteChanged() },
            });
        }

        protected override bool CanOK()
        {
            return _machine.IsReadyForMaintenance;
        }
        
        protected override bool OnPreCancel()
        {
            // When the machine is not ready, the window closes without moving the machine or
            // touching the dust collector.
            if (!_machine.IsReadyForMaintenance) return true;
            using ( var vmProgress = new VmProgressWindow(() =>
            {
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await _machine.ExecuteMoveToViewPositionProcessAsync();
                    _machine.TurnOffDustCollector();
                }).Wait();
            },
            null,
            StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))
            {
                vmProgress.Title = Title;
                new Views.ProgressWindow(vmProgress).ShowDialog();
            }
            return true;
        }
    }
}
