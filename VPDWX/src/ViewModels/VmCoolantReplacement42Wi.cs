/*
 * Runs the coolant tank replacement progress window for one milling machine, titled with the
 * localized coolant tank title and the machine's printer name. The four-argument constructor hands
 * the result and cancel callbacks to the VmProgressWindow base and keeps the completion callback
 * for OnPostOK. Cancelling first shows a Yes/No warning, and only an answer other than No falls
 * through to the base check.
 */
using System;
using System.Windows;
using VPDWX.Models;
using VPDWX.Properties;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class VmCoolantReplacement42Wi:VmProgressWindow
    {
        private readonly MillingMachine _millingMachine;
        private Action _coolantReplacementCompletedAction = null;

        public VmCoolantReplacement42Wi(MillingMachine millingMachine)
        {
            _millingMachine = millingMachine;
            // Reads PrinterName, so millingMachine must not be null; the title is the localized
            // title, a spaced dash, then the name.
            Title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantTankTitle") + " - " + _millingMachine.PrinterName;
        }

        public VmCoolantReplacement42Wi(Action getCoolantReplacementResultAction,
                                        Action coolantReplacementCompletedAction,
                                       Action cancelCoolantReplacementAction,
                                       MillingMachine millingMachine)
            : base(getCoolantReplacementResultAction, cancelCoolantReplacementAction, "")
        {
            _millingMachine = millingMachine;
            Title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantTankTitle") + " - " + _millingMachine.PrinterName;
            _coolantReplacementCompletedAction = coolantReplacementCompletedAction;
        }

        public void CloseWindow()
        {
            // Closes by running the base cancel command instead of a separate close path.
            CancelCommand.Execute();
        }

        protected override bool OnPreCancel()
        {
                    string message = string.Format(StringTable.Get("MaintenanceTable", "Maintenance_ConfirmCanceling"),
                                                    StringTable.Get("MaintenanceTable", "Maintenance_CoolantTankTitle"));

                    // Only an explicit No returns false here; Yes goes on to the base check.
                    if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(),
                                                              Title,
                                                              string.Empty,
                                                              string.Empty,
                                                              message,
                                                              MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        return false;
                    }

            return base.OnPreCancel();
        }

        protected override void OnPostOK()
        {
            // This is null when the one-argument constructor was used, so OK does nothing extra
            // then.
            _coolantReplacementCompletedAction?.Invoke();
        }
    }
}
