/*
 * Declares every operation the program can ask of a machine, grouped as connection, status, jobs,
 * maintenance sequences, tools, settings and counters, with no field or method body of its own, so
 * all state and behaviour live in the subclass. Each call either starts something on the machine
 * or queries it, and answers come back only through out parameters, which a caller should read
 * after checking the Boolean. Each of the six Begin methods has a GetLast...Result query beside it
 * that returns a MaintenanceResult. GetCurrentSequence hands back a MaintenanceId together with
 * its MaintenanceState.
 */
using System;

namespace VPDWX.Models
{
    /// <summary>
    /// A milling machine as the program drives it, one subclass a model (through the dry, disc
    /// changer dry and wet sub-bases). Every call answers through its Boolean return and hands
    /// values back through out parameters; a false return means the machine did not answer.
    /// </summary>
    public abstract class RemoteController
    {
        /// <summary>
        /// Whether the machine is still preprocessing the queued milling files.
        /// </summary>
        public enum PreprocessStatus
        {
            /// <summary>
            /// The members take the values 0, 1 and 2 in declaration order, so
            /// default(PreprocessStatus), and any field of this type that was never assigned, reads
            /// as IDLE.
            /// </summary>
            IDLE,
            BUSY,
            ERROR,
        }

        #region Model

        public abstract bool IsDryModel { get; }
        public abstract bool IsDiscDryModel { get; }
        /// <summary>
        /// Whether several files may be sent ahead to the machine (data buffering).
        /// </summary>
        public abstract bool IsDataBufferingSupportedModel { get; }
        public abstract bool IsDWINDEXSupportedModel { get; }

        #endregion

        #region Connection

        public abstract bool Connect();
        public abstract bool Disconnect();
        public abstract bool GetConnectingState(out ConnectingState state);
        public abstract bool GetConnectingHost(out string name, out bool bSelf, out ConnectionPort port);
        public abstract bool SetNetworkSettings(byte[] ipaddress, byte[] subnetmask, byte[] gateway);
        public abstract bool GetNetworkSettings(out byte[] ipaddress, out byte[] subnetmask, out byte[] gateway);
        public abstract bool GetMacAddress(out byte[] macaddress);

        #endregion

        #region Status

        public abstract bool GetUpdateCount(out uint count);
        public abstract bool GetSimpleStatus(out SimpleStatus status);
        public abstract bool GetOperationStatus(out OperationStatus status);
        public abstract bool GetCurrentStockerNumber(out uint number);
        public abstract bool GetActualSpindleSpeed(out uint rpm);
        public abstract bool GetError(out ushort id, out ushort param, out ErrorType type);

        #endregion

        #region Jobs

        public abstract bool OutputFile(string filePath);
        public abstract bool GetOutputFileError(out OutputFileErrorType errorType, out uint outputFileIndex, out uint errorParam);
        public abstract bool CancelJob();
        public abstract bool PauseJob();
        public abstract bool RecoverPauseJob();
        public abstract bool ResumeJob();
        public abstract bool SkipJob();
        public abstract bool GetSkipJobState(out bool isSkipping);
        public abstract bool GetProcessingJobInfo(uint index, out JobInfo jobInfo);
        public abstract bool GetProcessingJobCount(out uint count);
        /// <summary>
        /// Unlike the uint indexes taken by GetProcessingJobInfo and DeleteProcessingJob, this
        /// index is signed, so a value below zero can come back; casting it to uint without a check
        /// would wrap it to a very large index.
        /// </summary>
        public abstract bool GetCurrentJobIndex(out int index);
        public abstract bool DeleteProcessingJob(uint index);
        public abstract bool ChangeJobOrder(uint srcIndex, uint dstIndex);
        /// <summary>
        /// The elapsed, remaining and estimated times are uint counts, which match the uint
        /// overloads in ExtensionMethods; for example, ToStringSecToHourMinute turns 5400 into
        /// "1:30" and ToStringSecToDayHour turns 90000 into "001d01h".
        /// </summary>
        public abstract bool GetJobElapsedTime(out uint sec);
        public abstract bool GetTotalJobRemainingTime(out uint sec);
        public abstract bool GetTotalJobEstimatedTime(out uint sec);
        public abstract bool GetIsPreprocessCompleted(out bool isCompleted);
        public abstract bool GetJobPreprocessError(out PreprocessError ID, out uint param, out string filePath);

        #endregion

        #region Sequences (corrections, run-in, maintenance)

        public abstract bool GetCurrentSequence(out MaintenanceId ID, out MaintenanceState state);
        public abstract bool CancelCurrentSequence();
        public abstract bool AbortCurrentSequence();
        public abstract bool GetAutomaticCorrectionRequirement(out bool required);
        public abstract bool BeginAutomaticCorrection(AutomaticCorrectionOption clearOffsetList);
        public abstract bool GetAutomaticCorrectionRequireTime(out uint sec);
        public abstract bool GetAutomaticCorrectionRemainingTime(out uint sec);
        public abstract bool GetLastAutomaticCorrectionResult(out MaintenanceResult result);
        /// <summary>
        /// Each spindle run-in call that concerns a single run-in takes a SpindleRunInType, while
        /// GetSpindleRunInStep and GetSpindleRunInRemainingTime take none.
        /// </summary>
        public abstract bool IsEnableSpindleRunInType(SpindleRunInType type);
        public abstract bool BeginSpindleRunIn(SpindleRunInType type);
        public abstract bool GetSpindleRunInStep(out uint step, out uint maxstep);
        public abstract bool GetSpindleRunInRequireTime(SpindleRunInType type, out uint sec);
        public abstract bool GetSpindleRunInRemainingTime(out uint sec);
        public abstract bool GetLastSpindleRunInResult(out MaintenanceResult result);
        public abstract bool GetSpindleRunInRequirement(SpindleRunInType type, out bool required);
        public abstract bool BeginToolChangeTest(uint stockerList);
        public abstract bool GetLastToolChangeTestResult(out MaintenanceResult result);
        public abstract bool IsSupportedCleaningPosition(CleaningPosID posID);
        public abstract bool BeginMoveToCleaningPosition(CleaningPosID posID);
        public abstract bool GetLastMoveToCleaningPositionResult(out MaintenanceResult result);
        public abstract bool BeginEmergencyToolRelease();
        public abstract bool GetEmergencyToolReleaseStep(out EmergencyToolReleaseStep step);
        public abstract bool GetLastEmergencyToolReleaseResult(out MaintenanceResult result);
        public abstract bool BeginMoveToView();
        public abstract bool GetLastMoveToViewResult(out MaintenanceResult result);

        #endregion

        #region Tools and stockers

        public abstract bool SetToolName(uint typeNumber, string name);
        public abstract bool GetToolName(uint typeNumber, out string name);
        /// <summary>
        /// CleaningToolSettingViewModel calls this with lifeTime in seconds, built from its hours
        /// and minutes fields: 1 h and 30 min give 3600 + 1800 = 5400. It passes the tool's current
        /// work times unchanged and updates its cached LifeTime only when this returns true; on
        /// false its settings screen stays open.
        /// </summary>
        public abstract bool SetToolWorkTime(uint typeNumber, int lifeTime, int[] workTime);
        /// <summary>
        /// Returns the same shape that SetToolWorkTime takes, so a caller can read the work times,
        /// change only the life time, and write both back.
        /// </summary>
        public abstract bool GetToolWorkTime(uint typeNumber, out int lifeTime, out int[] workTime);
        /// <summary>
        /// The result is a jagged array, so each inner array can have its own length, and a caller
        /// must index it by the inner array's Length rather than assume a fixed width.
        /// </summary>
        public abstract bool GetOverToolLifeTime(out bool[][] bOver);
        public abstract bool GetNearToolLifeTime(out bool[][] bNear);
        public abstract bool SetInsertedTool(uint stockerNumber, uint typeNumber, uint subIndex);
        public abstract bool GetInsertedTool(uint stockerNumber, out uint typeNumber, out uint subIndex);
        public abstract bool SetStockerLogicalNumber(uint stockerNumber, uint logicalStockerNumber);
        public abstract bool GetStockerLogicalNumber(uint stockerNumber, out uint logicalStockerNumber);
        public abstract bool GetStockerToolPriority(out uint[] priority);

        #endregion

        #region Settings and corrections

        public abstract bool SetNCCodeDecimalPointSetting(NCCalcType type);
        public abstract bool GetNCCodeDecimalPointSetting(out NCCalcType type);
        public abstract bool SetPortIDString(string ID);
        public abstract bool GetPortIDString(out string ID);
        /// <summary>
        /// The three length and three origin components are signed ints, so negative corrections
        /// can be passed and returned; the rotary backside correction takes a single signed value.
        /// </summary>
        public abstract bool SetUserLengthCorrection(int x, int y, int z);
        public abstract bool GetUserLengthCorrection(out int x, out int y, out int z);
        public abstract bool SetUserOriginCorrection(int x, int y, int z);
        public abstract bool GetUserOriginCorrection(out int x, out int y, out int z);
        public abstract bool SetUserRotaryBacksideCorrection(int a);
        public abstract bool GetUserRotaryBacksideCorrection(out int a);

        #endregion

        #region Counters, reports and folders

        public abstract bool GetSpindleUnitWorkTime(out uint workTime);
        public abstract bool GetTotalWorkTime(out uint workTime);
        public abstract bool GetProductSerialNumber(out string serial);
        /// <summary>
        /// TargetCPU picks which processor's firmware version is read, so a machine with several
        /// processors needs one call per target.
        /// </summary>
        public abstract bool GetFirmwareVersion(TargetCPU target, out string version);
        public abstract bool GetSystemReport(out string report);
        public abstract bool UpdateSystemReport(string appName, string version);
        public abstract bool GetErrorLog(uint index, out DateTime time, out ushort id, out ushort param);
        public abstract bool GetErrorLogCount(out uint count);
        public abstract bool StartBeacon();
        public abstract bool GetSupportFileDirectoryPath(out string path);
        public abstract bool GetSystemSwitch(out uint sw);

        #endregion
    }
}
