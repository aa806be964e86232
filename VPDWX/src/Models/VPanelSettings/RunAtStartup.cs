using System.Reflection;
using Microsoft.Win32;

namespace VPDWX.Models.VPanelSettings
{
    /// <summary>
    /// Starts the program when the user signs in to Windows: a value named after the program under
    /// the user's Run key holds the program's path.
    /// </summary>
    public static class RunAtStartup
    {
        private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public static bool IsSet(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RunKeyPath))
            {
                return key?.GetValue(name) != null;
            }
        }

        public static void Set(string name)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RunKeyPath))
            {
                key.SetValue(name, "\"" + Assembly.GetEntryAssembly().Location + "\"");
            }
        }

        public static void Reset(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RunKeyPath, true))
            {
                key?.DeleteValue(name, false);
            }
        }
    }
}
