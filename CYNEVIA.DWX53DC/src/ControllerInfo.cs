namespace CYNEVIA.DWX53DC
{
    /// <summary>
    /// A queued job as the library reports it; JobState is the raw number of CControllerWrapper.JobState.
    /// </summary>
    public class JobInfo
    {
        public uint JobID;
        public int JobState;
        public string JobName = string.Empty;
        public uint EstimatedSec;
        public uint RemainingSec;
        public byte[] AdapterIds = new byte[CControllerWrapper.DISC_ADAPTER_STOCKER_SIZE];
    }

    /// <summary>
    /// The machine's state in one read; ErrorType, OperationStatus and PauseStatus are the raw
    /// numbers of the CControllerWrapper enums of those names.
    /// </summary>
    public class MachineStatus
    {
        public bool Connect;
        public bool MillingAreaCoverOpen;
        public bool ToolAreaCoverOpen;
        public bool AdapterAreaCoverOpen;
        public bool WorkingJob;
        public ushort ErrorID;
        public ushort ErrorParam;
        public int ErrorType;
        public int OperationStatus;
        public int PauseStatus;
        public uint ToolNumber;
        public uint SpindleSpeed;
    }

    /// <summary>
    /// The disc adapters held by the changer: one id a stocker slot and the main clamp's.
    /// </summary>
    public class AdapterInfo
    {
        public byte MainClampId;
        public int MainClampHomeStockerIndex;
        public byte[] AdapterIds = new byte[CControllerWrapper.DISC_ADAPTER_STOCKER_SIZE];
    }
}
