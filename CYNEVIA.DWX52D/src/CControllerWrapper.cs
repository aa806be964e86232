/*
 * Wraps a native controller pointer and defines the enums and constants that describe its
 * sequences, states, results and tool limits. The pointer comes in through the internal
 * constructor. The Dispose overloads run the managed step, then the native release step.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace CYNEVIA.DWX52D
{

	public partial class CControllerWrapper : IDisposable
	{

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

			MOVE_TO_VIEW
		}

		public enum SeqState
		{

			NOT_STARTED,

			RUNNING,

			CANCELING,

			ABORTING,

			COMPLETED
		}

		public enum SystemSwitch
		{

			MODEL_DWX52D,

			MODEL_DWX52Di,

			/// <summary>
			/// This holds the same value as MODEL_DWX52Di. ANDing a value with it keeps only bit 0:
			/// for example, 3 &amp; 1 = 1, which is MODEL_DWX52Di.
			/// </summary>
			MODEL_MASK = 1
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
			/// The codes from here on are set explicitly, so there is a gap after COVER_OPEN (8). A
			/// cast of 9 to 99 matches no named member.
			/// </summary>
			CORRECTION_JIG_NOT_FOUND = 100,

			INVALID_VALUE = 101,

			DETECTION_PIN_UNDETECTED = 102,

			DETECTION_PIN_ERROR = 103,

			SCAN_HIT_FIRST = 104,

			SCAN_RELEASE_FAILURE = 105,

			SCAN_HIT_FAILURE = 106,

			BUTTON_PRESSED = 107,

			USB_COMM_FAILURE = 108,

			UNKNOWN_CLAMP = 109,

			FIRMWARE_VERSION_MISMATCH = 110,

			HOLDING_TOOL = 111
		}

		/// <summary>
		/// These members can be combined bitwise: CLEAR_FIRST | DETAIL_PROCESS_LOG gives 3.
		/// </summary>
		[Flags]
		public enum AutomaticCorrectionOption
		{

			NONE = 0,

			CLEAR_FIRST = 1,

			DETAIL_PROCESS_LOG = 2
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

			CONNECTION
		}

		public enum NCCalcType
		{

			NONE,

			ALL,

			F,

			IJKRXYZA
		}

		public enum ErrorType
		{

			NONE,

			RESUMABLE,

			RECOVERABLE,

			FATAL
		}

		public enum EmergencyToolReleaseStep
		{

			NOT_EXECUTING,

			WAIT_FOR_COVER_CLOSE,

			MOVING,

			WAIT_FOR_COVER_OPEN
		}

		public enum CleaningPos
		{

			ROTATY_FRONT,

			ROTATY_REAR,

			ROTATY_REVERSE,

			SPINDLE
		}

		public const int TOOL_STOCKER_SIZE = 16;

		public const int TOOL_TYPE_SIZE = 21;

		public const int SAME_TOOL_TYPE_SIZE = 3;

		public const int TOOL_NAME_MAX_LENGTH = 21;

		public const int CLEANING_TOOL_NUMBER = 21;

		public const int CLEANING_TOOL_STOCKER_NUMBER = 16;

		public const int AUTOMATIC_CORRECTION_NECESSARY_TIME = 1140;

		public const int SPINDLE_RUN_IN_NECESSARY_TIME = 3600;

		/// <summary>
		/// Only the internal constructor sets this pointer. It stays null when an object is built
		/// with the private parameterless constructor.
		/// </summary>
		internal unsafe IDWX52DController* pController;

		private unsafe void DisposeManaged()
		{
		}

		private unsafe void ReleaseNative()
		{
		}

		/// <summary>
		/// Copying is blocked because this constructor always throws.
		/// </summary>
		private CControllerWrapper(CControllerWrapper other)
		{
			throw new InvalidOperationException("CControllerWrapper cannot be copy-constructed");
		}

		private CControllerWrapper()
		{
		}

		internal unsafe CControllerWrapper(IDWX52DController* ptr)
		{
			pController = ptr;
		}

		/// <summary>
		/// When disposing is false, the finally block still runs ReleaseNative if DisposeManaged
		/// throws. When it is true, an exception from DisposeManaged skips ReleaseNative.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (!disposing)
			{
				try
				{
					DisposeManaged();
				}
				finally
				{
					ReleaseNative();
				}
			}
			else
			{
				DisposeManaged();
				ReleaseNative();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			// This tells the runtime not to finalize the object, because disposal has already run.
			GC.SuppressFinalize(this);
		}
	}

}
