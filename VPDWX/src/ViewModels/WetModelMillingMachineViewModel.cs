/*
 * A view model for the wet milling machine shown in the main window. It mirrors that machine's
 * maintenance state as five circular progress arcs, info strings and command availability: coolant
 * filter, coolant tank, body, collet and spindle run-in. It also drives maintenance sequences step
 * by step through the machine's remote controller. Property-changed listeners fire for any watched
 * machine, and handlers refresh the view only when the sender is the machine currently shown,
 * mostly by calling UpdateMaintenanceUIPanel, which recomputes every arc and re-raises the bound
 * properties and commands. The four maintenance commands all use CanBeginMaintenance as their
 * can-execute test. Sequence waits block the calling thread with Thread.Sleep between controller
 * queries, and derived classes supply the waits for coolant filter and tank replacement.
 */
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using OpenCvSharp;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.Views;

namespace VPDWX.ViewModels
{
    public abstract partial class WetModelMillingMachineViewModel : MillingMachineViewModel
    {
        /// <summary>
        /// ミリングバーストッカの残りの削り具数を表示する部屋の数
        /// </summary>
        public const int MillingBurStockerSize = 6;

        /// <summary>
        /// リモートコントローラに連続問い合わせを行ってしまわないための待ち時間(ms)
        /// </summary>
        protected const int COMMUNICATION_INTERVAL_FOR_CONTROL_API = 500;

        /// <summary>
        /// 同時制御中の警告メッセージ表示済みかを示すフラグ
        /// </summary>
        private bool _bShowingConnectionLimitReachedMessage = false;

        /// <summary>
        /// クーラント フィルタ交換コマンド
        /// </summary>
        private ViewModelCommand _maintenanceCoolantFilterReplacementCommand;

        /// <summary>
        /// クーラント フィルタ交換実行中のフラグ
        /// </summary>
        private bool _maintenanceCoolantFilterReplacementExecuting = false;

        /// <summary>
        /// クーラント タンク交換コマンド
        /// </summary>
        private ViewModelCommand _maintenanceCoolantReplacementCommand;

        /// <summary>
        /// クーラント タンク交換実行中のフラグ
        /// </summary>
        private bool _maintenanceCoolantReplacementExecuting = false;

        /// <summary>
        /// コレットメンテナンスコマンド
        /// </summary>
        private ViewModelCommand _colletMaintenanceCommand;

        /// <summary>
        /// コレットメンテナンス実行中のフラグ
        /// </summary>
        private bool _colletMaintenanceExecuting = false;

        /// <summary>
        /// クリーニングサポート実行中のフラグ
        /// </summary>
        private bool _isExecutingCleaningSupport = false;

        /// <summary>
        /// スピンドルなじませコマンド
        /// </summary>
        private ViewModelCommand _spindleRunInCommand;

        /// <summary>
        /// スピンドルなじませ実行中のフラグ
        /// </summary>
        private bool _SpindleRunInExecuting = false;

        /// <summary>
        /// クーラント フィルタの表示情報
        /// </summary>
        private CircularProgressBarInfo _progCoolantFilter = new CircularProgressBarInfo();

        /// <summary>
        /// クーラント タンクの表示情報
        /// </summary>
        private CircularProgressBarInfo _progCoolantTank = new CircularProgressBarInfo();

        /// <summary>
        /// 本体の表示情報
        /// </summary>
        private CircularProgressBarInfo _progBody = new CircularProgressBarInfo();

        /// <summary>
        /// コレットの表示情報
        /// </summary>
        private CircularProgressBarInfo _progCollet = new CircularProgressBarInfo();

        /// <summary>
        /// スピンドルなじませの表示情報
        /// </summary>
        private CircularProgressBarInfo _progSpindleRunIn = new CircularProgressBarInfo();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="millingMachine">ミリングマシンモデル</param>
        public WetModelMillingMachineViewModel(MillingMachine millingMachine)
            : base(millingMachine)
        {
        }

        /// <summary>
        /// プリンタが選択され、画面ビューモデルの更新が必要になったとき
        /// </summary>
        public override void InitializeSelectedMachine(bool needBeacon = true)
        {
            // Rebuilds every part of the view for the newly selected machine: phase status,
            // maintenance strings, spindle speed, bur text, the bur panel and job status. The
            // maintenance panel is refreshed last, after the result dialog.
            UpdateCurrentPhaseStatus();
            RaisePropertyChanged("StatusMaintenanceVisibility");

            UpdateMaintenanceString();
            UpdateSpindleSpeed();
            UpdateMillingburText();

            // The magazine manager is handed to the bur panel before its Update call, so the
            // refresh reads the selected machine's magazine information.
            _millingBurPanelViewModel.ATCMagazineInfoManager =
                _millingMachine.ATCMagazineInfoManager;
            _millingBurPanelViewModel.Update();
            UpdateJobStatus();

            JobSkipCommand.RaiseCanExecuteChanged();
            CleaningSupportCommand.RaiseCanExecuteChanged();

            // needBeacon defaults to true, so callers must pass false explicitly to skip starting
            // the controller beacon.
            if (needBeacon)
            {
                _millingMachine.RemoteController.StartBeacon();
            }

            // Shows any pending maintenance result for this machine when it becomes the shown one;
            // ShowOnApplicationActiveFront makes the same call.
            ShowMessageUtility.ShowMaintenanceResult(_millingMachine);
            UpdateMaintenanceUIPanel();
        }

        /// <summary>
        /// 監視対象プリンタの態様イベントが発生したとき
        /// </summary>
        /// <param name="millingMachine">発生元プリンタ</param>
        public override void InitializeEventListener(MillingMachine millingMachine)
        {
            // The base listeners are registered first. The listener added here watches the
            // wet-model maintenance properties and the connecting state, and it goes into
            // CompositeDisposable so it is released together with the view model. The casts
            // require the machine to be a WetModelMillingMachine.
            base.InitializeEventListener(millingMachine);

            // Each entry pairs a watched property, named by its lambda, with its handler. Every
            // handler receives the raising machine as sender and checks it against _millingMachine
            // itself.
            CompositeDisposable.Add(new PropertyChangedEventListener(millingMachine)
                {
                    { () => ((WetModelMillingMachine)millingMachine).IsRequirementSpindleRunInLong, OnIsRequirementSpindleRunInLongChanged },
                    { () => ((WetModelMillingMachine)millingMachine).IsRequirementSpindleRunInShort, OnIsRequirementSpindleRunInShortChanged },
                    { () => ((WetModelMillingMachine)millingMachine).IsRequirementBodyMaintenance, OnIsRequirementBodyMaintenanceChanged },
                    { () => ((WetModelMillingMachine)millingMachine).IsRequirementColletMaintenance, OnIsRequirementColletMaintenanceChanged },
                    { () => ((WetModelMillingMachine)millingMachine).ColletMaintenanceElapsedTime, OnColletMaintenanceElapsedTimeChanged },
                    { () => ((WetModelMillingMachine)millingMachine).ColletMaintenanceLifeTime, OnColletMaintenanceLifeTimeChanged },
                    { () => ((WetModelMillingMachine)millingMachine).IsRequirementCoolantFilterMaintenance, OnIsRequirementCoolantFilterMaintenanceChanged },
                    { () => ((WetModelMillingMachine)millingMachine).IsRequirementCoolantMaintenance, OnIsRequirementCoolantMaintenanceChanged },
                    { () => ((WetModelMillingMachine)millingMachine).CoolantFilterWorkTime, OnCoolantFilterWorkTimeChanged },
                    { () => ((WetModelMillingMachine)millingMachine).CoolantElapsedTime, OnCoolantElapsedTimeChanged },
                    { () => (millingMachine.ConnectingState), OnConnectingStateChanged },
                });
        }

        /// <summary>
        /// ジョブ進行状態が変更された場合の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected override async void OnOperationStatusChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // Handles a status change from any watched machine. The error flag, work time, upload
            // and device twin are updated for whichever machine raised it; the view refresh
            // further down runs only for the shown machine.
            var senderMachine = (VPDWX.Models.MillingMachine)sender;

            // The camera status change is awaited before anything else, so the rest of this
            // handler runs only after it completes.
            await ChangeStatusForCamera(senderMachine);

            var newOperationStatus = senderMachine.OperationStatus;

            // ERROR marks the machine as having an error; every other status clears the mark, so
            // leaving ERROR resets it on the next change.
            switch (newOperationStatus)
            {
                case OperationStatus.ERROR:
                    senderMachine.SetErrorOccurrenceState(true);
                    break;
                default:
                    senderMachine.SetErrorOccurrenceState(false);
                    break;
            }
            
            // READY and FINISH both report device twin properties. FINISH first adds to the total
            // work time and starts the info file upload, so the twin report comes after the work
            // time is updated.
            if (newOperationStatus == OperationStatus.READY ||
                newOperationStatus == OperationStatus.FINISH)
            {
                if (newOperationStatus == OperationStatus.FINISH)
                {
                    senderMachine.UpdateTotalWorkTime();

                    // The upload task is not awaited; the handler continues while it runs.
                    senderMachine.UploadMachineInfoFileAsync();
                }

                senderMachine.UpdateDeviceTwinReportedProperties();
            }

            // 対象マシン以外はUpdateしない
            if (senderMachine != _millingMachine)
            {
                return;
            }

            // From here on only the shown machine's view is refreshed: phase, bur tooltips,
            // stocker colours, bur arcs, skip command, maintenance visibility and the maintenance
            // panel.
            UpdateCurrentPhaseStatus();
            _millingBurPanelViewModel.UpdateMillingBursToolTip();

            _millingBurPanelViewModel.UpdateStockerToolNumberColors();
            _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfos();

            JobSkipCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("StatusMaintenanceVisibility");

            UpdateMaintenanceUIPanel();
        }

        /// <summary>
        /// スピンドルなじませ(Long)要求フラグが変更された場合の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnIsRequirementSpindleRunInLongChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // 対象マシン以外はUpdateしない
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            // Requirement flags affect both the maintenance arcs and the phase status, so both are
            // refreshed. The elapsed-time and life-time handlers further down refresh only the
            // panel.
            UpdateMaintenanceUIPanel();
            UpdateCurrentPhaseStatus();
        }

        /// <summary>
        /// スピンドルなじませ(Short)要求フラグが変更された場合の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnIsRequirementSpindleRunInShortChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // 対象マシン以外はUpdateしない
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            // The short run-in requirement drives SpindleRunInInfo and the spindle arc colour;
            // both are recomputed inside UpdateMaintenanceUIPanel.
            UpdateMaintenanceUIPanel();
            UpdateCurrentPhaseStatus();
        }

        /// <summary>
        /// 本体のメンテナンス要求フラグが変更された場合の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnIsRequirementBodyMaintenanceChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // 対象マシン以外はUpdateしない
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            // The body arc is driven only by this flag, through
            // RequirementToMaintenanceCircleUIInfo, so this is the one trigger that changes its
            // colour.
            UpdateMaintenanceUIPanel();
            UpdateCurrentPhaseStatus();
        }

        /// <summary>
        /// コレットのメンテナンス要求フラグが変更された場合の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnIsRequirementColletMaintenanceChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // 対象マシン以外はUpdateしない
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            UpdateMaintenanceUIPanel();
            UpdateCurrentPhaseStatus();
        }

        /// <summary>
        /// クーラント フィルタのメンテナンス要求フラグが変更された場合の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnIsRequirementCoolantFilterMaintenanceChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // 対象マシン以外はUpdateしない
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            UpdateMaintenanceUIPanel();
            UpdateCurrentPhaseStatus();
        }

        /// <summary>
        /// クーラント タンクのメンテナンス要求フラグが変更された場合の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnIsRequirementCoolantMaintenanceChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // 対象マシン以外はUpdateしない
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            UpdateMaintenanceUIPanel();
            UpdateCurrentPhaseStatus();
        }

        /// <summary>
        /// コレットメンテナンス使用時間更新時の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnColletMaintenanceElapsedTimeChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // 対象マシン以外はUpdateしない
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            // Elapsed time changes the collet use rate and its info text, but not the phase
            // status.
            UpdateMaintenanceUIPanel();
        }

        /// <summary>
        /// コレットメンテナンス交換寿命時間更新時の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnColletMaintenanceLifeTimeChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // 対象マシン以外はUpdateしない
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            // A changed life time alters the divisor of the collet use rate. A life time of 0
            // turns the collet arc to the unset colour.
            UpdateMaintenanceUIPanel();
        }

        /// <summary>
        /// クーラント フィルタ更新(交換寿命での使用時間更新)時の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnCoolantFilterWorkTimeChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // 対象マシン以外はUpdateしない
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            // Work time is the numerator of the coolant filter use rate and also feeds
            // CoolantFilterWorkTimeStringHour.
            UpdateMaintenanceUIPanel();
        }

        /// <summary>
        /// クーラント タンク更新(交換実行)時の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnCoolantElapsedTimeChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // 対象マシン以外はUpdateしない
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            // Elapsed time feeds the coolant tank use rate and CoolantElapsedTimeStringDay.
            UpdateMaintenanceUIPanel();
        }

        /// <summary>
        /// コネクトの状態が変更された時の処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="eventArgs">イベント情報</param>
        protected virtual void OnConnectingStateChanged(
            object sender, PropertyChangedEventArgs eventArgs)
        {
            // Connection changes of other machines are ignored. For the shown machine, the warning
            // method decides whether to warn or to reset its flag.
            if ((VPDWX.Models.MillingMachine)sender != _millingMachine)
            {
                return;
            }

            ShowConnectionLimitReachedMessage();
        }

        /// <summary>
        /// While another computer holds the shown machine (BLOCKING), says so once; the notice may
        /// come again after the machine has been free.
        /// </summary>
        private void ShowConnectionLimitReachedMessage()
        {
            if (_millingMachine.ConnectingState != ConnectingState.BLOCKING)
            {
                // Any state other than BLOCKING clears the flag, so the next time the machine
                // becomes BLOCKING the warning appears again.
                _bShowingConnectionLimitReachedMessage = false;
                return;
            }
            if (_bShowingConnectionLimitReachedMessage)
            {
                return;
            }
            // The flag is set before the warning is shown, so further BLOCKING notifications that
            // arrive meanwhile return at the check above.
            _bShowingConnectionLimitReachedMessage = true;
            ShowMessageUtility.ShowWarningMessage(StringTable.Get("MainTable", "Main_ConnectionLimitReached"), _millingMachine.PrinterName, Application.Current.MainWindow);
        }

        /// <summary>
        /// Recomputes all five arcs in place and re-raises every bound maintenance property. The
        /// CircularProgressBarInfo objects are mutated rather than replaced, so the explicit
        /// RaisePropertyChanged after each one is what makes bindings pick up the new value and
        /// colour.
        /// </summary>
        public void UpdateMaintenanceUIPanel()
        {
            // The two locals are reused for each arc, because each Get*CircleUIInfo call
            // overwrites both through its out parameters.
            double valueCircle;
            Color colorCircle;

            GetCoolantFilterCircleUIInfo(_millingMachine,
                out valueCircle, out colorCircle);
            ArcProgCoolantFilterReplacement.Value = valueCircle;
            ArcProgCoolantFilterReplacement.StatusColor = colorCircle;
            RaisePropertyChanged("ArcProgCoolantFilterReplacement");

            GetCoolantTankCircleUIInfo(_millingMachine,
                out valueCircle, out colorCircle);
            ArcProgCoolantReplacement.Value = valueCircle;
            ArcProgCoolantReplacement.StatusColor = colorCircle;
            RaisePropertyChanged("ArcProgCoolantReplacement");

            GetColletMaintenanceCircleUIInfo(_millingMachine,
                out valueCircle, out colorCircle);
            ArcProgCollet.Value = valueCircle;
            ArcProgCollet.StatusColor = colorCircle;
            RaisePropertyChanged("ArcProgCollet");

            GetBodyMaintenanceCircleUIInfo(_millingMachine,
                out valueCircle, out colorCircle);
            ArcProgBody.Value = valueCircle;
            ArcProgBody.StatusColor = colorCircle;
            RaisePropertyChanged("ArcProgBody");

            GetSpindleRunInCircleUIInfo(_millingMachine,
                out valueCircle, out colorCircle);
            ArcProgSpindleRunIn.Value = valueCircle;
            ArcProgSpindleRunIn.StatusColor = colorCircle;
            RaisePropertyChanged("ArcProgSpindleRunIn");

            // The two time strings are computed inside their getters, so raising their names is
            // the only way they are refreshed.
            RaisePropertyChanged("CoolantFilterWorkTimeStringHour");

            RaisePropertyChanged("CoolantElapsedTimeStringDay");


            // The can-execute tests of the commands are evaluated again only when
            // RaiseCanExecuteChanged is called. The four maintenance commands all test
            // CanBeginMaintenance, so a change in machine readiness shows up here.
            MaintenanceCoolantFilterReplacementCommand.RaiseCanExecuteChanged();
            MaintenanceCoolantReplacementCommand.RaiseCanExecuteChanged();
            ColletMaintenanceCommand.RaiseCanExecuteChanged();
            CleaningSupportCommand.RaiseCanExecuteChanged();
            SpindleRunInCommand.RaiseCanExecuteChanged();

            // These getters read live machine values with no backing field, so each is re-raised
            // on every refresh. SpindleRunInButtonInfo is included because its title switches with
            // the long requirement.
            RaisePropertyChanged("CanBeginMaintenance");
            RaisePropertyChanged("SpindleRunInButtonInfo");
            RaisePropertyChanged("IsEnableMaintenanceStatus");
            RaisePropertyChanged("CoolantFilterInfo");
            RaisePropertyChanged("CoolantTankInfo");
            RaisePropertyChanged("BodyMaintenanceInfo");
            RaisePropertyChanged("ColletMaintenanceInfo");
            RaisePropertyChanged("SpindleRunInInfo");
            RaisePropertyChanged("IsBodyMaintenanceRequirement");
            RaisePropertyChanged("IsColletMaintenanceRequirement");
            RaisePropertyChanged("IsSpindleRunInLongRequirement");
            RaisePropertyChanged("IsSpindleRunInShortRequirement");
        }

        /// <summary>
        /// クーラント フィルタの表示情報
        /// </summary>
        public CircularProgressBarInfo ArcProgCoolantFilterReplacement
        {
            get
            {
                return _progCoolantFilter;
            }

            set
            {
                // Assigning a new object replaces the arc and notifies. UpdateMaintenanceUIPanel
                // instead edits the existing object and raises the name itself.
                _progCoolantFilter = value;
                RaisePropertyChanged("ArcProgCoolantFilterReplacement");
            }
        }

        /// <summary>
        /// クーラント タンクの表示情報
        /// </summary>
        public CircularProgressBarInfo ArcProgCoolantReplacement
        {
            get
            {
                return _progCoolantTank;
            }

            set
            {
                _progCoolantTank = value;
                RaisePropertyChanged("ArcProgCoolantReplacement");
            }
        }

        /// <summary>
        /// 本体の表示情報
        /// </summary>
        public CircularProgressBarInfo ArcProgBody
        {
            get
            {
                return _progBody;
            }

            set
            {
                _progBody = value;
                RaisePropertyChanged("ArcProgBody");
            }
        }

        /// <summary>
        /// コレットの表示情報
        /// </summary>
        public CircularProgressBarInfo ArcProgCollet
        {
            get
            {
                return _progCollet;
            }

            set
            {
                _progCollet = value;
                RaisePropertyChanged("ArcProgCollet");
            }
        }


        /// <summary>
        /// スピンドルなじませの表示情報
        /// </summary>
        public CircularProgressBarInfo ArcProgSpindleRunIn
        {
            get
            {
                return _progSpindleRunIn;
            }

            set
            {
                _progSpindleRunIn = value;
                RaisePropertyChanged("ArcProgSpindleRunIn");
            }
        }

        /// <summary>
        /// メンテナンスの表示可否
        /// </summary>
        public bool IsEnableMaintenanceStatus
        {
            get
            {
                // In design mode this is always true, so the designer shows the maintenance arcs.
                // At run time it is the negation of IsSimpleStatusOffline. Every IsEnable* check
                // below starts with this property, so an offline machine shows all five arcs in
                // the unset colour.
                if (JalreTra.Utilities.Utility.IsInDesignMode)
                {
                    return true;
                }
                return ! _millingMachine.IsSimpleStatusOffline;
            }
        }

        /// <summary>
        /// クーラント フィルタ交換コマンド
        /// </summary>
        public ViewModelCommand MaintenanceCoolantFilterReplacementCommand
        {
            get
            {
                // The command is created on first access. Its can-execute lambda reads
                // CanBeginMaintenance each time the view asks.
                if (_maintenanceCoolantFilterReplacementCommand == null)
                {
                    _maintenanceCoolantFilterReplacementCommand =
                        new ViewModelCommand(
                                MaintenanceCoolantFilterReplacement,
                                () => { return CanBeginMaintenance;});
                }
                return _maintenanceCoolantFilterReplacementCommand;
            }
        }

        /// <summary>
        /// クーラント フィルタ交換実行中のフラグ
        /// </summary>
        public bool IsExecutingMaintenanceCoolantFilterReplacement
        {
            get
            {
                return _maintenanceCoolantFilterReplacementExecuting;
            }

            set
            {
                _maintenanceCoolantFilterReplacementExecuting = value;
                RaisePropertyChanged("IsExecutingMaintenanceCoolantFilterReplacement");
            }
        }

        private void MaintenanceCoolantFilterReplacement()
        {
            // The executing flag brackets the whole operation, including the confirmation dialog
            // inside Core, and is cleared however Core returns.
            IsExecutingMaintenanceCoolantFilterReplacement = true;
            MaintenanceCoolantFilterReplacementCore();
            IsExecutingMaintenanceCoolantFilterReplacement = false;
        }

        private void MaintenanceCoolantFilterReplacementCore()
        {
            string msg = StringTable.Get("MaintenanceTable",
                "Maintenance_ConfirmCoolantFilter");
            string title = StringTable.Get("MaintenanceTable",
                "Maintenance_CoolantFilterTitle") + " - " + _millingMachine.PrinterName;

            // The confirmation comes first: any result other than OK returns before the controller
            // is contacted, and no log entry is written.
            var result = ShowMessageUtility.ShowWarningMessage(
                Application.Current.MainWindow,
                title, string.Empty, string.Empty, msg, MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK)
            {
                return;
            }

            // Work time and life time are read before the replacement begins, so the log records
            // the values as they stood before the sequence.
            var workTime = WetModelMillingMachine.CoolantFilterWorkTime;
            var lifeTime = WetModelMillingMachine.CoolantFilterLifeTime;

            // If the controller refuses to begin, the method returns quietly, with no wait and no
            // log.
            if (!((WetModelRemoteController)_millingMachine.RemoteController).BeginCoolantFilterReplacement())
            {
                return;
            }

            MaintenanceResult mr = WaitForCoolantFilterReplacement();

            // The log gets the result, its numeric code as text, and then the captured work time
            // and life time.
            _millingMachine.OutputMaintenanceLog(MaintenanceId.COOLANT_FILTER_REPLACEMENT, mr,
                ((int)mr).ToString(),
                workTime.ToString(),
                lifeTime.ToString());
        }

        /// <summary>
        /// Implemented by derived classes, which block until the controller finishes the filter
        /// replacement and return its outcome for the log.
        /// </summary>
        protected abstract MaintenanceResult WaitForCoolantFilterReplacement();

        /// <summary>
        /// クーラント タンク交換コマンド
        /// </summary>
        public ViewModelCommand MaintenanceCoolantReplacementCommand
        {
            get
            {
                if (_maintenanceCoolantReplacementCommand == null)
                {
                    _maintenanceCoolantReplacementCommand =
                        new ViewModelCommand(
                                MaintenanceCoolantReplacement,
                                () => { return CanBeginMaintenance; });
                }
                return _maintenanceCoolantReplacementCommand;
            }
        }

        /// <summary>
        /// クーラント タンク交換実行中のフラグ
        /// </summary>
        public bool IsExecutingMaintenanceCoolantReplacement
        {
            get
            {
                return _maintenanceCoolantReplacementExecuting;
            }

            set
            {
                _maintenanceCoolantReplacementExecuting = value;
                RaisePropertyChanged("IsExecutingMaintenanceCoolantReplacement");
            }
        }

        private void MaintenanceCoolantReplacement()
        {
            // The tank replacement follows the same flag bracketing as the filter replacement.
            IsExecutingMaintenanceCoolantReplacement = true;
            MaintenanceCoolantReplacementCore();
            IsExecutingMaintenanceCoolantReplacement = false;
        }

        private void MaintenanceCoolantReplacementCore()
        {
            // Unlike the filter replacement, no confirmation dialog is shown. The times are
            // captured first so the log shows the values from before the replacement.
            var elapsedTime = WetModelMillingMachine.CoolantElapsedTime;
            var lifeTime = WetModelMillingMachine.CoolantLifeTime;

            if (!((WetModelRemoteController)_millingMachine.RemoteController).BeginCoolantReplacement())
            {
                return;
            }

            // Blocks in the derived class's wait until the tank replacement ends.
            MaintenanceResult mr = WaitForCoolantReplacement();

            _millingMachine.OutputMaintenanceLog(MaintenanceId.COOLANT_REPLACEMENT, mr,
                ((int)mr).ToString(),
                elapsedTime.ToString(),
                lifeTime.ToString());

            // クーラント交換に失敗した場合チェックシート記録時のレポートには反映しない
            if (mr == MaintenanceResult.SUCCESS)
            {
                // Only a SUCCESS result stamps the last coolant maintenance date, in UTC. The
                // null-conditional skips the stamp when there is no IoT client, and the returned
                // task is not awaited.
                var now = DateTime.UtcNow;
                _millingMachine.IotDeviceClient?.SetLastCoolantMaintenanceDateAsync(now);
            }
        }

        protected abstract MaintenanceResult WaitForCoolantReplacement();

        /// <summary>
        /// コレットメンテナンスコマンド
        /// </summary>
        public ViewModelCommand ColletMaintenanceCommand
        {
            get
            {
                if (_colletMaintenanceCommand == null)
                {
                    _colletMaintenanceCommand =
                        new ViewModelCommand(
                                ColletMaintenance,
                                () => { return CanBeginMaintenance; });
                }
                return _colletMaintenanceCommand;
            }
        }

        private void ColletMaintenance()
        {
            string msg = StringTable.Get ("MaintenanceTable",
                "Maintenance_ConfirmCollet");
            string title = StringTable.Get ("MaintenanceTable",
                "Maintenance_ColletTitle") + " - " + _millingMachine.PrinterName;

            var result = ShowMessageUtility.ShowWarningMessage(
                Application.Current.MainWindow,
                title, string.Empty, string.Empty, msg, MessageBoxButton.OKCancel) ;
            // Here the executing flag is set only after OK. The filter, tank and run-in commands
            // set their flags before their confirmation dialogs.
            if (result == MessageBoxResult.OK)
            {
                IsExecutingColletMaintenance = true;
                ColletMaintenanceCore();
                IsExecutingColletMaintenance = false;
            }
        }

        private void ColletMaintenanceCore()
        {
            // One title is built here and reused for every dialog of the collet sequence.
            string title = StringTable.Get("MaintenanceTable", "Maintenance_ColletTitle") + " - " + _millingMachine.PrinterName;

            // If the sequence cannot start, a generic unknown-sequence warning names the operation
            // and returns. No result polling happens, and LastColletMaintenanceFlowNormal is left
            // unchanged.
            if (!((WetModelRemoteController)_millingMachine.RemoteController).BeginColletMaintenance())
            {
                string str = String.Format(StringTable.Get("MainTable", "Main_SequenceUnknown"), StringTable.Get("MainTable", "Main_Seq_Operation"));
                ShowMessageUtility.ShowWarningMessage(
                    Application.Current.MainWindow,
                    title, string.Empty, string.Empty, str);
                return;
            }

            // isFlowNormal stays false unless the coolant flow check window reports OK. waitedStep
            // keeps the step seen on the previous pass, so NOT_EXECUTING before the start can be
            // told apart from NOT_EXECUTING after a cancel or error.
            bool isFlowNormal = false;
            bool isWaitingResult = true;
            ColletMaintenanceStep waitedStep = ColletMaintenanceStep.NOT_EXECUTING;
            ColletMaintenanceStep step = ColletMaintenanceStep.NOT_EXECUTING;
            // Each pass reads the controller's current step and handles it, and most handlers then
            // block until the controller leaves that step. The loop ends when a step query fails,
            // at MAINTENANCE_END, when a prompt or advance fails, or when a wait returns false.
            // Typical trace: NOT_EXECUTING, waited until it moves; MOVING under a progress window;
            // the cover dialog; SCAN_COLLET_POS; and so on to MAINTENANCE_END.
            while (isWaitingResult)
            {
                waitedStep = step;

                // A failed query leaves the loop, but the final result polling below still runs.
                if (!((WetModelRemoteController)_millingMachine.RemoteController).GetColletMaintenanceStep(out step))
                {
                    break;
                }

                switch (step)
                {
                    case ColletMaintenanceStep.NOT_EXECUTING:
                        // Only when the previous pass also saw NOT_EXECUTING does the code wait
                        // for the sequence to start; otherwise the step fell back to NOT_EXECUTING
                        // and the loop stops.
                        if (waitedStep == ColletMaintenanceStep.NOT_EXECUTING)
                        {
                            // まだコレットメンテナンス手順が開始されていない場合
                            isWaitingResult = WaitColletMaintenanceProcessing(
                                step,
                                false);
                        }
                        else
                        {
                            // 中止指令発行後 もしくはエラー時
                            isWaitingResult = false;
                        }
                        break;
                    // Machine-driven steps (MOVING, SCAN_COLLET_POS, SELECT_DUMMY_PIN,
                    // PREPARE_COOLANT_VISUAL_TEST, POST_MOVING) wait under a progress window whose
                    // cancel asks the controller to cancel the sequence.
                    case ColletMaintenanceStep.MOVING:
                        isWaitingResult = WaitColletMaintenanceProcessing(
                            step,
                            true);
                        break;
                    case ColletMaintenanceStep.WAIT_FOR_COVER_OPEN:
                        // The cover dialog stays up through both WAIT_FOR_COVER_OPEN and
                        // WAIT_FOR_COVER_CLOSE and returns once the step is neither.
                        isWaitingResult = WaitColletMaintenanceCoverOpenCloseProcessing();
                        break;
                    case ColletMaintenanceStep.SCAN_COLLET_POS:
                        isWaitingResult = WaitColletMaintenanceProcessing(
                            step,
                            true);
                        break;
                    case ColletMaintenanceStep.REQUEST_RETIGHTENING:
                        // ダミーピン選択前の再締め付け
                        string str = StringTable.Get("MaintenanceTable", "Maintenance_WarningRetighteningCollet");
                        // The user sees the retightening warning first, then the controller is
                        // told to advance, and the code waits without a window until the step
                        // changes.
                        ShowMessageUtility.ShowWarningMessage(
                            Application.Current.MainWindow,
                            title, string.Empty, string.Empty, str);
                        if (((WetModelRemoteController)_millingMachine.RemoteController).AdvanceToRetighteningInColletMaintenance())
                        {
                            isWaitingResult = WaitColletMaintenanceProcessing(
                                step,
                                false);
                        }
                        else
                        {
                            isWaitingResult = false;
                        }
                        break;
                    case ColletMaintenanceStep.SELECT_DUMMY_PIN:
                        isWaitingResult = WaitColletMaintenanceProcessing(
                            step,
                            true);
                        break;
                    case ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST:
                        string startCheckMsg = StringTable.Get("MaintenanceTable",
                            "Maintenance_ConfirmStartCoolantFlowCheck");
                        // The user chooses whether to start the visual coolant test. OK advances
                        // the controller into the test; Cancel asks it to cancel the sequence.
                        // Either way the code then waits for the step to change so the next pass
                        // sees what followed.
                        var ResultCheckStart = ShowMessageUtility.ShowWarningMessage(
                            Application.Current.MainWindow,
                            title, string.Empty, string.Empty, startCheckMsg, MessageBoxButton.OKCancel) ;
                        if (ResultCheckStart == MessageBoxResult.OK)
                        {
                            if (((WetModelRemoteController)_millingMachine.RemoteController).AdvanceToCoolantVisualTestInColletMaintenance())
                            {
                                isWaitingResult = WaitColletMaintenanceProcessing(
                                    step,
                                    false);
                            }
                            else
                            {
                                isWaitingResult = false;
                            }
                        }
                        else
                        {
                            // WetModelMillingMachine.RemoteController is the same object as the
                            // cast _millingMachine.RemoteController used elsewhere; cancel is
                            // available without the wet-model cast.
                            if (WetModelMillingMachine.RemoteController.CancelCurrentSequence())
                            {
                                isWaitingResult = WaitColletMaintenanceProcessing(
                                    step,
                                    false);
                            }
                            else
                            {
                                isWaitingResult = false;
                            }
                        }
                        break;
                    case ColletMaintenanceStep.PREPARE_COOLANT_VISUAL_TEST:
                        isWaitingResult = WaitColletMaintenanceProcessing(
                            step,
                            true);
                        break;
                    case ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST:
                        // Reset before the window opens, so a window that does not report OK
                        // counts as abnormal flow.
                        isFlowNormal = false;
                        using (var coolantFlowCheckWindow = new VmCoolantFlowCheckWindow(_millingMachine))
                        {
                            coolantFlowCheckWindow.Title = title;
                            // The flow check window is opened through the Livet messenger with the
                            // key coolantFlowCheck. IsOK is read after it returns and is sent to
                            // the controller as the test result.
                            Messenger.Raise(new TransitionMessage(coolantFlowCheckWindow, "coolantFlowCheck"));
                            isFlowNormal = coolantFlowCheckWindow.IsOK;
                        }

                        if (((WetModelRemoteController)_millingMachine.RemoteController).ConfirmCoolantVisualTestInColletMaintenance(isFlowNormal))
                        {
                            isWaitingResult = WaitColletMaintenanceProcessing(
                                step,
                                false);
                        }
                        else
                        {
                            isWaitingResult = false;
                        }
                        break;
                    case ColletMaintenanceStep.POST_MOVING:
                        isWaitingResult = WaitColletMaintenanceProcessing(
                            step,
                            true);
                        break;
                    case ColletMaintenanceStep.MAINTENANCE_END:
                        // MAINTENANCE_END stops the loop without waiting; the final result is then
                        // fetched below.
                        isWaitingResult = false;
                        break;
                    // Any step without a case, including WAIT_FOR_COVER_CLOSE if it shows up here
                    // directly, leads to a cancel request. The code waits for the step to change
                    // only if the cancel is accepted, and the loop stops either way.
                    default:
                        if (WetModelMillingMachine.RemoteController.CancelCurrentSequence())
                        {
                            WaitColletMaintenanceProcessing(
                                step,
                                false);
                        }
                        isWaitingResult = false;
                        break;
                }
            }

            // Polls the final collet result every COMMUNICATION_INTERVAL_FOR_CONTROL_API ms while
            // it reads NOT_COMPLETED. A failed query breaks out with NOT_COMPLETED still set, and
            // that is reported as CANCELED.
            MaintenanceResult lastResult = MaintenanceResult.NOT_COMPLETED;
            while (lastResult == MaintenanceResult.NOT_COMPLETED)
            {
                if (!((WetModelRemoteController)_millingMachine.RemoteController).GetLastColletMaintenanceResult(out lastResult))
                {
                    break;
                }
                Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
            }
            if (lastResult == MaintenanceResult.NOT_COMPLETED)
            {
                lastResult = MaintenanceResult.CANCELED;
            }

            // A non-success result is shown through the result's own format string with the
            // operation name filled in. On success, a flow that was not confirmed normal gets a
            // separate check-item warning.
            if (lastResult != MaintenanceResult.SUCCESS)
            {
                string str = String.Format(
                    lastResult.MaintenanceResultFormat(),
                    StringTable.Get("MainTable", "Main_Seq_Operation"));
                ShowMessageUtility.ShowWarningMessage(
                    Application.Current.MainWindow,
                    title, string.Empty, string.Empty, str);
            }
            else
            {
                if (!isFlowNormal)
                {
                    string str = StringTable.Get("MaintenanceTable", "Maintenance_CheckItemForCoolantFlow");
                    ShowMessageUtility.ShowWarningMessage(
                        Application.Current.MainWindow,
                        title, string.Empty, string.Empty, str);
                }
            }

            (_millingMachine as WetModelMillingMachine).LastColletMaintenanceFlowNormal = 
                isFlowNormal;
        }

        /// <summary>
        /// Blocks until the controller leaves targetStep and returns true. It returns false if a
        /// step or result query fails, or if a final result other than NOT_COMPLETED appears while
        /// still on the step. Example: target MOVING; MOVING and NOT_COMPLETED means sleep and poll
        /// again; SCAN_COLLET_POS means true.
        /// </summary>
        private bool WaitColletMaintenanceProcessing(
            ColletMaintenanceStep targetStep, bool displayProgressWindow)
        {
            // The lambda captures waitResult, so its writes are visible to the return at the end
            // whether the action runs directly or under the progress window.
            bool waitResult = true;
            Action waitAction = () =>
            {
                ColletMaintenanceStep curStep = ColletMaintenanceStep.NOT_EXECUTING;
                MaintenanceResult lastResult = MaintenanceResult.NOT_COMPLETED;

                while (true)
                {
                    if (!((WetModelRemoteController)_millingMachine.RemoteController).GetColletMaintenanceStep(out curStep))
                    {
                        waitResult = false;
                        return;
                    }

                    if (!((WetModelRemoteController)_millingMachine.RemoteController).GetLastColletMaintenanceResult(out lastResult))
                    {
                        waitResult = false;
                        return;
                    }

                    // Leaving the step is checked before the result, so a step change that comes
                    // with a final result still returns true and the caller's loop handles the
                    // next step.
                    if (curStep != targetStep)
                    {
                        break;
                    }

                    if (lastResult != MaintenanceResult.NOT_COMPLETED)
                    {
                        waitResult = false;
                        return;
                    }

                    // Without a window each pass sleeps twice, about 1000 ms per poll. With the
                    // progress window it sleeps once, about 500 ms.
                    if (!displayProgressWindow)
                    {
                        Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                    }

                    Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                }

                return;
            };
            // Handed to the progress window together with the wait, so cancelling the dialog asks
            // the controller to cancel the current sequence. The wait then sees the step change or
            // a final result.
            Action cancelAction = () =>
            {
                WetModelMillingMachine.RemoteController.CancelCurrentSequence();
                return;
            };
            if (displayProgressWindow)
            {
                // The progress window is given the wait and cancel actions, a working label and
                // the collet title with the machine name, and is shown modally. waitResult is read
                // once the dialog returns.
                using (var vm = new VmProgressWindow(waitAction, cancelAction, StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))
                {
                    vm.Title = StringTable.Get("MaintenanceTable", "Maintenance_ColletTitle") + " - " + _millingMachine.PrinterName;
                    new ProgressWindow(vm).ShowDialog();
                }
            }
            else
            {
                // With no window the wait runs inline on the calling thread.
                waitAction();
            }
            return waitResult;
        }

        /// <summary>
        /// Like WaitColletMaintenanceProcessing, but the wait covers both cover-open and
        /// cover-close steps and polls once per interval. It always runs inside the dedicated
        /// collet maintenance dialog.
        /// </summary>
        private bool WaitColletMaintenanceCoverOpenCloseProcessing()
        {
            bool waitResult = true;
            Action waitAction = () =>
            {
                ColletMaintenanceStep curStep =
                    ColletMaintenanceStep.NOT_EXECUTING;
                MaintenanceResult lastResult =
                    MaintenanceResult.NOT_COMPLETED;

                while (true)
                {
                    if (!((WetModelRemoteController)_millingMachine.RemoteController).GetColletMaintenanceStep(out curStep))
                    {
                        waitResult = false;
                        return;
                    }

                    if (!((WetModelRemoteController)_millingMachine.RemoteController).GetLastColletMaintenanceResult(out lastResult))
                    {
                        waitResult = false;
                        return;
                    }

                    // The wait ends only when the step is neither of the two cover steps, so
                    // moving from open to close keeps the same dialog up.
                    if ((curStep != ColletMaintenanceStep.WAIT_FOR_COVER_OPEN) && (curStep != ColletMaintenanceStep.WAIT_FOR_COVER_CLOSE))
                    {
                        break;
                    }

                    if (lastResult != MaintenanceResult.NOT_COMPLETED)
                    {
                        waitResult = false;
                        return;
                    }

                    Thread.Sleep(COMMUNICATION_INTERVAL_FOR_CONTROL_API);
                }

                return;
            };
            Action cancelAction = () =>
            {
                WetModelMillingMachine.RemoteController.CancelCurrentSequence();
                return;
            };

            // 直接ダイアログを表示
            using (var maintenanceVm = new VmColletMaintenance42W(waitAction, cancelAction, _millingMachine))
            {
                // The dialog is modal; its view model gets the wait, the cancel and the machine,
                // and waitResult is final when ShowDialog returns.
                new ColletMaintenanceWindow42W(maintenanceVm).ShowDialog();
            }

            return waitResult;
        }

        protected WetModelMillingMachine WetModelMillingMachine
        {
            get
            {
                // A direct cast, so it throws InvalidCastException if the shown machine is not a
                // WetModelMillingMachine. Many getters in this file depend on it.
                return (WetModelMillingMachine)_millingMachine;
            }
        }

        /// <summary>
        /// コレットメンテナンス実行中のフラグ
        /// </summary>
        public bool IsExecutingColletMaintenance
        {
            get
            {
                return _colletMaintenanceExecuting;
            }

            set
            {
                _colletMaintenanceExecuting = value;
                RaisePropertyChanged("IsExecutingColletMaintenance");
            }
        }

        public bool IsExecutingCleaningSupport
        {
            get
            {
                return _isExecutingCleaningSupport;
            }

            set
            {
                // Unlike the other executing flags, this setter skips the notification when the
                // value does not change.
                if (_isExecutingCleaningSupport == value)
                {
                    return;
                }

                _isExecutingCleaningSupport = value;
                RaisePropertyChanged("IsExecutingCleaningSupport");
            }
        }

        protected override void CleaningSupport()
        {
            // Brackets the base class's cleaning support with the executing flag, so the view can
            // reflect it while the base method runs.
            IsExecutingCleaningSupport = true;

            base.CleaningSupport();

            IsExecutingCleaningSupport = false;
        }

        /// <summary>
        /// スピンドルなじませコマンド
        /// </summary>
        public ViewModelCommand SpindleRunInCommand
        {
            get
            {
                if (_spindleRunInCommand == null)
                {
                    _spindleRunInCommand =
                        new ViewModelCommand(
                                SpindleRunIn,
                                () => { return CanBeginMaintenance; });
                }
                return _spindleRunInCommand;
            }
        }

        private void SpindleRunIn()
        {
            IsExecutingSpindleRunIn = true;
            SpindleRunInCore();
            IsExecutingSpindleRunIn = false;
        }

        private void SpindleRunInCore()
        {
            // The long requirement selects the long run-in. Otherwise the short run-in runs,
            // whether or not it is flagged as required.
            if (IsSpindleRunInLongRequirement)
            {
                SpindleRunInLong();
            }
            else
            {
                SpindleRunInShort();
            }
        }

        /// <summary>
        /// スピンドルなじませ実行中のフラグ
        /// </summary>
        public bool IsExecutingSpindleRunIn
        {
            get
            {
                return _SpindleRunInExecuting;
            }

            set
            {
                _SpindleRunInExecuting = value;
                RaisePropertyChanged("IsExecutingSpindleRunIn");
            }
        }

        public override int DisplayMillingburStockerSize
        {
            get
            {
                // The stocker count is fixed by MillingBurStockerSize, 6 rooms.
                return MillingBurStockerSize;
            }
        }

        private void SpindleRunInShort()
        {
            uint estimatedTime;
            // A failed query of the required time returns before any dialog is shown.
            if (!_millingMachine.RemoteController.GetSpindleRunInRequireTime(SpindleRunInType.SHORT, out estimatedTime))
            {
                return;
            }
            // The controller's seconds are turned into whole minutes, rounding halves away from
            // zero: 150 s gives 2.5, shown as 3 minutes; 89 s gives 1.48, shown as 1 minute.
            int minutes = (int)Math.Round(Math.Round((double)estimatedTime / 60.0, MidpointRounding.AwayFromZero));
            string msg = String.Format(
                    StringTable.Get("MaintenanceTable",
                        "Maintenance_ConfirmSpindleRunInAbout"),
                        minutes);
            string title = StringTable.Get("MaintenanceTable",
                        "Maintenance_SpindleRunInShortTitle") + " - " + _millingMachine.PrinterName;
            var result = ShowMessageUtility.ShowWarningMessage(
                Application.Current.MainWindow,
                title, string.Empty, string.Empty, msg, MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK)
            {
                return;
            }

            // Readiness is checked again after the dialog because the machine may have changed
            // state while the user was deciding. If it is not ready, a can't-continue warning is
            // shown instead of starting.
            if (!CanBeginMaintenance)
            {
                MaintenanceCommands.ShowUnableToContinueMaintenanceWarning(
                    _millingMachine, title);
                return;
            }

            // LastSpindleRunInType is recorded as SHORT right after the begin call.
            _millingMachine.RemoteController.BeginSpindleRunIn(SpindleRunInType.SHORT);
            (_millingMachine as WetModelMillingMachine).LastSpindleRunInType =
                SpindleRunInType.SHORT;
        }

        private void SpindleRunInLong()
        {
            // The long run-in, including any dialogs, is handled entirely by MaintenanceCommands;
            // the two null arguments are passed as they stand.
            MaintenanceCommands.SpindleRunInLong(_millingMachine, null, null);
        }

        /// <summary>
        /// メンテナンス可否
        /// </summary>
        public bool CanBeginMaintenance
        {
            get
            {
                if (JalreTra.Utilities.Utility.IsInDesignMode)
                {
                    return true;
                }
                // Outside design mode, readiness comes from the machine, and every maintenance
                // command's can-execute test reads it here.
                return _millingMachine.IsReadyForMaintenance;
            }
        }

        /// <summary>
        /// アプリケーションを最前面に表示させるとき
        /// </summary>
        public override void ShowOnApplicationActiveFront()
        {
            ShowMessageUtility.ShowMaintenanceResult(_millingMachine);
        }

        public string CoolantFilterWorkTimeStringHour
        {
            get
            {
                // SecondsToTotalHours turns the filter work time into hours. The unit word is hour
                // for 0 and 1 and hours from 2 upward, on a second line, so 1 gives 1, newline,
                // hour.
                UInt32 hour =
                    (WetModelMillingMachine.CoolantFilterWorkTime).
                    SecondsToTotalHours();
                string str = "";
                if (hour < 2)
                {
                    str = "hour";
                }
                else
                {
                    str = "hours";
                }
                return hour.ToString()+"\n"+str;
            }
        }

        public string CoolantElapsedTimeStringDay
        {
            get
            {
                // While the coolant elapsed time is at its default, a dash is shown instead of a
                // day count.
                if (WetModelMillingMachine.IsCoolantElapsedDefault())
                {
                    return "-";
                }
                UInt32 day =
                    (WetModelMillingMachine.CoolantElapsedTime).
                    SecondsToTotalDays();
                string str = "";
                // Same singular and plural rule as the hour string: 0 and 1 day, 2 or more days.
                if (day < 2)
                {
                    str = "day";
                }
                else
                {
                    str = "days";
                }
                return day.ToString() + "\n" + str;
            }
        }

        public bool IsBodyMaintenanceRequirement
        {
            get
            {
                // The requirement getters below pass machine flags through;
                // UpdateMaintenanceUIPanel re-raises all four.
                return WetModelMillingMachine.IsRequirementBodyMaintenance;
            }
        }

        public bool IsColletMaintenanceRequirement
        {
            get
            {
                return WetModelMillingMachine.IsRequirementColletMaintenance;
            }
        }

        public bool IsSpindleRunInLongRequirement
        {
            get
            {
                return WetModelMillingMachine.IsRequirementSpindleRunInLong;
            }
        }

        public bool IsSpindleRunInShortRequirement
        {
            get
            {
                return WetModelMillingMachine.IsRequirementSpindleRunInShort;
            }
        }

        public string CoolantFilterButtonInfo
        {
            get
            {
                // The button caption getters return fixed table titles, except
                // SpindleRunInButtonInfo, which follows the long requirement.
                return StringTable.Get("MaintenanceTable",
                            "Maintenance_CoolantFilterTitle");
            }
        }

        public string CoolantTankButtonInfo
        {
            get
            {
                return StringTable.Get("MaintenanceTable",
                            "Maintenance_CoolantTankTitle");
            }
        }

        public string BodyMaintenanceButtonInfo
        {
            get
            {
                return StringTable.Get("MaintenanceTable",
                            "Maintenance_BodyTitle");
            }
        }

        public string ColletMaintenanceButtonInfo
        {
            get
            {
                return StringTable.Get("MaintenanceTable",
                            "Maintenance_ColletTitle");
            }
        }

        public string SpindleRunInButtonInfo
        {
            get
            {
                string str;
                // The title follows the same long-or-short choice that SpindleRunInCore uses to
                // pick the run-in.
                if (WetModelMillingMachine.IsRequirementSpindleRunInLong)
                {
                    str = StringTable.Get("MaintenanceTable",
                            "Maintenance_SpindleRunInLongTitle");
                }
                else
                {
                    str = StringTable.Get("MaintenanceTable",
                            "Maintenance_SpindleRunInShortTitle");
                }
                return str;
            }
        }

        public string CoolantFilterInfo
        {
            get
            {
                // Builds the title, a line break, then current/life as text. Both are given to
                // ToStringSecToHourMinute with the format strings D3 and D2 and the unit labels h
                // and m.
                UInt32 currentTimeSec =
                    WetModelMillingMachine.CoolantFilterWorkTime;
                UInt32 lifeTimeSec =
                    WetModelMillingMachine.CoolantFilterLifeTime;
                string str = "";
                str += StringTable.Get("MaintenanceTable",
                            "Maintenance_CoolantFilterTitle");
                str += "\n";
                str += currentTimeSec.ToStringSecToHourMinute(
                    "D3", "D2", "h","m");
                str += "/";
                str += lifeTimeSec.ToStringSecToHourMinute(
                    "D3", "D2", "h", "m");
                return str;
            }
        }

        public string CoolantTankInfo
        {
            get
            {
                UInt32 currentTimeSec =
                    WetModelMillingMachine.CoolantElapsedTime;
                UInt32 lifeTimeSec =
                    WetModelMillingMachine.CoolantLifeTime;
                string str = "";
                str += StringTable.Get("MaintenanceTable",
                            "Maintenance_CoolantTankTitle");
                str += "\n";
                // The current tank time becomes a dash while it is at its default. The life time
                // after the slash is always shown, in the day-hour form.
                if (WetModelMillingMachine.IsCoolantElapsedDefault())
                {
                    str += "-";
                }
                else
                {
                    str += currentTimeSec.ToStringSecToDayHour(
                        "D3", "D2", "d", "h");
                }
                str += "/";
                str += lifeTimeSec.ToStringSecToDayHour(
                        "D3", "D2", "d", "h");
                return str;
            }
        }

        public string BodyMaintenanceInfo
        {
            get
            {
                return StringTable.Get("MaintenanceTable",
                            "Maintenance_BodyTitle");
            }
        }

        public string ColletMaintenanceInfo
        {
            get
            {
                 // Collet text uses the hour-minute form for both elapsed time and life time, like
                 // the filter.
                 string str = "";
                 str += StringTable.Get("MaintenanceTable",
                            "Maintenance_ColletTitle");
                 str += "\n";
                 UInt32 currentTimeSec =
                    WetModelMillingMachine.ColletMaintenanceElapsedTime;
                UInt32 lifeTimeSec =
                    WetModelMillingMachine.ColletMaintenanceLifeTime;
                 str += currentTimeSec.ToStringSecToHourMinute(
                    "D3", "D2", "h", "m");
                 str += "/";
                 str += lifeTimeSec.ToStringSecToHourMinute(
                    "D3", "D2", "h", "m");
                 return str;
            }
        }

        public string SpindleRunInInfo
        {
            get
            {
                string str = "";
                // The long run-in shows its times in the day-hour form; the short run-in below
                // uses the hour-minute form. The displayed pair switches with the long
                // requirement.
                if (WetModelMillingMachine.IsRequirementSpindleRunInLong)
                {
                    UInt32 currentTimeSec =
                        WetModelMillingMachine.SpindleRunInLongElapsedTime;
                    UInt32 lifeTimeSec =
                        WetModelMillingMachine.SpindleRunInLongLifeTime;
                    str += StringTable.Get("MaintenanceTable",
                                "Maintenance_SpindleRunInLongTitle");
                    str += "\n";
                    str += currentTimeSec.ToStringSecToDayHour(
                        "D3", "D2", "d", "h");
                    str += "/";
                    str += lifeTimeSec.ToStringSecToDayHour(
                            "D3", "D2", "d", "h");
                }
                else
                {
                    UInt32 currentTimeSec =
                        WetModelMillingMachine.SpindleRunInShortElapsedTime;
                    UInt32 lifeTimeSec =
                        WetModelMillingMachine.SpindleRunInShortLifeTime;
                    str += StringTable.Get("MaintenanceTable",
                                "Maintenance_SpindleRunInShortTitle");
                    str += "\n";
                    str += currentTimeSec.ToStringSecToHourMinute(
                        "D3", "D2", "h", "m");
                    str += "/";
                    str += lifeTimeSec.ToStringSecToHourMinute(
                        "D3", "D2", "h", "m");
                }
                return str;
            }
        }

        /// <summary>
        /// Maps a use rate to an arc value and colour. At 1.0 or more the arc is 0 with the no-life
        /// colour, so a used-up item shows an empty arc. Above 0.9 it is very-short; above 0.75 it
        /// is short; 0 to 0.75 is long. Negative or NaN rates fall through to the unset colour.
        /// Example: 0.8 gives value 0.8, short colour.
        /// </summary>
        private void GetRateToMaintenanceCircleUIInfo(
            double useRate, out double valueCircle, out Color colorCircle)
        {
            if (useRate >= 1.0)
            {
                valueCircle = 0.0;
                colorCircle =
                    ColorDefinitions.ArcProgressColors.NoLifeTimeColorBrush;
                return;
            }
            else if (useRate > 0.9)
            {
                valueCircle = useRate;
                colorCircle =
                    ColorDefinitions.ArcProgressColors.
                        VeryShortLifeTimeColorBrush;
                return;
            }
            else if (useRate > 0.75)
            {
                valueCircle = useRate;
                colorCircle =
                    ColorDefinitions.ArcProgressColors.ShortLifeTimeColorBrush;
                return;
            }
            else if (useRate >= 0.0)
            {
                valueCircle = useRate;
                colorCircle =
                    ColorDefinitions.ArcProgressColors.LongLifeTimeColorBrush;
                return;
            }

            valueCircle = 0.0;
            colorCircle =
                ColorDefinitions.ArcProgressColors.UnsetColorBrush;
            return;
        }

        /// <summary>
        /// The body has no use rate: the arc value is 0 either way, and only the colour says
        /// required (no-life) or not (long-life).
        /// </summary>
        private void RequirementToMaintenanceCircleUIInfo(
            bool requiremment, out double valueCircle, out Color colorCircle)
        {
            if (requiremment)
            {
                valueCircle = 0.0;
                colorCircle =
                    ColorDefinitions.ArcProgressColors.NoLifeTimeColorBrush;
                return;
            }
            valueCircle = 0.0;
            colorCircle =
                ColorDefinitions.ArcProgressColors.LongLifeTimeColorBrush;
            return;
        }

        private bool IsEnableCoolantFilterMaintenance(
            MillingMachine millingMachine)
        {
            // The filter arc is unavailable when the machine is offline or reports a life time of
            // 0.
            if (! IsEnableMaintenanceStatus)
            {
                return false;
            }
            if (((WetModelMillingMachine)millingMachine).CoolantFilterLifeTime == 0)
            {
                return false;
            }
            return true;
        }

        public void GetCoolantFilterCircleUIInfo(MillingMachine millingMachine,
            out double valueCircle, out Color colorCircle)
        {
            if (! IsEnableCoolantFilterMaintenance(millingMachine))
            {
                valueCircle = 0.0;
                colorCircle =
                    ColorDefinitions.ArcProgressColors.UnsetColorBrush;
                return;
            }
            double currentTimeSec =
                ((WetModelMillingMachine)millingMachine).CoolantFilterWorkTime;
            double lifeTimeSec =
                ((WetModelMillingMachine)millingMachine).CoolantFilterLifeTime;
            double useRate = 0.0;
            if (0.0 != lifeTimeSec)
            {
                // Example: work 45000 s over life 50000 s gives 0.9, which is not above 0.9, so
                // the colour is short, not very-short.
                useRate = currentTimeSec / lifeTimeSec;
            }

            GetRateToMaintenanceCircleUIInfo(useRate,
                out valueCircle, out colorCircle);
        }

        private bool IsEnableCoolantTankMaintenance(
            MillingMachine millingMachine)
        {
            if (!IsEnableMaintenanceStatus)
            {
                return false;
            }
            // The tank arc is likewise unavailable for an offline machine or a zero coolant life
            // time.
            if (((WetModelMillingMachine)millingMachine).CoolantLifeTime == 0)
            {
                return false;
            }
            return true;
        }

        public void GetCoolantTankCircleUIInfo(MillingMachine millingMachine,
            out double valueCircle, out Color colorCircle)
        {
            if (!IsEnableCoolantTankMaintenance(millingMachine))
            {
                valueCircle = 0.0;
                colorCircle =
                    ColorDefinitions.ArcProgressColors.UnsetColorBrush;
                return;
            }
            double currentTimeSec =
                ((WetModelMillingMachine)millingMachine).CoolantElapsedTime;
            double lifeTimeSec =
                ((WetModelMillingMachine)millingMachine).CoolantLifeTime;
            double useRate = 0.0;
            if (0.0 != lifeTimeSec)
            {
                // Example: 20 days elapsed over a 20-day life gives 1.0, so the arc drops to 0
                // with the no-life colour.
                useRate = currentTimeSec / lifeTimeSec;
            }

            GetRateToMaintenanceCircleUIInfo(useRate,
                out valueCircle, out colorCircle);
        }

        private bool IsEnableBodyMaintenance()
        {
            // The body has only the offline check, with no life time, because its arc is
            // requirement-based.
            if (!IsEnableMaintenanceStatus)
            {
                return false;
            }
            return true;
        }

        public void GetBodyMaintenanceCircleUIInfo(MillingMachine millingMachine,
            out double valueCircle, out Color colorCircle)
        {
            if (!IsEnableBodyMaintenance())
            {
                valueCircle = 0.0;
                colorCircle =
                    ColorDefinitions.ArcProgressColors.UnsetColorBrush;
                return;
            }
            // The body's colour comes from its requirement flag alone.
            RequirementToMaintenanceCircleUIInfo(
                ((WetModelMillingMachine)millingMachine).
                    IsRequirementBodyMaintenance,
                out valueCircle, out colorCircle);
        }

        private bool IsEnableColletMaintenance(
            VPDWX.Models.MillingMachine millingMachine)
        {
            if (!IsEnableMaintenanceStatus)
            {
                return false;
            }
            // A zero collet life time marks the collet arc as unset instead of dividing by it.
            if (((WetModelMillingMachine)millingMachine).
                    ColletMaintenanceLifeTime == 0)
            {
                return false;
            }
            return true;
        }

        public void GetColletMaintenanceCircleUIInfo(VPDWX.Models.MillingMachine millingMachine,
            out double valueCircle, out Color colorCircle)
        {
            if (!IsEnableColletMaintenance(millingMachine))
            {
                valueCircle = 0.0;
                colorCircle =
                    ColorDefinitions.ArcProgressColors.UnsetColorBrush;
                return;
            }
            double currentTimeSec =
                ((WetModelMillingMachine)millingMachine).
                    ColletMaintenanceElapsedTime;
            double lifeTimeSec =
                ((WetModelMillingMachine)millingMachine).
                    ColletMaintenanceLifeTime;
            double useRate = 0.0;
            if (0.0 != lifeTimeSec)
            {
                // Example: 300 h used of a 400 h life gives 0.75, which is not above 0.75, so the
                // colour stays long.
                useRate = currentTimeSec / lifeTimeSec;
            }

            GetRateToMaintenanceCircleUIInfo(useRate,
                out valueCircle, out colorCircle);
        }

        private bool IsEnableSpindleRunInMaintenance(
            MillingMachine millingMachine)
        {
            if (!IsEnableMaintenanceStatus)
            {
                return false;
            }
            // The run-in arc also needs the controller to support the SHORT run-in type and a
            // non-zero short life time. The long run-in times never feed this arc.
            if (! millingMachine.RemoteController.IsEnableSpindleRunInType(
                    SpindleRunInType.SHORT))
            {
                return false;
            }

            if (((WetModelMillingMachine)millingMachine).
                    SpindleRunInShortLifeTime == 0)
            {
                return false;
            }

            return true;
        }

        public void GetSpindleRunInCircleUIInfo(MillingMachine millingMachine,
            out double valueCircle, out Color colorCircle)
        {
            if (!IsEnableSpindleRunInMaintenance(millingMachine))
            {
                valueCircle = 0.0;
                colorCircle =
                    ColorDefinitions.ArcProgressColors.UnsetColorBrush;
                return;
            }
            double currentTimeSec =
                ((WetModelMillingMachine)millingMachine).
                    SpindleRunInShortElapsedTime;
            double lifeTimeSec =
                ((WetModelMillingMachine)millingMachine).
                    SpindleRunInShortLifeTime;
            double useRate = 0.0;
            if (0.0 != lifeTimeSec)
            {
                useRate = currentTimeSec / lifeTimeSec;
            }
            // Longのときは100%固定で自動開始
            if (IsSpindleRunInLongRequirement)
            {
                // When the long run-in is required, the rate is forced to 1.0 whatever the short
                // times say, giving value 0 with the no-life colour.
                useRate = 1.0;
            }

            GetRateToMaintenanceCircleUIInfo(useRate,
                out valueCircle, out colorCircle);
        }
    }
}
