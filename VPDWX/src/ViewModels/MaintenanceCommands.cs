/*
 * Runs the long spindle run-in maintenance for a milling machine as a chain of modal dialogs.
 * SpindleRunInLong reads the required time, asks the user to confirm, checks readiness and starts
 * the run-in on the remote controller. It then blocks through two waits in order: one polls until
 * the machine reaches the cover-open step, and the next polls through the manual work until the
 * step is not-executing or turning. startAction runs right after the run-in starts. endAction runs
 * only when neither wait was cancelled.
 */
namespace VPDWX.ViewModels
 {
  using System;
  using System.Threading;
  using System.Windows;
  using VPDWX.Models;
  using VPDWX.Utilities;
  using VPDWX.Views;
  
  public static class MaintenanceCommands
  {
    #region Constant
    /// <summary>
    /// Pause in milliseconds between controller queries in both wait loops.
    /// </summary>
    private const int COMMUNICATION_INTERVAL_FOR_CONTROL_API = 500;
    #endregion
    
    /// <summary>
    /// Extension that invokes an optional callback and ignores null, so the null defaults of
    /// SpindleRunInLong can be passed straight through.
    /// </summary>
    public static void Call(this Action action)
    {
      if (action != null)
      {
        action.Invoke();
      }
    }
    
    public static void SpindleRunInLong(MillingMachine machine, Action startAction = null, Action endAction = null)
    {
      string message = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmSpindleRunInLongOption");
      uint requireSeconds;
      // If the controller cannot report the required time, the routine returns silently before any
      // dialog is shown.
      if (!machine.RemoteController.GetSpindleRunInRequireTime(SpindleRunInType.LONG, out requireSeconds))
      {
        return;
      }
      // Converts seconds to whole minutes with halves rounded up, e.g. 150 s gives 2.5 and becomes
      // 3 minutes.
      int requireMinutes = (int)Math.Round(Math.Round(requireSeconds / 60d, MidpointRounding.AwayFromZero));
      message = message + "\n" + string.Format(StringTable.Get("MaintenanceTable", "Maintenance_ConfirmSpindleRunInAbout"), requireMinutes);
      string title = StringTable.Get("MaintenanceTable", "Maintenance_SpindleRunInLongTitle") + " - " + machine.PrinterName;
      // Any answer other than OK, including closing the dialog, ends the routine without touching
      // the machine.
      if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, message, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
      {
        return;
      }
      // Readiness is checked after confirmation, so a state change while the dialog was open is
      // still caught.
      if (!machine.IsReadyForMaintenance)
      {
        ShowUnableToContinueMaintenanceWarning(machine, title);
        return;
      }
      machine.RemoteController.BeginSpindleRunIn(SpindleRunInType.LONG);
      ((WetModelMillingMachine)machine).LastSpindleRunInType = SpindleRunInType.LONG;
      Call(startAction);
      // A cancel in either wait returns early here, so endAction is skipped.
      if (!WaitForSpindleRunInLongMove(machine))
      {
        return;
      }
      if (!WaitForSpindleRunInLongManualWork(machine))
      {
        return;
      }
      Call(endAction);
    }
    
    public static void ShowUnableToContinueMaintenanceWarning(MillingMachine millingMachine, string title)
    {
      string message;
      // An open cover takes priority, and any other not-ready state gets the generic message.
      if (millingMachine.IsSimpleStatusCoverOpen)
      {
        message = StringTable.Get("MaintenanceTable", "Maintenance_CoverClose");
      }
      else
      {
        message = StringTable.Get("MainTable", "Main_NotOutput");
      }
      ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, message, MessageBoxButton.OK);
    }
    
    private static bool WaitForSpindleRunInLongMove(MillingMachine machine)
    {
      bool bWait = true;
      Action waitAction = () =>
      {
        while (true)
        {
          MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
          SpindleRunInLongStep step = SpindleRunInLongStep.NOT_EXECUTING;
          // Polling stops when the machine is not wet-model, the step cannot be read, or the step
          // reaches WAIT_COVER_OPEN, which ends the movement phase.
          if (!MachineModelChecker.IsWetModelMachine(machine)
            || !((WetModelRemoteController)machine.RemoteController).GetSpindleRunInLongStep(out step)
            || step == SpindleRunInLongStep.WAIT_COVER_OPEN)
          {
            break;
          }
          machine.RemoteController.GetLastSpindleRunInResult(out result);
          // A final result of any kind, success or failure, also ends the wait.
          if (result != MaintenanceResult.NOT_COMPLETED)
          {
            break;
          }
          Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
        }
      };
      Action cancelAction = () =>
      {
        machine.RemoteController.CancelCurrentSequence();
        // Only the cancel path clears bWait, so a loop that exits on its own leaves it true.
        bWait = false;
      };
      using (VmProgressWindow vm = new VmProgressWindow(waitAction, cancelAction, StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))
      {
        vm.Title = StringTable.Get("MaintenanceTable", "Maintenance_SpindleRunInLongTitle") + " - " + machine.PrinterName;
        // ShowDialog blocks here, so the method returns only after the progress window closes.
        new ProgressWindow(vm).ShowDialog();
      }
      return bWait;
    }
    
    private static bool WaitForSpindleRunInLongManualWork(MillingMachine machine)
    {
      bool bWait = true;
      Action waitAction = () =>
      {
        while (true)
        {
          MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
          SpindleRunInLongStep step = SpindleRunInLongStep.NOT_EXECUTING;
          // This loop keeps going through the manual-work steps and stops once the step reads
          // NOT_EXECUTING or TURNING, or a result is recorded.
          if (!MachineModelChecker.IsWetModelMachine(machine)
            || !((WetModelRemoteController)machine.RemoteController).GetSpindleRunInLongStep(out step)
            || step == SpindleRunInLongStep.NOT_EXECUTING
            || step == SpindleRunInLongStep.TURNING)
          {
            break;
          }
          machine.RemoteController.GetLastSpindleRunInResult(out result);
          if (result != MaintenanceResult.NOT_COMPLETED)
          {
            break;
          }
          Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
        }
      };
      Action cancelAction = () =>
      {
        machine.RemoteController.CancelCurrentSequence();
        bWait = false;
      };
      using (VmSpindleRunInLongManualWork vm = new VmSpindleRunInLongManualWork(waitAction, cancelAction))
      {
        vm.Title = StringTable.Get("MaintenanceTable", "Maintenance_SpindleRunInLongTitle") + " - " + machine.PrinterName;
        // Same blocking pattern as the move wait, using a window dedicated to the manual work.
        new SpindleRunInLongManualWorkWindow(vm).ShowDialog();
      }
      return bWait;
    }
}
}
