/*
 * Settings view model for a disc-changer dry model. It covers the data-buffering (high speed
 * transfer) switch for DWX52DC and DWX52DCi, the disc changer existence switch, the material edit
 * window and auto-correction. For both switches the bound property already holds the new value
 * when its command runs; the command sends that value to the machine and flips the property back
 * if the machine rejects it. Operation status changes make the commands re-query their CanExecute.
 * InitializeEventListener reads the current buffering state after the base setup.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using JalreTra.Utilities;
using Livet.Commands;
using Livet.Messaging;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class DWX52DCSettingsViewModel : DiscChangerDryModelSettingsViewModel
    {
        /// <summary>
        /// Each command field is created on first access of its property and then reused.
        /// </summary>
        private ViewModelCommand _openMaterialEditWindowCommand;

        private ViewModelCommand _DataBufferingChangedCommand;

        private ViewModelCommand _discChangerExistenceChangedCommand;

        /// <summary>
        /// Backing value for IsHighSpeedTransfer; it stays false until the machine reports a
        /// buffering state.
        /// </summary>
        private bool _isHighSpeedTransfer;

        public DWX52DCSettingsViewModel(MillingMachine machine) : base(machine)
        {
        }

        public override void InitializeEventListener()
        {
            base.InitializeEventListener();
            // Reads the buffering state from the machine; if the read fails, the property keeps
            // its current value.
            this.UpdateHighSpeedTransfer();
        }

        protected override void OnOperationStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (sender != this._machine)
            {
                return;
            }
            // The CanExecuteChanged calls make bound controls re-evaluate CanChangeMachineSetting
            // now that the operation status has changed.
            this.UpdateEnabledDiscChangerCheckBox();
            base.UpdateEnableOverride();
            this.EditNicknameCommand.RaiseCanExecuteChanged();
            this.DataBufferingChangedCommand.RaiseCanExecuteChanged();
            this.SetPortIDCommand.RaiseCanExecuteChanged();
            this.SetIPCommand.RaiseCanExecuteChanged();
            this.SetLANCommand.RaiseCanExecuteChanged();
            this.OpenMaterialEditWindowCommand.RaiseCanExecuteChanged();
            this.EmergencyToolReleaseCommand.RaiseCanExecuteChanged();
            this.ResetSpindleWorkTimeCommand.RaiseCanExecuteChanged();
            this.ResetCleaningToolWorkTimeCommand.RaiseCanExecuteChanged();
            this.UpdateCleaningToolWorkTime();
            this.UpdateCleaningToolLifeTime();
            this.SetNCCodeCalculationTypeCommand.RaiseCanExecuteChanged();
            this.RaisePropertyChanged(NCCodeCalculationTypeString);
        }

        public ViewModelCommand OpenMaterialEditWindowCommand
        {
            get
            {
                if (this._openMaterialEditWindowCommand == null)
                {
                    // The CanExecute lambda is evaluated on each query, so it follows
                    // CanChangeMachineSetting without being rebuilt.
                    this._openMaterialEditWindowCommand = new ViewModelCommand(this.OpenMaterialEditWindow, () => this.CanChangeMachineSetting);
                }
                return this._openMaterialEditWindowCommand;
            }
        }

        private void OpenMaterialEditWindow()
        {
            // The material view model is disposed once Raise returns.
            using (VmMaterialEditWindow vm = new VmMaterialEditWindow(this._machine))
            {
                this.Messenger.Raise(new TransitionMessage(vm, "openMaterialEditWindow"));
            }
        }

        public ViewModelCommand DataBufferingChangedCommand
        {
            get
            {
                if (this._DataBufferingChangedCommand == null)
                {
                    this._DataBufferingChangedCommand = new ViewModelCommand(this.DataBufferingChanged, () => this.CanChangeMachineSetting);
                }
                return this._DataBufferingChangedCommand;
            }
        }

        private void DataBufferingChanged()
        {
            // Only switching buffering on asks for confirmation. Answering No sets the property
            // back to false and sends nothing; switching off goes straight to the machine.
            if (this.IsHighSpeedTransfer)
            {
                Utility.DebugPrint("VmSettingsWindow", string.Format("Databuffering check is changed to {0}", this.IsHighSpeedTransfer));
                if (ShowMessageUtility.ShowWarningMessage(StringTable.Get("WarningTable", "Warning_Data_Buffering_Enable"), this._machine.PrinterName, MessageBoxButton.YesNo, ShowMessageUtility.GetActiveWindow()) == MessageBoxResult.No)
                {
                    this.IsHighSpeedTransfer = false;
                    return;
                }
            }
            // The value is sent only when the machine is a DWX52DC or a DWX52DCi. For any other
            // type both clauses are false, so nothing is sent and no warning appears. A rejected
            // change flips the property back so the check box matches the machine.
            if (((this._machine is DWX52DC) && !((this._machine as DWX52DC).SetEnableDataBuffering(this.IsHighSpeedTransfer))) || ((this._machine is DWX52DCi) && (!(this._machine as DWX52DCi).SetEnableDataBuffering(this.IsHighSpeedTransfer))))
            {
                ShowMessageUtility.ShowWarningMessage(StringTable.Get("SettingsTable", "Settings_ChangeFailure"), this._machine.PrinterName, ShowMessageUtility.GetActiveWindow());
                this.IsHighSpeedTransfer = !this.IsHighSpeedTransfer;
            }
        }

        public ViewModelCommand DiscChangerExistenceChangedCommand
        {
            get
            {
                if (this._discChangerExistenceChangedCommand == null)
                {
                    // Created without a CanExecute predicate, so this command is always
                    // executable.
                    this._discChangerExistenceChangedCommand = new ViewModelCommand(this.DiscChangerExistenceChanged);
                }
                return this._discChangerExistenceChangedCommand;
            }
        }

        private void DiscChangerExistenceChanged()
        {
            // The machine stores existence, the inverse of the "disabled" check box, and on
            // failure the check box is flipped back.
            if (!(this._machine as DiscChangerDryModelMillingMachine).SetDiscChangerExistence(!this.IsDisabledDiscChanger))
            {
                ShowMessageUtility.ShowWarningMessage(StringTable.Get("SettingsTable", "Settings_ChangeFailure"), this._machine.PrinterName, ShowMessageUtility.GetActiveWindow());
                this.IsDisabledDiscChanger = !this.IsDisabledDiscChanger;
            }
        }

        private void UpdateHighSpeedTransfer()
        {
            // isValid is declared in the first clause and reused in the second. For a DWX52DCi the
            // first clause fails its type test, so only the second clause queries the machine. The
            // property is updated only when the query succeeds.
            if (((this._machine is DWX52DC) && (this._machine as DWX52DC).GetEnableDataBuffering(out bool isValid)) || ((this._machine is DWX52DCi) && (this._machine as DWX52DCi).GetEnableDataBuffering(out isValid)))
            {
                this.IsHighSpeedTransfer = isValid;
            }
        }

        protected override void AutoCorrection()
        {
            AutomaticCorrectionOption value = AutomaticCorrectionOption.NONE;
            bool dryMode = false;
            bool wetMode = false;
            // Only holding both Ctrl keys selects dryMode. wetMode stays false here, and Alt is
            // not checked.
            if (Keyboard.IsKeyDown(Key.LeftCtrl)
                && Keyboard.IsKeyDown(Key.RightCtrl))
            {
                dryMode = true;
            }

            string text;
            using (VmAutoCorrection vmAutoCorrection = new VmAutoCorrection(dryMode, wetMode, this._machine))
            {
                // This model uses the "autoCorrection" transition key and, unlike the wet model,
                // has no dummy-pin option.
                this.Messenger.Raise(new TransitionMessage(vmAutoCorrection, "autoCorrection"));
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
            // A refused start also clears the loop flag that the dialog may just have set.
            if (!this.CanBeginMaintenance)
            {
                base.ShowUnableToContinueMaintenanceWarning(text);
                this._machine.MaintenanceStatus.IsInfiniteLoop = false;
                return;
            }
            if (!this._machine.AutomaticCorrection(value))
            {
                string maintenanceSequenceString = MessageStringBuilder.GetMaintenanceSequenceString(this._machine);
                // Failures here use the USB-communication failure text, formatted with the current
                // maintenance sequence name.
                string message = string.Format(StringTable.Get("MainTable", "Main_SequenceUSBCommFailure"), maintenanceSequenceString);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), text, string.Empty, string.Empty, message, MessageBoxButton.OK);
            }
            else
            {
                this.CancelCommand.Execute();
            }
        }

        public void EnableDiscChangerSetting()
        {
            this.VisibilityDiscChangerCheckBox = Visibility.Visible;
            // The check box is shown, and its "disabled" state is set to the inverse of the
            // machine's IsEnableDiscChanger.
            this.IsDisabledDiscChanger = (((DiscChangerDryModelMillingMachine)this._machine).IsEnableDiscChanger ? false : true);
        }

        public bool IsHighSpeedTransfer
        {
            get
            {
                return this._isHighSpeedTransfer;
            }
            set
            {
                // The equality guard means the rollbacks above raise a notification only when the
                // value really changes.
                if (this._isHighSpeedTransfer == value)
                {
                    return;
                }
                this._isHighSpeedTransfer = value;
                this.RaisePropertyChanged("IsHighSpeedTransfer");
            }
        }

        public bool CanUseDataBuffering
        {
            get
            {
                // A null machine yields false.
                return this._machine?.IsDataBufferingSupportedModel() ?? false;
            }
        }
    }
}
