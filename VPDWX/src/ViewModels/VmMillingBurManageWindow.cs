/*
 * View model for a window that lets each ATC magazine slot of one milling machine pick a tool type
 * from a per-slot candidate list, and shows each slot's work time against its life time. The
 * constructor takes the machine's magazine manager and fills several parallel per-slot collections
 * (candidate lists, wear colors, wear strings, tooltip visibilities, display names) so later
 * refreshes can write to them by slot index. Status changes enable or disable the controls, and
 * clear every selection while the machine is offline. Wear refreshes walk each magazine slot that
 * is neither a cleaning tool nor a dummy pin, update this model's entry for that slot, and ask the
 * bit-layout panel view model to redraw the same slot. Slots map to tool types through TypeNumber:
 * 0 means empty, and n selects MillingBurInformations[n - 1].
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Livet;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Livet.Commands;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.ViewModels.Bur;

namespace VPDWX.ViewModels {
    /// <summary>
    /// ツールの入れ替えウィンドウクラス
    /// </summary>
    public partial class VmMillingburManageWindow : Common.ViewModelBase {

        #region メンバ変数

        /// <summary>
        /// 選択した加工機情報
        /// </summary>
        private MillingMachine _selectedMachine = null;

        /// <summary>
        /// ATCマガジン情報管理クラス
        /// </summary>
        private ATCMagazineInfoManager _atcMagazineInfoManager = null;

        /// <summary>
        /// ツールの利用可能数
        /// </summary>
        private int _availableItcToolCount;

        /// <summary>
        /// 最終取得信号がオフラインか
        /// </summary>
        private bool _bLastStatusOffline = false;

        /// <summary>
        /// ControlEnabled値
        /// </summary>
        private bool _isEnabledControl;

        /// <summary>
        /// ビューモデル ビット配置図
        /// </summary>
        private MillingBurPanelViewModel _millingBurPanelViewModel;

        /// <summary>
        /// 表示ツール数
        /// </summary>
        private int _displayMillingburStockerSize = -1;

        /// <summary>
        /// ツール名のリスト
        /// </summary>
        private DispatcherCollection<DisplayToolList> _millingburNameList =
            new DispatcherCollection<DisplayToolList>(Livet.DispatcherHelper.UIDispatcher);

        /// <summary>
        /// ツール寿命色
        /// </summary>
        private DispatcherCollection<Color> _workTimeColor =
            new DispatcherCollection<Color>(Livet.DispatcherHelper.UIDispatcher);

        /// <summary>
        /// ツール寿命文字列
        /// </summary>
        private DispatcherCollection<string> _workTimeStrings =
            new DispatcherCollection<string>(Livet.DispatcherHelper.UIDispatcher);

        /// <summary>
        /// ツール寿命ToolTip表示
        /// </summary>
        private DispatcherCollection<Visibility> _workTimeToolTipVisibilities =
            new DispatcherCollection<Visibility>(Livet.DispatcherHelper.UIDispatcher);

        /// <summary>
        /// ツール名のリスト
        /// </summary>
        private ObservableSynchronizedCollection<string> _displayMillingburNames =
            new ObservableSynchronizedCollection<string>();

        /// <summary>
        /// ツール選択ボタンの操作制御
        /// </summary>
        private bool _isEnabledToolSelection = true;

        #endregion
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ  引数には選択した加工機情報を渡す
        /// </summary>
        /// <param name="selectedMachine">選択した加工機情報</param>
        public VmMillingburManageWindow(MillingMachine selectedMachine) {
            // The machine is kept for status checks, the window title and the edit window; the
            // magazine manager it exposes supplies all slot and tool data used below.
            _selectedMachine = selectedMachine;
            _atcMagazineInfoManager = selectedMachine.ATCMagazineInfoManager;
            // Upper bound for a slot's sub-index; slots whose sub-index exceeds it get default
            // colors and a hidden tooltip in the wear refreshes.
            _availableItcToolCount = _atcMagazineInfoManager.SameToolTypeSize;
            // 表示マガジン数
            _displayMillingburStockerSize = _atcMagazineInfoManager.MillingburStockerSize - 1;
            // The panel gets the same manager and the same reduced slot count as the per-slot
            // lists below.
            _millingBurPanelViewModel = new MillingBurPanelViewModel(_atcMagazineInfoManager, _displayMillingburStockerSize);
            // ウィンドウタイトル
            Title = StringTable.Get("MillingburManageTable", "MillingburManage_Title") + " - " + _selectedMachine.PrinterName;
            // 表示用リストの初期化
            for (int i = 0; i < _displayMillingburStockerSize; i++) {
                // One placeholder per displayed slot in every parallel collection, so refresh code
                // can assign by index (for example WorkTimeColor[index] = ...) instead of adding.
                // With a magazine size of 1 or less, no placeholders are added.
                _millingburNameList.Add(new DisplayToolList());
                _workTimeStrings.Add("");
                WorkTimeColor.Add(Colors.Transparent);
                _workTimeToolTipVisibilities.Add(Visibility.Collapsed);
                _displayMillingburNames.Add("");
            }
        }
        #endregion

        #region プライベートメソッド

        #region 画面制御
        /// <summary>
        /// 加工機ステータスが変更された時に呼ばれる
        /// </summary>
        private void StatusChanged() {
            // ツール選択操作更新
            UpdateEnableSelectTool();
            // オフラインのとき
            if (_selectedMachine.IsOperationStatusOffline) {
                // When offline, the flag is set so the next online status redraws the panel, the
                // controls are locked, and every slot's candidate list and selection are emptied.
                // Tool selection was already updated above, because it uses a different offline
                // flag.
                _bLastStatusOffline = true;
                IsEnabledControl = false;
                Clear();
                return;
            }
            // 準備中・終了・メンテナンス中のとき
            if (_selectedMachine.IsOperationStatusReady ||
                _selectedMachine.IsOperationStatusFinish ||
                _selectedMachine.IsOperationStatusMaintenance) {
                // Controls are editable only while the machine is ready, finished or in
                // maintenance; any other online state locks them without clearing anything.
                IsEnabledControl = true;
            } else {
                IsEnabledControl = false;
            }
            // 最終取得信号がオフラインだったとき（再接続時）
            if (_bLastStatusOffline) {
                _bLastStatusOffline = true;
                // ツール入替ウィンドウ
                for (int i = 0; i < _atcMagazineInfoManager.MillingburStockerSize; i++) {
                    // After a reconnect, the panel's tool numbers and their colors are redrawn for
                    // each slot that is not a cleaning tool or dummy pin.
                    if (!_atcMagazineInfoManager.IsCleaningToolIndex(i) &&
                        !_atcMagazineInfoManager.IsDummyPinIndex(i)) {
                        // ツールのビットに対して背景色の更新
                        _millingBurPanelViewModel.UpdateStockerToolNumber(i);
                        _millingBurPanelViewModel.UpdateStockerToolNumberColor(i);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// 選択したツール情報をクリア
        /// </summary>
        private void Clear() {
            // ツール入替ウィンドウ
            for (int i = 0; i < _atcMagazineInfoManager.MillingburStockerSize; i++) {
                if (!_atcMagazineInfoManager.IsCleaningToolIndex(i) &&
                    !_atcMagazineInfoManager.IsDummyPinIndex(i)) {
                    // Both the selection and every candidate are dropped; a later
                    // CreateMillingburNameList call for this slot starts again from an empty list.
                    MillingburNameList[i].SelectedMillingbur = null;
                    MillingburNameList[i].MillingBurInformations.Clear();
                }
            }
        }
        #endregion

        #region 画面更新
        /// <summary>
        /// ツールの背景色を更新
        /// </summary>
        private void UpdateAllBackgroundColor() {
            // ツール入替ウィンドウ
            for (int i = 0; i < _atcMagazineInfoManager.MillingburStockerSize; i++) {
                // For each real slot, the wear color in this window is set first, then the panel's
                // number color and circular progress for the same slot are refreshed.
                if (!_atcMagazineInfoManager.IsCleaningToolIndex(i) &&
                    !_atcMagazineInfoManager.IsDummyPinIndex(i)) {
                    // ツールの背景色
                    UpdateBackgroundColor(i);
                    // ツールのビットに対して背景色の更新
                    _millingBurPanelViewModel.UpdateStockerToolNumberColor(i);
                    // ツールのビットに対して更新
                    _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfo(i);
                }
            }
        }

        /// <summary>
        /// ツールの背景色を更新
        /// </summary>
        /// <param name="index">マガジンインデックス</param>
        private void UpdateBackgroundColor(int index) {
            // ツール名番号
            UInt32 typeNo = _atcMagazineInfoManager.MillingBurStockerInformations[index].TypeNumber;
            // TypeNumber 0 means the slot is empty and leaves bur null; otherwise the number is
            // 1-based, so type 3 reads MillingBurInformations[2].
            MillingBurInformation bur = null;
            if (typeNo != 0) {
                bur = _atcMagazineInfoManager.MillingBurInformations[(int)typeNo - 1];
            }
            // 選択したツール
            string displayMillingburNames = DisplayMillingburNames[index];

            // マガジンサブインデックス
            int subIndex = GetSubIndex(index);
            // 設定値がなければデフォルト色・文字列
            if (bur == null || string.IsNullOrEmpty(bur.Name)) {
                // Empty slots and unnamed types fall back to the default color and a blank wear
                // string.
                WorkTimeColor[index] = ColorDefinition.Get(ColorDefinitions.WorkTimeBackgroundColor.DEFAULT);
                WorkTimeStrings[index] = "";
                return;
            }
            // 利用可能なインデックス数にあるかどうか
            if (subIndex > _availableItcToolCount) {
                // 利用可能なインデックス数より大きい場合は、デフォルト色・文字列
                WorkTimeColor[index] = ColorDefinition.Get(ColorDefinitions.WorkTimeBackgroundColor.DEFAULT);
                // A sub-index above the usable count is treated like an empty slot and gets the
                // default color and a blank string.
                WorkTimeStrings[index] = "";
                return;
            }
            // ツール寿命が過ぎた
            if (bur.IsOverLifeTime[subIndex - 1]) {
                // The 1-based sub-index picks this slot's own entry in the per-tool arrays; for
                // example, the second holder of a pair reads IsOverLifeTime[1]. Over-life takes
                // priority over near-life, and these paths leave the wear string unchanged.
                WorkTimeColor[index] = ColorDefinition.Get(ColorDefinitions.WorkTimeBackgroundColor.OVER);
                return;
            }
            // ツール寿命間近
            if (bur.IsNearLifeTime[subIndex - 1]) {
                // Near-life is checked only when the life is not already exceeded.
                WorkTimeColor[index] = ColorDefinition.Get(ColorDefinitions.WorkTimeBackgroundColor.NEAR);
                return;
            }

            // デフォルト色
            WorkTimeColor[index] = ColorDefinition.Get(ColorDefinitions.WorkTimeBackgroundColor.DEFAULT);
        }

        /// <summary>
        /// 選択できるツール情報をリストに入れる
        /// </summary>
        /// <param name="index">マガジンインデックス</param>
        /// <param name="bIntelligent">インテリジェントか</param>
        private void CreateMillingburNameList(int index, bool bIntelligent) {
            // 空白入れておく
            MillingBurInformation blank = new MillingBurInformation(0, _availableItcToolCount);
            // Every candidate list starts with a nameless entry, which gives an empty choice;
            // named types are appended after it in manager order. The method only appends, and
            // Clear is what empties a slot's list.
            blank.Name = "";
            MillingburNameList[index].MillingBurInformations.Add(blank);

            foreach (MillingBurInformation bur in _atcMagazineInfoManager.MillingBurInformations) {
                // Unnamed types are never offered.
                if (string.IsNullOrEmpty(bur.Name)) continue;
                bool bReallySelected = false;
                // 選択拒否チェック
                for (int toolNumber = 0; toolNumber < _atcMagazineInfoManager.MillingburStockerSize; toolNumber++) {
                    // クリーニングツール・ダミーピンは除く
                    if (_atcMagazineInfoManager.IsCleaningToolIndex(toolNumber) ||
                        _atcMagazineInfoManager.IsDummyPinIndex(toolNumber)) {
                        continue;
                    }
                    // ツール名番号
                    UInt32 typeNo = _atcMagazineInfoManager.MillingBurStockerInformations[toolNumber].TypeNumber;
                    // An empty slot blocks no type.
                    if (typeNo == 0) continue;
                    // ツール名が同じ
                    if (bur.TypeNumber == typeNo) {
                        // 選択先がツール番号が違えば
                        if (_atcMagazineInfoManager.MillingBurStockerInformations[toolNumber].ToolNumber !=
                            _atcMagazineInfoManager.MillingBurStockerInformations[index].ToolNumber) {
                            // ツール名選択NG
                            bReallySelected = true;
                            // The type is already held by a slot with a different tool number, so
                            // it is withheld from this slot; slots that share this slot's tool
                            // number do not block it. For example, if slot 0 has tool number 1 and
                            // type 5, slot 3 with tool number 4 is not offered type 5, but slot 0
                            // still is.
                            break;
                        }
                    }
                }
                // ツール名がかぶっていたらNG
                if (bReallySelected) {
                    continue;
                }
                // ツール名リストに追加
                MillingburNameList[index].MillingBurInformations.Add(bur);
            }
        }

        /// <summary>
        /// インデックスからツール名変更
        /// </summary>
        /// <param name="index">マガジンインデックス</param>
        private void ChangeInsertedTool(int index) {
            // Acts only when a selection exists and its type differs from the type the slot
            // already holds, so re-selecting the current type writes nothing.
            if (MillingburNameList[index].SelectedMillingbur != null &&
                MillingburNameList[index].SelectedMillingbur.TypeNumber !=
                _atcMagazineInfoManager.MillingBurStockerInformations[index].TypeNumber) {
                // 選択したツール名番号
                uint typeNo = MillingburNameList[index].SelectedMillingbur.TypeNumber;
                // マガジンサブインデックス
                uint subIndex = (uint)GetSubIndex(index);

                // Emptyの場合はサブインデックス番号リセット
                if (typeNo == 0) {
                    // Choosing the empty type 0 also sends sub-index 0 in place of the slot's
                    // computed position.
                    subIndex = 0;
                }
                // 選択したツールを割り当てる
                SetInsertedTool(index, typeNo, subIndex);
            }
        }

        #endregion

        /// <summary>
        /// ビューモデル ビット配置図
        /// </summary>
        public MillingBurPanelViewModel MillingBurPanelViewModel {
            get => _millingBurPanelViewModel;
            set {
                // Assigning the same instance raises no change notification.
                if (_millingBurPanelViewModel == value) {
                    return;
                }
                _millingBurPanelViewModel = value;
                RaisePropertyChanged("MillingBurPanelViewModel");
            }
        }

        /// <summary>
        /// ツール寿命文字列
        /// </summary>
        public DispatcherCollection<string> WorkTimeStrings {
            get => _workTimeStrings;
            private set {
                // Only this class can replace the instance; the refreshes change its items in
                // place.
                _workTimeStrings = value;
                RaisePropertyChanged("WorkTimeStrings");
            }
        }

        /// <summary>
        /// ツール寿命文字列を更新
        /// </summary>
        private void UpdateAllWorkTimeString() {
            // ツール入替ウィンドウ
            for (int i = 0; i < _atcMagazineInfoManager.MillingburStockerSize; i++) {
                // Same slot walk as the color refresh, except that the wear text is updated before
                // the panel's number color and progress display.
                if (!_atcMagazineInfoManager.IsCleaningToolIndex(i) &&
                   !_atcMagazineInfoManager.IsDummyPinIndex(i)) {
                    // ツール寿命文字列を更新
                    UpdateWorkTimeString(i);
                    // ツールのビットに対して背景色の更新
                    _millingBurPanelViewModel.UpdateStockerToolNumberColor(i);
                    // ツールのビットに対して更新
                    _millingBurPanelViewModel.UpdateMillingBurCircularProgressBarInfo(i);
                }
            }
        }

        /// <summary>
        /// ツール寿命文字列を更新
        /// </summary>
        /// <param name="stockerIndex">マガジンインデックス</param>
        private void UpdateWorkTimeString(int stockerIndex) {
            // マガジンサブインデックス
            int subIndex = GetSubIndex(stockerIndex);
            // 利用可能なインデックス数にあるかどうか
            if (subIndex > _availableItcToolCount) {
                // 利用可能なインデックス数より大きい場合は、ToolTip非表示
                WorkTimeToolTipVisibilities[stockerIndex] = Visibility.Collapsed;
                // Only the tooltip is hidden here; the wear string keeps its previous text.
                return;
            }

            // ツール名番号
            UInt32 typeNo = _atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].TypeNumber;
            // Same type-number mapping as the color refresh: 0 is empty, otherwise
            // MillingBurInformations[typeNo - 1].
            MillingBurInformation bur = null;
            if (typeNo != 0) {
                bur = _atcMagazineInfoManager.MillingBurInformations[(int)typeNo - 1];
            }
            // 設定値がなければToolTip非表示
            if (bur == null || string.IsNullOrEmpty(bur.Name)) {
                WorkTimeToolTipVisibilities[stockerIndex] = Visibility.Collapsed; ;
                return;
            }
            // ツール用切断秒数を文字列に変換
            int workTime = bur.WorkTime[subIndex - 1];
            int lifeTime = bur.LifeTime;
            WorkTimeStrings[stockerIndex] = ExtensionMethods.ToStringSecToHourMinute((uint)workTime, "D3", "D2", "h", "m") + " / " +
                                            ExtensionMethods.ToStringSecToHourMinute((uint)lifeTime, "D3", "D2", "h", "m");
            // The tooltip becomes visible only after a string has been written for a named,
            // in-range slot.
            WorkTimeToolTipVisibilities[stockerIndex] = Visibility.Visible; ;
        }

        /// <summary>
        /// ToolTip表示/非表示
        /// </summary>
        public DispatcherCollection<Visibility> WorkTimeToolTipVisibilities {
            get => _workTimeToolTipVisibilities;
            set {
                _workTimeToolTipVisibilities = value;
                RaisePropertyChanged("WorkTimeToolTipVisibilities");
            }
        }

        /// <summary>
        /// ストッカーのサブインデックスを取得
        /// ◯◯番 単体なら 1  2本連結なら 1番目が1 2番目が2
        /// </summary>
        /// <param name="stockerIndex">ストッカーインデックス</param>
        /// <returns>サブインデックス</returns>
        private int GetSubIndex(int stockerIndex) {
            // ストッカーのサブインデックス
            // ◯◯番 単体なら 1  2本連結なら 1番目が1 2番目が2
            int subIndex = 0;
            // ツール番号
            uint toolNumber = _atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].ToolNumber;
            // ツール数をカウントしていく
            for (int i = 0; i <= stockerIndex; i++) {
                // Counts the slots from 0 through stockerIndex that have the same tool number,
                // which gives a 1-based position. For tool numbers [1, 2, 2, 3], slot 2 gets 2 and
                // slot 1 gets 1; a tool held in a single slot always gets 1.
                if (_atcMagazineInfoManager.MillingBurStockerInformations[i].ToolNumber == toolNumber) {
                    subIndex++;
                }
            }
            // Never below 1 for a valid index, because the slot itself is counted.
            return subIndex;
        }

        /// <summary>
        /// ツール名のリスト
        /// </summary>
        public ObservableSynchronizedCollection<string> DisplayMillingburNames {
            get => _displayMillingburNames;
            set {
                // Replacing the collection raises no change notification, so a bound view keeps
                // reading the old instance.
                _displayMillingburNames = value;
            }
        }

        /// <summary>
        /// ツール選択ボタン操作制御
        /// </summary>
        public bool IsEnabledToolSelection {
            get => _isEnabledToolSelection;
            private set {
                // Equal values are ignored, so bindings are notified only on real changes; the
                // other guarded setters below follow the same rule.
                if (_isEnabledToolSelection == value) {
                    return;
                }
                _isEnabledToolSelection = value;
                RaisePropertyChanged("IsEnabledToolSelection");
            }
        }

        /// <summary>
        /// ツール選択ボタンの操作を更新
        /// </summary>
        private void UpdateEnableSelectTool() {
            // オフラインの場合
            // 切り替え操作 NG
            if (_selectedMachine.IsSimpleStatusOffline) {
                // Uses the simple-status offline flag, not the operation-status flag checked in
                // StatusChanged; any other state re-enables selection.
                IsEnabledToolSelection = false;
                return;
            }
            IsEnabledToolSelection = true;
        }



        #endregion

        #region Public Property
        /// <summary>
        /// ウィンドウタイトル
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// ControlEnabled値
        /// </summary>
        public bool IsEnabledControl {
            get => _isEnabledControl;
            set {
                if (_isEnabledControl == value) {
                    return;
                }
                // StatusChanged drives this value from the machine's operation status.
                _isEnabledControl = value;
                RaisePropertyChanged("IsEnabledControl");
            }
        }

        /// <summary>
        /// 表示ツール数
        /// </summary>
        public int DisplayMillingburStockerSize {
            get => _displayMillingburStockerSize;
            set {
                if (_displayMillingburStockerSize == value) {
                    return;
                }
                // Set in the constructor to the magazine size minus one; changing it later does
                // not resize the per-slot collections.
                _displayMillingburStockerSize = value;
                RaisePropertyChanged("DisplayMillingburStockerSize");
            }
        }

        /// <summary>
        /// ツール名のリスト
        /// </summary>
        public DispatcherCollection<DisplayToolList> MillingburNameList {
            get => _millingburNameList;
            set {
                if (_millingburNameList == value) {
                    return;
                }
                // Replacing the list swaps the whole per-slot set; refreshes index into whichever
                // instance is current.
                _millingburNameList = value;
                RaisePropertyChanged("MillingburNameList");
            }
        }

        /// <summary>
        /// ツール寿命色
        /// </summary>
        public DispatcherCollection<Color> WorkTimeColor {
            // Get-only: entries are overwritten in place by slot index, which relies on the
            // placeholders added in the constructor.
            get => _workTimeColor;
        }

        #endregion

        #region Command
        #region SelectMillingbur 選択したツールを割り当てる用
        /// <summary>
        /// 選択したツールを割り当てる用Command
        /// </summary>
        private ListenerCommand<string> _selectMillingburCommand;

        /// <summary>
        /// 選択したツールを割り当てるCommand取得
        /// </summary>
        public ListenerCommand<string> SelectMillingburCommand {
            get {
                if (_selectMillingburCommand == null) {
                    // Created on first access and reused afterwards; the command's string
                    // parameter is passed unchanged to SelectMillingbur.
                    _selectMillingburCommand = new ListenerCommand<string>(SelectMillingbur);
                }
                return _selectMillingburCommand;
            }
        }
        #endregion

        #region ResetWorkTimeCommand ツール寿命をリセット
        /// <summary>
        /// ツール寿命をリセット
        /// </summary>
        private ListenerCommand<string> _resetWorkTimeCommand;

        /// <summary>
        /// ツール寿命をリセット
        /// </summary>
        public ListenerCommand<string> ResetWorkTimeCommand {
            get {
                if (_resetWorkTimeCommand == null) {
                    // Created once on first access; the command's string parameter is handed to
                    // ResetWorkTime.
                    _resetWorkTimeCommand = new ListenerCommand<string>(ResetWorkTime);
                }
                return _resetWorkTimeCommand;
            }
        }
        #endregion

        #region MillingburEditCommand
        /// <summary>
        /// ツール編集画面表示用
        /// </summary>
        private ViewModelCommand _millingburEditCommand;

        /// <summary>
        /// ツール編集画面表示用
        /// </summary>
        public ViewModelCommand MillingburEditCommand {
            get {
                if (_millingburEditCommand == null) {
                    _millingburEditCommand = new ViewModelCommand(MillingBurEdit);
                }
                return _millingburEditCommand;
            }
        }

        /// <summary>
        /// ツール編集画面表示
        /// </summary>
        private void MillingBurEdit() {
            // The edit window's view model is created for the same machine and disposed by the
            // using block when Raise returns. The view must handle the "millingburedit" message
            // key for the window to appear.
            using (var modalVM = new VmMillingburEditWindow(_selectedMachine)) {
                Messenger.Raise(new TransitionMessage(modalVM, "millingburedit"));
            }
        }
        #endregion
        #endregion

        #region Command Handler
        /// <summary>
        /// 閉じるボタンを押したときの処理
        /// </summary>
        private bool _canClose;

        /// <summary>
        /// 閉じるボタンを押したときの処理
        /// </summary>
        public bool CanClose {
            get => _canClose;
            set {
                if (_canClose == value) {
                    return;
                }
                // A change notification is raised only when the value actually flips.
                _canClose = value;
                RaisePropertyChanged("CanClose");
            }
        }
        #endregion

        #region binding
        /// <summary>
        /// 選択保管庫からツール名を取り出しバインディング
        /// </summary>
        private void BindingPropertyChanged_DisplayToolNames(object s, System.ComponentModel.PropertyChangedEventArgs e) {
            // The sender and arguments are ignored; any property change triggers a full
            // display-name refresh.
            UpdateDisplayMillingburName();
        }
        /// <summary>
        /// ツール寿命文字列を更新
        /// </summary>
        private void BindingDictionaryChanged_WorkTimeStrings(object s, PropertyChangedEventArgs e) {
            // This handler and the two below ignore their arguments and refresh every slot, not
            // only the one that changed.
            UpdateAllWorkTimeString();
        }

        /// <summary>
        /// ツール寿命文字列を更新
        /// </summary>
        private void BindingAssitCollectionChgd_WorkTimeStrings(object s, NotifyCollectionChangedEventArgs e) {
            UpdateAllWorkTimeString();
        }

        /// <summary>
        /// ツールの色を更新
        /// </summary>
        private void BindingAssitCollectionChgd_WorkTimeColor(object s, NotifyCollectionChangedEventArgs e) {
            // The color handlers likewise ignore their arguments and recompute the colors of all
            // real slots.
            UpdateAllBackgroundColor();
        }

        /// <summary>
        /// ツールの色を更新
        /// </summary>
        private void BindingDictionaryChanged_WorkTimeColor(object s, NotifyCollectionChangedEventArgs e) {
            UpdateAllBackgroundColor();
        }

        /// <summary>
        /// ステータスの変更
        /// </summary>
        private void BindingProp_State(object sender, PropertyChangedEventArgs e) {
            // Any property change on the observed source re-runs the whole status evaluation.
            StatusChanged();
        }

        /// <summary>
        /// 画面表示切替
        /// </summary>
        private void BindingAssitCollectionChgd_WorkTimeToolTipVisibilities(object s, NotifyCollectionChangedEventArgs e) {
            // Only re-announces the property so that bindings re-read the collection; no values
            // are recomputed.
            RaisePropertyChanged("WorkTimeToolTipVisibilities");
        }
        #endregion

        #region UI
        #region CloseWindow　″ウィンドウを閉じる″
        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        private void CloseWindow() {
            // Closing goes through the messenger with the "WindowAction" key, which the view must
            // map to a window close.
            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "WindowAction"));
        }
        #endregion
        #endregion

        #region 内部クラス
        /// <summary>
        /// 選択したツールと選択できるツールのまとめクラス
        /// </summary>
        public class DisplayToolList : NotificationObject {
            // 選択したツール
            private MillingBurInformation _selectedBur = null;

            /// <summary>
            /// ツールリスト
            /// </summary>
            public DispatcherCollection<MillingBurInformation> MillingBurInformations {
                get => _millingBurInformations;
                set {
                    // This setter and the one below notify even when the same value is assigned.
                    _millingBurInformations = value;
                    RaisePropertyChanged("MillingBurInformations");
                }
            }

            /// <summary>
            /// 選択したツール
            /// </summary>
            public MillingBurInformation SelectedMillingbur {
                get => _selectedBur;
                set {
                    // Setting null clears the slot's selection, as Clear does when the machine
                    // goes offline.
                    _selectedBur = value;
                    RaisePropertyChanged("SelectedMillingbur");
                }
            }

            // ツールリスト
            private DispatcherCollection<MillingBurInformation> _millingBurInformations =
                new DispatcherCollection<MillingBurInformation>(Livet.DispatcherHelper.UIDispatcher);
        }

        #endregion

    }
}
