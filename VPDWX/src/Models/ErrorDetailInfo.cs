/*
 * Data holder for one error record: when it occurred and was resolved, its ID and parameter, a
 * material name, a BurName and a duration. It has no logic; unset dates stay DateTime.MinValue and
 * unset strings stay null.
 */
using System;

namespace VPDWX.Models
{
    public class ErrorDetailInfo
    {
        #region コンストラクタ

        public ErrorDetailInfo()
        {
        }

        #endregion コンストラクタ

        #region アクセサ

        public DateTime OccurenceDate { get; set; }        /// < 日付

        public DateTime ResolvedDate { get; set; }        /// < 日付

        public Int32 ErrorId { get; set; }        /// < エラーID

        public Int32 ErrorParam { get; set; }        /// < エラーパラメータ

        public String MaterialName { get; set; }        /// < ユーザの指定します素材名

        public String BurName { get; set; }        /// < 素材ストッカ番号

        public TimeSpan Period { get; set; }        /// < 時間

        #endregion アクセサ
    }
}
