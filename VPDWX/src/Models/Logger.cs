/*
 * Appends text lines to a log file whose name carries a timestamp. By default this is VPDWX_ plus
 * yyyyMMddHHmmss and .log in the executable's folder. The file is opened and closed on every
 * Write. Messages that fail with an IOException are kept in memory and written ahead of the next
 * message that succeeds.
 */
using System;
using System.IO;

namespace VPDWX.Models
{
    /// <summary>
    /// アプリケーションログ出力
    /// </summary>
    internal class Logger
    {
        #region 定数プロパティ
        private const string DEFAULT_DATE_FORMAT_FOR_FILENAME = "yyyyMMddHHmmss";
        private const string DEFAULT_LOG_FILE_NAME = "VPDWX_{0}.log";
        #endregion

        #region メンバー
        private string _cache = string.Empty;
        private string _directoryPath = string.Empty;
        private string _logFileName = string.Empty;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Passes the executable's directory to the next constructor, which adds a timestamped file
        /// name. That name is fixed once per instance.
        /// </summary>
        public Logger()
            : this(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath))
        {
        }

        public Logger(string path)
            : this(string.Format(DEFAULT_LOG_FILE_NAME, DateTime.Now.ToString(DEFAULT_DATE_FORMAT_FOR_FILENAME)), path)
        {
        }

        public Logger(string logFileName, string path)
        {
            DirectoryPath = path;
            _logFileName = logFileName;
        }
        #endregion

        #region プロパティ
        public string DirectoryPath
        {
            get { return _directoryPath; }
            private set { _directoryPath = value; }
        }
        #endregion

        /// <summary>
        /// ログを追記する。書き込めなかった場合は次回書き込み時まで保持する
        /// </summary>
        public void Write(string message)
        {
            try
            {
                // The second argument true opens the file in append mode, so existing lines are
                // kept.
                using (StreamWriter sw = new StreamWriter(Path.Combine(DirectoryPath, _logFileName), true))
                {
                    if (!string.IsNullOrEmpty(_cache))
                    {
                        sw.Write(_cache);
                        _cache = string.Empty;
                    }
                    sw.WriteLine(message);
                }
            }
            catch (IOException)
            {
                // Only IOException is cached, and other exceptions propagate to the caller. Cached
                // messages keep their order, and each ends with CRLF.
                _cache = _cache + message + "\r\n";
            }
        }
    }
}
