/*
 * Runs the DWX53DC emergency tool release and keeps a dialog's message and buttons in step with
 * it. The constructor starts the release, and Initialize listens for changes to the machine's
 * release step and last result; each change rewrites MessageForNextStep. Once a non-UNKNOWN result
 * arrives, or the process reports it did not finish, Cancel is hidden and OK is shown. Cancel asks
 * the machine to stop but keeps the window open, so the user closes it with OK once the buttons
 * have been swapped.
 */
using Livet.EventListeners;
using System;
using System.Threading.Tasks;
using System.Linq.Expressions;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;
using System.ComponentModel;
using System.Windows;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// ViewModel for Emergency tool release 
    /// </summary>
    public class EmergencyToolReleaseViewModel: ViewModelBase
    {
        private readonly DWX53DC _machine;
        private string _title = "";
        private string _messageForNextStep;
        /// <summary>
        /// OK stays hidden until an outcome is known; the cancel button's field starts at
        /// default(Visibility), which is Visible.
        /// </summary>
        private Visibility _okButtonVisibility = Visibility.Hidden;
        private Visibility _cancelButtonVisibility;

        public EmergencyToolReleaseViewModel(DWX53DC millingMachine)
        {
            _machine = millingMachine;// _dWX53DC Instance
            Title = StringTable.Get("MaintenanceTable", "Maintenance_EmergencyToolReleaseTitle") + " - " + _machine.PrinterName;
            MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_WorkOn");
            // The returned task is not awaited, so the constructor returns while the release runs;
            // the outcome then arrives through the result handler or the check inside
            // EmergencyToolRelease.
            EmergencyToolRelease();
        }

        public void Initialize()
        {
            // Both listeners are kept in CompositeDisposable with the view model's other
            // disposables.
            CompositeDisposable.Add(new PropertyChangedEventListener(_machine)
            {
                { () => _machine.EmergencyToolReleaseStep, OnEmergencyToolReleaseStepChanged },
                { () => _machine.LastEmergencyToolReleaseResult, OnLastEmergencyToolReleaseResultChanged }
            });
            // The listeners fire only on later changes, so the message for the current step is
            // shown once here.
            DisplayMessageForNextStep(_machine.EmergencyToolReleaseStep);
        }

        /// <summary>
        /// Executes when EmergencyToolReleaseStep is changed
        /// </summary>
        /// <param name="sender">EmergencyToolReleaseStep</param>
        /// <param name="eventArgs">sender argment</param>
        private void OnEmergencyToolReleaseStepChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as DWX53DC;
            // Notifications whose sender is not a DWX53DC are ignored.
            if (machine == null) return;
            DisplayMessageForNextStep(machine.EmergencyToolReleaseStep);
        }

        /// <summary>
        /// Executes when LastEmergencyToolReleaseResultis changed
        /// </summary>
        /// <param name="sender">LastEmergencyToolReleaseResult</param>
        /// <param name="eventArgs">sender argment</param>
        private void OnLastEmergencyToolReleaseResultChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var machine = sender as DWX53DC;
            if (machine == null) return;
            var maintenanceResult = machine.LastEmergencyToolReleaseResult;
            // UNKNOWN is skipped before logging, so only a settled result is written to the
            // maintenance log and changes the dialog.
            if (maintenanceResult == MaintenanceResult.UNKNOWN) return;
            _machine.OutputMaintenanceLog(MaintenanceId.EMERGENCY_TOOL_RELEASE, maintenanceResult, string.Empty, string.Empty, string.Empty);
            // Every outcome ends the same way for the buttons, with Cancel hidden and OK shown;
            // only the message differs.
            if (maintenanceResult == MaintenanceResult.SUCCESS)
            {
                MessageForNextStep = $"{StringTable.Get("MaintenanceTable", "Maintenance_Emergency_Tool_Release")}\n{StringTable.Get("MaintenanceTable", "Maintenance_EmergencyToolReleaseComplete")}";
                CancelButtonVisibility = Visibility.Hidden;
                OKButtonVisibility = Visibility.Visible;
            }
            else if (maintenanceResult == MaintenanceResult.CANCELED || maintenanceResult == MaintenanceResult.ABORTED)
            {
                MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_Cancel");
                CancelButtonVisibility = Visibility.Hidden;
                OKButtonVisibility = Visibility.Visible;
            }
            else
            {
                // The enum name is shown with underscores turned into spaces, so a value named A_B
                // appears as A B above the failure text.
                var maintenanceResultString = maintenanceResult.ToString().Replace("_", " ");
                MessageForNextStep = $"{maintenanceResultString}\n{StringTable.Get("MaintenanceTable", "Maintenance_Failure")}";
                CancelButtonVisibility = Visibility.Hidden;
                OKButtonVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Starts Emergency tool release
        /// </summary>
        private async Task EmergencyToolRelease()
        {
            var isMaintenanceFinished = await _machine.ExecuteEmergencyToolReleaseProcessAsync();
            // A false return shows the failure text and swaps the buttons without writing a log
            // entry; on a true return the outcome is left to the result listener.
            if (!isMaintenanceFinished)
            {
                MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_Failure");
                CancelButtonVisibility = Visibility.Hidden;
                OKButtonVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Displays the message for next step for the specified current step
        /// </summary>
        /// <param name="currentStep">Current maintenance step</param>
        private void DisplayMessageForNextStep(EmergencyToolReleaseStep currentStep)
        {
            // Each waiting step shows two instruction lines and MOVING shows the work-in-progress
            // text; any other step leaves the current message as it is.
            switch (currentStep)
            {
                case EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE:
                    MessageForNextStep = $"{StringTable.Get("MaintenanceTable", "Maintenance_CloseOpenedCover")}\n{StringTable.Get("MaintenanceTable", "Maintenance_Emergency_Tool_Release_Up_Spindle")}";
                    break;
                case EmergencyToolReleaseStep.WAIT_FOR_COVER_OPEN:
                    MessageForNextStep = $"{StringTable.Get("MaintenanceTable", "Maintenance_OpenMillingAreaCover")}\n{StringTable.Get("MaintenanceTable", "Maintenance_OpenToolStockerCover")}";
                    break;
                case EmergencyToolReleaseStep.MOVING:
                    MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_WorkOn");
                    break;
                default:
                    break;
            }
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
        /// MessageForNextStep property
        /// </summary>
        public string MessageForNextStep
        {
            get
            {
                return _messageForNextStep;
            }
            set
            {
                // Equal values are skipped so no redundant change notification is raised; the two
                // visibility setters follow the same rule.
                if (_messageForNextStep == value) return;
                _messageForNextStep = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Visibility of OK button property
        /// </summary>
        public Visibility OKButtonVisibility
        {
            get
            {
                return _okButtonVisibility;
            }
            set
            {
                if (_okButtonVisibility == value) return;
                _okButtonVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Visibility of Cancel button property
        /// </summary>
        public Visibility CancelButtonVisibility
        {
            get
            {
                return _cancelButtonVisibility;
            }
            set
            {
                if (_cancelButtonVisibility == value) return;
                _cancelButtonVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Cancel EmergencyToolRelease
        /// </summary>
        protected override bool OnPreCancel()
        {
            // Returning false keeps the window open while the machine cancels; the result handler
            // later shows OK so the dialog can be closed.
            _machine.CancelMaintenance();
            MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_OperationCanceling");
            return false;
        }
    }
}
