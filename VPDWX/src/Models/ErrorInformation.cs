/*
 * Holds the details of one machine error, which it can turn into a CSV line and an upload file
 * name. ID, Parameter and Type raise Livet change notifications, but only when the assigned value
 * differs from the stored one. The other fields are plain auto-properties. Clear resets every
 * field to its default and stamps the occurrence time with the current local time.
 * CreateUploadMillingFileName builds UploadMillingFileName from MillingFilePath, the occurrence
 * time, ProcessId and the two error codes, so it must run after those are set. If the CSV line
 * from GetErrorRecordingCsvString should carry that upload name, it must also run before the CSV
 * line is built.
 */
using Livet;

namespace VPDWX.Models
{
    /// <summary>
    /// エラー情報
    /// </summary>
    public class ErrorInformation : NotificationObject
    {
        /// <summary>
        /// 加工プロセスを定義する列挙型
        /// </summary>
        public enum ProcessType
        {
            /// <summary>
            /// Unknown is -1 so it stays apart from the real processes. The CSV writes the cast
            /// integer, so -1, 0 or 1 appears there.
            /// </summary>
            Unknown = -1,       ///< 不明
            MillingJob = 0,     ///< 加工ジョブ
            Maintenance = 1     ///< メンテナンス
        }

        /// <summary>
        /// エラーテーブルのID
        /// </summary>
        private int _id;
        /// <summary>
        /// エラーID (エラーテーブルのID) を取得設定する。
        /// </summary>
        public int ID
        {
            get { return _id; }
            set
            {
                // Assigning the same value returns before RaisePropertyChanged, so bound views are
                // notified only on a real change. Parameter and Type follow the same rule.
                if (_id == value)
                {
                    return;
                }
                _id = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        /// <summary>
        /// エラーパラメータ
        /// </summary>
        private int _parameter;
        /// <summary>
        /// エラーパラメータを取得設定する。
        /// </summary>
        public int Parameter
        {
            get { return _parameter; }
            set
            {
                if (_parameter == value)
                {
                    return;
                }
                _parameter = value;
                RaisePropertyChanged(nameof(Parameter));
            }
        }

        /// <summary>
        /// エラー種類
        /// </summary>
        private ErrorType _type;
        /// <summary>
        /// エラー種類を取得設定する。
        /// </summary>
        public ErrorType Type
        {
            get { return _type; }
            set
            {
                if (_type == value)
                {
                    return;
                }
                _type = value;
                RaisePropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// エラー発生日時
        /// </summary>
        public System.DateTime ErrorOccurDateTime { get; set; }

        /// <summary>
        /// ローカルのタイムゾーンを取得する。
        /// </summary>
        public System.TimeZoneInfo CurrentTimeZone
        {
            get
            {
                // Read on every access rather than stored, so the CSV line carries the machine's
                // time zone id as it is when the line is built.
                return System.TimeZoneInfo.Local;
            }
        }

        /// <summary>
        /// 機種名を取得設定する。
        /// </summary>
        public string Model
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// シリアル ナンバーを取得設定する。
        /// </summary>
        public string SerialNum
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// 加工プロセスを取得設定する。
        /// </summary>
        public ProcessType Process
        {
            get;
            set;
        } = ProcessType.Unknown;

        /// <summary>
        /// 加工プロセスのID
        /// </summary>
        /// ジョブIDなど
        public long ProcessId
        {
            // -1 marks that no process id was given. It is written unchanged into both the CSV
            // line and the upload file name, for example as "_-1_".
            get;
            set;
        } = -1L;

        /// <summary>
        /// 撮影した動画ファイルのフルパス名
        /// </summary>
        public string VideoFileName
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// 加工された加工品のファイル名
        /// </summary>
        public string MillingFileName
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// 加工された加工品のフルパス名
        /// </summary>
        public string MillingFilePath
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// アップロードする加工品のファイル名を取得設定する。
        /// </summary>
        /// 実態はCreateUploadMillingFileName()で作成
        public string UploadMillingFileName
        {
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// ErrorInformation クラスの新しいインスタンスを生成する。
        /// </summary>
        public ErrorInformation()
        {
        }

        /// <summary>
        /// 情報を初期化する。
        /// </summary>
        /// 今のところはエラーの時のみ
        public void Clear()
        {
            // Goes through the notifying setters, so ID, Parameter and Type raise PropertyChanged
            // if they held other values. The occurrence time becomes the current local time
            // instead of a zero value.
            ID = 0;
            Parameter = 0;
            Type = ErrorType.NONE;
            ErrorOccurDateTime = System.DateTime.Now;
            Model = string.Empty;
            SerialNum = string.Empty;
            Process = ProcessType.Unknown;
            ProcessId = -1L;
            VideoFileName = string.Empty;
            MillingFileName = string.Empty;
            MillingFilePath = string.Empty;
            UploadMillingFileName = string.Empty;
        }

        /// <summary>
        /// エラー指示書作成用2Dマシン出力CSV用の文字列
        /// </summary>
        /// <returns></returns>
        /// フォーマット１
        /// DateTime, TimeZoneId, model, serialNum, process, processId, errorId, errorParam,                 
        /// "videoFileName", "millingFileName", "uploadMillingFileName"
        /// 実機：2019-08-01T23:46:01.2725+09:00,Tokyo Standard Time,24,AA000,0,1,4014,0000,
        /// "..\Record\Video\20190801_2346_0001.mvm2", "..\NC\\20190801\2346.dcm42w", ""
        /// アズールから返ってくるフォーマット
        /// 20190801_2346_0001_4014-0000
        public string GetErrorRecordingCsvString()
        {
            // The "O" round-trip format keeps fractional seconds and, for a local time, the UTC
            // offset.
            string dateTime = ErrorOccurDateTime.ToString("O");

            // X4 writes four uppercase hex digits with zero padding: ID 16404 gives "4014" and
            // Parameter 0 gives "0000". Values above 0xFFFF print more digits, and a negative int
            // prints as eight digits, for example -1 becomes "FFFFFFFF". The three file names are
            // wrapped in double quotes.
            return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6:X4}, {7:X4}, \"{8}\", \"{9}\", \"{10}\"",
                dateTime, CurrentTimeZone.Id, Model, SerialNum, (int)Process, ProcessId,
                ID, Parameter, VideoFileName, MillingFileName, UploadMillingFileName);
        }

        /// <summary>
        /// エラー加工指示データ作成用アブレーションデータのアップロード先のファイル名を作成する。
        /// </summary>
        public void CreateUploadMillingFileName()
        {
            // Without a milling file there is nothing to upload, so the name is emptied instead of
            // being built with an empty extension.
            if (string.IsNullOrEmpty(MillingFilePath))
            {
                UploadMillingFileName = string.Empty;
                return;
            }

            // GetExtension keeps the leading dot. Lowercasing makes upper- and lower-case
            // extensions give the same name.
            string extension = System.IO.Path.GetExtension(MillingFilePath).ToLower();     //.dcm42d or .dcm42w
            // Minute precision: seconds and fractions are dropped from the name.
            string dateTime = ErrorOccurDateTime.ToString("yyyyMMddHHmm");                 //2019.08.07エラーに対して0.1分ぐらいの加工時間が想定されるため
            string codeNum = ID.ToString("X4");                                           //ErrorId
            string codeParam = Parameter.ToString("X4");                                    //ErrorParam

            // Trace: with time part T (twelve digits), ProcessId 12, ID 16404, Parameter 0 and
            // extension ".ext", the result is "T_12_4014-0000.ext".
            UploadMillingFileName = string.Format("{0}_{1}_{2}-{3}{4}", dateTime, ProcessId,
                codeNum, codeParam, extension);
        }
    }
}
