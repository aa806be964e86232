/*
 * Settings view model for a DWX52D dry model. It adds a cleaning disc adapter switch to the base
 * settings. The adapter state is read from the DWX52DController remote controller at startup and
 * written through the DWX52D machine when the command runs. CanEnableCleaningDiscAdapter mirrors
 * CanChangeMachineSetting and is refreshed at startup and on every operation status change.
 * Auto-correction follows the same dialog-then-run flow as the other models.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Livet.Commands;
using Livet.Messaging;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class DWX52DSettingsViewModel : DryModelSettingsViewModel
    {
        private ViewModelCommand _setCleaningDiscAdapterCommand;

        /// <summary>
        /// Mirrors CanChangeMachineSetting so the adapter setting can be exposed as a plain
        /// notifying property.
        /// </summary>
        private bool _bCanEnableCleaningDiscAdapter;

        /// <summary>
        /// Defaults to true until a successful read from the controller replaces it.
        /// </summary>
        private bool _bEnableCleaningDiscAdapter = true;

        public DWX52DSettingsViewModel(MillingMachine machine) : base(machine)
        {
        }

        public override void InitializeEventListener()
        {
            base.InitializeEventListener();
            // The base setup runs first, so the machine-side settings it relies on are in place
            // before the adapter state is read.
            this.UpdateCanEnableCleaningDiscAdapter();
            this.UpdateEnableCleaningDiscAdapter();
        }

        protected override void OnOperationStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (sender != this._machine)
            {
                return;
            }
            // The adapter's availability is refreshed here along with the commands' CanExecute
            // state.
            base.UpdateEnableOverride();
            this.UpdateCanEnableCleaningDiscAdapter();
            this.EditNicknameCommand.RaiseCanExecuteChanged();
            this.SetPortIDCommand.RaiseCanExecuteChanged();
            this.SetIPCommand.RaiseCanExecuteChanged();
            this.SetLANCommand.RaiseCanExecuteChanged();
            this.EmergencyToolReleaseCommand.RaiseCanExecuteChanged();
            this.ResetSpindleWorkTimeCommand.RaiseCanExecuteChanged();
            this.ResetCleaningToolWorkTimeCommand.RaiseCanExecuteChanged();
            this.UpdateCleaningToolWorkTime();
            this.UpdateCleaningToolLifeTime();
            this.SetNCCodeCalculationTypeCommand.RaiseCanExecuteChanged();
            this.RaisePropertyChanged(NCCodeCalculationTypeString);
        }

        public ViewModelCommand SetCleaningDiscAdapterCommand
        {
            get
            {
                if (this._setCleaningDiscAdapterCommand == null)
                {
                    // The command has no CanExecute predicate, so it is always executable;
                    // CanEnableCleaningDiscAdapter is a separate property.
                    this._setCleaningDiscAdapterCommand = new ViewModelCommand(this.SetCleaningDiscAdapter);
                }
                return this._setCleaningDiscAdapterCommand;
            }
        }

        private void SetCleaningDiscAdapter()
        {
            // Sends the value already bound to the check box; a rejection flips the property back
            // so the view matches the machine.
            if (!(this._machine as DWX52D).SetEnableCleaningDiscAdapter(IsEnableCleaningDiscAdapter))
            {
                ShowMessageUtility.ShowWarningMessage(StringTable.Get("SettingsTable", "Settings_ChangeFailure"), this._machine.PrinterName, ShowMessageUtility.GetActiveWindow());
                this.IsEnableCleaningDiscAdapter = !this.IsEnableCleaningDiscAdapter;
            }
        }

        private void UpdateEnableCleaningDiscAdapter()
        {
            // The remote controller is cast directly to DWX52DController. On a failed read, the
            // field keeps its previous value.
            if (((DWX52DController)this._machine.RemoteController).GetEnableCleaningDiscAdapter(out bool bEnableCleaningDiscAdapter))
            {
                // The field is written directly and the notification raised unconditionally, so
                // bindings refresh even when the value is unchanged.
                this._bEnableCleaningDiscAdapter = bEnableCleaningDiscAdapter;
                this.RaisePropertyChanged("IsEnableCleaningDiscAdapter");
            }
        }

        private void UpdateCanEnableCleaningDiscAdapter()
        {
            // The private setter raises a notification only when availability actually changes.
            this.CanEnableCleaningDiscAdapter = this.CanChangeMachineSetting;
        }

        protected override void AutoCorrection()
        {
            AutomaticCorrectionOption value = AutomaticCorrectionOption.NONE;
            bool dryMode = false;
            bool wetMode = false;

            // Only holding both Ctrl keys selects dryMode; wetMode is never set for this model.
            if (Keyboard.IsKeyDown(Key.LeftCtrl)
                && Keyboard.IsKeyDown(Key.RightCtrl))
            {
                dryMode = true;
            }

            string text;
            using (VmAutoCorrection vmAutoCorrection = new VmAutoCorrection(dryMode, wetMode, this._machine))
            {
                // The transition key "autoCorrectionForDWX52D" selects this model's dialog.
                this.Messenger.Raise(new TransitionMessage(vmAutoCorrection, "autoCorrectionForDWX52D"));
                if (!vmAutoCorrection.IsOK)
                {
                    return;
                }
                value |= AutomaticCorrectionOption.DETAIL_PROCESS_LOG;
                if (vmAutoCorrection.EnableClearOffset)
                {
                    value |= AutomaticCorrectionOption.CLEAR_FIRST;
                }
                if (vmAutoCorrection.KeepLog)
                {
                    this._machine.IsKeepCorrectionLog = true;
                }
                else
                {
                    this._machine.IsKeepCorrectionLog = false;
                }
                if (vmAutoCorrection.EnableLoop)
                {
                    this._machine.MaintenanceStatus.IsInfiniteLoop = true;
                }
            }
            text = StringTable.Get("AutoCorrectionTable", "AutoCorrection_Title") + " - " + this._machine.PrinterName;
            // If maintenance cannot begin, a warning is shown and the loop flag is cleared, so it
            // does not stay set.
            if (!this.CanBeginMaintenance)
            {
                base.ShowUnableToContinueMaintenanceWarning(text);
                this._machine.MaintenanceStatus.IsInfiniteLoop = false;
                return;
            }
            if (!this._machine.AutomaticCorrection(value))
            {
                string maintenanceSequenceString = MessageStringBuilder.GetMaintenanceSequenceString(this._machine);
                // A false result from AutomaticCorrection shows the USB-communication failure
                // text; success runs CancelCommand.
                string message = string.Format(StringTable.Get("MainTable", "Main_SequenceUSBCommFailure"), maintenanceSequenceString);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), text, string.Empty, string.Empty, message, MessageBoxButton.OK);
            }
            else
            {
                this.CancelCommand.Execute();
            }
        }

        public bool IsEnableCleaningDiscAdapter
        {
            get
            {
                return this._bEnableCleaningDiscAdapter;
            }
            set
            {
                if (this._bEnableCleaningDiscAdapter == value)
                {
                    return;
                }
                this._bEnableCleaningDiscAdapter = value;
                this.RaisePropertyChanged("IsEnableCleaningDiscAdapter");
            }
        }

        public bool CanEnableCleaningDiscAdapter
        {
            get
            {
                return this._bCanEnableCleaningDiscAdapter;
            }
            private set
            {
                if (this._bCanEnableCleaningDiscAdapter == value)
                {
                    return;
                }
                this._bCanEnableCleaningDiscAdapter = value;
                this.RaisePropertyChanged("CanEnableCleaningDiscAdapter");
            }
        }
    }
}
