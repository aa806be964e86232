/*
 * Holds the display state of one selectable machine entry for a Common.ViewModelBase binding: its
 * image path, machine record, selection and status flags. Selecting an entry dims it, because
 * ImageOpacity is computed from IsSelection rather than stored.
 */
using System;
using System.Windows;
using static VPDWX.Models.Model;

namespace VPDWX.ViewModels
{
    public class SelectionMachine : Common.ViewModelBase
    {
        public SelectionMachine() { }
        private string _imageSource;
        public string ImageSource
        {
            get { return _imageSource; }
            set
            {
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
                // There is no equality check, so every assignment raises Info, even when the same
                // instance is assigned again.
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
                // Returning on an unchanged value keeps both the IsSelection and ImageOpacity
                // notifications from firing when nothing changed.
                if (value == _selection) { return; }
                _selection = value;
                this.RaisePropertyChanged("IsSelection");
                // ImageOpacity has no setter and is derived from this flag, so its binding must be
                // refreshed here.
                this.RaisePropertyChanged("ImageOpacity");
            }
        }

        /// <summary>Opacity属性</summary>
        public double ImageOpacity
        {
            get
            {
                // Selected entries render at 0.3 opacity and unselected ones at 1, which is fully
                // opaque.
                if (this.IsSelection)
                {
                    return 0.3;
                }
                return 1;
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
                if (this._isOnline == value) { return; }
                this._isOnline = value;
                this.RaisePropertyChanged("IsOnline");
            }
        }

    }

}
