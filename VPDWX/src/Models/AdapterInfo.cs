/*
 * Holds the adapter stocker state shown for one machine: one adapter ID and one
 * AdapterMagazineJobStatus per stocker slot, kept in two parallel collections whose length the
 * constructor fixes. It also holds the main clamp's home slot, its current and previous adapter
 * ID, and an over-limit flag. Update copies a freshly read snapshot into this instance, so bound
 * views keep the same objects and only receive change notifications. The clamp checks treat
 * ADAPTER_NONE and empty strings as no adapter, and subclasses can redefine both that marker and
 * the checks.
 */
using Livet;

namespace VPDWX.Models
{
    public class AdapterInfo : NotificationObject
    {
        #region プロパティ

        /// <summary>
        /// Marker for an empty clamp, written by Clear; virtual so a model with other ID codes can
        /// supply its own value.
        /// </summary>
        protected virtual string ADAPTER_NONE { get; } = "-";

        private int _mainClampHomeStockerIndex;
        private string _mainClampId = string.Empty;
        private string _lastMainClampId = string.Empty;
        private bool _numberOfAdaptersMoreThanPermitted;

        public ObservableSynchronizedCollection<string> AdapterIds { get; } = new ObservableSynchronizedCollection<string>();
        public ObservableSynchronizedCollection<AdapterMagazineJobStatus> JobStatus { get; } = new ObservableSynchronizedCollection<AdapterMagazineJobStatus>();

        #endregion プロパティ

        #region コンストラクタ

        public AdapterInfo(int discAdapterStockerSize)
        {
            // Both collections get exactly discAdapterStockerSize entries, empty IDs and NO_USE,
            // so index i in AdapterIds and JobStatus always refers to the same slot; a size of 0
            // leaves both empty.
            AdapterIds.Clear();
            JobStatus.Clear();
            for (int i = 0; i < discAdapterStockerSize; i++)
            {
                AdapterIds.Add(string.Empty);
                JobStatus.Add(AdapterMagazineJobStatus.NO_USE);
            }
        }

        #endregion コンストラクタ

        #region メソッド

        public virtual void Clear()
        {
            // -1 marks no home slot, and both clamp IDs become the marker rather than empty, so
            // the next Update records "no adapter" as the previous value.
            MainClampHomeStockerIndex           = -1;
            MainClampId                         = ADAPTER_NONE;
            LastMainClampId                     = ADAPTER_NONE;
            NumberOfAdaptersMoreThanPermitted   = false;

            for (int i = 0; i < AdapterIds.Count; i++)
            {
                AdapterIds[i] = string.Empty;
                JobStatus[i] = AdapterMagazineJobStatus.NO_USE;
            }
        }

        public virtual void Update(AdapterInfo adapterInfo)
        {
            MainClampHomeStockerIndex           = adapterInfo.MainClampHomeStockerIndex;
            // The current ID must be saved before it is overwritten: with MainClampId "A1" and an
            // incoming "B2", LastMainClampId becomes "A1" and IsMainClampAdapterChanged returns
            // true until the next Update. The slot loop indexes adapterInfo by this instance's
            // count, so the source needs at least as many slots.
            LastMainClampId                     = MainClampId;
            MainClampId                         = adapterInfo.MainClampId;
            NumberOfAdaptersMoreThanPermitted   = adapterInfo.NumberOfAdaptersMoreThanPermitted;

            for (int i = 0; i < AdapterIds.Count; i++)
            {
                AdapterIds[i]   = adapterInfo.AdapterIds[i];
                JobStatus[i]    = adapterInfo.JobStatus[i];
            }
        }

        public virtual bool IsAdapterSetInMainClamp()
        {
            return (MainClampId != ADAPTER_NONE && !string.IsNullOrEmpty(MainClampId));
        }

        public virtual bool IsLastAdapterSetInMainClamp()
        {
            return (LastMainClampId != ADAPTER_NONE && !string.IsNullOrEmpty(LastMainClampId));
        }

        public virtual bool IsMainClampAdapterChanged()
        {
            return (MainClampId != LastMainClampId);
        }

        #endregion メソッド

        #region アクセサ

        /// <summary>
        /// アダプタ集積機構 メインクランパーのホームポジション位置に対応したストッカー位置
        /// </summary>
        public int MainClampHomeStockerIndex
        {
            get { return _mainClampHomeStockerIndex; }
            set
            {
                if (_mainClampHomeStockerIndex == value)
                {
                    return;
                }

                _mainClampHomeStockerIndex = value;
                RaisePropertyChanged("MainClampHomeStockerIndex");
            }
        }

        /// <summary>
        /// 現在メインクランパーでロード中のアダプタID
        /// </summary>
        public string MainClampId
        {
            get { return _mainClampId; }
            set
            {
                if (_mainClampId == value)
                {
                    return;
                }

                _mainClampId = value;
                RaisePropertyChanged("MainClampId");
            }
        }

        /// <summary>
        /// 前回のメインクランパーでロードしたアダプタのID(アダプタ無しなら -)
        /// </summary>
        public string LastMainClampId
        {
            get { return _lastMainClampId; }
            set
            {
                if (_lastMainClampId == value)
                {
                    return;
                }

                _lastMainClampId = value;
                RaisePropertyChanged("LastMainClampId");
            }
        }

        /// <summary>
        /// 使用できるアダプタ数を超えているか
        /// </summary>
        public virtual bool NumberOfAdaptersMoreThanPermitted
        {
            get { return _numberOfAdaptersMoreThanPermitted; }
            set
            {
                if (_numberOfAdaptersMoreThanPermitted == value)
                {
                    return;
                }

                _numberOfAdaptersMoreThanPermitted = value;
                RaisePropertyChanged("NumberOfAdaptersMoreThanPermitted");
            }
        }

        #endregion アクセサ
    }
}
