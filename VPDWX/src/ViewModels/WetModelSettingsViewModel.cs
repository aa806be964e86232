/*
 * Adds coolant-related maintenance on top of SettingsViewModel for wet-model milling machines. It
 * listens for coolant filter and coolant lifetime changes and re-raises the hour and day
 * properties derived from them. On machine status changes it refreshes which commands can run.
 * Maintenance commands confirm with the user, start a sequence on the remote controller, then show
 * a modal progress window whose action polls the controller until a result arrives; the result is
 * then logged and reported. _machine must be a WetModelMillingMachine whose RemoteController is a
 * WetModelRemoteController, because the code casts to both.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using Livet;
using Livet.EventListeners;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.Views;


namespace VPDWX.ViewModels
{
	public abstract class WetModelSettingsViewModel : SettingsViewModel
	{
		public WetModelSettingsViewModel(MillingMachine machine) : base(machine)
		{
		}

		#region 初期化処理

		public override void InitializeEventListener()
		{
			// Base listeners are set up first. Adding this listener to CompositeDisposable ties
			// its lifetime to the view model.
			base.InitializeEventListener();
			CompositeDisposable.Add(
				new PropertyChangedEventListener((WetModelMillingMachine)_machine) {
					{() => ((WetModelMillingMachine)_machine).CoolantFilterLifeTime, OnCoolantFilterLifeTimeChanged},
					{() => ((WetModelMillingMachine)_machine).CoolantLifeTime, OnCoolantLifeTimeChanged}
				}
			);
		}

		#endregion

		#region 機械状態変更

		protected override void OnSimpleStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			// Events from objects other than this machine are ignored; the same check guards each
			// handler below.
			if (sender != _machine)
				return;

			// Re-evaluates the maintenance commands, most of which are gated on
			// CanBeginMaintenance, so the buttons follow the machine's state.
			AutoCorrectionCommand.RaiseCanExecuteChanged();
			MillingburChangeTestCommand.RaiseCanExecuteChanged();
			EmergencyToolReleaseCommand.RaiseCanExecuteChanged();
			SettingReplacementTimeCommand.RaiseCanExecuteChanged();
			SpindleRunInLongCommand.RaiseCanExecuteChanged();
			CoolantDrainingCommand.RaiseCanExecuteChanged();
			PackingSupportCommand.RaiseCanExecuteChanged();
			CoolantFlowCheckCommand.RaiseCanExecuteChanged();
            CustomAdjustmentCommand.RaiseCanExecuteChanged();
        }

		protected override void OnOperationStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			if (sender != _machine)
				return;

			// Operation status gates the connection and setting commands;
			// NCCodeCalculationTypeString is re-raised because its text depends on the machine.
			EditNicknameCommand.RaiseCanExecuteChanged();
			SetPortIDCommand.RaiseCanExecuteChanged();
			SetIPCommand.RaiseCanExecuteChanged();
			SetLANCommand.RaiseCanExecuteChanged();
			EmergencyToolReleaseCommand.RaiseCanExecuteChanged();
			SetNCCodeCalculationTypeCommand.RaiseCanExecuteChanged();
			RaisePropertyChanged(nameof(NCCodeCalculationTypeString));
		}

		protected virtual void OnCoolantFilterLifeTimeChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			if (sender != _machine)
				return;

			RaisePropertyChanged(nameof(CoolantFilterLifeTimeHours));
		}

		protected virtual void OnCoolantLifeTimeChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			if (sender != _machine)
				return;

			RaisePropertyChanged(nameof(CoolantMaintenanceIntervalDays));
		}

		#endregion

		#region メンテナンスコマンド

		private ViewModelCommand _spindleRunInLongCommand;
		public ViewModelCommand SpindleRunInLongCommand => _spindleRunInLongCommand
			?? (_spindleRunInLongCommand = new ViewModelCommand(SpindleRunInLong, () => CanBeginMaintenance));
		void SpindleRunInLong()
		{
			// The cancel callback handed to MaintenanceCommands runs this view model's
			// CancelCommand.
			void cancelAction() => CancelCommand.Execute();
			MaintenanceCommands.SpindleRunInLong(_machine, cancelAction, null);
		}

		private ViewModelCommand _setReplacementTimeCommand;
		public ViewModelCommand SettingReplacementTimeCommand => _setReplacementTimeCommand
			?? (_setReplacementTimeCommand = new ViewModelCommand(SettingReplacementTime, () => CanBeginMaintenance));
		void SettingReplacementTime()
		{
			using (VmCoolantReplacementSetting vm = new VmCoolantReplacementSetting() { Machine = _machine }) {
				Messenger.Raise(new TransitionMessage(vm, "setCoolantReplacement"));
				// Both lifetimes are re-raised after Raise returns, while vm is still alive, so
				// values edited in the replacement dialog reach the view.
				RaisePropertyChanged(nameof(CoolantFilterLifeTimeHours));
				RaisePropertyChanged(nameof(CoolantMaintenanceIntervalDays));
			}
		}

		/// <summary>
		/// The machine holds both lifetimes in seconds; they are converted here for display.
		/// </summary>
		public uint CoolantFilterLifeTimeHours => ((WetModelMillingMachine)_machine).CoolantFilterLifeTime.SecondsToTotalHours();
		public uint CoolantMaintenanceIntervalDays => ((WetModelMillingMachine)_machine).CoolantLifeTime.SecondsToTotalDays();

		private ViewModelCommand _packingSupportCommand;
		public ViewModelCommand PackingSupportCommand => _packingSupportCommand
			?? (_packingSupportCommand = new ViewModelCommand(PackingSupport, () => CanBeginMaintenance));
		void PackingSupport()
		{
			string message = StringTable.Get(StringTableFileType.Maintenance, "Maintenance_ConfirmMoveToPackingPosition");
			string windowTitle = StringTable.Get(StringTableFileType.Maintenance, "Maintenance_MoveToPackingPositionTitle") + " - " + _machine.PrinterName;
			// Anything other than OK stops here.
			if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), windowTitle, string.Empty, string.Empty, message, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
				return;
			// CanBeginMaintenance is checked again because the machine's state may have changed
			// while the confirmation was open.
			if (!CanBeginMaintenance) {
				ShowUnableToContinueMaintenanceWarning(windowTitle);
				return;
			}
			// If the start request returns false, nothing further is shown.
			if ((_machine.RemoteController as WetModelRemoteController).BeginMoveToPackingPosition()) {
                WaitForMoveToPackingPosition();
            }
		}

		private ViewModelCommand _coolantDrainingCommand;
		public ViewModelCommand CoolantDrainingCommand => _coolantDrainingCommand
			?? (_coolantDrainingCommand = new ViewModelCommand(CoolantDraining, () => CanBeginMaintenance));
		void CoolantDraining()
		{
			string message = StringTable.Get(StringTableFileType.Maintenance, "Maintenance_ConfirmCoolantDraining");
			string windowTitle = StringTable.Get(StringTableFileType.Main, "Main_Seq_CoolantDraining") + " - " + _machine.PrinterName;
			if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), windowTitle, string.Empty, string.Empty, message, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
				return;
			if (!CanBeginMaintenance) {
				ShowUnableToContinueMaintenanceWarning(windowTitle);
				return;
			}
			// Same pattern as PackingSupport: confirm, recheck, start, then wait only if the start
			// succeeded.
			if (((WetModelRemoteController)_machine.RemoteController).BeginCoolantDraining()) {
				WaitForCoolantDraining();
			}
		}

		private ViewModelCommand _coolantFlowCheckCommand;
		public ViewModelCommand CoolantFlowCheckCommand => _coolantFlowCheckCommand
			?? (_coolantFlowCheckCommand = new ViewModelCommand(CoolantFlowCheck, () => CanBeginMaintenance));
		void CoolantFlowCheck()
		{
            var machine = _machine;
            string message = StringTable.Get(StringTableFileType.Maintenance, "Maintenance_ConfirmCollet");
			string windowTitle = StringTable.Get(StringTableFileType.Maintenance, "Maintenance_CoolantFlowCheckTitle") + " - " + machine.PrinterName;
			if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), windowTitle, string.Empty, string.Empty, message, MessageBoxButton.OKCancel) != MessageBoxResult.OK)
				return;

			// A failed start request ends the command with no message.
			if (!((WetModelRemoteController)_machine.RemoteController).BeginCoolantFlowCheck()) {
                return;
            }

            // The local functions capture step and result and write them through out arguments, so
            // after each progress window they hold the last polled values.
            MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
            CoolantFlowCheckStep step = CoolantFlowCheckStep.NOT_EXECUTING;
            void action()
			{
				while (true) {
					// The first wait stops when either query fails, when the step moves past
					// MOVING and NOT_EXECUTING (for example to WAIT_END), or when a final result
					// exists.
					if (!((WetModelRemoteController)_machine.RemoteController).GetCoolantFlowCheckStep(out step) || !((WetModelRemoteController)_machine.RemoteController).GetLastCoolantFlowCheckResult(out result) ||
						(step != CoolantFlowCheckStep.MOVING && step != CoolantFlowCheckStep.NOT_EXECUTING) ||
						result != MaintenanceResult.NOT_COMPLETED) {
						break;
					}
					Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
				}
			}
			void action2()
			{
				while (true) {
					// The second wait ignores the step and waits only for a final result or a
					// failed query.
					if (!((WetModelRemoteController)_machine.RemoteController).GetCoolantFlowCheckStep(out step) || !((WetModelRemoteController)_machine.RemoteController).GetLastCoolantFlowCheckResult(out result) || result != MaintenanceResult.NOT_COMPLETED) {
						break;
					}
					Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
				}
			}
			void cancelAction() => machine.RemoteController.CancelCurrentSequence();
			string workOnString = StringTable.Get(StringTableFileType.Maintenance, "Maintenance_WorkOn");

			using (var vm = new VmProgressWindow(action, cancelAction, workOnString) { Title = windowTitle })
				new ProgressWindow(vm).ShowDialog();

			bool isOK = false;
			// At WAIT_END the user judges the flow and the answer goes to the controller. Any
			// other step skips this window and leaves isOK false.
			if (step == CoolantFlowCheckStep.WAIT_END) {
				using (var vm = new VmCoolantFlowCheckWindow(_machine) { Title = windowTitle }) {
					Messenger.Raise(new TransitionMessage(vm, "coolantFlowCheck"));
					isOK = vm.IsOK;
				}
				(_machine.RemoteController as WetModelRemoteController).ConfirmCoolantFlowCheck(isOK);
			}
			using (var vm = new VmProgressWindow(action2, cancelAction, workOnString) { Title = windowTitle })
				new ProgressWindow(vm).ShowDialog();
			((WetModelRemoteController)_machine.RemoteController).GetLastCoolantFlowCheckResult(out result);
			if (result == MaintenanceResult.NOT_COMPLETED) {
				result = MaintenanceResult.CANCELED;
			}
			// A machine-side SUCCESS that the user judged not OK is logged as
			// COOLANT_FLOW_ABNORMAL with a list of items to check. Any non-success result is
			// logged as it is and shown as a formatted warning.
			if (result == MaintenanceResult.SUCCESS) {
				if (isOK) {
					_machine.OutputMaintenanceLog(MaintenanceId.COOLANT_FLOW_CHECK, MaintenanceResult.SUCCESS);
				}
				else {
					_machine.OutputMaintenanceLog(MaintenanceId.COOLANT_FLOW_CHECK, MaintenanceResult.COOLANT_FLOW_ABNORMAL);
					string opMessage = StringTable.Get(StringTableFileType.Maintenance, "Maintenance_CheckItemForCoolantFlow");
					ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), windowTitle, string.Empty, string.Empty, opMessage, MessageBoxButton.OK);
				}
			}
			else {
				_machine.OutputMaintenanceLog(MaintenanceId.COOLANT_FLOW_CHECK, result);
				string opMessage = string.Format(result.MaintenanceResultFormat(), StringTable.Get(StringTableFileType.Main, "Main_Seq_Operation"));
				ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), windowTitle, string.Empty, string.Empty, opMessage, MessageBoxButton.OK);
			}
		}

		#endregion

		#region メンテナンス処理

		/// <summary>
		/// Polls until the controller reports any result other than NOT_COMPLETED. The query's
		/// return value is ignored, so cancelling through the progress window ends the loop only
		/// once the controller reports a result.
		/// </summary>
		void WaitForMoveToPackingPosition()
		{
			MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
			void passiveAction()
			{
				while (true) {
					(_machine.RemoteController as WetModelRemoteController).GetLastMoveToPackingPositionResult(out result);
					if (result != MaintenanceResult.NOT_COMPLETED)
						break;
					Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
				}
			}
			void cancelAction() => _machine.RemoteController.CancelCurrentSequence();
			string windowTitle = StringTable.Get(StringTableFileType.Maintenance, "Maintenance_MoveToPackingPositionTitle") + " - " + _machine.PrinterName;
			using (var vm = new VmProgressWindow(passiveAction, cancelAction, StringTable.Get(StringTableFileType.Maintenance, "Maintenance_WorkOn"))) {
				vm.Title = windowTitle;
				new ProgressWindow(vm).ShowDialog();
			}

			// The log entry and the message are produced for every outcome. The dialog severity
			// depends on the result: information on success, a warning when canceled, and an error
			// otherwise.
			var message = string.Format(result.MaintenanceResultFormat(), StringTable.Get(StringTableFileType.Main, "Main_Seq_Operation"));
			_machine.OutputMaintenanceLog(MaintenanceId.MOVE_TO_PACKING_POSITION, result);
			if (result == MaintenanceResult.SUCCESS) {
                ShowMessageUtility.ShowInformationMessage(message, windowTitle, ShowMessageUtility.GetActiveWindow(), MessageBoxButton.OK);
			}
			else if (result == MaintenanceResult.CANCELED) {
				ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), windowTitle, string.Empty, string.Empty, message, MessageBoxButton.OK);
			}
			else {
				ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), windowTitle, string.Empty, string.Empty, message);
			}
		}

		/// <summary>
		/// クーラント排出
		/// </summary>
		void WaitForCoolantDraining()
		{
			// The wait loop is the same as for the packing move. Success shows a dedicated
			// completion text instead of the formatted result message, and every other result is a
			// warning.
			MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
			void passiveAction()
			{
				while (true) {
					((WetModelRemoteController)_machine.RemoteController).GetLastCoolantDrainingResult(out result);
					if (result != MaintenanceResult.NOT_COMPLETED)
						break;
					Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
				}
			}
			void cancelAction() => _machine.RemoteController.CancelCurrentSequence();
			string windowTitle = StringTable.Get(StringTableFileType.Main, "Main_Seq_CoolantDraining") + " - " + _machine.PrinterName;
			using (var vm = new VmProgressWindow(passiveAction, cancelAction, StringTable.Get(StringTableFileType.Maintenance, "Maintenance_WorkOn")) { Title = windowTitle })
				new ProgressWindow(vm).ShowDialog();

			_machine.OutputMaintenanceLog(MaintenanceId.COOLANT_DRAINING, result);
			if (result == MaintenanceResult.SUCCESS) {
                ShowMessageUtility.ShowInformationMessage(StringTable.Get(StringTableFileType.Maintenance, "Maintenance_CompleteCoolantDraining"), windowTitle, ShowMessageUtility.GetActiveWindow(), MessageBoxButton.OK);
			}
			else {
				var message = string.Format(result.MaintenanceResultFormat(), StringTable.Get(StringTableFileType.Main, "Main_Seq_Operation"));
				ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), windowTitle, string.Empty, string.Empty, message, MessageBoxButton.OK);
			}
		}

		#endregion
	}
}
