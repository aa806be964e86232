namespace VPDWX.Models
{
    /// <summary>
    /// Adapter IDコードの読込み結果値用型定義
    /// JOB発行時にこの値を指定しますのでINT型への実装は必要ありません
    /// </summary>
    public enum AdapterIdInfo
    {
        /// <summary> IDコード未登録
        /// </summary>
        NONE = 0,
        /// <summary> IDコード有効値 最小値
        /// </summary>
        MIN = 1,
        /// <summary> IDコード有効値 最大値
        /// </summary>
        MAX = 100,
        /// <summary> 読み取ったがどの登録情報に該当するか分からない
        /// </summary>
        UNKNOWN = 124,
        /// <summary> 読込中
        /// </summary>
        READING = 125,
        /// <summary> エラー
        /// </summary>
        ERROR = 126,
        /// <summary> センサー治具
        /// </summary>
        SENSING_JIG = 127,
    }
}
