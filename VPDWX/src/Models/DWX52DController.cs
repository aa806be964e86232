/*
 * Adapts the controller wrapper held in `_controller` to the abstract remote-controller interface.
 * Most overrides seed their out parameters with defaults and forward the call, then translate
 * wrapper enum values into this namespace's enums through the read-only tables declared at the
 * top. Some members never contact the controller: connection, network, MAC address, output-file
 * error and pause-recovery calls report failure with default outputs, required times are fixed
 * constants, and the capability properties return constants. The only shared state is the wrapper
 * reference and the immutable lookup tables. Maintenance work runs as a Begin call, then polling
 * of progress or remaining time, then a GetLast...Result call. This class enforces no call order
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CYNEVIA.DWX52D;
using static VPDWX.Models.RemoteController;

namespace VPDWX.Models
{
    // ////////////////////////////////////////////////////////////////
    public class DWX52DController : DryModelRemoteController
    {
        // ////////////////////////////////////////////////////////////////
        /// <summary>
        /// システムスイッチ
        /// </summary>
        public enum SystemSwitch : int
        {
            /// <summary>
            /// Value 0x00 in the model bit of the system switch; compare it against
            /// `GetSystemSwitch` output only after masking with MODEL_MASK.
            /// </summary>
            MODEL_DWX52D = 0x00,
            MODEL_DWX52Di = 0x01,
            /// <summary>
            /// MODEL_MASK has the same value as MODEL_DWX52Di, so ANDing any switch value with it
            /// leaves exactly 0x00 or 0x01; for example 0x05 &amp; 0x01 = 0x01. Because two members
            /// share 0x01, converting that value back to a name may give either member, so compare
            /// numerically or by member rather than by name.
            /// </summary>
            MODEL_MASK = 0x01
        }

        /// <summary>
        /// Set only by the constructor and dereferenced by every forwarding method. A null passed
        /// to the constructor therefore surfaces as a NullReferenceException on the first
        /// forwarding call, not at construction. The field is internal, so other types in the
        /// assembly can reach the same wrapper directly.
        /// </summary>
        internal CYNEVIA.DWX52D.CControllerWrapper _controller;

        /// <summary>
        /// Maps wrapper simple-status values to the model's. Each table here is looked up with
        /// FirstOrDefault over its pairs, a linear scan. A wrapper value missing from a table
        /// yields the default pair, whose Value is the target enum's zero-valued member, so an
        /// unmapped value never throws. Keep a table in step with any new member added to either
        /// enum, or that member silently becomes the zero value.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.SimpleStatus, SimpleStatus> _dicSimpleStatus =
            new ReadOnlyDictionary<CControllerWrapper.SimpleStatus, SimpleStatus>(new Dictionary<CControllerWrapper.SimpleStatus, SimpleStatus>
            {
                { CControllerWrapper.SimpleStatus.OFFLINE,SimpleStatus.OFFLINE},
                { CControllerWrapper.SimpleStatus.READY,SimpleStatus.READY},
                { CControllerWrapper.SimpleStatus.BUSY,SimpleStatus.BUSY },
                { CControllerWrapper.SimpleStatus.PAUSE,SimpleStatus.PAUSE },
                { CControllerWrapper.SimpleStatus.FINISH,SimpleStatus.FINISH },
                { CControllerWrapper.SimpleStatus.ERROR,SimpleStatus.ERROR },
                { CControllerWrapper.SimpleStatus.COVEROPEN,SimpleStatus.COVEROPEN }
            });

        /// <summary>
        /// Maps wrapper operation states one to one, nine entries. `GetOperationStatus` reads this
        /// table only after the wrapper call succeeds.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.OperationStatus, OperationStatus> _dicOperationStatus =
            new ReadOnlyDictionary<CControllerWrapper.OperationStatus, OperationStatus>(new Dictionary<CControllerWrapper.OperationStatus, OperationStatus>
            {
                { CControllerWrapper.OperationStatus.OFFLINE,OperationStatus.OFFLINE},
                { CControllerWrapper.OperationStatus.INITIAL,OperationStatus.INITIAL},
                { CControllerWrapper.OperationStatus.READY,OperationStatus.READY },
                { CControllerWrapper.OperationStatus.ERROR,OperationStatus.ERROR },
                { CControllerWrapper.OperationStatus.MILLING,OperationStatus.MILLING },
                { CControllerWrapper.OperationStatus.PAUSE,OperationStatus.PAUSE },
                { CControllerWrapper.OperationStatus.CANCELING,OperationStatus.CANCELING },
                { CControllerWrapper.OperationStatus.FINISH,OperationStatus.FINISH },
                { CControllerWrapper.OperationStatus.MAINTENANCE,OperationStatus.MAINTENANCE }
            });

        /// <summary>
        /// Maps the four wrapper error severities. `GetError` reads this table only after a
        /// successful wrapper call; a failed call reports NONE without consulting it.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.ErrorType, ErrorType> _dicErrorType =
            new ReadOnlyDictionary<CControllerWrapper.ErrorType, ErrorType>(new Dictionary<CControllerWrapper.ErrorType, ErrorType>
            {
                { CControllerWrapper.ErrorType.NONE,ErrorType.NONE},
                { CControllerWrapper.ErrorType.RESUMABLE,ErrorType.RESUMABLE},
                { CControllerWrapper.ErrorType.RECOVERABLE,ErrorType.RECOVERABLE },
                { CControllerWrapper.ErrorType.FATAL,ErrorType.FATAL }
            });

        /// <summary>
        /// Maps wrapper job states for `GetProcessingJobInfo`. UNKNOWN has an explicit entry, so a
        /// wrapper UNKNOWN stays UNKNOWN rather than falling back to the zero-valued member.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.JobState, JobState> _dicJobState =
            new ReadOnlyDictionary<CControllerWrapper.JobState, JobState>(new Dictionary<CControllerWrapper.JobState, JobState>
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
        /// Maps the three preprocess states. `GetIsPreprocessCompleted` reduces the result of this
        /// table to BUSY versus anything else.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.PreprocessStatus, PreprocessStatus> _dicPreprocessStatus =
            new ReadOnlyDictionary<CControllerWrapper.PreprocessStatus, PreprocessStatus>(new Dictionary<CControllerWrapper.PreprocessStatus, PreprocessStatus>
            {
                { CControllerWrapper.PreprocessStatus.IDLE, PreprocessStatus.IDLE },
                { CControllerWrapper.PreprocessStatus.BUSY, PreprocessStatus.BUSY },
                { CControllerWrapper.PreprocessStatus.ERROR, PreprocessStatus.ERROR }
            });

        /// <summary>
        /// Maps preprocess error identifiers for `GetJobPreprocessError`. Its own failure path
        /// reports NONE without using this table.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.PreprocessError, PreprocessError> _dicPreprocessError =
            new ReadOnlyDictionary<CControllerWrapper.PreprocessError, PreprocessError>(new Dictionary<CControllerWrapper.PreprocessError, PreprocessError>
            {
                { CControllerWrapper.PreprocessError.NONE, PreprocessError.NONE },
                { CControllerWrapper.PreprocessError.UNKNOWN, PreprocessError.UNKNOWN },
                { CControllerWrapper.PreprocessError.FILE_OPEN, PreprocessError.FILE_OPEN },
                { CControllerWrapper.PreprocessError.OUTPUT_FILE, PreprocessError.OUTPUT_FILE },
                { CControllerWrapper.PreprocessError.CONNECTION, PreprocessError.CONNECTION }
            });

        /// <summary>
        /// Maps wrapper sequence identifiers to maintenance identifiers, ten entries.
        /// `GetCurrentSequence` uses it together with the sequence-state table below.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.SeqID, MaintenanceId> _dicSeqID =
            new ReadOnlyDictionary<CControllerWrapper.SeqID, MaintenanceId>(new Dictionary<CControllerWrapper.SeqID, MaintenanceId>
            {
                { CControllerWrapper.SeqID.NONE, MaintenanceId.NONE },
                { CControllerWrapper.SeqID.AUTOMATIC_CORRECTION, MaintenanceId.AUTOMATIC_CORRECTION },
                { CControllerWrapper.SeqID.SPINDLE_RUN_IN, MaintenanceId.SPINDLE_RUN_IN },
                { CControllerWrapper.SeqID.MOVE_TO_SPINDLE_REPLACEMENT_POSITION, MaintenanceId.MOVE_TO_SPINDLE_REPLACEMENT_POSITION },
                { CControllerWrapper.SeqID.TOOL_CHANGE_TEST, MaintenanceId.TOOL_CHANGE_TEST },
                { CControllerWrapper.SeqID.OPEN_COLLET, MaintenanceId.OPEN_COLLET },
                { CControllerWrapper.SeqID.CLOSE_COLLET, MaintenanceId.CLOSE_COLLET },
                { CControllerWrapper.SeqID.MOVE_TO_CLEANING_POSITION, MaintenanceId.MOVE_TO_CLEANING_POSITION },
                { CControllerWrapper.SeqID.EMERGENCY_TOOL_RELEASE, MaintenanceId.EMERGENCY_TOOL_RELEASE },
                { CControllerWrapper.SeqID.MOVE_TO_VIEW, MaintenanceId.MOVE_TO_VIEW },
            });

        /// <summary>
        /// Maps sequence progress states. A wrapper state absent here becomes the zero-valued
        /// MaintenanceState member.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.SeqState, MaintenanceState> _dicSeqState =
            new ReadOnlyDictionary<CControllerWrapper.SeqState, MaintenanceState>(new Dictionary<CControllerWrapper.SeqState, MaintenanceState>
            {
                { CControllerWrapper.SeqState.NOT_STARTED, MaintenanceState.NOT_STARTED },
                { CControllerWrapper.SeqState.RUNNING, MaintenanceState.RUNNING },
                { CControllerWrapper.SeqState.CANCELING, MaintenanceState.CANCELING },
                { CControllerWrapper.SeqState.ABORTING, MaintenanceState.ABORTING },
                { CControllerWrapper.SeqState.COMPLETED, MaintenanceState.COMPLETED }
            });

        /// <summary>
        /// Unlike the other tables, this one runs from model values to wrapper values. Its key set
        /// also decides which cleaning positions count as supported, so adding an entry both
        /// enables the position in `IsSupportedCleaningPosition` and makes it translatable in
        /// `BeginMoveToCleaningPosition`.
        /// </summary>
        readonly ReadOnlyDictionary<CleaningPosID, CControllerWrapper.CleaningPos> _dicCleaningPosID =
            new ReadOnlyDictionary<CleaningPosID, CControllerWrapper.CleaningPos>(new Dictionary<CleaningPosID, CControllerWrapper.CleaningPos>
            {
                { CleaningPosID.ROTATY_FRONT, CControllerWrapper.CleaningPos.ROTATY_FRONT },
                { CleaningPosID.ROTATY_REAR, CControllerWrapper.CleaningPos.ROTATY_REAR },
                { CleaningPosID.ROTATY_REVERSE, CControllerWrapper.CleaningPos.ROTATY_REVERSE },
                { CleaningPosID.SPINDLE, CControllerWrapper.CleaningPos.SPINDLE }
            });

        /// <summary>
        /// Maps the steps of the emergency tool release sequence for `GetEmergencyToolReleaseStep`.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep> _dicEmerToolReleaseStep =
            new ReadOnlyDictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep>(new Dictionary<CControllerWrapper.EmergencyToolReleaseStep, EmergencyToolReleaseStep>
            {
                { CControllerWrapper.EmergencyToolReleaseStep.NOT_EXECUTING, EmergencyToolReleaseStep.NOT_EXECUTING },
                { CControllerWrapper.EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE, EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE },
                { CControllerWrapper.EmergencyToolReleaseStep.MOVING, EmergencyToolReleaseStep.MOVING },
                { CControllerWrapper.EmergencyToolReleaseStep.WAIT_FOR_COVER_OPEN, EmergencyToolReleaseStep.WAIT_FOR_COVER_OPEN }
            });

        /// <summary>
        /// Used only when reading the decimal-point setting back. Writing uses the switch in
        /// `SetNCCodeDecimalPointSetting`, so a new NCCalcType member must be added to both places.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.NCCalcType, NCCalcType> _dicNCCalcType =
            new ReadOnlyDictionary<CControllerWrapper.NCCalcType, NCCalcType>(new Dictionary<CControllerWrapper.NCCalcType, NCCalcType>
            {
                { CControllerWrapper.NCCalcType.NONE, VPDWX.Models.NCCalcType.NONE },
                { CControllerWrapper.NCCalcType.ALL, VPDWX.Models.NCCalcType.ALL },
                { CControllerWrapper.NCCalcType.F, VPDWX.Models.NCCalcType.F },
                { CControllerWrapper.NCCalcType.IJKRXYZA, VPDWX.Models.NCCalcType.IJKRXYZA }
            });

        /// <summary>
        /// Shared by every GetLast...Result method through `ConvertSequenceResult`, so one entry
        /// here changes the result mapping for all maintenance sequences at once.
        /// </summary>
        readonly ReadOnlyDictionary<CControllerWrapper.SeqResult, MaintenanceResult> _dicSeqResult =
            new ReadOnlyDictionary<CControllerWrapper.SeqResult, MaintenanceResult>(new Dictionary<CControllerWrapper.SeqResult, MaintenanceResult>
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
                { CControllerWrapper.SeqResult.CORRECTION_JIG_NOT_FOUND, MaintenanceResult.CORRECTION_JIG_NOT_FOUND },
                { CControllerWrapper.SeqResult.INVALID_VALUE, MaintenanceResult.INVALID_VALUE },
                { CControllerWrapper.SeqResult.DETECTION_PIN_UNDETECTED, MaintenanceResult.DETECTION_PIN_UNDETECTED },
                { CControllerWrapper.SeqResult.DETECTION_PIN_ERROR, MaintenanceResult.DETECTION_PIN_ERROR },
                { CControllerWrapper.SeqResult.SCAN_HIT_FIRST, MaintenanceResult.SCAN_HIT_FIRST },
                { CControllerWrapper.SeqResult.SCAN_RELEASE_FAILURE, MaintenanceResult.SCAN_RELEASE_FAILURE },
                { CControllerWrapper.SeqResult.SCAN_HIT_FAILURE, MaintenanceResult.SCAN_HIT_FAILURE },
                { CControllerWrapper.SeqResult.BUTTON_PRESSED, MaintenanceResult.BUTTON_PRESSED },
                { CControllerWrapper.SeqResult.USB_COMM_FAILURE, MaintenanceResult.USB_COMM_FAILURE },
                { CControllerWrapper.SeqResult.UNKNOWN_CLAMP, MaintenanceResult.UNKNOWN_CLAMP },
                { CControllerWrapper.SeqResult.FIRMWARE_VERSION_MISMATCH, MaintenanceResult.FIRMWARE_VERSION_MISMATCH },
                { CControllerWrapper.SeqResult.HOLDING_TOOL, MaintenanceResult.HOLDING_TOOL }
            });



        //////////////////////////////////////////////////////////////////
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="controller">コントローラへの参照</param>
        public DWX52DController(CYNEVIA.DWX52D.CControllerWrapper controller)
        {
            // The reference is stored as given: nothing is checked and no connection is made here.
            _controller = controller;
        }


        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// コントローラに接続する
        /// </summary>
        /// <remarks>
        /// サブクラスでオーバーライド必須
        /// </remarks>
        /// <returns>trueの場合、完了</returns>
        public override bool Connect()
        {
            // Returns failure without calling the wrapper. Callers relying on this override see
            // every connect attempt as not completed.
            return false;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// コントローラの接続を切断する
        /// </summary>
        /// <remarks>
        /// サブクラスでオーバーライド必須（切断処理のないサブクラスは存在しない）
        /// </remarks>
        /// <returns>trueの場合、完了</returns>
        public override bool Disconnect()
        {
            // Like `Connect`, this reports failure and leaves the wrapper untouched.
            return false;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// コントローラの接続状態を取得する
        /// </summary>
        /// <param name="state">コントローラの接続状態</param>
        /// <returns>trueの場合state引数の値が有効</returns>
        public override bool GetConnectingState(out ConnectingState state)
        {
            // NONE with a false return tells callers the state is not valid. This method never
            // reports a real connection state.
            state = ConnectingState.NONE;
            return false;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 接続先ホスト情報を取得する
        /// </summary>
        /// <param name="name">接続先ホスト名(ないとき0文字列)</param>
        /// <param name="bSelf">trueの場合自分自身に接続（ローカルモード）</param>
        /// <param name="port">接続先ポートの種類（bSelfがfalseの場合の値は不定値）</param>
        /// <remarks>
        /// サブクラスでオーバーライド必須（接続しないモードは存在しない）
        /// </remarks>
        /// <returns>trueの場合にホスト情報が取得できる</returns>
        public override bool GetConnectingHost(out string name, out bool bSelf, out ConnectionPort port)
        {
            // All outputs are set to neutral values so callers get a non-null empty name, false
            // and NONE alongside the failure return.
            name = string.Empty;
            bSelf = false;
            port = ConnectionPort.NONE;
            return false;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 機内LANのIPアドレス、サブネットマスク、ゲートウェイ設定を変更する（DWXの場合は不要なメソッドだがQueryで残っています）
        /// </summary>
        /// <param name="ipaddress">IPv4アドレス</param>
        /// <param name="subnetmask">サブネットマスク</param>
        /// <param name="gateway">ゲートウェイ</param>
        /// <returns>trueの場合、完了 Noop</returns>
        public override bool SetNetworkSettings(byte[] ipaddress, byte[] subnetmask, byte[] gateway)
        {
            // The three arrays are ignored and the wrapper is not called; the result is always
            // failure.
            return false;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 機内LANのIPアドレス、サブネットマスク、ゲートウェイ設定を取得する（DWXの場合は不要なメソッドだがQueryで残っています）
        /// </summary>
        /// <param name="ipaddress">IPv4アドレス番号</param>
        /// <param name="subnetmask">サブネットマスク</param>
        /// <param name="gateway">ゲートウェイ</param>
        /// <returns>trueの場合、完了 Noop</returns>
        public override bool GetNetworkSettings(out byte[] ipaddress, out byte[] subnetmask, out byte[] gateway)
        {
            // Each output is a fresh four-byte zero-filled array rather than null, so callers that
            // index bytes 0 to 3 do not throw, even though false means the contents are not valid.
            ipaddress = new byte[4];
            subnetmask = new byte[4];
            gateway = new byte[4];
            return false;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 機内LANのMACアドレスを基盤から取得する
        /// </summary>
        /// <param name="macaddress">MACアドレス（基盤から取得し、EEPROMにセットしている値ではない）</param>
        /// <returns>trueの場合、完了 Noop</returns>
        public override bool GetMacAddress(out byte[] macaddress)
        {
            // A fresh six-byte zero array, so callers indexing a six-byte MAC layout do not throw.
            // The false return means it carries no address.
            macaddress = new byte[6];
            return false;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// コントローラ情報更新番号取得
        /// </summary>
        /// <param name="count">0～255の値を返し、255の次は0を返す。コントローラ側で情報が変わると値がカウントアップする。</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetUpdateCount(out uint count)
        {
            // Seeded with 0, then filled by the wrapper. Because the count wraps from 255 back to
            // 0, detect changes by comparing for inequality with the last seen value, not by
            // ordering; 255 followed by 0 is a change.
            count = 0;
            return _controller.GetUpdateCount(ref count);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 簡易ステイタスを取得する
        /// </summary>
        /// <param name="status">ステータス</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSimpleStatus(out SimpleStatus status)
        {
            // OFFLINE is both the seed passed to the wrapper and the value reported on failure. A
            // failed read therefore looks like an offline machine to callers that ignore the
            // return value.
            CControllerWrapper.SimpleStatus tmp = CControllerWrapper.SimpleStatus.OFFLINE;
            if (_controller.GetSimpleStatus(ref tmp) == false)
            {
                status = SimpleStatus.OFFLINE;
                return false;
            }

            // Translates the wrapper value through the simple-status table. A value missing from
            // the table becomes the zero-valued SimpleStatus member.
            status = _dicSimpleStatus.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }
        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 詳細ステイタスを取得する
        /// </summary>
        /// <param name="status">ステートを返す</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetOperationStatus(out OperationStatus status)
        {
            // Same pattern as `GetSimpleStatus`: OFFLINE seeds the call and is reported if the
            // wrapper call fails.
            CControllerWrapper.OperationStatus tmp = CControllerWrapper.OperationStatus.OFFLINE;
            if (_controller.GetOperationStatus(ref tmp) == false)
            {
                status = OperationStatus.OFFLINE;
                return false;
            }

            // Lookup through the nine-entry operation-status table.
            status = _dicOperationStatus.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 読み込まれているストッカー番号を取得
        /// </summary>
        /// <param name="number">ストッカー番号</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetCurrentStockerNumber(out uint number)
        {
            // Forwards to the wrapper's GetCurrentToolNumber, so the stocker number reported here
            // is whatever that call returns. It is 0 if the wrapper does not write it.
            number = 0;
            return _controller.GetCurrentToolNumber(ref number);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 現在のスピンドル回転数取得
        /// </summary>
        /// <param name="rpm">回転数</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetActualSpindleSpeed(out uint rpm)
        {
            // The speed is seeded with 0, so a failed call that writes nothing reads as a stopped
            // spindle; check the return value.
            rpm = 0;
            return _controller.GetActualSpindleSpeed(ref rpm);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 最新エラー情報を取得
        /// </summary>
        /// <param name="id">エラーID</param>
        /// <param name="param">エラー時のパラメータ</param>
        /// <param name="type">エラー種別</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetError(out ushort id, out ushort param, out ErrorType type)
        {
            // The severity starts as NONE and id and param start at 0. These are passed by ref, so
            // after a failed call id and param hold whatever the wrapper left, while the severity
            // is forced back to NONE.
            CControllerWrapper.ErrorType tmp = CControllerWrapper.ErrorType.NONE;
            id = 0;
            param = 0x00;
            if (_controller.GetError(ref id, ref param, ref tmp) == false)
            {
                type = ErrorType.NONE;
                return false;
            }

            // Reached only on success; the wrapper severity is mapped through the error-type
            // table.
            type = _dicErrorType.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// カスタムNCファイルを出力する
        /// </summary>
        /// <param name="filePath">出力するカスタムNCファイルのパス</param>
        /// <returns>trueの場合、完了</returns>
        public override bool OutputFile(string filePath)
        {
            // The path goes straight to the wrapper, with no check for null, empty or nonexistent
            // files here.
            return _controller.OutputFile(filePath);

        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ファイル変換出力結果取得
        /// </summary>
        /// <param name="errorType">OutputFile()に失敗した場合その失敗原因を返す</param>
        /// <param name="outputFileIndex">OutputFile()呼び出し後最大20回の呼び出しを行いファイル出力を行ったがその一番最初の
        /// 処理エラー回目のファイル出力を特定する番号を返す</param>
        /// <param name="errorParam">errortype：Nc_KosakuErrorが指定されたときの詳細エラー情報</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetOutputFileError(out OutputFileErrorType errorType, out uint outputFileIndex, out uint errorParam)
        {
            // Never queries the controller: it always returns false with NONE, index 0 and
            // parameter 0. Callers must not read these outputs as "no error".
            errorType = OutputFileErrorType.NONE;
            outputFileIndex = 0;
            errorParam = 0;
            return false;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 加工ジョブのキャンセル
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool CancelJob()
        {
            // Forwarded as is. The result reflects only what the wrapper reports for the cancel
            // request.
            return _controller.CancelJob();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 加工の一時停止
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool PauseJob()
        {
            // Forwarded to the wrapper. `ResumeJob` is the counterpart that continues a job paused
            // here.
            return _controller.PauseJob();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 加工の再開
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool ResumeJob()
        {
            // Resumes through the wrapper. Resuming from a pause-state recovery goes through
            // `RecoverPauseJob` instead, which this class does not forward.
            return _controller.ResumeJob();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// DWX-52D-iの場合のみ対応
        /// Pause状態の加工から再開
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool RecoverPauseJob()
        {
            // Always reports failure without contacting the controller, so pause recovery is never
            // carried out through this class.
            return false;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 加工切削スキップ
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool SkipJob()
        {
            // Requests the cutting skip. `GetSkipJobState` reads back whether a skip request is
            // currently in effect.
            return _controller.SkipJob();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 加工切削スキップ状態取得
        /// </summary>
        /// <param name="isSkipping">true:加工切削スキップ指定有効状態/false:加工切削スキップ指定無効状態</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSkipJobState(out bool isSkipping)
        {
            // Seeded false, so a failed read that writes nothing reads as "no skip requested".
            isSkipping = false;
            return _controller.GetSkipJobState(ref isSkipping);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// キュー内ジョブ情報を取得する
        /// </summary>
        /// <param name="index">0から指定（指定値よりもキューにあるジョブ数が少ない場合は取得失敗を返す）</param>
        /// <param name="jobInfo">ジョブ情報</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetProcessingJobInfo(uint index, out JobInfo jobInfo)
        {
            // The wrapper returns the job fields through separate ref variables. These locals are
            // copied into the JobInfo only when the call succeeds.
            string name = string.Empty;
            uint id = 0;
            CControllerWrapper.JobState tmpState = CControllerWrapper.JobState.INITIAL;
            uint estimatedSec = 0;
            uint remainigSec = 0;
            // Created before the wrapper call so the out value is never null. On failure callers
            // get a JobInfo with default property values.
            jobInfo = new JobInfo();

            // index counts from 0; asking beyond the number of queued jobs makes the call fail.
            if (_controller.GetProcessingJobInfo(index, ref id, ref tmpState, ref name, ref estimatedSec, ref remainigSec) == false)
                return false;

            // Copied field by field after success. The state is translated through the job-state
            // table while id, name and the two time values pass through unchanged.
            jobInfo.JobID = id;
            jobInfo.JobState = _dicJobState.FirstOrDefault(x => x.Key == tmpState).Value;
            jobInfo.JobName = name;
            jobInfo.RemainingSec = remainigSec;
            jobInfo.EstimatedSec = estimatedSec;

            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// キュー内ジョブ数を取得する
        /// </summary>
        /// <param name="count">キュー内のジョブ数</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetProcessingJobCount(out uint count)
        {
            // The count of queued jobs. Valid `GetProcessingJobInfo` indexes run from 0 to count −
            // 1; with 3 jobs, index 3 fails.
            count = 0;
            return _controller.GetProcessingJobCount(ref count);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 現在選択されているジョブのキュー内インデックスを取得する
        /// </summary>
        /// <param name="index">キュー内インデックス（0から取得される。実行中のジョブがなければ-1）</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetCurrentJobIndex(out int index)
        {
            // Counts from 0 when a job is in progress; -1 is reported when none is.
            index = 0;
            // The seed 0 is also a valid job index, so a failed call that writes nothing would
            // look like "first job selected". Check the return value before using index.
            return _controller.GetCurrentJobIndex(ref index);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// キュー内のジョブを削除する
        /// </summary>
        /// <param name="index">削除対象のキュー内インデックス(0から) Nc, Convert, Rot, JobDataCore, DustAmountCore</param>
        /// <returns></returns>
        public override bool DeleteProcessingJob(uint index)
        {
            // index counts from 0 and is passed unchanged.
            return _controller.DeleteProcessingJob(index);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// キュー内の加工ジョブ順番を変更する
        /// </summary>
        /// <param name="srcIndex">移動元のキュー内インデックス(0から)</param>
        /// <param name="dstIndex">移動先のキュー内インデックス(0から)</param>
        /// <returns>trueの場合、完了</returns>
        public override bool ChangeJobOrder(uint srcIndex, uint dstIndex)
        {
            // Both indexes count from 0.
            return _controller.ChangeJobOrder(srcIndex, dstIndex);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 現在実行中のジョブの経過時間を取得する
        /// </summary>
        /// <param name="sec">経過時間(秒)</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetJobElapsedTime(out uint sec)
        {
            // Elapsed seconds of the running job, seeded 0 so a failed call reads as zero elapsed
            // time.
            sec = 0;
            return _controller.GetJobElapsedTime(ref sec);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// キュー内の全ての未加工のジョブの残り予測時間を取得する
        /// </summary>
        /// <param name="sec">残り予測時間(秒)</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetTotalJobRemainingTime(out uint sec)
        {
            // Remaining seconds across all unprocessed queued jobs. The seed 0 makes a failed read
            // look like an empty queue, so check the return value.
            sec = 0;
            return _controller.GetTotalJobRemainingTime(ref sec);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// キュー内の全ての未加工のジョブの予測加工時間を取得する
        /// </summary>
        /// <param name="sec">予測加工時間(秒)</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetTotalJobEstimatedTime(out uint sec)
        {
            // Estimated seconds across all unprocessed queued jobs. Together with
            // `GetTotalJobRemainingTime`, progress can be shown as estimated minus remaining.
            sec = 0;
            return _controller.GetTotalJobEstimatedTime(ref sec);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 予測状態を取得する。ファイル内容によって READY となるかは未定。
        /// </summary>
        /// <param name="isCompleted">予測完了状態ならtrue</param>
        /// <returns>trueの場合、完了（ファイルが開けないときはfalse）</returns>
        public override bool GetIsPreprocessCompleted(out bool isCompleted)
        {
            // Relies on the private `GetJobPreprocessStatus` for the wrapper call and table
            // translation, so failure there is passed up unchanged.
            PreprocessStatus preprocessStatus;
            if (false == GetJobPreprocessStatus(out preprocessStatus))
            {
                isCompleted = false;
                return false;
            }

            // Any status other than BUSY counts as completed, so both IDLE and ERROR give true.
            // For example, ERROR yields isCompleted = true, and callers must call
            // `GetJobPreprocessError` to tell success from failure.
            isCompleted = preprocessStatus != PreprocessStatus.BUSY;
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ジョブ前計算状態を取得する
        /// </summary>
        /// <param name="status">ジョブ前計算状態</param>
        /// <returns>trueの場合、完了</returns>
        private bool GetJobPreprocessStatus(out PreprocessStatus status)
        {
            // Seeded and reported on failure as IDLE. A failed read must not be taken as "idle",
            // which is why `GetIsPreprocessCompleted` checks the return value first.
            CControllerWrapper.PreprocessStatus preprocessStatus = CControllerWrapper.PreprocessStatus.IDLE;
            if (false == _controller.GetJobPreprocessStatus(ref preprocessStatus))
            {
                status = PreprocessStatus.IDLE;
                return false;
            }

            // Translates through the preprocess-status table; unmapped values become the
            // zero-valued PreprocessStatus member.
            status = _dicPreprocessStatus.FirstOrDefault(keyValuePair => keyValuePair.Key == preprocessStatus).Value;
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 加工前計算エラー情報を取得する
        /// </summary>
        /// <param name="ID">エラーID</param>
        /// <param name="param">エラー時のパラメータ</param>
        /// <param name="filePath">エラーとなったファイルのパス</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetJobPreprocessError(out PreprocessError ID, out uint param, out string filePath)
        {
            // Starts the error identifier at NONE, param at 0 and the path as empty. param and
            // filePath are passed by ref, so on failure they hold whatever the wrapper left.
            CControllerWrapper.PreprocessError tmp = CControllerWrapper.PreprocessError.NONE;
            param = 0x00;
            filePath = string.Empty;

            if (_controller.GetJobPreprocessError(ref tmp, ref param, ref filePath) == false)
            {
                ID = PreprocessError.NONE;
                return false;
            }

            // The identifier is translated only on success. param and filePath come back from the
            // wrapper unchanged.
            ID = _dicPreprocessError.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 直前に受け付けたメンテナンスシーケンスを取得する
        /// </summary>
        /// <param name="ID">シーケンスID</param>
        /// <param name="state">シーケンス進行状況</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetCurrentSequence(out MaintenanceId ID, out MaintenanceState state)
        {
            // Both outputs come from one wrapper call. Their seeds, NONE and NOT_STARTED, are also
            // what a failed call reports.
            CControllerWrapper.SeqID tmpID = CControllerWrapper.SeqID.NONE;
            CControllerWrapper.SeqState tmpState = CControllerWrapper.SeqState.NOT_STARTED;
            if (_controller.GetCurrentSequence(ref tmpID, ref tmpState) == false)
            {
                ID = MaintenanceId.NONE;
                state = MaintenanceState.NOT_STARTED;
                return false;
            }

            // Identifier and state are translated through separate tables, so an unmapped value in
            // one does not affect the other.
            ID = _dicSeqID.FirstOrDefault(x => x.Key == tmpID).Value;
            state = _dicSeqState.FirstOrDefault(x => x.Key == tmpState).Value;
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// GetSeqState取得メンテナンスシーケンスをキャンセルする
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool CancelCurrentSequence()
        {
            // Cancels whatever sequence the wrapper considers current, the same one
            // `GetCurrentSequence` reports. It takes no identifier, so there is no check that an
            // expected sequence is running.
            return _controller.CancelCurrentSequence();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// GetSeqState取得メンテナンスシーケンスをアボートする
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool AbortCurrentSequence()
        {
            // Acts on the same current sequence as `CancelCurrentSequence`. The sequence-state
            // table keeps CANCELING and ABORTING as separate states for the two requests.
            return _controller.AbortCurrentSequence();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 外部アップデータから補正を行う必要があるかどうかを取得する
        /// </summary>
        /// <param name="required">補正が必要であれば true を返す</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetAutomaticCorrectionRequirement(out bool required)
        {
            // Seeded false, so a failed read that writes nothing reads as "no correction
            // required".
            required = false;
            return _controller.GetAutomaticCorrectionRequirement(ref required);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 自動補正メンテナンスシーケンスを開始要求する
        /// </summary>
        /// <param name="clearOffsetList">補正初め前に補正テーブルをクリアするかどうか</param>
        /// <returns>trueの場合、完了</returns>
        public override bool BeginAutomaticCorrection(AutomaticCorrectionOption clearOffsetList)
        {
            // The model flags are translated one by one into wrapper flags, starting from NONE.
            // Any model flag other than the two checked below is dropped.
            CControllerWrapper.AutomaticCorrectionOption tmpOption = CControllerWrapper.AutomaticCorrectionOption.NONE;

            // For example, CLEAR_FIRST | DETAIL_PROCESS_LOG produces both wrapper flags, while
            // NONE passes through as wrapper NONE.
            if (clearOffsetList.HasFlag(VPDWX.Models.AutomaticCorrectionOption.CLEAR_FIRST))
            {
                tmpOption = tmpOption | CControllerWrapper.AutomaticCorrectionOption.CLEAR_FIRST;
            }

            if (clearOffsetList.HasFlag(VPDWX.Models.AutomaticCorrectionOption.DETAIL_PROCESS_LOG))
            {
                tmpOption = tmpOption | CControllerWrapper.AutomaticCorrectionOption.DETAIL_PROCESS_LOG;
            }

            // Starts the automatic correction sequence with the translated flags. Progress is then
            // read with `GetAutomaticCorrectionRemainingTime` and the outcome with
            // `GetLastAutomaticCorrectionResult`.
            return _controller.BeginAutomaticCorrection(tmpOption);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 自動補正開始からの所要時間(秒)を取得する
        /// </summary>
        /// <param name="sec">秒</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetAutomaticCorrectionRequireTime(out uint sec)
        {
            // A constant of 19 * 60 = 1140 seconds. The controller is not asked, so this always
            // succeeds whatever the machine state.
            sec = 19 * 60;
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 自動補正実行状態での残り時間を取得する
        /// </summary>
        /// <param name="sec">残り時間（秒）</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetAutomaticCorrectionRemainingTime(out uint sec)
        {
            // Seeded 0, so a failed read looks like "finished"; check the return value.
            sec = 0;
            return _controller.GetAutomaticCorrectionRemainingTime(ref sec);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 自動補正の最終結果を取得する
        /// </summary>
        /// <param name="result">結果</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetLastAutomaticCorrectionResult(out MaintenanceResult result)
        {
            // NOT_COMPLETED seeds the call and is reported on failure. The same pattern repeats
            // for every GetLast...Result method below.
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (_controller.GetLastAutomaticCorrectionResult(ref tmp) == false)
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            // Converted through the shared sequence-result table via `ConvertSequenceResult`.
            result = ConvertSequenceResult( tmp);
            return true;
        }
        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// スピンドル馴らし運転シーケンスのの種類が有効であるかどうかを調べる
        /// </summary>
        /// <param name="type">指定の種類</param>
        /// <returns>trueの場合、有効</returns>
        public override bool IsEnableSpindleRunInType(SpindleRunInType type)
        {
            // NORMAL is the only run-in type this model accepts; BeginSpindleRunIn,
            // GetSpindleRunInRequireTime and GetSpindleRunInRequirement apply the same check, so
            // change them together.
            if (type != SpindleRunInType.NORMAL) return false;
            // Only NORMAL reaches this line.
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// スピンドル馴らし運転メンテナンスシーケンスを開始要求する
        /// </summary>
        /// <param name="type">馴らし運転の種類</param>
        /// <returns>trueの場合、完了</returns>
        public override bool BeginSpindleRunIn(SpindleRunInType type)
        {
            // The library call takes no type, so the type is checked here and anything but NORMAL is
            // refused without contacting the controller.
            if (type != SpindleRunInType.NORMAL) return false;
            return _controller.BeginSpindleRunIn();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// スピンドル馴らし運転メンテナンスシーケンスの進行状態を取得する
        /// </summary>
        /// <param name="step">実行番号（スタート時は 0)</param>
        /// <param name="maxstep">すべての実行が完了したときの実行番号</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSpindleRunInStep(out uint step, out uint maxstep)
        {
            // Both seeded 0. On success, progress can be shown as step out of maxstep; a pair like
            // 0 of 0 after a failed call has no meaning.
            step = 0;
            maxstep = 0;
            return _controller.GetSpindleRunInStep(ref step, ref maxstep);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// スピンドル馴らし運転開始からの所要時間(秒)を取得する
        /// </summary>
        /// <param name="type">馴らし運転の種類</param>
        /// <param name="sec">秒</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSpindleRunInRequireTime(SpindleRunInType type, out uint sec)
        {
            // Types other than NORMAL fail here with zero seconds and no controller call.
            if (type != SpindleRunInType.NORMAL)
            {
                sec = 0;
                return false;
            }

            // Fixed duration for the NORMAL run-in: 1 * 60 * 60 = 3600 seconds. Other types already
            // returned false with zero seconds.
            sec = 1 * 60 * 60;
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// スピンドル馴らし運転実行状態での残り時間を取得する
        /// </summary>
        /// <param name="sec">残り時間（秒）</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSpindleRunInRemainingTime(out uint sec)
        {
            // Seeded 0, so a failed read looks like "finished"; check the return value.
            sec = 0;
            return _controller.GetSpindleRunInRemainingTime(ref sec);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// スピンドル馴らし運転メンテナンスシーケンスの最終結果を取得する
        /// </summary>
        /// <param name="result">結果</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetLastSpindleRunInResult(out MaintenanceResult result)
        {
            // Reports NOT_COMPLETED on failure, matching the other sequence-result readers.
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (_controller.GetLastSpindleRunInResult(ref tmp) == false)
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// スピンドル馴らし運転を実行する必要があるかどうかを取得する
        /// </summary>
        /// <param name="type">馴らし運転の種別</param>
        /// <param name="bRequired">スピンドル馴らし運転を実行する必要があるときtrue。それ以外の場合はfalse</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSpindleRunInRequirement(SpindleRunInType type, out bool bRequired)
        {
            // Set before the type check so every return path has a defined value.
            bRequired = false;
            // bRequired is already false when a non-NORMAL type is rejected, so callers see "not
            // required" together with a failed call.
            if (type != SpindleRunInType.NORMAL) return false;
            return _controller.GetSpindleRunInRequirement(ref bRequired);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// スピンドル交換位置移動のメンテナンスシーケンスを開始要求する
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool BeginMoveToSpindleReplacementPosition()
        {
            // Starts the move-to-replacement-position sequence. Its outcome is read through
            // `GetLastMoveToSpindleReplacementPositionResult`.
            return _controller.BeginMoveToSpindleReplacementPosition();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// スピンドル交換位置移動メンテナンスシーケンスの最終結果を取得する
        /// </summary>
        /// <param name="result">結果</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetLastMoveToSpindleReplacementPositionResult(out MaintenanceResult result)
        {
            // Same failure and translation pattern as the other sequence-result readers.
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (_controller.GetLastMoveToSpindleReplacementPositionResult(ref tmp) == false)
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 工具交換テストのメンテナンスシーケンスを開始要求する
        /// </summary>
        /// <param name="stockerList">テスト対象のストッカー番号を指定（ビットフィールド)
        /// DWX52Dの場合1～8で指定
        /// DWX52Diの場合1～16で指定
        /// </param>
        /// <returns>trueの場合、完了</returns>
        public override bool BeginToolChangeTest(uint stockerList)
        {
            // The stocker bit field is passed through without range checks, so the valid bits per
            // model must be enforced by the caller or by the wrapper.
            return _controller.BeginToolChangeTest(stockerList);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 工具交換テストメンテナンスシーケンスの最終結果を取得する
        /// </summary>
        /// <param name="result">結果</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetLastToolChangeTestResult(out MaintenanceResult result)
        {
            // Reads the tool change test outcome through the shared result table; NOT_COMPLETED on
            // failure.
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (_controller.GetLastToolChangeTestResult(ref tmp) == false)
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// コレット・ロック機構動作確認メンテナンスシーケンスを開始要求する　(開く)
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool BeginOpenCollet()
        {
            // Opening and closing the collet are separate sequences, each with its own result
            // reader.
            return _controller.BeginOpenCollet();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// コレット・ロック機構動作確認メンテナンスシーケンスの最終結果を取得する
        /// </summary>
        /// <param name="result">結果</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetLastOpenColletResult(out MaintenanceResult result)
        {
            // Result of the open-collet sequence; NOT_COMPLETED on failure.
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (_controller.GetLastOpenColletResult(ref tmp) == false)
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// コレット・ロック機構動作確認メンテナンスシーケンスを開始要求する　(閉じる)
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool BeginCloseCollet()
        {
            // Close-collet counterpart of `BeginOpenCollet`.
            return _controller.BeginCloseCollet();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// コレット・ロック機構動作確認メンテナンスシーケンスの最終結果を取得する
        /// </summary>
        /// <param name="result">結果</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetLastCloseColletResult(out MaintenanceResult result)
        {
            // Result of the close-collet sequence; NOT_COMPLETED on failure.
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (_controller.GetLastCloseColletResult(ref tmp) == false)
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 清掃位置がサポートされているかどうかを調べる
        /// </summary>
        /// <param name="posID">清掃位置のID</param>
        /// <returns>trueの場合、サポートされている</returns>
        public override bool IsSupportedCleaningPosition(CleaningPosID posID)
        {
            // A position counts as supported exactly when it is a key in the cleaning-position
            // table, currently four positions. No controller call is made.
            return _dicCleaningPosID.ContainsKey(posID);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ロータリー清掃移動のメンテナンスシーケンスを開始要求する
        /// </summary>
        /// <param name="posID">清掃位置のID</param>
        /// <returns>trueの場合、完了</returns>
        public override bool BeginMoveToCleaningPosition(CleaningPosID posID)
        {
            // An unsupported posID is not rejected here: FirstOrDefault yields the zero-valued
            // wrapper CleaningPos, and that value is sent to the controller. Callers should check
            // `IsSupportedCleaningPosition` first.
            return _controller.BeginMoveToCleaningPosition(
                _dicCleaningPosID.FirstOrDefault(x => x.Key == posID).Value);

        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ロータリー清掃移動メンテナンスシーケンスの最終結果を取得する
        /// </summary>
        /// <param name="result">結果</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetLastMoveToCleaningPositionResult(out MaintenanceResult result)
        {
            // Result of the cleaning-position move; NOT_COMPLETED on failure.
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (_controller.GetLastMoveToCleaningPositionResult(ref tmp) == false)
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 緊急工具開放のメンテナンスシーケンスを開始要求する
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool BeginEmergencyToolRelease()
        {
            // Starts the emergency tool release. Its progress is read as a step through
            // `GetEmergencyToolReleaseStep`, not as a remaining time.
            return _controller.BeginEmergencyToolRelease();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 緊急工具開放のメンテナンスシーケンスの現在の動作ステップを取得する
        /// </summary>
        /// <param name="step">動作ステップ</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetEmergencyToolReleaseStep(out EmergencyToolReleaseStep step)
        {
            // NOT_EXECUTING seeds the call and is reported on failure, so a failed read looks like
            // "no release in progress".
            CControllerWrapper.EmergencyToolReleaseStep tmp = CControllerWrapper.EmergencyToolReleaseStep.NOT_EXECUTING;
            if (_controller.GetEmergencyToolReleaseStep(ref tmp) == false)
            {
                step = EmergencyToolReleaseStep.NOT_EXECUTING;
                return false;
            }

            // Translates the wrapper step through the four-entry emergency-release table.
            step = _dicEmerToolReleaseStep.FirstOrDefault(x => x.Key == tmp).Value;
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 緊急工具開放メンテナンスシーケンスの最終結果を取得する
        /// </summary>
        /// <param name="result">結果</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetLastEmergencyToolReleaseResult(out MaintenanceResult result)
        {
            // Result of the emergency tool release; NOT_COMPLETED on failure.
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (_controller.GetLastEmergencyToolReleaseResult(ref tmp) == false)
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 工具交換ビュー位置のメンテナンスシーケンスを開始要求する
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool BeginMoveToView()
        {
            // Starts the move to the tool-change view position. Its outcome is read through
            // `GetLastMoveToViewResult`.
            return _controller.BeginMoveToView();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 工具交換ビュー位置メンテナンスシーケンスの最終結果を取得する
        /// </summary>
        /// <param name="result">結果</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetLastMoveToViewResult(out MaintenanceResult result)
        {
            // Result of the move-to-view sequence; NOT_COMPLETED on failure.
            CControllerWrapper.SeqResult tmp = CControllerWrapper.SeqResult.NOT_COMPLETED;
            if (_controller.GetLastMoveToViewResult(ref tmp) == false)
            {
                result = MaintenanceResult.NOT_COMPLETED;
                return false;
            }

            result = ConvertSequenceResult(tmp);
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 集塵機の起動をＯＮ／ＯＦＦする
        /// </summary>
        /// <param name="bOn">trueで起動する</param>
        /// <returns>trueの場合、完了</returns>
        public override bool TurnOnDustCollector(bool bOn)
        {
            // One call handles both directions: true starts the collector and false stops it.
            return _controller.TurnOnDustCollector(bOn);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 集塵機の現在の起動状態を取得する
        /// </summary>
        /// <param name="bOn">trueなら起動している</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetDustCollectorState(out bool bOn)
        {
            // Seeded false, so a failed read that writes nothing looks like "collector off".
            bOn = false;
            return _controller.GetDustCollectorState(ref bOn);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 工具名を設定する
        /// </summary>
        /// <param name="typeNumber">工具の管理番号 1～を指定（プロトコル上の値から+1してください）</param>
        /// <param name="name">最大8バイトの文字列</param>
        /// <returns>trueの場合、完了</returns>
        public override bool SetToolName(uint typeNumber, string name)
        {
            // Name and number go straight to the wrapper. The numbering and length rules stated
            // above are not checked here.
            return _controller.SetToolName(typeNumber, name);
        }


        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 工具名を取得する
        /// </summary>
        /// <param name="typeNumber">工具の管理番号 1~を指定	（プロトコル上の値から+1してください）</param>
        /// <param name="name">最大8バイトの文字列</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetToolName(uint typeNumber, out string name)
        {
            // Seeded with an empty string, so a failed read that writes nothing looks like an
            // unnamed tool.
            name = string.Empty;
            return _controller.GetToolName(typeNumber, ref name);
        }


        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 工具寿命と累積加工時間配列を設定する
        /// </summary>
        /// <param name="typeNumber">工具の管理番号 1からを指定	（プロトコル上の値から+1してください）</param>
        /// <param name="lifeTime">寿命時間（秒）</param>
        /// <param name="workTime">累積加工時間配列（各ストッカーに挿入した工具の累計使用時間）</param>
        /// <returns></returns>
        public override bool SetToolWorkTime(uint typeNumber, int lifeTime, int[] workTime)
        {
            // The array is passed by reference to the wrapper without checks on its length or
            // contents.
            return _controller.SetToolWorkTime(typeNumber, lifeTime, workTime);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 工具寿命と累積加工時間配列を取得する
        /// </summary>
        /// <param name="typeNumber">工具の管理番号 1からを指定	（プロトコル上の値から+1してください）</param>
        /// <param name="lifeTime">寿命時間（秒）</param>
        /// <param name="workTime">累積加工時間配列（各ストッカーに挿入した工具の累計使用時間）</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetToolWorkTime(uint typeNumber, out int lifeTime, out int[] workTime)
        {
            // Both outputs are assigned only by the wrapper's out parameters, so their values,
            // including whether workTime is null, depend entirely on the wrapper.
            return _controller.GetToolWorkTime(typeNumber, out lifeTime, out workTime);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 寿命超えストッカー配列を取得する(プロトコル上の値から+1してください）
        /// </summary>
        /// <param name="bOver">[W][S]</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetOverToolLifeTime(out bool[][] bOver)
        {
            // Forwarded directly. The jagged array's shape and allocation come entirely from the
            // wrapper.
            return _controller.GetOverToolLifeTime(out bOver);
        }


        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// もう少しで寿命ストッカー配列を取得する
        /// </summary>
        /// <param name="bNear">[W][S]</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetNearToolLifeTime(out bool[][] bNear)
        {
            // Same pass-through as `GetOverToolLifeTime`, reporting tools close to their life
            // limit instead of past it.
            return _controller.GetNearToolLifeTime(out bNear);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ストッカー工具配列設定する
        /// </summary>
        /// <param name="stockerNumber">whichStocker 0スタート</param>
        /// <param name="typeNumber">ストッカーに挿入されている工具の型番（1 ～　255)</param>
        /// <param name="subIndex">ストッカーに挿入されている工具の番号（１～　255)</param>
        /// <returns>trueの場合、完了</returns>
        public override bool SetInsertedTool(uint stockerNumber, uint typeNumber, uint subIndex)
        {
            // All three numbers pass through unchanged. The stocker index counts from 0, while
            // type and sub-index count from 1.
            return _controller.SetInsertedTool(stockerNumber, typeNumber, subIndex);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ストッカー工具配列取得する
        /// </summary>
        /// <param name="stockerNumber">whichStocker 0スタート</param>
        /// <param name="typeNumber">ストッカーに挿入されている工具の型番（1 ～　255)</param>
        /// <param name="subIndex">ストッカーに挿入されている工具の番号（１～　255)</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetInsertedTool(uint stockerNumber, out uint typeNumber, out uint subIndex)
        {
            // Both seeded 0. Since valid type and sub-index numbers start at 1, a 0 after the call
            // signals that no value was written.
            typeNumber = 0;
            subIndex = 0;
            return _controller.GetInsertedTool(stockerNumber, ref typeNumber, ref subIndex);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ストッカー工具ブロック番号を設定する
        /// </summary>
        /// <param name="stockerNumber">ストッカー番号(1-8)</param>
        /// <param name="logicalStockerNumber">ストッカー番号(1~8 0:ワーク)</param>
        /// <returns>trueの場合、完了</returns>
        public override bool SetStockerLogicalNumber(uint stockerNumber, uint logicalStockerNumber)
        {
            // Forwards to the wrapper's SetStockerToolNumber, so the logical number here is what
            // that call stores.
            return _controller.SetStockerToolNumber(stockerNumber, logicalStockerNumber);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ストッカー工具ブロック番号を取得する
        /// </summary>
        /// <param name="stockerNumber"></param>
        /// <param name="logicalStockerNumber">ストッカー番号(1~8　0:ワーク)</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetStockerLogicalNumber(uint stockerNumber, out uint logicalStockerNumber)
        {
            // Forwards to GetStockerToolNumber. The seed 0 is itself a meaningful logical number,
            // so check the return value.
            logicalStockerNumber = 0;
            return _controller.GetStockerToolNumber(stockerNumber, ref logicalStockerNumber);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ストッカー工具の優先順位を取得する
        /// </summary>
        /// <param name="priority">ストッカーに挿入されている工具の優先順位(1 ~ 255、　初期化されているときは 0）
        /// 小さい値が優先度は高い</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetStockerToolPriority(out uint[] priority)
        {
            // Forwarded directly. The array is allocated by the wrapper, and lower values mean
            // higher priority, with 0 marking an initialized slot.
            return _controller.GetStockerToolPriority(out priority);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// NCコードの小数点絶対値設定を行う
        /// </summary>
        /// <param name="type">NCコード解釈する型番</param>
        /// <returns>trueの場合、完了</returns>
        public override bool SetNCCodeDecimalPointSetting(NCCalcType type)
        {
            CControllerWrapper.NCCalcType tmpType;

            // Translates by explicit cases rather than a table. For example, ALL becomes wrapper
            // ALL, while a value not listed, such as UNDEFINED, throws before the controller is
            // contacted.
            switch (type)
            {
                case NCCalcType.NONE:
                    tmpType = CControllerWrapper.NCCalcType.NONE;
                    break;
                case NCCalcType.ALL:
                    tmpType = CControllerWrapper.NCCalcType.ALL;
                    break;
                case NCCalcType.F:
                    tmpType = CControllerWrapper.NCCalcType.F;
                    break;
                case NCCalcType.IJKRXYZA:
                    tmpType = CControllerWrapper.NCCalcType.IJKRXYZA;
                    break;
                default:
                    // A plain Exception with no message propagates to the caller; this method does
                    // not return false for an unsupported value.
                    throw new Exception();

            }

        


            // Sent only after the switch has picked a translated value.
            return _controller.SetNCCodeDecimalPointSetting(tmpType);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// NCコードの小数点絶対値設定を取得する
        /// </summary>
        /// <param name="type">NCコード解釈する型番</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetNCCodeDecimalPointSetting(out NCCalcType type)
        {
            // On failure this reports UNDEFINED rather than NONE, so callers can tell a failed
            // read from a real NONE setting.
            CControllerWrapper.NCCalcType tmp = CControllerWrapper.NCCalcType.NONE;
            if (_controller.GetNCCodeDecimalPointSetting(ref tmp) == false)
            {
                type = NCCalcType.UNDEFINED;
                return false;
            }

            // Reverse translation through the NC calculation table. UNDEFINED has no entry, so a
            // successful read cannot produce it.
            type = _dicNCCalcType.FirstOrDefault(x => x.Key == tmp).Value;
            if (type.Equals(null)) type = NCCalcType.NONE;
            return true;
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// Nc加工時の移動オーバーライド指定を行う
        /// </summary>
        /// <param name="percent">指定値（%）</param>
        /// <returns>trueの場合、完了</returns>
        public override bool SetMoveOverrideSpeed(uint percent)
        {
            // The percentage goes straight to the wrapper with no range check here.
            return _controller.SetMoveOverrideSpeed(percent);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// Nc加工時の移動オーバーライド指定を取得する
        /// </summary>
        /// <param name="percent">指定値（%）</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetMoveOverrideSpeed(out uint percent)
        {
            // Seeded 0, which would mean a 0 % override if the call fails without writing; check
            // the return value.
            percent = 0;
            return _controller.GetMoveOverrideSpeed(ref percent);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// Nc加工時のスピンドルオーバーライド指定を行う
        /// </summary>
        /// <param name="percent">指定値（%）</param>
        /// <returns>trueの場合、完了</returns>
        public override bool SetSpindleOverrideSpeed(uint percent)
        {
            // The spindle override counterpart to `SetMoveOverrideSpeed`, also unchecked here.
            return _controller.SetSpindleOverrideSpeed(percent);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// Nc加工時のスピンドルオーバーライド指定を取得する
        /// </summary>
        /// <param name="percent">指定値（%）</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSpindleOverrideSpeed(out uint percent)
        {
            // Seeded 0; check the return value before treating it as a 0 % override.
            percent = 0;
            return _controller.GetSpindleOverrideSpeed(ref percent);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ポートＩＤを設定する
        /// </summary>
        /// <param name="ID">半角英数字かハイフン最大１６文字</param>
        /// <returns>trueの場合、完了</returns>
        public override bool SetPortIDString(string ID)
        {
            // The character and length rules stated above are not enforced here; the wrapper
            // receives the string as given.
            return _controller.SetPortIDString(ID);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ポートＩＤを取得する
        /// </summary>
        /// <param name="ID">半角英数字かハイフン最大１６文字</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetPortIDString(out string ID)
        {
            // Seeded with an empty string, so a failed read that writes nothing looks like an
            // empty port ID.
            ID = string.Empty;
            return _controller.GetPortIDString(ref ID);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ＸＹＺ軸の長さ補正値を指定する　NCLib ChgSharptableLib
        /// </summary>
        /// <param name="x">X 指定値 0.00001mm単位</param>
        /// <param name="y">Y 指定値 0.00001mm単位</param>
        /// <param name="z">Z 指定値 0.00001mm単位</param>
        /// <returns>trueの場合、完了</returns>
        public override bool SetUserLengthCorrection(int x, int y, int z)
        {
            // Each value is in units of 0.00001 mm, so 1 mm is passed as 100000 and −0.5 mm as
            // −50000.
            return _controller.SetUserLengthCorrection(x, y, z);
        }


        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ＸＹＺ軸の長さ補正値を取得する
        /// </summary>
        /// <param name="x">X 指定値 0.00001mm単位</param>
        /// <param name="y">Y 指定値 0.00001mm単位</param>
        /// <param name="z">Z 指定値 0.00001mm単位</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetUserLengthCorrection(out int x, out int y, out int z)
        {
            // All three seeded 0, which also means "no correction", so check the return value.
            x = 0;
            y = 0;
            z = 0;
            return _controller.GetUserLengthCorrection(ref x, ref y, ref z);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ＸＹＺ軸の原点補正値を指定する　NCLib ChgOriginTableLib
        /// </summary>
        /// <param name="x">X 指定値 0.00001mm単位</param>
        /// <param name="y">Y 指定値 0.00001mm単位</param>
        /// <param name="z">Z 指定値 0.00001mm単位</param>
        /// <returns>trueの場合、完了</returns>
        public override bool SetUserOriginCorrection(int x, int y, int z)
        {
            // Same units as the length correction: 0.25 mm is 25000.
            return _controller.SetUserOriginCorrection(x, y, z);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ＸＹＺ軸の原点補正値を取得する
        /// </summary>
        /// <param name="x">X 指定値 0.00001mm単位</param>
        /// <param name="y">Y 指定値 0.00001mm単位</param>
        /// <param name="z">Z 指定値 0.00001mm単位</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetUserOriginCorrection(out int x, out int y, out int z)
        {
            // Seeded 0, meaning no origin offset, so a failed read is indistinguishable without
            // the return value.
            x = 0;
            y = 0;
            z = 0;
            return _controller.GetUserOriginCorrection(ref x, ref y, ref z);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 回転パック論理面補正を指定する
        /// </summary>
        /// <param name="a">指定値 実数値    0.00001mm単位</param>
        /// <returns>trueの場合、完了</returns>
        public override bool SetUserRotaryBacksideCorrection(int a)
        {
            // A single signed value in 0.00001 mm units, passed through unchanged.
            return _controller.SetUserRotaryBacksideCorrection(a);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 回転パック論理面補正を取得する
        /// </summary>
        /// <param name="a">指定値 実数値    0.00001mm単位</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetUserRotaryBacksideCorrection(out int a)
        {
            // Seeded 0 before the wrapper call.
            a = 0;
            return _controller.GetUserRotaryBacksideCorrection(ref a);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 主軸の使用時間を取得する（単位　時間）
        /// </summary>
        /// <param name="workTime">単位は時間</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSpindleUnitWorkTime(out uint workTime)
        {
            // Spindle hours, seeded 0. `ClearSpindleUnitWorkTime` resets the counter this reads.
            workTime = 0;
            return _controller.GetSpindleUnitWorkTime(ref workTime);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 主軸の使用時間をクリアする
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool ClearSpindleUnitWorkTime()
        {
            // Clears only the spindle counter. The whole-machine total read by `GetTotalWorkTime`
            // is a separate value.
            return _controller.ClearSpindleUnitWorkTime();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// Controller全体の使用時間を取得する（単位　時間）
        /// </summary>
        /// <param name="workTime">単位は時間</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetTotalWorkTime(out uint workTime)
        {
            // Whole-controller hours, seeded 0 before the wrapper call.
            workTime = 0;
            return _controller.GetTotalWorkTime(ref workTime);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 製造番号を取得する NOTE：この値はEEPROMの値ではなく、制御ボードから読む値です
        /// </summary>
        /// <param name="serial">文字列の長さはMAX32</param>
        /// <returns>trueの場合、完了 </returns>
        public override bool GetProductSerialNumber(out string serial)
        {
            // Seeded with an empty string. The wrapper fills it, with a length up to 32
            // characters.
            serial = string.Empty;
            return _controller.GetProductSerialNumber(ref serial);
        }


        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ファームウェアバージョンの文字列を取得する
        /// </summary>
        /// <param name="target">ターゲットCPU名</param>
        /// <param name="version">FirmWareバージョン</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetFirmwareVersion(TargetCPU target, out string version)
        {
            version = string.Empty;
            // Only the MAIN target is read from the controller. For any other target this returns
            // true with an empty version, so an empty string with success means the target is not
            // reported, not a read failure.
            if (target != TargetCPU.MAIN) return true;
            return _controller.GetFirmwareVersion(ref version);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 機械全体のシステムレポートを取得する
        /// </summary>
        /// <param name="report">システムレポート</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSystemReport(out string report)
        {
            // Seeded with an empty string. `UpdateSystemReport` writes the application fields that
            // later appear in this report.
            report = string.Empty;
            return _controller.GetSystemReport(ref report);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// アップデータからシステムレポートの内容を更新する
        /// </summary>
        /// <param name="appName">有効な記録時のアプリケーション名の文字列</param>
        /// <param name="version">アプリケーションマイナーバージョン番号2 桁</param>
        /// <returns>trueの場合、完了</returns>
        public override bool UpdateSystemReport(string appName, string version)
        {
            // Both strings pass through without format checks, including the two-digit version
            // rule.
            return _controller.UpdateSystemReport(appName, version);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 機械内のエラー記録を取得する
        /// </summary>
        /// <param name="index">index=0 が最新　順番に1、2、･･･となる</param>
        /// <param name="time">記録時刻</param>
        /// <param name="id">エラーID　101　などの格納する</param>
        /// <param name="param">エラーIDの付属属性（例　機械状態変化　なら to の値）</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetErrorLog(uint index, out DateTime time, out ushort id, out ushort param)
        {
            // The time starts as default(DateTime), which is DateTime.MinValue, so an unwritten
            // time is easy to spot. Index 0 is the newest entry, and `GetErrorLogCount` gives the
            // upper bound: with 5 entries, indexes 0 to 4 are valid.
            time = default(DateTime);
            id = 0;
            param = 0;
            return _controller.GetErrorLog(index, ref time, ref id, ref param);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// 機械内のエラー記録記録数を取得する
        /// </summary>
        /// <param name="count"></param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetErrorLogCount(out uint count)
        {
            // Number of stored error log entries. Valid `GetErrorLog` indexes run from 0 to count
            // − 1.
            count = 0;
            return _controller.GetErrorLogCount(ref count);
        }


        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// ビーコンの送出を開始する
        /// </summary>
        /// <returns>trueの場合、完了</returns>
        public override bool StartBeacon()
        {
            // Starts the beacon through the wrapper. This class offers no matching stop call.
            return _controller.StartBeacon();
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// サポートファイルのディレクトリパスを取得する
        /// </summary>
        /// <param name="path">ディレクトリパス</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSupportFileDirectoryPath(out string path)
        {
            // Seeded with an empty string before the wrapper fills it.
            path = string.Empty;
            return _controller.GetSupportFileDirectoryPath(ref path);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// システムスイッチを取得する
        /// </summary>
        /// <param name="sw">システムスイッチ</param>
        /// <returns>trueの場合、完了</returns>
        public override bool GetSystemSwitch(out uint sw)
        {
            // The raw switch word. Masking with SystemSwitch.MODEL_MASK gives MODEL_DWX52D or
            // MODEL_DWX52Di; other bits are returned untouched.
            sw = 0;
            return _controller.GetSystemSwitch(ref sw);
        }

        /// <summary>
        /// The single translation point for sequence results, shared by every GetLast...Result
        /// method. An unmapped wrapper result becomes the zero-valued MaintenanceResult member.
        /// </summary>
        private MaintenanceResult ConvertSequenceResult(CControllerWrapper.SeqResult result)
        {
            return _dicSeqResult.FirstOrDefault(x => x.Key == result).Value;
        }

        /// <summary>
        /// Not an override, so callers must hold this concrete type rather than the base class to
        /// reach it.
        /// </summary>
        public bool SetEnableCleaningDiscAdapter(bool enable)
        {
            return _controller.SetEnableCleaningDiscAdapter(enable);
        }

        /// <summary>
        /// Seeded false. Like the setter above, it is reachable only through this concrete type.
        /// </summary>
        public bool GetEnableCleaningDiscAdapter(out bool enable)
        {
            enable  = false;
            return _controller.GetEnableCleaningDiscAdapter(ref enable);
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// データバッファリング対応機種
        /// </summary>
        public override bool IsDataBufferingSupportedModel
        {
            // A constant: this controller always reports no data-buffering support.
            get { return false; }
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// Disc機械
        /// </summary>
        public override bool IsDiscDryModel
        {
            // A constant false, independent of the connected machine.
            get { return false; }
        }

        /////////////////////////////////////////////////////////////////
        /// <summary>
        /// DWIndexのサポートを行っているモデルの場合はtrue
        /// </summary>
        public override bool IsDWINDEXSupportedModel
        {
            // The only capability property here that returns true, again without asking the
            // controller.
            get { return true; }
        }
    }
}
