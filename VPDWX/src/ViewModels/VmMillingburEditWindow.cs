/*
 * Backs a window for editing the milling bur entries of one milling machine: a list of tools, the
 * name, life time and per-slot work times of the selected entry, and Save, Add and Delete
 * commands. The machine's ATC magazine manager is the shared model, and each entry is found by a
 * one-based type number at MillingBurInformations[typeNumber - 1]. Edit fields hold times as
 * strings, split into an hours part and a two-digit minutes part. Save and Add parse them back to
 * seconds and send them through the machine's RemoteController, changing the local model only
 * after the machine accepts each call, then re-read the near and over life-time flags. Commands
 * are enabled by the selection, by the machine being Ready or Finish, and, for Save, by the
 * validation errors the setters record.
 */
namespace VPDWX.ViewModels
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Windows;

    using Livet;
    using Livet.Commands;
    using Livet.Messaging;
    using Livet.Messaging.Windows;
    using Livet.EventListeners;

    using VPDWX.Utilities;

    #endregion

    public partial class VmMillingburEditWindow : VPDWX.Common.ViewModelBase
    {
        /// <summary>
        /// Fixes the number of work-time slots held by WorkTimeH, WorkTimeM and each
        /// DisplayToolInformation at 3. The count actually used comes from _availableItcToolCount
        /// and may be smaller.
        /// </summary>
        private const uint MAX_ITC_TOOL_COUNT = 3;
        #region Member Property

        /// <summary>
        /// 選択されているフライス盤
        /// </summary>
        private Models.MillingMachine _selectedMachine = null;

        /// <summary>
        /// ATCマガジンの情報
        /// </summary>
        private Models.ATCMagazineInfoManager _atcMagazineInfoManager = null;

        /// <summary>
        /// クリーニングツールのタイプ番号 0の時はクリーニングツールが無い
        /// </summary>
        private int _cleaningToolTypeNumber = 0;

        /// <summary>
        /// クリーニングツールの名前
        /// </summary>
        private string _cleaningToolName;

        /// <summary>
        /// 一覧から選択されている列
        /// </summary>
        private int _selectedIndex = -1;

        /// <summary>
        /// ツールの種類
        /// </summary>
        private int _toolTypeSize = 0;

        /// <summary>
        /// ITCで使用可能なツールの数
        /// </summary>
        private int _availableItcToolCount = 0;

        /// <summary>
        /// 編集できるか
        /// </summary>
        private bool _isEnableEdit = false;

        /// <summary>
        /// ツール名の表示及び編集
        /// </summary>
        private string _toolName;

        /// <summary>
        /// 寿命時間の表示及び編集(下二桁を除いた値)
        /// </summary>
        private string _lifeTimeH;

        /// <summary>
        /// 寿命時間の表示及び編集(下二桁をの値)
        /// </summary>
        private string _lifeTimeM;

        /// <summary>
        /// セーブコマンド
        /// </summary>
        private ViewModelCommand _saveCommand;

        /// <summary>
        /// 追加コマンド
        /// </summary>
        private ViewModelCommand _addCommand;

        /// <summary>
        /// 消去コマンド
        /// </summary>
        private ViewModelCommand _deleteCommand;

        /// <summary>
        /// ツール一覧表示
        /// </summary>
        private DispatcherCollection<DisplayToolInformation> _displayToolInformationList = new DispatcherCollection<DisplayToolInformation>(DispatcherHelper.UIDispatcher);


        /// <summary>
        /// 使用時間の表示及び編集(下二桁を除いた値)
        /// </summary>
        private ObservableSynchronizedCollection<string> _workTimeH = new ObservableSynchronizedCollection<string>();

        /// <summary>
        /// 使用時間の表示及び編集(下二桁をの値)
        /// </summary>
        private ObservableSynchronizedCollection<string> _workTimeM = new ObservableSynchronizedCollection<string>();

        /// <summary>
        /// 新規登録の名称の変換式
        /// </summary>
        private readonly string _newNameFormat = "New bur {0:00}";

        #endregion

        /// <summary>
        /// Reads the magazine settings once from the machine passed in; nothing in this class reads
        /// them again afterwards.
        /// </summary>
        public VmMillingburEditWindow(Models.MillingMachine selectedMachine)
        {
            // 選択フライス盤を設定
            _selectedMachine = selectedMachine;

            // ATCマガジンの情報を取得
            _atcMagazineInfoManager = _selectedMachine.ATCMagazineInfoManager;

            // A value of 0 means the magazine has no cleaning tool; any other value is its
            // one-based type number.
            _cleaningToolTypeNumber = _atcMagazineInfoManager.TypeNumberOfCleaningTool;
            // Counts the milling bur types. When a cleaning tool exists it is reduced by one
            // below, so CreateNewName only tries as many names as there are bur slots.
            _toolTypeSize = _atcMagazineInfoManager.ToolTypeSize;
            // Sets how many work-time slots each bur uses. Every later loop over work times runs
            // up to this value.
            _availableItcToolCount = _atcMagazineInfoManager.SameToolTypeSize;

            // クリーニングツールが有る場合のみ
            if (_cleaningToolTypeNumber != 0)
            {
                // 使用できるミリングバーの種類は一つ減らす
                _toolTypeSize--;
                // Type numbers are one-based, so cleaning tool number 10 reads list index 9. The
                // stored name lets IsRegisteredMillingBur exclude that entry.
                _cleaningToolName = _atcMagazineInfoManager.MillingBurInformations[_cleaningToolTypeNumber - 1].Name;
            }


            // Title raises no change notification, so it is set here before any binding reads it.
            Title = Utilities.StringTable.Get("MillingburEditTable", "MillingburEdit_Title") + " - " + _selectedMachine.PrinterName;

            //  WorkTimeの操作用に確保
            for (int index = 0; index < MAX_ITC_TOOL_COUNT; index++)
            {
                // Pre-fills all three slots so UpdateMillingburInformation can assign by index
                // without adding items.
                _workTimeH.Add("");
                _workTimeM.Add("");
            }

        }

        /// <summary>
        /// ツールの情報を編集用のObservableCollectionに追加
        /// </summary>
        private void AddToolInfomation(Models.MillingBurInformation burInfo)
        {
            // The slot count passed here pre-fills WorkTime with three zeros, so the loop below
            // can assign by index.
            DisplayToolInformation toolInfo = new DisplayToolInformation(MAX_ITC_TOOL_COUNT);
            toolInfo.TypeNumber = burInfo.TypeNumber;
            toolInfo.Name = burInfo.Name;
            toolInfo.LifeTime = burInfo.LifeTime;

            // Copies at most min(_availableItcToolCount, burInfo.WorkTime.Count) values. For
            // example, with 2 slots and a WorkTime of length 1, slot 0 is copied and slots 1 and 2
            // stay 0.
            int count = _availableItcToolCount;
            for (int index = 0; index < count; index++)
            {
                if (burInfo.WorkTime.Count <= index)
                {
                    break;
                }
                toolInfo.WorkTime[index] = burInfo.WorkTime[index];
            }

            DisplayToolInformationList.Add(toolInfo);
        }

        /// <summary>
        /// Plain auto-property; changing it later raises no notification.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 選択ツール情報一覧
        /// </summary>
        public DispatcherCollection<DisplayToolInformation> DisplayToolInformationList { get { return _displayToolInformationList; } }

        /// <summary>
        /// 選択されているリストの行
        /// </summary>
        public int SelectedIndex
        {
            // The index points into DisplayToolInformationList; -1 means no row is selected.
            get { return _selectedIndex; }
            // Notifies only on a real change. Setting the index does not reload the edit fields or
            // the command states; that happens in the handler that calls UpdateEnableEdit and
            // UpdateMillingburInformation.
            set
            {
                if (_selectedIndex == value)
                {
                    return;
                }
                _selectedIndex = value;
                RaisePropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// Loads the edit fields for the selected row. Assigning them goes through the setters, so
        /// CheckInputTime re-validates the time fields and CheckToolName runs on the name.
        /// </summary>
        private void UpdateMillingburInformation()
        {
            // With no selection, the fields are reset to a blank name and zero times in the padded
            // "000"/"00" form, so they are never left empty.
            if (SelectedIndex < 0)
            {
                ToolName = "";
                LifeTimeH = "000";
                LifeTimeM = "00";
                for (int index = 0; index < WorkTimeH.Count; index++)
                {
                    WorkTimeH[index] = "000";
                    WorkTimeM[index] = "00";
                }

                return;
            }

            // The placeholder row " <New Bur> " gets the same blank defaults, giving Add a clean
            // starting form.
            if (DisplayToolInformationList[SelectedIndex].Name == " <New Bur> ")
            {
                ToolName = "";
                LifeTimeH = "000";
                LifeTimeM = "00";
                for (int index = 0; index < WorkTimeH.Count; index++)
                {
                    WorkTimeH[index] = "000";
                    WorkTimeM[index] = "00";
                }
                return;
            }

            // The values are read from the magazine model by type number, not from the display
            // row. The fields therefore show what the machine last accepted.
            int typeNumber = (int)DisplayToolInformationList[_selectedIndex].TypeNumber;
            Models.MillingBurInformation miburInfo = _atcMagazineInfoManager.MillingBurInformations[typeNumber - 1];
            ToolName = miburInfo.Name;
            // The lifetime in seconds is split into an hours string padded to three digits and a
            // minutes string padded to two digits. Save and Add reverse this with HoursToSeconds
            // plus MinutesToSeconds.
            LifeTimeH = miburInfo.LifeTime.ToStringSecToTotalHours("D3");
            LifeTimeM = miburInfo.LifeTime.ToStringSecToMinutes("D2");
            for (int index = 0; index < _availableItcToolCount; index++)
            {
                // Stops at the number of fixed UI slots, 3, even if _availableItcToolCount were
                // larger.
                if (WorkTimeH.Count <= index)
                {
                    break;
                }
                WorkTimeH[index] = miburInfo.WorkTime[index].ToStringSecToTotalHours("D3");
                WorkTimeM[index] = miburInfo.WorkTime[index].ToStringSecToMinutes("D2");
            }
        }

        /// <summary>
        /// 編集できるフラグ
        /// </summary>
        public bool IsEnableEdit
        {
            get { return _isEnableEdit; }
            set
            {
                if (_isEnableEdit == value)
                {
                    return;
                }
                _isEnableEdit = value;
                RaisePropertyChanged("IsEnableEdit");
            }
        }

        private void UpdateEnableEdit()
        {
            // Editing is allowed whenever any row is selected, including the placeholder row.
            IsEnableEdit = (SelectedIndex >= 0);
        }

        /// <summary>
        /// ツールの名前
        /// </summary>
        public string ToolName
        {
            get
            {
                return _toolName;
            }

            set
            {
                if (_toolName == value)
                {
                    return;
                }
                _toolName = value;
                RaisePropertyChanged("ToolName");
                // Runs after the change notification, so the check sees the new _toolName.
                CheckToolName();
            }
        }

        /// <summary>
        /// Checks only the length: empty text records an error under targetName, which makes
        /// HasErrors true and disables Save; any non-empty text clears that error. The content is
        /// not checked here.
        /// </summary>
        private void CheckInputTime(string targetName, string value)
        {
            if (value.Length < 1)
            {
                // 入力エラー
                AddError(targetName, VPDWX.Utilities.StringTable.Get("MillingburEditTable", "MillingburEdit_InputInteger"));
            }
            else
            {
                RemoveError(targetName);
            }
        }

        /// <summary>
        /// ツールの寿命時間の時間
        /// </summary>
        public string LifeTimeH
        {
            get
            {
                return _lifeTimeH;
            }
            set
            {
                if (_lifeTimeH == value)
                {
                    return;
                }
                _lifeTimeH = value;
                RaisePropertyChanged("LifeTimeH");
                // Re-validates on every real change, including the resets done in
                // UpdateMillingburInformation.
                CheckInputTime("LifeTimeH", _lifeTimeH);
            }
        }

        /// <summary>
        /// ツールの寿命時間の分
        /// </summary>
        public string LifeTimeM
        {
            get
            {
                return _lifeTimeM;
            }
            set
            {
                if (_lifeTimeM == value)
                {
                    return;
                }
                _lifeTimeM = value;
                RaisePropertyChanged("LifeTimeM");
                // Uses the same length-only check as LifeTimeH, recorded under its own key so that
                // each field's error clears on its own.
                CheckInputTime("LifeTimeM", _lifeTimeM);
            }
        }

        /// <summary>
        /// 使用時間（時間）
        /// </summary>
        public ObservableSynchronizedCollection<string> WorkTimeH { get { return _workTimeH; } }

        /// <summary>
        /// 使用時間（分）
        /// </summary>
        public ObservableSynchronizedCollection<string> WorkTimeM { get { return _workTimeM; } }


        #region Command
        /// <summary>
        /// セーブコマンド
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            // Created on first access and then reused, so the RaiseCanExecuteChanged calls in the
            // handlers reach the same instance the view is bound to.
            get
            {
                if (_saveCommand == null)
                    _saveCommand = new ViewModelCommand(Save, CanSave);
                return _saveCommand;
            }
        }

        /// <summary>
        /// セーブ処理
        /// </summary>
        private void Save()
        {
            // Assumes CanSave has passed, so SelectedIndex is a real row and not the placeholder.
            uint typeNumber = DisplayToolInformationList[SelectedIndex].TypeNumber;
            Models.MillingBurInformation miburInfo = _atcMagazineInfoManager.MillingBurInformations[(int)typeNumber - 1];

            // ツール名が変わったらフライス盤に転送
            if (miburInfo.Name != ToolName)
            {
                // The name is sent first. If the machine rejects it, Save returns before touching
                // the model or the times.
                if (!_selectedMachine.RemoteController.SetToolName(typeNumber, ToolName))
                {
                    return;
                }
                // The local name changes only after the machine accepts it. A later failure to
                // send the times leaves this new name in place.
                miburInfo.Name = ToolName;
            }

            bool toolLifeTimeIsChanged = false;
            // Parses both parts and adds the seconds from each helper. For example, "012" and "30"
            // parse to 12 and 30, giving HoursToSeconds(12) + MinutesToSeconds(30).
            int lifeTimeSecond = ExtensionMethods.HoursToSeconds(int.Parse(LifeTimeH)) + ExtensionMethods.MinutesToSeconds(int.Parse(LifeTimeM));
            if (miburInfo.LifeTime != lifeTimeSecond)
            {
                toolLifeTimeIsChanged = true;
            }

            // Holds one entry per available slot. Any single changed slot marks the whole set as
            // changed, and all slots are sent together.
            int[] workTimes = new int[_availableItcToolCount];
            for (int index = 0; index < _availableItcToolCount; index++)
            {
                if (workTimes.Length <= index) break;
                workTimes[index] = ExtensionMethods.HoursToSeconds(int.Parse(WorkTimeH[index])) + ExtensionMethods.MinutesToSeconds(int.Parse(WorkTimeM[index]));
                if (miburInfo.WorkTime[index] != workTimes[index])
                {
                    toolLifeTimeIsChanged = true;
                }
            }
            // ツールの寿命が変わったらフライス盤に転送
            if (toolLifeTimeIsChanged)
            {
                // Lifetime and all work times go to the machine in one call, and only when
                // something changed. If it fails, the model keeps its old times.
                if (!_selectedMachine.RemoteController.SetToolWorkTime(
                                                            typeNumber,
                                                            lifeTimeSecond,
                                                            workTimes))
                {
                    return;
                }

                miburInfo.LifeTime = lifeTimeSecond;
                for (int index = 0; index < _availableItcToolCount; index++)
                {
                    if (workTimes.Length <= index) break;
                    miburInfo.WorkTime[index] = workTimes[index];
                }

                // After the times change, the near and over life-time flags are re-read from the
                // machine rather than computed here. Both arrays are indexed [typeNumber -
                // 1][slot].
                bool[][] near;
                bool[][] over;
                _selectedMachine.RemoteController.GetNearToolLifeTime(out near);
                _selectedMachine.RemoteController.GetOverToolLifeTime(out over);
                for (int index = 0; index < _availableItcToolCount; index++)
                {
                    // Copies only the slots that exist in the machine's row, bounded by the length
                    // of the over array.
                    if (index < over[typeNumber - 1].Length)
                    {
                        miburInfo.IsNearLifeTime[index] = near[typeNumber - 1][index];
                        miburInfo.IsOverLifeTime[index] = over[typeNumber - 1][index];
                    }
                }
            }
        }

        /// <summary>
        /// セーブ可能な状況か
        /// </summary>
        private bool CanSave()
        {
            // Save needs a real selection, not the placeholder row, a machine in Ready or Finish
            // state, and no validation errors.
            if (SelectedIndex == -1)
            {
                return false;
            }

            if (DisplayToolInformationList[SelectedIndex].Name == " <New Bur> ")
            {
                return false;
            }

            // READYかFINISH状態かどうか
            if (!_selectedMachine.IsOperationStatusReady
                && !_selectedMachine.IsOperationStatusFinish)
            {
                // 状態変化があれば、これは全てのコマンドのCanExecuteを更新させています
                return false;
            }

            // HasErrors reflects the errors recorded by CheckInputTime and, presumably,
            // CheckToolName.
            if (HasErrors)
            {
                return false;
            }

            return (0 <= SelectedIndex);
        }


        /// <summary>
        /// 追加コマンド
        /// </summary>
        public ViewModelCommand AddCommand
        {
            get
            {
                if (_addCommand == null)
                    _addCommand = new ViewModelCommand(Add, CanAdd);
                return _addCommand;
            }
        }

        /// <summary>
        /// 追加処理
        /// </summary>
        private void Add()
        {
            // Uses the first free slot. A result of 0 means none is free, and Add then does
            // nothing.
            uint typeNumber = FindEmptyTypeNumber();
            if (typeNumber == 0) return;

            // A typed name wins; an empty field gets a generated "New bur NN" name.
            string name = ToolName.Length > 0 ? ToolName : CreateNewName();
            // Claims the slot on the machine by name first. If this fails, nothing further is
            // sent.
            if (!_selectedMachine.RemoteController.SetToolName(typeNumber, name))
            {
                return;
            }
            Models.MillingBurInformation burInfo = _atcMagazineInfoManager.MillingBurInformations[(int)typeNumber - 1];


            // Converts the fields the same way Save does, but sends the times without comparing
            // them, since the slot is new.
            int lifeTimeSecond = ExtensionMethods.HoursToSeconds(int.Parse(LifeTimeH)) + ExtensionMethods.MinutesToSeconds(int.Parse(LifeTimeM));
            int[] workTimes = new int[_availableItcToolCount];
            for (int index = 0; index < _availableItcToolCount; index++)
            {
                workTimes[index] = ExtensionMethods.HoursToSeconds(int.Parse(WorkTimeH[index])) + ExtensionMethods.MinutesToSeconds(int.Parse(WorkTimeM[index]));
            }
            if (!_selectedMachine.RemoteController.SetToolWorkTime(
                                                            typeNumber,
                                                            lifeTimeSecond,
                                                            workTimes))
            {
                return;
            }

            // The model is updated only after both machine calls succeed, so a failed Add leaves
            // the slot looking empty and FindEmptyTypeNumber can pick it again.
            burInfo.Name = name;
            burInfo.LifeTime = lifeTimeSecond;
            bool[][] near;
            bool[][] over;
            _selectedMachine.RemoteController.GetNearToolLifeTime(out near);
            _selectedMachine.RemoteController.GetOverToolLifeTime(out over);
            for (int index = 0; index < _availableItcToolCount; index++)
            {
                // Every work time is written to the model, while the flags are copied only for
                // slots present in the machine's over row.
                burInfo.WorkTime[index] = workTimes[index];
                if (index < over[typeNumber - 1].Length)
                {
                    burInfo.IsNearLifeTime[index] = near[typeNumber - 1][index];
                    burInfo.IsOverLifeTime[index] = over[typeNumber - 1][index];
                }
            }
        }

        /// <summary>
        /// Walks the magazine list in order and returns the type number of the first entry whose
        /// name is empty. It returns 0 when every entry has a name.
        /// </summary>
        private uint FindEmptyTypeNumber()
        {
            uint typeNumber = 0;
            foreach (var burInfo in _atcMagazineInfoManager.MillingBurInformations)
            {
                if (burInfo.Name.Length == 0)
                {
                    typeNumber = burInfo.TypeNumber;
                    break;
                }
            }

            return typeNumber;
        }

        /// <summary>
        /// Tries "New bur 01", "New bur 02" and so on up to _toolTypeSize. The {0:00} format pads
        /// to two digits, so 3 becomes "New bur 03" and 12 becomes "New bur 12". The first name not
        /// already in use is returned; if all are taken, the last one tried is returned.
        /// </summary>
        private string CreateNewName()
        {
            string name = string.Empty;
            for (int index = 1; index <= _toolTypeSize; index++)
            {
                name = string.Format(_newNameFormat, index);
                if (!ExistsSameNameMillingBur(name))
                {
                    break;
                }
            }

            return name;
        }

        /// <summary>
        /// 消去コマンド
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                    _deleteCommand = new ViewModelCommand(Delete, CanDelete);
                return _deleteCommand;
            }
        }

        /// <summary>
        /// 消去可能な状態かどうか
        /// </summary>
        private bool CanDelete()
        {
            // Uses the same rules as CanSave except the validation check, since Delete does not
            // read the edit fields.
            if (SelectedIndex == -1)
            {
                return false;
            }

            if (DisplayToolInformationList[SelectedIndex].Name == " <New Bur> ")
            {
                return false;
            }

            // READYかFINISH状態かどうか
            if (!_selectedMachine.IsOperationStatusReady
                && !_selectedMachine.IsOperationStatusFinish)
            {
                // 状態変化があれば、これは全てのコマンドのCanExecuteを更新させています
                return false;
            }

            return (0 <= SelectedIndex);
        }
        #endregion

        /// <summary>
        /// ControlValuesが変更された時のイベント
        /// </summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">子細情報</param>
        private void _selectedMachine_ControlValues_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-evaluates all three commands, because each depends on the machine being Ready or
            // Finish.
            AddCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// ツールのリストが変更された時のイベント
        /// </summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">子細情報</param>
        private void _displayToolInformationList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Add is refreshed here, then UpdateToolName is called.
            AddCommand.RaiseCanExecuteChanged();

            UpdateToolName();
        }

        /// <summary>
        /// 時間が変更された時のイベント
        /// </summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">子細情報</param>
        private void _selectedMachine_WorkTime_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateWorkTime();
        }

        /// <summary>
        /// 時間の配列が変更された時のイベント
        /// </summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">子細情報</param>
        private void _selectedMachine_WorkTimes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateWorkTime();
        }

        /// <summary>
        /// リストが変更された時のイベント
        /// </summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">子細情報</param>
        private void _selectedMachine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The edit flag and the fields are refreshed before the commands. Reloading the fields
            // re-runs validation, so CanSave sees the new HasErrors state.
            UpdateEnableEdit();
            UpdateMillingburInformation();

            AddCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 編集中のツール名と同じ名前か
        /// </summary>
        /// <param name="toolInfo">ツール情報</param>
        /// <returns>同じ名前の場合にTrue</returns>
        private bool IsSameNameAsToolName(DisplayToolInformation toolInfo)
        {
            // string.Equals compares ordinally and is case-sensitive, so "Bur" and "bur" count as
            // different names.
            return toolInfo.Name.Equals(ToolName);
        }

        /// <summary>
        /// 名前が登録済みでクリーニングツール以外のミリングバーか
        /// </summary>
        /// <param name="burInfo">ミリングバー情報</param>
        /// <returns>該当する場合にTrue</returns>
        private bool IsRegisteredMillingBur(Models.MillingBurInformation burInfo)
        {
            // Counts entries that have a non-empty name other than the cleaning tool's. When there
            // is no cleaning tool, _cleaningToolName is null and any non-empty name counts.
            return !string.IsNullOrEmpty(burInfo.Name) && burInfo.Name != _cleaningToolName;
        }


        /// <summary>
        /// Name, LifeTime, WorkTimeの情報の編集用クラス
        /// イベント通知はあくまで編集対象のVmMillingburEditWindow用
        /// </summary>
        public class DisplayToolInformation : NotificationObject
        {
            /// <summary>
            /// ツールの種類番号
            /// </summary>
            public uint TypeNumber { get; set; }

            /// <summary>
            /// ツールの名前
            /// </summary>
            private string _name;

            /// <summary>
            /// Raises Name only on a real change. TypeNumber, by contrast, raises nothing.
            /// </summary>
            public string Name
            {
                get
                {
                    return _name;
                }

                set
                {
                    if (_name == value)
                    {
                        return;
                    }
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }

            /// <summary>
            /// ツールの寿命
            /// </summary>
            private int _lifeTime;

            /// <summary>
            /// The lifetime is held as an int and raises a change notification only when the value
            /// differs.
            /// </summary>
            public int LifeTime
            {
                get
                {
                    return _lifeTime;
                }

                set
                {
                    if (_lifeTime == value)
                    {
                        return;
                    }
                    _lifeTime = value;
                    RaisePropertyChanged("LifeTime");
                }
            }

            /// <summary>
            /// 各ノズルのツールの使用時間
            /// </summary>
            public ObservableSynchronizedCollection<int> WorkTime { get; private set; }

            /// <summary>
            /// Fills WorkTime with maxSubIndex zeros, so callers can assign slots by index right
            /// away.
            /// </summary>
            public DisplayToolInformation(uint maxSubIndex)
            {
                WorkTime = new ObservableSynchronizedCollection<int>();
                for (uint index = 0; index < maxSubIndex; index++)
                {
                    WorkTime.Add(0);
                }
            }
        }
    }
}
