using System;
using System.Collections.Generic;

namespace VPDWX.Models
{
    /// <summary>
    /// 加工データの情報
    /// </summary>
    public class MillingDataInfo
    {
        /// <summary>
        /// コントローラでの加工結果の列挙型
        /// </summary>
        [Flags]
        public enum JobResultEnum
        {
            /// <summary>
            /// These are [Flags] values, so combinations such as Canceled | Error (6) are valid.
            /// </summary>
            None        = 0,
            Succeeded   = 1,
            Canceled    = 2,
            Error       = 4
        }

        /// <summary>
        /// 適用歯の情報
        /// </summary>
        public class ApplicationInfo
        {
            /// <summary>
            /// 加工ファイルのフルパス名
            /// </summary>
            public string StlFile { get; set; }

            /// <summary>
            /// 適用歯の種類
            /// </summary>
            public string ApplicationType { get; set; }
            /// <summary>
            /// No meaning is defined here for Count or ToothNumber.
            /// </summary>
            public uint Count { get; set; }
            public string ToothNumber { get; set; }
        }

        /// <summary>
        /// 加工データの情報を初期化する。
        /// </summary>
        public MillingDataInfo()
        {
            // Every id starts as the all-zero GUID string and JobId starts at -1, so "not
            // assigned" can be recognised without null checks.
            Guid uuid = Guid.Empty;
            MillingId = uuid.ToString();
            uuid = Guid.Empty;
            UsedMaterialId = uuid.ToString();
            JobId = -1L;
            JobResult = JobResultEnum.None;
            uuid = Guid.Empty;
            UserId = uuid.ToString();
            // Created is in UTC, unlike Job's times, which use local time.
            Created = System.DateTime.UtcNow;
        }

        /// <summary>
        /// 加工ファイルのフルパス名
        /// </summary>
        public string MillingFile { get; set; }

        /// <summary>
        /// 加工ファイルのファイルID
        /// </summary>
        public string MillingId { get; set; }

        /// <summary>
        /// 素材のID
        /// </summary>
        public string UsedMaterialId { get; set; }

        /// <summary>
        /// 素材の種類
        /// </summary>
        public string MaterialType { get; set; }

        /// <summary>
        /// 素材の製品名
        /// </summary>
        public string MaterialProductName { get; set; }

        /// <summary>
        /// 素材の大きさ
        /// </summary>
        public string MaterialSize { get; set; }

        /// <summary>
        /// 素材の形
        /// </summary>
        public string MaterialShape { get; set; }

        /// <summary>
        /// 切削に使用した素材の面積割合
        /// </summary>
        ///  面積割合 = (切削に使用した面積) / (素材面積 - 固定面積) x 100 (%)
        public int UsedAreaPercent { get; set; }

        /// <summary>
        /// 適用歯の情報
        /// </summary>
        public List<ApplicationInfo> Applications { get; set; }

        /// <summary>
        /// ジョブID
        /// </summary>
        public long JobId { get; set; }

        /// <summary>
        /// コントローラでの加工結果
        /// </summary>
        public JobResultEnum JobResult { get; set; }

        /// <summary>
        /// CPU固有番号
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// ユーザーID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 作成日時
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// 加工ファイルのフルパス名
        /// </summary>
        public string MillingFilePath { get; set; }
    }
}
