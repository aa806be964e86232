/*
 * Wraps a pointer to an unmanaged IDWX42WController and declares the constants and nested enums
 * used to describe that controller's connection, jobs, status, errors and maintenance sequences.
 * Instances come only from the internal pointer constructor, since the other two constructors are
 * private. Callers release the wrapper through Dispose(), which forwards to the virtual
 * Dispose(bool) and then suppresses finalization.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System;

namespace CYNEVIA.DWX42W
{
    public partial class CControllerWrapper : IDisposable
    {
        /// <summary>
        /// Assigned only by the internal pointer constructor; the private parameterless constructor
        /// leaves it null.
        /// </summary>
        internal unsafe IDWX42WController* pController;

		public const int TOOL_STOCKER_SIZE = 7;

		public const int TOOL_TYPE_SIZE = 20;

		public const int SAME_TOOL_TYPE_SIZE = 3;

		public const int TOOL_NAME_MAX_LENGTH = 21;

		public const int DUMMY_PIN_STOCKER_NUMBER = 7;

		public enum ConnectingState
		{
			OFFLINE = 0,
			CONNECTABLE = 1,
			BLOCKING = 2,
			CONNECTING = 3
		}

		/// <summary>
		/// Values are written out, so casting between int and this enum does not depend on member
		/// order.
		/// </summary>
		public enum JobState
		{
			INITIAL = 0,
			PREPROCESSING = 1,
			PREPROCESSED = 2,
			OUTPUTTING = 3,
			OUTPUTTED = 4,
			MILLING = 5,
			COMPLETE = 6,
			SKIPPED = 7,
			CANCELED = 8,
			UNKNOWN = 9
		}

		public enum OperationStatus
		{
			OFFLINE = 0,
			INITIAL = 1,
			READY = 2,
			ERROR = 3,
			MILLING = 4,
			PAUSE = 5,
			CANCELING = 6,
			FINISH = 7,
			MAINTENANCE = 8
		}

		public enum SimpleStatus
		{
			OFFLINE = 0,
			READY = 1,
			BUSY = 2,
			PAUSE = 3,
			FINISH = 4,
			ERROR = 5,
			COVEROPEN = 6
		}

		/// <summary>
		/// Members take the implicit values 0 to 3, so NONE is default(ErrorType).
		/// </summary>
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
			NONE = 0,
			UNKNOWN = 1,
			FILE_OPEN = 2,
			OUTPUT_FILE = 3,
			CONNECTION = 4,
			MACHINE_ERROR = 5,
			COVER_OPEN = 6
		}

		public enum ConnectionPort
		{
			NONE,
			USB,
			LAN
		}

		/// <summary>
		/// Members are bit flags meant to be combined, e.g. CLEAR_FIRST | WITH_DUMMY_PIN gives 1 |
		/// 4 = 5, and (option &amp; WITH_DUMMY_PIN) != 0 tests one bit.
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
		/// Declaration order is not value order: CORRECTION_M_JIG_ERROR (101) is declared after
		/// CORRECTION_A_JIG_NOT_FOUND (102), so sorting or range checks must use the numbers, not
		/// the listing.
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
			CORRECTION_A_JIG_NOT_FOUND = 102,
			CORRECTION_M_JIG_ERROR = 101,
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

		/// <summary>
		/// NOT_EXECUTING is member 0, so an unset field of this type reads as not executing; the
		/// later step enums follow the same pattern.
		/// </summary>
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

		public enum CoolantReplacementStep
		{
			NOT_EXECUTING,
			WAIT_TANK_DETACH,
			WAIT_TANK_ATTACH
		}

		public enum CoolantFilterReplacementStep
		{
			NOT_EXECUTING,
			WAIT_TANK_DETACH,
			WAIT_TANK_ATTACH,
			WAIT_START_COOLANT_VISUAL_TEST,
			PREPARE_COOLANT_VISUAL_TEST,
			WAIT_END_COOLANT_VISUAL_TEST,
			MEASURE_WATERFLOW_SENSOR,
			POST_MOVING,
			MAINTENANCE_END
		}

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

		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetMACAddress(out byte[] address)
        {
			address = null;
			return false;
		}

		/// <summary>
		/// Being private, it can be reached only from inside this class, and any such call throws
		/// at once, so no instance is ever copied through a constructor.
		/// </summary>
		private CControllerWrapper(CControllerWrapper other)
            : base()
		{
			throw new InvalidOperationException("CControllerWrapper cannot be copy-constructed");
		}

		/// <summary>
		/// Keeps outside code from creating a wrapper without a controller pointer.
		/// </summary>
		private CControllerWrapper()
        {
		}

		/// <summary>
		/// Stores the pointer exactly as given, with no null check.
		/// </summary>
		internal unsafe CControllerWrapper(IDWX42WController *ptr)
		{
			this.pController = ptr;
		}

		/// <summary>
		/// Virtual, so subclasses can override it; disposing is true when reached from Dispose().
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
		}

		/// <summary>
		/// Dispose(true) runs first; if it throws, SuppressFinalize is never reached and the object
		/// stays queued for finalization.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
