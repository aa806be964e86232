/*
 * Abstract view model base for disc changer dry model machines. It shows the main clamp adapter's
 * ID and name, exposes a subclass-supplied adapter stocker view model and a check-adapter command,
 * and opens the emergency adapter release window. InitializeEventListener listens to the machine,
 * its AdapterInfo, and the AdapterIds and JobStatus collections. Handlers check the sender against
 * the current instances and then refresh status, text, commands or the stocker.
 * InitializeSelectedMachine refreshes all of these in a fixed order, optionally starts the beacon,
 * and then shows any pending release window and maintenance result. The selected machine is cast
 * to DiscChangerDryModelMillingMachine throughout.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading.Tasks;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.Views;
using VPDWX.ViewModels.EmergencyAdapterRelease;
using VPDWX.ViewModels.ForceAdapterRelease;

namespace VPDWX.ViewModels
{
    public abstract class DiscChangerDryModelViewModel : MillingMachineViewModel
    {
        private string _discAdapterName = string.Empty;
        public string DiscAdapterName
        {
            get { return _discAdapterName; }
            set
            {
                if (_discAdapterName == value)
                {
                    return;
                }
                _discAdapterName = value;
                RaisePropertyChanged();
            }
        }

        private string _discAdapterId = string.Empty;
        public string DiscAdapterId
        {
            get { return _discAdapterId; }
            set
            {
                if (_discAdapterId == value)
                {
                    return;
                }
                _discAdapterId = value;
                RaisePropertyChanged();
            }
        }

	    /// <summary>
	    /// Subclasses may override this. The 53DC version refreshes only the ID.
	    /// </summary>
	    protected virtual void UpdateDisplayDiscAdapterText()
        {
            UpdateDiscAdapterId();
            UpdateDiscAdapterName();
        }

        /// <summary>
        /// 現在チャック使用中の加工ジグ（または固定用ジグ）のＩＤを更新する。
        /// </summary>
        protected virtual void UpdateDiscAdapterId()
        {
            // Shows the raw main clamp ID with no mapping.
            DiscAdapterId = DiscChangerModelMillingMachine.AdapterInfo.MainClampId;
        }

        /// <summary>
        /// 現在チャック使用中の加工ジグ（または固定用ジグ）の名称を更新する。
        /// </summary>
        protected void UpdateDiscAdapterName()
        {
            string mainClampId = DiscChangerModelMillingMachine.AdapterInfo.MainClampId;

            // Ordinal bounds keep any text from "A" to "Z" inclusive. For example "B" and "AB"
            // pass, while "ZA", "12" and null (ordered before any string) do not, and clear the
            // name.
            if (0 <= string.CompareOrdinal(mainClampId, "A") && 0 <= string.CompareOrdinal("Z", mainClampId))
            {
                string adapterName = string.Empty;
                // If the lookup fails, DiscAdapterName is left unchanged rather than cleared.
                if (DiscChangerModelMillingMachine.GetDiscAdapterName(mainClampId, ref adapterName))
                {
                    DiscAdapterName = adapterName;
                }
            }
            else
            {
                DiscAdapterName = string.Empty;
            }
        }

        public abstract DiscAdapterStockerViewModel DiscAdapterStockerViewModel { get; set; }

        public DiscChangerDryModelViewModel(MillingMachine millingMachine) : base(millingMachine)
        {
        }

        /// <summary>
        /// The listeners bind to the AdapterInfo and collection instances present now. The
        /// handlers' sender checks against the current instances make sure events only act on the
        /// selected machine's data.
        /// </summary>
        public override void InitializeEventListener(MillingMachine millingMachine)
        {
            base.InitializeEventListener(millingMachine);

            var machine = (DiscChangerDryModelMillingMachine)millingMachine;
            CompositeDisposable.Add(new PropertyChangedEventListener(machine)
            {
                { () => machine.EmergencyAdapterReleaseState, OnEmergencyAdapterReleaseStateChanged },
                { () => machine.IsEnableDiscChanger, OnIsEnableDiscChangerChanged },
            });
            CompositeDisposable.Add(new PropertyChangedEventListener(machine.AdapterInfo)
            {
                { () => machine.AdapterInfo.MainClampId, OnMainClampAdapterIdChanged },
                { () => machine.AdapterInfo.NumberOfAdaptersMoreThanPermitted, OnNumberOfAdaptersMoreThanPermittedChanged },
            });
            CompositeDisposable.Add(new CollectionChangedEventListener(machine.AdapterInfo.AdapterIds) { OnDiscAdapterIdsCollectionChanged });
            CompositeDisposable.Add(new CollectionChangedEventListener(machine.AdapterInfo.JobStatus) { OnDiscAdapterJobStatusCollectionChanged });
        }

        /// <summary>
        /// Sets up every display element for a newly selected machine. Phase and text refreshes
        /// come first, then the command state and the bur panel, then the stocker and job status.
        /// </summary>
        public override void InitializeSelectedMachine(bool needBeacon = true)
        {
            UpdateCurrentPhaseStatus();

            RaisePropertyChanged("StatusMaintenanceVisibility");
            
            UpdateMaintenanceString();

            UpdateSpindleSpeed();

            UpdateMillingburText();

            UpdateDisplayDiscAdapterText();

            CheckDiscAdapterCommand.RaiseCanExecuteChanged();

            _millingBurPanelViewModel.ATCMagazineInfoManager = _millingMachine.ATCMagazineInfoManager;

            _millingBurPanelViewModel.Update();

            //DiscAdapterStockerViewModel の MillingMachine を更新
            DiscAdapterStockerViewModel.MillingMachine = _millingMachine;
            // The machine is assigned just before the refresh because UpdateDiscAdapterStockerInfo
            // reads the stocker's MillingMachine.
            DiscAdapterStockerViewModel.UpdateDiscAdapterStockerInfo();

            UpdateJobStatus();

            JobSkipCommand.RaiseCanExecuteChanged();
            CleaningSupportCommand.RaiseCanExecuteChanged();

            if (needBeacon)
            {
                _millingMachine.RemoteController.StartBeacon();
            }

            // Pending dialogs are shown last, after the display reflects the new machine.
            ShowEmergencyAdapterReleaseWindow();
            ShowMessageUtility.ShowMaintenanceResult(_millingMachine);
        }

        /// <summary>
        /// Only the commands whose can-execute depends on the simple status are re-evaluated.
        /// </summary>
        protected override void OnSimpleStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if ((MillingMachine)sender != _millingMachine)
            {
                return;
            }

            CheckDiscAdapterCommand.RaiseCanExecuteChanged();
            CleaningSupportCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The camera update is awaited first. The error state and the READY/FINISH updates apply
        /// to whichever machine raised the event, even one that is not selected. FINISH also
        /// updates the total work time and the machine info upload, and both READY and FINISH
        /// refresh the device twin.
        /// </summary>
        protected override async void OnOperationStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var senderMachine = (MillingMachine)sender;

            await ChangeStatusForCamera(senderMachine);

            OperationStatus operationStatus = senderMachine.OperationStatus;

            //エラー状態の変更
            if (OperationStatus.ERROR == operationStatus)
            {
                senderMachine.SetErrorOccurrenceState(true);
            }
            else
            {
                senderMachine.SetErrorOccurrenceState(false);
            }

            if ((OperationStatus.READY == operationStatus) || (OperationStatus.FINISH == operationStatus))
            {
                if (OperationStatus.FINISH == operationStatus)
                {
                    //合計電源ON時間情報を更新
                    senderMachine.UpdateTotalWorkTime();
                    //Azure StorageのMachineInfoファイル更新
                    senderMachine.UploadMachineInfoFileAsync();
                }
                //DeviceTwin最新化
                senderMachine.UpdateDeviceTwinReportedProperties();
            }

            // From here on only the selected machine's display is refreshed.
            if (senderMachine != _millingMachine)
            {
                return;
            }

            //状態の更新
            UpdateCurrentPhaseStatus();

            //現在のミリングバー一覧の表示の更新
            _millingBurPanelViewModel.UpdateMillingBursToolTip();

            #region 量産系装置で追加
            _millingBurPanelViewModel.UpdateStockerToolNumberColors();
            _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfos();
            #endregion

            //加工スキップ可能かどうかの状態の更新
            JobSkipCommand.RaiseCanExecuteChanged();

            //adapterストッカー情報更新
            DiscAdapterStockerViewModel.UpdateDiscAdapterStockerInfo();

            RaisePropertyChanged("StatusMaintenanceVisibility");
        }

        protected virtual void OnEmergencyAdapterReleaseStateChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if ((MillingMachine)sender != _millingMachine)
            {
                return;
            }
            //ロック中にアダプタリリース画面を表示する
            ShowEmergencyAdapterReleaseWindow();
        }

        protected virtual void OnMainClampAdapterIdChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Events from an AdapterInfo that is no longer the selected machine's are ignored.
            if ((AdapterInfo)sender != DiscChangerModelMillingMachine.AdapterInfo)
            {
                return;
            }
            UpdateDisplayDiscAdapterText();
        }

        protected virtual void OnNumberOfAdaptersMoreThanPermittedChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if ((AdapterInfo)sender != DiscChangerModelMillingMachine.AdapterInfo)
            {
                return;
            }
            UpdateCurrentPhaseStatus();
        }

        protected virtual void OnIsEnableDiscChangerChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if ((MillingMachine)sender != _millingMachine)
            {
                return;
            }
            CheckDiscAdapterCommand.RaiseCanExecuteChanged();
        }

        #region DiscAdapter系
        /// <summary>
        /// Any change to the ID list, such as an add, remove or replace, rebuilds all stocker
        /// slots.
        /// </summary>
        protected virtual void OnDiscAdapterIdsCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            if ((ObservableSynchronizedCollection<string>)sender != DiscChangerModelMillingMachine.AdapterInfo.AdapterIds)
            {
                return;
            }
            DiscAdapterStockerViewModel.UpdateDiscAdapterStockerInfo();
        }

        protected virtual void OnDiscAdapterJobStatusCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            if ((ObservableSynchronizedCollection<AdapterMagazineJobStatus>)sender != DiscChangerModelMillingMachine.AdapterInfo.JobStatus)
            {
                return;
            }
            DiscAdapterStockerViewModel.UpdateDiscAdapterStockerInfo();
        }
        #endregion

        /// <summary>
        /// アプリケーションの表示（働きかけ）
        /// </summary>
        public override void ShowOnApplicationActiveFront()
        {
            // アダプタ強制排出ウィンドウの表示が必要ならば表示する
            ShowEmergencyAdapterReleaseWindow();
            // DiscChanger関連ではメンテナンスウィンドウの表示要求は出てこないがとりあえず処理して良いかはずなので
            ShowMessageUtility.ShowMaintenanceResult(_millingMachine);
        }

        /// <summary>
        /// Set while a release window request is in progress so repeated calls do not open a second
        /// window. It is cleared by the background task.
        /// </summary>
        private bool _bShowdEmergencyAdapterReleaseWindow = false;

        /// <summary>
        /// アダプタ強制排出ウィンドウの表示要求があった際にアダプタ強制排出ウィンドウを表示する
        /// メインウィンドウが非表示の場合は表示しない
        /// </summary>
        public virtual void ShowEmergencyAdapterReleaseWindow()
        {
            // Returns without setting the flag, so a later call such as
            // ShowOnApplicationActiveFront can still show the window.
            if (!Application.Current.MainWindow.IsVisible)
            {
                return;
            }
            if ((DiscChangerModelMillingMachine.EmergencyAdapterReleaseState == EmergencyAdapterReleaseState.NONE) ||
                (DiscChangerModelMillingMachine.EmergencyAdapterReleaseState == EmergencyAdapterReleaseState.FINISHED))
            {
                return;
            }
            //ロック中にアダプタリリース画面を表示する
            if (_bShowdEmergencyAdapterReleaseWindow == true)
            {
                return;
            }

            // The flag is set before the task starts, so a call arriving before the window opens
            // is already blocked.
            _bShowdEmergencyAdapterReleaseWindow = true;
            Dispatcher dispatcher = System.Windows.Application.Current.MainWindow.Dispatcher;
            // The view model is created off the UI thread, and the transition is raised through
            // the captured dispatcher with Invoke, which waits for it.
            Task.Run(() =>
            {
                using (var vm = new EmergencyAdapterReleaseViewModel(_millingMachine))
                {
                    if (dispatcher.CheckAccess() == false)
                    {
                        dispatcher.Invoke(() =>
                        {
                            Messenger.Raise(new TransitionMessage(vm, "forceadapterrelease"));
                        });
                    }
                    else
                    {
                        Messenger.Raise(new TransitionMessage(vm, "forceadapterrelease"));
                    }
                }
                // Cleared only after the transition returns and the view model is disposed, so a
                // new request is accepted again only then.
                _bShowdEmergencyAdapterReleaseWindow = false;
            });
        }

        private ViewModelCommand _checkDiscAdapterCommand;

        public ViewModelCommand CheckDiscAdapterCommand
        {
            get
            {
                if (_checkDiscAdapterCommand == null)
                {
                    _checkDiscAdapterCommand = new ViewModelCommand(CheckDiscAdapter, CanCheckDiscAdapter);
                }
                return _checkDiscAdapterCommand;
            }
        }

        private void CheckDiscAdapter()
        {
            ((DiscChangerDryModelRemoteController)_millingMachine.RemoteController).BeginCheckDiscAdapter();
        }

        /// <summary>
        /// Design mode always enables the command. Otherwise the disc changer must be enabled and
        /// the machine ready, finished or paused. OnSimpleStatusChanged,
        /// OnIsEnableDiscChangerChanged and InitializeSelectedMachine re-evaluate this.
        /// </summary>
        private bool CanCheckDiscAdapter()
        {
            if (JalreTra.Utilities.Utility.IsInDesignMode == true)
            {
                return true;
            }

            if (DiscChangerModelMillingMachine.IsEnableDiscChanger == false)
            {
                return false;
            }

            return (_millingMachine.IsSimpleStatusReady || _millingMachine.IsSimpleStatusFinish || _millingMachine.IsOperationStatusPause);
        }

        /// <summary>
        /// The cast is done on each access and throws if the selected machine is not a
        /// DiscChangerDryModelMillingMachine.
        /// </summary>
        protected DiscChangerDryModelMillingMachine DiscChangerModelMillingMachine
        {
            get { return (DiscChangerDryModelMillingMachine)_millingMachine; }
        }
    }
}
