using Livet;

namespace VPDWX.Models
{
    /// <summary>
    /// Proxy server information.
    /// </summary>
    public class ProxyInfo : NotificationObject
    {
        /// <summary>
        /// Whether -use proxy is set or not.
        /// </summary>
        private bool _useProxy = false;
        /// <summary>
        /// Every set raises change notification, even when the value is unchanged.
        /// </summary>
        public bool UseProxy
        {
            get { return _useProxy; }
            set
            {
                _useProxy = value;
                RaisePropertyChanged("UseProxy");
            }
        }

        /// <summary>
        /// Host name or ip address.
        /// </summary>
        private string _url = string.Empty;
        public string Url
        {
            get { return _url; }
            set
            {
                _url = value;
                RaisePropertyChanged("Url");
            }
        }

        /// <summary>
        /// Port No.
        /// </summary>
        private ushort _portNo = 0;
        /// <summary>
        /// Zero is the default, meaning no port has been set.
        /// </summary>
        public ushort PortNo
        {
            get { return _portNo; }
            set
            {
                _portNo = value;
                RaisePropertyChanged("PortNo");
            }
        }

        /// <summary>
        /// Whether to require credentials or not.
        /// </summary>
        private bool _credentialsRequired = false;
        public bool CredentialsRequired
        {
            get { return _credentialsRequired; }
            set
            {
                _credentialsRequired = value;
                RaisePropertyChanged("CredentialsRequired");
            }
        }

        /// <summary>
        /// User name to send credentials.
        /// </summary>
        private string _userName = string.Empty;
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Password to send credentials.
        /// </summary>
        private string _password = string.Empty;
        /// <summary>
        /// Held as plain text in memory and exposed through binding notifications like the other
        /// fields.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged("Password");
            }
        }
    }
}
