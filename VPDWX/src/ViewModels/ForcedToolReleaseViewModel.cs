/*
 * Runs the forced tool release procedure on a DWX53DC machine and keeps the dialog's message,
 * explanatory picture and OK/Cancel visibility in step with it. The constructor sets the title and
 * a working message and starts the process. Initialize then subscribes to the machine's step and
 * result properties and shows the step the machine is already at. Step changes update only the
 * message and picture. A final result switches the dialog to an OK-only end state and is then
 * written to the maintenance log. Cancel sends a cancel request and shows the canceling message
 * right away.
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
    /// 強制工具解除ViewModelクラス
    /// </summary>
    public class ForcedToolReleaseViewModel : ViewModelBase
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
        /// 作業確認ダイアログに表示するメンテナンス説明図ファイルパス
        /// </summary>
        private string _maintenanceImagePath = string.Empty;
        /// <summary>
        /// OKボタンの表示
        /// </summary>
        private Visibility _okButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// Cancelボタンの表示
        /// </summary>
        private Visibility _cancelButtonVisibility;
        //・・・・・・フィールド定義ここまで・・・・・・
        #endregion

        #region "Public methods"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="millingMachine">DWX-53D型フライス盤</param>
        public ForcedToolReleaseViewModel(VPDWX.Models.DWX53DC millingMachine)
        {
            this._machine = millingMachine;
            // Built once here, so the title does not follow later changes to the printer name.
            this.Title = StringTable.Get("MaintenanceTable", "Maintenance_ForcedToolReleaseTitle") + " - " + _machine.PrinterName;
            this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_WorkOn");
            // The process is started before Initialize attaches listeners. Initialize's direct
            // call to DisplayMessageForNextStep then shows whatever step was reached in the
            // meantime.
            this.ForcedToolRelease();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Livet's CompositeDisposable holds the listener, so it is released together with this
            // view model.
            this.CompositeDisposable.Add
            (
                new PropertyChangedEventListener(_machine)
                {
                    { () => _machine.ForcedToolReleaseStep, OnForceToolReleaseStepChanged },
                    { () => _machine.LastForcedToolReleaseResult, OnLastForceToolReleaseResultChanged }
                }
            );
            // Shows the current step immediately, without waiting for the next change
            // notification.
            this.DisplayMessageForNextStep(_machine.ForcedToolReleaseStep);
        }
        /// <summary>
        /// フライス盤クラスの強制工具解除クラスが構成するプロパティ値が変更されたときのイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="eventArgs">イベント引数情報</param>
        private void OnForceToolReleaseStepChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            VPDWX.Models.DWX53DC machine = sender as VPDWX.Models.DWX53DC;
            if (machine == null)
            {
                return;
            }
            // Only the message and picture follow the step. The buttons keep their current
            // visibility until a result arrives.
            this.DisplayMessageForNextStep(machine.ForcedToolReleaseStep);
        }
        /// <summary>
        /// フライス盤クラスの強制工具解除ステータスが変更されたときのイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="eventArgs">イベント引数情報</param>
        private void OnLastForceToolReleaseResultChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            VPDWX.Models.DWX53DC machine = sender as VPDWX.Models.DWX53DC;
            if (machine == null)
            {
                return;
            }
            VPDWX.Models.MaintenanceResult result = machine.LastForcedToolReleaseResult;
            // NOT_COMPLETED means no result yet, so the dialog keeps showing the step message and
            // the buttons stay as they are.
            if (result == MaintenanceResult.NOT_COMPLETED)
            {
                return;
            }
            // Every final result collapses Cancel and shows OK; only the message differs. The log
            // is written after the dialog has been updated.
            if (result == MaintenanceResult.SUCCESS)
            {
                this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_Complete");
                this.CancelButtonVisibility = Visibility.Collapsed;
                this.OKButtonVisibility = Visibility.Visible;
            }
            else if (result == MaintenanceResult.CANCELED || result == MaintenanceResult.ABORTED)
            {
                this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_Cancel");
                this.CancelButtonVisibility = Visibility.Collapsed;
                this.OKButtonVisibility = Visibility.Visible;
            }
            else
            {
                // Any other result shows its enum name with underscores turned into spaces, above
                // the failure text. For example, a member named A_B would read "A B".
                string errorMessage = result.ToString().Replace("_", " ");
                this.MessageForNextStep = errorMessage + "\n" + StringTable.Get("MaintenanceTable", "Maintenance_Failure");
                this.CancelButtonVisibility = Visibility.Collapsed;
                this.OKButtonVisibility = Visibility.Visible;
            }
            // Outputs the result of maintenance to the log.
            _machine.OutputMaintenanceLog(MaintenanceId.FORCE_TOOL_RELEASE, result);
        }
        /// <summary>
        /// 強制刃物解除処理
        /// </summary>
        private async Task ForcedToolRelease()
        {
            // Only a false return from the process shows the failure end state here. Other
            // outcomes arrive through the result listener.
            if (!await _machine.ExecuteForcedToolReleaseProcessAsync())
            {
                this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_Failure");
                this.CancelButtonVisibility = Visibility.Collapsed;
                this.OKButtonVisibility = Visibility.Visible;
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
                // Unlike the other setters, this one raises a notification even for an unchanged
                // value.
                this._title = value;
                this.RaisePropertyChanged();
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
                // An equal value raises no notification. The same guard is used by the image path
                // and visibility setters below.
                if (this._messageForNextStep == value)
                {
                    return;
                }
                this._messageForNextStep = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 作業確認ダイアログに表示するメンテナンス説明図ファイルパス
        /// </summary>
        public string MaintenanceImagePath
        {
            get
            {
                return this._maintenanceImagePath;
            }
            set
            {
                // Set to the tool-area picture during one step and cleared to an empty string by
                // the working steps.
                if (this._maintenanceImagePath == value)
                {
                    return;
                }
                this._maintenanceImagePath = value;
                this.RaisePropertyChanged();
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
                if (this._okButtonVisibility == value)
                {
                    return;
                }
                this._okButtonVisibility = value;
                this.RaisePropertyChanged();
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
                if (this._cancelButtonVisibility == value)
                {
                    return;
                }
                this._cancelButtonVisibility = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region "Private methods"
        /// <summary>
        /// 次の作業のメッセージを表示する
        /// </summary>
        private void DisplayMessageForNextStep(ForceToolReleaseStep_53DC forceToolReleaseStep)
        {
            // Cover steps set only the message, except WAIT_FOR_TOOL_AREA_COVER_CLOSE, which also
            // sets the tool-area picture. That picture stays through later cover steps until a
            // working step clears it.
            switch (forceToolReleaseStep)
            {
                case VPDWX.Models.ForceToolReleaseStep_53DC.WAIT_FOR_MILLING_AREA_COVER_OPEN:
                    this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_OpenMillingAreaCover");
                    break;
                case VPDWX.Models.ForceToolReleaseStep_53DC.WAIT_FOR_MILLING_AREA_COVER_CLOSE:
                    this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_ForcedToolReleaseMillingAreaCoverClose");
                    break;
                case VPDWX.Models.ForceToolReleaseStep_53DC.WAIT_FOR_TOOL_AREA_COVER_OPEN:
                    this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_OpenToolStockerCover");
                    break;
                case VPDWX.Models.ForceToolReleaseStep_53DC.WAIT_FOR_TOOL_AREA_COVER_CLOSE:
                    this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_ForcedToolReleaseToolAreaCoverCloseReleaseTool");
                    // A WPF pack URI naming a resource inside the application assembly, not a file
                    // on disk.
                    this.MaintenanceImagePath = "pack://application:,,,/Views/images/force_tool_release_tool_area.png";
                    break;
                // Opening the stocker to return the tool uses the same "open the tool stocker
                // cover" text as the first opening.
                case VPDWX.Models.ForceToolReleaseStep_53DC.WAIT_FOR_TOOL_AREA_COVER_OPEN_FOR_RETURN_TOOL:
                    this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_OpenToolStockerCover");
                    break;
                case VPDWX.Models.ForceToolReleaseStep_53DC.WAIT_FOR_TOOL_AREA_COVER_CLOSE_FOR_RETURN_TOOL:
                    this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_ForcedToolReleaseToolAreaCoverClose");
                    break;
                // All automatic steps share the working message and clear the picture.
                case VPDWX.Models.ForceToolReleaseStep_53DC.MOVING:
                case VPDWX.Models.ForceToolReleaseStep_53DC.MOVING_VIEW:
                case VPDWX.Models.ForceToolReleaseStep_53DC.GET_DUMMY_PIN:
                case VPDWX.Models.ForceToolReleaseStep_53DC.CLEANING_ADAPTER:
                case VPDWX.Models.ForceToolReleaseStep_53DC.RETURN_ADAPTER:
                    this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_WorkOn");
                    this.MaintenanceImagePath = string.Empty;
                    break;
                // Unlisted steps leave the message and picture unchanged.
                default:
                    break;
            }
        }

        #endregion

        #region "Private methods"
        /// <summary>
        /// [ユーザーによるキャンセルボタンが押下される前に要求される]
        /// </summary>
        /// <returns>押下操作を続行するならば false</returns>
        protected override bool OnPreCancel()
        {
            // The canceling message is set here directly, because this dialog does not listen to
            // the maintenance state. The Cancel button keeps its visibility until a result
            // arrives.
            this._machine.CancelMaintenance();
            this.MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_OperationCanceling");
            return false;
        }
        #endregion
    }
}
