/*
 * Bindable model for a circular progress indicator: a numeric value and a status color, each
 * raising PropertyChanged only when its value actually changes.
 */
using Livet;
using System.Windows.Media;

using VPDWX.Utilities;

namespace VPDWX.Models
{
    public class CircularProgressBarInfo : NotificationObject
    {
        #region プロパティ

        private double _value;
        private Color _statusColor;

        #endregion プロパティ

        #region コンストラクタ

        public CircularProgressBarInfo()
        {
            // Starts at 0 with the unset color from ColorDefinitions; Value has no range check, so
            // callers decide its scale.
            Value = 0;
            StatusColor = ColorDefinitions.ArcProgressColors.UnsetColorBrush;
        }

        #endregion コンストラクタ

        #region アクセサ

        /// <summary>
        /// 値
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }

            set
            {
                if (_value == value)
                {
                    return;
                }

                _value = value;
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// ステータスに応じた色
        /// </summary>
        public Color StatusColor
        {
            get
            {
                return _statusColor;
            }

            set
            {
                // Color is a struct compared by value, so assigning an equal color raises no
                // notification.
                if (_statusColor == value)
                {
                    return;
                }

                _statusColor = value;
                RaisePropertyChanged("StatusColor");
            }
        }

        #endregion アクセサ
    }
}
