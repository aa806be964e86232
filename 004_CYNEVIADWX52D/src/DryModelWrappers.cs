using System;
using System.Linq;
using NativeControllers;

// The wrappers of the three dry models (52D, 52DC, 52DCi), whose controllers' calls are alike:
// CYNEVIA.DWX52D builds this file as it is, while BrivaVo.DWX52DC and CYNEVIA.DWX52DCi link it in
// and define DWX52DC or DWX52DCi, which picks their namespace, model and native controller and
// adds the members of a disc changer model.
#if DWX52DC
namespace BrivaVo.DWX52DC
#elif DWX52DCi
namespace CYNEVIA.DWX52DCi
#else
namespace CYNEVIA.DWX52D
#endif
{
    /// <summary>
    /// Entry point of the model's controller library: lists the attached machines of this model and
    /// opens and closes their controllers. One instance serves the whole process.
    /// </summary>
    public unsafe class CControlAPIWrapper
    {
#if DWX52DC
        private const string MODEL_NAME = "DWX-52DC";
        private static IDWX52DCController* Open(string name) => SimulatedMachine.Open<IDWX52DCController>(MODEL_NAME, name);
#elif DWX52DCi
        private const string MODEL_NAME = "DWX-52DCi";
        private static IDWX52DCiController* Open(string name) => SimulatedMachine.Open<IDWX52DCiController>(MODEL_NAME, name);
#else
        private const string MODEL_NAME = "DWX-52D";
        private static IDWX52DController* Open(string name) => SimulatedMachine.Open<IDWX52DController>(MODEL_NAME, name);
#endif

        public static CControlAPIWrapper Instance { get; } = new CControlAPIWrapper();

        private CControlAPIWrapper()
        {
        }

        public bool GetSupportFileDirectoryPath(ref string path) => SimulatedMachine.Folder(MODEL_NAME, "Support", ref path);

        public int EnumMachines() => SimulatedMachine.Names(MODEL_NAME).Length;

        public bool GetMachineName(int index, ref string name) => SimulatedMachine.Name(MODEL_NAME, index, ref name);

        /// <summary>
        /// Opens the named machine; null when no machine of that name is attached.
        /// </summary>
        public CControllerWrapper CreateController(string name)
        {
            var native = Open(name);
            return native == null ? null : new CControllerWrapper(native);
        }

        public bool DeleteController(CControllerWrapper controller)
        {
            if (controller == null || !SimulatedMachine.Close(controller.pController))
                return false;
            controller.pController = null;
            return true;
        }

        public bool IsValidMachineName(string machineName) => SimulatedMachine.IsAttached(MODEL_NAME, machineName);
    }

    /// <summary>
    /// The controller's calls, each handed to the native controller that pController holds. Job
    /// indexes count from 0, as the machine's queue does.
    /// </summary>
    public unsafe partial class CControllerWrapper
    {
        private SimulatedMachine Machine => SimulatedMachine.Of(pController);

        #region Status

        public bool GetUpdateCount(ref uint count) => Machine.Poll(ref count);

        public bool GetSimpleStatus(ref SimpleStatus status) => Machine.SimpleStatus(ref status);

        public bool GetOperationStatus(ref OperationStatus status) => Machine.OperationStatus(ref status);

        public bool GetCurrentToolNumber(ref uint number) => Machine.Get("CurrentToolNumber", ref number);

        public bool GetActualSpindleSpeed(ref uint rpm) => Machine.Get("ActualSpindleSpeed", ref rpm);

        public bool GetError(ref ushort id, ref ushort param, ref ErrorType type) => Machine.Get("Error", ref id, ref param, ref type);

        #endregion

        #region Jobs

        public bool OutputFile(string filePath) => Machine.Queue(filePath);

        public bool CancelJob() => Machine.EndJob(JobState.CANCELED);

        /// <summary>
        /// A skip ends the job in progress at once, so no skip is ever left pending.
        /// </summary>
        public bool SkipJob() => Machine.EndJob(JobState.SKIPPED);

        public bool GetSkipJobState(ref bool isSkipping) => Machine.Get("SkipJobState", ref isSkipping);

        public bool PauseJob() => Machine.Pause(true);

        public bool ResumeJob() => Machine.Pause(false);

        public bool GetProcessingJobInfo(uint index, ref uint id, ref JobState state, ref string name, ref uint estimatedSec, ref uint remainingSec) => Machine.Job(index, ref id, ref state, ref name, ref estimatedSec, ref remainingSec);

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

        /// <summary>
        /// The simulated machine stops a sequence one way, so an abort ends it as a cancel does.
        /// </summary>
        public bool AbortCurrentSequence() => Machine.Cancel();

        public bool GetAutomaticCorrectionRequirement(ref bool required) => Machine.Get("AutomaticCorrectionRequirement", ref required);

        public bool BeginAutomaticCorrection(AutomaticCorrectionOption option) => Machine.Begin(SeqID.AUTOMATIC_CORRECTION);

        public bool GetAutomaticCorrectionRemainingTime(ref uint sec) => Machine.RemainingSec(SeqID.AUTOMATIC_CORRECTION, ref sec);

        public bool GetLastAutomaticCorrectionResult(ref SeqResult result) => Machine.Result(SeqID.AUTOMATIC_CORRECTION, ref result);

        public bool BeginSpindleRunIn() => Machine.Begin(SeqID.SPINDLE_RUN_IN);

        public bool GetSpindleRunInStep(ref uint step, ref uint maxstep) => Machine.Step(SeqID.SPINDLE_RUN_IN, ref step, ref maxstep);

        public bool GetSpindleRunInRemainingTime(ref uint sec) => Machine.RemainingSec(SeqID.SPINDLE_RUN_IN, ref sec);

        public bool GetLastSpindleRunInResult(ref SeqResult result) => Machine.Result(SeqID.SPINDLE_RUN_IN, ref result);

        public bool GetSpindleRunInRequirement(ref bool required) => Machine.Get("SpindleRunInRequirement", ref required);

        public bool BeginMoveToSpindleReplacementPosition() => Machine.Begin(SeqID.MOVE_TO_SPINDLE_REPLACEMENT_POSITION);

        public bool GetLastMoveToSpindleReplacementPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_SPINDLE_REPLACEMENT_POSITION, ref result);

        public bool BeginToolChangeTest(uint stockerList) => Machine.Begin(SeqID.TOOL_CHANGE_TEST);

        public bool GetLastToolChangeTestResult(ref SeqResult result) => Machine.Result(SeqID.TOOL_CHANGE_TEST, ref result);

        public bool BeginOpenCollet() => Machine.Begin(SeqID.OPEN_COLLET);

        public bool GetLastOpenColletResult(ref SeqResult result) => Machine.Result(SeqID.OPEN_COLLET, ref result);

        public bool BeginCloseCollet() => Machine.Begin(SeqID.CLOSE_COLLET);

        public bool GetLastCloseColletResult(ref SeqResult result) => Machine.Result(SeqID.CLOSE_COLLET, ref result);

        public bool BeginMoveToCleaningPosition(CleaningPos pos) => Machine.Begin(SeqID.MOVE_TO_CLEANING_POSITION);

        public bool GetLastMoveToCleaningPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_CLEANING_POSITION, ref result);

        public bool BeginEmergencyToolRelease() => Machine.Begin(SeqID.EMERGENCY_TOOL_RELEASE);

        public bool GetEmergencyToolReleaseStep(ref EmergencyToolReleaseStep step) => Machine.Step(SeqID.EMERGENCY_TOOL_RELEASE, ref step);

        public bool GetLastEmergencyToolReleaseResult(ref SeqResult result) => Machine.Result(SeqID.EMERGENCY_TOOL_RELEASE, ref result);

        public bool BeginMoveToView() => Machine.Begin(SeqID.MOVE_TO_VIEW);

        public bool GetLastMoveToViewResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_VIEW, ref result);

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

        public bool SetStockerToolNumber(uint stockerNumber, uint toolNumber) => Machine.Set("StockerToolNumber" + stockerNumber, toolNumber);

        public bool GetStockerToolNumber(uint stockerNumber, ref uint toolNumber) => Machine.Get("StockerToolNumber" + stockerNumber, ref toolNumber);

        public bool GetStockerToolPriority(out uint[] priority)
        {
            priority = new uint[TOOL_STOCKER_SIZE];
            return Machine.Get("StockerToolPriority", ref priority);
        }

        public bool TurnOnDustCollector(bool bOn) => Machine.Set("DustCollectorState", bOn);

        public bool GetDustCollectorState(ref bool bOn) => Machine.Get("DustCollectorState", ref bOn);

        #endregion

        #region Settings and corrections

        public bool SetNCCodeDecimalPointSetting(NCCalcType type) => Machine.Set("NCCodeDecimalPointSetting", type);

        public bool GetNCCodeDecimalPointSetting(ref NCCalcType type) => Machine.Get("NCCodeDecimalPointSetting", ref type);

        public bool SetMoveOverrideSpeed(uint percent) => Machine.Set("MoveOverrideSpeed", percent);

        public bool GetMoveOverrideSpeed(ref uint percent) => Machine.Get("MoveOverrideSpeed", ref percent);

        public bool SetSpindleOverrideSpeed(uint percent) => Machine.Set("SpindleOverrideSpeed", percent);

        public bool GetSpindleOverrideSpeed(ref uint percent) => Machine.Get("SpindleOverrideSpeed", ref percent);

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

        public bool ClearSpindleUnitWorkTime() => Machine.Set("SpindleUnitWorkTime", 0u);

        public bool GetTotalWorkTime(ref uint workTime) => Machine.Get("TotalWorkTime", ref workTime);

        public bool GetProductSerialNumber(ref string serial) => Machine.Get("ProductSerialNumber", ref serial);

        public bool GetSystemReport(ref string report) => Machine.Get("SystemReport", ref report);

        public bool UpdateSystemReport(string appName, string version) => Machine.Set("SystemReport", appName + " " + version);

        public bool GetErrorLog(uint index, ref DateTime time, ref ushort id, ref ushort param) => Machine.Get("ErrorLog" + index, ref time, ref id, ref param);

        public bool GetErrorLogCount(ref uint count) => Machine.Get("ErrorLogCount", ref count);

        public bool StartBeacon() => Machine.Set("Beacon", true);

        public bool GetSupportFileDirectoryPath(ref string path) => Machine.Folder("Support", ref path);

        #endregion

#if DWX52DC || DWX52DCi
        #region Disc changer and data buffering

        public bool GetFirmwareVersion(TargetCPU target, ref string version) => Machine.Get("FirmwareVersion" + target, ref version);

        public bool GetDataBufferingState(ref bool bBuffering) => Machine.Get("DataBufferingState", ref bBuffering);

        public bool SetEnableDataBuffering(bool bEnable) => Machine.Set("EnableDataBuffering", bEnable ? DataBufferingEnableState.ENABLE_BIT : 0);

        /// <summary>
        /// No bit is set until buffering is enabled.
        /// </summary>
        public bool GetEnableDataBuffering(ref DataBufferingEnableState state)
        {
            state = 0;
            return Machine.Get("EnableDataBuffering", ref state);
        }

        public bool SetEnableDiscChanger(bool bEnable) => Machine.Set("EnableDiscChanger", bEnable);

        public bool GetEnableDiscChanger(ref bool bEnable) => Machine.Get("EnableDiscChanger", ref bEnable);

        /// <summary>
        /// The stocker (from 1) that the adapter in the main clamp came from; 0 while none is clamped.
        /// </summary>
        public bool GetCurrentDiscAdapterStockerNumber(ref uint number) => Machine.Get("CurrentDiscAdapterStockerNumber", ref number);

        /// <summary>
        /// The main clamp's adapter id, then one a stocker; "-" where there is no adapter.
        /// </summary>
        public bool GetDiscAdapterMagazineStatus(out string[] adapterIds)
        {
            adapterIds = Enumerable.Repeat("-", DISC_ADAPTER_STOCK_SIZE + 1).ToArray();
            return Machine.Get("DiscAdapterMagazineStatus", ref adapterIds);
        }

        public bool GetDiscAdapterStockerJobStatus(out DiscJobStatus[] status)
        {
            status = new DiscJobStatus[DISC_ADAPTER_STOCK_SIZE];
            return Machine.Get("DiscAdapterStockerJobStatus", ref status);
        }

        public bool SetDiscAdapterName(string ID, string name) => Machine.Set("DiscAdapterName" + ID, name);

        public bool GetDiscAdapterName(string ID, ref string name) => Machine.Get("DiscAdapterName" + ID, ref name);

        public bool BeginCheckDiscAdapter(string adapterId) => Machine.Begin(SeqID.CHECK_DISC_ADAPTER);

        public bool GetLastCheckDiscAdapterResult(ref SeqResult result) => Machine.Result(SeqID.CHECK_DISC_ADAPTER, ref result);

        /// <summary>
        /// The simulated machine has no cover, button or traverser to wait for: the release starts
        /// at the stocker check, and advancing from there finishes it.
        /// </summary>
        public bool StartEmergencyAdapterRelease() => Machine.Set("EmergencyAdapterReleaseState", EmergencyAdapterReleaseState.STEP1_CHECK_STOCKER);

        public bool AdvanceEmergencyAdapterRelease() => Machine.Set("EmergencyAdapterReleaseState", EmergencyAdapterReleaseState.FINISHED);

        public bool GetEmergencyAdapterReleaseState(ref EmergencyAdapterReleaseState state) => Machine.Get("EmergencyAdapterReleaseState", ref state);

        #endregion
#else
        #region DWX-52D only

        public bool GetFirmwareVersion(ref string version) => Machine.Get("FirmwareVersion", ref version);

        public bool GetSystemSwitch(ref uint sw) => Machine.Get("SystemSwitch", ref sw);

        public bool SetEnableCleaningDiscAdapter(bool enable) => Machine.Set("EnableCleaningDiscAdapter", enable);

        public bool GetEnableCleaningDiscAdapter(ref bool enable) => Machine.Get("EnableCleaningDiscAdapter", ref enable);

        #endregion
#endif
    }
}
