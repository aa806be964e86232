/*
 * Turns the state of a milling machine object into display text from the string table. The text
 * covers the operation status, a long or short substatus suffix, the running maintenance sequence
 * and its result, a list of required maintenance, and a message for each output-file error code.
 * The public methods choose wet or dry handling through MachineModelChecker.IsWetModelMachine,
 * then pass the machine, cast with as, to a private helper for that model. The status and
 * substatus helpers test flags in a fixed priority order and return the text for the first true
 * flag, so they report one entry at most. The required-maintenance helpers instead collect every
 * entry that applies, separate entries with blank lines, and end with the over-life tool list
 * built by GetOverLifeBurNames. No state is kept between calls.
 */
using JalreTra.Utilities;
using VPDWX.Models;

namespace VPDWX.Utilities
{
    /// <summary>
    /// 表示機械情報に関する文字列を作成する機能を提供します。
    /// </summary>
    public static class MessageStringBuilder
    {
        /// <summary>
        /// MTCHの稼働状態ステータスを表す文字列を取得します。
        /// </summary>
        /// <param name="millingMachine">フライス盤。</param>
        /// <returns>MTCHの稼働状態ステータスを表す文字列。</returns>
        public static string GetStatusString(MillingMachine millingMachine)
        {
            // A null machine gives an empty string rather than an exception. The flags below are
            // tested in a fixed order and the first true one wins, so a machine reporting both
            // milling and pause is shown as busy; moving a check changes which state is displayed.
            if (null == millingMachine) { return string.Empty; }

            // DWXの場合、IsMillingがtrueでもPause、またはCancelingのことがある
            if (millingMachine.IsOperationStatusOffline)
            {
                return StringTable.Get("StatusTable", "Status_Offline");
            }
            if (millingMachine.IsOperationStatusInitial)
            {
                return StringTable.Get("StatusTable", "Status_Inital");
            }
            if (millingMachine.IsOperationStatusReady)
            {
                return StringTable.Get("StatusTable", "Status_Ready");
            }
            if (millingMachine.IsOperationStatusError)
            {
                return StringTable.Get("StatusTable", "Status_Error");
            }
            if (millingMachine.IsOperationStatusMilling)
            {
                // Unlike GetOperationStatusString, this form never adds the data-transfer text
                // while milling.
                return StringTable.Get("StatusTable", "Status_Busy");
            }
            if (millingMachine.IsOperationStatusPause)
            {
                return StringTable.Get("StatusTable", "Status_Pause");
            }
            if (millingMachine.IsOperationStatusCanceling)
            {
                return StringTable.Get("StatusTable", "Status_Canceling");
            }
            if (millingMachine.IsOperationStatusSkipping)
            {
                return StringTable.Get("StatusTable", "Status_Skipping");
            }
            if (millingMachine.IsOperationStatusFinish)
            {
                return StringTable.Get("StatusTable", "Status_Finish");
            }
            if (millingMachine.IsOperationStatusMaintenance)
            {
                return StringTable.Get("StatusTable", "Status_Maintenance");
            }
            // Reached only when no status flag is set, so callers get an empty string rather than
            // a placeholder text.
            return string.Empty;
        }

        /// <summary>
        /// 湿式モデルマシンのサブステータスを表す文字列を取得します。
        /// </summary>
        /// <param name="wetMillingMachine">フライス盤をWetModelMillingMachineにキャストしたもの。</param>
        /// <returns>マシンステータスを表す文字列。</returns>
        private static string GetSubStatusStringForWetModel(WetModelMillingMachine wetMillingMachine)
        {
            // Null arrives here when the caller's as-cast fails, and it yields an empty substatus.
            if (null == wetMillingMachine) { return string.Empty; }

            // Every non-empty result starts with this separator so it can be appended straight
            // after the status text; an empty result appends nothing.
            const string divider = " - ";
            // 大分類
            if (wetMillingMachine.IsRequirementSpindleRunInLong)
            {
                // Checks run in priority order and return at the first match. For example, a
                // machine needing both a long spindle run-in and coolant maintenance shows only
                // the run-in text.
                return divider + StringTable.Get("SubStatusTable", "SubStatus_SpindleRunInL");
            }
            // On wet machines the magazine manager's tool-life check ranks above the coolant,
            // collet and short run-in entries, whereas on dry machines it is the lowest-ranked
            // entry.
            if (wetMillingMachine.ATCMagazineInfoManager.ExistLifeTimeReachedMillingbur())
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_Millingbur");
            }
            if (wetMillingMachine.IsRequirementCoolantFilterMaintenance)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_CoolantFilter");
            }
            // Coolant filter is checked before plain coolant, so when both flags are set only the
            // filter text appears.
            if (wetMillingMachine.IsRequirementCoolantMaintenance)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_Coolant");
            }
            if (wetMillingMachine.IsRequirementColletMaintenance)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_ColletMaintenance");
            }
            if (wetMillingMachine.IsRequirementSpindleRunInShort)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_SpindleRunInS");
            }
            // Automatic correction sits below the short run-in and above body maintenance in this
            // ordering.
            if (wetMillingMachine.IsAutomaticCorrectionRequired)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_AutomaticCorrectionShort");
            }
            // 小分類
            if (wetMillingMachine.IsRequirementBodyMaintenance)
            {
                // Body maintenance is the last and lowest-ranked check, shown only when none of
                // the entries above applies.
                return divider + StringTable.Get("SubStatusTable", "SubStatus_MachineCleaning");
            }
            // With no flag set the result is empty, so appending it to the status text leaves that
            // text unchanged.
            return string.Empty;
        }

        /// <summary>
        /// ドライモデルマシンのサブステータスを表す文字列を取得します。
        /// </summary>
        /// <param name="dryMillingMachine">フライス盤をDryModelMillingMachineにキャストしたもの。</param>
        /// <returns>マシンステータスを表す文字列。</returns>
        private static string GetSubStatusStringForDryModel(DryModelMillingMachine dryMillingMachine)
        {
            // Null from a failed as-cast in the caller yields an empty substatus.
            if (null == dryMillingMachine) { return string.Empty; }

            const string divider = " - ";
            // 大分類
            if (MachineModelChecker.IsDiscChangerDryModelMachine(dryMillingMachine) &&
                (dryMillingMachine as DiscChangerDryModelMillingMachine).AdapterInfo.NumberOfAdaptersMoreThanPermitted)
            {
                // Reached when the machine is a disc-changer dry model and its AdapterInfo reports
                // more adapters than permitted. The && stops before the cast result is used when
                // the model check fails. Excess adapters outrank every other dry substatus.
                return divider + StringTable.Get("SubStatusTable", "SubStatus_ExcessAdapter");
            }
            // The is test guards the as-cast, so the DWX53DC-only flags are read only from that
            // type. Other dry machines skip this check and the temperature-change check below.
            if (dryMillingMachine is DWX53DC && (dryMillingMachine as DWX53DC).IsDiscChangerRunInRequired)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_DiscChangerRunIn");
            }
            if (dryMillingMachine.IsRequirementSpindleRunIn)
            {
                // Spindle run-in outranks automatic correction and the DWX53DC temperature-change
                // correction.
                return divider + StringTable.Get("SubStatusTable", "SubStatus_SpindleRunIn");
            }
            if (dryMillingMachine.IsAutomaticCorrectionRequired)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_AutomaticCorrection");
            }
            if (dryMillingMachine is DWX53DC && (dryMillingMachine as DWX53DC).NeedsTemperatureChangeCorrection)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_TemperatureChangeCorrection");
            }
            // 小分類
            if (dryMillingMachine.ATCMagazineInfoManager.ExistLifeTimeReachedMillingbur())
            {
                // Tool life is the lowest-ranked dry substatus, reported only when none of the
                // checks above matched.
                return divider + StringTable.Get("SubStatusTable", "SubStatus_Millingbur");
            }
            return string.Empty;
        }

        /// <summary>
        /// サブステータスを表す文字列を取得します。
        /// </summary>
        /// <param name="millingMachine">フライス盤。</param>
        /// <returns>マシンステータスを表す文字列。</returns>
        public static string GetSubStatusString(MillingMachine millingMachine)
        {
            // Any machine not reported as wet goes to the dry helper. If the as-cast to the target
            // type fails, the helper receives null and turns it into an empty string.
            if (!MachineModelChecker.IsWetModelMachine(millingMachine))
            {
                return GetSubStatusStringForDryModel(millingMachine as DryModelMillingMachine);
            }
            else
            {
                return GetSubStatusStringForWetModel(millingMachine as WetModelMillingMachine);
            }
        }

        /// <summary>
        /// 湿式モデルマシンのサブステータスを表す文字列を取得します。
        /// </summary>
        /// <param name="wetMillingMachine">フライス盤をWetModelMillingMachineにキャストしたもの。</param>
        /// <returns>マシンステータスを表す文字列。</returns>
        private static string GetShortSubStatusStringForWetModel(WetModelMillingMachine wetMillingMachine)
        {
            // Uses the same ordering and separator as the long wet substatus, except that
            // automatic correction is not checked here; each key selects a shorter text.
            if (null == wetMillingMachine) { return string.Empty; }
            const string divider = " - ";
            // 大分類
            if (wetMillingMachine.IsRequirementSpindleRunInLong)
            {
                // First match wins. Long run-in outranks tool life, coolant filter, coolant,
                // collet and short run-in, in that order.
                return divider + StringTable.Get("SubStatusTable", "SubStatus_SpindleRunInLShort");
            }
            if (wetMillingMachine.ATCMagazineInfoManager.ExistLifeTimeReachedMillingbur())
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_MillingburShort");
            }
            if (wetMillingMachine.IsRequirementCoolantFilterMaintenance)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_CoolantFilterShort");
            }
            if (wetMillingMachine.IsRequirementCoolantMaintenance)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_CoolantShort");
            }
            if (wetMillingMachine.IsRequirementColletMaintenance)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_ColletMaintenanceShort");
            }
            if (wetMillingMachine.IsRequirementSpindleRunInShort)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_SpindleRunInSShort");
            }
            // 小分類
            if (wetMillingMachine.IsRequirementBodyMaintenance)
            {
                // Body maintenance is shown only when no other wet condition matched.
                return divider + StringTable.Get("SubStatusTable", "SubStatus_MachineCleaningShort");
            }
            return string.Empty;
        }

        /// <summary>
        /// ドライモデルマシンのサブステータスを表す文字列を取得します。
        /// </summary>
        /// <param name="dryMillingMachine">フライス盤をDryModelMillingMachineにキャストしたもの。</param>
        /// <returns>マシンステータスを表す文字列。</returns>
        private static string GetShortSubStatusStringForDryModel(DryModelMillingMachine dryMillingMachine)
        {
            // Null from a failed as-cast yields an empty short substatus.
            if (null == dryMillingMachine) { return string.Empty; }

            const string divider = " - ";

            // 大分類
            if (MachineModelChecker.IsDiscChangerDryModelMachine(dryMillingMachine))
            {
                // The null-conditional with ?? false treats a missing AdapterInfo as no excess, so
                // the remaining checks still run.
                if ((dryMillingMachine as DiscChangerDryModelMillingMachine).AdapterInfo?.NumberOfAdaptersMoreThanPermitted ?? false)
                {
                    return divider + StringTable.Get("SubStatusTable", "SubStatus_ExcessAdapterShort");
                }
            }
            // Only a DWX53DC can report a required disc-changer run-in; the is test keeps the
            // as-cast from being null here.
            if (dryMillingMachine is DWX53DC && (dryMillingMachine as DWX53DC).IsDiscChangerRunInRequired)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_DiscChangerRunInShort");
            }
            if (dryMillingMachine.IsRequirementSpindleRunIn)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_SpindleRunInShort");
            }
            if (dryMillingMachine.IsAutomaticCorrectionRequired)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_AutomaticCorrectionShort");
            }
            if (dryMillingMachine is DWX53DC && (dryMillingMachine as DWX53DC).NeedsTemperatureChangeCorrection)
            {
                return divider + StringTable.Get("SubStatusTable", "SubStatus_TemperatureChangeCorrectionShort");
            }

            // 小分類
            if (dryMillingMachine.ATCMagazineInfoManager.ExistLifeTimeReachedMillingbur())
            {
                // Tool life again ranks last, matching the long dry substatus order.
                return divider + StringTable.Get("SubStatusTable", "SubStatus_MillingburShort");
            }

            return string.Empty;
        }

        /// <summary>
        /// 短いサブステータスを表す文字列を取得します。
        /// </summary>
        /// <param name="millingMachine">フライス盤。</param>
        /// <returns>マシンステータスを表す文字列。</returns>
        public static string GetShortSubStatusString(MillingMachine millingMachine)
        {
            // Uses the same wet/dry dispatch as GetSubStatusString, but returns the shorter texts.
            if (!MachineModelChecker.IsWetModelMachine(millingMachine))
            {
                return GetShortSubStatusStringForDryModel(millingMachine as DryModelMillingMachine);
            }
            else
            {
                return GetShortSubStatusStringForWetModel(millingMachine as WetModelMillingMachine);
            }
        }

        /// <summary>
        /// MTCHのメンテナンスシーケンスを表す文字列を取得します。
        /// </summary>
        /// <param name="millingMachine">フライス盤。</param>
        /// <returns>MTCHのメンテナンスシーケンスを表す文字列。</returns>
        public static string GetMaintenanceSequenceString(MillingMachine millingMachine)
        {
            // Maps the current maintenance ID to the name of the running sequence. The machine and
            // its MaintenanceStatus must be non-null, because no check is made here.
            switch (millingMachine.MaintenanceStatus.ID)
            {
                case MaintenanceId.AUTOMATIC_CORRECTION:
                    return StringTable.Get("MainTable", "Main_Seq_AutoCorrection");
                case MaintenanceId.TOOL_CHANGE_TEST:
                    return StringTable.Get("MainTable", "Main_Seq_MillingburChangeTest");
                case MaintenanceId.SPINDLE_RUN_IN:
                    return StringTable.Get("MainTable", "Main_Seq_SpindleRunIn");
                case MaintenanceId.CHANGER_AGING_L:
                    return StringTable.Get("MainTable", "Main_Seq_DiscChangerRunIn");
                case MaintenanceId.SIMPLE_AUTOMATIC_CORRECTION:
                    return StringTable.Get("MainTable", "Main_Seq_TemperatureChangeCorrection");
                default:
                    // Any ID other than the five listed shows the generic operation text.
                    return StringTable.Get("MainTable", "Main_Seq_Operation");
            }
        }

        /// <summary>
        /// MTCHのメンテナンス結果を表す文字列を取得します。
        /// </summary>
        /// <param name="millingMachine">フライス盤。</param>
        /// <returns>MTCHのメンテナンス結果を表す文字列。</returns>
        public static string GetMaintenanceResultString(MillingMachine millingMachine)
        {
            // Reads MaintenanceStatus.LastResult; as above, the machine and its status must be
            // non-null.
            switch (millingMachine.MaintenanceStatus.LastResult)
            {
                case MaintenanceResult.SUCCESS:
                    return StringTable.Get("StatusTable", "Status_MaintenanceFinished");
                case MaintenanceResult.CANCELED:
                case MaintenanceResult.ABORTED:
                    // Canceled and aborted share one message.
                    return StringTable.Get("StatusTable", "Status_MaintenanceAborted");
                default:
                    // Every other value, including any value not listed, is reported as failed.
                    return StringTable.Get("StatusTable", "Status_MaintenanceFailed");
            }
        }

        /// <summary>
        /// 湿式モデル機械の必要なメンテナンスに対するメッセージを取得します。
        /// </summary>
        /// <param name="wetMillingMachine">フライス盤をWetModelMillingMachineにキャストしたもの。</param>
        /// <returns>必要なメンテナンスに対するメッセージ。</returns>
        /// <param name="isMail">Stringsの使用分け用</param>
        private static string GetRequiredMaintenanceStringForWetModel(WetModelMillingMachine wetMillingMachine, bool isMail)
        {
            // Unlike the substatus helpers, this method collects every applicable entry instead of
            // stopping at the first.
            if (null == wetMillingMachine) { return string.Empty; }

            // Each entry ends with a newline, and a further newline goes before any entry that
            // follows existing text, so entries are separated by one blank line. For example, long
            // run-in plus collet maintenance gives the run-in text, "\n\n", the collet text, then
            // "\n".
            var ret = string.Empty;
            // 大分類
            if (wetMillingMachine.IsRequirementSpindleRunInLong)
            {
                // Long run-in is checked first; the else-if drops the short run-in when both flags
                // are set.
                ret += StringTable.Get("MainTable", "Main_RequiredSpindleRunInLong") + "\n";
            }
            else if (wetMillingMachine.IsRequirementSpindleRunInShort)
            {
                ret += StringTable.Get("MainTable", "Main_RequiredSpindleRunInShort") + "\n";
            }
            if (wetMillingMachine.IsRequirementCoolantFilterMaintenance)
            {
                // The check is skipped when ret is empty, so the message never starts with a blank
                // line.
                if (!string.IsNullOrEmpty(ret)) { ret += "\n"; }
                // The filter entry replaces the plain coolant entry when both flags are set.
                ret += StringTable.Get("MainTable", "Main_RequiredCoolantFilterMaintenance") + "\n";
            }
            else if (wetMillingMachine.IsRequirementCoolantMaintenance)
            {
                if (!string.IsNullOrEmpty(ret)) { ret += "\n"; }
                ret += StringTable.Get("MainTable", "Main_RequiredCoolantMaintenance") + "\n";
            }
            if (wetMillingMachine.IsRequirementColletMaintenance)
            {
                if (!string.IsNullOrEmpty(ret)) { ret += "\n"; }
                ret += StringTable.Get("MainTable", "Main_RequiredColletMaintenance") + "\n";
            }
            if (wetMillingMachine.IsAutomaticCorrectionRequired)
            {
                if (string.IsNullOrEmpty(ret))
                {
                    // Uses the same spacing as the other entries, written as two branches instead
                    // of a separate prefix check.
                    ret += StringTable.Get("MainTable", "Main_RequiredAutomaticCorrection") + "\n";
                }
                else
                {
                    ret += "\n" + StringTable.Get("MainTable", "Main_RequiredAutomaticCorrection") + "\n";
                }
            }

            // 耐用年数を超えた工具の名前を取得
            string overLifeBurNames = GetOverLifeBurNames(wetMillingMachine.ATCMagazineInfoManager);

            // 小分類
            if (wetMillingMachine.IsRequirementBodyMaintenance)
            {
                // Body maintenance is listed when the text is for mail, or when another entry or
                // an over-life tool is present. On screen it is left out when it would be the only
                // item.
                if (isMail || !string.IsNullOrEmpty(ret) || !string.IsNullOrEmpty(overLifeBurNames))
                {
                    if (!string.IsNullOrEmpty(ret)) { ret += "\n"; }
                    ret += StringTable.Get("MainTable", "Main_RequiredBodyMaintenance") + "\n";
                }
            }

            // 耐用年数を超えた工具があったら追記
            if (!string.IsNullOrEmpty(overLifeBurNames))
            {
                if (!string.IsNullOrEmpty(ret)) { ret += "\n"; }

                // The over-life block is a header line, then one line per tool from
                // GetOverLifeBurNames, then the closing text with no trailing newline. This block
                // always ends the message.
                ret += StringTable.Get("MainTable", "Main_OverToolLife") + "\n";
                ret += overLifeBurNames;
                ret += StringTable.Get("MainTable", "Main_OverToolLife2");
            }

            // Empty when nothing is required.
            return ret;
        }

        /// <summary>
        /// ドライモデルマシンの必要なメンテナンスに対するメッセージを取得します。
        /// </summary>
        /// <param name="dryMillingMachine">フライス盤をDryModelMillingMachineにキャストしたもの。</param>
        /// <returns>必要なメンテナンスに対するメッセージ。</returns>
        private static string GetRequiredMaintenanceStringForDryModel(DryModelMillingMachine dryMillingMachine)
        {
            // Null from a failed as-cast yields an empty message.
            if (null == dryMillingMachine) { return string.Empty; }

            // Built like the wet list, with one blank line between entries, but there is no
            // body-maintenance entry and isMail is not used.
            var ret = string.Empty;
            // 大分類
            if (dryMillingMachine is DWX53DC && (dryMillingMachine as DWX53DC).IsDiscChangerRunInRequired)
            {
                // Only a DWX53DC contributes a disc-changer run-in entry, and it comes first when
                // present.
                ret += StringTable.Get("MainTable", "Main_RequiredDiscChangerRunIn") + "\n";
            }
            if (dryMillingMachine.IsRequirementSpindleRunIn)
            {
                if (string.IsNullOrEmpty(ret))
                {
                    ret += StringTable.Get("MainTable", "Main_RequiredSpindleRunIn") + "\n";
                }
                else
                {
                    // The leading newline gives the blank line after the disc-changer entry when
                    // both are present.
                    ret += "\n" + StringTable.Get("MainTable", "Main_RequiredSpindleRunIn") + "\n";
                }
            }
            if (dryMillingMachine.IsAutomaticCorrectionRequired)
            {
                if (string.IsNullOrEmpty(ret))
                {
                    ret += StringTable.Get("MainTable", "Main_RequiredAutomaticCorrection") + "\n";
                }
                else
                {
                    ret += "\n" + StringTable.Get("MainTable", "Main_RequiredAutomaticCorrection") + "\n";
                }
            }
            // Temperature-change correction is DWX53DC-only and follows automatic correction.
            if (dryMillingMachine is DWX53DC && (dryMillingMachine as DWX53DC).NeedsTemperatureChangeCorrection)
            {
                if (string.IsNullOrEmpty(ret))
                {
                    ret += StringTable.Get("MainTable", "Main_RequiredTemperatureChangeCorrection") + "\n";
                }
                else
                {
                    ret += "\n" + StringTable.Get("MainTable", "Main_RequiredTemperatureChangeCorrection") + "\n";
                }
            }

            // 耐用年数を超えた工具の名前を取得
            string overLifeBurNames = GetOverLifeBurNames(dryMillingMachine.ATCMagazineInfoManager);

            // 耐用年数を超えた工具があったら追記
            if (!string.IsNullOrEmpty(overLifeBurNames))
            {
                if (!string.IsNullOrEmpty(ret)) { ret += "\n"; }

                // This is the same closing over-life block as in the wet list.
                ret += StringTable.Get("MainTable", "Main_OverToolLife") + "\n";
                ret += overLifeBurNames;
                ret += StringTable.Get("MainTable", "Main_OverToolLife2");
            }

            return ret;
        }

        /// <summary>
        /// 耐用年数を経過した工具の名前を一つずつ改行して取得します。
        /// </summary>
        /// <param name="atcMagazineInfoManager">ATCMagazineInfoManager。</param>
        /// <returns>耐用年数を超えた工具の名前を改行区切りで連結した文字列。</returns>
        private static string GetOverLifeBurNames(ATCMagazineInfoManager atcMagazineInfoManager)
        {
            // Builds one line per magazine slot whose tool is over its life, in slot order.
            var overLifeBurNames = string.Empty;
            // Walks slots 0 to MillingburStockerSize - 1, so MillingBurStockerInformations must
            // hold at least that many entries.
            for (int i = 0; i < atcMagazineInfoManager.MillingburStockerSize; i++)
            {
                int typeNumber = (int)atcMagazineInfoManager.MillingBurStockerInformations[i].TypeNumber;
                int subIndex = (int)atcMagazineInfoManager.MillingBurStockerInformations[i].SubIndex;

                // TypeNumber and SubIndex are used 1-based below. Values under 1 are skipped so
                // the -1 indexing never goes negative.
                if (typeNumber < 1
                    || subIndex < 1)
                {
                    continue;
                }

                // 耐用年数を超えているツールだったら名前を追加
                if (atcMagazineInfoManager.MillingBurInformations[typeNumber - 1].IsOverLifeTime[subIndex - 1])
                {
                    // Slots are shown 1-based. For slot index 2 holding TypeNumber 3 and SubIndex
                    // 2, the check reads MillingBurInformations[2].IsOverLifeTime[1]; if that is
                    // true, it appends "- #3 ", that type's Name and a newline.
                    overLifeBurNames += "- #" + (i + 1).ToString()
                        + " " + atcMagazineInfoManager.MillingBurInformations[typeNumber - 1].Name + "\n";
                }
            }

            // Empty when no slot qualifies; the callers test for this to skip the over-life block.
            return overLifeBurNames;
        }

        /// <summary>
        /// 機械の必要なメンテナンスに対するメッセージを取得します。
        /// </summary>
        /// <param name="millingMachine">フライス盤。</param>
        /// <param name="isMail">Stringsの使用分け用</param>
        /// <returns>必要なメンテナンスに対するメッセージ。</returns>
        public static string GetRequiredMaintenanceString(MillingMachine millingMachine, bool isMail)
        {
            string maintenanceString = string.Empty;

            // Wet machines get the isMail-aware list. Everything else goes to the dry helper,
            // which has no isMail parameter.
            if (MachineModelChecker.IsWetModelMachine(millingMachine))
            {
                maintenanceString = GetRequiredMaintenanceStringForWetModel(millingMachine as WetModelMillingMachine, isMail);
            }
            else
            {
                maintenanceString = GetRequiredMaintenanceStringForDryModel(millingMachine as DryModelMillingMachine);
            }

            return maintenanceString;
        }

        /// <summary>
        /// マシンの稼働ステータスを表す文字列を取得する。
        /// </summary>
        /// <param name="millingMachine">フライス盤。</param>
        /// <returns>稼働ステータスを表す文字列。</returns>
        public static string GetOperationStatusString(MillingMachine millingMachine)
        {
            // Uses the same flag order as GetStatusString, and the first true flag wins. The only
            // difference is the data-transfer suffix while milling.
            if (null == millingMachine) { return string.Empty; }

            // DWXの場合、IsMillingがtrueでもPause、またはCancelingのことがある
            if (millingMachine.IsOperationStatusOffline)
            {
                return StringTable.Get("StatusTable", "Status_Offline");
            }
            if (millingMachine.IsOperationStatusInitial)
            {
                return StringTable.Get("StatusTable", "Status_Inital");
            }
            if (millingMachine.IsOperationStatusReady)
            {
                return StringTable.Get("StatusTable", "Status_Ready");
            }
            if (millingMachine.IsOperationStatusError)
            {
                return StringTable.Get("StatusTable", "Status_Error");
            }
            if (millingMachine.IsOperationStatusMilling)
            {
                if (millingMachine.IsDataTransferring)
                {
                    // While milling and transferring data, the busy text and the data-transfer
                    // text are joined with one space.
                    return StringTable.Get("StatusTable", "Status_Busy") + " " + StringTable.Get("StatusTable", "Status_DataTransfer");
                }
                else
                {
                    return StringTable.Get("StatusTable", "Status_Busy");
                }
            }
            if (millingMachine.IsOperationStatusPause)
            {
                return StringTable.Get("StatusTable", "Status_Pause");
            }
            if (millingMachine.IsOperationStatusCanceling)
            {
                return StringTable.Get("StatusTable", "Status_Canceling");
            }
            if (millingMachine.IsOperationStatusSkipping)
            {
                return StringTable.Get("StatusTable", "Status_Skipping");
            }
            if (millingMachine.IsOperationStatusFinish)
            {
                return StringTable.Get("StatusTable", "Status_Finish");
            }
            if (millingMachine.IsOperationStatusMaintenance)
            {
                return StringTable.Get("StatusTable", "Status_Maintenance");
            }
            // No flag set gives an empty string.
            return string.Empty;
        }

        /// <summary>
        /// 出力ファイル実行エラーに対するメッセージを取得する。
        /// </summary>
        /// <param name="outputError">出力ファイル実行エラー。</param>
        /// <param name="errorFileIndex">エラーが発生したファイルのインデックス。</param>
        /// <param name="errorParam">エラー理由に依存する補足情報。</param>
        /// <returns>エラーメッセージ。</returns>
        public static string GetOutputErrorMessage(OutputError outputError, uint errorFileIndex, uint errorParam)
        {
            // None leaves this empty, so callers get an empty string when there is no error.
            var errorMessage = string.Empty;
            // The zero-based index is shown one-based, so errorFileIndex 0 becomes file 1.
            uint fileNumber = errorFileIndex + 1;

            switch (outputError)
            {
                case OutputError.NoFilePath:
                    // Errors tied to one file format the table text with fileNumber; the errors
                    // below that are not tied to a file use the text as is.
                    errorMessage = string.Format(StringTable.Get("OutputFileTable", "OutputFileError_NoFilePath"), fileNumber);
                    break;

                case OutputError.LongFileName:
                    errorMessage = string.Format(StringTable.Get("OutputFileTable", "OutputFileError_FileNameTooLong"), fileNumber);
                    break;

                case OutputError.FileNotFound:
                    errorMessage = string.Format(StringTable.Get("OutputFileTable", "OutputFileError_NoFile"), fileNumber);
                    break;

                case OutputError.EmptyFile:
                    errorMessage = string.Format(StringTable.Get("OutputFileTable", "OutputFileError_EmptyFile"), fileNumber);
                    break;

                case OutputError.OutputFunctionIsInUse:
                    errorMessage = string.Format(StringTable.Get("OutputFileTable", "OutputFileError_CouldNotOutputFile"), fileNumber);
                    break;

                case OutputError.TemporaryFileCreationFailed:
                    errorMessage = string.Format(StringTable.Get("OutputFileTable", "OutputFileError_FileCreationFailed"), fileNumber);
                    break;

                case OutputError.AdapterIdCountExceeded:
                    errorMessage = string.Format(StringTable.Get("OutputFileTable", "OutputFileError_ExcessiveAdapter"), fileNumber);
                    break;

                case OutputError.AutomaticCorrectionNotPerformed:
                    // Automatic correction, disc-changer run-in, canceling and connection errors
                    // are not tied to a file, so no number is formatted in.
                    errorMessage = StringTable.Get("OutputFileTable", "OutputFileError_AutoCorrectionRequired");
                    break;

                case OutputError.DiscChangerRunInNotPerformed:
                    errorMessage = StringTable.Get("OutputFileTable", "OutputFileError_DiscChangerRuninRequired");
                    break;

                case OutputError.BusyInCancelingOperation:
                    errorMessage = StringTable.Get("OutputFileTable", "OutputFileError_Canceled");
                    break;

                case OutputError.MachineConnectionFailed:
                    errorMessage = StringTable.Get("OutputFileTable", "OutputFile_ErrorConnection");
                    break;

                case OutputError.DifferentMillingCommandsMixed:
                    errorMessage = string.Format(StringTable.Get("OutputFileTable", "OutputFileError_CommandType"), fileNumber);
                    break;

                case OutputError.ToolStockerNumberUsedForITC:
                    // The stocker errors pass fileNumber and errorParam as the first and second
                    // format arguments, so the table text can show both.
                    errorMessage = string.Format(
                        StringTable.Get("OutputFileTable", "OutputFileError_ITCStockerNumber"), 
                        fileNumber,
                        errorParam);
                    break;

                case OutputError.InvalidToolStockerNumber:
                    errorMessage = string.Format(
                        StringTable.Get("OutputFileTable", "OutputFileError_StockerNumber"), 
                        fileNumber,
                        errorParam);
                    break;

                case OutputError.InsufficientMemory:
                    errorMessage = StringTable.Get("OutputFileTable", "OutputFileError_Memory");
                    break;

                case OutputError.AdapterScanFailed:
                    errorMessage = StringTable.Get("OutputFileTable", "OutputFileError_AdapterCheck");
                    break;

                case OutputError.AdapterNotFound:
                    // A nonzero errorParam gives the per-file text with that parameter. Zero falls
                    // back to a generic text without file number or parameter.
                    if (0 != errorParam)
                    {
                        errorMessage = string.Format(StringTable.Get("OutputFileTable", "OutputFileError_AdapterNotFound"), fileNumber, errorParam);
                    }
                    else
                    {
                        errorMessage = StringTable.Get("OutputFileTable", "OutputFile_ErrorAdapterNotFound");
                    }
                    break;

                case OutputError.FileOpenFailed:
                    errorMessage = StringTable.Get("OutputFileTable", "OutputFile_ErrorFileOpen");
                    break;

                case OutputError.Unknown:
                    errorMessage = StringTable.Get("OutputFileTable", "OutputFile_ErrorUnknown");
                    break;

                // None adds nothing, so errorMessage stays empty.
                case OutputError.None:
                    break;

                default:
                    // Any value not handled above gets the same text as Unknown.
                    errorMessage = StringTable.Get("OutputFileTable", "OutputFile_ErrorUnknown");
                    break;
            }

            return errorMessage;
        }
    }
}
