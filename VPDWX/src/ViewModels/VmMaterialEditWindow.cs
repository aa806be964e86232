/*
 * Lets the user rename the disc adapters of a milling machine. Initialize fills Materials with IDs
 * A to Z and their current names, then listens to the machine's operation status and to
 * MaterialName. Selecting a row copies its name into MaterialName. Every change of MaterialName is
 * validated, which records or clears an error and refreshes SaveCommand. SaveCommand is enabled
 * only when the machine is ready or finished and no error is recorded.
 */
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class VmMaterialEditWindow : ViewModelBase
    {

        private MillingMachine _machine;
        public string Title { get; set; }

        // 削刃リスト
        private ObservableSynchronizedCollection<Material> _materials = new ObservableSynchronizedCollection<Material>();
        /// <summary>
        /// Initialize adds entries to this collection rather than replacing it.
        /// </summary>
        public ObservableSynchronizedCollection<Material> Materials
        {
            get { return _materials; }
            set { _materials = value; }
        }
        private ObservableSynchronizedCollection<Material> _lastMaterials = null;

        // 選択中の削刃
        private Material _selectedMaterial = null;
        /// <summary>
        /// Set by the view's binding. SelectionChanged raises the notification afterwards.
        /// </summary>
        public Material SelectedMaterial
        {
            get { return _selectedMaterial; }
            set { _selectedMaterial = value; }
        }
        // 削刃名
        private string _materialName = string.Empty;
        public string MaterialName
        {
            get { return _materialName; }
            set
            {
                _materialName = value;
                RaisePropertyChanged("MaterialName");
            }
        }

        private ViewModelCommand _selectionChangedCommand = null;
        /// <summary> 削刃一覧の選択が変更された時のイベント </summary>
        public ViewModelCommand SelectionChangedCommand
        {
            get
            {
                if (_selectionChangedCommand == null)
                {
                    _selectionChangedCommand = new ViewModelCommand(SelectionChanged);
                }
                return _selectionChangedCommand;
            }
        }
        /// <summary>
        /// Expects a selected row. Setting MaterialName also starts validation through the listener
        /// added in Initialize.
        /// </summary>
        private void SelectionChanged()
        {
            MaterialName = SelectedMaterial.Name;
            RaisePropertyChanged("SelectedMaterial");
            RaisePropertyChanged("MaterialName");
        }

        private ViewModelCommand _saveCommand = null;
        /// <summary> 削刃情報の更新実行処理 </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new ViewModelCommand(Save, CanSave);
                }
                return _saveCommand;
            }
        }
        private void Save()
        {
            // Nothing is sent when no row is selected or the name is unchanged.
            if (SelectedMaterial == null || SelectedMaterial.Name == MaterialName)
            {
                return;
            }
            // 削刃名を変更できるのはDISCDryのみなので、DISCDryのコードを直接呼び出す
            if (_machine.IsDiscDryModel())
            {
                // On a disc-dry machine a false reply from the controller stops before the row is
                // renamed. On other models the row is renamed only in this list.
                if (((DiscChangerDryModelRemoteController)_machine.RemoteController)?.SetDiscAdapterName(SelectedMaterial.ID, MaterialName) == false)
                {
                    return;
                }
            }
            SelectedMaterial.Name = MaterialName;
            RaisePropertyChanged("SelectedMaterial");
            RaisePropertyChanged("Materials");
        }

        /// <summary>
        /// HasErrors holds the errors recorded by CheckMaterialName, so an invalid name disables
        /// Save.
        /// </summary>
        private bool CanSave()
        {
            // 装置が準備完了または仕上加工完了でなければ押せない
            if (!_machine.IsOperationStatusReady && !_machine.IsOperationStatusFinish)
            {
                return false;
            }
            if (HasErrors)
            {
                return false;
            }

            return true;
        }

        public VmMaterialEditWindow(MillingMachine machine)
        {
            _machine = machine;
            Title = StringTable.Get("MaterialEditTable", "MaterialEdit_Title") + " - " + machine.PrinterName;
        }

        /// <summary>
        /// Called by the window once it is shown: lists the disc adapters A to Z (the IDs whose
        /// names the dashboard looks up) with the names the machine holds, and follows the
        /// machine's status and the edited name.
        /// </summary>
        public void Initialize()
        {
            // Creates 26 entries, A through Z. Each name starts empty and is filled by reference
            // from the machine.
            for (char id = 'A'; id <= 'Z'; id++)
            {
                string name = string.Empty;
                ((DiscChangerDryModelMillingMachine)_machine).GetDiscAdapterName(id.ToString(), ref name);
                Materials.Add(new Material(id.ToString(), name));
            }
            // Both listeners go into CompositeDisposable so they are released when the view model
            // is disposed.
            CompositeDisposable.Add(new PropertyChangedEventListener(_machine)
            {
                { () => _machine.OperationStatus, Material_PropertyChanged },
            });
            CompositeDisposable.Add(new PropertyChangedEventListener(this)
            {
                { () => MaterialName, MaterialEditWindow_PropertyChanged },
            });
        }

        /// <summary>
        /// Any operation-status change re-evaluates whether Save is enabled.
        /// </summary>
        private void Material_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Checks run in order, and only the first failing one records an error: a name over 20
        /// characters, then any character needing more than one UTF-8 byte, then a character
        /// forbidden in file names. For example "é" counts as 1 character but 2 bytes. A name that
        /// passes clears the error.
        /// </summary>
        private void CheckMaterialName()
        {
            // OSのファイル名に使用できないアルファベット記号
            var disabledMillingburNameChar = new string[] { @"\", "/", ":", "*", "?", "\"", "<", ">", "|" };

            // 削刃名が 20 文字 を超えるならエラー
            if (MaterialName.Length < 0 || 20 < MaterialName.Length)
            {
                AddError(nameof(MaterialName), StringTable.Get("MaterialEditTable", "MaterialEdit_NameLength"));
            }
            // マルチバイト文字が含まれている場合エラー
            else if (MaterialName.Length != Encoding.GetEncoding("utf-8").GetByteCount(MaterialName))
            {
                AddError(nameof(MaterialName), StringTable.Get("MillingburEditTable", "MillingburEdit_ProhibitedName"));
            }
            //ファイル名に使用できない文字が含まれている場合エラー
            else if (disabledMillingburNameChar.Any(MaterialName.Contains))
            {
                AddError(nameof(MaterialName), StringTable.Get("MillingburEditTable", "MillingburEdit_ContainProhibitedChar"));
            }
            else
            {
                RemoveError(nameof(MaterialName));
            }
            // ボタンの活性状態を確認する
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs for every MaterialName change, including the one made by SelectionChanged.
        /// </summary>
        private void MaterialEditWindow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CheckMaterialName();
        }
    }
}
