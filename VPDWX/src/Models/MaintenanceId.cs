namespace VPDWX.Models
{
    /// <summary>
    /// Identifies maintenance operations by number in two blocks, 0 to 19 and 1000 to 1009, with
    /// NONE as 0 and the default value.
    /// </summary>
    public enum MaintenanceId
    {
        NONE = 0,
        AUTOMATIC_CORRECTION = 1,
        SPINDLE_RUN_IN = 2,
        MOVE_TO_SPINDLE_REPLACEMENT_POSITION = 3,
        TOOL_CHANGE_TEST = 4,
        OPEN_COLLET = 5,
        CLOSE_COLLET = 6,
        MOVE_TO_CLEANING_POSITION = 7,
        EMERGENCY_TOOL_RELEASE = 8,
        MOVE_TO_VIEW = 9,
        CHECK_DISC_ADAPTER = 10,
        MOVE_TO_PACKING_POSITION = 11,
        COOLANT_DRAINING = 12,
        COLLET_MAINTENANCE = 13,
        COOLANT_FLOW_CHECK = 14,
        COOLANT_REPLACEMENT = 15,
        COOLANT_FILTER_REPLACEMENT = 16,
        FORCE_TOOL_RELEASE = 17,
        CHANGER_AGING_L = 18,
        SIMPLE_AUTOMATIC_CORRECTION = 19,

        /// <summary>
        /// Values 20 to 999 are unused, so the first block can grow by up to 980 members before it
        /// reaches this second block.
        /// </summary>
        RESET_SPINDLE_WORK_TIME = 1000,
        RESET_CLEANING_TOOL_WORK_TIME = 1001,
        RESET_WORK_TIME = 1002,
        CLEANING = 1003,
        SPINDLE_RUN_IN_SHORT = 1004,
        SPINDLE_RUN_IN_LONG = 1005,
        EMERGENCY_ADAPTER_RELEASE = 1006,
        MANUAL_CORRECTION = 1007,
        CUSTOM_ADJUSTMENT = 1008,
        TEMPERATURE_CHANGE_CORRECTION = 1009
    }
}
