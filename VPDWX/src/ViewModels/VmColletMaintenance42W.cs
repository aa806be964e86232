/*
 * Provides a progress-window view model for collet maintenance on one milling machine, titled with
 * the localized collet title plus the machine's printer name. Before cancelling, it asks the user
 * with a Yes/No warning. Only an explicit No stops the cancellation; otherwise the base class
 * decides.
 */
using System;
using System.Windows;

using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;

using JalreTra;
using JalreTra.Cloud.Azure;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
	public class VmColletMaintenance42W : VmProgressWindow
	{
		private readonly MillingMachine _millingMachine;

		public VmColletMaintenance42W(MillingMachine millingMachine)
		{
			_millingMachine = millingMachine;
			Title = StringTable.Get(StringTableFileType.Maintenance, "Maintenance_ColletTitle") + " - " + _millingMachine.PrinterName;
		}
		public VmColletMaintenance42W(System.Action action, System.Action cancelAction, MillingMachine millingMachine) : base(action, cancelAction, "")
		{
			_millingMachine = millingMachine;
			Title = StringTable.Get(StringTableFileType.Maintenance, "Maintenance_ColletTitle") + " - " + _millingMachine.PrinterName;

		}

		/// <summary>
		/// Runs CancelCommand, so closing this way also goes through the confirmation in
		/// OnPreCancel.
		/// </summary>
		public void CloseWindow()
		{
			CancelCommand.Execute();
		}

		#region Cancel処理

		/// <summary>中止を確認する前のとき</summary>
		/// <returns>このメソッドの処理続行 true . 中止しない false</returns>
		protected override bool OnPreCancel()
		{
			string message = string.Format(StringTable.Get(StringTableFileType.Maintenance, "Maintenance_ConfirmCanceling"),
				StringTable.Get(StringTableFileType.Maintenance, "Maintenance_ColletTitle"));
			// Returning false aborts the cancel. Any answer other than No, such as Yes, falls
			// through to the base decision.
			if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(),
				Title, string.Empty, string.Empty, message, MessageBoxButton.YesNo) == MessageBoxResult.No)
				return false;
			return base.OnPreCancel();
		}

		#endregion
	}

}
