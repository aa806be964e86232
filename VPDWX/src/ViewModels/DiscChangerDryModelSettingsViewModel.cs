/*
 * Extends the dry model settings view model with state for a disc changer checkbox and with a
 * spindle run-in flow. After the base listeners are initialized, the checkbox is enabled unless
 * the machine is offline, milling or in maintenance. SpindleRunIn asks the remote controller for
 * the required run-in time and shows it in a confirmation dialog. It then checks that maintenance
 * can still begin, and only after that starts the run-in and executes CancelCommand.
 */
using System;
using VPDWX.Models;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using Microsoft.Identity.Client;
using VPDWX.Utilities;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Threading;

namespace VPDWX.ViewModels
{
    public abstract class DiscChangerDryModelSettingsViewModel : DryModelSettingsViewModel
    {
        #region メンバ変数
        protected bool _bDisabledDiscChanger; //!< ドライモデル廃機回収CheckBox制御フラグ

        private bool _bEnabledDiscChangerCheckBox; //!< ドライモデル廃機回収チェックボックス可否フラグ

        /// <summary>
        /// Starts collapsed, so the checkbox stays hidden until something sets this property.
        /// </summary>
        private Visibility _visibilityDiscChangerCheckBox = Visibility.Collapsed; //!< ドライモデル廃機回収チェックボックス表示フラグ

        #endregion

        /// <summary>
        /// ドライモデル廃機回収CheckBox制御フラグ
        /// </summary>
        public bool IsDisabledDiscChanger
        {
            get { return _bDisabledDiscChanger; }
            set
            {
                // Each setter raises PropertyChanged only when the value actually changes, which
                // avoids redundant binding updates.
                if (_bDisabledDiscChanger == value) return;
                _bDisabledDiscChanger = value;
                this.RaisePropertyChanged();
            }
        }


        /// <summary>
        /// ドライモデル廃機回収チェックボックス表示フラグ
        /// </summary>
        public Visibility VisibilityDiscChangerCheckBox
        {
            get { return _visibilityDiscChangerCheckBox ; }
            set
            {
                if (_visibilityDiscChangerCheckBox == value) return;
                _visibilityDiscChangerCheckBox = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// ドライモデル廃機回収チェックボックス可否フラグ
        /// </summary>
        public bool EnabledDiscChangerCheckBox
        {
            get { return _bEnabledDiscChangerCheckBox; }
            set
            {
                if (_bEnabledDiscChangerCheckBox == value) return;
                _bEnabledDiscChangerCheckBox = value;
                this.RaisePropertyChanged();
            }
        }
        #region コンストラクタ
        public DiscChangerDryModelSettingsViewModel(MillingMachine machine) : base(machine)
        {

        }
        #endregion

        /// <summary>
        /// イベントリスナー初期化処理
        /// </summary>
        public override void InitializeEventListener()
        {
            // The base listeners are set up first, and then the enabled state is computed from the
            // machine's current operation status.
            base.InitializeEventListener();

            //ドライモデル廃機回収チェックボックス可否フラグ更新
            this.UpdateEnabledDiscChangerCheckBox();
        }

        /// <summary>
        /// メンテナンス スピンドルRuninを実行する
        /// </summary>
        protected override void SpindleRunIn()
        {
            uint iHours;
            // If the required time cannot be read, the method returns without showing any message.
            if (false == this._machine.RemoteController.GetSpindleRunInRequireTime(SpindleRunInType.NORMAL, out iHours))
            {
                return;
            }
            // Round off to get spindle running-in hours
            int iHoursForUI = (int)Math.Round(Math.Round((double)iHours / 60, MidpointRounding.AwayFromZero));
            // [Warning] Actual spindle running-in time is %d hours or more. Do you want to continue?
            string strMessage = string.Empty;
            // The time from GetSpindleRunInRequireTime is divided by 60 and rounded half away from
            // zero before formatting; e.g. 150 gives 2.5, shown as 3, and 89 gives about 1.48,
            // shown as 1.
            strMessage = string.Format(StringTable.Get("MaintenanceTable", "Maintenance_ConfirmSpindleRunInUpTo"), iHoursForUI);
            strMessage += "\n" + StringTable.Get("MaintenanceTable", "Maintenance_ConfirmSpindleRunIn2");

            // The printer name is appended to the title so the dialog shows which machine the
            // run-in applies to.
            string MesasageTitle = StringTable.Get("MaintenanceTable", "Maintenance_SpindleRunInTitle") + " - " + _machine.PrinterName;
            // Do you want to begin spindle running-in?
            if (MessageBoxResult.OK != ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), MesasageTitle, string.Empty, string.Empty, strMessage, MessageBoxButton.OKCancel))
            {
                return;
            }
            // Could not perform due to unable to continue maintenance as maintenance period has exceeded.
            if (!CanBeginMaintenance)
            {
                // This check runs only after the user confirms, so the warning reflects the
                // maintenance state at that moment rather than before the dialog opened.
                ShowUnableToContinueMaintenanceWarning(MesasageTitle);
                return;
            }
            // Start running-in
            this._machine.RemoteController.BeginSpindleRunIn(SpindleRunInType.NORMAL);
            // CancelCommand is executed only once the run-in has been requested; every earlier
            // exit leaves it unexecuted.
            this.CancelCommand.Execute();
        }

        #region メソッド
        /// <summary>
        /// ドライモデル廃機回収チェックボックスの可否フラグを更新する
        /// </summary>
        protected void UpdateEnabledDiscChangerCheckBox()
        {
            // Offline, milling and maintenance each disable the checkbox; the checks are
            // independent, so their order only changes which branch returns, not the result.
            if (this._machine.IsOperationStatusOffline)
            {
                this.EnabledDiscChangerCheckBox = false;
                return;
            }

            if (this._machine.IsOperationStatusMilling)
            {
                this.EnabledDiscChangerCheckBox = false;
                return;
            }

            if (this._machine.IsOperationStatusMaintenance)
            {
                this.EnabledDiscChangerCheckBox = false;
                return;
            }
            else
            {
                // ドライモデルがあるので、オフ、加工中、メンテナンス中以外はどの状態でも編集可能とする
                this.EnabledDiscChangerCheckBox = true;
            }
        }
        #endregion



    }
}
