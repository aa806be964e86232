/*
 * Plain record of one bar material's use: its name, its stocker number, and the start and end of
 * its use time. CopyTo copies it field by field, and Json.NET reads and writes it, skipping
 * IsStarted.
 */
using System;
using Newtonsoft.Json;

namespace VPDWX.Models
{
    /// <summary>
    /// BUR情報
    /// </summary>
    public class BurInfo
    {
        public BurInfo()
        {
            // DateTime.MinValue means not started; IsStarted relies on it, so code that records a
            // start must set a different time.
            StartTime   = DateTime.MinValue;
            EndTime     = DateTime.MinValue;
            WorkTime    = new TimeSpan(0);
        }

        /// <summary>
        /// 引数に指定した情報に現在の値を代入します
        /// </summary>
        public void CopyTo(BurInfo target)
        {
            target.Name             = Name;
            target.StockerNumber    = StockerNumber;
            target.StartTime        = StartTime;
            target.EndTime          = EndTime;
            target.WorkTime         = WorkTime;
        }

        /// <summary>
        /// 名前
        /// (ユーザが指定したバー素材名)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// ストッカの番号
        /// </summary>
        public string StockerNumber { get; set; }

        /// <summary>
        /// 使用時間 - 開始
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 使用時間 - 終了
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// ジョブの作業時間(deprecated)
        /// </summary>
        public TimeSpan WorkTime { get; set; }

        /// <summary>
        /// 作業時間の記録を開始したかどうか
        /// </summary>
        [JsonIgnore]
        public bool IsStarted
        {
            get
            {
                // Derived from StartTime alone and has no setter, which is why it is excluded from
                // JSON.
                return (StartTime != DateTime.MinValue);
            }
        }
    }
}
