/*
 * Edits three groups of user corrections on a milling machine: length scaling per axis, an A-axis
 * backside correction and milling position adjustment per axis. Initialize reads each group from
 * the machine. Each value setter stores, notifies, then adds or removes a validation error by
 * checking against an int range. On OK, OnPreOK validates all seven values in a fixed order,
 * stopping at the first failure with a warning and a focus flag, then writes the three groups back
 * and logs success or API failure. The scaling and milling ranges are virtual so subclasses can
 * replace them.
 */
using System.Windows;
using Livet.Messaging;
using Livet.Messaging.Windows;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
	public class CustomAdjustmentViewModel : ViewModelBase
	{
		private readonly MillingMachine _machine;

		/// <summary>
		/// Raw int values as read from and written to the machine; the double limits below appear
		/// only in messages.
		/// </summary>
		private int _scalingX;
		private int _scalingY;
		private int _scalingZ;
		private int _aAxisBacksideCorrection;
		private int _millingPositionAdjustmentX;
		private int _millingPositionAdjustmentY;
		private int _millingPositionAdjustmentZ;

		/// <summary>
		/// Flags bound for focus; ValidateCustomAdjustmentValues clears all of them and, on
		/// failure, sets the one for the first failing field.
		/// </summary>
		private bool _focusScalingX = false;
		private bool _focusScalingY = false;
		private bool _focusScalingZ = false;
		private bool _focusAaxisBacksideCorrection = false;
		private bool _focusMillingPositionAdjustmentX = false;
		private bool _focusMillingPositionAdjustmentY = false;
		private bool _focusMillingPositionAdjustmentZ = false;

		public string Title { get; set; }

		/// <summary>
		/// Each range has two pairs: the int threshold pair is what ValidateInput checks against
		/// the stored value, and the double pair only fills the range message. Example: ScalingX =
		/// 5001 exceeds 5000 and is reported with the range 99.5 to 100.5.
		/// </summary>
		protected virtual double ScalingMinValue { get; } = 99.5;
		protected virtual double ScalingMaxValue { get; } = 100.5;
		protected virtual int ScalingMinThresholdValue { get; } = -5000;
		protected virtual int ScalingMaxThresholdValue { get; } = 5000;

		/// <summary>
		/// Not virtual, unlike the scaling and milling ranges, so every subclass checks -200 to
		/// 200: 200 passes, 201 fails.
		/// </summary>
		protected double AaxisBacksideCorrectionMinValue { get; } = -0.2;
		protected double AaxisBacksideCorrectionMaxValue { get; } = 0.2;
		protected int AaxisBacksideCorrectionMinThresholdValue { get; } = -200;
		protected int AaxisBacksideCorrectionMaxThresholdValue { get; } = 200;

		/// <summary>
		/// Checked as -500 to 500 inclusive; the message shows -0.5 to 0.5.
		/// </summary>
		protected virtual double MillingPositionAdjustmentMinValue { get; } = -0.5;
		protected virtual double MillingPositionAdjustmentMaxValue { get; } = 0.5;
		protected virtual int MillingPositionAdjustmentMinThresholdValue { get; } = -500;
		protected virtual int MillingPositionAdjustmentMaxThresholdValue { get; } = 500;

		public CustomAdjustmentViewModel(MillingMachine machine)
		{
			_machine = machine;

			this.Title = StringTable.Get(
				StringTable.TableType.CustomAdjustmentTable,
				"CustomAdjustment_Title") + " - " + _machine.PrinterName;
		}

		/// <summary>
		/// Must be called after construction to load machine values; the constructor only builds
		/// the title.
		/// </summary>
		public void Initialize()
		{
			GetCurrentCustomAdjustmentValues();
		}

		/// <summary>
		/// The value is stored and notified before validation, so an out-of-range entry stays in
		/// the property with an error attached until corrected, and OnPreOK checks it again. An
		/// unchanged value returns early and skips revalidation. The other six value setters follow
		/// the same pattern.
		/// </summary>
		public virtual int ScalingX
		{
			get { return _scalingX; }
			set
			{
				if (_scalingX == value)
					return;

				_scalingX = value;
				RaisePropertyChanged(nameof(ScalingX));

				if (ValidateInput(value, ScalingMinThresholdValue, ScalingMaxThresholdValue))
				{
					// エラー表示を消去する
					HideValidationError(nameof(ScalingX));
				}
				else
				{
					// エラー表示を通知する
					ShowValidationError(nameof(ScalingX), ScalingMinValue, ScalingMaxValue);
				}
			}
		}

		public virtual int ScalingY
		{
			get { return _scalingY; }
			set
			{
				if (_scalingY == value)
					return;

				_scalingY = value;
				RaisePropertyChanged(nameof(ScalingY));

				if (ValidateInput(value, ScalingMinThresholdValue, ScalingMaxThresholdValue))
				{
					// エラー表示を消去する
					HideValidationError(nameof(ScalingY));
				}
				else
				{
					// エラー表示を通知する
					ShowValidationError(nameof(ScalingY), ScalingMinValue, ScalingMaxValue);
				}
			}
		}

		public virtual int ScalingZ
		{
			get { return _scalingZ; }
			set
			{
				if (_scalingZ == value)
					return;

				_scalingZ = value;
				RaisePropertyChanged(nameof(ScalingZ));

				if (ValidateInput(value, ScalingMinThresholdValue, ScalingMaxThresholdValue))
				{
					// エラー表示を消去する
					HideValidationError(nameof(ScalingZ));
				}
				else
				{
					// エラー表示を通知する
					ShowValidationError(nameof(ScalingZ), ScalingMinValue, ScalingMaxValue);
				}
			}
		}

		public int AaxisBacksideCorrection
		{
			get { return _aAxisBacksideCorrection; }
			set
			{
				if (_aAxisBacksideCorrection == value)
					return;

				_aAxisBacksideCorrection = value;
				RaisePropertyChanged(nameof(AaxisBacksideCorrection));

				if (ValidateInput(value, AaxisBacksideCorrectionMinThresholdValue, AaxisBacksideCorrectionMaxThresholdValue))
				{
					// エラー表示を消去する
					HideValidationError(nameof(AaxisBacksideCorrection));
				}
				else
				{
					// エラー表示を通知する
					ShowValidationError(nameof(AaxisBacksideCorrection), AaxisBacksideCorrectionMinValue, AaxisBacksideCorrectionMaxValue);
				}
			}
		}

		public virtual int MillingPositionAdjustmentX
		{
			get { return _millingPositionAdjustmentX; }
			set
			{
				if (_millingPositionAdjustmentX == value)
					return;

				_millingPositionAdjustmentX = value;
				RaisePropertyChanged(nameof(MillingPositionAdjustmentX));

				if (ValidateInput(value, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
				{
					// エラー表示を消去する
					HideValidationError(nameof(MillingPositionAdjustmentX));
				}
				else
				{
					// エラー表示を通知する
					ShowValidationError(nameof(MillingPositionAdjustmentX),MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
				}
			}
		}

		public virtual int MillingPositionAdjustmentY
		{
			get { return _millingPositionAdjustmentY; }
			set
			{
				if (_millingPositionAdjustmentY == value)
					return;

				_millingPositionAdjustmentY = value;
				RaisePropertyChanged(nameof(MillingPositionAdjustmentY));

				if (ValidateInput(value, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
				{
					// エラー表示を消去する
					HideValidationError(nameof(MillingPositionAdjustmentY));
				}
				else
				{
					// エラー表示を通知する
					ShowValidationError(nameof(MillingPositionAdjustmentY), MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
				}
			}
		}

		public virtual int MillingPositionAdjustmentZ
		{
			get { return _millingPositionAdjustmentZ; }
			set
			{
				if (_millingPositionAdjustmentZ == value)
					return;

				_millingPositionAdjustmentZ = value;
				RaisePropertyChanged(nameof(MillingPositionAdjustmentZ));

				if (ValidateInput(value, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
				{
					// エラー表示を消去する
					HideValidationError(nameof(MillingPositionAdjustmentZ));
				}
				else
				{
					// エラー表示を通知する
					ShowValidationError(nameof(MillingPositionAdjustmentZ), MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
				}
			}
		}

		/// <summary>
		/// Focus setters have no equality check, so every assignment notifies. Because all flags
		/// are cleared to false before one is set to true, the view sees a false-to-true change
		/// even when the same field fails twice in a row.
		/// </summary>
		public bool FocusScalingX
		{
			get => _focusScalingX;
			set
			{
				_focusScalingX = value;
				RaisePropertyChanged(nameof(FocusScalingX));
			}
		}

		public bool FocusScalingY
		{
			get => _focusScalingY;
			set
			{
				_focusScalingY = value;
				RaisePropertyChanged(nameof(FocusScalingY));
			}
		}

		public bool FocusScalingZ
		{
			get => _focusScalingZ;
			set
			{
				_focusScalingZ = value;
				RaisePropertyChanged(nameof(FocusScalingZ));
			}
		}

		public bool FocusAaxisBacksideCorrection
		{
			get => _focusAaxisBacksideCorrection;
			set
			{
				_focusAaxisBacksideCorrection = value;
				RaisePropertyChanged(nameof(FocusAaxisBacksideCorrection));
			}
		}

		public bool FocusMillingPositionAdjustmentX
		{
			get => _focusMillingPositionAdjustmentX;
			set
			{
				_focusMillingPositionAdjustmentX = value;
				RaisePropertyChanged(nameof(FocusMillingPositionAdjustmentX));
			}
		}

		public bool FocusMillingPositionAdjustmentY
		{
			get => _focusMillingPositionAdjustmentY;
			set
			{
				_focusMillingPositionAdjustmentY = value;
				RaisePropertyChanged(nameof(FocusMillingPositionAdjustmentY));
			}
		}

		public bool FocusMillingPositionAdjustmentZ
		{
			get => _focusMillingPositionAdjustmentZ;
			set
			{
				_focusMillingPositionAdjustmentZ = value;
				RaisePropertyChanged(nameof(FocusMillingPositionAdjustmentZ));
			}
		}

		/// <summary>
		/// Each group is assigned only when its getter returns true; otherwise the properties keep
		/// their prior values, zero on first load. Assigning through the properties runs
		/// validation, so a machine value outside range is flagged at once.
		/// </summary>
		protected virtual void GetCurrentCustomAdjustmentValues()
		{
			if (_machine.GetUserLengthCorrection(out int x, out int y, out int z))
			{
				this.ScalingX = x;
				this.ScalingY = y;
				this.ScalingZ = z;
			}

			if(_machine.GetUserRotaryBacksideCorrection(out int correction))
			{
				this.AaxisBacksideCorrection = correction;
			}

			// x, y and z are reused from the length-correction call; this call's out parameters
			// overwrite them.
			if(_machine.GetUserOriginCorrection(out x, out y, out z))
			{
				this.MillingPositionAdjustmentX = x;
				this.MillingPositionAdjustmentY = y;
				this.MillingPositionAdjustmentZ = z;
			}
		}

		/// <summary>
		/// Validation failure returns false with no log. A write failure logs API_CALL_FAILURE.
		/// Only when both pass is SUCCESS logged and the base OK handling run.
		/// </summary>
		protected override bool OnPreOK()
		{
			// 入力値のバリデーションチェックを行う
			if (!ValidateCustomAdjustmentValues())
			{
				// エラーが存在する場合は終了する
				return false;
			}

			// 入力値を装置にセットする
			if (!SetCustomAdjustmentValues())
			{
				_machine.OutputMaintenanceLog(MaintenanceId.CUSTOM_ADJUSTMENT, MaintenanceResult.API_CALL_FAILURE, string.Empty, string.Empty, string.Empty);
				return false;
			}
			_machine.OutputMaintenanceLog(MaintenanceId.CUSTOM_ADJUSTMENT, MaintenanceResult.SUCCESS, string.Empty, string.Empty, string.Empty);
			return base.OnPreOK();
		}

		/// <summary>
		/// All focus flags are cleared first, then fields are checked in a fixed order: scaling X,
		/// Y, Z, the A-axis correction, then milling X, Y, Z. The first failure shows one warning,
		/// focuses that field and returns false, so later fields go unchecked.
		/// </summary>
		protected virtual bool ValidateCustomAdjustmentValues()
		{
			// フォーカスを初期化
			FocusScalingX = false;
			FocusScalingY = false;
			FocusScalingZ = false;
			FocusAaxisBacksideCorrection = false;
			FocusMillingPositionAdjustmentX = false;
			FocusMillingPositionAdjustmentY = false;
			FocusMillingPositionAdjustmentZ = false;

			if(!ValidateInput(this.ScalingX, ScalingMinThresholdValue, ScalingMaxThresholdValue))
			{
				string message = GetInvalidRangeErrorMessage(ScalingMinValue, ScalingMaxValue);

				ShowMessageUtility.ShowWarningMessage(
					ShowMessageUtility.GetActiveWindow(),
					this.Title,
					string.Empty,
					string.Empty,
					message);
				FocusScalingX = true;
				return false;
			}
			if (!ValidateInput(this.ScalingY, ScalingMinThresholdValue, ScalingMaxThresholdValue))
			{
				string message = GetInvalidRangeErrorMessage(ScalingMinValue, ScalingMaxValue);

				ShowMessageUtility.ShowWarningMessage(
					ShowMessageUtility.GetActiveWindow(),
					this.Title,
					string.Empty,
					string.Empty,
					message);
				FocusScalingY = true;
				return false;
			}
			if (!ValidateInput(this.ScalingZ, ScalingMinThresholdValue, ScalingMaxThresholdValue))
			{
				string message = GetInvalidRangeErrorMessage(ScalingMinValue, ScalingMaxValue);

				ShowMessageUtility.ShowWarningMessage(
					ShowMessageUtility.GetActiveWindow(),
					this.Title,
					string.Empty,
					string.Empty,
					message);
				FocusScalingZ = true;
				return false;
			}
			if (!ValidateInput(this.AaxisBacksideCorrection, AaxisBacksideCorrectionMinThresholdValue, AaxisBacksideCorrectionMaxThresholdValue))
			{
				string message = GetInvalidRangeErrorMessage(AaxisBacksideCorrectionMinValue, AaxisBacksideCorrectionMaxValue);

				ShowMessageUtility.ShowWarningMessage(
					ShowMessageUtility.GetActiveWindow(),
					this.Title,
					string.Empty,
					string.Empty,
					message);
				FocusAaxisBacksideCorrection = true;
				return false;
			}
			if (!ValidateInput(this.MillingPositionAdjustmentX, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
			{
				string message = GetInvalidRangeErrorMessage(MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
				ShowMessageUtility.ShowWarningMessage(
					ShowMessageUtility.GetActiveWindow(),
					this.Title,
					string.Empty,
					string.Empty,
					message);
				FocusMillingPositionAdjustmentX = true;
				return false;
			}
			if (!ValidateInput(this.MillingPositionAdjustmentY, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
			{
				string message = GetInvalidRangeErrorMessage(MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
				ShowMessageUtility.ShowWarningMessage(
					ShowMessageUtility.GetActiveWindow(),
					this.Title,
					string.Empty,
					string.Empty,
					message);
				FocusMillingPositionAdjustmentY = true;
				return false;
			}
			if (!ValidateInput(this.MillingPositionAdjustmentZ, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
			{
				string message = GetInvalidRangeErrorMessage(MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
				ShowMessageUtility.ShowWarningMessage(
					ShowMessageUtility.GetActiveWindow(),
					this.Title,
					string.Empty,
					string.Empty,
					message);
				FocusMillingPositionAdjustmentZ = true;
				return false;
			}
			return true;
		}
		/// <summary>
		/// Writes the three groups in order and stops at the first failure with an error message;
		/// groups written before the failure are not reverted.
		/// </summary>
		protected virtual bool SetCustomAdjustmentValues()
		{
			if (!_machine.SetUserLengthCorrection(ScalingX, ScalingY, ScalingZ))
			{
				string message = GetSettingChangeFailureErrorMessage();
				ShowMessageUtility.ShowErrorMessage(
					ShowMessageUtility.GetActiveWindow(),
					this.Title,
					string.Empty,
					string.Empty,
					message);
				return false;
			}

			if (!_machine.SetUserRotaryBacksideCorrection(AaxisBacksideCorrection))
			{
				string message = GetSettingChangeFailureErrorMessage();
				ShowMessageUtility.ShowErrorMessage(
					ShowMessageUtility.GetActiveWindow(),
					this.Title,
					string.Empty,
					string.Empty,
					message);
				return false;
			}

			if (!_machine.SetUserOriginCorrection(MillingPositionAdjustmentX, MillingPositionAdjustmentY, MillingPositionAdjustmentZ))
			{
				string message = GetSettingChangeFailureErrorMessage();
				ShowMessageUtility.ShowErrorMessage(
					ShowMessageUtility.GetActiveWindow(),
					this.Title,
					string.Empty,
					string.Empty,
					message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Formats the range text with min as the first and max as the second argument;
		/// ShowValidationError attaches the same text to a property.
		/// </summary>
		protected string GetInvalidRangeErrorMessage(double minValue, double maxValue)
		{
			return string.Format(
				StringTable.Get(StringTable.TableType.CustomAdjustmentTable, "CustomAdjustment_InvalidRange"),
				minValue,
				maxValue);
		}

		protected string GetSettingChangeFailureErrorMessage()
		{
			return StringTable.Get(StringTable.TableType.SettingsTable, "Settings_ChangeFailure");
		}

		/// <summary>
		/// Inclusive on both ends, with the int compared against double limits. With -5000 to 5000,
		/// both -5000 and 5000 pass, while -5001 fails.
		/// </summary>
		protected bool ValidateInput(int inputValue, double minValue, double maxValue)
		{
			return inputValue >= minValue && maxValue >= inputValue;
		}

		/// <summary>
		/// Adds the range message as the property's error through AddError; HideValidationError
		/// removes it with RemoveError.
		/// </summary>
		protected void ShowValidationError(string propertyName, double minValue, double maxValue)
		{
			string message = string.Format(StringTable.Get(StringTable.TableType.CustomAdjustmentTable, "CustomAdjustment_InvalidRange"), minValue, maxValue);
			AddError(propertyName, message);
		}

		protected void HideValidationError(string propertyName)
		{
			RemoveError(propertyName);
		}
	}
}
