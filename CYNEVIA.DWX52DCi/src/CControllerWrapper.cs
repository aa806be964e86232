/*
 * Holds the 52DCi controller's fixed sizes, the enums its native values are read as, and the
 * native controller pointer each instance wraps; enum members count up from zero in declared order
 * except where SeqResult sets its own numbers.
 */
using System;

namespace CYNEVIA.DWX52DCi
{
    /// <summary>
    /// The 52DCi controller library's controller: its sizes and enums (the names that
    /// DWX52DCiController maps, numbered as in the 52DC library), and the native controller it
    /// holds. Its calls are in ControllerWrappers.cs (CYNEVIA.DWX42W), shared with every model,
    /// and DryModelWrappers.cs (CYNEVIA.DWX52D), shared with the 52D and 52DC wrappers.
    /// </summary>
    public unsafe partial class CControllerWrapper
    {
        public const int TOOL_STOCKER_SIZE = 16;
        public const int TOOL_TYPE_SIZE = 21;
        public const int SAME_TOOL_TYPE_SIZE = 3;
        public const int DISC_ADAPTER_STOCK_SIZE = 6;

        /// <summary>
        /// Members number from zero in order, so OFFLINE is 0 and COVEROPEN 6; inserting or
        /// reordering a member changes every later number.
        /// </summary>
        public enum SimpleStatus { OFFLINE, READY, BUSY, PAUSE, FINISH, ERROR, COVEROPEN }

        /// <summary>
        /// MAINTENANCE, the last member, is 8.
        /// </summary>
        public enum OperationStatus { OFFLINE, INITIAL, READY, ERROR, MILLING, PAUSE, CANCELING, FINISH, MAINTENANCE }

        public enum ErrorType { NONE, RESUMABLE, RECOVERABLE, FATAL }

        /// <summary>
        /// UNKNOWN is 9, the last value.
        /// </summary>
        public enum JobState { INITIAL, PREPROCESSING, PREPROCESSED, OUTPUTTING, OUTPUTTED, MILLING, COMPLETE, SKIPPED, CANCELED, UNKNOWN }

        public enum PreprocessStatus { IDLE, BUSY, ERROR }

        public enum PreprocessError { NONE, UNKNOWN, FILE_OPEN, OUTPUT_FILE, CONNECTION, MACHINE_ERROR, ADAPTER_NOT_FOUND, COVER_OPEN }

        /// <summary>
        /// NONE is 0, and CHECK_DISC_ADAPTER, the last member, is 10.
        /// </summary>
        public enum SeqID
        {
            NONE, AUTOMATIC_CORRECTION, SPINDLE_RUN_IN, MOVE_TO_SPINDLE_REPLACEMENT_POSITION, TOOL_CHANGE_TEST,
            OPEN_COLLET, CLOSE_COLLET, MOVE_TO_CLEANING_POSITION, EMERGENCY_TOOL_RELEASE, MOVE_TO_VIEW, CHECK_DISC_ADAPTER
        }

        public enum SeqState { NOT_STARTED, RUNNING, CANCELING, ABORTING, COMPLETED }

        /// <summary>
        /// NOT_COMPLETED to COVER_OPEN are 0 to 8; from DISC_ADAPTER_NOT_FOUND = 100 the values
        /// count on, so SCAN_HIT_FIRST is 105 and USB_COMM_FAILURE 109; FIRMWARE_VERSION_MISMATCH
        /// restarts at 112, so no member is 110 or 111, and HOLDING_TOOL is 113.
        /// </summary>
        public enum SeqResult
        {
            NOT_COMPLETED, SUCCESS, UNKNOWN, CANCELED, ABORTED, DISCONNECTED, FATAL_ERROR, SYSTEM_ERROR, COVER_OPEN,
            DISC_ADAPTER_NOT_FOUND = 100, CORRECTION_JIG_NOT_FOUND, INVALID_VALUE, DETECTION_PIN_UNDETECTED, DETECTION_PIN_ERROR,
            SCAN_HIT_FIRST, SCAN_RELEASE_FAILURE, SCAN_HIT_FAILURE, BUTTON_PRESSED, USB_COMM_FAILURE,
            FIRMWARE_VERSION_MISMATCH = 112, HOLDING_TOOL
        }

        /// <summary>
        /// The options combine bitwise, so CLEAR_FIRST | DETAIL_PROCESS_LOG is 3, while NONE (0)
        /// asks for neither.
        /// </summary>
        [Flags]
        public enum AutomaticCorrectionOption { NONE = 0, CLEAR_FIRST = 1, DETAIL_PROCESS_LOG = 2 }

        public enum CleaningPos { ROTATY_FRONT, ROTATY_REAR, ROTATY_REVERSE, SPINDLE, BARCODE_SENSOR }

        public enum EmergencyToolReleaseStep { NOT_EXECUTING, WAIT_FOR_COVER_CLOSE, MOVING, WAIT_FOR_COVER_OPEN }

        public enum NCCalcType { NONE, ALL, F, IJKRXYZA }

        public enum TargetCPU { MAIN, CHANGER }

        /// <summary>
        /// The flags are separate bits, 0x0001 and 0x0010, so 0x0011 has both set; no member is
        /// zero, so a value with neither bit prints as 0.
        /// </summary>
        [Flags]
        public enum DataBufferingEnableState { ENABLE_BIT = 0x0001, ERROR_BIT = 0x0010 }

        public enum DiscJobStatus { NO_USE, USE_YET, COMPLETED, MILLING }

        public enum EmergencyAdapterReleaseState
        {
            NONE, REQUIRED, STEP1_WAIT_FOR_MAGAZINE_COVER_OPEN, STEP1_CHECK_STOCKER, STEP2_WAIT_FOR_FRONT_COVER_OPEN,
            STEP2_WAIT_FOR_COVER_CLOSE, TRAVERSER_MOVING, STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN, STEP3_WAIT_FOR_COVER_CLOSE,
            STEP3_WAIT_FOR_BUTTON, FINISHED
        }

        /// <summary>
        /// Raw native pointer kept as given; touching it needs unsafe code, and being internal,
        /// only this assembly can read or replace it.
        /// </summary>
        internal IDWX52DCiController* pController;

        /// <summary>
        /// Internal, so only this assembly creates wrappers.
        /// </summary>
        internal CControllerWrapper(IDWX52DCiController* ptr)
        {
            pController = ptr;
        }
    }
}
