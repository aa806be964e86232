/*
 * Holds the DWX-53DC custom adjustment values: three length scaling values and three origin
 * (milling position) offsets, all integers. GetCurrentCustomAdjustmentValues loads them from the
 * machine through the properties. Each property setter checks its new value against the integer
 * threshold range and shows or hides a field error. ValidateCustomAdjustmentValues rechecks all
 * six before writing and focuses the first bad field, and SetCustomAdjustmentValues then sends the
 * scaling values followed by the origin values. The ranges are fixed here for this model, while
 * validation, error display and message text come from base-class helpers.
 */
using VPDWX.Models;
using VPDWX.Utilities;
using System.Windows;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// Class for ViewModel of CustomAdjustment for DWX-53DC.
    /// </summary>
    public class CustomAdjustmentViewModel_53DC : CustomAdjustmentViewModel
    {
        #region Private Member variables

        /// <summary>
        /// The same instance passed to the base constructor, kept with its concrete type so the
        /// model-specific get and set adjustment calls can be made.
        /// </summary>
        private readonly DWX53DC _dwx53DC;
        /// <summary>
        /// Backing fields for the six properties; they start at 0 and keep their current values
        /// whenever a read from the machine fails.
        /// </summary>
        private int _scalingX;
        private int _scalingY;
        private int _scalingZ;
        private int _millingPositionAdjustmentX;
        private int _millingPositionAdjustmentY;
        private int _millingPositionAdjustmentZ;

        #endregion

        #region Override Member variables

        /// <summary>
        /// Min Value of Scaling:
        /// 95%
        /// </summary>
        protected override double ScalingMinValue { get; } = 95;

        /// <summary>
        /// Max Value of Scaling:
        /// 105%
        /// </summary>
        protected override double ScalingMaxValue { get; } = 105;

        /// <summary>
        /// Min Threshold Value of Scaling:
        /// -50000
        /// </summary>
        protected override int ScalingMinThresholdValue { get;} = -50000;

        /// <summary>
        /// Max Threshold Value of Scaling:
        /// 50000
        /// </summary>
        protected override int ScalingMaxThresholdValue { get;} = 50000;

        /// <summary>
        /// Min Value of MillingPositionAdjustment:
        /// -0.1mm
        /// </summary>
        protected override double MillingPositionAdjustmentMinValue { get; } = -0.1;

        /// <summary>
        /// Max Value of MillingPositionAdjustment:
        /// 0.1mm
        /// </summary>
        protected override double MillingPositionAdjustmentMaxValue { get; } = 0.1;

        /// <summary>
        /// Min Threshold Value of MillingPositionAdjustment:
        /// -100
        /// </summary>
        protected override int MillingPositionAdjustmentMinThresholdValue { get; } = -100;

        /// <summary>
        /// Max Threshold Value of MillingPositionAdjustment:
        /// 100
        /// </summary>
        protected override int MillingPositionAdjustmentMaxThresholdValue { get; } = 100;

        #endregion

        /// <summary>
        /// CustomAdjustmentViewModel_53DC Constructor.
        /// </summary>
        /// <param name="machine">DWX53DC Instance.</param>
        public CustomAdjustmentViewModel_53DC(DWX53DC machine) : base(machine)
        {
            // Stores the concrete machine; the base constructor has already received the same
            // object.
            _dwx53DC = machine;
        }

        /// <summary>
        /// Scaling X Property.
        /// </summary>
        public override int ScalingX
        {
            get
            {
                return _scalingX;
            }
            set
            {
                // Setting the same value returns at once, so no change notification or validation
                // is repeated.
                if (_scalingX == value) return;
                // The value is stored and announced before it is checked, so an out-of-range entry
                // stays in the field and is caught again by ValidateCustomAdjustmentValues before
                // anything is sent.
                _scalingX = value;
                RaisePropertyChanged();
                // The check uses the integer threshold pair, while the error is given the
                // ScalingMinValue to ScalingMaxValue percentage range for display.
                if (!ValidateInput(value, ScalingMinThresholdValue, ScalingMaxThresholdValue))
                {
                    ShowValidationError("ScalingX", ScalingMinValue, ScalingMaxValue);
                    return;
                }
                // Clears any error shown earlier for this field once a value passes the check.
                HideValidationError("ScalingX");
            }
        }

        /// <summary>
        /// Scaling Y Property.
        /// </summary>
        public override int ScalingY
        {
            get
            {
                return _scalingY;
            }
            set
            {
                // Same pattern as ScalingX: skip an unchanged value, store and notify, then show
                // or hide the ScalingY field error.
                if (_scalingY == value) return;
                _scalingY = value;
                RaisePropertyChanged();
                if (!ValidateInput(value, ScalingMinThresholdValue, ScalingMaxThresholdValue))
                {
                    ShowValidationError("ScalingY", ScalingMinValue, ScalingMaxValue);
                    return;
                }
                HideValidationError("ScalingY");
            }
        }

        /// <summary>
        /// Scaling Z Property.
        /// </summary>
        public override int ScalingZ
        {
            get
            {
                return _scalingZ;
            }
            set
            {
                // Same pattern as ScalingX, reporting against the ScalingZ field name.
                if (_scalingZ == value) return;
                _scalingZ = value;
                RaisePropertyChanged();
                if (!ValidateInput(value, ScalingMinThresholdValue, ScalingMaxThresholdValue))
                {
                    ShowValidationError("ScalingZ", ScalingMinValue, ScalingMaxValue);
                    return;
                }
                HideValidationError("ScalingZ");
            }
        }

        /// <summary>
        /// MillingPositionAdjustment X Property.
        /// </summary>
        public override int MillingPositionAdjustmentX
        {
            get
            {
                return _millingPositionAdjustmentX;
            }
            set
            {
                // Same pattern as the scaling setters, but with the milling-position threshold
                // pair for the check and the millimetre range for the error display.
                if (_millingPositionAdjustmentX == value) return;
                _millingPositionAdjustmentX = value;
                RaisePropertyChanged();
                if (!ValidateInput(value, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
                {
                    ShowValidationError("MillingPositionAdjustmentX", MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
                    return;
                }
                HideValidationError("MillingPositionAdjustmentX");
            }
        }

        /// <summary>
        /// MillingPositionAdjustment Y Property.
        /// </summary>
        public override int MillingPositionAdjustmentY
        {
            get
            {
                return _millingPositionAdjustmentY;
            }
            set
            {
                // Same pattern as MillingPositionAdjustmentX, reporting against the Y field name.
                if (_millingPositionAdjustmentY == value) return;
                _millingPositionAdjustmentY = value;
                RaisePropertyChanged();
                if (!ValidateInput(value, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
                {
                    ShowValidationError("MillingPositionAdjustmentY", MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
                    return;
                }
                HideValidationError("MillingPositionAdjustmentY");
            }
        }

        /// <summary>
        /// MillingPositionAdjustment Z Property.
        /// </summary>
        public override int MillingPositionAdjustmentZ
        {
            get
            {
                return _millingPositionAdjustmentZ;
            }
            set
            {
                // Same pattern as MillingPositionAdjustmentX, reporting against the Z field name.
                if (_millingPositionAdjustmentZ == value) return;
                _millingPositionAdjustmentZ = value;
                RaisePropertyChanged();
                if (!ValidateInput(value, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
                {
                    ShowValidationError("MillingPositionAdjustmentZ", MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
                    return;
                }
                HideValidationError("MillingPositionAdjustmentZ");
            }
        }

        /// <summary>
        /// Gets current Custom Adjustment values
        /// </summary>
        protected override void GetCurrentCustomAdjustmentValues()
        {
            // Values are assigned through the properties, so each loaded value runs its setter's
            // check and can show a field error straight away; if the read fails, the three scaling
            // properties keep what they held.
            if (_dwx53DC.GetLengthAdjustment(out int x, out int y, out int z))
            {
                ScalingX = x;
                ScalingY = y;
                ScalingZ = z;
            }
            // The origin values are read independently, so a failed scaling read does not stop
            // them from loading.
            if (_dwx53DC.GetOriginAdjustment(out int adjustX, out int adjustY, out int adjustZ))
            {
                MillingPositionAdjustmentX = adjustX;
                MillingPositionAdjustmentY = adjustY;
                MillingPositionAdjustmentZ = adjustZ;
            }
        }

        /// <summary>
        /// Validate values before setting them as Custom Adjustments.
        /// </summary>
        protected override bool ValidateCustomAdjustmentValues()
        {
            // All focus flags are cleared first so that only the field that fails below receives
            // focus.
            FocusScalingX = false;
            FocusScalingY = false;
            FocusScalingZ = false;
            FocusMillingPositionAdjustmentX = false;
            FocusMillingPositionAdjustmentY = false;
            FocusMillingPositionAdjustmentZ = false;
            // Checks run in a fixed order, scaling X, Y, Z and then milling X, Y, Z, and stop at
            // the first failure; for example, with ScalingY and MillingPositionAdjustmentX both
            // invalid, only ScalingY is reported and focused.
            if (!ValidateInput(ScalingX, ScalingMinThresholdValue, ScalingMaxThresholdValue))
            {
                // The warning shows the display range, not the integer thresholds used for the
                // check.
                var errorMessages = GetInvalidRangeErrorMessage(ScalingMinValue, ScalingMaxValue);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, errorMessages, MessageBoxButton.OK);
                FocusScalingX = true;
                return false;
            }
            if (!ValidateInput(ScalingY, ScalingMinThresholdValue, ScalingMaxThresholdValue))
            {
                var errorMessages = GetInvalidRangeErrorMessage(ScalingMinValue, ScalingMaxValue);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, errorMessages, MessageBoxButton.OK);
                FocusScalingY = true;
                return false;
            }
            if (!ValidateInput(ScalingZ, ScalingMinThresholdValue, ScalingMaxThresholdValue))
            {
                var errorMessages = GetInvalidRangeErrorMessage(ScalingMinValue, ScalingMaxValue);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, errorMessages, MessageBoxButton.OK);
                FocusScalingZ = true;
                return false;
            }
            // The milling checks use their own threshold pair and their millimetre range in the
            // warning.
            if (!ValidateInput(MillingPositionAdjustmentX, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
            {
                var errorMessages = GetInvalidRangeErrorMessage(MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, errorMessages, MessageBoxButton.OK);
                FocusMillingPositionAdjustmentX = true;
                return false;
            }
            if (!ValidateInput(MillingPositionAdjustmentY, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
            {
                var errorMessages = GetInvalidRangeErrorMessage(MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, errorMessages, MessageBoxButton.OK);
                FocusMillingPositionAdjustmentY = true;
                return false;
            }
            if (!ValidateInput(MillingPositionAdjustmentZ, MillingPositionAdjustmentMinThresholdValue, MillingPositionAdjustmentMaxThresholdValue))
            {
                var errorMessages = GetInvalidRangeErrorMessage(MillingPositionAdjustmentMinValue, MillingPositionAdjustmentMaxValue);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, errorMessages, MessageBoxButton.OK);
                FocusMillingPositionAdjustmentZ = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the Custom Adjustment values to DWX.
        /// </summary>
        protected override bool SetCustomAdjustmentValues()
        {
            // Set Scaling.
            if (!_dwx53DC.SetLengthAdjustment(ScalingX, ScalingY, ScalingZ))
            {
                // If scaling fails, the origin values are never sent.
                var errorMessages = GetSettingChangeFailureErrorMessage();
                ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, errorMessages);
                return false;
            }
            // Set MillingPositionAdjustment.
            if (!_dwx53DC.SetOriginAdjustment(MillingPositionAdjustmentX, MillingPositionAdjustmentY, MillingPositionAdjustmentZ))
            {
                // SetLengthAdjustment has already returned true by this point and nothing undoes
                // it, so a failure here reports an error after scaling was sent.
                var errorMessages = GetSettingChangeFailureErrorMessage();
                ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, errorMessages);
                return false;
            }
            return true;
        }
    }
}
