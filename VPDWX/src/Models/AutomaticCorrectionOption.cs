using System;

namespace VPDWX.Models
{
    /// <summary>
    /// 4ピース自動補正のオプションを定義した列挙型
    /// </summary>
    [Flags] // フラグ型の定義 複数の値を持たせることができます
    public enum AutomaticCorrectionOption
    {
        // 各フラグ値は、2のべき乗で定義されているためファイルを作る場合、一意に値をとることができます
        NONE = 0, // 未使用
        /// <summary>
        /// Flags are powers of two so they can be combined, e.g. CLEAR_FIRST | WITH_DUMMY_PIN = 5.
        /// </summary>
        CLEAR_FIRST = 1, // 作業データを削除してから作成
        DETAIL_PROCESS_LOG = 2, // 出力中に詳細な途中経過を出力するかどうか
        WITH_DUMMY_PIN = 4 // ダミーピンを使うかどうか
    }
}
