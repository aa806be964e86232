/*
 * Binds the shared wet-model machine flow to the DWX42W controller API and controller. The
 * controller API is created first, and its sizes feed the ATC magazine manager once a controller
 * exists. CreateController builds the controller, calls WaitUpdateUpdateCount, and connects when
 * the machine reports itself connectable. Polling goes through UpdateConnectingState. Going online
 * reads the system switch, so IsLANSupport can combine that switch with the API's own LAN flag.
 */
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using OpenCvSharp;
using VPDWX.Utilities;

namespace VPDWX.Models
{
    public class DWX42W : WetModelMillingMachine
    {
        public DWX42W() { }

        /// <summary>
        /// Pairs with RegisterJobEvent, which CreateJobManager calls.
        /// </summary>
        ~DWX42W() { RemoveJobEvent(); }

        /// <summary>
        /// LAN接続サポート状態
        /// </summary>
        /// <remarks>DWX42Wの場合、電源SWがUSBのみに設定されていたらLAN接続不可</remarks>
        public override bool IsLANSupport
        {
            get
            {
                bool lanSupported = false;
                // A negative SystemSwitch skips the bit test, and the API flag alone decides;
                // otherwise bit 0 must be clear. For example, SystemSwitch 2 keeps the API value,
                // while 3 forces false.
                if (SystemSwitch > -1)
                {
                    lanSupported = _controlAPI.IsLANSupport && ((SystemSwitch & 1) == 0);
                }
                else
                {
                    lanSupported = _controlAPI.IsLANSupport;
                }
                return lanSupported;
            }
        }

        /// <summary>
        /// コントローラAPIを作成
        /// </summary>
        protected override void CreateControllerAPI()
        {
            // The API instance supplies the model name here and the ATC sizes later in
            // CreateATCMagazineInfoManager, so this must run before that method.
            _controlAPI = new DWX42WControlAPI();
            ModelName = _controlAPI.ModelName;
        }

        /// <summary>
        /// ジョブマネージャを作成
        /// </summary>
        protected override void CreateJobManager()
        {
            // The as-cast gives null unless a DWX42WController already exists, so the controller
            // has to be created before this runs.
            _jobManager = new JobManagerV1(RemoteController as DWX42WController);
            RegisterJobEvent();
        }

        /// <summary>
        /// ATCMagazineInfoManagerを作成
        /// </summary>
        protected override void CreateATCMagazineInfoManager()
        {
            // Every size is copied from the API before Initialize runs. The dummy-pin count exists
            // only on the concrete API type, and that direct cast throws if _controlAPI is another
            // type.
            _atcMagazineInfoManager = new ATCMagazineInfoManager(RemoteController as DWX42WController);
            _atcMagazineInfoManager.ToolTypeSize = _controlAPI.ToolTypeSize;
            _atcMagazineInfoManager.SameToolTypeSize = _controlAPI.SameToolTypeSize;
            _atcMagazineInfoManager.MillingburStockerSize = _controlAPI.MillingburStockerSize;
            _atcMagazineInfoManager.StockerNumberOfCleaningTool = _controlAPI.StockerNumberOfCleaningTool;
            _atcMagazineInfoManager.StockerNumberOfDummyPin = ((DWX42WControlAPI)_controlAPI).StockerNumberOfDummyPin;
            _atcMagazineInfoManager.TypeNumberOfCleaningTool = _controlAPI.TypeNumberOfCleaningTool;
            _atcMagazineInfoManager.Initialize();
        }

        /// <summary>
        /// コントローラを作成
        /// </summary>  /// <param name="isSimulate">シミュレータの場合にTrue</param>
        /// <returns>true : 成功, false : 失敗</returns>
        public override bool CreateController(bool isSimulate = false)
        {
            // Any existing controller is deleted first, so each call starts fresh. The simulator
            // path forces USB connection settings and passes "Simulator" instead of Name.
            DeleteController();
            if (isSimulate)
            {
                USBName = "CYNEVIA DWX-42W";
                ConnectionType = Model.EConnectionType.USB;
                Connection = Model.EConnection.USB;
                RemoteController = _controlAPI.CreateController("Simulator");
            }
            else
            {
                RemoteController = _controlAPI.CreateController(Name);
            }
            // A null controller is the only case reported as failure; every path after this
            // returns true.
            if (RemoteController == null)
            {
                return false;
            }

            //LANやUSB接続の切換後、加工機側の情報を確実に更新するためにwait処理を入れる。
            if (!WaitUpdateUpdateCount()) { return true; }

            // A failed WaitUpdateUpdateCount has already returned true without connecting. Connect
            // is tried only for CONNECTABLE or CONNECTING, and IsConnecting records its result; a
            // failed state read leaves IsConnecting unchanged.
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
            // UpdateVersionUI sets the CPU flags before any read, so they are set even when a read
            // fails. Reads stop at the first failure, so the main version can be stored while the
            // spindle version keeps its old value.
            UpdateVersionUI();

            var mainVersionString = string.Empty;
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
            // This model has main and spindle CPUs but no changer CPU, matching the two versions
            // UpdateFirmwareVersion reads.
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
            //電源SWがUSBのみの場合、LAN接続はできないのでメソッド内でメッセージを表示してfalseを返す
            if (!UpdateSystemSwitch()) { return false; }
            // Raised after the switch is stored, so bindings on IsLANSupport re-read it with the
            // fresh bit 0.
            RaisePropertyChanged(nameof(IsLANSupport));

            base.ChangeSimpleStatusToOnline();

            var isSuddenPowerOff = false;
            // The cast throws if RemoteController is another type; only a null controller takes
            // the false branch.
            if (!(((WetModelRemoteController)RemoteController)?.GetUnexpectedPowerOffFlag(out isSuddenPowerOff) ?? false)) { return false; }
            IsUnexpectedPowerOff = isSuddenPowerOff;

            // Stocker data is refreshed before bur data, and the update timer starts only when
            // both succeed.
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
            // On failure SystemSwitch keeps its previous value, and the caller stops going online.
            uint systemSwitch = 0;
            if (RemoteController?.GetSystemSwitch(out systemSwitch) ?? false)
            {
                SystemSwitch = systemSwitch;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 機械の接続状態更新
        /// </summary>
        /// <returns>true : 成功, false : 失敗</returns>
        protected override bool UpdateConnectingState()
        {
            // A failed state read counts as offline: cached data is reset and the state drops to
            // NONE.
            ConnectingState connectingState = ConnectingState.NONE;
            if (!(RemoteController?.GetConnectingState(out connectingState) ?? false))
            {
                ResetDataForOfflineStatus();
                ConnectingState = ConnectingState.NONE;
                return false;
            }
            // CONNECTING is honoured only while IsConnecting is set; otherwise it is handled as
            // CONNECTABLE, which resets data and returns false below.
            if (connectingState == ConnectingState.CONNECTING && !IsConnecting)
            {
                connectingState = ConnectingState.CONNECTABLE;
            }

            // Work happens only when the state changes; an unchanged state returns true at the
            // end. A new CONNECTING state keeps IsConnecting, and any other new state clears it.
            if (ConnectingState != connectingState)
            {
                ConnectingState = connectingState;
                if (connectingState == ConnectingState.CONNECTING) { return true; }

                if (IsConnecting) { IsConnecting = false; }

                switch (connectingState)
                {
                    #region OFFLINE
                    case ConnectingState.OFFLINE:
                        return true;
                    #endregion
                    #region  BLOCKING
                    // Stores the name and port of the connected computer when that read succeeds,
                    // then resets cached data and reports false.
                    case ConnectingState.BLOCKING:
                        string remoteName = string.Empty;
                        ConnectionPort remotePort = ConnectionPort.NONE;
                        bool isDetected = false;
                        if (RemoteController?.GetConnectingHost(out remoteName, out isDetected, out remotePort) ?? false)
                        {
                            ConnectingComputerName = remoteName;            // 接続中のコンピュータ名
                            ConnectingComputerPort = remotePort;            // 接続中コンピュータのポート
                        }
                        ResetDataForOfflineStatus();
                        return false;
                    #endregion
                    #region CONNECTABLE/DEFAULT
                    case ConnectingState.CONNECTABLE:
                    default:
                        ResetDataForOfflineStatus();
                        return false;
                        #endregion
                }
            }
            return true;
        }
    }
}
