/*
 * Runs a caller-supplied action on a background task while a progress dialog is shown, and asks
 * the window to close when the action ends. The constructor starts two tasks at once. One runs the
 * action, catches any exception and sets a completion flag. The other polls that flag every 100
 * ms, reacts to cancellation, waits for the action and then sets RequiredCloseWindow. Pressing
 * cancel runs OnPreCancel, which shows a cancelling message, disables the button and signals the
 * token; the watcher then calls cancelAction and sets Result to 1. Result 0 means the action
 * finished without cancellation.
 */
using System;
using System.Threading;
using System.Windows;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using VPDWX.Common;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// 進捗状況を表示するためのビューモデル
    /// </summary>
    public class VmProgressWindow : ViewModelBase
    {
        public string Title { get; set; } = "VPanel for DWX";
        private string _message;
        private Visibility _cancelButtonVisibility;
        private bool _bCancelButtonEnabled = true;
        /// <summary>
        /// Signalled only by OnPreCancel and polled by the watcher task.
        /// </summary>
        protected CancellationTokenSource _cancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public VmProgressWindow()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="action">ダイアログ表示中に実行内容</param>
        /// <param name="cancelAction">キャンセル時の処理</param>
        /// <param name="message">メッセージ</param>
        public VmProgressWindow(Action action, Action cancelAction, string message) : this()
        {
            this.Message = message;

            // With no cancel action the button is collapsed, so the user cannot request
            // cancellation.
            if (cancelAction == null) {
                this.CancelButtonVisibility = Visibility.Collapsed;
            } else {
                this.CancelButtonVisibility = Visibility.Visible;
            }

            // Shared by both task lambdas; the action task sets it in finally, so the watcher loop
            // ends even when the action throws.
            bool isCompleted = false;

            this.Result = 0;

            // Starts immediately at construction, before the caller has shown the dialog.
            var task2 = System.Threading.Tasks.Task.Factory.StartNew(() => {
                try {
                    action();
                } catch (Exception e) {
                    ApplicationInsightsTelemetry.TrackException(e);
                    Utility.DebugPrint("VmProgressWindow", e.Message);
                } finally {
                    isCompleted = true;
                }
            });

            var task1 = System.Threading.Tasks.Task.Factory.StartNew(() => {
                int sleepTime = 100; // [処理結果 100%] の後片付けに時間掛けないように早めに終わらせる
                // Sleeping 100 ms per check means the window closes at most about 100 ms after the
                // action finishes.
                while (!isCompleted) {
                    Thread.Sleep(sleepTime);
                    // After cancelAction runs the loop stops, but task2.Wait still holds the
                    // dialog open until the action itself returns.
                    if (this._cancelTokenSource.IsCancellationRequested) {
                        cancelAction();
                        this.Result = 1;
                        break;
                    }
                }
                task2.Wait();

                // Set from the watcher task, after the action has fully ended.
                this.RequiredCloseWindow = true;
            });
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// メッセージ取得プロパティ
        /// </summary>
        public string Message
        {
            get { return this._message; }
            set {
                this._message = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// キャンセルボタン可視状態プロパティ
        /// </summary>
        public Visibility CancelButtonVisibility {
            get { return this._cancelButtonVisibility; }
            set {
                if (this._cancelButtonVisibility == value) {
                    return;
                }
                this._cancelButtonVisibility = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// キャンセルボタン活性状態プロパティ
        /// </summary>
        public bool IsCancelButtonEnabled {
            get { return this._bCancelButtonEnabled; }
            set {
                if (this._bCancelButtonEnabled == value) {
                    return;
                }
                this._bCancelButtonEnabled = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 処理の結果
        /// </summary>
        public int Result { get; set; }

        protected override bool OnPreCancel()
        {
            // [保守作業実行中です。操作をキャンセルしています…]
            this.Message = StringTable.Get("MaintenanceTable", "Maintenance_OperationCanceling");
            // Disabling the button prevents cancel from being requested a second time while the
            // action winds down.
            this.IsCancelButtonEnabled = false;

            this._cancelTokenSource.Cancel();
            return base.OnPreCancel();
        }
    }
}
