/*
 * Numbers the collet maintenance steps in their running order. SCAN_COLLET_POS (10) and
 * REQUEST_RETIGHTENING (11) follow MAINTENANCE_END by value, not by position in the sequence.
 */
namespace VPDWX.Models
{
    /// <summary>
    /// コレットメンテナンスのステップを定義した列挙型
    /// </summary>
    public enum ColletMaintenanceStep
    {
        NOT_EXECUTING = 0,
        MOVING = 1,
        WAIT_FOR_COVER_OPEN = 2,
        WAIT_FOR_COVER_CLOSE = 3,
        SELECT_DUMMY_PIN = 4,
        WAIT_START_COOLANT_VISUAL_TEST = 5,
        PREPARE_COOLANT_VISUAL_TEST = 6,
        WAIT_END_COOLANT_VISUAL_TEST = 7,
        POST_MOVING = 8,
        MAINTENANCE_END = 9,
        SCAN_COLLET_POS = 10, // パワーボール回転前 TagID読み取り
        REQUEST_RETIGHTENING = 11, // 締め直し要求(締め直しダイアログ表示中)
    }
} // namespace VPDWX.Models
