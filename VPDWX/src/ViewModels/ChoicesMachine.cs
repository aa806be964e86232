/*
 * Holds the display state of one machine tile for a Livet-bound view: its position, image, machine
 * record, selection, opacity, availability and status flags. Each setter stores its value and
 * raises PropertyChanged. Most setters return early when the value is unchanged, but ItemIndex and
 * Info notify on every assignment. ItemNumber and VisiblityOperation are read-only values computed
 * from stored fields, so the setters they depend on also raise their names.
 */
using System;
using System.Windows;
using VPDWX.Common;
using static VPDWX.Models.Model;

namespace VPDWX.ViewModels
{
    public class ChoicesMachine : Livet.ViewModel
    {
        public ChoicesMachine() { }
        /// <summary>
        /// 装置NO（希望する装置NOの算出も兼ねる）
        /// </summary>
        public string ItemNumber { get { return (_itemIndex + 1).ToString(); } }

        /// <summary>
        /// Zero-based position behind both ItemIndex and the one-based ItemNumber string; for
        /// example, an index of 0 shows as "1" and 4 shows as "5".
        /// </summary>
        private int _itemIndex;
        /// <summary>
        /// 装置の設置場所を保持するインデックス
        /// </summary>
        public int ItemIndex
        {
            get { return _itemIndex; }
            set
            {
                // ItemNumber has no setter of its own and is recomputed from this field, so its
                // change must be announced here along with ItemIndex.
                _itemIndex = value;
                RaisePropertyChanged("ItemIndex");
                RaisePropertyChanged("ItemNumber");
            }
        }
        private string _imageSource;
        public string ImageSource
        {
            get { return _imageSource; }
            set
            {
                // object.Equals compares by value and handles null on either side, so assigning
                // the same path, or null twice, raises nothing.
                if (object.Equals(value, _imageSource)) { return; }
                _imageSource = value;
                this.RaisePropertyChanged("ImageSource");
            }
        }

        private MachineInfo _info;
        public MachineInfo Info
        {
            get { return _info; }
            set
            {
                _info = value;
                this.RaisePropertyChanged("Info");
            }
        }

        private bool _selection;
        public bool IsSelection
        {
            get
            {
                return _selection;
            }
            set
            {
                if (value == _selection) { return; }
                _selection = value;
                this.RaisePropertyChanged("IsSelection");
                // VisiblityOperation is computed from this flag, so its binding has to be told to
                // re-read it here.
                this.RaisePropertyChanged("VisiblityOperation");
            }
        }

        /// <summary>VisiblityOperation属性</summary>
        public Visibility VisiblityOperation
        {
            get
            {
                // Visible while selected; otherwise Collapsed, which takes no layout space.
                if (IsSelection)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Stored independently of selection and starts fully opaque at 1, unlike SelectionMachine,
        /// where opacity is derived from IsSelection.
        /// </summary>
        private double _imageOpacity = 1;
        public double ImageOpacity
        {
            get { return _imageOpacity; }
            set
            {
                if (value == _imageOpacity) { return; }
                _imageOpacity = value;
                RaisePropertyChanged("ImageOpacity");
            }

        }

        private bool _exist;
        /// <summary>
        /// 初期状態で使用できる機体かを判定する
        /// </summary>
        public bool Exist
        {
            get { return this._exist; }
            set
            {
                if (value == this._exist) { return; }
                this._exist = value;
                this.RaisePropertyChanged("Exist");
            }
        }

        private bool _isValidName;
        /// <summary>
        /// 設定値が妥当かの判定
        /// </summary>
        public bool IsValidName
        {
            get { return _isValidName; }
            set
            {
                if (value == _isValidName) { return; }
                _isValidName = value;
                RaisePropertyChanged("IsValidName");
            }
        }

        private bool _isOnline;
        /// <summary>
        /// オンラインの場合はTrue。オフラインはFalse
        /// </summary>
        public bool IsOnline
        {
            get { return this._isOnline; }
            set
            {
                if (value == this._isOnline) { return; }
                this._isOnline = value;
                this.RaisePropertyChanged("IsOnline");
            }
        }

    }
}
