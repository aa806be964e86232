/*
 * Steps of the coolant flow check, numbered from NOT_EXECUTING 0 to MAINTENANCE_END 4.
 */
namespace VPDWX.Models
{
    /// <summary>
    /// 冷却水フローチェックコのステップを定義した列挙型
    /// </summary>
    public enum CoolantFlowCheckStep
    {
        NOT_EXECUTING = 0,
        MOVING = 1,
        WAIT_END = 2,
        POST_MOVING = 3,
        MAINTENANCE_END = 4
    }
} // namespace VPDWX.Models
