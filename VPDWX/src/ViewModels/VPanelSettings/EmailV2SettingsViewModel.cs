/*
 * Keeps an editable copy of the V2 mail settings. Each switch and the recipient list are read from
 * Properties.Settings when the view model is built, and the view changes only these copies.
 * Nothing reaches the settings store until ApplyMailSettings writes every field back and saves.
 * Recipients are added and edited through a dialog raised as a transition message, and the edit
 * and delete commands are enabled only while an address is selected.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using VPDWX.Properties;

namespace VPDWX.ViewModels.VPanelSettings
{
    /// <summary>
    /// The e-mail (V2) part of the program settings: its switches and the recipients that
    /// MailV2Sender sends to, read from Properties.Settings and saved back by ApplyMailSettings
    /// (MailV2To holds the addresses split by ';'). An address is added or edited in the
    /// AddOrEditEmailAddressViewModel dialog.
    /// </summary>
    public class EmailV2SettingsViewModel : ViewModel
    {
        private bool _isSignedIn;

        /// <summary>
        /// Each switch starts from its saved value when the view model is built; a later change to
        /// Settings.Default is not seen here.
        /// </summary>
        private bool _isEnabledMailV2 = Settings.Default.IsEnabledMailV2;

        private bool _isEnabledMailV2MillingFinished = Settings.Default.IsEnabledMailV2MillingFinished;

        private bool _isEnabledMailV2Error = Settings.Default.IsEnabledMailV2Error;

        private bool _isEnabledMailV2MaintenanceResult = Settings.Default.IsEnabledMailV2MaintenanceResult;

        private string _selectedEmailAddress;

        private ViewModelCommand _addEmailAddressCommand;

        private ViewModelCommand _editEmailAddressCommand;

        private ViewModelCommand _deleteEmailAddressCommand;

        /// <summary>
        /// Reading accepts both ',' and ';' as separators and drops empty pieces, so a stored
        /// "a,,b;c" gives the three addresses a, b and c.
        /// </summary>
        public ObservableCollection<string> EmailAddressList { get; } =
            new ObservableCollection<string>(Settings.Default.MailV2To.Split(',', ';').Where(address => address.Length > 0));

        /// <summary>
        /// V2 mail goes through the cloud, so it is set only while signed in.
        /// </summary>
        public bool IsSignedIn
        {
            get { return _isSignedIn; }
            set
            {
                _isSignedIn = value;
                RaisePropertyChanged(() => IsSignedIn);
            }
        }

        public bool IsEnabledMailV2
        {
            get { return _isEnabledMailV2; }
            set
            {
                _isEnabledMailV2 = value;
                RaisePropertyChanged(() => IsEnabledMailV2);
            }
        }

        public bool IsEnabledMailV2MillingFinished
        {
            get { return _isEnabledMailV2MillingFinished; }
            set
            {
                _isEnabledMailV2MillingFinished = value;
                RaisePropertyChanged(() => IsEnabledMailV2MillingFinished);
            }
        }

        public bool IsEnabledMailV2Error
        {
            get { return _isEnabledMailV2Error; }
            set
            {
                _isEnabledMailV2Error = value;
                RaisePropertyChanged(() => IsEnabledMailV2Error);
            }
        }

        public bool IsEnabledMailV2MaintenanceResult
        {
            get { return _isEnabledMailV2MaintenanceResult; }
            set
            {
                _isEnabledMailV2MaintenanceResult = value;
                RaisePropertyChanged(() => IsEnabledMailV2MaintenanceResult);
            }
        }

        public string SelectedEmailAddress
        {
            get { return _selectedEmailAddress; }
            set
            {
                _selectedEmailAddress = value;
                RaisePropertyChanged(() => SelectedEmailAddress);
                // Edit and delete depend on the selection, so their enabled state is checked again
                // on every change, including when the selection becomes null.
                EditEmailAddressCommand.RaiseCanExecuteChanged();
                DeleteEmailAddressCommand.RaiseCanExecuteChanged();
            }
        }

        public ViewModelCommand AddEmailAddressCommand
        {
            // Each command is created on first use and then reused, so the instance the view binds
            // to is the one that gets RaiseCanExecuteChanged.
            get { return _addEmailAddressCommand ?? (_addEmailAddressCommand = new ViewModelCommand(AddEmailAddress)); }
        }

        public ViewModelCommand EditEmailAddressCommand
        {
            get { return _editEmailAddressCommand ?? (_editEmailAddressCommand = new ViewModelCommand(EditEmailAddress, IsAddressSelected)); }
        }

        public ViewModelCommand DeleteEmailAddressCommand
        {
            get { return _deleteEmailAddressCommand ?? (_deleteEmailAddressCommand = new ViewModelCommand(DeleteEmailAddress, IsAddressSelected)); }
        }

        private bool IsAddressSelected()
        {
            return SelectedEmailAddress != null;
        }

        private void AddEmailAddress()
        {
            var viewModel = new AddOrEditEmailAddressViewModel();
            Messenger.Raise(new TransitionMessage(viewModel, "addOrEditEmailAddress"));
            // IsOK and the input are read after Raise returns. An address already in the list is
            // not added again, so Remove and IndexOf each find a single entry for it.
            if (viewModel.IsOK && !EmailAddressList.Contains(viewModel.InputEmailAddress))
            {
                EmailAddressList.Add(viewModel.InputEmailAddress);
            }
        }

        private void EditEmailAddress()
        {
            var viewModel = new AddOrEditEmailAddressViewModel(SelectedEmailAddress);
            Messenger.Raise(new TransitionMessage(viewModel, "addOrEditEmailAddress"));
            if (viewModel.IsOK)
            {
                // The edited address replaces the selected one in place, so it keeps its position
                // in the list.
                EmailAddressList[EmailAddressList.IndexOf(SelectedEmailAddress)] = viewModel.InputEmailAddress;
            }
        }

        private void DeleteEmailAddress()
        {
            EmailAddressList.Remove(SelectedEmailAddress);
        }

        public void ApplyMailSettings()
        {
            Settings.Default.IsEnabledMailV2 = IsEnabledMailV2;
            Settings.Default.IsEnabledMailV2MillingFinished = IsEnabledMailV2MillingFinished;
            Settings.Default.IsEnabledMailV2Error = IsEnabledMailV2Error;
            Settings.Default.IsEnabledMailV2MaintenanceResult = IsEnabledMailV2MaintenanceResult;
            // Addresses are joined with ';' only, whatever separator they were read with, so "a,b"
            // is saved back as "a;b". Save then persists all five values together.
            Settings.Default.MailV2To = string.Join(";", EmailAddressList);
            Settings.Default.Save();
        }
    }
}
