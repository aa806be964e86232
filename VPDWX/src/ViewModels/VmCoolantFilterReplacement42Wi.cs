/*
 * A progress window view model for coolant filter replacement. Its title is the string-table title
 * plus the machine's printer name. A cancel first asks the user to confirm, and OK runs the
 * completion action if one was supplied.
 */
using System;
using JalreTra.Utilities;
using VPDWX.Utilities;
using VPDWX.Models;
using Livet;
using Livet.Commands;

namespace VPDWX.ViewModels
{
    public class VmCoolantFilterReplacement42Wi : VmProgressWindow
    {
        private readonly MillingMachine _millingMachine;
        private Action _coolantFilterReplacementCompletedAction;

        /// <summary>
        /// This constructor leaves the completion action null, so OnPostOK does nothing.
        /// </summary>
        public VmCoolantFilterReplacement42Wi(MillingMachine millingMachine) 
        {
            _millingMachine = millingMachine;
            Title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantFilterTitle") + " - " + _millingMachine.PrinterName;
        }

        public VmCoolantFilterReplacement42Wi(Action action, Action coolantFilterReplacementCompletedAction, Action cancelAction, MillingMachine millingMachine)
            : base(action, cancelAction, "")
        {
            _millingMachine = millingMachine;
            Title = StringTable.Get("MaintenanceTable", "Maintenance_CoolantFilterTitle") + " - " + _millingMachine.PrinterName;
            _coolantFilterReplacementCompletedAction = coolantFilterReplacementCompletedAction;
        }

        public void CloseWindow()
        {
            CancelCommand.Execute();
        }

        /// <summary>
        /// Only a No answer keeps the window open. Any other result defers to the base decision.
        /// </summary>
        protected override bool OnPreCancel()
        {
            string message = string.Format(StringTable.Get("MaintenanceTable", "Maintenance_ConfirmCanceling"), StringTable.Get("MaintenanceTable", "Maintenance_CoolantFilterTitle"));
            if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, message, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
            {
                // キャンセルしない
                return false;
            }
            // キャンセルする
            return base.OnPreCancel();
        }

        /// <summary>
        /// The null-conditional call skips the action when the machine-only constructor was used.
        /// </summary>
        protected override void OnPostOK()
        {
            // 交換完了時の処理を呼び出し
            _coolantFilterReplacementCompletedAction?.Invoke();
        }
    }
}
