using System;
using NativeControllers;

namespace CYNEVIA.DWX53DC
{
    /// <summary>
    /// The controller's calls, each handed to the native controller that pController holds.
    /// </summary>
    public unsafe partial class CControllerWrapper
    {
        private SimulatedMachine Machine => SimulatedMachine.Of(pController);

        #region Status

        public bool GetUpdateCount(ref uint count) => Machine.Poll(ref count);

        public bool GetSimpleStatus(ref SimpleStatus status) => Machine.SimpleStatus(ref status);

        public bool GetOperationStatus(ref OperationStatus status) => Machine.OperationStatus(ref status);

        public bool GetMachineStatus(ref MachineStatus status)
        {
            var operation = OperationStatus.OFFLINE;
            var pause = PauseStatus.NONE;
            var errorType = ErrorType.NONE;
            status.Connect = Machine.OperationStatus(ref operation) && Machine.PauseStatus(ref pause)
                && GetError(ref status.ErrorID, ref status.ErrorParam, ref errorType)
                && GetCurrentToolNumber(ref status.ToolNumber) && GetActualSpindleSpeed(ref status.SpindleSpeed);
            status.WorkingJob = Machine.IsMilling;
            status.OperationStatus = (int)operation;
            status.PauseStatus = (int)pause;
            status.ErrorType = (int)errorType;
            return status.Connect;
        }

        public bool GetCurrentToolNumber(ref uint number) => Machine.Get("CurrentToolNumber", ref number);

        public bool GetActualSpindleSpeed(ref uint rpm) => Machine.Get("ActualSpindleSpeed", ref rpm);

        public bool GetError(ref ushort id, ref ushort param, ref ErrorType type) => Machine.Get("Error", ref id, ref param, ref type);

        public bool ResetMachineCondition() => Machine.Set("Error", (ushort)0, (ushort)0, ErrorType.NONE);

        #endregion

        #region Jobs

        /// <summary>
        /// The machine reads the file as it takes it: a missing or empty one is refused, and
        /// GetOutputFileError tells why, numbered as the program's OutputFileErrorType is.
        /// </summary>
        public bool OutputFile(string filePath)
        {
            string refusal = SimulatedMachine.Refusal(filePath);
            Machine.Set("OutputFileError", refusal == null ? 0u : (uint)(OutputFileError)Enum.Parse(typeof(OutputFileError), refusal), 0u, 0u);
            return refusal == null && Machine.Queue(filePath);
        }

        private enum OutputFileError : uint { NONE, NO_FILE_PATH, LONG_FILE_NAME, FILE_NOT_EXIST, EMPTY_FILE }

        public bool GetOutputFileError(ref uint errorType, ref uint outputFileIndex, ref uint errorParam) => Machine.Get("OutputFileError", ref errorType, ref outputFileIndex, ref errorParam);

        public bool CancelJob() => Machine.EndJob(JobState.CANCELED);

        public bool SkipJob() => Machine.EndJob(JobState.SKIPPED);

        public bool PauseJob() => Machine.Pause(true);

        public bool RecoverPauseJob() => Machine.Pause(false);

        public bool ResumeJob() => Machine.Pause(false);

        public bool GetProcessingJobInfo(uint index, ref JobInfo jobInfo)
        {
            var state = JobState.UNKNOWN;
            if (!Machine.Job(index, ref jobInfo.JobID, ref state, ref jobInfo.JobName, ref jobInfo.EstimatedSec, ref jobInfo.RemainingSec))
                return false;
            jobInfo.JobState = (int)state;
            return true;
        }

        public bool GetProcessingJobCount(ref uint count) => Machine.JobCount(ref count);

        public bool GetCurrentJobIndex(ref int index) => Machine.CurrentJob(ref index);

        public bool DeleteProcessingJob(uint index) => Machine.DeleteJob(index);

        public bool ChangeJobOrder(uint srcIndex, uint dstIndex) => Machine.MoveJob(srcIndex, dstIndex);

        public bool GetJobElapsedTime(ref uint sec) => Machine.JobElapsedSec(ref sec);

        public bool GetTotalJobRemainingTime(ref uint sec) => Machine.JobsRemainingSec(ref sec);

        public bool GetTotalJobEstimatedTime(ref uint sec) => Machine.JobsEstimatedSec(ref sec);

        public bool GetJobPreprocessStatus(ref bool isBusy) => Machine.PreprocessStatus(ref isBusy);

        #endregion

        #region Sequences

        public bool GetCurrentSequence(ref SeqID id, ref SeqState state) => Machine.Sequence(ref id, ref state);

        public bool CancelCurrentSequence() => Machine.Cancel();

        public bool GetAutomaticCorrectionRequirement(ref bool required) => Machine.Get("AutomaticCorrectionRequirement", ref required);

        public bool BeginAutomaticCorrection(AutomaticCorrectionOption option) => Machine.Begin(SeqID.AUTOMATIC_CORRECTION);

        public bool GetAutomaticCorrectionNecessaryTime(ref uint sec) => Machine.Get("AutomaticCorrectionNecessaryTime", ref sec);

        public bool GetAutomaticCorrectionRemainingTime(ref uint sec) => Machine.RemainingSec(SeqID.AUTOMATIC_CORRECTION, ref sec);

        public bool GetLastAutomaticCorrectionResult(ref SeqResult result) => Machine.Result(SeqID.AUTOMATIC_CORRECTION, ref result);

        public bool GetSimpleAutomaticCorrectionRequirement(ref bool required) => Machine.Get("SimpleAutomaticCorrectionRequirement", ref required);

        public bool BeginSimpleAutomaticCorrection(SimpleAutomaticCorrectionOption option) => Machine.Begin(SeqID.SIMPLE_AUTOMATIC_CORRECTION);

        public bool GetLastSimpleAutomaticCorrectionResult(ref SeqResult result) => Machine.Result(SeqID.SIMPLE_AUTOMATIC_CORRECTION, ref result);

        public bool BeginSpindleRunIn() => Machine.Begin(SeqID.SPINDLE_RUN_IN);

        public bool GetSpindleRunInStep(ref uint step, ref uint maxstep) => Machine.Step(SeqID.SPINDLE_RUN_IN, ref step, ref maxstep);

        public bool GetSpindleRunInRequireTime(ref uint sec) => Machine.Get("SpindleRunInRequireTime", ref sec);

        public bool GetSpindleRunInRemainingTime(ref uint sec) => Machine.RemainingSec(SeqID.SPINDLE_RUN_IN, ref sec);

        public bool GetLastSpindleRunInResult(ref SeqResult result) => Machine.Result(SeqID.SPINDLE_RUN_IN, ref result);

        public bool GetSpindleRunInRequirement(ref bool required) => Machine.Get("SpindleRunInRequirement", ref required);

        public bool BeginMoveToSpindleReplacementPosition() => Machine.Begin(SeqID.MOVE_TO_SPINDLE_REPLACEMENT_POSITION);

        public bool GetLastMoveToSpindleReplacementPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_SPINDLE_REPLACEMENT_POSITION, ref result);

        public bool BeginMoveToCleaningPosition(CleaningPos pos) => Machine.Begin(SeqID.MOVE_TO_CLEANING_POSITION);

        public bool GetLastMoveToCleaningPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_CLEANING_POSITION, ref result);

        public bool BeginMoveToPackingPosition() => Machine.Begin(SeqID.MOVE_TO_PACKING_POSITION);

        public bool GetLastMoveToPackingPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_PACKING_POSITION, ref result);

        public bool GetEmergencyToolReleaseRequirement(ref bool required) => Machine.Get("EmergencyToolReleaseRequirement", ref required);

        public bool BeginEmergencyToolRelease() => Machine.Begin(SeqID.EMERGENCY_TOOL_RELEASE);

        public bool GetEmergencyToolReleaseStep(ref EmergencyToolReleaseStep step) => Machine.Step(SeqID.EMERGENCY_TOOL_RELEASE, ref step);

        public bool GetLastEmergencyToolReleaseResult(ref SeqResult result) => Machine.Result(SeqID.EMERGENCY_TOOL_RELEASE, ref result);

        public bool BeginMoveToView() => Machine.Begin(SeqID.MOVE_TO_VIEW);

        public bool GetLastMoveToViewResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_VIEW, ref result);

        public bool BeginForceToolRelease() => Machine.Begin(SeqID.FORCE_TOOL_RELEASE);

        public bool GetForceToolReleaseStep(ref ForceToolReleaseStep step) => Machine.Step(SeqID.FORCE_TOOL_RELEASE, ref step);

        public bool GetLastForceToolReleaseResult(ref SeqResult result) => Machine.Result(SeqID.FORCE_TOOL_RELEASE, ref result);

        public bool BeginColletMaintenance() => Machine.Begin(SeqID.COLLET_MAINTENANCE);

        public bool GetColletMaintenanceStep(ref ColletMaintenanceStep step) => Machine.Step(SeqID.COLLET_MAINTENANCE, ref step);

        public bool AdvanceToRetighteningInColletMaintenance() => Machine.Set("Retightening", true);

        public bool GetLastColletMaintenanceResult(ref SeqResult result) => Machine.Result(SeqID.COLLET_MAINTENANCE, ref result);

        public bool GetChangerAgingLRequirement(ref bool required) => Machine.Get("ChangerAgingLRequirement", ref required);

        public bool BeginChangerAgingL() => Machine.Begin(SeqID.CHANGER_AGING_L);

        public bool GetLastChangerAgingLResult(ref SeqResult result) => Machine.Result(SeqID.CHANGER_AGING_L, ref result);

        public bool BeginCheckDiscAdapter(string adapterId) => Machine.Begin(SeqID.CHECK_DISC_ADAPTER);

        public bool GetLastCheckDiscAdapterResult(ref SeqResult result) => Machine.Result(SeqID.CHECK_DISC_ADAPTER, ref result);

        #endregion

        #region Disc changer

        public bool GetAdapterInfo(ref AdapterInfo adapterInfo) => Machine.Get("AdapterInfo", ref adapterInfo);

        public bool GetMagazineJobStatus(out AdapterMagazineJobStatus[] status)
        {
            status = new AdapterMagazineJobStatus[DISC_ADAPTER_STOCKER_SIZE];
            return Machine.Get("MagazineJobStatus", ref status);
        }

        public bool GetEmergencyAdapterReleaseRequirement(ref bool required) => Machine.Get("EmergencyAdapterReleaseRequirement", ref required);

        public bool GetEmergencyAdapterReleaseState(ref EmergencyAdapterReleaseState state) => Machine.Get("EmergencyAdapterReleaseState", ref state);

        public bool ConfirmEmergencyAdapterReleaseEnd() => Machine.Set("EmergencyAdapterReleaseRequirement", false);

        public bool SetCleaningAdapterMode(byte mode) => Machine.Set("CleaningAdapterMode", mode);

        public bool GetCleaningAdapterMode(ref byte mode) => Machine.Get("CleaningAdapterMode", ref mode);

        public bool TurnOnStatusLight(bool bOn) => Machine.Set("StatusLight", bOn);

        public bool TurnOnDustCollector(bool bOn) => Machine.Set("DustCollectorOn", bOn);

        public bool GetDustCollectorOn(ref bool bOn) => Machine.Get("DustCollectorOn", ref bOn);

        #endregion

        #region Tools and stockers

        public bool SetToolName(uint typeNumber, string name) => Machine.Set("ToolName" + typeNumber, name);

        public bool GetToolName(uint typeNumber, ref string name) => Machine.Get("ToolName" + typeNumber, ref name);

        public bool SetToolWorkTime(uint typeNumber, int lifeTime, int[] workTime) => Machine.Set("ToolWorkTime" + typeNumber, lifeTime, workTime);

        public bool GetToolWorkTime(uint typeNumber, out int lifeTime, out int[] workTime)
        {
            lifeTime = 0;
            workTime = new int[SAME_TOOL_TYPE_SIZE];
            return Machine.Get("ToolWorkTime" + typeNumber, ref lifeTime, ref workTime);
        }

        /// <summary>
        /// The machine decides the life flags from the tool work times set: over once a tool has
        /// worked its type's life time, near from nine tenths of it.
        /// </summary>
        public bool GetOverToolLifeTime(out bool[][] bOver) => Machine.ToolLife(TOOL_TYPE_SIZE, SAME_TOOL_TYPE_SIZE, 1.0, out bOver);

        public bool GetNearToolLifeTime(out bool[][] bNear) => Machine.ToolLife(TOOL_TYPE_SIZE, SAME_TOOL_TYPE_SIZE, 0.9, out bNear);

        public bool SetInsertedTool(uint stockerNumber, uint typeNumber, uint subIndex) => Machine.Set("InsertedTool" + stockerNumber, typeNumber, subIndex);

        public bool GetInsertedTool(uint stockerNumber, ref uint typeNumber, ref uint subIndex) => Machine.Get("InsertedTool" + stockerNumber, ref typeNumber, ref subIndex);

        public bool SetStockerLogicalNumber(uint stockerNumber, uint logicalStockerNumber) => Machine.Set("StockerLogicalNumber" + stockerNumber, logicalStockerNumber);

        public bool GetStockerLogicalNumber(uint stockerNumber, ref uint logicalStockerNumber) => Machine.Get("StockerLogicalNumber" + stockerNumber, ref logicalStockerNumber);

        public bool GetStockerToolPriority(out uint[] priority)
        {
            priority = new uint[TOOL_STOCKER_SIZE];
            return Machine.Get("StockerToolPriority", ref priority);
        }

        public bool DisableToolWorkTimeCountUp() => Machine.Set("ToolWorkTimeCountUp", false);

        public bool EnableToolWorkTimeCountUp() => Machine.Set("ToolWorkTimeCountUp", true);

        #endregion

        #region Settings and corrections

        public bool SetMoveOverrideSpeed(uint percent) => Machine.Set("MoveOverrideSpeed", percent);

        public bool GetMoveOverrideSpeed(ref uint percent) => Machine.Get("MoveOverrideSpeed", ref percent);

        public bool SetSpindleOverrideSpeed(uint percent) => Machine.Set("SpindleOverrideSpeed", percent);

        public bool GetSpindleOverrideSpeed(ref uint percent) => Machine.Get("SpindleOverrideSpeed", ref percent);

        public bool SetPortIDString(string ID) => Machine.Set("PortIDString", ID);

        public bool GetPortIDString(ref string ID) => Machine.Get("PortIDString", ref ID);

        public bool SetUserLengthCorrection(int x, int y, int z) => Machine.Set("UserLengthCorrection", x, y, z);

        public bool GetUserLengthCorrection(ref int x, ref int y, ref int z) => Machine.Get("UserLengthCorrection", ref x, ref y, ref z);

        public bool SetUserOriginCorrection(int x, int y, int z, int a, int b, int c) => Machine.Set("UserOriginCorrection", x, y, z, a, b, c);

        public bool GetUserOriginCorrection(ref int x, ref int y, ref int z, ref int a, ref int b, ref int c) => Machine.Get("UserOriginCorrection", ref x, ref y, ref z, ref a, ref b, ref c);

        public bool SetUserRotaryBacksideCorrection(int a) => Machine.Set("UserRotaryBacksideCorrection", a);

        public bool GetUserRotaryBacksideCorrection(ref int a) => Machine.Get("UserRotaryBacksideCorrection", ref a);

        public bool SetLengthAdjustment(int x, int y, int z) => Machine.Set("LengthAdjustment", x, y, z);

        public bool GetLengthAdjustment(ref int x, ref int y, ref int z) => Machine.Get("LengthAdjustment", ref x, ref y, ref z);

        public bool SetOriginAdjustment(int x, int y, int z, int a, int b, int c) => Machine.Set("OriginAdjustment", x, y, z, a, b, c);

        public bool GetOriginAdjustment(ref int x, ref int y, ref int z, ref int a, ref int b, ref int c) => Machine.Get("OriginAdjustment", ref x, ref y, ref z, ref a, ref b, ref c);

        public bool DisableITC() => Machine.Set("ITC", false);

        public bool EnableITC() => Machine.Set("ITC", true);

        public bool GetSimpleCorrectionBaseTemperature(out int temperature)
        {
            temperature = 0;
            return Machine.Get("SimpleCorrectionBaseTemperature", ref temperature);
        }

        public bool GetCurrentTemperature(out int temperature)
        {
            temperature = 0;
            return Machine.Get("CurrentTemperature", ref temperature);
        }

        #endregion

        #region Counters, reports and folders

        public bool GetSpindleUnitWorkTime(ref uint workTime) => Machine.Get("SpindleUnitWorkTime", ref workTime);

        public bool ClearSpindleUnitWorkTime() => Machine.Set("SpindleUnitWorkTime", 0u);

        public bool GetTotalWorkTime(ref uint workTime) => Machine.Get("TotalWorkTime", ref workTime);

        public bool GetProductSerialNumber(ref string serial) => Machine.Get("ProductSerialNumber", ref serial);

        public bool GetFirmwareVersion(TargetCPU target, ref string version) => Machine.Get("FirmwareVersion" + target, ref version);

        public bool GetSystemReport(ref string report) => Machine.Get("SystemReport", ref report);

        public bool UpdateSystemReport(string appName, string version) => Machine.Set("SystemReport", appName + " " + version);

        public bool GetErrorLog(uint index, ref DateTime time, ref ushort id, ref ushort param) => Machine.Get("ErrorLog" + index, ref time, ref id, ref param);

        public bool GetErrorLogCount(ref uint count) => Machine.Get("ErrorLogCount", ref count);

        public bool StartBeacon() => Machine.Set("Beacon", true);

        public bool GetSupportFileDirectoryPath(ref string path) => Machine.Folder("Support", ref path);

        public bool GetDmsDirectoryPath(ref string path) => Machine.Folder("Dms", ref path);

        #endregion
    }
}
