/*
 * Hosts the emergency adapter release flow for a milling machine and picks which step screen to
 * show from the machine's release state. Initialize subscribes to changes of that state and then
 * applies the current state once, so the window opens on the right screen even if no change
 * arrives. Each state maps to a child view model placed in CurrentScreenViewModel. NONE and
 * FINISHED instead ask the window to close, and FINISHED also writes a success maintenance log.
 * The subscription is added to CompositeDisposable and is released with it.
 */
using System.ComponentModel;
using System.Windows;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels.EmergencyAdapterRelease
{
    /// <summary>
    /// 緊急アダプタ解除：進捗画面ViewModel
    /// </summary>
    /// <seealso cref="VPDWX.Common.ViewModelBase" />
    public class EmergencyAdapterReleaseViewModel : ViewModelBase
    {
        /// <summary>
        /// ブロック加工機
        /// </summary>
        private readonly MillingMachine _millingMachine;

        /// <summary>
        /// 画面
        /// </summary>
        #region Title変更通知プロパティ

        private string _title = "";

        public string Title
        {
            get
            { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// 現在の画面ViewModel
        /// </summary>
        #region CurrentScreenViewModel変更通知プロパティ

        private ViewModel _currentScreenViewModel;

        public ViewModel CurrentScreenViewModel
        {
            get
            { return _currentScreenViewModel; }
            set
            {
                // Skips the notification only when the same instance is assigned again. Each state
                // change builds a new screen instance, so even a move between two states that
                // share a screen replaces it, and the new screen's flags are read afresh.
                if (_currentScreenViewModel == value)
                    return;
                _currentScreenViewModel = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="millingMachine">ブロック加工機</param>
        public EmergencyAdapterReleaseViewModel(MillingMachine millingMachine)
        {
            _millingMachine = millingMachine;

            // The title joins the localized release title and the machine's printer name with " -
            // " between them.
            Title = $"{StringTable.Get("MaintenanceTable", "Maintenance_EmergencyAdapterReleaseTitle")} - {_millingMachine.PrinterName}";
        }

        public void Initialize()
        {
            var propertyChangedEventListener = new PropertyChangedEventListener(_millingMachine);

            // Listens for EmergencyAdapterReleaseState, read through the dry model machine type,
            // and refreshes the shown screen on each change.
            propertyChangedEventListener.Add(() => (_millingMachine as DiscChangerDryModelMillingMachine).EmergencyAdapterReleaseState, OnEmergencyAdapterReleaseStatePropertyChanged);
            CompositeDisposable.Add(propertyChangedEventListener);

            // Applies the state that is already present, because the listener only reacts to later
            // changes.
            OnEmergencyAdapterReleaseStateChanged();
        }

        /// <summary>
        /// 緊急アダプタリリース状態変更通知受信処理
        /// </summary>
        private void OnEmergencyAdapterReleaseStateChanged()
        {
            var millingMachine = _millingMachine as DiscChangerDryModelMillingMachine;
            // A state not listed below leaves the current screen and the window as they are.
            switch (millingMachine.EmergencyAdapterReleaseState)
            {
                case EmergencyAdapterReleaseState.NONE:
                    RequiredCloseWindow = true;
                    return;

                case EmergencyAdapterReleaseState.REQUIRED:
                    CurrentScreenViewModel = new EmergencyAdapterReleaseRequiredViewModel(_millingMachine);
                    return;

                // Both step 1 states share one screen, which reads the state itself to tell
                // waiting for the magazine cover apart from checking the stocker.
                case EmergencyAdapterReleaseState.STEP1_WAIT_FOR_MAGAZINE_COVER_OPEN:
                case EmergencyAdapterReleaseState.STEP1_CHECK_STOCKER:
                    CurrentScreenViewModel = new MagazineAdapterCheckViewModel(_millingMachine);
                    return;

                // The traverser moving state keeps the step 2 screen up until the first step 3
                // state arrives.
                case EmergencyAdapterReleaseState.STEP2_WAIT_FOR_FRONT_COVER_OPEN:
                case EmergencyAdapterReleaseState.STEP2_WAIT_FOR_COVER_CLOSE:
                case EmergencyAdapterReleaseState.TRAVERSER_MOVING:
                    CurrentScreenViewModel = new MainClampAdapterCheckViewModel(_millingMachine);
                    return;

                case EmergencyAdapterReleaseState.STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN:
                case EmergencyAdapterReleaseState.STEP3_WAIT_FOR_COVER_CLOSE:
                case EmergencyAdapterReleaseState.STEP3_WAIT_FOR_BUTTON:
                    CurrentScreenViewModel = new TraverserAdapterCheckViewModel(_millingMachine);
                    return;

                // The window is asked to close and the release is recorded as a success in the
                // maintenance log.
                case EmergencyAdapterReleaseState.FINISHED:
                    RequiredCloseWindow = true;
                    _millingMachine.OutputMaintenanceLog(MaintenanceId.EMERGENCY_ADAPTER_RELEASE, MaintenanceResult.SUCCESS);
                    return;
            }
        }

        private void OnEmergencyAdapterReleaseStatePropertyChanged(object s, PropertyChangedEventArgs e)
        {
            OnEmergencyAdapterReleaseStateChanged();
        }
    }
}
