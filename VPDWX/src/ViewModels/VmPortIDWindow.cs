/*
 * Lets the user choose a port ID for one machine and sends it to the machine. The constructor
 * parses the machine's current port string into PortIDType, falling back to OTHER, and converts
 * the system exclamation icon into a WPF image for the view. On OK, any choice other than OTHER
 * goes to the remote controller by its enum name. The machine's PortID is updated and a completion
 * message is shown only when that call succeeds.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// ポートID変更ウィンドウのビューモデル
    /// </summary>
    public class VmPortIDWindow : ViewModelBase
    {
        private MillingMachine _machine;
        private PortIDType _portID;
        private ImageSource _iconExclamation;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VmPortIDWindow(MillingMachine machine)
        {

            this._machine = machine;
            
            Icon icon = SystemIcons.Exclamation;
            // Converts the GDI icon handle into a WPF ImageSource; Int32Rect.Empty takes the whole
            // icon.
            this._iconExclamation = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            // Parsing ignores case, so a lower-case port string still matches the member with the
            // same name; a null or unrecognised string selects OTHER.
            if (!Enum.TryParse<PortIDType>(this._machine.PortID, true, out this._portID)) {
                this._portID = PortIDType.OTHER;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// ウィンドウのタイトル
        /// </summary>
        public string Title
        {
            get {
                return StringTable.Get("PortIDTable", "PortID_Title") + " - " + this._machine.PrinterName;
            }
        }

        /// <summary>
        /// ポートID
        /// </summary>
        public PortIDType PortID
        {
            get { return this._portID; }
            set
            {
                // Skips the change notification when the same value is set again.
                if (this._portID == value) return;
                this._portID = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 「！」アイコン
        /// </summary>
        public ImageSource ExclamationIcon {
            get { return this._iconExclamation; }
        }

        /// <summary>
        /// OKボタン押下時の処理
        /// </summary>
        protected override void OnPostOK()
        {
            base.OnPostOK();
            
            // 「OTHER」が選択されている時は何もしない
            if (this._portID == PortIDType.OTHER) {
                return;
            }

            // The enum member's name is the exact string sent to the controller and stored on the
            // machine.
            var portID = Enum.GetName(typeof(PortIDType), this._portID);
            
            // 機種制御クラスに更新後のポートIDを設定する
            if (!this._machine.RemoteController.SetPortIDString(portID)) {
                return;
            }

            // ポート情報を更新する
            this._machine.PortID = portID;

            // [ポートＩＤの変更が完了しました] メッセージを表示
            var message = StringTable.Get("PortIDTable", "PortID_Complete");
            ShowMessageUtility.ShowInformationMessage(message, this.Title, ShowMessageUtility.GetActiveWindow());
        }
    }
}
