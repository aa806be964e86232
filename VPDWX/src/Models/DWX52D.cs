/*
 * Adapts the dry-model machine flow to the DWX52D controller, whose polling entry point is Update.
 * Update first refreshes the job manager's machine info. It does further work only when the
 * controller's update count exceeds _lastUpdateCount, running status, job, operation and
 * maintenance refreshes in a fixed order and stopping at the first failure. Stocker and spindle
 * data are read only while online. Job-manager events are wired in CreateJobManager and removed in
 * the finalizer, and going online reads the system switch before refreshing the ATC magazine.
 */
using OpenCvSharp;
using System;
using VPDWX.Models;
using VPDWX.Utilities;
using static VPDWX.Models.MillingMachine;

namespace VPDWX.Models
{
    public class DWX52D : DryModelMillingMachine
    {
        public DWX52D() { }

        /// <summary>
        /// The unsubscriptions must match those in CreateJobManager; a machine never initialized
        /// (the main window's placeholder panels) has no job manager.
        /// </summary>
        ~DWX52D()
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
            _controlAPI = new DWX52DControlAPI();
            ModelName = _controlAPI.ModelName;
        }

        /// <summary>
        /// ジョブマネージャを作成
        /// </summary>
        protected override void CreateJobManager()
        {
            // The as-cast gives null unless a DWX52DController already exists. Each handler added
            // here has a matching removal in the finalizer, so any new subscription needs a
            // removal there too.
            _jobManager = new JobManagerV1(RemoteController as DWX52DController);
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
            // All sizes are copied from the controller API before Initialize runs; this model sets
            // no dummy-pin stocker count.
            _atcMagazineInfoManager = new ATCMagazineInfoManager(RemoteController as DWX52DController);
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
            // Deleting first keeps a single controller per machine. The simulator path forces USB
            // settings and passes "Simulator" in place of Name. No connection attempt is made
            // here, and only a null controller is a failure.
            DeleteController();
            if (isSimulate)
            {
                USBName = "CYNEVIA DWX-52D";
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
                // Assigned before the update-count check, so the machine info is refreshed on
                // every poll even when nothing else changed.
                _jobManager.MachineInfo = GetMachineInfo(this);
                uint updateCount = 0;
                if (!(RemoteController?.GetUpdateCount(out updateCount) ?? false)) { return false; }
                // An unchanged or lower count returns true with no further reads. Otherwise each
                // refresh below runs only if the one before it succeeded.
                if (updateCount <= _lastUpdateCount) { return true; }

                //ここより実処理----------------------------------------------------------------
                if (!UpdateSimpleStatus()) { return false; }
                if (!UpdateJobInformation()) { return false; }
                if (!UpdateOperationStatus()) { return false; }
                if (!UpdateMaintenanceInformation()) { return false; }
                if (!UpdateMaintenanceRequirement()) { return false; }
                // Offline returns success here, so stocker and spindle reads happen only online.
                if (IsSimpleStatusOffline) { return true; }
                if (!UpdateStockerToolInformation()) { return false; }
                if (!UpdateSpindleInformation()) { return false; }
                //クラウド通信
                if (!IsSimpleStatusOffline && EnabledIoTFunction && IotDeviceClient.IsNetworkConnectionDisabled)
                {
                    // Reopens the device client on any poll that finds its network connection
                    // disabled while the conditions above hold.
                    IotDeviceClient.OpenDevice();
                }
                //----------------------------------------------------------------ここまで実処理
            }
            catch (Exception e)
            {
                // Any exception in the refresh is recorded to telemetry and debug output, and
                // Update still returns true.
                JalreTra.Cloud.Azure.ApplicationInsightsTelemetry.TrackException(e);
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
            // Only the main CPU version is read; UpdateVersionUI marks the spindle and changer
            // CPUs absent.
            UpdateVersionUI();

            var mainVersionString = string.Empty;
            if (!(RemoteController?.GetFirmwareVersion(TargetCPU.MAIN, out mainVersionString) ?? false)) { return false; }
            VersionInfo.MainFirmwareVersion = mainVersionString;

            return true;
        }

        /// <summary>
        /// バージョン表示を更新
        /// </summary>
        protected override void UpdateVersionUI()
        {
            VersionInfo.ExistMainCPU = true;
            VersionInfo.ExistChangerCPU = false;
            VersionInfo.ExistSpindleCPU = false;
        }

        /// <summary>
        /// 機械のステータスをOfflineからOnlineに変更する時の共通処理
        /// </summary>
        /// <returns>true : 成功, false : 失敗</returns>
        protected override bool ChangeSimpleStatusToOnline()
        {
            // A failed system-switch read aborts before the base online handling. After that,
            // stocker data, bur data and the update timer follow in order, each needing the step
            // before it to succeed.
            if (!UpdateSystemSwitch()) { return false; }
            base.ChangeSimpleStatusToOnline();
            if (!ATCMagazineInfoManager.UpdateAllMillingburStockerInformation()) { return false; }
            if (!ATCMagazineInfoManager.UpdateAllMillingburInformation()) { return false; }
            ATCMagazineInfoManager.StartUpdateTimer();
            return true;
        }

        /// <summary>
        /// システムスイッチ情報を取得
        /// </summary>
        /// <returns></returns>
        private bool UpdateSystemSwitch()
        {
            // SystemSwitch is left unchanged when the read fails.
            uint systemSwitch = 0;
            if (RemoteController?.GetSystemSwitch(out systemSwitch) ?? false)
            {
                SystemSwitch = systemSwitch;
                return true;
            }

            return false;
        }

        /// <summary>
        /// オフラインクリーニングの有効無効を変更する
        /// </summary>
        /// <param name="enable">true : 有効, false : 無効</param>
        /// <returns>true : 成功, false : 失敗</returns>
        public bool SetEnableCleaningDiscAdapter(bool enable) => (RemoteController as DWX52DController)?.SetEnableCleaningDiscAdapter(enable) ?? false;
    }
}
