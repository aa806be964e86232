using System.Linq;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using VPDWX.Models;

namespace VPDWX.ViewModels {
    /// <summary>
    /// The tool exchange window's start and slot handlers: the listeners that keep each slot's bur
    /// name, wear and colours up to date, choosing a slot's bur in the selection window, resetting a
    /// slot's work time and assigning a bur to the machine's stocker.
    /// </summary>
    public partial class VmMillingburManageWindow {

        private ViewModelCommand _closeWindowCommand;

        /// <summary>
        /// Called by the window once it is shown: follows the machine's status and its magazine,
        /// then fills the slots.
        /// </summary>
        public void Initialize() {
            CompositeDisposable.Add(new PropertyChangedEventListener(_selectedMachine) {
                { () => _selectedMachine.OperationStatus, BindingProp_State },
                { () => _selectedMachine.SimpleStatus, BindingProp_State },
            });
            foreach (MillingBurStockerInformation stocker in _atcMagazineInfoManager.MillingBurStockerInformations) {
                CompositeDisposable.Add(new PropertyChangedEventListener(stocker) {
                    { () => stocker.TypeNumber, BindingPropertyChanged_DisplayToolNames },
                    { () => stocker.SubIndex, BindingPropertyChanged_DisplayToolNames },
                    { () => stocker.ToolNumber, BindingPropertyChanged_DisplayToolNames },
                    { () => stocker.IsOptimal, BindingDictionaryChanged_WorkTimeStrings },
                });
            }
            foreach (MillingBurInformation bur in _atcMagazineInfoManager.MillingBurInformations) {
                CompositeDisposable.Add(new PropertyChangedEventListener(bur) {
                    { () => bur.Name, BindingPropertyChanged_DisplayToolNames },
                    { () => bur.LifeTime, BindingDictionaryChanged_WorkTimeStrings },
                });
                CompositeDisposable.Add(new CollectionChangedEventListener(bur.WorkTime) { BindingAssitCollectionChgd_WorkTimeStrings });
                CompositeDisposable.Add(new CollectionChangedEventListener(bur.IsOverLifeTime) { BindingAssitCollectionChgd_WorkTimeColor });
                CompositeDisposable.Add(new CollectionChangedEventListener(bur.IsNearLifeTime) { BindingDictionaryChanged_WorkTimeColor });
            }
            CompositeDisposable.Add(new CollectionChangedEventListener(WorkTimeToolTipVisibilities) { BindingAssitCollectionChgd_WorkTimeToolTipVisibilities });
            StatusChanged();
            UpdateDisplayMillingburName();
        }

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public ViewModelCommand CloseWindowCommand {
            get {
                if (_closeWindowCommand == null) {
                    _closeWindowCommand = new ViewModelCommand(CloseWindow);
                }
                return _closeWindowCommand;
            }
        }

        /// <summary>
        /// Each slot shows the name of the bur its stocker holds, and the panel its tool number;
        /// the wear and colours follow the bur.
        /// </summary>
        private void UpdateDisplayMillingburName() {
            for (int i = 0; i < _atcMagazineInfoManager.MillingburStockerSize; i++) {
                if (_atcMagazineInfoManager.IsCleaningToolIndex(i) || _atcMagazineInfoManager.IsDummyPinIndex(i)) {
                    continue;
                }
                uint typeNo = _atcMagazineInfoManager.MillingBurStockerInformations[i].TypeNumber;
                DisplayMillingburNames[i] = typeNo == 0 ? "" : _atcMagazineInfoManager.MillingBurInformations[(int)typeNo - 1].Name;
                _millingBurPanelViewModel.UpdateStockerToolNumber(i);
                _millingBurPanelViewModel.UpdateMillingBurToolTip(i);
            }
            UpdateAllWorkTimeString();
            UpdateAllBackgroundColor();
        }

        /// <summary>
        /// The slot's bur is chosen in the selection window from the burs the slot may take; the
        /// choice goes to the machine.
        /// </summary>
        /// <param name="stockerIndex">マガジンインデックス</param>
        private void SelectMillingbur(string stockerIndex) {
            int index = int.Parse(stockerIndex);
            MillingburNameList[index].MillingBurInformations.Clear();
            CreateMillingburNameList(index, _availableItcToolCount > 1);
            using (var vm = new VmMillingburSelectWindow(MillingburNameList[index].MillingBurInformations.ToList(), index, _selectedMachine)) {
                Messenger.Raise(new TransitionMessage(vm, "millingburselect"));
                if (!vm.IsOK) {
                    return;
                }
                MillingburNameList[index].SelectedMillingbur = vm.SelectedMillingbur;
            }
            ChangeInsertedTool(index);
        }

        /// <summary>
        /// The work time of the bur in the slot starts again from zero; the machine then decides
        /// its life flags anew.
        /// </summary>
        /// <param name="stockerIndex">マガジンインデックス</param>
        private void ResetWorkTime(string stockerIndex) {
            int index = int.Parse(stockerIndex);
            uint typeNo = _atcMagazineInfoManager.MillingBurStockerInformations[index].TypeNumber;
            int subIndex = GetSubIndex(index);
            // As for the wear text: an empty slot, or one past the work times a type keeps, has none.
            if (typeNo == 0 || subIndex > _availableItcToolCount) {
                return;
            }
            MillingBurInformation bur = _atcMagazineInfoManager.MillingBurInformations[(int)typeNo - 1];
            int[] workTimes = bur.WorkTime.ToArray();
            workTimes[subIndex - 1] = 0;
            if (!_selectedMachine.RemoteController.SetToolWorkTime(typeNo, bur.LifeTime, workTimes)) {
                return;
            }
            bur.WorkTime[subIndex - 1] = 0;
            bool[][] near;
            bool[][] over;
            if (_selectedMachine.RemoteController.GetNearToolLifeTime(out near) &&
                _selectedMachine.RemoteController.GetOverToolLifeTime(out over)) {
                bur.IsNearLifeTime[subIndex - 1] = near[typeNo - 1][subIndex - 1];
                bur.IsOverLifeTime[subIndex - 1] = over[typeNo - 1][subIndex - 1];
            }
        }

        /// <summary>
        /// 選択したツールを割り当てる: the stocker (numbered from 1, as the magazine reads it back)
        /// takes the bur type and sub-index; the magazine keeps them once the machine has.
        /// </summary>
        /// <param name="index">マガジンインデックス</param>
        /// <param name="typeNo">ツール名番号</param>
        /// <param name="subIndex">マガジンサブインデックス</param>
        private void SetInsertedTool(int index, uint typeNo, uint subIndex) {
            if (!_selectedMachine.RemoteController.SetInsertedTool((uint)index + 1, typeNo, subIndex)) {
                return;
            }
            _atcMagazineInfoManager.MillingBurStockerInformations[index].TypeNumber = typeNo;
            _atcMagazineInfoManager.MillingBurStockerInformations[index].SubIndex = subIndex;
        }
    }
}
