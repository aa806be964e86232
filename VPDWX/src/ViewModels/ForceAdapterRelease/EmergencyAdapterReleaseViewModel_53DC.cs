/*
 * Runs the forced adapter release screen for the DWX53DC machine. The constructor sets the title
 * and starts waiting for the machine to finish the release; if that wait reports failure, the
 * message area shows a failure summary. Initialize subscribes to the machine's release state and
 * simple status, then applies the current state once. Every state change updates the stored state,
 * re-evaluates the Complete command, and rewrites the message area, button visibility and close
 * request. The Complete button is usable only in WAIT_FOR_CONFIRM with the cover closed, and
 * pressing it tells the machine to confirm the end of the release.
 */
using System.Threading.Tasks;
using System.Windows;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels.ForceAdapterRelease
{
    /// <summary>
    /// 強制アダプタリリースの画面のビューモデル（53DC用）
    /// </summary>
    public class EmergencyAdapterReleaseViewModel_53DC : ViewModelBase
    {
        /// <summary>
        /// 新設機
        /// </summary>
        private readonly DWX53DC _dwx53dc;

        /// <summary>
        /// 現在の強制アダプタリリースの進捗状態
        /// </summary>
        private EmergencyAdapterReleaseState_53DC _currentEmergencyAdapterReleaseState;

        /// <summary>
        /// 強制アダプタリリースの完了ボタンコマンド
        /// </summary>
        private ViewModelCommand _completeEmergencyAdapterReleaseCommand;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dwx53dc">新設機</param>
        public EmergencyAdapterReleaseViewModel_53DC(DWX53DC dwx53dc)
        {
            _dwx53dc = dwx53dc;
            // The title is the localized release title, then " - ", then the machine's printer
            // name.
            Title = StringTable.Get("MaintenanceTable", "Maintenance_EmergencyAdapterReleaseTitle") + @" - " + _dwx53dc.PrinterName;
            // The returned task is not awaited, so the constructor returns while the machine is
            // still being waited on. The failure message is set later, when that wait ends with
            // false.
            EmergencyAdapterReleaseAsync();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            var propertyChangedEventListener = new PropertyChangedEventListener(_dwx53dc);

            // Each change of the release state goes to OnEmergencyAdapterReleaseStateChanged,
            // which reads the new value from the sender.
            propertyChangedEventListener.Add(() => _dwx53dc.EmergencyAdapterReleaseState53DC, OnEmergencyAdapterReleaseStateChanged);
            // A SimpleStatus change only re-evaluates the Complete command, because whether the
            // cover is open is part of CanCompleteEmergencyAdapterRelease.
            propertyChangedEventListener.Add(() => _dwx53dc.SimpleStatus, (s, e) => CompleteEmergencyAdapterReleaseCommand.RaiseCanExecuteChanged());
            CompositeDisposable.Add(propertyChangedEventListener);
            // Seeds the stored state from the machine, because the listener only reacts to later
            // changes. The two calls below both read this stored value.
            _currentEmergencyAdapterReleaseState = _dwx53dc.EmergencyAdapterReleaseState53DC;

            CompleteEmergencyAdapterReleaseCommand.RaiseCanExecuteChanged();
            DisplayMessageForNextStep();
        }

        #region Title変更通知プロパティ

        /// <summary>
        /// 画面タイトル
        /// </summary>
        private string _title = string.Empty;

        /// <summary>
        /// 画面タイトル
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region MessageIconFilePath変更通知プロパティ

        /// <summary>
        /// メッセージエリアに表示するアイコンのパス
        /// </summary>
        private string _messageIconFilePath = "/Views/images/icon_caution.png";

        /// <summary>
        /// メッセージエリアに表示するアイコンのパス
        /// </summary>
        public string MessageIconFilePath
        {
            get { return _messageIconFilePath; }
            set
            {
                // Assigning the same path raises no notification. The other message and visibility
                // properties below follow the same rule.
                if (_messageIconFilePath == value)
                {
                    return;
                }

                _messageIconFilePath = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region MessageSummary変更通知プロパティ

        /// <summary>
        /// メッセージエリアに表示するサマリー
        /// </summary>
        private string _messageSummary = string.Empty;

        /// <summary>
        /// メッセージエリアに表示するサマリー
        /// </summary>
        public string MessageSummary
        {
            get { return _messageSummary; }
            set
            {
                if (_messageSummary == value)
                {
                    return;
                }

                _messageSummary = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region MessageForNextStep変更通知プロパティ

        /// <summary>
        /// メッセージエリアに表示する次にやるべきこと
        /// </summary>
        private string _messageForNextStep = string.Empty;

        /// <summary>
        /// メッセージエリアに表示する次にやるべきこと
        /// </summary>
        public string MessageForNextStep
        {
            get { return _messageForNextStep; }
            set
            {
                if (_messageForNextStep == value)
                {
                    return;
                }

                _messageForNextStep = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region CompleteButtonVisibility変更通知プロパティ

        /// <summary>
        /// 完了ボタンの表示有無
        /// </summary>
        private Visibility _completeButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// 完了ボタンの表示有無
        /// </summary>
        public Visibility CompleteButtonVisibility
        {
            get { return _completeButtonVisibility; }
            set
            {
                if (_completeButtonVisibility == value)
                {
                    return;
                }

                _completeButtonVisibility = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// 強制アダプタリリースの進捗状態変更時の処理
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="eventArgs">イベント引数</param>
        private void OnEmergencyAdapterReleaseStateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs eventArgs)
        {
            var dwx53dc = sender as DWX53DC;

            // A notification from a sender that is not a DWX53DC is ignored, and the stored state
            // stays unchanged.
            if (dwx53dc == null)
            {
                return;
            }

            _currentEmergencyAdapterReleaseState = dwx53dc.EmergencyAdapterReleaseState53DC;

            // The command's enable check reads the stored state, so it must be re-evaluated after
            // the assignment above.
            CompleteEmergencyAdapterReleaseCommand.RaiseCanExecuteChanged();
            DisplayMessageForNextStep();
        }

        /// <summary>
        /// 強制アダプタリリースを開始する（非同期処理）
        /// </summary>
        private async Task EmergencyAdapterReleaseAsync()
        {
            // A false result counts as failure: the caution icon and a failure summary are shown
            // and the next-step text is cleared. A true result changes nothing here and leaves the
            // message area to the state handling.
            if (!await _dwx53dc.WaitForCompletionOfEmergencyAdapterReleaseAsync())
            {
                MessageIconFilePath = "/Views/images/icon_caution.png";
                MessageSummary = StringTable.Get("MaintenanceTable", "Maintenance_Failure");
                MessageForNextStep = string.Empty;
            }
        }

        /// <summary>
        /// 次にやるべきことのメッセージエリアへのメッセージを表示する
        /// </summary>
        private void DisplayMessageForNextStep()
        {
            // Maps the stored state to the message area, the Complete button and the close
            // request. A state not listed changes nothing.
            switch (_currentEmergencyAdapterReleaseState)
            {
                // When no release is running, the window is asked to close and the Complete button
                // is hidden.
                case EmergencyAdapterReleaseState_53DC.NOT_EXECUTING:
                    RequiredCloseWindow = true;
                    CompleteButtonVisibility = Visibility.Collapsed;
                    break;

                // While the machine waits to move or is moving, an information icon and a
                // work-in-progress message are shown and the button stays hidden.
                case EmergencyAdapterReleaseState_53DC.WAIT_MOVING:
                case EmergencyAdapterReleaseState_53DC.MOVING:
                    MessageIconFilePath = "/Views/images/icon_information.png";
                    MessageSummary = string.Empty;
                    MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_WorkOn");
                    CompleteButtonVisibility = Visibility.Collapsed;
                    break;

                // The machine waits for the user here. A caution icon, the adapter change failure
                // summary and the long-press instruction are shown together with the Complete
                // button.
                case EmergencyAdapterReleaseState_53DC.WAIT_FOR_CONFIRM:
                    MessageIconFilePath = "/Views/images/icon_caution.png";
                    MessageSummary = StringTable.Get("MaintenanceTable", "Maintenance_AdapterChangeFailure");
                    MessageForNextStep = StringTable.Get("MaintenanceTable", "Maintenance_EmergencyAdapterReleaseWaitForOperationButtonLongPress");
                    CompleteButtonVisibility = Visibility.Visible;
                    break;

                // On completion, success is recorded in the maintenance log and then the window is
                // asked to close.
                case EmergencyAdapterReleaseState_53DC.FINISHED:
                    _dwx53dc.OutputMaintenanceLog(MaintenanceId.EMERGENCY_ADAPTER_RELEASE, MaintenanceResult.SUCCESS);
                    RequiredCloseWindow = true;
                    CompleteButtonVisibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// 強制アダプタリリースの完了ボタンコマンド
        /// </summary>
        public ViewModelCommand CompleteEmergencyAdapterReleaseCommand
        {
            // Created on first read and kept through the null-coalescing assignment, so every
            // RaiseCanExecuteChanged call targets the instance the view is bound to.
            get { return _completeEmergencyAdapterReleaseCommand ?? (_completeEmergencyAdapterReleaseCommand = new ViewModelCommand(CompleteEmergencyAdapterRelease, CanCompleteEmergencyAdapterRelease)); }
        }

        /// <summary>
        /// 完了ボタンが押下できるかどうかを確認する
        /// </summary>
        /// <returns>
        /// <c>true</c>完了ボタンが押下できる<br />
        /// <c>false</c>完了ボタンが押下できない
        /// </returns>
        private bool CanCompleteEmergencyAdapterRelease()
        {
            // For example, in WAIT_FOR_CONFIRM with the cover open this returns false. Closing the
            // cover changes SimpleStatus, which re-evaluates the command, and it then returns
            // true.
            return !_dwx53dc.IsSimpleStatusCoverOpen && _currentEmergencyAdapterReleaseState == EmergencyAdapterReleaseState_53DC.WAIT_FOR_CONFIRM;
        }

        /// <summary>
        /// 強制アダプタリリースの完了
        /// </summary>
        private void CompleteEmergencyAdapterRelease()
        {
            // Tells the machine that the end of the release is confirmed. The screen then updates
            // when the machine's state notification arrives.
            _dwx53dc.ConfirmEmergencyAdapterReleaseEnd();
        }
    }
}
