/*
 * Mirrors a remote milling machine's job queue for a data-bound UI: times, current job index and
 * per-job permissions are exposed as properties that raise change notifications only when their
 * value differs. Update pulls the total, elapsed and remaining times, then syncs jobs, then reads
 * the current index, and stops at the first failed controller call. Output, implemented by the V1
 * and V2 subclasses, parses each file's header, raises the extracted event, sends the files one by
 * one and then waits for the machine to finish preprocessing. OnJobStateChangedEvent turns job
 * state transitions into end, skip and cancel events. Operation status and buffering are pushed in
 * from outside through their setters, and UpdateJobProperties reads them, so they should be set
 * before permissions are recalculated.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Livet;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using Newtonsoft.Json;
using Nkf.Net;

namespace VPDWX.Models
{
    public abstract partial class JobManager : NotificationObject
    {
        // <summary>
        /// MaterialInfo 抽出イベントハンドラ
        /// </summary>
        public event MillingDataExtractedEventHandler MillingInfoExtractedEvent;
        /// <summary>
        /// Payload of MillingInfoExtractedEvent; ExtractMillingInfo puts the same list instance
        /// here that it returns, so handlers and the caller share one list.
        /// </summary>
        public class MillingInfoExtractedEventArgs : System.EventArgs
        {
            /// <summary>
            /// One entry per input path in input order, including default entries for files whose
            /// header could not be read.
            /// </summary>
            public List<MillingDataInfo> MillingDataInfoList;
        }
        public delegate void MillingDataExtractedEventHandler(object sender, MillingInfoExtractedEventArgs e);

        #region スレッドプロパティ

        /// <summary>
        /// Raised only from OnJobStateChangedEvent, each time after the job's work time and error
        /// duration have been calculated, so handlers see finished figures.
        /// </summary>
        public event JobEventHandler JobEndEvent;
        public event JobEventHandler JobCancelEvent;
        public event JobEventHandler SkipJobEvent;

        /// <summary>
        /// Carries the job a job event refers to; the setter is private, so handlers cannot replace
        /// the reference.
        /// </summary>
        public class JobEventArgs : System.EventArgs
        {
            public JobEventArgs(Job job)
            {
                this.Job = job;
            }

            public Job Job { get; private set; }
        }

        public delegate void JobEventHandler(object sender, JobEventArgs e);

        #endregion スレッドプロパティ

        #region フィールド

        /// <summary>
        /// Set through SetSimpleStatus and readable by subclasses.
        /// </summary>
        protected SimpleStatus _simpleStatus;
        /// <summary>
        /// Given once in the constructor and never replaced; every remote call uses ?. with ??
        /// false, so a null controller makes each call report failure instead of throwing.
        /// </summary>
        private RemoteController _controller;
        /// <summary>
        /// The list is bound to the UI dispatcher, so changes to it are routed through the UI
        /// thread.
        /// </summary>
        private DispatcherCollection<Job> _jobList = new DispatcherCollection<Job>(Livet.DispatcherHelper.UIDispatcher);

        /// <summary>
        /// These two fields are pushed in by SetOperationStatus and SetEnableDataBuffering, reset
        /// by Clear and read by UpdateJobProperties; Update does not refresh them.
        /// </summary>
        private OperationStatus _operationStatus;
        private bool _isEnableBuffering;

        /// <summary>
        /// Backing fields for the three time properties, filled in whole seconds by UpdateTotalTime
        /// and zeroed by Clear.
        /// </summary>
        private TimeSpan _totalEstimatedTime;
        private TimeSpan _elapsedTime;
        private TimeSpan _totalRemainingTime;

        private bool _canCancel;
        private bool _isOutputAtOpeningCover;

        #endregion フィールド

        #region プロパティ

        public DispatcherCollection<Job> JobList
        {
            get
            {
                return _jobList;
            }

            // Assigning the same instance does nothing; a new collection raises PropertyChanged so
            // bindings switch to it.
            protected set
            {
                if (this._jobList == value)
                {
                    return;
                }

                this._jobList = value;
                this.RaisePropertyChanged("JobList");
            }
        }

        /// <summary>
        /// 処理中のジョブのインデックス
        /// </summary>
        public int CurrentIndex { get; protected set; } = -1;

        /// <summary>
        /// 所属するマシンの情報
        /// </summary>
        public MachineInfo MachineInfo { get; set; }

        /// <summary>
        /// リモートマシーンの時間計算結果
        /// </summary>
        public TimeSpan TotalEstimatedTime
        {
            get
            {
                return _totalEstimatedTime;
            }

            // Like every setter here it compares first and raises only on a real change, so
            // repeated Update polling with unchanged values sends no notifications.
            protected set
            {
                if (_totalEstimatedTime == value)
                {
                    return;
                }

                _totalEstimatedTime = value;
                this.RaisePropertyChanged("TotalEstimatedTime");
            }
        }

        /// <summary>
        /// Filled from the controller's GetJobElapsedTime, in whole seconds.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            get
            {
                return _elapsedTime;
            }

            protected set
            {
                if (_elapsedTime == value)
                {
                    return;
                }

                _elapsedTime = value;
                this.RaisePropertyChanged("ElapsedTime");
            }
        }

        /// <summary>
        /// Filled from GetTotalJobRemainingTime; Clear sets it back to zero.
        /// </summary>
        public TimeSpan TotalRemainingTime
        {
            get
            {
                return _totalRemainingTime;
            }

            protected set
            {
                if (_totalRemainingTime == value)
                {
                    return;
                }

                _totalRemainingTime = value;
                this.RaisePropertyChanged("TotalRemainingTime");
            }
        }

        /// <summary>
        /// ジョブのキャンセル可否
        /// </summary>
        public bool CanCancel
        {
            get { return _canCancel; }
            // Recalculated at the end of each successful Update; Cancel checks it before
            // contacting the machine.
            protected set
            {
                if (_canCancel == value)
                {
                    return;
                }

                _canCancel = value;
                this.RaisePropertyChanged("CanCancel");
            }
        }

        /// <summary>
        /// 蓋開け中に加工データを出力するか
        /// </summary>
        public bool IsOutputAtOpeningCover
        {
            get { return _isOutputAtOpeningCover; }
            // Refreshed by Update through GetIsOutputAtOpeningCover and reset to false by Clear.
            protected set
            {
                if (_isOutputAtOpeningCover == value)
                {
                    return;
                }

                _isOutputAtOpeningCover = value;
                RaisePropertyChanged(nameof(IsOutputAtOpeningCover));
            }
        }

        /// <summary>
        /// Read-only access for subclasses; the V1 and V2 output and pause calls all go through it.
        /// </summary>
        protected RemoteController Controller
        {
            get { return _controller; }
        }

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// The controller is stored without a null check; later calls treat null as failure.
        /// </summary>
        public JobManager(RemoteController controller)
        {
            _controller = controller;
        }

        #endregion コンストラクタ

        #region メソッド

        public void SetSimpleStatus(SimpleStatus status)
        {
            // Stored as given with no validation.
            _simpleStatus = status;
        }

        /// <summary>
        /// 対象Jobへエラー情報を設定する
        /// </summary>
        /// <param name="errorInfo"></param>
        public void SetCurrentJobError(ErrorInformation errorInfo, Job job)
        {
            // A null job is ignored; otherwise the given errorInfo, even null, replaces whatever
            // error the job held.
            if (job != null)
            {
                job.ErrorInformation = errorInfo;
            }
        }

        /// <summary>
        /// 加工ファイルから加工情報を抽出する
        /// </summary>
        /// <param name="millingFilePaths"></param>
        /// <returns></returns>
        protected List<MillingDataInfo> ExtractMillingInfo(List<string> millingFilePaths)
        {
            // Duplicate paths are read twice and give two entries.
            List<MillingDataInfo> millingDataInfoList = new List<MillingDataInfo>();

            foreach (var path in millingFilePaths)
            {
                // Read and parse errors are caught inside ReadMillingDataInformation and yield a
                // default entry, so a bad file does not end the loop.
                MillingDataInfo millingDataInfo = ReadMillingDataInformation(path);
                millingDataInfoList.Add(millingDataInfo);
            }

            // The event is raised synchronously before returning, so in Output its handlers run
            // before any file is sent.
            var e = new MillingInfoExtractedEventArgs();
            e.MillingDataInfoList = millingDataInfoList;
            OnMillingInfoExtracted(e);

            return millingDataInfoList;
        }

        /// <summary>
        /// 対象ファイルの冒頭行に記載されている加工情報をパースして返します。
        /// </summary>
        /// <param name="path">対象加工ファイルのパス</param>
        /// <returns>存在しないファイルを指定した場合や、情報がなかった場合は空です。</returns>
        protected MillingDataInfo ReadMillingDataInformation(string filePath)
        {
            // Starts as a default instance so every caught failure still returns an object.
            var milling_info = new MillingDataInfo();

            // 冒頭の一行のみを抽出する
            try
            {
                // The reader detects the file's text encoding, so files in Japanese encodings read
                // correctly. A file that cannot be opened leaves a default object too.
                using (NkfTextReader sr = new NkfTextReader(filePath))
                {
                    // ReadLine gives null on an empty file; the ?. in the check below then treats
                    // it as having no header.
                    string line_1 = sr.ReadLine();
                    // Only the first line is checked. The JSON sits between "(#MillingInfo:" and
                    // "#MillingInfo)". A missing or malformed header leaves a default object.
                    if (line_1?.StartsWith("(#MillingInfo:") == true)
                    {
                        // Replace removes every occurrence of both markers, not only the outer
                        // ones; for example "(#MillingInfo:{...}#MillingInfo)" becomes "{...}",
                        // and any text after the closing marker is passed to the parser too.
                        milling_info = JsonConvert.DeserializeObject<MillingDataInfo>(
                            line_1.Replace("(#MillingInfo:", "").Replace("#MillingInfo)", ""));
                    }
                }
            }
            catch (JsonException ex)
            {
                // Both catch blocks keep the default object; they differ only in the debug message
                // prefix, and both report the exception to Application Insights.
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint("JobManager", "JsonError : " + ex.Message);
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint("JobManager", ex.Message);
            }

            // The path is set even when parsing failed, so each result can still be matched back
            // to its file.
            milling_info.MillingFilePath = filePath;//filePathがこのメソッドの引数

            return milling_info;
        }

        /// <summary>
        /// 状態を初期状態へ戻す
        /// </summary>
        public void Clear()
        {
            // Resets the manager to no jobs, zero times, cancel and cover output off, status
            // OFFLINE and buffering off. CurrentIndex is not touched here and keeps its last
            // value.
            JobList.Clear();
            TotalEstimatedTime = new TimeSpan(0);
            ElapsedTime = new TimeSpan(0);
            TotalRemainingTime = new TimeSpan(0);
            CanCancel = false;
            IsOutputAtOpeningCover = false;
            // Set directly without notification because these fields are not bound properties.
            this._operationStatus = OperationStatus.OFFLINE;
            this._isEnableBuffering = false;
        }

        /// <summary>
        /// 状態を更新する
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            // The order is times, then jobs, then index. Any controller failure aborts early and
            // leaves the later values stale.
            if (!UpdateTotalTime())
            {
                return false;
            }

            if (!SyncJobs())
            {
                return false;
            }

            // CurrentIndex changes only when the read succeeds; on failure it keeps its previous
            // value.
            int index = 0;
            // A null controller counts as failure through the ?? false.
            if (!(_controller?.GetCurrentJobIndex(out index) ?? false))
            {
                return false;
            }

            CurrentIndex = index;

            // Reached only after the times, jobs and index were all read, so these two flags are
            // never based on half-updated state.
            CanCancel = GetWhetherCancelIsPossible();
            IsOutputAtOpeningCover = GetIsOutputAtOpeningCover();

            return true;
        }

        protected void OnMillingInfoExtracted(MillingInfoExtractedEventArgs args)
        {
            // With no subscribers the ?. makes this a no-op.
            MillingInfoExtractedEvent?.Invoke(this, args);
        }

        /// <summary>
        /// ジョブをキャンセルする
        /// </summary>
        public bool Cancel()
        {
            // Gated on CanCancel from the last successful Update; since it starts false, calling
            // before any Update returns false without contacting the machine.
            if (!CanCancel)
            {
                return false;
            }

            // Returns the controller's result, or false when there is no controller.
            return _controller?.CancelJob() ?? false;
        }

        /// <summary>
        /// ジョブをスキップする
        /// </summary>
        public bool Skip()
        {
            // Not gated on any job's CanSkip; the controller is asked directly and its answer is
            // logged and returned.
            bool ret = _controller?.SkipJob() ?? false;
            Utility.DebugPrint("JobManager", string.Format("JobSkip completed? {0}", ret));
            return ret;
        }

        /// <summary>
        /// 指定した2本のバーの順番を入れ替える
        /// </summary>
        /// <param name="srcIndex"></param>
        /// <param name="dstIndex"></param>
        /// <returns></returns>
        public bool ChangeOrder(int srcIndex, int dstIndex)
        {
            // Only jobs after the one being processed can be moved. For example, with CurrentIndex
            // 2, both indices must be 3 or more.
            if (srcIndex <= CurrentIndex)
            {
                // CurrentIndex starts at -1, so before any Update any index of 0 or more passes.
                return false;
            }

            if (dstIndex <= CurrentIndex)
            {
                return false;
            }

            // Both indices are above CurrentIndex, which is at least -1, so they are non-negative
            // and the uint cast keeps their value; the upper bound is left to the controller.
            return _controller?.ChangeJobOrder((uint)srcIndex, (uint)dstIndex) ?? false;
        }

        /// <summary>
        /// 全体の経過時間、予想残り時間、終了予定時間を更新する
        /// </summary>
        /// <returns></returns>
        private bool UpdateTotalTime()
        {
            // One out variable serves all three reads; each success is stored before the next
            // read, so a failure midway leaves earlier properties already updated.
            uint second = 0;
            if (!(_controller?.GetTotalJobEstimatedTime(out second) ?? false))
            {
                return false;
            }

            // Seconds arrive as uint and are cast to int. Values above int.MaxValue would wrap
            // negative.
            TotalEstimatedTime = new TimeSpan(0, 0, (int)second);

            // Elapsed time is read second and overwrites second, which is safe because the
            // estimate is already stored.
            if (!(_controller?.GetJobElapsedTime(out second) ?? false))
            {
                return false;
            }

            ElapsedTime = new TimeSpan(0, 0, (int)second);

            // Read last; if it fails, TotalRemainingTime keeps its old value while the other two
            // are new.
            if (!(_controller?.GetTotalJobRemainingTime(out second) ?? false))
            {
                return false;
            }

            TotalRemainingTime = new TimeSpan(0, 0, (int)second);

            return true;
        }

        /// <summary>
        /// 状態にもとづいてジョブが削除できるかどうかを更新する
        /// </summary>
        /// <param name="job"></param>
        protected void UpdateJobProperties(ref Job job)
        {
            // Sets whether a job may be deleted, skipped or reordered from its state. Buffering on
            // the machine disables edits of queued jobs, and skip needs the machine in ERROR.
            switch (job.State)
            {
                #region PREPROCESSING

                // ローカルで加工ファイルの解析中
                case JobState.INITIAL:
                // Every state before the file reaches the machine, plus OUTPUTTED, locks all three
                // flags.
                case JobState.PREPROCESSING:
                case JobState.OUTPUTTING:
                // リモートへの送信完了後で、削除できないもの
                case JobState.OUTPUTTED:
                {
                    job.CanDelete = false;
                    job.CanSkip = false;
                    job.CanChangeOrder = false;

                    break;
                }

                #endregion PREPROCESSING

                // 出力済みだが、加工予定であるもの
                #region PREPROCESSED

                case JobState.PREPROCESSED:
                {
                    // Example: with buffering on, a queued job can be neither deleted nor moved;
                    // with it off, both are allowed.
                    job.CanDelete = !_isEnableBuffering;
                    job.CanSkip = false;
                    job.CanChangeOrder = !_isEnableBuffering;

                    break;
                }

                #endregion PREPROCESSED

                // 加工処理中
                #region MILLING

                case JobState.MILLING:
                {
                    job.CanDelete = false;
                    // Uses the status last stored by SetOperationStatus, not a live read; for
                    // example ERROR with buffering off gives CanSkip true, and any other status
                    // gives false.
                    job.CanSkip = (_operationStatus == OperationStatus.ERROR) && !_isEnableBuffering;
                    job.CanChangeOrder = false;

                    break;
                }

                #endregion MILLING

                // 加工結果不明
                #region UNKNOWN

                case JobState.UNKNOWN:
                {
                    // An UNKNOWN job is classed by its place relative to the current index: before
                    // it counts as done, at it as the one milling, after it as queued.
                    if (job.QueueIndex < CurrentIndex)
                    {
                        // Example: with CurrentIndex 3, an UNKNOWN job at queue index 1 is locked,
                        // index 3 is treated like MILLING, and index 5 like PREPROCESSED.
                        job.CanDelete = false;
                        job.CanSkip = false;
                        job.CanChangeOrder = false;
                    }
                    else if (job.QueueIndex == CurrentIndex)
                    {
                        // ジョブ情報占有中に再起動すると到達しうる状態
                        job.CanDelete = false;
                        job.CanSkip = (_operationStatus == OperationStatus.ERROR) && !_isEnableBuffering;
                        job.CanChangeOrder = false;
                    }
                    else
                    {
                        job.CanDelete = !_isEnableBuffering;
                        job.CanSkip = false;
                        job.CanChangeOrder = !_isEnableBuffering;
                    }

                    break;
                }

                #endregion UNKNOWN

                // その他
                #region default

                default:
                {
                    // States not listed above, such as COMPLETE, SKIPPED, CANCELED and
                    // OUTPUT_FAILED, lock all flags. The job is passed by ref but only its
                    // properties change here.
                    job.CanDelete = false;
                    job.CanSkip = false;
                    job.CanChangeOrder = false;

                    break;
                }

                #endregion default
            }
        }

        /// <summary>
        /// ジョブの状態が変化した時のイベント。
        /// リモートマシーンの状態とあわせた時間計算のきっかけとする
        /// </summary>
        /// <param name="sender">イベントの送り元</param>
        /// <param name="stateChangeEventArgs">状態変更で生成された引数</param>
        public async void OnJobStateChangedEvent(object sender, JobStateChangeEventArgs stateChangeEventArgs)
        {
            // Stays false on models that are not disc-dry, which sends the MILLING branch into
            // recording disc use with "?".
            bool isDiscChangerModel = false;

            // On disc-dry models the changer flag has to be read first. If that read fails, the
            // whole event is dropped.
            if (_controller?.IsDiscDryModel ?? false)
            {
                // If the controller is not a DiscChangerDryModelRemoteController, the as-cast
                // yields null, ?? false applies and the handler returns.
                if (!((_controller as DiscChangerDryModelRemoteController)?.GetEnableDiscChanger(out isDiscChangerModel) ?? false))
                {
                    return;
                }
            }

            // The sender is taken as the Job whose state changed; the new state is read from it
            // and the previous one from the args.
            Job job = sender as Job;
            switch (job.State)
            {
                #region MILLING
                // 加工処理中
                case JobState.MILLING:
                {
                    // Changer models record only the start here and skip RecordStartOfDiscUse.
                    job.RecordJobStart();

                    // Without a disc changer the adapter id is unknown and recorded as "?". The
                    // material name falls back to "?" when it is absent.
                    if (!isDiscChangerModel)
                    {
                        string adapterId = "?";
                        string materialName = "?";
                        if (!string.IsNullOrEmpty(job?.MillingDataInformation?.MaterialProductName))
                        {
                            materialName = job.MillingDataInformation.MaterialProductName;
                        }

                        job.RecordStartOfDiscUse(adapterId, materialName);
                    }
                    break;
                }
                #endregion MILLING

                #region COMPLETE
                // 加工履歴
                case JobState.COMPLETE:
                {
                    // Only a MILLING to COMPLETE transition counts; COMPLETE reached from any
                    // other state does nothing.
                    if (stateChangeEventArgs.PreviousState == JobState.MILLING)
                    {
                        // The machine moves its job index when the state flips, so the wait lets
                        // it settle before reading the error and operation status.
                        await Task.Delay(1500);     // indexがインクリメントされて発火するため、状態が反映されてから各種処理を行う

                        // Because the handler is async void, the code raising the state change
                        // gets control back at the await, and this part runs about 1.5 seconds
                        // later.
                        ErrorType errType = ErrorType.NONE;
                        // JobEndEvent needs all four checks to pass: error read succeeds, error is
                        // not FATAL, status read succeeds and status is not CANCELING. Any failed
                        // read drops the event without a log.
                        if (_controller?.GetError(out ushort errID, out ushort errParam, out errType) ?? false)
                        {
                            // シーケンスエラー発生じゃなかったら完了出力
                            if (errType != ErrorType.FATAL)
                            {
                                var opStatus = OperationStatus.OFFLINE;
                                if (_controller?.GetOperationStatus(out opStatus) ?? false)
                                {
                                    // キャンセル操作中以外
                                    if (opStatus != OperationStatus.CANCELING)
                                    {
                                        // キャンセルとか停止の時間とか計算するのはここでやります
                                        job.CalculateWorkTimeAndErrorDuration();

                                        // Handlers receive the job after its durations were
                                        // calculated on the line above.
                                        JobEndEvent?.Invoke(this, new JobEventArgs(job));
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                #endregion COMPLETE

                #region SKIPPED
                case JobState.SKIPPED:
                {
                    // Unlike COMPLETE there is no delay and no machine query; any skip directly
                    // out of MILLING counts.
                    if (stateChangeEventArgs.PreviousState == JobState.MILLING)
                    {
                        job.CalculateWorkTimeAndErrorDuration();
                        SkipJobEvent?.Invoke(this, new JobEventArgs(job));
                    }
                    break;
                }
                #endregion SKIPPED

                #region CANCELED
                case JobState.CANCELED:
                {
                    // A cancel counts only when the job actually ran: from MILLING or COMPLETE, or
                    // from OUTPUTTED once started and not fatally failed.
                    switch (stateChangeEventArgs.PreviousState)
                    {
                        // キャンセル操作のみ
                        case JobState.INITIAL:
                        case JobState.PREPROCESSING:
                        case JobState.PREPROCESSED:
                        case JobState.OUTPUTTING:
                        case JobState.SKIPPED:
                        case JobState.CANCELED:
                        case JobState.OUTPUT_FAILED:
                        case JobState.UNKNOWN:
                            // このへんの状態から強制停止状態に遷移した場合はキャンセルとみなさない
                            break;

                        // Example: a started job with no error information has errInfo null, null
                        // is not FATAL, so the cancel counts; a job never started raises nothing.
                        case JobState.OUTPUTTED:
                            // エラー終了してからのキャンセルはキャンセルとみなさない
                            ErrorInformation errInfo = job?.ErrorInformation;
                            if (job.IsStarted && errInfo?.Type != ErrorType.FATAL)
                            {
                                job.CalculateWorkTimeAndErrorDuration();
                                JobCancelEvent?.Invoke(this, new JobEventArgs(job));
                            }
                            break;

                        // 加工処理中、加工済み
                        case JobState.MILLING:
                        // These two fire without the IsStarted or error-type checks used for
                        // OUTPUTTED.
                        case JobState.COMPLETE:
                        {
                            job.CalculateWorkTimeAndErrorDuration();
                            JobCancelEvent?.Invoke(this, new JobEventArgs(job));
                            break;
                        }
                        default:
                            break;
                    }
                    break;
                }

                #endregion CANCELED
            }
        }

        /// <summary>
        /// ジョブの前処理が完了するまで待つ
        /// </summary>
        /// <returns></returns>
        protected bool WaitPreprocessing()
        {
            // Polls every 100 ms with no timeout and blocks the calling thread. It ends only on
            // completion or a controller failure.
            while (true)
            {
                // Reset on each pass so a stale true from an earlier poll cannot end the loop.
                bool isCompleted = false;
                if (!(_controller?.GetIsPreprocessCompleted(out isCompleted) ?? false))
                {
                    return false;
                }

                if (isCompleted)
                {
                    return true;
                }

                // 100ms 待つ
                Task.Run(async () =>
                {
                    // Task.Run with Wait is a blocking 100 ms pause; preprocessing that ends after
                    // 2 seconds means about 20 polls.
                    await Task.Delay(100);
                }).Wait();
            }
        }

        #endregion メソッド

        /// <summary>
        /// Contract for subclasses: both out values start at 0, and the result is an OutputError
        /// that stays None only when everything succeeded.
        /// </summary>
        public abstract OutputError Output(List<string> millingFilePaths, out uint errorFileIndex, out uint errorParam);

        /// <summary>
        /// Stored without notification; it takes effect the next time UpdateJobProperties runs.
        /// </summary>
        public void SetOperationStatus(OperationStatus status)
        {
            _operationStatus = status;
        }

        /// <summary>
        /// Like the status, this only changes what UpdateJobProperties computes on its next run.
        /// </summary>
        public void SetEnableDataBuffering(bool isEnableBuffering)
        {
            _isEnableBuffering = isEnableBuffering;
        }
    }


    /// <summary>
    /// V1 learns of errors only through the machine's preprocess result after all files are sent.
    /// </summary>
    public sealed class JobManagerV1 : JobManager
    {
        public JobManagerV1(RemoteController controller) : base(controller) { }

        /// <summary>
        /// ジョブを出力する。
        /// 出力結果をOutputErrorで返す。
        /// </summary>
        /// <param name="millingFilePath"></param>
        /// <returns></returns>
        public override OutputError Output(List<string> millingFilePaths, out uint errorFileIndex, out uint errorParam)
        {
            // errorParam is not changed again in V1, so callers always get 0 from it here.
            errorParam = 0;
            errorFileIndex = 0;
            // An empty list is a success that outputs nothing and leaves errorFileIndex at 0.
            if (millingFilePaths.Count <= 0)
            {
                return OutputError.None;
            }

            // Headers are parsed and the extracted event is raised before any file is sent.
            var millingDataInfoList = ExtractMillingInfo(millingFilePaths);

            foreach (var path in millingFilePaths)
            {
                // A failed send stops the loop; files sent earlier are not withdrawn here.
                if (!(Controller?.OutputFile(path) ?? false))
                {
                    return OutputError.Unknown;
                }

                // Called after each successful send with the whole list, so three files mean three
                // calls.
                SetJobMillingDataInformation(millingDataInfoList); // 前処理中に行います。

                // On failure errorFileIndex holds the zero-based position of the file that failed.
                // For example, a failure on the third file reports 2.
                errorFileIndex++;
            }

            // 出力終了後はジョブの前処理が終わるのを待ってからリターンします
            if (!WaitPreprocessing())
            {
                return OutputError.MachineConnectionFailed;
            }

            // The preprocess error kind read here is mapped by GetOutputError into the returned
            // result.
            PreprocessError error = PreprocessError.NONE;
            if (!(Controller?.GetJobPreprocessError(out error, out uint preprocessErrorParam, out string preprocessErrorFile) ?? false))
            {
                return OutputError.Unknown;
            }

            // V1 reports errors only after preprocessing. A failed send gives Unknown with no
            // detail.
            return GetOutputError(error);
        }

        /// <summary>
        /// 前処理エラーから出力エラーを取得
        /// </summary>
        /// <param name="preprocessError"></param>
        /// <returns></returns>
        private OutputError GetOutputError(PreprocessError preprocessError)
        {
            // Several machine errors collapse into one result; UNKNOWN, OUTPUT_FILE and any
            // unlisted value all give Unknown.
            OutputError ret = OutputError.None;

            switch (preprocessError)
            {
                case PreprocessError.NONE:
                    ret = OutputError.None;
                    break;
                case PreprocessError.FILE_OPEN:
                    ret = OutputError.FileOpenFailed;
                    break;
                case PreprocessError.CONNECTION:
                    ret = OutputError.MachineConnectionFailed;
                    break;
                case PreprocessError.MACHINE_ERROR:
                // A machine error and an open cover both map to AdapterScanFailed.
                case PreprocessError.COVER_OPEN:
                    ret = OutputError.AdapterScanFailed;
                    break;
                case PreprocessError.ADAPTER_NOT_FOUND:
                    ret = OutputError.AdapterNotFound;
                    break;
                case PreprocessError.UNKNOWN:
                case PreprocessError.OUTPUT_FILE:
                    ret = OutputError.Unknown;
                    break;
                default:
                    ret = OutputError.Unknown;
                    break;
            }

            return ret;
        }
    }

    /// <summary>
    /// V2 adds pause, resume and recover passthroughs and, unlike V1, asks the machine why a send
    /// failed.
    /// </summary>
    public sealed class JobManagerV2 : JobManager
    {
        public JobManagerV2(RemoteController controller) : base(controller) { }

        /// <summary>
        /// ジョブの停止操作
        /// </summary>
        public bool PauseJob()
        {
            // These three return the controller's answer, false with no controller, and change no
            // local state, so properties reflect them only after the next Update.
            return Controller?.PauseJob() ?? false;
        }

        /// <summary>
        /// ジョブの再開操作
        /// </summary>
        public bool ResumeJob()
        {
            return Controller?.ResumeJob() ?? false;
        }

        /// <summary>
        /// ジョブの停止状態からの復帰操作
        /// </summary>
        public bool RecoverPauseJob()
        {
            return Controller?.RecoverPauseJob() ?? false;
        }

        /// <summary>
        /// ジョブを出力する。
        /// 出力結果をOutputErrorで返す。
        /// </summary>
        /// <param name="millingFilePath"></param>
        /// <returns></returns>
        public override OutputError Output(List<string> millingFilePaths, out uint errorFileIndex, out uint errorParam)
        {
            errorFileIndex = 0;
            errorParam = 0;

            // An empty list succeeds at once without raising the extracted event.
            if (millingFilePaths.Count <= 0)
            {
                return OutputError.None;
            }

            var millingDataInfoList = ExtractMillingInfo(millingFilePaths);

            foreach (var path in millingFilePaths)
            {
                if (!(Controller?.OutputFile(path) ?? false))
                {
                    // V2 asks the machine why the send failed. The errorParam from that query is
                    // passed back to the caller.
                    if (!GetOutputFileError(out OutputFileErrorType errorType, out uint outputFileIndex, out errorParam))
                    {
                        return OutputError.Unknown;
                    }
                    else
                    {
                        return GetOutputError(errorType);
                    }
                }

                // Runs only after a successful send, so a failed file never triggers it.
                SetJobMillingDataInformation(millingDataInfoList); // 前処理中に行います。

                errorFileIndex++;
            }

            // ジョブの前処理が終わるのを待ってからreturn
            if (!WaitPreprocessing())
            {
                return OutputError.MachineConnectionFailed;
            }

            // Unlike V1, preprocess errors are not checked here. Success means only that every
            // file was sent and preprocessing finished.
            return OutputError.None;
        }

        /// <summary>
        /// 出力ファイルエラーの種別からプログラム上のエラー種別を取得する。
        /// </summary>
        /// <param name="outputFileErrorType"></param>
        /// <returns></returns>
        private OutputError GetOutputError(OutputFileErrorType outputFileErrorType)
        {
            // Each machine error kind maps to its own result; only UNKNOWN and unlisted values
            // give Unknown.
            OutputError ret = OutputError.None;

            switch (outputFileErrorType)
            {
                case OutputFileErrorType.NONE:
                    ret = OutputError.None;
                    break;
                case OutputFileErrorType.NO_FILE_PATH:
                    ret = OutputError.NoFilePath;
                    break;
                case OutputFileErrorType.LONG_FILE_NAME:
                    ret = OutputError.LongFileName;
                    break;
                case OutputFileErrorType.FILE_NOT_EXIST:
                    ret = OutputError.FileNotFound;
                    break;
                case OutputFileErrorType.EMPTY_FILE:
                    ret = OutputError.EmptyFile;
                    break;
                case OutputFileErrorType.OUTPUTTING:
                    ret = OutputError.OutputFunctionIsInUse;
                    break;
                case OutputFileErrorType.TEMP_FILE_CREATE:
                    ret = OutputError.TemporaryFileCreationFailed;
                    break;
                case OutputFileErrorType.MANY_ADAPTER_ID:
                    ret = OutputError.AdapterIdCountExceeded;
                    break;
                case OutputFileErrorType.NO_AUTOMATIC_CORRECTION:
                    ret = OutputError.AutomaticCorrectionNotPerformed;
                    break;
                case OutputFileErrorType.NO_CHANGER_AGING_L:
                    ret = OutputError.DiscChangerRunInNotPerformed;
                    break;
                case OutputFileErrorType.CANCELING:
                    ret = OutputError.BusyInCancelingOperation;
                    break;
                case OutputFileErrorType.CONNECTION:
                    ret = OutputError.MachineConnectionFailed;
                    break;
                case OutputFileErrorType.MILLING_COMMAND_TYPE:
                    ret = OutputError.DifferentMillingCommandsMixed;
                    break;
                case OutputFileErrorType.INVALID_ITC_STOCKER_NUMBER:
                    ret = OutputError.ToolStockerNumberUsedForITC;
                    break;
                case OutputFileErrorType.INVALID_STOCKER_NUMBER:
                    ret = OutputError.InvalidToolStockerNumber;
                    break;
                case OutputFileErrorType.MEMORY:
                    ret = OutputError.InsufficientMemory;
                    break;
                case OutputFileErrorType.ADAPTER_CHECK:
                    ret = OutputError.AdapterScanFailed;
                    break;
                case OutputFileErrorType.ADAPTER_NOT_FOUND:
                    ret = OutputError.AdapterNotFound;
                    break;
                case OutputFileErrorType.UNKNOWN:
                    ret = OutputError.Unknown;
                    break;
                default:
                    ret = OutputError.Unknown;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// 最終のジョブ出力エラーの種別を取得します。
        /// </summary>
        /// <param name="errorType"></param>
        /// <param name="outputFileIndex"></param>
        /// <param name="errorParam"></param>
        /// <returns></returns>
        private bool GetOutputFileError(out OutputFileErrorType errorType, out uint outputFileIndex, out uint errorParam)
        {
            // Outputs are preset, so a null controller returns false with NONE, 0 and 0.
            errorType = OutputFileErrorType.NONE;
            outputFileIndex = 0;
            errorParam = 0;

            return Controller?.GetOutputFileError(out errorType, out outputFileIndex, out errorParam) ?? false;
        }
    }
}
