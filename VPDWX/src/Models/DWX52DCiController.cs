/*
 * Adapts a CControllerWrapper to the remote-controller contract inherited from
 * DiscChangerDryModelRemoteController, so callers drive the machine through model types while the
 * wrapper does the work. Most methods follow one path: they pre-assign their out parameters so
 * these can be passed by ref, call the wrapper, return its boolean as the result, and translate
 * any wrapper enum through one of the read-only tables declared at the top. Two of those tables
 * run the other way, for values sent to the machine. When the wrapper fails, enum outputs fall
 * back to a neutral member such as OFFLINE, NONE or NOT_COMPLETED. Some members answer without the
 * wrapper: the connection and network methods return false, the required times are constants, and
 * spindle run-in accepts only NORMAL.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using CYNEVIA.DWX52DCi;

namespace VPDWX.Models
{
    public class DWX52DCiController : DiscChangerDryModelRemoteController
    {
        #region メンバ変数

        /// <summary>
        /// Every machine operation this class forwards goes through this wrapper. It is assigned
        /// once in the constructor and never replaced in this class. It is internal rather than
        /// private, so other types in the same assembly can reach it. Only GetAdapterInfo guards
        /// against it being null. Every other method dereferences it directly and would throw a
        /// NullReferenceException if the constructor received null.
        /// </summary>
        internal CControllerWrapper _controller;

        /// <summary>
        /// Translates the wrapper's simple status into the model enum member of the same name.
        /// Lookups in this table and the others use FirstOrDefault, which is a linear scan over the
        /// pairs. A wrapper value with no entry yields default(KeyValuePair), so the caller
        /// receives the zero value of the model enum rather than an exception. The
        /// ReadOnlyDictionary wrapper keeps the table from being altered after construction.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SimpleStatus, SimpleStatus> _dicSimpleStatus = new ReadOnlyDictionary<CControllerWrapper.SimpleStatus, SimpleStatus>(new Dictionary<CControllerWrapper.SimpleStatus, SimpleStatus>
        {
            {CControllerWrapper.SimpleStatus.OFFLINE, SimpleStatus.OFFLINE},
            {CControllerWrapper.SimpleStatus.READY, SimpleStatus.READY},
            {CControllerWrapper.SimpleStatus.BUSY, SimpleStatus.BUSY},
            {CControllerWrapper.SimpleStatus.PAUSE, SimpleStatus.PAUSE},
            {CControllerWrapper.SimpleStatus.FINISH, SimpleStatus.FINISH},
            {CControllerWrapper.SimpleStatus.ERROR, SimpleStatus.ERROR},
            {CControllerWrapper.SimpleStatus.COVEROPEN, SimpleStatus.COVEROPEN}
        });

        /// <summary>
        /// This is the detailed-status counterpart of the simple-status table, and only
        /// GetOperationStatus reads it. Each of the nine wrapper states, including MAINTENANCE and
        /// CANCELING, maps to the model member with the same name.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.OperationStatus, OperationStatus> _dicOperationStatus = new ReadOnlyDictionary<CControllerWrapper.OperationStatus, OperationStatus>(new Dictionary<CControllerWrapper.OperationStatus, OperationStatus>
        {
            {CControllerWrapper.OperationStatus.OFFLINE, OperationStatus.OFFLINE},
            {CControllerWrapper.OperationStatus.INITIAL, OperationStatus.INITIAL},
            {CControllerWrapper.OperationStatus.READY, OperationStatus.READY},
            {CControllerWrapper.OperationStatus.ERROR, OperationStatus.ERROR},
            {CControllerWrapper.OperationStatus.MILLING, OperationStatus.MILLING},
            {CControllerWrapper.OperationStatus.PAUSE, OperationStatus.PAUSE},
            {CControllerWrapper.OperationStatus.CANCELING, OperationStatus.CANCELING},
            {CControllerWrapper.OperationStatus.FINISH, OperationStatus.FINISH},
            {CControllerWrapper.OperationStatus.MAINTENANCE, OperationStatus.MAINTENANCE},
        });

        /// <summary>
        /// Converts only the severity part of GetError. The error id and its parameter pass through
        /// as plain numbers, so this table is the only place where the error's type changes.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.ErrorType, ErrorType> _dicErrorType = new ReadOnlyDictionary<CControllerWrapper.ErrorType, ErrorType>(new Dictionary<CControllerWrapper.ErrorType, ErrorType>
        {
            {CControllerWrapper.ErrorType.NONE, ErrorType.NONE},
            {CControllerWrapper.ErrorType.RESUMABLE, ErrorType.RESUMABLE},
            {CControllerWrapper.ErrorType.RECOVERABLE, ErrorType.RECOVERABLE},
            {CControllerWrapper.ErrorType.FATAL, ErrorType.FATAL},
        });

        /// <summary>
        /// GetProcessingJobInfo uses this table to convert the state of one queued job. UNKNOWN has
        /// its own entry, so an explicit UNKNOWN from the wrapper stays UNKNOWN instead of falling
        /// to the zero value of JobState.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.JobState, JobState> _dicJobState = new ReadOnlyDictionary<CControllerWrapper.JobState, JobState>(new Dictionary<CControllerWrapper.JobState, JobState>
        {
            {CControllerWrapper.JobState.INITIAL, JobState.INITIAL},
            {CControllerWrapper.JobState.PREPROCESSING, JobState.PREPROCESSING},
            {CControllerWrapper.JobState.PREPROCESSED, JobState.PREPROCESSED},
            {CControllerWrapper.JobState.OUTPUTTING, JobState.OUTPUTTING},
            {CControllerWrapper.JobState.OUTPUTTED, JobState.OUTPUTTED},
            {CControllerWrapper.JobState.MILLING, JobState.MILLING},
            {CControllerWrapper.JobState.COMPLETE, JobState.COMPLETE},
            {CControllerWrapper.JobState.SKIPPED, JobState.SKIPPED},
            {CControllerWrapper.JobState.CANCELED, JobState.CANCELED},
            {CControllerWrapper.JobState.UNKNOWN, JobState.UNKNOWN},
        });


        /// <summary>
        /// The private GetJobPreprocessStatus reads this three-state table.
        /// GetIsPreprocessCompleted then treats every state except BUSY as finished, so any state
        /// added here also decides what counts as completed there.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.PreprocessStatus, RemoteController.PreprocessStatus> _dicPreprocessStatus = new ReadOnlyDictionary<CControllerWrapper.PreprocessStatus, RemoteController.PreprocessStatus>(new Dictionary<CControllerWrapper.PreprocessStatus, PreprocessStatus>
        {
            {CControllerWrapper.PreprocessStatus.IDLE, PreprocessStatus.IDLE},
            {CControllerWrapper.PreprocessStatus.BUSY, PreprocessStatus.BUSY},
            {CControllerWrapper.PreprocessStatus.ERROR, PreprocessStatus.ERROR},
        });

        /// <summary>
        /// GetJobPreprocessError uses this table to translate the error id. Its file path and
        /// parameter are returned without conversion.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.PreprocessError, PreprocessError> _dicPreprocessError = new ReadOnlyDictionary<CControllerWrapper.PreprocessError, PreprocessError>(new Dictionary<CControllerWrapper.PreprocessError, PreprocessError>
        {
            {CControllerWrapper.PreprocessError.NONE, PreprocessError.NONE},
            {CControllerWrapper.PreprocessError.UNKNOWN, PreprocessError.UNKNOWN},
            {CControllerWrapper.PreprocessError.FILE_OPEN, PreprocessError.FILE_OPEN},
            {CControllerWrapper.PreprocessError.OUTPUT_FILE, PreprocessError.OUTPUT_FILE},
            {CControllerWrapper.PreprocessError.CONNECTION, PreprocessError.CONNECTION},
            {CControllerWrapper.PreprocessError.MACHINE_ERROR, PreprocessError.MACHINE_ERROR},
            {CControllerWrapper.PreprocessError.ADAPTER_NOT_FOUND, PreprocessError.ADAPTER_NOT_FOUND},
            {CControllerWrapper.PreprocessError.COVER_OPEN, PreprocessError.COVER_OPEN},
        });

        /// <summary>
        /// Identifies which maintenance sequence GetCurrentSequence reports. The begin methods in
        /// this class (correction, run-in, spindle replacement, tool change test, collet, cleaning,
        /// tool release, view, adapter check) each have a matching ID here. A wrapper ID without an
        /// entry would be reported as the zero value of MaintenanceId.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqID, MaintenanceId> _dicSeqID = new ReadOnlyDictionary<CControllerWrapper.SeqID, MaintenanceId>(new Dictionary<CControllerWrapper.SeqID, MaintenanceId>
        {
            {CControllerWrapper.SeqID.NONE, MaintenanceId.NONE},
            {CControllerWrapper.SeqID.AUTOMATIC_CORRECTION, MaintenanceId.AUTOMATIC_CORRECTION},
            {CControllerWrapper.SeqID.SPINDLE_RUN_IN, MaintenanceId.SPINDLE_RUN_IN},
            {CControllerWrapper.SeqID.MOVE_TO_SPINDLE_REPLACEMENT_POSITION, MaintenanceId.MOVE_TO_SPINDLE_REPLACEMENT_POSITION},
            {CControllerWrapper.SeqID.TOOL_CHANGE_TEST, MaintenanceId.TOOL_CHANGE_TEST},
            {CControllerWrapper.SeqID.OPEN_COLLET, MaintenanceId.OPEN_COLLET},
            {CControllerWrapper.SeqID.CLOSE_COLLET, MaintenanceId.CLOSE_COLLET},
            {CControllerWrapper.SeqID.MOVE_TO_CLEANING_POSITION, MaintenanceId.MOVE_TO_CLEANING_POSITION},
            {CControllerWrapper.SeqID.EMERGENCY_TOOL_RELEASE, MaintenanceId.EMERGENCY_TOOL_RELEASE},
            {CControllerWrapper.SeqID.MOVE_TO_VIEW, MaintenanceId.MOVE_TO_VIEW },
            {CControllerWrapper.SeqID.CHECK_DISC_ADAPTER, MaintenanceId.CHECK_DISC_ADAPTER},
        });

        /// <summary>
        /// Running state of the current maintenance sequence. It is mapped separately from the
        /// sequence ID in GetCurrentSequence.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqState, MaintenanceState> _dicSeqState = new ReadOnlyDictionary<CControllerWrapper.SeqState, MaintenanceState>(new Dictionary<CControllerWrapper.SeqState, MaintenanceState>
        {
            {CControllerWrapper.SeqState.NOT_STARTED, MaintenanceState.NOT_STARTED},
            {CControllerWrapper.SeqState.RUNNING, MaintenanceState.RUNNING},
            {CControllerWrapper.SeqState.CANCELING, MaintenanceState.CANCELING},
            {CControllerWrapper.SeqState.ABORTING, MaintenanceState.ABORTING},
            {CControllerWrapper.SeqState.COMPLETED, MaintenanceState.COMPLETED},
        });

        /// <summary>
        /// Unlike most tables, this one runs from the model enum to the wrapper enum, because
        /// cleaning positions are sent to the machine rather than read from it. Its key set also
        /// defines which positions IsSupportedCleaningPosition accepts.
        /// </summary>
        private readonly ReadOnlyDictionary<CleaningPosID, CControllerWrapper.CleaningPos> _dicCleaningPosID = new ReadOnlyDictionary<CleaningPosID, CControllerWrapper.CleaningPos>(new Dictionary<CleaningPosID, CControllerWrapper.CleaningPos>
        {
            {CleaningPosID.ROTATY_FRONT, CControllerWrapper.CleaningPos.ROTATY_FRONT},
            {CleaningPosID.ROTATY_REAR, CControllerWrapper.CleaningPos.ROTATY_REAR},
            {CleaningPosID.ROTATY_REVERSE, CControllerWrapper.CleaningPos.ROTATY_REVERSE},
            {CleaningPosID.SPINDLE, CControllerWrapper.CleaningPos.SPINDLE},
            { CleaningPosID.BARCODE_SENSOR, CControllerWrapper.CleaningPos.BARCODE_SENSOR },
        });

        /// <summary>
        /// Converts the step reported by GetEmergencyToolReleaseStep. NOT_EXECUTING is also the
        /// value returned when the wrapper call fails.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep> _dicEmerToolReleaseStep = new ReadOnlyDictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep>(new Dictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep>
        {
            {CControllerWrapper.EmergencyToolReleaseStep.NOT_EXECUTING, EmergencyToolReleaseStep.NOT_EXECUTING},
            {CControllerWrapper.EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE, EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE},
            {CControllerWrapper.EmergencyToolReleaseStep.MOVING, EmergencyToolReleaseStep.MOVING},
            {CControllerWrapper.EmergencyToolReleaseStep.WAIT_FOR_COVER_OPEN, EmergencyToolReleaseStep.WAIT_FOR_COVER_OPEN},
        });

        /// <summary>
        /// Only the read side, GetNCCodeDecimalPointSetting, uses this table.
        /// SetNCCodeDecimalPointSetting converts with its own switch, so a new member must be added
        /// in both places to round-trip.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.NCCalcType, NCCalcType> _dicNCCalcType = new ReadOnlyDictionary<CControllerWrapper.NCCalcType, NCCalcType>(new Dictionary<CControllerWrapper.NCCalcType, NCCalcType>
        {
            {CControllerWrapper.NCCalcType.NONE, NCCalcType.NONE},
            {CControllerWrapper.NCCalcType.ALL, NCCalcType.ALL},
            {CControllerWrapper.NCCalcType.F, NCCalcType.F},
            {CControllerWrapper.NCCalcType.IJKRXYZA, NCCalcType.IJKRXYZA}
        });

        /// <summary>
        /// GetFirmwareVersion uses this outgoing table to map the caller's choice of CPU to the
        /// wrapper's enum. It has two entries. Any other TargetCPU value is not rejected; it
        /// reaches the wrapper as the zero value of the wrapper's TargetCPU.
        /// </summary>
        private readonly ReadOnlyDictionary<TargetCPU, CControllerWrapper.TargetCPU> _dicTargetCPU = new ReadOnlyDictionary<TargetCPU, CControllerWrapper.TargetCPU>(new Dictionary<TargetCPU, CControllerWrapper.TargetCPU>
        {
            {TargetCPU.MAIN, CControllerWrapper.TargetCPU.MAIN},
            {TargetCPU.CHANGER, CControllerWrapper.TargetCPU.CHANGER},
        });

        /// <summary>
        /// Converts the per-stocker adapter job status in GetDiscAdapterStockerJobStatus. That
        /// method's result in turn fills the JobStatus array of GetAdapterInfo.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.DiscJobStatus, AdapterMagazineJobStatus> _dicDiscJobStatus = new ReadOnlyDictionary<CControllerWrapper.DiscJobStatus, AdapterMagazineJobStatus>(new Dictionary<CControllerWrapper.DiscJobStatus, AdapterMagazineJobStatus>
        {
            {CControllerWrapper.DiscJobStatus.NO_USE, AdapterMagazineJobStatus.NO_USE},
            {CControllerWrapper.DiscJobStatus.USE_YET, AdapterMagazineJobStatus.USE_YET},
            {CControllerWrapper.DiscJobStatus.COMPLETED, AdapterMagazineJobStatus.COMPLETED},   //加工完了
            {CControllerWrapper.DiscJobStatus.MILLING, AdapterMagazineJobStatus.MILLING}        //未加工品
        });

        /// <summary>
        /// GetEmergencyAdapterReleaseState reports one of these eleven states, NONE through
        /// FINISHED. The STEP1, STEP2 and STEP3 members pass through one-to-one. This class neither
        /// tracks nor enforces their order.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.EmergencyAdapterReleaseState, EmergencyAdapterReleaseState> _dicEmerAdptReleaseState = new ReadOnlyDictionary<CControllerWrapper.EmergencyAdapterReleaseState, EmergencyAdapterReleaseState>(new Dictionary<CControllerWrapper.EmergencyAdapterReleaseState, EmergencyAdapterReleaseState>
        {
            {CControllerWrapper.EmergencyAdapterReleaseState.NONE, EmergencyAdapterReleaseState.NONE},
            {CControllerWrapper.EmergencyAdapterReleaseState.REQUIRED, EmergencyAdapterReleaseState.REQUIRED},
            {CControllerWrapper.EmergencyAdapterReleaseState.STEP1_WAIT_FOR_MAGAZINE_COVER_OPEN, EmergencyAdapterReleaseState.STEP1_WAIT_FOR_MAGAZINE_COVER_OPEN},
            {CControllerWrapper.EmergencyAdapterReleaseState.STEP1_CHECK_STOCKER, EmergencyAdapterReleaseState.STEP1_CHECK_STOCKER},
            {CControllerWrapper.EmergencyAdapterReleaseState.STEP2_WAIT_FOR_FRONT_COVER_OPEN, EmergencyAdapterReleaseState.STEP2_WAIT_FOR_FRONT_COVER_OPEN},
            {CControllerWrapper.EmergencyAdapterReleaseState.STEP2_WAIT_FOR_COVER_CLOSE, EmergencyAdapterReleaseState.STEP2_WAIT_FOR_COVER_CLOSE},
            {CControllerWrapper.EmergencyAdapterReleaseState.TRAVERSER_MOVING, EmergencyAdapterReleaseState.TRAVERSER_MOVING},
            {CControllerWrapper.EmergencyAdapterReleaseState.STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN, EmergencyAdapterReleaseState.STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN},
            {CControllerWrapper.EmergencyAdapterReleaseState.STEP3_WAIT_FOR_COVER_CLOSE, EmergencyAdapterReleaseState.STEP3_WAIT_FOR_COVER_CLOSE},
            {CControllerWrapper.EmergencyAdapterReleaseState.STEP3_WAIT_FOR_BUTTON, EmergencyAdapterReleaseState.STEP3_WAIT_FOR_BUTTON},
            {CControllerWrapper.EmergencyAdapterReleaseState.FINISHED, EmergencyAdapterReleaseState.FINISHED},
        });

        /// <summary>
        /// Every GetLast...Result method shares this outcome table through ConvertSequenceResult.
        /// Each of the 21 entries maps to a model member of the same name, so a specific cause such
        /// as COVER_OPEN or HOLDING_TOOL keeps its meaning when it reaches the caller.
        /// </summary>
        private readonly ReadOnlyDictionary<CControllerWrapper.SeqResult, MaintenanceResult> _dicSeqResult = new ReadOnlyDictionary<CControllerWrapper.SeqResult, MaintenanceResult>(new Dictionary<CControllerWrapper.SeqResult, MaintenanceResult>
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
            { CControllerWrapper.SeqResult.HOLDING_TOOL, MaintenanceResult.HOLDING_TOOL },
        });

        #endregion

        #region プロパティ
        /// <summary>
        /// データ送信(バッファリング)対応機種判定
        /// </summary>
        public override bool IsDataBufferingSupportedModel => true;

        /// <summary>
        /// チェンジャー搭載機種の判定
        /// </summary>
        public override bool IsDiscDryModel => true;

        /// <summary>
        /// DWINDEX記法対応機種か
        /// </summary>
        public override bool IsDWINDEXSupportedModel => true;

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// DWX52DCiControllerクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="controller">DWX52DCiControllerWrapperクラスのインスタンス</param>
        public DWX52DCiController(CControllerWrapper controller)
        {
            // The wrapper is stored without a null check or any connection step. This class never
            // disposes or replaces it.
            _controller = controller;
        }

        /// <summary>
        /// 接続を開始する
        /// </summary>
        /// <returns></returns>
        public override bool Connect()
        {
            // Reports failure without touching the wrapper. Connect, Disconnect,
            // GetConnectingState, GetConnectingHost, SetNetworkSettings, GetNetworkSettings and
            // GetMacAddress all return false locally, so no connection or network request reaches
            // the machine through these members.
            return false;
        }

        /// <summary>
        /// 切断を開始する
        /// </summary>
        /// <returns></returns>
        public override bool Disconnect()
        {
            // Returns the same local false as Connect, and nothing is released here.
            return false;
        }

        /// <summary>
        /// 接続の状態を取得する
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public override bool GetConnectingState(out ConnectingState state)
        {
            // Returns NONE with false. The out parameter has to be assigned before returning even
            // though no state is read.
            state = ConnectingState.NONE;
            return false;
        }

        public override bool GetConnectingHost(out string name, out bool bSelf, out ConnectionPort port)
        {
            // An empty host name, bSelf false and port NONE are the neutral values that accompany
            // the false result.
            name = string.Empty;
            bSelf = false;
            port = ConnectionPort.NONE;
            return false;
        }

        /// <summary>
        /// TCP/IP通信で機械に接続する際のIPアドレス情報、サブネットマスク情報、デフォルトゲートウェイ情報を保存する。
        /// 変更を反映させるために機械の再起動を要する。
        /// </summary>
        /// <param name="ipaddress">IPアドレス情報を格納した4バイト長のデータ</param>
        /// <param name="subnetmask">サブネットマスク情報を格納した4バイト長のデータ</param>
        /// <param name="gateway">デフォルトゲートウェイ情報を格納した4バイト長のデータ</param>
        /// <returns>成否</returns>
        public override bool SetNetworkSettings(byte[] ipaddress, byte[] subnetmask, byte[] gateway)
        {
            // The three arrays are ignored, including their length. Nothing is stored, and false
            // is returned.
            return false;
        }

        /// <summary>
        /// TCP/IP通信での設定情報を取得する
        /// </summary>
        /// <param name="ipaddress">IPアドレス情報が格納された4バイト長のデータ</param>
        /// <param name="subnetmask">サブネットマスク情報が格納された4バイト長のデータ</param>
        /// <param name="gateway">デフォルトゲートウェイ情報が格納された4バイト長のデータ</param>
        /// <returns>成否</returns>
        public override bool GetNetworkSettings(out byte[] ipaddress, out byte[] subnetmask, out byte[] gateway)
        {
            // Zero-filled 4-byte arrays are returned, so callers that index the documented four
            // bytes do not meet a null even though the result is false.
            ipaddress = new byte[4];
            subnetmask = new byte[4];
            gateway = new byte[4];
            return false;
        }

        /// <summary>
        /// DWX本体のMACアドレスを取得する
        /// </summary>
        /// <param name="macaddress">MACアドレスが格納された6バイト長のデータ</param>
        /// <returns>成否</returns>
        public override bool GetMacAddress(out byte[] macaddress)
        {
            // Six zero bytes, the documented MAC length, accompany the false result.
            macaddress = new byte[6];

            return false;
        }

        /// <summary>
        /// 更新回数を取得する
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override bool GetUpdateCount(out uint count)
        {
            // Out parameters must be definitely assigned before they can be passed by ref, so
            // count starts at 0. The wrapper's boolean is returned unchanged as this method's
            // result. Most getters below follow the same pattern.
            count = 0;

            return _controller.GetUpdateCount(ref count);
        }
        /// <summary>
        /// DWXの簡易状態を取得する
        /// </summary>
        /// <param name="status">簡易状態</param>
        /// <returns></returns>
        public override bool GetSimpleStatus(out SimpleStatus status)
        {

            // tmp starts at OFFLINE only so that it can be passed by ref. On failure the method
            // sets OFFLINE explicitly rather than reading tmp.
            CControllerWrapper.SimpleStatus tmp = CControllerWrapper.SimpleStatus.OFFLINE;

            if (_controller.GetSimpleStatus(ref tmp) == false)
            {
                status = SimpleStatus.OFFLINE;
                return false;
            }

            // Example: the wrapper yields COVEROPEN, the scan finds that key, and status becomes
            // SimpleStatus.COVEROPEN. Once the wrapper call has succeeded, true is returned
            // whatever the lookup found.
            status = _dicSimpleStatus.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        /// <summary>
        /// DWXの詳細状態を取得する
        /// </summary>
        /// <param name="status">簡易状態</param>
        /// <returns></returns>
        public override bool GetOperationStatus(out OperationStatus status)
        {
            CControllerWrapper.OperationStatus tmp = CControllerWrapper.OperationStatus.OFFLINE;
            if (_controller.GetOperationStatus(ref tmp) == false)
            {
                status = OperationStatus.OFFLINE;
                return false;
            }

            // The failure contract matches GetSimpleStatus: OFFLINE with false when the wrapper
            // fails, otherwise the mapped state with true.
            status = _dicOperationStatus.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        public override bool GetCurrentStockerNumber(out uint number)
        {
            number = 0;
            
            // The stocker number comes from the wrapper's current tool number query. No conversion
            // is applied, so the numbering is whatever the wrapper reports.
            return _controller.GetCurrentToolNumber(ref number);
        }

        public override bool GetActualSpindleSpeed(out uint rpm)
        {
            rpm = 0;

            // The rpm value is passed through unchanged. The initial 0 only makes ref passing
            // possible.
            return _controller.GetActualSpindleSpeed(ref rpm);
        }

        /// <summary>
        /// DWXのエラー情報を取得する
        /// </summary>
        /// <param name="id">エラーID</param>
        /// <param name="param">付加情報</param>
        /// <param name="type">エラー種別</param>
        /// <returns></returns>
        public override bool GetError(out ushort id, out ushort param, out ErrorType type)
        {
            // The wrapper fills id and param directly; only the severity needs translation through
            // _dicErrorType. On failure, type is forced to NONE while id and param keep whatever
            // the wrapper left in them.
            CControllerWrapper.ErrorType tmp = CControllerWrapper.ErrorType.NONE;
            id = 0;
            param = 0;
            if (_controller.GetError(ref id, ref param, ref tmp) == false)
            {
                type = ErrorType.NONE;
                return false;
            }

            type = _dicErrorType.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        /// <summary>
        /// データ送信バッファリング状態を取得する
        /// </summary>
        /// <param name="bBuffering">バッファリング状態</param>
        /// <returns>成否</returns>
        public bool GetDataBufferingState(out bool bBuffering)
        {
            // This method is declared without override. It forwards to the wrapper's buffering
            // query and returns its result unchanged.
            bBuffering = false;

            return _controller.GetDataBufferingState(ref bBuffering);
        }

        

        /// <summary>
        /// DWXの指定ファイルを出力する
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public override bool OutputFile(string filePath)
        {
            // The path is forwarded unchanged. No existence or format check is done here, so any
            // validation outcome comes from the wrapper.
            return _controller.OutputFile(filePath);
        }
            
        /// <summary>
        /// ファイルの出力が失敗した場合の失敗理由を取得する(DWX-Qでは未実装)
        /// </summary>
        /// <param name="errorType">ファイル出力失敗の理由</param>
        /// <param name="outputFileIndex">ファイルのインデックス</param>
        /// <param name="errorParam">付加パラメータ</param>
        /// <returns>常にfalse</returns>
        public override bool GetOutputFileError(out OutputFileErrorType errorType, out uint outputFileIndex, out uint errorParam)
        {
            // Returns NONE, a zero index, a zero parameter and false without asking the wrapper. A
            // detailed output failure reason is therefore never available through this class.
            errorType = OutputFileErrorType.NONE;
            outputFileIndex = 0;
            errorParam = 0;

            return false;
        }

        public override bool CancelJob()
        {
            // Cancel, pause, resume and skip each forward to the wrapper method of the same name
            // and return its result unchanged.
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
            // Answered locally with false. Unlike ResumeJob, no recovery request reaches the
            // wrapper.
            return false;
        }

        public override bool SkipJob()
        {
            return _controller.SkipJob();
        }

        public override bool GetSkipJobState(out bool isSkipping)
        {
            isSkipping = false;
            // isSkipping starts false. The return value reports whether the wrapper's query
            // succeeded, not whether a skip is in progress.
            return _controller.GetSkipJobState(ref isSkipping);
        }

        /// <summary>
        /// 加工ジョブの情報を取得する
        /// </summary>
        /// <param name="index">情報を取得するジョブのインデックス</param>
        /// <param name="jobInfo">ジョブ情報</param>
        /// <returns>成否</returns>
        public override bool GetProcessingJobInfo(uint index, out JobInfo jobInfo)
        {
            string jobName = string.Empty;
            uint jobId = 0;
            CControllerWrapper.JobState tmpState = CControllerWrapper.JobState.INITIAL;
            uint estimatedSec = 0;
            uint remainingSec = 0;
            // jobInfo is created before the wrapper call, so a failed query still hands the caller
            // a non-null, default-filled JobInfo.
            jobInfo = new JobInfo();

            // The wrapper returns all five values in one call, and the index selects the job. Any
            // check of the index against the queue length happens in the wrapper, not here.
            if (!_controller.GetProcessingJobInfo(index, ref jobId, ref tmpState, ref jobName, ref estimatedSec, ref remainingSec))
            {
                return false;
            }

            jobInfo.JobID = jobId;
            // Only the state needs translation; the id, the name and both times in seconds are
            // copied as received. Example: a job in MILLING with estimated 1800 and remaining 600
            // arrives as JobState.MILLING with EstimatedSec 1800 and RemainingSec 600.
            jobInfo.JobState = _dicJobState.FirstOrDefault(x => x.Key == tmpState).Value;
            jobInfo.JobName = jobName;
            jobInfo.RemainingSec = remainingSec;
            jobInfo.EstimatedSec = estimatedSec;

            return true;
        }

        /// <summary>
        /// 加工ジョブ数を取得する
        /// </summary>
        /// <param name="count">登録されているジョブ数</param>
        /// <returns>成否</returns>
        public override bool GetProcessingJobCount(out uint count)
        {
            count = 0;

            return _controller.GetProcessingJobCount(ref count);
        }

        /// <summary>
        /// 現在実行中の加工ジョブのインデックスを取得する
        /// </summary>
        /// <param name="index">インデックス(-1で実行中のジョブなし)</param>
        /// <returns></returns>
        public override bool GetCurrentJobIndex(out int index)
        {
            index = 0;
            
            // index starts at 0 only for ref passing. The -1 value and any other index come from
            // the wrapper unchanged.
            return _controller.GetCurrentJobIndex(ref index);
        }

        /// <summary>
        /// DWXのジョブを削除する
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override bool DeleteProcessingJob(uint index)
        {
            return _controller.DeleteProcessingJob(index);
        }

        public override bool ChangeJobOrder(uint srcIndex, uint dstIndex)
        {
            // Both indexes are forwarded unchanged. This class does not check them against
            // GetProcessingJobCount.
            return _controller.ChangeJobOrder(srcIndex, dstIndex);
        }

        /// <summary>
        /// 加工ジョブ全体の加工経過時間を取得する
        /// </summary>
        /// <param name="sec">加工経過時間(秒)</param>
        /// <returns>成否</returns>
        public override bool GetJobElapsedTime(out uint sec)
        {
            sec = 0;
            return _controller.GetJobElapsedTime(ref sec);
        }

        /// <summary>
        /// 加工ジョブ全体の加工残り時間を取得する
        /// </summary>
        /// <param name="sec">加工残り時間(秒)</param>
        /// <returns></returns>
        public override bool GetTotalJobRemainingTime(out uint sec)
        {
            sec = 0;
            // The elapsed, remaining and estimated totals are all seconds taken from the wrapper,
            // with no unit conversion or summing in this class.
            return _controller.GetTotalJobRemainingTime(ref sec);
        }

        /// <summary>
        /// 加工ジョブ全体の加工予想時間を取得する
        /// </summary>
        /// <param name="sec">加工予想時間(秒)</param>
        /// <returns>成否</returns>
        public override bool GetTotalJobEstimatedTime(out uint sec)
        {
            sec = 0;
            return _controller.GetTotalJobEstimatedTime(ref sec);
        }

        /// <summary>
        /// DWXに出力したファイルの加工前処理が完了したかを取得する(DWX-Q未対応)
        /// </summary>
        /// <param name="isCompleted">加工前処理が完了したならtrue</param>
        /// <returns></returns>
        public override bool GetIsPreprocessCompleted(out bool isCompleted)
        {
            PreprocessStatus stat;

            // Reuses the private status query, so its failure contract carries over: a failed read
            // gives false with isCompleted false.
            if (!GetJobPreprocessStatus(out stat))
            {
                isCompleted = false;
                return false;
            }

            // Any state other than BUSY counts as completed, so ERROR also sets isCompleted to
            // true. Example: IDLE gives true, ERROR gives true, BUSY gives false.
            // GetJobPreprocessError can tell an errored run from a clean one.
            isCompleted = stat != PreprocessStatus.BUSY;
            return true;
        }

        /// <summary>
        /// DWXに出力したファイルの加工前処理の状態を取得する
        /// </summary>
        /// <param name="status">加工前処理の状態</param>
        /// <returns>成否</returns>
        private bool GetJobPreprocessStatus(out VPDWX.Models.RemoteController.PreprocessStatus status)
        {
            CControllerWrapper.PreprocessStatus preprocessStatus = CControllerWrapper.PreprocessStatus.IDLE;

            var retVal = _controller.GetJobPreprocessStatus(ref preprocessStatus);

            if (retVal == false)
            {
                status = VPDWX.Models.RemoteController.PreprocessStatus.IDLE;
                return false;
            }

            // Converted through _dicPreprocessStatus. A value missing from that table becomes the
            // zero value of the model enum, and true is still returned.
            status = _dicPreprocessStatus.FirstOrDefault(keyValuePair => keyValuePair.Key == preprocessStatus).Value;
            return true;
        }

        /// <summary>
        /// DWXに出力したファイルの加工前処理のエラー情報を取得する(DWX-Q未対応)
        /// </summary>
        /// <param name="ID">加工前処理エラーID</param>
        /// <param name="param">付加情報</param>
        /// <param name="filePath">エラー番号に紐づくファイルのパス（ASCII文字列(半角英数のみ)）</param>
        /// <returns>成否</returns>
        public override bool GetJobPreprocessError(out PreprocessError ID, out uint param, out string filePath)
        {
            CControllerWrapper.PreprocessError tmp = CControllerWrapper.PreprocessError.NONE;
            param = 0;
            filePath = string.Empty;

            // The wrapper fills param and filePath directly. filePath starts as a non-null string,
            // so the out parameter is assigned whatever happens.
            if (!_controller.GetJobPreprocessError(ref tmp, ref param, ref filePath))
            {
                ID = PreprocessError.NONE;
                return false;
            }


            // Only the error id is translated. On failure it is forced to NONE, while param and
            // filePath keep whatever the wrapper left.
            ID = _dicPreprocessError.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        /// <summary>
        /// メンテナンス系のシーケンスの稼働状態を取得する
        /// </summary>
        /// <param name="ID">CurrentSequenceCommandで選択したメンテナンス系のシーケンスのID</param>
        /// <param name="state">シーケンスの実行状態</param>
        /// <returns></returns>
        public override bool GetCurrentSequence(out MaintenanceId ID, out MaintenanceState state)
        {
            CControllerWrapper.SeqID tmpID = CControllerWrapper.SeqID.NONE;
            CControllerWrapper.SeqState tmpState = CControllerWrapper.SeqState.NOT_STARTED;

            var ret = _controller.GetCurrentSequence(ref tmpID, ref tmpState);

            if (ret == false)
            {
                ID = MaintenanceId.NONE;
                state = MaintenanceState.NOT_STARTED;
                return false;
            }
            // ID and state are translated independently, so an unmapped ID does not affect how the
            // state is mapped, and vice versa.
            ID = _dicSeqID.FirstOrDefault(x => x.Key == tmpID).Value;
            state = _dicSeqState.FirstOrDefault(x => x.Key == tmpState).Value;
            return true;
        }

        /// <summary>
        /// 稼働中のメンテナンス系のシーケンスをキャンセルする
        /// </summary>
        /// <returns></returns>
        public override bool CancelCurrentSequence()
        {
            // Cancel and Abort forward to separate wrapper commands. GetCurrentSequence reports
            // CANCELING and ABORTING as separate states.
            return _controller.CancelCurrentSequence();
        }

        /// <summary>
        /// 稼働中のメンテナンス系のシーケンスを中断する
        /// </summary>
        /// <returns></returns>
        public override bool AbortCurrentSequence()
        {
            return _controller.AbortCurrentSequence();
        }

        /// <summary>
        /// 自動補正の実行要求を判定する
        /// </summary>
        /// <param name="required">自動補正の要求判定。trueのとき要求状態</param>
        /// <returns></returns>
        public override bool GetAutomaticCorrectionRequirement(out bool required)
        {
            required = false;

            // required starts false. Only a successful wrapper read can make it true.
            return _controller.GetAutomaticCorrectionRequirement(ref required);
        }

        /// <summary>
        /// 自動補正を開始する
        /// </summary>
        /// <param name="clearOffsetList">開始時の補正シーケンスのオプション(CLEAR_FIEST:オフセットリストを初期化する  DETAIL_PROCESS_LOG:詳細ログを含めて自動補正処理ログ出力する)</param>
        /// <returns></returns>
        public override bool BeginAutomaticCorrection(AutomaticCorrectionOption clearOffsetList)
        {
            // The model flags are rebuilt bit by bit into the wrapper's flags rather than cast, so
            // the two enums need not share numeric values. Only CLEAR_FIRST and DETAIL_PROCESS_LOG
            // are carried over, and any other bit set in the argument is dropped. Example:
            // CLEAR_FIRST | DETAIL_PROCESS_LOG gives the wrapper both flags, while an argument
            // with neither gives NONE.
            CControllerWrapper.AutomaticCorrectionOption o = CControllerWrapper.AutomaticCorrectionOption.NONE;

            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.CLEAR_FIRST))
            {
                o = o | CControllerWrapper.AutomaticCorrectionOption.CLEAR_FIRST;
            }

            if (clearOffsetList.HasFlag(AutomaticCorrectionOption.DETAIL_PROCESS_LOG))
            {
                o = o | CControllerWrapper.AutomaticCorrectionOption.DETAIL_PROCESS_LOG;
            }

            return _controller.BeginAutomaticCorrection(o);
        }

        /// <summary>
        /// 自動補正の実行に必要な時間を取得する
        /// </summary>
        /// <param name="sec">必要な時間(秒)</param>
        /// <returns>成否</returns>
        public override bool GetAutomaticCorrectionRequireTime(out uint sec)
        {
            // Answered locally with true; the machine is not asked. This constant is therefore
            // independent of GetAutomaticCorrectionRemainingTime, which does come from the
            // wrapper.
            sec = 1500;   //25分固定
            return true;
        }

        /// <summary>
        /// 自動補正の残り時間を取得する
        /// </summary>
        /// <param name="sec">残り時間(秒)</param>
        /// <returns>成否</returns>
        public override bool GetAutomaticCorrectionRemainingTime(out uint sec)
        {
            sec = 0;
            return _controller.GetAutomaticCorrectionRemainingTime(ref sec);
        }

        /// <summary>
        /// 自動補正の結果を取得する
        /// </summary>
        /// <param name="result">自動補正の結果</param>
        /// <returns>成否</returns>
        public override bool GetLastAutomaticCorrectionResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult ret = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastAutomaticCorrectionResult(ref ret))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Converted through ConvertSequenceResult. A failed read gives NOT_COMPLETED with
            // false instead, so only the return value distinguishes a failed query from a sequence
            // that has no result yet.
            result = ConvertSequenceResult(ret);
            return true;
        }

        /// <summary>
        /// 主軸慣らし運転の種類が実行可能か判定する
        /// </summary>
        /// <param name="type">慣らし運転の種類</param>
        /// <returns>判定結果</returns>
        public override bool IsEnableSpindleRunInType(SpindleRunInType type)
        {
            // NORMAL (the no-load run-in) is the only run-in type supported. Begin, RequireTime
            // and Requirement all reject every other type.
            return (type == SpindleRunInType.NORMAL);
        }

        /// <summary>
        /// 主軸慣らし運転(無負荷)を開始する
        /// </summary>
        /// <param name="type">慣らし運転の種類</param>
        /// <returns>成否</returns>
        public override bool BeginSpindleRunIn(SpindleRunInType type)
        {
            // The type is checked here because the wrapper's run-in command takes no type
            // argument. Any other type returns false without sending a command.
            if (type != SpindleRunInType.NORMAL)
            {
                return false;
            }

            return _controller.BeginSpindleRunIn();
        }

        /// <summary>
        /// 主軸慣らし運転の実行ステップを取得する
        /// </summary>
        /// <param name="step">現在のステップ</param>
        /// <param name="maxstep">総ステップ数</param>
        /// <returns>成否</returns>
        public override bool GetSpindleRunInStep(out uint step, out uint maxstep)
        {
            step = 0;
            maxstep = 0;

            // Both values come from one wrapper call; for example, step 3 of maxstep 10 is 30 %
            // through. On failure maxstep can remain 0, so a progress ratio of step to maxstep
            // needs a zero check.
            return _controller.GetSpindleRunInStep(ref step, ref maxstep);
        }

        /// <summary>
        /// 主軸慣らし運転(無負荷)に必要な時間を取得する
        /// </summary>
        /// <param name="type">慣らし運転の種類</param>
        /// <param name="sec">必要時間(秒)</param>
        /// <returns>成否</returns>
        public override bool GetSpindleRunInRequireTime(SpindleRunInType type, out uint sec)
        {
            if (type != SpindleRunInType.NORMAL)
            {
                sec = 0;
                return false;
            }

            // NORMAL gets a fixed 3600 seconds without a wrapper call. Other types get 0 and
            // false, matching IsEnableSpindleRunInType.
            sec = 3600;
            return true;
        }

        /// <summary>
        /// 実行中の主軸慣らし運転(無負荷)に残り時間を取得する
        /// </summary>
        /// <param name="sec">残り時間(秒)</param>
        /// <returns>成否</returns>
        public override bool GetSpindleRunInRemainingTime(out uint sec)
        {
            sec = 0;
            // Unlike the required time above, the remaining time is read from the machine.
            return _controller.GetSpindleRunInRemainingTime(ref sec);
        }

        /// <summary>
        /// 主軸慣らし運転(無負荷)の結果を取得する
        /// </summary>
        /// <param name="result">慣らし運転の結果</param>
        /// <returns>成否</returns>
        public override bool GetLastSpindleRunInResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult ret = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastSpindleRunInResult(ref ret))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(ret);
            return true;
        }

        public override bool GetSpindleRunInRequirement(SpindleRunInType type, out bool bRequired)
        {
            // bRequired is assigned before the type check, so the early false for non-NORMAL types
            // still leaves it false. Only NORMAL reaches the wrapper, whose query takes no type.
            bRequired = false;
            if (type != SpindleRunInType.NORMAL)
            {
                return false;
            }

            return _controller.GetSpindleRunInRequirement(ref bRequired);
        }

        /// <summary>
        /// 主軸交換位置への移動を指示する
        /// </summary>
        /// <returns>成否</returns>
        public override bool BeginMoveToSpindleReplacementPosition()
        {
            // Only starts the sequence. Its outcome is read afterwards through
            // GetLastMoveToSpindleReplacementPositionResult.
            return _controller.BeginMoveToSpindleReplacementPosition();
        }

        /// <summary>
        /// 主軸交換位置への移動の結果を取得する
        /// </summary>
        /// <param name="result">主軸交換位置への移動の結果</param>
        /// <returns>成否</returns>
        public override bool GetLastMoveToSpindleReplacementPositionResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult ret = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastMoveToSpindleReplacementPositionResult(ref ret))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(ret);
            return true;
        }

        /// <summary>
        /// ツール着脱試験を指示する
        /// </summary>
        /// <param name="stockerList">ツール着脱試験を実施するツールが格納されているストッカー番号の配列(最大8本)</param>
        /// <returns></returns>
        public override bool BeginToolChangeTest(uint stockerList)
        {
            // The uint is forwarded unchanged. Reading stocker numbers out of it, and the
            // eight-tool limit, are left to the wrapper.
            return _controller.BeginToolChangeTest(stockerList);
        }

        /// <summary>
        /// ツール着脱試験の結果を取得する
        /// </summary>
        /// <param name="result">ツール着脱試験の結果</param>
        /// <returns>成否</returns>
        public override bool GetLastToolChangeTestResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult ret = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastToolChangeTestResult(ref ret))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(ret);
            return true;
        }

        /// <summary>
        /// つかみ部の開放を指示する
        /// </summary>
        /// <returns>成否</returns>
        public override bool BeginOpenCollet()
        {
            // Open and close are separate begin/result pairs. Each begin only forwards the
            // command, and the matching GetLast...Result reads the outcome.
            return _controller.BeginOpenCollet();
        }

        /// <summary>
        /// つかみ部を開放する結果を取得する
        /// </summary>
        /// <param name="result">つかみ部の開放の結果</param>
        /// <returns>成否</returns>
        public override bool GetLastOpenColletResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult ret = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastOpenColletResult(ref ret))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(ret);
            return true;
        }

        /// <summary>
        /// つかみ部の閉鎖を指示する
        /// </summary>
        /// <returns>成否</returns>
        public override bool BeginCloseCollet()
        {
            return _controller.BeginCloseCollet();
        }

        /// <summary>
        /// つかみ部の閉鎖の結果を取得する
        /// </summary>
        /// <param name="result">つかみ部の閉鎖の結果</param>
        /// <returns>成否</returns>
        public override bool GetLastCloseColletResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult ret = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastCloseColletResult(ref ret))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(ret);
            return true;
        }

        public override bool IsSupportedCleaningPosition(CleaningPosID posID)
        {
            // Support depends only on the keys of _dicCleaningPosID. Adding or removing an entry
            // there changes both this answer and what BeginMoveToCleaningPosition can translate.
            return _dicCleaningPosID.ContainsKey(posID);
        }

        /// <summary>
        /// クリーニングポジションへの移動を指示する
        /// </summary>
        /// <param name="posID">クリーニングポジションの指定</param>
        /// <returns>成否</returns>
        public override bool BeginMoveToCleaningPosition(CleaningPosID posID)
        {
            // An ID missing from the table is not rejected: FirstOrDefault yields the zero value
            // of the wrapper's CleaningPos, and that value is sent. Calling
            // IsSupportedCleaningPosition first keeps unsupported IDs away from the wrapper.
            var pos = _dicCleaningPosID.FirstOrDefault(x => x.Key == posID).Value;
            return _controller.BeginMoveToCleaningPosition(pos);
        }

        /// <summary>
        /// クリーニングポジションへの移動の結果を取得する
        /// </summary>
        /// <param name="result">クリーニングポジションへの移動の結果</param>
        /// <returns>成否</returns>
        public override bool GetLastMoveToCleaningPositionResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult ret = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastMoveToCleaningPositionResult(ref ret))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(ret);
            return true;
        }

        /// <summary>
        /// 緊急工具解放を指示する
        /// </summary>
        /// <returns>成否</returns>
        public override bool BeginEmergencyToolRelease()
        {
            // Starts the release sequence. GetEmergencyToolReleaseStep and
            // GetLastEmergencyToolReleaseResult then read its progress and outcome.
            return _controller.BeginEmergencyToolRelease();
        }

        /// <summary>
        /// 緊急工具解放の実行ステップを取得する
        /// </summary>
        /// <param name="step">緊急工具解放の実行ステップ</param>
        /// <returns>成否</returns>
        public override bool GetEmergencyToolReleaseStep(out EmergencyToolReleaseStep step)
        {
            var retVal = CControllerWrapper.EmergencyToolReleaseStep.NOT_EXECUTING;

            if (!_controller.GetEmergencyToolReleaseStep(ref retVal))
            {
                step = EmergencyToolReleaseStep.NOT_EXECUTING;
                return false;
            }

            // The wrapper step is translated through _dicEmerToolReleaseStep. NOT_EXECUTING, which
            // seeds the ref value, is also reported when the read fails.
            step = _dicEmerToolReleaseStep.FirstOrDefault(x => x.Key == retVal).Value;
            return true;
        }

        /// <summary>
        /// 緊急工具解放の結果を取得する
        /// </summary>
        /// <param name="result">緊急工具解放の結果</param>
        /// <returns>成否</returns>
        public override bool GetLastEmergencyToolReleaseResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult ret = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastEmergencyToolReleaseResult(ref ret))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(ret);
            return true;
        }

        /// <summary>
        /// 目視位置への移動を指示する(未実装)
        /// </summary>
        /// <returns>成否</returns>
        public override bool BeginMoveToView()
        {
            // Forwards to the wrapper like the other begin methods. Its outcome is read with
            // GetLastMoveToViewResult.
            return _controller.BeginMoveToView();
        }

        /// <summary>
        /// 目視位置への移動の結果を取得する(未実装)
        /// </summary>
        /// <param name="result">目視位置への移動の結果</param>
        /// <returns>成否</returns>
        public override bool GetLastMoveToViewResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult ret = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastMoveToViewResult(ref ret))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(ret);
            return true;
        }

        /// <summary>
        /// ダストコレクタのオン/オフを指示する
        /// </summary>
        /// <param name="bOn">オンならtrue</param>
        /// <returns>成否</returns>
        public override bool TurnOnDustCollector(bool bOn)
        {
            // The on/off request is forwarded unchanged. GetDustCollectorState reads the machine's
            // current state back.
            return _controller.TurnOnDustCollector(bOn);
        }

        /// <summary>
        /// ダストコレクタのオン/オフ状態を取得する
        /// </summary>
        /// <param name="bOn">オンならtrue</param>
        /// <returns>成否</returns>
        public override bool GetDustCollectorState(out bool bOn)
        {
            bOn = false;
            return _controller.GetDustCollectorState(ref bOn);
        }

        /// <summary>
        /// ツール種別に割り当てられる名称を設定する
        /// </summary>
        /// <param name="typeNumber">ツール種別</param>
        /// <param name="name">ツール名称(空白文字は不許可・サイズ8Byte以内)</param>
        /// <returns>成否</returns>
        public override bool SetToolName(uint typeNumber, string name)
        {
            // The name is forwarded unchanged. The no-whitespace and 8-byte rules in the summary
            // are left to the wrapper.
            return _controller.SetToolName(typeNumber, name);
        }

        /// <summary>
        /// ツール種別に割り当てられる名称を取得する
        /// </summary>
        /// <param name="typeNumber">ツール種別</param>
        /// <param name="name">ツール名称</param>
        /// <returns>成否</returns>
        public override bool GetToolName(uint typeNumber, out string name)
        {
            name = string.Empty;
            return _controller.GetToolName(typeNumber, ref name);
        }

        /// <summary>
        /// ツール種別に割り当てられる累積使用時間の上限値と、累積使用時間に対して付される注意ラベルの表示閾値を設定する
        /// </summary>
        /// <param name="typeNumber">ツール種別</param>
        /// <param name="lifeTime">累積使用時間の上限値(秒)</param>
        /// <param name="workTime">累積使用時間に対して付される注意ラベルの表示閾値(秒※初期値：[3600,14400,36000,86400])</param>
        /// <returns>成否</returns>
        public override bool SetToolWorkTime(uint typeNumber, int lifeTime, int[] workTime)
        {
            // lifeTime and the workTime thresholds are forwarded as given, with no length or
            // ordering check on the array here.
            return _controller.SetToolWorkTime(typeNumber, lifeTime, workTime);
        }

        /// <summary>
        /// ツール種別に割り当てられる累積使用時間の上限値と、累積使用時間に対して付される注意ラベルの表示閾値を取得する
        /// </summary>
        /// <param name="typeNumber">ツール種別</param>
        /// <param name="lifeTime">累積使用時間の上限値(秒)</param>
        /// <param name="workTime">累積使用時間に対して付される注意ラベルの表示閾値(秒※初期値：[3600,14400,36000,86400])</param>
        /// <returns>成否</returns>
        public override bool GetToolWorkTime(uint typeNumber, out int lifeTime, out int[] workTime)
        {
            // The out parameters pass straight through, so the wrapper alone assigns lifeTime and
            // workTime. The array length is whatever the wrapper returns.
            return _controller.GetToolWorkTime(typeNumber, out lifeTime, out workTime);
        }

        /// <summary>
        /// ツールの累積使用時間が累積使用時間の上限値をを超過しているかを取得する
        /// </summary>
        /// <param name="bOver">超過判定結果</param>
        /// <returns></returns>
        public override bool GetOverToolLifeTime(out bool[][] bOver)
        {
            // The wrapper produces the jagged array; this class fixes neither its outer nor its
            // inner length. GetNearToolLifeTime below works the same way.
            return _controller.GetOverToolLifeTime(out bOver);
        }

        /// <summary>
        /// ツールの累積使用時間が累積使用時間に対して付される注意ラベルの表示閾値を超過しているかを取得する
        /// </summary>
        /// <param name="bNear">注意ラベル表示判定結果</param>
        /// <returns></returns>
        public override bool GetNearToolLifeTime(out bool[][] bNear)
        {
            return _controller.GetNearToolLifeTime(out bNear);
        }

        /// <summary>
        /// ストッカーに格納されているツールの情報を設定する
        /// </summary>
        /// <param name="stockerNumber">ストッカー番号</param>
        /// <param name="typeNumber">ツール種別</param>
        /// <param name="subIndex">ツールの登録インデックス</param>
        /// <returns></returns>
        public override bool SetInsertedTool(uint stockerNumber, uint typeNumber, uint subIndex)
        {
            return _controller.SetInsertedTool(stockerNumber, typeNumber, subIndex);
        }

        /// <summary>
        /// ストッカーに格納されているツールの情報を取得する
        /// </summary>
        /// <param name="stockerNumber">ストッカー番号</param>
        /// <param name="typeNumber">ツール種別</param>
        /// <param name="subIndex">ツールの登録インデックス</param>
        /// <returns></returns>
        public override bool GetInsertedTool(uint stockerNumber, out uint typeNumber, out uint subIndex)
        {
            typeNumber = 0;
            subIndex = 0;

            // Both outputs start at 0 for ref passing. The stocker number is forwarded unchanged.
            return _controller.GetInsertedTool(stockerNumber, ref typeNumber, ref subIndex);
        }

        /// <summary>
        /// ストッカー番号に対する論理ツール番号を設定する
        /// </summary>
        /// <param name="stockerNumber">ストッカー番号</param>
        /// <param name="logicalStockerNumber">論理ツール番号(0でストッカー格納なし扱い)</param>
        /// <returns>成否</returns>
        public override bool SetStockerLogicalNumber(uint stockerNumber, uint logicalStockerNumber)
        {
            // Routed to the wrapper's SetStockerToolNumber. The logical number here is what the
            // wrapper calls a tool number.
            return _controller.SetStockerToolNumber(stockerNumber, logicalStockerNumber);
        }

        /// <summary>
        /// ストッカー番号に対する論理ツール番号を取得する
        /// </summary>
        /// <param name="stockerNumber">ストッカー番号</param>
        /// <param name="logicalStockerNumber">論理ツール番号</param>
        /// <returns>成否</returns>
        public override bool GetStockerLogicalNumber(uint stockerNumber, out uint logicalStockerNumber)
        {
            logicalStockerNumber = 0;

            // Read back through the wrapper's GetStockerToolNumber, the counterpart of the setter
            // above.
            return _controller.GetStockerToolNumber(stockerNumber, ref logicalStockerNumber);
        }

        /// <summary>
        /// ストッカーに格納されているツールの優先度を取得する
        /// </summary>
        /// <param name="priority">ツールの優先度</param>
        /// <returns></returns>
        public override bool GetStockerToolPriority(out uint[] priority)
        {
            // The wrapper allocates the priority array and sets its length.
            return _controller.GetStockerToolPriority(out priority);
        }

        /// <summary>
        /// NCコードに対して四捨五入する小数位を指定する
        /// </summary>
        /// <param name="type">小数位オプション</param>
        /// <returns></returns>
        public override bool SetNCCodeDecimalPointSetting(NCCalcType type)
        {

            CControllerWrapper.NCCalcType val;
            // Converted with an explicit switch rather than a table. Each of the four handled
            // members becomes its wrapper counterpart.
            switch (type)
            {
                case NCCalcType.NONE:
                    val = CControllerWrapper.NCCalcType.NONE;
                    break;
                case NCCalcType.ALL:
                    val = CControllerWrapper.NCCalcType.ALL;
                    break;
                case NCCalcType.F:
                    val = CControllerWrapper.NCCalcType.F;
                    break;
                case NCCalcType.IJKRXYZA:
                    val = CControllerWrapper.NCCalcType.IJKRXYZA;
                    break;
                default:
                    // Any other value throws instead of returning false. That includes UNDEFINED,
                    // which GetNCCodeDecimalPointSetting reports on failure, so passing a failed
                    // read back here raises an exception.
                    throw new Exception();
            }


            return _controller.SetNCCodeDecimalPointSetting(val);
        }

        /// <summary>
        /// NCコードに対して四捨五入する小数位を取得する
        /// </summary>
        /// <param name="type">小数位オプション</param>
        /// <returns></returns>
        public override bool GetNCCodeDecimalPointSetting(out NCCalcType type)
        {
            CControllerWrapper.NCCalcType tmp = CControllerWrapper.NCCalcType.NONE;

            if (_controller.GetNCCodeDecimalPointSetting(ref tmp) == false)
            {
                // UNDEFINED on failure separates a failed read from a genuine NONE setting.
                type = NCCalcType.UNDEFINED;
                return false;
            }

            // Translated with _dicNCCalcType. An unmapped wrapper value becomes the zero value of
            // the model NCCalcType.
            type = _dicNCCalcType.FirstOrDefault(x => x.Key == tmp).Value;

            if (type.Equals(null))
            {
                type = NCCalcType.NONE;
            }

            return true;
        }

        /// <summary>
        /// 移動速度のオーバーライドを指示する
        /// </summary>
        /// <param name="percent">オーバーライド倍率(0～100％)</param>
        /// <returns></returns>
        public override bool SetMoveOverrideSpeed(uint percent)
        {
            // No range check is done here. The 0–100 % range in the summary is left to the
            // wrapper, and SetSpindleOverrideSpeed below behaves the same way.
            return _controller.SetMoveOverrideSpeed(percent);
        }

        /// <summary>
        /// 移動速度のオーバーライド値を取得する
        /// </summary>
        /// <param name="percent">オーバーライド倍率(0～100％)</param>
        /// <returns></returns>
        public override bool GetMoveOverrideSpeed(out uint percent)
        {
            percent = 0;

            return _controller.GetMoveOverrideSpeed(ref percent);
        }

        /// <summary>
        /// 主軸の回転速度のオーバーライドを指示する
        /// </summary>
        /// <param name="percent">オーバーライド倍率(0～100％)</param>
        /// <returns></returns>
        public override bool SetSpindleOverrideSpeed(uint percent)
        {
            return _controller.SetSpindleOverrideSpeed(percent);
        }

        /// <summary>
        /// 主軸の回転速度のオーバーライド値を取得する
        /// </summary>
        /// <param name="percent">オーバーライド倍率(0～100％)</param>
        /// <returns></returns>
        public override bool GetSpindleOverrideSpeed(out uint percent)
        {
            percent = 0;

            return _controller.GetSpindleOverrideSpeed(ref percent);
        }

        /// <summary>
        /// ユーザ任意のIDを機械に付与する(未実装)
        /// </summary>
        /// <param name="ID">機械へ与えるID(最大英数字8Byte)</param>
        /// <returns></returns>
        public override bool SetPortIDString(string ID)
        {
            // The ID string is forwarded unchanged, with no length or character check here.
            return _controller.SetPortIDString(ID);
        }

        /// <summary>
        /// ユーザ任意のIDを取得する
        /// </summary>
        /// <param name="ID">付与したID</param>
        /// <returns></returns>
        public override bool GetPortIDString(out string ID)
        {
            ID = string.Empty;
            return _controller.GetPortIDString(ref ID);
        }

        /// <summary>
        /// データ送信(バッファリング)の有効/無効を設定する
        /// </summary>
        /// <param name="bEnable">データ送信バッファリングを有効化するならtrue</param>
        /// <returns>成否</returns>
        public bool SetEnableDataBuffering(bool bEnable)
        {
            // Like GetDataBufferingState, this is declared without override and forwards directly.
            return _controller.SetEnableDataBuffering(bEnable);
        }

        /// <summary>
        /// データ送信(バッファリング)の有効/無効状態を取得する
        /// </summary>
        /// <param name="state">データ送信(バッファリング)の有効化と、エラー状態</param>
        /// <returns>成否</returns>
        public bool GetEnableDataBuffering(out DataBufferingEnableState state)
        {
            state = DataBufferingEnableState.NONE;
            // st is seeded with both bits set only so it can be passed by ref. The wrapper's value
            // is what gets read after a successful call.
            CControllerWrapper.DataBufferingEnableState st = CControllerWrapper.DataBufferingEnableState.ERROR_BIT | CControllerWrapper.DataBufferingEnableState.ENABLE_BIT;
            if (_controller.GetEnableDataBuffering(ref st) == false)
            {
                // state stays NONE on failure.
                return false;
            }

            // Each bit is copied on its own, so bits in the wrapper's value other than ENABLE_BIT
            // and ERROR_BIT are not carried over. Example: a wrapper value of ENABLE_BIT alone
            // gives state with ENABLE_BIT set and ERROR_BIT cleared; both bits give both set.
            if (st.HasFlag(CControllerWrapper.DataBufferingEnableState.ENABLE_BIT))
            {
                state |= DataBufferingEnableState.ENABLE_BIT;
            }
            else
            {
                state &= ~DataBufferingEnableState.ENABLE_BIT;
            }

            if (st.HasFlag(CControllerWrapper.DataBufferingEnableState.ERROR_BIT))
            {
                state |= DataBufferingEnableState.ERROR_BIT;
            }
            else
            {
                state &= ~DataBufferingEnableState.ERROR_BIT;
            }

            return true;
        }

        /// <summary>
        /// ユーザ補正(加工基準位置からの補正)を設定する(未実装)
        /// </summary>
        /// <param name="x">X軸方向へのオフセット[nm]</param>
        /// <param name="y">Y軸方向へのオフセット[nm]</param>
        /// <param name="z">Z軸方向へのオフセット[nm]</param>
        /// <returns></returns>
        public override bool SetUserLengthCorrection(int x, int y, int z)
        {
            // The three offsets are forwarded as given. Their sign and range are left to the
            // wrapper.
            return _controller.SetUserLengthCorrection(x, y, z);
        }

        /// <summary>
        /// ユーザ補正(加工基準位置からの補正)を取得する
        /// </summary>
        /// <param name="x">X軸方向へのオフセット[nm]</param>
        /// <param name="y">Y軸方向へのオフセット[nm]</param>
        /// <param name="z">Z軸方向へのオフセット[nm]</param>
        /// <returns></returns>
        public override bool GetUserLengthCorrection(out int x, out int y, out int z)
        {
            x = 0;
            y = 0;
            z = 0;
            return _controller.GetUserLengthCorrection(ref x, ref y, ref z);
        }

        /// <summary>
        /// DWX加工機の座標系原点のオフセット値を設定する
        /// </summary>
        /// <param name="x">X軸方向へのオフセット[nm]</param>
        /// <param name="y">Y軸方向へのオフセット[nm]</param>
        /// <param name="z">Z軸方向へのオフセット[nm]</param>
        /// <returns></returns>
        public override bool SetUserOriginCorrection(int x, int y, int z)
        {
            // Origin correction is a separate setting from the user length correction above. Both
            // take x, y and z and forward them unchanged.
            return _controller.SetUserOriginCorrection(x, y, z);
        }

        /// <summary>
        /// DWX加工機の座標系原点のオフセット値を取得する
        /// </summary>
        /// <param name="x">X軸方向へのオフセット[nm]</param>
        /// <param name="y">Y軸方向へのオフセット[nm]</param>
        /// <param name="z">Z軸方向へのオフセット[nm]</param>
        /// <returns></returns>
        public override bool GetUserOriginCorrection(out int x, out int y, out int z)
        {
            x = 0;
            y = 0;
            z = 0;

            return _controller.GetUserOriginCorrection(ref x, ref y, ref z);
        }

        /// <summary>
        /// DWX加工機のA軸原点のオフセット値を設定する
        /// </summary>
        /// <param name="a">A軸原点→背面基準へのオフセット値(×10000/degree)</param>
        /// <returns></returns>
        public override bool SetUserRotaryBacksideCorrection(int a)
        {
            // Example of the unit: an offset of 1.5 degrees is passed as 15000.
            return _controller.SetUserRotaryBacksideCorrection(a);
        }

        /// <summary>
        /// DWX加工機のA軸原点のオフセット値を取得する
        /// </summary>
        /// <param name="a">A軸原点→背面基準へのオフセット値(×10000/degree)</param>
        /// <returns></returns>
        public override bool GetUserRotaryBacksideCorrection(out int a)
        {
            a = 0;

            return _controller.GetUserRotaryBacksideCorrection(ref a);
        }

        /// <summary>
        /// 現在取り付けてある主軸ユニットの総稼働時間を取得する
        /// </summary>
        /// <param name="workTime">主軸ユニットの稼働時間（秒）</param>
        /// <returns></returns>
        public override bool GetSpindleUnitWorkTime(out uint workTime)
        {
            workTime = 0;

            // The working time in seconds is passed through unchanged.
            return _controller.GetSpindleUnitWorkTime(ref workTime);
        }

        /// <summary>
        /// 主軸ユニットのメンテナンスを行った際に、稼働時間をクリア(0に)する
        /// </summary>
        public override bool ClearSpindleUnitWorkTime()
        {
            // Forwarded with no confirmation step here; the wrapper performs the reset.
            return _controller.ClearSpindleUnitWorkTime();
        }

        /// <summary>
        /// 加工完了までの稼働時間を取得する
        /// </summary>
        /// <param name="workTime">稼働時間（秒）</param>
        public override bool GetTotalWorkTime(out uint workTime)
        {
            workTime = 0;
            return _controller.GetTotalWorkTime(ref workTime);
        }

        /// <summary>
        /// DWXの製品シリアルナンバーを取得する
        /// </summary>
        /// <param name="serial">製品シリアルナンバー</param>
        /// <returns></returns>
        public override bool GetProductSerialNumber(out string serial)
        {
            serial = string.Empty;
            // The serial starts as a non-null string and is replaced by the wrapper's value.
            return _controller.GetProductSerialNumber(ref serial);
        }


        /// <summary>
        /// ファームウェアバージョンを取得する
        /// </summary>
        /// <param name="target">取得するファームウェア種類</param>
        /// <param name="version">ファームウェアバージョン(ASCII文字列)</param>
        /// <returns></returns>
        public override bool GetFirmwareVersion(TargetCPU target, out string version)
        {
            version = string.Empty;
            // The CPU choice is translated inline through _dicTargetCPU before the version string
            // is read by ref.
            return _controller.GetFirmwareVersion(_dicTargetCPU.FirstOrDefault(x => x.Key == target).Value, ref version);
        }

        /// <summary>
        /// システムレポート(導入オプションのバージョン情報・機械情報など)を取得する
        /// </summary>
        /// <param name="report">システムレポート(ASCII文字列)</param>
        public override bool GetSystemReport(out string report)
        {
            report = string.Empty;
            return _controller.GetSystemReport(ref report);
        }


        /// <summary>
        /// 機械にインストールされているオプションプログラムのバージョン情報を機械へ登録する
        /// </summary>
        /// <param name="appName">オプションプログラム名(最大57Byte)</param>
        /// <param name="version">バージョン(ASCII文字列)</param>
        /// <returns></returns>
        public override bool UpdateSystemReport(string appName, string version)
        {
            // appName and version are forwarded. The 57-byte limit in the summary is not enforced
            // here.
            return _controller.UpdateSystemReport(appName, version);
        }

        /// <summary>
        /// DWXに記録されたDWX操作中に発生したエラー情報のログを取得する
        /// </summary>
        /// <param name="index">エラーログのインデックス番号(0~undetermined)</param>
        /// <param name="time">機械が発生記録したタイムスタンプ値</param>
        /// <param name="id">エラーログ記録時のエラーID</param>
        /// <param name="param">エラーログ記録時の付加情報</param>
        public override bool GetErrorLog(uint index, out DateTime time, out ushort id, out ushort param)
        {
            // time starts as the default DateTime so that the out parameter is assigned before the
            // ref call.
            time = new DateTime();
            id = 0;
            param = 0;

            return _controller.GetErrorLog(index, ref time, ref id, ref param);
        }

        /// <summary>
        /// DWXに記録されたDWX操作中に発生したエラー情報のログ総数を取得する
        /// </summary>
        /// <param name="count">発生記録ログ総数</param>
        /// <returns></returns>
        public override bool GetErrorLogCount(out uint count)
        {
            count = 0;

            return _controller.GetErrorLogCount(ref count);
        }

        /// <summary>
        /// DWX加工機に向けて、他のプログラム・端末を介して入力した信号を送信する
        /// </summary>
        /// <returns></returns>
        public override bool StartBeacon()
        {
            // Forwarded with no arguments; the result is the wrapper's.
            return _controller.StartBeacon();
        }

        /// <summary>
        /// サポートファイルディレクトリのパスを取得する
        /// </summary>
        /// <param name="path"></param>
        public override bool GetSupportFileDirectoryPath(out string path)
        {
            path = string.Empty;
            // The path starts as a non-null string and is replaced by the wrapper's value.
            return _controller.GetSupportFileDirectoryPath(ref path);
        }

        /// <summary>
        /// DWXに設置してあるSDカードの挿抜情報を取得する(未実装：常に0を返す)
        /// </summary>
        /// <param name="sw">SDカードの挿抜の情報</param>
        /// <returns>成否</returns>
        public override bool GetSystemSwitch(out uint sw)
        {
            // sw is fixed at 0 and the method returns true. Unlike the other locally answered
            // methods, which return false, callers see success.
            sw = 0;
            return true;
        }

        /// <summary>
        /// DWX加工機のディスクアダプターの情報を取得する
        /// </summary>
        /// <param name="adapterInfo">ディスクアダプタ情報</param>
        /// <returns>成否</returns>
        public override bool GetAdapterInfo(out AdapterInfo adapterInfo)
        {
            // Six slots are requested, matching the six-entry array that
            // GetDiscAdapterStockerJobStatus fills. The loop below walks AdapterIds.Count and
            // indexes jobStatus with the same i, so the two sizes must stay in step.
            adapterInfo = new AdapterInfo(6);

            uint position = 0;
            string[] magaAdapterIds = null;

            // Each of the three queries must succeed in turn. The first failure returns false and
            // leaves adapterInfo partly filled. The null-conditional call with ?? false turns a
            // null wrapper into a plain false.
            if (_controller?.GetCurrentDiscAdapterStockerNumber(ref position) ?? false)
            {
                // The stocker number is converted to a zero-based slot index. Example: position 3
                // gives index 2; position 0 gives -1, which matches no slot in the loop below.
                adapterInfo.MainClampHomeStockerIndex = (int)position - 1;
            }
            else
            {
                return false;
            }

            if (_controller?.GetDiscAdapterMagazineStatus(out magaAdapterIds) ?? false)
            {
                // Entry 0 of the magazine list is the adapter held in the main clamp. Entries from
                // 1 onward belong to the stocker slots.
                adapterInfo.MainClampId = magaAdapterIds[0];
            }
            else
            {
                return false;
            }

            // The per-slot status comes from this class's own method, so it is already translated
            // to AdapterMagazineJobStatus. NumberOfAdaptersMoreThanPermitted is then true only
            // when no magazine entry, entry 0 included, equals "-".
            if (!GetDiscAdapterStockerJobStatus(out var jobStatus))
            {
                return false;
            }

            //ストッカにアダプタが規定個数以上あるか
            adapterInfo.NumberOfAdaptersMoreThanPermitted = !magaAdapterIds.Any(adapterId => adapterId == "-");

            // Slot i takes magazine entry i + 1, except the home slot of the clamped adapter,
            // which takes entry 0. Example with home index 2: slot 0 gets entry 1, slot 1 gets
            // entry 2, slot 2 gets entry 0, slots 3 to 5 get entries 4 to 6, and entry 3 goes
            // unused. Six slots therefore need at least seven magazine entries.
            for (int i = 0; i < adapterInfo.AdapterIds.Count; i++)
            {
                //初期クランパのアダプタはマガジンのアダプターの0番目の値を格納
                if (adapterInfo.MainClampHomeStockerIndex == i)
                {
                    adapterInfo.AdapterIds[i] = magaAdapterIds[0];
                }
                else    //アダプタIDの取得
                {
                    adapterInfo.AdapterIds[i] = magaAdapterIds[i + 1];
                }

                //アダプタの加工状態を取得
                adapterInfo.JobStatus[i] = jobStatus[i];
            }


            // True means all three queries succeeded and every slot has been filled.
            return true;
        }

        /// <summary>
        /// Discアダプター名を登録する
        /// </summary>
        /// <param name="ID">アダプターマーカーIDのアプリケーション表記</param>
        /// <param name="name">登録する名称</param>
        /// <returns></returns>
        public override bool SetDiscAdapterName(string ID, string name)
        {
            // The ID and name are forwarded unchanged, so GetDiscAdapterName can read the name
            // back by the same ID.
            return _controller.SetDiscAdapterName(ID, name);
        }

        /// <summary>
        /// Discアダプター名を取得する
        /// </summary>
        /// <param name="ID">Discアダプターの管理番号</param>
        /// <param name="name">アダプター名</param>
        /// <returns></returns>
        public override bool GetDiscAdapterName(string ID, out string name)
        {
            name = string.Empty;
            return _controller.GetDiscAdapterName(ID, ref name);
        }

        /// <summary>
        /// Discアダプターを検出する指示を出す
        /// </summary>
        /// <returns></returns>
        public override bool BeginCheckDiscAdapter()
        {
            return _controller.BeginCheckDiscAdapter(string.Empty);
        }

        /// <summary>
        /// 補正ツールを利用したDiscアダプター検出の結果を取得する
        /// </summary>
        /// <param name="result">Discアダプター検出の結果</param>
        /// <returns></returns>
        public override bool GetLastCheckDiscAdapterResult(out MaintenanceResult result)
        {
            CControllerWrapper.SeqResult ret = CControllerWrapper.SeqResult.NOT_COMPLETED;

            if (!_controller.GetLastCheckDiscAdapterResult(ref ret))
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(ret);
            return true;
        }

        /// <summary>
        /// ディスクチェンジャー搭載機がディスクチェンジャーを利用するか(NC側が使用モードになる)
        /// </summary>
        /// <param name="bEnable">利用するならtrue</param>
        /// <returns></returns>
        public override bool SetEnableDiscChanger(bool bEnable)
        {
            // The mode switch is forwarded unchanged. GetEnableDiscChanger reads the mode back.
            return _controller.SetEnableDiscChanger(bEnable);
        }

        /// <summary>
        /// DWX加工機がチェンジャー中かを取得する
        /// </summary>
        /// <param name="bEnable">使用モードならtrue</param>
        /// <returns></returns>
        public override bool GetEnableDiscChanger(out bool bEnable)
        {
            bEnable = false;
            return _controller.GetEnableDiscChanger(ref bEnable);
        }

        /// <summary>
        /// ストッカ内の加工済みアダプターの削除とストッカ内に加工未実行のアダプターがあるか
        /// </summary>
        /// <param name="status">Discアダプタ状態</param>
        /// <returns></returns>
        public override bool GetDiscAdapterStockerJobStatus(out AdapterMagazineJobStatus[] status)
        {
            CControllerWrapper.DiscJobStatus[] discJobStatus;

            // The array is allocated before the call, so a failed query still returns six entries,
            // each holding the zero value of AdapterMagazineJobStatus.
            status = new AdapterMagazineJobStatus[6];

            if (!_controller.GetDiscAdapterStockerJobStatus(out discJobStatus))
            {
                return false;
            }

            // The loop stops at the shorter of the two arrays. Fewer than six wrapper entries
            // leave the remaining slots at the zero value, and entries beyond six are dropped.
            // Example: a four-entry result fills slots 0 to 3 only.
            for (int i = 0; i < discJobStatus.Length && status.Length > i; i++)
            {
                status[i] = _dicDiscJobStatus.FirstOrDefault(x => x.Key == discJobStatus[i]).Value;
            }

            return true;
        }

        /// <summary>
        /// 緊急アダプタ解除を開始する
        /// </summary>
        /// <returns></returns>
        public override bool StartEmergencyAdapterRelease()
        {
            // Start and Advance each forward one command. This class keeps no record of which step
            // the release has reached, so the current step is read back through
            // GetEmergencyAdapterReleaseState.
            return _controller.StartEmergencyAdapterRelease();
        }

        /// <summary>
        /// 緊急アダプタ解除を進める
        /// </summary>
        /// <returns></returns>
        public override bool AdvanceEmergencyAdapterRelease()
        {
            return _controller.AdvanceEmergencyAdapterRelease();
        }

        /// <summary>
        /// 緊急アダプタ解除の進行状態を取得する
        /// </summary>
        /// <param name="state">緊急アダプタ解除の進行状態</param>
        /// <returns></returns>
        public override bool GetEmergencyAdapterReleaseState(out EmergencyAdapterReleaseState state)
        {
            CControllerWrapper.EmergencyAdapterReleaseState tmp = CControllerWrapper.EmergencyAdapterReleaseState.NONE;

            if (!_controller.GetEmergencyAdapterReleaseState(ref tmp))
            {
                state = EmergencyAdapterReleaseState.NONE;
                return false;
            }

            // Translated through _dicEmerAdptReleaseState. On failure NONE is reported with false.
            state = _dicEmerAdptReleaseState.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// シーケンスの結果を変換するメソッド
        /// </summary>
        /// <param name="result">シーケンスの結果</param>
        /// <returns></returns>
        private MaintenanceResult ConvertSequenceResult(CControllerWrapper.SeqResult result)
        {
            // Every GetLast...Result method shares this conversion, so all ten sequence results
            // use one table. A SeqResult with no entry becomes the zero value of MaintenanceResult
            // instead of throwing.
            return _dicSeqResult.FirstOrDefault(x => x.Key == result).Value;

        }

        #endregion
    }
}
