/*
 * Serves as the abstract base view model for a milling machine's settings screen. It binds machine
 * details, connection state and firmware versions to the view, and exposes commands that open
 * child dialogs or run maintenance. InitializeEventListener must be called once the instance
 * exists: it subscribes to the machine and its version info, then reads the current values so the
 * bindings start in sync. Change handlers ignore senders other than the held machine and re-raise
 * notifications for the derived properties. Maintenance flows show a progress dialog whose work
 * and cancel delegates poll the machine every 500 ms and write their results into shared locals.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalreTra.Utilities;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using VPDWX.Common;
using VPDWX.SelbeRa.Utilities;
using VPDWX.Models;
using VPDWX.Properties;
using VPDWX.Utilities;
using VPDWX.Views;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// 設定画面用のViewModelの基底クラス
    /// </summary>
    public abstract class SettingsViewModel : ViewModelBase
    {
        // マシンへ通信APIを複数回呼び出すときの間隔[ms]
        protected const int COMMUNICATION_INTERVAL_FOR_CONTROL_API = 500;

        /// <summary>
        /// ATCマガジン情報管理クラスのインスタンスを保持します。
        /// </summary>
        protected readonly ATCMagazineInfoManager _atcMagazineInfoManager;

        /// <summary>
        /// アプリケーションが保持するマシン情報インスタンス.
        /// </summary>
        protected readonly MillingMachine _machine;

        // タイトル
        private string _title = string.Empty;

        // 選択されているタブアイテムのコマンド定義
        private ListenerCommand<TabItem> _tabSelectedCommand;

        // 選択されているタブ
        private TabItem _selectedTab;


        /// <summary>
        /// マシンの接続状態
        /// </summary>
        private string _connectingStateString = string.Empty;

        // 接続ボタンのコマンド定義
        private ViewModelCommand _connectCommand;

        // 切断ボタンのコマンド定義
        private ViewModelCommand _disconnectCommand;

        // NC分岐設定ボタンのコマンド定義
        private ViewModelCommand _setNCCodeCalculationTypeCommand;

        // ポートIDの変更ボタンのコマンド定義
        private ViewModelCommand _setPortIDCommand;

        // ポートIPアドレス（LAN通信時）の選択ボタンのコマンド定義
        private ViewModelCommand _setLANCommand;

        // ポートIPアドレス（LAN通信時）の変更ボタンのコマンド定義
        private ViewModelCommand _setIPCommand;

        // 愛称編集ボタンのコマンド定義
        private ViewModelCommand _editNicknameCommand;

        // 自動補正ボタンのコマンド定義
        private ViewModelCommand _autoCorrectionCommand;

        // カスタム調整ボタンのコマンド定義
        private ViewModelCommand _customAdjustmentCommand;

        // レポート出力ボタンのコマンド定義
        private ViewModelCommand _OpenReportCommand;

        // サポート用ファイル保存ボタンのコマンド定義
        private ViewModelCommand _saveSupportFileCommand;

        // 掘りバイトチェンジテストボタンのコマンド定義
        private ViewModelCommand _millingburChangeTestCommand;

        // 強制ビット排出ボタンのコマンド定義
        private ViewModelCommand _emergencyToolReleaseCommand;

        /// <summary>
        /// NC分岐設定状態.
        /// </summary>
        private NCCalcType _ncCodeCalculationType = NCCalcType.UNDEFINED;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machine">マシン情報</param>
        public SettingsViewModel(MillingMachine machine)
        {
            // The machine is required, because every property and command below dereferences it; a
            // null argument fails on the next line when the magazine manager is read.
            this._machine = machine;
            // The magazine manager is captured once here, so replacing the machine's manager later
            // is not reflected in this readonly field.
            this._atcMagazineInfoManager = this._machine.ATCMagazineInfoManager;

            // The title is built once from the localized settings caption, " - " and the machine's
            // printer name; TabSelected only re-raises Title and never changes this text.
            this.Title = StringTable.Get("SettingsTable", "Machine_Settings_Title") + " - " + this._machine.PrinterName;
        }


        /// <summary>
        /// 必要なイベントリスナの初期化処理.
        /// </summary>
        public virtual void InitializeEventListener()
        {
            // マシン情報のイベント登録
            var machineDisposable =
            new PropertyChangedEventListener(this._machine)
            {
                {() => this._machine.IsConnecting, this.OnIsConnectingChanged},
                {() => this._machine.ConnectingState, this.OnConnectingStateChanged},
                {() => this._machine.ConnectingComputerName, this.OnConnectingComputerNameChanged},
                {() => this._machine.ConnectingComputerPort, this.OnConnectingComputerPortChanged},
                {() => this._machine.PortID, this.OnPortIDChanged },
                {() => this._machine.Nickname, this.OnNicknameChanged},
                {() => this._machine.PortIPAddress, this.OnPortIPAddressChanged},
                {() => this._machine.SimpleStatus, this.OnSimpleStatusChanged},
                {() => this._machine.OperationStatus, this.OnOperationStatusChanged},
                {() => this._machine.SpindleUnitWorkTime, this.OnSpindleUnitWorkTimeChanged},
                {() => this._machine.NCCodeCalculationType, this.OnNCCodeCalculationTypeChanged}
            };
            // Adding the listener to CompositeDisposable ties its lifetime to this view model, so
            // disposing the view model detaches the handlers; calling this method twice would
            // register every handler twice.
            this.CompositeDisposable.Add(machineDisposable);

            // バージョン情報のイベント登録
            var firmwareDisposable =
            new PropertyChangedEventListener(this._machine.VersionInfo)
            {
                {() => this._machine.VersionInfo.MainFirmwareVersion, this.OnMainFirmwareVersionChanged},
                {() => this._machine.VersionInfo.ChangerFirmwareVersion, this.OnChangerFirmwareVersionChanged},
                {() => this._machine.VersionInfo.SpindleFirmwareVersion, this.OnSpindleFirmwareVersionChanged},
            };
            // Version changes come from the separate VersionInfo object, so a second listener is
            // needed, and its handlers compare the sender against _machine.VersionInfo rather than
            // _machine.
            this.CompositeDisposable.Add(firmwareDisposable);

            // The listeners only react to later changes, so the current connection text, spindle
            // time and NC setting are read once here. Reading after subscribing means a change
            // that lands in between is still handled.
            this.UpdateConnectingStateString();
            this.UpdateSpindleUnitWorkTime();
            // Unlike the change handler, this queries the machine through
            // GetNCCodeCalculationType, and it always refreshes NCCodeCalculationTypeString even
            // when the value read equals the initial UNDEFINED.
            this.UpdateNCCodeCalculationType();
        }

        /// <summary>
        /// 切断/接続状態が変化したときの処理.
        /// </summary>
        /// <param name="sender">イベントの発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnIsConnectingChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Events from any other machine instance, or a null sender, are ignored; the same
            // guard opens every handler in this class.
            var sendSource = sender as MillingMachine;
            if (sendSource != this._machine) return;

            // Refreshes the derived visibility binding and the CanExecute of both commands, since
            // CanConnect and CanDisconnect both read IsConnecting.
            this.RaisePropertyChanged(nameof(IsVisibleConnectButton));
            this.ConnectCommand.RaiseCanExecuteChanged();
            this.DisconnectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 切断/接続状態が変化したときの処理.
        /// </summary>
        /// <param name="sender">イベントの発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnConnectingStateChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            MillingMachine sendSource = sender as MillingMachine;
            if (sendSource != this._machine) return;

            // CanConnect requires CONNECTABLE, so the connect command is re-evaluated here;
            // DisconnectCommand depends only on IsConnecting and is left alone.
            this.UpdateConnectingStateString();
            this.ConnectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 接続中製品が変化したときの処理.
        /// </summary>
        /// <param name="sender">イベントの発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnConnectingComputerNameChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            MillingMachine sendSource = sender as MillingMachine;
            if (sendSource != this._machine) return;

            // Only the BLOCKING text embeds the computer name, but the whole string is rebuilt;
            // the ConnectingStateString setter suppresses the notification when the text is
            // unchanged.
            this.UpdateConnectingStateString();
        }

        /// <summary>
        /// 接続に使用しているポートが変化したときの処理.
        /// </summary>
        /// <param name="sender">イベントの発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnConnectingComputerPortChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            MillingMachine sendSource = sender as MillingMachine;
            if (sendSource != this._machine) return;

            // The port feeds the USB/LAN label in the BLOCKING text, so the string is rebuilt
            // here.
            this.UpdateConnectingStateString();
        }

        /// <summary>
        /// NC分岐設定状態に関する通知のイベントメソッド.
        /// </summary>
        /// <param name="sender">イベントの発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnNCCodeCalculationTypeChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var sendSource = sender as MillingMachine;
            if (sendSource != this._machine) return;

            // Copies the machine's value into the local property, whose setter raises
            // NCCodeCalculationTypeString only when the value differs.
            this.NCCodeCalculationType = sendSource.NCCodeCalculationType;
        }

        /// <summary>
        /// 識別ID変更時の処理.
        /// </summary>
        /// <param name="sender">イベント発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnPortIDChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var sendSource = sender as MillingMachine;
            if (sendSource != this._machine) return;
            // PortID is a pass-through getter with no backing field, so the view learns of a
            // change only through this re-raise.
            this.RaisePropertyChanged(nameof(PortID));
        }

        /// <summary>
        /// 愛称変更時の処理.
        /// </summary>
        /// <param name="sender">イベント発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        private void OnNicknameChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var sendSource = sender as MillingMachine;
            if (sendSource != this._machine) return;
            // Nickname also has no backing field. Unlike its sibling handlers, this one is private
            // and non-virtual, so subclasses cannot override it.
            this.RaisePropertyChanged(nameof(Nickname));
        }

        /// <summary>
        /// PortIPアドレス変更時の処理.
        /// </summary>
        /// <param name="sender">イベント発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnPortIPAddressChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var sendSource = sender as MillingMachine;
            if (sendSource != this._machine) return;

            // The machine's PortIPAddress is surfaced as the string ConnectIPAddress, so the
            // change is re-raised under that name.
            this.RaisePropertyChanged(nameof(ConnectIPAddress));
        }

        /// <summary>
        /// SpindleUnitWorkTime変更時の処理.
        /// </summary>
        /// <param name="sender">イベント発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnSpindleUnitWorkTimeChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var sendSource = sender as MillingMachine;
            if (sendSource != this._machine) return;

            // Reformats the spindle time text, which is stored in an auto-property that does not
            // notify by itself.
            this.UpdateSpindleUnitWorkTime();
        }


        /// <summary>
        /// マシンファームウェアバージョン変更時の処理.
        /// </summary>
        /// <param name="sender">イベント発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnMainFirmwareVersionChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var sendSource = sender as MachineVersionInformation;
            if (sendSource != this._machine.VersionInfo) return;

            // Besides the version text and the main CPU flag, both firmware-count flags are
            // re-raised, because IsSingleFirmware and IsMultipleFirmware read GetFirmwareCount on
            // the same version object.
            this.RaisePropertyChanged(nameof(MainFirmwareVersion));
            this.RaisePropertyChanged(nameof(ExistMainCPU));
            this.RaisePropertyChanged(nameof(IsSingleFirmware));
            this.RaisePropertyChanged(nameof(IsMultipleFirmware));
        }

        /// <summary>
        /// 本体アームCPUファームウェアバージョン変更時の処理.
        /// </summary>
        /// <param name="sender">イベント発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnChangerFirmwareVersionChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var sendSource = sender as MachineVersionInformation;
            if (sendSource != this._machine.VersionInfo) return;

            // Same pattern as the main firmware handler, with the changer version and its CPU
            // flag.
            this.RaisePropertyChanged(nameof(ChangerFirmwareVersion));
            this.RaisePropertyChanged(nameof(ExistChangerCPU));
            this.RaisePropertyChanged(nameof(IsSingleFirmware));
            this.RaisePropertyChanged(nameof(IsMultipleFirmware));
        }

        /// <summary>
        /// スピンドルCPUファームウェアバージョン変更時の処理.
        /// </summary>
        /// <param name="sender">イベント発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected virtual void OnSpindleFirmwareVersionChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var sendSource = sender as MachineVersionInformation;
            if (sendSource != this._machine.VersionInfo) return;

            // Same pattern again, with the spindle version and its CPU flag.
            this.RaisePropertyChanged(nameof(SpindleFirmwareVersion));
            this.RaisePropertyChanged(nameof(ExistSpindleCPU));
            this.RaisePropertyChanged(nameof(IsSingleFirmware));
            this.RaisePropertyChanged(nameof(IsMultipleFirmware));
        }

        /// <summary>
        /// 装置状態が変化したときの処理.
        /// </summary>
        /// <param name="sender">イベントの発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected abstract void OnSimpleStatusChanged(object sender, PropertyChangedEventArgs eventArgs);

        /// <summary>
        /// 動作状態が変化したときの処理.
        /// </summary>
        /// <param name="sender">イベントの発火源.</param>
        /// <param name="eventArgs">イベントが発火した時に渡される引数.</param>
        protected abstract void OnOperationStatusChanged(object sender, PropertyChangedEventArgs eventArgs);

        /// <summary>
        /// 自動補正処理
        /// </summary>
        protected abstract void AutoCorrection();


        /// <summary>
        /// 選択されたタブアイテムのコマンドを取得します.
        /// </summary>
        public ListenerCommand<TabItem> TabSelectedCommand
        {
            get
            {
                // The command is created on first access and reused afterwards, so the view always
                // binds to the same instance; the other command properties follow this pattern,
                // some written with ??=.
                if(this._tabSelectedCommand == null)
                {
                    this._tabSelectedCommand = new ListenerCommand<TabItem>(this.TabSelected);
                }

                return this._tabSelectedCommand;
            }
        }

        /// <summary>
        /// タブが選択された時に呼び出されるメソッド.
        /// </summary>
        /// <param name="itemSelected">選択されたタブアイテム.</param>
        public void TabSelected(TabItem itemSelected)
        {
            // The SelectedTab setter raises its own notification; Title is re-raised afterwards
            // even though its text does not depend on the tab.
            this.SelectedTab = itemSelected; // 選択されているタブを変更する

            // タイトルを変更する。
            this.RaisePropertyChanged(nameof(Title));
        }


        /// <summary>
        /// 選択されたタブアイテムを取得・設定します.
        /// </summary>
        public TabItem SelectedTab
        {
            get
            {
                return this._selectedTab;
            }
            set
            {
                // There is no equality check, so assigning the same tab still raises
                // PropertyChanged.
                this._selectedTab = value;
                this.RaisePropertyChanged(nameof(SelectedTab));
            }
        }


        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                // Title has no equality check either, so every assignment notifies.
                this._title = value;
                this.RaisePropertyChanged(nameof(Title));
            }
        }


        /// <summary>
        /// 接続ボタンのコマンド定義.
        /// </summary>
        public ViewModelCommand ConnectCommand
        {
            get
            {
                if (this._connectCommand == null)
                {
                    // Execute runs Connect and CanExecute runs CanConnect; enablement is refreshed
                    // from the IsConnecting and ConnectingState handlers.
                    this._connectCommand = new ViewModelCommand(this.Connect, this.CanConnect);
                }
                return this._connectCommand;
            }
        }

        /// <summary>
        /// 接続ボタンが押された時の処理。
        /// </summary>
        private void Connect()
        {
            // ウェットモデルのみ、切断/接続の制御を行う。
            if (MachineModelChecker.IsWetModelMachine(this._machine) && this._machine.RemoteController.Connect())
            {
                // This line runs only for wet-model machines whose RemoteController.Connect
                // returns true; for other models, or a failed connect, pressing the button changes
                // nothing in this view model.
                this._machine.IsConnecting = true;
            }
        }

        /// <summary>
        /// 接続ボタンの押下可否を判断します。
        /// </summary>
        /// <returns>押下可能な場合は、true。押下不可能な場合は、false。</returns>
        private bool CanConnect()
        {
            // Both conditions must hold. For example, CONNECTABLE with IsConnecting false returns
            // true, while CONNECTABLE with IsConnecting true, or any other state, returns false.
            if (this._machine.ConnectingState != ConnectingState.CONNECTABLE)
            {
                // 接続可能でない場合は、接続不可能。
                return false;
            }

            if (this._machine.IsConnecting)
            {
                // マシン情報で接続中としている場合は、再度接続できない。
                return false;
            }

            return true;
        }

        /// <summary>
        /// 切断ボタンのコマンド定義.
        /// </summary>
        public ViewModelCommand DisconnectCommand
        {
            get
            {
                if (this._disconnectCommand == null)
                {
                    this._disconnectCommand = new ViewModelCommand(this.Disconnect, this.CanDisconnect);
                }
                return this._disconnectCommand;
            }
        }

        /// <summary>
        /// 切断ボタンが押された時の処理.
        /// </summary>
        private void Disconnect()
        {
            // ウェットモデルのみ、切断/接続の制御を行う。
            if (MachineModelChecker.IsWetModelMachine(this._machine) && this._machine.RemoteController.Disconnect())
            {
                // Mirrors Connect: IsConnecting is cleared only for wet-model machines whose
                // Disconnect call succeeds.
                this._machine.IsConnecting = false;
            }
        }

        /// <summary>
        /// 切断ボタンの押下可否を判断します.
        /// </summary>
        /// <returns>押下可能な場合は、true。押下不可能な場合は、false。</returns>
        private bool CanDisconnect()
        {
            // Disconnecting is allowed whenever the machine is marked as connected, independent of
            // ConnectingState.
            return this._machine.IsConnecting;
        }

        /// <summary>
        /// NC分岐設定ボタンのコマンド定義
        /// </summary>
        public ViewModelCommand SetNCCodeCalculationTypeCommand
        {
            get
            {
                if (this._setNCCodeCalculationTypeCommand == null)
                {
                    // Unlike the other setting commands, this one is also enabled while the
                    // machine reports a maintenance operation status, so either condition
                    // suffices.
                    this._setNCCodeCalculationTypeCommand = new ViewModelCommand(this.SetNCCodeCalculationType, () => this.CanChangeMachineSetting || this._machine.IsOperationStatusMaintenance);
                }
                return this._setNCCodeCalculationTypeCommand;
            }
        }

        /// <summary>
        /// NC分岐設定を変更する。
        /// </summary>
        private void SetNCCodeCalculationType()
        {
            // NC分岐設定画面を開く
            using (NCCodeCalculationTypeViewModel viewModel = new NCCodeCalculationTypeViewModel(this._machine, this.NCCodeCalculationType))
            {
                // The current display value is handed to the dialog's view model, and the using
                // block disposes that view model once Raise returns.
                this.Messenger.Raise(new TransitionMessage(viewModel, "setNCCodeCalculationType"));
            }
        }

        /// <summary>
        /// ポート名変更コマンド.
        /// </summary>
        public ViewModelCommand SetPortIDCommand
        {
            get
            {
                // Enabled only while the machine reports it is ready for settings changes; the
                // same predicate guards SetLAN, SetIP and EditNickname.
                return this._setPortIDCommand ??=
                    new ViewModelCommand(
                        this.SetPortID,
                        () => this.CanChangeMachineSetting
                    );
            }
        }

        /// <summary>
        /// ポート名を変更する。
        /// </summary>
        private void SetPortID()
        {
            // ポートIDを変更する
            using (VmPortIDWindow viewModel = new VmPortIDWindow(this._machine))
            {
                this.Messenger.Raise(new TransitionMessage(viewModel, "setPortID"));
            }
        }

        /// <summary>
        /// IPを選択するコマンド(LAN時).
        /// </summary>
        public ViewModelCommand SetLANCommand
        {
            get
            {
                return this._setLANCommand ??=
                    new ViewModelCommand(
                        this.SetLAN,
                        () => this.CanChangeMachineSetting
                    );
            }
        }

        /// <summary>
        /// ポート(IPアドレス)を変更する。
        /// </summary>
        private void SetLAN()
        {
            // LAN名を選択する
            using (VmLANWindow viewModel = new VmLANWindow())
            {
                // The machine is assigned through a property before Raise, so the dialog's view
                // model has it when the transition happens.
                viewModel.Machine = this._machine;
                this.Messenger.Raise(new TransitionMessage(viewModel, "setLAN"));

                // Raised after Raise returns because IsEnableLANSelect reads the machine's
                // LANName, so the button state follows whatever LANName holds after the dialog.
                this.RaisePropertyChanged(nameof(this.IsEnableLANSelect));
            }
        }

        /// <summary>
        /// IPを変更するコマンド(LAN時).
        /// </summary>
        public ViewModelCommand SetIPCommand
        {
            get
            {
                return this._setIPCommand ??=
                    new ViewModelCommand(
                        this.SetIP,
                        () => this.CanChangeMachineSetting
                    );
            }
        }

        /// <summary>
        /// ポート(IPアドレス)を変更する。
        /// </summary>
        private void SetIP()
        {
            // IPアドレスを変更する
            using (VmIPWindow viewModel = new VmIPWindow())
            {
                // Same setup as SetLAN, but IsEnableLANSelect is not refreshed afterwards.
                viewModel.Machine = this._machine;
                this.Messenger.Raise(new TransitionMessage(viewModel, "setIP"));
            }
        }

        /// <summary>
        /// 愛称変更コマンド.
        /// </summary>
        public ViewModelCommand EditNicknameCommand
        {
            get
            {
                return this._editNicknameCommand ??=
                    new ViewModelCommand(
                        this.EditNickname,
                        () => this.CanChangeMachineSetting
                    );
            }
        }

        /// <summary>
        /// 愛称の変更を行います。
        /// </summary>
        private void EditNickname()
        {
            // 愛称を変更する
            using (NicknameWindowViewModel viewModel = new NicknameWindowViewModel(this._machine))
            {
                this.Messenger.Raise(new TransitionMessage(viewModel, "editNickname"));
            }
        }

        /// <summary>
        /// 自動補正コマンド,
        /// </summary>
        public ViewModelCommand AutoCorrectionCommand
        {
            get
            {
                // AutoCorrection is abstract, so each subclass supplies the routine; the button is
                // enabled only when the machine reports it is ready for maintenance.
                return this._autoCorrectionCommand ??=
                    new ViewModelCommand(
                        this.AutoCorrection,
                        () => this.CanBeginMaintenance
                    );
            }
        }

        /// <summary>
        /// カスタム調整コマンド.
        /// </summary>
        public ViewModelCommand CustomAdjustmentCommand
        {
            get
            {
                // Shares the maintenance-readiness predicate with AutoCorrection and
                // MillingburChangeTest; CustomAdjustment is virtual, and its default opens the
                // dialog below.
                return this._customAdjustmentCommand ??=
                    new ViewModelCommand(
                        this.CustomAdjustment,
                        () => this.CanBeginMaintenance
                    );
            }
        }

        /// <summary>
        /// カスタム調整処理
        /// </summary>
        protected virtual void CustomAdjustment()
        {
            using (CustomAdjustmentViewModel viewModel = new CustomAdjustmentViewModel(this._machine))
            {
                this.Messenger.Raise(new TransitionMessage(viewModel, "customAdjustment"));
            }
        }

        /// <summary>
        /// レポート出力コマンド.
        /// </summary>
        public ViewModelCommand OpenReportWindowCommand
        {
            get
            {
                // No CanExecute predicate is given, so report output is always enabled.
                return this._OpenReportCommand ??= new ViewModelCommand(this.OpenReportWindow);
            }
        }

        /// <summary>
        /// レポートウィンドウを開く。
        /// </summary>
        private void OpenReportWindow()
        {
            // The flag starts true and is cleared only when the operation status is INITIAL and
            // neither Ctrl key is held. INITIAL without Ctrl gives false, INITIAL with either Ctrl
            // gives true, and any other status gives true regardless of keys.
            bool isLeftShiftKeyDown = true;
            if (this._machine.OperationStatus == OperationStatus.INITIAL && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
                isLeftShiftKeyDown = false;
            }

            // The keyboard state is sampled once when the command runs, and the resulting flag is
            // passed to the report dialog's view model.
            using (VmReportWindow viewModel = new VmReportWindow(this._machine, isLeftShiftKeyDown))
            {
                this.Messenger.Raise(new TransitionMessage(viewModel, "report"));
            }
        }

        /// <summary>
        /// サポート用ファイルコマンド.
        /// </summary>
        public ViewModelCommand SaveSupportFileCommand
        {
            get
            {
                // There is no CanExecute predicate here either; problems are handled inside
                // SaveSupportFile by returning early.
                return this._saveSupportFileCommand ??= new ViewModelCommand(this.SaveSupportFile);
            }
        }

        /// <summary>
        /// サポート用のファイルを保存する。
        /// </summary>
        private void SaveSupportFile()
        {
            // ログ出力先を取得
            string dirPath;
            // If the machine cannot report where its support files live, the method ends and no
            // message is shown.
            if (!this._machine.RemoteController.GetSupportFileDirectoryPath(out dirPath))
            {
                return;
            }

            // Holding either Shift key opens the directory with Process.Start and skips the
            // archive entirely.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                // Shiftキーを押しながらサポートファイルボタンを押すと保存先フォルダを開く
                Process.Start(dirPath);
                return;
            }

            var filter = "Zip File(*.zip)|*.zip";
            // The last successful save folder is kept in user settings; if that folder no longer
            // exists, the dialog starts in the user's Documents folder instead.
            var defaultSaveDir = Settings.Default.LogSaveDirectory;
            var defultSaveFileName = this._machine.ModelName + "_Log";

            if(!Directory.Exists(defaultSaveDir))
            {
                // フォルダが存在しない場合は、文書フォルダに変更する
                defaultSaveDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            // GetResponse sends the save-file message through the Livet messenger and returns it
            // with the chosen path array in Response.
            var saveFileMessage = this.Messenger.GetResponse(new SavingFileSelectionMessage("SaveFile")
            {
                Filter = filter,
                InitialDirectory = defaultSaveDir,
                FileName = defultSaveFileName,
            });

            // A null or empty Response means no file was chosen, so the method stops before
            // updating the report or touching the disk.
            if (saveFileMessage.Response == null || saveFileMessage.Response.Length == 0)
            {
                return;
            }

            // レポート情報更新
            string systemName = ApplicationAttribute.Title;
            string systemVersion = ApplicationAttribute.VersionString();
            // The system report is updated with the application title and version before
            // archiving, and only once a save target has actually been chosen.
            this._machine.RemoteController.UpdateSystemReport(systemName, systemVersion);

            var saveFilePath = saveFileMessage.Response[0];
            // ZipFile.CreateFromDirectory throws if the destination file already exists, so any
            // existing file at the chosen path is deleted first.
            if (File.Exists(saveFilePath))
            {
                File.Delete(saveFilePath);
            }

            // Archives the whole support directory, with the directory itself as the top-level
            // entry and Encoding.Default for entry names; an exception here skips the settings
            // update below.
            ZipFile.CreateFromDirectory(dirPath, saveFilePath, CompressionLevel.Optimal, true, Encoding.Default);

            // 成功した場合保存先フォルダを設定に保存
            Settings.Default.LogSaveDirectory
                = saveFilePath.Substring(0, saveFilePath.LastIndexOf('\\'));
            // The stored folder is everything before the last backslash: a chosen path
            // C:\Logs\M_Log.zip stores C:\Logs. Save persists it so the next dialog opens there.
            Settings.Default.Save();
        }

        /// <summary>
        /// 掘りバイトチェンジテストコマンド.
        /// </summary>
        public ViewModelCommand MillingburChangeTestCommand
        {
            get
            {
                return this._millingburChangeTestCommand ??=
                    new ViewModelCommand(
                        this.MillingburChangeTest,
                        () => this.CanBeginMaintenance
                    );
            }
        }

        /// <summary>
        /// 掘りバイトチェンジテストを行います。
        /// </summary>
        private void MillingburChangeTest()
        {
            using (VmMillingburChangeTestWindow viewModel = new VmMillingburChangeTestWindow(this._machine))
            {
                this.Messenger.Raise(new TransitionMessage(viewModel, "MillingburChangeTest"));
                // Result is read only after Raise returns; a value of 1 executes CancelCommand,
                // and any other value does nothing further.
                if (viewModel.Result == 1)
                {
                    this.CancelCommand.Execute();
                }
            }
        }

        /// <summary>
        /// 強制ビット排出コマンド.
        /// </summary>
        public ViewModelCommand EmergencyToolReleaseCommand
        {
            get
            {
                // Enablement comes from the virtual CanEmergencyToolRelease, so subclasses can
                // change the precondition.
                return this._emergencyToolReleaseCommand ??=
                    new ViewModelCommand(
                        this.EmergencyToolRelease,
                        this.CanEmergencyToolRelease
                    );
            }
        }

        /// <summary>
        /// 強制ビット排出
        /// </summary>
        protected virtual void EmergencyToolRelease()
        {
            // The same caption, the localized title plus the printer name, is reused for the
            // confirmation, all three progress dialogs and the closing message.
            string caption = StringTable.Get("MaintenanceTable", "Maintenance_EmergencyToolReleaseTitle")
                + " - " + this._machine.PrinterName;
            var buttons = MessageBoxButton.OKCancel;
            string message = StringTable.Get("MaintenanceTable", "Maintenance_ConfirmEmergencyRelease");
            Window messageBoxParent = ShowMessageUtility.GetActiveWindow();

            MessageBoxResult msgResult = ShowMessageUtility.ShowWarningMessage(
                messageBoxParent,
                caption,
                string.Empty,
                string.Empty,
                message,
                buttons
            );

            // Any answer other than OK, including closing the box, ends the method before any
            // command is sent, so nothing is logged.
            if (msgResult != MessageBoxResult.OK)
            {
                return;
            }

            // 各種マシン通信を開始
            if (!this._machine.RemoteController.BeginEmergencyToolRelease())
            {
                // If the machine refuses to start the sequence, the method returns silently, with
                // no log entry and no result message.
                return;
            }

            // 動作開始できるような間隔をあける
            Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);

            // bCancel and result are shared with the lambdas below by closure: the polling and
            // cancel delegates write them, and the code after each dialog reads them to decide
            // whether to go on. The preceding sleep gives the machine one interval before the
            // first poll.
            bool bCancel = false;
            MaintenanceResult result = MaintenanceResult.NOT_COMPLETED;

            // 主軸を上げる。
            {
                // 動作終了まで待つ。
                Action action = () =>
                {
                    // Phase one polls every 500 ms while the step is WAIT_FOR_COVER_CLOSE and no
                    // final result exists. It exits when the step changes, when a final result is
                    // reported, or when either query fails.
                    while (true)
                    {
                        EmergencyToolReleaseStep step = EmergencyToolReleaseStep.NOT_EXECUTING;
                        if (this._machine.RemoteController.GetEmergencyToolReleaseStep(out step))
                        {
                            // If the machine advances to MOVING while result is still
                            // NOT_COMPLETED, the loop breaks with result unchanged, and that is
                            // what lets the second phase start.
                            if (step == EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE)
                            {
                                if (this._machine.RemoteController.GetLastEmergencyToolReleaseResult(out result))
                                {
                                    if (result != MaintenanceResult.NOT_COMPLETED)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    // A failed result query ends the wait, and result then holds
                                    // whatever the call wrote through its out parameter.
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            // A failed step query also ends the wait, leaving result at the value
                            // from the previous iteration.
                            break;
                        }

                        Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                    }
                };

                // 動作キャンセル処理
                Action cancel = () =>
                {
                    // Cancelling asks the machine to stop the current sequence, then polls until a
                    // final result arrives or the query fails. Only then does it set bCancel,
                    // which skips the later phases.
                    this._machine.RemoteController.CancelCurrentSequence();

                    // 結果待ち
                    while (true)
                    {
                        if (this._machine.RemoteController.GetLastEmergencyToolReleaseResult(out result))
                        {
                            if (result != MaintenanceResult.NOT_COMPLETED)
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }

                        Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                    }

                    bCancel = true;
                };

                // 今回行うメインテナンスの内容を表す文字列.
                string content = StringTable.Get("MaintenanceTable", "Maintenance_CoverClose")
                    + "\n"
                    + StringTable.Get("MaintenanceTable", "Maintenance_Emergency_Tool_Release_Up_Spindle");

                // 情報表示用ダイアログ.
                using (VmProgressWindow viewModelProgress = new VmProgressWindow(action, cancel, content))
                {
                    // ShowDialog blocks this method until the window closes, so afterwards bCancel
                    // and result hold what the delegates wrote.
                    viewModelProgress.Title = caption;
                    ProgressWindow window = new ProgressWindow(viewModelProgress);
                    window.ShowDialog();
                }
            }

            // The second phase runs only if the first was not cancelled and result is still
            // NOT_COMPLETED, for example because the step moved on. A final result reported in
            // phase one skips straight to the log.
            if (!bCancel && result == MaintenanceResult.NOT_COMPLETED)
            {
                // 排出する。
                {
                    // 動作終了まで待つ。
                    Action action = () =>
                    {
                        while (true)
                        {
                            EmergencyToolReleaseStep step = EmergencyToolReleaseStep.NOT_EXECUTING;
                            if (this._machine.RemoteController.GetEmergencyToolReleaseStep(out step))
                            {
                                // Phase two keeps polling only while the step is MOVING; the exit
                                // rules are the same as in phase one.
                                if (step == EmergencyToolReleaseStep.MOVING)
                                {
                                    if (this._machine.RemoteController.GetLastEmergencyToolReleaseResult(out result))
                                    {
                                        if (result != MaintenanceResult.NOT_COMPLETED)
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }

                            Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                        }
                    };

                    // 動作キャンセル処理
                    Action cancel = () =>
                    {
                        // Same cancel logic as the first phase: stop, wait for a final result or a
                        // failed query, then set bCancel.
                        this._machine.RemoteController.CancelCurrentSequence();

                        // 結果待ち
                        while (true)
                        {
                            if (this._machine.RemoteController.GetLastEmergencyToolReleaseResult(out result))
                            {
                                if (result != MaintenanceResult.NOT_COMPLETED)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }

                            Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                        }

                        bCancel = true;
                    };

                    // 今回行うメインテナンスの内容を表す文字列.
                    string content = StringTable.Get("MaintenanceTable", "Maintenance_WorkOn");

                    // 情報表示用ダイアログ.
                    using (VmProgressWindow viewModelProgress = new VmProgressWindow(action, cancel, content))
                    {
                        viewModelProgress.Title = caption;
                        ProgressWindow window = new ProgressWindow(viewModelProgress);
                        window.ShowDialog();
                    }
                }
            }

            // Phase three uses the same entry condition, re-checked after phase two.
            if (!bCancel && result == MaintenanceResult.NOT_COMPLETED)
            {
                // 主軸を降ろす。
                {
                    // 動作終了まで待つ。
                    Action action = () =>
                    {
                        // This wait no longer checks the step; it polls the result every 500 ms
                        // until it is final or the query fails.
                        while (true)
                        {
                            if (this._machine.RemoteController.GetLastEmergencyToolReleaseResult(out result))
                            {
                                if (result != MaintenanceResult.NOT_COMPLETED)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }

                            Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                        }
                    };

                    // 動作キャンセル処理
                    Action cancel = () =>
                    {
                        this._machine.RemoteController.CancelCurrentSequence();

                        // 結果待ち
                        while (true)
                        {
                            if (this._machine.RemoteController.GetLastEmergencyToolReleaseResult(out result))
                            {
                                if (result != MaintenanceResult.NOT_COMPLETED)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }

                            Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                        }

                        bCancel = true;
                    };

                    // 今回行うメインテナンスの内容を表す文字列.
                    string content = StringTable.Get("MaintenanceTable", "Maintenance_CoverOpen");

                    // 情報表示用ダイアログ.
                    using (VmProgressWindow viewModelProgress = new VmProgressWindow(action, cancel, content))
                    {
                        viewModelProgress.Title = caption;
                        ProgressWindow window = new ProgressWindow(viewModelProgress);
                        window.ShowDialog();
                    }
                }
            }

            // The machine is asked for its last result once more, however the phases ended. That
            // value is logged under EMERGENCY_TOOL_RELEASE and chooses the closing message,
            // overwriting whatever the closures left.
            result = MaintenanceResult.NOT_COMPLETED;
            this._machine.RemoteController.GetLastEmergencyToolReleaseResult(out result);

            // メンテナンスログ出力
            this._machine.OutputMaintenanceLog(
                MaintenanceId.EMERGENCY_TOOL_RELEASE,
                result,
                "",
                "",
                ""
            );

            // SUCCESS shows two information boxes in turn, completion and then a cover-close
            // reminder; CANCELED shows a warning; every other value, including NOT_COMPLETED, is
            // reported as a failure.
            if (result == MaintenanceResult.SUCCESS)
            {
                // 強制ビット排出コマンドの実行が完了.
                ShowMessageUtility.ShowInformationMessage(
                    StringTable.Get("MaintenanceTable", "Maintenance_Emergency_Tool_Release")
                    ,
                    caption
                    ,
                    ShowMessageUtility.GetActiveWindow()
                    ,
                    MessageBoxButton.OK
                );
                // 完了.
                ShowMessageUtility.ShowInformationMessage(
                    StringTable.Get("MaintenanceTable", "Maintenance_Complete")
                    + "\n\n"
                    + StringTable.Get("MaintenanceTable", "Maintenance_CoverClose")
                    ,
                    caption
                    ,
                    ShowMessageUtility.GetActiveWindow()
                    ,
                    MessageBoxButton.OK
                );
            }
            else if (result == MaintenanceResult.CANCELED)
            {
                // 中止.
                ShowMessageUtility.ShowWarningMessage(
                    ShowMessageUtility.GetActiveWindow()
                    ,
                    caption
                    ,
                    string.Empty
                    ,
                    string.Empty
                    ,
                    StringTable.Get("MaintenanceTable", "Maintenance_Cancel")
                    ,
                    MessageBoxButton.OK
                );
            }
            else
            {
                // 失敗.
                ShowMessageUtility.ShowErrorMessage(
                    ShowMessageUtility.GetActiveWindow()
                    ,
                    caption
                    ,
                    string.Empty
                    ,
                    string.Empty
                    ,
                    StringTable.Get("MaintenanceTable", "Maintenance_Failure")
                );
            }
        }

        /// <summary>
        /// 強制ビット排出を実行できるかどうか.
        /// </summary>
        /// <returns>
        /// <see langword="true"/>なら実行できる.
        /// <see langword="false"/>なら実行できない.
        /// </returns>
        protected virtual bool CanEmergencyToolRelease()
        {
            // Allowed only when the cover is open and the operation status is initial, both as
            // reported by the machine.
            return this._machine.IsSimpleStatusCoverOpen && this._machine.IsOperationStatusInitial;
        }

        /// <summary>
        /// 動作完了を待つ.
        /// </summary>
        /// <param name="getResultDelegate">待ち動作の終了時に移動結果を取得するためのデリゲート.</param>
        /// <param name="progressDialogTitle">進捗状況のダイアログのタイトル.</param>
        /// <param name="result">動作結果(out引数).</param>
        /// <param name="enableCancel"><see langword="false"/>ならキャンセルを無効にする.</param>
        protected void WaitForMoveEnd(
            GetLastMoveResultDelegate getResultDelegate,
            string progressDialogTitle
            ,out MaintenanceResult result
            ,in bool enableCancel = true)
        {
            // tmpResult is captured by the action lambda, and its value after the dialog closes
            // becomes the out result; starting at NOT_COMPLETED guarantees at least one query.
            MaintenanceResult tmpResult = MaintenanceResult.NOT_COMPLETED;

            // 動作終了まで待つ。
            Action action = () =>
            {
                // Each successful query is followed by a 500 ms sleep before the condition is
                // re-checked, so a final value ends the loop after one more sleep; a failed query
                // breaks at once with whatever the delegate wrote.
                while (tmpResult == MaintenanceResult.NOT_COMPLETED)
                {
                    if (getResultDelegate(out tmpResult))
                    {
                        Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                    }
                    else
                    {
                        break;
                    }
                }
            };

            // With enableCancel false, the dialog gets a null cancel delegate. Otherwise
            // cancelling calls CancelMaintenance on the machine and, unlike the emergency release,
            // does not wait for a result here.
            Action cancel = null;
            if (enableCancel)
            {
                // 動作キャンセル処理
                cancel = () =>
                {
                    // 各種マシン通信を停止
                    this._machine.CancelMaintenance();
                };
            }

            // 今回行うメインテナンスの内容を表す文字列.
            string content = StringTable.Get("MaintenanceTable", "Maintenance_WorkOn");

            // 情報表示用ダイアログ.
            using (VmProgressWindow viewModel = new VmProgressWindow(action, cancel, content))
            {
                viewModel.Title = progressDialogTitle;
                ProgressWindow window = new ProgressWindow(viewModel);
                window.ShowDialog();
            }

            // Assigned after ShowDialog returns, so the caller sees the last value the polling
            // loop observed.
            result = tmpResult;
        }

        /// <summary>
        /// 前回接続時の製品の NC分岐設定状態の表示を更新する.
        /// </summary>
        protected void UpdateNCCodeCalculationType()
        {
            NCCalcType ncCalculationType;
            // If the query fails, the stored value is left as it was, yet the display string is
            // still re-raised below.
            if (this._machine.GetNCCodeCalculationType(out ncCalculationType))
            {
                this.NCCodeCalculationType = ncCalculationType;
            }

            this.RaisePropertyChanged(nameof(this.NCCodeCalculationTypeString));
        }

        /// <summary>
        /// NC分岐設定状態から表示用の文字列を作成して返す.
        /// </summary>
        /// <param name="ncCalculationType">NC分岐設定状態.</param>
        /// <returns>NC分岐設定状態の説明を表す表示用の文字列.</returns>
        private string GetNCCodeCalculationTypeString(NCCalcType ncCalculationType)
        {
            // UNDEFINED, and any value not listed, map to "-".
            switch (ncCalculationType)
            {
                case NCCalcType.NONE:
                    return StringTable.Get("NCCodeCalculationTypeTable", "NCCodeCalculationType_None");
                case NCCalcType.ALL:
                    return StringTable.Get("NCCodeCalculationTypeTable", "NCCodeCalculationType_All");
                case NCCalcType.F:
                    return StringTable.Get("NCCodeCalculationTypeTable", "NCCodeCalculationType_F");
                case NCCalcType.IJKRXYZA:
                    return StringTable.Get("NCCodeCalculationTypeTable", "NCCodeCalculationType_IJKRXYZA");
                case NCCalcType.UNDEFINED:
                default:
                    return "-";
            }
        }

        /// <summary>
        /// マシン切断/接続の表示内容を変更します.
        /// </summary>
        private void UpdateConnectingStateString()
        {
            // IF切断状態
            switch (this._machine.ConnectingState)
            {
                // CONNECTABLE, BLOCKING and CONNECTING each have their own text; any other state
                // shows the offline text.
                case ConnectingState.CONNECTABLE:
                    this.ConnectingStateString = StringTable.Get("PreferenceTable", "Preference_Connectable");
                    break;

                case ConnectingState.BLOCKING:
                    string format = StringTable.Get("PreferenceTable", "Preference_BlockingFormat");
                    string producName;

                    // The port becomes a fixed label: USB, LAN, or NONE for anything else. A LAN
                    // port with computer name PC1 yields string.Format(format, "PC1", "LAN").
                    switch (this._machine.ConnectingComputerPort)
                    {
                        case ConnectionPort.USB:
                            producName = "USB";
                            break;

                        case ConnectionPort.LAN:
                            producName = "LAN";
                            break;

                        default:
                            producName = "NONE";
                            break;
                    }

                    this.ConnectingStateString = string.Format(format, this._machine.ConnectingComputerName, producName);
                    break;

                case ConnectingState.CONNECTING:
                    this.ConnectingStateString = StringTable.Get("PreferenceTable", "Preference_Connecting");
                    break;

                default:
                    this.ConnectingStateString = StringTable.Get("PreferenceTable", "Preference_Offline");
                    break;
            }
        }

        /// <summary>
        /// スピンドルユニットの動作時間の表示を更新する.
        /// </summary>
        private void UpdateSpindleUnitWorkTime()
        {
            long spindleUnitWorkTime = this._machine.SpindleUnitWorkTime;
            // A negative time is shown as the placeholder -h-m. Otherwise the value is cast to
            // uint and formatted with two-digit hour and minute parts and h/m suffixes.
            if (spindleUnitWorkTime < 0L)
            {
                this.SpindleWorkTime = "-h-m";
            }
            else
            {
                this.SpindleWorkTime = ExtensionMethods.ToStringSecToHourMinute((uint)spindleUnitWorkTime, "D2", "D2", "h", "m");
            }

            // SpindleWorkTime is an auto-property without notification, so the change is announced
            // here.
            this.RaisePropertyChanged(nameof(this.SpindleWorkTime));
        }

        /// <summary>
        /// メンテナンスを続行できない旨の警告を表示する.
        /// </summary>
        /// <param name="title">ダイアログのタイトル.</param>
        protected void ShowUnableToContinueMaintenanceWarning(string title)
        {
            string message;
            // Chooses the cover-close instruction when the cover is open and a message from the
            // main table otherwise; the dialog offers only OK.
            if (this._machine.IsSimpleStatusCoverOpen)
            {
                message = StringTable.Get("MaintenanceTable", "Maintenance_CoverClose");
            }
            else
            {
                message = StringTable.Get("MainTable", "Main_NotOutput");
            }

            ShowMessageUtility.ShowWarningMessage(
                ShowMessageUtility.GetActiveWindow(),
                title,
                string.Empty,
                string.Empty,
                message,
                MessageBoxButton.OK
            );
        }

        /// <summary>
        /// マシン切断/接続状態表示変更時の処理.
        /// </summary>
        public string ConnectingStateString
        {
            get
            {
                return this._connectingStateString;
            }

            set
            {
                // Equal strings are ignored, so repeated rebuilds from the connection handlers
                // raise no redundant notifications.
                if(this._connectingStateString == value)
                {
                    return;
                }

                this._connectingStateString = value;
                this.RaisePropertyChanged(nameof(this.ConnectingStateString));
            }
        }

        /// <summary>
        /// 切断/接続ボタン表示判断処理.
        /// </summary>
        public bool IsVisibleConnectButton
        {
            get
            {
                // Returns the inverse of IsConnecting; OnIsConnectingChanged re-raises it.
                return !this._machine.IsConnecting;
            }
        }

        /// <summary>
        /// NC分岐設定状態表示変更時の処理.
        /// </summary>
        public NCCalcType NCCodeCalculationType
        {
            get
            {
                return this._ncCodeCalculationType;
            }

            set
            {
                // An unchanged value raises nothing. A change raises NCCodeCalculationTypeString
                // rather than this property's own name.
                if(this._ncCodeCalculationType == value)
                {
                    return;
                }

                this._ncCodeCalculationType = value;

                this.RaisePropertyChanged(nameof(this.NCCodeCalculationTypeString));
            }
        }

        /// <summary>
        /// NC分岐設定状態の表示文字列を返す。
        /// </summary>
        public string NCCodeCalculationTypeString
        {
            get
            {
                // Computed from the current value on every read, with no cache.
                return this.GetNCCodeCalculationTypeString(this.NCCodeCalculationType);
            }
        }

        /// <summary>
        /// ポート名表示変更時の処理.
        /// </summary>
        public string PortID
        {
            get
            {
                return this._machine.PortID;
            }
        }

        /// <summary>
        /// 愛称表示変更時の処理.
        /// </summary>
        public string Nickname
        {
            get
            {
                return this._machine.Nickname;
            }
        }

        /// <summary>
        /// スピンドルユニットの動作時間の表示文字列.
        /// </summary>
        public string SpindleWorkTime
        {
            get;
            set;
        }

        /// <summary>
        /// ファームウェア単体時は<c>true</c>、複数時は<c>false</c>を返す。
        /// </summary>
        public bool IsSingleFirmware
        {
            get
            {
                // Single and multiple are mutually exclusive, and a firmware count of zero makes
                // both false.
                return this._machine.VersionInfo.GetFirmwareCount() == 1;
            }
        }

        /// <summary>
        /// ファームウェア単体時は<c>false</c>、複数時は<c>true</c>を返す。
        /// </summary>
        public bool IsMultipleFirmware
        {
            get
            {
                return this._machine.VersionInfo.GetFirmwareCount() > 1;
            }
        }

        /// <summary>
        /// 本体CPUファームウェアバージョン取得成功なら<c>true</c>を返す。
        /// </summary>
        public bool ExistMainCPU
        {
            get
            {
                return this._machine.VersionInfo.ExistMainCPU;
            }
        }

        /// <summary>
        /// 本体アームCPUファームウェアバージョン取得成功なら<c>true</c>を返す。
        /// </summary>
        public bool ExistChangerCPU
        {
            get
            {
                return this._machine.VersionInfo.ExistChangerCPU;
            }
        }

        /// <summary>
        /// スピンドルCPUファームウェアバージョン取得成功なら<c>true</c>を返す。
        /// </summary>
        public bool ExistSpindleCPU
        {
            get
            {
                return this._machine.VersionInfo.ExistSpindleCPU;
            }
        }

        /// <summary>
        /// 製造番号を取得し、返す。
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return this._machine.ProductSerialNumber;
            }
        }

        /// <summary>
        /// プリンタドライババージョン情報.
        /// </summary>
        public string PrinterDriverVersion
        {
            get
            {
                // The driver version is looked up by the machine's Name on every read and falls
                // back to "---" when null or empty.
                var version = PrinterDriverInformation.GetDriverVersion(this._machine.Name);
                if (string.IsNullOrEmpty(version) == true)
                {
                    version = "---";
                }

                return version;
            }
        }

        /// <summary>
        /// 本体CPUファームウェアバージョンを取得し、返す。
        /// </summary>
        public string MainFirmwareVersion
        {
            get
            {
                // A null or empty version displays as V---;B---; the changer and spindle versions
                // use the same fallback.
                var version = this._machine.VersionInfo.MainFirmwareVersion;
                if (string.IsNullOrEmpty(version) == true)
                {
                    version = "V---;B---";
                }

                return version;
            }
        }

        /// <summary>
        /// 本体アームCPUファームウェアバージョンを取得し、返す。
        /// </summary>
        public string ChangerFirmwareVersion
        {
            get
            {
                var version = this._machine.VersionInfo.ChangerFirmwareVersion;
                if (string.IsNullOrEmpty(version) == true)
                {
                    version = "V---;B---";
                }

                return version;
            }
        }

        /// <summary>
        /// スピンドルCPUファームウェアバージョンを取得し、返す。
        /// </summary>
        public string SpindleFirmwareVersion
        {
            get
            {
                var version = this._machine.VersionInfo.SpindleFirmwareVersion;
                if (string.IsNullOrEmpty(version) == true)
                {
                    version = "V---;B---";
                }

                return version;
            }
        }

        /// <summary>
        /// LAN通信に対応しているか.
        /// </summary>
        public bool IsLANSupport
        {
            get
            {
                return this._machine.IsLANSupport;
            }
        }

        /// <summary>
        /// ポートのIPアドレス.
        /// </summary>
        public string ConnectIPAddress
        {
            get { return this._machine.PortIPAddress.ToString(); }
        }

        /// <summary>
        /// パソコンとマシンの接続状態によって識別された制御表示種別.
        /// </summary>
        public EConnectionUI ConnectionUI
        {
            get
            {
                EConnectionUI retValue = EConnectionUI.NONE_UI;

                // USB maps to USB_OR_LAN_UI when the machine supports LAN and to USB_UI otherwise;
                // LAN maps to LAN_UI; NONE and unknown types map to NONE_UI.
                switch (this._machine.ConnectionType)
                {
                    case Model.EConnectionType.USB:
                        if(this._machine.IsLANSupport == true)
                        {
                            retValue = EConnectionUI.USB_OR_LAN_UI;
                        }
                        else
                        {
                            retValue = EConnectionUI.USB_UI;
                        }
                        break;

                    case Model.EConnectionType.LAN:
                        retValue = EConnectionUI.LAN_UI;
                        break;

                    case Model.EConnectionType.NONE:
                    default:
                        retValue = EConnectionUI.NONE_UI;
                        break;
                }

                return retValue;
            }
        }

        /// <summary>
        /// LAN選択ボタンを有効にしていいか.
        /// </summary>
        public bool IsEnableLANSelect
        {
            get
            {
                // 結果代入用変数
                bool result = false;

                // LAN名が格納されていない場合は未設定とし、選択ボタンは無効にする.
                if (string.IsNullOrEmpty(this._machine.LANName) == false)
                {
                    // Enabled only when LANName is non-empty; SetLAN re-raises this property after
                    // its dialog.
                    result = true;
                }

                return result;
            }
        }

        /// <summary>
        /// メンテナンスが開始できる状態か.
        /// </summary>
        public bool CanBeginMaintenance
        {
            get
            {
                // Used as the CanExecute predicate for AutoCorrectionCommand,
                // CustomAdjustmentCommand and MillingburChangeTestCommand.
                return this._machine.IsReadyForMaintenance;
            }
        }

        /// <summary>
        /// マシンの設定が可能な状態か.
        /// </summary>
        public bool CanChangeMachineSetting
        {
            get
            {
                // Used by the port, LAN, IP and nickname commands, and, together with the
                // maintenance status, by the NC setting command.
                return this._machine.IsReadyForMachineSetting;
            }
        }

        /// <summary>
        /// サインイン済みかどうか.
        /// </summary>
        public bool IsSignedIn
        {
            // Reads a static sign-in flag from the account manager on each access; this class
            // raises no change notification for it.
            get { return CyneviaAccountManager.IsSignedIn; }
        }


        /// <summary>
        /// 制御表示種別.
        /// </summary>
        public enum EConnectionUI
        {
            /// <summary>接続方法なし.</summary>
            NONE_UI,
            /// <summary>USB接続のみ.</summary>
            USB_UI,
            /// <summary>LAN接続のみ.</summary>
            LAN_UI,
            /// <summary>USBとLAN接続.</summary>
            USB_OR_LAN_UI,

        }

        /// <summary>
        /// 動作結果を取得するためのデリゲート.
        /// </summary>
        /// <param name="result">動作終了の原因を表す結果.</param>
        /// <returns>
        /// 結果の取得に成功したら<see langword="true"/>を返す.
        /// それ以外なら<see langword="false"/>を返す.
        /// </returns>
        protected delegate bool GetLastMoveResultDelegate(out MaintenanceResult result);
    }
}
