/*
 * Drives the DWX52DC, a dry-model machine with a disc changer, disc adapters and data buffering.
 * CreateControllerAPI supplies the model name and the adapter stocker size, and CreateController
 * only builds the controller. Update polls in a fixed order: emergency adapter release state, data
 * buffering, adapter, stocker and spindle reads run only while online, and any failed step ends
 * the poll. Going online checks the disc changer, refreshes the ATC magazine, and for a signed-in
 * account warns when data buffering is enabled. UpdateDataBufferingInformation also passes the
 * enable flag on to the job manager.
 */
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using OpenCvSharp;
using System;
using VPDWX.Utilities;

namespace VPDWX.Models
{
    public class DWX52DC : DiscChangerDryModelMillingMachine
    {
        public DWX52DC()
        {
            // AdapterInfo is sized from DiscAdapterStockerSize as it stands when the constructor
            // runs; CreateControllerAPI assigns that property from the API.
            _adapterInfo = new AdapterInfo(DiscAdapterStockerSize);
        }

        /// <summary>
        /// The removals mirror the subscriptions in CreateJobManager; a machine never initialized
        /// has no job manager.
        /// </summary>
        ~DWX52DC()
        {
            if (_jobManager == null) { return; }
            _jobManager.MillingInfoExtractedEvent -= OnMillingInfoExtractedEvent;       //加工ジョブで使用するプレビュー画像が抽出された時のイベント
            _jobManager.JobEndEvent -= OnEndJob;                                        //加工終了イベント
            _jobManager.JobCancelEvent -= OnCancelJob;                                  //加工中断（加工ジョブ中断）イベント
            _jobManager.SkipJobEvent -= OnSkipJob;                                      //加工スキップ（加工ジョブスキップ）イベント
        }

        /// <summary>
        /// コントローラAPIを作成
        /// </summary>
        protected override void CreateControllerAPI()
        {
            _controlAPI = new DWX52DCControlAPI();
            ModelName = _controlAPI.ModelName;
            DiscAdapterStockerSize = _controlAPI.DiscAdapterStockerSize;
        }

        /// <summary>
        /// ジョブマネージャを作成
        /// </summary>  
        protected override void CreateJobManager()
        {
            // The as-cast gives null unless a DWX52DCController exists. The finalizer removes
            // exactly these four handlers, so keep both lists the same.
            _jobManager = new JobManagerV1(RemoteController as DWX52DCController);
            _jobManager.MillingInfoExtractedEvent += OnMillingInfoExtractedEvent;       //加工ジョブで使用するプレビュー画像が抽出された時のイベント
            _jobManager.JobEndEvent += OnEndJob;                                        //加工終了イベント
            _jobManager.JobCancelEvent += OnCancelJob;                                  //加工中断（加工ジョブ中断）イベント
            _jobManager.SkipJobEvent += OnSkipJob;                                      //加工スキップ（加工ジョブスキップ）イベント
        }

        /// <summary>
        /// ATCMagazineInfoManagerを作成
        /// </summary>
        protected override void CreateATCMagazineInfoManager()
        {
            // Sizes are copied from the API before Initialize runs; no dummy-pin count is set for
            // this model.
            _atcMagazineInfoManager = new ATCMagazineInfoManager(RemoteController as DWX52DCController);
            _atcMagazineInfoManager.ToolTypeSize = _controlAPI.ToolTypeSize;
            _atcMagazineInfoManager.SameToolTypeSize = _controlAPI.SameToolTypeSize;
            _atcMagazineInfoManager.MillingburStockerSize = _controlAPI.MillingburStockerSize;
            _atcMagazineInfoManager.StockerNumberOfCleaningTool = _controlAPI.StockerNumberOfCleaningTool;
            _atcMagazineInfoManager.TypeNumberOfCleaningTool = _controlAPI.TypeNumberOfCleaningTool;
            _atcMagazineInfoManager.Initialize();
        }

        /// <summary>
        /// コントローラを作成
        /// </summary>  /// <param name="isSimulate">シミュレータの場合にTrue</param>
        /// <returns>true : 成功, false : 失敗</returns>
        public override bool CreateController(bool isSimulate = false)
        {
            // Only a null controller counts as failure. The simulator path forces USB settings and
            // passes "Simulator" instead of Name.
            DeleteController();
            if (isSimulate)
            {
                USBName = "Welsalio DWX-52DC";
                ConnectionType = Model.EConnectionType.USB;
                Connection = Model.EConnection.USB;
                RemoteController = _controlAPI.CreateController("Simulator");
            }
            else
            {
                RemoteController = _controlAPI.CreateController(Name);
            }
            if (RemoteController == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 機械の状態情報を更新
        /// </summary>  /// <remarks>CPLD動作中に各値を取得した場合、関数はCPLDをビジー状態と判定し、関数は失敗する。</remarks>
        /// <returns>true : 成功, false : 失敗</returns>
        public override bool Update()
        {
            try
            {
                // Runs on every poll; the remaining reads run only when the update count has grown
                // past _lastUpdateCount.
                _jobManager.MachineInfo = GetMachineInfo(this);
                uint updateCount = 0;
                if (!(RemoteController?.GetUpdateCount(out updateCount) ?? false)) { return false; }
                if (updateCount <= _lastUpdateCount) { return true; }

                //ここより実処理----------------------------------------------------------------
                if (!UpdateSimpleStatus()) { return false; }
                if (!UpdateJobInformation()) { return false; }
                if (!UpdateOperationStatus()) { return false; }
                if (!UpdateMaintenanceInformation()) { return false; }
                if (!UpdateMaintenanceRequirement()) { return false; }
                // Offline returns success here, so every read below requires the machine to be
                // online.
                if (IsSimpleStatusOffline) { return true; }

                // A controller that is not a DiscChangerDryModelRemoteController gives null and
                // ends the poll with false, as does a failed read.
                EmergencyAdapterReleaseState ear = EmergencyAdapterReleaseState.NONE;
                if (!((RemoteController as DiscChangerDryModelRemoteController)
                    ?.GetEmergencyAdapterReleaseState(out ear) ?? false))
                { return false; }
                EmergencyAdapterReleaseState = ear;

                // Buffering state is read before adapter data, and both before stocker and spindle
                // data; the first failure returns false and skips the rest.
                if (!UpdateDataBufferingInformation()) { return false; }
                if (!UpdateAdapterInformation()) { return false; }
                if (!UpdateStockerToolInformation()) { return false; }
                if (!UpdateSpindleInformation()) { return false; }
                //クラウド通信
                if (!IsSimpleStatusOffline && EnabledIoTFunction && IotDeviceClient.IsNetworkConnectionDisabled)
                {
                    IotDeviceClient.OpenDevice();
                }
                //----------------------------------------------------------------ここまで実処理
            }
            catch (Exception e)
            {
                // Exceptions are recorded to telemetry and debug output, and the poll still
                // reports true.
                ApplicationInsightsTelemetry.TrackException(e);
                JalreTra.Utilities.Utility.DebugPrint(GetType().Name, e.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// FW情報を更新
        /// </summary>  /// <remarks>CPLD動作中に各値を取得した場合、関数はCPLDをビジー状態と判定し、関数は失敗する。</remarks>
        /// <returns>true : 成功, false : 失敗</returns>
        protected override bool UpdateFirmwareVersion()
        {
            // Reads the main version, then the changer version. UpdateVersionUI has already marked
            // the spindle CPU absent, and a failed changer read keeps its old version.
            UpdateVersionUI();

            var mainCpuFWVersionString = string.Empty;
            if (!(RemoteController?.GetFirmwareVersion(TargetCPU.MAIN, out mainCpuFWVersionString) ?? false)) { return false; }

            VersionInfo.MainFirmwareVersion = mainCpuFWVersionString;

            var changerCpuFWVersionString = string.Empty;
            if (!(RemoteController?.GetFirmwareVersion(TargetCPU.CHANGER, out changerCpuFWVersionString) ?? false)) { return false; }

            VersionInfo.ChangerFirmwareVersion = changerCpuFWVersionString;
            return true;
        }

        /// <summary>
        /// バージョン表示を更新
        /// </summary>
        protected override void UpdateVersionUI()
        {
            VersionInfo.ExistMainCPU = true;
            VersionInfo.ExistChangerCPU = true;
            VersionInfo.ExistSpindleCPU = false;
        }

        /// <summary>
        /// 機械のステータスをOfflineからOnlineに変更する時の共通処理
        /// </summary>
        /// <returns>true : 成功, false : 失敗</returns>
        protected override bool ChangeSimpleStatusToOnline()
        {
            //オンラインに復帰後、ディスクチェンジャを利用可能か確認する。
            base.ChangeSimpleStatusToOnline();
            // Disc changer availability is read before the ATC refresh. A failed read, or a
            // controller of another type, returns false and skips the magazine update and the
            // timer.
            var enableDiscChanger = false;
            if (!((RemoteController as DiscChangerDryModelRemoteController)?.GetEnableDiscChanger(out enableDiscChanger) ?? false)) { return false; }
            IsEnableDiscChanger = enableDiscChanger;

            if (!ATCMagazineInfoManager.UpdateAllMillingburStockerInformation()) { return false; }
            if (!ATCMagazineInfoManager.UpdateAllMillingburInformation()) { return false; }
            ATCMagazineInfoManager.StartUpdateTimer();

            // Runs only for a signed-in account. When buffering is enabled, a warning naming
            // PrinterName is shown over the main window. A failed read here returns false after
            // the timer has already started.
            if (CyneviaAccountManager.IsSignedIn)
            {
                //サインイン状態ならデータバッファリング有効かチェック
                if (!GetEnableDataBuffering(out bool isEnable)) { return false; }
                if (isEnable) { ShowMessageUtility.ShowWarningMessage(VPDWX.Utilities.StringTable.Get("WarningTable", "Warning_Data_Buffering_Enabled"), PrinterName, System.Windows.Application.Current.MainWindow); }
            }

            return true;
        }

        /// <summary>
        /// データバッファリング情報を更新	/// </summary>  /// <remarks>CPLD動作中に各値を取得した場合、関数はCPLDをビジー状態と判定し、関数は失敗する。</remarks>
        /// <returns>true : 成功, false : 失敗</returns>
        protected bool UpdateDataBufferingInformation()
        {
            // The enable state is a flag set, and only ENABLE_BIT decides IsEnableBuffering. The
            // flag reaches the job manager before the transfer state is read, so a later failure
            // still leaves both of these updated.
            DataBufferingEnableState dataBufferingEnableState = DataBufferingEnableState.NONE;
            if (!((RemoteController as DWX52DCController)?.GetEnableDataBuffering(out dataBufferingEnableState) ?? false)) { return false; }
            IsEnableBuffering = dataBufferingEnableState.HasFlag(DataBufferingEnableState.ENABLE_BIT);
            _jobManager.SetEnableDataBuffering(IsEnableBuffering);
            var dataBufferingState = false;
            // IsDataTransferring mirrors the controller's buffering state; on a failed read it
            // keeps its old value.
            if (!((RemoteController as DWX52DCController)?.GetDataBufferingState(out dataBufferingState) ?? false)) { return false; }
            IsDataTransferring = dataBufferingState;
            return true;
        }

        /// <summary>
        /// データバッファリング機能の有効/無効を設定
        /// </summary>
        /// <param name="enable">true : 有効, false : 無効</param>
        /// <returns>true : 成功, false : 失敗</returns>
        public bool SetEnableDataBuffering(bool enable) => (RemoteController as DWX52DCController)?.SetEnableDataBuffering(enable) ?? false;

        /// <summary>
        /// データバッファリング機能の有効/無効を取得する
        /// </summary>
        /// <param name="dataBufferingEnabled">true : 有効, false : 無効</param>
        /// <returns>true : 成功, false : 失敗</returns>
        public bool GetEnableDataBuffering(out bool dataBufferingEnabled)
        {
            // The out value is derived even when the read fails, then from the NONE default, so
            // callers must check the returned flag.
            DataBufferingEnableState dataBufferingEnableState = DataBufferingEnableState.NONE;
            var ret = (RemoteController as DWX52DCController)?.GetEnableDataBuffering(out dataBufferingEnableState) ?? false;
            dataBufferingEnabled = dataBufferingEnableState.HasFlag(DataBufferingEnableState.ENABLE_BIT);
            return ret;
        }
    }
}
