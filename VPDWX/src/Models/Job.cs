/*
 * Tracks one milling job for on-screen display and for its end-of-job record. State, queue
 * position and the permission flags notify views, and the State setter also fires
 * JobStateChangedEvent with the previous state. All Record and Calculate methods share one
 * pauseStart timestamp, where DateTime.MinValue means no pause is open. A call that ends a pause
 * adds its length to the pause totals it affects, so the WorkTime of the job, of each bur and of
 * each material leaves paused spans out. RecordJobStart, RecordBurGet and RecordStartOfDiscUse
 * open intervals; CalculateBurWorkTime, CalculateMaterialWorkTime and
 * CalculateWorkTimeAndErrorDuration close them into Burs, Materials and ErrorList. RecordError
 * sets the error flags and opens an error pause, which is later closed into ErrorList by a pause,
 * a resume or the job end.
 */
using System;
using System.Collections.Generic;
using Livet;
using Newtonsoft.Json;

namespace VPDWX.Models
{
    /// <summary>
    /// Carries only the state from before the change. Handlers read the new state from the sender's
    /// State, which is already updated when the event fires.
    /// </summary>
    public class JobStateChangeEventArgs : EventArgs {
        public JobState PreviousState;
    }

    /// <summary>
    /// 加工ジョブの情報
    /// </summary>
    public class Job : NotificationObject
    {
        /// <summary>
        /// 加工ジョブのイベントを処理するメソッドを表します。
        /// </summary>
        public delegate void JobStateChangeEventHandler(object sender, JobStateChangeEventArgs eventArgs);
        /// <summary>
        /// 加工ジョブの状態が変更されたことを通知するイベント。 
        /// </summary>
        public event JobStateChangeEventHandler JobStateChangedEvent;

        /// <summary>
        /// 使用中のバーの情報
        /// </summary>
        private BurInfo currentBurInfo;
        /// <summary>
        /// 使用中の素材の情報
        /// </summary>
        private MaterialInfo currentMaterialInfo;
        /// <summary>
        /// 一時停止始点
        /// </summary>
        private DateTime pauseStart;
        /// <summary>
        /// 総一時停止時間
        /// </summary>
        private TimeSpan totalPauseTime;
        /// <summary>
        /// バーとごとの総一時停止時間
        /// </summary>
        private TimeSpan totalBurPauseTime;
        /// <summary>
        /// 素材ごとの総停止時間
        /// </summary>
        private TimeSpan totalMaterialPauseTime;
        /// <summary>
        /// 致命的なエラーが発生したか
        /// </summary>
        private bool isFatalError;
        /// <summary>
        /// 回復可能ななエラーが発生したか
        /// </summary>
        private bool isRecoverableError;
        /// <summary>
        /// 再開可能なエラーが発生したか
        /// </summary>
        private bool isResumableError;
        /// <summary>
        /// エラー詳細情報
        /// </summary>
        private ErrorDetailInfo currentErrorDetailInfo;

        /// <summary>
        /// 加工ジョブのID
        /// </summary>
        private long _id = -1L;
        /// <summary>
        /// 加工ジョブのIDを取得設定する。
        /// </summary>
        /// JsonでやりとりされるときはJobId
        [JsonProperty(PropertyName = "JobId")]
        public long ID
        {
            // Starts at -1 from the field initializer. JSON reads and writes it under the name
            // JobId.
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        /// <summary>
        /// 加工ジョブの名前
        /// </summary>
        private string _name;
        /// <summary>
        /// 加工ジョブの名前を取得設定する。
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                {
                    return;
                }
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// 加工ジョブの状態
        /// </summary>
        private JobState _state = JobState.UNKNOWN;
        /// <summary>
        /// 加工ジョブの状態を取得設定する。
        /// </summary>
        [JsonIgnore]
        public JobState State
        {
            get { return _state; }
            set
            {
                if (_state == value)
                {
                    return;
                }
                // The args capture the old state before _state is overwritten. The event fires
                // before PropertyChanged, and assigning an equal state raises neither.
                var args = new JobStateChangeEventArgs();
                args.PreviousState = _state;
                _state = value;
                JobStateChangedEvent?.Invoke(this, args);
                RaisePropertyChanged(nameof(State));
            }
        }

        /// <summary>
        /// キューのインデックス
        /// </summary>
        private int _queueIndex = Int32.MaxValue;
        /// <summary>
        /// キューのインデックスを取得設定する。
        /// </summary>
        [JsonIgnore]
        public int QueueIndex
        {
            // Holds Int32.MaxValue until a position is assigned, since the field starts at that
            // value.
            get { return _queueIndex; }
            set
            {
                if (_queueIndex == value)
                {
                    return;
                }
                _queueIndex = value;
                RaisePropertyChanged(nameof(QueueIndex));
            }
        }

        /// <summary>
        /// 加工に必要な予想時間
        /// </summary>
        private TimeSpan _estimatedTime;
        /// <summary>
        /// 加工に必要な予想時間を取得設定する。
        /// </summary>
        [JsonIgnore]
        public TimeSpan EstimatedTime
        {
            get { return _estimatedTime; }
            set
            {
                if (_estimatedTime == value)
                {
                    return;
                }
                _estimatedTime = value;
                RaisePropertyChanged(nameof(EstimatedTime));
            }
        }

        /// <summary>
        /// 加工終了までの残り時間
        /// </summary>
        private TimeSpan _remainingTime;
        /// <summary>
        /// 加工終了までの残り時間を取得設定する。
        /// </summary>
        [JsonIgnore]
        public TimeSpan RemainingTime
        {
            get { return _remainingTime; }
            set
            {
                if (_remainingTime == value)
                {
                    return;
                }
                _remainingTime = value;
                RaisePropertyChanged(nameof(RemainingTime));
            }
        }

        /// <summary>
        /// 加工ジョブが削除可能かどうかのフラグ
        /// </summary>
        private bool _canDelete;
        /// <summary>
        /// 加工ジョブが削除可能かどうかのフラグを取得設定する。
        /// </summary>
        [JsonIgnore]
        public bool CanDelete
        {
            get { return _canDelete; }
            set
            {
                if (_canDelete == value)
                {
                    return;
                }
                _canDelete = value;
                RaisePropertyChanged(nameof(CanDelete));
            }
        }

        /// <summary>
        /// 加工ジョブがスキップ可能かどうかのフラグ
        /// </summary>
        private bool _canSkip;
        /// <summary>
        /// 加工ジョブがスキップ可能かどうかのフラグを取得設定する。
        /// </summary>
        [JsonIgnore]
        public bool CanSkip
        {
            get { return _canSkip; }
            set
            {
                if (_canSkip == value)
                {
                    return;
                }
                _canSkip = value;
                RaisePropertyChanged(nameof(CanSkip));
            }
        }

        /// <summary>
        /// 加工ジョブの順番が変更可能かどうかのフラグ
        /// </summary>
        private bool _canChangeOrder;
        /// <summary>
        /// 加工ジョブの順番が変更可能かどうかのフラグを取得設定する。
        /// </summary>
        [JsonIgnore]
        public bool CanChangeOrder
        {
            get { return _canChangeOrder; }
            set
            {
                if (_canChangeOrder == value)
                {
                    return;
                }
                _canChangeOrder = value;
                RaisePropertyChanged(nameof(CanChangeOrder));
            }
        }

        /// <summary>
        /// 加工データの情報
        /// </summary>
        [JsonIgnore]
        public MillingDataInfo MillingDataInformation { get; set; }

        /// <summary>
        /// エラー情報
        /// </summary>
        [JsonIgnore]
        public ErrorInformation ErrorInformation { get; set; }

        /// <summary>
        /// 加工ファイルのフルパス名
        /// </summary>
        public string MillingFile { get; set; }

        /// <summary>
        /// 加工ID
        /// </summary>
        private string _millingId = string.Empty;
        /// <summary>
        /// 加工IDを取得設定する。
        /// </summary>
        public string MillingId
        {
            get
            {
                // A null or empty stored id is reported as the string form of Guid.Empty, so
                // readers always get a GUID-shaped string.
                if (string.IsNullOrEmpty(_millingId))
                {
                    Guid uuid = Guid.Empty;
                    return uuid.ToString();
                }
                else
                {
                    return _millingId;
                }
            }
            set
            {
                if (_millingId == value)
                {
                    return;
                }
                // Unlike the other notifying properties, this setter raises no PropertyChanged.
                _millingId = value;
            }
        }

        /// <summary>
        /// 加工ジョブを開始した時間
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 加工ジョブを終了した時間
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 加工ジョブの所要時間
        /// </summary>
        public TimeSpan WorkTime { get; set; }

        /// <summary>
        /// 一時停止時間のリスト
        /// </summary>
        public List<PauseData> Pauses { get; set; }

        /// <summary>
        /// 加工ジョブがスタートしたかどうかのフラグ
        /// </summary>
        [JsonIgnore]
        public bool IsStarted
        {
            // MinValue is the not-started marker set by the constructor; RecordJobStart replaces
            // it with the current time.
            get { return (StartTime != DateTime.MinValue); }
        }

        /// <summary>
        /// バーのリスト
        /// </summary>
        public List<BurInfo> Burs { get; set; }

        /// <summary>
        /// エラーが発生しているなどのフラグ
        /// </summary>
        [JsonIgnore]
        public bool IsError
        {
            // True while any of the three flags set by RecordError is on. AddErrorDataToErrorList
            // clears all three.
            get { return isFatalError || isRecoverableError || isResumableError; }
        }

        /// <summary>
        /// アダプタが使用中かどうかのフラグ
        /// </summary>
        [JsonIgnore]
        public bool IsAdapterInUse
        {
            // Reads the material currently in use. CalculateMaterialWorkTime replaces that object
            // with a fresh MaterialInfo after each recorded material.
            get { return currentMaterialInfo.IsAdapterInUse; }
        }

        /// <summary>
        /// 素材のリスト
        /// </summary>
        public List<MaterialInfo> Materials { get; set; }

        /// <summary>
        /// エラー情報のリスト
        /// </summary>
        public List<ErrorDetailInfo> ErrorList { get; set; }

        /// <summary>
        /// 加工結果の状態
        /// </summary>
        public MillingDataInfo.JobResultEnum JobResult { get; set; }

        /// <summary>
        /// 適用歯の情報
        /// </summary>
        public List<MillingDataInfo.ApplicationInfo> Applications { get; set; }

        /// <summary>
        /// Job クラスの新しいインスタンスを初期化する。
        /// </summary>
        public Job()
        {
            // Every collection and current-info object is created here, so the Record and
            // Calculate methods can add to them without null checks.
            currentBurInfo = new BurInfo();
            currentMaterialInfo = new MaterialInfo();
            // MinValue means no pause is open. Every method tests pauseStart against it before
            // measuring a pause.
            pauseStart = DateTime.MinValue;
            totalPauseTime = new TimeSpan(0L);
            totalBurPauseTime = new TimeSpan(0L);
            totalMaterialPauseTime = new TimeSpan(0L);

            // The Calculate methods return early while Name is empty, so no times are recorded
            // until a name is assigned.
            Name = "";

            Guid uuid = Guid.Empty;
            MillingId = uuid.ToString();

            Burs = new List<BurInfo>();
            Materials = new List<MaterialInfo>();
            ErrorList = new List<ErrorDetailInfo>();
            JobResult = MillingDataInfo.JobResultEnum.None;
            // StartTime at MinValue keeps IsStarted false until RecordJobStart runs.
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
            WorkTime = new TimeSpan(0L);
            Pauses = new List<PauseData>();
            currentErrorDetailInfo = new ErrorDetailInfo();
        }

        /// <summary>
        /// エラーの詳細情報をエラーリストに追加する
        /// </summary>
        private void AddErrorDataToErrorList()
        {
            // Closes the current error. Period is the time from RecordError's OccurenceDate to
            // now. The finished entry goes into ErrorList and a fresh object replaces it, so a
            // later error cannot overwrite the stored one. Clearing all three flags makes IsError
            // false.
            currentErrorDetailInfo.ResolvedDate = DateTime.Now;
            currentErrorDetailInfo.Period = currentErrorDetailInfo.ResolvedDate - currentErrorDetailInfo.OccurenceDate;
            ErrorList.Add(currentErrorDetailInfo);
            currentErrorDetailInfo = new ErrorDetailInfo();
            isFatalError = false;
            isRecoverableError = false;
            isResumableError = false;
        }

        /// <summary>
        /// 加工ジョブの開始時間を記録する。
        /// </summary>
        public void RecordJobStart()
        {
            StartTime = DateTime.Now;
        }

        /// <summary>
        /// 加工ジョブの所要時間とエラー時間を取得する。
        /// </summary>
        public void CalculateWorkTimeAndErrorDuration()
        {
            // A job without a name skips everything here, including the pause and error
            // bookkeeping.
            if (string.IsNullOrEmpty(Name))
            {
                return;
            }

            // The open material and bur intervals are closed first, while the bur and material
            // pause totals still hold their values. Each of those calls also adds any open pause
            // up to now to its own total.
            if (currentMaterialInfo.IsStarted)
            {
                CalculateMaterialWorkTime();
            }
            if (currentBurInfo.IsStarted)
            {
                CalculateBurWorkTime();
            }

            // EndTime is taken once and used for both the open pause and the work time.
            EndTime = DateTime.Now;

            // pauseStart is still set when the job ends in an error pause, because AddPauseData
            // is skipped while IsError is true.
            if (pauseStart != DateTime.MinValue)
            {
                // Only the job total takes the open pause here; the bur and material totals were
                // handled by the calls above.
                TimeSpan pauseDuration = EndTime - pauseStart;
                totalPauseTime = totalPauseTime.Add(pauseDuration);

                // Dont add jos pause time if we are actually error state not actialy jobpause time 
                if (!IsError)
                    AddPauseData(EndTime);
            }
            
            // RecordJobStart must have run first, or WorkTime is measured from MinValue. Example:
            // start 10:00, end 10:30, 5 minutes of pauses gives a WorkTime of 25 minutes.
            WorkTime = EndTime - StartTime - totalPauseTime;

            // The error is closed after the end time is taken, so its Period runs up to the job
            // end.
            if (IsError)
            {
                AddErrorDataToErrorList();
            }

            // Totals are reset so a later run on the same instance starts from zero.
            totalPauseTime = new TimeSpan(0L);
            totalBurPauseTime = new TimeSpan(0L);
            totalMaterialPauseTime = new TimeSpan(0L);
        }

        /// <summary>
        /// 加工ジョブの一時停止状況を記録する
        /// </summary>
        public void RecordJobPause()
        {
            // An already open pause is first credited to all three totals, and then a new pause
            // starts at the same instant, so back-to-back pauses are neither overlapped nor
            // counted twice.
            DateTime now = DateTime.Now;
            if (pauseStart != DateTime.MinValue)
            {
                TimeSpan pauseDuration = now - pauseStart;
                totalPauseTime = totalPauseTime.Add(pauseDuration);
                totalBurPauseTime = totalBurPauseTime.Add(pauseDuration);
                totalMaterialPauseTime = totalMaterialPauseTime.Add(pauseDuration);

                // Don't add pause data jos we are on error state not acutal job pause time
                if (!IsError)
                    AddPauseData(now);
            }
            // If an error pause was open, AddPauseData was skipped. The error span then counts in
            // the totals but is not listed in Pauses, and the error is closed just below.
            pauseStart = now;
            if (IsError)
            {
                AddErrorDataToErrorList();
            }
        }

        /// <summary>
        /// 加工ジョブの再開状況を記録する。
        /// </summary>
        public void RecordJobResume()
        {
            if (pauseStart != DateTime.MinValue)
            {
                DateTime pauseEnd = DateTime.Now;
                TimeSpan pauseDuration = pauseEnd - pauseStart;
                totalPauseTime = totalPauseTime.Add(pauseDuration);
                totalBurPauseTime = totalBurPauseTime.Add(pauseDuration);
                totalMaterialPauseTime = totalMaterialPauseTime.Add(pauseDuration);

                // Don't add pause data jos we are on error state not acutal job pause time
                if (!IsError)
                    AddPauseData(pauseEnd);
                // Cleared here directly because AddPauseData, which otherwise clears it, is
                // skipped while an error is active.
                pauseStart = DateTime.MinValue;
            }
            // Resuming closes only a resumable error. Recoverable and fatal errors stay open until
            // a pause or the job end.
            if (isResumableError)
            {
                AddErrorDataToErrorList();
            }
        }

        /// <summary>
        /// 素材の使用開始を記録する。
        /// </summary>
        /// <param name="adapterId">アダプタID</param>
        /// <param name="materialName">素材名</param>
        public void RecordStartOfDiscUse(string adapterId, string materialName)
        {
            // Starting a disc ends any pause. The job and bur totals are credited here, but not
            // the per-material total, because it is reset a few lines below.
            if (pauseStart != DateTime.MinValue)
            {
                DateTime now = DateTime.Now;
                TimeSpan pauseDuration = now - pauseStart;
                totalPauseTime = totalPauseTime.Add(pauseDuration);
                totalBurPauseTime = totalBurPauseTime.Add(pauseDuration);

                // Don't add pause data jos we are on error state not acutal job pause time
                if (!IsError)
                    AddPauseData(now);
            }
            // The adapter id and material name come from the caller. The other material fields are
            // copied from MillingDataInformation only when it is set; otherwise they keep what
            // currentMaterialInfo already holds.
            currentMaterialInfo.AdapterId = adapterId;
            currentMaterialInfo.Name = materialName;
            if (this.MillingDataInformation != null)
            {
                currentMaterialInfo.Type = this.MillingDataInformation.MaterialType;
                currentMaterialInfo.ProductName = this.MillingDataInformation.MaterialProductName;
                currentMaterialInfo.Size = this.MillingDataInformation.MaterialSize;
                currentMaterialInfo.Shape = this.MillingDataInformation.MaterialShape;
                currentMaterialInfo.UsedMaterialId = this.MillingDataInformation.UsedMaterialId;
                currentMaterialInfo.MillingAreaPercent = this.MillingDataInformation.UsedAreaPercent;
            }
            // This start time opens the material interval; CalculateMaterialWorkTime records
            // nothing while it is MinValue.
            currentMaterialInfo.StartTime = DateTime.Now;
            totalMaterialPauseTime = new TimeSpan(0L);
        }

        /// <summary>
        /// 素材ごとの切削にかかった時間を取得する
        /// </summary>
        public void CalculateMaterialWorkTime()
        {
            // Each guard returns without changing anything. An adapter id that is empty, "-" or
            // "#" records no material.
            if (string.IsNullOrEmpty(Name))
            {
                return;
            }
            if (currentMaterialInfo.StartTime == DateTime.MinValue)
            {
                return;
            }
            if (string.IsNullOrEmpty(currentMaterialInfo.AdapterId) || (currentMaterialInfo.AdapterId == "-") || (currentMaterialInfo.AdapterId == "#"))
            {
                return;
            }
            DateTime endTmie = DateTime.Now;
            // A pause still open is credited up to now to the material total only. pauseStart
            // stays set, so the job and bur totals can still take it later.
            if (pauseStart != DateTime.MinValue)
            {
                totalMaterialPauseTime = totalMaterialPauseTime.Add(endTmie - pauseStart);
            }
            currentMaterialInfo.EndTime = endTmie;

            if (string.IsNullOrEmpty(currentMaterialInfo.Name))
            {
                // A material without a name is recorded under its adapter id.
                currentMaterialInfo.Name = currentMaterialInfo.AdapterId;
            }
            // Example: start 10:00, end 10:20 and 3 minutes of material pauses give a WorkTime of
            // 17 minutes.
            currentMaterialInfo.WorkTime = currentMaterialInfo.EndTime - currentMaterialInfo.StartTime - totalMaterialPauseTime;
            MaterialInfo mi = new MaterialInfo();
            // A copy is stored and currentMaterialInfo is replaced, so later changes to the
            // current material do not reach the stored entry.
            currentMaterialInfo.CopyTo(mi);
            Materials.Add(mi);
            totalMaterialPauseTime = new TimeSpan(0L);
            currentMaterialInfo = new MaterialInfo();
        }

        /// <summary>
        /// バーの使用開始を記録する
        /// </summary>
        /// <param name="stockerNumber">ストッカー番号</param>
        /// <param name="toolName">工具名</param>
        public void RecordBurGet(uint stockerNumber, string toolName)
        {
            // Getting a bur ends an open pause. The job and material totals take it, but the bur
            // total does not, because that total is reset below for the new bur.
            if (pauseStart != DateTime.MinValue)
            {
                DateTime now = DateTime.Now;
                TimeSpan pauseDuration = now - pauseStart;
                totalPauseTime = totalPauseTime.Add(pauseDuration);
                totalMaterialPauseTime = totalMaterialPauseTime.Add(pauseDuration);

                // Don't add pause data jos we are on error state not acutal job pause time
                if (!IsError)
                    AddPauseData(now);
            }
            currentBurInfo.StartTime = DateTime.Now;
            // Stored as a decimal string. A stocker number of 0 becomes "0", which
            // CalculateBurWorkTime skips.
            currentBurInfo.StockerNumber = stockerNumber.ToString();   //番号を文字列に変換
            currentBurInfo.Name = toolName;

            totalBurPauseTime = new TimeSpan(0L);
        }

        /// <summary>
        /// バーごとの切削にかかった時間を取得する。
        /// </summary>
        public void CalculateBurWorkTime()
        {
            // Each guard returns without recording. An empty or "0" stocker number, or a missing
            // start time, means no bur interval is open.
            if (string.IsNullOrEmpty(Name))
            {
                return;
            }
            if (string.IsNullOrEmpty(currentBurInfo.StockerNumber))
            {
                return;
            }
            if (currentBurInfo.StockerNumber == "0")
            {
                return;
            }
            if (currentBurInfo.StartTime == DateTime.MinValue)
            {
                return;
            }
            DateTime endTmie = DateTime.Now;
            if (pauseStart != DateTime.MinValue)
            {
                // As with materials, an open pause is credited up to now to the bur total only,
                // and pauseStart is left set.
                totalBurPauseTime = totalBurPauseTime.Add(endTmie - pauseStart);
            }
            currentBurInfo.EndTime = endTmie;

            // A bur without a tool name is stored as "undefined bur #" plus its stocker number,
            // for example stocker 3 gives "undefined bur #3".
            if (string.IsNullOrEmpty(currentBurInfo.Name) && (!string.IsNullOrEmpty(currentBurInfo.StockerNumber)))
            {
                currentBurInfo.Name = "undefined bur #" + currentBurInfo.StockerNumber;
            }
            // Example: start 10:00, end 10:12 and 2 minutes of bur pauses give a WorkTime of 10
            // minutes.
            currentBurInfo.WorkTime = currentBurInfo.EndTime - currentBurInfo.StartTime
                                    - totalBurPauseTime;                       //バーごとの一次停止時間差し引く

            // A copy is stored and currentBurInfo is replaced, so the stored entry stays as it is.
            BurInfo bi = new BurInfo();
            currentBurInfo.CopyTo(bi);
            Burs.Add(bi);
            totalBurPauseTime = new TimeSpan(0L);

            currentBurInfo = new BurInfo();
        }

        /// <summary>
        /// エラーを記録する。
        /// </summary>
        /// <param name="errorInfo">エラー情報</param>
        public void RecordError(ErrorInformation errorInfo)
        {
            // Names are read from the material and bur in use before anything changes. They are
            // empty if none is open.
            string materialName = currentMaterialInfo.Name;
            string burName = currentBurInfo.Name;
            string stockerNumber = currentBurInfo.StockerNumber;

            // Only RESUMABLE, RECOVERABLE and FATAL open an error pause. An open pause is first
            // credited to all three totals, and it is listed in Pauses only if no earlier error
            // was active.
            if (errorInfo.Type == ErrorType.RESUMABLE ||
                errorInfo.Type == ErrorType.RECOVERABLE ||
                errorInfo.Type == ErrorType.FATAL)
            {
                DateTime endTime = DateTime.Now;
                if (pauseStart != DateTime.MinValue)
                {
                    TimeSpan pauseDuration = endTime - pauseStart;
                    totalPauseTime = totalPauseTime.Add(pauseDuration);
                    totalBurPauseTime = totalBurPauseTime.Add(pauseDuration);
                    totalMaterialPauseTime = totalMaterialPauseTime.Add(pauseDuration);

                    // Don't add pause data jos we are on error state not acutal job pause time
                    if (!IsError)
                        AddPauseData(endTime);
                }
                pauseStart = endTime;
            }

            // The flags are overwritten rather than combined. Any other error type clears all
            // three, while the details below are still filled in.
            isResumableError = (errorInfo.Type == ErrorType.RESUMABLE);
            isRecoverableError = (errorInfo.Type == ErrorType.RECOVERABLE);
            isFatalError = (errorInfo.Type == ErrorType.FATAL);

            //ジョブ → エラー詳細Info
            this.currentErrorDetailInfo.OccurenceDate = DateTime.Now;
            this.currentErrorDetailInfo.ErrorId = errorInfo.ID;
            this.currentErrorDetailInfo.ErrorParam = errorInfo.Parameter;
            this.currentErrorDetailInfo.MaterialName = materialName;
            // Without a bur name the entry falls back to "undefined bur #" plus the stocker
            // number. If that number is null or empty, the result is just the prefix.
            if (string.IsNullOrEmpty(burName))
            {
                this.currentErrorDetailInfo.BurName = "undefined bur #" + stockerNumber;
            }
            else
            {
                this.currentErrorDetailInfo.BurName = burName;
            }
        }

        /// <summary>
        /// 一時停止時間を記録する。
        /// </summary>
        /// <param name="endTime">記録終了日時</param>
        private void AddPauseData(DateTime endTime)
        {
            // Nothing is recorded without an open pause.
            if (pauseStart == DateTime.MinValue)
            {
                return;
            }

            // PauseTime is endTime minus pauseStart; a pause from 10:05 to 10:08 gives 3 minutes.
            var pause = new PauseData()
            {
                StartTime = pauseStart,
                EndTime = endTime,
                PauseTime = endTime - pauseStart,
            };
            Pauses.Add(pause);
            // Clearing pauseStart closes the pause, so later calls do not count it again.
            pauseStart = DateTime.MinValue;
        }

        /// <summary>
        /// ジョブインスタンスをコピーする。
        /// </summary>
        /// <param name="target">コピー先</param>
        public void CopyTo(Job target)
        {
            // Copies only the identity, state, queue and permission fields. Timing, pauses, burs,
            // materials and errors on target are left as they are. Setting State through its
            // setter fires target's JobStateChangedEvent when the state differs.
            target.ID = this.ID;
            target.Name = this.Name;
            target.State = this.State;
            target.QueueIndex = this.QueueIndex;
            target.EstimatedTime = this.EstimatedTime;
            target.RemainingTime = this.RemainingTime;
            target.CanDelete = this.CanDelete;
            target.CanSkip = this.CanSkip;
            target.CanChangeOrder = this.CanChangeOrder;
        }
    }

}
