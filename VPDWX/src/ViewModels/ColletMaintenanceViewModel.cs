/*
 * Drives the collet maintenance dialog for a DWX53DC machine. It starts the machine's collet
 * maintenance process and mirrors its progress into a message and OK/Cancel button visibility. The
 * constructor sets the title and a working message and starts the process. Initialize then
 * subscribes to the machine's step and result properties and to its maintenance state, and renders
 * the step the machine is already at. Step changes choose the message and Cancel visibility, and a
 * final result switches the dialog to an OK-only end state. A canceling or aborting state stops
 * step updates from replacing the canceling message.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Livet;
using Livet.EventListeners;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;
using System.Windows;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// コレットメンテナンスViewModelクラス
    /// </summary>
    public class ColletMaintenanceViewModel : ViewModelBase
    {
        #region "Private fields"
        //・・・・・・フィールド定義ここから・・・・・・
        /// <summary>
        /// DWX-53D型フライス盤
        /// </summary>
        readonly private VPDWX.Models.DWX53DC _machine = null;
        /// <summary>
        /// 作業確認ダイアログのタイトル
        /// </summary>
        private string _title = string.Empty;
        /// <summary>
        /// 作業確認ダイアログのメッセージ
        /// </summary>
        private string _messageForNextStep = string.Empty;
        /// <summary>
        /// OKボタンの表示
        /// </summary>
        private Visibility _okButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// Cancelボタンの表示
        /// </summary>
        private Visibility _cancelButtonVisibility;
        /// <summary>
        /// コレットメンテナンスを構成するステップ
        /// </summary>
        private ColletMaintenanceStep_53DC _colletMaintenanceStep;
        //・・・・・・フィールド定義ここまで・・・・・・
        #endregion

        #region "Public methods"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="millingMachine">DWX-53D型フライス盤</param>
        public ColletMaintenanceViewModel(VPDWX.Models.DWX53DC millingMachine)
        {
            _machine = millingMachine;
            // Built once here, so the title does not follow later changes to the printer name.
            Title = StringTable.Get("MaintenanceTable", "Maintenance_ColletTitle") + " - " + _machine.PrinterName;
            MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_WorkOn");
            // The process is started before Initialize attaches listeners. Initialize's direct
            // call to UpdateUIForColletMaintenanceStep then shows whatever step was reached in the
            // meantime.
            ColletMaintenance();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Livet's CompositeDisposable holds the listeners, so they are released together with
            // this view model.
            CompositeDisposable.Add
            (
                new PropertyChangedEventListener(_machine)
                {
                    { () => _machine.ColletMaintenanceStep, OnColletMaintenanceStepChanged },
                    { () => _machine.LastColletMaintenanceResult, OnLastColletMaintenanceResultChanged }
                }
            );
            // MaintenanceStatus is a separate object raising its own notifications, so its State
            // needs a listener of its own.
            CompositeDisposable.Add
            (
                new PropertyChangedEventListener(_machine.MaintenanceStatus)
                {
                    { () => _machine.MaintenanceStatus.State, OnMaintenanceStateChanged }
                }
            );
            // Renders the current step immediately, without waiting for the next change
            // notification.
            UpdateUIForColletMaintenanceStep(_machine.ColletMaintenanceStep);
        }
        /// <summary>
        /// フライス盤クラスのコレットメンテナンスのステップが変更されたときのイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="eventArgs">イベント引数情報</param>
        private void OnColletMaintenanceStepChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            VPDWX.Models.DWX53DC machine = sender as VPDWX.Models.DWX53DC;
            if (machine == null)
            {
                return;
            }
            // The step is both stored in the bound ColletMaintenanceStep property and used to pick
            // the message.
            ColletMaintenanceStep = machine.ColletMaintenanceStep;
            UpdateUIForColletMaintenanceStep(machine.ColletMaintenanceStep);
        }
        /// <summary>
        /// フライス盤クラスのコレットステータスが変更されたときのイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="eventArgs">イベント引数情報</param>
        private void OnLastColletMaintenanceResultChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            VPDWX.Models.DWX53DC machine = sender as VPDWX.Models.DWX53DC;
            if (machine == null)
            {
                return;
            }
            VPDWX.Models.MaintenanceResult result = machine.LastColletMaintenanceResult;
            // NOT_COMPLETED is not a final result, so it is neither logged nor shown.
            if (result == MaintenanceResult.NOT_COMPLETED)
            {
                return;
            }

            // Outputs the result of maintenance to the log.
            _machine.OutputMaintenanceLog(MaintenanceId.COLLET_MAINTENANCE, result);

            // Every final result ends with Cancel collapsed and OK visible; only the message
            // differs.
            if (result == MaintenanceResult.SUCCESS)
            {
                MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_Complete");
                CancelButtonVisibility = Visibility.Collapsed;
                OKButtonVisibility = Visibility.Visible;
            }
            else if (result == MaintenanceResult.CANCELED || result == MaintenanceResult.ABORTED)
            {
                MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_Cancel");
                CancelButtonVisibility = Visibility.Collapsed;
                OKButtonVisibility = Visibility.Visible;
            }
            else
            {
                // Any other result shows its enum name with underscores turned into spaces, above
                // the failure text. For example, a member named A_B would read "A B".
                string errorMessage = result.ToString().Replace("_", " ");
                MessageForNextStep = errorMessage + "\n" + StringTable.Get("MaintenanceTable", "Maintenance_Failure");
                CancelButtonVisibility = Visibility.Collapsed;
                OKButtonVisibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// フライス盤クラスのメンテナンスステータスが変更されたときのイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="eventArgs">イベント引数情報</param>
        private void OnMaintenanceStateChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            MillingMachine.CMaintenanceStatus maintenanceStatus = sender as MillingMachine.CMaintenanceStatus;
            if (maintenanceStatus == null)
            {
                return;
            }
            // Any other state is ignored here. Cancel is hidden rather than collapsed, so it keeps
            // its layout space while canceling.
            if (maintenanceStatus.State == MaintenanceState.CANCELING || maintenanceStatus.State == MaintenanceState.ABORTING)
            {
                MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_OperationCanceling");
                CancelButtonVisibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// コレットメンテナンス処理
        /// </summary>
        private async Task ColletMaintenance()
        {
            // Only a false return from the process shows the failure end state here. Other
            // outcomes reach the dialog through the result listener.
            if (!await _machine.ExecuteColletMaintenanceProcessAsync())
            {
                MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_Failure");
                CancelButtonVisibility = Visibility.Collapsed;
                OKButtonVisibility = Visibility.Visible;
            }
        }
        #endregion

        #region "Public properties"
        /// <summary>
        /// 作業確認ダイアログのタイトル
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 作業確認ダイアログのメッセージ
        /// </summary>
        public string MessageForNextStep
        {
            get
            {
                return _messageForNextStep;
            }
            set
            {
                // An equal value raises no notification. The same guard is used by the visibility
                // and step setters below.
                if (_messageForNextStep == value)
                {
                    return;
                }
                _messageForNextStep = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// OKボタンの表示
        /// </summary>
        public Visibility OKButtonVisibility
        {
            get
            {
                return _okButtonVisibility;
            }
            set
            {
                if (_okButtonVisibility == value)
                {
                    return;
                }
                _okButtonVisibility = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Cancelボタンの表示
        /// </summary>
        public Visibility CancelButtonVisibility
        {
            get
            {
                return _cancelButtonVisibility;
            }
            set
            {
                if (_cancelButtonVisibility == value)
                {
                    return;
                }
                _cancelButtonVisibility = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// フライス盤のコレットメンテナンスを構成するステップ
        /// </summary>
        public ColletMaintenanceStep_53DC ColletMaintenanceStep
        {
            get
            {
                return _colletMaintenanceStep;
            }
            set
            {
                if (_colletMaintenanceStep == value)
                {
                    return;
                }
                _colletMaintenanceStep = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region "Private methods"
        /// <summary>
        /// コレットメンテナンスのステップに対する作業確認ダイアログの内容更新
        /// </summary>
        /// <param name="colletMaintenanceStep">コレットメンテナンスのステップ</param>
        private void UpdateUIForColletMaintenanceStep(ColletMaintenanceStep_53DC colletMaintenanceStep)
        {
            // While canceling or aborting, step updates are skipped, so the canceling message set
            // by OnMaintenanceStateChanged is not replaced.
            if (_machine.MaintenanceStatus.State == MaintenanceState.CANCELING || _machine.MaintenanceStatus.State == MaintenanceState.ABORTING)
            {
                return;
            }

            switch (colletMaintenanceStep)
            {
                case ColletMaintenanceStep_53DC.WAIT_FOR_COVER_OPEN:
                    MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_OpenMillingAreaCover");
                    // Cancel is offered while waiting for the cover to open. It is collapsed once
                    // the cover-close wait begins, during the manual collet work.
                    CancelButtonVisibility = Visibility.Visible;
                    break;
                case ColletMaintenanceStep_53DC.WAIT_FOR_COVER_CLOSE:
                    MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_DoColletMaintenance") + "\n" + StringTable.Get("MaintenanceTable", "Maintenance_CloseMillingAreaCover");
                    CancelButtonVisibility = Visibility.Collapsed;
                    break;
                // The automatic moving, dummy-pin selection and scanning steps share the working
                // message and allow cancel.
                case ColletMaintenanceStep_53DC.MOVING:
                case ColletMaintenanceStep_53DC.SELECT_DUMMY_PIN:
                case ColletMaintenanceStep_53DC.POST_MOVING:
                case ColletMaintenanceStep_53DC.SCAN_COLLET_POS:
                    MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_WorkOn");
                    CancelButtonVisibility = Visibility.Visible;
                    break;
                case ColletMaintenanceStep_53DC.REQUEST_RETRY:
                    // For a retry request, the warning is shown first and the machine is then
                    // asked to retighten. The message and buttons are left as they were.
                    string message = StringTable.Get("MaintenanceTable", "Maintenance_WarningRetighteningCollet");
                    ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, message);
                    _machine.RetightenCollet();
                    break;
                // Retry cover-close wait: only the close-cover text is shown, and Cancel is
                // collapsed as in the first close wait.
                case ColletMaintenanceStep_53DC.WAIT_COVER_CLOSE_FOR_RETRY:
                    MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_CloseMillingAreaCover");
                    CancelButtonVisibility = Visibility.Collapsed;
                    break;
                // These steps, and any unlisted one, change nothing. The end state comes from
                // OnLastColletMaintenanceResultChanged.
                case ColletMaintenanceStep_53DC.NOT_EXECUTING:
                case ColletMaintenanceStep_53DC.MAINTENANCE_END:
                default:
                    break;
            }
        }

        /// <summary>
        /// [ユーザーによるキャンセルボタンが押下される前に要求される]
        /// </summary>
        /// <returns>押下操作を続行するならば false</returns>
        protected override bool OnPreCancel()
        {
            // Only sends a cancel request to the machine. The canceling message and the hidden
            // Cancel button come from OnMaintenanceStateChanged.
            _machine.CancelMaintenance();
            return false;
        }
        #endregion
    }
}
