/*
 * Backs the dialog that puts a machine on a network connection. It reads the machine's IP address,
 * subnet mask and gateway from its remote controller and lets the user edit them along with a new
 * printer name. On OK it writes the settings back and creates a network printer. Initialize needs
 * Machine set first, because it reads the USB printer name and queries the controller through
 * _machine. Each accepted edit re-evaluates CanOK, and OnPreOK rejects a name already in use,
 * sends the settings, then adds a TCP/IP port and clones the USB printer.
 */
using VPDWX.Models;
using VPDWX.Views;
using VPDWX.Utilities;
using VPDWX.Common;
using System.Net;
using System.Windows;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// Network接続の設定画面のデータモデルを定義します。
    /// </summary>
    public class VmLANWindow : ViewModelBase
    {
        /// <summary>
        /// The machine being configured. Title tolerates null here, but ConnectMachineName,
        /// Initialize and OnPreOK dereference it directly.
        /// </summary>
        private MillingMachine _machine;

        #region 画面表示用プロパティ
        private string _connectLANMachineName;
        /// <summary>
        /// Network接続のプリンタ名を取得・設定します。
        /// </summary>
        public string ConnectLANMachineName
        {
            get
            {
                return _connectLANMachineName;
            }
            set
            {
                if (_connectLANMachineName == value)
                    return;
                _connectLANMachineName = value;
                this.RaisePropertyChanged("ConnectLANMachineName");
                // Re-evaluates CanOK so the OK button tracks whether a printer name is present.
                this.OKCommand.RaiseCanExecuteChanged();
            }
        }

        private IPAddress _ip = new IPAddress(0);
        /// <summary>
        /// IPアドレスを取得・設定します。
        /// </summary>
        public string ConnectIP
        {
            get { return _ip.ToString(); }
            set
            {
                IPAddress ip;
                if (IPAddress.TryParse(value, out ip))
                {
                    _ip = ip;
                    this.RaisePropertyChanged("ConnectIP");
                    this.OKCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private IPAddress _SubNet = new IPAddress(0);
        /// <summary>
        /// サブネットマスクを取得・設定します。
        /// </summary>
        public string ConnectSubNet
        {
            get { return _SubNet.ToString(); }
            set
            {
                IPAddress subnet;
                // Same rule as the IP address: only text that parses replaces the stored mask and
                // refreshes the OK button.
                if (IPAddress.TryParse(value, out subnet))
                {
                    _SubNet = subnet;
                    this.RaisePropertyChanged("ConnectSubNet");
                    this.OKCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private IPAddress _Gateway = new IPAddress(0);
        /// <summary>
        /// ゲートウェイを取得・設定します。
        /// </summary>
        public string ConnectGateway
        {
            get { return _Gateway.ToString(); }
            set
            {
                IPAddress Gateway;
                if (IPAddress.TryParse(value, out Gateway))
                {
                    _Gateway = Gateway;
                    this.RaisePropertyChanged("ConnectGateway");
                    this.OKCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion
        /// <summary>
        /// 画面タイトルを取得します。
        /// </summary>
        public string Title
        {
            get
            {
                // Appends " - " and the printer name only when a machine with a non-empty
                // PrinterName is set; otherwise the title is the localized text alone.
                return StringTable.Get("LANConnectionTable", "LANConnection_Title") + (string.IsNullOrEmpty(_machine?.PrinterName) ? "" : " - " + _machine.PrinterName);
            }
        }

        /// <summary>
        /// 装置を取得・設定します。
        /// </summary>
        public MillingMachine Machine
        {
            get { return _machine; }
            set
            {
                if (_machine == value) return;
                _machine = value;
                this.RaisePropertyChanged("Machine");
            }
        }

        /// <summary>
        /// 接続対象装置のUSBプリンタ名を取得・設定します。
        /// </summary>
        public string ConnectMachineName
        {
            //VPDW側 no.856対応 画面タイトルを統一するため、PrinterNameからUSBNameに変更した。
            get { return _machine.USBName; }
        }

        /// <summary>
        /// Network接続の設定画面のデータモデルを定義します。
        /// </summary>
        public VmLANWindow()
        { }

        /// <summary>
        /// View初期化時に呼ぶメソッドを定義します。
        /// </summary>
        public void Initialize()
        {
            string defaultLANName;
            // 既存のプリンタ名をもとにデフォルトのプリンタ名を取得
            if (WinSpool.GetUniquePrinterName(this.ConnectMachineName + " [IP]", out defaultLANName))
            {
                this.ConnectLANMachineName = defaultLANName;
            }

            // ネットワーク設定情報を取得
            if (GetNetworkSetting(this._machine, out this._ip, out this._SubNet, out this._Gateway))
            {
                this.RaisePropertyChanged("ConnectIP");
                this.RaisePropertyChanged("ConnectSubNet");
                this.RaisePropertyChanged("ConnectGateway");
            }
        }

        /// <summary>
        /// OKボタンが押せるかどうかの設定を行います。
        /// </summary>
        /// <returns></returns>
        protected override bool CanOK()
        {
            // OK is enabled only with a non-empty printer name and three address strings that each
            // parse as an IP address.
            if (string.IsNullOrEmpty(ConnectLANMachineName))
            {
                return false;
            }

            IPAddress outIP;
            if (!IPAddress.TryParse(this.ConnectIP, out outIP))
            {
                return false;
            }
            if (!IPAddress.TryParse(this.ConnectSubNet, out outIP))
            {
                return false;
            }
            if (!IPAddress.TryParse(this.ConnectGateway, out outIP))
            {
                return false;
            }
            return true;
        }

        #region 移植対象（遠隔制御装置に送信する処理）

        private bool GetNetworkSetting(MillingMachine machine, out IPAddress ipaddress, out IPAddress subnetmask, out IPAddress gateway)
        {
            byte[] ipVal = new byte[4];
            byte[] subnetVal = new byte[4];
            byte[] gatewayVal = new byte[4];

            // 遠隔制御装置に設定取得処理の通信を行う
            if (((WetModelRemoteController)machine.RemoteController).GetNetworkSettings(out ipVal, out subnetVal, out gatewayVal))
            {
                //Byte型変数をIP型変数の引数にして格納
                ipaddress = new IPAddress(ipVal);
                subnetmask = new IPAddress(subnetVal);
                gateway = new IPAddress(gatewayVal);
            }
            else
            {
                ipaddress = new IPAddress(0);
                subnetmask = new IPAddress(0);
                gateway = new IPAddress(0);
            }
            return true;
        }

        /// <summary>
        /// Converts each address to its raw bytes (four for IPv4) and returns whatever the
        /// controller's SetNetworkSettings reports; a false result makes OnPreOK show the
        /// change-failure warning.
        /// </summary>
        private bool SetNetworkSetting(MillingMachine machine, IPAddress ipaddress, IPAddress subnetmask, IPAddress gateway)
        {
            //IP型変数をByte型変数に変換する
            byte[] ip = ipaddress.GetAddressBytes();
            byte[] subnet = subnetmask.GetAddressBytes();
            byte[] gate = gateway.GetAddressBytes();

            return ((WetModelRemoteController)machine.RemoteController).SetNetworkSettings(ip, subnet, gate);
        }
        #endregion

        /// <summary>
        /// NW設定画面を閉じるときに実行する処理を定義します。
        /// </summary>
        /// <returns></returns>
        protected override bool OnPreOK()
        {
            string printerName = this._machine.PrinterName;
            string writeConfigurationMessage;
            string winError;

            bool isCreatePrinter;

            // プリンタ名がすでに存在するかチェック
            if (WinSpool.ExistPrinterName(this.ConnectLANMachineName))
            {
                winError = string.Format(StringTable.Get("SettingsTable", "Settings_PrinterAlreadyExists"), this.ConnectLANMachineName);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title,
                                                        string.Empty, string.Empty,
                                                        winError,
                                                        MessageBoxButton.OK);
                return false;
            }

            // 遠隔制御装置にネットワーク設定を設定する
            if (!(SetNetworkSetting(this._machine, this._ip, this._SubNet, this._Gateway)))
            {
                // A failed write ends here with a warning, and no port or printer is created.
                writeConfigurationMessage = StringTable.Get("SettingsTable", "Settings_ChangeFailure");
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title,
                                                string.Empty, string.Empty,
                                                writeConfigurationMessage,
                                                MessageBoxButton.OK);
                return false;
            }

            //USB側に接続しているときは恒久的な対応としてプリンタを増やすようにする。
            isCreatePrinter = false;

            string stringIP = this._ip.ToString();

            bool isChange;
            // ポート追加
            if (WinSpool.AddTCPIPPort(stringIP, this._ip, out isChange))
            {
                // Clones from the USB printer name into the new network printer name, using the
                // address text.
                if (WinSpool.CloneIPPrinter(this.ConnectMachineName, stringIP, this.ConnectLANMachineName))
                {
                    isCreatePrinter = true;
                }
            }
            return isCreatePrinter;
        }
    }
}
