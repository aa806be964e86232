/*
 * Wraps a raw pointer to a native controller interface in a managed, disposable class, and defines
 * the per-machine constants and integer-valued enums used to read and describe its states, steps,
 * results and options. Outside code cannot create an instance: the only usable constructor is
 * internal and takes the pointer, while the parameterless and copy constructors are private and
 * the copy constructor throws. Disposal follows the usual pattern, with the public Dispose
 * forwarding to the virtual Dispose(bool) and then suppressing finalization.
 */
using System;
using System.Runtime.ExceptionServices;

namespace CYNEVIA.DWX53DC
{
    public unsafe partial class CControllerWrapper : IDisposable
    {
        /// <summary>
        /// Raw unmanaged pointer set once by the internal constructor; the garbage collector does
        /// not track or free what it points to, and the field is internal so other code in this
        /// assembly can call through it directly.
        /// </summary>
        internal IDWX53DCController* pController;

        #region 加工機ごとの定数定義

        /// <summary>
        /// These are const fields, so their values are copied into calling assemblies at compile
        /// time; changing one here needs those callers rebuilt to see the new value.
        /// </summary>
        public const int TOOL_STOCKER_SIZE = 16;
        public const int TOOL_TYPE_SIZE = 35;
        public const int SAME_TOOL_TYPE_SIZE = 3;
        public const int TOOL_NAME_MAX_LENGTH = 21;
        public const int DISC_ADAPTER_STOCKER_SIZE = 6;
        /// <summary>
        /// This is a stocker number rather than a size, and it carries the same value, 16, as
        /// TOOL_STOCKER_SIZE.
        /// </summary>
        public const int DUMMY_PIN_STOCKER_NUMBER = 16;
        #endregion

        #region enum定義

        /// <summary>
        /// NOT_EXECUTING is 0, which is default for the enum, so a field of this type that was
        /// never assigned reads as NOT_EXECUTING; the same holds for the other step enums below.
        /// </summary>
        public enum ColletMaintenanceStep
        {
            NOT_EXECUTING       = 0,
            MOVING              = 1,
            WAIT_COVER_OPEN     = 2,
            WAIT_COVER_CLOSE    = 3,
            SELECT_DUMMY_PIN    = 4,
            POST_MOVING         = 5,
            MAINTENANCE_END     = 6,
            SCAN_COLLET_POS     = 7,
            REQUEST_RETRY       = 8,
            WAIT_COVER_CLOSE_FOR_RETRY = 9
        }

        public enum EmergencyToolReleaseStep
        {
            NOT_EXECUTING = 0,
            WAIT_FOR_COVER_CLOSE = 1,
            MOVING = 2,
            WAIT_FOR_COVER_OPEN = 3
        }

        public enum ForceToolReleaseStep
        {
            NOT_EXECUTING = 0,
            MOVING = 1,
            WAIT_FOR_MILLING_AREA_COVER_OPEN = 2,
            WAIT_FOR_MILLING_AREA_COVER_CLOSE = 3,
            WAIT_FOR_TOOL_AREA_COVER_OPEN = 4,
            WAIT_FOR_TOOL_AREA_COVER_CLOSE = 5,
            MOVING_VIEW = 6,
            WAIT_FOR_TOOL_AREA_COVER_OPEN_FOR_RETURN_TOOL = 7,
            WAIT_FOR_TOOL_AREA_COVER_CLOSE_FOR_RETURN_TOOL = 8,
            GET_DUMMY_PIN = 9,
            CLEANING_ADAPTER = 10,
            RETURN_ADAPTER = 11,
        }

        /// <summary>
        /// Members keep their names as given; the explicit numbers are what an int cast to or from
        /// this type produces.
        /// </summary>
        public enum NCCalcType
        {
            NONE = 0,
            ALL = 1,
            F = 2,
            IJKRXYZAB = 3
        }

        /// <summary>
        /// Shares names with SimpleStatus but not numbers: READY is 2 here and 1 there, so
        /// converting between the two through int gives the wrong member.
        /// </summary>
        public enum OperationStatus
        {
            OFFLINE = 0,
            INITIAL = 1,
            READY = 2,
            ERROR = 3,
            MILLING = 4,
            PAUSE = 5,
            CANCELING = 6,
            SKIPPING = 7,
            FINISH = 8,
            MAINTENANCE = 9,
        }

        /// <summary>
        /// Members can be combined with bitwise OR, for example CLEAR_FIRST | DETAIL_PROCESS_LOG
        /// gives 0x03.
        /// </summary>
        [Flags]
        public enum AutomaticCorrectionOption
        {
            /// <summary>
            /// オプション指定無し
            /// </summary>
            NONE = 0x00,
            /// <summary>
            /// 状態をクリアしてから開始
            /// オートマチック補正以外で使用した場合，この値は無視される
            /// </summary>
            CLEAR_FIRST = 0x01,
            /// <summary>
            /// 全ての補正処理ログを出力する
            /// </summary>
            DETAIL_PROCESS_LOG = 0x02,
        }

        /// <summary>
        /// DETAIL_PROCESS_LOG is 0x01 here but 0x02 in AutomaticCorrectionOption, so casting a
        /// value from one option enum to the other does not keep its meaning; 0x02 has no name in
        /// this type.
        /// </summary>
        [Flags]
        public enum SimpleAutomaticCorrectionOption
        {
            /// <summary>
            /// オプション指定無し
            /// </summary>
            NONE = 0x00,
            /// <summary>
            /// 全ての補正処理ログを出力する
            /// </summary>
            DETAIL_PROCESS_LOG = 0x01,
        }

        /// <summary>
        /// NONE is 0 and so is the default value of the type.
        /// </summary>
        public enum ErrorType
        {
            NONE = 0,
            RESUMABLE = 1,
            RECOVERABLE = 2,
            FATAL = 3
        }

        /// <summary>
        /// States are numbered 0 to 10 with UNKNOWN last; an int outside that range still casts
        /// without error but matches no name.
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
            OUTPUT_FAILED = 9,
            UNKNOWN = 10
        }

        /// <summary>
        /// Not a [Flags] enum, yet PAUSE (0x03) equals PAUSING | WAIT_FOR_RECOVER_PAUSE
        /// numerically, so HasFlag(PAUSING) is also true for PAUSE; compare these values with ==
        /// instead.
        /// </summary>
        public enum PauseStatus
        {
            /// <summary>
            /// 非 Pause
            /// </summary>
            NONE = 0x00,
            /// <summary>
            /// Pause 中
            /// </summary>
            PAUSE = 0x03,
            /// <summary>
            /// Pause 処理中
            /// </summary>
            PAUSING = 0x01,
            /// <summary>
            /// Pause 復帰要求中
            /// </summary>
            RESUMING = 0x04,
            /// <summary>
            /// Pause 復帰待機中
            /// </summary>
            WAIT_FOR_RECOVER_PAUSE = 0x02
        }

        /// <summary>
        /// Values run without gaps from 0x00 to 0x0D, one per sequence kind, with NONE at 0.
        /// </summary>
        public enum SeqID
        {
            /// <summary>
            /// なし
            /// </summary>
            NONE                                = 0x00,
            /// <summary>
            /// オートマチック補正
            /// </summary>
            AUTOMATIC_CORRECTION                = 0x01,
            /// <summary>
            /// スピンドル慣らし運転
            /// </summary>
            SPINDLE_RUN_IN                      = 0x02,
            /// <summary>
            /// スピンドル交換位置へ移動
            /// </summary>
            MOVE_TO_SPINDLE_REPLACEMENT_POSITION = 0x03,
            /// <summary>
            /// 工具交換テスト
            /// </summary>
            TOOL_CHANGE_TEST                    = 0x04,
            /// <summary>
            /// コレット装着メンテナンス
            /// </summary>
            COLLET_MAINTENANCE                  = 0x05,
            /// <summary>
            /// 洗浄位置へ移動
            /// </summary>
            MOVE_TO_CLEANING_POSITION           = 0x06,
            /// <summary>
            /// 緊急工具離脱
            /// </summary>
            EMERGENCY_TOOL_RELEASE              = 0x07,
            /// <summary>
            /// 見学位置へ移動
            /// </summary>
            MOVE_TO_VIEW                        = 0x08,
            /// <summary>
            /// 梱包位置へ移動
            /// </summary>
            MOVE_TO_PACKING_POSITION            = 0x09,
            /// <summary>
            /// ディスクアダプタの有無確認
            /// </summary>
            CHECK_DISC_ADAPTER                  = 0x0A,
            /// <summary>
            /// 強制工具リリース
            /// </summary>
            FORCE_TOOL_RELEASE                  = 0x0B,
            /// <summary>
            /// チェンジャ稼働率向上
            /// </summary>
            CHANGER_AGING_L                     = 0x0C,
            /// <summary>
            /// シンプルなオートマチック補正
            /// </summary>
            SIMPLE_AUTOMATIC_CORRECTION         = 0x0D,
        }

        /// <summary>
        /// General outcomes use 0x00 to 0x07 and specific failures start at 0x64 with a gap at 0x6E
        /// and 0x6F; casting an undefined int such as 0x6E gives an unnamed SeqResult value rather
        /// than an exception.
        /// </summary>
        public enum SeqResult
        {
            /// <summary>
            /// 未完了
            /// </summary>
            NOT_COMPLETED               = 0x00,
            /// <summary>
            /// 成功
            /// </summary>
            SUCCESS                     = 0x01,
            /// <summary>
            /// 不明
            /// </summary>
            UNKNOWN                     = 0x02,
            /// <summary>
            /// 中断
            /// </summary>
            CANCELED                    = 0x03,
            /// <summary>
            /// 制御装置との通信が切断
            /// </summary>
            DISCONNECTED                = 0x04,
            /// <summary>
            /// 致命的なエラー
            /// </summary>
            FATAL_ERROR                 = 0x05,
            /// <summary>
            /// システム関連のエラー
            /// </summary>
            SYSTEM_ERROR                = 0x06,
            /// <summary>
            /// カバーが開放されている
            /// </summary>
            COVER_OPEN                  = 0x07,
            /// <summary>
            /// ディスクアダプタが見つからない
            /// </summary>
            DISC_ADAPTER_NOT_FOUND      = 0x64,
            /// <summary>
            /// 補正用ジグが見つからない
            /// </summary>
            CORRECTION_JIG_NOT_FOUND    = 0x65,
            /// <summary>
            /// 設定値が不正値
            /// </summary>
            INVALID_VALUE               = 0x66,
            /// <summary>
            /// 検出ピンが未検出
            /// </summary>
            DETECTION_PIN_UNDETECTED    = 0x67,
            /// <summary>
            /// 検出ピンの位置エラー
            /// </summary>
            DETECTION_PIN_ERROR         = 0x68,
            /// <summary>
            /// スキャン中に衝突検出
            /// </summary>
            SCAN_HIT_FIRST              = 0x69,
            /// <summary>
            /// シート上下を摘出できなかった
            /// </summary>
            SCAN_RELEASE_FAILURE        = 0x6A,

            /// <summary>
            /// スキャン中に衝突しなかった
            /// </summary>
            SCAN_HIT_FAILURE            = 0x6B,
            /// <summary>
            /// 停止ボタンが押された
            /// </summary>
            BUTTON_PRESSED              = 0x6C,
            /// <summary>
            /// USBCOMM通信が切断
            /// </summary>
            USB_COMM_FAILURE            = 0x6D,
            /// <summary>
            /// ファームウェアバージョンが異なる
            /// </summary>
            FIRMWARE_VERSION_MISMATCH   = 0x70,
            /// <summary>
            /// ダミーピンを保持していない
            /// </summary>
            NOT_HOLD_DUMMY_PIN          = 0x71,
            /// <summary>  
            /// ダミーピンが未検出
            /// </summary>
            DUMMY_PIN_UNDETECTED        = 0x72,
            /// <summary>
            /// Falls between DUMMY_PIN_UNDETECTED at 0x72 and MAIN_CLAMP_ADAPTER_EXIST at 0x74.
            /// </summary>
            CORRECTION_VERSION_MISMATCH  = 0x73,
            /// <summary>
            /// メインツール側にクランプアダプタが装着されている
            /// </summary>
            MAIN_CLAMP_ADAPTER_EXIST     = 0x74,
        }

        /// <summary>
        /// NOT_STARTED is 0, so a default SeqState reads as not started.
        /// </summary>
        public enum SeqState
        {
            /// <summary>
            /// 未開始
            /// </summary>
            NOT_STARTED = 0x00,
            /// <summary>
            /// 実行中
            /// </summary>
            RUNNING     = 0x01,
            /// <summary>
            /// 中断中
            /// </summary>
            CANCELING   = 0x02,
            /// <summary>
            /// 完了
            /// </summary>
            COMPLETED   = 0x03,
        }

        /// <summary>
        /// Defaults to OFFLINE, and COVEROPEN at 0x06 is the highest value.
        /// </summary>
        public enum SimpleStatus
        {
            /// <summary>
            /// オフライン
            /// </summary>
            OFFLINE = 0x00,
            /// <summary>
            /// 準備完了
            /// </summary>
            READY = 0x01,
            /// <summary>
            /// Busy
            /// </summary>
            BUSY = 0x02,
            /// <summary>
            /// 一時停止
            /// </summary>
            PAUSE = 0x03,
            /// <summary>
            /// 加工完了
            /// </summary>
            FINISH = 0x04,
            /// <summary>
            /// エラー
            /// </summary>
            ERROR = 0x05,
            /// <summary>
            /// カバー開
            /// </summary>
            COVEROPEN = 0x06
        }

        /// <summary>
        /// Only two values are defined; MAIN is 0 and therefore the default.
        /// </summary>
        public enum TargetCPU
        {
            MAIN    = 0x00,
            CHANGER = 0x01
        }

            /// <summary>
            /// Member names are kept exactly as spelled here, and values run from 0x00 to 0x06 in
            /// declaration order.
            /// </summary>
            public enum CleaningPos{
                /// <summary>
                /// ロータリ　フロント
                /// </summary>
                ROTATY_FRONT = 0x00,
                /// <summary>
                /// ロータリ　リア
                /// </summary>
                ROTATY_REAR  = 0x01,
                /// <summary>
                /// ロータリリバース
                /// </summary>
                ROTATY_REVERSE = 0x02,
                /// <summary>
                /// スピンドル
                /// </summary>
                SPINDLE  = 0x03,
                /// <summary>
                /// ディスキチェンジャ
                /// </summary>
                DISC_CHANGER  = 0x04,
                ROTARY_FRONT_SIDE_AND_DUMMY_PIN  = 0x05,
                ROTARY_BACK_SIDE_AND_ATC  = 0x06,
            }

            /// <summary>
            /// STANDARD is 0 and so is the default mode.
            /// </summary>
            public enum CleaningAdapterMode
            {	
		        STANDARD		= 0,				//標準
		        HIGH_QUALITY	= 1,				//高品質
		        FAST			= 2,				//高速	
            }

        /// <summary>
        /// MIN (0x01) and MAX (0x64) mark the ends of a numeric range, 1 to 100, whose inner values
        /// have no names of their own; the named codes 0x7C to 0x7F lie above that range, so 0x20
        /// casts to an unnamed value while 0x7E reads as ADAPTER_ID_INFO_ERROR.
        /// </summary>
        public enum AdapterStockerStatus
        {
            /// <summary>
            /// 情報なし
            /// </summary>
            ADAPTER_ID_INFO_NONE = 0x00,
            /// <summary>
            /// 最小値
            /// </summary>
            ADAPTER_ID_INFO_MIN = 0x01,
            /// <summary>
            /// 最大値
            /// </summary>
            ADAPTER_ID_INFO_MAX = 0x64,
            /// <summary>
            /// 不明あり
            /// </summary>
            ADAPTER_ID_INFO_UNKNOWN = 0x7C,
            /// <summary>
            /// 読み込み中
            /// </summary>
            ADAPTER_ID_INFO_READING = 0x7D,
            /// <summary>
            /// エラー
            /// </summary>
            ADAPTER_ID_INFO_ERROR = 0x7E,
            /// <summary>
            /// ｼﾞｸﾞ状態をｾﾝｻﾝｸﾞ
            /// </summary>
            ADAPTER_ID_INFO_SENSING_JIG = 0x7F,
        };

            /// <summary>
            /// NO_USE is 0 and so is the default; the remaining values go up to 0x03.
            /// </summary>
            public enum AdapterMagazineJobStatus
        {
            NO_USE   = 0x00,
            USE_YET  = 0x01,
            COMPLETED     = 0x02,
            MILLING  = 0x03,
        };

        /// <summary>
        /// NOT_EXECUTING is 0, so the default state is not executing, and FINISHED at 4 is the last
        /// value.
        /// </summary>
        public enum EmergencyAdapterReleaseState
        {
            NOT_EXECUTING = 0,
            WAIT_MOVING = 1,
            MOVING = 2,
            WAIT_FOR_CONFIRM = 3,
            FINISHED = 4
        }
        #endregion
        #region コンストラクタ関連

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private CControllerWrapper( CControllerWrapper obj )
        {
            // Declared private, so only code inside this class could reach it, and even then it
            // refuses at once by throwing.
            throw new System.InvalidOperationException("CControllerWrapper cannot be copy-constructed");
        }
        private void InitClassMembers()
        {
        }
        private void ReleaseAllocatedClassMembers()
        {
        }
        /// <summary>
        /// Making this constructor private means code outside the class cannot write new
        /// CControllerWrapper() with no arguments.
        /// </summary>
        private CControllerWrapper()
        {

        }
        /// <summary>
        /// Only code in the same assembly can create a wrapper, and it must hand over the native
        /// pointer.
        /// </summary>
        internal CControllerWrapper( IDWX53DCController* ptr )
        {
            // The pointer is stored exactly as given with no null check, so a null pointer is
            // accepted here.
            this.pController = ptr;
        }

        /// <summary>
        /// On .NET Framework this attribute lets catch blocks in the method receive corrupted-state
        /// exceptions such as access violations; later .NET runtimes ignore it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected unsafe virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Explicit disposal calls the virtual method with disposing set to true, so an overriding
        /// derived class gets to run its own cleanup.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Runs after Dispose(true) and tells the garbage collector not to finalize this
            // object, since explicit disposal has already taken place.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
