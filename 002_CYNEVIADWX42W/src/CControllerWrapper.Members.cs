using System;
using System.Linq;
using NativeControllers;

// The 42Wi's library answers the same calls as its 42W sibling's, so 008_CYNEVIADWX42Wi compiles
// this file too, with DWX42Wi defined, into its own namespace and enums.
#if DWX42Wi
namespace CYNEVIA.DWX42Wi
#else
namespace CYNEVIA.DWX42W
#endif
{
    /// <summary>
    /// The controller's calls, each handed to the native controller that pController holds.
    /// </summary>
    public unsafe partial class CControllerWrapper
    {
        private SimulatedMachine Machine => SimulatedMachine.Of(pController);

        #region Connection

        public bool Connect() => Machine.Set("ConnectingState", ConnectingState.CONNECTING);

        public bool Disconnect() => Machine.Set("ConnectingState", ConnectingState.CONNECTABLE);

        /// <summary>
        /// CONNECTABLE until this computer connects.
        /// </summary>
        public bool GetConnectingState(ref ConnectingState state)
        {
            state = ConnectingState.CONNECTABLE;
            return Machine.Get("ConnectingState", ref state);
        }

        public bool GetConnectingHost(ref string name, ref bool bSelf, ref ConnectionPort port) => Machine.Get("ConnectingHost", ref name, ref bSelf, ref port);

        public bool SetNetworkSettings(byte[] ipaddress, byte[] subnetmask, byte[] gateway) => Machine.Set("NetworkSettings", ipaddress, subnetmask, gateway);

        public bool GetNetworkSettings(out byte[] ipaddress, out byte[] subnetmask, out byte[] gateway)
        {
            ipaddress = new byte[4];
            subnetmask = new byte[4];
            gateway = new byte[4];
            return Machine.Get("NetworkSettings", ref ipaddress, ref subnetmask, ref gateway);
        }

        #endregion

        #region Status

        public bool GetUpdateCount(ref uint count) => Machine.Poll(ref count);

        public bool GetSimpleStatus(ref SimpleStatus status) => Machine.SimpleStatus(ref status);

        public bool GetOperationStatus(ref OperationStatus status) => Machine.OperationStatus(ref status);

        public bool GetCurrentToolNumber(ref uint number) => Machine.Get("CurrentToolNumber", ref number);

        public bool GetCurrentStockerNumber(ref uint number) => Machine.Get("CurrentStockerNumber", ref number);

        public bool GetActualSpindleSpeed(ref uint rpm) => Machine.Get("ActualSpindleSpeed", ref rpm);

        public bool GetError(ref ushort id, ref ushort param, ref ErrorType type) => Machine.Get("Error", ref id, ref param, ref type);

        public bool GetUnexpectedPowerOffFlag(ref bool bOn) => Machine.Get("UnexpectedPowerOffFlag", ref bOn);

        public bool ClearUnexpectedPowerOffFlag() => Machine.Set("UnexpectedPowerOffFlag", false);

        #endregion

        #region Jobs

        public bool OutputFile(string filePath) => Machine.Queue(filePath);

        public bool CancelJob() => Machine.EndJob(JobState.CANCELED);

        public bool SkipJob() => Machine.EndJob(JobState.SKIPPED);

        public bool GetSkipJobState(ref bool isSkipping) => Machine.Get("SkipJobState", ref isSkipping);

        public bool PauseJob() => Machine.Pause(true);

        public bool ResumeJob() => Machine.Pause(false);

        public bool GetProcessingJobInfo(uint index, ref uint jobID, ref JobState state, ref string name, ref uint estimatedSec, ref uint remainingSec) => Machine.Job(index, ref jobID, ref state, ref name, ref estimatedSec, ref remainingSec);

        public bool GetProcessingJobCount(ref uint count) => Machine.JobCount(ref count);

        public bool GetCurrentJobIndex(ref int index) => Machine.CurrentJob(ref index);

        public bool DeleteProcessingJob(uint index) => Machine.DeleteJob(index);

        public bool ChangeJobOrder(uint srcIndex, uint dstIndex) => Machine.MoveJob(srcIndex, dstIndex);

        public bool GetJobElapsedTime(ref uint sec) => Machine.JobElapsedSec(ref sec);

        public bool GetTotalJobRemainingTime(ref uint sec) => Machine.JobsRemainingSec(ref sec);

        public bool GetTotalJobEstimatedTime(ref uint sec) => Machine.JobsEstimatedSec(ref sec);

        public bool GetJobPreprocessStatus(ref PreprocessStatus status) => Machine.PreprocessStatus(ref status);

        public bool GetJobPreprocessError(ref PreprocessError id, ref uint param, ref string filePath) => Machine.PreprocessError(ref id, ref filePath);

        #endregion

        #region Sequences

        public bool GetCurrentSequence(ref SeqID id, ref SeqState state) => Machine.Sequence(ref id, ref state);

        public bool CancelCurrentSequence() => Machine.Cancel();

        public bool AbortCurrentSequence() => Machine.Cancel();

        public bool GetAutomaticCorrectionRequirement(ref bool required) => Machine.Get("AutomaticCorrectionRequirement", ref required);

        public bool BeginAutomaticCorrection(AutomaticCorrectionOption option) => Machine.Begin(SeqID.AUTOMATIC_CORRECTION);

        public bool GetAutomaticCorrectionRequireTime(ref uint sec) => Machine.Get("AutomaticCorrectionRequireTime", ref sec);

        public bool GetAutomaticCorrectionRemainingTime(ref uint sec) => Machine.RemainingSec(SeqID.AUTOMATIC_CORRECTION, ref sec);

        public bool GetLastAutomaticCorrectionResult(ref SeqResult result) => Machine.Result(SeqID.AUTOMATIC_CORRECTION, ref result);

        public bool BeginSpindleRunIn(SpindleRuninType type) => Machine.Begin(SeqID.SPINDLE_RUN_IN);

        public bool GetSpindleRunInStep(ref uint step, ref uint maxstep) => Machine.Step(SeqID.SPINDLE_RUN_IN, ref step, ref maxstep);

        public bool GetSpindleRunInLongStep(ref SpindleRunInLongStep step) => Machine.Step(SeqID.SPINDLE_RUN_IN, ref step);

        public bool GetSpindleRunInRequireTime(SpindleRuninType type, ref uint sec) => Machine.Get("SpindleRunInRequireTime" + type, ref sec);

        public bool GetSpindleRunInRemainingTime(ref uint sec) => Machine.RemainingSec(SeqID.SPINDLE_RUN_IN, ref sec);

        public bool GetLastSpindleRunInResult(ref SeqResult result) => Machine.Result(SeqID.SPINDLE_RUN_IN, ref result);

        public bool GetSpindleRunInRequirement(SpindleRuninType type, ref bool required) => Machine.Get("SpindleRunInRequirement" + type, ref required);

        public bool GetElapsedTimeSinceLastSpindleRunIn(SpindleRuninType type, ref uint elapsedTime, ref uint lifeTime) => Machine.Get("ElapsedTimeSinceLastSpindleRunIn" + type, ref elapsedTime, ref lifeTime);

        public bool BeginToolChangeTest(uint stockerList) => Machine.Begin(SeqID.TOOL_CHANGE_TEST);

        public bool GetLastToolChangeTestResult(ref SeqResult result) => Machine.Result(SeqID.TOOL_CHANGE_TEST, ref result);

        public bool BeginMoveToCleaningPosition(CleaningPos pos) => Machine.Begin(SeqID.MOVE_TO_CLEANING_POSITION);

        public bool GetLastMoveToCleaningPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_CLEANING_POSITION, ref result);

        public bool BeginMoveToPackingPosition() => Machine.Begin(SeqID.MOVE_TO_PACKING_POSITION);

        public bool GetLastMoveToPackingPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_PACKING_POSITION, ref result);

        public bool BeginEmergencyToolRelease() => Machine.Begin(SeqID.EMERGENCY_TOOL_RELEASE);

        public bool GetEmergencyToolReleaseStep(ref EmergencyToolReleaseStep step) => Machine.Step(SeqID.EMERGENCY_TOOL_RELEASE, ref step);

        public bool GetLastEmergencyToolReleaseResult(ref SeqResult result) => Machine.Result(SeqID.EMERGENCY_TOOL_RELEASE, ref result);

        public bool BeginMoveToView() => Machine.Begin(SeqID.MOVE_TO_VIEW);

        public bool GetLastMoveToViewResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_VIEW, ref result);

        public bool BeginCoolantDraining() => Machine.Begin(SeqID.COOLANT_DRAINING);

        public bool GetLastCoolantDrainingResult(ref SeqResult result) => Machine.Result(SeqID.COOLANT_DRAINING, ref result);

        /// <summary>
        /// The steps a wet maintenance sequence walks: its step enum's values after NOT_EXECUTING,
        /// up to and with end.
        /// </summary>
        private static Enum[] Steps<T>(T end) where T : struct, Enum
        {
            var values = (T[])Enum.GetValues(typeof(T));
            return values.Skip(1).Take(Array.IndexOf(values, end)).Cast<Enum>().ToArray();
        }

        #endregion

        #region Wet maintenance: the collet, coolant and its filter

        public bool BeginColletMaintenance() => Machine.Begin(SeqID.COLLET_MAINTENANCE, Steps(ColletMaintenanceStep.MAINTENANCE_END), ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST, ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST);

        public bool GetColletMaintenanceStep(ref ColletMaintenanceStep step) => Machine.Step(SeqID.COLLET_MAINTENANCE, ref step);

        public bool AdvanceToCoolantVisualTestInColletMaintenance() => Machine.Proceed(SeqID.COLLET_MAINTENANCE, ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST);

        public bool ConfirmCoolantVisualTestInColletMaintenance(bool bOk) => Machine.Proceed(SeqID.COLLET_MAINTENANCE, ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST);

        public bool AdvanceToRetighteningInColletMaintenance() => Machine.Proceed(SeqID.COLLET_MAINTENANCE, ColletMaintenanceStep.REQUEST_RETIGHTENING);

        public bool GetLastColletMaintenanceResult(ref SeqResult result) => Machine.Result(SeqID.COLLET_MAINTENANCE, ref result);

        public bool GetColletMaintenanceRequirement(ref bool bRequired) => Machine.Get("ColletMaintenanceRequirement", ref bRequired);

        public bool GetElapsedTimeSinceLastColletMaintenance(ref uint elapsedTime, ref uint lifeTime) => Machine.Get("ElapsedTimeSinceLastColletMaintenance", ref elapsedTime, ref lifeTime);

        public bool BeginCoolantFilterReplacement() => Machine.Begin(SeqID.COOLANT_FILTER_REPLACEMENT, Steps(CoolantFilterReplacementStep.MAINTENANCE_END), CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST, CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST);

        public bool GetCoolantFilterReplacementStep(ref CoolantFilterReplacementStep step) => Machine.Step(SeqID.COOLANT_FILTER_REPLACEMENT, ref step);

        public bool AdvanceToCoolantVisualTestInCoolantFilterReplacement() => Machine.Proceed(SeqID.COOLANT_FILTER_REPLACEMENT, CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST);

        public bool ConfirmCoolantVisualTestInCoolantFilterReplacement(bool bOk) => Machine.Proceed(SeqID.COOLANT_FILTER_REPLACEMENT, CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST);

        public bool GetLastCoolantFilterReplacementResult(ref SeqResult result) => Machine.Result(SeqID.COOLANT_FILTER_REPLACEMENT, ref result);

        public bool BeginCoolantFlowCheck() => Machine.Begin(SeqID.COOLANT_FLOW_CHECK, Steps(CoolantFlowCheckStep.MAINTENANCE_END), CoolantFlowCheckStep.WAIT_END);

        public bool GetCoolantFlowCheckStep(ref CoolantFlowCheckStep step) => Machine.Step(SeqID.COOLANT_FLOW_CHECK, ref step);

        public bool ConfirmCoolantFlowCheck(bool bOk) => Machine.Proceed(SeqID.COOLANT_FLOW_CHECK, CoolantFlowCheckStep.WAIT_END);

        public bool GetLastCoolantFlowCheckResult(ref SeqResult result) => Machine.Result(SeqID.COOLANT_FLOW_CHECK, ref result);

        public bool GetCoolantReplacementStep(ref CoolantReplacementStep step) => Machine.Step(SeqID.COOLANT_REPLACEMENT, ref step);

        public bool GetLastCoolantReplacementResult(ref SeqResult result) => Machine.Result(SeqID.COOLANT_REPLACEMENT, ref result);

        public bool GetCoolantTankFilterWorkTimeSinceReplacement(ref uint workTime, ref uint lifeTime) => Machine.Get("CoolantFilterWorkTime", ref workTime) && GetCoolantFilterLifeTime(ref lifeTime);

        public bool GetCoolantFilterLifeTime(ref uint sec) => Machine.Get("CoolantFilterLifeTime", ref sec);

        public bool SetCoolantFilterLifeTime(uint sec) => Machine.Set("CoolantFilterLifeTime", sec);

        public bool GetCoolantFilterMaintenanceRequirement(ref bool bRequired) => Machine.Get("CoolantFilterMaintenanceRequirement", ref bRequired);

        public bool GetCoolantElapsedTimeSinceMaintenance(ref uint elapsedTime, ref uint lifeTime) => Machine.Get("CoolantElapsedTime", ref elapsedTime) && GetCoolantMaintenanceInterval(ref lifeTime);

        public bool GetCoolantMaintenanceInterval(ref uint sec) => Machine.Get("CoolantMaintenanceInterval", ref sec);

        public bool SetCoolantMaintenanceInterval(uint sec) => Machine.Set("CoolantMaintenanceInterval", sec);

        public bool GetCoolantMaintenanceRequirement(ref bool bRequired) => Machine.Get("CoolantMaintenanceRequirement", ref bRequired);

        public bool GetCleaningRequirement(ref bool bRequired) => Machine.Get("CleaningRequirement", ref bRequired);

#if !DWX42Wi
        public bool BeginCoolantReplacement() => Machine.Begin(SeqID.COOLANT_REPLACEMENT);

        public bool GetSystemSwitch(ref uint sw) => Machine.Get("SystemSwitch", ref sw);
#endif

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

        public bool SetStockerToolNumber(uint stockerNumber, uint logicalStockerNumber) => Machine.Set("StockerToolNumber" + stockerNumber, logicalStockerNumber);

        public bool GetStockerToolNumber(uint stockerNumber, ref uint logicalStockerNumber) => Machine.Get("StockerToolNumber" + stockerNumber, ref logicalStockerNumber);

        public bool GetStockerToolPriority(out uint[] priority)
        {
            priority = new uint[TOOL_STOCKER_SIZE];
            return Machine.Get("StockerToolPriority", ref priority);
        }

        #endregion

        #region Settings and corrections

        public bool SetNCCodeDecimalPointSetting(NCCalcType type) => Machine.Set("NCCodeDecimalPointSetting", type);

        public bool GetNCCodeDecimalPointSetting(ref NCCalcType type) => Machine.Get("NCCodeDecimalPointSetting", ref type);

        public bool SetPortIDString(string ID) => Machine.Set("PortIDString", ID);

        public bool GetPortIDString(ref string ID) => Machine.Get("PortIDString", ref ID);

        public bool SetUserLengthCorrection(int x, int y, int z) => Machine.Set("UserLengthCorrection", x, y, z);

        public bool GetUserLengthCorrection(ref int x, ref int y, ref int z) => Machine.Get("UserLengthCorrection", ref x, ref y, ref z);

        public bool SetUserOriginCorrection(int x, int y, int z) => Machine.Set("UserOriginCorrection", x, y, z);

        public bool GetUserOriginCorrection(ref int x, ref int y, ref int z) => Machine.Get("UserOriginCorrection", ref x, ref y, ref z);

        public bool SetUserRotaryBacksideCorrection(int a) => Machine.Set("UserRotaryBacksideCorrection", a);

        public bool GetUserRotaryBacksideCorrection(ref int a) => Machine.Get("UserRotaryBacksideCorrection", ref a);

        #endregion

        #region Counters, reports and folders

        public bool GetSpindleUnitWorkTime(ref uint workTime) => Machine.Get("SpindleUnitWorkTime", ref workTime);

        public bool GetTotalWorkTime(ref uint workTime) => Machine.Get("TotalWorkTime", ref workTime);

        public bool GetProductSerialNumber(ref string serial) => Machine.Get("ProductSerialNumber", ref serial);

        public bool GetFirmwareVersion(TargetCPU target, ref string version) => Machine.Get("FirmwareVersion" + target, ref version);

        public bool GetSystemReport(ref string report) => Machine.Get("SystemReport", ref report);

        public bool UpdateSystemReport(string appName, string version) => Machine.UpdateSystemReport(appName, version);

        public bool GetErrorLog(uint index, ref DateTime time, ref ushort id, ref ushort param) => Machine.Get("ErrorLog" + index, ref time, ref id, ref param);

        public bool GetErrorLogCount(ref uint count) => Machine.Get("ErrorLogCount", ref count);

        public bool StartBeacon() => Machine.Set("Beacon", true);

        public bool GetSupportFileDirectoryPath(ref string path) => Machine.Folder("Support", ref path);

        #endregion
    }
}
