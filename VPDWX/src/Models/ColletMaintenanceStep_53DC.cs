/*
 * Collet maintenance steps without the coolant visual test, so shared names carry other numbers:
 * POST_MOVING is 5 here and 8 in ColletMaintenanceStep.
 */
namespace VPDWX.Models
{
    /// <summary>
    /// コレットメンテナンスのステップを定義した列挙型
    /// </summary>
    public enum ColletMaintenanceStep_53DC
    {
        NOT_EXECUTING = 0,
        MOVING = 1,
        WAIT_FOR_COVER_OPEN = 2,
        WAIT_FOR_COVER_CLOSE = 3,
        SELECT_DUMMY_PIN = 4,
        POST_MOVING = 5,
        MAINTENANCE_END = 6,
        SCAN_COLLET_POS = 7,
        REQUEST_RETRY = 8,
        WAIT_COVER_CLOSE_FOR_RETRY = 9,
    }
} // namespace VPDWX.Models
