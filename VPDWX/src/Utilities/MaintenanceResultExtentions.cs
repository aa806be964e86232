/*
 * Turns a maintenance outcome into a message template read from the MainTable string resources;
 * ShowMaintenanceResult fills the template's {0} with the sequence name through string.Format,
 * unless a model-specific override text applies.
 */
using VPDWX.Models;

namespace VPDWX.Utilities
{
    static class MaintenanceResultExtentions
    {
        /// <summary>
        /// Returns the template for the given result by a fixed key lookup; a key missing from
        /// MainTable yields an empty string, because StringTable.Get starts from an empty value and
        /// only replaces it on an exact key match.
        /// </summary>
        public static string MaintenanceResultFormat(this MaintenanceResult result)
        {
            // Starts empty so that a case which assigns nothing, NOT_COMPLETED below, returns an
            // empty string rather than a template.
            string format = string.Empty;

            switch (result)
            {
                case MaintenanceResult.SUCCESS:
                    format = StringTable.Get("MainTable", "Main_SequenceSuccess");
                    break;
                case MaintenanceResult.UNKNOWN:
                    format = StringTable.Get("MainTable", "Main_SequenceUnknown");
                    break;
                case MaintenanceResult.CANCELED:
                    format = StringTable.Get("MainTable", "Main_SequenceCancel");
                    break;
                // CANCELED and ABORTED share one text, so the user sees the same wording either
                // way; ShowMaintenanceResult also shows both as a warning rather than an error.
                case MaintenanceResult.ABORTED:
                    format = StringTable.Get("MainTable", "Main_SequenceCancel");
                    break;
                case MaintenanceResult.DISCONNECTED:
                    format = StringTable.Get("MainTable", "Main_SequenceUSBDisconnect");
                    break;
                case MaintenanceResult.FATAL_ERROR:
                    format = StringTable.Get("MainTable", "Main_SequenceError");
                    break;
                // FATAL_ERROR and SYSTEM_ERROR share the generic sequence error text, so the
                // message does not tell them apart.
                case MaintenanceResult.SYSTEM_ERROR:
                    format = StringTable.Get("MainTable", "Main_SequenceError");
                    break;
                case MaintenanceResult.COVER_OPEN:
                    format = StringTable.Get("MainTable", "Main_SequenceCoverOpen");
                    break;
                case MaintenanceResult.DISC_ADAPTER_NOT_FOUND:
                    format = StringTable.Get("MainTable", "Main_SequenceDiscAdapterNotFound");
                    break;
                case MaintenanceResult.CORRECTION_JIG_NOT_FOUND:
                    format = StringTable.Get("MainTable", "Main_SequenceDiscAdapterNotFound");
                    break;
                case MaintenanceResult.INVALID_VALUE:
                    format = StringTable.Get("MainTable", "Main_SequenceInvalidSensing");
                    break;
                case MaintenanceResult.DETECTION_PIN_UNDETECTED:
                    format = StringTable.Get("MainTable", "Main_SequenceDetectPinUndetected");
                    break;
                case MaintenanceResult.DETECTION_PIN_ERROR:
                    format = StringTable.Get("MainTable", "Main_SequenceDetectPinError");
                    break;
                case MaintenanceResult.SCAN_HIT_FIRST:
                    format = StringTable.Get("MainTable", "Main_SequenceScanHitFirst");
                    break;
                case MaintenanceResult.SCAN_RELEASE_FAILURE:
                    format = StringTable.Get("MainTable", "Main_SequenceScanReleaseFailure");
                    break;
                case MaintenanceResult.SCAN_HIT_FAILURE:
                    format = StringTable.Get("MainTable", "Main_SequenceScanHitFailure");
                    break;
                case MaintenanceResult.BUTTON_PRESSED:
                    format = StringTable.Get("MainTable", "Main_SequenceButtonPressed");
                    break;
                case MaintenanceResult.USB_COMM_FAILURE:
                    format = StringTable.Get("MainTable", "Main_SequenceUSBCommFailure");
                    break;
                case MaintenanceResult.COMMUNICATION_FAILURE:
                    format = StringTable.Get("MainTable", "Main_SequenceCommunicationFailure");
                    break;
                case MaintenanceResult.COOLANT_TANK_DETACHED:
                    format = StringTable.Get("MainTable", "Main_SequenceCoolantTankDetached");
                    break;
                case MaintenanceResult.FIRMWARE_VERSION_MISMATCH:
                    format = StringTable.Get("MainTable", "Main_SequenceFirmwareVersionMismatch");
                    break;
                case MaintenanceResult.HOLDING_TOOL:
                    format = StringTable.Get("MainTable", "Main_SequenceHoldingTool");
                    break;
                case MaintenanceResult.NOT_HOLD_DUMMY_PIN:
                    format = StringTable.Get("MainTable", "Main_SequenceNotHoldDummyPin");
                    break;
                case MaintenanceResult.DUMMY_PIN_UNDETECTED:
                    format = StringTable.Get("MainTable", "Main_SequenceDummyPinUndetected");
                    break;
                case MaintenanceResult.CORRECTION_VERSION_MISMATCH:
                    format = StringTable.Get("MainTable", "Main_SequenceCorrectionVersionMismatch");
                    break;
                case MaintenanceResult.MAIN_CLAMP_ADAPTER_EXIST:
                    format = StringTable.Get("MainTable", "Main_SequenceMainClampAdapterExist");
                    break;
                // NOT_COMPLETED assigns nothing, so the method returns the initial empty string,
                // and string.Format on that empty template gives an empty message.
                case MaintenanceResult.NOT_COMPLETED:
                    break;
                // Any value not named above, including one added to the enum later, is given the
                // same key as UNKNOWN.
                default:
                    format = StringTable.Get("MainTable", "Main_SequenceUnknown");
                    break;
            }

            // ShowMaintenanceResult uses the result as a composite format: a template such as "{0}
            // finished." with sequence string "Spindle run-in" becomes "Spindle run-in finished.";
            // string.Format throws FormatException if the resource text holds unbalanced braces or
            // an index above {0}.
            return format;
        }

    }
}
