/*
 * Backs the settings window. The constructor copies the mail options from the shared MailSender
 * instance. Initialize then saves the main window placement, loads layout, update, log-directory
 * and proxy values from Settings.Default, and subscribes to machine status changes and to the
 * automatic sign-out event. Edits stay in this view model, with per-field validation errors, until
 * OK: OnPreOK stops on incomplete mail fields, and OnPostOK writes the general, mail and DWINDEX
 * settings back and saves them, while Cancel restores the window placement. Each command's
 * CanExecute rule depends on machine status or an in-progress flag, and is re-evaluated through
 * RaiseCanExecuteChanged when these change.
 */
using Livet.Messaging;
using Livet.Commands;

using JalreTra.Utilities;
using JalreTra.Cloud.Azure;

using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Threading;

using VPDWX.Models.MailServices;
using VPDWX.Properties;
using VPDWX.Utilities;
using VPDWX.ViewModels.VPanelSettings;

using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Models.VPanelSettings;

using Microsoft.WindowsAPICodePack.Dialogs;

namespace VPDWX.ViewModels
{
    public class VPanelSettingsWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// True while a sign-in or sign-out is running. CanSignIn reads it to disable the button,
        /// and ToggleSignInButtonClickability flips it at the start and again at the end of SignIn.
        /// </summary>
        private bool _isSigningInOrOut = false;

        private string _title;

        private bool _isUseMail;

        private string _mailTo;

        private string _mailFrom;

        private string _host;

        private string _port;

        private bool _isUseSSL;

        /// <summary>
        /// Holds the SMTP authentication switch. It maps to MailSender.IsEnableAuth both when
        /// loaded and when applied.
        /// </summary>
        private bool _isUseSMTP;

        private string _userName;

        private string _password;

        /// <summary>
        /// Not loaded from storage: UpdateUseAuthorization sets it to IsUseMail and IsUseSMTP
        /// combined, and it decides whether user name and password are required.
        /// </summary>
        private bool _isUseAuthorization;

        private bool _isSendMailMillingFinished;

        private bool _isSendMailError;

        private bool _isSendMailMaintenanceResult;

        /// <summary>
        /// Integer form of the LayoutOrientation enum, compared with and cast back to
        /// Settings.Default.LayoutOrientation in ApplyVPanelSettings.
        /// </summary>
        private int _selectedLayoutOrientationIndex;

        private bool _isRunStartup;

        private bool _showAdvancedSettings;

        private bool _enableAutoCheckUpdate;

        /// <summary>
        /// Whether the DWINDEX log and proxy fields may be edited; UpdateEnableEditDWINDEXSettings
        /// recomputes it from machine status.
        /// </summary>
        private bool _enableEditDWINDEXSettings;

        private ViewModelCommand _sendMailTestCommand;

        /// <summary>
        /// Set while the background update lookup runs; both the update-check and machine-select
        /// commands are disabled during that time.
        /// </summary>
        private bool _isProcessingUpdateCheck;
        
        private ViewModelCommand _checkVpanelUpdateCommand;

        private ViewModelCommand _machineSelectCommand;

        private ViewModelCommand _toggleAdvancedSettingsCommand;

        private ViewModelCommand _browseLogDirectoryCommand;

        private ViewModelCommand _resetLogDirectoryCommand;

        private ViewModelCommand _SignInCommand;

        private ViewModelCommand _LaunchQuickAssistCommand;

        private ViewModelCommand _openHowToCreateAccountPageCommand;

        /// <summary>
        /// Separate view model for the second mail configuration; it receives the sign-in state
        /// from here and applies its own settings on OK.
        /// </summary>
        private EmailV2SettingsViewModel _emailV2SettingsViewModel = new EmailV2SettingsViewModel();

        /// <summary>
        /// Starts empty; UpdateDWINDEX fills it during Initialize with the saved path or the
        /// default log directory.
        /// </summary>
        private string _logDirectoryDWINDEX = string.Empty;

        /// <summary>
        /// Working copy of the proxy settings, loaded by UpdateDWINDEX and written back by
        /// ApplyDWINDEXSettings.
        /// </summary>
        private ProxyInfo _proxy = new ProxyInfo();
        
        /// <summary>
        /// Shared by the update check, which asks it for the latest release, and by
        /// CanMachineSelect, which reads its download flag.
        /// </summary>
        private CyneviaAppUpdateChecker _updateChecker = new CyneviaAppUpdateChecker();

        /// <summary>
        /// Copies the current mail configuration into the fields directly, bypassing the setters,
        /// so no validation runs and no change notification fires before the window binds. The
        /// remaining settings are loaded later by Initialize.
        /// </summary>
        public VPanelSettingsWindowViewModel()
            :base()
        {
            _title = ApplicationAttribute.Title + " - " + StringTable.Get("SettingsTable", "Environment_Settings_Title");

            _isRunStartup = RunAtStartup.IsSet(ApplicationAttribute.Title);

            _isUseMail = MailSender.Instance.IsEnableSend;

            _mailFrom = MailSender.Instance.From;

            _mailTo = MailSender.Instance.To;

            _host = MailSender.Instance.Host;

            _port = MailSender.Instance.Port;

            _isUseSSL = MailSender.Instance.IsEnableSSL;

            _isUseSMTP = MailSender.Instance.IsEnableAuth;

            _userName = MailSender.Instance.User;

            _password = MailSender.Instance.Password;

            _isSendMailMillingFinished = MailSender.Instance.IsEnableSendMillingFinished;

            _isSendMailError = MailSender.Instance.IsEnableSendError;

            _isSendMailMaintenanceResult = MailSender.Instance.IsEnableSendMaintenanceResult;

            // Pushes the current sign-in state into the child mail view model; OnAutomaticSignOut
            // and SignIn repeat this whenever the state may have changed.
            _emailV2SettingsViewModel.IsSignedIn = IsSignedIn;
        }

        /// <summary>
        /// Subscribes to SimpleStatus changes on each machine in the model list. When a machine
        /// starts or stops work, the handler re-evaluates whether DWINDEX settings are editable and
        /// whether the update check and machine selection may run. The listeners go into
        /// CompositeDisposable, so they are released together with this view model.
        /// </summary>
        public virtual void InitializeEventListener()
        {
            foreach (MillingMachine machine in Model.MillingMachineList)
            {
                CompositeDisposable.Add(
                    new Livet.EventListeners.PropertyChangedEventListener(machine)
                    {
                        {
                            () => machine.SimpleStatus, (sender, e) =>
                            {
                                UpdateEnableEditDWINDEXSettings();
                                CheckVpanelUpdateCommand.RaiseCanExecuteChanged();
                                MachineSelectCommand.RaiseCanExecuteChanged();
                            }
                        }
                    });

            }
        }

        /// <summary>
        /// Expected to run once, after construction and before the window is used. The placement is
        /// captured first so RestoreCurrentSetting can return to it on cancel.
        /// UpdateUseAuthorization runs early so user-name and password errors reflect the mail
        /// values copied in the constructor. The sign-out subscription added last is removed again
        /// on OK or Cancel.
        /// </summary>
        public void Initialize()
        {
            InitializeEventListener();

            SaveCurrentSetting();

            UpdateUseAuthorization();

            UpdateVPanelSettings();

            UpdateDWINDEX();

            UpdateEnableEditDWINDEXSettings();

            PeriodicSilentSignIn.AutomaticSignOutEvent += OnAutomaticSignOut;
        }


        #region Parameters
        /// <summary>
        /// Main window placement captured by SaveCurrentSetting and written back by
        /// RestoreCurrentSetting when the dialog is cancelled.
        /// </summary>
        private Views.MainWindow.WINDOWPLACEMENT PreWindowPlacement { get; set; }

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public EmailV2SettingsViewModel EmailV2SettingsViewModel
        {
            get
            {
                return _emailV2SettingsViewModel;
            }
            set
            {
                if (_emailV2SettingsViewModel == value)
                {
                    return;
                }
                _emailV2SettingsViewModel = value;
                RaisePropertyChanged("EmailV2SettingsViewModel");
            }
        }

        /// <summary>
        /// Turning mail on or off changes which fields are required. The setter therefore
        /// recomputes IsUseAuthorization, re-runs each field check to add or clear errors, and
        /// refreshes the test-mail button, which is enabled only while mail is on.
        /// </summary>
        public bool IsUseMail
        {
            get
            {
                return _isUseMail;
            }
            set
            {
                if (_isUseMail == value)
                {
                    return;
                }
                _isUseMail = value;
                RaisePropertyChanged(() => IsUseMail);
                UpdateUseAuthorization();
                CheckMailToText();
                CheckMailFromText();
                CheckHostText();
                CheckPortText();
                SendMailTestCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Every assignment, even of the same text, raises PropertyChanged and revalidates the
        /// field, because this setter compares nothing first.
        /// </summary>
        public string MailTo
        {
            get
            {
                return _mailTo;
            }

            set
            {
                _mailTo = value;
                RaisePropertyChanged(() => MailTo);
                CheckMailToText();
            }
        }

        public string MailFrom
        {
            get
            {
                return _mailFrom;
            }

            set
            {
                if (_mailFrom == value)
                {
                    return;
                }
                _mailFrom = value;
                RaisePropertyChanged(() => MailFrom);
                CheckMailFromText();
            }
        }

        public string Host
        {
            get
            {
                return _host;
            }

            set
            {
                if (_host == value)
                {
                    return;
                }
                _host = value;
                RaisePropertyChanged(() => Host);
                CheckHostText();
            }
        }

        /// <summary>
        /// Port is kept as text. CheckPortText reports an error while mail is on and the text is
        /// empty or does not parse as an int; for example "587" passes and "58a" fails.
        /// </summary>
        public string Port
        {
            get
            {
                return _port;
            }

            set
            {
                if (_port == value)
                {
                    return;
                }
                _port = value;
                RaisePropertyChanged(() => Port);
                CheckPortText();
            }
        }

        public bool IsUseSSL
        {
            get
            {
                return _isUseSSL;
            }

            set
            {
                if (_isUseSSL == value)
                {
                    return;
                }
                _isUseSSL = value;
                RaisePropertyChanged(() => IsUseSSL);
            }
        }

        /// <summary>
        /// Changing it recomputes IsUseAuthorization, which in turn revalidates user name and
        /// password.
        /// </summary>
        public bool IsUseSMTP
        {
            get
            {
                return _isUseSMTP;
            }

            set
            {
                if (_isUseSMTP == value)
                {
                    return;
                }
                _isUseSMTP = value;
                RaisePropertyChanged(() => IsUseSMTP);
                UpdateUseAuthorization();
            }
        }

        /// <summary>
        /// Validation reports an error for an empty value only while IsUseAuthorization is true.
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }

            set
            {
                if (_userName == value)
                {
                    return;
                }
                _userName = value;
                RaisePropertyChanged(() => UserName);
                CheckUserNameText();
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                if (_password == value)
                {
                    return;
                }
                _password = value;
                RaisePropertyChanged(() => Password);
                CheckPasswordText();
            }
        }

        public bool IsUseAuthorization
        {
            get
            {
                return _isUseAuthorization;
            }

            set
            {
                if (_isUseAuthorization == value)
                {
                    return;
                }
                _isUseAuthorization = value;
                RaisePropertyChanged(() => IsUseAuthorization);
            }
        }

        public bool IsSendMailMillingFinished
        {
            get
            {
                return _isSendMailMillingFinished;
            }

            set
            {
                if (_isSendMailMillingFinished == value)
                {
                    return;
                }

                _isSendMailMillingFinished = value;
                RaisePropertyChanged(() => IsSendMailMillingFinished);
            }
        }

        public bool IsSendMailError
        {
            get
            {
                return _isSendMailError;
            }

            set
            {
                if (_isSendMailError == value)
                {
                    return;
                }
                _isSendMailError = value;
                RaisePropertyChanged(() => IsSendMailError);
            }
        }

        public bool IsSendMailMaintenanceResult
        {
            get
            {
                return _isSendMailMaintenanceResult;
            }

            set
            {
                if (_isSendMailMaintenanceResult == value)
                {
                    return;
                }
                _isSendMailMaintenanceResult = value;
                RaisePropertyChanged(() => IsSendMailMaintenanceResult);
            }
        }

        /// <summary>
        /// Read-only and computed from ApplicationAttribute on each read.
        /// </summary>
        public string VPanelVersion
        {
            get { return ApplicationAttribute.VersionString(); }
        }

        public int SelectedLayoutOrientationIndex
        {
            get
            {
                return _selectedLayoutOrientationIndex;
            }

            set
            {
                if (_selectedLayoutOrientationIndex == value)
                {
                    return;
                }

                _selectedLayoutOrientationIndex = value;
                RaisePropertyChanged(() => SelectedLayoutOrientationIndex);
            }
        }

        /// <summary>
        /// Only the working value; the startup entry itself is changed on OK by
        /// ApplyVPanelSettings.
        /// </summary>
        public bool IsRunStartup
        {
            get
            {
                return _isRunStartup;
            }

            set
            {
                if (_isRunStartup == value)
                {
                    return;
                }

                _isRunStartup = value;
                RaisePropertyChanged(() => IsRunStartup);
            }
        }

        /// <summary>
        /// The setter shows no warning itself; ToggleAdvancedSettings asks for confirmation and can
        /// set it back to false.
        /// </summary>
        public bool ShowAdvancedSettings
        {
            get
            {
                return _showAdvancedSettings;
            }

            set
            {
                if (_showAdvancedSettings == value)
                {
                    return;
                }

                _showAdvancedSettings = value;
                RaisePropertyChanged(() => ShowAdvancedSettings);
            }
        }

        public bool EnableAutoCheckUpdate
        {
            get
            {
                return _enableAutoCheckUpdate;
            }

            set
            {
                if (_enableAutoCheckUpdate == value)
                {
                    return;
                }

                _enableAutoCheckUpdate = value;
                RaisePropertyChanged(() => EnableAutoCheckUpdate);
            }
        }

        public bool EnableEditDWINDEXSettings
        {
            get
            {
                return _enableEditDWINDEXSettings;
            }

            set
            {
                if (_enableEditDWINDEXSettings == value)
                {
                    return;
                }

                _enableEditDWINDEXSettings = value;
                RaisePropertyChanged(() => EnableEditDWINDEXSettings);
            }
        }

        /// <summary>
        /// Set by UpdateDWINDEX, BrowseLogDirectory and ResetLogDirectory, and saved by
        /// ApplyDWINDEXSettings on OK or before sign-in.
        /// </summary>
        public string LogDirectoryDWINDEX
        {
            get
            {
                return _logDirectoryDWINDEX;
            }

            set
            {
                _logDirectoryDWINDEX = value;
                RaisePropertyChanged(() => LogDirectoryDWINDEX);
            }
        }

        /// <summary>
        /// Computed from the account manager on each read. The view learns of a change only when
        /// IsSignedIn, SignInButtonContent and CompanyName are raised by name after sign-in,
        /// sign-out or automatic sign-out.
        /// </summary>
        public bool IsSignedIn
        {
            get { return CyneviaAccountManager.IsSignedIn; }
        }

        /// <summary>
        /// Picks the sign-out label while signed in and the sign-in label otherwise.
        /// </summary>
        public string SignInButtonContent
        {
            get { return IsSignedIn ? StringTable.Get("SettingsTable", "Settings_SignOut") : StringTable.Get("SettingsTable", "Settings_SignIn"); }
        }

        public string CompanyName
        {
            get { return CyneviaAccountManager.CompanyName; }
        }

        /// <summary>
        /// Replacing the object raises PropertyChanged, but UpdateDWINDEX changes its members in
        /// place instead.
        /// </summary>
        public ProxyInfo Proxy
        {
            get
            {
                return _proxy;
            }

            set
            {
                _proxy = value;
                RaisePropertyChanged(() => Proxy);
            }
        }
        #endregion

        // Save the current setting
        private void SaveCurrentSetting()
        {
            // Reads the main window placement through the Win32 GetWindowPlacement call, using the
            // window handle from WindowInteropHelper, so Application.Current.MainWindow must exist
            // when Initialize runs.
            Views.MainWindow.WINDOWPLACEMENT windowPlacement;
            Views.MainWindow.NativeMethods.GetWindowPlacement(new WindowInteropHelper(Application.Current.MainWindow).Handle, out windowPlacement);

            PreWindowPlacement = windowPlacement;
        }

        /// <summary>
        /// Handler for the automatic sign-out raised by the periodic silent sign-in. Because the
        /// sign-in properties are computed, it raises them by name so bindings re-read them, then
        /// syncs the child mail view model.
        /// </summary>
        private void OnAutomaticSignOut()
        {
            RaisePropertyChanged("IsSignedIn");
            RaisePropertyChanged("SignInButtonContent");
            RaisePropertyChanged("CompanyName");
            _emailV2SettingsViewModel.IsSignedIn = IsSignedIn;
        }

        // Restore the current setting.
        public void RestoreCurrentSetting()
        {
            // Writes back the placement captured in Initialize through SetWindowPlacement, so the
            // main window returns to where and how it was when the dialog opened.
            Views.MainWindow.WINDOWPLACEMENT windowPlacement = PreWindowPlacement;
            Views.MainWindow.NativeMethods.SetWindowPlacement(new WindowInteropHelper(Application.Current.MainWindow).Handle, ref windowPlacement);
        }

        // Apply to the mail setting
        public bool ApplyMailSettings()
        {
            // Copies every mail field back to the MailSender singleton and persists it with Save;
            // it returns true once Save returns.
            MailSender.Instance.IsEnableSend = IsUseMail;
            MailSender.Instance.From = MailFrom;
            MailSender.Instance.To = MailTo;
            MailSender.Instance.Host = Host;
            MailSender.Instance.Port = Port;
            MailSender.Instance.IsEnableSSL = IsUseSSL;
            MailSender.Instance.IsEnableAuth = IsUseSMTP;
            MailSender.Instance.User = UserName;
            MailSender.Instance.Password = Password;
            MailSender.Instance.IsEnableSendMillingFinished = IsSendMailMillingFinished;
            MailSender.Instance.IsEnableSendError = IsSendMailError;
            MailSender.Instance.IsEnableSendMaintenanceResult = IsSendMailMaintenanceResult;

            MailSender.Instance.Save();

            return true;
        }

        public bool ApplyVPanelSettings()
        {
            // Adds or removes the run-at-startup entry under the application title so it matches
            // the checkbox.
            if (IsRunStartup)
            {
                RunAtStartup.Set(ApplicationAttribute.Title);
            }
            else
            {
                RunAtStartup.Reset(ApplicationAttribute.Title);
            }

            // The orientation is stored, and the main window asked to update its resize mode, only
            // when the value really changed. The index is cast straight to LayoutOrientation, so
            // index n stores the enum member whose value is n.
            if ((int)Settings.Default.LayoutOrientation != SelectedLayoutOrientationIndex)
            {
                Settings.Default.LayoutOrientation = (LayoutOrientation)SelectedLayoutOrientationIndex;
                (Application.Current.MainWindow as Views.MainWindow).UpdateResizeMode();
            }

            // The general settings are persisted together by the single Settings.Default.Save call
            // below.
            Settings.Default.EnableAutoCheckUpdate = EnableAutoCheckUpdate;
            Settings.Default.ShowAdvancedSettings = ShowAdvancedSettings;
            Settings.Default.Save();

            return true;
        }

        // Apply to the DWINDEX setting
        public bool ApplyDWINDEXSettings()
        {
            // Apply Log Directory
            Settings.Default.LogDirectoryDWINDEX = LogDirectoryDWINDEX;

            // Apply Proxy
            Settings.Default.UseProxy = Proxy.UseProxy;
            // Log directory and proxy values are saved together. SignIn also calls this method, so
            // a changed proxy is used for the sign-in request before OK, and the values stay saved
            // even if the dialog is later cancelled.
            Settings.Default.ProxyURL = Proxy.Url;
            Settings.Default.ProxyPortNo = Proxy.PortNo;
            Settings.Default.ProxyCredentialsRequired = Proxy.CredentialsRequired;
            Settings.Default.ProxyUserName = Proxy.UserName;
            // The password is plain text in the Proxy object but stored through
            // Utility.EncryptString; UpdateDWINDEX reverses this with DecryptString.
            Settings.Default.ProxyUserPassword = Utility.EncryptString(Proxy.Password);

            Settings.Default.Save();

            // Apply the Proxy for operating app for MS Azure IoT Hub
            ProxySetting.SetUserProxySetting();

            return true;
        }

        // Is all equipped machines offline ?
        private bool AreAllDevicesOffline()
        {
            // Reads the first four entries of MillingMachineList by index and returns false at the
            // first one whose IsOperationStatusOffline is false. For example, with entries 0 and 1
            // offline and entry 2 online, the loop stops at index 2 and returns false.
            bool result = true;
            for (uint controllerIndex = 0; controllerIndex < 4; controllerIndex++)
            {
                if (Model.MillingMachineList[(int)controllerIndex].IsOperationStatusOffline == false)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        private void UpdateVPanelSettings()
        {
            // Assigns through the property setters, so bound controls receive change
            // notifications.
            SelectedLayoutOrientationIndex = (int)Settings.Default.LayoutOrientation;
            EnableAutoCheckUpdate = Settings.Default.EnableAutoCheckUpdate;
            ShowAdvancedSettings = Settings.Default.ShowAdvancedSettings;
        }

        private void UpdateDWINDEX()
        {
            // Get LogDirectory
            if (string.IsNullOrEmpty(Settings.Default.LogDirectoryDWINDEX))
            {
                // An empty or missing saved path falls back to the default log directory, so the
                // field is never blank, and that default is saved on OK.
                LogDirectoryDWINDEX = DwindexLogHelper.DefaultLogDirectory;
            }
            else
            {
                LogDirectoryDWINDEX = Settings.Default.LogDirectoryDWINDEX;
            }

            // Get proxy settings
            Proxy.UseProxy = Settings.Default.UseProxy;
            Proxy.Url = Settings.Default.ProxyURL;
            Proxy.PortNo = Settings.Default.ProxyPortNo;
            Proxy.CredentialsRequired = Settings.Default.ProxyCredentialsRequired;
            Proxy.UserName = Settings.Default.ProxyUserName;
            Proxy.Password = Utility.DecryptString(Settings.Default.ProxyUserPassword);
        }

        /// <summary>
        /// Editing is blocked when any machine that has a remote controller and supports DWINDEX is
        /// in a status other than offline, ready or finish, for example busy. Machines without a
        /// controller, or of an unsupported model, are ignored. The first blocking machine ends the
        /// scan with false; otherwise the result is true.
        /// </summary>
        private void UpdateEnableEditDWINDEXSettings()
        {
            foreach (MillingMachine machine in Model.MillingMachineList)
            {
                if (machine.RemoteController != null && machine.IsDWINDEXSupportedModel())
                {
                    if (!machine.IsSimpleStatusOffline && !machine.IsSimpleStatusReady && !machine.IsSimpleStatusFinish)
                    {
                        EnableEditDWINDEXSettings = false;
                        return;
                    }
                }
            }
            EnableEditDWINDEXSettings = true;
        }

        /// <summary>
        /// A false result from CheckMailParameter, which has already shown the reason in a message
        /// box, is returned without consulting the base implementation.
        /// </summary>
        protected override bool OnPreOK()
        {
            if (!CheckMailParameter())
            {
                return false;
            }

            return base.OnPreOK();
        }

        /// <summary>
        /// Applies general, mail, second-mail and DWINDEX settings in that order, each persisted on
        /// its own, then drops the sign-out subscription. Each failure branch shows a warning
        /// titled with its settings group.
        /// </summary>
        protected override void OnPostOK()
        {
            base.OnPostOK();

            if (ApplyVPanelSettings() == false)
            {
                string title = ApplicationAttribute.Title + " - " + StringTable.Get("PreferenceTable", "Preference_General");
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, StringTable.Get("SettingsTable", "Settings_ChangeFailure"));
            }

            if (ApplyMailSettings() == false)
            {
                string title = ApplicationAttribute.Title + " - " + StringTable.Get("MailTable", "MailTable_Mail");
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, StringTable.Get("SettingsTable", "Settings_ChangeFailure"));
            }
            
            _emailV2SettingsViewModel.ApplyMailSettings();

            if (ApplyDWINDEXSettings() == false)
            {
                string title = ApplicationAttribute.Title + " - " + "CYNEVIA CLOUD";
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, StringTable.Get("SettingsTable", "Settings_ChangeFailure"));
            }

            UnsubscribeAutomaticSignOutEvent();
        }

        /// <summary>
        /// Cancel discards edits by not applying them; only the main window placement is actively
        /// restored. Settings already written by SignIn through ApplyDWINDEXSettings remain saved.
        /// </summary>
        protected override void OnPostCancel()
        {
            base.OnPostCancel();

            RestoreCurrentSetting();

            UnsubscribeAutomaticSignOutEvent();
        }

        /// <summary>
        /// Runs on both close paths. The event is reached through the type name, so while
        /// subscribed it holds a reference to this view model and OnAutomaticSignOut keeps being
        /// called after the window closes.
        /// </summary>
        private void UnsubscribeAutomaticSignOutEvent()
        {
            PeriodicSilentSignIn.AutomaticSignOutEvent -= OnAutomaticSignOut;
        }

        /// <summary>
        /// Live validation through the base class's error store: the error is cleared while mail is
        /// off or the field has text, and is added otherwise with the table message as its text.
        /// CheckMailFromText and CheckHostText follow the same rule.
        /// </summary>
        private void CheckMailToText()
        {
            if (IsUseMail == false || !string.IsNullOrEmpty(MailTo))
            {
                RemoveError("MailTo");
            }
            else
            {
                AddError("MailTo", StringTable.Get("MailTable", "MailTable_MailTo"));
            }
        }

        private void CheckMailFromText()
        {
            if (IsUseMail == false || !string.IsNullOrEmpty(MailFrom))
            {
                RemoveError("MailFrom");
            }
            else
            {
                AddError("MailFrom", StringTable.Get("MailTable", "MailTable_MailFrom"));
            }
        }

        private void CheckHostText()
        {
            if (IsUseMail == false || !string.IsNullOrEmpty(Host))
            {
                RemoveError("Host");
            }
            else
            {
                AddError("Host", StringTable.Get("MailTable", "MailTable_MailHost"));
            }
        }

        /// <summary>
        /// Each failing test adds its error and returns early, so the final RemoveError is reached
        /// only when mail is off or the port parses as an int. For example "25" clears the error,
        /// while "2x5" sets the invalid-value message.
        /// </summary>
        private void CheckPortText()
        {
            if (IsUseMail == true)
            {
                if (string.IsNullOrEmpty(Port))
                {
                    AddError("Port", StringTable.Get("MailTable", "MailTable_MailPort"));
                    return;
                }

                int portInt;
                if (!int.TryParse(Port, out portInt))
                {
                    AddError("Port", StringTable.Get("ManualCorrectionTable", "ManualCorrection_InvalidValue"));
                    return;
                }
            }

            RemoveError("Port");
        }

        /// <summary>
        /// Required only while IsUseAuthorization is true, that is, while mail and SMTP
        /// authentication are both on.
        /// </summary>
        private void CheckUserNameText()
        {
            if (IsUseAuthorization == false || !string.IsNullOrEmpty(UserName))
            {
                RemoveError("UserName");
            }
            else
            {
                AddError("UserName", StringTable.Get("MailTable", "MailTable_MailUserName"));
            }
        }

        private void CheckPasswordText()
        {
            if (IsUseAuthorization == false || !string.IsNullOrEmpty(Password))
            {
                RemoveError("Password");
            }
            else
            {
                AddError("Password", StringTable.Get("MailTable", "MailTable_MailPassword"));
            }
        }

        /// <summary>
        /// Checks the same rules as the live field checks, but at commit time and with a message
        /// box. Fields are tested in the order To, From, Host, Port text, Port number, then user
        /// name and password, and only the first problem is shown before false is returned. With
        /// mail off it returns true without checking anything. OnPreOK and SendMailTest both rely
        /// on it.
        /// </summary>
        private bool CheckMailParameter()
        {
            if (IsUseMail == true)
            {
                string title = ApplicationAttribute.Title + " - " + StringTable.Get("MailTable", "MailTable_Mail");

                if (string.IsNullOrEmpty(MailTo))
                {
                    string text = StringTable.Get("MailTable", "MailTable_MailTo");
                    ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, text);
                    return false;
                }

                if (string.IsNullOrEmpty(MailFrom))
                {
                    string text = StringTable.Get("MailTable", "MailTable_MailFrom");
                    ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, text);
                    return false;
                }
                if (string.IsNullOrEmpty(Host))
                {
                    string text = StringTable.Get("MailTable", "MailTable_MailHost");
                    ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, text);
                    return false;
                }
                if (string.IsNullOrEmpty(Port))
                {
                    string text = StringTable.Get("MailTable", "MailTable_MailPort");
                    ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, text);
                    return false;
                }

                int portInt;
                if (!int.TryParse(Port, out portInt))
                {
                    ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, StringTable.Get("ManualCorrectionTable", "ManualCorrection_InvalidValue"));
                    return false;
                }

                if (IsUseAuthorization == true)
                {
                    if (string.IsNullOrEmpty(UserName))
                    {
                        string text = StringTable.Get("MailTable", "MailTable_MailUserName");
                        ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, text);
                        return false;
                    }

                    if (string.IsNullOrEmpty(Password))
                    {
                        string text = StringTable.Get("MailTable", "MailTable_MailPassword");
                        ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, text);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// For example, mail on and SMTP on gives true, and an empty user name then gets an error.
        /// Mail off gives false and clears both credential errors, even while SMTP stays checked.
        /// </summary>
        private void UpdateUseAuthorization()
        {
            IsUseAuthorization = IsUseMail && IsUseSMTP;

            CheckUserNameText();
            CheckPasswordText();
        }

        /// <summary>
        /// Created on first access. CanExecute follows IsUseMail, and the IsUseMail setter raises
        /// CanExecuteChanged.
        /// </summary>
        public ViewModelCommand SendMailTestCommand
        {
            get
            {
                if (_sendMailTestCommand == null)
                {
                    _sendMailTestCommand = new ViewModelCommand(SendMailTest, CanSendMailTest);
                }

                return _sendMailTestCommand;
            }
        }

        /// <summary>
        /// Sends a test message with the values currently in the dialog, not the saved MailSender
        /// settings, after the same checks as OK. The SMTP switch, not IsUseAuthorization, is
        /// passed as the authentication flag.
        /// </summary>
        private void SendMailTest()
        {
            if (!CheckMailParameter())
            {
                return;
            }

            MailSender.Instance.Send(MailFrom, MailTo, Host, Port, IsUseSSL, IsUseSMTP, UserName, Password, "VPanel for DWX Test Mail", "This is a test message.");
        }

        private bool CanSendMailTest()
        {
            return IsUseMail;
        }

        public bool IsProcessingUpdateCheck
        {
            get
            {
                return _isProcessingUpdateCheck;
            }
            set
            {
                if (_isProcessingUpdateCheck == value)
                {
                    return;
                }
                _isProcessingUpdateCheck = value;
                RaisePropertyChanged(() => IsProcessingUpdateCheck);
            }
        }

        /// <summary>
        /// Disabled while a check is already running, or when any of the first four machines is
        /// busy, paused, in error or has its cover open. Offline, ready and other statuses allow
        /// it.
        /// </summary>
        private bool CanUpdateVpanel()
        {
            if (_isProcessingUpdateCheck == true)
            {
                return false;
            }

            for (uint controllerIndex = 0; controllerIndex < 4; controllerIndex++)
            {
                if (Model.MillingMachineList[(int)controllerIndex].IsSimpleStatusBusy
                    || Model.MillingMachineList[(int)controllerIndex].IsSimpleStatusPause
                    || Model.MillingMachineList[(int)controllerIndex].IsSimpleStatusError
                    || Model.MillingMachineList[(int)controllerIndex].IsSimpleStatusCoverOpen)
                {
                    return false;
                }
            }

            return true;
        }

        public ViewModelCommand CheckVpanelUpdateCommand
        {
            get
            {
                if (_checkVpanelUpdateCommand == null)
                {
                    _checkVpanelUpdateCommand = new ViewModelCommand(CheckVpanelUpdate, CanUpdateVpanel);
                }

                return _checkVpanelUpdateCommand;
            }
        }

        /// <summary>
        /// Marks the check as running and refreshes both commands before the thread-pool task
        /// starts, so the buttons are disabled for the whole lookup.
        /// </summary>
        public void CheckVpanelUpdate()
        {
            IsProcessingUpdateCheck = true;
            CheckVpanelUpdateCommand.RaiseCanExecuteChanged();
            MachineSelectCommand.RaiseCanExecuteChanged();
            Task.Run(() =>
            {
                var latestAppInformation = _updateChecker.GetLatestAppInformation(ApplicationAttribute.ProductName);
                // The flag is cleared and both commands refreshed as soon as the lookup returns,
                // before any dialog is shown.
                IsProcessingUpdateCheck = false;
                CheckVpanelUpdateCommand.RaiseCanExecuteChanged();
                MachineSelectCommand.RaiseCanExecuteChanged();

                // A non-blank installer URI means a newer release is available. The notification
                // dialog is raised as a modal transition named "softwareupdatedlg", and its view
                // model is disposed once Messenger.Raise returns.
                if (!string.IsNullOrWhiteSpace(latestAppInformation.InstallerUri))
                {
                    using (var viewModel = new SoftwareUpdateNotificationViewModel(latestAppInformation))
                    {
                        var message = new TransitionMessage(viewModel, "softwareupdatedlg");
                        message.Mode = Livet.Messaging.TransitionMode.Modal;
                        Messenger.Raise(message);
                    }
                }
            });
        }

        public ViewModelCommand MachineSelectCommand
        {
            get
            {
                if (_machineSelectCommand == null)
                {
                    _machineSelectCommand = new ViewModelCommand(MachineSelect, CanMachineSelect);
                }

                return _machineSelectCommand;
            }
        }

        /// <summary>
        /// Machine selection is offered only when no update check or download is in progress and
        /// every one of the first four machines reports offline.
        /// </summary>
        private bool CanMachineSelect()
        {
            if (IsProcessingUpdateCheck)
                return false;

            if (_updateChecker.IsDownloading)
                return false;

            if (!AreAllDevicesOffline())
                return false;

            return true;
        }
        /// <summary>
        /// Opens the selection dialog seeded with the installed machines and the saved
        /// ChosenMachines. It returns without any change if the dialog has no view model of the
        /// expected type or is not confirmed with OK.
        /// </summary>
        private void MachineSelect()
        {
            List<Model.MachineInfo> machines = Settings.Default.ChosenMachines;

            Views.MachineSelectionWindow dlg = new Views.MachineSelectionWindow();
            VmMachineSelectionWindow vm = dlg.DataContext as VmMachineSelectionWindow;

            if (vm == null)
            {
                return;
            }

            var installedMachineList = Model.EnumInstalledMachines();
            vm.InitializeMachines(installedMachineList, machines);

            // The LAN controls in the selection dialog are enabled only when the model reports LAN
            // support.
            bool isIncludedLANSupport = false;

            if (Model.IsIncludedLANSupport())
            {
                isIncludedLANSupport = true;
            }

            vm.IsEnableLANUI = isIncludedLANSupport;

            vm.IsShowInTaskbar = false;
            dlg.ShowDialog();
            if (vm.IsOK == false)
            {
                return;
            }

            // Re-create controller and connections according to new settings.
            using (VmProgressWindow vmProgressWindow = new VmProgressWindow(() =>
            {
                // Rebuilds controllers and connections from Settings.Default.ChosenMachines, read
                // again after the dialog has closed, inside a modal progress window.
                Model.MergeController(Settings.Default.ChosenMachines);
            }, null, StringTable.Get("MaintenanceTable", "Maintenance_WorkOn")))
            {
                Views.ProgressWindow dlgProgress = new Views.ProgressWindow(vmProgressWindow);
                dlgProgress.ShowDialog();
            }

            // The main window's view model, if present, refreshes for the new machine list, and
            // this settings dialog is then closed through CancelCommand rather than OK.
            VmMainWindow vmMainWindow = Application.Current.MainWindow.DataContext as VmMainWindow;
            vmMainWindow?.UpdateForConnectedMachineListChange();

            CancelCommand.Execute();
        }

        public ViewModelCommand ToggleAdvancedSettingsCommand
        {
            get
            {
                if (_toggleAdvancedSettingsCommand == null)
                {
                    _toggleAdvancedSettingsCommand = new ViewModelCommand(ToggleAdvancedSettings);
                }

                return _toggleAdvancedSettingsCommand;
            }
        }

        /// <summary>
        /// Acts only when ShowAdvancedSettings is true. A Yes/No warning is shown and No switches
        /// the value back off; Yes, or a value that was already false, leaves it as it is.
        /// </summary>
        private void ToggleAdvancedSettings()
        {
            if (!ShowAdvancedSettings)
                return;

            var message = StringTable.Get("WarningTable", "Warning_Show_Advanced_Settings");
            var title = ApplicationAttribute.Title + " - " + StringTable.Get("PreferenceTable", "Preference_General");
            var messageBoxResult = ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, message, MessageBoxButton.YesNo);

            if (messageBoxResult == MessageBoxResult.No)
                ShowAdvancedSettings = false;
        }

        public ViewModelCommand BrowseLogDirectoryCommand
        {
            get
            {
                if (_browseLogDirectoryCommand == null)
                {
                    _browseLogDirectoryCommand = new ViewModelCommand(BrowseLogDirectory);
                }

                return _browseLogDirectoryCommand;
            }
        }

        private void BrowseLogDirectory()
        {
            // Tries to create the current folder first so the picker can open inside it; a failure
            // is sent to telemetry and the picker opens anyway.
            if (!Directory.Exists(LogDirectoryDWINDEX))
            {
                try
                {
                    Directory.CreateDirectory(LogDirectoryDWINDEX);
                }
                catch (Exception exceptionReason)
                {
                    ApplicationInsightsTelemetry.TrackException(exceptionReason);
                }
            }

            using (var fileDialog = new CommonOpenFileDialog())
            {
                fileDialog.InitialDirectory = LogDirectoryDWINDEX;
                fileDialog.IsFolderPicker = true;
                if (fileDialog.ShowDialog() != CommonFileDialogResult.Ok)
                {
                    return;
                }
                string selectedPath = fileDialog.FileName;

                // A chosen folder without write permission is rejected with a warning, and the
                // previous path is kept.
                if (!Utility.HasWritePermission(selectedPath))
                {
                    string message = StringTable.Get("SettingsTable", "Settings_SelectLogDirectory_Warning");

                    ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, message);

                    return;
                }

                LogDirectoryDWINDEX = selectedPath;
            }
        }

        public ViewModelCommand ResetLogDirectoryCommand
        {
            get
            {
                if (_resetLogDirectoryCommand == null)
                {
                    _resetLogDirectoryCommand = new ViewModelCommand(ResetLogDirectory);
                }

                return _resetLogDirectoryCommand;
            }
        }

        private void ResetLogDirectory()
        {
            // Resets only the working value; the default is saved on OK like any other path.
            LogDirectoryDWINDEX = DwindexLogHelper.DefaultLogDirectory;
        }

        public ViewModelCommand SignInCommand
        {
            get
            {
                if (_SignInCommand == null)
                {
                    _SignInCommand = new ViewModelCommand(SignIn, CanSignIn);
                }

                return _SignInCommand;
            }
        }

        private bool CanSignIn()
        {
            return _isSigningInOrOut == false;
        }

        /// <summary>
        /// Handles both sign-in and sign-out, depending on IsSignedIn. The button stays disabled
        /// for the whole run, and proxy and log settings are saved first so the request uses them.
        /// Sign-out asks for confirmation and then stops the periodic silent sign-in timer; a
        /// successful sign-in starts it.
        /// </summary>
        private async void SignIn()
        {
            // Disable the sign in/sign out button until the process is completed
            ToggleSignInButtonClickability();

            // First, apply modified proxy settings
            ApplyDWINDEXSettings();

            // Sign in or sign out
            string title = ApplicationAttribute.Title + " - " + "CYNEVIA CLOUD";
            if (IsSignedIn)
            {
                string message = StringTable.Get("SettingsTable", "Settings_SignOut_Message");
                if (ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, message, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    await CyneviaAccountManager.SignOut();
                    PeriodicSilentSignIn.StopSilentSignInTimer();
                }
            }
            else if (await CyneviaAccountManager.SignIn())
            {
                PeriodicSilentSignIn.StartSilentSignInTimer();
                // After a successful sign-in, each machine that is not offline is registered as an
                // IoT device on its own task, which is not awaited. When registration reports
                // true, the device twin's reported properties are updated and DWINDEX log files
                // are uploaded. A null IoT client is replaced by a completed task, so the upload
                // step is skipped.
                foreach (var millingMachine in Model.MillingMachineList)
                {
                    if (millingMachine.IsSimpleStatusOffline == false)
                    {
                        _ = Task.Run(async () =>
                        {
                            var result = await millingMachine.RegisterAsIoTDevice();

                            if (result == true)
                            {
                                await millingMachine.UpdateDeviceTwinReportedProperties();

                                await (millingMachine.IotDeviceClient?.UploadDwindexLogFilesAsync() ?? Task.FromResult(false));
                            }
                        });
                    }
                }
            }
            else
            {
                // A failed sign-in with proxy authentication status 407 gets the proxy error
                // message; any other failure shows the generic sign-in error.
                if (CyneviaAccountManager.GetSignInHttpStatusCode() == System.Net.HttpStatusCode.ProxyAuthenticationRequired)
                {
                    string message = StringTable.Get("SettingsTable", "Settings_Proxy_Error_Message");
                    ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, message);
                }
                else
                {
                    string message = StringTable.Get("SettingsTable", "Settings_SignIn_Error_Message");
                    ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), title, string.Empty, string.Empty, message);
                }
            }

            // Raised by name because these properties are computed from the account manager; the
            // child mail view model is synced to the same state.
            RaisePropertyChanged("IsSignedIn");
            RaisePropertyChanged("SignInButtonContent");
            RaisePropertyChanged("CompanyName");
            _emailV2SettingsViewModel.IsSignedIn = IsSignedIn;

            // Reactivate the sign in/sign out button
            ToggleSignInButtonClickability();
        }

        /// <summary>
        /// Flips the flag rather than setting it, so calls must come in pairs: SignIn calls it once
        /// at the start and once at the end.
        /// </summary>
        private void ToggleSignInButtonClickability()
        {
            _isSigningInOrOut = !_isSigningInOrOut;
            SignInCommand.RaiseCanExecuteChanged();
        }

        public ViewModelCommand LaunchQuickAssistCommand
        {
            get
            {
                if (_LaunchQuickAssistCommand == null)
                {
                    _LaunchQuickAssistCommand = new ViewModelCommand(LaunchQuickAssist);
                }

                return _LaunchQuickAssistCommand;
            }
        }

        /// <summary>
        /// Tries the newer app through its URI scheme first, and starts the executable shipped with
        /// Windows if that attempt throws.
        /// </summary>
        public void LaunchQuickAssist()
        {
            // First, try to launch "Quick Assist", which is the appreciate app for Windows 10
            if (LaunchNewQuickAssist() == false)
            {
                // Could not launch new "Quick Assist", so try to launch old "Quick Assist". Which is embeded in OS
                LaunchOldQuickAssist();
            }
        }

        // Launch URI "ms-quick-assist:", which is the .appxmanifest for Windows 10 (cf. https://docs.microsoft.com/en-us/windows/msix/app-installer/uri-scheme-app-installer)
        private bool LaunchNewQuickAssist()
        {
            // Process.Start hands the URI scheme to the shell. Any exception is sent to telemetry
            // and reported as false so the caller can fall back.
            try
            {
                System.Diagnostics.Process.Start("ms-quick-assist:");
            }
            catch (Exception exceptionReason)
            {
                ApplicationInsightsTelemetry.TrackException(exceptionReason);

                return false;
            }

            return true;
        }

        // Launch "Quick Assist", which is embeded in OS
        private bool LaunchOldQuickAssist()
        {
            // On 64-bit Windows, file system redirection is switched off around the start so that,
            // in a 32-bit process, quickassist.exe resolves against the native system folder. The
            // finally block re-enables redirection even if starting fails, and any exception is
            // sent to telemetry and returns false.
            try
            {
                if (Environment.Is64BitOperatingSystem == true)
                {
                    try
                    {
                        if (Wow64FsRedirectionSwitcher.DisableWow64FsRedirection() == true)
                        {
                            System.Diagnostics.Process.Start("quickassist.exe");
                        }
                    }
                    finally
                    {
                        Wow64FsRedirectionSwitcher.EnableWow64FsRedirection();
                    }
                }
                else
                {
                    System.Diagnostics.Process.Start("quickassist.exe");
                }
            }
            catch (Exception exceptionReason)
            {
                ApplicationInsightsTelemetry.TrackException(exceptionReason);

                return false;
            }

            return true;
        }

        public ViewModelCommand OpenHowToCreateAccountPageCommand
        {
            get
            {
                if (_openHowToCreateAccountPageCommand == null)
                {
                    _openHowToCreateAccountPageCommand = new ViewModelCommand(OpenHowToCreateAccountPage);
                }

                return _openHowToCreateAccountPageCommand;
            }
        }

        private void OpenHowToCreateAccountPage()
        {
            // Opens the account-creation help page in the default browser: the Japanese page when
            // the current UI culture is Japanese, the English page otherwise.
            if (CultureCollection.IsCurrentUICulture_JP)
            {
                System.Diagnostics.Process.Start("https://www.vendor.example/ja/cloud_steps_to_use/");
            }
            else
            {
                System.Diagnostics.Process.Start("https://www.vendor.example/en/terms-of-use-for-account-en/");
            }
        }
    }
}
