/*
 * Adapts a native controller wrapper for one disc-changer dry milling machine to the program's
 * shared remote-controller base type. Almost every method calls the matching wrapper method and
 * passes out values through locals that are first set to fallback values. Wrapper enums are turned
 * into the program's own enums, or back, through the read-only lookup tables declared at the top
 * of the class. Status, error, job, maintenance-sequence and setting methods mostly share one
 * pattern: call the wrapper, return false with a fallback value when the call fails, and otherwise
 * translate the value and return true. Features this machine lacks return fixed values or throw.
 * Apart from the constant tables, the only state is the wrapper reference passed to the
 * constructor.
 */
using CControllerWrapper53DC = CYNEVIA.DWX53DC.CControllerWrapper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VPDWX.Models
{
    /// <summary>
    /// Overrides members of DiscChangerDryModelRemoteController. Several public methods here carry
    /// no override keyword, such as the simple automatic correction, collet maintenance and
    /// six-value origin correction methods, so callers reach them only through this concrete type
    /// and not through the base.
    /// </summary>
    public class DWX53DCController : DiscChangerDryModelRemoteController
    {
        #region Parameters
        /// <summary>
        /// Assigned by the constructor and read by almost every method without a null check. It is
        /// internal and not readonly, so code in the same assembly can replace it after
        /// construction. GetAdapterInfo is the one method that tests it for null first.
        /// </summary>
        internal CControllerWrapper53DC _controller = null;

        //
        // これから参照する辞書(ジェネリック コレクション)(ReadOnlyDictionary<TKey, TValue>クラス)の作成
        //
        #region Dictionaries of CControllerWrapper's enum value

        private readonly ReadOnlyDictionary<CControllerWrapper53DC.SimpleStatus, SimpleStatus> _dicSimpleStatus = new ReadOnlyDictionary<CControllerWrapper53DC.SimpleStatus, SimpleStatus>(new Dictionary<CControllerWrapper53DC.SimpleStatus, SimpleStatus>()
        {
            { CControllerWrapper53DC.SimpleStatus.OFFLINE, SimpleStatus.OFFLINE },
            { CControllerWrapper53DC.SimpleStatus.READY, SimpleStatus.READY },
            { CControllerWrapper53DC.SimpleStatus.BUSY, SimpleStatus.BUSY },
            { CControllerWrapper53DC.SimpleStatus.PAUSE, SimpleStatus.PAUSE },
            { CControllerWrapper53DC.SimpleStatus.FINISH, SimpleStatus.FINISH },
            { CControllerWrapper53DC.SimpleStatus.ERROR, SimpleStatus.ERROR },
            { CControllerWrapper53DC.SimpleStatus.COVEROPEN, SimpleStatus.COVEROPEN },
        });

        /// <summary>
        /// Pairs each wrapper operation status with the program member of the same name.
        /// GetOperationStatus and GetMachineStatus use it. Lookups scan the pairs with
        /// FirstOrDefault, so a wrapper value missing from the table gives
        /// default(OperationStatus), numeric zero, instead of throwing KeyNotFoundException.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.OperationStatus, OperationStatus> _dicOperationStatus = new ReadOnlyDictionary<CControllerWrapper53DC.OperationStatus, OperationStatus>(new Dictionary<CControllerWrapper53DC.OperationStatus, OperationStatus>()
        {
            { CControllerWrapper53DC.OperationStatus.OFFLINE, OperationStatus.OFFLINE },
            { CControllerWrapper53DC.OperationStatus.INITIAL, OperationStatus.INITIAL },
            { CControllerWrapper53DC.OperationStatus.READY, OperationStatus.READY },
            { CControllerWrapper53DC.OperationStatus.ERROR, OperationStatus.ERROR },
            { CControllerWrapper53DC.OperationStatus.MILLING, OperationStatus.MILLING },
            { CControllerWrapper53DC.OperationStatus.PAUSE, OperationStatus.PAUSE },
            { CControllerWrapper53DC.OperationStatus.CANCELING, OperationStatus.CANCELING },
            { CControllerWrapper53DC.OperationStatus.SKIPPING, OperationStatus.SKIPPING },
            { CControllerWrapper53DC.OperationStatus.FINISH, OperationStatus.FINISH },
            { CControllerWrapper53DC.OperationStatus.MAINTENANCE, OperationStatus.MAINTENANCE },
        });

        /// <summary>
        /// Read only by GetMachineStatus, which casts the raw PauseStatus field to the wrapper enum
        /// before the lookup. An unlisted value falls back to default(PauseStatus).
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.PauseStatus, PauseStatus> _dicPauseStatus = new ReadOnlyDictionary<CControllerWrapper53DC.PauseStatus, PauseStatus>(new Dictionary<CControllerWrapper53DC.PauseStatus, PauseStatus>()
        {
            { CControllerWrapper53DC.PauseStatus.NONE, PauseStatus.NONE },
            { CControllerWrapper53DC.PauseStatus.PAUSE, PauseStatus.PAUSE },
            { CControllerWrapper53DC.PauseStatus.PAUSING, PauseStatus.PAUSING },
            { CControllerWrapper53DC.PauseStatus.RESUMING, PauseStatus.RESUMING },
            { CControllerWrapper53DC.PauseStatus.WAIT_FOR_RECOVER_PAUSE, PauseStatus.WAIT_FOR_RECOVER_PAUSE },
        });

        /// <summary>
        /// Shared by GetMachineStatus and GetError. Both fetch the wrapper ErrorType first and then
        /// look it up here, so the two methods report the same error type for the same machine
        /// state.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.ErrorType, ErrorType> _dicErrorType = new ReadOnlyDictionary<CControllerWrapper53DC.ErrorType, ErrorType>(new Dictionary<CControllerWrapper53DC.ErrorType, ErrorType>()
        {
            { CControllerWrapper53DC.ErrorType.NONE, ErrorType.NONE },
            { CControllerWrapper53DC.ErrorType.RESUMABLE, ErrorType.RESUMABLE },
            { CControllerWrapper53DC.ErrorType.RECOVERABLE, ErrorType.RECOVERABLE },
            { CControllerWrapper53DC.ErrorType.FATAL, ErrorType.FATAL },
        });
        /// <summary>
        /// Used by GetProcessingJobInfo after it casts the raw JobState field of the wrapper's job
        /// record. To add a job state, add a pair here; an unlisted state falls back to
        /// default(JobState).
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.JobState, JobState> _dicJobState = new ReadOnlyDictionary<CControllerWrapper53DC.JobState, JobState>(new Dictionary<CControllerWrapper53DC.JobState, JobState>()
        {
            { CControllerWrapper53DC.JobState.INITIAL, JobState.INITIAL },
            { CControllerWrapper53DC.JobState.PREPROCESSING, JobState.PREPROCESSING },
            { CControllerWrapper53DC.JobState.PREPROCESSED, JobState.PREPROCESSED },
            { CControllerWrapper53DC.JobState.OUTPUTTING, JobState.OUTPUTTING },
            { CControllerWrapper53DC.JobState.OUTPUTTED, JobState.OUTPUTTED },
            { CControllerWrapper53DC.JobState.MILLING, JobState.MILLING },
            { CControllerWrapper53DC.JobState.COMPLETE, JobState.COMPLETE },
            { CControllerWrapper53DC.JobState.SKIPPED, JobState.SKIPPED },
            { CControllerWrapper53DC.JobState.CANCELED, JobState.CANCELED },
            { CControllerWrapper53DC.JobState.OUTPUT_FAILED, JobState.OUTPUT_FAILED },
            { CControllerWrapper53DC.JobState.UNKNOWN, JobState.UNKNOWN },
        });

        /// <summary>
        /// Translates the ID of the sequence that GetCurrentSequence reports as running. Full
        /// automatic correction and simple automatic correction have separate entries, so a caller
        /// can tell which one is active.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.SeqID, MaintenanceId> _dicSeqID = new ReadOnlyDictionary<CControllerWrapper53DC.SeqID, MaintenanceId>(new Dictionary<CControllerWrapper53DC.SeqID, MaintenanceId>()
        {
            { CControllerWrapper53DC.SeqID.NONE, MaintenanceId.NONE },
            { CControllerWrapper53DC.SeqID.AUTOMATIC_CORRECTION, MaintenanceId.AUTOMATIC_CORRECTION },
            { CControllerWrapper53DC.SeqID.SPINDLE_RUN_IN, MaintenanceId.SPINDLE_RUN_IN },
            { CControllerWrapper53DC.SeqID.MOVE_TO_SPINDLE_REPLACEMENT_POSITION, MaintenanceId.MOVE_TO_SPINDLE_REPLACEMENT_POSITION },
            { CControllerWrapper53DC.SeqID.TOOL_CHANGE_TEST, MaintenanceId.TOOL_CHANGE_TEST },
            { CControllerWrapper53DC.SeqID.COLLET_MAINTENANCE, MaintenanceId.COLLET_MAINTENANCE },
            { CControllerWrapper53DC.SeqID.MOVE_TO_CLEANING_POSITION, MaintenanceId.MOVE_TO_CLEANING_POSITION },
            { CControllerWrapper53DC.SeqID.EMERGENCY_TOOL_RELEASE, MaintenanceId.EMERGENCY_TOOL_RELEASE },
            { CControllerWrapper53DC.SeqID.MOVE_TO_VIEW, MaintenanceId.MOVE_TO_VIEW },
            { CControllerWrapper53DC.SeqID.MOVE_TO_PACKING_POSITION, MaintenanceId.MOVE_TO_PACKING_POSITION },
            { CControllerWrapper53DC.SeqID.CHECK_DISC_ADAPTER, MaintenanceId.CHECK_DISC_ADAPTER },
            { CControllerWrapper53DC.SeqID.FORCE_TOOL_RELEASE, MaintenanceId.FORCE_TOOL_RELEASE },
            { CControllerWrapper53DC.SeqID.CHANGER_AGING_L, MaintenanceId.CHANGER_AGING_L },
            { CControllerWrapper53DC.SeqID.SIMPLE_AUTOMATIC_CORRECTION, MaintenanceId.SIMPLE_AUTOMATIC_CORRECTION },
        });

        /// <summary>
        /// Sequence progress table for GetCurrentSequence. It has four pairs; any other wrapper
        /// value becomes default(MaintenanceState).
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.SeqState, MaintenanceState> _dicSeqState = new ReadOnlyDictionary<CControllerWrapper53DC.SeqState, MaintenanceState>(new Dictionary<CControllerWrapper53DC.SeqState, MaintenanceState>()
        {
            { CControllerWrapper53DC.SeqState.NOT_STARTED, MaintenanceState.NOT_STARTED },
            { CControllerWrapper53DC.SeqState.RUNNING, MaintenanceState.RUNNING },
            { CControllerWrapper53DC.SeqState.CANCELING, MaintenanceState.CANCELING },
            { CControllerWrapper53DC.SeqState.COMPLETED, MaintenanceState.COMPLETED },
        });
        /// <summary>
        /// Unlike most tables, this one maps program IDs to wrapper positions, because the value is
        /// sent to the machine rather than read from it. It also defines which positions count as
        /// supported: IsSupportedCleaningPosition checks its keys, so adding a pair enables the
        /// position for both the check and the move request.
        /// </summary>
        private readonly ReadOnlyDictionary<CleaningPosID, CControllerWrapper53DC.CleaningPos> _dicCleaningPosID = new ReadOnlyDictionary<CleaningPosID, CControllerWrapper53DC.CleaningPos>(new Dictionary<CleaningPosID, CControllerWrapper53DC.CleaningPos>()
        {
            { CleaningPosID.ROTATY_FRONT, CControllerWrapper53DC.CleaningPos.ROTATY_FRONT },
            { CleaningPosID.ROTATY_REAR, CControllerWrapper53DC.CleaningPos.ROTATY_REAR },
            { CleaningPosID.ROTATY_REVERSE, CControllerWrapper53DC.CleaningPos.ROTATY_REVERSE },
            { CleaningPosID.SPINDLE, CControllerWrapper53DC.CleaningPos.SPINDLE },
            { CleaningPosID.DISC_CHANGER, CControllerWrapper53DC.CleaningPos.DISC_CHANGER },
            { CleaningPosID.ROTARY_FRONT_SIDE_AND_DUMMY_PIN, CControllerWrapper53DC.CleaningPos.ROTARY_FRONT_SIDE_AND_DUMMY_PIN },
            { CleaningPosID.ROTARY_BACK_SIDE_AND_ATC, CControllerWrapper53DC.CleaningPos.ROTARY_BACK_SIDE_AND_ATC },
        });

        /// <summary>
        /// Read by GetEmergencyToolReleaseStep to translate the step the wrapper reports for an
        /// emergency tool release in progress.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.EmergencyToolReleaseStep, EmergencyToolReleaseStep> _dicEmerToolReleaseStep = new ReadOnlyDictionary<CControllerWrapper53DC.EmergencyToolReleaseStep, EmergencyToolReleaseStep>(new Dictionary<CControllerWrapper53DC.EmergencyToolReleaseStep, EmergencyToolReleaseStep>()
        {
            { CControllerWrapper53DC.EmergencyToolReleaseStep.NOT_EXECUTING, EmergencyToolReleaseStep.NOT_EXECUTING },
            { CControllerWrapper53DC.EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE, EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE },
            { CControllerWrapper53DC.EmergencyToolReleaseStep.MOVING, EmergencyToolReleaseStep.MOVING },
            { CControllerWrapper53DC.EmergencyToolReleaseStep.WAIT_FOR_COVER_OPEN, EmergencyToolReleaseStep.WAIT_FOR_COVER_OPEN },
        });

        /// <summary>
        /// Targets the model-specific ForceToolReleaseStep_53DC enum rather than a shared one.
        /// GetForceToolReleaseStep uses it, and any step missing here is reported as the zero value
        /// of that enum.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.ForceToolReleaseStep, ForceToolReleaseStep_53DC> _dicForceToolReleaseStep = new ReadOnlyDictionary<CControllerWrapper53DC.ForceToolReleaseStep, ForceToolReleaseStep_53DC>(new Dictionary<CControllerWrapper53DC.ForceToolReleaseStep, ForceToolReleaseStep_53DC>()
        {
            { CControllerWrapper53DC.ForceToolReleaseStep.NOT_EXECUTING, ForceToolReleaseStep_53DC.NOT_EXECUTING },
            { CControllerWrapper53DC.ForceToolReleaseStep.MOVING, ForceToolReleaseStep_53DC.MOVING },
            { CControllerWrapper53DC.ForceToolReleaseStep.WAIT_FOR_MILLING_AREA_COVER_OPEN, ForceToolReleaseStep_53DC.WAIT_FOR_MILLING_AREA_COVER_OPEN },
            { CControllerWrapper53DC.ForceToolReleaseStep.WAIT_FOR_MILLING_AREA_COVER_CLOSE, ForceToolReleaseStep_53DC.WAIT_FOR_MILLING_AREA_COVER_CLOSE },
            { CControllerWrapper53DC.ForceToolReleaseStep.WAIT_FOR_TOOL_AREA_COVER_OPEN, ForceToolReleaseStep_53DC.WAIT_FOR_TOOL_AREA_COVER_OPEN },
            { CControllerWrapper53DC.ForceToolReleaseStep.WAIT_FOR_TOOL_AREA_COVER_CLOSE, ForceToolReleaseStep_53DC.WAIT_FOR_TOOL_AREA_COVER_CLOSE },
            { CControllerWrapper53DC.ForceToolReleaseStep.MOVING_VIEW, ForceToolReleaseStep_53DC.MOVING_VIEW },
            { CControllerWrapper53DC.ForceToolReleaseStep.WAIT_FOR_TOOL_AREA_COVER_OPEN_FOR_RETURN_TOOL, ForceToolReleaseStep_53DC.WAIT_FOR_TOOL_AREA_COVER_OPEN_FOR_RETURN_TOOL },
            { CControllerWrapper53DC.ForceToolReleaseStep.WAIT_FOR_TOOL_AREA_COVER_CLOSE_FOR_RETURN_TOOL, ForceToolReleaseStep_53DC.WAIT_FOR_TOOL_AREA_COVER_CLOSE_FOR_RETURN_TOOL },
            { CControllerWrapper53DC.ForceToolReleaseStep.GET_DUMMY_PIN, ForceToolReleaseStep_53DC.GET_DUMMY_PIN },
            { CControllerWrapper53DC.ForceToolReleaseStep.CLEANING_ADAPTER, ForceToolReleaseStep_53DC.CLEANING_ADAPTER },
            { CControllerWrapper53DC.ForceToolReleaseStep.RETURN_ADAPTER, ForceToolReleaseStep_53DC.RETURN_ADAPTER },
        });

        private readonly ReadOnlyDictionary<CControllerWrapper53DC.CleaningAdapterMode, CleaningAdapterMode> _dicCleaningAdapterMode = new ReadOnlyDictionary<CControllerWrapper53DC.CleaningAdapterMode, CleaningAdapterMode>(new Dictionary<CControllerWrapper53DC.CleaningAdapterMode, CleaningAdapterMode>()
        {
            { CControllerWrapper53DC.CleaningAdapterMode.STANDARD, CleaningAdapterMode.STANDARD },
            { CControllerWrapper53DC.CleaningAdapterMode.HIGH_QUALITY, CleaningAdapterMode.HIGH_QUALITY },
            { CControllerWrapper53DC.CleaningAdapterMode.FAST, CleaningAdapterMode.FAST }
        });
        /// <summary>
        /// Program-to-wrapper direction again, used only by GetFirmwareVersion to choose which CPU
        /// to query. An unlisted TargetCPU is sent as the wrapper enum's default value instead of
        /// being rejected.
        /// </summary>
        private readonly ReadOnlyDictionary<TargetCPU, CControllerWrapper53DC.TargetCPU> _dicTargetCPU = new ReadOnlyDictionary<TargetCPU, CControllerWrapper53DC.TargetCPU>(new Dictionary<TargetCPU, CControllerWrapper53DC.TargetCPU>()
        {
            { TargetCPU.MAIN, CControllerWrapper53DC.TargetCPU.MAIN },
            { TargetCPU.CHANGER, CControllerWrapper53DC.TargetCPU.CHANGER }
        });
        /// <summary>
        /// Used by GetDiscAdapterStockerJobStatus to translate each slot of the magazine status
        /// array one element at a time.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.AdapterMagazineJobStatus, AdapterMagazineJobStatus> _dictMagazineJobStatus = new ReadOnlyDictionary<CControllerWrapper53DC.AdapterMagazineJobStatus, AdapterMagazineJobStatus>(new Dictionary<CControllerWrapper53DC.AdapterMagazineJobStatus, AdapterMagazineJobStatus>()
        {
            { CControllerWrapper53DC.AdapterMagazineJobStatus.NO_USE,     AdapterMagazineJobStatus.NO_USE },
            { CControllerWrapper53DC.AdapterMagazineJobStatus.USE_YET,    AdapterMagazineJobStatus.USE_YET },
            { CControllerWrapper53DC.AdapterMagazineJobStatus.COMPLETED,  AdapterMagazineJobStatus.COMPLETED },
            { CControllerWrapper53DC.AdapterMagazineJobStatus.MILLING,    AdapterMagazineJobStatus.MILLING },
        });

        /// <summary>
        /// Serves the GetEmergencyAdapterReleaseState overload that returns the model-specific
        /// EmergencyAdapterReleaseState_53DC type, not the override that returns the shared enum.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.EmergencyAdapterReleaseState, EmergencyAdapterReleaseState_53DC> _dicEmerAdptReleaseState = new ReadOnlyDictionary<CControllerWrapper53DC.EmergencyAdapterReleaseState, EmergencyAdapterReleaseState_53DC>(new Dictionary<CControllerWrapper53DC.EmergencyAdapterReleaseState, EmergencyAdapterReleaseState_53DC>()
        {
            { CControllerWrapper53DC.EmergencyAdapterReleaseState.NOT_EXECUTING, EmergencyAdapterReleaseState_53DC.NOT_EXECUTING },
            { CControllerWrapper53DC.EmergencyAdapterReleaseState.WAIT_MOVING, EmergencyAdapterReleaseState_53DC.WAIT_MOVING },
            { CControllerWrapper53DC.EmergencyAdapterReleaseState.MOVING, EmergencyAdapterReleaseState_53DC.MOVING },
            { CControllerWrapper53DC.EmergencyAdapterReleaseState.WAIT_FOR_CONFIRM, EmergencyAdapterReleaseState_53DC.WAIT_FOR_CONFIRM },
            { CControllerWrapper53DC.EmergencyAdapterReleaseState.FINISHED, EmergencyAdapterReleaseState_53DC.FINISHED }
        });
        /// <summary>
        /// The member names do not match on both sides for every pair; for example, wrapper
        /// WAIT_COVER_OPEN becomes WAIT_FOR_COVER_OPEN. The pairing therefore rests on this table
        /// alone, and renaming either enum means updating the matching pair here.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.ColletMaintenanceStep, ColletMaintenanceStep_53DC> _dicColletMaintenanceStep = new ReadOnlyDictionary<CControllerWrapper53DC.ColletMaintenanceStep, ColletMaintenanceStep_53DC>(new Dictionary<CControllerWrapper53DC.ColletMaintenanceStep, ColletMaintenanceStep_53DC>()
        {
            { CControllerWrapper53DC.ColletMaintenanceStep.NOT_EXECUTING, ColletMaintenanceStep_53DC.NOT_EXECUTING },
            { CControllerWrapper53DC.ColletMaintenanceStep.MOVING, ColletMaintenanceStep_53DC.MOVING },
            { CControllerWrapper53DC.ColletMaintenanceStep.WAIT_COVER_OPEN, ColletMaintenanceStep_53DC.WAIT_FOR_COVER_OPEN },
            { CControllerWrapper53DC.ColletMaintenanceStep.WAIT_COVER_CLOSE, ColletMaintenanceStep_53DC.WAIT_FOR_COVER_CLOSE },
            { CControllerWrapper53DC.ColletMaintenanceStep.SELECT_DUMMY_PIN, ColletMaintenanceStep_53DC.SELECT_DUMMY_PIN },
            { CControllerWrapper53DC.ColletMaintenanceStep.POST_MOVING, ColletMaintenanceStep_53DC.POST_MOVING },
            { CControllerWrapper53DC.ColletMaintenanceStep.MAINTENANCE_END, ColletMaintenanceStep_53DC.MAINTENANCE_END },
            { CControllerWrapper53DC.ColletMaintenanceStep.SCAN_COLLET_POS, ColletMaintenanceStep_53DC.SCAN_COLLET_POS },
            { CControllerWrapper53DC.ColletMaintenanceStep.REQUEST_RETRY, ColletMaintenanceStep_53DC.REQUEST_RETRY },
            { CControllerWrapper53DC.ColletMaintenanceStep.WAIT_COVER_CLOSE_FOR_RETRY, ColletMaintenanceStep_53DC.WAIT_COVER_CLOSE_FOR_RETRY }
        });

        /// <summary>
        /// Central table behind ConvertSequenceResult, which every GetLast...Result method in this
        /// class uses. A wrapper result added without a pair here is reported as
        /// default(MaintenanceResult), numeric zero, rather than failing.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper53DC.SeqResult, MaintenanceResult> _dicSeqResult = new ReadOnlyDictionary<CControllerWrapper53DC.SeqResult, MaintenanceResult>(new Dictionary<CControllerWrapper53DC.SeqResult, MaintenanceResult>()
        {
            { CControllerWrapper53DC.SeqResult.NOT_COMPLETED, MaintenanceResult.NOT_COMPLETED },
            { CControllerWrapper53DC.SeqResult.SUCCESS, MaintenanceResult.SUCCESS },
            { CControllerWrapper53DC.SeqResult.UNKNOWN, MaintenanceResult.UNKNOWN },
            { CControllerWrapper53DC.SeqResult.CANCELED, MaintenanceResult.CANCELED },
            { CControllerWrapper53DC.SeqResult.DISCONNECTED, MaintenanceResult.DISCONNECTED },
            { CControllerWrapper53DC.SeqResult.FATAL_ERROR, MaintenanceResult.FATAL_ERROR },
            { CControllerWrapper53DC.SeqResult.SYSTEM_ERROR, MaintenanceResult.SYSTEM_ERROR },
            { CControllerWrapper53DC.SeqResult.COVER_OPEN, MaintenanceResult.COVER_OPEN },
            { CControllerWrapper53DC.SeqResult.DISC_ADAPTER_NOT_FOUND, MaintenanceResult.DISC_ADAPTER_NOT_FOUND },
            { CControllerWrapper53DC.SeqResult.CORRECTION_JIG_NOT_FOUND, MaintenanceResult.CORRECTION_JIG_NOT_FOUND },
            { CControllerWrapper53DC.SeqResult.INVALID_VALUE, MaintenanceResult.INVALID_VALUE },
            { CControllerWrapper53DC.SeqResult.DETECTION_PIN_UNDETECTED, MaintenanceResult.DETECTION_PIN_UNDETECTED },
            { CControllerWrapper53DC.SeqResult.DETECTION_PIN_ERROR, MaintenanceResult.DETECTION_PIN_ERROR },
            { CControllerWrapper53DC.SeqResult.SCAN_HIT_FIRST, MaintenanceResult.SCAN_HIT_FIRST },
            { CControllerWrapper53DC.SeqResult.SCAN_RELEASE_FAILURE, MaintenanceResult.SCAN_RELEASE_FAILURE },
            { CControllerWrapper53DC.SeqResult.SCAN_HIT_FAILURE, MaintenanceResult.SCAN_HIT_FAILURE },
            { CControllerWrapper53DC.SeqResult.BUTTON_PRESSED, MaintenanceResult.BUTTON_PRESSED },
            { CControllerWrapper53DC.SeqResult.USB_COMM_FAILURE, MaintenanceResult.USB_COMM_FAILURE },
            { CControllerWrapper53DC.SeqResult.FIRMWARE_VERSION_MISMATCH, MaintenanceResult.FIRMWARE_VERSION_MISMATCH },
            { CControllerWrapper53DC.SeqResult.NOT_HOLD_DUMMY_PIN, MaintenanceResult.NOT_HOLD_DUMMY_PIN },
            { CControllerWrapper53DC.SeqResult.DUMMY_PIN_UNDETECTED, MaintenanceResult.DUMMY_PIN_UNDETECTED },
            { CControllerWrapper53DC.SeqResult.CORRECTION_VERSION_MISMATCH, MaintenanceResult.CORRECTION_VERSION_MISMATCH },
            { CControllerWrapper53DC.SeqResult.MAIN_CLAMP_ADAPTER_EXIST, MaintenanceResult.MAIN_CLAMP_ADAPTER_EXIST },
        });
        #endregion
        #endregion

        /// <summary>
        /// Takes the wrapper without validating it. With a null wrapper, each method that forwards
        /// a call throws NullReferenceException on first use, except GetAdapterInfo, which returns
        /// false.
        /// </summary>
        public DWX53DCController(
            CControllerWrapper53DC controller)
        {
            _controller = controller;
        }

        #region Implementation of DMSDWXRemoteControllerWrapper
        /// <summary>
        /// クライアント（DWX42W）のアプリケーションが対象のDWX-42Wと接続する
        /// </summary>
        /// <returns></returns>
        public override bool Connect()
        {
            // Reports failure without calling the wrapper; this class does not open connections.
            return false;
        }

        /// <summary>
        /// クライアント（DWX42W）のアプリケーションが対象のDWX-42Wと切断する
        /// </summary>
        /// <returns></returns>
        public override bool Disconnect()
        {
            // Like Connect, returns false without contacting the wrapper.
            return false;
        }

        /// <summary>
        /// サーバ（DWXServer）の接続状態を通知する
        /// </summary>
        /// <param name="state">接続状態</param>
        /// <returns></returns>
        public override bool GetConnectingState(out ConnectingState state)
        {
            // The out parameter has to be assigned on every path, so it gets NONE before the fixed
            // failure result.
            state = ConnectingState.NONE;
            return false;
        }

        /// <summary>
        /// 接続完了時の接続先を通知する
        /// </summary>
        /// <param name="name">接続先のコンピュータ名</param>
        /// <param name="bSelf">接続先は自分か(true:自分、false:自分以外)</param>
        /// <param name="port">接続中のポート</param>
        /// <returns></returns>
        public override bool GetConnectingHost(out string name, out bool bSelf, out ConnectionPort port)
        {
            name = string.Empty;
            // new bool() is simply false; it only satisfies the out assignment rule.
            bSelf = new bool();
            port = ConnectionPort.NONE;
            return false;
        }

        /// <summary>
        /// ネットワーク設定を行う
        /// </summary>
        /// <param name="ipaddress">IPアドレス[4]</param>
        /// <param name="subnetmask">サブネットマスク[4]</param>
        /// <param name="gateway">ゲートウェイ[4]</param>
        /// <returns></returns>
        public override bool SetNetworkSettings(byte[] ipaddress, byte[] subnetmask, byte[] gateway)
        {
            return false;
        }

        /// <summary>
        /// ネットワーク設定の取得する
        /// </summary>
        /// <param name="ipaddress">IPアドレス[4]</param>
        /// <param name="subnetmask">サブネットマスク[4]</param>
        /// <param name="gateway">ゲートウェイ[4]</param>
        /// <returns></returns>
        public override bool GetNetworkSettings(out byte[] ipaddress, out byte[] subnetmask, out byte[] gateway)
        {
            // Each out array is a fresh zeroed array of length 4, so a caller that reads them
            // after the false result gets correctly sized zero arrays, not null.
            ipaddress = new byte[4];
            subnetmask = new byte[4];
            gateway = new byte[4];
            return false;
        }

        /// <summary>
        /// MACアドレスの取得する
        /// </summary>
        /// <param name="macaddress">macアドレス</param>
        /// <returns></returns>
        public override bool GetMacAddress(out byte[] macaddress)
        {
            // A zeroed six-byte array for the same reason, again with a fixed false result and no
            // wrapper call.
            macaddress = new byte[6];
            return false;
        }

        /// <summary>
        /// 各情報を更新するためのカウンター値を取得する
        /// </summary>
        /// <param name="count">カウンター値</param>
        /// <returns></returns>
        public override bool GetUpdateCount(out uint count)
        {
            // The wrapper takes the value by ref, which requires a definitely assigned variable.
            // Seeding zero also means a failed call the wrapper did not write to reports 0. Later
            // by-ref forwards in this class follow the same pattern.
            count = 0;
            //バージョン109以降に対応(あえて対応させなかった)
            return _controller.GetUpdateCount(ref count);
        }

        /// <summary>
        /// DWXの簡易ステータスを取得する
        /// </summary>
        /// <param name="status">ステータス</param>
        /// <returns></returns>
        public override bool GetSimpleStatus(out SimpleStatus status)
        {
            // The seed only satisfies the by-ref call; on success the wrapper overwrites it, and
            // on failure OFFLINE is reported regardless.
            CControllerWrapper53DC.SimpleStatus tmpStatus = CControllerWrapper53DC.SimpleStatus.OFFLINE;

            //バージョン109以降に対応(あえて対応させなかった)
            if (!_controller.GetSimpleStatus(ref tmpStatus))
            {
                // A failed query reports OFFLINE together with false, so the out value never holds
                // a stale or default status.
                status = SimpleStatus.OFFLINE;
                return false;
            }

            // Translation example: the wrapper reports BUSY, FirstOrDefault finds the pair whose
            // key is BUSY, and SimpleStatus.BUSY is returned. A wrapper value with no pair
            // produces default(SimpleStatus).
            status = _dicSimpleStatus.FirstOrDefault(x => x.Key == tmpStatus).Value;
            return true;
        }


        /// <summary>
        /// DWXの稼働状態ステータスを取得する
        /// </summary>
        /// <param name="status">ステータス</param>
        /// <returns></returns>
        public override bool GetOperationStatus(out OperationStatus status)
        {
            // Seed for the by-ref call, the same as in GetSimpleStatus.
            CControllerWrapper53DC.OperationStatus tmpStatus = CControllerWrapper53DC.OperationStatus.OFFLINE;

            //バージョン109以降に対応(あえて対応させなかった)
            if (!_controller.GetOperationStatus(ref tmpStatus))
            {
                // On failure this reports OFFLINE, the same fallback used for the simple status.
                status = OperationStatus.OFFLINE;
                return false;
            }

            // Uses the same table as GetMachineStatus, so both methods translate an operation
            // state identically.
            status = _dicOperationStatus.FirstOrDefault(x => x.Key == tmpStatus).Value;
            return true;
        }

        /// <summary>
        /// DWXのステータス情報を取得する
        /// </summary>
        /// <param name="status">ステータス情報</param>
        /// <returns></returns>
        public virtual bool GetMachineStatus(out MachineStatus status)
        {
            //バージョン109以降に対応(あえて対応させなかった)
            CYNEVIA.DWX53DC.MachineStatus machineStatus = new CYNEVIA.DWX53DC.MachineStatus();
            // Created before the wrapper call so the caller gets an empty object, not null, when
            // false is returned; none of its fields are filled in that case.
            status = new MachineStatus();
            // The wrapper fills a machine-status record by ref; the fields below are copied from
            // it only when the call succeeds.
            if (!_controller.GetMachineStatus(ref machineStatus))
            {
                return false;
            }

            // The three raw fields are cast to wrapper enum types so they can match the dictionary
            // keys. For example, a raw error type equal to the wrapper's FATAL member finds the
            // FATAL pair and yields ErrorType.FATAL.
            var enmErrorType = (CControllerWrapper53DC.ErrorType)machineStatus.ErrorType;
            var enmOpStatus = (CControllerWrapper53DC.OperationStatus)machineStatus.OperationStatus;
            var enmPauseStatus = (CControllerWrapper53DC.PauseStatus)machineStatus.PauseStatus;

            // 接続中か
            status.IsConnected = machineStatus.Connect;
            // フライス盤のカバーは開いているか
            status.IsMillingAreaCoverOpen = machineStatus.MillingAreaCoverOpen;
            // ツール置き場カバーは開いているか
            status.IsToolAreaCoverOpen = machineStatus.ToolAreaCoverOpen;
            // アダプタ置き場のカバーは開いているか
            status.IsAdapterAreaCoverOpen = machineStatus.AdapterAreaCoverOpen;
            // 機械は加工中か
            status.IsMilling = machineStatus.WorkingJob;
            // 現在のエラーID
            status.ErrorId = machineStatus.ErrorID;
            // 現在のエラーパラメータ
            status.ErrorParam = machineStatus.ErrorParam;
            // 現在のエラータイプ
            status.ErrorType = _dicErrorType.FirstOrDefault(x => x.Key == enmErrorType).Value;
            // 現在の稼働状態
            status.OperationStatus = _dicOperationStatus.FirstOrDefault(x => x.Key == enmOpStatus).Value;
            // 現在の一時停止状態
            status.PauseStatus = _dicPauseStatus.FirstOrDefault(x => x.Key == enmPauseStatus).Value;
            // 現在装着中のツール番号
            status.ToolNumber = machineStatus.ToolNumber;
            // 実スピンドル回転数(rpm)
            status.SpindleSpeed = machineStatus.SpindleSpeed;
            // Success only after every field is copied. ErrorId, ErrorParam, ToolNumber and
            // SpindleSpeed pass through unchanged, and only the three enum fields go through the
            // lookup tables.
            return true;
        }

        /// <summary>
        /// 最後に使用したストッカ番号を取得する
        /// </summary>
        /// <param name="number">ストッカ番号</param>
        /// <returns></returns>
        public override bool GetCurrentStockerNumber(out uint number)
        {
            //バージョン109以降に対応(あえて対応させなかった)
            number = 0;
            // The stocker number is whatever the wrapper's GetCurrentToolNumber writes; no
            // conversion takes place between the tool number and the stocker number.
            return _controller.GetCurrentToolNumber(ref number);
        }

        /// <summary>
        /// 実スピンドル回転数を取得する
        /// </summary>
        /// <param name="rpm">実スピンドル回転数(rpm)</param>
        /// <returns></returns>
        public override bool GetActualSpindleSpeed(out uint rpm)
        {
            //バージョン109以降に対応(あえて対応させなかった)
            rpm = 0;
            // Speed in rpm is passed through unchanged from the wrapper.
            return _controller.GetActualSpindleSpeed(ref rpm);
        }

        /// <summary>
        /// エラー番号を取得する
        /// </summary>
        /// <param name="id">エラー番号</param>
        /// <param name="param">エラー時のパラメータ</param>
        /// <param name="type">エラーの種類</param>
        /// <returns></returns>
        public override bool GetError(out ushort id, out ushort param, out ErrorType type)
        {
            //バージョン109以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.ErrorType outType = CControllerWrapper53DC.ErrorType.NONE;
            // id and param are zeroed before the by-ref call. After a failure they keep whatever
            // the wrapper wrote, or zero if it wrote nothing, while type is forced to NONE.
            id = 0;
            param = 0;
            if (!_controller.GetError(ref id, ref param, ref outType))
            {
                type = ErrorType.NONE;
                return false;
            }
            // Translated through the same table as GetMachineStatus, so both report the same
            // ErrorType for one machine error.
            type = _dicErrorType.FirstOrDefault(x => x.Key == outType).Value;
            return true;
        }

        /// <summary>
        /// 指定したJOBファイルの出力要求を送る
        /// </summary>
        /// <param name="filePath">ジョブファイルのフルパス</param>
        /// <returns></returns>
        public override bool OutputFile(string filePath)
        {
            // The path is passed unchanged; this method does not check that the file exists or
            // that the path is valid.
            return _controller.OutputFile(filePath);
        }

        /// <summary>
        /// OutputFileのエラーを取得する
        /// </summary>
        /// <param name="errorType">ファイル関連のエラー</param>
        /// <param name="outputFileIndex">ファイル出力時にエラーが発生した際のエラー番号</param>
        /// <param name="errorParam">エラーパラメータ</param>
        /// <returns></returns>
        public override bool GetOutputFileError(out OutputFileErrorType errorType, out uint outputFileIndex, out uint errorParam)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            uint dataType = 0;
            outputFileIndex = 0;
            errorParam = 0;
            // Three by-ref outputs; the error kind arrives as a plain uint, not an enum.
            if (!_controller.GetOutputFileError(ref dataType, ref outputFileIndex, ref errorParam))
            {
                // A failed query reports NONE together with false, whatever the wrapper wrote to
                // dataType.
                errorType = OutputFileErrorType.NONE;
                return false;
            }
            // There is no table here: the number is cast straight to OutputFileErrorType, first to
            // int and then to the enum. A raw value of 2 becomes (OutputFileErrorType)2 whether or
            // not a member with that value exists.
            errorType = (OutputFileErrorType)(int)dataType;
            return true;
        }

        //2016/01/25 Update010 ジョブの一時停止、再開に対応(31) START

        /// <summary>
        /// 実行中のメンテナンス・加工のキャンセル要求を送る
        /// </summary>
        /// <returns></returns>
        public override bool CancelJob()
        {
            //バージョン111以降に対応(あえて対応させなかった)
            return _controller.CancelJob();
        }
        /// <summary>
        /// ジョブの一時停止を要求する
        /// </summary>
        /// <returns></returns>
        public override bool PauseJob()
        {
            //バージョン111以降に対応(あえて対応させなかった)
            return _controller.PauseJob();
        }
        /// <summary>
        /// セーフティドアの開放で一時停止中のジョブの一時停止復帰を要求する
        /// </summary>
        /// <returns></returns>
        public override bool RecoverPauseJob()
        {
            //バージョン111以降に対応(あえて対応させなかった)
            return _controller.RecoverPauseJob();
        }
        /// <summary>
        /// ジョブの再開を要求する
        /// </summary>
        /// <returns></returns>
        public override bool ResumeJob()
        {
            //バージョン111以降に対応(あえて対応させなかった)
            return _controller.ResumeJob();
        }

        //2016/01/25 Update010 ジョブの一時停止、再開に対応(31) _END


        /// <summary>
        /// スキップ(ジョブの飛ばし)の停止要求を送る
        /// </summary>
        /// <returns></returns>
        public override bool SkipJob()
        {
            //バージョン106以降に対応(あえて対応させなかった)
            return _controller.SkipJob();
        }

        /// <summary>
        /// スキップ(ジョブの飛ばし)の中止状態を取得する
        /// </summary>
        /// <param name="isSkipping"></param>
        /// <returns></returns>
        public override bool GetSkipJobState(out bool isSkipping)
        {
            // Does not query the machine; it reports not skipping, together with failure.
            isSkipping = false;
            return false;
        }

        /// <summary>
        /// 実行中の加工ファイル情報を取得する
        /// </summary>
        /// <param name="index">加工ファイル配列番号</param>
        /// <param name="jobInfo">加工ファイル情報</param>
        /// <returns></returns>
        public override bool GetProcessingJobInfo(uint index, out JobInfo jobInfo)
        {
            //バージョン104以降に対応(あえて対応させなかった)
            CYNEVIA.DWX53DC.JobInfo jobInfoFromControllerWrapper = new CYNEVIA.DWX53DC.JobInfo();
            // Allocated first so the out parameter holds an empty JobInfo, not null, when the
            // wrapper call fails.
            jobInfo = new JobInfo();
            // The index is passed as given; it is not checked here against GetProcessingJobCount.
            if (!_controller.GetProcessingJobInfo(index, ref jobInfoFromControllerWrapper))
            {
                return false;
            }

            // KeyValuePairの変換が面倒そうだから(KeyでEnumと引き当てたときにcastできる気がしない)F&Cで
            jobInfo.JobID = jobInfoFromControllerWrapper.JobID;
            // The raw JobState is cast to the wrapper enum and then looked up. For example, a raw
            // state equal to the wrapper's MILLING member becomes JobState.MILLING, and an
            // unlisted value becomes default(JobState).
            jobInfo.JobState = _dicJobState.FirstOrDefault(jobState => jobState.Key == (CControllerWrapper53DC.JobState)jobInfoFromControllerWrapper.JobState).Value;
            jobInfo.JobName = jobInfoFromControllerWrapper.JobName;
            // RemainingSec and EstimatedSec are copied as they are, so they keep the wrapper's
            // unit and values.
            jobInfo.RemainingSec = jobInfoFromControllerWrapper.RemainingSec;
            jobInfo.EstimatedSec = jobInfoFromControllerWrapper.EstimatedSec;
            // The target array has the same length as the wrapper's array; three adapter IDs give
            // an int[3], and an empty source gives an empty array.
            jobInfo.AdapterIds = new int[jobInfoFromControllerWrapper.AdapterIds.Length];
            for(int i = 0; i < jobInfo.AdapterIds.Length; i++)
            {
                // Convert.ToInt32 accepts the element's numeric type and throws OverflowException
                // if a value is outside the int range.
                jobInfo.AdapterIds[i] = Convert.ToInt32(jobInfoFromControllerWrapper.AdapterIds[i]);
            }
            return true;
        }

        /// <summary>
        /// 加工ファイルの数を取得する
        /// </summary>
        /// <param name="count">加工ファイルの数</param>
        /// <returns></returns>
        public override bool GetProcessingJobCount(out uint count)
        {
            //バージョン104以降に対応(あえて対応させなかった)
            count = 0;
            // The job count is passed through; it is the upper bound callers use for the indices
            // taken by GetProcessingJobInfo and DeleteProcessingJob.
            return _controller.GetProcessingJobCount(ref count);
        }

        /// <summary>
        /// 実行中ジョブのindex番号を取得する
        /// </summary>
        /// <param name="index">実行中の加工データの配列番号(idx) 全てのジョブが完了した場合は-1を返す</param>
        /// <returns></returns>
        public override bool GetCurrentJobIndex(out int index)
        {
            // The parameter is a signed int so the wrapper can report a negative index; zero is
            // only the seed for the by-ref call.
            index = 0;
            return _controller.GetCurrentJobIndex(ref index);
        }

        /// <summary>
        /// 実行中(もしくは完了した)加工ファイルを削除する
        /// </summary>
        /// <param name="index">加工ファイルの配列番号</param>
        /// <returns></returns>
        public override bool DeleteProcessingJob(uint index)
        {
            //バージョン104以降に対応(あえて対応させなかった)
            return _controller.DeleteProcessingJob(index);
        }

        /// <summary>
        /// ジョブの入れ替えを行う[FW2.0～]
        /// </summary>
        /// <param name="srcIndex">移動元の配列番号</param>
        /// <param name="dstIndex">移動先の配列番号</param>
        /// <returns></returns>
        public override bool ChangeJobOrder(uint srcIndex, uint dstIndex)
        {

            // Both indices go to the wrapper without a bounds check or any swap logic in this
            // class.
            return _controller.ChangeJobOrder(srcIndex, dstIndex);
        }

        /// <summary>
        /// 加工経過時間を取得する
        /// </summary>
        /// <param name="sec">加工経過時間[秒]</param>
        /// <returns></returns>
        public override bool GetJobElapsedTime(out uint sec)
        {
            //バージョン106以降に対応(あえて対応させなかった)
            sec = 0;
            // Elapsed seconds, passed through.
            return _controller.GetJobElapsedTime(ref sec);
        }

        /// <summary>
        /// 各加工ファイルの推定処理時間の合計の残り時間を取得する
        /// </summary>
        /// <param name="sec">各加工ファイルの推定処理時間の合計の残り時間[秒]</param>
        /// <returns></returns>
        public override bool GetTotalJobRemainingTime(out uint sec)
        {
            //バージョン106以降に対応(あえて対応させなかった)
            sec = 0;
            // Remaining seconds, passed through.
            return _controller.GetTotalJobRemainingTime(ref sec);
        }

        /// <summary>
        /// 各処理の推定時間を取得する
        /// </summary>
        /// <param name="sec">各加工ファイルの推定処理時間の合計[秒]</param>
        /// <returns></returns>
        public override bool GetTotalJobEstimatedTime(out uint sec)
        {
            //バージョン106以降に対応(あえて対応させなかった)
            sec = 0;
            // Estimated seconds, passed through.
            return _controller.GetTotalJobEstimatedTime(ref sec);
        }

        /// <summary>
        /// 加工ファイルの前処理が完了したか否かを取得する
        /// </summary>
        /// <param name="isCompleted">前処理完了状態(true: 完了 false:処理中)</param>
        /// <returns></returns>
        public override bool GetIsPreprocessCompleted(out bool isCompleted)
        {
            // Holds the busy flag from the private helper, not a completed flag; the two have
            // opposite meanings.
            bool ret = false;
            // Reuses GetJobPreprocessStatus instead of calling the wrapper directly, so the
            // busy-to-completed inversion is done in one place.
            if (!this.GetJobPreprocessStatus(out ret))
            {
                // A failed query reports not completed, so a caller polling for completion keeps
                // waiting.
                isCompleted = false;
                return false;
            }
            else
            {
                // Inverts the flag: busy true gives completed false, and busy false gives
                // completed true.
                isCompleted = !ret;
                return true;
            }
        }

        /// <summary>
        /// JOB ファイルの前処理が実施中かどうかを取得
        /// </summary>
        /// <param name="isBusy"></param>
        /// <returns></returns>
        private bool GetJobPreprocessStatus(out bool isBusy)
        {
            // The seed is true, so a value the wrapper does not write reads as still busy, which
            // GetIsPreprocessCompleted then reports as not completed.
            isBusy = true;
            return _controller.GetJobPreprocessStatus(ref isBusy);
        }

        /// <summary>
        /// 変換エラー情報を取得する
        /// </summary>
        /// <param name="ID">変換エラー番号</param>
        /// <param name="param">変換エラーパラメータ</param>
        /// <param name="filePath">変換エラー発生した変換先ファイルのフルパス名</param>
        /// <returns></returns>
        public override bool GetJobPreprocessError(out PreprocessError ID, out uint param, out string filePath)
        {
            //バージョン106以降に対応(あえて対応させなかった)
            ID = PreprocessError.NONE;
            // The wrapper is not queried here; NONE, 0 and an empty path are returned with
            // success, so a caller always sees no preprocessing error from this method.
            param = 0;
            filePath = string.Empty;
            return true;
        }


        /// <summary>
        /// 現在実行中のメンテナンスを取得する
        /// </summary>
        /// <param name="ID">メンテナンスID</param>
        /// <param name="state">進捗状態</param>
        /// <returns></returns>
        public override bool GetCurrentSequence(out MaintenanceId ID, out MaintenanceState state)
        {
            // バージョン110以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqID tmpID = CControllerWrapper53DC.SeqID.NONE;
            // Both seeds only satisfy the by-ref call; the failure branch replaces them with
            // explicit fallbacks.
            CControllerWrapper53DC.SeqState tmpState = CControllerWrapper53DC.SeqState.NOT_STARTED;
            if (!_controller.GetCurrentSequence(ref tmpID, ref tmpState))
            {
                // On failure both out values fall back to no sequence and NOT_STARTED.
                ID = MaintenanceId.NONE;
                state = MaintenanceState.NOT_STARTED;
                return false;
            }

            // ID and state are translated separately. For example, wrapper SPINDLE_RUN_IN with
            // RUNNING gives MaintenanceId.SPINDLE_RUN_IN with MaintenanceState.RUNNING.
            ID = _dicSeqID.FirstOrDefault(x => x.Key == tmpID).Value;
            state = _dicSeqState.FirstOrDefault(x => x.Key == tmpState).Value;
            return true;
        }

        /// <summary>
        /// 現在実行中のメンテナンスのキャンセルを要求する
        /// </summary>
        /// <returns></returns>
        public override bool CancelCurrentSequence()
        {
            // バージョン110以降に対応(あえて対応させなかった)
            return _controller.CancelCurrentSequence();
        }

        /// <summary>
        /// 自動補正を中断する
        /// </summary>
        /// <returns></returns>
        public override bool AbortCurrentSequence()
        {
            // Every call throws System.Exception, so a caller using the base type gets an
            // exception here instead of a bool. CancelCurrentSequence is the variant that reaches
            // the wrapper.
            throw new Exception("Not supported.");
        }
        /// <summary>
        /// 自動補正要求
        /// </summary>
        /// <param name="required">true:自動補正による加工誤差の補正が必要、false:自動補正による加工誤差の補正は不要</param>
        /// <returns></returns>
        public override bool GetAutomaticCorrectionRequirement(out bool required)
        {
            //バージョン108以降に対応(あえて対応させなかった)
            required = false;
            // The requirement flag is passed through; it starts false, so an unwritten value means
            // correction is not required.
            return _controller.GetAutomaticCorrectionRequirement(ref required);
        }

        /// <summary>
        /// 自動補正の開始を要求
        /// </summary>
        /// <param name="clearOffsetList">自動補正リストを初期化して、データ取得を行う場合はtrue</param>
        /// <returns></returns>
        public override bool BeginAutomaticCorrection(AutomaticCorrectionOption clearOffsetList)
        {
            // Starts from NONE and ORs in only the two flags recognised below; any other bits set
            // in the argument are dropped. Example: CLEAR_FIRST | DETAIL_PROCESS_LOG sets both
            // wrapper flags, and NONE sends NONE.
            CControllerWrapper53DC.AutomaticCorrectionOption controllerOption = CControllerWrapper53DC.AutomaticCorrectionOption.NONE;
            // HasFlag is true when every bit of CLEAR_FIRST is set in the argument, regardless of
            // any other bits.
            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.CLEAR_FIRST))
            {
                controllerOption |= CControllerWrapper53DC.AutomaticCorrectionOption.CLEAR_FIRST;
            }
            // DETAIL_PROCESS_LOG is tested separately, so the two flags map independently of each
            // other.
            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.DETAIL_PROCESS_LOG))
            {
                controllerOption |= CControllerWrapper53DC.AutomaticCorrectionOption.DETAIL_PROCESS_LOG;
            }

            //バージョン108以降に対応(あえて対応させなかった)
            return _controller.BeginAutomaticCorrection(controllerOption);
        }

        /// <summary>
        /// 自動補正に要する時間を取得する
        /// </summary>
        /// <param name="sec">必要時間(秒)</param>
        /// <returns></returns>
        public override bool GetAutomaticCorrectionRequireTime(out uint sec)
        {
            //バージョン108以降に対応(あえて対応させなかった)
            sec = 0;
            // The wrapper calls this value the necessary time; it maps onto the base member's
            // require-time name with no conversion of the seconds.
            return _controller.GetAutomaticCorrectionNecessaryTime(ref sec);
        }

        /// <summary>
        /// 自動補正の残り時間を取得する
        /// </summary>
        /// <param name="sec">自動補正処理の残り時間[秒]</param>
        /// <returns></returns>
        public override bool GetAutomaticCorrectionRemainingTime(out uint sec)
        {
            //バージョン108以降に対応(あえて対応させなかった)
            sec = 0;
            // Remaining correction seconds, passed through.
            return _controller.GetAutomaticCorrectionRemainingTime(ref sec);
        }

        /// <summary>
        /// 自動補正の結果を取得する
        /// </summary>
        /// <param name="result">アラーム処理実行結果種別</param>
        /// <returns></returns>
        public override bool GetLastAutomaticCorrectionResult(out MaintenanceResult result)
        {
            //バージョン108以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Result queries share one shape: seed NOT_COMPLETED, report NOT_COMPLETED with false
            // if the wrapper fails, otherwise translate through ConvertSequenceResult.
            if (!_controller.GetLastAutomaticCorrectionResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Example: wrapper CORRECTION_JIG_NOT_FOUND becomes
            // MaintenanceResult.CORRECTION_JIG_NOT_FOUND.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        /// <summary>
        /// 自動補正要求
        /// </summary>
        /// <param name="required">true:シンプル自動補正による加工誤差の補正が必要、false:シンプル自動補正による加工誤差の補正は不要</param>
        /// <returns></returns>
        public bool GetSimpleAutomaticCorrectionRequirement(out bool required)
        {
            //バージョン108以降に対応(あえて対応させなかった)
            required = false;
            // A separate requirement query for the simple correction, independent of
            // GetAutomaticCorrectionRequirement.
            return _controller.GetSimpleAutomaticCorrectionRequirement(ref required);
        }

        /// <summary>
        /// シンプル自動補正の開始を要求
        /// </summary>
        /// <param name="optionList">シンプル自動補正を行う場合のオプション</param>
        /// <returns></returns>
        public bool BeginSimpleAutomaticCorrection(SimpleAutomaticCorrectionOption_53DC optionList)
        {
            // The simple variant supports fewer options: only DETAIL_PROCESS_LOG is carried over,
            // so an input of NONE or any other bit sends NONE.
            CControllerWrapper53DC.SimpleAutomaticCorrectionOption controllerOption = CControllerWrapper53DC.SimpleAutomaticCorrectionOption.NONE;
            if (optionList.HasFlag(SimpleAutomaticCorrectionOption_53DC.DETAIL_PROCESS_LOG))
            {
                controllerOption |= CControllerWrapper53DC.SimpleAutomaticCorrectionOption.DETAIL_PROCESS_LOG;
            }

            //バージョン108以降に対応(あえて対応させなかった)
            return _controller.BeginSimpleAutomaticCorrection(controllerOption);
        }

        /// <summary>
        /// シンプル自動補正の結果を取得する
        /// </summary>
        /// <param name="result">シンプル自動補正の結果</param>
        /// <returns></returns>
        public bool GetLastSimpleAutomaticCorrectionResult(out MaintenanceResult result)
        {
            //バージョン108以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Same result pattern as the full automatic correction, but read from the simple
            // correction's own last result.
            if (!_controller.GetLastSimpleAutomaticCorrectionResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Translated through the shared SeqResult table, so both correction kinds report
            // results in the same enum.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        /// <summary>
        /// スピンドルランインの指定した種類が使用可能か確認する
        /// </summary>
        /// <param name="type">ランイン種別</param>
        /// <returns></returns>
        public override bool IsEnableSpindleRunInType(SpindleRunInType type)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            switch(type)
            {
                // Only the NORMAL (default) run-in type exists for this model. BeginSpindleRunIn, the
                // require-time query and the requirement query below follow the same rule.
                case SpindleRunInType.NORMAL:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// スピンドルランインの開始を要求する
        /// </summary>
        /// <param name="type">ランイン種別</param>
        /// <returns></returns>
        public override bool BeginSpindleRunIn(SpindleRunInType type)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            switch (type)
            {
                // The wrapper's BeginSpindleRunIn takes no type argument, so the type only decides
                // whether the call is made at all.
                case SpindleRunInType.NORMAL:
                    return _controller.BeginSpindleRunIn();
                default:
                    // Any other run-in type returns false without sending anything to the machine.
                    return false;
            }
        }

        /// <summary>
        /// スピンドルランイン
        /// <paramref name="step">ステップ</param>
        /// <paramref name="maxstep">トータルステップ</param>
        /// </summary>
        public override bool GetSpindleRunInStep(out uint step, out uint maxstep)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            step = 0;
            // Step and total are both seeded to zero before the by-ref call and are returned as
            // the wrapper writes them.
            maxstep = 0;
            return _controller.GetSpindleRunInStep(ref step, ref maxstep);
        }

        /// <summary>
        /// スピンドルランインの必要時間を取得する
        /// </summary>
        /// <param name="type">ランイン種別</param>
        /// <param name="sec">必要時間(秒)</param>
        /// <returns></returns>
        public override bool GetSpindleRunInRequireTime(SpindleRunInType type, out uint sec)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            sec = 0;
            // Seeded first, so an unsupported type returns false with zero seconds.
            switch (type)
            {
                case SpindleRunInType.NORMAL:
                    // As with BeginSpindleRunIn, the wrapper call carries no type because only
                    // NORMAL reaches it.
                    return _controller.GetSpindleRunInRequireTime(ref sec);
                default:
                    // Other run-in types report failure, and sec stays at its zero seed.
                    return false;
            }
        }

        /// <summary>
        /// スピンドルランインの残り時間を取得する
        /// </summary>
        /// <param name="sec">スピンドルランイン処理の残り時間[秒]</param>
        /// <returns></returns>
        public override bool GetSpindleRunInRemainingTime(out uint sec)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            sec = 0;
            // Remaining run-in seconds, passed through.
            return _controller.GetSpindleRunInRemainingTime(ref sec);
        }

        /// <summary>
        /// スピンドルランインの結果を取得する
        /// </summary>
        /// <param name="result">アラーム処理実行結果種別</param>
        /// <returns></returns>
        public override bool GetLastSpindleRunInResult(out MaintenanceResult result)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Reads the result of the last run-in with the shared result pattern.
            if (!_controller.GetLastSpindleRunInResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Example: wrapper COVER_OPEN becomes MaintenanceResult.COVER_OPEN.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        /// <summary>
        /// スピンドルランインの実施要求
        /// </summary>
        /// <param name="type">スピンドルランインの種類</param>
        /// <param name="required">true:スピンドルランインが必要、false:スピンドルランインは不要</param>
        /// <returns></returns>
        public override bool GetSpindleRunInRequirement(SpindleRunInType type, out bool required)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            required = false;
            // Set before the switch so an unsupported type returns false with required still
            // false.
            switch (type)
            {
                case SpindleRunInType.NORMAL:
                    // Only NORMAL reaches the wrapper's requirement query.
                    return _controller.GetSpindleRunInRequirement(ref required);
                default:
                    // Any other type reports failure without a wrapper call.
                    return false;
            }
        }

        /// <summary>
        /// スピンドル交換位置の移動の開始を要求する
        /// </summary>
        /// <returns></returns>
        public override bool BeginMoveToSpindleReplacementPosition()
        {
            //バージョン110以降に対応(あえて対応させなかった)
            return _controller.BeginMoveToSpindleReplacementPosition();
        }

        /// <summary>
        /// 最後に実行したスピンドル交換位置の移動の結果を取得する
        /// </summary>
        /// <param name="result">アラーム処理実行結果種別</param>
        /// <returns></returns>
        public override bool GetLastMoveToSpindleReplacementPositionResult(out MaintenanceResult result)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Result of the last move to the spindle replacement position, shared result pattern.
            if (!_controller.GetLastMoveToSpindleReplacementPositionResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Translated through ConvertSequenceResult like the other sequence results.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        /// <summary>
        /// ツール交換テストを行う
        /// </summary>
        /// <param name="stockerlist">ストッカーリスト</param>
        /// <returns></returns>
        public override bool BeginToolChangeTest(uint stockerList)
        {
            //バージョン110以降に対応(あえてしていない)
            return false;
        }

        /// <summary>
        /// 最後に実行したツール交換テストの結果を取得する
        /// </summary>
        /// <param name="result">アラーム処理実行結果種別</param>
        /// <returns></returns>
        public override bool GetLastToolChangeTestResult(out MaintenanceResult result)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            result = MaintenanceResult.NOT_COMPLETED;
            // The wrapper is not queried; it reports NOT_COMPLETED with false, consistent with
            // BeginToolChangeTest, which also returns false without starting anything.
            return false;
        }

        /// <summary>
        /// 指定した洗浄位置が対応しているか否か
        /// </summary>
        /// <param name="posID"></param>
        /// <returns></returns>
        public override bool IsSupportedCleaningPosition(CleaningPosID posID)
        {
            // Membership in the position table; SPINDLE gives true, and any CleaningPosID not
            // listed gives false. BeginMoveToCleaningPosition looks up the same table without this
            // check, so an unlisted ID would be sent as the wrapper enum's default value.
            return _dicCleaningPosID.ContainsKey(posID);
        }

        /// <summary>
        /// 指定位置の移動の開始を要求する
        /// </summary>
        /// <param name="posID">洗浄位置の種類</param>
        /// <returns></returns>
        public override bool BeginMoveToCleaningPosition(CleaningPosID posID)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            return _controller.BeginMoveToCleaningPosition(_dicCleaningPosID.FirstOrDefault(x => x.Key == posID).Value);
        }

        /// <summary>
        /// 最後に実行した指定位置の移動の結果を取得する
        /// </summary>
        /// <param name="result">アラーム処理実行結果種別</param>
        /// <returns></returns>
        public override bool GetLastMoveToCleaningPositionResult(out MaintenanceResult result)
        {
            //バージョン110以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Result of the last move to a cleaning position; the position itself is not part of
            // the result.
            if (!_controller.GetLastMoveToCleaningPositionResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Example: wrapper SUCCESS becomes MaintenanceResult.SUCCESS.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        /// <summary>
        /// 梱包位置の移動開始を要求する
        /// </summary>
        /// <returns></returns>
        public bool BeginMoveToPackingPosition()
        {
            //バージョン126以降に対応(あえて対応させなかった)
            return _controller.BeginMoveToPackingPosition();
        }

        /// <summary>
        /// 最後に実行した梱包位置の移動結果を取得する
        /// </summary>
        /// <param name="result">アラーム処理実行結果種別</param>
        /// <returns></returns>
        public bool GetLastMoveToPackingPositionResult(out MaintenanceResult result)
        {
            //バージョン126以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Result of the last move to the packing position, using the same pattern.
            if (!_controller.GetLastMoveToPackingPositionResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Shared translation through ConvertSequenceResult.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        /// <summary>
        /// ツールの緊急解放の要求有無を取得する
        /// </summary>
        /// <param name="required"></param>
        /// <returns></returns>
        public bool GetEmergencyToolReleaseRequirement(out bool required)
        {
            //バージョン126以降に対応(あえて対応させなかった)
            required = false;
            // Requirement flag for an emergency tool release, seeded false and passed through.
            return _controller.GetEmergencyToolReleaseRequirement(ref required);
        }

        /// <summary>
        /// ツールの緊急解放の開始を要求する
        /// </summary>
        /// <returns></returns>
        public override bool BeginEmergencyToolRelease()
        {
            //バージョン126以降に対応(あえて対応させなかった)
            return _controller.BeginEmergencyToolRelease();
        }

        /// <summary>
        /// ツールの緊急解放の実行状況を取得する
        /// </summary>
        /// <param name="step">ツールの緊急解放の実行状況</param>
        /// <returns></returns>
        public override bool GetEmergencyToolReleaseStep(out EmergencyToolReleaseStep step)
        {
            //バージョン126以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.EmergencyToolReleaseStep tmpStep = CControllerWrapper53DC.EmergencyToolReleaseStep.NOT_EXECUTING;
            // Reads the current step of an emergency tool release started with
            // BeginEmergencyToolRelease.
            if (!_controller.GetEmergencyToolReleaseStep(ref tmpStep))
            {
                // A failed query reports NOT_EXECUTING, so a caller polling the step does not see
                // a stale step.
                step = EmergencyToolReleaseStep.NOT_EXECUTING;
                return false;
            }
            // Example: wrapper WAIT_FOR_COVER_CLOSE becomes
            // EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE.
            step = _dicEmerToolReleaseStep.FirstOrDefault(x => x.Key == tmpStep).Value;
            return true;
        }

        /// <summary>
        /// ツールの緊急解放の結果を取得する
        /// </summary>
        /// <param name="result">アラーム処理実行結果種別</param>
        /// <returns></returns>
        public override bool GetLastEmergencyToolReleaseResult(out MaintenanceResult result)
        {
            //バージョン126以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Result of the last emergency tool release, shared result pattern.
            if (!_controller.GetLastEmergencyToolReleaseResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Translated through ConvertSequenceResult.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        /// <summary>
        /// View位置の移動の開始を要求する
        /// </summary>
        /// <returns></returns>
        public override bool BeginMoveToView()
        {
            //バージョン126以降に対応(あえて対応させなかった)
            return _controller.BeginMoveToView();
        }

        /// <summary>
        /// 前回のView位置移動の結果を取得する
        /// </summary>
        /// <param name="result">アラーム処理実行結果種別</param>
        /// <returns></returns>
        public override bool GetLastMoveToViewResult(out MaintenanceResult result)
        {
            //バージョン126以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Result of the last move to the view position.
            if (!_controller.GetLastMoveToViewResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Translated through ConvertSequenceResult.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        /// <summary>
        /// 強制ツールリリースの開始を要求する
        /// </summary>
        /// <returns></returns>
        public bool BeginForceToolRelease()
        {
            //バージョン126以降に対応(あえて対応させなかった)
            return _controller.BeginForceToolRelease();
        }
        /// <summary>
        /// 強制ツールリリースの実行状況を取得する
        /// </summary>
        /// <param name="step">強制ツールリリースの実行状況</param>
        /// <returns></returns>
        public bool GetForceToolReleaseStep(out ForceToolReleaseStep_53DC step)
        {
            //バージョン126以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.ForceToolReleaseStep tmpStep = CControllerWrapper53DC.ForceToolReleaseStep.NOT_EXECUTING;
            // Reads the step of a force tool release started with BeginForceToolRelease.
            if (!_controller.GetForceToolReleaseStep(ref tmpStep))
            {
                // Fallback step on failure, using the model-specific enum.
                step = ForceToolReleaseStep_53DC.NOT_EXECUTING;
                return false;
            }
            // Example: wrapper GET_DUMMY_PIN becomes ForceToolReleaseStep_53DC.GET_DUMMY_PIN.
            step = _dicForceToolReleaseStep.FirstOrDefault(x => x.Key == tmpStep).Value;
            return true;
        }
        /// <summary>
        /// 前回の強制ツールリリースの結果を取得する
        /// </summary>
        /// <param name="result">アラーム処理実行結果種別</param>
        /// <returns></returns>
        public bool GetLastForceToolReleaseResult(out MaintenanceResult result)
        {
            //バージョン126以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Result of the last force tool release, shared result pattern.
            if (!_controller.GetLastForceToolReleaseResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Translated through ConvertSequenceResult.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        /// <summary>
        /// 機械状態をリセットする
        /// </summary>
        /// <returns></returns>
        public virtual bool ResetMachineCondition()
        {
            //バージョン108以降に対応(あえて対応させなかった)
            return _controller.ResetMachineCondition();
        }

        /// <summary>
        /// 集塵機のON、OFFを切り替える
        /// </summary>
        /// <param name="bOn">true:ON false:OFF</param>
        /// <returns></returns>
        public override bool TurnOnDustCollector(bool bOn)
        {
            //バージョン119以降に対応(あえて対応させなかった)
            return _controller.TurnOnDustCollector(bOn);
        }

        /// <summary>
        /// 集塵機のONまたはOFFを取得する
        /// </summary>
        /// <param name="bOn">true:ON false:OFF</param>
        /// <returns></returns>
        public override bool GetDustCollectorState(out bool bOn)
        {
            //バージョン119以降に対応(あえて対応させなかった)
            bOn = false;
            // The wrapper getter is named GetDustCollectorOn; the flag is passed through without
            // change.
            return _controller.GetDustCollectorOn(ref bOn);
        }

        #region DiscChanger機種インタフェース

        /// <summary>
        /// クランパ状態の汚れ除去動作の難易度を設定する
        /// </summary>
        /// <param name="mode">難易度(0:標準(低難易度)、1:高品質(高難易度)、2:高速(低難易度) その他の値:標準(低難易度))</param>
        /// <returns></returns>
        public bool SetCleaningAdapterMode(byte mode)
        {
            // The byte goes to the wrapper as it is, with no range check or enum conversion here;
            // for example, 7 is forwarded as 7.
            return _controller.SetCleaningAdapterMode(mode);
        }

        /// <summary>
        /// クランパ状態の汚れ除去動作の難易度を取得する
        /// </summary>
        /// <param name="mode">難易度(0:標準(低難易度)、1:高品質(高難易度)、2:高速(低難易度) その他の値:標準(低難易度))</param>
        /// <returns></returns>
        public bool GetCleaningAdapterMode(out byte mode)
        {
            // Seeded to zero before the by-ref read; the mode byte is returned unchanged.
            mode = 0;
            return _controller.GetCleaningAdapterMode(ref mode);
        }

        /// <summary>
        /// フロントパネルのON、OFFを切り替える
        /// </summary>
        /// <param name="bOn">true:ON false:OFF</param>
        /// <returns></returns>
        public bool TurnOnStatusLight(bool bOn)
        {
            // Forwards the on/off flag directly to the wrapper.
            return _controller.TurnOnStatusLight(bOn);
        }

        //
        //設定関連
        //

        /// <summary>
        /// ツールの名称を設定する
        /// </summary>
        /// <param name="typeNumber">ツール種類番号</param>
        /// <param name="name">ツール名称</param>
        /// <returns></returns>
        public override bool SetToolName(uint typeNumber, string name)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetToolName(typeNumber, name);
        }
        /// <summary>
        /// ツールの名称を取得する
        /// </summary>
        /// <param name="typeNumber">ツール種類番号</param>
        /// <param name="name">ツール名称</param>
        /// <returns></returns>
        public override bool GetToolName(uint typeNumber, out string name)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            name = String.Empty;
            // Seeded with an empty string so the by-ref string is never null before the call.
            return _controller.GetToolName(typeNumber, ref name);
        }
        /// <summary>
        /// ツールの寿命、稼働状況を設定する
        /// </summary>
        /// <param name="typeNumber">ツール種類番号</param>
        /// <param name="lifeTime">ツール寿命(秒)</param>
        /// <param name="workTime">ツールの稼働状況[6]</param>
        /// <returns></returns>
        public override bool SetToolWorkTime(uint typeNumber, int lifeTime, int[] workTime)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetToolWorkTime(typeNumber, lifeTime, workTime);
        }
        /// <summary>
        /// ツールの寿命、稼働状況を取得する
        /// </summary>
        /// <param name="typeNumber">ツール種類番号</param>
        /// <param name="lifeTime">ツール寿命(秒)</param>
        /// <param name="workTime">ツールの稼働状況[6]</param>
        /// <returns></returns>
        public override bool GetToolWorkTime(uint typeNumber, out int lifeTime, out int[] workTime)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.GetToolWorkTime(typeNumber, out lifeTime, out workTime);
        }
        /// <summary>
        /// 寿命時間を超えたツールの状態を取得する
        /// </summary>
        /// <param name="bOver">bOver[スロット番号][ツールの型番]</param>
        /// <returns>成功/失敗</returns>
        public override bool GetOverToolLifeTime(out bool[][] bOver)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.GetOverToolLifeTime(out bOver);
        }

        /// <summary>
        /// 寿命時間間近のツールの状態を取得する
        /// </summary>
        /// <param name="bNear">bNear[スロット番号][ツールの型番]</param>
        /// <returns>成功/失敗</returns>
        public override bool GetNearToolLifeTime(out bool[][] bNear)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.GetNearToolLifeTime(out bNear);
        }
        /// <summary>
        /// ツールの挿入位置間隔を設定する
        /// </summary>
        /// <param name="stockerNumber">ストッカ番号</param>
        /// <param name="typeNumber">ツールの種類</param>
        /// <param name="subIndex">ツールの種類ごとに割り振った番号(0起算)</param>
        /// <returns></returns>
        public override bool SetInsertedTool(uint stockerNumber, uint typeNumber, uint subIndex)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetInsertedTool(stockerNumber, typeNumber, subIndex);
        }
        /// <summary>
        /// ツールの挿入位置間隔を取得する
        /// </summary>
        /// <param name="stockerNumber">ストッカ番号</param>
        /// <param name="typeNumber">ツールの種類</param>
        /// <param name="subIndex">ツールの種類ごとに割り振った番号(0起算)</param>
        /// <returns></returns>
        public override bool GetInsertedTool(uint stockerNumber, out uint typeNumber, out uint subIndex)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            typeNumber = 0;
            // Both out values are seeded to zero and filled by the wrapper for the given stocker
            // number.
            subIndex = 0;
            return _controller.GetInsertedTool(stockerNumber, ref typeNumber, ref subIndex);
        }
        /// <summary>
        /// ストッカ論理番号を設定する
        /// </summary>
        /// <param name="stockerNumber">ストッカ番号</param>
        /// <param name="logicalStockerNumber">ストッカ論理番号</param>
        /// <returns></returns>
        public override bool SetStockerLogicalNumber(uint stockerNumber, uint logicalStockerNumber)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetStockerLogicalNumber(stockerNumber, logicalStockerNumber);
        }

        /// <summary>
        /// ストッカ論理番号を取得する
        /// </summary>
        /// <param name="stockerNumber">ストッカ番号</param>
        /// <param name="logicalStockerNumber">ストッカ論理番号</param>
        /// <returns></returns>
        public override bool GetStockerLogicalNumber(uint stockerNumber, out uint logicalStockerNumber)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            logicalStockerNumber = 0;
            // Passed through; the stocker number is not validated here.
            return _controller.GetStockerLogicalNumber(stockerNumber, ref logicalStockerNumber);
        }

        /// <summary>
        /// ストッカの番号に対するツールの優先順位を取得する
        /// </summary>
        /// <param name="priority">ストッカ番号に対するツールの優先順位[5]</param>
        /// <returns></returns>
        public override bool GetStockerToolPriority(out uint[] priority)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.GetStockerToolPriority(out priority);
        }

        /// <summary>
        /// NCコードの加工軸移動指令単位を整数で設定する
        /// </summary>
        /// <param name="type">NCコード演算の種類</param>
        /// <returns></returns>
        public override bool SetNCCodeDecimalPointSetting(NCCalcType type)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return false;
        }
        /// <summary>
        /// NCコードの加工軸移動指令単位を整数で取得する
        /// </summary>
        /// <param name="type">NCコード演算の種類</param>
        /// <returns></returns>
        public override bool GetNCCodeDecimalPointSetting(out NCCalcType type)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            type = NCCalcType.UNDEFINED;
            // Does not query the machine; it reports UNDEFINED with success, while
            // SetNCCodeDecimalPointSetting returns false.
            return true;
        }
        /// <summary>
        /// 手動動作の移動速度をパーセント値で設定する
        /// </summary>
        /// <param name="percent">移動指令値に対する割合(パーセント値)</param>
        /// <returns></returns>
        public override bool SetMoveOverrideSpeed(uint percent)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetMoveOverrideSpeed(percent);
        }

        /// <summary>
        /// 手動動作の移動速度をパーセント値で取得する
        /// </summary>
        /// <param name="percent">移動指令値に対する割合(パーセント値)</param>
        /// <returns></returns>
        public override bool GetMoveOverrideSpeed(out uint percent)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            percent = 0;
            // Percentage passed through without scaling.
            return _controller.GetMoveOverrideSpeed(ref percent);
        }

        /// <summary>
        /// スピンドルの回転数をパーセント値でオーバーライドする
        /// </summary>
        /// <param name="percent">Ｍコードによって指令される主軸回転数(SrpmAcceptSpeed)に対する割合(パーセント値)</param>
        /// <returns></returns>
        public override bool SetSpindleOverrideSpeed(uint percent)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetSpindleOverrideSpeed(percent);
        }
        /// <summary>
        /// スピンドルの回転数をパーセント値でオーバーライドした値を取得する
        /// </summary>
        /// <param name="percent">Ｍコードによって指令される主軸回転数(SrpmAcceptSpeed)に対する割合(パーセント値)</param>
        /// <returns></returns>
        public override bool GetSpindleOverrideSpeed(out uint percent)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            percent = 0;
            // Percentage passed through without scaling.
            return _controller.GetSpindleOverrideSpeed(ref percent);
        }

        /// <summary>
        /// DIF磁気ヘッドのポートIDを設定する
        /// </summary>
        /// <param name="ID">ポートID文字列[4文字]</param>
        /// <returns></returns>
        public override bool SetPortIDString(string ID)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetPortIDString(ID);
        }

        /// <summary>
        /// DIF磁気ヘッドのポートIDを取得する
        /// </summary>
        /// <param name="ID">ポートID文字列</param>
        /// <returns></returns>
        public override bool GetPortIDString(out string ID)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            ID = string.Empty;
            // Seeded with an empty string; the port ID text comes from the wrapper.
            return _controller.GetPortIDString(ref ID);
        }
        /// <summary>
        /// ユーザ長さ補正値を設定する
        /// </summary>
        /// <param name="x">X軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="y">Y軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="z">Z軸[mm] 正の値で交差寸法が増える方向へ補正</param>
        /// <returns></returns>
        public override bool SetUserLengthCorrection(int x, int y, int z)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetUserLengthCorrection(x, y, z);
        }
        /// <summary>
        /// ユーザ長さ補正値を取得する
        /// </summary>
        /// <param name="x">X軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="y">Y軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="z">Z軸[mm] 正の値で交差寸法が増える方向へ補正</param>
        /// <returns></returns>
        public override bool GetUserLengthCorrection(out int x, out int y, out int z)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            x = 0;
            // All three values are seeded to zero and filled by the wrapper in the same order they
            // are passed.
            y = 0;
            z = 0;
            return _controller.GetUserLengthCorrection(ref x, ref y, ref z);
        }
        /// <summary>
        /// ユーザ原点補正値を設定する(Ver.1.2以前)
        /// </summary>
        /// <param name="x">X軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="y">Y軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="z">Z軸[mm] 正の値で交差寸法が増える方向へ補正</param>
        /// <returns></returns>
        public override bool SetUserOriginCorrection(int x, int y, int z)
        {
            // This three-value overload returns false without contacting the machine; the
            // six-value overload below is the one that writes origin correction.
            return false;
        }

        //
        //V1.2以降
        //

        /// <summary>
        /// ユーザ原点補正値を設定(Ver.1.2以降)
        /// </summary>
        /// <param name="x">X軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="y">Y軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="z">Z軸[mm] 正の値で交差寸法が増える方向へ補正</param>
        /// <param name="a">Ｂ軸[μｍ] 正のＢ軸補正値  （表）側との寸法が減る方向 負のＢ軸補正値（裏）側との寸法が増える方向を補正</param>
        /// <param name="b">Ｂ軸[μｍ] 正のＢ軸補正値  （表）側との寸法が減る方向 負のＢ軸補正値（裏）側との寸法が増える方向を補正</param>
        /// <param name="c">Ｂ軸[μｍ] 正の値がパッド裏面方向正の値がスピンドル端面方向へ移動する補正</param>
        /// <returns></returns>
        public bool SetUserOriginCorrection(int x, int y, int z, int a, int b, int c)
        {
            // All six values are forwarded in the order received, with no unit conversion in this
            // class.
            return _controller.SetUserOriginCorrection(x, y, z, a, b, c);
        }

        /// <summary>
        /// ユーザ原点補正値を取得
        /// </summary>
        /// <param name="x">X軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="y">Y軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="z">Z軸[mm] 正の値で交差寸法が増える方向へ補正</param>
        /// <returns></returns>
        public override bool GetUserOriginCorrection(out int x, out int y, out int z)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            x = 0;
            // The three-value getter returns zeros and false without a wrapper call; the six-value
            // overload reads the real values.
            y = 0;
            z = 0;
            return false;
        }

        /// <summary>
        /// ユーザ原点補正値を取得(Ver.1.2以降)
        /// </summary>
        /// <param name="x">X軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="y">Y軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="z">Z軸[mm] 正の値で交差寸法が増える方向へ補正</param>
        /// <param name="a">Ｂ軸[μｍ] 正のＢ軸補正値  （表）側との寸法が減る方向 負のＢ軸補正値（裏）側との寸法が増える方向を補正</param>
        /// <param name="b">Ｂ軸[μｍ] 正のＢ軸補正値  （表）側との寸法が減る方向 負のＢ軸補正値（裏）側との寸法が増える方向を補正</param>
        /// <param name="c">Ｂ軸[μｍ] 正の値がパッド裏面方向正の値がスピンドル端面方向へ移動する補正</param>
        /// <returns></returns>
        public bool GetUserOriginCorrection(out int x, out int y, out int z, out int a, out int b, out int c)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            x = 0;
            // Six seeds for the by-ref call, all zero, so any value the wrapper does not write
            // reads as zero.
            y = 0;
            z = 0;
            a = 0;
            b = 0;
            c = 0;
            // Out parameters are copied into ref locals through the wrapper's ref signature.
            return _controller.GetUserOriginCorrection(ref x, ref y, ref z, ref a, ref b, ref c);
        }


        /// <summary>
        /// ロータリー裏（ミニ方向）補正値を設定する
        /// </summary>
        /// <param name="a">ロータリー裏（ミニ方向）補正値[μｍ]</param>
        /// <returns></returns>
        public override bool SetUserRotaryBacksideCorrection(int a)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetUserRotaryBacksideCorrection(a);
        }
        /// <summary>
        /// ロータリー裏（ミニ方向）補正値を取得する
        /// </summary>
        /// <param name="a">ロータリー裏（ミニ方向）補正値[μｍ]</param>
        /// <returns></returns>
        public override bool GetUserRotaryBacksideCorrection(out int a)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            a = 0;
            // Backside correction value passed through, seeded zero.
            return _controller.GetUserRotaryBacksideCorrection(ref a);
        }
        /// <summary>
        /// X/Y/Z軸の長さ調整値を設定する
        /// </summary>
        /// <param name="x">X軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="y">Y軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="z">Z軸[mm] 正の値で交差寸法が増える方向へ補正</param>
        /// <returns></returns>
        public bool SetLengthAdjustment(int x, int y, int z)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetLengthAdjustment(x, y, z);
        }
        /// <summary>
        /// X/Y/Z軸の長さ調整値を取得する
        /// </summary>
        /// <param name="x">X軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="y">Y軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="z">Z軸[mm] 正の値で交差寸法が増える方向へ補正</param>
        /// <returns></returns>
        public bool GetLengthAdjustment(out int x, out int y, out int z)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            x = 0;
            // Length adjustment values, seeded zero and filled by the wrapper.
            y = 0;
            z = 0;
            return _controller.GetLengthAdjustment(ref x, ref y, ref z);
        }

        /// <summary>
        /// 原点調整値を設定する
        /// </summary>
        /// <param name="x">X軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="y">Y軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="z">Z軸[mm] 正の値で交差寸法が増える方向へ補正</param>
        /// <param name="a">Ｂ軸[μｍ] 正のＢ軸補正値  （表）側との寸法が減る方向 負のＢ軸補正値（裏）側との寸法が増える方向を補正</param>
        /// <param name="b">Ｂ軸[μｍ] 正のＢ軸補正値  （表）側との寸法が減る方向 負のＢ軸補正値（裏）側との寸法が増える方向を補正</param>
        /// <param name="c">Ｂ軸[μｍ] 正の値がパッド裏面方向正の値がスピンドル端面方向へ移動する補正</param>
        /// <returns></returns>
        public bool SetOriginAdjustment(int x, int y, int z, int a, int b, int c)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            return _controller.SetOriginAdjustment(x, y, z, a, b, c);
        }
        /// <summary>
        /// 原点調整値を取得する
        /// </summary>
        /// <param name="x">X軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="y">Y軸[mm] 正の値で交差寸法が減る方向へ補正</param>
        /// <param name="z">Z軸[mm] 正の値で交差寸法が増える方向へ補正</param>
        /// <param name="a">Ｂ軸[μｍ] 正のＢ軸補正値  （表）側との寸法が減る方向 負のＢ軸補正値（裏）側との寸法が増える方向を補正</param>
        /// <param name="b">Ｂ軸[μｍ] 正のＢ軸補正値  （表）側との寸法が減る方向 負のＢ軸補正値（裏）側との寸法が増える方向を補正</param>
        /// <param name="c">Ｂ軸[μｍ] 正の値がパッド裏面方向正の値がスピンドル端面方向へ移動する補正</param>
        /// <returns></returns>
        public bool GetOriginAdjustment(out int x, out int y, out int z, out int a, out int b, out int c)
        {
            //バージョン117以降に対応(あえて対応させなかった)
            x = 0;
            // Origin adjustment values, seeded zero like the user origin correction getter.
            y = 0;
            z = 0;
            a = 0;
            b = 0;
            c = 0;
            return _controller.GetOriginAdjustment(ref x, ref y, ref z, ref a, ref b, ref c);
        }
        //2016/09/06 Update058 稼働時間の0Hクリアに対応(67) START

        /// <summary>
        /// スピンドルユニットの稼働時間を取得する
        /// </summary>
        /// <param name="workTime">スピンドルユニットの稼働時間[hour]</param>
        /// <returns></returns>
        public override bool GetSpindleUnitWorkTime(out uint workTime)
        {
            // Spindle unit work time passed through, seeded zero.
            workTime = 0;
            return _controller.GetSpindleUnitWorkTime(ref workTime);
        }

        /// <summary>
        /// スピンドルユニットの稼働時間をクリアする
        /// </summary>
        /// <returns>成功/失敗</returns>
        public override bool ClearSpindleUnitWorkTime()
        {
            // Clearing is done entirely by the wrapper; this class keeps no cached time to reset.
            return _controller.ClearSpindleUnitWorkTime();
        }

        //2016/09/06 Update058 _END

        //2016/09/08 Update058 DWINDEXに対応(68) START

        /// <summary>
        /// 積算稼働時間[hour]を取得する
        /// </summary>
        /// <returns>成功/失敗</returns>
        public override bool GetTotalWorkTime(out uint workTime)
        {
            // Accumulated work time passed through, seeded zero.
            workTime = 0;
            return _controller.GetTotalWorkTime(ref workTime);
        }

        /// <summary>
        /// 製品シリアルを取得する
        /// </summary>
        /// <returns>成功/失敗</returns>
        public override bool GetProductSerialNumber(out string serial)
        {
            // Serial number text passed through, seeded with an empty string.
            serial = string.Empty;
            return _controller.GetProductSerialNumber(ref serial);
        }

        /// <summary>
        /// 各CPUのファームウェアバージョン情報を取得する
        /// </summary>
        /// <param name="version">制御対象のCPUのファームウェアのバージョン番号</param>
        /// <returns></returns>
        public override bool GetFirmwareVersion(TargetCPU target, out string version)
        {
            //パラメータ作成
            version = string.Empty;
            // Translates the program's CPU choice to the wrapper enum before asking for that CPU's
            // firmware version; for example, TargetCPU.CHANGER becomes the wrapper's CHANGER.
            return _controller.GetFirmwareVersion(_dicTargetCPU.FirstOrDefault(x => x.Key == target).Value, ref version);
        }

        /// <summary>
        /// システムレポート情報を読み出す
        /// </summary>
        /// <returns></returns>
        public override bool GetSystemReport(out string report)
        {
            // Report text passed through, seeded with an empty string.
            report = string.Empty;
            return _controller.GetSystemReport(ref report);
        }

        /// <summary>
        /// システムレポート情報を更新する
        /// </summary>
        /// <param name="appName">アプリケーション名</param>
        /// <param name="version">アプリケーションバージョン</param>
        /// <returns></returns>
        public override bool UpdateSystemReport(string appName, string version)
        {
            // Both strings are forwarded unchanged.
            return _controller.UpdateSystemReport(appName, version);
        }

        /// <summary>
        /// エラーログを取得する
        /// </summary>
        /// <param name="index">読み出し位置</param>
        /// <param name="id">エラーレポート番号</param>
        /// <param name="param">エラーパラメータ</param>
        /// <returns></returns>
        public override bool GetErrorLog(uint index, out DateTime time, out ushort id, out ushort param)
        {
            //バージョン115以降に対応(あえて対応させなかった)
            time = new DateTime();
            // Seeded with default DateTime, its minimum value, so an entry the wrapper does not
            // fill shows that value.
            id = 0;
            param = 0;
            return _controller.GetErrorLog(index, ref time, ref id, ref param);
        }

        /// <summary>
        /// エラーログの件数を取得する
        /// </summary>
        /// <param name="count">エラーログの件数</param>
        /// <returns></returns>
        public override bool GetErrorLogCount(out uint count)
        {
            //バージョン115以降に対応(あえて対応させなかった)
            count = 0;
            // Error log count, passed through; it bounds the index used by GetErrorLog.
            return _controller.GetErrorLogCount(ref count);
        }

        /// <summary>
        /// DWXを点灯、点滅、消灯する
        /// </summary>
        /// <returns></returns>
        public override bool StartBeacon()
        {
            //バージョン115以降に対応(あえて対応させなかった)
            return _controller.StartBeacon();
        }

        /// <summary>
        /// サポートファイル書出し先ディレクトリのフルパス名を取得する
        /// </summary>
        /// <param name="path">サポートファイル書出し先ディレクトリのフルパス名</param>
        /// <returns></returns>
        public override bool GetSupportFileDirectoryPath(out string path)
        {
            //バージョン115以降に対応(あえて対応させなかった)
            path = string.Empty;
            // Directory path passed through, seeded with an empty string.
            return _controller.GetSupportFileDirectoryPath(ref path);
        }

        // 2018/08/22 ポスト加工機[DWX-53DC]に対応(101) start.
        /// <summary>
        /// DMSファイル格納先ディレクトリのフルパス名を取得する
        /// </summary>
        /// <param name="path">DMSファイル格納先ディレクトリのフルパス名</param>
        public virtual bool GetDmsDirectoryPath(out string path)
        {
            // バージョン140以降に対応(あえて対応させなかった)
            path = string.Empty;
            // Another path getter seeded with an empty string and passed through.
            return _controller.GetDmsDirectoryPath(ref path);
        }
        // 2018/08/22 ポスト加工機[DWX-53DC]に対応(101) end.

        #endregion

        #endregion

        #region public method

        #region Implementation of IDRYDiscChangerDMSDWXRemoteControllerWrapper

        /// <summary>
        /// システムスイッチを取得する
        /// </summary>
        /// <param name="sw"></param>
        /// <returns></returns>
        public override bool GetSystemSwitch(out uint sw)
        {
            // Does not query the machine; it returns a switch value of 0 with success.
            sw = 0;
            return true;
        }

        //
        //機能：ドライ加工機機種
        //

        /// <summary>
        /// 各スロットに登録されているアダプタ・校正キットの情報を取得する
        /// </summary>
        /// <param name="adapterInfo"></param>
        /// <returns></returns>
        public override bool GetAdapterInfo(out AdapterInfo adapterInfo)
        {
            // Created with 6, matching the six-element array that GetDiscAdapterStockerJobStatus
            // returns and that the loop below indexes with the same i.
            adapterInfo = new AdapterInfo(6);
            CYNEVIA.DWX53DC.AdapterInfo tmpAdapterInfo = new CYNEVIA.DWX53DC.AdapterInfo();
            // The null-conditional handles a missing wrapper: with _controller null, ?. yields
            // null, ! keeps it null, and ?? true turns that into true, so the method returns
            // false. Otherwise the wrapper's bool result is negated.
            if (!_controller?.GetAdapterInfo(ref tmpAdapterInfo) ?? true)
            {
                return false;
            }

            // A second guard in case the by-ref call succeeds but leaves the record null.
            if(tmpAdapterInfo == null)
            {
                return false;
            }

            // ここは操作日誌ログ以外でログを残さないのでNGログ出力は必要なし
            AdapterMagazineJobStatus[] jStatus;
            // Job statuses are fetched before any field is filled, so a failure here returns false
            // with adapterInfo still holding only its constructed defaults.
            if(!this.GetDiscAdapterStockerJobStatus(out jStatus))
            {
                return false;
            }

            // The main clamp ID goes through Convert.ToInt32 and then ToString, so a numeric 3
            // becomes "3".
            adapterInfo.MainClampId = Convert.ToInt32(tmpAdapterInfo.MainClampId).ToString();
            adapterInfo.MainClampHomeStockerIndex = tmpAdapterInfo.MainClampHomeStockerIndex;

            // 装着数がマシン側の補正対象外となっていないかの確認
            var permitted = tmpAdapterInfo.AdapterIds.All(adapterId => adapterId != Convert.ToByte(AdapterIdInfo.NONE));
            // Compares strings: the main clamp text against the integer text of
            // AdapterIdInfo.NONE. The flag set afterwards is true when the main clamp is not NONE
            // and no adapter slot, checked just above, holds NONE's byte value; one NONE slot
            // clears it.
            var notEq = adapterInfo.MainClampId != Convert.ToInt32(AdapterIdInfo.NONE).ToString();
            // メインクランプが補正対象外になっていたり
            // 補正対象の登録件数を超えて、補正対象登録された場合にTrueとする。
            adapterInfo.NumberOfAdaptersMoreThanPermitted = notEq && permitted;

            // The loop is bounded by the target list, but it also reads
            // tmpAdapterInfo.AdapterIds[i] and jStatus[i], so both sources must have at least that
            // many entries.
            for (int i = 0; i < adapterInfo.AdapterIds.Count; i++)
            {
                // メインクランプの場合
                if (adapterInfo.MainClampHomeStockerIndex == i)
                {
                    // The main clamp's home slot shows the main clamp ID through its own ToString,
                    // not through the Convert.ToInt32 step used for the other slots.
                    adapterInfo.AdapterIds[i] = tmpAdapterInfo.MainClampId.ToString();
                }
                // メインクランプ以外
                else
                {
                    // Other slots take the wrapper's adapter ID converted to int and then to text.
                    var id = Convert.ToInt32(tmpAdapterInfo.AdapterIds[i]);
                    adapterInfo.AdapterIds[i] = id.ToString();
                }
                // Every slot, including the main clamp's home slot, receives the job status at the
                // same index.
                adapterInfo.JobStatus[i] = jStatus[i];
            }

            return true;
        }

        /// <summary>
        /// 各アダプタナンバーの表示名を設定する
        /// </summary>
        /// <param name="ID">アダプタナンバー文字列</param>
        /// <param name="name">表示名文字列</param>
        /// <returns></returns>
        public override bool SetDiscAdapterName(string ID, string name)
        {
            // 2017/02/17 ドライ加工機機種はDiscアダプタ機能が無いため無条件でFalseを返す
            return false;

        }

        /// <summary>
        /// 各アダプタナンバーの表示名を取得する
        /// </summary>
        /// <param name="ID">アダプタナンバー文字列</param>
        /// <param name="name">表示名文字列</param>
        /// <returns></returns>
        public override bool GetDiscAdapterName(string ID, out string name)
        {
            // 2017/02/17 ドライ加工機機種はDiscアダプタ機能が無いため無条件でTrueを返す
            name = string.Empty;
            // Returns an empty name with success without contacting the machine, while
            // SetDiscAdapterName returns false.
            return true;
        }

        /// <summary>
        /// アダプタの装着チェックを開始する
        /// </summary>
        /// <returns></returns>
        public override bool BeginCheckDiscAdapter()
        {
            // 2017/02/17 ドライ加工機機種はDiscアダプタ機能が無いため引数を空にして呼ぶ
            return _controller.BeginCheckDiscAdapter(string.Empty);

        }

        /// <summary>
        /// アダプタの装着チェック結果を取得する
        /// </summary>
        /// <param name="result">処理結果</param>
        /// <returns></returns>
        public override bool GetLastCheckDiscAdapterResult(out MaintenanceResult result)
        {
            // Result of the last adapter check, seeded NOT_COMPLETED like the other result
            // queries.
            CControllerWrapper53DC.SeqResult tmp = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            if (!_controller.GetLastCheckDiscAdapterResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }
            // Translated through ConvertSequenceResult; for example, DISC_ADAPTER_NOT_FOUND keeps
            // its name.
            result = ConvertSequenceResult(tmp);

            return true;
        }

        //2016/09/05 Update057 Discチェンジャーに対応対応(38) START

        /// <summary>
        /// Discチェンジャーのモード
        /// </summary>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        public override bool SetEnableDiscChanger(bool bEnable)
        {
            // Discチェンジャの制御は不要なので何もしない
            return false;
        }

        /// <summary>
        /// Discチェンジャーの使用状態
        /// </summary>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        public override bool GetEnableDiscChanger(out bool bEnable)
        {
            // Discチェンジャは常に使用状態として返す
            bEnable = true;
            // Reports the changer as enabled with success on every call without querying the
            // machine, while SetEnableDiscChanger returns false.
            return true;
        }

        //2016/09/05 Update057 _END

        // 2018/08/22 ポスト加工機[DWX-53DC]に対応(101) start.
        /// <summary>
        /// 前回の磨き加工の予約状態を取得する
        /// </summary>
        /// <param name="status">予約状態配列</param>
        /// <returns></returns>
        public override bool GetDiscAdapterStockerJobStatus(out AdapterMagazineJobStatus[] status)
        {
            // Receives the wrapper's array through an out parameter; its length is not fixed by
            // this class.
            CControllerWrapper53DC.AdapterMagazineJobStatus[] tmp;
            // The result always has six entries; entries not filled by the loop keep
            // default(AdapterMagazineJobStatus), numeric zero.
            status = new AdapterMagazineJobStatus[6];

            // On failure the six-entry array is still returned, holding only default values.
            if (!_controller.GetMagazineJobStatus(out tmp))
                return false;

            // 該当キーが無かった場合はNO_USE
            for(int i=0;i<tmp.Length;i++)
            {
                // Stops copying once six entries are filled. Example: a wrapper array of 8 copies
                // entries 0 to 5 and drops 6 and 7; an array of 4 leaves entries 4 and 5 at zero.
                if(status.Length <= i)
                {
                    break;
                }
                // Each slot is translated on its own; for example, wrapper MILLING becomes
                // AdapterMagazineJobStatus.MILLING, and an unlisted value becomes the enum
                // default.
                status[i] = _dictMagazineJobStatus.FirstOrDefault(x => x.Key == tmp[i]).Value;
            }

            return true;
        }
        // 2018/08/22 ポスト加工機[DWX-53DC]に対応(101) end.

        //2016/09/21 Update065 DWX-42Wの緊急ツールリリース機能に対応(スペックに無いが必要) START

        public override bool StartEmergencyAdapterRelease()
        {
            // Throws System.Exception on every call; the requirement, state and confirm methods
            // below are the ones that reach the wrapper for adapter release.
            throw new Exception("Not supported.");
        }

        public override bool AdvanceEmergencyAdapterRelease()
        {
            // Throws on every call, like StartEmergencyAdapterRelease.
            throw new Exception("Not supported.");
        }

        /// <summary>
        /// Not an override, so it is reachable only through this concrete type.
        /// </summary>
        public bool GetEmergencyAdapterReleaseRequirement(out bool required)
        {
            required = false;
            // The flag is seeded false and passed through by ref.
            return _controller.GetEmergencyAdapterReleaseRequirement(ref required);
        }

        /// <summary>
        /// Overloads the base method by out type: this version returns the model-specific state,
        /// while the override further down returns NONE and false. The compiler chooses between
        /// them from the type of the out argument.
        /// </summary>
        public bool GetEmergencyAdapterReleaseState(out EmergencyAdapterReleaseState_53DC state)
        {
            CControllerWrapper53DC.EmergencyAdapterReleaseState tmp = CControllerWrapper53DC.EmergencyAdapterReleaseState.NOT_EXECUTING;
            // Seeded NOT_EXECUTING for the by-ref call.
            if (!_controller.GetEmergencyAdapterReleaseState(ref tmp))
            {
                // Failure reports NOT_EXECUTING with false.
                state = EmergencyAdapterReleaseState_53DC.NOT_EXECUTING;
                return false;
            }

            // Example: wrapper WAIT_FOR_CONFIRM becomes
            // EmergencyAdapterReleaseState_53DC.WAIT_FOR_CONFIRM.
            state = _dicEmerAdptReleaseState.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        public bool ConfirmEmergencyAdapterReleaseEnd()
        {
            // Confirmation is forwarded with no arguments; the result is the wrapper's bool.
            return _controller.ConfirmEmergencyAdapterReleaseEnd();
        }

        //2016/09/21 Update065 _END

        //2016/09/26 Update066 コレットメンテナンスに対応(73) START

        //
        //コレットメンテナンス.
        //
        /// <summary>
        /// コレットメンテナンスの開始を要求する
        /// </summary>
        /// <returns></returns>
        public bool BeginColletMaintenance()
        {
            //バージョン126以降に対応(あえて対応させなかった)
            return _controller.BeginColletMaintenance();
        }

        /// <summary>
        /// コレットメンテナンスの実行状態を取得する
        /// </summary>
        /// <param name="step">コレットメンテナンスの実行状態</param>
        /// <returns></returns>
        public bool GetColletMaintenanceStep(out ColletMaintenanceStep_53DC step)
        {
            //バージョン126以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.ColletMaintenanceStep tmpStep = CControllerWrapper53DC.ColletMaintenanceStep.MOVING;
            // On failure the step is set to NOT_EXECUTING, whatever the seed was.
            if (!_controller.GetColletMaintenanceStep(ref tmpStep))
            {
                step = ColletMaintenanceStep_53DC.NOT_EXECUTING;
                return false;
            }
            // Example: wrapper SCAN_COLLET_POS becomes ColletMaintenanceStep_53DC.SCAN_COLLET_POS;
            // wrapper WAIT_COVER_CLOSE becomes WAIT_FOR_COVER_CLOSE through the renamed pair.
            step = _dicColletMaintenanceStep.FirstOrDefault(x => x.Key == tmpStep).Value;
            return true;
        }

        /// <summary>
        /// COLLET洗浄中にコレット再締め付けのリクエストする
        /// </summary>
        /// <returns></returns>
        public bool AdvanceToRetighteningInColletMaintenance()
        {
            //バージョン126以降に対応(あえて対応させなかった)
            return _controller.AdvanceToRetighteningInColletMaintenance();
        }

        /// <summary>
        /// 前回のコレットメンテナンスの結果を取得する
        /// </summary>
        /// <param name="result">アラーム処理実行結果種別</param>
        /// <returns></returns>
        public bool GetLastColletMaintenanceResult(out MaintenanceResult result)
        {
            //バージョン126以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Result of the last collet maintenance, shared result pattern.
            if (!_controller.GetLastColletMaintenanceResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Translated through ConvertSequenceResult.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        /// <summary>
        /// The single place where sequence results are translated; every GetLast...Result method in
        /// this class calls it.
        /// </summary>
        private MaintenanceResult ConvertSequenceResult(CControllerWrapper53DC.SeqResult result)
        {
            // Example: wrapper USB_COMM_FAILURE becomes MaintenanceResult.USB_COMM_FAILURE. A
            // value with no pair falls back to default(MaintenanceResult) instead of throwing.
            return _dicSeqResult.FirstOrDefault(x => x.Key == result).Value;
        }

        //2016/09/26 Update066 _END

        //2016/10/04 Update067 ディスクチェンジャーランインに対応(74) START

        /// <summary>
        /// ディスクチェンジャーランインの実施要求
        /// </summary>
        /// <param name="required">true:ディスクチェンジャーランインが必要、 false:ディスクチェンジャーランインは不要</param>
        /// <returns></returns>
        public bool GetDiscChangerRunInRequirement(out bool required)
        {
            //バージョン130以降に対応(あえて対応させなかった)
            required = false;
            // The public names say disc changer run-in, but the wrapper calls are its
            // ChangerAgingL methods; the flag starts false.
            return _controller.GetChangerAgingLRequirement(ref required);
        }

        /// <summary>
        /// ディスクチェンジャーランの開始を要求する
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool BeginDiscChangerRunIn()
        {
            //バージョン130以降に対応(あえて対応させなかった)
            return _controller.BeginChangerAgingL();
        }

        /// <summary>
        /// 最後に実行したディスクチェンジャーランインの結果を取得する
        /// </summary>
        /// <param name="result">処理結果</param>
        /// <returns></returns>
        public bool GetLastDiscChangerRunInResult(out MaintenanceResult result)
        {
            //バージョン130以降に対応(あえて対応させなかった)
            CControllerWrapper53DC.SeqResult tmpResult = CControllerWrapper53DC.SeqResult.NOT_COMPLETED;
            // Reads the ChangerAgingL result through the shared result pattern.
            if (!_controller.GetLastChangerAgingLResult(ref tmpResult))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Translated through ConvertSequenceResult.
            result = ConvertSequenceResult(tmpResult);
            return true;
        }

        //2016/10/04 Update067 _END

        //2016/11/11 ITC無効に対応(81) START
        /// <summary>
        /// 熱変位補正(On Line Thermaldisplacement Correction ：ITC)を無効にする
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool DisableITC()
        {
            //バージョン131以降に対応(あえて対応させなかった)
            return _controller.DisableITC();
        }

        /// <summary>
        /// 熱変位補正(On Line Thermaldisplacement Correction：ITC)を有効にする
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool EnableITC()
        {
            //バージョン131以降に対応(あえて対応させなかった)
            return _controller.EnableITC();
        }

        //2016/11/11 _END


        //2016/12/01 Update071 ツール寿命時間でタイムカウントしない機能に対応(82) START

        /// <summary>
        /// ツール寿命時間のカウントアップを無効にする
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool DisableToolWorkTimeCountUp()
        {
            //バージョン132以降に対応(あえて対応させなかった)
            return _controller.DisableToolWorkTimeCountUp();
        }

        /// <summary>
        /// ツール寿命時間のカウントアップを有効にする
        /// </summary>
        /// <returns>成功/失敗</returns>
        public bool EnableToolWorkTimeCountUp()
        {
            //バージョン132以降に対応(あえて対応させなかった)
            return _controller.EnableToolWorkTimeCountUp();
        }

        //2016/12/01 Update071 _END

        //2019/5/9 For DWX-53DC Vessel added
        public bool GetSimpleCorrectionBaseTemperature(out int temperature)
        {
            // The temperature is passed straight from the wrapper's out parameter, with no unit
            // conversion or seed here.
            return _controller.GetSimpleCorrectionBaseTemperature(out temperature);
        }
        //2019/5/9 For DWX-53DC Vessel added
        public bool GetCurrentTemperature(out int temperature)
        {
            // Same direct out pass-through as the base temperature getter.
            return _controller.GetCurrentTemperature(out temperature);
        }

        //2016/12/07 Update073 コレットへの自動開放指示に対応(85) START
        /// <summary>
        /// リモートパネルのOpenボタンに相当する動作を要求する
        /// </summary>
        /// <returns></returns>
        public override bool BeginOpenCollet()
        {
            // 読取や標準ねじれ補正以外は非対応
            return false;
        }
        /// <summary>
        /// 前回のOpenボタンに相当する動作の結果を取得する
        /// </summary>
        /// <param name="result">処理結果</param>
        /// <returns></returns>
        public override bool GetLastOpenColletResult(out MaintenanceResult result)
        {
            // Fixed NOT_COMPLETED with false, matching BeginOpenCollet, which does not start
            // anything.
            result = MaintenanceResult.NOT_COMPLETED;
            return false;
        }
        /// <summary>
        /// リモートパネルのCloseボタンに相当する動作を要求する(指定位置操作は非対応
        /// </summary>
        /// <returns></returns>
        public override bool BeginCloseCollet()
        {
            // 読取や標準ねじれ補正以外は非対応
            return false;
        }

        /// <summary>
        /// 前回のCloseボタンに相当する動作の結果を取得する
        /// </summary>
        /// <param name="result">処理結果</param>
        /// <returns></returns>
        public override bool GetLastCloseColletResult(out MaintenanceResult result)
        {
            // Fixed NOT_COMPLETED with false, matching BeginCloseCollet.
            result = MaintenanceResult.NOT_COMPLETED;
            return false;
        }
        //2016/12/07 Update073 _END

        //2016/12/27 Update080 DWX-53D対応 DWX-52DC対応 DWX-53DCTypeⅢ対応 DWX-53DCStandard対応(90) START

        /// <summary>
        /// 緊急アダプタリリース状態を取得する
        /// </summary>
        /// <param name="state">緊急アダプタリリース状態</param>
        /// <returns></returns>
        public override bool GetEmergencyAdapterReleaseState(out EmergencyAdapterReleaseState state)
        {
            // This override for the shared enum returns NONE and false; the model-specific
            // overload above is the one that queries the wrapper.
            state = EmergencyAdapterReleaseState.NONE;
            return false;
        }
        //2016/12/27 Update080 _END

        //2017/04/07 Update114 DWX-52Dで、導入初期加工を実施する機能に対応(サポート) START
        /// <summary>
        /// 複数ファイル出力（データ送信バッファリング）機能が使用可能か否か
        /// </summary>
        public override bool IsDataBufferingSupportedModel
        {
            get
            {
                // Reports that multi-file output buffering is not available for this machine.
                return false;
            }
        }

        /// <summary>
        /// Dryモデルか否か
        /// </summary>
        public override bool IsDiscDryModel
        {
            get
            {
                // Marks this controller as a dry model for code that branches on the base type's
                // property.
                return true;
            }
        }

        /// <summary>
        /// DWINDEXに対応しているか
        /// </summary>
        public override bool IsDWINDEXSupportedModel
        {
            // Reports DWINDEX support as true, a fixed value with no machine query.
            get { return true; }
        }


        //2017/04/07 Update114 _END
        #endregion
        #endregion
    }
}
