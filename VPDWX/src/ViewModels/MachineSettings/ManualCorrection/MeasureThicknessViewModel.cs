/*
 * Backs the thickness measurement tab of the dimension input screen, exposing four measured
 * values, ZX1, ZX2, ZY1 and ZY2, for two-way binding. The values live in the shared
 * ManualCorrectionThicknessDimension object and are written straight into it, and each validity
 * flag is read from that object. A setter that stores a new value notifies both the value and its
 * IsValid flag, so the view re-evaluates the flag after each edit.
 */
using System.Windows;
using Livet;
using VPDWX.Common;
using VPDWX.Models.ManualCorrection;

namespace VPDWX.ViewModels.MachineSettings.ManualCorrection
{
    /// <summary>
    /// 「寸法計測結果入力」画面の「厚み計測」のタブのビューのビューモデル
    /// </summary>
    public sealed class MeasureThicknessViewModel : ViewModel
    {
        /// <summary>
        /// 寸法データ
        /// </summary>
        private readonly ManualCorrectionThicknessDimension _thicknessDimension;

        /// <summary>
        /// 寸法計測（ZX1）
        /// </summary>
        public int ZX1
        {
            get { return _thicknessDimension.ZX1; }
            set
            {
                // An unchanged value is ignored without notification. The other three setters do
                // the same.
                if (_thicknessDimension.ZX1 == value)
                {
                    return;
                }

                _thicknessDimension.ZX1 = value;
                RaisePropertyChanged();
                // The validity flag is a getter only, so its change is announced here and the view
                // reads it again.
                RaisePropertyChanged(nameof(IsValidZX1));
            }
        }

        /// <summary>
        /// 寸法計測（ZX2）
        /// </summary>
        public int ZX2
        {
            get { return _thicknessDimension.ZX2; }
            set
            {
                if (_thicknessDimension.ZX2 == value)
                {
                    return;
                }

                _thicknessDimension.ZX2 = value;
                RaisePropertyChanged();
                // For example, setting ZX2 from 10 to 12 raises ZX2 and IsValidZX2, while setting
                // 12 again raises nothing.
                RaisePropertyChanged(nameof(IsValidZX2));
            }
        }

        /// <summary>
        /// 寸法計測（ZY1）
        /// </summary>
        public int ZY1
        {
            get { return _thicknessDimension.ZY1; }
            set
            {
                if (_thicknessDimension.ZY1 == value)
                {
                    return;
                }

                _thicknessDimension.ZY1 = value;
                RaisePropertyChanged();
                // Only ZY1's own flag is announced, so the other flags are not re-read by the view
                // after this edit.
                RaisePropertyChanged(nameof(IsValidZY1));
            }
        }

        /// <summary>
        /// 寸法計測（ZY2）
        /// </summary>
        public int ZY2
        {
            get { return _thicknessDimension.ZY2; }
            set
            {
                if (_thicknessDimension.ZY2 == value)
                {
                    return;
                }

                _thicknessDimension.ZY2 = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsValidZY2));
            }
        }

        /// <summary>
        /// 寸法計測（ZX1）の値が有効かどうか
        /// </summary>
        public bool IsValidZX1
        {
            // Forwards to the dimension object, which holds the validity rule; this view model
            // applies none of its own.
            get { return _thicknessDimension.IsValidZX1; }
        }

        /// <summary>
        /// 寸法計測（ZX2）の値が有効かどうか
        /// </summary>
        public bool IsValidZX2
        {
            get { return _thicknessDimension.IsValidZX2; }
        }

        /// <summary>
        /// 寸法計測（ZY1）の値が有効かどうか
        /// </summary>
        public bool IsValidZY1
        {
            get { return _thicknessDimension.IsValidZY1; }
        }

        /// <summary>
        /// 寸法計測（ZY2）の値が有効かどうか
        /// </summary>
        public bool IsValidZY2
        {
            get { return _thicknessDimension.IsValidZY2; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="thicknessDimension">寸法データ</param>
        public MeasureThicknessViewModel(ManualCorrectionThicknessDimension thicknessDimension)
        {
            // All four values and their validity flags are read from and written to this one
            // object.
            _thicknessDimension = thicknessDimension;
        }
    }
}
