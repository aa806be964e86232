/*
 * Drives the cleaning-support dialog for a milling machine. Each move command checks that the
 * machine is ready, starts a move to one cleaning position, then shows a modal progress window
 * that polls the remote controller every 500 ms and logs the result. On dry models the constructor
 * switches the dust collector on, and a timer keeps IsVacuumOn in step with the machine. OnPostOK,
 * guarded so it runs once, stops the timer, turns the collector off and moves the machine to its
 * view position. It then asks for the window to close and logs a cleaning record if any move
 * succeeded.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Livet.Commands;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.Views;

namespace VPDWX.ViewModels
{
	public class CleaningSupportViewModel : ViewModelBase
	{
		/// <summary>
		/// Poll period in milliseconds, shared by the dust-collector timer and both result-polling
		/// loops.
		/// </summary>
		private const int COMMUNICATION_INTERVAL_FOR_CONTROL_API = 500;

		protected MillingMachine _machine;

		/// <summary>
		/// Created only for dry models in the constructor; OnPostOK stops it under the same
		/// IsDryModel check, so both uses sit behind one condition.
		/// </summary>
		private DispatcherTimer _timer;

		/// <summary>
		/// Set only when a move finishes with SUCCESS; OnPostOK reads it to decide whether to write
		/// the summary cleaning log and send the work time.
		/// </summary>
		private bool _isCleaned = false;

		private bool _isVacuum = false;

		private ViewModelCommand _turnOnOffDustCollectorCommand;

		private ViewModelCommand _moveFrontCommand;

		private ViewModelCommand _moveRearCommand;

		private ViewModelCommand _moveReverseCommand;

		private ViewModelCommand _moveSpindleCommand;

		private ViewModelCommand _moveBarcodeSensorCommand;

		private bool _canClose = false;

		/// <summary>
		/// Guards OnPostOK, which both the OK path and CloseWindow reach, so the shutdown sequence
		/// runs at most once per instance.
		/// </summary>
		private bool _bClosing;

		/// <summary>
		/// Image paths per cleaning step, filled by InitializeImagePath; a step the machine type
		/// has no image for keeps string.Empty.
		/// </summary>
		protected string _imagePathCleaning = string.Empty;

		protected string _imagePathFront = string.Empty;

		protected string _imagePathRear = string.Empty;

		protected string _imagePathReverse = string.Empty;

		protected string _imagePathSpindle = string.Empty;

		protected string _imagePathBarcodeSensor = string.Empty;

		protected string _imagePathVacuum = string.Empty;

		public virtual string TriggerMessageKey { get; } = "cleaningSupport";


		/// <summary>
		/// Starts on the cleaning image, the same path InitializeImagePath gives
		/// _imagePathCleaning.
		/// </summary>
		private string _imagePath = "../images/Cleaning.png";

		public CleaningSupportViewModel(MillingMachine machine)
		{
			_machine = machine;

			InitializeImagePath(machine);

			Title = StringTable.Get(
				StringTable.TableType.CleaningSupportTable,
				"CleaningSupport_Title") + " - " + _machine.PrinterName;

			// The state is read before deciding, so a collector already running is not switched on
			// again; the timer then refreshes IsVacuumOn every 500 ms at background priority.
			if (_machine.IsDryModel())
			{
				UpdateDustCollectorState();
				if (!(IsVacuumOn))
				{
					TurnOnDustCollector();
				}
				_timer = new DispatcherTimer(DispatcherPriority.Background);
				_timer.Interval = TimeSpan.FromMilliseconds(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
				_timer.Tick += DispacherTimer_Tick_DustCollectorState;
				_timer.Start();
			}
		}

		public void Initialize()
		{
		}

		/// <summary>
		/// Chooses image sets by machine type; a type matching none of the branches leaves every
		/// path except the cleaning one empty. Subclasses can override to supply other sets.
		/// </summary>
		protected virtual void InitializeImagePath(MillingMachine machine)
		{
			_imagePathCleaning = "../images/Cleaning.png";

			if (machine is DWX42W || machine is DWX42Wi)
			{
				_imagePathFront = "../images/MoveRotaryFront_42W.png";
				_imagePathRear= "../images/MoveRotaryRear_42W.png";
				_imagePathReverse = "../images/ReverseA_42W.png";
				_imagePathSpindle = string.Empty;
				_imagePathBarcodeSensor = string.Empty;
				_imagePathVacuum = string.Empty;
			}
			else if(machine is DWX52D)
			{
				_imagePathFront = "../images/MoveRotaryFront.png";
				_imagePathRear = "../images/MoveRotaryRear.png";
				_imagePathReverse = "../images/ReverseA.png";
				_imagePathSpindle = "../images/MoveSpindle.png";
				_imagePathBarcodeSensor = string.Empty;
				_imagePathVacuum = "../images/OnOffVacuum.png";
			}
			else if(machine is DWX52DC || machine is DWX52DCi)
			{
				_imagePathFront = "../images/MoveRotaryFront.png";
				_imagePathRear = "../images/MoveRotaryRear.png";
				_imagePathReverse = "../images/ReverseA.png";
				_imagePathSpindle = "../images/MoveSpindle.png";
				_imagePathBarcodeSensor = "../images/MoveBarcodeSensor.png";
				_imagePathVacuum = "../images/OnOffVacuum.png";
			}
		}

		private void DispacherTimer_Tick_DustCollectorState(object sender, EventArgs e)
		{
			UpdateDustCollectorState();
		}

		/// <summary>
		/// Called at the start of each move method rather than bound as a command predicate.
		/// Returns true when the machine is ready for maintenance; otherwise it shows the
		/// cover-close text if the cover is open, else the not-output text, and returns false.
		/// </summary>
		protected virtual bool CanExecute()
		{
			if (_machine.IsReadyForMaintenance)
			{
				return true;
			}
			string message;
			if (_machine.IsSimpleStatusCoverOpen)
			{
				message = StringTable.Get(
					StringTable.TableType.MaintenanceTable,
					"Maintenance_CoverClose");
			}
			else
			{
				message = StringTable.Get(
					StringTable.TableType.MainTable,
					"Main_NotOutput");
			}
			ShowMessageUtility.ShowWarningMessage(
				ShowMessageUtility.GetActiveWindow(),
				Title,
				string.Empty,
				string.Empty,
				message);
			return false;
		}

		public string Title { get; set; }

		public string ImagePath
		{
			get { return _imagePath; }
			protected set
			{
				// Notifies only on a real change, so calling the same Change method twice raises
				// one notification.
				if (_imagePath == value)
					return;
				else
				{
					_imagePath = value;
					RaisePropertyChanged(nameof(ImagePath));
				}
			}
		}

		public void ChangeCleaningImage()
		{
			ImagePath = _imagePathCleaning;
		}

		public void ChangeFrontImage()
		{
			ImagePath = _imagePathFront;
		}

		public void ChangeRearImage()
		{
			ImagePath = _imagePathRear;
		}

		public void ChangeReverseImage()
		{
			ImagePath = _imagePathReverse;
		}

		public void ChangeSpindleImage()
		{
			ImagePath = _imagePathSpindle;
		}

		public void ChangeBarcodeSensorImage()
		{
			ImagePath = _imagePathBarcodeSensor;
		}

		public void ChangeVacuumImage()
		{
			ImagePath = _imagePathVacuum;
		}

		/// <summary>
		/// The null-conditional plus ?? false folds two cases into a skipped update: a machine that
		/// is not a DryModelMillingMachine, and a state query that returns false; IsVacuumOn then
		/// keeps its old value.
		/// </summary>
		protected virtual void UpdateDustCollectorState()
		{
			// IsVacuumOnプロパティを更新する
			bool result = false;
			if ((_machine as DryModelMillingMachine)?.GetDustCollectorState(out result) ?? false)
			{
				this.IsVacuumOn = result;
			}
		}

		/// <summary>
		/// Expects the move to be started already. The progress window runs the polling action, and
		/// its cancel action asks the controller to cancel the current sequence.
		/// </summary>
		protected void WaitForMoveToCleaningPosition(CleaningPosID cleaningPosID)
		{
			MaintenanceResult maintenanceResult = MaintenanceResult.NOT_COMPLETED;
			// The lambda writes the captured maintenanceResult, which is read after the dialog
			// closes; if the dialog ends before a final result, the last polled value, possibly
			// NOT_COMPLETED, is what gets logged and checked.
			Action action = new Action(() =>
			{
				while (true)
				{
					_machine.RemoteController.GetLastMoveToCleaningPositionResult(out maintenanceResult);
					if(maintenanceResult != MaintenanceResult.NOT_COMPLETED)
					{
						break;
					}
					Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
				}
			});
			Action cancel = new Action(() =>
			{
				_machine.RemoteController.CancelCurrentSequence();
			});
			using (VmProgressWindow vm = new VmProgressWindow(action, cancel, StringTable.Get(StringTable.TableType.MaintenanceTable, "Maintenance_WorkOn")))
			{
				vm.Title = this.Title;
				ProgressWindow window = new ProgressWindow(vm);
				window.ShowDialog();
			}

			// Every wait is logged with the position id, whether it succeeded or not.
			_machine.OutputMaintenanceLog(MaintenanceId.CLEANING, maintenanceResult, cleaningPosID.ToString(), string.Empty, string.Empty);

			// Any result other than SUCCESS, NOT_COMPLETED included, produces a warning built from
			// that result's own format string.
			if (maintenanceResult == MaintenanceResult.SUCCESS)
			{
				_isCleaned = true;
			}
			else
			{
				var message = string.Format(maintenanceResult.MaintenanceResultFormat(),
					StringTable.Get(StringTable.TableType.MainTable, "Main_Seq_Operation"));
                ShowMessageUtility.ShowWarningMessage(
                    ShowMessageUtility.GetActiveWindow(),
                    this.Title,
                    string.Empty,
                    string.Empty,
                    message);
				return;
            }
		}

		/// <summary>
		/// Written by the toggle binding, the polling timer and the on/off failure paths; notifies
		/// only on change.
		/// </summary>
		public bool IsVacuumOn
		{
			get { return _isVacuum; }
			set
			{
				if (_isVacuum == value)
					return;

				_isVacuum = value;

				RaisePropertyChanged(nameof(IsVacuumOn));
			}
		}

		public ViewModelCommand TurnOnOffDustCollectorCommand
		{
			get
			{
				if (_turnOnOffDustCollectorCommand == null)
					_turnOnOffDustCollectorCommand = new ViewModelCommand(TurnOnOffDustCollector);
				return _turnOnOffDustCollectorCommand;
			}
		}

		/// <summary>
		/// On failure, or when the machine is not a dry model, warns and sets IsVacuumOn back to
		/// false so the bound toggle shows off.
		/// </summary>
		protected virtual void TurnOnDustCollector()
		{
			// 集塵機をONにする
			if ((_machine as DryModelMillingMachine)?.TurnOnDustCollector() ?? false)
			{
				return;
			}
			ShowDustCollectorWarningMessage();
			IsVacuumOn = false;
		}

		/// <summary>
		/// Mirror of TurnOnDustCollector: on failure the flag is forced back to true.
		/// </summary>
		private void TrunOffDustCollector()
		{
			// 集塵機をOFFにする
			if ((_machine as DryModelMillingMachine)?.TurnOffDustCollector() ?? false)
			{
				return;
			}
			ShowDustCollectorWarningMessage();
			IsVacuumOn = true;
		}

		/// <summary>
		/// Acts on the current IsVacuumOn value: true asks for on, false asks for off.
		/// </summary>
		private void TurnOnOffDustCollector()
		{
			// 集塵機をONにしている場合
			if (IsVacuumOn)
			{
				TurnOnDustCollector();
			}
			// 集塵機をOFFにしている場合
			else
			{
				TrunOffDustCollector();
			}
		}

		protected void ShowDustCollectorWarningMessage()
		{
			var message = StringTable.Get(
				StringTable.TableType.MainTable,
				"Main_NotOutput");
			ShowMessageUtility.ShowWarningMessage(
				ShowMessageUtility.GetActiveWindow(),
				Title,
				string.Empty,
				string.Empty,
				message);
		}

		public ViewModelCommand MoveFrontCommand
		{
			get
			{
				if (_moveFrontCommand == null)
					_moveFrontCommand = new ViewModelCommand(MoveFront);
				return _moveFrontCommand;
			}
		}

		/// <summary>
		/// Same shape as the other move methods: readiness check, start the move, then wait. If the
		/// start call returns false, the method returns with no message and no log.
		/// </summary>
		private void MoveFront()
		{
			if (!CanExecute())
			{
				return;
			}

			if (!_machine.RemoteController.BeginMoveToCleaningPosition(CleaningPosID.ROTATY_FRONT))
			{
				return;
			}
			WaitForMoveToCleaningPosition(CleaningPosID.ROTATY_FRONT);
		}

		public ViewModelCommand MoveRearCommand
		{
			get
			{
				if (_moveRearCommand == null)
					_moveRearCommand = new ViewModelCommand(MoveRear);
				return _moveRearCommand;
			}
		}

		private void MoveRear()
		{
			if (!CanExecute())
			{
				return;
			}

			if (!_machine.RemoteController.BeginMoveToCleaningPosition(CleaningPosID.ROTATY_REAR))
			{
				return;
			}
			WaitForMoveToCleaningPosition(CleaningPosID.ROTATY_REAR);
		}

		public ViewModelCommand MoveReverseCommand
		{
			get
			{
				if (_moveReverseCommand == null)
					_moveReverseCommand = new ViewModelCommand(MoveReverse);
				return _moveReverseCommand;
			}
		}

		private void MoveReverse()
		{
			if (!CanExecute())
			{
				return;
			}

			if (!_machine.RemoteController.BeginMoveToCleaningPosition(CleaningPosID.ROTATY_REVERSE))
			{
				return;
			}
			WaitForMoveToCleaningPosition(CleaningPosID.ROTATY_REVERSE);
		}

		public ViewModelCommand MoveSpindleCommand
		{
			get
			{
				if (_moveSpindleCommand == null)
					_moveSpindleCommand = new ViewModelCommand(MoveSpindle);
				return _moveSpindleCommand;
			}
		}

		private void MoveSpindle()
		{
			if (!CanExecute())
			{
				return;
			}

			if (!_machine.RemoteController.BeginMoveToCleaningPosition(CleaningPosID.SPINDLE))
			{
				return;
			}
			WaitForMoveToCleaningPosition(CleaningPosID.SPINDLE);
		}

		public ViewModelCommand MoveBarcodeSensorCommand
		{
			get
			{
				if (_moveBarcodeSensorCommand == null)
					_moveBarcodeSensorCommand = new ViewModelCommand(MoveBarcodeSensor);
				return _moveBarcodeSensorCommand;
			}
		}

		private void MoveBarcodeSensor()
		{
			if (!CanExecute())
			{
				return;
			}

			if (!_machine.RemoteController.BeginMoveToCleaningPosition(CleaningPosID.BARCODE_SENSOR))
			{
				return;
			}
			WaitForMoveToCleaningPosition(CleaningPosID.BARCODE_SENSOR);
		}

		public bool CanClose
        {
			get { return _canClose; }
			set
			{
				if (_canClose == value)
					return;

				_canClose = value;
				RaisePropertyChanged("CanClose");
			}

		}

		/// <summary>
		/// A second call finds _bClosing set and returns at once.
		/// </summary>
		protected override void OnPostOK()
		{
			if (_bClosing)
			{
				return;
			}

			_bClosing = true;

			// The turn-off result is ignored here, and no warning is shown if it fails.
			if (_machine.IsDryModel())
			{
				_timer.Stop();

				(_machine as DryModelMillingMachine)?.TurnOffDustCollector();
			}
			// MoveToView shows its own modal progress window before the base OK handling runs.
			MoveToView();
			base.OnPostOK();
			this.CanClose = true;

			// The close request is queued on the UI dispatcher with BeginInvoke rather than set
			// directly, so the window closes on a later dispatcher pass.
			Livet.DispatcherHelper.UIDispatcher.BeginInvoke((Action)(() =>
			{
				//OKボタン押下処理
				this.RequiredCloseWindow = true;
			}));
			// One summary SUCCESS log when at least one move succeeded; the IoT client, when
			// present, receives the machine's total work time.
			if (_isCleaned)
			{
				_machine.OutputMaintenanceLog(MaintenanceId.CLEANING, MaintenanceResult.SUCCESS, string.Empty, string.Empty, string.Empty);
				_machine.IotDeviceClient?.SetLastCleaningTotalWorkTimeSecAsync(_machine.TotalWorkTimeSec);
			}
		}
		/// <summary>
		/// Same path as OK; the _bClosing guard turns a second call into a no-op.
		/// </summary>
		public void CloseWindow()
		{
			OnPostOK();
		}

		/// <summary>
		/// Skips silently when the move cannot be started. The polling loop has no cancel action,
		/// and its result is not used.
		/// </summary>
		private void MoveToView()
		{
			if (!_machine.RemoteController.BeginMoveToView())
			{
				return;
			}
			using (var vm = new VmProgressWindow(() =>
			{
				while (true)
				{
					MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
					_machine.RemoteController.GetLastMoveToViewResult(out result);
					if (result != MaintenanceResult.NOT_COMPLETED)
					{
						break;
					}
					Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
				}
            }, null, StringTable.Get(StringTable.TableType.MaintenanceTable, "Maintenance_WorkOn")))
			{
				vm.Title = Title;
				var window = new ProgressWindow(vm);
				window.ShowDialog();
			}
        }

		/// <summary>
		/// True exactly when the machine is a dry model, the same condition that creates the timer
		/// and drives the collector calls.
		/// </summary>
		public bool ExistDustCollector
		{
			get
			{
				return _machine.IsDryModel();
			}
		}

		/// <summary>
		/// Each IsSupported property asks the machine whether one cleaning position is available;
		/// they are read-only and raise no change notification.
		/// </summary>
		public bool IsSupportedFrontPosition
		{
			get
			{
				return _machine.IsSupportedCleaningPosition(CleaningPosID.ROTATY_FRONT);
			}
		}
		public bool IsSupportedRearPosition
		{
			get
			{
				return _machine.IsSupportedCleaningPosition(CleaningPosID.ROTATY_REAR);
			}
		}
		public bool IsSupportedReversePosition
		{
			get
			{
				return _machine.IsSupportedCleaningPosition(CleaningPosID.ROTATY_REVERSE);
			}
		}
        public bool IsSupportedSpindlePosition
        {
            get
            {
                return _machine.IsSupportedCleaningPosition(CleaningPosID.SPINDLE);
            }
        }

        public bool IsSupportedBarcodeSensorPosition
        {
            get
            {
                return _machine.IsSupportedCleaningPosition(CleaningPosID.BARCODE_SENSOR);
            }
        }
    }
}
