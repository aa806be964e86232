/*
 * DWX42WiController connects the application's wet-model controller type to one controller object
 * from the machine's control library. Its members either pass a call straight to that object or
 * convert enums through read-only lookup tables that run in both directions. Most tables turn
 * library states, steps and results into application values; a few turn application inputs such as
 * spindle run-in type, cleaning position and target CPU into library values. Getters give their
 * out parameters neutral values before the call, so a failed query still returns defined values
 * next to the false flag. Maintenance work comes in groups of Begin, step and last-result calls,
 * and all last-result values go through the one shared result table. A few members answer without
 * calling the library at all: some return a fixed value and one throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CYNEVIA.DWX42Wi;

namespace VPDWX.Models
{
    /// <summary>
    /// Remote control of the machine.
    /// Adapts the shared wet-model controller contract to the control library's wrapper. Almost
    /// every member forwards one call and translates the library's enums into the application's own
    /// enums through the lookup tables below. Every member returns the wrapper's success flag. Out
    /// values are only meaningful when that flag is true.
    /// </summary>
    public class DWX42WiController : WetModelRemoteController
    {
        /// <summary>
        /// This is the only link to the machine. It is set once in the constructor and never
        /// replaced here. Any code with internal access can reach the wrapper directly and skip the
        /// enum translation.
        /// Native handle passed back to the wrapper when the controller is deleted.
        /// </summary>
        internal CControllerWrapper _controller;

        /// <summary>
        /// Constructor.
        /// The wrapper is stored as given, with no null check. A null wrapper will fail on the
        /// first forwarded call, not here.
        /// </summary>
        /// <param name="controller">Instance of the machine control object created in the external DLL.</param>
        public DWX42WiController(CControllerWrapper controller)
        {
            // DWX42WiControlAPI.CreateController is the shown caller. It passes in the object
            // returned by the library's CreateController, and DWX42WiControlAPI.DeleteController
            // later hands this same field back to the library, so this instance and that library
            // object are created and released as a pair.
            _controller = controller;

        }
        /// <summary>
        /// Passes the call through and returns the library's flag. Nothing is cached here, so the
        /// effect of connecting has to be read afterwards with GetConnectingState.
        /// </summary>
        public override bool Connect()
        {
            return _controller.Connect();
        }

        public override bool Disconnect()
        {
            return _controller.Disconnect();
        }

        /// <summary>
        /// Turns library connection states into application ones, one-to-one with matching names.
        /// No entry produces ConnectingState.NONE; GetConnectingState uses that value only on its
        /// failure path, which lets callers tell a failed query from a machine that is merely
        /// offline.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.ConnectingState, ConnectingState> _dicConnectingState =
            new ReadOnlyDictionary<CControllerWrapper.ConnectingState, ConnectingState>(
                new Dictionary<CControllerWrapper.ConnectingState, ConnectingState>
                {
                    { CControllerWrapper.ConnectingState.OFFLINE, ConnectingState.OFFLINE },
                    { CControllerWrapper.ConnectingState.CONNECTABLE, ConnectingState.CONNECTABLE },
                    { CControllerWrapper.ConnectingState.BLOCKING, ConnectingState.BLOCKING },
                    { CControllerWrapper.ConnectingState.CONNECTING, ConnectingState.CONNECTING }
                });

        public override bool GetConnectingState(out ConnectingState state)
        {
            // The starting OFFLINE is there only because a ref argument must be assigned first. It
            // survives only if the library returns true without writing the value.
            CControllerWrapper.ConnectingState tmp = CControllerWrapper.ConnectingState.OFFLINE;

            if (!_controller.GetConnectingState(ref tmp))
            {
                // Failure gives NONE rather than OFFLINE, so a failed query never looks like a
                // real offline report.
                state = ConnectingState.NONE;
                return false;
            }

            // FirstOrDefault scans the pairs one by one instead of using the dictionary's keyed
            // lookup. If the library returns a state that has no entry, no exception is thrown:
            // the default KeyValuePair comes back and its Value is the zero value of the target
            // enum. Every FirstOrDefault lookup in this class behaves the same way.
            state = _dicConnectingState.FirstOrDefault(x => x.Key == tmp).Value;

            return true;
        }

        /// <summary>
        /// Turns library connection ports into application ones. NONE is mapped on both sides, so
        /// "no port" from the library stays distinct from a failed query only through the return
        /// flag.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.ConnectionPort, ConnectionPort> _dicConnectionPort =
            new ReadOnlyDictionary<CControllerWrapper.ConnectionPort, ConnectionPort>(
                new Dictionary<CControllerWrapper.ConnectionPort, ConnectionPort>
                {
                    { CControllerWrapper.ConnectionPort.NONE, ConnectionPort.NONE },
                    { CControllerWrapper.ConnectionPort.USB, ConnectionPort.USB },
                    { CControllerWrapper.ConnectionPort.LAN, ConnectionPort.LAN }
                });

        public override bool GetConnectingHost(out string name, out bool bSelf, out ConnectionPort port)
        {
            CControllerWrapper.ConnectionPort tmp = CControllerWrapper.ConnectionPort.NONE;
            name = string.Empty;
            bSelf = false;

            // name and bSelf go straight to the library by ref. After a false return they hold
            // whatever the library left in them, starting from empty and false. Only port is
            // forced back to NONE here.
            if (!_controller.GetConnectingHost(ref name, ref bSelf, ref tmp))
            {
                port = ConnectionPort.NONE;
                return false;
            }

            port = _dicConnectionPort.FirstOrDefault(x => x.Key == tmp).Value;


            return true;
        }

        public override bool GetUpdateCount(out uint count)
        {
            // Set to zero first because C# requires an out parameter to be assigned before it can
            // be passed as a ref argument. The same pattern appears in every simple getter below.
            // A failed call therefore leaves 0 unless the library wrote a value before it failed.
            count = 0;

            return _controller.GetUpdateCount(ref count);

        }

        /// <summary>
        /// Seven library statuses map one-to-one onto same-named application statuses.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SimpleStatus, SimpleStatus> _dicSimpleStatus =
            new ReadOnlyDictionary<CControllerWrapper.SimpleStatus, SimpleStatus>(
                new Dictionary<CControllerWrapper.SimpleStatus, SimpleStatus>
                {
                    { CControllerWrapper.SimpleStatus.OFFLINE, SimpleStatus.OFFLINE },
                    { CControllerWrapper.SimpleStatus.READY, SimpleStatus.READY },
                    { CControllerWrapper.SimpleStatus.BUSY, SimpleStatus.BUSY },
                    { CControllerWrapper.SimpleStatus.PAUSE, SimpleStatus.PAUSE },
                    { CControllerWrapper.SimpleStatus.FINISH, SimpleStatus.FINISH },
                    { CControllerWrapper.SimpleStatus.ERROR, SimpleStatus.ERROR },
                    { CControllerWrapper.SimpleStatus.COVEROPEN, SimpleStatus.COVEROPEN }
                });

        public override bool GetSimpleStatus(out SimpleStatus status)
        {
            CControllerWrapper.SimpleStatus tmp = CControllerWrapper.SimpleStatus.OFFLINE;

            if (!_controller.GetSimpleStatus(ref tmp))
            {
                // Failure reports OFFLINE, the same value as a real offline status, so only the
                // boolean return tells the two apart.
                status = SimpleStatus.OFFLINE;
                return false;
            }

            status = _dicSimpleStatus.FirstOrDefault(x => x.Key == tmp).Value;

            return true;
        }

        /// <summary>
        /// Nine operation statuses map one-to-one, including MAINTENANCE, which is reported while a
        /// maintenance sequence holds the machine.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.OperationStatus, OperationStatus> _dicOperationStatus =
            new ReadOnlyDictionary<CControllerWrapper.OperationStatus, OperationStatus>(
                new Dictionary<CControllerWrapper.OperationStatus, OperationStatus>
                {
                    { CControllerWrapper.OperationStatus.OFFLINE, OperationStatus.OFFLINE },
                    { CControllerWrapper.OperationStatus.INITIAL, OperationStatus.INITIAL },
                    { CControllerWrapper.OperationStatus.READY, OperationStatus.READY },
                    { CControllerWrapper.OperationStatus.ERROR, OperationStatus.ERROR },
                    { CControllerWrapper.OperationStatus.MILLING, OperationStatus.MILLING },
                    { CControllerWrapper.OperationStatus.PAUSE, OperationStatus.PAUSE },
                    { CControllerWrapper.OperationStatus.CANCELING, OperationStatus.CANCELING },
                    { CControllerWrapper.OperationStatus.FINISH, OperationStatus.FINISH },
                    { CControllerWrapper.OperationStatus.MAINTENANCE, OperationStatus.MAINTENANCE }
                });

        public override bool GetOperationStatus(out OperationStatus status)
        {
            CControllerWrapper.OperationStatus tmp = CControllerWrapper.OperationStatus.OFFLINE;

            if (!_controller.GetOperationStatus(ref tmp))
            {
                // As with the simple status, failure looks like OFFLINE, so check the return flag
                // before trusting status.
                status = OperationStatus.OFFLINE;
                return false;
            }

            status = _dicOperationStatus.FirstOrDefault(x => x.Key == tmp).Value;

            return true;
        }

        public override bool GetCurrentToolNumber(out uint number)
        {
            number = 0;

            return _controller.GetCurrentToolNumber(ref number);

        }

        public override bool GetCurrentStockerNumber(out uint number)
        {
            number = 0;

            return _controller.GetCurrentStockerNumber(ref number);

        }

        public override bool GetActualSpindleSpeed(out uint rpm)
        {
            rpm = 0;

            return _controller.GetActualSpindleSpeed(ref rpm);
        }

        /// <summary>
        /// Four error types map one-to-one; NONE is also the value used when the query itself
        /// fails.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.ErrorType, ErrorType> _dicErrorType =
            new ReadOnlyDictionary<CControllerWrapper.ErrorType, ErrorType>(
            new Dictionary<CControllerWrapper.ErrorType, ErrorType>
            {
                { CControllerWrapper.ErrorType.NONE,ErrorType.NONE},
                { CControllerWrapper.ErrorType.RESUMABLE,ErrorType.RESUMABLE},
                { CControllerWrapper.ErrorType.RECOVERABLE,ErrorType.RECOVERABLE},
                { CControllerWrapper.ErrorType.FATAL,ErrorType.FATAL},
            });

        public override bool GetError(out ushort id, out ushort param, out ErrorType type)
        {
            CControllerWrapper.ErrorType tmp = CControllerWrapper.ErrorType.NONE;
            id = 0;
            param = 0;
            // id and param go straight to the library. After a false return they hold 0 or
            // whatever the library wrote, while type is reset to NONE.
            if (!_controller.GetError(ref id, ref param, ref tmp))
            {
                type = ErrorType.NONE;
                return false;
            }

            type = _dicErrorType.FirstOrDefault(x => x.Key == tmp).Value;


            return true;
        }

        /// <summary>
        /// The path is forwarded as given, with no null or existence check here; the library's flag
        /// is the only result.
        /// </summary>
        public override bool OutputFile(string filePath)
        {

            return _controller.OutputFile(filePath);
        }

        public override bool GetOutputFileError(out OutputFileErrorType errorType, out uint outputFileIndex, out uint errorParam)
        {
            errorType = OutputFileErrorType.NONE;
            outputFileIndex = 0;
            errorParam = 0;

            // This query is answered locally, not by the library. It always returns false with
            // NONE and zeros, whatever the machine is doing.
            return false;
        }

        public override bool CancelJob()
        {
            return _controller.CancelJob();
        }

        public override bool PauseJob()
        {
            return _controller.PauseJob();
        }

        public override bool ResumeJob()
        {
            return _controller.ResumeJob();
        }

        public override bool RecoverPauseJob()
        {
            // Returns false on every call without reaching the library.
            return false;
        }

        public override bool SkipJob()
        {
            return _controller.SkipJob();
        }

        public override bool GetSkipJobState(out bool isSkipping)
        {
            isSkipping = false;

            // isSkipping starts false, so a failed query reads as "not skipping" unless the return
            // flag is checked.
            return _controller.GetSkipJobState(ref isSkipping);
        }

        /// <summary>
        /// Ten job states map one-to-one, including UNKNOWN, which the library reports for a state
        /// it cannot classify.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.JobState, JobState> _dicJobState =
            new ReadOnlyDictionary<CControllerWrapper.JobState, JobState>(
                new Dictionary<CControllerWrapper.JobState, JobState>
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
                    { CControllerWrapper.JobState.UNKNOWN, JobState.UNKNOWN }
                });

        public override bool GetProcessingJobInfo(uint index, out JobInfo jobInfo)
        {
            string jobName = string.Empty;
            uint jobId = 0;
            CControllerWrapper.JobState tmpState = CControllerWrapper.JobState.INITIAL;
            uint estimatedSec = 0;
            uint remainingSec = 0;
            // jobInfo is built before the library call. Even on failure the caller gets a JobInfo
            // object, not null, and its fields keep the defaults from JobInfo's constructor.
            jobInfo = new JobInfo();

            // index is not range-checked here. GetProcessingJobCount gives the valid count, and
            // the library's false return is the only sign of a bad index. The library's ref order
            // is id, state, name, estimated, remaining.
            if (!_controller.GetProcessingJobInfo(index, ref jobId, ref tmpState, ref jobName, ref estimatedSec, ref remainingSec))
            {
                return false;
            }

            // Fields are copied only after success. Each local is matched to its field by name, so
            // reordering these assignments is harmless, but reordering the ref arguments above
            // would swap values.
            jobInfo.JobID = jobId;
            jobInfo.JobState = _dicJobState.FirstOrDefault(x => x.Key == tmpState).Value;
            jobInfo.JobName = jobName;
            jobInfo.RemainingSec = remainingSec;
            jobInfo.EstimatedSec = estimatedSec;

            return true;
        }

        public override bool GetProcessingJobCount(out uint count)
        {
            count = 0;

            return _controller.GetProcessingJobCount(ref count);

        }

        public override bool GetCurrentJobIndex(out int index)
        {
            // Unlike the uint indexes used elsewhere in this class, this index is a signed int,
            // and the library's value is passed on unchanged.
            index = 0;

            return _controller.GetCurrentJobIndex(ref index);

        }

        public override bool DeleteProcessingJob(uint index)
        {
            // The index is passed unchecked; an index from GetProcessingJobInfo or
            // GetProcessingJobCount is the expected source.
            return _controller.DeleteProcessingJob(index);
        }

        public override bool ChangeJobOrder(uint srcIndex, uint dstIndex)
        {
            // Both positions are forwarded without bounds checks or a same-index shortcut, so even
            // srcIndex equal to dstIndex reaches the library.
            return _controller.ChangeJobOrder(srcIndex, dstIndex);
        }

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

        public override bool GetIsPreprocessCompleted(out bool isCompleted)
        {
            // Built on the private GetJobPreprocessStatus rather than a direct library call, so
            // the status conversion happens in one place.
            if (!GetJobPreprocessStatus(out var tmp))
            {
                isCompleted = false;
                return false;
            }

            // Only BUSY counts as still running. IDLE and ERROR both give isCompleted true, so a
            // failed preprocess reads as completed, and its cause is available from
            // GetJobPreprocessError.
            isCompleted = tmp != PreprocessStatus.BUSY;
            return true;
        }

        /// <summary>
        /// Three preprocess states map one-to-one and are used only inside this class.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.PreprocessStatus, PreprocessStatus> _dicPreprocessStatus =
            new ReadOnlyDictionary<CControllerWrapper.PreprocessStatus, PreprocessStatus>(
                new Dictionary<CControllerWrapper.PreprocessStatus, PreprocessStatus>
                {
                    { CControllerWrapper.PreprocessStatus.IDLE, PreprocessStatus.IDLE },
                    { CControllerWrapper.PreprocessStatus.BUSY, PreprocessStatus.BUSY },
                    { CControllerWrapper.PreprocessStatus.ERROR, PreprocessStatus.ERROR }
                });

        /// <summary>
        /// Private and used only by GetIsPreprocessCompleted.
        /// </summary>
        private bool GetJobPreprocessStatus(out PreprocessStatus status)
        {
            CControllerWrapper.PreprocessStatus preprocessStatus = CControllerWrapper.PreprocessStatus.IDLE;

            if (!_controller.GetJobPreprocessStatus(ref preprocessStatus))
            {
                // The IDLE set on failure is never read by GetIsPreprocessCompleted, which checks
                // the boolean first.
                status = PreprocessStatus.IDLE;
                return false;
            }

            status = _dicPreprocessStatus.FirstOrDefault(keyValuePair => keyValuePair.Key == preprocessStatus).Value;

            return true;
        }

        /// <summary>
        /// Seven preprocess error codes map one-to-one, covering file, output, connection, machine
        /// error and cover-open causes.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.PreprocessError, PreprocessError> _dicPreprocessError =
            new ReadOnlyDictionary<CControllerWrapper.PreprocessError, PreprocessError>(
                new Dictionary<CControllerWrapper.PreprocessError, PreprocessError>
                {
                    { CControllerWrapper.PreprocessError.NONE, PreprocessError.NONE },
                    { CControllerWrapper.PreprocessError.UNKNOWN, PreprocessError.UNKNOWN },
                    { CControllerWrapper.PreprocessError.FILE_OPEN, PreprocessError.FILE_OPEN },
                    { CControllerWrapper.PreprocessError.OUTPUT_FILE, PreprocessError.OUTPUT_FILE },
                    { CControllerWrapper.PreprocessError.CONNECTION, PreprocessError.CONNECTION },
                    { CControllerWrapper.PreprocessError.MACHINE_ERROR, PreprocessError.MACHINE_ERROR },
                    { CControllerWrapper.PreprocessError.COVER_OPEN, PreprocessError.COVER_OPEN }
                });

        public override bool GetJobPreprocessError(out PreprocessError ID, out uint param, out string filePath)
        {
            CControllerWrapper.PreprocessError tmp = CControllerWrapper.PreprocessError.NONE;
            param = 0;
            filePath = string.Empty;

            // param and filePath come straight back from the library by ref; only the error ID
            // goes through the table.
            if (!_controller.GetJobPreprocessError(ref tmp, ref param, ref filePath))
            {
                ID = PreprocessError.NONE;
                return false;
            }

            ID = _dicPreprocessError.FirstOrDefault(x => x.Key == tmp).Value;

            return true;
        }

        /// <summary>
        /// Thirteen library sequence IDs map one-to-one onto maintenance IDs, one for each Begin
        /// method in this class plus NONE. A new library sequence needs an entry here, or it will
        /// come back as the zero value of MaintenanceId.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqID, MaintenanceId> _dicSeqID =
            new ReadOnlyDictionary<CControllerWrapper.SeqID, MaintenanceId>(
                new Dictionary<CControllerWrapper.SeqID, MaintenanceId>
                {
                    { CControllerWrapper.SeqID.NONE, MaintenanceId.NONE },
                    { CControllerWrapper.SeqID.AUTOMATIC_CORRECTION, MaintenanceId.AUTOMATIC_CORRECTION },
                    { CControllerWrapper.SeqID.SPINDLE_RUN_IN, MaintenanceId.SPINDLE_RUN_IN },
                    { CControllerWrapper.SeqID.TOOL_CHANGE_TEST, MaintenanceId.TOOL_CHANGE_TEST },
                    { CControllerWrapper.SeqID.MOVE_TO_CLEANING_POSITION, MaintenanceId.MOVE_TO_CLEANING_POSITION },
                    { CControllerWrapper.SeqID.EMERGENCY_TOOL_RELEASE, MaintenanceId.EMERGENCY_TOOL_RELEASE },
                    { CControllerWrapper.SeqID.MOVE_TO_VIEW, MaintenanceId.MOVE_TO_VIEW },
                    { CControllerWrapper.SeqID.MOVE_TO_PACKING_POSITION, MaintenanceId.MOVE_TO_PACKING_POSITION },
                    { CControllerWrapper.SeqID.COOLANT_DRAINING, MaintenanceId.COOLANT_DRAINING },
                    { CControllerWrapper.SeqID.COLLET_MAINTENANCE, MaintenanceId.COLLET_MAINTENANCE },
                    { CControllerWrapper.SeqID.COOLANT_REPLACEMENT, MaintenanceId.COOLANT_REPLACEMENT },
                    { CControllerWrapper.SeqID.COOLANT_FILTER_REPLACEMENT, MaintenanceId.COOLANT_FILTER_REPLACEMENT },
                    { CControllerWrapper.SeqID.COOLANT_FLOW_CHECK, MaintenanceId.COOLANT_FLOW_CHECK }

                });

        /// <summary>
        /// Five sequence states map one-to-one.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqState, MaintenanceState> _dicSeqState =
            new ReadOnlyDictionary<CControllerWrapper.SeqState, MaintenanceState>(
                new Dictionary<CControllerWrapper.SeqState, MaintenanceState>
                {
                    { CControllerWrapper.SeqState.NOT_STARTED, MaintenanceState.NOT_STARTED },
                    { CControllerWrapper.SeqState.RUNNING, MaintenanceState.RUNNING },
                    { CControllerWrapper.SeqState.CANCELING, MaintenanceState.CANCELING },
                    { CControllerWrapper.SeqState.ABORTING, MaintenanceState.ABORTING },
                    { CControllerWrapper.SeqState.COMPLETED, MaintenanceState.COMPLETED }
                });

        public override bool GetCurrentSequence(out MaintenanceId ID, out MaintenanceState state)
        {
            CControllerWrapper.SeqID tmpID = CControllerWrapper.SeqID.NONE;
            CControllerWrapper.SeqState tmpState = CControllerWrapper.SeqState.NOT_STARTED;

            // One library call fills both values, so ID and state describe the same moment. On
            // failure they are reset together, to NONE and NOT_STARTED.
            if (!_controller.GetCurrentSequence(ref tmpID, ref tmpState))
            {
                ID = MaintenanceId.NONE;
                state = MaintenanceState.NOT_STARTED;
                return false;
            }

            ID = _dicSeqID.FirstOrDefault(x => x.Key == tmpID).Value;
            state = _dicSeqState.FirstOrDefault(x => x.Key == tmpState).Value;

            return true;
        }

        public override bool CancelCurrentSequence()
        {

            // Cancel and abort are separate library calls. This class adds no state check, so
            // calling either with no sequence running is left to the library to refuse.
            return _controller.CancelCurrentSequence();
        }

        public override bool AbortCurrentSequence()
        {
            return _controller.AbortCurrentSequence();
        }

        public override bool GetAutomaticCorrectionRequirement(out bool required)
        {
            required = false;

            // required starts false, so a failed query reads as "no correction needed" unless the
            // return flag is checked.
            return _controller.GetAutomaticCorrectionRequirement(ref required);
        }

        public override bool BeginAutomaticCorrection(AutomaticCorrectionOption clearOffsetList)
        {
            // The library option starts as NONE, and each application flag is tested and OR-ed in
            // on its own. For example, CLEAR_FIRST combined with WITH_DUMMY_PIN reaches the
            // library as CLEAR_FIRST with WITH_DUMMY_PIN and without DETAIL_PROCESS_LOG. An
            // application flag not tested below is dropped silently.
            CControllerWrapper.AutomaticCorrectionOption option = CControllerWrapper.AutomaticCorrectionOption.NONE;

            // HasFlag is true when every bit of the tested flag is set in the argument, whatever
            // other bits are also set.
            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.CLEAR_FIRST))
            {
                option |= CControllerWrapper.AutomaticCorrectionOption.CLEAR_FIRST;
            }

            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.DETAIL_PROCESS_LOG))
            {
                option |= CControllerWrapper.AutomaticCorrectionOption.DETAIL_PROCESS_LOG;
            }

            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.WITH_DUMMY_PIN))
            {
                option |= CControllerWrapper.AutomaticCorrectionOption.WITH_DUMMY_PIN;
            }

            return _controller.BeginAutomaticCorrection(option);
        }

        public override bool GetAutomaticCorrectionRequireTime(out uint sec)
        {
            sec = 0;
            // Seconds from the library, passed through unchanged; 0 also stands for a failed
            // query.
            return _controller.GetAutomaticCorrectionRequireTime(ref sec);
        }

        public override bool GetAutomaticCorrectionRemainingTime(out uint sec)
        {
            sec = 0;

            return _controller.GetAutomaticCorrectionRemainingTime(ref sec);
        }

        public override bool GetLastAutomaticCorrectionResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastAutomaticCorrectionResult(ref tmp))
            {
                // NOT_COMPLETED on failure is also a value the library can really report, so only
                // the return flag shows whether the query worked.
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // ConvertSequenceResult is shared by every GetLast...Result method, so any edit to its
            // table changes all of them together.
            result = ConvertSequenceResult(tmp);

            return true;
        }

        /// <summary>
        /// This table runs from the application to the library and also lists the run-in types this
        /// model supports. IsEnableSpindleRunInType answers from its keys, and each run-in method
        /// that takes a type checks it before forwarding.
        /// </summary>
        private readonly ReadOnlyDictionary<SpindleRunInType, CControllerWrapper.SpindleRuninType> _dicSpindleRunInType =
            new ReadOnlyDictionary<SpindleRunInType, CControllerWrapper.SpindleRuninType>(
                new Dictionary<SpindleRunInType, CControllerWrapper.SpindleRuninType>
                {
                    { SpindleRunInType.SHORT, CControllerWrapper.SpindleRuninType.SHORT },
                    { SpindleRunInType.LONG, CControllerWrapper.SpindleRuninType.LONG },
                });

        public override bool IsEnableSpindleRunInType(SpindleRunInType type)
        {
            // Keyed lookup: SHORT and LONG return true, and any other SpindleRunInType value
            // returns false.
            return _dicSpindleRunInType.ContainsKey(type);
        }

        public override bool BeginSpindleRunIn(SpindleRunInType type)
        {
            // Checked first so an unsupported type returns false without reaching the library,
            // instead of becoming the zero library value through the FirstOrDefault below.
            if (!IsEnableSpindleRunInType(type))
            {
                return false;
            }
            // The key is known to be present here, so the lookup always finds a real entry.
            var t = _dicSpindleRunInType.FirstOrDefault(x => x.Key == type).Value;
            return _controller.BeginSpindleRunIn(t);
        }

        public override bool GetSpindleRunInStep(out uint step, out uint maxstep)
        {
            step = 0;
            maxstep = 0;

            // Both values come from one library call, so step and maxstep belong to the same
            // reading.
            return _controller.GetSpindleRunInStep(ref step, ref maxstep);

        }

        public override bool GetSpindleRunInRequireTime(SpindleRunInType type, out uint sec)
        {
            // sec is zeroed before the support check, so the early false return still leaves a
            // defined 0.
            sec = 0;
            if (!IsEnableSpindleRunInType(type))
            {
                return false;
            }

            var t = _dicSpindleRunInType.FirstOrDefault(x => x.Key == type).Value;
            return _controller.GetSpindleRunInRequireTime(t, ref sec);
        }

        public override bool GetSpindleRunInRemainingTime(out uint sec)
        {
            sec = 0;

            return _controller.GetSpindleRunInRemainingTime(ref sec);
        }

        public override bool GetLastSpindleRunInResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            // As with the other result getters, failure and a real NOT_COMPLETED look the same
            // apart from the return flag.
            if (!_controller.GetLastSpindleRunInResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);

            return true;
        }

        public override bool GetSpindleRunInRequirement(SpindleRunInType type, out bool bRequired)
        {
            bRequired = false;
            if (!IsEnableSpindleRunInType(type))
            {
                return false;
            }
            var t = _dicSpindleRunInType.FirstOrDefault(x => x.Key == type).Value;

            // The type is translated only after the support check, and bRequired keeps false on
            // every failure path.
            return _controller.GetSpindleRunInRequirement(t, ref bRequired);

        }

        public override bool GetElapsedTimeSinceLastSpindleRunIn(SpindleRunInType type, out uint elapsedTime, out uint lifeTime)
        {
            // Both outputs are zeroed before the support check, so an unsupported type returns
            // false with 0 and 0.
            elapsedTime = 0;
            lifeTime = 0;
            if (!IsEnableSpindleRunInType(type))
            {
                return false;
            }
            var t = _dicSpindleRunInType.FirstOrDefault(x => x.Key == type).Value;
            return _controller.GetElapsedTimeSinceLastSpindleRunIn(t, ref elapsedTime, ref lifeTime);
        }

        /// <summary>
        /// Six steps of the long run-in map one-to-one, including the waits for the cover to be
        /// opened and closed.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SpindleRunInLongStep, SpindleRunInLongStep> _dicSpindleRunInLongStep =
            new ReadOnlyDictionary<CControllerWrapper.SpindleRunInLongStep, SpindleRunInLongStep>(
                new Dictionary<CControllerWrapper.SpindleRunInLongStep, SpindleRunInLongStep>
                {
                    { CControllerWrapper.SpindleRunInLongStep.NOT_EXECUTING, SpindleRunInLongStep.NOT_EXECUTING },
                    { CControllerWrapper.SpindleRunInLongStep.MOVING, SpindleRunInLongStep.MOVING },
                    { CControllerWrapper.SpindleRunInLongStep.MOVED, SpindleRunInLongStep.MOVED },
                    { CControllerWrapper.SpindleRunInLongStep.WAIT_COVER_OPEN, SpindleRunInLongStep.WAIT_COVER_OPEN },
                    { CControllerWrapper.SpindleRunInLongStep.WAIT_COVER_CLOSE, SpindleRunInLongStep.WAIT_COVER_CLOSE },
                    { CControllerWrapper.SpindleRunInLongStep.TURNING, SpindleRunInLongStep.TURNING }
                });

        public override bool GetSpindleRunInLongStep(out SpindleRunInLongStep step)
        {
            CControllerWrapper.SpindleRunInLongStep tmp = CControllerWrapper.SpindleRunInLongStep.NOT_EXECUTING;

            if (!_controller.GetSpindleRunInLongStep(ref tmp))
            {
                step = SpindleRunInLongStep.NOT_EXECUTING;
                return false;
            }

            step = _dicSpindleRunInLongStep.FirstOrDefault(x => x.Key == tmp).Value;

            return true;
        }

        public override bool BeginToolChangeTest(uint stockerList)
        {
            // The stocker value goes to the library unchanged; this method does not check or
            // interpret it.
            return _controller.BeginToolChangeTest(stockerList);
        }

        public override bool GetLastToolChangeTestResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastToolChangeTestResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);

            return true;
        }

        /// <summary>
        /// Runs from the application to the library and also serves as the list of supported
        /// cleaning positions. It has three rotary positions, and the key names are kept exactly as
        /// the enums spell them.
        /// </summary>
        private readonly ReadOnlyDictionary<CleaningPosID, CControllerWrapper.CleaningPos> _dicCleaningPosID =
            new ReadOnlyDictionary<CleaningPosID, CControllerWrapper.CleaningPos>(
                new Dictionary<CleaningPosID, CControllerWrapper.CleaningPos>
                {
                    { CleaningPosID.ROTATY_FRONT, CControllerWrapper.CleaningPos.ROTATY_FRONT },
                    { CleaningPosID.ROTATY_REAR, CControllerWrapper.CleaningPos.ROTATY_REAR },
                    { CleaningPosID.ROTATY_REVERSE, CControllerWrapper.CleaningPos.ROTATY_REVERSE }
                });

        public override bool IsSupportedCleaningPosition(CleaningPosID posID)
        {
            // Answers from the table's keys only; the machine is not asked.
            return _dicCleaningPosID.ContainsKey(posID);


        }

        public override bool BeginMoveToCleaningPosition(CleaningPosID posID)
        {

            // No support check is made here: a posID missing from the table becomes the zero
            // CleaningPos value and is still forwarded.
            return _controller.BeginMoveToCleaningPosition(_dicCleaningPosID.FirstOrDefault(x => x.Key == posID).Value);
        }

        public override bool GetLastMoveToCleaningPositionResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastMoveToCleaningPositionResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);

            return true;
        }

        public override bool BeginMoveToPackingPosition()
        {
            return _controller.BeginMoveToPackingPosition();
        }

        public override bool GetLastMoveToPackingPositionResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastMoveToPackingPositionResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);

            return true;
        }

        public override bool GetUnexpectedPowerOffFlag(out bool bOn)
        {
            bOn = false;

            // bOn starts false, so a failed read looks like "no unexpected power-off" unless the
            // return flag is checked.
            return _controller.GetUnexpectedPowerOffFlag(ref bOn);
        }

        public override bool ClearUnexpectedPowerOffFlag()
        {
            // Clearing is a separate library call, so reading the flag never resets it.
            return _controller.ClearUnexpectedPowerOffFlag();
        }

        public override bool BeginEmergencyToolRelease()
        {
            return _controller.BeginEmergencyToolRelease();
        }

        /// <summary>
        /// Two emergency tool release steps map one-to-one.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep> _dicEmerToolReleaseStep =
            new ReadOnlyDictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep>(
                new Dictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep>
                {
                    { CControllerWrapper.EmergencyToolReleaseStep.NOT_EXECUTING, EmergencyToolReleaseStep.NOT_EXECUTING },
                    { CControllerWrapper.EmergencyToolReleaseStep.MOVING, EmergencyToolReleaseStep.MOVING }
                });

        public override bool GetEmergencyToolReleaseStep(out EmergencyToolReleaseStep step)
        {
            CControllerWrapper.EmergencyToolReleaseStep tmp = CControllerWrapper.EmergencyToolReleaseStep.NOT_EXECUTING;

            if (!_controller.GetEmergencyToolReleaseStep(ref tmp))
            {
                step = EmergencyToolReleaseStep.NOT_EXECUTING;
                return false;
            }

            step = _dicEmerToolReleaseStep.FirstOrDefault(x => x.Key == tmp).Value;

            return true;
        }

        public override bool GetLastEmergencyToolReleaseResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastEmergencyToolReleaseResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);

            return true;
        }

        public override bool BeginMoveToView()
        {
            return _controller.BeginMoveToView();
        }

        public override bool GetLastMoveToViewResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastMoveToViewResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);

            return true;
        }

        public override bool BeginColletMaintenance()
        {
            return _controller.BeginColletMaintenance();
        }

        /// <summary>
        /// Twelve collet maintenance steps. Two names differ between the enums: the library's
        /// WAIT_COVER_OPEN and WAIT_COVER_CLOSE become WAIT_FOR_COVER_OPEN and
        /// WAIT_FOR_COVER_CLOSE, so renaming either side means editing this table.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.ColletMaintenanceStep, ColletMaintenanceStep> _dicColletMaintenanceStep =
            new ReadOnlyDictionary<CControllerWrapper.ColletMaintenanceStep, ColletMaintenanceStep>(
                new Dictionary<CControllerWrapper.ColletMaintenanceStep, ColletMaintenanceStep>
                {
                    { CControllerWrapper.ColletMaintenanceStep.NOT_EXECUTING, ColletMaintenanceStep.NOT_EXECUTING },
                    { CControllerWrapper.ColletMaintenanceStep.MOVING, ColletMaintenanceStep.MOVING },
                    { CControllerWrapper.ColletMaintenanceStep.WAIT_COVER_OPEN, ColletMaintenanceStep.WAIT_FOR_COVER_OPEN },
                    { CControllerWrapper.ColletMaintenanceStep.WAIT_COVER_CLOSE, ColletMaintenanceStep.WAIT_FOR_COVER_CLOSE },
                    { CControllerWrapper.ColletMaintenanceStep.SELECT_DUMMY_PIN, ColletMaintenanceStep.SELECT_DUMMY_PIN },
                    { CControllerWrapper.ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST, ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST },
                    { CControllerWrapper.ColletMaintenanceStep.PREPARE_COOLANT_VISUAL_TEST, ColletMaintenanceStep.PREPARE_COOLANT_VISUAL_TEST },
                    { CControllerWrapper.ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST, ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST },
                    { CControllerWrapper.ColletMaintenanceStep.POST_MOVING, ColletMaintenanceStep.POST_MOVING },
                    { CControllerWrapper.ColletMaintenanceStep.MAINTENANCE_END, ColletMaintenanceStep.MAINTENANCE_END },
                    { CControllerWrapper.ColletMaintenanceStep.SCAN_COLLET_POS, ColletMaintenanceStep.SCAN_COLLET_POS },
                    { CControllerWrapper.ColletMaintenanceStep.REQUEST_RETIGHTENING, ColletMaintenanceStep.REQUEST_RETIGHTENING }
                });

        public override bool GetColletMaintenanceStep(out ColletMaintenanceStep step)
        {
            // Starts as MOVING, unlike the other step getters, which start at NOT_EXECUTING. That
            // value survives only if the library returns true without writing, and failure still
            // gives NOT_EXECUTING.
            CControllerWrapper.ColletMaintenanceStep tmp = CControllerWrapper.ColletMaintenanceStep.MOVING;

            if (!_controller.GetColletMaintenanceStep(ref tmp))
            {
                step = ColletMaintenanceStep.NOT_EXECUTING;
                return false;
            }

            step = _dicColletMaintenanceStep.FirstOrDefault(x => x.Key == tmp).Value;

            return true;
        }

        public override bool GetLastColletMaintenanceResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastColletMaintenanceResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);

            return true;
        }

        public override bool AdvanceToCoolantVisualTestInColletMaintenance()
        {
            return _controller.AdvanceToCoolantVisualTestInColletMaintenance();
        }

        public override bool ConfirmCoolantVisualTestInColletMaintenance(bool bOk)
        {
            // bOk is forwarded unchanged and this class keeps no record of it.
            return _controller.ConfirmCoolantVisualTestInColletMaintenance(bOk);
        }

        public override bool AdvanceToRetighteningInColletMaintenance()
        {
            return _controller.AdvanceToRetighteningInColletMaintenance();
        }

        public override bool GetColletMaintenanceRequirement(out bool bRequired)
        {
            bRequired = false;

            return _controller.GetColletMaintenanceRequirement(ref bRequired);
        }

        public override bool GetElapsedTimeSinceLastColletMaintenance(out uint elapsedTime, out uint lifeTime)
        {
            elapsedTime = 0;
            lifeTime = 0;

            // Both values come from one library call; they stay 0 and 0 if the call fails without
            // writing.
            return _controller.GetElapsedTimeSinceLastColletMaintenance(ref elapsedTime, ref lifeTime);
        }

        public override bool BeginCoolantDraining()
        {
            return _controller.BeginCoolantDraining();
        }

        public override bool GetLastCoolantDrainingResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastCoolantDrainingResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        public override bool BeginCoolantFilterReplacement()
        {
            return _controller.BeginCoolantFilterReplacement();
        }

        /// <summary>
        /// Seven coolant filter replacement steps map one-to-one, including the visual test and
        /// water flow sensor stages.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.CoolantFilterReplacementStep, CoolantFilterReplacementStep> _dicCoolantFilterReplacementStep =
            new ReadOnlyDictionary<CControllerWrapper.CoolantFilterReplacementStep, CoolantFilterReplacementStep>(
                new Dictionary<CControllerWrapper.CoolantFilterReplacementStep, CoolantFilterReplacementStep>
                {
                    { CControllerWrapper.CoolantFilterReplacementStep.NOT_EXECUTING, CoolantFilterReplacementStep.NOT_EXECUTING },
                    { CControllerWrapper.CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST, CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST },
                    { CControllerWrapper.CoolantFilterReplacementStep.PREPARE_COOLANT_VISUAL_TEST, CoolantFilterReplacementStep.PREPARE_COOLANT_VISUAL_TEST },
                    { CControllerWrapper.CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST, CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST },
                    { CControllerWrapper.CoolantFilterReplacementStep.MEASURE_WATERFLOW_SENSOR, CoolantFilterReplacementStep.MEASURE_WATERFLOW_SENSOR },
                    { CControllerWrapper.CoolantFilterReplacementStep.POST_MOVING, CoolantFilterReplacementStep.POST_MOVING },
                    { CControllerWrapper.CoolantFilterReplacementStep.MAINTENANCE_END, CoolantFilterReplacementStep.MAINTENANCE_END }
                });

        public override bool GetCoolantFilterReplacementStep(out CoolantFilterReplacementStep step)
        {
            CControllerWrapper.CoolantFilterReplacementStep tmp = CControllerWrapper.CoolantFilterReplacementStep.NOT_EXECUTING;

            if (!_controller.GetCoolantFilterReplacementStep(ref tmp))
            {
                step = CoolantFilterReplacementStep.NOT_EXECUTING;
                return false;
            }

            step = _dicCoolantFilterReplacementStep.FirstOrDefault(x => x.Key == tmp).Value;

            return true;
        }

        public override bool GetLastCoolantFilterReplacementResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastCoolantFilterReplacementResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);

            return true;
        }

        /// <summary>
        /// Declared without override, unlike its neighbours, so it can be reached only through a
        /// DWX42WiController reference, not through the base controller type.
        /// </summary>
        public bool EndCoolantFilterReplacementOperation()
        {
            return _controller.EndCoolantFilterReplacementOperation();
        }

        public override bool AdvanceToCoolantVisualTestInCoolantFilterReplacement()
        {
            return _controller.AdvanceToCoolantVisualTestInCoolantFilterReplacement();
        }

        public override bool ConfirmCoolantVisualTestInCoolantFilterReplacement(bool bOk)
        {
            return _controller.ConfirmCoolantVisualTestInCoolantFilterReplacement(bOk);
        }

        public override bool BeginCoolantFlowCheck()
        {
            return _controller.BeginCoolantFlowCheck();
        }

        /// <summary>
        /// Five coolant flow check steps map one-to-one.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.CoolantFlowCheckStep, CoolantFlowCheckStep> _dicCoolantFlowCheckStep =
            new ReadOnlyDictionary<CControllerWrapper.CoolantFlowCheckStep, CoolantFlowCheckStep>(
                new Dictionary<CControllerWrapper.CoolantFlowCheckStep, CoolantFlowCheckStep>
                {
                    { CControllerWrapper.CoolantFlowCheckStep.NOT_EXECUTING, CoolantFlowCheckStep.NOT_EXECUTING },
                    { CControllerWrapper.CoolantFlowCheckStep.MOVING, CoolantFlowCheckStep.MOVING },
                    { CControllerWrapper.CoolantFlowCheckStep.WAIT_END, CoolantFlowCheckStep.WAIT_END },
                    { CControllerWrapper.CoolantFlowCheckStep.POST_MOVING, CoolantFlowCheckStep.POST_MOVING },
                    { CControllerWrapper.CoolantFlowCheckStep.MAINTENANCE_END, CoolantFlowCheckStep.MAINTENANCE_END }

                });

        public override bool GetCoolantFlowCheckStep(out CoolantFlowCheckStep step)
        {
            CControllerWrapper.CoolantFlowCheckStep tmp = CControllerWrapper.CoolantFlowCheckStep.NOT_EXECUTING;

            if (!_controller.GetCoolantFlowCheckStep(ref tmp))
            {
                step = CoolantFlowCheckStep.NOT_EXECUTING;
                return false;
            }

            step = _dicCoolantFlowCheckStep.FirstOrDefault(x => x.Key == tmp).Value;

            return true;
        }

        public override bool GetLastCoolantFlowCheckResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastCoolantFlowCheckResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);

            return true;
        }

        public override bool ConfirmCoolantFlowCheck(bool bOk)
        {
            // bOk is passed straight to the library.
            return _controller.ConfirmCoolantFlowCheck(bOk);
        }

        public override bool GetCoolantTankFilterWorkTimeSinceReplacement(out uint workTime, out uint lifeTime)
        {
            workTime = 0;
            lifeTime = 0;

            // workTime and lifeTime come from one library call and stay 0 if it fails without
            // writing.
            return _controller.GetCoolantTankFilterWorkTimeSinceReplacement(ref workTime, ref lifeTime);
        }

        public override bool GetCoolantFilterLifeTime(out uint sec)
        {
            sec = 0;

            return _controller.GetCoolantFilterLifeTime(ref sec);
        }

        public override bool SetCoolantFilterLifeTime(uint sec)
        {
            // The new lifetime is forwarded without a range check; the library's flag is the only
            // validation visible here.
            return _controller.SetCoolantFilterLifeTime(sec);
        }

        public override bool GetWaterFlowBaseValue(out int value)
        {
            // Throws a plain Exception on every call instead of returning false. The out value is
            // never assigned because the throw ends the method, and any caller of this override
            // receives the exception.
            throw new Exception("このAPIは使用できません、流量基準値の取得は別の方法を検討してください");
        }

        public override bool GetCoolantFilterMaintenanceRequirement(out bool bRequired)
        {
            bRequired = false;

            return _controller.GetCoolantFilterMaintenanceRequirement(ref bRequired);
        }

        public override bool BeginCoolantReplacement()
        {
            return _controller.BeginCoolantReplacement();
        }

        /// <summary>
        /// Holds one entry, NOT_EXECUTING. Any other library step comes back as the zero value of
        /// CoolantReplacementStep.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.CoolantReplacementStep, CoolantReplacementStep> _dicCoolantReplacementStep =
            new ReadOnlyDictionary<CControllerWrapper.CoolantReplacementStep, CoolantReplacementStep>(
                new Dictionary<CControllerWrapper.CoolantReplacementStep, CoolantReplacementStep>
                {
                    { CControllerWrapper.CoolantReplacementStep.NOT_EXECUTING, CoolantReplacementStep.NOT_EXECUTING }
                });

        public override bool GetCoolantReplacementStep(out CoolantReplacementStep step)
        {
            CControllerWrapper.CoolantReplacementStep tmp = CControllerWrapper.CoolantReplacementStep.NOT_EXECUTING;

            if (!_controller.GetCoolantReplacementStep(ref tmp))
            {
                step = CoolantReplacementStep.NOT_EXECUTING;
                return false;
            }

            step = _dicCoolantReplacementStep.FirstOrDefault(x => x.Key == tmp).Value;

            return true;
        }

        public override bool GetLastCoolantReplacementResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastCoolantReplacementResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);

            return true;
        }

        /// <summary>
        /// Like EndCoolantFilterReplacementOperation, this is not an override, so only code holding
        /// the concrete type can call it.
        /// </summary>
        public bool EndCoolantReplacementOperation()
        {
            return _controller.EndCoolantReplacementOperation();
        }

        public override bool GetCoolantElapsedTimeSinceMaintenance(out uint elapsedTime, out uint lifeTime)
        {
            elapsedTime = 0;
            lifeTime = 0;

            return _controller.GetCoolantElapsedTimeSinceMaintenance(ref elapsedTime, ref lifeTime);
        }

        public override bool GetCoolantMaintenanceInterval(out uint sec)
        {
            sec = 0;

            return _controller.GetCoolantMaintenanceInterval(ref sec);
        }

        public override bool SetCoolantMaintenanceInterval(uint sec)
        {

            // The interval is forwarded unchanged, with no lower or upper bound applied here.
            return _controller.SetCoolantMaintenanceInterval(sec);
        }

        public override bool GetCoolantMaintenanceRequirement(out bool bRequired)
        {
            bRequired = false;

            return _controller.GetCoolantMaintenanceRequirement(ref bRequired);
        }

        public override bool SetToolName(uint typeNumber, string name)
        {

            // typeNumber is not checked against the ToolTypeSize of 20 that DWX42WiControlAPI
            // reports. Any range checking happens in the library.
            return _controller.SetToolName(typeNumber, name);
        }

        public override bool GetToolName(uint typeNumber, out string name)
        {
            name = string.Empty;

            return _controller.GetToolName(typeNumber, ref name);
        }

        public override bool SetToolWorkTime(uint typeNumber, int lifeTime, int[] workTime)
        {
            // lifeTime and the workTime array are handed over as given; the array's length is not
            // checked here.
            return _controller.SetToolWorkTime(typeNumber, lifeTime, workTime);

        }

        public override bool GetToolWorkTime(uint typeNumber, out int lifeTime, out int[] workTime)
        {

            // The library's out parameters are passed straight through, so no values are set
            // first, and array lengths are whatever the library returns.
            return _controller.GetToolWorkTime(typeNumber, out lifeTime, out workTime);
        }

        public override bool GetOverToolLifeTime(out bool[][] bOver)
        {

            // A jagged array straight from the library, with one inner array per outer index as
            // the library lays it out.
            return _controller.GetOverToolLifeTime(out bOver);
        }

        public override bool GetNearToolLifeTime(out bool[][] bNear)
        {

            return _controller.GetNearToolLifeTime(out bNear);
        }

        public override bool SetInsertedTool(uint stockerNumber, uint typeNumber, uint subIndex)
        {

            // Stocker, type and sub-index go to the library unchanged, with no bounds checks here.
            return _controller.SetInsertedTool(stockerNumber, typeNumber, subIndex);
        }

        public override bool GetInsertedTool(uint stockerNumber, out uint typeNumber, out uint subIndex)
        {
            typeNumber = 0;
            subIndex = 0;

            return _controller.GetInsertedTool(stockerNumber, ref typeNumber, ref subIndex);
        }

        public override bool SetStockerLogicalNumber(uint stockerNumber, uint logicalStockerNumber)
        {


            // Forwards to the library's SetStockerToolNumber, passing the logical number through
            // unchanged.
            return _controller.SetStockerToolNumber(stockerNumber, logicalStockerNumber);
        }

        public override bool GetStockerLogicalNumber(uint stockerNumber, out uint logicalStockerNumber)
        {
            logicalStockerNumber = 0;
            // Read back through GetStockerToolNumber, the counterpart of the setter above.
            return _controller.GetStockerToolNumber(stockerNumber, ref logicalStockerNumber);
        }

        public override bool GetStockerToolPriority(out uint[] priority)
        {
            return _controller.GetStockerToolPriority(out priority);
        }

        public override bool SetNCCodeDecimalPointSetting(NCCalcType type)
        {
            CControllerWrapper.NCCalcType tmp;

            // Converted with a switch instead of a table, so an unknown value ends in an exception
            // rather than a silent zero.
            switch (type)
            {
                case NCCalcType.NONE:
                    tmp = CControllerWrapper.NCCalcType.NONE;
                    break;

                case NCCalcType.ALL:
                    tmp = CControllerWrapper.NCCalcType.ALL;
                    break;

                case NCCalcType.F:
                    tmp = CControllerWrapper.NCCalcType.F;
                    break;

                case NCCalcType.IJKRXYZA:
                    tmp = CControllerWrapper.NCCalcType.IJKRXYZA;
                    break;

                // Any other value, including UNDEFINED, which GetNCCodeDecimalPointSetting reports
                // on failure, throws a plain Exception with no message. A failed read's value
                // therefore cannot be written back.
                default:
                    throw new Exception();

            }

            return _controller.SetNCCodeDecimalPointSetting(tmp);
        }

        /// <summary>
        /// The reverse of the switch in SetNCCodeDecimalPointSetting. It has no entry that produces
        /// UNDEFINED.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.NCCalcType, NCCalcType> _dicNCCalcType =
            new ReadOnlyDictionary<CControllerWrapper.NCCalcType, NCCalcType>(
                new Dictionary<CControllerWrapper.NCCalcType, NCCalcType>()
                {
                    { CControllerWrapper.NCCalcType.NONE, NCCalcType.NONE },
                    { CControllerWrapper.NCCalcType.ALL, NCCalcType.ALL },
                    { CControllerWrapper.NCCalcType.F, NCCalcType.F },
                    { CControllerWrapper.NCCalcType.IJKRXYZA, NCCalcType.IJKRXYZA }
                });

        public override bool GetNCCodeDecimalPointSetting(out NCCalcType type)
        {
            CControllerWrapper.NCCalcType tmp = CControllerWrapper.NCCalcType.NONE;

            if (!_controller.GetNCCodeDecimalPointSetting(ref tmp))
            {
                // UNDEFINED marks a failed read; the table never produces it on success.
                type = NCCalcType.UNDEFINED;
                return false;
            }

            type = _dicNCCalcType.FirstOrDefault(x => x.Key == tmp).Value;

            if (type.Equals(null))
            {
                type = NCCalcType.NONE;
            }
            return true;
        }

        public override bool SetPortIDString(string ID)
        {

            return _controller.SetPortIDString(ID);
        }

        public override bool GetPortIDString(out string ID)
        {
            ID = string.Empty;

            return _controller.GetPortIDString(ref ID);
        }

        public override bool SetNetworkSettings(byte[] ipaddress, byte[] subnetmask, byte[] gateway)
        {


            // The three byte arrays are forwarded as given; their lengths and contents are not
            // checked here.
            return _controller.SetNetworkSettings(ipaddress, subnetmask, gateway);
        }

        public override bool GetNetworkSettings(out byte[] ipaddress, out byte[] subnetmask, out byte[] gateway)
        {
            return _controller.GetNetworkSettings(out ipaddress, out subnetmask, out gateway);

        }

        public override bool GetMacAddress(out byte[] macaddress)
        {
            // Forwards to the library's GetMACAddress under the application's member name.
            return _controller.GetMACAddress(out macaddress);
        }

        public override bool SetUserLengthCorrection(int x, int y, int z)
        {

            return _controller.SetUserLengthCorrection(x, y, z);
        }

        public override bool GetUserLengthCorrection(out int x, out int y, out int z)
        {
            x = 0;
            y = 0;
            z = 0;

            // All three axes are zeroed first and filled together by one library call.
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
            // Same shape as GetUserLengthCorrection: three zeroed values filled by one call.
            return _controller.GetUserOriginCorrection(ref x, ref y, ref z);
        }

        public override bool SetUserRotaryBacksideCorrection(int a)
        {

            return _controller.SetUserRotaryBacksideCorrection(a);
        }

        public override bool GetUserRotaryBacksideCorrection(out int a)
        {
            a = 0;

            return _controller.GetUserRotaryBacksideCorrection(ref a);
        }

        public override bool GetSpindleUnitWorkTime(out uint workTime)
        {
            workTime = 0;

            return _controller.GetSpindleUnitWorkTime(ref workTime);
        }

        public override bool GetTotalWorkTime(out uint workTime)
        {
            workTime = 0;

            return _controller.GetTotalWorkTime(ref workTime);
        }

        public override bool GetProductSerialNumber(out string serial)
        {
            serial = string.Empty;

            return _controller.GetProductSerialNumber(ref serial);
        }

        /// <summary>
        /// Runs from the application to the library and has only two entries, MAIN and SPINDLE.
        /// </summary>
        private readonly ReadOnlyDictionary<TargetCPU, CControllerWrapper.TargetCPU> _dicTargetCPU =
            new ReadOnlyDictionary<TargetCPU, CControllerWrapper.TargetCPU>(
                new Dictionary<TargetCPU, CControllerWrapper.TargetCPU>()
                {
                    { TargetCPU.MAIN, CControllerWrapper.TargetCPU.MAIN },
                    { TargetCPU.SPINDLE, CControllerWrapper.TargetCPU.SPINDLE },
                });

        public override bool GetFirmwareVersion(TargetCPU target, out string version)
        {
            version = string.Empty;

            // There is no ContainsKey check. A target outside the two entries becomes the zero
            // library TargetCPU value and is still sent.
            return _controller.GetFirmwareVersion(_dicTargetCPU.FirstOrDefault(x => x.Key == target).Value, ref version);
        }

        public override bool GetSystemReport(out string report)
        {
            report = string.Empty;

            return _controller.GetSystemReport(ref report);
        }

        public override bool UpdateSystemReport(string appName, string version)
        {
            // Both strings go to the library unchanged, with no null or empty check here.
            return _controller.UpdateSystemReport(appName, version);
        }
        public override bool GetErrorLog(uint index, out DateTime time, out ushort id, out ushort param)
        {
            // new DateTime() is the default DateTime value; it remains if the library fails
            // without writing the time.
            time = new DateTime();
            id = 0;
            param = 0;

            // index is not range-checked here; GetErrorLogCount gives the number of entries.
            return _controller.GetErrorLog(index, ref time, ref id, ref param);
        }

        public override bool GetErrorLogCount(out uint count)
        {
            count = 0;

            return _controller.GetErrorLogCount(ref count);

        }

        public override bool StartBeacon()
        {
            return _controller.StartBeacon();
        }

        public override bool GetSupportFileDirectoryPath(out string path)
        {
            path = string.Empty;
            // This per-controller query uses this instance's library object and an out parameter.
            // DWX42WiControlAPI has its own query of the same name that goes through the API
            // singleton with a ref parameter.
            return _controller.GetSupportFileDirectoryPath(ref path);
        }

        /// <summary>
        /// Mostly one-to-one, but many-to-one for automatic correction. The four jig results (M and
        /// A, not found and error) all become CORRECTION_JIG_NOT_FOUND, so after conversion the
        /// caller cannot tell which jig failed or how. The regions group the results by category.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqResult, MaintenanceResult> _dicSeqResult =
            new ReadOnlyDictionary<CControllerWrapper.SeqResult, MaintenanceResult>(
                new Dictionary<CControllerWrapper.SeqResult, MaintenanceResult>
                {
					#region 正常終了

					{ CControllerWrapper.SeqResult.NOT_COMPLETED, MaintenanceResult.NOT_COMPLETED },

					//成功
					{ CControllerWrapper.SeqResult.SUCCESS, MaintenanceResult.SUCCESS },
					{ CControllerWrapper.SeqResult.UNKNOWN, MaintenanceResult.UNKNOWN },

					//中断
					{ CControllerWrapper.SeqResult.CANCELED, MaintenanceResult.CANCELED },
					{ CControllerWrapper.SeqResult.ABORTED, MaintenanceResult.ABORTED },
					{ CControllerWrapper.SeqResult.DISCONNECTED, MaintenanceResult.DISCONNECTED },

                    #endregion 正常終了

                    #region 実行不可エラー

                    //故障系
                    { CControllerWrapper.SeqResult.FATAL_ERROR, MaintenanceResult.FATAL_ERROR },
                    { CControllerWrapper.SeqResult.SYSTEM_ERROR, MaintenanceResult.SYSTEM_ERROR },
					//カバー開
					{ CControllerWrapper.SeqResult.COVER_OPEN, MaintenanceResult.COVER_OPEN },

                    #endregion 実行不可エラー

                    #region 実行中リトライ可能エラー

                    //自動補正
                    { CControllerWrapper.SeqResult.CORRECTION_M_JIG_NOT_FOUND, MaintenanceResult.CORRECTION_JIG_NOT_FOUND },
                    { CControllerWrapper.SeqResult.CORRECTION_A_JIG_NOT_FOUND, MaintenanceResult.CORRECTION_JIG_NOT_FOUND },
                    { CControllerWrapper.SeqResult.CORRECTION_M_JIG_ERROR, MaintenanceResult.CORRECTION_JIG_NOT_FOUND },
                    { CControllerWrapper.SeqResult.CORRECTION_A_JIG_ERROR, MaintenanceResult.CORRECTION_JIG_NOT_FOUND },
					//主軸慣らし不正
					{ CControllerWrapper.SeqResult.INVALID_VALUE, MaintenanceResult.INVALID_VALUE},
					//工具交換試験
					{ CControllerWrapper.SeqResult.DETECTION_PIN_UNDETECTED, MaintenanceResult.DETECTION_PIN_UNDETECTED },
                    { CControllerWrapper.SeqResult.DETECTION_PIN_ERROR, MaintenanceResult.DETECTION_PIN_ERROR },
                    { CControllerWrapper.SeqResult.SCAN_HIT_FIRST, MaintenanceResult.SCAN_HIT_FIRST },
                    { CControllerWrapper.SeqResult.SCAN_RELEASE_FAILURE, MaintenanceResult.SCAN_RELEASE_FAILURE },
                    { CControllerWrapper.SeqResult.SCAN_HIT_FAILURE, MaintenanceResult.SCAN_HIT_FAILURE },

                    #endregion 実行中リトライ可能エラー

                    #region 実行中リトライ不可エラー

                    { CControllerWrapper.SeqResult.BUTTON_PRESSED, MaintenanceResult.BUTTON_PRESSED },
                    { CControllerWrapper.SeqResult.COMMUNICATION_FAILURE, MaintenanceResult.COMMUNICATION_FAILURE },
                    { CControllerWrapper.SeqResult.COOLANT_TANK_DETACHED, MaintenanceResult.COOLANT_TANK_DETACHED }
                    #endregion 実行中リトライ不可エラー

                });

        private MaintenanceResult ConvertSequenceResult(CControllerWrapper.SeqResult result)
        {
            // Shared by every GetLast...Result method. A library result with no entry gives the
            // zero value of MaintenanceResult rather than an exception.
            return _dicSeqResult.FirstOrDefault(x => x.Key == result).Value;
        }

        public override bool GetBodyMaintenanceRequirement(out bool bRequired)
        {
            bRequired = false;
            // The application's body maintenance requirement is read from the library's
            // GetCleaningRequirement.
            return _controller.GetCleaningRequirement(ref bRequired);
        }

        /// <summary>
        /// A fixed answer for this model: data buffering is reported as unsupported, with no
        /// library query.
        /// </summary>
        public override bool IsDataBufferingSupportedModel => false;

        /// <summary>
        /// 乾燥ディスク装着機であるか判定
        /// </summary>
        public override bool IsDiscDryModel => false;

        /// <summary>
        /// DW-INDEX搭載機であるかを判定
        /// </summary>
        public override bool IsDWINDEXSupportedModel => true;

        public override bool GetSystemSwitch(out uint sw)
        {
            // Returns success with 0 and never calls the library, so any bit a caller tests in sw
            // reads as 0.
            sw = 0;
            return true;
        }
    }
}
