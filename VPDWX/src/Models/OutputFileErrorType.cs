namespace VPDWX.Models
{
    /// <summary>
    /// 出力エラーの種類を定義した列挙型です。
    /// </summary>
    public enum OutputFileErrorType
    {
        /// <summary>
        /// 異常なし
        /// </summary>
        NONE, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 出力ファイルのパスが未設定
        /// </summary>
        NO_FILE_PATH, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 出力ファイルのファイル名が長い
        /// </summary>
        LONG_FILE_NAME, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 出力ファイルが存在しない
        /// </summary>
        FILE_NOT_EXIST, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 出力ファイルが空
        /// </summary>
        EMPTY_FILE, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 出力中
        /// </summary>
        OUTPUTTING, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 一時ファイルの作成不可
        /// </summary>
        TEMP_FILE_CREATE, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// アダプタ測定種類オーバー
        /// </summary>
        MANY_ADAPTER_ID, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 自動補正未実施
        /// </summary>
        NO_AUTOMATIC_CORRECTION, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// DiscChangerRunIn未実施最終回転数60以下(L)
        /// </summary>
        NO_CHANGER_AGING_L, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 出力OP用キャンセル動作中
        /// </summary>
        CANCELING, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 通信異常
        /// </summary>
        CONNECTION, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 加工指示の種類が切り替わった
        /// </summary>
        MILLING_COMMAND_TYPE, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// ITC使用ストッカ番号誤使用
        /// </summary>
        INVALID_ITC_STOCKER_NUMBER, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// ストッカ番号未記載等
        /// </summary>
        INVALID_STOCKER_NUMBER, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// 空きメモリ不足
        /// </summary>
        MEMORY, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// アダプタ測定失敗
        /// </summary>
        ADAPTER_CHECK, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// アダプタが見つからない
        /// </summary>
        ADAPTER_NOT_FOUND, // NOLINT(readability-identifier-naming)

        /// <summary>
        /// ファイル操作失敗
        /// </summary>
        UNKNOWN,
    }
}
