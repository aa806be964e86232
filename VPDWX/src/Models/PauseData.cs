using System;

namespace VPDWX.Models
{
    /// <summary>
    /// 一時停止時間の情報
    /// </summary>
    public class PauseData
    {
        /// <summary>
        /// 一時停止を開始した時間
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 一時停止を終了した時間
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 一時停止時間
        /// </summary>
        public TimeSpan PauseTime { get; set; }
    }
}
