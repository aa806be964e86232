using System;

namespace JalreTra.Utilities
{
    /// <summary>
    /// A release's version ("1.2.3.4") as the update check compares it; text that is not a version
    /// makes an invalid one.
    /// </summary>
    public class CyneviaAppVersion
    {
        private readonly Version _version;

        private CyneviaAppVersion(Version version)
        {
            _version = version;
        }

        public static CyneviaAppVersion CreateFrom(string version)
        {
            Version parsed;
            return new CyneviaAppVersion(Version.TryParse(version ?? string.Empty, out parsed) ? parsed : null);
        }

        public bool IsInvalid()
        {
            return _version == null;
        }

        public bool IsLessThan(CyneviaAppVersion other)
        {
            return _version < other._version;
        }

        /// <summary>
        /// The version as the user is shown it: its first three parts, e.g. "1.2.3".
        /// </summary>
        public string UserStr => _version?.ToString(_version.Build < 0 ? 2 : 3) ?? string.Empty;
    }
}
