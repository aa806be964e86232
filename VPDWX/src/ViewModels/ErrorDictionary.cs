/*
 * Maps a machine error code and its extra parameter to a localized message text for a given model.
 * GetErrorMessage asks GetResourceKey for a resource key and reads that key's text from the string
 * table. If the error id has a formatter in _dicReplaceParameter, it then fills the text's
 * placeholder with an axis name, stocker number or adapter ID decoded from the parameter.
 * GetResourceKey walks the model's ordered list of dictionaries, model-specific first and the
 * shared one last, and in each tries an (id, parameter) pair before the bare id. All tables are
 * built once in the static constructor and are only read afterwards.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using VPDWX.Models;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// Errorの種類を連想した文字列を返す
    /// </summary>
    public static class ErrorDictionary
    {
        // 見つからない場合、デフォルトで使われるリソースキー
        private const string UnknonErrorResourceKey = "Error_Unknown";
        /// <summary>
        /// base文字列に空引数は入れず、要素ごとの条件で入れる（複数引数の場合、存在しない空引数だけを取得するに対して相性が悪い）
        /// </summary>
        private static Dictionary<uint, Func<string, uint, string, string>> _dicReplaceParameter;

        /// <summary>
        /// Bit flags for the axis field of the parameter; each set bit adds one member name in
        /// GetAxisName, so 3 becomes "XY".
        /// </summary>
        [Flags]
        private enum Axis
        {
            None = 0,
            X = 1,
            Y = 2,
            Z = 4,
            A = 8,
            B = 16
        }
        /// <summary>
        /// Bit flags for the disc changer axes, decoded the same way by GetDiscChangerAxisName, so
        /// 6 becomes "TR".
        /// </summary>
        [Flags]
        private enum ChangerAxis
        {
            None = 0,
            L = 1,
            T = 2,
            R = 4,
            M = 8
        }

        /// <summary>
        /// Runs once, before the class is first used. _dicErrorsPerModel stores references to the
        /// four resource dictionaries, so it must be built after they are assigned; built earlier,
        /// its lists would hold nulls. A repeated key in any initializer throws, and that shows up
        /// as a TypeInitializationException on every later call into the class.
        /// </summary>
        static ErrorDictionary()
        {
            // Formatters are keyed by bare error id only, so a formatter runs whichever resource
            // key the lookup chose, including model-specific variants and the unknown-error
            // fallback. Each formatter takes the loaded text, the raw parameter and the model
            // name; ids without an entry keep the text untouched.
            _dicReplaceParameter = new Dictionary<uint, Func<string, uint, string, string>>()
            {
                { (uint)MillingMachine.ErrorState.ERR_FIND_AXIS_LIMIT, AddAxisName },
                { (uint)MillingMachine.ErrorState.ERR_AXIS_OUT_OF_RANGE, AddAxisName },
                { (uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, AddStockerNumber },
                { (uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_BROKEN, AddStockerNumber },
                { (uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_SLIP, AddStockerNumber },
                { (uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_LONG, AddStockerNumber },
                { (uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_SHORT, AddStockerNumber },
                { (uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_NO, AddStockerNumber },
                { (uint)MillingMachine.ErrorState.ERR_RELEASE_REFERENCE_ADAPTER, AddAdapterID },
                { (uint)MillingMachine.ErrorState.ERR_ADAPTER_ERROR_STATE_NO, AddAdapterID },
                { (uint)MillingMachine.ErrorState.ERR_FAILED_TO_DETECT_ADAPTER, AddAdapterID },
                { (uint)MillingMachine.ErrorState.ERR_DETACH_LIMIT_CHANGER, AddDiscChangerAxisName },
                { (uint)MillingMachine.ErrorState.ERR_READING_ADOPTER_ID, AddDiscChangerAxisName }
            };
            // Shared table, searched last for every model. Keys are either a boxed uint error id
            // or a Tuple<uint, uint> of (id, parameter); both compare by value, so a lookup with a
            // newly built tuple still finds an entry here. Tuple keys let the parameter pick the
            // message, as for the cover-open and crash errors.
            dictCommon = new Dictionary<object, string>() {
                {(uint)MillingMachine.ErrorState.ERR_FIND_AXIS_LIMIT, "Error_FindAxisLimit"},
                {(uint)MillingMachine.ErrorState.ERR_NVRAM, "Error_NVRAM"},
                {(uint)MillingMachine.ErrorState.ERR_AXIS_OUT_OF_RANGE, "Error_AxisMotor"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_COVER_OPEN, (uint)MillingMachine.CoverOpenErrorState.ERR_COVER_OPEN_DWX_GENERAL), "Error_CoverOpen"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_COVER_OPEN, (uint)MillingMachine.CoverOpenErrorState.ERR_COVER_OPEN_DWX_CHANGER), "Error_CoverOpenChanger"},
                {(uint)MillingMachine.ErrorState.ERR_ATC_CHUCK_TIMEOUT, "Error_ATCChuckTimeout"},
                {(uint)MillingMachine.ErrorState.ERR_ATC_CHUCK_SENSOR, "Error_ATCChuckSensor"},
                {(uint)MillingMachine.ErrorState.ERR_ATC_CHUCK_MOTOR_CURRENT, "Error_ATCChuckMotorCurrent"},
                {(uint)MillingMachine.ErrorState.ERR_ATC_CHUCK_MOTOR_DRIVER, "Error_ATCChuckMotorDriver"},
                {(uint)MillingMachine.ErrorState.ERR_ATC_TOOL_SENSOR, "Error_ATCToolSensor"},
                {(uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, "Error_ATCReleaseTool"},
                {(uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_BROKEN, "Error_ATCBrokenTool"},
                {(uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_SLIP, "Error_ATCSLIPTool"},
                {(uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_LONG, "Error_ATCLongTool"},
                {(uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_SHORT, "Error_ATCShortTool"},
                {(uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_NO, "Error_ATCNoTool"},
                {(uint)MillingMachine.ErrorState.ERR_RML_PARAM_NUM, "Error_RMLNumberOfParameters"},
                {(uint)MillingMachine.ErrorState.ERR_RML_PARAM_RANGE, "Error_RMLOutOfRange"},
                {(uint)MillingMachine.ErrorState.ERR_RML_NO_COMMAND, "Error_RMLNoInstruction"},
                {(uint)MillingMachine.ErrorState.ERR_NC_NO_COMMAND, "Error_NCCodeNoInstruction"},
                {(uint)MillingMachine.ErrorState.ERR_NC_NO_PARAM, "Error_NCCodeNoParameter"},
                {(uint)MillingMachine.ErrorState.ERR_NC_CANNT_EXECUTE, "Error_NCCodeCannotExecute"},
                {(uint)MillingMachine.ErrorState.ERR_SPINDLE_OUT_OF_LOAD, "Error_SpindleLoad"},
                {(uint)MillingMachine.ErrorState.ERR_SPINDLE_MOTOR_ERROR, "Error_SpindleMotorCurrent"},
                {(uint)MillingMachine.ErrorState.ERR_SPINDLE_MOTOR_TEMPERATURE, "Error_SpindleMotorOverheat"},
                {(uint)MillingMachine.ErrorState.ERR_SPINDLE_HALL, "Error_SpindleHallSensor"},
                {(uint)MillingMachine.ErrorState.ERR_SPINDLE_TURN, "Error_SpindleTurn"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_CRASH, (uint)MillingMachine.CrashErrorState.ERR_CRASH_DWX_CHANGER), "Error_MechanicalCollision"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_CRASH, (uint)MillingMachine.CrashErrorState.ERR_CRASH_DWX_DISC_CHANGER), "Error_MechanicalCollisionChanger"},
                {(uint)MillingMachine.ErrorState.ERR_IONIZER, "Error_Ionizer"},
                {(uint)MillingMachine.ErrorState.ERR_DUSTCOLLECT, "Error_DustCollection"},
                {(uint)MillingMachine.ErrorState.ERR_IO_COMMUNICATE, "Error_ControlBoard"},
                {(uint)MillingMachine.ErrorState.ERR_COOLANT_LK, "Error_CoolantFlow"},
                {(uint)MillingMachine.ErrorState.ERR_COOLANT_TANK_DETACH, "Error_CoolantTankDetach"},
                {(uint)MillingMachine.ErrorState.ERR_MILLINGBUR_NOT_SELECTED, "Error_MillingburNotSelect"},
                {(uint)MillingMachine.ErrorState.ERR_WATER_LEAK, "Error_WaterLeak"},
                {(uint)MillingMachine.ErrorState.ERR_FAILED_TO_WRITE__TOOL_CORRECTION, "Error_CorrectionExecute"},
                {(uint)MillingMachine.ErrorState.ERR_MINCLIP_REMOVED, "Error_ZMinClipOut"},
                {(uint)MillingMachine.ErrorState.ERR_MOTOR_VOLTAGE, "Error_MotorVoltage"},
                {(uint)MillingMachine.ErrorState.ERR_SYNC_RUN, "Error_SyncRun"},
                {(uint)MillingMachine.ErrorState.ERR_SD, "Error_SD"},
                {(uint)MillingMachine.ErrorState.ERR_RELEASE_REFERENCE_ADAPTER, "Error_ReleaseAdapter"},
                {(uint)MillingMachine.ErrorState.ERR_ADAPTER_ERROR_STATE_NO, "Error_NoAdapter"},
                {(uint)MillingMachine.ErrorState.ERR_FAILED_TO_DETECT_ADAPTER, "Error_FindAdapter"},
                {(uint)MillingMachine.ErrorState.ERR_FULL_ADAPTER, "Error_AdapterStockerFull"},
                {(uint)MillingMachine.ErrorState.ERR_SAME_ADAPTER, "Error_SameIDAdapter"},
                {(uint)MillingMachine.ErrorState.ERR_DETACH_LIMIT_CHANGER, "Error_FindAdapterStockerAxisLimit"},
                {(uint)MillingMachine.ErrorState.ERR_READING_ADOPTER_ID, "Error_AdapterStockerAxisMotor"},
                {(uint)MillingMachine.ErrorState.HEAD_BC_ERROR, "Error_BarcodeSensor"},
                {(uint)MillingMachine.ErrorState.EXTENDED_GPIO_COMMUNICATION_ERROR, "Error_GPIOExpander" },
                {(uint)MillingMachine.ErrorState.ERR_SPINDLE_PURGE_AIR_PRESSURE, "Error_SpindlePurgeAirPressure"}
            };

            // Entries here override dictCommon for the models listed with this table; a tuple
            // entry matches only when the parameter equals the given reason value exactly.
            dict52DC = new Dictionary<object, string>()
            {
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_CLEAN_ER8), "Error_ATCReleaseCleaningTool"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_NO, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_CLEAN_ER8), "Error_ATCNoCleaningTool"},
                {(uint)MillingMachine.ErrorState.ERR_SPINDLE_MISMATCH, "Error_SpindleMismatch"},
                {(uint)MillingMachine.ErrorState.ERR_COLLET_CANNOT_CLOSE, "Error_ColletCannotClose"},
            };
            // For the models listed with this table, the bare release-error entry here hides the
            // common one, so any release parameter not listed as a tuple gets this table's release
            // text. The 7u literals must stay uint, because a Tuple<uint, int> would never equal
            // the Tuple<uint, uint> built during lookup.
            dict42W = new Dictionary<object, string>()
            {
                {(uint)MillingMachine.ErrorState.ERR_ATC_CHUCK_TIMEOUT, "Error_ATCChuckSensorNotOn"},
                {(uint)MillingMachine.ErrorState.ERR_ATC_CHUCK_SENSOR, "Error_ATCChuckSensorNotOff"},

                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_7), "Error_ATCBrokenRootDummyPin"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_RELEASE), "Error_ATCReleaseDummyPin"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_1), "Error_ATCBrokenRootTool42W"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_2), "Error_ATCBrokenRootTool42W"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_3), "Error_ATCBrokenRootTool42W"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_4), "Error_ATCBrokenRootTool42W"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_5), "Error_ATCBrokenRootTool42W"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_6), "Error_ATCBrokenRootTool42W"},
                {(uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, "Error_ATCReleaseTool42W"},

                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_BROKEN, 7u), "Error_ATCBrokenDummyPin"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_SLIP, 7u), "Error_ATCSLIPDummyPin"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_LONG, 7u), "Error_ATCLongDummyPin"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_SHORT, 7u), "Error_ATCShortDummyPin"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_NO, 7u), "Error_ATCNoDummyPin"},

                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_CRASH, (uint)MillingMachine.CrashErrorState.ERR_CRASH_DWX_DISC_CHANGER), "Error_MechanicalCollisionInside"},
            };
            // Same pattern, with 16u as the parameter in the stocker entries. Tuple keys are tried
            // first within this dictionary, so the release error with parameter 16 yields the
            // dummy-pin text, while the release error with an unlisted parameter falls to this
            // table's bare-id release text.
            dict53DC = new Dictionary<object, string>()
            {
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_COVER_OPEN, (uint)MillingMachine.CoverOpenErrorState.ERR_COVER_OPEN_53DC_TOOLCHANGE_COVER_CLOSE), "Error_MillingOrToolCoverOpen"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_COVER_OPEN, (uint)MillingMachine.CoverOpenErrorState.ERR_COVER_OPEN_53DC_ADAPTERCHANGE_COVER_CLOSE_NOT_REQUIERD), "Error_AdapterCoverOpen"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_COVER_OPEN, (uint)MillingMachine.CoverOpenErrorState.ERR_COVER_OPEN_53DC_ADAPTERCHANGE_COVER_CLOSE_REQUIRED), "Error_AdapterCoverOpened"},
                {(uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, "Error_ATCReleaseTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_TOOLNUMBER_ZERO), "Error_ATCReleaseNoNumberTool"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, 16u), "Error_ATCReleaseDummyPin53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_1), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_2), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_3), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_4), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_5), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_6), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_7), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_8), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_9), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_10), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_11), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_12), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_13), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_14), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_NO_15), "Error_ATCBrokenRootTool53DC"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_RELEASE, (uint)MillingMachine.ReleaseToolOfStockerErrorState.ERR_REASON_BROKEN_DUMMY), "Error_ATCBrokenRootDummyPin53DC"},

                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_BROKEN, 16u), "Error_ATCBrokenDummyPin"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_SLIP, 16u), "Error_ATCSLIPDummyPin"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_LONG, 16u), "Error_ATCLongDummyPin"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_SHORT, 16u), "Error_ATCShortDummyPin"},
                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_TOOL_RELEASE_STOCKER_ERROR_STATE_NO, 16u), "Error_ATCNoDummyPin"},

                {(uint)MillingMachine.ErrorState.ERR_RML_PARAM_RANGE, "Error_RMLOutOfRangeOrITC"},
                {(uint)MillingMachine.ErrorState.ERR_NC_NO_PARAM, "Error_NCCodeNoParameterOrITC"},

                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_SPINDLE_TURN, (uint)MillingMachine.SpindleHallErrorState.ERR_SPINDLE_HALL_MILLING), "Error_SpindleStopDuringMilling"},

                {Tuple.Create((uint)MillingMachine.ErrorState.ERR_DUSTCOLLECT, (uint)MillingMachine.DustcollectErrorState.ERR_DUSCOLLECT_FILTER), "Error_DustCollectionFilter" },
                {(uint)MillingMachine.ErrorState.ERR_MACHINE_AIR_NOT_DETECTED, "Error_MillingAreaAirPressure"}
            };
            // Maps an exact, case-sensitive model name to its search list. Order matters: the
            // model-specific dictionary comes first, so its entries win over dictCommon. Several
            // names share the same dictionary instances, and any name not present here resolves to
            // the unknown-error key.
            _dicErrorsPerModel = new Dictionary<string, List<Dictionary<object, string>>>()
            {
                {"DWX-52DC", new List<Dictionary<object, string>>(){dict52DC, dictCommon}},
                {"DWX-52D", new List<Dictionary<object, string>>(){dict52DC, dictCommon}},
                {"DWX-52DCi", new List<Dictionary<object, string>>(){dict52DC, dictCommon}},
                {"DWX-42W", new List<Dictionary<object, string>>(){dict42W, dictCommon}},
                {"DWX-42Wi", new List<Dictionary<object, string>>(){dict42W, dictCommon}},
                {"DWX-53DC", new List<Dictionary<object,string>>() {dict53DC, dictCommon} }
            };
        }

        /// <summary>
        /// 軸名をparameterから変換して、msgに入れて戻す
        /// </summary>
        /// <param name="msg">元となる文字列</param>
        /// <param name="parameter">DGSCCMLIBから来たORして返ってきた軸名</param>
        /// <param name="model">機種名</param>
        /// <returns>msgに軸名を入れて返す</returns>
        private static string AddAxisName(string msg, uint parameter, string model)
        {
            // Replaces the {0} placeholder in the text with the decoded axis letters. A text
            // without a placeholder comes back unchanged, while a malformed brace sequence makes
            // string.Format throw.
            return string.Format(msg, GetAxisName(parameter));
        }
        /// <summary>
        /// ストッカー番号をparameterから取得して、msgに入れて戻す
        /// </summary>
        /// <param name="msg">元となる文字列</param>
        /// <param name="parameter">DGSCCMLIBから来た値</param>
        /// <param name="model">機種名</param>
        /// <returns>msgにストッカー番号を入れて返す</returns>
        private static string AddStockerNumber(string msg, uint parameter, string model)
        {
            // Only the low byte is shown as the stocker number, so 0x0105 prints 5. The tuple
            // lookup in GetResourceKey still compares the whole parameter.
            return string.Format(msg, parameter & 0xFF);
        }
        /// <summary>
        /// adapter_IDをparameterから取得して、msgに入れて戻す
        /// </summary>
        /// <param name="msg">元となる文字列</param>
        /// <param name="parameter">DGSCCMLIBから来た値</param>
        /// <param name="model">機種名</param>
        /// <returns>msgにAdapterIDを入れて返す</returns>
        private static string AddAdapterID(string msg, uint parameter, string model)
        {
            // Exact string comparison against two model names; every other model takes the decimal
            // branch, including one that shares their resource table.
            if (model == "DWX-52DC" || model == "DWX-52DCi")
            {
                // The low byte is shown as a character, so 0x141 keeps 0x41 and prints "A".
                return string.Format(msg, ((char)(parameter & 0xFF)).ToString());
            }
            else
            {
                // The whole parameter is printed in decimal, so 0x141 prints "321".
                return string.Format(msg, parameter.ToString());
            }
        }
        /// <summary>
        /// 軸名をparameterから変換して、msgに入れて戻す
        /// </summary>
        /// <param name="msg">元となる文字列</param>
        /// <param name="parameter">DGSCCMLIBから来たORして返ってきた軸名</param>
        /// <param name="model">機種名</param>
        /// <returns>msgに軸名を入れて返す</returns>
        private static string AddDiscChangerAxisName(string msg, uint parameter, string model)
        {
            // Same formatting as AddAxisName but decodes the changer flags, so 9 gives "LM".
            return string.Format(msg, GetDiscChangerAxisName(parameter));
        }
        /// <summary>
        /// Axis Enum を加工する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>parameterからNameのみ返す</returns>
        private static string GetAxisName(uint parameter)
        {
            // The cast keeps bits that no member names; they are dropped because only the defined
            // values are tested, so 0x21 gives "X".
            Axis axis = (Axis)parameter;
            string axisName = string.Empty;
            // Enum.GetValues returns the members sorted by value, so letters appear in bit order:
            // 5 gives "XZ", and 0 gives an empty string.
            foreach (Axis item in Enum.GetValues(typeof(Axis)).Cast<Axis>())
            {
                if (axis.HasFlag(item))
                {
                    // HasFlag(None) is true for every value, so without this check every name
                    // would start with "None".
                    if (item != Axis.None)
                        axisName = axisName + item.ToString();
                }
            }
            return axisName;
        }
        /// <summary>
        /// ChangerAxis Enum を加工する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>parameterからNameのみ返す</returns>
        private static string GetDiscChangerAxisName(uint parameter)
        {
            // Mirrors GetAxisName for ChangerAxis: bits with no member are dropped, and 0 yields
            // an empty string.
            ChangerAxis axis = (ChangerAxis)parameter;
            string axisName = string.Empty;
            foreach (ChangerAxis item in Enum.GetValues(typeof(ChangerAxis)).Cast<ChangerAxis>())
            {
                if (axis.HasFlag(item))
                {
                    if (item != ChangerAxis.None)
                        axisName = axisName + item.ToString();
                }
            }
            return axisName;
        }

        #region Resource
        /// <summary>
        /// Filled only by the static constructor; shared by all models and searched last.
        /// </summary>
        private static Dictionary<object, string> dictCommon;
        private static Dictionary<object, string> dict52DC;
        private static Dictionary<object, string> dict42W;
        private static Dictionary<object, string> dict53DC;

        /// <summary>
        /// Per-model ordered search lists; the static constructor sets the priority order.
        /// </summary>
        private static Dictionary<string, List<Dictionary<object, string>>> _dicErrorsPerModel;
        #endregion

        /// <summary>
        /// Resolves a key by priority. Within each dictionary of the model's list, the exact (id,
        /// parameter) pair is tried before the bare id, and the first dictionary with either match
        /// wins, so a bare-id entry in the model-specific table beats a tuple entry in dictCommon.
        /// For a model using dict42W, the release error with a reason listed there gives that
        /// tuple's text, any other reason gives dict42W's bare-id text, and dictCommon's release
        /// entry is never reached.
        /// </summary>
        private static string GetResourceKey(string model, uint id, uint parameter)
        {
            // A model name not in the table falls back at once; a null model throws here, because
            // Dictionary rejects null keys.
            if (!_dicErrorsPerModel.ContainsKey(model))
            {
                return UnknonErrorResourceKey;
            }

            // 検索対象のリストの順序で優先度があるように配置している
            foreach (var modelDict in _dicErrorsPerModel[model])
            {
                // The key built here is a Tuple<uint, uint>, matching keys made with Tuple.Create
                // over two uint values. The boxed id in the next lookup likewise matches only keys
                // stored as uint.
                if (modelDict.TryGetValue(new Tuple<uint, uint>(id, parameter), out var message))
                {
                    return message;
                }
                else if (modelDict.TryGetValue(id, out message))
                {
                    return message;
                }
            }


            // Reached when no dictionary in the model's list holds the id in either form.
            return UnknonErrorResourceKey;
        }

        /// <summary>
        /// Public entry point. The formatter is chosen by id alone, so it runs even when the key
        /// fell back to the unknown error.
        /// </summary>
        public static string GetErrorMessage(string model, uint id, uint parameter)
        {
            string resourceKey = GetResourceKey(model, id, parameter);
            // The formatters below insert their value at {0} of the text returned here.
            string message = Utilities.StringTable.Get("ErrorTable", resourceKey);
            if (_dicReplaceParameter.ContainsKey(id))
            {
                message = _dicReplaceParameter[id].Invoke(message, parameter, model);
            }

            return message;
        }

    }
}
