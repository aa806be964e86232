namespace VPDWX.Models
{
    /// <summary>
    /// Outcome codes of a maintenance run: NOT_COMPLETED is 0 and the default, SUCCESS is 1, and
    /// the rest name other outcomes.
    /// </summary>
    public enum MaintenanceResult
    {
        NOT_COMPLETED = 0,
        SUCCESS = 1,
        UNKNOWN = 2,
        CANCELED = 3,
        ABORTED = 4,
        DISCONNECTED = 5,
        FATAL_ERROR = 6,
        SYSTEM_ERROR = 7,
        COVER_OPEN = 8,
        DISC_ADAPTER_NOT_FOUND = 9,
        CORRECTION_JIG_NOT_FOUND = 10,
        INVALID_VALUE = 11,
        DETECTION_PIN_UNDETECTED = 12,
        DETECTION_PIN_ERROR = 13,
        SCAN_HIT_FIRST = 14,
        SCAN_RELEASE_FAILURE = 15,
        SCAN_HIT_FAILURE = 16,
        BUTTON_PRESSED = 17,
        USB_COMM_FAILURE = 18,
        UNKNOWN_CLAMP = 19,
        COMMUNICATION_FAILURE = 20,
        SENSOR_ERROR = 21,
        FILE_IO_ERROR = 22,
        COOLANT_TANK_DETACHED = 23,
        FIRMWARE_VERSION_MISMATCH = 24,
        HOLDING_TOOL = 25,
        NOT_HOLD_DUMMY_PIN = 26,
        DUMMY_PIN_UNDETECTED = 27,
        CORRECTION_VERSION_MISMATCH = 28,
        MAIN_CLAMP_ADAPTER_EXIST = 29,

        /// <summary>
        /// A second block starts at 1000; values 30 to 999 are unused, so 970 codes remain free
        /// after MAIN_CLAMP_ADAPTER_EXIST.
        /// </summary>
        API_CALL_FAILURE = 1000,
        COOLANT_FLOW_ABNORMAL = 1001,
    }
}
