/*
 * Binds the shared wet-model machine flow to the DWX42Wi controller API and controller.
 * CreateControllerAPI must run first, because its API object supplies the model name and the ATC
 * magazine sizes. CreateController then builds the controller and, after WaitUpdateUpdateCount
 * succeeds, connects when the machine reports CONNECTABLE or CONNECTING. Going online reads the
 * unexpected power-off flag and then the ATC magazine data, with no system-switch read.
 */
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using OpenCvSharp;
using VPDWX.Utilities;

namespace VPDWX.Models
{
    public class DWX42Wi : WetModelMillingMachine
    {
        public DWX42Wi() { }

        /// <summary>
        /// Pairs with RegisterJobEvent, which CreateJobManager calls.
        /// </summary>
        ~DWX42Wi() { RemoveJobEvent(); }

        /// <summary>
        /// コントローラAPIを作成
        /// </summary>
        protected override void CreateControllerAPI()
        {
            _controlAPI = new DWX42WiControlAPI();
            ModelName = _controlAPI.ModelName;
        }

        /// <summary>
        /// ジョブマネージャを作成
        /// </summary>
        protected override void CreateJobManager()
        {
            // The as-cast gives null when no DWX42WiController exists, so the controller is
            // expected to be created first.
            _jobManager = new JobManagerV1(RemoteController as DWX42WiController);
            RegisterJobEvent();
        }

        /// <summary>
        /// ATCMagazineInfoManagerを作成
        /// </summary>
        protected override void CreateATCMagazineInfoManager()
        {
            _atcMagazineInfoManager = new ATCMagazineInfoManager(RemoteController as DWX42WiController);
            _atcMagazineInfoManager.ToolTypeSize = _controlAPI.ToolTypeSize;
            _atcMagazineInfoManager.SameToolTypeSize = _controlAPI.SameToolTypeSize;
            _atcMagazineInfoManager.MillingburStockerSize = _controlAPI.MillingburStockerSize;
            _atcMagazineInfoManager.StockerNumberOfCleaningTool = _controlAPI.StockerNumberOfCleaningTool;
            // The dummy-pin count exists only on the concrete API type, and this direct cast
            // throws if _controlAPI is another type. Initialize runs only after all sizes are set.
            _atcMagazineInfoManager.StockerNumberOfDummyPin = ((DWX42WiControlAPI)_controlAPI).StockerNumberOfDummyPin;
            _atcMagazineInfoManager.TypeNumberOfCleaningTool = _controlAPI.TypeNumberOfCleaningTool;
            _atcMagazineInfoManager.Initialize();
        }

        /// <summary>
        /// コントローラを作成
        /// </summary>  /// <param name="isSimulate">シミュレータの場合にTrue</param>
        /// <returns>true : 成功, false : 失敗</returns>
        public override bool CreateController(bool isSimulate = false)
        {
            // The old controller is deleted first. In simulator mode the USB settings are forced
            // and "Simulator" replaces Name.
            DeleteController();
            if (isSimulate)
            {
                USBName = "CYNEVIA DWX-42Wi";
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

            //LANやUSB接続の切換後、加工機側の情報を確実に更新するためにwait処理を入れる。
            if (!WaitUpdateUpdateCount()) { return true; }

            // A false WaitUpdateUpdateCount has already returned true without connecting. Connect
            // is attempted only for CONNECTABLE or CONNECTING, and its result becomes
            // IsConnecting.
            var state = ConnectingState.NONE;
            if (RemoteController?.GetConnectingState(out state) ?? false)
            {
                if (state == ConnectingState.CONNECTABLE || state == ConnectingState.CONNECTING)
                {
                    IsConnecting = RemoteController?.Connect() ?? false;
                }
            }
            return true;
        }

        /// <summary>
        /// FW情報を更新
        /// </summary>  /// <remarks>CPLD動作中に各値を取得した場合、関数はCPLDをビジー状態と判定し、関数は失敗する。</remarks>
        /// <returns>true : 成功, false : 失敗</returns>
        protected override bool UpdateFirmwareVersion()
        {
            UpdateVersionUI();

            var mainVersionString = string.Empty;
            // Reads stop at the first failure, so when only the spindle read fails, VersionInfo
            // keeps the old spindle version.
            if (!(RemoteController?.GetFirmwareVersion(TargetCPU.MAIN, out mainVersionString) ?? false)) { return false; }
            VersionInfo.MainFirmwareVersion = mainVersionString;

            var spindleVersionString = string.Empty;
            if (!(RemoteController?.GetFirmwareVersion(TargetCPU.SPINDLE, out spindleVersionString) ?? false)) { return false; }
            VersionInfo.SpindleFirmwareVersion = spindleVersionString;

            return true;
        }

        /// <summary>
        /// バージョン表示を更新
        /// </summary>
        protected override void UpdateVersionUI()
        {
            VersionInfo.ExistMainCPU = true;
            VersionInfo.ExistChangerCPU = false;
            VersionInfo.ExistSpindleCPU = true;
        }

        /// <summary>
        /// 機械のステータスをOfflineからOnlineに変更する時の共通処理
        /// </summary>
        /// <returns>true : 成功, false : 失敗</returns>
        protected override bool ChangeSimpleStatusToOnline()
        {
            base.ChangeSimpleStatusToOnline();

            var isSuddenPowerOff = false;
            // The cast throws for a controller of another type; a null controller returns false.
            if (!(((WetModelRemoteController)RemoteController)?.GetUnexpectedPowerOffFlag(out isSuddenPowerOff) ?? false)) { return false; }
            IsUnexpectedPowerOff = isSuddenPowerOff;

            // Stocker data is read before bur data, and the update timer starts only if both
            // succeed.
            if (!ATCMagazineInfoManager.UpdateAllMillingburStockerInformation()) { return false; }
            if (!ATCMagazineInfoManager.UpdateAllMillingburInformation()) { return false; }
            ATCMagazineInfoManager.StartUpdateTimer();
            return true;
        }
    }
}
