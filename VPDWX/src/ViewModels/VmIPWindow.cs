/*
 * Shows and changes a milling machine's IP address, subnet mask and gateway. Initialize reads the
 * three values from the machine's remote controller as byte arrays. The text properties accept
 * only strings that IPAddress.TryParse can parse. On OK the addresses go back to the controller,
 * and then the print port for the machine's LAN name is pointed at the new IP. A failure in either
 * step shows a warning and keeps the dialog open. Machine must be set before Initialize.
 */
using System.Net;
using System.Windows;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class VmIPWindow : ViewModelBase
    {
        private MillingMachine _machine;

        private IPAddress _ip = new IPAddress(0);
        private IPAddress _SubNet = new IPAddress(0);
        private IPAddress _Gateway = new IPAddress(0);

        public VmIPWindow()
        {
        }

        public void Initialize()
        {
            if(GetNetworkSetting(_machine, out _ip, out _SubNet, out _Gateway))
            {
                RaisePropertyChanged(nameof(ConnectIP));
                RaisePropertyChanged(nameof(ConnectSubNet));
                RaisePropertyChanged(nameof(ConnectGateway));
            }
        }
        public string Title
        {
            get
            {
                // Without a machine or printer name, the title is just the localized prefix.
                string titlePrefix = StringTable.Get("LANConnectionTable", "IPSetting_Title");
                if (!string.IsNullOrEmpty(_machine?.PrinterName))
                {
                    return titlePrefix + " - " + _machine.PrinterName;
                }
                return titlePrefix;
            }
        }

        public MillingMachine Machine
        {
            get { return _machine; }
            set
            {
                if (_machine == value)
                {
                    return;
                }
                _machine = value;
                RaisePropertyChanged("Machine");
            }
        }
        
        public string ConnectIP
        {
            get { return _ip.ToString(); } 
            set
            {
                // Unparsable text is dropped silently, and the field keeps its old address.
                // TryParse also accepts shortened forms: "10.1" is stored and shown back as
                // 10.0.0.1.
                if (IPAddress.TryParse(value, out IPAddress ip))
                {
                    _ip = ip;
                    RaisePropertyChanged(nameof(ConnectIP));
                    OKCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public string ConnectSubNet
        {
            get { return _SubNet.ToString(); }
            set
            {
                if (IPAddress.TryParse(value, out IPAddress SubNet))
                {
                    _SubNet = SubNet;
                    RaisePropertyChanged(nameof(ConnectSubNet));
                    OKCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public string ConnectGateway
        {
            get { return _Gateway.ToString(); }
            set
            {
                if (IPAddress.TryParse(value, out IPAddress Gateway))
                {
                    _Gateway = Gateway;
                    RaisePropertyChanged(nameof(ConnectGateway));
                    OKCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private bool GetNetworkSetting(MillingMachine machine, out IPAddress ipaddress, out IPAddress subnetmask, out IPAddress gateway)
        {
            byte[] ipaddr = new byte[4];
            byte[] snetc = new byte[4];
            byte[] gatew = new byte[4];

            // The arrays allocated above are replaced by whatever the controller returns through
            // its out arguments.
            bool res = machine.RemoteController.GetNetworkSettings(out ipaddr, out snetc, out gatew);
            if (res)
            {
                ipaddress = new IPAddress(ipaddr);
                subnetmask = new IPAddress(snetc);
                gateway = new IPAddress(gatew);
                return res;
            }
            ipaddress = new IPAddress(0);
            subnetmask = new IPAddress(0);
            gateway = new IPAddress(0);
            return res;
        }

        private bool SetNetworkSetting(MillingMachine machine,IPAddress ipaddress, IPAddress subnetmask, IPAddress gateway)
        {
            // Each address becomes its raw bytes, the form the controller's SetNetworkSettings
            // takes.
            byte[] ipaddr = ipaddress.GetAddressBytes();
            byte[] snetc  = subnetmask.GetAddressBytes();
            byte[] gatew  = gateway.GetAddressBytes();

            bool rt = machine.RemoteController.SetNetworkSettings(ipaddr, snetc, gatew);

            return rt;
        }

        /// <summary>
        /// <see cref="ViewModelCommand"/>状態確認処理
        /// </summary>
        /// <returns>
        /// <value>true</value>:実行可能 <value>false</value>:実行不可
        /// </returns>
        protected override bool CanOK()
        {
            // The getters return an IPAddress's text, so each value is parsed again here. Any of
            // the three failing disables OK.
            if(!IPAddress.TryParse(ConnectIP, out IPAddress ip))
            {
                return false;
            }
            if (!IPAddress.TryParse(ConnectSubNet, out IPAddress sb))
            {
                return false;
            }
            if (!IPAddress.TryParse(ConnectGateway, out IPAddress ga))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// <see cref="ViewModelCommand"/>実行直前の処理
        /// </summary>
        /// <returns>
        /// <value>true</value>:実行継続 <value>false</value>:実行中止
        /// </returns>
        protected override bool OnPreOK()
        {
            // The controller is updated first and the print port second. If the port update fails,
            // the controller call has already been made and is not undone.
            if(!SetNetworkSetting(_machine,_ip,_SubNet,_Gateway))
            {
                ShowSettingChangeFailureMessage();
                return false;
            }
            if(!WinSpool.SetPortIPAddress(_machine.LANName, _ip))
            {
                ShowSettingChangeFailureMessage();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reports either failing step of OnPreOK with one localized warning under the window's
        /// title.
        /// </summary>
        private void ShowSettingChangeFailureMessage()
        {
            string msg = StringTable.Get("SettingsTable", "Settings_ChangeFailure");
            ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, msg, MessageBoxButton.OK);
        }
    }
}
