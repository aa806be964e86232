/*
 * Holds the UI-facing state of one disc adapter slot: its adapter ID, the text shown for it, an
 * image path and its status. Each setter raises PropertyChanged with the property's name only when
 * the value actually changes, so bound views refresh without redundant notifications.
 */
using Livet;

namespace VPDWX.Models
{
    /// <summary>
    /// 粗加工ユニット用ADC　１アダプターの情報
    /// UI用
    /// </summary>
    public class DiscAdapterStockerUIInfo : NotificationObject
    {
        #region メンバー
        private string _discAdapterID;
        private string _dispID;
        private string _imagePath;
        private DiscAdapterStatus _adapterStatus;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Only the ID is set here, and this assignment raises no notification. DisplayID and
        /// ImagePath stay null, and AdapterStatus stays at the enum's default, until they are
        /// assigned.
        /// </summary>
        public DiscAdapterStockerUIInfo(string discAdapterID)
        {
            _discAdapterID = discAdapterID;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// ADCのアダプター番号
        /// </summary>
        public string DiscAdapterID
        {
            get { return _discAdapterID; }
            set
            {
                // Strings are compared by value with ==, so assigning an equal string raises no
                // notification.
                if (_discAdapterID == value)
                {
                    return;
                }

                _discAdapterID = value;
                RaisePropertyChanged("DiscAdapterID");
            }
        }

        /// <summary>
        /// アダプターの表示文字
        /// </summary>
        public string DisplayID
        {
            get { return _dispID; }
            set 
            {
                if (_dispID == value)
                {
                    return;
                }

                _dispID = value;
                RaisePropertyChanged("DisplayID");
            }
        }

        /// <summary>
        /// アダプター番号に対応する画像
        /// </summary>
        public string ImagePath
        {
            get { return _imagePath; }
            set 
            {
                if (_imagePath == value)
                {
                    return;
                }

                _imagePath = value;
                RaisePropertyChanged("ImagePath");
            }
        }

        /// <summary>
        /// アダプターの状態
        /// </summary>
        public DiscAdapterStatus AdapterStatus
        {
            get { return _adapterStatus; }
            set
            {
                // An equal status returns early, leaving bound views untouched.
                if (_adapterStatus == value)
                {
                    return;
                }

                _adapterStatus = value;
                RaisePropertyChanged("AdapterStatus");
            }
        }
        #endregion
    }
}
