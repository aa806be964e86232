/*
 * Abstract base view-model that mirrors one milling machine for a Livet/WPF view. It exposes
 * status, maintenance, spindle-speed, current-bur and job-list values as change-notifying
 * properties, and builds a bur panel child view-model from the machine's ATC magazine data. Model
 * change events arrive at protected virtual handlers. Most of them first drop events whose sender
 * is not this machine, its job manager, its maintenance status or one of its stocker or bur
 * entries, and then call the Update methods that recompute the bound text. When an error occurs,
 * the error-flag handler reads camera state, sends error mail through the classic and V2 senders
 * when enabled, stops recording, uploads a milling file and writes an error log, mostly on
 * background tasks. Derived classes supply machine initialization, the stocker size and the
 * operation-status handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using JalreTra.Utilities;

using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Models.MailServices;
using VPDWX.ViewModels.Bur;

using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public abstract partial class MillingMachineViewModel : ViewModelBase
    {
        #region field
        /// <summary>
        /// The machine this view-model reflects. Handlers compare event senders against it, or
        /// against objects reached through it, before they update any bound text.
        /// </summary>
        protected MillingMachine _millingMachine;
        /// <summary>
        /// Bur panel child view-model, built in the constructor from the machine's ATC magazine
        /// manager. The bur handlers below push tooltip, colour and progress-bar refreshes into it.
        /// </summary>
        protected MillingBurPanelViewModel _millingBurPanelViewModel;
        #endregion
        #region command field
        /// <summary>
        /// Backing fields for the commands. Each is created on first access through its property
        /// and then reused.
        /// </summary>
        private ViewModelCommand _deleteJobItemCommand;
        private ViewModelCommand _jobSkipCommand;
        private ViewModelCommand _cleaningSupportCommand;
        #endregion
        #region property field
        // 状態
        private string _status;
        // メンテナンス状態
        private string _statusMaintenance = string.Empty;
        // スピンドル回転数
        private string _spindleSpeed = "0rpm";
        // 現在セットされているミリングバーのナンバー
        private string _millingburId = string.Empty;
        // 現在セットされているミリングバーの名称
        private string _millingburName = string.Empty;
        // 現在セットされているミリングバーの累積使用時間
        private string _workTimeText = string.Empty;
        // 現在の状態の詳細表示設定
        private Visibility _statusDetailVisibility;
        // モデルのジョブリスト
        private ObservableSynchronizedCollection<JobFileInformation> _jobList = new ObservableSynchronizedCollection<JobFileInformation>();
        // 選択されたインデックス
        private int _selectedJobIndex = -1;
        // ジョブリストの表示開始位置
        private int _jobStartIndex;
        #endregion
        #region inner class
        /// <summary>
        /// One row of the job list shown in the view. Two rows are equal when Name, State,
        /// CanDelete and CanSkip all match, whatever their references.
        /// </summary>
        public class JobFileInformation
        {
            #region property
            public JobFileInformation()
            {
            }
            /// <summary>
            /// Sets only State and Name. CanDelete and CanSkip stay false until they are assigned.
            /// </summary>
            public JobFileInformation(JobState state, string name)
            {
                State = state;
                Name = name;
            }
            public JobState State
            {
                get { return _state; }
                set { _state = value; }
            }
            public string Name { get; set; }
            public bool CanDelete { get; set; }
            public bool CanSkip { get; set; }
            #endregion

            #region Operator
            /// <summary>
            /// Value comparison. A null argument, or one that is not a JobFileInformation, gives
            /// false; otherwise all four properties must match. Example: two rows with the same
            /// name, state and CanDelete, where only one has CanSkip true, compare unequal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null) { return false; }

                JobFileInformation jobInfo = obj as JobFileInformation;
                if (jobInfo == null) { return false; }
                if (jobInfo.Name != Name) { return false; }
                if (jobInfo.State != State) { return false; }
                if (jobInfo.CanDelete != CanDelete) { return false; }
                if (jobInfo.CanSkip != CanSkip) { return false; }

                return true;
            }

            /// <summary>
            /// Typed overload that forwards to the object overload, so both paths use the same
            /// four-property test.
            /// </summary>
            public bool Equals(JobFileInformation jobInfo)
            {
                return Equals((object)jobInfo);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Two nulls or the same reference are equal, and exactly one null is unequal;
            /// otherwise the four-property Equals decides. Because == is overloaded here, a pure
            /// reference test on rows needs ReferenceEquals.
            /// </summary>
            public static bool operator ==(JobFileInformation a, JobFileInformation b)
            {
                if (ReferenceEquals(a, b)) { return true; }
                if ((a is null) || (b is null)) { return false; }
                return a.Equals(b);
            }

            /// <summary>
            /// Defined as the negation of ==, so the two operators always agree.
            /// </summary>
            public static bool operator !=(JobFileInformation a, JobFileInformation b)
            {
                return !(a == b);
            }
            #endregion
            #region field
            private JobState _state;
            #endregion
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Stores the machine and builds the bur panel from its ATC magazine manager and
        /// DisplayMillingburStockerSize. That abstract property is read while this base constructor
        /// runs, before any derived constructor body, so overrides must not depend on fields a
        /// derived constructor sets. A null machine throws at the magazine-manager access.
        /// </summary>
        public MillingMachineViewModel(MillingMachine millingMachine)
        {
            _millingMachine = millingMachine;
            _millingBurPanelViewModel = new MillingBurPanelViewModel(millingMachine.ATCMagazineInfoManager, DisplayMillingburStockerSize);
        }
        #endregion
        #region method
        /// <summary>
        /// 描画対象の機種を初期化する。
        /// </summary>
        public abstract void InitializeSelectedMachine(bool needBeacon = true);

        /// <summary>
        /// アプリケーションがアクティブになったときに前面表示する。
        /// </summary>
        public abstract void ShowOnApplicationActiveFront();

        /// <summary>
        /// 表示するミリングバーストッカのサイズ。
        /// </summary>
        public abstract int DisplayMillingburStockerSize { get; }

        #region event handler
        /// <summary>
        /// オペレーションステータスが変更されたときに呼び出されるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。DWXModelクラス。</param>
        /// <param name="eventArgs">
        /// イベントパラメータ。
        /// PropertyNameがHostStatus。
        /// </param>
        protected abstract void OnOperationStatusChanged(object sender, PropertyChangedEventArgs eventArgs);

        /// <summary>
        /// 簡易メンテナンスステータスが変更されたときに呼び出されるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。DWXModelクラス。</param>
        /// <param name="eventArgs">
        /// イベントパラメータ。
        /// PropertyNameがHostStatus。
        /// </param>
        protected virtual void OnSimpleStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Only this machine's simple-status changes matter. The cleaning-support command's
            // CanExecute reads IsReadyForMaintenance, so it is re-queried here to enable or
            // disable the button.
            if ((sender as MillingMachine) != _millingMachine) { return; }

            CleaningSupportCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// エラー発生が変更されたときに呼び出されるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。DWXModelクラス。</param>
        /// <param name="eventArgs">
        /// イベントパラメータ。
        /// </param>
        protected virtual void OnIsErrorOccurChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // The cast throws if the sender is not a MillingMachine. The error side effects inside
            // the if block run for whichever machine raised the event; only the job refresh at the
            // end is limited to this view-model's machine.
            MillingMachine senderMachine = (MillingMachine)sender;

            if (senderMachine.IsErrorOccur)
            {
                // エラーに対応するエラー動画が録画されているかをメール送信より先に調べる。
                // メール送信後に録画を停止する可能性があるため。
                ErrorInformation errorInfo = senderMachine.ErrorInformation;

                /* デバッグエラーは除く */
                if (errorInfo.Type == ErrorType.DEBUG_ERROR)
                {
                    // Debug errors return here before anything else runs, including the
                    // job-command and job-list refresh at the end of the handler.
                    return;
                }

                // errorVideoRecoding is true only when the camera is recording now and the error
                // ID is one it records for. The body builder receives this flag.
                bool targetErrorExists = senderMachine.Camera.IsRecordingTargetError((ushort)errorInfo.ID);
                bool errorVideoRecoding = senderMachine.Camera.IsRecording && targetErrorExists;

                // メール送信処理
                string subject = MailStringBuilder.GetErrorMailSubject(senderMachine);
                string body = MailStringBuilder.GetErrorMailBody(errorInfo, errorVideoRecoding);

                // Subject and body are built on the event thread. The classic send then runs on
                // the thread pool and is not awaited, so the handler returns without waiting for
                // it.
                if (IsEnabledErrorMail())
                {
                    _ = Task.Run(() =>
                    {
                        MailSender.Instance.Send(subject, body);
                    });
                }

                // メールV2送信処理
                if (IsEnabledErrorMailV2() && CyneviaAccountManager.IsSignedIn)
                {
                    // V2 mail goes to the addresses in the MailV2To setting. It is sent only when
                    // V2 error mail is enabled and an account is signed in, and it also runs on
                    // the thread pool without being awaited.
                    Task.Run(() => MailV2Sender.SendErrorMail(ReceiverEmailAddressList, subject, body));
                }

                // カメラ録画停止
                ushort errorCode = (ushort)senderMachine.ErrorInformation.ID;
                DWXCamera camera = senderMachine.Camera;
                // An unavailable camera is left alone. For an error the camera records for, the
                // current short error video's file name is stored on ErrorInformation first, and
                // then recording stops with a save. Any other error just stops recording.
                if (!camera.IsNotAvailable)
                {
                    if (camera.IsRecordingTargetError(errorCode)) { senderMachine.ErrorInformation.VideoFileName = Path.GetFileName(camera.CurrentShortErrorVideoPath); camera.StopRecordingWithFileSave(); }
                    else { camera.StopRecording(); }
                }

                // エラー検証用ミリングファイルのアップロード。
                string millingFilePath = senderMachine.ErrorInformation.MillingFilePath;

                // The milling file is uploaded only for error codes the machine marks for upload,
                // and only if the file exists on disk. The upload file name is created before it
                // is read and passed to the upload.
                if (senderMachine.IsTargetErrorForMillingFileUpload(errorCode))
                {
                    if (File.Exists(millingFilePath))
                    {
                        senderMachine.ErrorInformation.CreateUploadMillingFileName();
                        string uploadFileName = senderMachine.ErrorInformation.UploadMillingFileName;
                        senderMachine.UploadErrorMillingFile(millingFilePath, uploadFileName);
                    }
                }

                // エラー履歴個別ログの出力。
                string errorRecordLine = senderMachine.ErrorInformation.GetErrorRecordingCsvString();

                // The CSV line is built on the event thread. The background task then writes it to
                // the error history log and, after that, awaits the machine-info upload, so the
                // upload always follows the log write. The task itself is not awaited.
                Task.Run(async () =>
                {
                    senderMachine.OutputErrorHistoryLog(errorRecordLine);

                    // マシン情報ファイルアップロード
                    await senderMachine.UploadMachineInfoFileAsync();
                });
            }

            // From here on only this view-model's own machine counts. The skip command's
            // CanExecute is re-queried and the job rows are rebuilt, whether the error flag turned
            // on or off.
            if ((MillingMachine)sender != _millingMachine) { return; }
            JobSkipCommand.RaiseCanExecuteChanged();

            UpdateJobStatus();
        }

        /// <summary>
        /// OnIsMillingCanceledChangedイベントハンドラ。
        /// ユーザーの意図による加工キャンセルを検知したときの処理。
        /// </summary>
        /// <param name="sender">イベントの発信元。MillingMachineクラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnIsMillingCanceledChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Runs for any machine that raises the event, because there is no sender filter. Only
            // the change to true triggers anything: the camera stops and saves its file on a
            // background task. Turning the flag off does nothing.
            MillingMachine senderMachine = (MillingMachine)sender;

            if (senderMachine.IsMillingCanceled)
            {
                _ = Task.Run(async () => {
                    await senderMachine.Camera.StopRecordingWithFileSave();
                });
            }
        }

        /// <summary>
        /// OnIsDataTransferringChangedイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。DWXModelクラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnIsDataTransferringChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Data-transfer state is part of the status text, so the status line is rebuilt, but
            // only for this machine.
            if (((MillingMachine)sender) != _millingMachine) { return; }

            UpdateCurrentPhaseStatus();
        }

        /// <summary>
        /// OnSpindleSpeedChangedイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。DWXModelクラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnSpindleSpeedChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Events from other machines are ignored. For this machine the rpm text is rebuilt
            // from the current speed.
            if (((MillingMachine)sender) != _millingMachine) { return; }

            UpdateSpindleSpeed();
        }

        /// <summary>
        /// OnCurrentStockerNumberChangedイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。DWXModelクラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnCurrentStockerNumberChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // A stocker change rebuilds both the bur text and the spindle speed, because
            // UpdateSpindleSpeed blanks the speed while the current stocker holds the cleaning
            // tool.
            if (((MillingMachine)sender) != _millingMachine) { return; }

            UpdateMillingburText();
            UpdateSpindleSpeed();
        }

        /// <summary>
        /// OnIsRequirementSpindleRunInChangedイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。DWXModelクラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnIsRequirementSpindleRunInChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Changes to the spindle run-in requirement rebuild this machine's status line.
            if (((MillingMachine)sender) != _millingMachine) { return; }

            UpdateCurrentPhaseStatus();
        }

        /// <summary>
        /// エラー動画のアップロード完了イベントハンドラ。
        /// </summary>
        /// <param name="millingMachine">エラー動画をアップロードした機械のオブジェクト。</param>
        /// <param name="errorId">アップロードしたエラー動画のID。</param>
        /// <param name="errorParameter">アップロードしたエラー動画のパラメータ。</param>
        /// <param name="errorVideoUrl">個別エラー動画のURL。</param>
        protected virtual void OnErrorVideoUploadCompletedEvent(MillingMachine millingMachine, int errorId, int errorParameter, string errorVideoUrl)
        {
            // Nothing is sent for a null machine or an empty URL. Unlike the error-mail path, both
            // sends run on the calling thread here. The int ID and parameter are cast to uint for
            // the body builder.
            if (millingMachine == null || string.IsNullOrEmpty(errorVideoUrl)) { return; }

            string subject = MailStringBuilder.GetErrorVideoMailSubject(millingMachine);
            string body = MailStringBuilder.GetErrorVideoMailBody(millingMachine.ModelName, (uint)errorId, (uint)errorParameter, errorVideoUrl);

            if (IsEnabledErrorMail())
            {
                MailSender.Instance.Send(subject, body);
            }

            if (IsEnabledErrorMailV2() && CyneviaAccountManager.IsSignedIn)
            {
                MailV2Sender.SendErrorVideoMail(ReceiverEmailAddressList, subject, body);
            }
        }

        /// <summary>
        /// ジョブ管理個別のジョブリスト更新イベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ジョブ管理クラス。JobManager。</param>
        /// <param name="eventArgs">ジョブリスト。JobList。</param>
        protected virtual void OnJobManagerJobListChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // The cast throws if the sender is not a JobManager. Only this machine's manager
            // triggers a job-row rebuild.
            if (((JobManager)sender) != _millingMachine.JobManager) { return; }

            UpdateJobStatus();
        }

        /// <summary>
        /// ジョブ管理個別のジョブリストのコレクション要素が追加・削除されたときイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ジョブ管理クラス。JobManager。</param>
        /// <param name="eventArgs">イベント内容。CollectionChanged。</param>
        protected virtual void OnJobManagerJobListCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // Add and remove events come from a job manager's collection itself. Those from other
            // machines' collections are skipped.
            if ((DispatcherCollection<Job>)sender != _millingMachine.JobManager.JobList) { return; }

            UpdateJobStatus();
        }

        /// <summary>
        /// OnMaintenanceStatusIDChangedイベントハンドラ。
        /// メンテナンスステータスの更新。
        /// </summary>
        /// <param name="sender">イベントの発信元。MillingMachine。</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnMaintenanceStatusIDChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Maintenance events are raised by the machine's maintenance-status object, so the
            // sender is compared against that object rather than the machine.
            // StatusMaintenanceVisibility has no backing field and is computed from the ID, so its
            // change is raised by name here for bindings to re-read it.
            if ((MillingMachine.CMaintenanceStatus)sender != (_millingMachine.MaintenanceStatus)) { return; }

            UpdateMaintenanceString();
            RaisePropertyChanged("StatusMaintenanceVisibility");
        }

        /// <summary>
        /// OnMaintenanceStateChangedイベントハンドラ。
        /// メンテナンスステータスの更新。
        /// </summary>
        /// <param name="sender">イベントの発信元。MillingMachine。</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnMaintenanceStateChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Same sender test as the ID handler. The state decides whether the text is blank,
            // shown as cancelling, or built from the ID, so the text is rebuilt.
            if ((MillingMachine.CMaintenanceStatus)sender != (_millingMachine.MaintenanceStatus)) { return; }

            UpdateMaintenanceString();
        }

        /// <summary>
        /// OnSpindleRunInStepChangedイベントハンドラ。
        /// メンテナンスステータスの更新。
        /// </summary>
        /// <param name="sender">イベントの発信元。MillingMachine。</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnSpindleRunInStepChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // The run-in step supplies the step numbers in the spindle run-in text, which is
            // rebuilt here.
            if ((MillingMachine.CMaintenanceStatus)sender != (_millingMachine.MaintenanceStatus)) { return; }

            UpdateMaintenanceString();
        }

        /// <summary>
        /// OnMaintenanceRemainingSecondsChangedイベントハンドラ。
        /// メンテナンスステータスの更新。
        /// </summary>
        /// <param name="sender">イベントの発信元。MillingMachine。</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnMaintenanceRemainingSecondsChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // The remaining seconds supply the countdown in the automatic-correction and spindle
            // run-in texts.
            if ((MillingMachine.CMaintenanceStatus)sender != (_millingMachine.MaintenanceStatus)) { return; }

            UpdateMaintenanceString();
        }

        /// <summary>
        /// OnMillingBurStockerTypeNumberChangedイベントハンドラ。
        /// ミリングバーストッカに格納されているミリングバー種別番号に変更があった場合に呼ばれるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ミリングマシン情報のミリングバーストッカ情報クラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnMillingBurStockerTypeNumberChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Stocker events are ignored unless the sender matches, by ==, an entry in this
            // machine's stocker list. A changed type number changes which bur a slot refers to, so
            // the panel's tooltip, colours and progress bars and the current-bur text are all
            // rebuilt.
            MillingBurStockerInformation changeBurInfo = (MillingBurStockerInformation)sender;

            bool isContainChangeBurInfo = false;
            foreach (MillingBurStockerInformation millingBurStockerInformation in _millingMachine.ATCMagazineInfoManager.MillingBurStockerInformations)
            {
                if (changeBurInfo == millingBurStockerInformation)
                {
                    isContainChangeBurInfo = true;
                    break;
                }
            }
            if (!isContainChangeBurInfo)
            {
                return;
            }

            _millingBurPanelViewModel.UpdateMillingBursToolTip();
            _millingBurPanelViewModel.UpdateStockerToolNumberColors();
            _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfos();
            UpdateMillingburText();
        }

        /// <summary>
        /// OnMillingBurStockerSubIndexChangedイベントハンドラ。
        /// ミリングバーストッカに格納されているミリングバーサブインデックスに変更があった場合に呼ばれるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ミリングマシン情報のミリングバーストッカ情報クラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnMillingBurStockerSubIndexChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Same membership test as the type-number handler. Only the panel's tooltip, colours
            // and progress bars are rebuilt; the current-bur text is left as it is.
            MillingBurStockerInformation changeBurInfo = (MillingBurStockerInformation)sender;

            bool isContainChangeBurInfo = false;
            foreach (MillingBurStockerInformation millingBurStockerInformation in _millingMachine.ATCMagazineInfoManager.MillingBurStockerInformations)
            {
                if (changeBurInfo == millingBurStockerInformation)
                {
                    isContainChangeBurInfo = true;
                    break;
                }
            }
            if (!isContainChangeBurInfo)
            {
                return;
            }

            _millingBurPanelViewModel.UpdateMillingBursToolTip();
            _millingBurPanelViewModel.UpdateStockerToolNumberColors();
            _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfos();
        }

        /// <summary>
        /// OnMillingBurToolNumberChangedイベントハンドラ。
        /// ミリングバーストッカに格納されているミリングバーの工具番号に変更があった場合に呼ばれるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ミリングマシン情報のミリングバーストッカ情報クラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnMillingBurToolNumberChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Same membership test. Only the panel's stocker tool numbers are refreshed.
            MillingBurStockerInformation changeBurInfo = (MillingBurStockerInformation)sender;

            bool isContainChangeBurInfo = false;
            foreach (MillingBurStockerInformation millingBurStockerInformation in _millingMachine.ATCMagazineInfoManager.MillingBurStockerInformations)
            {
                if (changeBurInfo == millingBurStockerInformation)
                {
                    isContainChangeBurInfo = true;
                    break;
                }
            }
            if (!isContainChangeBurInfo)
            {
                return;
            }

            _millingBurPanelViewModel.UpdateStockerToolNumbers();
        }

        /// <summary>
        /// OnMillingBurIsOptimalChangedイベントハンドラ。
        /// ミリングバーストッカに格納されているミリングバーが最適であるかのフラグに変更があった場合に呼ばれるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ミリングマシン情報のミリングバーストッカ情報クラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnMillingBurIsOptimalChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Same membership test. The panel's colours and progress bars are refreshed.
            MillingBurStockerInformation changeBurInfo = (MillingBurStockerInformation)sender;

            bool isContainChangeBurInfo = false;
            foreach (MillingBurStockerInformation millingBurStockerInformation in _millingMachine.ATCMagazineInfoManager.MillingBurStockerInformations)
            {
                if (changeBurInfo == millingBurStockerInformation)
                {
                    isContainChangeBurInfo = true;
                    break;
                }
            }
            if (!isContainChangeBurInfo)
            {
                return;
            }

            _millingBurPanelViewModel.UpdateStockerToolNumberColors();
            _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfos();
        }

        /// <summary>
        /// OnMillingBurNameChangedイベントハンドラ。
        /// ミリングバー情報のミリングバー名称に変更があった場合に呼ばれるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ミリングマシン情報のミリングバー情報クラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnMillingBurNameChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Bur-information events are matched against the magazine's bur list rather than its
            // stocker list. A name change only needs the current-bur text rebuilt.
            MillingBurInformation changeBurInfo = (MillingBurInformation)sender;

            bool isContainChangeBurInfo = false;
            foreach (MillingBurInformation millingBurInformation in _millingMachine.ATCMagazineInfoManager.MillingBurInformations)
            {
                if (changeBurInfo == millingBurInformation)
                {
                    isContainChangeBurInfo = true;
                    break;
                }
            }
            if (!isContainChangeBurInfo)
            {
                return;
            }

            UpdateMillingburText();
        }

        /// <summary>
        /// OnMillingBurLifeTimeChangedイベントハンドラ。
        /// ミリングバー情報のミリングバー寿命に変更があった場合に呼ばれるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ミリングマシン情報のミリングバー情報クラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnMillingBurLifeTimeChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // The life time is the right-hand part of the work-time text, so that text and the
            // panel's tooltip, colours and progress bars are rebuilt.
            MillingBurInformation changeBurInfo = (MillingBurInformation)sender;

            bool isContainChangeBurInfo = false;
            foreach (MillingBurInformation millingBurInformation in _millingMachine.ATCMagazineInfoManager.MillingBurInformations)
            {
                if (changeBurInfo == millingBurInformation)
                {
                    isContainChangeBurInfo = true;
                    break;
                }
            }
            if (!isContainChangeBurInfo)
            {
                return;
            }

            UpdateMillingburText();
            _millingBurPanelViewModel.UpdateMillingBursToolTip();
            _millingBurPanelViewModel.UpdateStockerToolNumberColors();
            _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfos();
        }

        /// <summary>
        /// OnMillingBurWorkTimeChangedイベントハンドラ。
        /// ミリングバー情報のミリングバー作業時間に変更があった場合に呼ばれるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ミリングマシン情報のミリングバー情報クラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnMillingBurWorkTimeChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // The sender here is a WorkTime collection, not a bur object. Membership is therefore
            // tested by comparing it with each bur's WorkTime collection; a match rebuilds the
            // text and the panel.
            ObservableSynchronizedCollection<int> changeBurWorkTime = (ObservableSynchronizedCollection<int>)sender;

            bool isContainChangeBurInfo = false;
            foreach (MillingBurInformation millingBurInformation in _millingMachine.ATCMagazineInfoManager.MillingBurInformations)
            {
                if (changeBurWorkTime == millingBurInformation.WorkTime)
                {
                    isContainChangeBurInfo = true;
                    break;
                }
            }
            if (!isContainChangeBurInfo)
            {
                return;
            }

            UpdateMillingburText();
            _millingBurPanelViewModel.UpdateMillingBursToolTip();
            _millingBurPanelViewModel.UpdateStockerToolNumberColors();
            _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfos();
        }

        /// <summary>
        /// OnMillingBurIsNearLifeTimeChangedイベントハンドラ。
        /// ミリングバー情報のミリングバー寿命ニア(そろそろ)に変更があった場合に呼ばれるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ミリングマシン情報のミリングバー情報クラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnMillingBurIsNearLifeTimeChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // As with work time, the sender is a bur's IsNearLifeTime collection. A match
            // refreshes only the panel.
            ObservableSynchronizedCollection<bool> changeBurIsNear = (ObservableSynchronizedCollection<bool>)sender;

            bool isContainChangeBurInfo = false;
            foreach (MillingBurInformation millingBurInformation in _millingMachine.ATCMagazineInfoManager.MillingBurInformations)
            {
                if (changeBurIsNear == millingBurInformation.IsNearLifeTime)
                {
                    isContainChangeBurInfo = true;
                    break;
                }
            }
            if (!isContainChangeBurInfo)
            {
                return;
            }

            _millingBurPanelViewModel.UpdateMillingBursToolTip();
            _millingBurPanelViewModel.UpdateStockerToolNumberColors();
            _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfos();
        }

        /// <summary>
        /// OnMillingBurIsOverLifeTimeChangedイベントハンドラ。
        /// ミリングバー情報のミリングバー寿命オーバー(寿命が尽きた状態)に変更があった場合に呼ばれるイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントの発信元。ミリングマシン情報のミリングバー情報クラス。</param>
        /// <param name="eventArgs">イベントパラメータ。</param>
        protected virtual void OnMillingBurIsOverLifeTimeChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // The sender is a bur's IsOverLifeTime collection. Unlike the other bur handlers, a
            // match also rebuilds the status line, before the panel.
            ObservableSynchronizedCollection<bool> changeBurIsOver = (ObservableSynchronizedCollection<bool>)sender;

            bool isContainChangeBurInfo = false;
            foreach (MillingBurInformation millingBurInformation in _millingMachine.ATCMagazineInfoManager.MillingBurInformations)
            {
                if (changeBurIsOver == millingBurInformation.IsOverLifeTime)
                {
                    isContainChangeBurInfo = true;
                    break;
                }
            }
            if (!isContainChangeBurInfo)
            {
                return;
            }
            UpdateCurrentPhaseStatus();

            _millingBurPanelViewModel.UpdateMillingBursToolTip();
            _millingBurPanelViewModel.UpdateStockerToolNumberColors();
            _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfos();
        }
        #endregion
        /// <summary>
        /// Sends through the classic sender only when sending and maintenance-result mail are both
        /// enabled. The subject is the printer name, the serial in parentheses, a space, then the
        /// result and sub-status texts; e.g. printer "A", serial "7" and text "Done" give "A(7)
        /// Done". The body is the last result's format string with the maintenance sequence text as
        /// {0}.
        /// </summary>
        private void SendMaintenanceResultMail (MillingMachine millingMachine)
        {
            if (!MailSender.Instance.IsEnableSend) { return; }
            if (!MailSender.Instance.IsEnableSendMaintenanceResult) { return; }

            string printerName = millingMachine.PrinterName;
            string serinalNo = millingMachine.ProductSerialNumber;
            string subStatus = MessageStringBuilder.GetMaintenanceResultString(millingMachine)
                             + MessageStringBuilder.GetSubStatusString(millingMachine);
            string subject = printerName + "(" + serinalNo + ") " + subStatus;

            string maintenanceSequence = MessageStringBuilder.GetMaintenanceSequenceString(millingMachine);

            string body = string.Format(millingMachine.MaintenanceStatus.LastResult.MaintenanceResultFormat(), maintenanceSequence);

            MailSender.Instance.Send(subject, body);
        }
        /// <summary>
        /// V2 counterpart. Both V2 switches in the application settings must be on. Subject and
        /// body come from MailStringBuilder and go to ReceiverEmailAddressList.
        /// </summary>
        private void SendMaintenanceResultMailV2(MillingMachine millingMachine)
        {
            if (!Properties.Settings.Default.IsEnabledMailV2) { return; }
            if (!Properties.Settings.Default.IsEnabledMailV2MaintenanceResult) { return; }

            string subject = MailStringBuilder.GetMaintenanceResultMailSubject(millingMachine);
            string body = MailStringBuilder.GetMaintenanceResultMailBody(millingMachine);

            MailV2Sender.SendMaintenanceResultMail(ReceiverEmailAddressList, subject, body);
        }

        /// <summary>
        /// True only for automatic correction, the tool change test and spindle run-in. Every other
        /// ID gives false, including simple automatic correction and changer aging.
        /// </summary>
        bool IsNotificationTargetMaintenance(MaintenanceId id)
        {
            switch (id)
            {
                case MaintenanceId.AUTOMATIC_CORRECTION:        // 自動補正
                case MaintenanceId.TOOL_CHANGE_TEST:            // ミリングバー交換テスト
                case MaintenanceId.SPINDLE_RUN_IN:              // 加工焼付け対策
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// エラーメールを送信するかをチェックする。
        /// </summary>
        private bool IsEnabledErrorMail()
        {
            // Both the global send switch and the error switch of the classic sender must be on.
            if (!MailSender.Instance.IsEnableSend) { return false; }
            if (!MailSender.Instance.IsEnableSendError) { return false; }

            return true;
        }

        /// <summary>
        /// エラーメール(V2)を送信するかをチェックする。
        /// </summary>
        private bool IsEnabledErrorMailV2()
        {
            // Both the V2 master switch and its error switch in the application settings must be
            // on. The sign-in state is checked by the callers, not here.
            if (!Properties.Settings.Default.IsEnabledMailV2) { return false; }
            if (!Properties.Settings.Default.IsEnabledMailV2Error) { return false; }

            return true;
        }
        /// <summary>
        /// エラーメールの本文を作成します。
        /// </summary>
        /// <param name="modelName">本文に挿入するマシンモデル名。</param>
        /// <param name="errorId">本文に挿入するエラーID。</param>
        /// <param name="errorParameter">本文に挿入するエラーパラメータ。</param>
        /// <param name="isPreparingVideo">メール送信時に動画撮影準備中である場合は true を、そうでない場合は false を指定するフラグ。</param>
        /// <returns>エラーメールの本文。</returns>
        private string CreateErrorMailBody(string modelName, uint errorId, uint errorParameter, bool isPreparingVideo)
        {
            // The body starts with the ID and parameter as four-digit upper-case hex joined by a
            // dash, followed by the dictionary message for the model. Example: ID 26 and parameter
            // 3 give "001A-0003 ". X4 sets a minimum width, so values above 0xFFFF print more
            // digits.
            String body = string.Empty;
            body += string.Format("{0:X4}-{1:X4} ", errorId, errorParameter);
            body += ErrorDictionary.GetErrorMessage(modelName, errorId, errorParameter);
            // Only the text up to the first newline of the built string is kept; a message
            // without one is kept whole.
            int newLineIndex = body.IndexOf("\n", StringComparison.Ordinal);
            if (newLineIndex >= 0)
            {
                body = body.Substring(0, newLineIndex);
            }

            // The video-preparation notice is appended after the cut, so it survives even when the
            // message had several lines.
            if (isPreparingVideo)
            {
                body += StringTable.Get("MainTable", "Main_ErrorVideoPreparation");
            }

            return body;
        }

        /// <summary>
        /// エラー動画アップロード完了メールの本文を作成します。
        /// </summary>
        /// <param name="modelName">本文に挿入するマシンモデル名。</param>
        /// <param name="errorId">本文に挿入するエラーID。</param>
        /// <param name="errorParameter">本文に挿入するエラーパラメータ。</param>
        /// <param name="errorVideoUrl">本文に挿入するエラー動画URL。</param>
        /// <returns>エラー動画アップロード完了メールの本文。</returns>
        private string CreateErrorVideoMailBody(string modelName, uint errorId, uint errorParameter, string errorVideoUrl)
        {
            // Built the same way as the error-mail body: the hex ID-parameter prefix, the
            // dictionary message, then a cut at the first newline.
            String body = string.Empty;
            body += string.Format("{0:X4}-{1:X4} ", errorId, errorParameter);
            body += ErrorDictionary.GetErrorMessage(modelName, errorId, errorParameter);
            int newLineIndex = body.IndexOf("\n", StringComparison.Ordinal);
            if (newLineIndex >= 0)
            {
                body = body.Substring(0, newLineIndex);
            }

            // The URL goes on its own line, and a null or empty URL adds nothing. Example:
            // "001A-0003 msg" with URL u becomes "001A-0003 msg\nu".
            body += (string.IsNullOrEmpty(errorVideoUrl)) ? string.Empty : "\n" + errorVideoUrl;

            return body;
        }
        /// <summary>
        /// カメラを録画状態に切り替えます。
        /// </summary>
        /// <param name="millingMachine">状態を変更する.</param>
        protected async Task ChangeStatusForCamera(MillingMachine millingMachine)
        {
            // A machine without a camera is skipped. READY stops recording and MILLING starts it;
            // every other status leaves the camera as it is. The camera call is awaited, so the
            // returned task completes after it.
            if (millingMachine.Camera != null)
            {
                OperationStatus status = millingMachine.OperationStatus;
                switch (status)
                {
                    case OperationStatus.READY:
                        await millingMachine.Camera.StopRecording();
                        break;
                    case OperationStatus.MILLING:
                        await millingMachine.Camera.StartRecording();
                        break;
                }
            }
        }
        #endregion
        #region Property
        /// <summary>
        /// MillingMachineフィールドを操作するプロパティ
        /// </summary>
        public MillingMachine MillingMachine
        {
            get { return _millingMachine; }
            set
            {
                // The setter notifies only when the new value differs by ==.
                if (_millingMachine == value) { return; }
                _millingMachine = value;
                RaisePropertyChanged("MillingMachine");
            }
        }

        /// <summary>
        /// MillingBurPanelViewModelフィールドを操作するプロパティ
        /// </summary>
        public MillingBurPanelViewModel MillingBurPanelViewModel
        {
            get { return _millingBurPanelViewModel; }
            set
            {
                if (_millingBurPanelViewModel == value) { return; }
                _millingBurPanelViewModel = value;
                RaisePropertyChanged("MillingBurPanelViewModel");
            }
        }

        /// <summary>
        /// Settingsクラスからメール送信先を取得して、Listで返します。
        /// </summary>
        private List<string> ReceiverEmailAddressList
        {
            // Splits the MailV2To setting on commas and semicolons; e.g. "x,y;z" gives three
            // entries. Entries are not trimmed and empty ones are kept, so "x, y" yields " y" and
            // an empty setting yields one empty string. A new list is built on every read.
            get { return Properties.Settings.Default.MailV2To.Split(',', ';').ToList(); }
        }
        #endregion
        #region command property

        /// <summary>
        /// ジョブアイテム削除コマンド
        /// </summary>
        public ViewModelCommand DeleteJobItemCommand
        {
            get
            {
                // Created on first access. With no CanExecute delegate, the command is always
                // enabled.
                if (_deleteJobItemCommand == null)
                {
                    _deleteJobItemCommand = new ViewModelCommand(DeleteJobItem);
                }
                return _deleteJobItemCommand;
            }
        }

        private void DeleteJobItem()
        {
            // Passes SelectedJobIndex as it is, which is -1 when nothing is selected.
            _millingMachine.JobManager.Delete(SelectedJobIndex);
        }

        /// <summary>
        /// ジョブスキップコマンド
        /// </summary>
        public ViewModelCommand JobSkipCommand
        {
            get
            {
                // Created on first access with CanJobSkip as its CanExecute. OnIsErrorOccurChanged
                // calls RaiseCanExecuteChanged on it, so the button follows the error state.
                return _jobSkipCommand ?? (_jobSkipCommand = new ViewModelCommand(JobSkip, CanJobSkip));
            }
        }

        /// <summary>
        /// ジョブスキップ処理
        /// </summary>
        private void JobSkip()
        {
            // The skip runs only when the user answers OK in the warning box, which shows the
            // machine's printer name and is owned by the main window. Any other answer does
            // nothing.
            if (ShowMessageUtility.ShowWarningMessage(StringTable.Get("MainTable", "Main_ConfirmCancel"), _millingMachine.PrinterName, MessageBoxButton.OKCancel, Application.Current.MainWindow) == MessageBoxResult.OK)
            {
                _millingMachine.JobManager.Skip();
            }
        }
        #endregion
        #region CleaningSupport
        /// <summary>
        /// 清掃補助を確認するコマンド
        /// </summary>
        public ViewModelCommand CleaningSupportCommand
        {
            get
            {
                // The CanExecute lambda reads CanCleaningSupport each time it is queried, so the
                // result follows IsReadyForMaintenance whenever RaiseCanExecuteChanged is called.
                return _cleaningSupportCommand ?? (_cleaningSupportCommand = new ViewModelCommand(CleaningSupport, () => { return CanCleaningSupport; }));
            }
        }

        /// <summary>
        /// CleaningSupportコマンドが実行可能かを示すフラグ。
        /// </summary>
        private bool CanCleaningSupport
        {
            get { return _millingMachine.IsReadyForMaintenance; }
        }

        /// <summary>
        /// 選択中の機種の清掃補助画面を開く。
        /// </summary>
        protected virtual void CleaningSupport()
        {
            // The factory creates the cleaning-support view-model for this machine. It is disposed
            // when the using block ends, right after Messenger.Raise returns.
            using (CleaningSupportViewModel cleaningSupportViewModel = CleaningSupportViewModelFactory.Create(_millingMachine))
            {
                Messenger.Raise(new TransitionMessage(cleaningSupportViewModel, cleaningSupportViewModel.TriggerMessageKey));
            }
        }
        #endregion
        #region Status
        public string Status
        {
            get { return _status; }
            private set
            {
                // The setter is private, so only UpdateCurrentPhaseStatus changes Status, and it
                // notifies only when the text differs.
                if (_status == value) { return; }
                _status = value;
                RaisePropertyChanged("Status");
            }
        }

        public string StatusMaintenance
        {
            get { return _statusMaintenance; }
            // Unlike most setters here, this one raises PropertyChanged on every assignment, even
            // when the text is unchanged.
            set
            {
                _statusMaintenance = value;
                RaisePropertyChanged("StatusMaintenance");
            }
        }

        protected void UpdateCurrentPhaseStatus()
        {
            // Status is the operation-status text followed directly by the sub-status text, with
            // no separator. Offline uses Hidden rather than Collapsed, so the detail area keeps
            // its layout space while invisible.
            Status = MessageStringBuilder.GetOperationStatusString(_millingMachine) + MessageStringBuilder.GetSubStatusString(_millingMachine);
            if (_millingMachine.IsOperationStatusOffline)
            {
                StatusDetailVisibility = Visibility.Hidden;
            }
            else
            {
                StatusDetailVisibility = Visibility.Visible;
            }
        }

        protected void UpdateMaintenanceString()
        {
            // The order matters. NOT_STARTED blanks the text; cancelling or aborting then
            // overrides any ID with the cancel message; only a maintenance past both checks gets
            // ID-specific text.
            if (_millingMachine.MaintenanceStatus.State == MaintenanceState.NOT_STARTED)
            {
                StatusMaintenance = string.Empty;   // 実行していない場合は表示しない。
                return;
            }

            switch (_millingMachine.MaintenanceStatus.State)
            {
                case MaintenanceState.CANCELING:
                case MaintenanceState.ABORTING:
                    // The cancel message is a format string that receives the maintenance sequence
                    // text as {0}.
                    string maintenanceSequence = MessageStringBuilder.GetMaintenanceSequenceString(_millingMachine);
                    string canceling = StringTable.Get("MainTable", "Main_Status_OperationCanceling");

                    StatusMaintenance = string.Format(canceling, maintenanceSequence);
                    return;
            }

            switch (_millingMachine.MaintenanceStatus.ID)
            {
                case MaintenanceId.AUTOMATIC_CORRECTION:
                    // Option tags come first, then the correction format string. Its {0} receives
                    // the remaining time, formatted with D2 specifiers and m/s units.
                    string correction = GetAutomaticCorrectionOptionString(_millingMachine.MaintenanceStatus.IsInfiniteLoop) + StringTable.Get("MainTable", "Main_Status_AutoCorrection");
                    string remainingTime = _millingMachine.MaintenanceStatus.RemainingSec.ToStringSecToMinuteSecond(
                        "D2", "D2", "m", "s");

                    StatusMaintenance = (string.Format(correction, remainingTime));

                    return;
                // For the tool change test, only a loop tag can be prefixed, and no time is shown.
                case MaintenanceId.TOOL_CHANGE_TEST:
                    string millingBurExchangeLoop = string.Empty;
                    if (_millingMachine.MaintenanceStatus.IsInfiniteLoop) { millingBurExchangeLoop += "[LOOP]"; }

                    StatusMaintenance = millingBurExchangeLoop + StringTable.Get("MainTable", "Main_Status_MillingburChangeTest");
                    return;
                case MaintenanceId.SPINDLE_RUN_IN:
                    string spindleRunIn = StringTable.Get("MainTable", "Main_Status_SpindleRunIn");
                    string remainingTimeString = _millingMachine.MaintenanceStatus.RemainingSec.ToStringSecToMinuteSecond(
                        "D2", "D2", "m", "s");

                    // The run-in format receives the current step as {0}, the maximum step as {1}
                    // and the remaining time as {2}.
                    StatusMaintenance = string.Format(spindleRunIn,
                        _millingMachine.MaintenanceStatus.SpindleRunInStep,
                        _millingMachine.MaintenanceStatus.SpindleRunInMaxStep,
                        remainingTimeString);
                    return;
                case MaintenanceId.CHANGER_AGING_L:
                    StatusMaintenance = StringTable.Get("MainTable", "Main_Status_DiscChangerRunIn");
                    return;
                // Temperature-change correction carries only the keep-log tag, unlike automatic
                // correction.
                case MaintenanceId.SIMPLE_AUTOMATIC_CORRECTION:
                    StatusMaintenance = GetTemperatureChangeCorrectionOptionString() + StringTable.Get("MainTable", "Main_Status_TemperatureChangeCorrection");
                    return;
                // Any other ID blanks the text.
                default:
                    StatusMaintenance = string.Empty;
                    return;
            }
        }

        /// <summary>
        /// Tags are appended in a fixed order: [CLR], [KEEP LOG], [LOOP], [DUMMY PIN]. Example:
        /// clear-first and dummy-pin options, with no loop and no kept log, give "[CLR][DUMMY
        /// PIN]". The loop flag comes from the parameter; the others come from the maintenance
        /// status and the machine.
        /// </summary>
        private string GetAutomaticCorrectionOptionString(bool isLoop)
        {
            string result = string.Empty;
            AutomaticCorrectionOption correctionOption = _millingMachine.MaintenanceStatus.OptionList;

            if (correctionOption.HasFlag(AutomaticCorrectionOption.CLEAR_FIRST))
            {
                result += "[CLR]";
            }

            if (_millingMachine.IsKeepCorrectionLog)
            {
                result += "[KEEP LOG]";
            }

            if (isLoop)
            {
                result += "[LOOP]";
            }

            if (correctionOption.HasFlag(AutomaticCorrectionOption.WITH_DUMMY_PIN))
            {
                result += "[DUMMY PIN]";
            }

            return result;
        }

        /// <summary>
        /// Only the keep-log tag applies; without it the result is empty.
        /// </summary>
        private string GetTemperatureChangeCorrectionOptionString()
        {
            string result = string.Empty;

            if (_millingMachine.IsKeepCorrectionLog)
            {
                result += "[KEEP LOG]";
            }

            return result;
        }
        #endregion
        #region SpindleSpeed
        public string SpindleSpeed
        {
            get { return _spindleSpeed; }
            set
            {
                if (_spindleSpeed == value) { return; }
                _spindleSpeed = value;
                RaisePropertyChanged("SpindleSpeed");
            }
        }

        protected void UpdateSpindleSpeed()
        {
            // CurrentStockerNumber is widened to long to compare it with the cleaning-tool stocker
            // number. While the cleaning tool is current, the speed is blank. Otherwise N0
            // grouping plus "rpm" is used; e.g. 12000 gives "12,000rpm" under a culture that
            // groups with commas.
            if ((long)_millingMachine.CurrentStockerNumber == _millingMachine.ATCMagazineInfoManager.StockerNumberOfCleaningTool)
            {
                SpindleSpeed = string.Empty;
            }
            else
            {
                SpindleSpeed = _millingMachine.SpindleSpeed.ToString("N0") + "rpm";
            }
        }
        #endregion
        #region MillingburId
        /// <summary>
        /// Text for the current stocker number. UpdateMillingburText sets it, and it notifies only
        /// on change.
        /// </summary>
        public string MillingburId
        {
            get { return _millingburId; }
            set
            {
                if (_millingburId == value) { return; }
                _millingburId = value;
                RaisePropertyChanged("MillingburId");
            }
        }
        #endregion
        #region MillingburName
        public string MillingburName
        {
            get { return _millingburName; }
            set
            {
                if (_millingburName == value) { return; }
                _millingburName = value;
                RaisePropertyChanged("MillingburName");
            }
        }
        #endregion
        #region MillingburWorkTime
        public string MillingburWorkTime
        {
            get { return _workTimeText; }
            set
            {
                if (_workTimeText == value) { return; }
                _workTimeText = value;
                RaisePropertyChanged("MillingburWorkTime");
            }
        }

        protected void UpdateMillingburText()
        {
            // Stocker numbers are 1-based while the stocker and dummy-pin lists are 0-based, hence
            // the -1 below. A dummy pin in the current slot shows the dummy-pin name with an empty
            // number and time; during automatic correction all three texts are blank.
            int currentStockerIndex = (int)_millingMachine.CurrentStockerNumber;
            ATCMagazineInfoManager magazineInfo = _millingMachine.ATCMagazineInfoManager;

            if (magazineInfo.ExistDummyPin() && magazineInfo.IsDummyPinIndex(currentStockerIndex - 1))
            // ダミーピンのインデックスの場合
            {
                // ミリングバーの番号、累積使用時間のテキストは空
                MillingburId = string.Empty;
                MillingburName = StringTable.Get("MainTable", "Main_Status_DummyPin");
                MillingburWorkTime = string.Empty;
                return;
            }

            if (_millingMachine.MaintenanceStatus.ID == MaintenanceId.AUTOMATIC_CORRECTION)
            {
                // ミリングバーの番号、名称、累積使用時間のテキストは空
                MillingburId = string.Empty;
                MillingburName = string.Empty;
                MillingburWorkTime = string.Empty;
                return;
            }

            // ミリングバーの番号のテキスト取得
            MillingburId = "No." + currentStockerIndex.ToString();

            // ミリングバーの名称、累積使用時間のテキスト初期化
            string millingburName = string.Empty;
            // Name and time stay empty unless the slot is between 1 and MillingburStockerSize and
            // holds a bur. For example, stocker 0 shows "No.0" with a blank name and time.
            string millingburWorkTime = string.Empty;

            // ミリングバーがセットされている場合、名称、累積使用時間のテキストを取得
            if (currentStockerIndex != 0 && currentStockerIndex <= magazineInfo.MillingburStockerSize)
            {
                // Worked path: stocker number 3 reads stocker entry 2; a TypeNumber of 5 picks bur
                // entry 4, and a TypeNumber of 0 means no bur; a SubIndex of 2 reads WorkTime[1].
                // The text is that work time, "/", then the bur's life time, both formatted with
                // D3/D2 specifiers and h/m units.
                int stockerTypeNumber = (int)magazineInfo.MillingBurStockerInformations[currentStockerIndex - 1].TypeNumber;
                
                if ( stockerTypeNumber != 0)
                { 
                    MillingBurInformation millingBurInfo = magazineInfo.MillingBurInformations[stockerTypeNumber - 1];
                    millingburName = millingBurInfo.Name;
                    int subIndex = (int)magazineInfo.MillingBurStockerInformations[currentStockerIndex - 1].SubIndex;

                    // A SubIndex of 0 leaves the time blank while still showing the bur's name.
                    if (subIndex > 0)
                    {
                        int lifeTime = millingBurInfo.LifeTime;
                        millingburWorkTime = ((uint)millingBurInfo.WorkTime[subIndex - 1]).ToStringSecToHourMinute(
                            "D3", "D2", "h", "m") + "/" +
                            ((uint)lifeTime).ToStringSecToHourMinute(
                            "D3", "D2", "h", "m");
                    }
                }
            }

            // Name and time are always assigned at the end, so a slot without a bur clears text
            // left over from the previous bur.
            MillingburName = millingburName;
            MillingburWorkTime = millingburWorkTime;
        }
        #endregion
        #region StatusDetailVisibility
        public Visibility StatusDetailVisibility
        {
            get { return _statusDetailVisibility; }
            set
            {
                // Raises PropertyChanged on every assignment, even for the same value.
                _statusDetailVisibility = value;
                RaisePropertyChanged("StatusDetailVisibility");
            }
        }
        #endregion

        /// <summary>
        /// StatusMaintenanceVisibilityのBindingに使用するプロパティ。
        /// 操作ステータスがメンテナンスで、表示対象のメンテナンスの場合は表示。
        /// その他の場合は非表示。
        /// </summary>
        public Visibility StatusMaintenanceVisibility
        {
            get
            {
                // Computed on each read. It is Visible only while the machine is in maintenance
                // and the current maintenance ID is in ShowMessageUtility's list; otherwise it is
                // Collapsed, which frees the layout space.
                if (_millingMachine.IsOperationStatusMaintenance
                    && ShowMessageUtility.ListShowMaintenanceSequenceID.Contains(_millingMachine.MaintenanceStatus.ID))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        #region JobList
        /// <summary>
        /// モデルのジョブリスト
        /// </summary>
        public ObservableSynchronizedCollection<JobFileInformation> JobList
        {
            get
            {
                return _jobList;
            }
            // Only derived classes can replace the collection, and bindings are notified only when
            // a different instance is assigned.
            protected set
            {
                if (_jobList == value)
                    return;
                _jobList = value;
                RaisePropertyChanged("JobList");
            }
        }

        /// <summary>
        /// ジョブリストの表示開始位置
        /// </summary>
        public int JobStartIndex
        {
            get
            {
                return _jobStartIndex;
            }
            set
            {
                if (_jobStartIndex == value)
                    return;
                // Notifies only when the start position actually changes.
                _jobStartIndex = value;
                RaisePropertyChanged("JobStartIndex");
            }
        }

        /// <summary>
        /// 選択されたインデックス
        /// </summary>
        public int SelectedJobIndex
        {
            get
            {
                return _selectedJobIndex;
            }
            set
            {
                if (_selectedJobIndex == value)
                    return;
                // The default of -1 means no selection. DeleteJobItem passes this value straight
                // to the job manager.
                _selectedJobIndex = value;
                RaisePropertyChanged("SelectedJobIndex");
            }
        }
        #endregion
    }
}
