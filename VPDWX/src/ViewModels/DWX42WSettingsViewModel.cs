/*
 * Settings view model for one wet-model milling machine. It adds a listener so that a change to
 * the machine's IsLANSupport raises ConnectionUI, and it overrides auto-correction.
 * Auto-correction reads the modifier keys to pick the dialog mode and shows the dialog through the
 * Livet messenger. It then turns the dialog's choices into an AutomaticCorrectionOption flag set
 * plus two machine flags. Last, it starts correction on the machine if maintenance can begin,
 * running CancelCommand on success or showing a warning on failure.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Livet.EventListeners;
using Livet.Messaging;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class DWX42WSettingsViewModel : WetModelSettingsViewModel
    {
        public DWX42WSettingsViewModel(MillingMachine machine) : base(machine)
        {
        }

        public override void InitializeEventListener()
        {
            // Registering the listener in CompositeDisposable ties its lifetime to that
            // collection, so it stops with the view model's other listeners.
            this.CompositeDisposable.Add(
                new PropertyChangedEventListener(this._machine)
                {
                    {
                        () => this._machine.IsLANSupport, this.OnIsLANSupportChanged
                    }
                }
            );
            // The base listeners are registered after this one, so both sets listen to the same
            // machine.
            base.InitializeEventListener();
        }

        protected void OnIsLANSupportChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Events from any object other than the current machine are ignored.
            if (sender != this._machine)
            {
                return;
            }
            this.RaisePropertyChanged("ConnectionUI");
        }

        protected override void AutoCorrection()
        {
            AutomaticCorrectionOption value = AutomaticCorrectionOption.NONE;
            bool dryMode = false;
            bool wetMode = false;
            // Both Ctrl keys must be held at once for dryMode. Alt on either side is checked only
            // when that fails, so Ctrl+Ctrl+Alt gives dryMode and not wetMode.
            if (Keyboard.IsKeyDown(Key.LeftCtrl)
                && Keyboard.IsKeyDown(Key.RightCtrl))
            {
                dryMode = true;
            }
            else if (Keyboard.IsKeyDown(Key.LeftAlt)
                     || Keyboard.IsKeyDown(Key.RightAlt))
            {
                wetMode = true;
            }

            // The using block disposes the dialog view model once its results have been read into
            // value and the machine flags.
            using (VmAutoCorrection vmAutoCorrection = new VmAutoCorrection(dryMode, wetMode, this._machine))
            {
                this.Messenger.Raise(new TransitionMessage(vmAutoCorrection, "autoCorrectionForDWX42W"));
                // A dialog not confirmed ends the method before any flag or machine setting is
                // touched.
                if (!vmAutoCorrection.IsOK)
                {
                    return;
                }
                // DETAIL_PROCESS_LOG is always set for a confirmed dialog. With clear offset and
                // dummy pin chosen, value becomes DETAIL_PROCESS_LOG | CLEAR_FIRST |
                // WITH_DUMMY_PIN.
                value |= AutomaticCorrectionOption.DETAIL_PROCESS_LOG;
                if (vmAutoCorrection.EnableClearOffset)
                {
                    value |= AutomaticCorrectionOption.CLEAR_FIRST;
                }
                // KeepLog is written both ways, so each confirmed run overwrites the machine's
                // earlier setting.
                if (vmAutoCorrection.KeepLog)
                {
                    this._machine.IsKeepCorrectionLog = true;
                }
                else
                {
                    this._machine.IsKeepCorrectionLog = false;
                }
                if (vmAutoCorrection.EnableDummyPin)
                {
                    value |= AutomaticCorrectionOption.WITH_DUMMY_PIN;
                }
                // The loop flag is only ever set to true here; the path below clears it when
                // maintenance cannot begin.
                if (vmAutoCorrection.EnableLoop)
                {
                    this._machine.MaintenanceStatus.IsInfiniteLoop = true;
                }
            }
            string text = StringTable.Get("AutoCorrectionTable", "AutoCorrection_Title") + " - " + this._machine.PrinterName;
            // The loop flag is cleared before returning, so a refused start does not leave it set
            // on the machine.
            if (!this.CanBeginMaintenance)
            {
                base.ShowUnableToContinueMaintenanceWarning(text);
                this._machine.MaintenanceStatus.IsInfiniteLoop = false;
                return;
            }
            // A false result shows the sequence-communication-failure text, formatted with the
            // current maintenance sequence name.
            if (!this._machine.AutomaticCorrection(value))
            {
                string maintenanceSequenceString = MessageStringBuilder.GetMaintenanceSequenceString(this._machine);
                string message = string.Format(StringTable.Get("MainTable", "Main_SequenceCommunicationFailure"), maintenanceSequenceString);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), text, string.Empty, string.Empty, message, MessageBoxButton.OK);
            }
            else
            {
                // On success, the view model's CancelCommand runs.
                this.CancelCommand.Execute();
            }
        }
    }
}
