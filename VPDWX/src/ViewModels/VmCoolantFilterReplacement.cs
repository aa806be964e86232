/*
 * A progress-window view model for replacing the coolant filter of one milling machine. Its title
 * joins a localized maintenance title with the machine's printer name. Cancelling asks the user to
 * confirm first. The work and cancel actions go to the base window, and CloseWindow runs the
 * cancel command, so the same confirmation runs there too.
 */
using System;
using System.Windows;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class VmCoolantFilterReplacement : VmProgressWindow
    {
        private readonly MillingMachine _millingMachine;

        /// <summary>
        /// This constructor hands no actions to the base, unlike the one below.
        /// </summary>
        public VmCoolantFilterReplacement(MillingMachine millingMachine)
        {
            _millingMachine = millingMachine;
            Title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantFilterTitle") + " - " + _millingMachine.PrinterName;
        }

        public VmCoolantFilterReplacement(Action action, Action cancelAction, MillingMachine millingMachine) : base(action, cancelAction, "")
        {
            _millingMachine = millingMachine;
            Title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantFilterTitle") + " - " + _millingMachine.PrinterName;
        }

        /// <summary>
        /// Runs the cancel command instead of closing directly, so OnPreCancel can still stop the
        /// close.
        /// </summary>
        public void CloseWindow()
        {
            CancelCommand.Execute();
        }

        protected override bool OnPreCancel()
        {
            var msg = string.Format(StringTable.Get("MaintenanceTable", "Maintenance_ConfirmCanceling"), StringTable.Get("MaintenanceTable", "Maintenance_CoolantFilterTitle"));
            // Answering No returns false and keeps the window open. Any other answer leaves the
            // decision to the base class.
            if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, msg, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return false;
            }
            return base.OnPreCancel();
        }
    }
}
