/*
 * Lets the user pick up to four installed machines, put them in order, and save that choice to the
 * application settings. InitializeMachines builds two lists: every installed machine with a check
 * flag, and the ordered list of chosen machines. It then starts a status loop that marks each
 * machine online or offline. Commands from the view keep the two lists in step as machines are
 * checked, unchecked, moved or removed. OK saves both lists, and both OK and Cancel set a shared
 * flag that stops the status loop before its next machine.
 */
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using Livet;
using Livet.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class VmMachineSelectionWindow : ViewModelBase
    {
        private bool _IsEnableLANUI;
        public bool IsEnableLANUI
        {
            get => _IsEnableLANUI;
            set
            {
                if (value == _IsEnableLANUI) return;
                _IsEnableLANUI = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Holds the position in SelectedMachineList of the entry being dragged, or null when no
        /// drag is in progress.
        /// </summary>
        private int? _dragItemIndex = null;

        private ObservableCollection<SelectionMachine> _machineListForSelection = new ObservableCollection<SelectionMachine>();
        private ObservableCollection<ChoicesMachine> _selectedMachineList = new ObservableCollection<ChoicesMachine>();

        public VmMachineSelectionWindow()
        {
            Initialize();
        }

        public string Title
        {
            get
            {
                return  ApplicationAttribute.Title + " - " + StringTable.Get("MachineSelectionTable", "MachineSelection_Title");
            }
        }

        public double MachineSelectionWindowCaptionHeight => 90;

        /// <summary>
        /// Gives each chosen entry its 0-based position, so three entries get ItemIndex 0, 1 and 2
        /// in display order. Every add, remove or move needs this call so the indexes match the
        /// list again.
        /// </summary>
        private void RenumberChoicesMachines()
        {
            var renumber = 0;
            foreach (var x in SelectedMachineList)
            {
                x.ItemIndex = renumber++;
            }
        }

        public int? DragItemIndex
        {
            get => _dragItemIndex;
            set
            {
                _dragItemIndex = value;
                RaisePropertyChanged("DragItemIndex");
                // With no drag, every entry is shown at full opacity. During a drag, only the
                // entry whose position equals the index is dimmed; with DragItemIndex 1, the
                // second entry gets 0.5 and the rest get 1.
                if (DragItemIndex == null)
                    foreach (var x in SelectedMachineList)
                        x.ImageOpacity = 1;
                else
                {
                    var renumber = 0;
                    foreach (var x in SelectedMachineList)
                    {
                        if (DragItemIndex == renumber)
                            x.ImageOpacity = 0.5;
                        else
                            x.ImageOpacity = 1;
                        renumber++;
                    }
                }
            }
        }

        public ObservableCollection<SelectionMachine> MachineListForSelection
        {
            get => _machineListForSelection;
            set
            {
                if (Equals(value, _machineListForSelection)) return;
                _machineListForSelection = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ChoicesMachine> SelectedMachineList
        {
            get => _selectedMachineList;
            set
            {
                if (Equals(value, _selectedMachineList)) return;
                _selectedMachineList = value;
                RaisePropertyChanged();
            }
        }

        public bool DoShowMessageNewMachineAdd { get; set; }

        public void InitializeMachines(Models.Model.InstalledMachineList installedMachineList, List<Models.Model.MachineInfo> selectedMachineInfoList)
        {
            // The local lists shadow the fields and are assigned through the properties only once
            // they are full. The view then gets one change notice per list rather than one per
            // item.
            var _machineListForSelection = new ObservableCollection<SelectionMachine>();
            foreach (var x in installedMachineList)
            {
				Properties.Settings.Default.RegistLocalProperty(x.Info.MachineName);
                var machineForSelection = new SelectionMachine
                {
                    ImageSource = MachineImageDictionary.GetMachineSelectionImagePath(x.Info.MachineName,
                        x.API.ModelName),
                    Info = x.Info,
                    IsValidName = Models.Model.IsValidMachineName(x.Info)
                };
                // A machine starts checked when the saved selection holds an equal MachineInfo.
                if (selectedMachineInfoList.FindIndex(machineInfo => machineInfo.Equals(machineForSelection.Info)) >= 0)
                    machineForSelection.IsSelection = true;
                _machineListForSelection.Add(machineForSelection);
            }

            var _selectedMachineList = new ObservableCollection<ChoicesMachine>();
            // Kept in the saved order, and matched to installed machines by name. A saved machine
            // that is no longer installed finds no match and is dropped, so each entry built here
            // has Exist set to true.
            foreach (var x in selectedMachineInfoList)
            {
                foreach (var save in installedMachineList)
                {
                    if (x.MachineName.Equals(save.Info.MachineName))
                    {
                        var machineForSelection = new ChoicesMachine
                        {
                            ImageSource = MachineImageDictionary.GetMachineSelectionImagePath(x.MachineName,
                                x.ModelName),
                            Info = x,
                            Exist = true,
                            IsValidName = Models.Model.IsValidMachineName(x)
                        };
                        _selectedMachineList.Add(machineForSelection);
                        break;
                    }

                }

            }

            MachineListForSelection = _machineListForSelection;
            SelectedMachineList = _selectedMachineList;

            // The connection check runs off the UI thread so the window opens without waiting on
            // each machine; the loop itself stays on the UI thread, where the lists are changed.
            UpdateConnectionStatus();
        }

        /// <summary>
        /// The listener fires when the chosen list's Count changes. It then re-evaluates whether OK
        /// is enabled and renumbers the entries. The two calls after it set that state once for the
        /// starting contents.
        /// </summary>
        public void Initialize()
        {
            CompositeDisposable.Add(new Livet.EventListeners.PropertyChangedEventListener(SelectedMachineList)
            {
                {
                    () => SelectedMachineList.Count,
                    (sender, e) =>
                    {
                        OKCommand.RaiseCanExecuteChanged();
                        RenumberChoicesMachines();
                    }
                }
            });
            OKCommand.RaiseCanExecuteChanged();
            RenumberChoicesMachines();

            if (DoShowMessageNewMachineAdd)
            {
                ShowMessageUtility.ShowInformationMessage(
                    StringTable.Get("MainTable", "Main_NewMachineAdd"),
                    Title,
                    ShowMessageUtility.GetActiveWindow()
                );
            }
        }

        private ViewModelCommand _machineListSelectionChangedCommand;
        public ViewModelCommand MachineListSelectionChangedCommand
        {
            get
            {
                if (_machineListSelectionChangedCommand == null)
                {
                    _machineListSelectionChangedCommand = new ViewModelCommand(MachineListSelectionChanged);
                }
                return _machineListSelectionChangedCommand;
            }
        }

        /// <summary>
        /// Brings SelectedMachineList in line with the check boxes in MachineListForSelection,
        /// matching machines by name. A newly checked machine is appended and a newly unchecked one
        /// is removed; all other entries keep their order.
        /// </summary>
        private void MachineListSelectionChanged()
        {
            foreach (var x in MachineListForSelection)
            {
                var mc = new ChoicesMachine();
                mc.ImageSource = x.ImageSource;
                mc.Info = x.Info;
                // Set to true when a machine with the same name is already in the chosen list.
                var flg = false;
                foreach (var y in SelectedMachineList)
                {
                    if (y.Info.MachineName == mc.Info.MachineName)
                    {
                        flg = true;
                    }
                }
                // Checks the limit again for each machine as the list grows. With three chosen,
                // the first newly checked machine is added; a second one finds four already chosen
                // and is unchecked again.
                if (x.IsSelection && !flg)
                {
                    if (IsEnableSelection)
                    {
                        if (!Models.Model.IsValidMachineName(mc.Info))
                        {
                            ShowMessageUtility.ShowInformationMessage(
                                ""+mc.Info.MachineName+"\n"
                                +"\n"
                                +StringTable.Get("MainTable", "Main_MachineSelect_InvalidName"),
                                Title,
                                ShowMessageUtility.GetActiveWindow()
                            );
                            // The check is undone and the machine is skipped, so an invalid name
                            // never reaches the chosen list.
                            x.IsSelection = false;
                            continue;
                        }
                        mc.IsValidName = Models.Model.IsValidMachineName(mc.Info);
                        mc.Exist = true;
                        mc.IsOnline = x.IsOnline;
                        SelectedMachineList.Add(mc);
                    }
                    else
                    {
                        x.IsSelection = false;
                    }
                }
                // Also reached by a check that was just undone above; flg is false for that
                // machine, so nothing is removed. The loop breaks straight after Remove, so the
                // modified collection is never enumerated again.
                if (!x.IsSelection)
                {
                    if (flg)
                    {
                        foreach (var y in SelectedMachineList)
                        {
                            if (y.Info.MachineName == mc.Info.MachineName)
                            {
                                SelectedMachineList.Remove(y);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True while fewer than four machines are chosen; at four, further checks are refused.
        /// </summary>
        public bool IsEnableSelection => 4 > SelectedMachineList.Count;

        private ViewModelCommand _machineOrderListSelectionChangedCommand;
        public ViewModelCommand MachineOrderListSelectionChangedCommand
        {
            get
            {
                if (_machineOrderListSelectionChangedCommand == null)
                {
                    _machineOrderListSelectionChangedCommand = new ViewModelCommand(MachineOrderListSelectionChanged);
                }
                return _machineOrderListSelectionChangedCommand;
            }
        }

        private void MachineOrderListSelectionChanged()
        {
        }

        /// <summary>
        /// An empty selection is accepted only in simulate mode. Otherwise each chosen entry must
        /// exist and have a valid name; one failing entry disables OK.
        /// </summary>
        protected override bool CanOK()
        {
            if (SelectedMachineList.Count == 0 && !App.IsEnableSimulate)
                return false;
            foreach (var x in SelectedMachineList)
            {
                if (!x.Exist)
                    return false;
                if (!Models.Model.IsValidMachineName(x.Info))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Set by OK and by Cancel, and read by UpdateConnectionStatus before it starts on each
        /// machine.
        /// </summary>
        private bool _isCancelUpdateConnectionStatus = false;
        /// <summary>
        /// Stops the status loop and stores the chosen machines in their display order. It also
        /// stores every machine that was offered, then writes the settings.
        /// </summary>
        protected override void OnPostOK()
        {
            _isCancelUpdateConnectionStatus = true;
            Properties.Settings.Default.ChosenMachines = ChoicesMachineInfo;
            var machines = new List<Models.Model.MachineInfo>();
            foreach (var x in MachineListForSelection)
            {
                machines.Add(x.Info);
            }
            Properties.Settings.Default.InstalledMachines = machines;
            Properties.Settings.Default.Save();
        }

        protected override void OnPostCancel()
        {
            _isCancelUpdateConnectionStatus = true;
        }

        /// <summary>
        /// Checks one machine at a time, in list order. A check already running when OK or Cancel
        /// is pressed still finishes, but no later machine is started.
        /// </summary>
        private async void UpdateConnectionStatus()
        {
            foreach (var machine in MachineListForSelection)
            {
                if (_isCancelUpdateConnectionStatus)
                    break;
                // CheckOnline returns a task, and Task.Run unwraps it, so the awaited value is the
                // bool itself.
                machine.IsOnline = await Task.Run(() => CheckOnline(machine.Info));
                // Copies the status to the matching chosen entry so both lists show the same
                // state. Any runs first, so FirstOrDefault is known to find an entry.
                if (SelectedMachineList.Any(x => x.Info == machine.Info))
                {
                    SelectedMachineList.FirstOrDefault(x => x.Info == machine.Info).IsOnline = machine.IsOnline;
                }
            }
        }

        /// <summary>
        /// Enumerates the installed machines again and finds this one by name. It returns false if
        /// the machine is not found, if the update count cannot be read, or if the timing check
        /// fails. Any exception is sent to telemetry and also gives false.
        /// </summary>
        private async Task<bool> CheckOnline(Models.Model.MachineInfo info)
        {
            try
            {
                foreach (var x in Models.Model.EnumInstalledMachines())
                {
                    if (x.Info.MachineName == info.MachineName)
                    {
                        var api = x.API;
                        // The model's API opens the machine by its name, and reading its update
                        // count selects it. A machine counts as online only if it answers, and
                        // also if closing it then takes under 1500 ms; a slower round still
                        // reports offline.
                        RemoteController con = api.CreateController(x.Info.MachineName);
                        if (con.GetUpdateCount(out uint machine_id))
                        {
                            var now = DateTime.Now;
                            api.DeleteController(con);
                            if ((int)(DateTime.Now - now).TotalMilliseconds < 1500)
                            {
                                return true;
                            }
                        }
                        // Only the first machine with a matching name is tried.
                        break;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
            }
            return false;
        }


        /// <summary>
        /// Builds a new list on each read, in display order, holding the Info of every chosen
        /// entry.
        /// </summary>
        public List<Models.Model.MachineInfo> ChoicesMachineInfo
        {
            get
            {
                var saveData = new List<Models.Model.MachineInfo>();
                foreach (var x in SelectedMachineList)
                {
                    saveData.Add(x.Info);
                }

                return saveData;
            }
        }

        ViewModelCommand _movePrevCommand;
        public ViewModelCommand MovePrevCommand
        {
            get
            {
                if (_movePrevCommand == null)
                {
                    _movePrevCommand = new ViewModelCommand(MovePrev);
                }
                return _movePrevCommand;
            }
        }
        /// <summary>
        /// Moves the first entry marked IsSelection up one place; an entry already at index 0 stays
        /// where it is. For example, an entry at index 2 goes to index 1, and the entries are
        /// renumbered. The loop breaks right after Move, so the changed collection is not
        /// enumerated again.
        /// </summary>
        private void MovePrev()
        {
            foreach (var t in SelectedMachineList.Select((value, index) => new { value, index }))
            {
                if (t.value.IsSelection)
                {
                    if (t.index <= 0)
                        break;
                    SelectedMachineList.Move(t.index, t.index - 1);
                    RenumberChoicesMachines();
                    break;
                }
            }
        }

        ViewModelCommand _moveNextCommand;
        public ViewModelCommand MoveNextCommand
        {
            get
            {
                if (_moveNextCommand == null)
                {
                    _moveNextCommand = new ViewModelCommand(MoveNext);
                }
                return _moveNextCommand;
            }
        }
        /// <summary>
        /// Moves the first entry marked IsSelection down one place, unless it is already last. With
        /// three entries, one at index 1 moves to 2, and one at index 2 stays.
        /// </summary>
        private void MoveNext()
        {
            foreach (var t in SelectedMachineList.Select((value, index) => new { value, index }))
            {
                if (t.value.IsSelection)
                {
                    if (t.index >= SelectedMachineList.Count - 1)
                        break;
                    SelectedMachineList.Move(t.index, t.index + 1);
                    RenumberChoicesMachines();
                    break;
                }
            }
        }

        ViewModelCommand _unregistCommand;
        public ViewModelCommand UnregistCommand
        {
            get
            {
                if (_unregistCommand == null)
                {
                    _unregistCommand = new ViewModelCommand(Unregist);
                }
                return _unregistCommand;
            }
        }
        /// <summary>
        /// Removes only the first entry marked IsSelection and unchecks the equal machine in the
        /// installed list. The loop breaks right after Remove, so the changed collection is not
        /// enumerated again.
        /// </summary>
        private void Unregist()
        {
            foreach (var t in SelectedMachineList)
            {
                if (t.IsSelection)
                {
                    SelectedMachineList.Remove(t);
                    foreach (var x in MachineListForSelection)
                    {
                        if (x.Info.Equals(t.Info))
                        {
                            x.IsSelection = false;
                            break;
                        }
                    }
                    break;
                }
            }
        }

        public bool IsShowInTaskbar { get; set; }
    }
}
