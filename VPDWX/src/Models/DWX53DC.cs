/*
 * Models one disc-changer dry milling machine, from creating its controller API, remote
 * controller, job manager and tool-magazine manager to polling and driving the machine. Update
 * reads machine status, job, operation and maintenance data in a fixed order and stops at the
 * first failed read; adapter, tool and spindle data are read only while the machine is online. The
 * maintenance operations start a sequence on the controller, then poll its step and final result
 * every COMMUNICATION_INTERVAL_FOR_CONTROL_API until it ends, publishing each read through
 * properties. Those properties raise change notifications only on a real change, so bound views
 * refresh once per change. Correction logs are uploaded through the IoT device client when the IoT
 * function is enabled.
 */
using JalreTra.Cloud.Azure;
using JalreTra.Cloud.Azure.IoTHub;
using JalreTra.Utilities;
using DWX53DCControllerWrapper = CYNEVIA.DWX53DC;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace VPDWX.Models
{
    /// <summary>
    /// Most controller calls here go through RemoteController cast with as to DWX53DCController;
    /// when it is null or another type, the null-conditional call yields null and the ?? turns that
    /// into false, so each wrapper reports failure instead of throwing.
    /// </summary>
    public class DWX53DC : DiscChangerDryModelMillingMachine
    {
        /// <summary>
        /// Joined to the controller's support directory to find the simple automatic correction
        /// log, and also passed to CreateUploadCorrectionLogName to build the name the log is
        /// uploaded under.
        /// </summary>
        private const string _simpleAutoCorrectionLogName = "simplecorrectionlog.txt";

        #region MEMBER VALUE
        /// <summary>
        /// MachineStatus
        /// </summary>
        private MachineStatus _machineStatus = new MachineStatus();

        /// <summary>
        /// アダプタ緊急リリースステート
        /// </summary>
        private EmergencyAdapterReleaseState_53DC _emergencyAdapterReleaseState;

        /// <summary>
        /// アダプタの緊急取出しが必要か
        /// </summary>
        private bool _needsEmergencyAdapterRelease;

        /// <summary>
        /// ツールの緊急取出しが必要か
        /// </summary>
        private bool _needsEmergencyToolRelease;

        /// <summary>
        /// 工具交換器の慣らし運転が必要か
        /// </summary>
        private bool _isDiscChangerRunInRequired;

        /// <summary>
        /// 温度変化補正を行うか
        /// </summary>
        private bool _needsTemperatureChangeCorrection;

        /// <summary>
        /// True when any user length or origin correction value is nonzero; set by
        /// UpdateIsManualCorrectionApplied and cleared when the machine goes offline.
        /// </summary>
        private bool _isManualCorrectionApplied;

        /// <summary>
        /// 緊急工具取出し手順
        /// </summary>
        private EmergencyToolReleaseStep _emergencyToolReleaseStep;

        /// <summary>
        /// 最後に実行した緊急工具取出しの実行結果
        /// </summary>
        private MaintenanceResult _lastEmergencyToolReleaseResult;

        /// <summary>
        /// 強制工具取出し手順
        /// </summary>
        private ForceToolReleaseStep_53DC _forcedToolReleaseStep;

        /// <summary>
        /// 最後に実行した強制工具取出しの実行結果
        /// </summary>
        private MaintenanceResult _lastForcedToolReleaseResult;

        /// <summary>
        /// コレットメンテナンス手順
        /// </summary>
        private ColletMaintenanceStep_53DC _colletMaintenanceStep;

        /// <summary>
        /// 最後に実行したコレットメンテナンスの実行結果
        /// </summary>
        private MaintenanceResult _lastColletMaintenanceResult;

        /// <summary>
        /// The result of the last move to a cleaning position
        /// </summary>
        private MaintenanceResult _lastMoveToCleaningPositionResult;

        /// <summary>
        /// 簡易自動補正で使用するオプションリスト
        /// </summary>
        private SimpleAutomaticCorrectionOption_53DC _simpleAutomaticCorrectionOptionList;

        /// <summary>
        /// 温度変化補正処理を開始したときの基準温度
        /// </summary>
        private double _baseTemperaturereAtCorrectionStart;

        /// <summary>
        /// 温度変化補正処理を開始したときの機内温度
        /// </summary>
        private double _machineTemperatureAtCorrectionStart;
        #endregion

        #region PROPERTY
        /// <summary>
        /// Replaced by UpdateMachineStatus with a fresh instance on each poll; its PauseStatus
        /// decides CanResume and which resume call Resume makes.
        /// </summary>
        public MachineStatus MachineStatus
        {
            get { return _machineStatus; }
            // The comparison uses Equals, so a new status equal to the current one is dropped and
            // the old instance is kept.
            set
            {
                // 内容が同じだったらまたイベント発行しなくていいや
                if (_machineStatus.Equals(value)) return;

                _machineStatus = value;
                RaisePropertyChanged(nameof(MachineStatus));
            }
        }

        /// <summary>
        /// Written on every poll of WaitForCompletionOfEmergencyAdapterReleaseAsync and put back to
        /// NOT_EXECUTING by ResetDataForOfflineStatus.
        /// </summary>
        public EmergencyAdapterReleaseState_53DC EmergencyAdapterReleaseState53DC
        {
            get { return _emergencyAdapterReleaseState; }
            set
            {
                if (_emergencyAdapterReleaseState == value)
                    return;

                _emergencyAdapterReleaseState = value;
                RaisePropertyChanged(nameof(EmergencyAdapterReleaseState53DC));
            }
        }

        /// <summary>
        /// Refreshed by Update through UpdateNeedsEmergencyAdapterReleaseInformation, but only
        /// while the machine is not offline.
        /// </summary>
        public bool NeedsEmergencyAdapterRelease
        {
            get { return _needsEmergencyAdapterRelease; }
            set
            {
                if (_needsEmergencyAdapterRelease == value)
                    return;

                _needsEmergencyAdapterRelease = value;
                RaisePropertyChanged(nameof(NeedsEmergencyAdapterRelease));
            }
        }

        /// <summary>
        /// Refreshed by Update through UpdateNeedsEmergencyToolReleaseInformation, but only while
        /// the machine is not offline.
        /// </summary>
        public bool NeedsEmergencyToolRelease
        {
            get { return _needsEmergencyToolRelease; }
            set
            {
                if (_needsEmergencyToolRelease == value)
                    return;

                _needsEmergencyToolRelease = value;
                RaisePropertyChanged(nameof(NeedsEmergencyToolRelease));
            }
        }

        /// <summary>
        /// Read from the controller's disc changer run-in requirement in
        /// UpdateMaintenanceRequirement on each poll that passes the update-count check.
        /// </summary>
        public bool IsDiscChangerRunInRequired
        {
            get { return _isDiscChangerRunInRequired; }
            set
            {
                if (_isDiscChangerRunInRequired == value)
                    return;

                _isDiscChangerRunInRequired = value;
                RaisePropertyChanged(nameof(IsDiscChangerRunInRequired));
            }
        }

        /// <summary>
        /// Read from the controller's simple automatic correction requirement in
        /// UpdateMaintenanceRequirement, so it follows what the machine reports.
        /// </summary>
        public bool NeedsTemperatureChangeCorrection
        {
            get { return _needsTemperatureChangeCorrection; }
            set
            {
                if (_needsTemperatureChangeCorrection == value)
                    return;

                _needsTemperatureChangeCorrection = value;
                RaisePropertyChanged(nameof(NeedsTemperatureChangeCorrection));
            }
        }


        public bool IsManualCorrectionApplied
        {
            get { return _isManualCorrectionApplied; }
            set
            {
                if(_isManualCorrectionApplied == value)
                    return;

                _isManualCorrectionApplied = value;
                RaisePropertyChanged(nameof(IsManualCorrectionApplied));
            }
        }

        /// <summary>
        /// 洗浄モードの取得、設定プロパティ
        /// </summary>
        public CleaningAdapterMode CleaningAdapterMode
        {
            // Has no backing field: every read asks the controller, and a missing controller or
            // failed read yields STANDARD.
            get
            {
                CleaningAdapterMode cleaningAdapterMode = CleaningAdapterMode.STANDARD;
                // The success flag is dropped; GetCleaningAdapterMode already leaves STANDARD in
                // the out value on failure.
                GetCleaningAdapterMode(out cleaningAdapterMode);
                return cleaningAdapterMode;
            }
            // The notification is raised on every assignment, even when the value is unchanged or
            // the controller write fails, so bound views re-read the mode from the controller.
            set
            {
                SetCleaningAdapterMode(value);
                RaisePropertyChanged(nameof(CleaningAdapterMode));
            }
        }

        /// <summary>
        /// Written on each poll of GetEmergencyToolReleaseStepAsync so a view can follow the
        /// sequence step by step.
        /// </summary>
        public EmergencyToolReleaseStep EmergencyToolReleaseStep
        {
            get { return _emergencyToolReleaseStep; }
            set
            {
                if (_emergencyToolReleaseStep == value)
                    return;

                _emergencyToolReleaseStep = value;
                RaisePropertyChanged(nameof(EmergencyToolReleaseStep));
            }
        }

        /// <summary>
        /// Set to NOT_COMPLETED when a release starts and to the final result once
        /// GetLastEmergencyToolReleaseResultAsync reads one.
        /// </summary>
        public MaintenanceResult LastEmergencyToolReleaseResult
        {
            get { return _lastEmergencyToolReleaseResult; }
            set
            {
                if (_lastEmergencyToolReleaseResult == value)
                    return;

                _lastEmergencyToolReleaseResult = value;
                RaisePropertyChanged(nameof(LastEmergencyToolReleaseResult));
            }
        }

        /// <summary>
        /// Written on each poll of GetForcedToolReleaseStepAsync and reset to NOT_EXECUTING at the
        /// start of each forced release.
        /// </summary>
        public ForceToolReleaseStep_53DC ForcedToolReleaseStep
        {
            get { return _forcedToolReleaseStep; }
            set
            {
                if (_forcedToolReleaseStep == value)
                    return;

                _forcedToolReleaseStep = value;
                RaisePropertyChanged(nameof(ForcedToolReleaseStep));
            }
        }

        public MaintenanceResult LastForcedToolReleaseResult
        {
            get { return _lastForcedToolReleaseResult; }
            set
            {
                if (_lastForcedToolReleaseResult == value)
                    return;

                _lastForcedToolReleaseResult = value;
                RaisePropertyChanged(nameof(LastForcedToolReleaseResult));
            }
        }

        /// <summary>
        /// Written on each poll of GetColletMaintenanceStepAsync; RetightenCollet advances the
        /// sequence while this step is shown.
        /// </summary>
        public ColletMaintenanceStep_53DC ColletMaintenanceStep
        {
            get { return _colletMaintenanceStep; }
            set
            {
                if (_colletMaintenanceStep == value)
                    return;

                _colletMaintenanceStep = value;
                RaisePropertyChanged(nameof(ColletMaintenanceStep));
            }
        }

        public MaintenanceResult LastColletMaintenanceResult
        {
            get { return _lastColletMaintenanceResult; }
            set
            {
                if (_lastColletMaintenanceResult == value)
                    return;

                _lastColletMaintenanceResult = value;
                RaisePropertyChanged(nameof(LastColletMaintenanceResult));
            }
        }

        /// <summary>
        /// Cleared before each cleaning-position move and set from every poll of
        /// WaitForLastMoveResultAsync.
        /// </summary>
        public MaintenanceResult LastMoveToCleaningPositionResult
        {
            get { return _lastMoveToCleaningPositionResult; }
            set
            {
                if (_lastMoveToCleaningPositionResult == value)
                    return;

                _lastMoveToCleaningPositionResult = value;
                RaisePropertyChanged(nameof(LastMoveToCleaningPositionResult));
            }
        }

        /// <summary>
        /// 加工を一時停止可能かを返すプロパティ
        /// </summary>
        public override bool CanPauseJob
        {
            // Pausing is offered only while the operation status is milling.
            get { return IsOperationStatusMilling; }
        }

        /// <summary>
        /// Resume可能かを返すプロパティ
        /// </summary>
        public override bool CanResume
        {
            // Needs both a pause in any state other than NONE and an error type other than
            // RECOVERABLE; for example, a paused job with a RECOVERABLE error cannot be resumed.
            get { return (_machineStatus.PauseStatus != PauseStatus.NONE) && (ErrorInformation.Type != ErrorType.RECOVERABLE); }
        }

        /// <summary>
        /// Reset可能かを返すプロパティ
        /// </summary>
        public override bool CanResetMachineCondition
        {
            get
            {
                // Whenever the current operation can still be cancelled, reset is refused, even in
                // a ready, finished or error state.
                if (CanCancelOperation) return false;
                return IsOperationStatusReady || IsOperationStatusFinish || IsOperationStatusError;
            }
        }

        /// <summary>
        /// Pauseボタンを押すことができるかを返すプロパティ
        /// </summary>
        public override bool IsAvailablePauseJob
        {
            get { return true; }
        }

        /// <summary>
        /// Resetボタンを押すことができるかを返すプロパティ
        /// </summary>
        public override bool IsAvailableResetMachine
        {
            get { return true; }
        }

        /// <summary>
        /// Has no equality check, so every assignment notifies; the value is handed to
        /// BeginSimpleAutomaticCorrection by TemperatureChangeCorrection.
        /// </summary>
        public SimpleAutomaticCorrectionOption_53DC SimpleAutomaticCorrectionOptionList
        {
            get { return _simpleAutomaticCorrectionOptionList; }
            set
            {
                _simpleAutomaticCorrectionOptionList = value;
                RaisePropertyChanged(nameof(SimpleAutomaticCorrectionOptionList));
            }
        }


        /// <summary>
        /// 温度変化補正処理を開始したときの基準温度
        /// </summary>
        public double BaseTemperatureAtCorrectionStart
        {
            // The setter notifies only when the new temperature differs by exact double comparison
            // from the stored one.
            get { return _baseTemperaturereAtCorrectionStart; }
            set
            {
                if(_baseTemperaturereAtCorrectionStart == value)
                    return;

                _baseTemperaturereAtCorrectionStart = value;
                RaisePropertyChanged(nameof(BaseTemperatureAtCorrectionStart));
            }
        }

        /// <summary>
        /// 温度変化補正処理を開始したときの機内温度
        /// </summary>
        public double MachineTemperatureAtCorrectionStart
        {
            get { return _machineTemperatureAtCorrectionStart; }
            set
            {
                if(_machineTemperatureAtCorrectionStart == value)
                    return;

                _machineTemperatureAtCorrectionStart = value;
                RaisePropertyChanged(nameof(MachineTemperatureAtCorrectionStart));
            }
        }
        #endregion

        public DWX53DC()
        {
            // The adapter info is sized with the DiscAdapterStockerSize value current when the
            // constructor body runs.
            _adapterInfo = new AdapterInfo_53DC(DiscAdapterStockerSize);
        }

        /// <summary>
        /// The finalizer detaches the four handlers that CreateJobManager attached, if a job
        /// manager was made.
        /// </summary>
        ~DWX53DC()
        {
            // With no job manager there is nothing to detach; otherwise the same four handlers are
            // removed that CreateJobManager attached.
            if (_jobManager == null) { return; }
            _jobManager.MillingInfoExtractedEvent -= OnMillingInfoExtractedEvent;
            _jobManager.JobEndEvent -= OnEndJob;
            _jobManager.JobCancelEvent -= OnCancelJob;
            _jobManager.SkipJobEvent -= OnSkipJob;
        }


        /// <summary>
        /// Returns false when the IoT function is off, the file does not exist or there is no
        /// device client; otherwise it returns the client's upload result.
        /// </summary>
        public async Task<bool> UploadManualCorrectionLogAsync(string srcFilePath)
        {
            if(!EnabledIoTFunction)
                return false;

            if(!File.Exists(srcFilePath))
                return false;

            // The ?? Task.FromResult(false) gives the await a finished false task when the client
            // is null.
            return await (IotDeviceClient?.UploadManualCorrectionLogAsync(srcFilePath) ?? Task.FromResult(false));
        }

        /// <summary>
        /// Uploads the simple automatic correction log from the controller's support directory,
        /// then deletes the local copy unless logs are to be kept.
        /// </summary>
        public async Task<bool> UploadSimpleAutoCorrectionLogAsync()
        {
            if(!EnabledIoTFunction)
                return false;

            string path;
            // Without the support directory there is no source path, so nothing is uploaded or
            // deleted.
            if(!RemoteController.GetSupportFileDirectoryPath(out path))
                return false;

            var srcFilePath = Path.Combine(path, _simpleAutoCorrectionLogName);
            var uploadFileName = this.CreateUploadCorrectionLogName(_simpleAutoCorrectionLogName);

            // A null device client counts as a failed upload, yet the deletion step below still
            // runs.
            var isUploaded = await (this.IotDeviceClient?.UploadCorrectionLogAsync(srcFilePath, uploadFileName) ?? Task.FromResult(false));

            // Deletion depends only on IsKeepCorrectionLog, not on whether the upload succeeded,
            // so a failed upload can still lose the local log.
            if(!IsKeepCorrectionLog)
            {
                try
                {
                    if(File.Exists(srcFilePath))
                    {
                        File.Delete(srcFilePath);
                    }
                }
                catch(Exception ex)
                {
                    // A failed delete is reported to telemetry and swallowed, so the return value
                    // reflects only the upload.
                    ApplicationInsightsTelemetry.TrackException(ex);
                }
            }

            return isUploaded;
        }

        /// <summary>
        /// Must run before CreateController and CreateATCMagazineInfoManager, which both read
        /// _controlAPI.
        /// </summary>
        protected override void CreateControllerAPI()
        {
            // Model name and stocker size come from this model's control API, so it replaces
            // whatever the base held.
            _controlAPI = new DWX53DCControlAPI();

            ModelName = _controlAPI.ModelName;
            DiscAdapterStockerSize = _controlAPI.DiscAdapterStockerSize;
        }

        protected override void CreateJobManager()
        {
            // The job manager is given the controller cast with as, so it receives null when
            // RemoteController is not a DWX53DCController.
            _jobManager = new JobManagerV2(RemoteController as DWX53DCController);

            _jobManager.MillingInfoExtractedEvent += OnMillingInfoExtractedEvent;
            _jobManager.JobEndEvent += OnEndJob;
            _jobManager.JobCancelEvent += OnCancelJob;
            _jobManager.SkipJobEvent += OnSkipJob;
        }

        protected override void CreateATCMagazineInfoManager()
        {
            // Needs RemoteController and _controlAPI already set; the constants are copied before
            // Initialize so initialization sees them.
            _atcMagazineInfoManager = new ATCMagazineInfoManager(RemoteController as DWX53DCController);

            // 定数の値を代入
            _atcMagazineInfoManager.ToolTypeSize = _controlAPI.ToolTypeSize;
            _atcMagazineInfoManager.SameToolTypeSize = _controlAPI.SameToolTypeSize;
            _atcMagazineInfoManager.MillingburStockerSize = _controlAPI.MillingburStockerSize;
            _atcMagazineInfoManager.StockerNumberOfCleaningTool = _controlAPI.StockerNumberOfCleaningTool;
            // The dummy-pin stocker number exists only on the 53DC control API, hence the direct
            // cast, which throws if _controlAPI is another type.
            _atcMagazineInfoManager.StockerNumberOfDummyPin = ((DWX53DCControlAPI)_controlAPI).StockerNumberOfDummyPin;
            _atcMagazineInfoManager.TypeNumberOfCleaningTool = _controlAPI.TypeNumberOfCleaningTool;

            _atcMagazineInfoManager.Initialize();
        }

        public override bool CreateController(bool isSimulate = false)
        {
            // Any existing controller is removed first so only one controller is held at a time.
            DeleteController();

            // Simulation uses a fixed USB identity and opens the controller under the name
            // Simulator instead of the machine's Name.
            if(isSimulate)
            {
                USBName = "CYNEVIA DWX-53DC";
                ConnectionType = Model.EConnectionType.USB;
                Connection = Model.EConnection.USB;
                this.RemoteController = _controlAPI.CreateController("Simulator");
            }
            else
            {
                this.RemoteController = _controlAPI.CreateController(Name);
            }

            // A null controller means creation failed; true means only that an object was
            // returned.
            if(RemoteController == null)
                return false;

            return true;
        }

        /// <summary>
        /// Polls the machine once: reads the update count and, only when it has grown, refreshes
        /// status data in order, stopping with false at the first failed read.
        /// </summary>
        public override bool Update()
        {
            try
            {
                // どの機種でも使えるように
                _jobManager.MachineInfo = GetMachineInfo(this);

                uint updateCount = 0;
                // A missing controller and a failed count read both end the poll with false.
                if(!(RemoteController?.GetUpdateCount(out updateCount) ?? false))
                    return false;

                // Example: last count 42 and read count 42 gives true without reading anything
                // further; a read of 43 continues into the full refresh.
                if(updateCount <= _lastUpdateCount)
                    return true;

                // 機械が起動中でないとDLLから値が返ってこないため、最初に状態を切り替える
                if(!UpdateMachineStatus())
                    return false;

                if(!UpdateSimpleStatus())
                    return false;

                if(!UpdateJobInformation())
                    return false;

                if(!UpdateOperationStatus())
                    return false;

                // メンテナンス情報は機械が起動中じゃなくても更新可能なのでここで更新
                if(!UpdateMaintenanceInformation())
                    return false;

                if(!UpdateMaintenanceRequirement())
                    return false;

                // While offline the poll ends here with true, so adapter, tool, spindle and IoT
                // steps run only online; maintenance data above is read either way.
                if(IsSimpleStatusOffline)
                    return true;

                if(!UpdateNeedsEmergencyAdapterReleaseInformation())
                    return false;

                if(!UpdateAdapterInformation())
                    return false;

                if(!UpdateNeedsEmergencyToolReleaseInformation())
                    return false;

                if(!UpdateStockerToolInformation())
                    return false;

                if(!UpdateSpindleInformation())
                    return false;

                // After a full online refresh, a device client whose network connection is
                // disabled is reopened.
                if(!IsSimpleStatusOffline && EnabledIoTFunction)
                {
                    if(IotDeviceClient.IsNetworkConnectionDisabled)
                    {
                        IotDeviceClient.OpenDevice();
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception is sent to telemetry and its stack trace printed, and the method
                // then falls through to return true.
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint(this.GetType().Name, ex.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// マシンステータスを更新する
        /// </summary>
        private bool UpdateMachineStatus()
        {
            // A fresh status object is filled by the controller and assigned through the property,
            // which notifies only if it differs.
            MachineStatus machineStatus = new MachineStatus();

            // A failed read leaves MachineStatus unchanged.
            if(!((RemoteController as DWX53DCController)?.GetMachineStatus(out machineStatus) ?? false))
                return false;

            MachineStatus = machineStatus;
            return true;
        }

        protected override bool UpdateFirmwareVersion()
        {
            // The CPU presence flags are set before any read, so they hold even when a version
            // read fails.
            UpdateVersionUI();

            string firmwareVersion = string.Empty;

            // メインアプリのバージョンを更新する
            if(!(RemoteController?.GetFirmwareVersion(TargetCPU.MAIN, out firmwareVersion) ?? false))
                return false;

            // The main version is stored before the changer read, so a failed changer read still
            // leaves the new main version in place.
            VersionInfo.MainFirmwareVersion = firmwareVersion;

            // チェンジャーアプリのバージョンを更新する
            if(!(RemoteController?.GetFirmwareVersion(TargetCPU.CHANGER, out firmwareVersion) ?? false))
                return false;

            VersionInfo.ChangerFirmwareVersion = firmwareVersion;

            return true;
        }

        protected override void UpdateVersionUI()
        {
            // This model reports a main and a changer CPU but no separate spindle CPU, which is
            // why only two versions are read above.
            VersionInfo.ExistMainCPU = true;
            VersionInfo.ExistChangerCPU = true;
            VersionInfo.ExistSpindleCPU = false;
        }

        public override void ResetDataForOfflineStatus()
        {
            // Puts every displayed value back to its empty state when the machine goes offline, so
            // no stale status stays on screen.
            VersionInfo.Clear();
            PortID = "-";
            ProductSerialNumber = string.Empty;

            IsEnableDiscChanger = false;

            EmergencyAdapterReleaseState53DC = EmergencyAdapterReleaseState_53DC.NOT_EXECUTING;
            NeedsEmergencyAdapterRelease = false;
            NeedsEmergencyToolRelease = false;

            AdapterInfo.Clear();

            ATCMagazineInfoManager.ClearATCMagazineInfo();

            IsRequirementSpindleRunIn = false;
            IsAutomaticCorrectionRequired = false;
            NeedsTemperatureChangeCorrection = false;
            IsDiscChangerRunInRequired = false;

            IsManualCorrectionApplied = false;

            SpindleSpeed = 0;
            CurrentStockerNumber = 0;
            SetErrorOccurrenceState(false);
            IsErrorCanceled = false;
            IsMaintenanceCanceling = false;
            IsMaintenanceCanceled = false;
            IsMillingCanceling = false;
            IsMillingCanceled = false;
            IsMillingFinished = false;
            // These three counters are reset to -1, not 0, unlike SpindleSpeed and
            // CurrentStockerNumber.
            SpindleUnitWorkTime = -1;
            TotalWorkTimeSec = -1;
            SystemSwitch = -1;

            #region 緊急工具取り出し情報
            EmergencyToolReleaseStep = EmergencyToolReleaseStep.NOT_EXECUTING;
            LastEmergencyToolReleaseResult = MaintenanceResult.NOT_COMPLETED;
            #endregion

            #region 強制工具取り出し情報
            ForcedToolReleaseStep = ForceToolReleaseStep_53DC.NOT_EXECUTING;
            LastForcedToolReleaseResult = MaintenanceResult.NOT_COMPLETED;
            #endregion

            #region コレットメンテナンス情報
            ColletMaintenanceStep = ColletMaintenanceStep_53DC.NOT_EXECUTING;
            LastColletMaintenanceResult = MaintenanceResult.NOT_COMPLETED;
            #endregion

            // The job manager must already exist; CreateJobManager has to run before this can be
            // called.
            _jobManager.Clear();

            ErrorInformation.Clear();
        }

        protected override bool ChangeSimpleStatusToOnline()
        {
            // Base online handling runs first; this model then reads whether the disc changer is
            // enabled.
            base.ChangeSimpleStatusToOnline();

            bool isEnabledDiscChanger = false;
            // Uses a direct cast, which throws for a controller of another type; a null controller
            // gives false through the ?? instead.
            if(!(((DiscChangerDryModelRemoteController)RemoteController)?.GetEnableDiscChanger(out isEnabledDiscChanger) ?? false))
                return false;

            this.IsEnableDiscChanger = isEnabledDiscChanger;

            // ストッカーの情報を取得
            if(!ATCMagazineInfoManager.UpdateAllMillingburStockerInformation())
                return false;
            // 主軸の情報を取得
            if(!ATCMagazineInfoManager.UpdateAllMillingburInformation())
                return false;
            // 一定時間ごとに更新処理を開始させる
            ATCMagazineInfoManager.StartUpdateTimer();

            // The manual-correction flag is refreshed on every switch to online; its outcome does
            // not affect the return value.
            UpdateIsManualCorrectionApplied();

            return true;
        }

        /// <summary>
        /// The base requirements are read first; the temperature change correction and disc changer
        /// run-in flags are then read in that order.
        /// </summary>
        protected override bool UpdateMaintenanceRequirement()
        {
            if(!base.UpdateMaintenanceRequirement())
                return false;

            bool needsTemperatuerChange = false;
            if(!(((RemoteController as DWX53DCController)?.GetSimpleAutomaticCorrectionRequirement(out needsTemperatuerChange)) ?? false))
                return false;
            this.NeedsTemperatureChangeCorrection = needsTemperatuerChange;

            bool isDiscChangerRunIn = false;
            if(!(((RemoteController as DWX53DCController)?.GetDiscChangerRunInRequirement(out isDiscChangerRunIn)) ?? false))
                return false;
            this.IsDiscChangerRunInRequired = isDiscChangerRunIn;

            return true;
        }

        /// <summary>
        /// ユーザー補正情報を使用して現在の補正状態情報を更新する
        /// </summary>
        public void UpdateIsManualCorrectionApplied()
        {
            // A failed read of the length values gives false without trying the origin values.
            int x, y, z;
            if(!GetUserLengthCorrection(out x, out y, out z))
            {
                IsManualCorrectionApplied = false;
                return;
            }

            // Any nonzero length value is enough; the origin values are then not read.
            if(x != 0 || y != 0 || z != 0)
            {
                IsManualCorrectionApplied = true;
                return;
            }

            int originX, originY, originZ, originA, originB;
            if(!GetUserOriginCorrection(out originX, out originY, out originZ, out originA, out originB))
            {
                IsManualCorrectionApplied = false;
                return;
            }
            // Example: length (0, 0, 0) and origin (0, 0, 5, 0, 0) gives true; all zeros give
            // false.
            if(originX != 0 || originY != 0 || originZ != 0 || originA != 0 || originB != 0)
            {
                IsManualCorrectionApplied = true;
                return;
            }

            IsManualCorrectionApplied = false;
        }

        protected override bool UpdateMaintenanceInformation()
        {
            // Reads the current sequence ID and state, then reads a result for the previous
            // sequence before storing the new ones.
            MaintenanceId maintenanceId = MaintenanceId.NONE;
            MaintenanceState maintenanceState = MaintenanceState.NOT_STARTED;

            if(!(RemoteController?.GetCurrentSequence(out maintenanceId, out maintenanceState) ?? false))
                return false;

            // The switch uses the ID stored by the previous poll, so a sequence that just finished
            // still has its result read once it is no longer reported as current.
            switch(MaintenanceStatus.ID)
            {
                // 自動補正
                case MaintenanceId.AUTOMATIC_CORRECTION:
                    // The success flags of these per-sequence updates are not used; the method
                    // returns true once the sequence read has succeeded.
                    UpdateAutomaticCorrectionInformation();
                    break;
                // 主軸慣らし
                case MaintenanceId.SPINDLE_RUN_IN:
                    UpdateSpindleRunInInformation();
                    break;
                // 工具交換器慣らし
                case MaintenanceId.CHANGER_AGING_L:
                    UpdateDiscChangerRunInInformation();
                    break;
                // 簡易補正
                case MaintenanceId.SIMPLE_AUTOMATIC_CORRECTION:
                    UpdateTemperatureChangeCorrectionResult();
                    break;
                // それ以外
                default:
                    // For any other sequence the result is set to NOT_COMPLETED.
                    MaintenanceStatus.UpdateResult(MaintenanceResult.NOT_COMPLETED);
                    break;
            }

            // Stored only after the switch, so the next poll reads the result of the sequence seen
            // now.
            MaintenanceStatus.ID = maintenanceId;
            MaintenanceStatus.State = maintenanceState;

            return true;
        }

        /// <summary>
        /// 工具交換器慣らし運転の情報を更新する
        /// </summary>
        private bool UpdateDiscChangerRunInInformation()
        {
            // A failed read returns false before UpdateResult, leaving the earlier result in
            // place.
            MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
            if(!((RemoteController as DWX53DCController)?.GetLastDiscChangerRunInResult(out result) ?? false))
                return false;

            MaintenanceStatus.UpdateResult(result);
            return true;
        }

        /// <summary>
        /// 簡易自動補正の情報を更新する
        /// </summary>
        private bool UpdateTemperatureChangeCorrectionResult()
        {
            // Reads the result of the last simple automatic correction.
            MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
            if(!((RemoteController as DWX53DCController)?.GetLastSimpleAutomaticCorrectionResult(out result) ?? false))
                return false;

            // The final result, read once: the correction's log is uploaded, and kept or deleted.
            if(result != MaintenanceResult.NOT_COMPLETED && result != MaintenanceStatus.LastResult)
                _ = UploadSimpleAutoCorrectionLogAsync();
            // The upload check above compares against MaintenanceStatus.LastResult before this
            // call; the upload task is discarded, so polling does not wait for it and its success
            // flag is not used.
            MaintenanceStatus.UpdateResult(result);
            return true;
        }

        /// <summary>
        /// 緊急アダプタリリースが必要かの情報を更新する
        /// </summary>
        private bool UpdateNeedsEmergencyAdapterReleaseInformation()
        {
            // A failed read leaves NeedsEmergencyAdapterRelease unchanged and makes Update return
            // false.
            bool needsEmergencyAdapterRelease = false;
            if(!((RemoteController as DWX53DCController)?.GetEmergencyAdapterReleaseRequirement(out needsEmergencyAdapterRelease) ?? false))
                return false;

            NeedsEmergencyAdapterRelease = needsEmergencyAdapterRelease;
            return true;
        }

        /// <summary>
        /// 緊急工具リリースが必要かの情報を更新する
        /// </summary>
        private bool UpdateNeedsEmergencyToolReleaseInformation()
        {
            // A failed read leaves NeedsEmergencyToolRelease unchanged and makes Update return
            // false.
            bool needsEmergencyToolRelease = false;
            if(!((RemoteController as DWX53DCController)?.GetEmergencyToolReleaseRequirement(out needsEmergencyToolRelease) ?? false))
                return false;

            NeedsEmergencyToolRelease = needsEmergencyToolRelease;
            return true;
        }

        /// <summary>
        /// 洗浄モードを取得する
        /// </summary>
        /// <param name="mode">洗浄モード</param>
        /// <returns>取得成功ならtrue、失敗ならfalse</returns>
        private bool GetCleaningAdapterMode(out CleaningAdapterMode mode)
        {
            // Both failure paths set the out value to STANDARD because an out parameter must be
            // assigned before return.
            DWX53DCController controller = RemoteController as DWX53DCController;
            if(controller == null)
            {
                mode = CleaningAdapterMode.STANDARD;
                return false;
            }

            byte tempMode;
            if(!controller.GetCleaningAdapterMode(out tempMode))
            {
                mode = CleaningAdapterMode.STANDARD;
                return false;
            }

            // Any byte converts to the enum, so a value the enum does not define passes through
            // unchanged.
            mode = (CleaningAdapterMode)tempMode;
            return true;
        }

        /// <summary>
        /// 洗浄モードを設定する
        /// </summary>
        /// <param name="mode">洗浄モード</param>
        /// <returns>設定成功ならtrue、失敗ならfalse</returns>
        private bool SetCleaningAdapterMode(CleaningAdapterMode mode)
        {
            // The mode is sent as a byte, the same width GetCleaningAdapterMode reads back.
            return (RemoteController as DWX53DCController)?.SetCleaningAdapterMode((byte)mode) ?? false;
        }

        /// <summary>
        /// ユーザー原点補正値を取得する
        /// </summary>
        public bool GetUserOriginCorrection(out int x, out int y, out int z, out int a, out int b)
        {
            // Zeroed first so the out values are assigned even when no controller call is made.
            x = 0;
            y = 0;
            z = 0;
            a = 0;
            b = 0;

            // C軸は使っていないので確認用に破棄
            int c = 0;
            // The controller returns six axes; the C value is read into a local and dropped, so
            // callers see only five.
            return (RemoteController as DWX53DCController)?.GetUserOriginCorrection(out x, out y, out z, out a, out b, out c) ?? false;
        }

        /// <summary>
        /// ユーザー原点補正値を設定する
        /// </summary>
        public bool SetUserOriginCorrection(int x, int y, int z, int a, int b)
        {
            // The C axis is always written as 0.
            return (RemoteController as DWX53DCController)?.SetUserOriginCorrection(x, y, z, a, b, 0) ?? false;
        }

        public bool GetLengthAdjustment(out int x, out int y, out int z)
        {
            x = 0;
            y = 0;
            z = 0;

            // Only three length axes exist in this call, unlike the origin correction's six.
            return (RemoteController as DWX53DCController)?.GetLengthAdjustment(out x, out y, out z) ?? false;
        }

        public bool SetLengthAdjustment(int x, int y, int z)
        {
            return (RemoteController as DWX53DCController)?.SetLengthAdjustment(x, y, z) ?? false;
        }

        public bool GetOriginAdjustment(out int x, out int y, out int z)
        {
            x = 0;
            y = 0;
            z = 0;

            // Bは使わないので破棄用変数
            int b = 0;

            // The three trailing axes are all written into the same local b and dropped, so only
            // x, y and z reach the caller.
            return (RemoteController as DWX53DCController)?.GetOriginAdjustment(out x, out y, out z, out b, out b, out b) ?? false;
        }

        public bool SetOriginAdjustment(int x, int y, int z)
        {
            // The three trailing axes are always written as 0.
            return (RemoteController as DWX53DCController)?.SetOriginAdjustment(x, y, z, 0, 0, 0) ?? false;
        }

        /// <summary>
        /// 梱包位置への移動を開始する
        /// </summary>
        public bool BeginMoveToPackingPosition()
        {
            return (RemoteController as DWX53DCController)?.BeginMoveToPackingPosition() ?? false;
        }
        
        /// <summary>
        /// 最後に梱包位置への移動が成功したかを取得する
        /// </summary>
        public bool GetLastMoveToPackingPositionResult(out MaintenanceResult result)
        {
            result = MaintenanceResult.NOT_COMPLETED;
            // Preset to NOT_COMPLETED so the out value is assigned even when no controller call is
            // made.
            return(RemoteController as DWX53DCController)?.GetLastMoveToPackingPositionResult(out result) ?? false;
        }

        /// <summary>
        /// 工具交換器慣らし運転を開始する
        /// </summary>
        public bool BeginDiscChangerRunIn()
        {
            // Only starts the run-in; its result is read later by
            // UpdateDiscChangerRunInInformation while MaintenanceStatus.ID is CHANGER_AGING_L.
            return (RemoteController as DWX53DCController)?.BeginDiscChangerRunIn() ?? false;
        }

        protected override bool GetDmsDirectoryPath(out string path)
        {
            path = string.Empty;
            // An empty path comes back with false when there is no matching controller.
            return (RemoteController as DWX53DCController)?.GetDmsDirectoryPath(out path) ?? false;
        }

        public override bool Pause()
        {
            // A job manager that is null or not a JobManagerV2 gives false.
            return (JobManager as JobManagerV2)?.PauseJob() ?? false;
        }

        public override bool Resume()
        {
            // A job paused while waiting for recovery is resumed through the recovery call; any
            // other pause uses the normal resume.
            if(_machineStatus.PauseStatus == PauseStatus.WAIT_FOR_RECOVER_PAUSE)
            {
                return (JobManager as JobManagerV2)?.RecoverPauseJob() ?? false;
            }
            return (JobManager as JobManagerV2)?.ResumeJob() ?? false;
        }

        public override bool ResetMachineCondition()
        {
            // Sends the reset command without checking CanResetMachineCondition.
            return (RemoteController as DWX53DCController)?.ResetMachineCondition() ?? false;
        }

        /// <summary>
        /// 緊急工具取り出し処理を開始する
        /// </summary>
        public async Task<bool> ExecuteEmergencyToolReleaseProcessAsync()
        {
            // Step and result are cleared before starting, so values from an earlier run are not
            // shown for this one.
            EmergencyToolReleaseStep = EmergencyToolReleaseStep.NOT_EXECUTING;
            LastEmergencyToolReleaseResult = MaintenanceResult.NOT_COMPLETED;

            // When the machine refuses to start, the cleared step and result are left as they are.
            if(!((RemoteController as DWX53DCController)?.BeginEmergencyToolRelease() ?? false))
                return false;

            // The first step read comes one interval after the start command.
            await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);

            // The result is polled only after the step sequence has ended without a failed read.
            bool result = await GetEmergencyToolReleaseStepAsync();

            if(result)
                result = await GetLastEmergencyToolReleaseResultAsync();

            return result;
        }

        /// <summary>
        /// 緊急工具取り出し手順の情報が完了またはエラーになるまでAPIで更新する
        /// </summary>
        private async Task<bool> GetEmergencyToolReleaseStepAsync()
        {
            // temp holds the previous read, so the loop ends only on a change from any running
            // step back to NOT_EXECUTING; example reads: NOT_EXECUTING, step A, step B,
            // NOT_EXECUTING end it on the fourth read. There is no count limit; only that change
            // or a failed read ends it.
            EmergencyToolReleaseStep currentStep = EmergencyToolReleaseStep.NOT_EXECUTING;
            while(true)
            {
                var temp = currentStep;
                if(!((RemoteController as DWX53DCController)?.GetEmergencyToolReleaseStep(out currentStep) ?? false))
                    return false;

                // Each read is published before the end check, so the final NOT_EXECUTING is shown
                // too.
                EmergencyToolReleaseStep = currentStep;

                if(currentStep == EmergencyToolReleaseStep.NOT_EXECUTING && temp != EmergencyToolReleaseStep.NOT_EXECUTING)
                    return true;

                await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
            }
        }

        /// <summary>
        /// Polls each interval until the result is anything but NOT_COMPLETED; a failed read
        /// returns false at once.
        /// </summary>
        private async Task<bool> GetLastEmergencyToolReleaseResultAsync()
        {
            while(true)
            {
                MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
                if(!((RemoteController as DWX53DCController)?.GetLastEmergencyToolReleaseResult(out result) ?? false))
                    return false;

                // Every read, including NOT_COMPLETED, is written to the property.
                LastEmergencyToolReleaseResult = result;

                if(result != MaintenanceResult.NOT_COMPLETED)
                    return true;

                await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
            }
        }

        /// <summary>
        /// 緊急アダプタ取り出し完了の操作が完了したことを伝える
        /// </summary>
        public bool ConfirmEmergencyAdapterReleaseEnd()
        {
            // Tells the controller that the operator has finished taking out the adapter.
            return (RemoteController as DWX53DCController)?.ConfirmEmergencyAdapterReleaseEnd() ?? false;
        }

        /// <summary>
        /// 強制工具取り出し処理を開始する
        /// </summary>
        public async Task<bool> ExecuteForcedToolReleaseProcessAsync()
        {
            // Same flow as the emergency release: clear, start, wait one interval, follow the
            // steps, then wait for the result.
            ForcedToolReleaseStep = ForceToolReleaseStep_53DC.NOT_EXECUTING;
            LastForcedToolReleaseResult = MaintenanceResult.NOT_COMPLETED;

            if(!((RemoteController as DWX53DCController)?.BeginForceToolRelease() ?? false))
                return false;

            await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);

            bool result = await GetForcedToolReleaseStepAsync();

            if(result)
                result = await GetLastForcedToolReleaseResultAsync();

            return result;
        }

        /// <summary>
        /// 強制工具取り出し手順の情報が完了またはエラーになるまでAPIで更新する
        /// </summary>
        private async Task<bool> GetForcedToolReleaseStepAsync()
        {
            // Ends only on a change from a running step back to NOT_EXECUTING, or on a failed
            // read.
            ForceToolReleaseStep_53DC currentStep = ForceToolReleaseStep_53DC.NOT_EXECUTING;
            while(true)
            {
                var temp = currentStep;
                if(!((RemoteController as DWX53DCController)?.GetForceToolReleaseStep(out currentStep) ?? false))
                    return false;

                ForcedToolReleaseStep = currentStep;

                if(currentStep == ForceToolReleaseStep_53DC.NOT_EXECUTING && temp != ForceToolReleaseStep_53DC.NOT_EXECUTING)
                    return true;

                await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
            }
        }

        /// <summary>
        /// Polls until the forced release result is final; each read is published through
        /// LastForcedToolReleaseResult.
        /// </summary>
        private async Task<bool> GetLastForcedToolReleaseResultAsync()
        {
            while(true)
            {
                MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
                if(!((RemoteController as DWX53DCController)?.GetLastForceToolReleaseResult(out result) ?? false))
                    return false;

                LastForcedToolReleaseResult = result;

                if(result != MaintenanceResult.NOT_COMPLETED)
                    return true;

                await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
            }
        }

        /// <summary>
        /// コレットメンテナンス処理を開始する
        /// </summary>
        public async Task<bool> ExecuteColletMaintenanceProcessAsync()
        {
            // Same flow as the tool releases: clear, start, wait one interval, follow the steps,
            // then wait for the result.
            ColletMaintenanceStep = ColletMaintenanceStep_53DC.NOT_EXECUTING;
            LastColletMaintenanceResult = MaintenanceResult.NOT_COMPLETED;

            if (!((RemoteController as DWX53DCController)?.BeginColletMaintenance() ?? false))
                return false;

            await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);

            bool result = await GetColletMaintenanceStepAsync();

            if(result)
                result = await GetLastColletMaintenanceResultAsync();

            return result;
        }

        /// <summary>
        /// コレットメンテナンス手順の情報が完了またはエラーになるまでAPIで更新する
        /// </summary>
        private async Task<bool> GetColletMaintenanceStepAsync()
        {
            // Ends only on a change from a running step back to NOT_EXECUTING, or on a failed
            // read.
            ColletMaintenanceStep_53DC currentStep = ColletMaintenanceStep_53DC.NOT_EXECUTING;
            while(true)
            {
                var temp = currentStep;
                if(!((RemoteController as DWX53DCController)?.GetColletMaintenanceStep(out currentStep) ?? false))
                    return false;

                ColletMaintenanceStep = currentStep;

                if(currentStep == ColletMaintenanceStep_53DC.NOT_EXECUTING && temp != ColletMaintenanceStep_53DC.NOT_EXECUTING)
                    return true;

                await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
            }
        }

        /// <summary>
        /// Polls until the collet maintenance result is final; each read is published through
        /// LastColletMaintenanceResult.
        /// </summary>
        private async Task<bool> GetLastColletMaintenanceResultAsync()
        {
            while (true)
            {
                MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;
                if (!((RemoteController as DWX53DCController)?.GetLastColletMaintenanceResult(out result) ?? false))
                    return false;

                LastColletMaintenanceResult = result;

                if(result != MaintenanceResult.NOT_COMPLETED)
                    return true;

                await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
            }
        }

        /// <summary>
        /// コレトメンテナンスの増し締めを開始する
        /// </summary>
        public bool RetightenCollet()
        {
            // Advances a running collet maintenance to the retightening stage; the step loop keeps
            // polling meanwhile.
            return (RemoteController as DWX53DCController)?.AdvanceToRetighteningInColletMaintenance() ?? false;
        }

        /// <summary>
        /// Begins the move to the cleaning position and waits for its result; false when the machine
        /// refuses it or a read fails.
        /// </summary>
        public async Task<bool> ExecuteMoveToCleaningPositionProcessAsync(CleaningPosID position)
        {
            // Cleared before starting, so the result of an earlier move is not taken for this one.
            LastMoveToCleaningPositionResult = MaintenanceResult.NOT_COMPLETED;

            // These calls go through RemoteController itself, not the DWX53DCController cast used
            // elsewhere.
            if (!(RemoteController?.BeginMoveToCleaningPosition(position) ?? false))
                return false;

            // The controller's result method is passed as the getter, and the lambda copies each
            // read into LastMoveToCleaningPositionResult.
            return await WaitForLastMoveResultAsync(RemoteController.GetLastMoveToCleaningPositionResult, result => LastMoveToCleaningPositionResult = result);
        }

        /// <summary>
        /// Begins the move to the view position and waits for its result; false when the machine
        /// refuses it or a read fails.
        /// </summary>
        public async Task<bool> ExecuteMoveToViewPositionProcessAsync()
        {
            if (!(RemoteController?.BeginMoveToView() ?? false))
                return false;

            // The view move's result is awaited but not stored anywhere, hence the empty store
            // action.
            return await WaitForLastMoveResultAsync(RemoteController.GetLastMoveToViewResult, result => { });
        }

        /// <summary>
        /// A named delegate is needed because the getter has an out parameter, which Func cannot
        /// express.
        /// </summary>
        private delegate bool LastMoveResultGetter(out MaintenanceResult result);

        /// <summary>
        /// Waits one interval after the start command, then polls the move's result, handing each
        /// read to store, until it is no longer NOT_COMPLETED; false on a failed read.
        /// </summary>
        private async Task<bool> WaitForLastMoveResultAsync(LastMoveResultGetter getLastResult, Action<MaintenanceResult> store)
        {
            while (true)
            {
                // The delay comes before each read, so the first read is already one interval
                // after the start command.
                await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);

                // A failed read ends the wait with false, before store is called.
                if (!getLastResult(out MaintenanceResult result))
                    return false;

                store(result);

                if (result != MaintenanceResult.NOT_COMPLETED)
                    return true;
            }
        }

        /// <summary>
        /// 通常運転から手動補正モードに変更する
        /// </summary>
        public async Task<bool> EnableManualCorrectionMillingMode()
        {
            // Count-up of tool work time is switched off first, then ITC one interval later; if
            // the first command fails, the second is not sent.
            if (!((RemoteController as DWX53DCController)?.DisableToolWorkTimeCountUp() ?? false))
                return false;

            await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);

            // When this fails, tool work time counting stays disabled from the previous step.
            if (!((RemoteController as DWX53DCController)?.DisableITC() ?? false))
                return false;

            return true;
        }

        /// <summary>
        /// 手動補正モードから通常運転モードに変更する
        /// </summary>
        public async Task<bool> DisableManualCorrectionMillingMode()
        {
            // Undoes EnableManualCorrectionMillingMode in the same order: count-up first, then ITC
            // after one interval.
            if (!((RemoteController as DWX53DCController)?.EnableToolWorkTimeCountUp() ?? false))
                return false;

            await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);

            if (!((RemoteController as DWX53DCController)?.EnableITC() ?? false))
                return false;

            return true;
        }

        /// <summary>
        /// 緊急アダプタリリースの進行ステート取得APIがエラーではなく、緊急アダプタリリース実施ステートで無い状態になるまで実行する
        /// </summary>
        public async Task<bool> WaitForCompletionOfEmergencyAdapterReleaseAsync()
        {
            // Reads the state straight away, with no delay first, and ends only on a change from a
            // running state back to NOT_EXECUTING, or on a failed read.
            EmergencyAdapterReleaseState_53DC currentState = EmergencyAdapterReleaseState_53DC.NOT_EXECUTING;
            while(true)
            {
                var tempState = currentState;
                if(!((RemoteController as DWX53DCController)?.GetEmergencyAdapterReleaseState(out currentState) ?? false))
                    return false;

                EmergencyAdapterReleaseState53DC = currentState;

                if(currentState == EmergencyAdapterReleaseState_53DC.NOT_EXECUTING && tempState != EmergencyAdapterReleaseState_53DC.NOT_EXECUTING)
                    return true;

                await Task.Delay(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
            }
        }

        /// <summary>
        /// 温度変化補正を開始する
        /// </summary>
        public bool TemperatureChangeCorrection()
        {
            // The ID is set before the start command and stays set even if the command fails, so
            // the next UpdateMaintenanceInformation reads the simple correction result.
            MaintenanceStatus.ID = MaintenanceId.SIMPLE_AUTOMATIC_CORRECTION;
            return (RemoteController as DWX53DCController)?.BeginSimpleAutomaticCorrection(this.SimpleAutomaticCorrectionOptionList) ?? false;
        }

        /// <summary>
        /// 簡易補正を行った際の基準温度を取得する
        /// </summary>
        public bool GetTemperatureAtLastTemperatureChangeCorrection(out int temperature)
        {
            // Returns the temperature as an int, while the *AtCorrectionStart properties hold
            // doubles.
            temperature = 0;
            return(RemoteController as DWX53DCController)?.GetSimpleCorrectionBaseTemperature(out temperature) ?? false;
        }

        /// <summary>
        /// 現在の機内温度を取得する
        /// </summary>
        public bool GetCurrentMachineEnvironmentTemperature(out int temperature)
        {
            temperature = 0;
            return (RemoteController as DWX53DCController)?.GetCurrentTemperature(out temperature) ?? false;
        }

        /// <summary>
        /// Compares the job's queue index with the job manager's current index; a null job and a
        /// null job manager compare equal and give true, and a null job with a job manager present
        /// gives false.
        /// </summary>
        private bool IsCurrentJob(Job job)
        {
            return job?.QueueIndex == JobManager?.CurrentIndex;
        }
    }
}
