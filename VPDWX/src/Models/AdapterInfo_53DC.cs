/*
 * Variant of AdapterInfo for a model whose clamp IDs are the decimal text of AdapterIdInfo values:
 * the none marker becomes that enum's NONE number, and three more status codes are also read as no
 * usable adapter.
 */
using Livet;
using System;

namespace VPDWX.Models
{
    public class AdapterInfo_53DC : AdapterInfo
    {
        #region プロパティ

        /// <summary>
        /// Replaces the base "-" marker, so Clear writes this number into both clamp IDs.
        /// </summary>
        protected override string ADAPTER_NONE { get; } = Convert.ToInt32(AdapterIdInfo.NONE).ToString();
        private readonly string ADAPTER_UNKNOWN = Convert.ToInt32(AdapterIdInfo.UNKNOWN).ToString();
        private readonly string ADAPTER_READING = Convert.ToInt32(AdapterIdInfo.READING).ToString();
        private readonly string ADAPTER_ERROR   = Convert.ToInt32(AdapterIdInfo.ERROR).ToString();

        #endregion プロパティ

        #region コンストラクタ

        public AdapterInfo_53DC(int discAdapterStockerSize)
            : base(discAdapterStockerSize)
        {
        }

        #endregion コンストラクタ

        #region メソッド

        /// <summary>
        /// A clamp counts as holding an adapter only if its ID matches none of the four status
        /// numbers and is not empty; the previous-ID check below uses the same rule.
        /// </summary>
        public override bool IsAdapterSetInMainClamp()
        {
            return
            (
                MainClampId != ADAPTER_NONE &&
                MainClampId != ADAPTER_UNKNOWN &&
                MainClampId != ADAPTER_READING &&
                MainClampId != ADAPTER_ERROR &&
                !string.IsNullOrEmpty(MainClampId)
            );
        }

        public override bool IsLastAdapterSetInMainClamp()
        {
            return
            (
                LastMainClampId != ADAPTER_NONE &&
                LastMainClampId != ADAPTER_UNKNOWN &&
                LastMainClampId != ADAPTER_READING &&
                LastMainClampId != ADAPTER_ERROR &&
                !string.IsNullOrEmpty(LastMainClampId)
            );
        }

        #endregion メソッド
    }
}
