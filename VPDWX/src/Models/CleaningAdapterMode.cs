namespace VPDWX.Models
{
    /// <summary>
    /// アダプタークリーニングモード
    /// </summary>
    public enum CleaningAdapterMode
    {
        /// <summary>
        /// Values are implicit: STANDARD 0, HIGH_QUALITY 1, FAST 2.
        /// </summary>
        STANDARD,       // スタンダードモード
        HIGH_QUALITY,   // ハイクオリティモード
        FAST            // スピードモード
    }
}
