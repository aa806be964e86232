using Livet;

namespace VPDWX.Models
{
    /// <summary>
    /// Machine version information. 
    /// </summary>
    public class MachineVersionInformation : NotificationObject
    {
        /// <summary>
        /// Firmware for main CPU exists or not.
        /// </summary>
        private bool _existMainCPU;

        /// <summary>
        /// Firmware for changer CPU exists or not.
        /// </summary>
        private bool _existChangerCPU;

        /// <summary>
        /// Firmware for spindle CPU exists or not.
        /// </summary>
        private bool _existSpindleCPU;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MachineVersionInformation()
        {
            // Fields are set directly here so no change notifications fire during construction.
            _mainFirmwareVersion = string.Empty;
            _changerFirmwareVersion = string.Empty;
            _spindleFirmwareVersion = string.Empty;
            _existMainCPU = false;
            _existChangerCPU = false;
            _existSpindleCPU = false;
        }

        /// <summary>
        /// Clear member variables.
        /// </summary>
        public void Clear()
        {
            // Default definition.
            this.MainFirmwareVersion = string.Empty;
            this.ChangerFirmwareVersion = string.Empty;
            this.SpindleFirmwareVersion= string.Empty;
            this.ExistMainCPU = false;
            this.ExistChangerCPU = false;
            this.ExistSpindleCPU = false;
        }

        /// <summary>
        /// Firmware for main CPU exists or not.
        /// </summary>
        public bool ExistMainCPU
        {
            get { return _existMainCPU; }
            set
            {
                // Skips notification when the value is unchanged, so redundant sets do not refresh
                // bindings.
                if (_existMainCPU == value)
                    return;

                _existMainCPU = value;
                RaisePropertyChanged("ExistMainCPU");
            }
        }

        /// <summary>
        /// Firmware for changer CPU exists or not.
        /// </summary>
        public bool ExistChangerCPU
        {
            get { return _existChangerCPU; }
            set
            {
                if (_existChangerCPU == value)
                    return;

                _existChangerCPU = value;
                RaisePropertyChanged("ExistChangerCPU");
            }
        }

        /// <summary>
        /// Firmware for spindle CPU exists or not.
        /// </summary>
        public bool ExistSpindleCPU
        {
            get { return _existSpindleCPU; }
            set
            {
                if (_existSpindleCPU == value)
                    return;

                _existSpindleCPU = value;
                RaisePropertyChanged("ExistSpindleCPU");
            }
        }


        /// <summary>
        /// Firmware version description for main CPU.
        /// </summary>
        private string _mainFirmwareVersion;
        public string MainFirmwareVersion
        {
            get { return _mainFirmwareVersion; }
            set
            {
                // Ordinal string comparison; setting the same text again raises no notification.
                if (_mainFirmwareVersion == value)
                    return;

                _mainFirmwareVersion = value;
                RaisePropertyChanged("MainFirmwareVersion");
            }
        }

        /// <summary>
        /// Firmware version description for changer CPU.
        /// </summary>
        private string _changerFirmwareVersion;
        public string ChangerFirmwareVersion
        {
            get { return _changerFirmwareVersion; }
            set
            {
                if (_changerFirmwareVersion == value)
                    return;

                _changerFirmwareVersion = value;
                RaisePropertyChanged("ChangerFirmwareVersion");
            }
        }

        /// <summary>
        /// Firmware version description for spindle CPU.
        /// </summary>
        private string _spindleFirmwareVersion;
        public string SpindleFirmwareVersion
        {
            get { return _spindleFirmwareVersion; }
            set
            {
                if (_spindleFirmwareVersion == value)
                    return;

                _spindleFirmwareVersion = value;
                RaisePropertyChanged("SpindleFirmwareVersion"); ;
            }
        }

        /// <summary>
        /// Obtain number of existing firmware.
        /// </summary>
        /// <returns>Number of existing firmware</returns>
        public int GetFirmwareCount()
        {
            int ret = 0;
            if (this.ExistMainCPU)
                ret++;
            if (this.ExistChangerCPU)
                ret++;
            if (this.ExistSpindleCPU)
                ret++;

            return ret;
        }  
    }
}
