/*
 * Adapts a CControllerWrapper instance to the WetModelRemoteController contract, so the rest of
 * the program can drive the DWX-42W through one common set of overrides. Most overrides preset
 * their out values, forward to the same-named controller call, and report that call's boolean as
 * the result. Enum values crossing the boundary go through read-only dictionaries built per
 * instance: machine-side status values are translated into application values, and command
 * parameters are translated the other way. The only state shared between methods is the controller
 * reference set by the constructor; nothing here locks or caches. A few overrides answer without
 * touching the controller: they return false, throw, or return a fixed capability flag.
 */
namespace VPDWX.Models
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using DateTime = global::System.DateTime;
    using CControllerWrapper = CYNEVIA.DWX42W.CControllerWrapper;

    #endregion

    /// <summary>
    /// DWX-42Wコントローラ用ラッパー
    /// </summary>
    public class DWX42WController : WetModelRemoteController
    {
        #region 変数

        /// <summary>
        /// コントローララッパーオブジェクト
        /// </summary>
        internal CControllerWrapper _controller;

        /// <summary>
        /// ディクショナリ（接続状態）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.ConnectingState, ConnectingState> _dicConnectingState =
            new ReadOnlyDictionary<CControllerWrapper.ConnectingState, ConnectingState>(
                new Dictionary<CControllerWrapper.ConnectingState, ConnectingState>
                {
                    // Offline
                    { CControllerWrapper.ConnectingState.OFFLINE, ConnectingState.OFFLINE },
                    // Connectable
                    { CControllerWrapper.ConnectingState.CONNECTABLE, ConnectingState.CONNECTABLE },
                    // Blocking
                    { CControllerWrapper.ConnectingState.BLOCKING, ConnectingState.BLOCKING },
                    // Connecting
                    { CControllerWrapper.ConnectingState.CONNECTING, ConnectingState.CONNECTING },
                });

        /// <summary>
        /// ディクショナリ（接続ポート）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.ConnectionPort, ConnectionPort>
            _dicConnectionPort =
                new ReadOnlyDictionary<CControllerWrapper.ConnectionPort, ConnectionPort>(
                    new Dictionary<CControllerWrapper.ConnectionPort, ConnectionPort>
                    {
                        { CControllerWrapper.ConnectionPort.NONE, ConnectionPort.NONE },
                        { CControllerWrapper.ConnectionPort.USB, ConnectionPort.USB },
                        { CControllerWrapper.ConnectionPort.LAN, ConnectionPort.LAN }
                    });

        /// <summary>
        /// ディクショナリ（状態（加工中制御用））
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
                    { CControllerWrapper.SimpleStatus.COVEROPEN, SimpleStatus.COVEROPEN },
                });

        /// <summary>
        /// ディクショナリ（状態（操作制限制御用））
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.OperationStatus, OperationStatus>
            _dicOperationStatus =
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

        /// <summary>
        /// ディクショナリ（エラータイプ）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.ErrorType, ErrorType> _dicErrorType =
            new ReadOnlyDictionary<CControllerWrapper.ErrorType, ErrorType>(
                new Dictionary<CControllerWrapper.ErrorType, ErrorType>
                {
                    { CControllerWrapper.ErrorType.NONE, ErrorType.NONE },
                    { CControllerWrapper.ErrorType.RESUMABLE, ErrorType.RESUMABLE },
                    { CControllerWrapper.ErrorType.RECOVERABLE, ErrorType.RECOVERABLE },
                    { CControllerWrapper.ErrorType.FATAL, ErrorType.FATAL },
                });

        /// <summary>
        /// ディクショナリ（ジョブの状態）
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
                    { CControllerWrapper.JobState.UNKNOWN, JobState.UNKNOWN },
                });

        /// <summary>
        /// ディクショナリ（ジョブの前処理処理状況）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.PreprocessStatus, PreprocessStatus>
            _dicPreprocessStatus =
                new ReadOnlyDictionary<CControllerWrapper.PreprocessStatus, PreprocessStatus>(
                    new Dictionary<CControllerWrapper.PreprocessStatus, PreprocessStatus>
                    {
                        { CControllerWrapper.PreprocessStatus.IDLE, PreprocessStatus.IDLE },
                        { CControllerWrapper.PreprocessStatus.BUSY, PreprocessStatus.BUSY },
                        { CControllerWrapper.PreprocessStatus.ERROR, PreprocessStatus.ERROR },
                    });

        /// <summary>
        /// ディクショナリ（ジョブの前処理エラー詳細）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.PreprocessError, PreprocessError>
            _dicPreprocessError =
                new ReadOnlyDictionary<CControllerWrapper.PreprocessError, PreprocessError>(
                    new Dictionary<CControllerWrapper.PreprocessError, PreprocessError>
                    {
                        { CControllerWrapper.PreprocessError.NONE, PreprocessError.NONE },
                        { CControllerWrapper.PreprocessError.UNKNOWN, PreprocessError.UNKNOWN },
                        { CControllerWrapper.PreprocessError.FILE_OPEN, PreprocessError.FILE_OPEN },
                        { CControllerWrapper.PreprocessError.OUTPUT_FILE, PreprocessError.OUTPUT_FILE },
                        { CControllerWrapper.PreprocessError.CONNECTION, PreprocessError.CONNECTION },
                        { CControllerWrapper.PreprocessError.MACHINE_ERROR, PreprocessError.MACHINE_ERROR },
                        { CControllerWrapper.PreprocessError.COVER_OPEN, PreprocessError.COVER_OPEN },
                    });

        /// <summary>
        /// ディクショナリ（シーケンスID）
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
                    {
                        CControllerWrapper.SeqID.EMERGENCY_TOOL_RELEASE, MaintenanceId.EMERGENCY_TOOL_RELEASE
                    },
                    { CControllerWrapper.SeqID.MOVE_TO_VIEW, MaintenanceId.MOVE_TO_VIEW },
                    { CControllerWrapper.SeqID.MOVE_TO_PACKING_POSITION, MaintenanceId.MOVE_TO_PACKING_POSITION },
                    { CControllerWrapper.SeqID.COOLANT_DRAINING, MaintenanceId.COOLANT_DRAINING },
                    { CControllerWrapper.SeqID.COLLET_MAINTENANCE, MaintenanceId.COLLET_MAINTENANCE },
                    { CControllerWrapper.SeqID.COOLANT_REPLACEMENT, MaintenanceId.COOLANT_REPLACEMENT },
                    {
                        CControllerWrapper.SeqID.COOLANT_FILTER_REPLACEMENT,
                        MaintenanceId.COOLANT_FILTER_REPLACEMENT
                    },
                    { CControllerWrapper.SeqID.COOLANT_FLOW_CHECK, MaintenanceId.COOLANT_FLOW_CHECK }
                });

        /// <summary>
        /// ディクショナリ（シーケンスの状態）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqState, MaintenanceState> _dicSeqState =
            new ReadOnlyDictionary<CControllerWrapper.SeqState, MaintenanceState>(
                new Dictionary<CControllerWrapper.SeqState, MaintenanceState>
                {
                    { CControllerWrapper.SeqState.NOT_STARTED, MaintenanceState.NOT_STARTED },
                    { CControllerWrapper.SeqState.RUNNING, MaintenanceState.RUNNING },
                    { CControllerWrapper.SeqState.CANCELING, MaintenanceState.CANCELING },
                    { CControllerWrapper.SeqState.ABORTING, MaintenanceState.ABORTING },
                    { CControllerWrapper.SeqState.COMPLETED, MaintenanceState.COMPLETED },
                });

        /// <summary>
        /// ディクショナリ（スピンドル主軸ならし運転種別）
        /// </summary>
        private readonly ReadOnlyDictionary<SpindleRunInType, CControllerWrapper.SpindleRuninType>
            _dicSpindleRunInType =
                new ReadOnlyDictionary<SpindleRunInType, CControllerWrapper.SpindleRuninType>(
                    new Dictionary<SpindleRunInType, CControllerWrapper.SpindleRuninType>
                    {
                        { SpindleRunInType.SHORT, CControllerWrapper.SpindleRuninType.SHORT },
                        { SpindleRunInType.LONG, CControllerWrapper.SpindleRuninType.LONG },
                    });

        /// <summary>
        /// ディクショナリ（スピンドル主軸ならし運転長時間版連携ステップ）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SpindleRunInLongStep,
            SpindleRunInLongStep> _dicSpindleRunInLongStep =
                new ReadOnlyDictionary<CControllerWrapper.SpindleRunInLongStep, SpindleRunInLongStep>(
                    new Dictionary<CControllerWrapper.SpindleRunInLongStep, SpindleRunInLongStep>
                    {
                        { CControllerWrapper.SpindleRunInLongStep.NOT_EXECUTING, SpindleRunInLongStep.NOT_EXECUTING },
                        { CControllerWrapper.SpindleRunInLongStep.MOVING, SpindleRunInLongStep.MOVING },
                        { CControllerWrapper.SpindleRunInLongStep.MOVED, SpindleRunInLongStep.MOVED },
                        { CControllerWrapper.SpindleRunInLongStep.WAIT_COVER_OPEN, SpindleRunInLongStep.WAIT_COVER_OPEN },
                        {
                            CControllerWrapper.SpindleRunInLongStep.WAIT_COVER_CLOSE,
                            SpindleRunInLongStep.WAIT_COVER_CLOSE
                        },
                        { CControllerWrapper.SpindleRunInLongStep.TURNING, SpindleRunInLongStep.TURNING }
                    });

        /// <summary>
        /// ディクショナリ（クリーニング位置）
        /// </summary>
        private readonly ReadOnlyDictionary<CleaningPosID, CControllerWrapper.CleaningPos>
            _dicCleaningPosID =
                new ReadOnlyDictionary<CleaningPosID, CControllerWrapper.CleaningPos>(
                    new Dictionary<CleaningPosID, CControllerWrapper.CleaningPos>
                    {
                        { CleaningPosID.ROTATY_FRONT, CControllerWrapper.CleaningPos.ROTATY_FRONT },
                        { CleaningPosID.ROTATY_REAR, CControllerWrapper.CleaningPos.ROTATY_REAR },
                        { CleaningPosID.ROTATY_REVERSE, CControllerWrapper.CleaningPos.ROTATY_REVERSE },
                    });

        /// <summary>
        /// ディクショナリ（非常時工具解放ステップ）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.EmergencyToolReleaseStep,
            EmergencyToolReleaseStep> _dicEmerToolReleaseStep =
                new ReadOnlyDictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep>(
                    new Dictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep>
                    {
                        {
                            CControllerWrapper.EmergencyToolReleaseStep.NOT_EXECUTING,
                            EmergencyToolReleaseStep.NOT_EXECUTING
                        },
                        { CControllerWrapper.EmergencyToolReleaseStep.MOVING, EmergencyToolReleaseStep.MOVING },
                    });

        /// <summary>
        /// ディクショナリ（コレットメンテナンスステップ）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.ColletMaintenanceStep, ColletMaintenanceStep>
            _dicColletMaintenanceStep =
                new ReadOnlyDictionary<CControllerWrapper.ColletMaintenanceStep, ColletMaintenanceStep>(
                    new Dictionary<CControllerWrapper.ColletMaintenanceStep, ColletMaintenanceStep>
                    {
                        {
                            CControllerWrapper.ColletMaintenanceStep.NOT_EXECUTING,
                            ColletMaintenanceStep.NOT_EXECUTING
                        },
                        { CControllerWrapper.ColletMaintenanceStep.MOVING, ColletMaintenanceStep.MOVING },
                        {
                            CControllerWrapper.ColletMaintenanceStep.WAIT_COVER_OPEN,
                            ColletMaintenanceStep.WAIT_FOR_COVER_OPEN
                        },
                        {
                            CControllerWrapper.ColletMaintenanceStep.WAIT_COVER_CLOSE,
                            ColletMaintenanceStep.WAIT_FOR_COVER_CLOSE
                        },
                        {
                            CControllerWrapper.ColletMaintenanceStep.SELECT_DUMMY_PIN,
                            ColletMaintenanceStep.SELECT_DUMMY_PIN
                        },
                        {
                            CControllerWrapper.ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST,
                            ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST
                        },
                        {
                            CControllerWrapper.ColletMaintenanceStep.PREPARE_COOLANT_VISUAL_TEST,
                            ColletMaintenanceStep.PREPARE_COOLANT_VISUAL_TEST
                        },
                        {
                            CControllerWrapper.ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST,
                            ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST
                        },
                        { CControllerWrapper.ColletMaintenanceStep.POST_MOVING, ColletMaintenanceStep.POST_MOVING },
                        {
                            CControllerWrapper.ColletMaintenanceStep.MAINTENANCE_END, ColletMaintenanceStep.MAINTENANCE_END
                        },
                        {
                            CControllerWrapper.ColletMaintenanceStep.SCAN_COLLET_POS,
                            ColletMaintenanceStep.SCAN_COLLET_POS
                        },
                        {
                            CControllerWrapper.ColletMaintenanceStep.REQUEST_RETIGHTENING,
                            ColletMaintenanceStep.REQUEST_RETIGHTENING
                        }
                    });

        /// <summary>
        /// ディクショナリ（クーラントフィルタ交換ステップ）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.CoolantFilterReplacementStep, CoolantFilterReplacementStep>
            _dicCoolantFilterReplacementStep =
                new ReadOnlyDictionary<CControllerWrapper.CoolantFilterReplacementStep, CoolantFilterReplacementStep>(
                    new Dictionary<CControllerWrapper.CoolantFilterReplacementStep, CoolantFilterReplacementStep>
                    {
                        {
                            CControllerWrapper.CoolantFilterReplacementStep.NOT_EXECUTING,
                            CoolantFilterReplacementStep.NOT_EXECUTING
                        },
                        {
                            CControllerWrapper.CoolantFilterReplacementStep.WAIT_TANK_DETACH,
                            CoolantFilterReplacementStep.WAIT_TANK_DETACH
                        },
                        {
                            CControllerWrapper.CoolantFilterReplacementStep.WAIT_TANK_ATTACH,
                            CoolantFilterReplacementStep.WAIT_TANK_ATTACH
                        },
                        {
                            CControllerWrapper.CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST,
                            CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST
                        },
                        {
                            CControllerWrapper.CoolantFilterReplacementStep.PREPARE_COOLANT_VISUAL_TEST,
                            CoolantFilterReplacementStep.PREPARE_COOLANT_VISUAL_TEST
                        },
                        {
                            CControllerWrapper.CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST,
                            CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST
                        },
                        {
                            CControllerWrapper.CoolantFilterReplacementStep.MEASURE_WATERFLOW_SENSOR,
                            CoolantFilterReplacementStep.MEASURE_WATERFLOW_SENSOR
                        },
                        {
                            CControllerWrapper.CoolantFilterReplacementStep.POST_MOVING,
                            CoolantFilterReplacementStep.POST_MOVING
                        },
                        {
                            CControllerWrapper.CoolantFilterReplacementStep.MAINTENANCE_END,
                            CoolantFilterReplacementStep.MAINTENANCE_END
                        }
                    });

        /// <summary>
        /// ディクショナリ（クーラント流量チェックステップ）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.CoolantFlowCheckStep, CoolantFlowCheckStep>
            _dicCoolantFlowCheckStep =
                new ReadOnlyDictionary<CControllerWrapper.CoolantFlowCheckStep, CoolantFlowCheckStep>(
                    new Dictionary<CControllerWrapper.CoolantFlowCheckStep, CoolantFlowCheckStep>
                    {
                        {CControllerWrapper.CoolantFlowCheckStep.NOT_EXECUTING, CoolantFlowCheckStep.NOT_EXECUTING},
                        {CControllerWrapper.CoolantFlowCheckStep.MOVING, CoolantFlowCheckStep.MOVING},
                        {CControllerWrapper.CoolantFlowCheckStep.WAIT_END, CoolantFlowCheckStep.WAIT_END},
                        {CControllerWrapper.CoolantFlowCheckStep.POST_MOVING, CoolantFlowCheckStep.POST_MOVING},
                        {CControllerWrapper.CoolantFlowCheckStep.MAINTENANCE_END, CoolantFlowCheckStep.MAINTENANCE_END}
                    });

        /// <summary>
        /// ディクショナリ（クーラント交換ステップ）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.CoolantReplacementStep, CoolantReplacementStep>
            _dicCoolantReplacementStep =
                new ReadOnlyDictionary<CControllerWrapper.CoolantReplacementStep, CoolantReplacementStep>(
                    new Dictionary<CControllerWrapper.CoolantReplacementStep, CoolantReplacementStep>
                    {
                        {
                            CControllerWrapper.CoolantReplacementStep.NOT_EXECUTING,
                            CoolantReplacementStep.NOT_EXECUTING
                        },
                        {
                            CControllerWrapper.CoolantReplacementStep.WAIT_TANK_DETACH,
                            CoolantReplacementStep.WAIT_TANK_DETACH
                        },
                        {
                            CControllerWrapper.CoolantReplacementStep.WAIT_TANK_ATTACH,
                            CoolantReplacementStep.WAIT_TANK_ATTACH
                        }
                    });

        /// <summary>
        /// ディクショナリ（NCコード内計算設定値）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.NCCalcType, NCCalcType>
            _dicNCCalcType =
                new ReadOnlyDictionary<CControllerWrapper.NCCalcType, NCCalcType>(
                    new Dictionary<CControllerWrapper.NCCalcType, NCCalcType>
                    {
                        { CControllerWrapper.NCCalcType.NONE, NCCalcType.NONE },
                        { CControllerWrapper.NCCalcType.ALL, NCCalcType.ALL },
                        { CControllerWrapper.NCCalcType.F, NCCalcType.F },
                        { CControllerWrapper.NCCalcType.IJKRXYZA, NCCalcType.IJKRXYZA }
                    });

        /// <summary>
        /// ディクショナリ（ファームウェアバージョン取得時のCPU指定）
        /// </summary>
        private readonly ReadOnlyDictionary<TargetCPU, CControllerWrapper.TargetCPU>
            _dicTargetCPU =
                new ReadOnlyDictionary<TargetCPU, CControllerWrapper.TargetCPU>(
                    new Dictionary<TargetCPU, CControllerWrapper.TargetCPU>
                    {
                        { TargetCPU.MAIN, CControllerWrapper.TargetCPU.MAIN },
                        { TargetCPU.SPINDLE, CControllerWrapper.TargetCPU.SPINDLE }
                    });

        /// <summary>
        /// ディクショナリ（シーケンスの終了結果）
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqResult, MaintenanceResult>
            _dicSeqResult =
                new ReadOnlyDictionary<CControllerWrapper.SeqResult, MaintenanceResult>(
                    new Dictionary<CControllerWrapper.SeqResult, MaintenanceResult>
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
                        {
                            CControllerWrapper.SeqResult.CORRECTION_M_JIG_NOT_FOUND,
                            MaintenanceResult.CORRECTION_JIG_NOT_FOUND
                        },
                        {
                            CControllerWrapper.SeqResult.CORRECTION_A_JIG_NOT_FOUND,
                            MaintenanceResult.CORRECTION_JIG_NOT_FOUND
                        },
                        {
                            CControllerWrapper.SeqResult.CORRECTION_M_JIG_ERROR,
                            MaintenanceResult.CORRECTION_JIG_NOT_FOUND
                        },
                        {
                            CControllerWrapper.SeqResult.CORRECTION_A_JIG_ERROR,
                            MaintenanceResult.CORRECTION_JIG_NOT_FOUND
                        },
                        { CControllerWrapper.SeqResult.INVALID_VALUE, MaintenanceResult.INVALID_VALUE },
                        {
                            CControllerWrapper.SeqResult.DETECTION_PIN_UNDETECTED,
                            MaintenanceResult.DETECTION_PIN_UNDETECTED
                        },
                        {
                            CControllerWrapper.SeqResult.DETECTION_PIN_ERROR,
                            MaintenanceResult.DETECTION_PIN_ERROR
                        },
                        { CControllerWrapper.SeqResult.SCAN_HIT_FIRST, MaintenanceResult.SCAN_HIT_FIRST },
                        {
                            CControllerWrapper.SeqResult.SCAN_RELEASE_FAILURE, MaintenanceResult.SCAN_RELEASE_FAILURE
                        },
                        {
                            CControllerWrapper.SeqResult.SCAN_HIT_FAILURE, MaintenanceResult.SCAN_HIT_FAILURE
                        },
                        { CControllerWrapper.SeqResult.BUTTON_PRESSED, MaintenanceResult.BUTTON_PRESSED },
                        {
                            CControllerWrapper.SeqResult.COMMUNICATION_FAILURE,
                            MaintenanceResult.COMMUNICATION_FAILURE
                        },
                        {
                            CControllerWrapper.SeqResult.COOLANT_TANK_DETACHED,
                            MaintenanceResult.COOLANT_TANK_DETACHED
                        },
                    });

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="controller"></param>
        public DWX42WController(CControllerWrapper controller)
        {
            // The reference is stored without a null check, so a null controller only surfaces as
            // a NullReferenceException at the first forwarding call. All lookup dictionaries are
            // field initializers, which run before this body; a duplicated key in any of them
            // would make construction fail with an ArgumentException from Dictionary.Add.
            _controller = controller;
        }

        #region パブリック関数

        #region 接続

        /// <summary>
        /// 接続
        /// </summary>
        /// <returns>処理結果</returns>
        /// <remarks>処理が成功した場合、接続の試行を開始する。
        /// 試行が成功したかどうかはGetConnectingState()を用いて取得すること。</remarks>
        public override bool Connect()
        {
            // The controller's boolean is returned as is, and no connection state is recorded
            // here. Calling Connect again therefore reaches the controller every time, and any
            // rule about repeated attempts is up to the controller.
            return this._controller.Connect();
        }
        /// <summary>
        /// 切断
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool Disconnect()
        {
            // Forwarded directly. This class keeps nothing to reset afterwards, so a later
            // GetConnectingState reads the new state from the controller.
            return this._controller.Disconnect();
        }
        /// <summary>
        /// 接続状態を取得
        /// </summary>
        /// <param name="state">接続状態</param>
        /// <returns>処理結果</returns>
        /// <remarks>処理が成功した場合の接続状態はConnectingState.NONE以外。</remarks>
        public override bool GetConnectingState(out ConnectingState state)
        {
            // A ref argument must be definitely assigned, so the local is seeded with OFFLINE. If
            // the controller reports success without writing it, OFFLINE is the value that gets
            // translated.
            var temp = CControllerWrapper.ConnectingState.OFFLINE;

            if (!this._controller.GetConnectingState(ref temp))
            {
                // NONE is not among the values of the connecting-state map, so a mapped state
                // never equals NONE. Callers can tell a failed query apart from a real OFFLINE
                // reading without checking the boolean.
                state = ConnectingState.NONE;
                return false;
            }

            // FirstOrDefault scans the pairs linearly. If a controller value has no entry, it
            // yields a default KeyValuePair whose Value is the zero value of ConnectingState, and
            // it does not throw the way the indexer would. Example: CONNECTING matches the fourth
            // pair and gives ConnectingState.CONNECTING. The same lookup pattern is used by every
            // translating method below.
            state = this._dicConnectingState.FirstOrDefault(x => x.Key == temp).Value;
            return true;
        }
        /// <summary>
        /// 接続している（していた）ホスト名を取得
        /// </summary>
        /// <param name="name">ホスト名</param>
        /// <param name="bSelf">自分自身かどうか</param>
        /// <param name="port">接続ポート</param>
        /// <returns>処理結果</returns>
        public override bool GetConnectingHost(out string name, out bool bSelf, out ConnectionPort port)
        {
            var temp = CControllerWrapper.ConnectionPort.NONE;
            // name and bSelf are ref arguments to the controller, so they need starting values.
            // Because they are passed by ref rather than reset on failure, a false return leaves
            // them holding whatever the controller wrote before failing. Only port is forced back
            // to NONE.
            name = string.Empty;
            bSelf = false;
            if (!this._controller.GetConnectingHost(ref name, ref bSelf, ref temp))
            {
                port = ConnectionPort.NONE;
                return false;
            }

            // The port is translated through the three-entry map: NONE, USB and LAN pass across
            // unchanged by name, and any other value becomes the zero value of ConnectionPort.
            port = this._dicConnectionPort.FirstOrDefault(x => x.Key == temp).Value;
            return true;
        }

        #endregion

        #region 状態監視

        /// <summary>
        /// 更新確認用のデータを取得
        /// </summary>
        /// <param name="count">カウンタ</param>
        /// <returns>処理結果</returns>
        /// <remarks>イベント通知があった場合、このAPIを呼び出してcountの値で変化を判断し
        /// 得た値を他のAPIを呼び出す際の更新回数判断に用いる</remarks>
        public override bool GetUpdateCount(out uint count)
        {
            // The counter passes through untranslated. On failure, count holds 0 or whatever the
            // controller wrote before returning false. Compare it with the last seen value before
            // deciding whether to re-read the other status calls.
            count = 0;
            return this._controller.GetUpdateCount(ref count);
        }
        /// <summary>
        /// 加工装置の簡易ステータスを取得
        /// </summary>
        /// <param name="status">取得データ</param>
        /// <returns>処理結果</returns>
        public override bool GetSimpleStatus(out SimpleStatus status)
        {
            // The seed and the failure value are both OFFLINE, and OFFLINE is also a mapped
            // status. A failed query and an offline machine therefore look the same through
            // status, and only the boolean result separates them.
            var temp = CControllerWrapper.SimpleStatus.OFFLINE;
            if (!this._controller.GetSimpleStatus(ref temp))
            {
                status = SimpleStatus.OFFLINE;
                return false;
            }

            // All seven simple-status values map one to one by name. Example: controller COVEROPEN
            // becomes SimpleStatus.COVEROPEN, and an unmapped value becomes the zero value of
            // SimpleStatus.
            status = this._dicSimpleStatus.FirstOrDefault(x => x.Key == temp).Value;
            return true;
        }
        /// <summary>
        /// 加工装置の機能操作制限用の詳細なステータスを取得
        /// </summary>
        /// <param name="status">取得データ</param>
        /// <returns>処理結果</returns>
        public override bool GetOperationStatus(out OperationStatus status)
        {
            // As with the simple status, OFFLINE serves as the seed, the failure value and a real
            // mapped state, so read the boolean before trusting status.
            var temp = CControllerWrapper.OperationStatus.OFFLINE;
            if (!this._controller.GetOperationStatus(ref temp))
            {
                status = OperationStatus.OFFLINE;
                return false;
            }

            // The nine operation-status values map one to one by name. Example: MAINTENANCE on the
            // machine side becomes OperationStatus.MAINTENANCE, which the application can use to
            // restrict operations while a maintenance sequence runs.
            status = this._dicOperationStatus.FirstOrDefault(x => x.Key == temp).Value;
            return true;
        }
        /// <summary>
        /// 接触位置工具を取得
        /// </summary>
        /// <param name="number">接触位置工具</param>
        /// <returns>処理結果</returns>
        public override bool GetCurrentToolNumber(out uint number)
        {
            // The tool number is returned raw, with no range check or translation here. It stays 0
            // if the controller does not write it.
            number = 0;
            return this._controller.GetCurrentToolNumber(ref number);
        }
        /// <summary>
        /// 接触位置ストッカを取得
        /// </summary>
        /// <param name="number">ストッカNo.</param>
        /// <returns>処理結果</returns>
        public override bool GetCurrentStockerNumber(out uint number)
        {
            // Same pass-through pattern as the tool number. The stocker number is raw and is
            // preset to 0 because of the ref requirement.
            number = 0;
            return this._controller.GetCurrentStockerNumber(ref number);
        }
        /// <summary>
        /// スピンドルの回転数を取得（実速度，近似値）
        /// </summary>
        /// <param name="rpm">取得データ</param>
        /// <returns>処理結果</returns>
        public override bool GetActualSpindleSpeed(out uint rpm)
        {
            // The controller's approximate speed in rpm is returned unchanged. Example: a spindle
            // at 60000 rpm reports 60000, and 0 is what a stopped spindle or an unwritten value
            // looks like.
            rpm = 0;
            return this._controller.GetActualSpindleSpeed(ref rpm);
        }
        /// <summary>
        /// エラー情報を取得
        /// </summary>
        /// <param name="id">エラーID</param>
        /// <param name="param">エラーパラメータ</param>
        /// <param name="type">エラータイプ</param>
        /// <returns>処理結果</returns>
        public override bool GetError(out ushort id, out ushort param, out ErrorType type)
        {
            var temp = CControllerWrapper.ErrorType.NONE;
            // id and param are raw ushort codes passed by ref. After a failed call they may hold
            // partial values from the controller, while type is forced to NONE.
            id = 0;
            param = 0;
            if (!this._controller.GetError(ref id, ref param, ref temp))
            {
                type = ErrorType.NONE;
                return false;
            }

            // Only the error type is translated, through a four-entry map (NONE, RESUMABLE,
            // RECOVERABLE, FATAL). Example: a FATAL error with id 12 and param 3 comes back as id
            // 12, param 3, ErrorType.FATAL.
            type = this._dicErrorType.FirstOrDefault(x => x.Key == temp).Value;
            return true;
        }

        #endregion

        #region ジョブ制御

        /// <summary>
        /// 加工ファイルを出力する
        /// </summary>
        /// <param name="filePath">加工ファイル名</param>
        /// <returns>処理結果</returns>
        /// <remarks>即時実行を行わないジョブ出力時に呼ばれる場合がある。
        /// ジョブ実行指令APIで指令したジョブが終了しない限り、出力要求は常に失敗する。</remarks>
        public override bool OutputFile(string filePath)
        {
            // The path is handed over without validation, so a null, empty or missing path is
            // judged by the controller alone.
            return this._controller.OutputFile(filePath);
        }
        /// <summary>
        /// ファイル出力時のエラー情報を取得する（現行機では使用しない）
        /// </summary>
        /// <param name="errorType">エラー種別</param>
        /// <param name="outputFileIndex">失敗したファイルのインデックス</param>
        /// <param name="errorParam">失敗したファイルのエラー詳細</param>
        /// <returns>処理結果</returns>
        public override bool GetOutputFileError(out OutputFileErrorType errorType,
            out uint outputFileIndex, out uint errorParam)
        {
            // This method never contacts the controller. It sets neutral values and returns false,
            // so callers always see it as a failed query and should read the preprocess-error call
            // instead.
            errorType = OutputFileErrorType.NONE;
            outputFileIndex = 0;
            errorParam = 0;
            return false;
        }
        /// <summary>
        /// ジョブのキャンセル
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool CancelJob()
        {
            // Cancels through the controller with no local bookkeeping. Job progress has to be
            // re-read through the job-info and count calls afterwards.
            return this._controller.CancelJob();
        }
        /// <summary>
        /// ジョブの一時停止
        /// </summary>
        /// <returns>処理結果</returns>
        /// <remarks>処理はスピンドル停止動作が完了すると成功する。</remarks>
        /// <remarks>成功した場合も、この動作が正常に完了してない場合もある（主軸異常などで非常停止動作を使用した場合など）。</remarks>
        /// <remarks>成功が通知されても必ずエラー状態を確認すること。</remarks>
        public override bool PauseJob()
        {
            // Forwarded directly. As the remarks warn, a true result needs a follow-up GetError
            // call.
            return this._controller.PauseJob();
        }
        /// <summary>
        /// 一時停止ジョブの再開
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool ResumeJob()
        {
            // Forwarded directly. Whether a resume is allowed in the current state is decided by
            // the controller.
            return this._controller.ResumeJob();
        }
        /// <summary>
        /// 一時停止ジョブの復帰（本機種では非対応）
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool RecoverPauseJob()
        {
            // This model has no recover-from-pause command, so the method returns false without
            // calling the controller.
            return false;
        }
        /// <summary>
        /// スキップ処理指令
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool SkipJob()
        {
            // Starts the skip on the controller. Progress of the skip is read separately through
            // GetSkipJobState.
            return this._controller.SkipJob();
        }
        /// <summary>
        /// スキップ処理中か取得
        /// </summary>
        /// <param name="isSkipping">スキップ処理中、かどうか</param>
        /// <returns>処理結果</returns>
        public override bool GetSkipJobState(out bool isSkipping)
        {
            // isSkipping is preset to false because of the ref requirement, so a controller that
            // fails without writing leaves the caller with "not skipping".
            isSkipping = false;
            return this._controller.GetSkipJobState(ref isSkipping);
        }
        /// <summary>
        /// ジョブの情報を取得
        /// </summary>
        /// <param name="index">ジョブのインデックス</param>
        /// <param name="jobInfo">ジョブの情報</param>
        /// <returns>処理結果</returns>
        public override bool GetProcessingJobInfo(uint index, out JobInfo jobInfo)
        {
            // Each local is seeded because it is passed by ref; new uint() is simply 0.
            string name = string.Empty;
            var jobID = new uint();
            var tmpState = CControllerWrapper.JobState.INITIAL;
            var estimatedSec = new uint();
            var remainingSec = new uint();

            // jobInfo is created before the call, so on failure the caller still receives a
            // freshly constructed JobInfo rather than an unassigned out value. None of the
            // controller's partial results are copied into it.
            jobInfo = new JobInfo();


            if (!this._controller.GetProcessingJobInfo(index, ref jobID, ref tmpState, ref name, ref estimatedSec, ref remainingSec))
            {
                return false;
            }

            // Values are copied field by field only after success. The state is translated through
            // the ten-entry job-state map. Example: controller MILLING with estimate 600 and
            // remaining 240 gives JobState.MILLING, EstimatedSec 600 and RemainingSec 240.
            jobInfo.JobID = jobID;
            jobInfo.JobState = this._dicJobState.FirstOrDefault(x => x.Key == tmpState).Value;
            jobInfo.JobName = name;
            jobInfo.RemainingSec = remainingSec;
            jobInfo.EstimatedSec = estimatedSec;
            return true;
        }
        /// <summary>
        /// 保持しているジョブの数を取得
        /// </summary>
        /// <param name="count">保持しているジョブの数</param>
        /// <returns>処理結果</returns>
        public override bool GetProcessingJobCount(out uint count)
        {
            count = 0;
            // The count is raw. Valid indexes for GetProcessingJobInfo and DeleteProcessingJob are
            // presumably 0 to count−1, but that range is enforced by the controller, not here.
            return this._controller.GetProcessingJobCount(ref count);
        }
        /// <summary>
        /// 現在加工中のジョブのインデックスを取得
        /// </summary>
        /// <param name="index">ジョブのインデックス</param>
        /// <returns>処理結果</returns>
        public override bool GetCurrentJobIndex(out int index)
        {
            index = 0;
            // Unlike the uint job indexes used elsewhere, this index is signed. It is passed
            // through unchanged and starts at 0 when the controller does not write it.
            return this._controller.GetCurrentJobIndex(ref index);
        }
        /// <summary>
        /// ジョブの削除
        /// </summary>
        /// <param name="index">削除ジョブのインデックス</param>
        /// <returns>処理結果</returns>
        public override bool DeleteProcessingJob(uint index)
        {
            // The index goes straight to the controller without a range check against
            // GetProcessingJobCount. Re-read the count and indexes afterwards, because deletion
            // can shift later jobs.
            return this._controller.DeleteProcessingJob(index);
        }
        /// <summary>
        /// リストの順序を入れ替える
        /// </summary>
        /// <param name="srcIndex">移動するジョブのインデックス</param>
        /// <param name="dstIndex">入れ替わるジョブのインデックス</param>
        /// <returns>処理結果</returns>
        public override bool ChangeJobOrder(uint srcIndex, uint dstIndex)
        {
            // Both indexes are forwarded unchecked. Any reordering rule for the running job is
            // left to the controller.
            return this._controller.ChangeJobOrder(srcIndex, dstIndex);
        }
        /// <summary>
        /// 現在ジョブの処理に費やされた時間を取得
        /// </summary>
        /// <param name="sec">経過時間</param>
        /// <returns>処理結果</returns>
        public override bool GetJobElapsedTime(out uint sec)
        {
            // Elapsed seconds for the current job, preset to 0 and returned raw.
            sec = 0;
            return this._controller.GetJobElapsedTime(ref sec);
        }
        /// <summary>
        /// 全ジョブの残り加工時間を取得
        /// </summary>
        /// <param name="sec">残り時間</param>
        /// <returns>処理結果</returns>
        public override bool GetTotalJobRemainingTime(out uint sec)
        {
            // Remaining seconds summed over all jobs, returned raw. Example: two jobs with 300 and
            // 450 seconds left report 750 if the controller sums them.
            sec = 0;
            return this._controller.GetTotalJobRemainingTime(ref sec);
        }
        /// <summary>
        /// 全ジョブの加工予測時間を取得
        /// </summary>
        /// <param name="sec">加工予測時間</param>
        /// <returns>処理結果</returns>
        public override bool GetTotalJobEstimatedTime(out uint sec)
        {
            // Estimated total seconds, returned raw and preset to 0 like the other timing getters.
            sec = 0;
            return this._controller.GetTotalJobEstimatedTime(ref sec);
        }
        /// <summary>
        /// ジョブ一つ分の前処理の完了確認を行います
        /// </summary>
        /// <param name="isCompleted">前処理の完了の有無（完了がtrue、未完了がfalse）</param>
        /// <returns>処理結果</returns>
        public override bool GetIsPreprocessCompleted(out bool isCompleted)
        {
            PreprocessStatus preprocessStatus;
            // This method is built on the private status query rather than on a controller call of
            // its own, so it inherits that method's failure value IDLE. That value is discarded
            // here in favour of isCompleted = false.
            if (!GetJobPreprocessStatus(out preprocessStatus))
            {
                isCompleted = false;
                return false;
            }

            // Only BUSY counts as incomplete, so ERROR also reports completed. Example: IDLE gives
            // true, BUSY gives false, ERROR gives true. Callers must check GetJobPreprocessError
            // to notice a failed preprocess.
            isCompleted = !(preprocessStatus == PreprocessStatus.BUSY);
            return true;
        }

        /// <summary>
        /// ジョブの前処理状況を取得します
        /// </summary>
        /// <returns>処理結果</returns>
        private bool GetJobPreprocessStatus(out PreprocessStatus status)
        {
            // Seeded with IDLE for the ref call. On failure, status is set to IDLE as well, but
            // the only caller ignores it when false is returned.
            var preprocessStatus = CControllerWrapper.PreprocessStatus.IDLE;
            if (!this._controller.GetJobPreprocessStatus(ref preprocessStatus))
            {
                status = PreprocessStatus.IDLE;
                return false;
            }

            // This is a three-entry map (IDLE, BUSY, ERROR). An unmapped controller value becomes
            // the zero value of PreprocessStatus, and GetIsPreprocessCompleted treats that value
            // as completed unless it equals BUSY.
            status =
                this._dicPreprocessStatus.FirstOrDefault(keyValuePair => keyValuePair.Key == preprocessStatus)
                    .Value;
            return true;
        }
        /// <summary>
        /// 加工ファイルの前処理時にエラーが発生した場合に、ファイル入力パネルを表示させるために、ファイル出力が失敗したファイルのインデックス（0～）、失敗したファイルのエラーコード詳細、失敗したファイルのファイルパスを返す
        /// </summary>
        /// <param name="ID">失敗したファイルのエラーコード詳細</param>
        /// <param name="param">失敗したファイルのインデックス（0～）</param>
        /// <param name="filePath">失敗したファイルのファイルパス</param>
        /// <returns>処理結果</returns>
        public override bool GetJobPreprocessError(out PreprocessError ID, out uint param, out string filePath)
        {
            var tmp = CControllerWrapper.PreprocessError.NONE;
            // param and filePath are preset because they are ref arguments. A false result forces
            // only ID to NONE, so the other two may carry partial data.
            param = 0;
            filePath = string.Empty;
            if (!this._controller.GetJobPreprocessError(ref tmp, ref param, ref filePath))
            {
                ID = PreprocessError.NONE;
                return false;
            }
            // The seven preprocess error kinds map one to one by name. Example: FILE_OPEN with
            // param 2 and a path means the third file (index 2, counted from 0) failed to open.
            ID = this._dicPreprocessError.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        #endregion

        #region メンテナンスシーケンス制御

        /// <summary>
        /// 現在のシーケンスの情報を取得
        /// </summary>
        /// <param name="ID">シーケンスID</param>
        /// <param name="state">シーケンスの状態</param>
        /// <returns>処理結果</returns>
        public override bool GetCurrentSequence(out MaintenanceId ID, out MaintenanceState state)
        {
            // Both ref arguments are seeded, and on failure they fall back to NONE and
            // NOT_STARTED, the same pair an idle machine would report. Check the boolean to tell
            // them apart.
            var tmpID = CControllerWrapper.SeqID.NONE;
            var tmpState = CControllerWrapper.SeqState.NOT_STARTED;
            if (!this._controller.GetCurrentSequence(ref tmpID, ref tmpState))
            {
                ID = MaintenanceId.NONE;
                state = MaintenanceState.NOT_STARTED;
                return false;
            }

            // ID and state are translated through two separate maps, so an unmapped sequence ID
            // and an unmapped state become their enums' zero values independently. Example:
            // COOLANT_FLOW_CHECK with RUNNING gives MaintenanceId.COOLANT_FLOW_CHECK and
            // MaintenanceState.RUNNING.
            ID = this._dicSeqID.FirstOrDefault(x => x.Key == tmpID).Value;
            state = this._dicSeqState.FirstOrDefault(x => x.Key == tmpState).Value;
            return true;
        }
        /// <summary>
        /// 実行中のシーケンスをキャンセル
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool CancelCurrentSequence()
        {
            // Forwarded unchanged. The outcome appears later through the matching GetLast…Result
            // call, for example as MaintenanceResult.CANCELED.
            return this._controller.CancelCurrentSequence();
        }
        /// <summary>
        /// 実行中のシーケンスを中断
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool AbortCurrentSequence()
        {
            // Forwarded unchanged. Its outcome is likewise read through the sequence's
            // GetLast…Result call, where ABORTED is one of the mapped results.
            return this._controller.AbortCurrentSequence();
        }

        #region 出力位置精度補正

        /// <summary>
        /// 出力位置精度補正の実施が必要か取得
        /// </summary>
        /// <param name="required">補正が必要かどうか</param>
        /// <returns>処理結果</returns>
        public override bool GetAutomaticCorrectionRequirement(out bool required)
        {
            // The flag is preset to false, so a controller that fails without writing reports "not
            // required".
            required = false;
            return this._controller.GetAutomaticCorrectionRequirement(ref required);
        }
        /// <summary>
        /// 出力位置精度補正の実施
        /// </summary>
        /// <param name="clearOffsetList">補正の開始前に計測済みのオフセット値リストをクリアするかどうか</param>
        /// <returns>処理結果</returns>
        public override bool BeginAutomaticCorrection(AutomaticCorrectionOption clearOffsetList)
        {
            // Application flags are rebuilt into controller flags bit by bit; only CLEAR_FIRST,
            // DETAIL_PROCESS_LOG and WITH_DUMMY_PIN are carried across, and any other bit in
            // clearOffsetList is dropped. Example: CLEAR_FIRST | WITH_DUMMY_PIN becomes the
            // controller's CLEAR_FIRST | WITH_DUMMY_PIN, and NONE stays NONE.
            var ctrlOption = CControllerWrapper.AutomaticCorrectionOption.NONE;
            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.CLEAR_FIRST))
            {
                ctrlOption |= CControllerWrapper.AutomaticCorrectionOption.CLEAR_FIRST;
            }

            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.DETAIL_PROCESS_LOG))
            {
                ctrlOption |= CControllerWrapper.AutomaticCorrectionOption.DETAIL_PROCESS_LOG;
            }

            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.WITH_DUMMY_PIN))
            {
                ctrlOption |= CControllerWrapper.AutomaticCorrectionOption.WITH_DUMMY_PIN;
            }

            return this._controller.BeginAutomaticCorrection(ctrlOption);
        }
        /// <summary>
        /// 出力位置精度補正の完了までにかかる総時間を取得
        /// </summary>
        /// <param name="sec">秒単位の所要時間</param>
        /// <returns>処理結果</returns>
        public override bool GetAutomaticCorrectionRequireTime(out uint sec)
        {
            // Total correction time in seconds, returned raw. Together with the remaining-time
            // call it gives progress, for example 120 remaining of 600 means 80 % done.
            sec = 0;
            return this._controller.GetAutomaticCorrectionRequireTime(ref sec);
        }
        /// <summary>
        /// 出力位置精度補正の完了までの残り時間
        /// </summary>
        /// <param name="sec">秒単位の残り時間</param>
        /// <returns>処理結果</returns>
        public override bool GetAutomaticCorrectionRemainingTime(out uint sec)
        {
            // Remaining seconds are returned raw and preset to 0, so a failed read looks like a
            // finished correction unless the boolean is checked.
            sec = 0;
            return this._controller.GetAutomaticCorrectionRemainingTime(ref sec);
        }
        /// <summary>
        /// 直近で実行した出力位置精度補正の結果を取得
        /// </summary>
        /// <param name="result">出力位置精度補正の結果</param>
        /// <returns>処理結果</returns>
        public override bool GetLastAutomaticCorrectionResult(out MaintenanceResult result)
        {
            // The seed and the failure value are both NOT_COMPLETED, which is also a legitimate
            // mapped result, so only the boolean distinguishes a failed read.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastAutomaticCorrectionResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Translation goes through the shared sequence-result map. Several correction jig
            // results are folded into CORRECTION_JIG_NOT_FOUND there, so the exact jig and failure
            // kind are not recoverable from the returned value.
            result = ConvertSequenceResult(tmp);
            return true;
        }

        #endregion

        #region スピンドル主軸ならし運転

        /// <summary>
        /// スピンドル主軸ならし運転でサポートしている種別かどうかを判定
        /// </summary>
        /// <param name="type">スピンドル主軸ならし運転の種別</param>
        /// <returns>種別をサポートしているかどうか</returns>
        public override bool IsEnableSpindleRunInType(SpindleRunInType type)
        {
            // Support is defined purely by the keys of the run-in type map, currently SHORT and
            // LONG. Adding a type to the enum without adding it to the map makes it unsupported
            // everywhere below.
            return this._dicSpindleRunInType.ContainsKey(type);
        }
        /// <summary>
        /// スピンドル主軸ならし運転開始指令
        /// </summary>
        /// <param name="type">開始するならし運転の種別</param>
        /// <returns>処理結果</returns>
        public override bool BeginSpindleRunIn(SpindleRunInType type)
        {
            // The guard keeps unmapped types from reaching the controller as a defaulted value. An
            // unsupported type returns false without any controller call.
            if (!IsEnableSpindleRunInType(type))
            {
                return false;
            }

            // The lookup runs in the application-to-controller direction. Example:
            // SpindleRunInType.LONG becomes the controller's SpindleRuninType.LONG. It cannot miss
            // here because the key was checked just above.
            var ctrlSpindleRunIntype =
                this._dicSpindleRunInType.FirstOrDefault(x => x.Key == type).Value;
            return this._controller.BeginSpindleRunIn(ctrlSpindleRunIntype);
        }
        /// <summary>
        /// スピンドル主軸ならし運転の完了までの進捗状況を取得
        /// </summary>
        /// <param name="step">現在の進捗を表す値</param>
        /// <param name="maxstep">進捗の最大値</param>
        /// <returns>処理結果</returns>
        public override bool GetSpindleRunInStep(out uint step, out uint maxstep)
        {
            step = 0;
            maxstep = 0;
            // Both values come back raw. Progress is step/maxstep, so step 3 with maxstep 12 is 25
            // %, and both stay 0 when unwritten, which callers must not divide by.
            return this._controller.GetSpindleRunInStep(ref step, ref maxstep);
        }
        /// <summary>
        /// スピンドル主軸ならし運転の完了までにかかる総時間を取得
        /// </summary>
        /// <param name="type">スピンドル主軸ならし運転の種別</param>
        /// <param name="sec">秒単位の時間</param>
        /// <returns>処理結果</returns>
        public override bool GetSpindleRunInRequireTime(SpindleRunInType type, out uint sec)
        {
            // sec is set before the support check, so an unsupported type returns false with sec 0
            // and never reaches the controller.
            sec = 0;

            if (!IsEnableSpindleRunInType(type))
            {
                return false;
            }

            var ctrlSpindleRunIntype =
                this._dicSpindleRunInType.FirstOrDefault(x => x.Key == type).Value;
            // The duration is looked up per type, so SHORT and LONG can report different totals
            // for the same machine.
            return this._controller.GetSpindleRunInRequireTime(ctrlSpindleRunIntype, ref sec);
        }
        /// <summary>
        /// スピンドル主軸ならし運転の完了までの残り時間を取得
        /// </summary>
        /// <param name="sec">秒単位の時間</param>
        /// <returns>処理結果</returns>
        public override bool GetSpindleRunInRemainingTime(out uint sec)
        {
            sec = 0;
            // Remaining seconds of the run-in in progress; no type is passed because only the
            // current run is meant.
            return this._controller.GetSpindleRunInRemainingTime(ref sec);
        }
        /// <summary>
        /// 直近で実行したスピンドル主軸ならし運転の結果を取得
        /// </summary>
        /// <param name="result">スピンドル主軸ならし運転の結果</param>
        /// <returns>処理結果</returns>
        public override bool GetLastSpindleRunInResult(out MaintenanceResult result)
        {
            // Same result pattern as the other maintenance sequences: NOT_COMPLETED on a failed
            // read, otherwise translated through ConvertSequenceResult.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastSpindleRunInResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }
        /// <summary>
        /// スピンドル主軸ならし運転の実施が必要か取得
        /// </summary>
        /// <param name="type">スピンドル主軸ならし運転の種別</param>
        /// <param name="bRequired">必要かどうか</param>
        /// <returns>処理結果</returns>
        public override bool GetSpindleRunInRequirement(SpindleRunInType type, out bool bRequired)
        {
            // The flag is cleared first, so an unsupported type yields false for both the result
            // and bRequired.
            bRequired = false;

            if (!IsEnableSpindleRunInType(type))
            {
                return false;
            }

            var ctrlSpindleRunIntype =
                this._dicSpindleRunInType.FirstOrDefault(x => x.Key == type).Value;
            return this._controller.GetSpindleRunInRequirement(ctrlSpindleRunIntype, ref bRequired);
        }
        /// <summary>
        /// 最後にスピンドル主軸ならし運転を実施してからの経過時間と寿命時間を取得
        /// </summary>
        /// <param name="type">スピンドル主軸ならし運転の種別</param>
        /// <param name="elapsedTime">経過時間</param>
        /// <param name="lifeTime">寿命時間</param>
        /// <returns>処理結果</returns>
        public override bool GetElapsedTimeSinceLastSpindleRunIn(SpindleRunInType type, out uint elapsedTime,
            out uint lifeTime)
        {
            // Both outputs are zeroed before the support check. An unsupported type therefore
            // returns false with 0 and 0, and the controller is not called.
            elapsedTime = 0;
            lifeTime = 0;

            if (!IsEnableSpindleRunInType(type))
            {
                return false;
            }

            var ctrlSpindleRunIntype =
                this._dicSpindleRunInType.FirstOrDefault(x => x.Key == type).Value;
            // Elapsed time and life time come back raw for the chosen type. Example: 90 elapsed
            // with a life of 100 means the run-in is due soon, but the unit and any threshold
            // belong to the controller.
            return this._controller.GetElapsedTimeSinceLastSpindleRunIn(ctrlSpindleRunIntype, ref elapsedTime,
                ref lifeTime);
        }
        /// <summary>
        /// スピンドル主軸ならし運転 長時間版連携ステップを取得
        /// </summary>
        /// <param name="step">スピンドル主軸ならし運転 長時間版連携ステップ</param>
        /// <returns>処理結果</returns>
        public override bool GetSpindleRunInLongStep(out SpindleRunInLongStep step)
        {
            // Seeded with NOT_EXECUTING, which is also the failure value and a real mapped step,
            // so the boolean must be checked.
            var tmp = CControllerWrapper.SpindleRunInLongStep.NOT_EXECUTING;
            if (!this._controller.GetSpindleRunInLongStep(ref tmp))
            {
                step = SpindleRunInLongStep.NOT_EXECUTING;
                return false;
            }

            // The six long run-in steps map one to one. Example: WAIT_COVER_OPEN on the machine
            // side becomes SpindleRunInLongStep.WAIT_COVER_OPEN, the point where the user is
            // expected to act on the cover.
            step = this._dicSpindleRunInLongStep.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        #endregion

        #region ツールチェンジテスト

        /// <summary>
        /// ツールチェンジテスト開始指令
        /// </summary>
        /// <param name="stockerList">ツールチェンジテストを実施する対象ストッカ</param>
        /// <remarks>実施対象は消耗工具寿命管理に登録した工具を所持したストッカとする。</remarks>
        /// <returns>処理結果</returns>
        public override bool BeginToolChangeTest(uint stockerList)
        {
            // stockerList is forwarded as a plain uint with no interpretation or validation here.
            return this._controller.BeginToolChangeTest(stockerList);
        }
        /// <summary>
        /// 直近で実行したツールチェンジテストの結果を取得
        /// </summary>
        /// <param name="result">ツールチェンジテストの結果</param>
        /// <returns>処理結果</returns>
        public override bool GetLastToolChangeTestResult(out MaintenanceResult result)
        {
            // The result is read the same way as the other sequences: a failed read gives
            // NOT_COMPLETED, a success goes through ConvertSequenceResult.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastToolChangeTestResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        #endregion

        #region クリーニング位置移動

        /// <summary>
        /// クリーニング位置をサポートしているか取得
        /// </summary>
        /// <param name="posID">位置</param>
        /// <returns>サポートしているかどうか</returns>
        public override bool IsSupportedCleaningPosition(CleaningPosID posID)
        {
            // Support is defined by the keys of the cleaning-position map, currently the three
            // ROTATY positions.
            return this._dicCleaningPosID.ContainsKey(posID);
        }
        /// <summary>
        /// クリーニング位置への移動開始指令
        /// </summary>
        /// <param name="posID">移動先位置</param>
        /// <returns>処理結果</returns>
        public override bool BeginMoveToCleaningPosition(CleaningPosID posID)
        {
            // No support check is made here. A position missing from the map reaches the
            // controller as the zero value of its CleaningPos enum, so IsSupportedCleaningPosition
            // is the place to test a position first.
            return this._controller.BeginMoveToCleaningPosition(
                this._dicCleaningPosID.FirstOrDefault(x => x.Key == posID).Value);
        }
        /// <summary>
        /// 直近で実行したクリーニング位置への移動処理の結果を取得
        /// </summary>
        /// <param name="result">クリーニング位置への移動処理の結果</param>
        /// <returns>処理結果</returns>
        public override bool GetLastMoveToCleaningPositionResult(out MaintenanceResult result)
        {
            // A failed read gives NOT_COMPLETED. Otherwise the result, for example COVER_OPEN,
            // passes through the shared sequence-result map.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastMoveToCleaningPositionResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        #endregion

        #region 梱包位置移動

        /// <summary>
        /// 梱包位置への移動開始指令
        /// </summary>
        /// <returns>処理結果</returns>
        /// <remarks>コール後はセンドバック開始まで外部からのコールをブロックする。</remarks>
        public override bool BeginMoveToPackingPosition()
        {
            // Forwarded unchanged. Any blocking of later calls described in the remarks is done by
            // the controller, not by this class.
            return this._controller.BeginMoveToPackingPosition();
        }
        /// <summary>
        /// 直近で実行した梱包位置への移動処理の結果を取得
        /// </summary>
        /// <param name="result">梱包位置への移動処理の結果</param>
        /// <returns>処理結果</returns>
        public override bool GetLastMoveToPackingPositionResult(out MaintenanceResult result)
        {
            // Same result pattern: NOT_COMPLETED on a failed read, otherwise the translated
            // sequence result.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastMoveToPackingPositionResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        #endregion

        #region 非常時工具解放

        /// <summary>
        /// 不測の機械停止（停電時など）が検知されているかどうか
        /// </summary>
        /// <param name="bOn">On:不測の機械停止（停電時など）が検知されている / Off:検知されていない</param>
        /// <returns>処理結果</returns>
        public override bool GetUnexpectedPowerOffFlag(out bool bOn)
        {
            // The flag is preset to false, so a failed read reads as "no unexpected stop detected"
            // unless the boolean is checked.
            bOn = false;
            return this._controller.GetUnexpectedPowerOffFlag(ref bOn);
        }
        /// <summary>
        /// 不測の機械停止（停電時など）の検知情報を削除
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool ClearUnexpectedPowerOffFlag()
        {
            // Clears the flag on the controller. A later GetUnexpectedPowerOffFlag reads it again
            // from the machine, since nothing is cached here.
            return this._controller.ClearUnexpectedPowerOffFlag();
        }
        /// <summary>
        /// 非常時工具解放実行の開始指令
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool BeginEmergencyToolRelease()
        {
            // Forwarded directly. Progress is then polled through GetEmergencyToolReleaseStep.
            return this._controller.BeginEmergencyToolRelease();
        }
        /// <summary>
        /// 現在の非常時工具解放ステップを取得
        /// </summary>
        /// <param name="step">非常時工具解放ステップ</param>
        /// <returns>処理結果</returns>
        public override bool GetEmergencyToolReleaseStep(out EmergencyToolReleaseStep step)
        {
            // Only two steps exist in the map, NOT_EXECUTING and MOVING. Any other controller step
            // becomes the zero value of EmergencyToolReleaseStep.
            var tmp = CControllerWrapper.EmergencyToolReleaseStep.NOT_EXECUTING;
            if (!this._controller.GetEmergencyToolReleaseStep(ref tmp))
            {
                step = EmergencyToolReleaseStep.NOT_EXECUTING;
                return false;
            }

            step = this._dicEmerToolReleaseStep.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }
        /// <summary>
        /// 直近で実行した非常時工具解放実行の結果を取得
        /// </summary>
        /// <param name="result">非常時工具解放実行の結果</param>
        /// <returns>処理結果</returns>
        public override bool GetLastEmergencyToolReleaseResult(out MaintenanceResult result)
        {
            // Same result pattern as the other sequences, with NOT_COMPLETED on a failed read.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastEmergencyToolReleaseResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        #endregion

        #region 内部カバー開封時位置移動

        /// <summary>
        /// 内部カバー開封時位置への移動開始指令
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool BeginMoveToView()
        {
            // Forwarded directly. The sequence is tracked through GetCurrentSequence as
            // MOVE_TO_VIEW.
            return this._controller.BeginMoveToView();
        }
        /// <summary>
        /// 直近で実行した内部カバー開封時位置への移動処理の結果を取得
        /// </summary>
        /// <param name="result">直近で実行した内部カバー開封時位置への移動処理の結果</param>
        /// <returns>処理結果</returns>
        public override bool GetLastMoveToViewResult(out MaintenanceResult result)
        {
            // A failed read gives NOT_COMPLETED; otherwise the result is translated through the
            // shared map.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastMoveToViewResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }
        #endregion

        #region コレット点検

        /// <summary>
        /// コレット全点計測開始指令
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool BeginColletMaintenance()
        {
            // Forwarded directly. The steps then advance through the Advance…/Confirm… commands
            // below as the step getter reports waiting states.
            return this._controller.BeginColletMaintenance();
        }
        /// <summary>
        /// 現在のコレット点検ステップを取得
        /// </summary>
        /// <param name="step">コレット点検ステップ</param>
        /// <returns>処理結果</returns>
        public override bool GetColletMaintenanceStep(out ColletMaintenanceStep step)
        {
            // The seed here is MOVING, unlike the NOT_EXECUTING seeds used by the other step
            // getters. It only matters if the controller reports success without writing; a
            // failure still reports NOT_EXECUTING.
            var tmp = CControllerWrapper.ColletMaintenanceStep.MOVING;
            if (!this._controller.GetColletMaintenanceStep(ref tmp))
            {
                step = ColletMaintenanceStep.NOT_EXECUTING;
                return false;
            }

            // Twelve collet steps are mapped. The controller's WAIT_COVER_OPEN and
            // WAIT_COVER_CLOSE arrive as WAIT_FOR_COVER_OPEN and WAIT_FOR_COVER_CLOSE, the only
            // renamed entries in this map.
            step = this._dicColletMaintenanceStep.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }
        /// <summary>
        /// 直近で実行したコレット全点計測の結果を取得
        /// </summary>
        /// <param name="result">直近で実行したコレット全点計測の結果</param>
        /// <returns>処理結果</returns>
        public override bool GetLastColletMaintenanceResult(out MaintenanceResult result)
        {
            // Same result pattern as the other sequences: NOT_COMPLETED on a failed read,
            // otherwise ConvertSequenceResult.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastColletMaintenanceResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }
        /// <summary>
        /// コレット点検で使用する通水テストの、設置完了以降のステップへの進行指令
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool AdvanceToCoolantVisualTestInColletMaintenance()
        {
            // Forwarded without checking the current step. Whether the advance is accepted at this
            // point is decided by the controller and shows in the returned boolean.
            return this._controller.AdvanceToCoolantVisualTestInColletMaintenance();
        }
        /// <summary>
        /// コレット点検の、通水テスト完了確認
        /// </summary>
        /// <param name="bOk">bOk == true:通水テスト正常 / false:通水テスト異常</param>
        /// <returns>処理結果</returns>
        public override bool ConfirmCoolantVisualTestInColletMaintenance(bool bOk)
        {
            // bOk carries the user's verdict on the water-flow test straight to the controller:
            // true for normal, false for abnormal.
            return this._controller.ConfirmCoolantVisualTestInColletMaintenance(bOk);
        }
        /// <summary>
        /// コレット点検の、ヘッド搬送以降のステップへの進行指令
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool AdvanceToRetighteningInColletMaintenance()
        {
            // Forwarded without a local step check, like the other advance command.
            return this._controller.AdvanceToRetighteningInColletMaintenance();
        }
        /// <summary>
        /// コレット点検実施の必要を判定
        /// </summary>
        /// <param name="bRequired">必要かどうか</param>
        /// <returns>処理結果</returns>
        public override bool GetColletMaintenanceRequirement(out bool bRequired)
        {
            // The flag is preset to false and returned as written by the controller.
            bRequired = false;
            return this._controller.GetColletMaintenanceRequirement(ref bRequired);
        }
        /// <summary>
        /// 最後にコレット全点計測を実施してからの経過時間と寿命時間を取得
        /// </summary>
        /// <param name="elapsedTime">経過時間</param>
        /// <param name="lifeTime">寿命時間</param>
        /// <returns>処理結果</returns>
        public override bool GetElapsedTimeSinceLastColletMaintenance(out uint elapsedTime, out uint lifeTime)
        {
            // Both values are zeroed first and passed through raw. Example: 80 elapsed against a
            // life of 100 leaves 20 of the same unit before the life is reached.
            elapsedTime = 0;
            lifeTime = 0;
            return this._controller.GetElapsedTimeSinceLastColletMaintenance(ref elapsedTime, ref lifeTime);
        }

        #endregion

        #region クーラント排水

        /// <summary>
        /// クーラントを排水して洗浄液に交換する操作の開始指令
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool BeginCoolantDraining()
        {
            // Forwarded directly. The draining sequence has no step getter here, only the result
            // call below.
            return this._controller.BeginCoolantDraining();
        }
        /// <summary>
        /// 直近で実行したクーラント排水の結果を取得
        /// </summary>
        /// <param name="result">直近で実行したクーラント排水の結果</param>
        /// <returns>処理結果</returns>
        public override bool GetLastCoolantDrainingResult(out MaintenanceResult result)
        {
            // A failed read gives NOT_COMPLETED; otherwise ConvertSequenceResult translates the
            // result, for example COOLANT_TANK_DETACHED.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastCoolantDrainingResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        #endregion

        #region クーラントフィルタ交換

        /// <summary>
        /// クーラントフィルタ交換開始指令
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool BeginCoolantFilterReplacement()
        {
            // Forwarded directly. Progress is read through GetCoolantFilterReplacementStep.
            return this._controller.BeginCoolantFilterReplacement();
        }
        /// <summary>
        /// 現在のクーラントフィルタ交換ステップを取得
        /// </summary>
        /// <param name="step">クーラントフィルタ交換ステップ</param>
        /// <returns>処理結果</returns>
        public override bool GetCoolantFilterReplacementStep(out CoolantFilterReplacementStep step)
        {
            // Nine filter-replacement steps map one to one by name. Failure and the seed both use
            // NOT_EXECUTING.
            var tmp = CControllerWrapper.CoolantFilterReplacementStep.NOT_EXECUTING;
            if (!this._controller.GetCoolantFilterReplacementStep(ref tmp))
            {
                step = CoolantFilterReplacementStep.NOT_EXECUTING;
                return false;
            }

            step = this._dicCoolantFilterReplacementStep.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }
        /// <summary>
        /// 直近で実行したクーラントフィルタ交換の結果を取得
        /// </summary>
        /// <param name="result">直近で実行したクーラントフィルタ交換の結果</param>
        /// <returns>処理結果</returns>
        public override bool GetLastCoolantFilterReplacementResult(out MaintenanceResult result)
        {
            // Same result pattern: NOT_COMPLETED on a failed read, otherwise the translated
            // sequence result.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastCoolantFilterReplacementResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }
        /// <summary>
        /// クーラントフィルタ交換で使用する通水テストの、設置完了以降のステップへの進行指令
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool AdvanceToCoolantVisualTestInCoolantFilterReplacement()
        {
            // Forwarded without a local step check. The controller decides whether the current
            // step allows advancing.
            return this._controller.AdvanceToCoolantVisualTestInCoolantFilterReplacement();
        }
        /// <summary>
        /// クーラントフィルタ交換の、通水テスト完了確認
        /// </summary>
        /// <param name="bOk">bOk == true:通水テスト正常 / false:通水テスト異常</param>
        /// <returns>処理結果</returns>
        public override bool ConfirmCoolantVisualTestInCoolantFilterReplacement(bool bOk)
        {
            // Passes the user's verdict on the water-flow test through unchanged.
            return this._controller.ConfirmCoolantVisualTestInCoolantFilterReplacement(bOk);
        }

        #endregion

        #region クーラント流量チェック動作

        /// <summary>
        /// クーラント流量チェックのシーケンス開始指令
        /// </summary>
        /// <returns>完了:true、失敗:false</returns>
        public override bool BeginCoolantFlowCheck()
        {
            // Forwarded directly. The sequence is then followed with GetCoolantFlowCheckStep.
            return this._controller.BeginCoolantFlowCheck();
        }
        /// <summary>
        /// クーラント流量チェックのシーケンスの途中ステップを通知する
        /// </summary>
        /// <param name="step">クーラント流量チェックのシーケンステップ</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool GetCoolantFlowCheckStep(out CoolantFlowCheckStep step)
        {
            // Five flow-check steps map one to one. A failed read reports NOT_EXECUTING, the same
            // as an idle sequence.
            var tmp = CControllerWrapper.CoolantFlowCheckStep.NOT_EXECUTING;
            if (!this._controller.GetCoolantFlowCheckStep(ref tmp))
            {
                step = CoolantFlowCheckStep.NOT_EXECUTING;
                return false;
            }
            step = this._dicCoolantFlowCheckStep.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }
        /// <summary>
        /// 直近で実行したクーラント流量チェックのシーケンスの終了結果を通知する
        /// </summary>
        /// <param name="result">シーケンスの終了結果</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool GetLastCoolantFlowCheckResult(out MaintenanceResult result)
        {
            // Same result pattern as the other sequences.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastCoolantFlowCheckResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }
        /// <summary>
        /// クーラント流量チェックのシーケンス完了確認
        /// </summary>
        /// <param name="bOk">true == 動作正常 / false == 異常動作</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool ConfirmCoolantFlowCheck(bool bOk)
        {
            // bOk passes the user's judgement of the flow check straight through.
            return this._controller.ConfirmCoolantFlowCheck(bOk);
        }

        #endregion

        #region クーラントタンクフィルタ関連

        /// <summary>
        /// クーラントタンクフィルタの、交換してからの経過運転時間を取得
        /// </summary>
        /// <param name="workTime">交換してからの経過運転時間</param>
        /// <param name="lifeTime">寿命</param>
        /// <returns>完了:true、失敗:false</returns>
        /// <remarks>作業完了指定で0クリア</remarks>
        public override bool GetCoolantTankFilterWorkTimeSinceReplacement(out uint workTime, out uint lifeTime)
        {
            // Both values are zeroed and then filled by the controller. Per the remarks, workTime
            // restarts from 0 once the replacement is marked complete.
            workTime = 0;
            lifeTime = 0;
            return this._controller.GetCoolantTankFilterWorkTimeSinceReplacement(ref workTime, ref lifeTime);
        }
        /// <summary>
        /// クーラントタンクフィルタの寿命を取得
        /// </summary>
        /// <param name="sec">クーラントタンクフィルタの寿命（秒単位）</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool GetCoolantFilterLifeTime(out uint sec)
        {
            // Life time in seconds, raw. Example: 360000 seconds corresponds to 100 hours of
            // running.
            sec = 0;
            return this._controller.GetCoolantFilterLifeTime(ref sec);
        }
        /// <summary>
        /// クーラントタンクフィルタの寿命を設定
        /// </summary>
        /// <param name="sec">クーラントタンクフィルタの寿命（秒単位）</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool SetCoolantFilterLifeTime(uint sec)
        {
            // The value is forwarded without range checks; a later GetCoolantFilterLifeTime reads
            // back what the controller accepted.
            return this._controller.SetCoolantFilterLifeTime(sec);
        }
        /// <summary>
        /// クーラントフィルタ流量検知センサの流量基準値を取得
        /// </summary>
        /// <param name="value">流量基準値</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool GetWaterFlowBaseValue(out int value)
        {
            // This override always throws and never returns, so callers must not call it on this
            // model. The thrown type is the base Exception, which only a general catch will
            // handle.
            throw new Exception("このAPIは使用できません、流量基準値の取得は別の方法を検討してください");
        }
        /// <summary>
        /// クーラントフィルタ交換の必要確認
        /// </summary>
        /// <param name="bRequired">交換必要:true　交換不要:false</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool GetCoolantFilterMaintenanceRequirement(out bool bRequired)
        {
            // The flag is preset to false and returned as the controller writes it.
            bRequired = false;
            return this._controller.GetCoolantFilterMaintenanceRequirement(ref bRequired);
        }

        #endregion

        #region クーラント交換

        /// <summary>
        /// クーラント交換開始指令
        /// </summary>
        /// <returns>完了:true、失敗:false</returns>
        public override bool BeginCoolantReplacement()
        {
            // Forwarded directly. The replacement's steps are read through
            // GetCoolantReplacementStep.
            return this._controller.BeginCoolantReplacement();
        }
        /// <summary>
        /// クーラント交換の途中ステップを通知する
        /// </summary>
        /// <param name="step">クーラント交換シーケンスステップ</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool GetCoolantReplacementStep(out CoolantReplacementStep step)
        {
            // Only three replacement steps are mapped (NOT_EXECUTING and the two tank waits).
            // Anything else becomes the zero value of CoolantReplacementStep.
            var tmp = CControllerWrapper.CoolantReplacementStep.NOT_EXECUTING;
            if (!this._controller.GetCoolantReplacementStep(ref tmp))
            {
                step = CoolantReplacementStep.NOT_EXECUTING;
                return false;
            }

            step = this._dicCoolantReplacementStep.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }
        /// <summary>
        /// 直近で実行したクーラント交換の終了結果を通知する
        /// </summary>
        /// <param name="result">クーラント交換シーケンスの終了結果</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool GetLastCoolantReplacementResult(out MaintenanceResult result)
        {
            // Same result pattern as the other sequences.
            var tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (!this._controller.GetLastCoolantReplacementResult(ref tmp))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }
        /// <summary>
        /// メンテナンス完了からの経過運転時間を取得
        /// </summary>
        /// <param name="elapsedTime">経過運転時間</param>
        /// <param name="lifeTime">寿命</param>
        /// <returns>完了:true、失敗:false</returns>
        /// <remarks>作業完了指定で0クリア</remarks>
        public override bool GetCoolantElapsedTimeSinceMaintenance(out uint elapsedTime, out uint lifeTime)
        {
            // Both values are zeroed first. elapsedTime restarts from 0 when the maintenance is
            // marked complete, per the remarks.
            elapsedTime = 0;
            lifeTime = 0;
            return this._controller.GetCoolantElapsedTimeSinceMaintenance(ref elapsedTime, ref lifeTime);
        }
        /// <summary>
        /// クーラント交換から次に行う交換の稼働時間間隔を取得
        /// </summary>
        /// <param name="sec">稼働時間間隔（秒単位）</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool GetCoolantMaintenanceInterval(out uint sec)
        {
            // The interval in seconds is raw. Example: 720000 means a replacement every 200
            // running hours.
            sec = 0;
            return this._controller.GetCoolantMaintenanceInterval(ref sec);
        }
        /// <summary>
        /// クーラント交換から次に行う交換の稼働時間間隔を設定
        /// </summary>
        /// <param name="sec">稼働時間間隔（秒単位）</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool SetCoolantMaintenanceInterval(uint sec)
        {
            // Forwarded without validation. Zero or very large intervals are judged by the
            // controller.
            return this._controller.SetCoolantMaintenanceInterval(sec);
        }
        /// <summary>
        /// クーラント交換の必要確認
        /// </summary>
        /// <param name="bRequired">交換必要:true　交換不要:false</param>
        /// <returns>完了:true、失敗:false</returns>
        public override bool GetCoolantMaintenanceRequirement(out bool bRequired)
        {
            // The flag is preset to false, following the same pattern as the other requirement
            // getters.
            bRequired = false;
            return this._controller.GetCoolantMaintenanceRequirement(ref bRequired);
        }

        #endregion

        #region 工具寿命

        /// <summary>
        /// コードNo.を指定して工具の名称を設定する
        /// </summary>
        /// <param name="typeNumber">コードNo</param>
        /// <param name="name">設定を行う名称</param>
        /// <returns>処理結果</returns>
        public override bool SetToolName(uint typeNumber, string name)
        {
            // The name is passed as given. Length, encoding and null handling are left to the
            // controller.
            return this._controller.SetToolName(typeNumber, name);
        }
        /// <summary>
        /// コードNo.を指定して工具の名称を取得する
        /// </summary>
        /// <param name="typeNumber">コードNo</param>
        /// <param name="name">取得した名称</param>
        /// <returns>処理結果</returns>
        /// <remarks>未登録のタイプの場合は空文字列が返される</remarks>
        public override bool GetToolName(uint typeNumber, out string name)
        {
            // name starts as string.Empty, so the empty result for an unregistered type described
            // in the remarks also covers a controller that does not write it.
            name = string.Empty;
            return this._controller.GetToolName(typeNumber, ref name);
        }
        /// <summary>
        /// コードNoを指定して工具の寿命値を設定する
        /// </summary>
        /// <param name="typeNumber">工具のタイプ番号</param>
        /// <param name="lifeTime">工具の寿命値</param>
        /// <param name="workTime">工具の作業時間</param>
        /// <returns>処理結果</returns>
        public override bool SetToolWorkTime(uint typeNumber, int lifeTime, int[] workTime)
        {
            // The workTime array is passed unchanged, with no length check against any stocker or
            // slot count.
            return this._controller.SetToolWorkTime(typeNumber, lifeTime, workTime);
        }
        /// <summary>
        /// コードNoを指定して工具の寿命値を取得する
        /// </summary>
        /// <param name="typeNumber">工具のタイプ番号</param>
        /// <param name="lifeTime">工具の寿命値</param>
        /// <param name="workTime">工具の作業時間</param>
        /// <returns>処理結果</returns>
        /// <remarks>処理が成功するとlifeTimeには0以上の値が返される。
        /// 未登録のタイプの場合は0で良い</remarks>
        public override bool GetToolWorkTime(uint typeNumber, out int lifeTime, out int[] workTime)
        {
            // The controller's out arguments go straight to the caller. The language requires the
            // controller to assign both, so no preset is needed here, unlike the ref-based
            // getters.
            return this._controller.GetToolWorkTime(typeNumber, out lifeTime, out workTime);
        }
        /// <summary>
        /// 寿命値を超過している工具の有無を取得
        /// </summary>
        /// <param name="bOver">寿命値を超えている工具の有無</param>
        /// <returns>処理結果</returns>
        public override bool GetOverToolLifeTime(out bool[][] bOver)
        {
            // The jagged array comes straight from the controller's out argument. Its shape is
            // whatever the controller builds.
            return this._controller.GetOverToolLifeTime(out bOver);
        }
        /// <summary>
        /// 残工具寿命値が僅少である工具の有無を取得
        /// </summary>
        /// <param name="bNear">残寿命値が僅少な工具の有無</param>
        /// <returns>処理結果</returns>
        public override bool GetNearToolLifeTime(out bool[][] bNear)
        {
            // Same out pass-through as the over-life check, for tools close to their life limit.
            return this._controller.GetNearToolLifeTime(out bNear);
        }
        /// <summary>
        /// ストッカに挿入された工具のタイプナンバーを指定して、工具情報を設定する
        /// </summary>
        /// <param name="stockerNumber">ストッカの番号</param>
        /// <param name="typeNumber">挿入する工具のタイプ番号</param>
        /// <param name="subIndex">同一タイプ番号ストッカ内工具のインデックス</param>
        /// <returns>処理結果</returns>
        public override bool SetInsertedTool(uint stockerNumber, uint typeNumber, uint subIndex)
        {
            // All three numbers go to the controller unchecked. subIndex tells apart several tools
            // of the same type within a stocker.
            return this._controller.SetInsertedTool(stockerNumber, typeNumber, subIndex);
        }
        /// <summary>
        /// ストッカに挿入された工具のタイプナンバーとインデックスを取得する
        /// </summary>
        /// <param name="stockerNumber">ストッカの番号</param>
        /// <param name="typeNumber">工具のタイプ番号</param>
        /// <param name="subIndex">同一タイプ番号ストッカ内工具のインデックス</param>
        /// <returns>処理結果</returns>
        /// <remarks>未使用の場合は0</remarks>
        public override bool GetInsertedTool(uint stockerNumber, out uint typeNumber, out uint subIndex)
        {
            // Both outputs start at 0, which matches the "unused" value in the remarks when the
            // controller leaves them unwritten.
            typeNumber = 0;
            subIndex = 0;
            return this._controller.GetInsertedTool(stockerNumber, ref typeNumber, ref subIndex);
        }
        /// <summary>
        /// 工具の管理番号、優先度で使用する、ストッカに対応した論理ストッカ番号を設定する
        /// </summary>
        /// <param name="stockerNumber">物理ストッカ番号</param>
        /// <param name="logicalStockerNumber">物理ストッカ番号に対応させる論理ストッカ番号</param>
        /// <returns>処理結果</returns>
        public override bool SetStockerLogicalNumber(uint stockerNumber, uint logicalStockerNumber)
        {
            // The logical-number setter maps onto the controller's SetStockerToolNumber, so the
            // two sides use different names for the same value.
            return this._controller.SetStockerToolNumber(stockerNumber, logicalStockerNumber);
        }
        /// <summary>
        /// 工具の管理番号、優先度で使用する、ストッカに対応した論理ストッカ番号を取得する
        /// </summary>
        /// <param name="stockerNumber">物理ストッカ番号</param>
        /// <param name="logicalStockerNumber">物理ストッカ番号に対応させる論理ストッカ番号</param>
        /// <returns>処理結果</returns>
        /// <remarks>未登録のストッカ番号の場合は0</remarks>
        public override bool GetStockerLogicalNumber(uint stockerNumber, out uint logicalStockerNumber)
        {
            // Reads through the controller's GetStockerToolNumber. The result is preset to 0,
            // which is also the "unregistered" value.
            logicalStockerNumber = 0;
            return this._controller.GetStockerToolNumber(stockerNumber, ref logicalStockerNumber);
        }
        /// <summary>
        /// 工具に関する番号情報が登録された追加工具を除くストッカに対応した、稼働優先度情報を取得する
        /// </summary>
        /// <param name="priority">稼動優先度情報</param>
        /// <returns>処理結果</returns>
        /// <remarks>稼働優先度は未登録のストッカの場合は0</remarks>
        public override bool GetStockerToolPriority(out uint[] priority)
        {
            // The priority array comes straight from the controller's out argument, with 0 entries
            // for unregistered stockers according to the remarks.
            return this._controller.GetStockerToolPriority(out priority);
        }

        #endregion

        #region NCコード内計算値出力のフォーマット制御

        /// <summary>
        /// NCコード内計算値出力の計算するフォーマットを設定する
        /// </summary>
        /// <param name="type">対象とするフォーマットの種類</param>
        /// <returns>処理結果</returns>
        public override bool SetNCCodeDecimalPointSetting(NCCalcType type)
        {
            CControllerWrapper.NCCalcType ctrlType;
            // The translation uses an explicit switch rather than _dicNCCalcType, so only the four
            // listed values are accepted. Example: NCCalcType.UNDEFINED, or any other value, hits
            // the default branch and throws a bare Exception before the controller is called.
            switch (type)
            {
                case NCCalcType.NONE:
                    ctrlType = CControllerWrapper.NCCalcType.NONE;
                    break;
                case NCCalcType.ALL:
                    ctrlType = CControllerWrapper.NCCalcType.ALL;
                    break;
                case NCCalcType.F:
                    ctrlType = CControllerWrapper.NCCalcType.F;
                    break;
                case NCCalcType.IJKRXYZA:
                    ctrlType = CControllerWrapper.NCCalcType.IJKRXYZA;
                    break;
                default:
                    throw new Exception();
            }

            return this._controller.SetNCCodeDecimalPointSetting(ctrlType);
        }
        /// <summary>
        /// NCコード内計算値出力の計算するフォーマットを取得する
        /// </summary>
        /// <param name="type">対象とするフォーマットの種類</param>
        /// <returns>処理結果</returns>
        public override bool GetNCCodeDecimalPointSetting(out NCCalcType type)
        {
            var tmp = CControllerWrapper.NCCalcType.NONE;
            if (!this._controller.GetNCCodeDecimalPointSetting(ref tmp))
            {
                // Failure reports UNDEFINED, a value the map never produces, so a failed read is
                // distinguishable from a real NONE setting.
                type = NCCalcType.UNDEFINED;
                return false;
            }

            // Translated through the four-entry map. An unmapped controller value yields the zero
            // value of NCCalcType.
            type = this._dicNCCalcType.FirstOrDefault(x => x.Key == tmp).Value;
            if (type.Equals(null))
                type = NCCalcType.NONE;

            return true;
        }

        #endregion

        #region ネットワーク設定

        /// <summary>
        /// ポートIDを設定する
        /// </summary>
        /// <param name="ID">設定を行うID</param>
        /// <returns>処理結果</returns>
        public override bool SetPortIDString(string ID)
        {
            // The ID string is forwarded unchanged.
            return this._controller.SetPortIDString(ID);
        }
        /// <summary>
        /// ポートIDを取得する
        /// </summary>
        /// <param name="ID">取得したID</param>
        /// <returns>処理結果</returns>
        /// <remarks>未登録のタイプの場合は空文字列が返される</remarks>
        public override bool GetPortIDString(out string ID)
        {
            // ID starts empty, which matches the remark's empty result for an unregistered value.
            ID = string.Empty;
            return this._controller.GetPortIDString(ref ID);
        }
        /// <summary>
        /// 加工機の、DWXが動作しているネットワークの接続設定を行う
        /// </summary>
        /// <param name="ipaddress">IPアドレス</param>
        /// <param name="subnetmask">サブネットマスク</param>
        /// <param name="gateway">ゲートウェイ</param>
        /// <returns>処理結果</returns>
        public override bool SetNetworkSettings(byte[] ipaddress, byte[] subnetmask, byte[] gateway)
        {
            return this._controller.SetNetworkSettings(ipaddress, subnetmask, gateway);
        }
        /// <summary>
        /// 加工機の、DWXが動作しているネットワークの接続設定を取得する
        /// </summary>
        /// <param name="ipaddress">IPアドレス</param>
        /// <param name="subnetmask">サブネットマスク</param>
        /// <param name="gateway">ゲートウェイ</param>
        /// <returns>処理結果</returns>
        public override bool GetNetworkSettings(out byte[] ipaddress, out byte[] subnetmask, out byte[] gateway)
        {
            // All three arrays come from the controller's out arguments. The language guarantees
            // they are assigned, but not their length.
            return this._controller.GetNetworkSettings(out ipaddress, out subnetmask, out gateway);
        }
        /// <summary>
        /// 加工機の、ネットワークインターフェース固有の物理アドレスを取得する
        /// </summary>
        /// <param name="macaddress">物理アドレス</param>
        /// <returns>処理結果</returns>
        public override bool GetMacAddress(out byte[] macaddress)
        {
            // Forwarded to the controller's GetMACAddress; the array comes back through its out
            // argument.
            return this._controller.GetMACAddress(out macaddress);
        }

        #endregion

        #region 寸法補正

        /// <summary>
        /// 加工機の寸法補正値（長さ補正値）を設定する
        /// </summary>
        /// <param name="x">X軸方向寸法補正値（単位：nm）</param>
        /// <param name="y">Y軸方向寸法補正値（単位：nm）</param>
        /// <param name="z">Z軸方向寸法補正値（単位：nm）</param>
        /// <returns>処理結果</returns>
        /// <remarks>設定された値は装置電源のリセット時に消去する</remarks>
        public override bool SetUserLengthCorrection(int x, int y, int z)
        {
            // The values are in nanometres and passed unscaled. Example: x = 1500 asks for a 1.5
            // µm length correction on X.
            return this._controller.SetUserLengthCorrection(x, y, z);
        }
        /// <summary>
        /// 加工機の寸法補正値（長さ補正値）を取得する
        /// </summary>
        /// <param name="x">X軸方向寸法補正値（単位：nm）</param>
        /// <param name="y">Y軸方向寸法補正値（単位：nm）</param>
        /// <param name="z">Z軸方向寸法補正値（単位：nm）</param>
        /// <returns>処理結果</returns>
        /// <remarks>未設定の場合は全て0になる</remarks>
        public override bool GetUserLengthCorrection(out int x, out int y, out int z)
        {
            // All three are zeroed first, matching the remark that unset corrections read as 0.
            x = 0;
            y = 0;
            z = 0;
            return this._controller.GetUserLengthCorrection(ref x, ref y, ref z);
        }
        /// <summary>
        /// 加工機の寸法補正値（原点補正値）を設定する
        /// </summary>
        /// <param name="x">X軸方向寸法補正値（単位：nm）</param>
        /// <param name="y">Y軸方向寸法補正値（単位：nm）</param>
        /// <param name="z">Z軸方向寸法補正値（単位：nm）</param>
        /// <returns>処理結果</returns>
        /// <remarks>設定された値は装置電源のリセット時に消去する</remarks>
        public override bool SetUserOriginCorrection(int x, int y, int z)
        {
            // Passed unscaled in nanometres, like the length correction.
            return this._controller.SetUserOriginCorrection(x, y, z);
        }
        /// <summary>
        /// 加工機の寸法補正値（原点補正値）を取得する
        /// </summary>
        /// <param name="x">X軸方向寸法補正値（単位：nm）</param>
        /// <param name="y">Y軸方向寸法補正値（単位：nm）</param>
        /// <param name="z">Z軸方向寸法補正値（単位：nm）</param>
        /// <returns>処理結果</returns>
        /// <remarks>未設定の場合は全て0になる</remarks>
        public override bool GetUserOriginCorrection(out int x, out int y, out int z)
        {
            // Zeroed first for the ref call, so an unwritten axis reads as 0.
            x = 0;
            y = 0;
            z = 0;
            return this._controller.GetUserOriginCorrection(ref x, ref y, ref z);
        }
        /// <summary>
        /// 加工機の寸法補正値（B面寸法補正値）を設定する
        /// </summary>
        /// <param name="a">A軸方向寸法補正値（単位：度）</param>
        /// <returns>処理結果</returns>
        /// <remarks>設定された値は装置電源のリセット時に消去する</remarks>
        public override bool SetUserRotaryBacksideCorrection(int a)
        {
            // The A-axis value is passed unscaled in the unit of the parameter description.
            return this._controller.SetUserRotaryBacksideCorrection(a);
        }
        /// <summary>
        /// 加工機の寸法補正値（B面寸法補正値）を取得する
        /// </summary>
        /// <param name="a">A軸方向寸法補正値（単位：度）</param>
        /// <returns>処理結果</returns>
        /// <remarks>未設定の場合は全て0になる</remarks>
        public override bool GetUserRotaryBacksideCorrection(out int a)
        {
            // Preset to 0 because of the ref requirement, matching the "unset is 0" remark.
            a = 0;
            return this._controller.GetUserRotaryBacksideCorrection(ref a);
        }

        #endregion

        #region 稼働時間

        /// <summary>
        /// スピンドルユニットの稼働時間（秒）を取得する
        /// </summary>
        /// <param name="workTime">取得した稼働時間（秒）</param>
        /// <returns>処理結果</returns>
        /// <remarks>未設定の場合は0になる</remarks>
        public override bool GetSpindleUnitWorkTime(out uint workTime)
        {
            // Seconds are raw. Example: 7200 is two hours of spindle-unit running time.
            workTime = 0;
            return this._controller.GetSpindleUnitWorkTime(ref workTime);
        }
        /// <summary>
        /// 加工機の稼働時間（秒）を取得する
        /// </summary>
        /// <param name="workTime">取得した稼働時間（秒）</param>
        /// <returns>処理結果</returns>
        public override bool GetTotalWorkTime(out uint workTime)
        {
            // Total machine running time in seconds, preset to 0 and returned raw.
            workTime = 0;
            return this._controller.GetTotalWorkTime(ref workTime);
        }

        #endregion

        #region システム管理

        /// <summary>
        /// 加工装置のシリアルナンバーを取得する
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        public override bool GetProductSerialNumber(out string serial)
        {
            // serial starts empty, so a controller that fails before writing leaves the caller an
            // empty string.
            serial = string.Empty;
            return this._controller.GetProductSerialNumber(ref serial);
        }
        /// <summary>
        /// ファームウェアバージョンを取得する
        /// </summary>
        /// <param name="target">取得対象</param>
        /// <param name="version">3桁のドット区切りバージョン</param>
        /// <returns></returns>
        public override bool GetFirmwareVersion(TargetCPU target, out string version)
        {
            // The CPU choice is translated application-to-controller through a two-entry map
            // (MAIN, SPINDLE). A value outside it reaches the controller as its enum's zero value.
            version = string.Empty;
            return this._controller.GetFirmwareVersion(
                this._dicTargetCPU.FirstOrDefault(x => x.Key == target).Value, ref version);
        }
        /// <summary>
        /// 稼働時間等の稼働情報の取得（Json形式）
        /// </summary>
        /// <param name="report">ドキュメントを格納する文字列</param>
        /// <returns>取得に成功したかどうか</returns>
        public override bool GetSystemReport(out string report)
        {
            // The JSON text is returned unparsed. report starts empty so that an unwritten result
            // is an empty string.
            report = string.Empty;
            return this._controller.GetSystemReport(ref report);
        }
        /// <summary>
        /// 稼働時間等の稼働情報の更新（Json形式）
        /// </summary>
        /// <param name="appName">登録するアプリケーション名</param>
        /// <param name="version">登録するアプリケーションバージョン</param>
        /// <returns>送信に成功したかどうか</returns>
        public override bool UpdateSystemReport(string appName, string version)
        {
            // Both strings are forwarded as given.
            return this._controller.UpdateSystemReport(appName, version);
        }
        /// <summary>
        /// 装置のエラー記録を取得する
        /// </summary>
        /// <param name="index"></param>
        /// <param name="time"></param>
        /// <param name="id"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool GetErrorLog(uint index, out DateTime time, out ushort id, out ushort param)
        {
            // DateTime here is the System.DateTime alias, so the preset is DateTime.MinValue.
            // Together with id and param 0, that is what an unwritten entry looks like. Valid
            // indexes are presumably 0 to GetErrorLogCount−1, and the controller enforces them.
            time = new global::System.DateTime();
            id = 0;
            param = 0;
            return this._controller.GetErrorLog(index, ref time, ref id, ref param);
        }
        /// <summary>
        /// 装置のエラー記録数を取得する
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override bool GetErrorLogCount(out uint count)
        {
            // The count is raw and preset to 0, which also reads as an empty log.
            count = 0;
            return this._controller.GetErrorLogCount(ref count);
        }
        /// <summary>
        /// 加工装置の操作デモ時にビーコンを発する処理を開始する（指示後のボタン操作は禁止とし、トリガ検知等で監視を行うこと）
        /// </summary>
        /// <returns>処理に成功したかどうか</returns>
        public override bool StartBeacon()
        {
            // Forwarded directly. Nothing here tracks or stops the beacon.
            return this._controller.StartBeacon();
        }
        /// <summary>
        /// 加工機が稼働する端末上のサポートファイルディレクトリパスを取得。
        /// </summary>
        /// <param name="path">取得したパス</param>
        /// <returns>取得の成功の有無</returns>
        public override bool GetSupportFileDirectoryPath(out string path)
        {
            // path starts empty and is returned as the controller writes it.
            path = string.Empty;
            return this._controller.GetSupportFileDirectoryPath(ref path);
        }
        /// <summary>
        /// 特殊加工接点入力状況を取得する
        /// </summary>
        /// <param name="sw">2進数で見て0.1.2bitに各スイッチの状態が入る</param>
        /// <returns>取得成否</returns>
        public override bool GetSystemSwitch(out uint sw)
        {
            // The switch states are bit flags in one uint. Example: sw = 5 is binary 101, so the
            // switches on bits 0 and 2 are on and the one on bit 1 is off.
            sw = 0;
            return this._controller.GetSystemSwitch(ref sw);
        }

        #endregion

        #endregion

        #region プライベート関数

        /// <summary>
        /// Shared by every GetLast…Result method. It scans _dicSeqResult, which is many-to-one:
        /// four correction jig results (M and A, not-found and error) all become
        /// CORRECTION_JIG_NOT_FOUND. A result missing from the map yields the zero value of
        /// MaintenanceResult instead of throwing. Example: SCAN_HIT_FAILURE maps to
        /// MaintenanceResult.SCAN_HIT_FAILURE.
        /// </summary>
        private MaintenanceResult ConvertSequenceResult(CControllerWrapper.SeqResult result)
        {
            return this._dicSeqResult.FirstOrDefault(x => x.Key == result).Value;
        }
        #endregion

        #region 本体清掃動作の要否確認

        public override bool GetBodyMaintenanceRequirement(out bool bRequired)
        {
            // The body-maintenance requirement is read from the controller's
            // GetCleaningRequirement. The flag is preset to false like the other requirement
            // getters.
            bRequired = false;
            return this._controller.GetCleaningRequirement(ref bRequired);
        }

        #endregion

        #region 機種依存のガード対象API一覧

        /// <summary>
        /// バッファリング対応機種か
        /// </summary>
        public override bool IsDataBufferingSupportedModel => false;

        /// <summary>
        /// 材料をドライ管理するか
        /// </summary>
        public override bool IsDiscDryModel => false;

        /// <summary>
        /// DWINDEX要求対応機種か
        /// </summary>
        public override bool IsDWINDEXSupportedModel => true;

        #endregion

        #endregion
    }
}
