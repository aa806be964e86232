/*
 * Steps of coolant replacement; each name has the same value as in CoolantFilterReplacementStep,
 * from 0 through 8.
 */
namespace VPDWX.Models
{
    /// <summary>
    /// 冷却水交換メンテナンスのステップを定義した列挙型
    /// </summary>
    public enum CoolantReplacementStep
    {
        NOT_EXECUTING = 0,
        WAIT_TANK_DETACH = 1,
        WAIT_TANK_ATTACH = 2,
        WAIT_START_COOLANT_VISUAL_TEST = 3,
        PREPARE_COOLANT_VISUAL_TEST = 4,
        WAIT_END_COOLANT_VISUAL_TEST = 5,
        MEASURE_WATERFLOW_SENSOR = 6,
        POST_MOVING = 7,
        MAINTENANCE_END = 8
    }
} // namespace VPDWX.Models
