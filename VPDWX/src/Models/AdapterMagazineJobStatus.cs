namespace VPDWX.Models
{
    /// <summary>
    /// アダプターマガジンジョブステータス型
    /// 以下の通り状態を持つ
    /// ADAPTER_STATUS_NO_USE：	ADAPTER ID　未登録の為　使用不可（DEFAULT）
    /// ADAPTER_STATUS_USE_YET：	使用可能（初期値）
    /// ADAPTER_STATUS_COMPLETED：	加工完了（加工終了後に使用できない状態にするため）
    /// ADAPTER_STATUS_MILLING：	加工中（加工前チェックの為）
    /// </summary>
    public enum AdapterMagazineJobStatus
    {
        /// <summary>
        /// ADAPTE ID　未登録の為　使用不可（DEFAULT）
        /// </summary>
        NO_USE = 0,
        /// <summary>
        /// 使用可能（初期値）
        /// </summary>
        USE_YET = 1,
        /// <summary>
        /// 加工完了（加工終了後に使用できない状態にするため）
        /// </summary>
        COMPLETED = 2,
        /// <summary>
        /// 加工中（加工前チェックの為）
        /// </summary>
        MILLING = 3
    }
}
