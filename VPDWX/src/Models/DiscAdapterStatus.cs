namespace VPDWX.Models
{
    /// <summary>
    /// ディスクアダプタージョブ状態配列型
    /// </summary>
    public enum DiscAdapterStatus
    {
        /// <summary>
        /// 未検知（初期値＋LED_BIT OFF）
        /// </summary>
        NOT_SET = 0,
        /// <summary>
        /// 使用不可（LED_BIT ON かつ 本体側へ非存在情報を返す）
        /// </summary>
        NO_USE,
        /// <summary>
        /// 加工開始前（使用可能な状態・ジョブ開始前　使用可）
        /// </summary>
        USE_YET,
        /// <summary>
        /// 加工完了（本体側で使用不可から使用可能な状態へ移行させない）
        /// </summary>
        COMPLETED,
        /// <summary>
        /// 加工中（本体側へ加工中情報を返す）
        /// </summary>
        MILLING
    }
}
