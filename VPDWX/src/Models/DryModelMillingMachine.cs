/*
 * Holds the polling steps, override and dust-collector controls, and IoT hooks shared by the
 * dry-model machines. Derived classes call its maintenance, stocker and spindle refreshes from
 * their own Update. UpdateMaintenanceInformation finishes the sequence stored from the previous
 * poll before storing the new one. UpdateStockerToolInformation tracks tool changes to record work
 * time and the bur taken by the running job. The override getters and reset are also handed to the
 * IoT device client as parameterless functions.
 */
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using OpenCvSharp;
using System.Management;
using VPDWX.Utilities;

namespace VPDWX.Models
{
    public abstract class DryModelMillingMachine : MillingMachine
    {
        /// <summary>
        /// メンテナンス必要性情報を更新
        /// </summary>
        /// <returns>true : 成功, false : 失敗</returns>
        protected override bool UpdateMaintenanceRequirement()
        {
            // Spindle run-in is read first; a failure there skips the automatic correction check.
            if (!UpdateSpindleRunInRequirement()) { return false; }
            if (!UpdateAutomaticCorrectionRequirement()) { return false; }
            return true;
        }

        /// <summary>
        /// スピンドルランイン必要性情報を更新
        /// </summary>
        /// <returns>true : 成功, false : 失敗</returns>
        protected override bool UpdateSpindleRunInRequirement()
        {
            bool isRequirementSpindleRunIn = false;
            // Only the NORMAL run-in type is queried.
            if (!(RemoteController?.GetSpindleRunInRequirement(SpindleRunInType.NORMAL, out isRequirementSpindleRunIn) ?? false)) { return false; }
            IsRequirementSpindleRunIn = isRequirementSpindleRunIn;
            return true;
        }

        /// <summary>
        /// メンテナンス動作進行状況を更新
        /// </summary>
        /// <remarks>CPLD動作中に各値を取得した場合、関数はCPLDをビジー状態と判定し、関数は失敗する。</remarks>
        /// <returns>true : 成功, false : 失敗</returns>
        protected override bool UpdateMaintenanceInformation()
        {
            var maintenanceId = MaintenanceId.NONE;
            var maintenanceState = MaintenanceState.NOT_STARTED;
            // The switch runs on the MaintenanceStatus.ID stored by the previous poll, before the
            // new ID and state are stored below, so the sequence that was running gets one more
            // update. For example, if the last poll stored AUTOMATIC_CORRECTION and this one reads
            // NONE, UpdateAutomaticCorrectionInformation still runs once. Any other stored ID
            // resets the result to NOT_COMPLETED.
            if (!(RemoteController?.GetCurrentSequence(out maintenanceId, out maintenanceState) ?? false)) { return false; }
            switch (MaintenanceStatus.ID)
            {
                case MaintenanceId.AUTOMATIC_CORRECTION:
                    UpdateAutomaticCorrectionInformation();
                    break;
                case MaintenanceId.TOOL_CHANGE_TEST:
                    UpdateToolChangeTest();
                    break;
                case MaintenanceId.SPINDLE_RUN_IN:
                    UpdateSpindleRunInInformation();
                    break;
                default:
                    MaintenanceStatus.UpdateResult(MaintenanceResult.NOT_COMPLETED);
                    break;
            }
            MaintenanceStatus.ID = maintenanceId;
            MaintenanceStatus.State = maintenanceState;
            return true;
        }

        /// <summary>   /// 切削工具ストッカー情報を更新
        /// </summary>  /// <remarks>CPLD動作中に各値を取得した場合、関数はCPLDをビジー状態と判定し、関数は失敗する。</remarks>
        /// <returns>true : 成功, false : 失敗</returns>
        protected virtual bool UpdateStockerToolInformation()
        {
            uint[] priority = null;
            // A slot is marked optimal when its priority is 0, and cleaning-tool slots are
            // skipped. For example, priorities {0, 2, 0} make slots 0 and 2 optimal and slot 1
            // not.
            if (!(RemoteController?.GetStockerToolPriority(out priority) ?? false)) { return false; }
            for (int index = 0; index < priority.Length; index++)
            {
                if (!ATCMagazineInfoManager.IsCleaningToolIndex(index))
                {
                    ATCMagazineInfoManager.MillingBurStockerInformations[index].IsOptimal = priority[index] == 0;
                }
            }

            uint currentStockerNumber = 0;
            if (!(RemoteController?.GetCurrentStockerNumber(out currentStockerNumber) ?? false)) { return false; }
            // Runs only when the stocker number changed. A non-zero previous number first closes
            // the previous tool's work time through the milling job, and a new number of zero
            // records nothing.
            if (CurrentStockerNumber != currentStockerNumber)       // ToolStockerの情報に変更があった場合の処理
            {
                Job millingJob = GetMillingJob();
                if (CurrentStockerNumber != 0)
                {
                    //加工中の工具は削っている工具になるので、前の工具の削った時間を ATCMagazineInformation の LastCutTime に記憶する。
                    millingJob?.CalculateBurWorkTime();
                }
                CurrentStockerNumber = currentStockerNumber;
                if (currentStockerNumber != 0)
                {
                    string millingBurName = string.Empty;
                    if (0 < currentStockerNumber)
                    {
                        // Stocker and type numbers are both 1-based: stocker 3 reads slot 2, and
                        // type number 5 takes the name from bur entry 4. Type number 0 leaves the
                        // name empty.
                        int typeNumber = (int)ATCMagazineInfoManager.MillingBurStockerInformations[(int)CurrentStockerNumber - 1].TypeNumber;
                        if (0 < typeNumber)
                        {
                            millingBurName = ATCMagazineInfoManager.MillingBurInformations[typeNumber - 1].Name;
                        }
                    }
                    // Without a milling job the change is still stored in CurrentStockerNumber;
                    // only the recording is skipped.
                    millingJob?.RecordBurGet(CurrentStockerNumber, millingBurName);
                }
            }
            return true;
        }

        /// <summary>
        /// スピンドル情報を更新
        /// </summary>  /// <remarks>CPLD動作中に各値を取得した場合、関数はCPLDをビジー状態と判定し、関数は失敗する。</remarks>
        /// <returns>true : 成功, false : 失敗</returns>
        protected new bool UpdateSpindleInformation()
        {
            // Declared with new, so it hides the base class's version instead of overriding it,
            // and a call through a base-typed reference reaches the base version. Spindle speed
            // must be read; a failed work-time read keeps the old value without failing the
            // update.
            uint spindleSpeed = 0;
            if (!(RemoteController?.GetActualSpindleSpeed(out spindleSpeed) ?? false)) { return false; }
            SpindleSpeed = spindleSpeed;

            uint spindleUnitWorkTime = 0;
            if (RemoteController?.GetSpindleUnitWorkTime(out spindleUnitWorkTime) ?? false)
            {
                SpindleUnitWorkTime = spindleUnitWorkTime;
            }

            return true;
        }

        /// <summary>
        /// 送りのオーバーライド設定を取得
        /// </summary>  /// <param name="moveOverride">送りのオーバーライド設定(%)</param>
        /// <returns>true : 成功, false : 失敗</returns>
        public bool GetMoveOverrideSpeed(out uint moveOverride)
        {
            // Zeroed first, so a failed call or a controller of another type leaves 0.
            moveOverride = 0;
            return (RemoteController as DryModelRemoteController)?.GetMoveOverrideSpeed(out moveOverride) ?? false;
        }

        /// <summary>
        /// 送りのオーバーライド設定を変更
        /// </summary>  /// <param name="percent">送りのオーバーライド設定(%)</param>
        /// <returns>true : 成功, false : 失敗</returns>
        public bool SetMoveOverrideSpeed(uint percent) => (RemoteController as DryModelRemoteController)?.SetMoveOverrideSpeed(percent) ?? false;

        /// <summary>
        /// 回転数のオーバーライド設定を取得
        /// </summary>  /// <param name="spindleOverride">回転数のオーバーライド設定(%)</param>
        /// <returns>true : 成功, false : 失敗</returns>
        public bool GetSpindleOverrideSpeed(out uint spindleOverride)
        {
            spindleOverride = 0;
            return (RemoteController as DryModelRemoteController)?.GetSpindleOverrideSpeed(out spindleOverride) ?? false;
        }

        /// <summary>
        /// 回転数のオーバーライド設定を変更
        /// </summary>  /// <param name="percent">回転数のオーバーライド設定(%)</param>
        /// <returns>true : 成功, false : 失敗</returns>
        public bool SetSpindleOverrideSpeed(uint percent) => (RemoteController as DryModelRemoteController)?.SetSpindleOverrideSpeed(percent) ?? false;

        /// <summary>
        /// オーバーライド設定を初期化（100%）する
        /// </summary>  /// <remarks>Onlineで実行すること</remarks>
        /// <returns>true : 成功, false : 失敗</returns>
        public bool ResetOverrideSetting()
        {
            // Both overrides return to 100 percent. Because of the &&, a failed feed reset skips
            // the spindle reset.
            uint percent = 100;
            return (SetMoveOverrideSpeed(percent) && SetSpindleOverrideSpeed(percent));
        }

        /// <summary>
        /// 集塵機電源ONに変更
        /// </summary>
        /// <remarks>Onlineで実行すること</remarks>
        /// <returns></returns>
        public bool TurnOnDustCollector() => (RemoteController as DryModelRemoteController)?.TurnOnDustCollector(true) ?? false;

        /// <summary>
        /// 集塵機電源OFFに変更
        /// </summary>
        /// <remarks>Onlineで実行すること</remarks>
        /// <returns></returns>
        public bool TurnOffDustCollector() => (RemoteController as DryModelRemoteController)?.TurnOnDustCollector(false) ?? false;

        /// <summary>
        /// 集塵機電源状態取得
        /// </summary>
        /// <param name="isOn"></param>
        /// <returns></returns>
        public bool GetDustCollectorState(out bool isOn)
        {
            // isOn stays false when the controller is missing, of another type, or the read fails.
            isOn = false;
            return (RemoteController as DryModelRemoteController)?.GetDustCollectorState(out isOn) ?? false;
        }

        protected sealed override void RegisterAdditionalDirectMethodFunction()
        {
            // The IoT client receives the parameterless getters below, which drop the success
            // flag, so a failed read reaches the client as 0.
            IotDeviceClient.GetMoveOverrideSpeedFunc = GetMoveOverrideSpeed;
            IotDeviceClient.GetSpindleOverrideSpeedFunc = GetSpindleOverrideSpeed;
            IotDeviceClient.ResetOverrideSettingFunc = ResetOverrideSetting;
        }

        /// <summary>
        /// 加工中断エラー判定メソッド
        /// </summary>
        /// <param name="errorId"></param>
        /// <returns></returns>
        public override bool IsTargetErrorForMillingFileUpload(ushort errorId) => IsDryTargetErrorForMillingFileUpload(errorId);

        /// <summary>
        /// 送りのオーバーライド設定を取得
        /// </summary>  /// <param name="moveOverride">送りのオーバーライド設定(%)</param>
        /// <returns>true : 成功, false : 失敗</returns>
        private uint GetMoveOverrideSpeed()
        {
            // The success flag is discarded, and a failed read returns the 0 set by the
            // out-parameter overload.
            GetMoveOverrideSpeed(out uint moveOverride);
            return moveOverride;
        }

        /// <summary>
        /// 回転数のオーバーライド設定を取得
        /// </summary>  /// <param name="spindleOverride">回転数のオーバーライド設定(%)</param>
        /// <returns>true : 成功, false : 失敗</returns>
        private uint GetSpindleOverrideSpeed()
        {
            // As with the feed getter, a failed read comes back as 0.
            GetSpindleOverrideSpeed(out uint spindleOverride);
            return spindleOverride;
        }

        /// <summary>
        /// Sealed and fixed for all dry models: 720000 seconds is 200 hours.
        /// </summary>
        protected sealed override long ColletTighteningLifeTimeSec { get; } = 720000L;
    }
}
