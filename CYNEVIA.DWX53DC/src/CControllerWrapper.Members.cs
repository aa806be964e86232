/*
 * Forwards the 53DC's calls to the Machine and SimulatedMachine helpers. Plain values go through
 * Get and Set under a text key, so a setter and its getter must use the same key. Sequences go
 * through Begin, Step and Result under one SeqID. Values come back through ref or out parameters,
 * and most methods return the helper's success. Some calls depend on earlier ones: GetAdapterInfo
 * reports ids only after a CHECK_DISC_ADAPTER sequence has succeeded, and GetOutputFileError reads
 * what the last OutputFile stored.
 */
using System;
using System.Linq;
using NativeControllers;

namespace CYNEVIA.DWX53DC
{
    /// <summary>
    /// The 53DC's own calls, each handed to the native controller that pController holds; those
    /// all six models share stand in CYNEVIA.DWX42W/src/ControllerWrappers.cs.
    /// </summary>
    public unsafe partial class CControllerWrapper
    {
        #region Status

        /// <summary>
        /// Fills the caller's status object in place, and its return equals status.Connect.
        /// </summary>
        public bool GetMachineStatus(ref MachineStatus status)
        {
            // Defaults that are still written out when a read fails, so a failed first read
            // reports OperationStatus 0 (OFFLINE).
            var operation = OperationStatus.OFFLINE;
            var pause = PauseStatus.NONE;
            var errorType = ErrorType.NONE;
            // The && chain stops at the first failing read, so Connect turns false and the later
            // fields keep their earlier values; for example, a failed PauseStatus read skips
            // GetError, the tool number and the spindle speed.
            status.Connect = Machine.OperationStatus(ref operation) && Machine.PauseStatus(ref pause)
                && GetError(ref status.ErrorID, ref status.ErrorParam, ref errorType)
                && GetCurrentToolNumber(ref status.ToolNumber) && GetActualSpindleSpeed(ref status.SpindleSpeed);
            // Read whether or not the chain above succeeded.
            status.WorkingJob = Machine.IsMilling;
            status.OperationStatus = (int)operation;
            status.PauseStatus = (int)pause;
            status.ErrorType = (int)errorType;
            return status.Connect;
        }

        /// <summary>
        /// Clears the stored error to a zero ID, a zero parameter and NONE.
        /// </summary>
        public bool ResetMachineCondition() => Machine.Set("Error", (ushort)0, (ushort)0, ErrorType.NONE);

        #endregion

        #region Jobs

        /// <summary>
        /// The machine reads the file as it takes it: a missing or empty one is refused, and
        /// GetOutputFileError tells why, numbered as the program's OutputFileErrorType is.
        /// </summary>
        public bool OutputFile(string filePath)
        {
            // A null refusal means the file is accepted; otherwise its text must name an
            // OutputFileError member.
            string refusal = SimulatedMachine.Refusal(filePath);
            // Stored before queuing, so an accepted file resets the error to 0 and a refused one
            // records its number, e.g. "EMPTY_FILE" gives 4; the other two values are always 0,
            // and a text naming no member makes Enum.Parse throw.
            Machine.Set("OutputFileError", refusal == null ? 0u : (uint)(OutputFileError)Enum.Parse(typeof(OutputFileError), refusal), 0u, 0u);
            // Queue runs only for an accepted file; a queue failure returns false while the stored
            // error stays 0.
            return refusal == null && Machine.Queue(filePath);
        }

        /// <summary>
        /// The order fixes the numbers GetOutputFileError returns (NONE 0 to EMPTY_FILE 4), so
        /// members must not be reordered.
        /// </summary>
        private enum OutputFileError : uint { NONE, NO_FILE_PATH, LONG_FILE_NAME, FILE_NOT_EXIST, EMPTY_FILE }

        public bool GetOutputFileError(ref uint errorType, ref uint outputFileIndex, ref uint errorParam) => Machine.Get("OutputFileError", ref errorType, ref outputFileIndex, ref errorParam);

        /// <summary>
        /// Resumes by passing false to Pause.
        /// </summary>
        public bool RecoverPauseJob() => Machine.Pause(false);

        public bool GetProcessingJobInfo(uint index, ref JobInfo jobInfo)
        {
            // Local for the job's state; JobState is written only when the read succeeds.
            var state = JobState.UNKNOWN;
            if (!Machine.Job(index, ref jobInfo.JobID, ref state, ref jobInfo.JobName, ref jobInfo.EstimatedSec, ref jobInfo.RemainingSec))
                return false;
            jobInfo.JobState = (int)state;
            return true;
        }

        public bool GetJobPreprocessStatus(ref bool isBusy) => Machine.PreprocessStatus(ref isBusy);

        #endregion

        #region Sequences

        public bool GetAutomaticCorrectionNecessaryTime(ref uint sec) => Machine.RequiredSec(ref sec);

        public bool GetSimpleAutomaticCorrectionRequirement(ref bool required) => Machine.Get("SimpleAutomaticCorrectionRequirement", ref required);

        /// <summary>
        /// Starts the sequence whose outcome the next method reads under the same SeqID.
        /// </summary>
        public bool BeginSimpleAutomaticCorrection(SimpleAutomaticCorrectionOption option) => Machine.Begin(SeqID.SIMPLE_AUTOMATIC_CORRECTION);

        public bool GetLastSimpleAutomaticCorrectionResult(ref SeqResult result) => Machine.Result(SeqID.SIMPLE_AUTOMATIC_CORRECTION, ref result);

        public bool GetSpindleRunInRequireTime(ref uint sec) => Machine.RequiredSec(ref sec);

        public bool BeginMoveToPackingPosition() => Machine.Begin(SeqID.MOVE_TO_PACKING_POSITION);

        public bool GetLastMoveToPackingPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_PACKING_POSITION, ref result);

        public bool GetEmergencyToolReleaseRequirement(ref bool required) => Machine.Get("EmergencyToolReleaseRequirement", ref required);

        /// <summary>
        /// Begin, step and result all use FORCE_TOOL_RELEASE, so the step and result calls read
        /// this sequence.
        /// </summary>
        public bool BeginForceToolRelease() => Machine.Begin(SeqID.FORCE_TOOL_RELEASE);

        public bool GetForceToolReleaseStep(ref ForceToolReleaseStep step) => Machine.Step(SeqID.FORCE_TOOL_RELEASE, ref step);

        public bool GetLastForceToolReleaseResult(ref SeqResult result) => Machine.Result(SeqID.FORCE_TOOL_RELEASE, ref result);

        public bool BeginColletMaintenance() => Machine.Begin(SeqID.COLLET_MAINTENANCE);

        public bool GetColletMaintenanceStep(ref ColletMaintenanceStep step) => Machine.Step(SeqID.COLLET_MAINTENANCE, ref step);

        /// <summary>
        /// Only sets the Retightening flag; it neither starts nor checks the collet sequence.
        /// </summary>
        public bool AdvanceToRetighteningInColletMaintenance() => Machine.Set("Retightening", true);

        public bool GetLastColletMaintenanceResult(ref SeqResult result) => Machine.Result(SeqID.COLLET_MAINTENANCE, ref result);

        public bool GetChangerAgingLRequirement(ref bool required) => Machine.Get("ChangerAgingLRequirement", ref required);

        public bool BeginChangerAgingL() => Machine.Begin(SeqID.CHANGER_AGING_L);

        public bool GetLastChangerAgingLResult(ref SeqResult result) => Machine.Result(SeqID.CHANGER_AGING_L, ref result);

        public bool BeginCheckDiscAdapter(string adapterId) => Machine.Begin(SeqID.CHECK_DISC_ADAPTER);

        public bool GetLastCheckDiscAdapterResult(ref SeqResult result) => Machine.Result(SeqID.CHECK_DISC_ADAPTER, ref result);

        #endregion

        #region Disc changer

        /// <summary>
        /// The simulated changer holds adapter 1 in its first stocker, 2 in its second and so on,
        /// and none in its main clamp: their ids are NONE (0) until a check of the adapters has
        /// read them.
        /// </summary>
        public bool GetAdapterInfo(ref AdapterInfo adapterInfo)
        {
            // True only once the last CHECK_DISC_ADAPTER sequence has succeeded.
            bool read = Machine.Succeeded(SeqID.CHECK_DISC_ADAPTER);
            // Replaces the caller's object. With a stocker size of 3, this gives ids {1, 2, 3}
            // after a successful check and {0, 0, 0} before; MainClampId stays 0, the index is -1,
            // and the method returns true either way.
            adapterInfo = new AdapterInfo { MainClampHomeStockerIndex = -1, AdapterIds = Enumerable.Range(1, DISC_ADAPTER_STOCKER_SIZE).Select(id => (byte)(read ? id : 0)).ToArray() };
            return true;
        }

        public bool GetMagazineJobStatus(out AdapterMagazineJobStatus[] status)
        {
            // The out array is assigned before the read, so the caller always gets an array even
            // when Get fails.
            status = new AdapterMagazineJobStatus[DISC_ADAPTER_STOCKER_SIZE];
            return Machine.Get("MagazineJobStatus", ref status);
        }

        public bool GetEmergencyAdapterReleaseRequirement(ref bool required) => Machine.Get("EmergencyAdapterReleaseRequirement", ref required);

        /// <summary>
        /// While the release is required, the machine walks it on its own and waits at
        /// WAIT_FOR_CONFIRM until the program confirms its end.
        /// </summary>
        public bool GetEmergencyAdapterReleaseState(ref EmergencyAdapterReleaseState state) => Machine.Release(SimulatedMachine.AdapterRelease, ref state, EmergencyAdapterReleaseState.WAIT_FOR_CONFIRM);

        /// <summary>
        /// Moves the release on from the same WAIT_FOR_CONFIRM state that
        /// GetEmergencyAdapterReleaseState stops at.
        /// </summary>
        public bool ConfirmEmergencyAdapterReleaseEnd() => Machine.Proceed(SimulatedMachine.AdapterRelease, EmergencyAdapterReleaseState.WAIT_FOR_CONFIRM);

        /// <summary>
        /// Same key as GetCleaningAdapterMode, so the byte written here is what that call reads.
        /// </summary>
        public bool SetCleaningAdapterMode(byte mode) => Machine.Set("CleaningAdapterMode", mode);

        public bool GetCleaningAdapterMode(ref byte mode) => Machine.Get("CleaningAdapterMode", ref mode);

        public bool TurnOnStatusLight(bool bOn) => Machine.Set("StatusLight", bOn);

        /// <summary>
        /// Shares the DustCollectorOn key with GetDustCollectorOn.
        /// </summary>
        public bool TurnOnDustCollector(bool bOn) => Machine.Set("DustCollectorOn", bOn);

        public bool GetDustCollectorOn(ref bool bOn) => Machine.Get("DustCollectorOn", ref bOn);

        #endregion

        #region Tools and stockers

        /// <summary>
        /// Each stocker has its own key, e.g. stocker 3 uses "StockerLogicalNumber3".
        /// </summary>
        public bool SetStockerLogicalNumber(uint stockerNumber, uint logicalStockerNumber) => Machine.Set("StockerLogicalNumber" + stockerNumber, logicalStockerNumber);

        /// <summary>
        /// Each stocker holds its own number until another is set.
        /// </summary>
        public bool GetStockerLogicalNumber(uint stockerNumber, ref uint logicalStockerNumber)
        {
            // Preset before the read, with the same per-stocker key as the setter.
            logicalStockerNumber = stockerNumber;
            return Machine.Get("StockerLogicalNumber" + stockerNumber, ref logicalStockerNumber);
        }

        /// <summary>
        /// Enable and disable write one flag under the ToolWorkTimeCountUp key.
        /// </summary>
        public bool DisableToolWorkTimeCountUp() => Machine.Set("ToolWorkTimeCountUp", false);

        public bool EnableToolWorkTimeCountUp() => Machine.Set("ToolWorkTimeCountUp", true);

        #endregion

        #region Settings and corrections

        /// <summary>
        /// Set and Get pass the six axes in the same x, y, z, a, b, c order under one key; swapping
        /// the order in either call mixes up the axes.
        /// </summary>
        public bool SetUserOriginCorrection(int x, int y, int z, int a, int b, int c) => Machine.Set("UserOriginCorrection", x, y, z, a, b, c);

        public bool GetUserOriginCorrection(ref int x, ref int y, ref int z, ref int a, ref int b, ref int c) => Machine.Get("UserOriginCorrection", ref x, ref y, ref z, ref a, ref b, ref c);

        /// <summary>
        /// Three values under their own key, separate from the origin corrections.
        /// </summary>
        public bool SetLengthAdjustment(int x, int y, int z) => Machine.Set("LengthAdjustment", x, y, z);

        public bool GetLengthAdjustment(ref int x, ref int y, ref int z) => Machine.Get("LengthAdjustment", ref x, ref y, ref z);

        public bool SetOriginAdjustment(int x, int y, int z, int a, int b, int c) => Machine.Set("OriginAdjustment", x, y, z, a, b, c);

        public bool GetOriginAdjustment(ref int x, ref int y, ref int z, ref int a, ref int b, ref int c) => Machine.Get("OriginAdjustment", ref x, ref y, ref z, ref a, ref b, ref c);

        public bool DisableITC() => Machine.Set("ITC", false);

        public bool EnableITC() => Machine.Set("ITC", true);

        public bool GetSimpleCorrectionBaseTemperature(out int temperature)
        {
            // An out parameter must be assigned before it can be passed by ref, and 0 remains if
            // the read leaves it untouched.
            temperature = 0;
            return Machine.Get("SimpleCorrectionBaseTemperature", ref temperature);
        }

        public bool GetCurrentTemperature(out int temperature)
        {
            // Zeroed for the same reason as the base temperature above.
            temperature = 0;
            return Machine.Get("CurrentTemperature", ref temperature);
        }

        #endregion

        #region Counters, reports and folders

        /// <summary>
        /// Returns the folder the helper keeps under the name Dms.
        /// </summary>
        public bool GetDmsDirectoryPath(ref string path) => Machine.Folder("Dms", ref path);

        #endregion
    }
}
