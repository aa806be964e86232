/*
 * A progress-window view model for replacing the coolant tank of one milling machine. The title is
 * the localized tank title plus the machine's printer name. The retrieval and cancel actions go to
 * the base window. Whether cancel starts from the window or from CloseWindow, the user must first
 * confirm in a Yes/No warning.
 */
using System;
using System.Windows;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class VmCoolantReplacement : VmProgressWindow
    {
        private readonly MillingMachine _millingMachine;

        /// <summary>
        /// This constructor passes no actions to the base, so only the title and the machine are
        /// set up.
        /// </summary>
        public VmCoolantReplacement(MillingMachine millingMachine)
        {
            _millingMachine = millingMachine;
            Title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantTankTitle") + " - " + _millingMachine.PrinterName;
        }

        public VmCoolantReplacement(Action getCoolantReplacementResultAction, Action cancelCoolantReplacementAction, MillingMachine millingMachine) : base(getCoolantReplacementResultAction, cancelCoolantReplacementAction, "")
        {
            _millingMachine = millingMachine;
            Title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantTankTitle") + " - " + _millingMachine.PrinterName;
        }

        /// <summary>
        /// Routes through CancelCommand so the confirmation in OnPreCancel is not skipped.
        /// </summary>
        public void CloseWindow()
        {
            CancelCommand.Execute();
        }

        protected override bool OnPreCancel()
        {
            // The confirmation text is built by putting the localized tank title into the shared
            // cancel-confirmation format string.
            var msg = String.Format(StringTable.Get("MaintenanceTable", "Maintenance_ConfirmCanceling"), StringTable.Get("MaintenanceTable", "Maintenance_CoolantTankTitle"));
            if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, msg, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return false;
            }
            return base.OnPreCancel();
        }
    }
}
