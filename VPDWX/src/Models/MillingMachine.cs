using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using Livet;
using VPDWX.Properties;

namespace VPDWX.Models
{
    /// <summary>
    /// One machine slot of the dashboard: the model's controller library (ControllerAPI), the
    /// controller opened on it (RemoteController), its job queue (JobManager) and tool magazine,
    /// and the statuses the ViewModels bind. The model is built in three steps, as Model does it:
    /// the constructor picks the model's ControllerAPI, CreateController opens the machine and
    /// Initialize builds the job manager and magazine on that controller. Model's timer then calls
    /// each model's Update, which runs the Update… steps below in order and returns false at the
    /// first controller call that fails.
    /// </summary>
    public abstract partial class MillingMachine : NotificationObject
    {
        /// <summary>
        /// Milliseconds between two calls that poll the controller for a running sequence.
        /// </summary>
        protected const int COMMUNICATION_INTERVAL_FOR_CONTROL_API = 100;

        protected ControllerAPI _controlAPI;
        protected JobManager _jobManager;
        protected ATCMagazineInfoManager _atcMagazineInfoManager;
        /// <summary>
        /// The update count the models' Update compares the controller's count with. No model
        /// stores the count it reads, so this stays 0: a poll reads the machine once its count is
        /// above 0 (as WaitUpdateUpdateCount waits for), and every poll after that.
        /// </summary>
        protected uint _lastUpdateCount;

        private string _modelName = string.Empty;
        private string _usbName = string.Empty;
        private string _lanName = string.Empty;
        private Model.EConnection _connection;
        private IPAddress _portIPAddress = IPAddress.None;
        private ConnectingState _connectingState = ConnectingState.NONE;
        private bool _isConnecting;
        private string _connectingComputerName = string.Empty;
        private ConnectionPort _connectingComputerPort;
        private SimpleStatus _simpleStatus = SimpleStatus.OFFLINE;
        private OperationStatus _operationStatus = OperationStatus.OFFLINE;
        private string _portID = "-";
        private string _nickname = string.Empty;
        private string _productSerialNumber = string.Empty;
        private NCCalcType _ncCodeCalculationType = NCCalcType.UNDEFINED;
        private uint _spindleSpeed;
        private long _spindleUnitWorkTime = -1;
        private uint _currentStockerNumber;
        private bool _isAutomaticCorrectionRequired;
        private bool _isRequirementSpindleRunIn;
        private bool _isErrorOccur;
        private bool _isMillingFinished;
        private bool _isMillingCanceled;
        private bool _isEnableBuffering;
        private bool _isDataTransferring;

        /// <summary>
        /// The model's controller library is chosen here, before a subclass constructor runs, so
        /// the sizes it holds (e.g. DiscAdapterStockerSize) are known to that constructor.
        /// </summary>
        protected MillingMachine()
        {
            CreateControllerAPI();
            Camera = new DWXCamera(this);
        }

        #region Model-specific parts

        protected abstract void CreateControllerAPI();
        protected abstract void CreateJobManager();
        protected abstract void CreateATCMagazineInfoManager();

        /// <summary>
        /// Opens the named machine (Name), or the simulated one, on the model's controller library.
        /// </summary>
        public abstract bool CreateController(bool isSimulate = false);

        /// <summary>
        /// One status poll; false when a controller call failed.
        /// </summary>
        public abstract bool Update();

        protected abstract bool UpdateFirmwareVersion();
        protected abstract void UpdateVersionUI();
        protected abstract bool UpdateMaintenanceRequirement();
        protected abstract bool UpdateSpindleRunInRequirement();
        protected abstract bool UpdateMaintenanceInformation();
        public abstract bool IsTargetErrorForMillingFileUpload(ushort errorId);

        /// <summary>
        /// Seconds of work after which the collet needs tightening; -1 where the model has none.
        /// </summary>
        protected abstract long ColletTighteningLifeTimeSec { get; }

        /// <summary>
        /// The cloud direct methods a model adds to the common ones.
        /// </summary>
        protected virtual void RegisterAdditionalDirectMethodFunction()
        {
        }

        #endregion

        #region Creation

        /// <summary>
        /// Builds the job manager and the magazine on the controller CreateController opened (or on
        /// none, for an empty slot).
        /// </summary>
        public virtual void Initialize()
        {
            CreateJobManager();
            CreateATCMagazineInfoManager();
        }

        /// <summary>
        /// Takes the slot's machine name and connection as the machine selection saved them.
        /// </summary>
        public void SetConnectParam(Model.ConnectMachine connectMachine)
        {
            Connection = connectMachine.Connection;
            ConnectionType = connectMachine.ConnectionType;
            USBName = connectMachine.Connection == Model.EConnection.LAN ? string.Empty : connectMachine.MachineName;
            LANName = connectMachine.LANMachineName;
            PortIPAddress = connectMachine.PortIPAddress;
        }

        /// <summary>
        /// Closes the opened controller, if any, and the machine's cloud connection.
        /// </summary>
        public void DeleteController()
        {
            if (RemoteController == null)
            {
                return;
            }
            IotDeviceClient?.CloseDevice();
            EnabledIoTFunction = false;
            _controlAPI.DeleteController(RemoteController);
            RemoteController = null;
        }

        /// <summary>
        /// Shows the machine offline until its next poll.
        /// </summary>
        public void ResetStatus()
        {
            ResetDataForOfflineStatus();
            SimpleStatus = SimpleStatus.OFFLINE;
            OperationStatus = OperationStatus.OFFLINE;
            ConnectingState = ConnectingState.NONE;
        }

        #endregion

        #region Identity and connection

        public RemoteController RemoteController { get; set; }

        public JobManager JobManager => _jobManager;

        public ATCMagazineInfoManager ATCMagazineInfoManager => _atcMagazineInfoManager;

        public DWXCamera Camera { get; }

        public MachineVersionInformation VersionInfo { get; } = new MachineVersionInformation();

        public ErrorInformation ErrorInformation { get; } = new ErrorInformation();

        public CMaintenanceStatus MaintenanceStatus { get; } = new CMaintenanceStatus();

        public string ModelName
        {
            get { return _modelName; }
            set { SetProperty(ref _modelName, value); }
        }

        /// <summary>
        /// The printer the machine is reached through: its network printer on LAN, else its USB one.
        /// </summary>
        public string Name => Connection == Model.EConnection.LAN ? LANName : USBName;

        public string PrinterName => Name;

        public string USBName
        {
            get { return _usbName; }
            set { SetName(ref _usbName, value); }
        }

        public string LANName
        {
            get { return _lanName; }
            set { SetName(ref _lanName, value); }
        }

        public Model.EConnection Connection
        {
            get { return _connection; }
            set { SetName(ref _connection, value); }
        }

        public Model.EConnectionType ConnectionType { get; set; }

        public IPAddress PortIPAddress
        {
            get { return _portIPAddress; }
            set { SetProperty(ref _portIPAddress, value); }
        }

        public virtual bool IsLANSupport => _controlAPI.IsLANSupport;

        public ConnectingState ConnectingState
        {
            get { return _connectingState; }
            set { SetProperty(ref _connectingState, value); }
        }

        /// <summary>
        /// Whether this program holds the machine's connection (wet models, which serve one host).
        /// </summary>
        public bool IsConnecting
        {
            get { return _isConnecting; }
            set { SetProperty(ref _isConnecting, value); }
        }

        public string ConnectingComputerName
        {
            get { return _connectingComputerName; }
            set { SetProperty(ref _connectingComputerName, value); }
        }

        public ConnectionPort ConnectingComputerPort
        {
            get { return _connectingComputerPort; }
            set { SetProperty(ref _connectingComputerPort, value); }
        }

        public string PortID
        {
            get { return _portID; }
            set { SetProperty(ref _portID, value); }
        }

        public string Nickname
        {
            get { return _nickname; }
            set { SetProperty(ref _nickname, value); }
        }

        public string ProductSerialNumber
        {
            get { return _productSerialNumber; }
            set { SetProperty(ref _productSerialNumber, value); }
        }

        public NCCalcType NCCodeCalculationType
        {
            get { return _ncCodeCalculationType; }
            set { SetProperty(ref _ncCodeCalculationType, value); }
        }

        /// <summary>
        /// The machine's system switch; -1 until it has been read.
        /// </summary>
        public long SystemSwitch { get; set; } = -1;

        public bool IsDryModel() => RemoteController?.IsDryModel ?? false;

        public bool IsDiscDryModel() => RemoteController?.IsDiscDryModel ?? false;

        public bool IsDataBufferingSupportedModel() => RemoteController?.IsDataBufferingSupportedModel ?? false;

        public bool IsDWINDEXSupportedModel() => RemoteController?.IsDWINDEXSupportedModel ?? false;

        #endregion

        #region Statuses

        public SimpleStatus SimpleStatus
        {
            get { return _simpleStatus; }
            set { SetProperty(ref _simpleStatus, value); }
        }

        public OperationStatus OperationStatus
        {
            get { return _operationStatus; }
            set { SetProperty(ref _operationStatus, value); }
        }

        /// <summary>
        /// The operation status before the last change, e.g. MILLING when an error stopped a job.
        /// </summary>
        public OperationStatus PreviousOperationStatus { get; private set; } = OperationStatus.OFFLINE;

        public bool IsSimpleStatusOffline => SimpleStatus == SimpleStatus.OFFLINE;
        public bool IsSimpleStatusReady => SimpleStatus == SimpleStatus.READY;
        public bool IsSimpleStatusBusy => SimpleStatus == SimpleStatus.BUSY;
        public bool IsSimpleStatusPause => SimpleStatus == SimpleStatus.PAUSE;
        public bool IsSimpleStatusFinish => SimpleStatus == SimpleStatus.FINISH;
        public bool IsSimpleStatusError => SimpleStatus == SimpleStatus.ERROR;
        public bool IsSimpleStatusCoverOpen => SimpleStatus == SimpleStatus.COVEROPEN;

        public bool IsOperationStatusOffline => OperationStatus == OperationStatus.OFFLINE;
        public bool IsOperationStatusInitial => OperationStatus == OperationStatus.INITIAL;
        public bool IsOperationStatusReady => OperationStatus == OperationStatus.READY;
        public bool IsOperationStatusError => OperationStatus == OperationStatus.ERROR;
        public bool IsOperationStatusMilling => OperationStatus == OperationStatus.MILLING;
        public bool IsOperationStatusPause => OperationStatus == OperationStatus.PAUSE;
        public bool IsOperationStatusCanceling => OperationStatus == OperationStatus.CANCELING;
        public bool IsOperationStatusFinish => OperationStatus == OperationStatus.FINISH;
        public bool IsOperationStatusMaintenance => OperationStatus == OperationStatus.MAINTENANCE;
        public bool IsOperationStatusSkipping => OperationStatus == OperationStatus.SKIPPING;

        /// <summary>
        /// A sequence may begin only on an idle machine with its cover closed.
        /// </summary>
        public bool IsReadyForMaintenance => !IsSimpleStatusCoverOpen && (IsOperationStatusReady || IsOperationStatusFinish);

        /// <summary>
        /// Settings may change while the machine is online and runs nothing.
        /// </summary>
        public bool IsReadyForMachineSetting => IsOperationStatusInitial || IsOperationStatusReady || IsOperationStatusFinish || IsOperationStatusError;

        /// <summary>
        /// A running sequence, or the job in progress, can be cancelled.
        /// </summary>
        public bool CanCancelOperation => IsOperationStatusMaintenance || (JobManager?.CanCancel ?? false);

        public virtual bool CanPauseJob => false;
        public virtual bool CanResume => false;
        public virtual bool CanResetMachineCondition => false;

        /// <summary>
        /// Whether the pause and reset buttons are offered at all; only models with those
        /// operations say so.
        /// </summary>
        public virtual bool IsAvailablePauseJob => false;
        public virtual bool IsAvailableResetMachine => false;

        public bool IsErrorOccur
        {
            get { return _isErrorOccur; }
            private set { SetProperty(ref _isErrorOccur, value); }
        }

        public void SetErrorOccurrenceState(bool isErrorOccur)
        {
            IsErrorOccur = isErrorOccur;
        }

        public bool IsErrorCanceled { get; set; }
        public bool IsMaintenanceCanceling { get; set; }
        public bool IsMaintenanceCanceled { get; set; }
        public bool IsMillingCanceling { get; set; }

        /// <summary>
        /// Turns true when a job ends complete (false again when the next job ends), so each
        /// finished job is announced once.
        /// </summary>
        public bool IsMillingFinished
        {
            get { return _isMillingFinished; }
            set { SetProperty(ref _isMillingFinished, value); }
        }

        public bool IsMillingCanceled
        {
            get { return _isMillingCanceled; }
            set { SetProperty(ref _isMillingCanceled, value); }
        }

        public bool IsEnableBuffering
        {
            get { return _isEnableBuffering; }
            set { SetProperty(ref _isEnableBuffering, value); }
        }

        public bool IsDataTransferring
        {
            get { return _isDataTransferring; }
            set { SetProperty(ref _isDataTransferring, value); }
        }

        public uint SpindleSpeed
        {
            get { return _spindleSpeed; }
            set { SetProperty(ref _spindleSpeed, value); }
        }

        /// <summary>
        /// Seconds the spindle unit has worked; -1 while unknown.
        /// </summary>
        public long SpindleUnitWorkTime
        {
            get { return _spindleUnitWorkTime; }
            set { SetProperty(ref _spindleUnitWorkTime, value); }
        }

        /// <summary>
        /// Seconds the machine has worked in total; -1 while unknown.
        /// </summary>
        public long TotalWorkTimeSec { get; set; } = -1;

        /// <summary>
        /// The stocker whose tool the spindle holds; 0 for none.
        /// </summary>
        public uint CurrentStockerNumber
        {
            get { return _currentStockerNumber; }
            set { SetProperty(ref _currentStockerNumber, value); }
        }

        public bool IsAutomaticCorrectionRequired
        {
            get { return _isAutomaticCorrectionRequired; }
            set { SetProperty(ref _isAutomaticCorrectionRequired, value); }
        }

        public bool IsRequirementSpindleRunIn
        {
            get { return _isRequirementSpindleRunIn; }
            set { SetProperty(ref _isRequirementSpindleRunIn, value); }
        }

        #endregion

        #region Status polling

        /// <summary>
        /// Reads the simple status. The first answer after OFFLINE brings the machine online (its
        /// versions, serial number, settings), and OFFLINE clears what was read; the new status is
        /// shown only after that, so listeners see the data that belongs to it.
        /// </summary>
        protected bool UpdateSimpleStatus()
        {
            var status = SimpleStatus.OFFLINE;
            if (!(RemoteController?.GetSimpleStatus(out status) ?? false))
            {
                return false;
            }
            if (IsSimpleStatusOffline && status != SimpleStatus.OFFLINE)
            {
                if (!ChangeSimpleStatusToOnline())
                {
                    return false;
                }
            }
            else if (!IsSimpleStatusOffline && status == SimpleStatus.OFFLINE)
            {
                ResetDataForOfflineStatus();
            }
            _jobManager.SetSimpleStatus(status);
            SimpleStatus = status;
            return true;
        }

        /// <summary>
        /// What every model reads when its machine comes online.
        /// </summary>
        protected virtual bool ChangeSimpleStatusToOnline()
        {
            if (!UpdateFirmwareVersion())
            {
                return false;
            }
            string serialNumber = string.Empty;
            if (!(RemoteController?.GetProductSerialNumber(out serialNumber) ?? false))
            {
                return false;
            }
            ProductSerialNumber = serialNumber;
            string portID = string.Empty;
            if (RemoteController.GetPortIDString(out portID))
            {
                PortID = portID;
            }
            NCCalcType ncCodeCalculationType;
            if (GetNCCodeCalculationType(out ncCodeCalculationType))
            {
                NCCodeCalculationType = ncCodeCalculationType;
            }
            UpdateTotalWorkTime();
            return true;
        }

        /// <summary>
        /// Clears what was read from the machine, as when it goes offline.
        /// </summary>
        public virtual void ResetDataForOfflineStatus()
        {
            VersionInfo.Clear();
            NCCodeCalculationType = NCCalcType.UNDEFINED;
            PortID = "-";
            ProductSerialNumber = string.Empty;
            Nickname = string.Empty;
            ATCMagazineInfoManager.ClearATCMagazineInfo();
            IsRequirementSpindleRunIn = false;
            IsAutomaticCorrectionRequired = false;
            SpindleSpeed = 0;
            CurrentStockerNumber = 0;
            SetErrorOccurrenceState(false);
            IsErrorCanceled = false;
            IsMaintenanceCanceling = false;
            IsMaintenanceCanceled = false;
            IsMillingCanceling = false;
            IsMillingCanceled = false;
            IsMillingFinished = false;
            SpindleUnitWorkTime = -1;
            TotalWorkTimeSec = -1;
            SystemSwitch = -1;
            _jobManager.Clear();
            ErrorInformation.Clear();
        }

        /// <summary>
        /// Reads who holds the machine. A failed read shows it offline.
        /// </summary>
        protected virtual bool UpdateConnectingState()
        {
            var connectingState = ConnectingState.NONE;
            if (!(RemoteController?.GetConnectingState(out connectingState) ?? false))
            {
                ResetDataForOfflineStatus();
                ConnectingState = ConnectingState.NONE;
                return false;
            }
            ConnectingState = connectingState;
            return true;
        }

        /// <summary>
        /// The job queue, its times and the job in progress.
        /// </summary>
        protected bool UpdateJobInformation()
        {
            return _jobManager.Update();
        }

        /// <summary>
        /// Reads the operation status. Entering ERROR reads the error first (onto the job in
        /// progress), a pause and a resume are timed on that job, and the status is shown last.
        /// </summary>
        protected bool UpdateOperationStatus()
        {
            var status = OperationStatus.OFFLINE;
            if (!(RemoteController?.GetOperationStatus(out status) ?? false))
            {
                return false;
            }
            _jobManager.SetOperationStatus(status);
            if (status == OperationStatus)
            {
                return true;
            }

            Job job = GetMillingJob();
            if (status == OperationStatus.ERROR && !UpdateErrorInformation(job))
            {
                return false;
            }
            if (status == OperationStatus.PAUSE)
            {
                job?.RecordJobPause();
            }
            else if (status == OperationStatus.MILLING && (IsOperationStatusPause || IsOperationStatusError))
            {
                job?.RecordJobResume();
            }
            IsMillingCanceling = status == OperationStatus.CANCELING;
            PreviousOperationStatus = OperationStatus;
            OperationStatus = status;
            return true;
        }

        /// <summary>
        /// Takes the machine's error into ErrorInformation, with the job it stopped.
        /// </summary>
        private bool UpdateErrorInformation(Job job)
        {
            ushort id = 0;
            ushort param = 0;
            var type = ErrorType.NONE;
            if (!(RemoteController?.GetError(out id, out param, out type) ?? false))
            {
                return false;
            }
            ErrorInformation.Clear();
            ErrorInformation.ID = id;
            ErrorInformation.Parameter = param;
            ErrorInformation.Type = type;
            ErrorInformation.Model = ModelName;
            ErrorInformation.SerialNum = ProductSerialNumber;
            if (job != null)
            {
                ErrorInformation.Process = ErrorInformation.ProcessType.MillingJob;
                ErrorInformation.ProcessId = job.ID;
                ErrorInformation.MillingFilePath = job.MillingFile ?? string.Empty;
                ErrorInformation.MillingFileName = Path.GetFileName(ErrorInformation.MillingFilePath);
                job.RecordError(ErrorInformation);
                _jobManager.SetCurrentJobError(ErrorInformation, job);
            }
            else if (MaintenanceStatus.State == MaintenanceState.RUNNING)
            {
                ErrorInformation.Process = ErrorInformation.ProcessType.Maintenance;
                ErrorInformation.ProcessId = (long)MaintenanceStatus.ID;
            }
            return true;
        }

        protected bool UpdateAutomaticCorrectionRequirement()
        {
            bool required = false;
            if (!(RemoteController?.GetAutomaticCorrectionRequirement(out required) ?? false))
            {
                return false;
            }
            IsAutomaticCorrectionRequired = required;
            return true;
        }

        /// <summary>
        /// Remaining time and result of the automatic correction; a looped correction that ended
        /// successfully begins again with the same options.
        /// </summary>
        protected bool UpdateAutomaticCorrectionInformation()
        {
            uint sec = 0;
            if (RemoteController?.GetAutomaticCorrectionRemainingTime(out sec) ?? false)
            {
                MaintenanceStatus.RemainingSec = sec;
            }
            var result = MaintenanceResult.NOT_COMPLETED;
            if (!(RemoteController?.GetLastAutomaticCorrectionResult(out result) ?? false))
            {
                return false;
            }
            if (UpdateLoopedResult(result))
            {
                AutomaticCorrection(MaintenanceStatus.OptionList);
            }
            return true;
        }

        /// <summary>
        /// Result of the tool change test; a looped test that ended successfully begins again on
        /// the same stockers.
        /// </summary>
        protected bool UpdateToolChangeTest()
        {
            var result = MaintenanceResult.NOT_COMPLETED;
            if (!(RemoteController?.GetLastToolChangeTestResult(out result) ?? false))
            {
                return false;
            }
            if (UpdateLoopedResult(result))
            {
                RemoteController.BeginToolChangeTest(MaintenanceStatus.StockerList);
            }
            return true;
        }

        /// <summary>
        /// Stores the result; true when it is a new success of a sequence run in a loop.
        /// </summary>
        private bool UpdateLoopedResult(MaintenanceResult result)
        {
            bool succeeded = result == MaintenanceResult.SUCCESS && MaintenanceStatus.LastResult != result;
            MaintenanceStatus.UpdateResult(result);
            return succeeded && MaintenanceStatus.IsInfiniteLoop;
        }

        protected bool UpdateSpindleRunInInformation()
        {
            uint step = 0;
            uint maxStep = 0;
            if (RemoteController?.GetSpindleRunInStep(out step, out maxStep) ?? false)
            {
                MaintenanceStatus.SpindleRunInStep = step;
                MaintenanceStatus.SpindleRunInMaxStep = maxStep;
            }
            uint sec = 0;
            if (RemoteController?.GetSpindleRunInRemainingTime(out sec) ?? false)
            {
                MaintenanceStatus.RemainingSec = sec;
            }
            var result = MaintenanceResult.NOT_COMPLETED;
            if (!(RemoteController?.GetLastSpindleRunInResult(out result) ?? false))
            {
                return false;
            }
            MaintenanceStatus.UpdateResult(result);
            return true;
        }

        protected bool UpdateSpindleInformation()
        {
            uint spindleSpeed = 0;
            if (!(RemoteController?.GetActualSpindleSpeed(out spindleSpeed) ?? false))
            {
                return false;
            }
            SpindleSpeed = spindleSpeed;
            return true;
        }

        public bool UpdateTotalWorkTime()
        {
            uint workTime = 0;
            if (!(RemoteController?.GetTotalWorkTime(out workTime) ?? false))
            {
                return false;
            }
            TotalWorkTimeSec = workTime;
            return true;
        }

        /// <summary>
        /// The job the machine is milling now.
        /// </summary>
        protected Job GetMillingJob()
        {
            return _jobManager?.JobList.FirstOrDefault(job => job.State == JobState.MILLING);
        }

        /// <summary>
        /// The jobs in the queue that the machine has completed.
        /// </summary>
        public List<Job> GetCompletedJobs()
        {
            return _jobManager.JobList.Where(job => job.State == JobState.COMPLETE).ToList();
        }

        /// <summary>
        /// The job an error video is named after: the one milling, else the last one started.
        /// </summary>
        public Job GetRecordingTargetJob()
        {
            return GetMillingJob() ?? _jobManager?.JobList.LastOrDefault(job => job.IsStarted);
        }

        /// <summary>
        /// The machine as the job manager's logs name it.
        /// </summary>
        protected MachineInfo GetMachineInfo(MillingMachine machine)
        {
            return new MachineInfo
            {
                ModelName = machine.ModelName,
                SerialNumber = machine.ProductSerialNumber,
                PrinterName = machine.PrinterName,
                IsEnabledDWINDEX = machine.IsDWINDEXSupportedModel(),
            };
        }

        #endregion

        #region Job events

        protected void OnMillingInfoExtractedEvent(object sender, JobManager.MillingInfoExtractedEventArgs e)
        {
            foreach (var info in e.MillingDataInfoList)
            {
                info.DeviceId = DeviceID;
            }
        }

        protected void OnEndJob(object sender, JobManager.JobEventArgs e)
        {
            EndJob(e.Job, MillingDataInfo.JobResultEnum.Succeeded);
            IsMillingFinished = true;
        }

        protected void OnCancelJob(object sender, JobManager.JobEventArgs e)
        {
            EndJob(e.Job, MillingDataInfo.JobResultEnum.Canceled);
            IsMillingCanceled = true;
        }

        protected void OnSkipJob(object sender, JobManager.JobEventArgs e)
        {
            EndJob(e.Job, MillingDataInfo.JobResultEnum.Canceled);
        }

        /// <summary>
        /// Records how the job ended (with Error when errors stopped it) and clears the last ending,
        /// so the next one is announced anew.
        /// </summary>
        private void EndJob(Job job, MillingDataInfo.JobResultEnum result)
        {
            job.JobResult = job.ErrorList.Count > 0 ? result | MillingDataInfo.JobResultEnum.Error : result;
            IsMillingFinished = false;
            IsMillingCanceled = false;
        }

        #endregion

        #region Operations

        /// <summary>
        /// Begins the automatic correction with the given options; the ID is set first so the
        /// next poll reads its result.
        /// </summary>
        public bool AutomaticCorrection(AutomaticCorrectionOption option)
        {
            MaintenanceStatus.OptionList = option;
            MaintenanceStatus.ID = MaintenanceId.AUTOMATIC_CORRECTION;
            return RemoteController?.BeginAutomaticCorrection(option) ?? false;
        }

        public bool CancelMaintenance()
        {
            IsMaintenanceCanceling = true;
            return RemoteController?.CancelCurrentSequence() ?? false;
        }

        public virtual bool Pause() => RemoteController?.PauseJob() ?? false;

        public virtual bool Resume() => RemoteController?.ResumeJob() ?? false;

        public virtual bool ResetMachineCondition() => false;

        public bool SetNCCodeCalculationType(NCCalcType type) => RemoteController?.SetNCCodeDecimalPointSetting(type) ?? false;

        public bool GetNCCodeCalculationType(out NCCalcType type)
        {
            type = NCCalcType.UNDEFINED;
            return RemoteController?.GetNCCodeDecimalPointSetting(out type) ?? false;
        }

        public bool IsSupportedCleaningPosition(CleaningPosID posID) => RemoteController?.IsSupportedCleaningPosition(posID) ?? false;

        public bool SetUserLengthCorrection(int x, int y, int z) => RemoteController?.SetUserLengthCorrection(x, y, z) ?? false;

        public bool GetUserLengthCorrection(out int x, out int y, out int z)
        {
            x = y = z = 0;
            return RemoteController?.GetUserLengthCorrection(out x, out y, out z) ?? false;
        }

        public bool SetUserOriginCorrection(int x, int y, int z) => RemoteController?.SetUserOriginCorrection(x, y, z) ?? false;

        public bool GetUserOriginCorrection(out int x, out int y, out int z)
        {
            x = y = z = 0;
            return RemoteController?.GetUserOriginCorrection(out x, out y, out z) ?? false;
        }

        public bool SetUserRotaryBacksideCorrection(int a) => RemoteController?.SetUserRotaryBacksideCorrection(a) ?? false;

        public bool GetUserRotaryBacksideCorrection(out int a)
        {
            a = 0;
            return RemoteController?.GetUserRotaryBacksideCorrection(out a) ?? false;
        }

        /// <summary>
        /// Appends one line (time, sequence, result, details) to the machine's maintenance log,
        /// &lt;log folder&gt;/&lt;model&gt;/&lt;serial&gt;/VPanelMaintenanceLogs, a file a month.
        /// </summary>
        public void OutputMaintenanceLog(MaintenanceId id, MaintenanceResult result, string detail1 = "", string detail2 = "", string detail3 = "")
        {
            try
            {
                new CsvLogger($"Maintenance_{DateTime.Now:yyyyMM}.txt", CreateLogFolder("VPanelMaintenanceLogs")).Write(new[] { DateTime.Now.ToString("O"), id.ToString(), result.ToString(), detail1, detail2, detail3 });
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
            }
        }

        /// <summary>
        /// Appends an error's record (ErrorInformation.GetErrorRecordingCsvString) to the machine's
        /// error history log, &lt;log folder&gt;/&lt;model&gt;/&lt;serial&gt;/VpanelErrorLogs, a file a month:
        /// the folder whose newest .csv the cloud device uploads (UploadVPanelErrorFile).
        /// </summary>
        public void OutputErrorHistoryLog(string errorRecordLine)
        {
            try
            {
                new Logger($"ErrorHistory_{DateTime.Now:yyyyMM}.csv", CreateLogFolder("VpanelErrorLogs")).Write(errorRecordLine);
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
            }
        }

        /// <summary>
        /// The machine's folder of the named log under the log folder setting (the DWINDEX folder when
        /// none is set), created when missing.
        /// </summary>
        private string CreateLogFolder(string name)
        {
            string logDirectory = string.IsNullOrEmpty(Settings.Default.LogDirectoryDWINDEX) ? DwindexLogHelper.DefaultLogDirectory : Settings.Default.LogDirectoryDWINDEX;
            return Directory.CreateDirectory(Path.Combine(logDirectory, ModelName, ProductSerialNumber, name)).FullName;
        }

        #endregion

        #region Cloud

        public DwxIoTHubDevice IotDeviceClient { get; private set; }

        /// <summary>
        /// Whether the machine is registered and connected as a cloud device.
        /// </summary>
        public bool EnabledIoTFunction { get; private set; }

        public string DeviceID => $"{ModelName}_{ProductSerialNumber}";

        /// <summary>
        /// Keeps the correction log on the machine's computer after it is uploaded.
        /// </summary>
        public bool IsKeepCorrectionLog { get; set; }

        /// <summary>
        /// The DMS folder whose machine information files are uploaded; none unless the model has one.
        /// </summary>
        protected virtual bool GetDmsDirectoryPath(out string path)
        {
            path = string.Empty;
            return false;
        }

        /// <summary>
        /// Registers the machine as a cloud device of the signed-in account and connects it.
        /// </summary>
        public async Task<bool> RegisterAsIoTDevice()
        {
            if (!CyneviaAccountManager.IsSignedIn || string.IsNullOrEmpty(ProductSerialNumber))
            {
                return false;
            }
            IotDeviceClient?.CloseDevice();
            return await ConnectIoTDevice(new DwxIoTHubDevice(ModelName, ProductSerialNumber));
        }

        /// <summary>
        /// Hands the machine's direct method functions to its cloud device and connects it.
        /// </summary>
        internal async Task<bool> ConnectIoTDevice(DwxIoTHubDevice device)
        {
            IotDeviceClient = device;
            device.GetMachineInfoFunc = GetDeviceMachineInfo;
            device.JobSkipFunc = () => JobManager.Skip();
            device.UploadDmsFileFunc = UploadMachineInfoFileAsync;
            device.UploadAllSupportFilesFunc = UploadAllSupportFilesAsync;
            device.GetMillingImageFunc = UploadMillingImageAsync;
            RegisterAdditionalDirectMethodFunction();
            EnabledIoTFunction = await Task.Run(() => IotDeviceClient.OpenDevice());
            return EnabledIoTFunction;
        }

        /// <summary>
        /// Uploads the controller's log and system report files from its support folder.
        /// </summary>
        private Task<bool> UploadAllSupportFilesAsync()
        {
            string path = null;
            return RemoteController?.GetSupportFileDirectoryPath(out path) == true ? IotDeviceClient.UploadSupportFiles(path, DwxIoTHubDevice.SupportFileType.ALL) : Task.FromResult(false);
        }

        /// <summary>
        /// Takes a picture with the machine's camera and answers the address it is uploaded to (empty
        /// when there is none).
        /// </summary>
        private async Task<string> UploadMillingImageAsync()
        {
            string imagePath = await Camera.GetMillingImage();
            return string.IsNullOrEmpty(imagePath) ? string.Empty : await IotDeviceClient.UploadMillingImageAsync(imagePath);
        }

        /// <summary>
        /// The machine as the cloud's GetMachineInfo and heartbeat report it.
        /// </summary>
        private DwxIoTHubDevice.MachineInfo GetDeviceMachineInfo()
        {
            var info = new DwxIoTHubDevice.MachineInfo
            {
                DeviceId = DeviceID,
                ModelName = ModelName,
                SerialNumber = ProductSerialNumber,
                MachineStatus = (int)OperationStatus,
                IsEnableBuffering = IsEnableBuffering,
                CameraStatus = (int)Camera.CameraStatus,
                SpindleUnitWorkTimeSec = SpindleUnitWorkTime,
                TotalWorkTimeSec = TotalWorkTimeSec,
                ColletTighteningLifeTimeSec = ColletTighteningLifeTimeSec,
                ConnectionPort = PortID,
                SystemSwitch = SystemSwitch,
            };
            info.JobInfoList.AddRange(JobManager.JobList.Select(job => new DwxIoTHubDevice.MillingJobInfo(job.ID, job.QueueIndex, job.Name, (int)job.State, (uint)job.EstimatedTime.TotalSeconds, (uint)job.RemainingTime.TotalSeconds)));
            info.ErrorInfo.ErrorId = (ushort)ErrorInformation.ID;
            info.ErrorInfo.ErrorParam = (ushort)ErrorInformation.Parameter;
            info.ErrorInfo.VideoFileName = ErrorInformation.VideoFileName;
            return info;
        }

        /// <summary>
        /// Reports the machine's state properties to its device twin, as its cloud device's
        /// heartbeat does; a model adds its own.
        /// </summary>
        public virtual Task UpdateDeviceTwinReportedProperties() => EnabledIoTFunction ? IotDeviceClient.UpdateMachineStateReportedPropertiesAsync() : Task.CompletedTask;

        public async Task UpdateNicknameAsync()
        {
            if (!EnabledIoTFunction)
            {
                return;
            }
            Nickname = await IotDeviceClient.GetDeviceNameAsync(DeviceID) ?? string.Empty;
        }

        public async Task<bool> UploadMachineInfoFileAsync()
        {
            string path;
            if (!EnabledIoTFunction || !GetDmsDirectoryPath(out path))
            {
                return false;
            }
            return await IotDeviceClient.UploadMachineInfo(path);
        }

        public Task<bool> UploadErrorMillingFile(string srcFilePath, string uploadFileName)
        {
            return EnabledIoTFunction ? IotDeviceClient.UploadErrorMillingFile(srcFilePath, uploadFileName) : Task.FromResult(false);
        }

        /// <summary>
        /// The name a correction log is uploaded under, e.g. 20240101093000_simplecorrectionlog.txt.
        /// </summary>
        protected string CreateUploadCorrectionLogName(string logFileName)
        {
            return $"{DateTime.Now:yyyyMMddHHmmss}_{logFileName}";
        }

        #endregion

        private void SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// A change of the printer names or the connection changes PrinterName too.
        /// </summary>
        private void SetName<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            SetProperty(ref field, value, propertyName);
            RaisePropertyChanged(nameof(PrinterName));
        }
    }
}
