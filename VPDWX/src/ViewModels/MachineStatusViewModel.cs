/*
 * Presents the status of four milling-machine slots to the view. Each per-machine value lives in a
 * four-entry synchronized collection indexed by slot, and a set of scalar properties mirrors the
 * slot chosen by SelectedMachineIndex. Update methods such as UpdateMachineSelectionList,
 * UpdateMachineStatusUIPanel, UpdateJobProgressPercent and UpdateDisplayJobTime read
 * Model.MillingMachineList, rewrite the slots and raise changes for the selected-machine
 * properties. Commands receive a slot index as text, route any selection change through
 * SelectedMachineChangedEvent, then act on the machine at SelectedMachineIndex. Machine images are
 * picked with a file dialog and saved as user-scoped settings keyed by machine name, which
 * UpdateMachineSelectionList registers at run time.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Configuration;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.EventListeners;
using Livet.Messaging.Windows;

using VPDWX.Models;
using VPDWX.Common;
using VPDWX.Utilities;

using System.Windows;
using System.Windows.Forms;

namespace VPDWX.ViewModels
{
    public class MachineStatusViewModel : VPDWX.Common.ViewModelBase
    {
        /****************************************************************/
        /* define variable                                              */
        /****************************************************************/
        // Desktop
        //--------------------
        readonly TimeSpan CHANGE_MACHINE_SELECT_INTARVAL = TimeSpan.FromSeconds(0.5);

        /// <summary>
        /// Each per-slot collection below gets exactly four entries in the constructor. Every slot
        /// index used with them, SelectedMachineIndex included, must therefore stay in 0..3.
        /// </summary>
        private ObservableSynchronizedCollection<string> _printerNameList = new ObservableSynchronizedCollection<string>();
        private ObservableSynchronizedCollection<string> _portNameList = new ObservableSynchronizedCollection<string>();
        private ObservableSynchronizedCollection<string> _nicknameList = new ObservableSynchronizedCollection<string>();
        /// <summary>
        /// True for slots whose model machine has a non-empty Name, as set by
        /// UpdateMachineSelectionList. GetDisplayedMachineImage returns an empty path for slots
        /// flagged false.
        /// </summary>
        private ObservableSynchronizedCollection<bool> _displayedMachine = new ObservableSynchronizedCollection<bool>();
        private ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush> _selectMachineCursorColor = new ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush>();
        private ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush> _machineStatusIconColor = new ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush>();
        private ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush> _machineStatusIconBorderColor = new ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush>();
        /// <summary>
        /// Status word per slot, such as OFFLINE or READY, written by UpdateMachineStatusUIPanel
        /// and left empty for unnamed slots.
        /// </summary>
        private ObservableSynchronizedCollection<String> _simpleStatusText = new ObservableSynchronizedCollection<String>();
        private ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush> _simpleStatusTextColor = new ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush>();
        /// <summary>
        /// Selection highlight per slot. InitializeMachineStatus resets the outgoing slot to
        /// transparent before colouring the new one, so this code leaves at most one slot
        /// highlighted.
        /// </summary>
        private ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush> _selectedMachineColor = new ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush>();

        /// <summary>
        /// Progress per slot from GetJobProgressPercent. It is kept as a list so every slot's bar
        /// can bind, while SelectedMachineJobProgressPercent reads a single entry.
        /// </summary>
        private ObservableSynchronizedCollection<int> _jobProgressPercentList = new ObservableSynchronizedCollection<int>();
        //- CancelOperation
        private ObservableSynchronizedCollection<bool> _canCancelOperationList = new ObservableSynchronizedCollection<bool>();
        /// <summary>
        /// Scalar copy of the selected slot's entry in _canCancelOperationList, copied in
        /// InitializeMachineStatus. Writing the list entry alone does not change this value; the
        /// other SelectedMachine flags below follow the same pairing with their lists.
        /// </summary>
        private bool _canCancelOperationSelectedMachine;
        //- PauseJob
        private ObservableSynchronizedCollection<bool> _canPauseJobList = new ObservableSynchronizedCollection<bool>();
        private bool _canPauseJobSelectedMachine;
        /// <summary>
        /// Per-slot availability of pausing. It is kept apart from _canPauseJobList and mirrored
        /// into _isAvailablePauseJobSelectedMachine on selection.
        /// </summary>
        private ObservableSynchronizedCollection<bool> _isAvailablePauseJobList = new ObservableSynchronizedCollection<bool>();
        private bool _isAvailablePauseJobSelectedMachine;
        //- ResumeJob
        private ObservableSynchronizedCollection<bool> _canResumeJobList = new ObservableSynchronizedCollection<bool>();
        private bool _canResumeJobSelectedMachine;
        //- Reset
        private ObservableSynchronizedCollection<bool> _canResetList = new ObservableSynchronizedCollection<bool>();
        private bool _canResetSelectedMachine;
        /// <summary>
        /// Per-slot availability of the reset action, mirrored into
        /// _isAvailableResetMachineSelectedMachine by InitializeMachineStatus.
        /// </summary>
        private ObservableSynchronizedCollection<bool> _isAvailableResetMachineList = new ObservableSynchronizedCollection<bool>();
        private bool _isAvailableResetMachineSelectedMachine;
        //- Command
        private ListenerCommand<string> _cancelOperationCommand;
        /// <summary>
        /// The command fields are filled on first access of their properties, and the same instance
        /// is returned afterwards.
        /// </summary>
        private ListenerCommand<string> _pauseJobCommand;
        private ListenerCommand<string> _resumeJobCommand;
        private ListenerCommand<string> _resetCommand;
        // 以下2つはEventHub経由で初期化する イベント発生元と通知対象以外を切り離すためコンストラクタでイベントハンドラ登録を行わない
        private ListenerCommand<string> _selectedMachineCommand;
        /// <summary>
        /// Raised with a slot index by SelectedMachine, PreviousMachineSelect and
        /// NextMachineSelect. Within this class only InitializeMachineStatus assigns
        /// SelectedMachineIndex, so a selection takes effect once a subscriber leads there.
        /// </summary>
        public event Action<Int32> SelectedMachineChangedEvent;

        /// <summary>
        /// Job time text of the selected slot, copied from _jobTimeStringList by
        /// UpdateDisplayJobTime.
        /// </summary>
        private String _jobTimeString = String.Empty;
        private ObservableSynchronizedCollection<String> _jobTimeStringList = new ObservableSynchronizedCollection<String>();

        /// <summary>
        /// Gate read by CanChangeMachineSelect for the previous/next commands.
        /// SetIntervalToChangeMachineSelect clears it, and its timer tick sets it again.
        /// </summary>
        private bool _bCanChangeMachineSelect = true;
        //- ChangeMachineImageCommand
        private ObservableSynchronizedCollection<String> _displayedMachineImage2 = new ObservableSynchronizedCollection<string>();


        /****************************************************************/
        /* define function                                              */
        /****************************************************************/
        //==================================================
        //  Constructor
        //==================================================
        public MachineStatusViewModel()
            : base()
        {
            // Fills every per-slot collection with four neutral entries (empty text, false flags,
            // transparent or none brushes, zero progress). This lets index-based getters work
            // before any update method has run.
            for (int i = 0; i < 4; i++)
            {
                _printerNameList.Add(String.Empty);
                _portNameList.Add(String.Empty);
                _nicknameList.Add(String.Empty);
                _displayedMachine.Add(false);
                _machineStatusIconColor.Add(ColorDefinitions.MachineStatusIconColors.NoneColorBrush);
                _machineStatusIconBorderColor.Add(ColorDefinitions.MachineStatusIconBorderColors.NoneColorBrush);
                _simpleStatusText.Add("");
                _simpleStatusTextColor.Add(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent));
                _selectedMachineColor.Add(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent));
                _selectMachineCursorColor.Add(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent));

                _jobProgressPercentList.Add(0);

                // CancelOperation
                _canCancelOperationList.Add(false);

                // PauseJob
                _canPauseJobList.Add(false);
                _isAvailablePauseJobList.Add(false);

                // ResumeJob
                _canResumeJobList.Add(false);

                // Reset
                _canResetList.Add(false);
                _isAvailableResetMachineList.Add(false);

                _displayedMachineImage2.Add(String.Empty);
                _jobTimeStringList.Add(String.Empty);
            }
        }

        //==================================================
        //  PropertyChanged Method
        //==================================================
        //- SelectedMachineIndex
        public int SelectedMachineIndex { get; set; }

        //- DisplayPrinterName
        public string DisplayPrinterName
        {
            // The display getters index by SelectedMachineIndex, which starts at 0 and raises no
            // notification of its own. The view refreshes these values only when
            // InitializeMachineStatus or an update method raises their names.
            get { return _printerNameList[SelectedMachineIndex]; }
        }

        //- DisplayPortName
        public string DisplayPortName
        {
            get { return _portNameList[SelectedMachineIndex]; }
        }

        //- Nickname
        public string Nickname
        {
            get { return _nicknameList[SelectedMachineIndex]; }
        }

        //- PrinterNameList
        public ObservableSynchronizedCollection<string> PrinterNameList
        {
            get { return _printerNameList; }
        }

        //- PortNameList
        public ObservableSynchronizedCollection<string> PortNameList
        {
            get { return _portNameList; }
        }

        //- NicknameList
        public ObservableSynchronizedCollection<string> NicknameList
        {
            get { return _nicknameList; }
        }

        //- DisplayedMachine
        public ObservableSynchronizedCollection<bool> DisplayedMachine
        {
            get { return _displayedMachine; }
        }

        //- SelectMachineCursorColor
        public ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush> SelectMachineCursorColor
        {
            get { return _selectMachineCursorColor; }
        }

        //- MachineStatusIconColor
        public ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush> MachineStatusIconColor
        {
            get { return _machineStatusIconColor; }
        }

        //- MachineStatusIconBorderColor
        public ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush> MachineStatusIconBorderColor
        {
            get { return _machineStatusIconBorderColor; }
        }

        //- SimpleStatusText
        public String SimpleStatusText
        {
            // Reads and writes the selected slot. The setter raises only SimpleStatusText, while
            // UpdateMachineStatusUIPanel writes the backing list directly and raises both the
            // scalar and list names itself.
            get { return _simpleStatusText[SelectedMachineIndex]; }
            set
            {
                _simpleStatusText[SelectedMachineIndex] = value;
                RaisePropertyChanged("SimpleStatusText");
            }
        }

        //- SimpleStatusText2
        public ObservableSynchronizedCollection<String> SimpleStatusText2
        {
            // Whole status-text list, for views that show all slots at once.
            get { return _simpleStatusText; }
        }

        //- SimpleStatusTextColor
        public System.Windows.Media.SolidColorBrush SimpleStatusTextColor
        {
            get { return _simpleStatusTextColor[SelectedMachineIndex]; }
            set
            {
                // A colour change affects both the single-slot binding and the list binding, so
                // both names are raised.
                _simpleStatusTextColor[SelectedMachineIndex] = value;
                RaisePropertyChanged("SimpleStatusTextColor");
                RaisePropertyChanged("SimpleStatusTextColor2");
            }
        }

        //- SimpleStatusTextColor2
        public ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush> SimpleStatusTextColor2
        {
            get { return _simpleStatusTextColor; }
        }

        //- SelectedMachineColor
        public ObservableSynchronizedCollection<System.Windows.Media.SolidColorBrush> SelectedMachineColor
        {
            get { return _selectedMachineColor; }
        }

        //- JobProgressPercentList
        public ObservableSynchronizedCollection<int> JobProgressPercentList
        {
            get { return _jobProgressPercentList; }
        }

        //- SelectedMachineJobProgressPercent
        //     Binding先がこのプロパティのため「JobProgressPercentList」を「SelectedMachineJobProgressPercent」に変換する必要がある
        public int SelectedMachineJobProgressPercent
        {
            // Holds no value of its own. UpdateJobProgressPercent refills the list and then raises
            // this name.
            get { return _jobProgressPercentList[SelectedMachineIndex]; }
        }

        //- CanCancelOperationList
        public ObservableSynchronizedCollection<bool> CanCancelOperationList
        {
            get { return _canCancelOperationList; }
        }

        //- CanCancelOperationSelectedMachine
        public bool CanCancelOperationSelectedMachine
        {
            get { return _canCancelOperationSelectedMachine; }
            set
            {
                // The equality check keeps PropertyChanged silent when InitializeMachineStatus
                // copies a flag that did not change. The other selected-machine flags and
                // JobTimeString use the same guard.
                if (_canCancelOperationSelectedMachine == value)
                {
                    return;
                }

                _canCancelOperationSelectedMachine = value;
                RaisePropertyChanged("CanCancelOperationSelectedMachine");
            }
        }

        //- CanPauseJobList
        public ObservableSynchronizedCollection<bool> CanPauseJobList
        {
            get { return _canPauseJobList; }
        }

        //- CanPauseJobSelectedMachine
        public bool CanPauseJobSelectedMachine
        {
            get { return _canPauseJobSelectedMachine; }
            set
            {
                if (_canPauseJobSelectedMachine == value)
                {
                    return;
                }

                _canPauseJobSelectedMachine = value;
                RaisePropertyChanged("CanPauseJobSelectedMachine");
            }
        }

        //- IsAvailablePauseJobList
        public ObservableSynchronizedCollection<bool> IsAvailablePauseJobList
        {
            get { return _isAvailablePauseJobList; }
        }

        //- IsAvailablePauseJobSelectedMachine
        public bool IsAvailablePauseJobSelectedMachine
        {
            get { return _isAvailablePauseJobSelectedMachine; }
            set
            {
                if (_isAvailablePauseJobSelectedMachine == value)
                {
                    return;
                }

                _isAvailablePauseJobSelectedMachine = value;
                RaisePropertyChanged("IsAvailablePauseJobSelectedMachine");
            }
        }

        //- CanResumeJobList
        public ObservableSynchronizedCollection<bool> CanResumeJobList
        {
            get { return _canResumeJobList; }
        }

        //- CanResumeJobSelectedMachine
        public bool CanResumeJobSelectedMachine
        {
            get { return _canResumeJobSelectedMachine; }
            set
            {
                if (_canResumeJobSelectedMachine == value)
                {
                    return;
                }

                _canResumeJobSelectedMachine = value;
                RaisePropertyChanged("CanResumeJobSelectedMachine");
            }
        }

        //- CanResetList
        public ObservableSynchronizedCollection<bool> CanResetList
        {
            get { return _canResetList; }
        }

        //- CanResetSelectedMachine
        public bool CanResetSelectedMachine
        {
            get { return _canResetSelectedMachine; }
            set
            {
                if (_canResetSelectedMachine == value)
                {
                    return;
                }

                _canResetSelectedMachine = value;
                RaisePropertyChanged("CanResetSelectedMachine");
            }
        }

        //- IsAvailableResetMachineList
        public ObservableSynchronizedCollection<bool> IsAvailableResetMachineList
        {
            get { return _isAvailableResetMachineList; }
        }

        //- IsAvailableResetMachineSelectedMachine
        public bool IsAvailableResetMachineSelectedMachine
        {
            get { return _isAvailableResetMachineSelectedMachine; }
            set
            {
                if (_isAvailableResetMachineSelectedMachine == value)
                {
                    return;
                }

                _isAvailableResetMachineSelectedMachine = value;
                RaisePropertyChanged("IsAvailableResetMachineSelectedMachine");
            }
        }

        //- JobTimeString
        public String JobTimeString
        {
            get { return _jobTimeString; }
            set
            {
                if (_jobTimeString == value)
                {
                    return;
                }
                _jobTimeString = value;
                RaisePropertyChanged("JobTimeString");
            }
        }

        //- JobTimeStringList
        public ObservableSynchronizedCollection<String> JobTimeStringList
        {
            get { return _jobTimeStringList; }
        }


        //==================================================
        //  Command
        //==================================================
        //- CancelOperationCommand
        public ListenerCommand<String> CancelOperationCommand
        {
            get
            {
                if (_cancelOperationCommand == null)
                {
                    _cancelOperationCommand = new ListenerCommand<string>(CancelOperation);
                }
                return _cancelOperationCommand;
            }
        }

        private void CancelOperation(String machineIndex)
        {
            // Selects the passed slot first when it differs, then reads the machine at
            // SelectedMachineIndex. The machine cancelled is the new one only if the event
            // subscriber has already moved the index by then.
            ChangeSelectedMachine(machineIndex);

            MillingMachine millingMachine = Model.MillingMachineList[SelectedMachineIndex];

            // Any result other than OK abandons the cancel. The confirmation shows the localized
            // text together with the machine's PrinterName.
            if (ShowMessageUtility.ShowWarningMessage(StringTable.Get("MainTable", "Main_ConfirmCancel"), millingMachine.PrinterName, MessageBoxButton.OKCancel, System.Windows.Application.Current.MainWindow) != MessageBoxResult.OK)
            {
                return;
            }

            // A machine in maintenance is stopped through the maintenance path: its loop flag is
            // cleared first, then CancelMaintenance runs. Any other operation goes through
            // JobManager.Cancel.
            if (millingMachine.IsOperationStatusMaintenance)
            {
                // メンテンンス処理でループ中の場合
                millingMachine.MaintenanceStatus.IsInfiniteLoop = false;
                millingMachine.CancelMaintenance();
            }
            else
            {
                millingMachine.JobManager.Cancel();
            }
        }

        //- PauseJobCommand
        public ListenerCommand<String> PauseJobCommand
        {
            get
            {
                if (_pauseJobCommand == null)
                {
                    _pauseJobCommand = new ListenerCommand<string>(PauseJob);
                }
                return _pauseJobCommand;
            }
        }

        public void PauseJob(String machineIndex)
        {
            // Same select-then-act order as CancelOperation, but the pause is sent with no
            // confirmation dialog.
            ChangeSelectedMachine(machineIndex);
            Model.MillingMachineList[SelectedMachineIndex].Pause();
        }

        //- ResumeJobCommand
        public ListenerCommand<String> ResumeJobCommand
        {
            get
            {
                if (_resumeJobCommand == null)
                {
                    _resumeJobCommand = new ListenerCommand<string>(ResumeJob);
                }
                return _resumeJobCommand;
            }
        }

        public void ResumeJob(String machineIndex)
        {
            // Resume follows the pause pattern: optional selection change, then Resume on the
            // machine at SelectedMachineIndex.
            ChangeSelectedMachine(machineIndex);
            Model.MillingMachineList[SelectedMachineIndex].Resume();
        }

        //- ResetCommand
        public ListenerCommand<String> ResetCommand
        {
            get
            {
                if (_resetCommand == null)
                {
                    _resetCommand = new ListenerCommand<string>(Reset);
                }
                return _resetCommand;
            }
        }

        public void Reset(String machineIndex)
        {
            // Reset follows the same pattern and calls ResetMachineCondition on the machine at
            // SelectedMachineIndex.
            ChangeSelectedMachine(machineIndex);
            Model.MillingMachineList[SelectedMachineIndex].ResetMachineCondition();
        }

        //- SelectedMachineCommand
        public ListenerCommand<String> SelectedMachineCommand
        {
            get
            {
                if (_selectedMachineCommand == null)
                {
                    _selectedMachineCommand = new ListenerCommand<string>(SelectedMachine);
                }
                return _selectedMachineCommand;
            }
        }

        private void SelectedMachine(String machineIndex)
        {
            Int32 index;
            // Non-numeric text is ignored. A slot whose machine has an empty Name cannot be
            // selected, so no event is raised for it.
            if (!Int32.TryParse(machineIndex, out index)) return;

            // イベントHub経由でDisplayTabManagerViewModelのハンドラを呼んでもらう
            if (!String.IsNullOrEmpty(Model.MillingMachineList[index].Name))
            {
                SelectedMachineChangedEvent?.Invoke(index);
            }
        }

        //- PreviousMachineSelectCommand
        private ViewModelCommand _prevMachineSelectCommand;
        public ViewModelCommand PreviousMachineSelectCommand
        {
            get
            {
                if (_prevMachineSelectCommand == null)
                {
                    // CanChangeMachineSelect serves as the CanExecute delegate, so the command
                    // reports not executable while the half-second lockout is active.
                    _prevMachineSelectCommand = new ViewModelCommand(PreviousMachineSelect, CanChangeMachineSelect);
                }
                return _prevMachineSelectCommand;
            }
        }

        private void PreviousMachineSelect()
        {
            // The lockout starts before the search, so repeated presses within the interval are
            // refused.
            SetIntervalToChangeMachineSelect();

            int index = SelectedMachineIndex - 1;

            // Walks backwards over at most Count entries, wrapping from below zero to the last
            // entry, and stops at the first named machine; the current slot is checked last.
            // Example with Count 4, selection 0, slot 3 unnamed and slot 2 named: -1 wraps to 3,
            // slot 3 is skipped, slot 2 breaks the loop and 2 is raised.
            for (int i = 0; i < Model.MillingMachineList.Count; i++, index--)
            {
                if (index < 0)
                {
                    index = Model.MillingMachineList.Count - 1;
                }
                if (!String.IsNullOrEmpty(Model.MillingMachineList[index].Name))
                {
                    break;
                }
            }
            
            // イベントHub経由でDisplayTabManagerViewModelのハンドラを呼んでもらう
            SelectedMachineChangedEvent?.Invoke(index);
        }

        //- NextMachineSelectCommand
        private ViewModelCommand _nextMachineSelectCommand;
        public ViewModelCommand NextMachineSelectCommand
        {
            get
            {
                if (_nextMachineSelectCommand == null)
                {
                    _nextMachineSelectCommand = new ViewModelCommand(NextMachineSelect, CanChangeMachineSelect);
                }
                return _nextMachineSelectCommand;
            }
        }

        private void NextMachineSelect()
        {
            SetIntervalToChangeMachineSelect();

            int index = SelectedMachineIndex + 1;

            // Forward mirror of PreviousMachineSelect that wraps from Count back to 0. Example
            // with Count 4, selection 3, slot 0 unnamed and slot 1 named: 4 wraps to 0, slot 0 is
            // skipped and 1 is raised.
            for (int i = 0; i < Model.MillingMachineList.Count; i++, index++)
            {
                if (Model.MillingMachineList.Count <= index)
                {
                    index = 0;
                }
                if (!String.IsNullOrEmpty(Model.MillingMachineList[index].Name))
                {
                    break;
                }
            }

            SelectedMachineChangedEvent?.Invoke(index);
        }

        private bool CanChangeMachineSelect()
        {
            return _bCanChangeMachineSelect;
        }

        //- DisplayedMachineImage
        public String DisplayedMachineImage
        {
            get
            {
                // Takes the single-machine image path from MachineImageDictionary for the selected
                // machine's Name and ModelName. The horizontal or vertical variant is picked by
                // the saved LayoutOrientation, and _displayedMachineImage2 is not consulted here.
                if (Properties.Settings.Default.LayoutOrientation ==
                                            LayoutOrientation.Horizontal)
                {
                    return MachineImageDictionary.GetSingleHorizontalImagePath(
                        Model.MillingMachineList[SelectedMachineIndex].Name,
                        Model.MillingMachineList[SelectedMachineIndex].ModelName);
                }
                else
                {
                    return MachineImageDictionary.GetSingleVerticalImagePath(
                        Model.MillingMachineList[SelectedMachineIndex].Name,
                        Model.MillingMachineList[SelectedMachineIndex].ModelName);
                }
            }
            set
            {
                // Assigning a path saves it for the selected machine through the same route as the
                // file dialog.
                SetDisplayedMachineImage(SelectedMachineIndex, value);
            }
        }

        //- DisplayedMachineImage2
        public ObservableSynchronizedCollection<string> DisplayedMachineImage2
        {
            get { return _displayedMachineImage2; }
        }

        //- ChangeMachineImageCommand
        private ViewModelCommand _changeMachineImageCommand;
        public ViewModelCommand ChangeMachineImageCommand
        {
            get
            {
                if (_changeMachineImageCommand == null)
                {
                    _changeMachineImageCommand = new ViewModelCommand(ChangeMachineImage);
                }
                return _changeMachineImageCommand;
            }
        }

        private void ChangeMachineImage()
        {
            // Works on the selected slot. ChangeMachineImage2 takes a slot index as text instead
            // and ignores non-numeric input.
            ChangeMachineImageCore(SelectedMachineIndex);
        }

        //- ChangeMachineImageCommand2
        private ListenerCommand<String> _changeMachineImageCommand2;
        public ListenerCommand<String> ChangeMachineImageCommand2
        {
            get
            {
                if (_changeMachineImageCommand2 == null)
                {
                    _changeMachineImageCommand2 = new ListenerCommand<String>(ChangeMachineImage2);
                }
                return _changeMachineImageCommand2;
            }
        }

        private void ChangeMachineImage2(String machineIndex)
        {
            Int32 index;
            if (!Int32.TryParse(machineIndex, out index)) return;

            ChangeMachineImageCore(index);
        }

        //- ResetMachineImageCommand
        private ViewModelCommand _resetMachineImageCommand;
        public ViewModelCommand ResetMachineImageCommand
        {
            get
            {
                if (_resetMachineImageCommand == null)
                {
                    _resetMachineImageCommand = new ViewModelCommand(ResetMachineImage);
                }
                return _resetMachineImageCommand;
            }
        }

        private void ResetMachineImage()
        {
            // Resets the image of the selected slot. ResetMachineImage2 does the same for a slot
            // passed as text and skips non-numeric input.
            ResetMachineImageCore(SelectedMachineIndex);
        }

        //- ResetMachineImageCommand2
        private ListenerCommand<String> _resetMachineImageCommand2;
        public ListenerCommand<String> ResetMachineImageCommand2
        {
            get
            {
                if (_resetMachineImageCommand2 == null)
                {
                    _resetMachineImageCommand2 = new ListenerCommand<String>(ResetMachineImage2);
                }
                return _resetMachineImageCommand2;
            }
        }

        private void ResetMachineImage2(String machineIndex)
        {
            Int32 index;
            if (!Int32.TryParse(machineIndex, out index)) return;

            ResetMachineImageCore(index);
        }

        //==================================================
        //  Method
        //==================================================
        //- Set selected machine
        public void InitializeMachineStatus(int index)
        {
            // The outgoing slot is un-highlighted while SelectedMachineIndex still points at it.
            // After the assignment below, every indexer refers to the new slot.
            this.SelectedMachineColor[this.SelectedMachineIndex] = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this.SelectMachineCursorColor[this.SelectedMachineIndex] = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);

            this.SelectedMachineIndex = index;

            // The new slot gets the border none brush as its selection colour and a fixed RGB
            // brush as its cursor.
            this.SelectedMachineColor[SelectedMachineIndex] = ColorDefinitions.MachineStatusIconBorderColors.NoneColorBrush;
            this.SelectMachineCursorColor[this.SelectedMachineIndex] = new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromRgb(0x79, 0xbd, 0x28));

            //----- Cancel operation
            CanCancelOperationSelectedMachine = CanCancelOperationList[SelectedMachineIndex];

            //----- Resume job
            CanResumeJobSelectedMachine = CanResumeJobList[SelectedMachineIndex];

            //----- Pause job
            CanPauseJobSelectedMachine = CanPauseJobList[SelectedMachineIndex];

            //----- Reset
            CanResetSelectedMachine = CanResetList[SelectedMachineIndex];

            // The availability flags are copied like the command flags; their setters raise a
            // change only when the value differs.
            IsAvailablePauseJobSelectedMachine = IsAvailablePauseJobList[SelectedMachineIndex];
            IsAvailableResetMachineSelectedMachine = IsAvailableResetMachineList[SelectedMachineIndex];

            // Refreshes status text and colours, job time and progress for all four slots. It then
            // raises the name, nickname, port and image properties, whose getters index by the new
            // SelectedMachineIndex.
            UpdateMachineStatusUIPanel();

            UpdateDisplayJobTime();
            UpdateJobProgressPercent();



            RaisePropertyChanged("DisplayPrinterName");

            RaisePropertyChanged("Nickname");
            RaisePropertyChanged("DisplayPortName");
            RaisePropertyChanged("DisplayedMachineImage");
        }

        public void UpdatePrinterNameList()
        {
            // Copies PrinterName from the first four model machines. Model.MillingMachineList must
            // hold at least four entries here and in the other fixed four-slot loops.
            for (int i = 0; i < 4; i++)
            {
                PrinterNameList[i] = Model.MillingMachineList[i].PrinterName;
            }
            RaisePropertyChanged("DisplayPrinterName");
        }

        public void UpdatePortNameList()
        {
            for (int i = 0; i < 4; i++)
            {
                var connection = Model.MillingMachineList[i].Connection;
                var portID = Model.MillingMachineList[i].PortID;

                // LAN shows the IP address as text. USB shows the port ID as is when it starts
                // with a digit and wrapped otherwise, so ABC becomes USB[ABC]. NONE and any other
                // value clear the entry.
                switch (connection)
                {
                    case Model.EConnection.LAN:
                        PortNameList[i] = Model.MillingMachineList[i].PortIPAddress.ToString();
                        break;
                    case Model.EConnection.USB:
                        // An empty USB port ID leaves the slot's earlier text in place rather than
                        // clearing it.
                        if (String.IsNullOrEmpty(portID))
                        {
                            break;
                        }
                        else if (Char.IsDigit(portID[0]))
                        {
                            PortNameList[i] = portID;
                        }
                        else
                        {
                            PortNameList[i] = "USB[" + portID + "]";
                        }
                        break;
                    case Model.EConnection.NONE:
                    default:
                        PortNameList[i] = String.Empty;
                        break;

                }
            }
            RaisePropertyChanged("DisplayPortName");
        }

        public void UpdateNicknameList()
        {
            for (int i = 0; i < 4; i++)
            {
                // A nickname is shown only while the account manager reports IsSignedIn and the
                // machine has one; it is wrapped in parentheses, so Lab becomes (Lab). Every other
                // case stores an empty string.
                if (!JalreTra.Utilities.CyneviaAccountManager.IsSignedIn || String.IsNullOrEmpty(Model.MillingMachineList[i].Nickname))
                {
                    NicknameList[i] = String.Empty;
                    continue;
                }

                NicknameList[i] = "(" + Model.MillingMachineList[i].Nickname + ")";
            }
            RaisePropertyChanged("Nickname");
        }

        public void UpdateMachineStatusUIPanel()
        {
            // The first matching status in the order offline, ready, busy, pause, finish, error,
            // cover open sets the icon, border, text and text colour. A named machine matching
            // none keeps its previous values, and unnamed slots get the none brushes with empty
            // text.
            for (int index = 0; index < 4; index++)
            {
                if (String.IsNullOrEmpty(VPDWX.Models.Model.MillingMachineList[index].Name))
                {
                    MachineStatusIconColor[index] = ColorDefinitions.MachineStatusIconColors.NoneColorBrush;
                    MachineStatusIconBorderColor[index] = ColorDefinitions.MachineStatusIconBorderColors.NoneColorBrush;
                    // These writes go to the backing lists and bypass the SimpleStatusText
                    // setters, so the names are raised explicitly at the end of each slot.
                    _simpleStatusText[index] = "";
                    _simpleStatusTextColor[index] = ColorDefinitions.MachineStatusTextColors.NoneColorBrush;
                }
                else if (VPDWX.Models.Model.MillingMachineList[index].IsSimpleStatusOffline)
                {
                    MachineStatusIconColor[index] = ColorDefinitions.MachineStatusIconColors.OfflineColorBrush;
                    MachineStatusIconBorderColor[index] = ColorDefinitions.MachineStatusIconBorderColors.OfflineColorBrush;
                    _simpleStatusText[index] = "OFFLINE";
                    _simpleStatusTextColor[index] = ColorDefinitions.MachineStatusTextColors.OfflineColorBrush;
                }
                else if (VPDWX.Models.Model.MillingMachineList[index].IsSimpleStatusReady)
                {
                    MachineStatusIconColor[index] = ColorDefinitions.MachineStatusIconColors.ReadyColorBrush;
                    MachineStatusIconBorderColor[index] = ColorDefinitions.MachineStatusIconBorderColors.ReadyColorBrush;
                    _simpleStatusText[index] = "READY";
                    _simpleStatusTextColor[index] = ColorDefinitions.MachineStatusTextColors.ReadyColorBrush;
                }
                else if (VPDWX.Models.Model.MillingMachineList[index].IsSimpleStatusBusy)
                {
                    MachineStatusIconColor[index] = ColorDefinitions.MachineStatusIconColors.BusyColorBrush;
                    MachineStatusIconBorderColor[index] = ColorDefinitions.MachineStatusIconBorderColors.BusyColorBrush;
                    _simpleStatusText[index] = "BUSY";
                    _simpleStatusTextColor[index] = ColorDefinitions.MachineStatusTextColors.BusyColorBrush;
                }
                else if (VPDWX.Models.Model.MillingMachineList[index].IsSimpleStatusPause)
                {
                    MachineStatusIconColor[index] = ColorDefinitions.MachineStatusIconColors.PauseColorBrush;
                    MachineStatusIconBorderColor[index] = ColorDefinitions.MachineStatusIconBorderColors.PauseColorBrush;
                    _simpleStatusText[index] = "PAUSE";
                    _simpleStatusTextColor[index] = ColorDefinitions.MachineStatusTextColors.PauseColorBrush;
                }
                else if (VPDWX.Models.Model.MillingMachineList[index].IsSimpleStatusFinish)
                {
                    MachineStatusIconColor[index] = ColorDefinitions.MachineStatusIconColors.FinishColorBrush;
                    MachineStatusIconBorderColor[index] = ColorDefinitions.MachineStatusIconBorderColors.FinishColorBrush;
                    _simpleStatusText[index] = "FINISH";
                    _simpleStatusTextColor[index] = ColorDefinitions.MachineStatusTextColors.FinishColorBrush;
                }
                else if (VPDWX.Models.Model.MillingMachineList[index].IsSimpleStatusError)
                {
                    MachineStatusIconColor[index] = ColorDefinitions.MachineStatusIconColors.ErrorColorBrush;
                    MachineStatusIconBorderColor[index] = ColorDefinitions.MachineStatusIconBorderColors.ErrorColorBrush;
                    _simpleStatusText[index] = "ERROR";
                    _simpleStatusTextColor[index] = ColorDefinitions.MachineStatusTextColors.ErrorColorBrush;
                }
                else if (VPDWX.Models.Model.MillingMachineList[index].IsSimpleStatusCoverOpen)
                {
                    MachineStatusIconColor[index] = ColorDefinitions.MachineStatusIconColors.CoverOpenColorBrush;
                    MachineStatusIconBorderColor[index] = ColorDefinitions.MachineStatusIconBorderColors.CoverOpenColorBrush;
                    _simpleStatusText[index] = "COVER";
                    _simpleStatusTextColor[index] = ColorDefinitions.MachineStatusTextColors.CoverOpenColorBrush;
                }
                RaisePropertyChanged("SimpleStatusText");
                RaisePropertyChanged("SimpleStatusText2");
                RaisePropertyChanged("SimpleStatusTextColor");
                RaisePropertyChanged("SimpleStatusTextColor2");
            }
        }

        public void UpdateMachineSelectionList()
        {
            for (int index = 0; index < 4; index++)
            {
                // For each named machine that has no settings property yet, registers a
                // user-scoped string property under the machine's Name and reloads the settings.
                // SetDisplayedMachineImage and ClearDisplayedMachineImage later store the image
                // path under that name.
                if (!String.IsNullOrEmpty(Model.MillingMachineList[index].Name))
                {
                    // Check if the property exists
                    if (Properties.Settings.Default.Properties[Model.MillingMachineList[index].Name] == null)
                    {
                        // Create the new settings property dynamically
                        SettingsProperty metricProperty = new SettingsProperty(Model.MillingMachineList[index].Name);
                        metricProperty.DefaultValue = String.Empty;
                        metricProperty.IsReadOnly = false;
                        metricProperty.PropertyType = typeof(string);
                        metricProperty.Provider = Properties.Settings.Default.Providers["LocalFileSettingsProvider"];
                        metricProperty.Attributes.Add(typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute());

                        // Add the new setting property to the settings collection
                        Properties.Settings.Default.Properties.Add(metricProperty);
                        // Reload the application settings
                        Properties.Settings.Default.Reload();
                    }

                    // DisplayedMachine is set before GetDisplayedMachineImage runs below, because
                    // that method returns an empty path for slots not flagged here.
                    DisplayedMachine[index] = true;
                }
                else
                {
                    DisplayedMachine[index] = false;
                }

                DisplayedMachineImage2[index] = GetDisplayedMachineImage(index);
            }

            // The name, port and nickname lists are refreshed for all slots after the visibility
            // flags.
            UpdatePrinterNameList();
            UpdatePortNameList();
            UpdateNicknameList();
        }

        public void UpdateJobProgressPercent()
        {
            for (int machineIndex = 0; machineIndex < 4; machineIndex++)
            {
                JobProgressPercentList[machineIndex] = GetJobProgressPercent(machineIndex);
            }
            RaisePropertyChanged("SelectedMachineJobProgressPercent");
        }

        private int GetJobProgressPercent(int machineIndex)
        {
            TimeSpan totalRemainingTime = Model.MillingMachineList[machineIndex].JobManager.TotalRemainingTime;
            TimeSpan totalEstimatedTime = Model.MillingMachineList[machineIndex].JobManager.TotalEstimatedTime;
            // Progress is elapsed share of the estimate: estimated 600 s and remaining 150 s gives
            // (600-150)/600*100 = 75. Negative remaining time pushes the value above 100, which
            // the clamp below handles; a zero estimate gives 0.
            int jobProgressPercent = totalEstimatedTime.TotalSeconds > 0 ? (int)((totalEstimatedTime.TotalSeconds - totalRemainingTime.TotalSeconds) / totalEstimatedTime.TotalSeconds * 100) : 0;

            // Status overrides come after the arithmetic: offline forces 0 and finish forces 100,
            // whatever the times say.
            if (Model.MillingMachineList[machineIndex].IsOperationStatusOffline)
            {
                jobProgressPercent = 0; // リトライで回復する可能性がありPartsConfirmationにもまだ進まないためC25で回復する可能性があることを表示する
            }
            else if (Model.MillingMachineList[machineIndex].IsOperationStatusFinish)
            {
                jobProgressPercent = 100;
            }

            // Overshoot is capped at 99 while milling and at 100 otherwise. Example: an estimate
            // of 600 s with -60 s remaining gives (600+60)/600*100 = 110, shown as 99 during
            // milling.
            if (100 < jobProgressPercent)
            {
                if (Model.MillingMachineList[machineIndex].IsOperationStatusMilling)
                {
                    // 見積時間を超えても切削中は100%にしない
                    jobProgressPercent = 99;
                }
                else
                {
                    jobProgressPercent = 100;
                }
            }
            return jobProgressPercent;
        }

        private void ChangeSelectedMachine(String machineIndex)
        {
            Int32 index;
            // The selection event fires only for a numeric index that differs from the current
            // selection. A non-numeric argument leaves the selection alone, so the calling command
            // acts on the current slot.
            if (Int32.TryParse(machineIndex, out index))
            {
                if (SelectedMachineIndex != index)
                {
                    SelectedMachine(machineIndex);
                }
            }
        }

        public void UpdateDisplayJobTime()
        {
            // Rebuilds the text for all four slots, then mirrors the selected slot into
            // JobTimeString, whose setter raises a change only when the text differs.
            for (int i = 0; i < 4; i++)
            {
                JobTimeStringList[i] = GetJobTimeString(i);
            }

            JobTimeString = JobTimeStringList[SelectedMachineIndex];
        }

        private string GetJobTimeString(int machineIndex)
        {
            // Unnamed slots show no time. Named ones show elapsed time and total estimate, each
            // formatted by ToStringTimeSpanToHourMinut and joined with a slash.
            if (String.IsNullOrEmpty(VPDWX.Models.Model.MillingMachineList[machineIndex].Name))
            {
                return String.Empty;
            }

            TimeSpan elapsedTime = VPDWX.Models.Model.MillingMachineList[machineIndex].JobManager.ElapsedTime;
            TimeSpan totalEstimatedTime = VPDWX.Models.Model.MillingMachineList[machineIndex].JobManager.TotalEstimatedTime;

            return elapsedTime.ToStringTimeSpanToHourMinut() + "/" + totalEstimatedTime.ToStringTimeSpanToHourMinut();
        }

        private void SetIntervalToChangeMachineSelect()
        {
            // One-shot lockout. The DispatcherTimer tick runs on the dispatcher thread, reopens
            // the gate and stops the timer captured by the lambda, so it fires once per call.
            _bCanChangeMachineSelect = false;
            var timer = new System.Windows.Threading.DispatcherTimer()
            {
                Interval = this.CHANGE_MACHINE_SELECT_INTARVAL,
            };
            timer.Tick += new EventHandler((object sender, EventArgs args) =>
                {
                    _bCanChangeMachineSelect = true;
                    timer.Stop();
                });
            timer.Start();
        }

        private void ChangeMachineImageCore(int machineIndex)
        {
            // Alternating display names and pattern lists separated by the bar character, as
            // OpenFileDialog.Filter expects; the first pair is the default selection.
            const string filter =
                "All Picture Files|*.bmp;*.dib;*.jpg;*.jpeg;*.jpe;*.jfif;*.gif;*.tif;*.tiff;*.png;*.ico" +
                "|Bitmap Files (*.bmp;*dib)|*.bmp;*.dib" +
                "|JPEG (*.jpg;*.jpeg;*.jpe;*.jfif)|*.jpg;*.jpeg;*.jpe;*.jfif" +
                "|GIF (*.gif)|*.gif" +
                "|TIFF (*.tif;*.tiff)|*.tif;*tiff" +
                "|PNG (*.png)|*.png" +
                "|ICO (*.ico)|*.ico" +
                "|All Picture Files|*.bmp;*.dib;*.jpg;*.jpeg;*.jpe;*.jfif;*.gif;*.tif;*.tiff;*.png;*.ico";
            var openFileDialog = new OpenFileDialog
            {
                Filter = filter
            };

            // Only Cancel aborts. Any other result stores FileName for the slot and saves it to
            // the settings.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            SetDisplayedMachineImage(machineIndex, openFileDialog.FileName);
        }

        private void ResetMachineImageCore(int machineIndex)
        {
            ClearDisplayedMachineImage(machineIndex);
        }

        //- GetDisplayedMachineImage
        private String GetDisplayedMachineImage(int index)
        {
            // Hidden slots get an empty path. Shown slots get the list image path from
            // MachineImageDictionary for their Name and ModelName.
            if (!DisplayedMachine[index]) return String.Empty;

            return MachineImageDictionary.GetListImagePath(
                        Model.MillingMachineList[index].Name,
                        Model.MillingMachineList[index].ModelName);
        }

        private void SetDisplayedMachineImage(int machineIndex, String machineImagePath)
        {
            // Stores the path in the slot, writes it to the settings property named after the
            // machine, as registered by UpdateMachineSelectionList, and saves at once. Both the
            // single and the list image properties are then raised.
            _displayedMachineImage2[machineIndex] = machineImagePath;
            Properties.Settings.Default[Model.MillingMachineList[machineIndex].Name] = machineImagePath;
            Properties.Settings.Default.Save();
            RaisePropertyChanged("DisplayedMachineImage");
            RaisePropertyChanged("DisplayedMachineImage2");
        }

        private void ClearDisplayedMachineImage(int machineIndex)
        {
            // Clears the slot and the saved setting and saves. The slot is then refilled from
            // GetDisplayedMachineImage, so a shown machine falls back to its list image path
            // instead of staying blank.
            _displayedMachineImage2[machineIndex] = String.Empty;
            Properties.Settings.Default[Model.MillingMachineList[machineIndex].Name] = "";
            Properties.Settings.Default.Save();
            _displayedMachineImage2[machineIndex] = GetDisplayedMachineImage(machineIndex);
            RaisePropertyChanged("DisplayedMachineImage");
            RaisePropertyChanged("DisplayedMachineImage2");
        }
    }
}
