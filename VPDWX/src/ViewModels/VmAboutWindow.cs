using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using VPDWX.Common;
using VPDWX.Models;

namespace VPDWX.ViewModels
{
    public class VmAboutWindow : ViewModelBase
    {
        /// <summary>
        /// Index into Model.MillingMachineList, read again on every property access; it is not
        /// range-checked here.
        /// </summary>
        private int _machineIndex;

        public VmAboutWindow(int machineIndex)
        {
            _machineIndex = machineIndex;
        }

        public void Initialize()
        {
            // Call this once after construction so the two machine properties update. The listener
            // goes into CompositeDisposable, so it is detached when the view model is disposed.
            CompositeDisposable.Add(new PropertyChangedEventListener(Model.MillingMachineList[_machineIndex])
            {
                { () => Model.MillingMachineList[_machineIndex].ModelName, (s, e) => RaisePropertyChanged(()=>ModelName) },
                { () => Model.MillingMachineList[_machineIndex].ProductSerialNumber, (s, e) => RaisePropertyChanged(()=>ProductSerialNumber) },
            });
        }

        public string Copyright
        {
            get
            {
                return ApplicationAttribute.CopyrightString();
            }
        }
        public string VPanelVersion
        {
            get
            {
                return ApplicationAttribute.VersionString();
            }
        }
        public string ModelName
        {
            get
            {
                return Model.MillingMachineList[_machineIndex].ModelName;
            }
        }
        public string ProductSerialNumber
        {
            get
            {
                return Model.MillingMachineList[_machineIndex].ProductSerialNumber;
            }
        }

        private ViewModelCommand _showTermsOfUseCommand;
        public ViewModelCommand ShowTermsOfUseCommand
        {
            get
            {
                // Created on first access and reused, so bindings always see the same command
                // instance.
                if (_showTermsOfUseCommand == null)
                {
                    _showTermsOfUseCommand = new ViewModelCommand(ShowTermsOfUse);
                }
                return _showTermsOfUseCommand;
            }
        }
        private void ShowTermsOfUse()
        {
            // Any exception from starting the browser is recorded and swallowed, so the command
            // never throws into the UI.
            try
            {
                //既定のブラウザでページを開く
                Process.Start(new ProcessStartInfo(TermsOfUse.Uri.AbsoluteUri));
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
            }
        }

        private ViewModelCommand _showLicenseInfoCommand;
        public ViewModelCommand ShowLicenseInfoCommand
        {
            get
            {
                if (_showLicenseInfoCommand == null)
                {
                    _showLicenseInfoCommand = new ViewModelCommand(ShowLicenseInfo);
                }
                return _showLicenseInfoCommand;
            }
        }
        private void ShowLicenseInfo()
        {
            //VPanelDWX.exeと同じrootにある前提で考えている
            string licenseInfoPath = AppDomain.CurrentDomain.BaseDirectory + @"LicenseInformation.html";

            try
            {
                // If the file is missing, nothing happens: no message and no telemetry.
                if (File.Exists(licenseInfoPath))
                {
                    //既定のブラウザでページを開く
                    Process.Start(new ProcessStartInfo(licenseInfoPath));
                }
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
            }
        }
    }
}
