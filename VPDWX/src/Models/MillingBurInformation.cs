/*
 * Describes one tool type and keeps per-unit data for the units of that type. The constructor
 * sizes the WorkTime, IsNearLifeTime and IsOverLifeTime lists to maxSubIndex entries, so index i
 * in each list refers to the same unit. TypeNumber, Name and LifeTime notify only on real changes.
 * The three lists have getters only and are changed in place rather than replaced. Copy rebuilds
 * all three lists from a source element by element, and Clear resets the values but keeps the list
 * lengths.
 */
using Livet;

namespace VPDWX.Models
{
    /// <summary>
    /// 工具情報
    /// </summary>
    public class MillingBurInformation : NotificationObject
    {
        #region TypeNumber

        private uint _typeNumber;

        /// <summary>
        /// 工具番号
        /// </summary>
        public uint TypeNumber
        {
            get
            {
                return _typeNumber;
            }
            set
            {
                if (_typeNumber == value)
                    return;

                _typeNumber = value;
                RaisePropertyChanged(nameof(TypeNumber));
            }
        }
        #endregion

        #region Name

        private string _name = string.Empty;

        /// <summary>
        /// 工具名称
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value)
                    return;

                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }
        #endregion

        #region LifeTime

        private int _lifeTime;

        /// <summary>
        /// 工具寿命
        /// </summary>
        public int LifeTime
        {
            get
            {
                return _lifeTime;
            }
            set
            {
                if (_lifeTime == value)
                    return;

                _lifeTime = value;
                RaisePropertyChanged(nameof(LifeTime));
            }
        }
        #endregion

        #region workTime

        /// <summary>
        /// The list is created once and has no setter, so callers add, remove or assign elements
        /// instead of swapping in a new collection.
        /// </summary>
        private ObservableSynchronizedCollection<int> _workTime = new ObservableSynchronizedCollection<int>();

        /// <summary>
        /// 工具の使用時間
        /// </summary>
        public ObservableSynchronizedCollection<int> WorkTime
        {
            get
            {
                return _workTime;
            }
        }
        #endregion

        #region bNearLifeTime

        private ObservableSynchronizedCollection<bool> _bNearLifeTime = new ObservableSynchronizedCollection<bool>();

        /// <summary>
        /// 所定の時間数切削可能な寿命状態か(寿命間近) 
        /// </summary>
        public ObservableSynchronizedCollection<bool> IsNearLifeTime
        {
            get
            {
                return _bNearLifeTime;
            }
        }
        #endregion

        #region bOverLifeTime

        private ObservableSynchronizedCollection<bool> _bOverLifeTime = new ObservableSynchronizedCollection<bool>();

        /// <summary>
        /// 使用禁止状態か（寿命を超え過ぎている）
        /// </summary>
        public ObservableSynchronizedCollection<bool> IsOverLifeTime
        {
            get
            {
                return _bOverLifeTime;
            }
        }
        #endregion

        /// <summary>
        /// Represents MillingBurInformation information
        /// </summary>
        /// <param name="typeNumber">bur type</param>
        /// <param name="maxSubIndex">subIndex of bur of the same type</param>
        public MillingBurInformation(uint typeNumber, int maxSubIndex)
        {
            // The field is set directly, so no PropertyChanged is raised during construction.
            _typeNumber = typeNumber;
            // A maxSubIndex of 0 or less leaves the lists empty. For example, 3 gives WorkTime [0,
            // 0, 0] and two boolean lists of three false values.
            for (int i = 0; i < maxSubIndex; i++) {
                _workTime.Add(0);
                _bNearLifeTime.Add(false);
                _bOverLifeTime.Add(false);
            }
        }

        /// <summary>
        /// コピー
        /// </summary>
        /// <param name="src">コピー元</param>
        public void Copy(MillingBurInformation src)
        {
            // A null source throws before any field is changed.
            if (src == null)
            {
                throw new System.ArgumentNullException(nameof(src));
            }

            // These go through the setters, so only values that differ raise PropertyChanged.
            this.TypeNumber = src.TypeNumber;
            this.Name = src.Name;
            this.LifeTime = src.LifeTime;

            // After Copy, the list lengths follow the source rather than the maxSubIndex given to
            // this object's constructor.
            this.WorkTime.Clear();
            for (int i = 0; i < src.WorkTime.Count; ++i)
            {
                // 対象の工具.使用時間のリストの参照が子で更新しても親で更新されないように「add」によってコレクションを更新
                this.WorkTime.Add(src.WorkTime[i]);
            }
            // The life-state lists are copied element by element too, so this object's lists stay
            // independent of the source.
            this.IsNearLifeTime.Clear();
            for (int i = 0; i < src.IsNearLifeTime.Count; ++i)
            {
                this.IsNearLifeTime.Add(src.IsNearLifeTime[i]);
            }
            this.IsOverLifeTime.Clear();
            for (int i = 0; i < src.IsOverLifeTime.Count; ++i)
            {
                this.IsOverLifeTime.Add(src.IsOverLifeTime[i]);
            }
        }

        /// <summary>
        /// Resets the name, the life value and every per-unit entry, but keeps TypeNumber and the
        /// list lengths so that existing indexes stay valid.
        /// </summary>
        public void Clear()
        {
            Name = string.Empty;
            LifeTime = 0;
            for (int i = 0; i< this.WorkTime.Count; ++i) {
                // Elements are assigned in place, so the list keeps its length and identity.
                this.WorkTime[i] = 0;
            }
            for (int i = 0; i < this.IsNearLifeTime.Count; ++i) {
                this.IsNearLifeTime[i] = false;
            }
            for (int i = 0;i < this.IsOverLifeTime.Count; ++i) {
                this.IsOverLifeTime[i]= false;
            }
        }
    }
}
