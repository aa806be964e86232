using System;
using System.Linq;
using VPDWX.Properties;

namespace VPDWX.Tests
{
    /// <summary>
    /// Settings.Default values that a test changes: each named setting gets back, as this is
    /// disposed, the value it had when this was made.
    /// </summary>
    internal sealed class SettingsKept : IDisposable
    {
        private readonly (string Name, object Value)[] _kept;

        public SettingsKept(params string[] names)
        {
            _kept = names.Select(name => (name, Settings.Default[name])).ToArray();
        }

        public void Dispose()
        {
            foreach (var (name, value) in _kept)
                Settings.Default[name] = value;
        }
    }
}
