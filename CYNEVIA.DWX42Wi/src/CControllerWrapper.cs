/*
 * The 42Wi's controller: its pointer to the native controller, the array sizes and the enums that
 * its calls take and return. The shared call files compile into this same partial class because
 * DWX42Wi is defined, and every call reaches the machine through Machine, which is resolved from
 * pController. CControlAPIWrapper.CreateController builds the wrapper from an opened native
 * controller, and DeleteController closes it. Coolant replacement begins with a single
 * NOT_EXECUTING step and completes only when the program calls EndCoolantReplacementOperation.
 */
using System;

namespace CYNEVIA.DWX42Wi
{
    /// <summary>
    /// The 42Wi's controller. Its constants and enums are those that DWX42WiController's mapping
    /// tables and calls name, in the order and numbering of its 42W sibling's; the calls it shares
    /// with that sibling stand in CYNEVIA.DWX42W/src/CControllerWrapper.Members.cs, and those it
    /// shares with every model in CYNEVIA.DWX42W/src/ControllerWrappers.cs.
    /// </summary>
    public unsafe partial class CControllerWrapper : IDisposable
    {
        /// <summary>
        /// Set by the constructor and set to null by DeleteController, but only after
        /// SimulatedMachine.Close accepts it.
        /// </summary>
        internal IDWX42WiController* pController;

        /// <summary>
        /// Length of the priority array that GetStockerToolPriority allocates before reading.
        /// </summary>
        public const int TOOL_STOCKER_SIZE = 7;
        /// <summary>
        /// Passed with SAME_TOOL_TYPE_SIZE to ToolLife as the sizes of the over and near life
        /// flags, so 20 types of 3 tools each.
        /// </summary>
        public const int TOOL_TYPE_SIZE = 20;
        /// <summary>
        /// Each type's work time array from GetToolWorkTime is allocated with this many entries.
        /// </summary>
        public const int SAME_TOOL_TYPE_SIZE = 3;

        #region enum定義

        /// <summary>
        /// GetConnectingState presets CONNECTABLE before reading. Connect stores CONNECTING and
        /// Disconnect stores CONNECTABLE.
        /// </summary>
        public enum ConnectingState
        {
            OFFLINE,
            CONNECTABLE,
            BLOCKING,
            CONNECTING
        }

        public enum JobState
        {
            INITIAL,
            PREPROCESSING,
            PREPROCESSED,
            OUTPUTTING,
            OUTPUTTED,
            MILLING,
            COMPLETE,
            SKIPPED,
            CANCELED,
            UNKNOWN
        }

        public enum OperationStatus
        {
            OFFLINE,
            INITIAL,
            READY,
            ERROR,
            MILLING,
            PAUSE,
            CANCELING,
            FINISH,
            MAINTENANCE
        }

        public enum SimpleStatus
        {
            OFFLINE,
            READY,
            BUSY,
            PAUSE,
            FINISH,
            ERROR,
            COVEROPEN
        }

        public enum ErrorType
        {
            NONE,
            RESUMABLE,
            RECOVERABLE,
            FATAL
        }

        public enum PreprocessStatus
        {
            IDLE,
            BUSY,
            ERROR
        }

        public enum PreprocessError
        {
            NONE,
            UNKNOWN,
            FILE_OPEN,
            OUTPUT_FILE,
            CONNECTION,
            MACHINE_ERROR,
            COVER_OPEN
        }

        public enum ConnectionPort
        {
            NONE,
            USB,
            LAN
        }

        /// <summary>
        /// Values are single bits, so they combine: CLEAR_FIRST | WITH_DUMMY_PIN is 5.
        /// BeginAutomaticCorrection does not hand the option on.
        /// </summary>
        [Flags]
        public enum AutomaticCorrectionOption
        {
            NONE = 0,
            CLEAR_FIRST = 1,
            DETAIL_PROCESS_LOG = 2,
            WITH_DUMMY_PIN = 4
        }

        public enum NCCalcType
        {
            NONE,
            ALL,
            F,
            IJKRXYZA
        }

        public enum SeqID
        {
            NONE,
            AUTOMATIC_CORRECTION,
            SPINDLE_RUN_IN,
            TOOL_CHANGE_TEST,
            MOVE_TO_CLEANING_POSITION,
            EMERGENCY_TOOL_RELEASE,
            MOVE_TO_VIEW,
            MOVE_TO_PACKING_POSITION,
            COOLANT_DRAINING,
            COLLET_MAINTENANCE,
            COOLANT_REPLACEMENT,
            COOLANT_FILTER_REPLACEMENT,
            COOLANT_FLOW_CHECK
        }

        public enum SeqState
        {
            NOT_STARTED,
            RUNNING,
            CANCELING,
            ABORTING,
            COMPLETED
        }

        /// <summary>
        /// Values from 100 upward carry explicit numbers apart from the common results 0 to 8.
        /// </summary>
        public enum SeqResult
        {
            NOT_COMPLETED = 0,
            SUCCESS = 1,
            UNKNOWN = 2,
            CANCELED = 3,
            ABORTED = 4,
            DISCONNECTED = 5,
            FATAL_ERROR = 6,
            SYSTEM_ERROR = 7,
            COVER_OPEN = 8,
            CORRECTION_M_JIG_NOT_FOUND = 100,
            CORRECTION_M_JIG_ERROR = 101,
            CORRECTION_A_JIG_NOT_FOUND = 102,
            CORRECTION_A_JIG_ERROR = 103,
            INVALID_VALUE = 104,
            DETECTION_PIN_UNDETECTED = 105,
            DETECTION_PIN_ERROR = 106,
            SCAN_HIT_FIRST = 107,
            SCAN_RELEASE_FAILURE = 108,
            SCAN_HIT_FAILURE = 109,
            BUTTON_PRESSED = 110,
            COMMUNICATION_FAILURE = 111,
            COOLANT_TANK_DETACHED = 112
        }

        public enum SpindleRuninType
        {
            SHORT,
            LONG
        }

        public enum SpindleRunInLongStep
        {
            NOT_EXECUTING,
            MOVING,
            MOVED,
            WAIT_COVER_OPEN,
            WAIT_COVER_CLOSE,
            TURNING
        }

        public enum CleaningPos
        {
            ROTATY_FRONT,
            ROTATY_REAR,
            ROTATY_REVERSE
        }

        public enum EmergencyToolReleaseStep
        {
            NOT_EXECUTING,
            MOVING
        }

        /// <summary>
        /// Steps(MAINTENANCE_END) finds MAINTENANCE_END at index 9 and takes 9 values after
        /// NOT_EXECUTING, so the walk runs MOVING to MAINTENANCE_END. SCAN_COLLET_POS and
        /// REQUEST_RETIGHTENING fall outside it. A value added before MAINTENANCE_END joins the
        /// walk.
        /// </summary>
        public enum ColletMaintenanceStep
        {
            NOT_EXECUTING,
            MOVING,
            WAIT_COVER_OPEN,
            WAIT_COVER_CLOSE,
            SELECT_DUMMY_PIN,
            WAIT_START_COOLANT_VISUAL_TEST,
            PREPARE_COOLANT_VISUAL_TEST,
            WAIT_END_COOLANT_VISUAL_TEST,
            POST_MOVING,
            MAINTENANCE_END,
            SCAN_COLLET_POS,
            REQUEST_RETIGHTENING
        }

        /// <summary>
        /// Only NOT_EXECUTING: while its coolant is replaced the 42Wi reports no step, and waits
        /// until the program ends the operation (EndCoolantReplacementOperation).
        /// </summary>
        public enum CoolantReplacementStep
        {
            NOT_EXECUTING
        }

        /// <summary>
        /// Without the 42W's tank steps: the 42Wi goes from NOT_EXECUTING to the coolant visual
        /// test.
        /// </summary>
        public enum CoolantFilterReplacementStep
        {
            /// <summary>
            /// Steps(MAINTENANCE_END) finds index 6 and takes 6 values:
            /// WAIT_START_COOLANT_VISUAL_TEST through MAINTENANCE_END.
            /// BeginCoolantFilterReplacement also names the two visual test steps, which the
            /// Advance and Confirm calls proceed from.
            /// </summary>
            NOT_EXECUTING,
            WAIT_START_COOLANT_VISUAL_TEST,
            PREPARE_COOLANT_VISUAL_TEST,
            WAIT_END_COOLANT_VISUAL_TEST,
            MEASURE_WATERFLOW_SENSOR,
            POST_MOVING,
            MAINTENANCE_END
        }

        /// <summary>
        /// Steps(MAINTENANCE_END) gives the four values MOVING to MAINTENANCE_END. WAIT_END is the
        /// step that ConfirmCoolantFlowCheck proceeds from.
        /// </summary>
        public enum CoolantFlowCheckStep
        {
            NOT_EXECUTING,
            MOVING,
            WAIT_END,
            POST_MOVING,
            MAINTENANCE_END
        }

        public enum TargetCPU
        {
            MAIN,
            SPINDLE
        }

        #endregion

        /// <summary>
        /// CreateController calls this only after Open has returned a non-null pointer.
        /// </summary>
        internal CControllerWrapper(IDWX42WiController* ptr)
        {
            this.pController = ptr;
        }

        /// <summary>
        /// As on the 42W, the library reports no MAC address.
        /// </summary>
        public bool GetMACAddress(out byte[] address)
        {
            address = null;
            return false;
        }

        /// <summary>
        /// Stands in for the 42W's parameterless BeginCoolantReplacement, which is compiled out
        /// under DWX42Wi. Its step list holds only NOT_EXECUTING, and it names NOT_EXECUTING again
        /// as the step to hold at.
        /// </summary>
        public bool BeginCoolantReplacement() => Machine.Begin(SeqID.COOLANT_REPLACEMENT, new Enum[] { CoolantReplacementStep.NOT_EXECUTING }, CoolantReplacementStep.NOT_EXECUTING);

        /// <summary>
        /// The operator has replaced the coolant: the machine completes the replacement.
        /// </summary>
        public bool EndCoolantReplacementOperation() => Machine.Finish(SeqID.COOLANT_REPLACEMENT);

        /// <summary>
        /// The operator ends the filter replacement where it stands, without the rest of its steps.
        /// </summary>
        public bool EndCoolantFilterReplacementOperation() => Machine.Finish(SeqID.COOLANT_FILTER_REPLACEMENT);

        /// <summary>
        /// Releases nothing. The native controller is closed through
        /// CControlAPIWrapper.DeleteController, not by disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
