/*
 * Adapts a CControllerWrapper device controller to the DiscChangerDryModelRemoteController
 * interface the rest of the program calls. Most members follow one pattern: give each out value a
 * neutral default, pass it by ref to the matching wrapper call, then convert any wrapper enum to
 * the program's own enum through one of the read-only lookup tables. A failed wrapper call returns
 * false and leaves the neutral default in place. Some members answer from fixed values without
 * touching the wrapper: connection and network queries, RecoverPauseJob, GetSystemSwitch and the
 * required-time estimates. The only state is the wrapper reference and the immutable tables, so no
 * call order is enforced here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using BrivaVo.DWX52DC;

namespace VPDWX.Models
{
	/// <summary>
	/// Stateless translator: it keeps no cached readings, so every getter asks the wrapper again
	/// and gets the device's current answer.
	/// </summary>
	public class DWX52DCController : DiscChangerDryModelRemoteController
    {
        #region フィールド

        /// <summary>
        /// Internal, so other code in the same assembly can reach the wrapper directly. Nearly
        /// every member dereferences it without a null check, so it must be non-null. Only the
        /// first two calls in GetAdapterInfo use the null-conditional operator.
        /// </summary>
        internal CControllerWrapper _controller;

        /// <summary>
        /// One entry per wrapper SimpleStatus member, mapped name for name. GetSimpleStatus reads
        /// it with FirstOrDefault, so a wrapper value added later and not listed here comes out as
        /// SimpleStatus's zero value rather than an exception.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SimpleStatus, SimpleStatus> _dicSimpleStatus = new ReadOnlyDictionary<CControllerWrapper.SimpleStatus, SimpleStatus>(new Dictionary<CControllerWrapper.SimpleStatus, SimpleStatus>() {
            { CControllerWrapper.SimpleStatus.OFFLINE, SimpleStatus.OFFLINE },
            { CControllerWrapper.SimpleStatus.READY, SimpleStatus.READY },
            { CControllerWrapper.SimpleStatus.BUSY, SimpleStatus.BUSY },
            { CControllerWrapper.SimpleStatus.PAUSE, SimpleStatus.PAUSE },
            { CControllerWrapper.SimpleStatus.FINISH, SimpleStatus.FINISH },
            { CControllerWrapper.SimpleStatus.ERROR, SimpleStatus.ERROR },
            { CControllerWrapper.SimpleStatus.COVEROPEN, SimpleStatus.COVEROPEN },
        });

        /// <summary>
        /// Wrapper-to-program operation states, read only by GetOperationStatus. MAINTENANCE and
        /// CANCELING appear here but have no counterpart in the simple-status table.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.OperationStatus, OperationStatus> _dicOperationStatus = new ReadOnlyDictionary<CControllerWrapper.OperationStatus, OperationStatus>(new Dictionary<CControllerWrapper.OperationStatus, OperationStatus>() {
            { CControllerWrapper.OperationStatus.OFFLINE, OperationStatus.OFFLINE },
            { CControllerWrapper.OperationStatus.INITIAL, OperationStatus.INITIAL },
            { CControllerWrapper.OperationStatus.READY, OperationStatus.READY },
            { CControllerWrapper.OperationStatus.ERROR, OperationStatus.ERROR },
            { CControllerWrapper.OperationStatus.MILLING, OperationStatus.MILLING },
            { CControllerWrapper.OperationStatus.PAUSE, OperationStatus.PAUSE },
            { CControllerWrapper.OperationStatus.CANCELING, OperationStatus.CANCELING },
            { CControllerWrapper.OperationStatus.FINISH, OperationStatus.FINISH },
            { CControllerWrapper.OperationStatus.MAINTENANCE, OperationStatus.MAINTENANCE },
        });

        /// <summary>
        /// Error severities, used by GetError after a successful wrapper call. A failed call
        /// reports NONE without consulting this table.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.ErrorType, ErrorType> _dicErrorType = new ReadOnlyDictionary<CControllerWrapper.ErrorType, ErrorType>(new Dictionary<CControllerWrapper.ErrorType, ErrorType>() {
            { CControllerWrapper.ErrorType.NONE, ErrorType.NONE },
            { CControllerWrapper.ErrorType.RESUMABLE, ErrorType.RESUMABLE },
            { CControllerWrapper.ErrorType.RECOVERABLE, ErrorType.RECOVERABLE },
            { CControllerWrapper.ErrorType.FATAL, ErrorType.FATAL },
        });


        /// <summary>
        /// Job life-cycle states for entries in the processing queue, used to fill JobInfo.JobState
        /// in GetProcessingJobInfo.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.JobState, JobState> _dicJobState = new ReadOnlyDictionary<CControllerWrapper.JobState, JobState>(new Dictionary<CControllerWrapper.JobState, JobState>()
        {
            { CControllerWrapper.JobState.INITIAL, JobState.INITIAL },
            { CControllerWrapper.JobState.PREPROCESSING, JobState.PREPROCESSING },
            { CControllerWrapper.JobState.PREPROCESSED, JobState.PREPROCESSED },
            { CControllerWrapper.JobState.OUTPUTTING, JobState.OUTPUTTING },
            { CControllerWrapper.JobState.OUTPUTTED, JobState.OUTPUTTED },
            { CControllerWrapper.JobState.MILLING, JobState.MILLING },
            { CControllerWrapper.JobState.COMPLETE, JobState.COMPLETE },
            { CControllerWrapper.JobState.SKIPPED, JobState.SKIPPED },
            { CControllerWrapper.JobState.CANCELED, JobState.CANCELED },
            { CControllerWrapper.JobState.UNKNOWN, JobState.UNKNOWN },

        });

        /// <summary>
        /// The program-side type is written with the RemoteController qualifier, as it is in
        /// GetIsPreprocessCompleted and GetJobPreprocessStatus. Only three states exist, and
        /// GetIsPreprocessCompleted treats every state except BUSY as finished.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.PreprocessStatus, RemoteController.PreprocessStatus> _dicPreprocessStatus = new ReadOnlyDictionary<CControllerWrapper.PreprocessStatus, RemoteController.PreprocessStatus>(new Dictionary<CControllerWrapper.PreprocessStatus, RemoteController.PreprocessStatus>()
        {
            { CControllerWrapper.PreprocessStatus.IDLE, RemoteController.PreprocessStatus.IDLE },
            { CControllerWrapper.PreprocessStatus.BUSY, RemoteController.PreprocessStatus.BUSY },
            { CControllerWrapper.PreprocessStatus.ERROR, RemoteController.PreprocessStatus.ERROR },
        });

        /// <summary>
        /// Preprocess error IDs, mapped one to one. Only the ID is translated; the accompanying
        /// param and filePath pass through unchanged in GetJobPreprocessError.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.PreprocessError, PreprocessError> _dicPreprocessError = new ReadOnlyDictionary<CControllerWrapper.PreprocessError, PreprocessError>(new Dictionary<CControllerWrapper.PreprocessError, PreprocessError>()
        {
            { CControllerWrapper.PreprocessError.NONE, PreprocessError.NONE },
            { CControllerWrapper.PreprocessError.UNKNOWN, PreprocessError.UNKNOWN },
            { CControllerWrapper.PreprocessError.FILE_OPEN, PreprocessError.FILE_OPEN },
            { CControllerWrapper.PreprocessError.OUTPUT_FILE, PreprocessError.OUTPUT_FILE },
            { CControllerWrapper.PreprocessError.CONNECTION, PreprocessError.CONNECTION },
            { CControllerWrapper.PreprocessError.MACHINE_ERROR, PreprocessError.MACHINE_ERROR },
            { CControllerWrapper.PreprocessError.ADAPTER_NOT_FOUND, PreprocessError.ADAPTER_NOT_FOUND },
            { CControllerWrapper.PreprocessError.COVER_OPEN, PreprocessError.COVER_OPEN }
        });

        /// <summary>
        /// Maps the wrapper's sequence IDs to MaintenanceId for GetCurrentSequence. Each
        /// maintenance operation that has a Begin method in this class has an entry here.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqID, MaintenanceId> _dicSeqID = new ReadOnlyDictionary<CControllerWrapper.SeqID, MaintenanceId>(
            new Dictionary<CControllerWrapper.SeqID, MaintenanceId>()
        {
            { CControllerWrapper.SeqID.NONE, MaintenanceId.NONE },
            { CControllerWrapper.SeqID.AUTOMATIC_CORRECTION, MaintenanceId.AUTOMATIC_CORRECTION },
            { CControllerWrapper.SeqID.SPINDLE_RUN_IN, MaintenanceId.SPINDLE_RUN_IN },
            { CControllerWrapper.SeqID.MOVE_TO_SPINDLE_REPLACEMENT_POSITION, MaintenanceId.MOVE_TO_SPINDLE_REPLACEMENT_POSITION },
            { CControllerWrapper.SeqID.TOOL_CHANGE_TEST, MaintenanceId.TOOL_CHANGE_TEST },
            { CControllerWrapper.SeqID.OPEN_COLLET, MaintenanceId.OPEN_COLLET },
            { CControllerWrapper.SeqID.CLOSE_COLLET, MaintenanceId.CLOSE_COLLET },
            { CControllerWrapper.SeqID.MOVE_TO_CLEANING_POSITION, MaintenanceId.MOVE_TO_CLEANING_POSITION },
            { CControllerWrapper.SeqID.EMERGENCY_TOOL_RELEASE, MaintenanceId.EMERGENCY_TOOL_RELEASE },
            { CControllerWrapper.SeqID.MOVE_TO_VIEW, MaintenanceId.MOVE_TO_VIEW },
            { CControllerWrapper.SeqID.CHECK_DISC_ADAPTER, MaintenanceId.CHECK_DISC_ADAPTER },
        });

        /// <summary>
        /// Sequence progress states that GetCurrentSequence pairs with the ID from the table above.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqState, MaintenanceState> _dicSeqState = new ReadOnlyDictionary<CControllerWrapper.SeqState, MaintenanceState>(new Dictionary<CControllerWrapper.SeqState, MaintenanceState>()
        {
            { CControllerWrapper.SeqState.NOT_STARTED, MaintenanceState.NOT_STARTED },
            { CControllerWrapper.SeqState.RUNNING, MaintenanceState.RUNNING },
            { CControllerWrapper.SeqState.CANCELING, MaintenanceState.CANCELING },
            { CControllerWrapper.SeqState.ABORTING, MaintenanceState.ABORTING },
            { CControllerWrapper.SeqState.COMPLETED, MaintenanceState.COMPLETED },
        });

        /// <summary>
        /// Unlike most tables, this one maps program values to wrapper values, because callers pass
        /// a program CleaningPosID in. Its key set also serves as the list of supported positions
        /// in IsSupportedCleaningPosition, so adding an entry both enables the check and supplies
        /// the value the wrapper receives.
        /// </summary>
        private readonly ReadOnlyDictionary<CleaningPosID, CControllerWrapper.CleaningPos> _dicCleaningPosID = new ReadOnlyDictionary<CleaningPosID, CControllerWrapper.CleaningPos>(new Dictionary<CleaningPosID, CControllerWrapper.CleaningPos>()
        {
            { CleaningPosID.ROTATY_FRONT, CControllerWrapper.CleaningPos.ROTATY_FRONT },
            { CleaningPosID.ROTATY_REAR, CControllerWrapper.CleaningPos.ROTATY_REAR },
            { CleaningPosID.ROTATY_REVERSE, CControllerWrapper.CleaningPos.ROTATY_REVERSE },
            { CleaningPosID.SPINDLE, CControllerWrapper.CleaningPos.SPINDLE },
            { CleaningPosID.BARCODE_SENSOR, CControllerWrapper.CleaningPos.BARCODE_SENSOR },
        });

        /// <summary>
        /// Steps of the emergency tool release, read by GetEmergencyToolReleaseStep.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep> _dicEmerToolReleaseStep = new ReadOnlyDictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep>(new Dictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep>()
        {
            { CControllerWrapper.EmergencyToolReleaseStep.NOT_EXECUTING, EmergencyToolReleaseStep.NOT_EXECUTING },
            { CControllerWrapper.EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE, EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE },
            { CControllerWrapper.EmergencyToolReleaseStep.MOVING, EmergencyToolReleaseStep.MOVING },
            { CControllerWrapper.EmergencyToolReleaseStep.WAIT_FOR_COVER_OPEN, EmergencyToolReleaseStep.WAIT_FOR_COVER_OPEN },
        });

        /// <summary>
        /// Used only when reading the setting back. The write path in SetNCCodeDecimalPointSetting
        /// uses a switch instead, so a new member has to be added in both places.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.NCCalcType, NCCalcType> _dicNCCalcType = new ReadOnlyDictionary<CControllerWrapper.NCCalcType, NCCalcType>(new Dictionary<CControllerWrapper.NCCalcType, NCCalcType>()
        {
            { CControllerWrapper.NCCalcType.NONE, NCCalcType.NONE },
            { CControllerWrapper.NCCalcType.ALL, NCCalcType.ALL },
            { CControllerWrapper.NCCalcType.F, NCCalcType.F },
            { CControllerWrapper.NCCalcType.IJKRXYZA, NCCalcType.IJKRXYZA },
        });

        /// <summary>
        /// Program-to-wrapper direction, used by GetFirmwareVersion to choose which CPU to query.
        /// </summary>
        private readonly ReadOnlyDictionary<TargetCPU, CControllerWrapper.TargetCPU> _dicTargetCPU = new ReadOnlyDictionary<TargetCPU, CControllerWrapper.TargetCPU>(new Dictionary<TargetCPU, CControllerWrapper.TargetCPU>() {
            {TargetCPU.MAIN, CControllerWrapper.TargetCPU.MAIN },
            {TargetCPU.CHANGER, CControllerWrapper.TargetCPU.CHANGER },
        });

        /// <summary>
        /// Per-slot job status of the disc adapter magazine. GetDiscAdapterStockerJobStatus applies
        /// it element by element.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.DiscJobStatus, AdapterMagazineJobStatus> _dicDiscJobStatus = new ReadOnlyDictionary<CControllerWrapper.DiscJobStatus, AdapterMagazineJobStatus>(new Dictionary<CControllerWrapper.DiscJobStatus, AdapterMagazineJobStatus>() {
            { CControllerWrapper.DiscJobStatus.NO_USE, AdapterMagazineJobStatus.NO_USE },
            { CControllerWrapper.DiscJobStatus.USE_YET, AdapterMagazineJobStatus.USE_YET },
            { CControllerWrapper.DiscJobStatus.COMPLETED, AdapterMagazineJobStatus.COMPLETED },
            { CControllerWrapper.DiscJobStatus.MILLING, AdapterMagazineJobStatus.MILLING },
        });

        /// <summary>
        /// States of the emergency adapter release. The wrapper state is passed through to the
        /// caller without any sequencing logic here.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.EmergencyAdapterReleaseState, EmergencyAdapterReleaseState> _dicEmerAdptReleaseState = new ReadOnlyDictionary<CControllerWrapper.EmergencyAdapterReleaseState, EmergencyAdapterReleaseState>(new Dictionary<CControllerWrapper.EmergencyAdapterReleaseState, EmergencyAdapterReleaseState>()
        {
            { CControllerWrapper.EmergencyAdapterReleaseState.NONE, EmergencyAdapterReleaseState.NONE },
            { CControllerWrapper.EmergencyAdapterReleaseState.REQUIRED, EmergencyAdapterReleaseState.REQUIRED },
            { CControllerWrapper.EmergencyAdapterReleaseState.STEP1_WAIT_FOR_MAGAZINE_COVER_OPEN, EmergencyAdapterReleaseState.STEP1_WAIT_FOR_MAGAZINE_COVER_OPEN },
            { CControllerWrapper.EmergencyAdapterReleaseState.STEP1_CHECK_STOCKER, EmergencyAdapterReleaseState.STEP1_CHECK_STOCKER },
            { CControllerWrapper.EmergencyAdapterReleaseState.STEP2_WAIT_FOR_FRONT_COVER_OPEN, EmergencyAdapterReleaseState.STEP2_WAIT_FOR_FRONT_COVER_OPEN },
            { CControllerWrapper.EmergencyAdapterReleaseState.STEP2_WAIT_FOR_COVER_CLOSE, EmergencyAdapterReleaseState.STEP2_WAIT_FOR_COVER_CLOSE },
            { CControllerWrapper.EmergencyAdapterReleaseState.TRAVERSER_MOVING, EmergencyAdapterReleaseState.TRAVERSER_MOVING },
            { CControllerWrapper.EmergencyAdapterReleaseState.STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN, EmergencyAdapterReleaseState.STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN },
            { CControllerWrapper.EmergencyAdapterReleaseState.STEP3_WAIT_FOR_COVER_CLOSE, EmergencyAdapterReleaseState.STEP3_WAIT_FOR_COVER_CLOSE },
            { CControllerWrapper.EmergencyAdapterReleaseState.STEP3_WAIT_FOR_BUTTON, EmergencyAdapterReleaseState.STEP3_WAIT_FOR_BUTTON },
            { CControllerWrapper.EmergencyAdapterReleaseState.FINISHED, EmergencyAdapterReleaseState.FINISHED }
        });

        /// <summary>
        /// Shared by ConvertSequenceResult, so every GetLast*Result method converts its outcome
        /// through this one table.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqResult, MaintenanceResult> _dicSeqResult = new ReadOnlyDictionary<CControllerWrapper.SeqResult, MaintenanceResult>(new Dictionary<CControllerWrapper.SeqResult, MaintenanceResult>()
        {
            { CControllerWrapper.SeqResult.NOT_COMPLETED, MaintenanceResult.NOT_COMPLETED },
            { CControllerWrapper.SeqResult.SUCCESS, MaintenanceResult.SUCCESS },
            { CControllerWrapper.SeqResult.UNKNOWN, MaintenanceResult.UNKNOWN },
            { CControllerWrapper.SeqResult.CANCELED, MaintenanceResult.CANCELED },
            { CControllerWrapper.SeqResult.ABORTED, MaintenanceResult.ABORTED },
            { CControllerWrapper.SeqResult.DISCONNECTED, MaintenanceResult.DISCONNECTED },
            { CControllerWrapper.SeqResult.FATAL_ERROR, MaintenanceResult.FATAL_ERROR },
            { CControllerWrapper.SeqResult.SYSTEM_ERROR, MaintenanceResult.SYSTEM_ERROR },
            { CControllerWrapper.SeqResult.COVER_OPEN, MaintenanceResult.COVER_OPEN },
            { CControllerWrapper.SeqResult.DISC_ADAPTER_NOT_FOUND, MaintenanceResult.DISC_ADAPTER_NOT_FOUND },
            { CControllerWrapper.SeqResult.CORRECTION_JIG_NOT_FOUND, MaintenanceResult.CORRECTION_JIG_NOT_FOUND },
            { CControllerWrapper.SeqResult.INVALID_VALUE, MaintenanceResult.INVALID_VALUE },
            { CControllerWrapper.SeqResult.DETECTION_PIN_UNDETECTED, MaintenanceResult.DETECTION_PIN_UNDETECTED },
            { CControllerWrapper.SeqResult.DETECTION_PIN_ERROR, MaintenanceResult.DETECTION_PIN_ERROR },
            { CControllerWrapper.SeqResult.SCAN_HIT_FIRST, MaintenanceResult.SCAN_HIT_FIRST },
            { CControllerWrapper.SeqResult.SCAN_RELEASE_FAILURE, MaintenanceResult.SCAN_RELEASE_FAILURE },
            { CControllerWrapper.SeqResult.SCAN_HIT_FAILURE, MaintenanceResult.SCAN_HIT_FAILURE },
            { CControllerWrapper.SeqResult.BUTTON_PRESSED, MaintenanceResult.BUTTON_PRESSED },
            { CControllerWrapper.SeqResult.USB_COMM_FAILURE, MaintenanceResult.USB_COMM_FAILURE },
            { CControllerWrapper.SeqResult.FIRMWARE_VERSION_MISMATCH, MaintenanceResult.FIRMWARE_VERSION_MISMATCH },
            { CControllerWrapper.SeqResult.HOLDING_TOOL, MaintenanceResult.HOLDING_TOOL }
        });

        #endregion //フィールド

        #region プロパティ
        /// <summary>
        /// Fixed capability flags for this model. They are constants, not device queries, so they
        /// hold even when the device cannot be reached.
        /// </summary>
        public override bool IsDataBufferingSupportedModel => true;
        public override bool IsDiscDryModel => true;
        public override bool IsDWINDEXSupportedModel => true;
        #endregion //プロパティ

        /// <summary>
        /// Keeps the given wrapper reference as is; no connection is opened and no argument check
        /// is made.
        /// </summary>
        public DWX52DCController(CControllerWrapper controller)
		{
            _controller = controller;
		}

        #region RemoteControllerメソッド
        /// <summary>
        /// Returns false without calling the wrapper. Connect and Disconnect perform no action in
        /// this class.
        /// </summary>
        public override bool Connect()
		{
            return false;
        }

		public override bool Disconnect()
		{
            return false;
        }

        /// <summary>
        /// Reports NONE and false without querying the device. GetConnectingHost and the network
        /// methods below follow the same shape.
        /// </summary>
        public override bool GetConnectingState(out ConnectingState state)
        {
            state = ConnectingState.NONE;
            return false;
        }

        /// <summary>
        /// All three out values are set before returning, because C# requires every out parameter
        /// to be assigned even on a fixed failure path.
        /// </summary>
        public override bool GetConnectingHost(out string name, out bool bSelf, out ConnectionPort port)
        {
            name = string.Empty;
            bSelf = false;
            port = ConnectionPort.NONE;
            return false;
        }

        /// <summary>
        /// Ignores all three arrays and reports failure.
        /// </summary>
        public override bool SetNetworkSettings(byte[] ipaddress, byte[] subnetmask, byte[] gateway)
        {
            return false;
        }

        /// <summary>
        /// Hands back fresh 4-byte zeroed arrays so callers that index the result before checking
        /// the return value do not hit a null reference.
        /// </summary>
        public override bool GetNetworkSettings(out byte[] ipaddress, out byte[] subnetmask, out byte[] gateway)
        {
            ipaddress = new byte[4];
            subnetmask = new byte[4];
            gateway = new byte[4];
            return false;
        }

        /// <summary>
        /// Fresh 6-byte zeroed array, returned with false.
        /// </summary>
        public override bool GetMacAddress(out byte[] macaddress)
        {
            macaddress = new byte[6];
            return false;
        }

        /// <summary>
        /// The out value is set to 0 first because a ref argument must be definitely assigned; if
        /// the wrapper fails without writing, the caller sees 0.
        /// </summary>
        public override bool GetUpdateCount(out uint count)
        {
            count = 0;
            return _controller.GetUpdateCount(ref count);
        }

        /// <summary>
        /// Returns OFFLINE with false when the wrapper call fails, so callers can show a
        /// disconnected state without a separate check.
        /// </summary>
        public override bool GetSimpleStatus(out SimpleStatus status)
        {
            var tmp = CControllerWrapper.SimpleStatus.OFFLINE;
            // tmp is seeded with OFFLINE only to satisfy ref passing; the wrapper's value replaces
            // it on success.
            if (!_controller.GetSimpleStatus(ref tmp))
            {
                status = SimpleStatus.OFFLINE;
                return false;
            }

            // FirstOrDefault scans the pairs in order instead of hashing. Since each key appears
            // once, the result equals an indexer lookup, except that an unlisted wrapper value
            // yields SimpleStatus's zero value instead of throwing KeyNotFoundException. The other
            // Get methods that use FirstOrDefault behave the same way.
            status = _dicSimpleStatus.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        /// <summary>
        /// Same failure contract as GetSimpleStatus: OFFLINE and false when the wrapper call fails.
        /// </summary>
        public override bool GetOperationStatus(out OperationStatus status)
        {
            var tmp = CControllerWrapper.OperationStatus.OFFLINE;
            if (!_controller.GetOperationStatus(ref tmp))
            {
                status = OperationStatus.OFFLINE;
                return false;
            }

            status = _dicOperationStatus.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        /// <summary>
        /// The program's "stocker number" is served by the wrapper's GetCurrentToolNumber.
        /// </summary>
        public override bool GetCurrentStockerNumber(out uint number)
        {
            number = 0;
            return _controller.GetCurrentToolNumber(ref number);
        }

        /// <summary>
        /// Raw passthrough; rpm stays 0 if the call fails.
        /// </summary>
        public override bool GetActualSpindleSpeed(out uint rpm)
        {
            rpm = 0;
            return _controller.GetActualSpindleSpeed(ref rpm);
        }

        /// <summary>
        /// id and param are copied straight from the wrapper; only the error type is translated. On
        /// failure the type is forced to NONE, while id and param keep whatever the wrapper left in
        /// them (0 unless it wrote first).
        /// </summary>
        public override bool GetError(out ushort id, out ushort param, out ErrorType type)
        {
            var tmpType = CControllerWrapper.ErrorType.NONE;
            id = 0;
            param = 0;
            if (!_controller.GetError(ref id, ref param, ref tmpType))
            {
                type = ErrorType.NONE;
                return false;
            }

            type = _dicErrorType.FirstOrDefault(x => x.Key == tmpType).Value;
            return true;
        }

        /// <summary>
        /// Not an override: an extra public member beyond the base interface, so callers must hold
        /// this concrete type to use it.
        /// </summary>
        public bool GetDataBufferingState(out bool bBuffering)
        {
            bBuffering = false;
            return _controller.GetDataBufferingState(ref bBuffering);
        }

        /// <summary>
        /// Forwards the path unchanged; no existence or format check happens here.
        /// </summary>
        public override bool OutputFile(string filePath)
        {
            return _controller.OutputFile(filePath);
        }

        /// <summary>
        /// Answers without contacting the wrapper, with every out value zeroed or NONE and false as
        /// the result.
        /// </summary>
        public override bool GetOutputFileError(out OutputFileErrorType errorType, out uint outputFileIndex, out uint errorParam)
        {
            //	対象機種以外はエラーを返す.
            errorType = OutputFileErrorType.NONE;
            outputFileIndex = 0;
            errorParam = 0;
            return false;
        }

        /// <summary>
        /// CancelJob, PauseJob, ResumeJob and SkipJob each return the wrapper's own success flag.
        /// </summary>
        public override bool CancelJob()
        {
            return _controller.CancelJob();
        }

        public override bool PauseJob()
        {
            return _controller.PauseJob();
        }

        /// <summary>
        /// Returns false without calling the wrapper.
        /// </summary>
        public override bool RecoverPauseJob()
        {
            return false;
        }

        public override bool ResumeJob()
        {
            return _controller.ResumeJob();
        }

        public override bool SkipJob()
        {
            return _controller.SkipJob();
        }

        /// <summary>
        /// isSkipping defaults to false so a failed query reads as not skipping.
        /// </summary>
        public override bool GetSkipJobState(out bool isSkipping)
        {
            isSkipping = false;
            return _controller.GetSkipJobState(ref isSkipping);
        }

        /// <summary>
        /// Collects five values from one wrapper call into a JobInfo. The index is passed to the
        /// wrapper without any range check here.
        /// </summary>
        public override bool GetProcessingJobInfo(uint index, out JobInfo jobInfo)
        {
            var jobName = string.Empty;
            uint jobID = 0;
            var tmpState = CControllerWrapper.JobState.INITIAL;
            uint estimatedSec = 0;
            uint remainingSec = 0;
            // Allocated before the call so the out parameter is assigned even on failure. In that
            // case the caller gets an empty JobInfo with none of the fields below filled in.
            jobInfo = new JobInfo();
            // jobName, jobID and the times start at empty or 0 and are overwritten by the wrapper
            // on success.
            if (!_controller.GetProcessingJobInfo(index, ref jobID, ref tmpState, ref jobName, ref estimatedSec, ref remainingSec))
                return false;
            jobInfo.JobID = jobID;
            // The only translated field; the job ID, name and both times are copied as is.
            jobInfo.JobState = _dicJobState.FirstOrDefault(x => x.Key == tmpState).Value;
            jobInfo.JobName = jobName;
            jobInfo.RemainingSec = remainingSec;
            jobInfo.EstimatedSec = estimatedSec;
            return true;
        }

        /// <summary>
        /// Pair with GetProcessingJobInfo: valid indexes presumably run 0 to count-1, but that
        /// range is enforced only by the wrapper.
        /// </summary>
        public override bool GetProcessingJobCount(out uint count)
        {
            count = 0;
            return _controller.GetProcessingJobCount(ref count);
        }

        /// <summary>
        /// Signed int, unlike the other counters, so the wrapper can report a negative index; the
        /// value is passed through untranslated.
        /// </summary>
        public override bool GetCurrentJobIndex(out int index)
        {
            index = 0;
            return _controller.GetCurrentJobIndex(ref index);
        }

        /// <summary>
        /// DeleteProcessingJob and ChangeJobOrder forward the queue indexes unchanged; range
        /// checks, if any, happen in the wrapper.
        /// </summary>
        public override bool DeleteProcessingJob(uint index)
        {
            return _controller.DeleteProcessingJob(index);
        }

        public override bool ChangeJobOrder(uint srcIndex, uint dstIndex)
        {
            return _controller.ChangeJobOrder(srcIndex, dstIndex);
        }

        /// <summary>
        /// All three timing getters report seconds and fall back to 0 when the wrapper call fails.
        /// </summary>
        public override bool GetJobElapsedTime(out uint sec)
        {
            sec = 0;
            return _controller.GetJobElapsedTime(ref sec);
        }

        public override bool GetTotalJobRemainingTime(out uint sec)
        {
            sec = 0;
            return _controller.GetTotalJobRemainingTime(ref sec);
        }

        public override bool GetTotalJobEstimatedTime(out uint sec)
        {
            sec = 0;
            return _controller.GetTotalJobEstimatedTime(ref sec);
        }

        /// <summary>
        /// Built on the private GetJobPreprocessStatus instead of a dedicated wrapper call, so a
        /// failed status read also reports not completed along with false.
        /// </summary>
        public override bool GetIsPreprocessCompleted(out bool isCompleted)
        {
            PreprocessStatus preprocessStatus;
            if(!this.GetJobPreprocessStatus(out preprocessStatus))
            {
                isCompleted = false;
                return false;
            }

            // Completed means only "not busy". Example: IDLE gives true, ERROR also gives true,
            // BUSY gives false; callers must check GetJobPreprocessError to tell success from
            // failure.
            isCompleted = preprocessStatus != RemoteController.PreprocessStatus.BUSY;
            return true;
        }

        /// <summary>
        /// Private helper; status falls back to IDLE on failure, but GetIsPreprocessCompleted
        /// ignores that value because it sees the false return first.
        /// </summary>
        private bool GetJobPreprocessStatus(out PreprocessStatus status)
        {
            var preprocessStatus = CControllerWrapper.PreprocessStatus.IDLE;
            if (!_controller.GetJobPreprocessStatus(ref preprocessStatus))
            {
                status = RemoteController.PreprocessStatus.IDLE;
                return false;
            }
            // Unlisted wrapper values map to the program enum's zero value, which
            // GetIsPreprocessCompleted then counts as completed unless that value is BUSY.
            status = _dicPreprocessStatus.FirstOrDefault(keyValuePair => keyValuePair.Key == preprocessStatus).Value;
            return true;
        }

        /// <summary>
        /// param and filePath come straight from the wrapper; only the error ID goes through the
        /// table.
        /// </summary>
        public override bool GetJobPreprocessError(out PreprocessError ID, out uint param, out string filePath)
        {
            var tmpID = CControllerWrapper.PreprocessError.NONE;
            param = 0;
            filePath = string.Empty;
            if (!_controller.GetJobPreprocessError(ref tmpID, ref param, ref filePath))
            {
                ID = PreprocessError.NONE;
                return false;
            }

            ID = _dicPreprocessError.FirstOrDefault(x => x.Key == tmpID).Value;
            return true;
        }

        /// <summary>
        /// Reads the active maintenance sequence and its state in one wrapper call, so the two
        /// values describe the same moment.
        /// </summary>
        public override bool GetCurrentSequence(out MaintenanceId ID, out MaintenanceState state)
        {
            var tmpID = CControllerWrapper.SeqID.NONE;
            var tmpState = CControllerWrapper.SeqState.NOT_STARTED;
            if (!_controller.GetCurrentSequence(ref tmpID, ref tmpState))
            {
                ID = MaintenanceId.NONE;
                state = MaintenanceState.NOT_STARTED;
                return false;
            }

            // Both values are translated independently; on failure both fall back to NONE and
            // NOT_STARTED.
            ID = _dicSeqID.FirstOrDefault(x => x.Key == tmpID).Value;
            state = _dicSeqState.FirstOrDefault(x => x.Key == tmpState).Value;
            return true;
        }

        /// <summary>
        /// CancelCurrentSequence and AbortCurrentSequence are separate wrapper calls; the CANCELING
        /// and ABORTING sequence states correspond to them by name.
        /// </summary>
        public override bool CancelCurrentSequence()
        {
            return _controller.CancelCurrentSequence();
        }

        public override bool AbortCurrentSequence()
        {
            return _controller.AbortCurrentSequence();
        }

        /// <summary>
        /// required defaults to false so a failed query reads as not required.
        /// </summary>
        public override bool GetAutomaticCorrectionRequirement(out bool required)
        {
            required = false; ;
            return _controller.GetAutomaticCorrectionRequirement(ref required);
        }

        /// <summary>
        /// The parameter is a flags value despite its name. Each known bit is copied to the
        /// wrapper's flag type on its own, so bits other than these two are dropped.
        /// </summary>
        public override bool BeginAutomaticCorrection(AutomaticCorrectionOption clearOffsetList)
        {
            CControllerWrapper.AutomaticCorrectionOption tmpOpt = CControllerWrapper.AutomaticCorrectionOption.NONE;
            // Example: CLEAR_FIRST | DETAIL_PROCESS_LOG sets both wrapper bits; NONE leaves tmpOpt
            // at NONE and the correction starts with no options.
            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.CLEAR_FIRST))
                tmpOpt |= CControllerWrapper.AutomaticCorrectionOption.CLEAR_FIRST;
            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.DETAIL_PROCESS_LOG))
                tmpOpt |= CControllerWrapper.AutomaticCorrectionOption.DETAIL_PROCESS_LOG;

            // Returns the wrapper's result for starting the sequence; the outcome is read later
            // through GetLastAutomaticCorrectionResult.
            return _controller.BeginAutomaticCorrection(tmpOpt);
        }

        /// <summary>
        /// A constant with no device call: 25 * 60 = 1500 seconds, and always true. The live
        /// countdown comes from GetAutomaticCorrectionRemainingTime.
        /// </summary>
        public override bool GetAutomaticCorrectionRequireTime(out uint sec)
        {
            //最大値を返却
            sec = 25 * 60;
            return true;
        }

        public override bool GetAutomaticCorrectionRemainingTime(out uint sec)
        {
            sec = 0;
            return _controller.GetAutomaticCorrectionRemainingTime(ref sec);
        }

        /// <summary>
        /// On a failed read the result is NOT_COMPLETED with false; otherwise the value goes
        /// through ConvertSequenceResult like every other GetLast*Result method.
        /// </summary>
        public override bool GetLastAutomaticCorrectionResult(out MaintenanceResult result)
        {
            var tmpRst = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastAutomaticCorrectionResult(ref tmpRst))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmpRst);
            return true;
        }

        /// <summary>
        /// NORMAL is the only run-in type accepted here; BeginSpindleRunIn,
        /// GetSpindleRunInRequireTime and GetSpindleRunInRequirement apply the same check.
        /// </summary>
        public override bool IsEnableSpindleRunInType(SpindleRunInType type)
        {
            if (type != SpindleRunInType.NORMAL)
                return false;
                
            return true;
        }

        /// <summary>
        /// Any other type is rejected before the wrapper is called, because the wrapper's
        /// BeginSpindleRunIn takes no type argument.
        /// </summary>
        public override bool BeginSpindleRunIn(SpindleRunInType type)
        {
            if (type != SpindleRunInType.NORMAL)
                return false;

            return _controller.BeginSpindleRunIn();
        }

        /// <summary>
        /// Progress as a step and a maximum step, both 0 if the call fails. Example: step 2 of
        /// maxstep 5 means the second of five stages.
        /// </summary>
        public override bool GetSpindleRunInStep(out uint step, out uint maxstep)
        {
            step = 0;
            maxstep = 0;
            return _controller.GetSpindleRunInStep(ref step, ref maxstep);
        }

        /// <summary>
        /// For NORMAL this returns a constant 60 * 60 = 3600 seconds without a device call; any
        /// other type returns 0 and false.
        /// </summary>
        public override bool GetSpindleRunInRequireTime(SpindleRunInType type, out uint sec)
        {
            if (type != SpindleRunInType.NORMAL)
            {
                sec = 0;
                return false;
            }
            //最大値を返却
            sec = 60 * 60;
            return true;
        }

        public override bool GetSpindleRunInRemainingTime(out uint sec)
        {
            sec = 0;
            return _controller.GetSpindleRunInRemainingTime(ref sec);
        }

        /// <summary>
        /// Same failure and conversion contract as the other GetLast*Result methods.
        /// </summary>
        public override bool GetLastSpindleRunInResult(out MaintenanceResult result)
        {
            var tmpRst = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastSpindleRunInResult(ref tmpRst))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmpRst);
            return true;
        }

        /// <summary>
        /// bRequired is assigned before the type check so the out parameter is set on the
        /// early-return path too.
        /// </summary>
        public override bool GetSpindleRunInRequirement(SpindleRunInType type, out bool bRequired)
        {
            bRequired = false;

            // An unsupported type returns false with bRequired false, and no wrapper call is made.
            if (type != SpindleRunInType.NORMAL)
                return false;

            return _controller.GetSpindleRunInRequirement(ref bRequired);
        }

        /// <summary>
        /// Starts the move; the result is read later through the paired getter below.
        /// </summary>
        public override bool BeginMoveToSpindleReplacementPosition()
        {
            return _controller.BeginMoveToSpindleReplacementPosition();
        }

        public override bool GetLastMoveToSpindleReplacementPositionResult(out MaintenanceResult result)
        {
            var tmpRst = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastMoveToSpindleReplacementPositionResult(ref tmpRst))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }
            result = ConvertSequenceResult(tmpRst);
            return true;
        }

        /// <summary>
        /// The stocker list is a single uint passed to the wrapper unchanged; how it encodes the
        /// stockers is up to the wrapper.
        /// </summary>
        public override bool BeginToolChangeTest(uint stockerList)
        {
            return _controller.BeginToolChangeTest(stockerList);
        }

        public override bool GetLastToolChangeTestResult(out MaintenanceResult result)
        {
            var tmpRst = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastToolChangeTestResult(ref tmpRst))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }
            result = ConvertSequenceResult(tmpRst);
            return true;
        }

        public override bool BeginOpenCollet()
        {
            return _controller.BeginOpenCollet();
        }

        public override bool GetLastOpenColletResult(out MaintenanceResult result)
        {
            var tmpRst = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastOpenColletResult(ref tmpRst))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }
            result = ConvertSequenceResult(tmpRst);
            return true;
        }

        public override bool BeginCloseCollet()
        {
            return _controller.BeginCloseCollet();
        }

        public override bool GetLastCloseColletResult(out MaintenanceResult result)
        {
            var tmpRst = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastCloseColletResult(ref tmpRst))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }
            result = ConvertSequenceResult(tmpRst);
            return true;
        }

        /// <summary>
        /// Checks membership in the cleaning-position table only; the device is not asked.
        /// </summary>
        public override bool IsSupportedCleaningPosition(CleaningPosID posID)
        {
            return _dicCleaningPosID.ContainsKey(posID);
        }

        /// <summary>
        /// Translates the program position to the wrapper's type before starting the move.
        /// </summary>
        public override bool BeginMoveToCleaningPosition(CleaningPosID posID)
        {
            // A position missing from the table becomes the wrapper enum's zero value, and that
            // value is sent to the device.
            return _controller.BeginMoveToCleaningPosition(_dicCleaningPosID.FirstOrDefault(x => x.Key == posID).Value);
        }

        public override bool GetLastMoveToCleaningPositionResult(out MaintenanceResult result)
        {
            var tmpRst = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastMoveToCleaningPositionResult(ref tmpRst))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }
            result = ConvertSequenceResult(tmpRst);
            return true;
        }

        /// <summary>
        /// Starts the emergency tool release; progress is polled through
        /// GetEmergencyToolReleaseStep and the outcome through GetLastEmergencyToolReleaseResult.
        /// </summary>
        public override bool BeginEmergencyToolRelease()
        {
            return _controller.BeginEmergencyToolRelease();
        }

        /// <summary>
        /// Reports NOT_EXECUTING with false when the wrapper call fails.
        /// </summary>
        public override bool GetEmergencyToolReleaseStep(out EmergencyToolReleaseStep step)
        {
            var tmpStep = CControllerWrapper.EmergencyToolReleaseStep.NOT_EXECUTING;
            if (!_controller.GetEmergencyToolReleaseStep(ref tmpStep))
            {
                step = EmergencyToolReleaseStep.NOT_EXECUTING;
                return false;
            }
            step = _dicEmerToolReleaseStep.FirstOrDefault(x => x.Key == tmpStep).Value;
            return true;
        }

        public override bool GetLastEmergencyToolReleaseResult(out MaintenanceResult result)
        {
            var tmpRst = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastEmergencyToolReleaseResult(ref tmpRst))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }
            result = ConvertSequenceResult(tmpRst);
            return true;
        }

        /// <summary>
        /// Starts the move-to-view sequence; its result comes from GetLastMoveToViewResult.
        /// </summary>
        public override bool BeginMoveToView()
        {
            return _controller.BeginMoveToView();
        }

        public override bool GetLastMoveToViewResult(out MaintenanceResult result)
        {
            var tmpRst = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastMoveToViewResult(ref tmpRst))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }
            result = ConvertSequenceResult(tmpRst);
            return true;
        }

        /// <summary>
        /// Passes the requested on/off state through; GetDustCollectorState reads it back,
        /// defaulting to off on failure.
        /// </summary>
        public override bool TurnOnDustCollector(bool bOn)
        {
            return _controller.TurnOnDustCollector(bOn);
        }

        public override bool GetDustCollectorState(out bool bOn)
        {
            bOn = false;
            return _controller.GetDustCollectorState(ref bOn);
        }

        /// <summary>
        /// Tool names are keyed by type number; the name is passed through without validation.
        /// </summary>
        public override bool SetToolName(uint typeNumber, string name)
        {
            return _controller.SetToolName(typeNumber, name);
        }

        public override bool GetToolName(uint typeNumber, out string name)
        {
            name = string.Empty;
            return _controller.GetToolName(typeNumber, ref name);
        }

        public override bool SetToolWorkTime(uint typeNumber, int lifeTime, int[] workTime)
        {
            return _controller.SetToolWorkTime(typeNumber, lifeTime, workTime);
        }

        /// <summary>
        /// The wrapper fills both out values itself, so no defaults are set here; what they hold
        /// after a failed call is up to the wrapper.
        /// </summary>
        public override bool GetToolWorkTime(uint typeNumber, out int lifeTime, out int[] workTime)
        {
            return _controller.GetToolWorkTime(typeNumber, out lifeTime, out workTime);
        }

        /// <summary>
        /// Jagged bool arrays come straight from the wrapper; their shape is whatever the wrapper
        /// produces.
        /// </summary>
        public override bool GetOverToolLifeTime(out bool[][] bOver)
        {
            return _controller.GetOverToolLifeTime(out bOver);
        }

        public override bool GetNearToolLifeTime(out bool[][] bNear)
        {
            return _controller.GetNearToolLifeTime(out bNear);
        }

        /// <summary>
        /// Records which tool type and sub-index sit in a physical stocker; GetInsertedTool reads
        /// them back, 0 and 0 on failure.
        /// </summary>
        public override bool SetInsertedTool(uint stockerNumber, uint typeNumber, uint subIndex)
        {
            return _controller.SetInsertedTool(stockerNumber, typeNumber, subIndex);
        }

        public override bool GetInsertedTool(uint stockerNumber, out uint typeNumber, out uint subIndex)
        {
            typeNumber = 0;
            subIndex = 0;
            return _controller.GetInsertedTool(stockerNumber, ref typeNumber, ref subIndex);
        }

        /// <summary>
        /// The program's "logical number" is stored through the wrapper's SetStockerToolNumber, and
        /// read back through GetStockerToolNumber below.
        /// </summary>
        public override bool SetStockerLogicalNumber(uint stockerNumber, uint logicalStockerNumber)
        {
            return _controller.SetStockerToolNumber(stockerNumber, logicalStockerNumber);
        }

        /// <summary>
        /// logicalStockerNumber is 0 if the wrapper call fails.
        /// </summary>
        public override bool GetStockerLogicalNumber(uint stockerNumber, out uint logicalStockerNumber)
        {
            logicalStockerNumber = 0;
            return _controller.GetStockerToolNumber(stockerNumber, ref logicalStockerNumber);
        }

        public override bool GetStockerToolPriority(out uint[] priority)
        {
            return _controller.GetStockerToolPriority(out priority);
        }

        /// <summary>
        /// Maps with a switch instead of a table, so an unlisted program value throws instead of
        /// being silently replaced by a zero value.
        /// </summary>
        public override bool SetNCCodeDecimalPointSetting(NCCalcType type)
        {
            CControllerWrapper.NCCalcType tmpType;
            // The four cases cover each program value the getter can return on success.
            switch (type)
            {
                case NCCalcType.NONE:
                    tmpType = CControllerWrapper.NCCalcType.NONE;
                    break;

                case NCCalcType.ALL:
                    tmpType = CControllerWrapper.NCCalcType.ALL;
                    break;

                case NCCalcType.F:
                    tmpType = CControllerWrapper.NCCalcType.F;
                    break;

                case NCCalcType.IJKRXYZA:
                    tmpType = CControllerWrapper.NCCalcType.IJKRXYZA;
                    break;

                // Any other value, including UNDEFINED from a failed GetNCCodeDecimalPointSetting,
                // throws a plain Exception before the wrapper is called.
                default:
                    throw new Exception();
            }
            return _controller.SetNCCodeDecimalPointSetting(tmpType);
        }

        /// <summary>
        /// On failure the type is UNDEFINED, a value this setter rejects, so a failed read cannot
        /// be written back unchanged.
        /// </summary>
        public override bool GetNCCodeDecimalPointSetting(out NCCalcType type)
        {
            var tmpType = CControllerWrapper.NCCalcType.NONE;
            // tmpType starts at NONE only to satisfy ref passing.
            if (!_controller.GetNCCodeDecimalPointSetting(ref tmpType))
            {
                type = NCCalcType.UNDEFINED;
                return false;
            }

            // A wrapper value not in the table maps to NCCalcType's zero value.
            type = _dicNCCalcType.FirstOrDefault(x => x.Key == tmpType).Value;
            if (type == null)
                type = NCCalcType.NONE;

            return true;
        }

        /// <summary>
        /// Override percentages go to the wrapper unchanged; any range check happens there. Both
        /// getters return 0 on failure.
        /// </summary>
        public override bool SetMoveOverrideSpeed(uint percent)
        {
            return _controller.SetMoveOverrideSpeed(percent);
        }

        public override bool GetMoveOverrideSpeed(out uint percent)
        {
            percent = 0;
            return _controller.GetMoveOverrideSpeed(ref percent);
        }

        public override bool SetSpindleOverrideSpeed(uint percent)
        {
            return _controller.SetSpindleOverrideSpeed(percent);
        }

        public override bool GetSpindleOverrideSpeed(out uint percent)
        {
            percent = 0;
            return _controller.GetSpindleOverrideSpeed(ref percent);
        }

        /// <summary>
        /// The port ID string is passed through as given; the getter returns an empty string when
        /// the read fails.
        /// </summary>
        public override bool SetPortIDString(string ID)
        {
            return _controller.SetPortIDString(ID);
        }

        public override bool GetPortIDString(out string ID)
        {
            ID = string.Empty;
            return _controller.GetPortIDString(ref ID);
        }

        /// <summary>
        /// Not an override: like GetDataBufferingState, it is reachable only through this concrete
        /// type.
        /// </summary>
        public bool SetEnableDataBuffering(bool bEnable)
        {
            return _controller.SetEnableDataBuffering(bEnable);
        }

        /// <summary>
        /// Converts the wrapper's bit flags to the program's flags. state starts at NONE, so a
        /// failed wrapper call returns false with no bits set.
        /// </summary>
        public bool GetEnableDataBuffering(out DataBufferingEnableState state)
        {
            state = DataBufferingEnableState.NONE;
            // Seeded with -1, meaning every bit is set, only to give the ref argument a value.
            var bEnable = (CControllerWrapper.DataBufferingEnableState)(-1);
            if (!_controller.GetEnableDataBuffering(ref bEnable))
                return false;

            // Each bit is copied on its own and any other wrapper bits are dropped. Example:
            // wrapper ENABLE_BIT alone gives state ENABLE_BIT with ERROR_BIT clear.
            if (bEnable.HasFlag(CControllerWrapper.DataBufferingEnableState.ENABLE_BIT))
                state |= DataBufferingEnableState.ENABLE_BIT;
            else
                state &= ~DataBufferingEnableState.ENABLE_BIT;
            if (bEnable.HasFlag(CControllerWrapper.DataBufferingEnableState.ERROR_BIT))
                state |= DataBufferingEnableState.ERROR_BIT;
            else
                state &= ~DataBufferingEnableState.ERROR_BIT;
            return true;
        }

        /// <summary>
        /// Correction values are signed ints passed to the wrapper as given; the getters return 0,
        /// 0, 0 when the read fails.
        /// </summary>
        public override bool SetUserLengthCorrection(int x, int y, int z)
        {
            return _controller.SetUserLengthCorrection(x, y, z);
        }

        public override bool GetUserLengthCorrection(out int x, out int y, out int z)
        {
            x = 0;
            y = 0;
            z = 0;
            return _controller.GetUserLengthCorrection(ref x, ref y, ref z);
        }

        public override bool SetUserOriginCorrection(int x, int y, int z)
        {
            return _controller.SetUserOriginCorrection(x, y, z);
        }

        public override bool GetUserOriginCorrection(out int x, out int y, out int z)
        {
            x = 0;
            y = 0;
            z = 0;
            return _controller.GetUserOriginCorrection(ref x, ref y, ref z);
        }

        /// <summary>
        /// A single signed value for the rotary back side, with the same passthrough rules as the
        /// x, y, z corrections.
        /// </summary>
        public override bool SetUserRotaryBacksideCorrection(int a)
        {
            return _controller.SetUserRotaryBacksideCorrection(a);
        }

        public override bool GetUserRotaryBacksideCorrection(out int a)
        {
            a = 0;
            return _controller.GetUserRotaryBacksideCorrection(ref a);
        }

        /// <summary>
        /// Work-time counters are read raw; ClearSpindleUnitWorkTime resets only the spindle unit
        /// counter, and GetTotalWorkTime is a separate read.
        /// </summary>
        public override bool GetSpindleUnitWorkTime(out uint workTime)
        {
            workTime = 0;
            return _controller.GetSpindleUnitWorkTime(ref workTime);
        }

        public override bool ClearSpindleUnitWorkTime()
        {
            return _controller.ClearSpindleUnitWorkTime();
        }

        public override bool GetTotalWorkTime(out uint workTime)
        {
            workTime = 0;
            return _controller.GetTotalWorkTime(ref workTime);
        }

        /// <summary>
        /// Serial number string from the wrapper; empty if the read fails.
        /// </summary>
        public override bool GetProductSerialNumber(out string serial)
        {
            serial = string.Empty;
            return _controller.GetProductSerialNumber(ref serial);
        }

        /// <summary>
        /// Chooses the CPU through the target table before asking for its version string.
        /// </summary>
        public override bool GetFirmwareVersion(TargetCPU target, out string version)
        {
            version = string.Empty;
            // A target missing from the table becomes the wrapper's zero value, so that CPU's
            // version would be returned instead.
            return _controller.GetFirmwareVersion(_dicTargetCPU.FirstOrDefault( x => x.Key == target).Value, ref version);
        }

        public override bool GetSystemReport(out string report)
        {
            report = string.Empty;
            return _controller.GetSystemReport(ref report);
        }

        public override bool UpdateSystemReport(string appName, string version)
        {
            return _controller.UpdateSystemReport(appName, version);
        }

        /// <summary>
        /// Reads one error-log entry by index; GetErrorLogCount gives the number of entries.
        /// </summary>
        public override bool GetErrorLog(uint index, out DateTime time, out ushort id, out ushort param)
        {
            // DateTime is a struct, so new DateTime() gives its default value; it stays that way
            // if the wrapper fails.
            time = new DateTime();
            id = 0;
            param = 0;
            return _controller.GetErrorLog(index, ref time, ref id, ref param);
        }

        public override bool GetErrorLogCount(out uint count)
        {
            count = 0;
            return _controller.GetErrorLogCount(ref count);
        }

        /// <summary>
        /// Forwards to the wrapper and returns its success flag.
        /// </summary>
        public override bool StartBeacon()
        {
            return _controller.StartBeacon();
        }

        public override bool GetSupportFileDirectoryPath(out string path)
        {
            path = string.Empty;
            return _controller.GetSupportFileDirectoryPath(ref path);
        }

        /// <summary>
        /// Reports 0 and true without asking the device.
        /// </summary>
        public override bool GetSystemSwitch(out uint sw)
        {
            sw = 0;
            return true;
        }

        /// <summary>
        /// Assembles one AdapterInfo from three wrapper reads: home position, magazine adapter IDs
        /// and per-slot job status. Any failed read returns false and leaves the partly filled
        /// object behind.
        /// </summary>
        public override bool GetAdapterInfo(out AdapterInfo adapterInfo)
        {
            // The 6 is passed to the AdapterInfo constructor; the loop below runs over
            // AdapterIds.Count.
            adapterInfo = new AdapterInfo(6);

            //自動負荷取り付けマガジンの現在のホームポジション位置 (1 - 6)
            uint homePosition = 0;
            // The null-conditional call and ?? false turn a null wrapper into a plain false return
            // instead of an exception.
            if (!(_controller?.GetCurrentDiscAdapterStockerNumber(ref homePosition) ?? false))
                return false;
            // Converts the 1-based home position to a 0-based slot. Example: home 3 gives index 2;
            // a reported 0 gives -1, which no loop index matches.
            adapterInfo.MainClampHomeStockerIndex = (int)homePosition - 1;   //厳密にインデックスと同義ではない
            

            // Filled by the out parameter below.
            string[] sAdapterIds = null;
            // Element 0 is read as the main clamp's adapter ID; elements 1 onward line up with the
            // magazine slots.
            if (!(_controller?.GetDiscAdapterMagazineStatus(out sAdapterIds) ?? false))
                return false;
            // Reads element 0 without a length check, so the wrapper must return at least one
            // entry when it succeeds.
            adapterInfo.MainClampId = sAdapterIds[0];

            // Filled through this class's own method, so the statuses are already converted to the
            // program enum.
            AdapterMagazineJobStatus[] adapterMagazineJobStatuses;
            if (!GetDiscAdapterStockerJobStatus(out adapterMagazineJobStatuses))
                return false;

            //各アダプタキャリアの負荷数が基準値以下ならtrue
            adapterInfo.NumberOfAdaptersMoreThanPermitted = !sAdapterIds.Any(adapterId => adapterId == "-");

            // Beforehand, NumberOfAdaptersMoreThanPermitted becomes true only when no entry equals
            // "-". The loop reads sAdapterIds[i + 1], so the wrapper array needs at least
            // AdapterIds.Count + 1 entries, and the status array at least Count.
            for (int i = 0; i < adapterInfo.AdapterIds.Count; i++)
            {
                // The home slot shows the main clamp's ID instead of its own entry. Example: with
                // home index 2, slot 2 gets sAdapterIds[0], while slot 0 gets sAdapterIds[1] and
                // slot 3 gets sAdapterIds[4].
                if (adapterInfo.MainClampHomeStockerIndex == i) //現在のホームポジションのマガジン位置になにもない場合への対策
                    adapterInfo.AdapterIds[i] = sAdapterIds[0];
                else
                    adapterInfo.AdapterIds[i] = sAdapterIds[i + 1];

                // Job status is copied by slot index with no shift, unlike the IDs above.
                adapterInfo.JobStatus[i] = adapterMagazineJobStatuses[i];
            }

            return true;
        }

        public override bool SetDiscAdapterName(string ID, string name)
        {
            return _controller.SetDiscAdapterName(ID, name);
        }

        public override bool GetDiscAdapterName(string ID, out string name)
        {
            name = string.Empty;
            return _controller.GetDiscAdapterName(ID, ref name);
        }

        /// <summary>
        /// Passes string.Empty as the wrapper's only argument; this method takes no adapter ID from
        /// the caller.
        /// </summary>
        public override bool BeginCheckDiscAdapter()
        {
            return _controller.BeginCheckDiscAdapter(string.Empty);
        }

        public override bool GetLastCheckDiscAdapterResult(out MaintenanceResult result)
        {
            var tmpRst = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastCheckDiscAdapterResult(ref tmpRst))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmpRst);
            return true;
        }

        /// <summary>
        /// Enables or disables the disc changer; GetEnableDiscChanger reads it back as false if the
        /// read fails.
        /// </summary>
        public override bool SetEnableDiscChanger(bool bEnable)
        {
            return _controller.SetEnableDiscChanger(bEnable);
        }

        public override bool GetEnableDiscChanger(out bool bEnable)
        {
            bEnable = false;
            return _controller.GetEnableDiscChanger(ref bEnable);
        }

        /// <summary>
        /// Returns six converted slot statuses. status is allocated before the call, so a failed
        /// read still hands back six zero-valued entries.
        /// </summary>
        public override bool GetDiscAdapterStockerJobStatus(out AdapterMagazineJobStatus[] status)
        {
            // Replaced by the wrapper's out array, so the wrapper decides the final length.
            var tmp = new CControllerWrapper.DiscJobStatus[6];
            status = new AdapterMagazineJobStatus[6];
            // On failure the method returns false with status still holding its six defaults.
            if (!_controller.GetDiscAdapterStockerJobStatus(out tmp))
            {
                return false;
            }
            
            // Copies at most six entries; if the wrapper returns fewer, the remaining slots keep
            // the enum's zero value.
            for (int i = 0; i < tmp.Length; i++)
            {
                // Stops when the wrapper returns more than six entries, so extra entries are
                // ignored.
                if (status.Length <= i)
                    break;

                // The lambda captures the loop variable i, and FirstOrDefault runs at once, so
                // each pass reads its own element.
                status[i] = _dicDiscJobStatus.FirstOrDefault(x => x.Key == tmp[i]).Value;
            }
            return true;
        }

        /// <summary>
        /// Start and Advance forward the emergency adapter release to the wrapper; progress is read
        /// through GetEmergencyAdapterReleaseState.
        /// </summary>
        public override bool StartEmergencyAdapterRelease()
        {
            return _controller.StartEmergencyAdapterRelease();
        }

        public override bool AdvanceEmergencyAdapterRelease()
        {
            return _controller.AdvanceEmergencyAdapterRelease();
        }

        /// <summary>
        /// Reports NONE with false when the state read fails.
        /// </summary>
        public override bool GetEmergencyAdapterReleaseState(out EmergencyAdapterReleaseState state)
        {
            var tmpState = CControllerWrapper.EmergencyAdapterReleaseState.NONE;
            if (!_controller.GetEmergencyAdapterReleaseState(ref tmpState))
            {
                state = EmergencyAdapterReleaseState.NONE;
                return false;
            }
            state = _dicEmerAdptReleaseState.FirstOrDefault(x => x.Key == tmpState).Value;
            return true;
        }
        #endregion //RemoteControllerメソッド

        #region 変換メソッド 拡張用
        /// <summary>
        /// Single conversion point for maintenance results, so a new SeqResult member needs only
        /// one table entry; unlisted values become MaintenanceResult's zero value.
        /// </summary>
        private MaintenanceResult ConvertSequenceResult(CControllerWrapper.SeqResult result)
        {
            return _dicSeqResult.FirstOrDefault(x => x.Key == result).Value;
        }
        #endregion //変換メソッド 拡張用
    }
}
