/*
 * Wraps an unmanaged IDWX52DCController pointer and declares the constants and enums that describe
 * tool stockers, disc adapters, sequences, jobs and machine status. The pointer is set only
 * through the internal constructor, so instances come from other code in the assembly that already
 * holds a native controller. Disposal follows the standard pattern: the public Dispose calls the
 * protected virtual overload with true and then suppresses finalization. The private OnInitialize
 * and OnRelease hooks have empty bodies.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;

namespace BrivaVo.DWX52DC
{
    public partial class CControllerWrapper : IDisposable
    {
        #region --Public Constants--

        /// <summary>
        /// CLEANING_TOOL_STOCKER_NUMBER below has the same value, 16, as this stocker count.
        /// </summary>
        public const int TOOL_STOCKER_SIZE = 16;

        /// <summary>
        /// CLEANING_TOOL_NUMBER below has the same value, 21, as this tool type count.
        /// </summary>
        public const int TOOL_TYPE_SIZE = 21;

        public const int SAME_TOOL_TYPE_SIZE = 3;

        public const int TOOL_NAME_MAX_LENGTH = 21;

        public const int CLEANING_TOOL_NUMBER = 21;

        public const int CLEANING_TOOL_STOCKER_NUMBER = 16;

        public const int DISC_ADAPTER_STOCK_SIZE = 6;

        public const int DISC_ADAPTER_NAME_MAX_LENGTH = 21;

        public const int AUTOMATIC_CORRECTION_NECESSARY_TIME = 1500;

        public const int SPINDLE_RUN_IN_NECESSARY_TIME = 3600;

        #endregion

        #region --Public Enums--

        public enum CleaningPos
        {
            ROTATY_FRONT,

            ROTATY_REAR,

            ROTATY_REVERSE,

            SPINDLE,

            BARCODE_SENSOR
        }

        /// <summary>
        /// Flags enum, so both bits can be set at once: for example 0x0011 means ENABLE_BIT and
        /// ERROR_BIT together, and each bit should be tested with a bitwise AND rather than with
        /// equality.
        /// </summary>
        [Flags]
        public enum DataBufferingEnableState
        {
            ENABLE_BIT = 0x0001,

            ERROR_BIT = 0x0010,
        }

        public enum DiscJobStatus
        {
            NO_USE,

            USE_YET,

            COMPLETED,

            MILLING,
        }

        public enum EmergencyAdapterReleaseState
        {
            NONE,

            REQUIRED,

            STEP1_WAIT_FOR_MAGAZINE_COVER_OPEN,

            STEP1_CHECK_STOCKER,

            STEP2_WAIT_FOR_FRONT_COVER_OPEN,

            STEP2_WAIT_FOR_COVER_CLOSE,

            TRAVERSER_MOVING,

            STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN,

            STEP3_WAIT_FOR_COVER_CLOSE,

            STEP3_WAIT_FOR_BUTTON,

            FINISHED,
        }

        public enum EmergencyToolReleaseStep
        {
            NOT_EXECUTING,

            WAIT_FOR_COVER_CLOSE,

            MOVING,

            WAIT_FOR_COVER_OPEN,
        }

        public enum ErrorType
        {
            NONE,

            RESUMABLE,

            RECOVERABLE,

            FATAL
        }

        /// <summary>
        /// Flags enum with NONE as zero, so the options combine: CLEAR_FIRST | DETAIL_PROCESS_LOG
        /// gives 3.
        /// </summary>
        [Flags]
        public enum AutomaticCorrectionOption
        {
            NONE = 0,
            CLEAR_FIRST = 1,
            DETAIL_PROCESS_LOG = 2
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

        public enum NCCalcType
        {
            NONE,

            ALL,

            F,

            IJKRXYZA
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

        public enum PreprocessError
        {
            NONE,

            UNKNOWN,

            FILE_OPEN,

            OUTPUT_FILE,

            CONNECTION,

            MACHINE_ERROR,

            ADAPTER_NOT_FOUND,

            COVER_OPEN
        }

        public enum PreprocessStatus
        {
            IDLE,

            BUSY,

            ERROR
        }

        public enum SeqID
        {
            NONE,

            AUTOMATIC_CORRECTION,

            SPINDLE_RUN_IN,

            MOVE_TO_SPINDLE_REPLACEMENT_POSITION,

            TOOL_CHANGE_TEST,

            OPEN_COLLET,

            CLOSE_COLLET,

            MOVE_TO_CLEANING_POSITION,

            EMERGENCY_TOOL_RELEASE,

            MOVE_TO_VIEW,

            CHECK_DISC_ADAPTER,
        }

        public enum SeqResult
        {
            NOT_COMPLETED,

            SUCCESS,

            UNKNOWN,

            CANCELED,

            ABORTED,

            DISCONNECTED,

            FATAL_ERROR,

            SYSTEM_ERROR,

            COVER_OPEN,

            /// <summary>
            /// The explicit 100 starts a second numbering range. The following members count up
            /// from it, so CORRECTION_JIG_NOT_FOUND is 101 and USB_COMM_FAILURE is 109. The earlier
            /// members run from NOT_COMPLETED at 0 to COVER_OPEN at 8.
            /// </summary>
            DISC_ADAPTER_NOT_FOUND = 100,

            CORRECTION_JIG_NOT_FOUND,

            INVALID_VALUE,

            DETECTION_PIN_UNDETECTED,

            DETECTION_PIN_ERROR,

            SCAN_HIT_FIRST,

            SCAN_RELEASE_FAILURE,

            SCAN_HIT_FAILURE,

            BUTTON_PRESSED,

            USB_COMM_FAILURE,

            /// <summary>
            /// The explicit 112 skips 110 and 111, and HOLDING_TOOL then becomes 113. Inserting or
            /// reordering members in this enum changes the integer values of the members that
            /// follow.
            /// </summary>
            FIRMWARE_VERSION_MISMATCH = 112,

            HOLDING_TOOL
        }

        public enum SeqState
        {
            NOT_STARTED,

            RUNNING,

            CANCELING,

            ABORTING,

            COMPLETED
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

        public enum TargetCPU
        {
            MAIN,

            CHANGER
        }

        #endregion

        #region --Internal Fields--

        /// <summary>
        /// Raw native interface pointer. It is assigned only by the internal constructor, and the
        /// parameterless constructor leaves it null. It is internal so that other code in the
        /// assembly can call through it.
        /// </summary>
        internal unsafe IDWX52DCController* pController;

        #endregion

        #region --Constructor, Destructor--

        /// <summary>
        /// Throws unconditionally. Because it is also private, this path can never produce a second
        /// wrapper over the same pointer.
        /// </summary>
        private CControllerWrapper(CControllerWrapper other)
        {
            throw new InvalidOperationException("CControllerWrapper cannot be copy-constructed");
        }

        /// <summary>
        /// Private, so it cannot be called from outside the class, and it leaves pController null.
        /// </summary>
        private CControllerWrapper()
        {
        }

        /// <summary>
        /// Stores the pointer exactly as passed, with no null check.
        /// </summary>
        internal unsafe CControllerWrapper(IDWX52DCController* ptr)
        {
            this.pController = ptr;
        }

        #endregion

        #region --Private Methods--

        private void OnInitialize()
        {
        }

        private void OnRelease()
        {
        }

        #endregion

        #region --Public Methods--

        public void Dispose()
        {
            // Passes true to mark an explicit call, as distinct from finalization.
            // SuppressFinalize then keeps the runtime from finalizing an object that is already
            // disposed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region --Protected Methods--

        /// <summary>
        /// On .NET Framework, this attribute lets the method catch corrupted-state exceptions, such
        /// as access violations raised by native code. MarshalAs U1 marshals the bool as a single
        /// byte.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        #endregion
    }
}
