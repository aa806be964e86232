using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Livet;
using Livet.Commands;

namespace VPDWX.Common
{
    /// <summary>
    /// Base of the dialog view models: OK and Cancel commands whose steps the subclasses override,
    /// IsOK telling the opener that OK closed the dialog, and RequiredCloseWindow, which the view
    /// binds to CloseWindowAttachedBehavior.Close so setting it true closes the window. Input errors
    /// added by property name show on the bound fields.
    /// </summary>
    public class ViewModelBase : ViewModel, INotifyDataErrorInfo
    {
        private ViewModelCommand _okCommand;
        private ViewModelCommand _cancelCommand;
        private bool _requiredCloseWindow;
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public ViewModelCommand OKCommand
        {
            get { return _okCommand ?? (_okCommand = new ViewModelCommand(OK, CanOK)); }
        }

        public ViewModelCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new ViewModelCommand(Cancel)); }
        }

        public bool IsOK { get; private set; }

        public bool RequiredCloseWindow
        {
            get { return _requiredCloseWindow; }
            set
            {
                _requiredCloseWindow = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// OnPreOK may refuse; otherwise the dialog is marked OK, OnPostOK runs and the window closes.
        /// </summary>
        private void OK()
        {
            if (!OnPreOK())
            {
                return;
            }
            IsOK = true;
            OnPostOK();
            RequiredCloseWindow = true;
        }

        /// <summary>
        /// OnPreCancel may refuse; otherwise OnPostCancel runs and the window closes.
        /// </summary>
        private void Cancel()
        {
            if (!OnPreCancel())
            {
                return;
            }
            OnPostCancel();
            RequiredCloseWindow = true;
        }

        public bool HasErrors
        {
            get { return _errors.Count > 0; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            string message;
            return propertyName != null && _errors.TryGetValue(propertyName, out message) ? new[] { message } : null;
        }

        /// <summary>
        /// A property holds one error; a new one replaces the last.
        /// </summary>
        protected void AddError(string propertyName, string message)
        {
            _errors[propertyName] = message;
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        protected void RemoveError(string propertyName)
        {
            if (_errors.Remove(propertyName))
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        protected virtual bool CanOK()
        {
            return true;
        }

        protected virtual bool OnPreOK()
        {
            return true;
        }

        protected virtual void OnPostOK()
        {
        }

        protected virtual bool OnPreCancel()
        {
            return true;
        }

        protected virtual void OnPostCancel()
        {
        }
    }
}
