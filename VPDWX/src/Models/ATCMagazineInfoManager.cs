/*
 * Polls a remote controller for the magazine state of the rough-milling unit. It keeps two
 * observable lists: one entry per bar type, holding its name, work times and life-time flags, and
 * one entry per stocker, holding which type and sub index is inserted there. The call order is
 * Initialize, then StartUpdateTimer. After that, two dispatcher timers each refresh one entry per
 * tick in round-robin order. The UpdateAll methods refresh every entry at once, and only
 * UpdateAllMillingburInformation fetches the life-time flags. ExistLifeTimeReachedMillingbur joins
 * the two lists by using each stocker's type number and sub index as one-based indexes into the
 * bar list.
 */
using System;
using System.Windows.Threading;
using Livet;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;

namespace VPDWX.Models
{
    /// <summary>
    /// 粗加工ユニットのATCマガジン情報を取得
    /// </summary>
    public class ATCMagazineInfoManager : NotificationObject
    {
        #region メンバー
        // 粗加工ユニット
        protected RemoteController _controller;

        /// <summary>
        /// Both timers run on the dispatcher thread at background priority every 2 seconds. Each
        /// tick refreshes only one bar type or one stocker, so a full pass over N entries takes
        /// about 2N seconds.
        /// </summary>
        DispatcherTimer BurInformationTimer = new DispatcherTimer(DispatcherPriority.Background)
        {
            Interval = TimeSpan.FromSeconds(2)
        };
        /// <summary>
        /// One-based number of the bar type that the next bar tick queries. It wraps from
        /// ToolTypeSize back to 1.
        /// </summary>
        private int _burNumber = 1;             // バー情報取得カウンタ用

        DispatcherTimer StockerInformationTimer = new DispatcherTimer(DispatcherPriority.Background)
        {
            Interval = TimeSpan.FromSeconds(2)
        };
        /// <summary>
        /// One-based stocker number for the next stocker tick. It wraps from MillingburStockerSize
        /// back to 1.
        /// </summary>
        private int _stockerNumber = 1;         // バーの格納位置情報取得カウンタ用

        // バー別　インフォメーションリスト
        private ObservableSynchronizedCollection<MillingBurInformation> _millingBurInformations = new ObservableSynchronizedCollection<MillingBurInformation>();

        // バー格納位置　インフォメーションリスト
        private ObservableSynchronizedCollection<MillingBurStockerInformation> _millingBurStockerInformations = new ObservableSynchronizedCollection<MillingBurStockerInformation>();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ATCMagazineInfoManager(RemoteController controller)
        {
            _controller = controller;
        }
        #endregion

        #region インスタンスメソッド
        /// <summary>
        /// インスタンス化
        /// </summary>
        public void Initialize()
        {
            // MillingburStockerSize, ToolTypeSize and SameToolTypeSize must be set before this
            // call, because they fix how many entries are created. Every later loop indexes the
            // lists by these same sizes.
            this.MillingBurStockerInformations.Clear();
            this.MillingBurInformations.Clear();

            for (int i = 0; i < this.MillingburStockerSize; i++)
            {
                this.MillingBurStockerInformations.Add(new MillingBurStockerInformation());
                // ToolNumber starts as the one-based stocker position.
                // UpdateMillingburStockerInformation later replaces it with the logical number the
                // controller reports.
                MillingBurStockerInformations[i].ToolNumber = (uint)(i + 1);
            }

            for (int i = 0; i < this.ToolTypeSize; i++)
            {
                // Entry i is given type number i + 1, so type n always sits at index n - 1. Every
                // lookup in this class relies on that.
                this.MillingBurInformations.Add(new MillingBurInformation((uint)(i + 1), SameToolTypeSize));
            }

            // The timers do nothing until StartUpdateTimer is called, and their handlers index
            // lists that only exist after the loops above.
            BurInformationTimer.Tick += (sender, e) => UpdateBurInformation_Tick(sender, e);
            StockerInformationTimer.Tick += (sender, e) => UpdateStockerInformation_Tick(sender, e);
        }

        public void StartUpdateTimer()
        {
            this.BurInformationTimer.Start();
            this.StockerInformationTimer.Start();
        }

        /// <summary>
        /// Polling is stopped before the entries are reset, so no tick writes controller data into
        /// the cleared lists. StartUpdateTimer must be called again to resume. _burNumber and
        /// _stockerNumber are not reset, so polling continues where it stopped.
        /// </summary>
        public void ClearATCMagazineInfo()
        {
            this.BurInformationTimer.Stop();
            this.StockerInformationTimer.Stop();

            for (int i = 0; i < this.ToolTypeSize; i++)
            {
                this.MillingBurInformations[i].Clear();
            }

            for (int i = 0; i < this.MillingburStockerSize; i++)
            {
                this.MillingBurStockerInformations[i].ToolNumber = (uint)(i + 1);
                this.MillingBurStockerInformations[i].Clear();
            }
        }

        /// <summary>
        /// A type number or sub index of 0 means nothing is inserted, and that stocker is skipped.
        /// For example, a stocker reporting type 3 and sub index 2 checks
        /// MillingBurInformations[2].IsOverLifeTime[1]. The method returns true on the first
        /// flagged stocker. The flags come from UpdateAllMillingburInformation, not from the
        /// timers.
        /// </summary>
        public bool ExistLifeTimeReachedMillingbur()
        {
            bool isExistLifeTImeReachedMillingbur = false;

            for (int i = 0; i < MillingburStockerSize; i++)
            {
                int typeIndex = (int)MillingBurStockerInformations[i].TypeNumber;
                int subIndex = (int)MillingBurStockerInformations[i].SubIndex;
                if (typeIndex > 0 && subIndex > 0 && MillingBurInformations[typeIndex - 1].IsOverLifeTime[subIndex - 1])
                {
                    isExistLifeTImeReachedMillingbur = true;
                    break;
                }
            }
            return isExistLifeTImeReachedMillingbur;
        }
        #endregion

        #region イベントハンドラ
        //バー別情報更新
        private void UpdateBurInformation_Tick(object sender, EventArgs e)
        {
            // The counter advances only when the update succeeds, so a failed query is retried for
            // the same bar on the next tick. With ToolTypeSize 3 the sequence is 1, 2, 3, 1.
            if (UpdateMillingburInformation(_burNumber))
            {
                if (_burNumber < this.ToolTypeSize)
                {
                    _burNumber++;
                }
                else
                {
                    _burNumber = 1;
                }

                return;
            }
        }

        //バー格納位置情報更新
        private void UpdateStockerInformation_Tick(object sender, EventArgs e)
        {
            // As with bars, a failed stocker query keeps the same number, so that stocker is
            // retried on the next tick before moving on.
            if (UpdateMillingburStockerInformation(_stockerNumber))
            {
                if (_stockerNumber < this.MillingburStockerSize)
                {
                    _stockerNumber++;
                }
                else
                {
                    _stockerNumber = 1;
                }

                return;
            }
        }
        #endregion

        #region バー別情報
        /// <summary>
        /// 対象バーの情報更新
        /// </summary>
        private bool UpdateMillingburInformation(int millingburNumber)
        {
            try
            {
                // Bar numbers are one-based, and 0 or less would index before the start of the
                // list.
                if (millingburNumber <= 0)
                {
                    return false;
                }

                string name = string.Empty;
                int lifeTime = 0;
                int[] workTime = null;
                
                // Through ?? false, a null controller counts as a failure, exactly like the
                // controller returning false.
                if (! (_controller?.GetToolName((uint)millingburNumber, out name) ?? false))
                {
                    return false;
                }
                // The name is stored before the work-time query, so if that query fails the entry
                // keeps the new name with the old times.
                this.MillingBurInformations[millingburNumber - 1].Name = name;

                if (! (_controller?.GetToolWorkTime((uint)millingburNumber, out lifeTime, out workTime) ?? false))
                {
                    return false;
                }
                this.MillingBurInformations[millingburNumber - 1].LifeTime = lifeTime;
                // Values are copied into the existing WorkTime array rather than replacing it, so
                // that array must be at least as long as the one the controller returns.
                for (int i = 0; i < workTime.Length; i++)
                {
                    this.MillingBurInformations[millingburNumber - 1].WorkTime[i] = workTime[i];
                }
            }
            catch (Exception e)
            {
                // The exception is sent to telemetry and debug output, and execution then falls
                // through to return true.
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(this.GetType().Name, e.StackTrace);
            }

            return true;
        }

        /// <summary>
        /// 全てのバーの情報更新
        /// </summary>
        public bool UpdateAllMillingburInformation()
        {
            try
            {
                // Types are refreshed one by one, stopping at the first failure. The life-time
                // flags are fetched only after every type has succeeded.
                int toolTypeSize = this.ToolTypeSize;
                for (int i = 0; i < toolTypeSize; i++)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() => System.Threading.Tasks.Task.Delay(10)).Wait();
                    if (!UpdateMillingburInformation(i + 1))
                    {
                        return false;
                    }
                }

                // The controller returns one flag array per type, with one entry per sub index.
                // The near-life arrays are read with the same bounds as the over-life ones.
                bool[][] overToolLifeTime = null;
                if (!(this._controller?.GetOverToolLifeTime(out overToolLifeTime) ?? false))
                {
                    return false;
                }
                
                bool[][] nearToolLifeTime = null;
                if (!(this._controller?.GetNearToolLifeTime(out nearToolLifeTime) ?? false))
                {
                    return false;
                }
                
                for (int i = 0; i < toolTypeSize; i++)
                {
                    for (int j = 0; j < overToolLifeTime[i].Length; j++)
                    {
                        // The flags are written into the entry's existing arrays, which
                        // ExistLifeTimeReachedMillingbur reads by sub index.
                        this.MillingBurInformations[i].IsOverLifeTime[j] = overToolLifeTime[i][j];
                        this.MillingBurInformations[i].IsNearLifeTime[j] = nearToolLifeTime[i][j];
                    }
                }
                
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(this.GetType().Name, e.StackTrace);
            }

            return true;
        }
        #endregion

        #region バー格納位置情報
        /// <summary>
        /// 対象バーの格納位置の情報更新
        /// </summary>
        private bool UpdateMillingburStockerInformation(int stockerNumber)
        {
            // Numbers outside 1..Count are rejected, so a stocker size changed after Initialize
            // cannot index past the list.
            if ((stockerNumber <= 0) || (MillingBurStockerInformations.Count < stockerNumber))
            {
                return false;
            }

            uint typeNumer = 0;
            uint subIndex = 0;
            if (! (_controller?.GetInsertedTool((uint)stockerNumber, out typeNumer, out subIndex) ?? false))
            {
                return false;
            }

            // Type number and sub index are stored before the logical number is fetched. If that
            // second call fails, the entry holds the new placement with its previous ToolNumber.
            this.MillingBurStockerInformations[stockerNumber - 1].TypeNumber = typeNumer;
            this.MillingBurStockerInformations[stockerNumber - 1].SubIndex = subIndex;

            uint millingburStockerApiNumber = 0;
            if (! (_controller?.GetStockerLogicalNumber((uint)stockerNumber, out millingburStockerApiNumber) ?? false))
            {
                return false;
            }

            this.MillingBurStockerInformations[stockerNumber - 1].ToolNumber = millingburStockerApiNumber;
            return true;
        }

        /// <summary>
        /// 全てのバーの格納位置の情報更新
        /// </summary>
        public bool UpdateAllMillingburStockerInformation()
        {
            // Stops at the first stocker that fails, and later stockers keep their previous data.
            for (int i = 0; i < MillingburStockerSize; i++)
            {
                if (!UpdateMillingburStockerInformation(i + 1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// クリーニングツールの有無
        /// </summary>
        /// <returns></returns>
        public bool ExistCleaningTool()
        {
            // A TypeNumberOfCleaningTool of zero means no cleaning tool is configured.
            return this.TypeNumberOfCleaningTool != 0;
        }

        /// <summary>
        /// リザーバのインデックスがクリーニングツールかを判定する
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        public bool IsCleaningToolIndex(int iIndex)
        {
            bool bIsCleaningToolIndex = false;
            // iIndex is a zero-based list index, while StockerNumberOfCleaningTool is a one-based
            // stocker number, so index 4 matches stocker 5.
            if (iIndex + 1 == this.StockerNumberOfCleaningTool)
            {
                bIsCleaningToolIndex = true;
            }
            return bIsCleaningToolIndex;
        }

        /// <summary>
        /// ダミーピンの有無
        /// </summary>
        /// <returns></returns>
        public bool ExistDummyPin()
        {
            // A StockerNumberOfDummyPin of zero means no dummy-pin stocker is set.
            return this.StockerNumberOfDummyPin != 0;
        }

        /// <summary>
        /// リザーバのインデックスがダミーピンかを判定する
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        public bool IsDummyPinIndex(int iIndex)
        {
            bool bIsDummyPinIndex = false;
            // Same convention as IsCleaningToolIndex: zero-based index against a one-based stocker
            // number.
            if (iIndex + 1 == this.StockerNumberOfDummyPin)
            {
                bIsDummyPinIndex = true;
            }
            return bIsDummyPinIndex;
        }
        #endregion

        #region プロパティー
        /// <summary>
        /// These sizes are read when Initialize builds the lists. Changing them later does not
        /// resize the lists.
        /// </summary>
        public int MillingburStockerSize { get; set; }
        public int ToolTypeSize { get; set; }
        public int SameToolTypeSize { get; set; }
        public int StockerNumberOfCleaningTool { get; set; }
        public int StockerNumberOfDummyPin { get; set; }
        public int TypeNumberOfCleaningTool { get; set; }

        /// <summary>
        /// Initialize and ClearATCMagazineInfo fill and clear these same collection instances in
        /// place.
        /// </summary>
        public ObservableSynchronizedCollection<MillingBurInformation> MillingBurInformations
        {
            get { return _millingBurInformations; }
        }

        public ObservableSynchronizedCollection<MillingBurStockerInformation> MillingBurStockerInformations
        {
            get { return _millingBurStockerInformations; }
            private set
            {
                _millingBurStockerInformations = value;
                RaisePropertyChanged("MillingBurStockerInformations");
            }
        }
        #endregion
    }
}
