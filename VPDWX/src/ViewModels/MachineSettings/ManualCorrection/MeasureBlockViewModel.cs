/*
 * Backs the block measurement tab of the dimension input screen, exposing seven measured values,
 * X1, X2, Y1, Y2, Y3, Z1 and Z2, for two-way binding. Each value is read from and written to the
 * shared ManualCorrectionBlockDimension object rather than a field of its own, so edits land
 * directly in that data. Validity is computed by the dimension object. Each setter raises change
 * notifications for the value and for its matching IsValid flag, so the view refreshes both.
 */
using System.Windows;
using Livet;
using VPDWX.Common;
using VPDWX.Models.ManualCorrection;

namespace VPDWX.ViewModels.MachineSettings.ManualCorrection
{
    /// <summary>
    /// 「寸法計測結果入力」画面の「ブロック計測」のタブのビューのビューモデル
    /// </summary>
    public sealed class MeasureBlockViewModel : ViewModel
    {
        /// <summary>
        /// 寸法データ
        /// </summary>
        private readonly ManualCorrectionBlockDimension _blockDimension;

        /// <summary>
        /// X軸1の値
        /// </summary>
        public int X1
        {
            get { return _blockDimension.X1; }
            set
            {
                // Assigning an unchanged value returns without any notification. Every setter in
                // this class follows the same pattern.
                if (_blockDimension.X1 == value)
                {
                    return;
                }

                _blockDimension.X1 = value;
                RaisePropertyChanged();
                // IsValidX1 is a getter only and cannot raise its own notification, so it is
                // announced here after X1 changes and the view reads the validity again.
                RaisePropertyChanged(nameof(IsValidX1));
            }
        }

        /// <summary>
        /// X軸2の値
        /// </summary>
        public int X2
        {
            get { return _blockDimension.X2; }
            set
            {
                if (_blockDimension.X2 == value)
                {
                    return;
                }

                _blockDimension.X2 = value;
                RaisePropertyChanged();
                // For example, setting X2 from 0 to 5 raises X2 and IsValidX2, while setting it to
                // 5 again raises nothing.
                RaisePropertyChanged(nameof(IsValidX2));
            }
        }

        /// <summary>
        /// Y軸1の値
        /// </summary>
        public int Y1
        {
            get { return _blockDimension.Y1; }
            set
            {
                if (_blockDimension.Y1 == value)
                {
                    return;
                }

                _blockDimension.Y1 = value;
                RaisePropertyChanged();
                // Each setter announces only its own validity flag, so changing Y1 makes the view
                // read IsValidY1 again but none of the other flags.
                RaisePropertyChanged(nameof(IsValidY1));
            }
        }

        /// <summary>
        /// Y軸2の値
        /// </summary>
        public int Y2
        {
            get { return _blockDimension.Y2; }
            set
            {
                if (_blockDimension.Y2 == value)
                {
                    return;
                }

                _blockDimension.Y2 = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsValidY2));
            }
        }

        /// <summary>
        /// Y軸3の値
        /// </summary>
        public int Y3
        {
            get { return _blockDimension.Y3; }
            set
            {
                if (_blockDimension.Y3 == value)
                {
                    return;
                }

                _blockDimension.Y3 = value;
                RaisePropertyChanged();
                // Y is the only axis here with three values; X and Z have two each.
                RaisePropertyChanged(nameof(IsValidY3));
            }
        }

        /// <summary>
        /// Z軸1の値
        /// </summary>
        public int Z1
        {
            get { return _blockDimension.Z1; }
            set
            {
                if (_blockDimension.Z1 == value)
                {
                    return;
                }

                _blockDimension.Z1 = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsValidZ1));
            }
        }

        /// <summary>
        /// Z軸2の値
        /// </summary>
        public int Z2
        {
            get { return _blockDimension.Z2; }
            set
            {
                if (_blockDimension.Z2 == value)
                {
                    return;
                }

                _blockDimension.Z2 = value;
                RaisePropertyChanged();
                // Z2 is the last bound value. The getters below only forward to the dimension
                // object.
                RaisePropertyChanged(nameof(IsValidZ2));
            }
        }

        /// <summary>
        /// X軸1の値が有効かどうか
        /// </summary>
        public bool IsValidX1
        {
            // Read straight from the dimension object on each access, so it reflects whatever X1
            // value is stored there at that moment.
            get { return _blockDimension.IsValidX1; }
        }

        /// <summary>
        /// X軸2の値が有効かどうか
        /// </summary>
        public bool IsValidX2
        {
            get { return _blockDimension.IsValidX2; }
        }

        /// <summary>
        /// Y軸1の値が有効かどうか
        /// </summary>
        public bool IsValidY1
        {
            get { return _blockDimension.IsValidY1; }
        }

        /// <summary>
        /// Y軸2の値が有効かどうか
        /// </summary>
        public bool IsValidY2
        {
            get { return _blockDimension.IsValidY2; }
        }

        /// <summary>
        /// Y軸3の値が有効かどうか
        /// </summary>
        public bool IsValidY3
        {
            // This view model applies no rule of its own; the result comes entirely from the
            // dimension object.
            get { return _blockDimension.IsValidY3; }
        }

        /// <summary>
        /// Z軸1の値が有効かどうか
        /// </summary>
        public bool IsValidZ1
        {
            get { return _blockDimension.IsValidZ1; }
        }

        /// <summary>
        /// Z軸2の値が有効かどうか
        /// </summary>
        public bool IsValidZ2
        {
            get { return _blockDimension.IsValidZ2; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="blockDimension">寸法データ</param>
        public MeasureBlockViewModel(ManualCorrectionBlockDimension blockDimension)
        {
            // All seven values and their validity flags are read from and written to this one
            // object.
            _blockDimension = blockDimension;
        }

    }
}
