/*
 * A 53DC-specific machine view model built on the disc changer dry model view model. It fixes the
 * milling bur display at 15 slots, uses the six-slot 53DC adapter stocker layout, and turns the
 * main clamp ID into display text. It also keeps a correction status label.
 * InitializeEventListener adds five listeners on top of the base ones. Each handler drops events
 * that are not from the selected _millingMachine, then refreshes the phase status, the correction
 * label, or both, or opens the 53DC emergency adapter release dialog. InitializeSelectedMachine
 * sets the correction label before running the base refresh.
 */
using System.Threading.Tasks;
using System.ComponentModel;
using JalreTra.Utilities;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Microsoft.Win32;
using VPDWX.Utilities;
using VPDWX.ViewModels.EmergencyAdapterRelease;
using VPDWX.ViewModels.ForceAdapterRelease;
using VPDWX.Models;
using System.Windows.Threading;

namespace VPDWX.ViewModels
{
    public class DWX53DCMachineViewModel : DiscChangerDryModelViewModel
    {
        // ミリングバーの保持数(53DC は 15個)
        private const int MILLING_BUR_STOCKER_SIZE = 15;

        // アダプター１，２の補正値情報の表示
        private string _correctionStatus = "-";
        public string CorrectionStatus
        {
            get { return _correctionStatus; }
            set
            {
                if (_correctionStatus == value)
                {
                    return;
                }

                _correctionStatus = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Shows "-" whenever automatic correction is required, and this check wins over the manual
        /// flag. Otherwise it shows the manual or the automatic correction label from the
        /// SubStatusTable. The 'as' cast means this path expects the selected machine to be a
        /// DWX53DC.
        /// </summary>
        private void UpdateCorrectionStatus()
        {
            // 自動補正が必要な場合
            if (_millingMachine.IsAutomaticCorrectionRequired)
            {
                CorrectionStatus = @"-";

                return;
            }
            var machine = _millingMachine as DWX53DC;
            // 手動補正ありの場合
            if (machine.IsManualCorrectionApplied)
            {
                CorrectionStatus = StringTable.Get("SubStatusTable", "SubStatus_CorrectionStatusManualCorrection");
            }
            else
            {
                CorrectionStatus = StringTable.Get("SubStatusTable", "SubStatus_CorrectionStatusAutoCorrection");
            }
        }

        /*アダプタストッカー*/
        protected DiscAdapterStockerViewModel _discAdapterStockerViewModel = new DiscAdapter6StockerLayoutViewModel_53DC();

        public DWX53DCMachineViewModel(MillingMachine millingMachine) : base(millingMachine)
        {
        }

        /// <summary>
        /// Keeps the base subscriptions and adds five more on the 53DC machine. Adding the listener
        /// to CompositeDisposable removes it when this view model is disposed.
        /// </summary>
        public override void InitializeEventListener(MillingMachine millingMachine)
        {
            base.InitializeEventListener(millingMachine);

            CompositeDisposable.Add(new PropertyChangedEventListener(millingMachine)
            {
                {() => millingMachine.IsAutomaticCorrectionRequired, OnIsAutomaticCorrectionRequiredChanged},
                {() => (millingMachine as DWX53DC).NeedsTemperatureChangeCorrection, OnNeedsTemperatureChangeCorrectionChanged},
                {() => (millingMachine as DWX53DC).IsDiscChangerRunInRequired, OnIsDiscChangerRunInRequiredChanged},
                {() => (millingMachine as DWX53DC).NeedsEmergencyAdapterRelease, OnNeedsEmergencyAdapterReleaseChanged},
                {() => (millingMachine as DWX53DC).IsManualCorrectionApplied, OnIsManualCorrectionAppliedChanged},
            });
        }

        /// <summary>
        /// Correction status is set before the base runs, so it is current when the shared refresh
        /// and dialogs run. The base receives needBeacon, so the beacon starts only when requested.
        /// </summary>
        public override void InitializeSelectedMachine(bool needBeacon = true)
        {
            UpdateCorrectionStatus();

            base.InitializeSelectedMachine(needBeacon);
        }

        // ミリングバーの表示数（53DCは15個）
        public override int DisplayMillingburStockerSize
        {
            get
            {
                return MILLING_BUR_STOCKER_SIZE;
            }
        }

        // アダプターストッカービューモデル
        public override DiscAdapterStockerViewModel DiscAdapterStockerViewModel
        {
            // The field starts as the six-slot 53DC layout. PropertyChanged is raised only when a
            // different instance is assigned.
            get { return _discAdapterStockerViewModel; }
            set
            {
                if (_discAdapterStockerViewModel == value)
                {
                    return;
                }
                _discAdapterStockerViewModel = value;
                RaisePropertyChanged();
            }
        }

        // アダプターＩＤ更新
        protected override void UpdateDisplayDiscAdapterText()
        {
            // Replaces the base version, which also refreshes DiscAdapterName. Here only the ID is
            // recomputed, so the name keeps its last value.
            UpdateDiscAdapterId();
        }

        /// <summary>
        /// 現在チャック使用中の加工ジグ（または固定用ジグ）のＩＤを更新する。
        /// </summary>
        protected override void UpdateDiscAdapterId()
        {
            // The null-conditional access gives null when no disc changer machine is selected. The
            // raw text is what the default case shows.
            var mainClampId = DiscChangerModelMillingMachine?.AdapterInfo.MainClampId;
            int statusNum;

            // A failed parse (null, empty or non-numeric text) leaves statusNum at 0. There is no
            // early return, so the switch then takes case 0 and writes "-" again.
            if (!int.TryParse(DiscChangerModelMillingMachine?.AdapterInfo.MainClampId, out statusNum))
            {
                DiscAdapterId = @"-";
            }

            // Worked cases: "5" falls to default and shows "5"; "127" shows "#"; "0", "124", "125"
            // and "126" show "-"; "abc" parses to 0 and shows "-".
            switch (statusNum)
            {
                case 0:
                        DiscAdapterId = @"-";
                    break;
                case 124:
                    // 未登録
                        DiscAdapterId = @"-";
                    break;
                case 125:
                        DiscAdapterId = @"-";
                    break;
                case 126:
                        DiscAdapterId = @"-";
                    break;
                case 127:
                    // センシング冶具
                        DiscAdapterId = @"#";
                    break;
                default:
                        DiscAdapterId = mainClampId;
                    break;
            }
        }

        /// <summary>
        /// Only a DWX53DC sender that is the selected machine and whose flag is true opens the
        /// dialog.
        /// </summary>
        protected virtual void OnNeedsEmergencyAdapterReleaseChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            
            if (!(sender is DWX53DC senderMachine))
            {
                return;
            }

            if (senderMachine != _millingMachine)
            {
                return;
            }
            //ロック中にアダプタリリース画面を表示する
            if (senderMachine.NeedsEmergencyAdapterRelease == true)
            {
                // The main window's dispatcher is captured before the background task so the task
                // can marshal the transition to the UI thread. No guard flag is kept here, unlike
                // in ShowEmergencyAdapterReleaseWindow, so every notification that finds the flag
                // true starts another task.
                Dispatcher dispatcher = System.Windows.Application.Current.MainWindow.Dispatcher;

                Task.Run(() =>
                {
                    using (var vm = new EmergencyAdapterReleaseViewModel_53DC(senderMachine))
                    {
                        if (dispatcher.CheckAccess() == false)
                        {
                            // Invoke waits for Messenger.Raise to return, so the using block
                            // disposes the dialog view model only afterwards.
                            dispatcher.Invoke(() =>
                            {
                                Messenger.Raise(new TransitionMessage(vm, "emergencyAdapterRelease_53DC"));
                            });
                            return;
                        }
                        Messenger.Raise(new TransitionMessage(vm, "emergencyAdapterRelease_53DC"));
                    }
                });
            }
        }

        /// <summary>
        /// Automatic correction affects both the phase and the correction label, so both are
        /// refreshed. The handlers below each refresh only one of them.
        /// </summary>
        protected virtual void OnIsAutomaticCorrectionRequiredChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (!(sender is MillingMachine senderMachine))
            {
                return;
            }

            if (senderMachine != _millingMachine)
            {
                return;
            }

            UpdateCurrentPhaseStatus();
            UpdateCorrectionStatus();
        }

        protected virtual void OnNeedsTemperatureChangeCorrectionChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (!(sender is MillingMachine senderMachine))
            {
                return;
            }

            if (senderMachine != _millingMachine)
            {
                return;
            }

            UpdateCurrentPhaseStatus();
        }

        protected virtual void OnIsDiscChangerRunInRequiredChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (!(sender is MillingMachine senderMachine))
            {
                return;
            }

            if (senderMachine != _millingMachine)
            {
                return;
            }

            UpdateCurrentPhaseStatus();
        }

        protected virtual void OnIsManualCorrectionAppliedChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (!(sender is MillingMachine senderMachine))
            {
                return;
            }

            if (senderMachine != _millingMachine)
            {
                return;
            }

            UpdateCorrectionStatus();
        }
    }
}
