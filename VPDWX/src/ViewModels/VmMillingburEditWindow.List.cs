namespace VPDWX.ViewModels
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Text;

    using Livet.EventListeners;

    using VPDWX.Utilities;

    #endregion

    /// <summary>
    /// The bur editor's list and checks: the registered burs and the new-bur row, kept up to date
    /// from the magazine; the name rules; adding and deleting a bur type.
    /// </summary>
    public partial class VmMillingburEditWindow
    {
        /// <summary>
        /// The machine holds a bur name in TOOL_NAME_MAX_LENGTH (21) bytes with its terminator.
        /// </summary>
        private const int TOOL_NAME_MAX_LENGTH = 20;

        /// <summary>
        /// OSのファイル名に使用できないアルファベット記号
        /// </summary>
        private static readonly string[] DisabledToolNameChars = { @"\", "/", ":", "*", "?", "\"", "<", ">", "|" };

        /// <summary>
        /// Called by the window once it is shown: follows the machine's status, the chosen row and
        /// the magazine's burs, then lists them.
        /// </summary>
        public void Initialize()
        {
            CompositeDisposable.Add(new PropertyChangedEventListener(_selectedMachine)
            {
                { () => _selectedMachine.OperationStatus, _selectedMachine_ControlValues_PropertyChanged },
            });
            CompositeDisposable.Add(new PropertyChangedEventListener(this)
            {
                { () => SelectedIndex, _selectedMachine_PropertyChanged },
            });
            foreach (Models.MillingBurInformation bur in _atcMagazineInfoManager.MillingBurInformations)
            {
                CompositeDisposable.Add(new PropertyChangedEventListener(bur)
                {
                    { () => bur.Name, _displayToolInformationList_PropertyChanged },
                    { () => bur.LifeTime, _selectedMachine_WorkTime_PropertyChanged },
                });
                CompositeDisposable.Add(new CollectionChangedEventListener(bur.WorkTime) { _selectedMachine_WorkTimes_CollectionChanged });
            }
            UpdateToolName();
        }

        /// <summary>
        /// The list holds the registered burs and, last, the new-bur row; the chosen row stays
        /// chosen where it still exists.
        /// </summary>
        private void UpdateToolName()
        {
            int selectedIndex = SelectedIndex;
            DisplayToolInformationList.Clear();
            foreach (Models.MillingBurInformation burInfo in _atcMagazineInfoManager.MillingBurInformations.Where(IsRegisteredMillingBur))
            {
                AddToolInfomation(burInfo);
            }
            DisplayToolInformationList.Add(new DisplayToolInformation(MAX_ITC_TOOL_COUNT) { Name = " <New Bur> " });
            SelectedIndex = Math.Min(selectedIndex, DisplayToolInformationList.Count - 1);
        }

        /// <summary>
        /// The listed burs show the life and work times the magazine holds.
        /// </summary>
        private void UpdateWorkTime()
        {
            foreach (DisplayToolInformation toolInfo in DisplayToolInformationList.Where(toolInfo => toolInfo.TypeNumber != 0))
            {
                Models.MillingBurInformation burInfo = _atcMagazineInfoManager.MillingBurInformations[(int)toolInfo.TypeNumber - 1];
                toolInfo.LifeTime = burInfo.LifeTime;
                for (int index = 0; index < _availableItcToolCount && index < burInfo.WorkTime.Count; index++)
                {
                    toolInfo.WorkTime[index] = burInfo.WorkTime[index];
                }
            }
        }

        /// <summary>
        /// Records the first rule the edited name breaks as its error, which disables Save and Add.
        /// </summary>
        private void CheckToolName()
        {
            string errorKey = ToolNameErrorKey();
            if (errorKey == null)
            {
                RemoveError(nameof(ToolName));
            }
            else
            {
                AddError(nameof(ToolName), StringTable.Get("MillingburEditTable", errorKey));
            }
            SaveCommand.RaiseCanExecuteChanged();
            AddCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The string-table key of the first rule the edited name breaks, null when it keeps them
        /// all: 1 to 20 characters (empty only where Add makes the name: no row or the new-bur row
        /// chosen), single-byte only, no characters banned in file names, no other listed bur of
        /// that name.
        /// </summary>
        private string ToolNameErrorKey()
        {
            bool isRegisteredBur = SelectedIndex >= 0 && DisplayToolInformationList[SelectedIndex].TypeNumber != 0;
            if (TOOL_NAME_MAX_LENGTH < ToolName.Length || (ToolName.Length == 0 && isRegisteredBur))
            {
                return "MillingburEdit_NameLength";
            }
            if (ToolName.Length != Encoding.UTF8.GetByteCount(ToolName))
            {
                return "MillingburEdit_ProhibitedName";
            }
            if (DisabledToolNameChars.Any(ToolName.Contains))
            {
                return "MillingburEdit_ContainProhibitedChar";
            }
            if (DisplayToolInformationList.Where((toolInfo, index) => index != SelectedIndex).Any(IsSameNameAsToolName))
            {
                return "MillingburEdit_SameName";
            }
            return null;
        }

        /// <summary>
        /// 同じ名前のミリングバーが有るか
        /// </summary>
        private bool ExistsSameNameMillingBur(string name)
        {
            return _atcMagazineInfoManager.MillingBurInformations.Any(burInfo => burInfo.Name == name);
        }

        /// <summary>
        /// A bur is added from the new-bur row, while the machine is ready or finished, the name
        /// keeps its rules and a bur type is free.
        /// </summary>
        private bool CanAdd()
        {
            if (SelectedIndex == -1 || DisplayToolInformationList[SelectedIndex].Name != " <New Bur> ")
            {
                return false;
            }
            if (!_selectedMachine.IsOperationStatusReady
                && !_selectedMachine.IsOperationStatusFinish)
            {
                return false;
            }
            if (HasErrors)
            {
                return false;
            }
            return FindEmptyTypeNumber() != 0;
        }

        /// <summary>
        /// 消去処理: an unnamed type is a free one, so the bur's name and times are cleared on the
        /// machine, then in the magazine.
        /// </summary>
        private void Delete()
        {
            uint typeNumber = DisplayToolInformationList[SelectedIndex].TypeNumber;
            if (!_selectedMachine.RemoteController.SetToolName(typeNumber, string.Empty))
            {
                return;
            }
            if (!_selectedMachine.RemoteController.SetToolWorkTime(typeNumber, 0, new int[_availableItcToolCount]))
            {
                return;
            }
            _atcMagazineInfoManager.MillingBurInformations[(int)typeNumber - 1].Clear();
        }
    }
}
