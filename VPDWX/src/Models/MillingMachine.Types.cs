using System.Linq;
using Livet;

namespace VPDWX.Models
{
    public abstract partial class MillingMachine
    {
        /// <summary>
        /// The machine's error IDs that the program tells apart (ErrorDictionary's message keys).
        /// </summary>
        public enum ErrorState : uint
        {
            ERR_FIND_AXIS_LIMIT = 1,
            ERR_AXIS_OUT_OF_RANGE,
            ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE,
            ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_BROKEN,
            ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_SLIP,
            ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_LONG,
            ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_SHORT,
            ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_NO,
            ERR_RELEASE_REFERENCE_ADAPTER,
            ERR_ADAPTER_ERROR_STATE_NO,
            ERR_FAILED_TO_DETECT_ADAPTER,
            ERR_DETACH_LIMIT_CHANGER,
            ERR_READING_ADOPTER_ID,
            ERR_NVRAM,
            ERR_COVER_OPEN,
            ERR_ATC_CHUCK_TIMEOUT,
            ERR_ATC_CHUCK_SENSOR,
            ERR_ATC_CHUCK_MOTOR_CURRENT,
            ERR_ATC_CHUCK_MOTOR_DRIVER,
            ERR_ATC_TOOL_SENSOR,
            ERR_RML_PARAM_NUM,
            ERR_RML_PARAM_RANGE,
            ERR_RML_NO_COMMAND,
            ERR_NC_NO_COMMAND,
            ERR_NC_NO_PARAM,
            ERR_NC_CANNT_EXECUTE,
            ERR_SPINDLE_OUT_OF_LOAD,
            ERR_SPINDLE_MOTOR_ERROR,
            ERR_SPINDLE_MOTOR_TEMPERATURE,
            ERR_SPINDLE_HALL,
            ERR_SPINDLE_TURN,
            ERR_CRASH,
            ERR_IONIZER,
            ERR_DUSTCOLLECT,
            ERR_IO_COMMUNICATE,
            ERR_COOLANT_LK,
            ERR_COOLANT_TANK_DETACH,
            ERR_MILLINGBUR_NOT_SELECTED,
            ERR_WATER_LEAK,
            ERR_FAILED_TO_WRITE__TOOL_CORRECTION,
            ERR_MINCLIP_REMOVED,
            ERR_MOTOR_VOLTAGE,
            ERR_SYNC_RUN,
            ERR_SD,
            ERR_FULL_ADAPTER,
            ERR_SAME_ADAPTER,
            HEAD_BC_ERROR,
            EXTENDED_GPIO_COMMUNICATION_ERROR,
            ERR_SPINDLE_PURGE_AIR_PRESSURE,
            ERR_SPINDLE_MISMATCH,
            ERR_COLLET_CANNOT_CLOSE,
            ERR_MACHINE_AIR_NOT_DETECTED,
        }

        /// <summary>
        /// Parameters of ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE: the reason in the high byte,
        /// the stocker in the low byte (ErrorDictionary reads the stocker with &amp; 0xFF).
        /// </summary>
        public enum ReleaseToolOfStockerErrorState : uint
        {
            ERR_REASON_RELEASE = 0x0007,
            ERR_REASON_BROKEN_NO_1 = 0x0101,
            ERR_REASON_BROKEN_NO_2,
            ERR_REASON_BROKEN_NO_3,
            ERR_REASON_BROKEN_NO_4,
            ERR_REASON_BROKEN_NO_5,
            ERR_REASON_BROKEN_NO_6,
            ERR_REASON_BROKEN_NO_7,
            ERR_REASON_BROKEN_NO_8,
            ERR_REASON_BROKEN_NO_9,
            ERR_REASON_BROKEN_NO_10,
            ERR_REASON_BROKEN_NO_11,
            ERR_REASON_BROKEN_NO_12,
            ERR_REASON_BROKEN_NO_13,
            ERR_REASON_BROKEN_NO_14,
            ERR_REASON_BROKEN_NO_15,
            ERR_REASON_BROKEN_DUMMY,
            ERR_REASON_TOOLNUMBER_ZERO = 0x0200,
            ERR_REASON_CLEAN_ER8 = 0x0308,
        }

        /// <summary>
        /// Parameters of ERR_COVER_OPEN: which cover is open.
        /// </summary>
        public enum CoverOpenErrorState : uint
        {
            ERR_COVER_OPEN_DWX_GENERAL,
            ERR_COVER_OPEN_DWX_CHANGER,
            ERR_COVER_OPEN_53DC_TOOLCHANGE_COVER_CLOSE,
            ERR_COVER_OPEN_53DC_ADAPTERCHANGE_COVER_CLOSE_NOT_REQUIERD,
            ERR_COVER_OPEN_53DC_ADAPTERCHANGE_COVER_CLOSE_REQUIRED,
        }

        /// <summary>
        /// Parameters of ERR_CRASH: where the collision was.
        /// </summary>
        public enum CrashErrorState : uint
        {
            ERR_CRASH_DWX_CHANGER,
            ERR_CRASH_DWX_DISC_CHANGER,
        }

        /// <summary>
        /// Parameters of ERR_SPINDLE_TURN.
        /// </summary>
        public enum SpindleHallErrorState : uint
        {
            ERR_SPINDLE_HALL_MILLING = 1,
        }

        /// <summary>
        /// Parameters of ERR_DUSTCOLLECT.
        /// </summary>
        public enum DustcollectErrorState : uint
        {
            ERR_DUSCOLLECT_FILTER = 1,
        }

        /// <summary>
        /// Errors the milled data itself may cause (a collision, an overload, a stop in the cut, a
        /// broken tool, a command the machine cannot run): their milling file is uploaded with the
        /// error for checking.
        /// </summary>
        private static readonly ErrorState[] MillingFileUploadTargetErrors =
        {
            ErrorState.ERR_CRASH,
            ErrorState.ERR_AXIS_OUT_OF_RANGE,
            ErrorState.ERR_SPINDLE_OUT_OF_LOAD,
            ErrorState.ERR_SPINDLE_TURN,
            ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_BROKEN,
            ErrorState.ERR_RML_PARAM_NUM,
            ErrorState.ERR_RML_PARAM_RANGE,
            ErrorState.ERR_RML_NO_COMMAND,
            ErrorState.ERR_NC_NO_COMMAND,
            ErrorState.ERR_NC_NO_PARAM,
            ErrorState.ERR_NC_CANNT_EXECUTE,
        };

        /// <summary>
        /// Dry models add the dust collection stopping during the cut.
        /// </summary>
        protected static bool IsDryTargetErrorForMillingFileUpload(ushort errorId)
        {
            return MillingFileUploadTargetErrors.Contains((ErrorState)errorId) || (ErrorState)errorId == ErrorState.ERR_DUSTCOLLECT;
        }

        /// <summary>
        /// Wet models add the coolant flow stopping during the cut.
        /// </summary>
        protected static bool IsWetTargetErrorForMillingFileUpload(ushort errorId)
        {
            return MillingFileUploadTargetErrors.Contains((ErrorState)errorId) || (ErrorState)errorId == ErrorState.ERR_COOLANT_LK;
        }

        /// <summary>
        /// The sequence (correction, run-in, maintenance) the machine runs or last ran, as the
        /// polls read it, and the options it was begun with.
        /// </summary>
        public class CMaintenanceStatus : NotificationObject
        {
            private MaintenanceId _id = MaintenanceId.NONE;
            private MaintenanceState _state = MaintenanceState.NOT_STARTED;
            private uint _remainingSec;
            private uint _spindleRunInStep;
            private uint _spindleRunInMaxStep;

            public MaintenanceId ID
            {
                get { return _id; }
                set { if (_id != value) { _id = value; RaisePropertyChanged(); } }
            }

            public MaintenanceState State
            {
                get { return _state; }
                set { if (_state != value) { _state = value; RaisePropertyChanged(); } }
            }

            public uint RemainingSec
            {
                get { return _remainingSec; }
                set { if (_remainingSec != value) { _remainingSec = value; RaisePropertyChanged(); } }
            }

            public uint SpindleRunInStep
            {
                get { return _spindleRunInStep; }
                set { if (_spindleRunInStep != value) { _spindleRunInStep = value; RaisePropertyChanged(); } }
            }

            public uint SpindleRunInMaxStep
            {
                get { return _spindleRunInMaxStep; }
                set { if (_spindleRunInMaxStep != value) { _spindleRunInMaxStep = value; RaisePropertyChanged(); } }
            }

            /// <summary>
            /// The result of the sequence that ran last; NOT_COMPLETED while none has ended.
            /// </summary>
            public MaintenanceResult LastResult { get; private set; } = MaintenanceResult.NOT_COMPLETED;

            /// <summary>
            /// Set when a sequence ends with a result, until its result has been shown.
            /// </summary>
            public bool IsMaintenanceEnd { get; private set; }

            /// <summary>
            /// The sequence is begun again each time it succeeds, until cancelled.
            /// </summary>
            public bool IsInfiniteLoop { get; set; }

            public AutomaticCorrectionOption OptionList { get; set; }

            /// <summary>
            /// The stockers a looped tool change test runs on, one bit a stocker.
            /// </summary>
            public uint StockerList { get; set; }

            public void UpdateResult(MaintenanceResult result)
            {
                if (LastResult == result)
                {
                    return;
                }
                LastResult = result;
                if (result != MaintenanceResult.NOT_COMPLETED)
                {
                    IsMaintenanceEnd = true;
                }
                RaisePropertyChanged(nameof(LastResult));
            }

            public void ClearMaintenanceEnd()
            {
                IsMaintenanceEnd = false;
            }

            public void Clear()
            {
                ID = MaintenanceId.NONE;
                State = MaintenanceState.NOT_STARTED;
                RemainingSec = 0;
                SpindleRunInStep = 0;
                SpindleRunInMaxStep = 0;
                LastResult = MaintenanceResult.NOT_COMPLETED;
                IsMaintenanceEnd = false;
            }
        }
    }
}
