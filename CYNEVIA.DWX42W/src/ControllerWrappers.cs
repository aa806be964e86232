using System;
using NativeControllers;

// What the six models' controller libraries answer alike: the entry point and the calls that
// forward the same way. Each wrapper project compiles this file with its model's symbol defined
// (DWX42W, DWX42Wi, DWX52D, DWX52DC, DWX52DCi, DWX53DC), which picks its namespace, model and
// native controller; the calls of one model family stand in CControllerWrapper.Members.cs (42W,
// 42Wi), CYNEVIA.DWX52D/src/DryModelWrappers.cs (52D, 52DC, 52DCi) and
// CYNEVIA.DWX53DC/src/CControllerWrapper.Members.cs.
#if DWX42W
namespace CYNEVIA.DWX42W
#elif DWX42Wi
namespace CYNEVIA.DWX42Wi
#elif DWX52D
namespace CYNEVIA.DWX52D
#elif DWX52DC
namespace BrivaVo.DWX52DC
#elif DWX52DCi
namespace CYNEVIA.DWX52DCi
#elif DWX53DC
namespace CYNEVIA.DWX53DC
#endif
{
    /// <summary>
    /// Entry point of the model's controller library: lists the attached machines of this model and
    /// opens and closes their controllers. One instance serves the whole process.
    /// </summary>
    public unsafe class CControlAPIWrapper
    {
#if DWX42W
        private const string MODEL_NAME = "DWX-42W";
        private static IDWX42WController* Open(string name) => SimulatedMachine.Open<IDWX42WController>(MODEL_NAME, name);
#elif DWX42Wi
        private const string MODEL_NAME = "DWX-42Wi";
        private static IDWX42WiController* Open(string name) => SimulatedMachine.Open<IDWX42WiController>(MODEL_NAME, name);
#elif DWX52D
        private const string MODEL_NAME = "DWX-52D";
        private static IDWX52DController* Open(string name) => SimulatedMachine.Open<IDWX52DController>(MODEL_NAME, name);
#elif DWX52DC
        private const string MODEL_NAME = "DWX-52DC";
        private static IDWX52DCController* Open(string name) => SimulatedMachine.Open<IDWX52DCController>(MODEL_NAME, name);
#elif DWX52DCi
        private const string MODEL_NAME = "DWX-52DCi";
        private static IDWX52DCiController* Open(string name) => SimulatedMachine.Open<IDWX52DCiController>(MODEL_NAME, name);
#elif DWX53DC
        private const string MODEL_NAME = "DWX-53DC";
        private static IDWX53DCController* Open(string name) => SimulatedMachine.Open<IDWX53DCController>(MODEL_NAME, name);
#endif

        public static CControlAPIWrapper Instance { get; } = new CControlAPIWrapper();

        private CControlAPIWrapper()
        {
        }

#if DWX53DC
        public bool GetProductDirectoryPath(ref string path) => SimulatedMachine.Folder(MODEL_NAME, "Product", ref path);
#else
        public bool GetSupportFileDirectoryPath(ref string path) => SimulatedMachine.Folder(MODEL_NAME, "Support", ref path);
#endif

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

        public bool CancelJob() => Machine.EndJob(JobState.CANCELED);

        /// <summary>
        /// A skip ends the job in progress at once, so no skip is ever left pending.
        /// </summary>
        public bool SkipJob() => Machine.EndJob(JobState.SKIPPED);

        public bool PauseJob() => Machine.Pause(true);

        public bool ResumeJob() => Machine.Pause(false);

        public bool GetProcessingJobCount(ref uint count) => Machine.JobCount(ref count);

        public bool GetCurrentJobIndex(ref int index) => Machine.CurrentJob(ref index);

        public bool DeleteProcessingJob(uint index) => Machine.DeleteJob(index);

        public bool ChangeJobOrder(uint srcIndex, uint dstIndex) => Machine.MoveJob(srcIndex, dstIndex);

        public bool GetJobElapsedTime(ref uint sec) => Machine.JobElapsedSec(ref sec);

        public bool GetTotalJobRemainingTime(ref uint sec) => Machine.JobsRemainingSec(ref sec);

        public bool GetTotalJobEstimatedTime(ref uint sec) => Machine.JobsEstimatedSec(ref sec);

#if !DWX53DC
        public bool OutputFile(string filePath) => Machine.Queue(filePath);

        public bool GetProcessingJobInfo(uint index, ref uint id, ref JobState state, ref string name, ref uint estimatedSec, ref uint remainingSec) => Machine.Job(index, ref id, ref state, ref name, ref estimatedSec, ref remainingSec);

        public bool GetSkipJobState(ref bool isSkipping) => Machine.Get("SkipJobState", ref isSkipping);

        public bool GetJobPreprocessStatus(ref PreprocessStatus status) => Machine.PreprocessStatus(ref status);

        public bool GetJobPreprocessError(ref PreprocessError id, ref uint param, ref string filePath) => Machine.PreprocessError(ref id, ref filePath);
#endif

        #endregion

        #region Sequences

        public bool GetCurrentSequence(ref SeqID id, ref SeqState state) => Machine.Sequence(ref id, ref state);

        public bool CancelCurrentSequence() => Machine.Cancel();

        public bool GetAutomaticCorrectionRequirement(ref bool required) => Machine.Get("AutomaticCorrectionRequirement", ref required);

        public bool BeginAutomaticCorrection(AutomaticCorrectionOption option) => Machine.Begin(SeqID.AUTOMATIC_CORRECTION);

        public bool GetAutomaticCorrectionRemainingTime(ref uint sec) => Machine.RemainingSec(SeqID.AUTOMATIC_CORRECTION, ref sec);

        public bool GetLastAutomaticCorrectionResult(ref SeqResult result) => Machine.Result(SeqID.AUTOMATIC_CORRECTION, ref result);

        public bool GetSpindleRunInStep(ref uint step, ref uint maxstep) => Machine.Step(SeqID.SPINDLE_RUN_IN, ref step, ref maxstep);

        public bool GetSpindleRunInRemainingTime(ref uint sec) => Machine.RemainingSec(SeqID.SPINDLE_RUN_IN, ref sec);

        public bool GetLastSpindleRunInResult(ref SeqResult result) => Machine.Result(SeqID.SPINDLE_RUN_IN, ref result);

        public bool BeginMoveToCleaningPosition(CleaningPos pos) => Machine.Begin(SeqID.MOVE_TO_CLEANING_POSITION);

        public bool GetLastMoveToCleaningPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_CLEANING_POSITION, ref result);

        public bool BeginEmergencyToolRelease() => Machine.Begin(SeqID.EMERGENCY_TOOL_RELEASE);

        public bool GetEmergencyToolReleaseStep(ref EmergencyToolReleaseStep step) => Machine.Step(SeqID.EMERGENCY_TOOL_RELEASE, ref step);

        public bool GetLastEmergencyToolReleaseResult(ref SeqResult result) => Machine.Result(SeqID.EMERGENCY_TOOL_RELEASE, ref result);

        public bool BeginMoveToView() => Machine.Begin(SeqID.MOVE_TO_VIEW);

        public bool GetLastMoveToViewResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_VIEW, ref result);

#if !DWX53DC
        /// <summary>
        /// The simulated machine stops a sequence one way, so an abort ends it as a cancel does.
        /// </summary>
        public bool AbortCurrentSequence() => Machine.Cancel();

        public bool BeginToolChangeTest(uint stockerList) => Machine.Begin(SeqID.TOOL_CHANGE_TEST);

        public bool GetLastToolChangeTestResult(ref SeqResult result) => Machine.Result(SeqID.TOOL_CHANGE_TEST, ref result);
#endif

#if !(DWX42W || DWX42Wi)
        public bool BeginSpindleRunIn() => Machine.Begin(SeqID.SPINDLE_RUN_IN);

        public bool GetSpindleRunInRequirement(ref bool required) => Machine.Get("SpindleRunInRequirement", ref required);

        public bool BeginMoveToSpindleReplacementPosition() => Machine.Begin(SeqID.MOVE_TO_SPINDLE_REPLACEMENT_POSITION);

        public bool GetLastMoveToSpindleReplacementPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_SPINDLE_REPLACEMENT_POSITION, ref result);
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

        public bool GetStockerToolPriority(out uint[] priority)
        {
            priority = new uint[TOOL_STOCKER_SIZE];
            return Machine.Get("StockerToolPriority", ref priority);
        }

#if !DWX53DC
        public bool SetStockerToolNumber(uint stockerNumber, uint toolNumber) => Machine.Set("StockerToolNumber" + stockerNumber, toolNumber);

        /// <summary>
        /// Each stocker holds its own number until another is set.
        /// </summary>
        public bool GetStockerToolNumber(uint stockerNumber, ref uint toolNumber)
        {
            toolNumber = stockerNumber;
            return Machine.Get("StockerToolNumber" + stockerNumber, ref toolNumber);
        }
#endif

        #endregion

        #region Settings and corrections

        public bool SetPortIDString(string ID) => Machine.Set("PortIDString", ID);

        public bool GetPortIDString(ref string ID) => Machine.Get("PortIDString", ref ID);

        public bool SetUserLengthCorrection(int x, int y, int z) => Machine.Set("UserLengthCorrection", x, y, z);

        public bool GetUserLengthCorrection(ref int x, ref int y, ref int z) => Machine.Get("UserLengthCorrection", ref x, ref y, ref z);

        public bool SetUserRotaryBacksideCorrection(int a) => Machine.Set("UserRotaryBacksideCorrection", a);

        public bool GetUserRotaryBacksideCorrection(ref int a) => Machine.Get("UserRotaryBacksideCorrection", ref a);

#if !DWX53DC
        public bool SetNCCodeDecimalPointSetting(NCCalcType type) => Machine.Set("NCCodeDecimalPointSetting", type);

        public bool GetNCCodeDecimalPointSetting(ref NCCalcType type) => Machine.Get("NCCodeDecimalPointSetting", ref type);

        public bool SetUserOriginCorrection(int x, int y, int z) => Machine.Set("UserOriginCorrection", x, y, z);

        public bool GetUserOriginCorrection(ref int x, ref int y, ref int z) => Machine.Get("UserOriginCorrection", ref x, ref y, ref z);
#endif

#if !(DWX42W || DWX42Wi)
        public bool SetMoveOverrideSpeed(uint percent) => Machine.Set("MoveOverrideSpeed", percent);

        public bool GetMoveOverrideSpeed(ref uint percent) => Machine.Get("MoveOverrideSpeed", ref percent);

        public bool SetSpindleOverrideSpeed(uint percent) => Machine.Set("SpindleOverrideSpeed", percent);

        public bool GetSpindleOverrideSpeed(ref uint percent) => Machine.Get("SpindleOverrideSpeed", ref percent);
#endif

        #endregion

        #region Counters, reports and folders

        public bool GetSpindleUnitWorkTime(ref uint workTime) => Machine.Get("SpindleUnitWorkTime", ref workTime);

        public bool GetTotalWorkTime(ref uint workTime) => Machine.Get("TotalWorkTime", ref workTime);

        public bool GetProductSerialNumber(ref string serial) => Machine.Get("ProductSerialNumber", ref serial);

        public bool GetSystemReport(ref string report) => Machine.Get("SystemReport", ref report);

        public bool UpdateSystemReport(string appName, string version) => Machine.UpdateSystemReport(appName, version);

        public bool GetErrorLog(uint index, ref DateTime time, ref ushort id, ref ushort param) => Machine.Get("ErrorLog" + index, ref time, ref id, ref param);

        public bool GetErrorLogCount(ref uint count) => Machine.Get("ErrorLogCount", ref count);

        public bool StartBeacon() => Machine.Set("Beacon", true);

        public bool GetSupportFileDirectoryPath(ref string path) => Machine.Folder("Support", ref path);

#if !DWX52D
        public bool GetFirmwareVersion(TargetCPU target, ref string version) => Machine.Get("FirmwareVersion" + target, ref version);
#endif

#if !(DWX42W || DWX42Wi)
        public bool ClearSpindleUnitWorkTime() => Machine.Set("SpindleUnitWorkTime", 0u);
#endif

        #endregion
    }
}
