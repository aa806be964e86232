using System;
using System.Runtime.InteropServices;

namespace JalreTra.Utilities
{
    internal static class Wow64FsRedirectionSwitcher
    {
        private static IntPtr wow64Value = IntPtr.Zero;

        [DllImport("kernel32.dll", EntryPoint = "Wow64DisableWow64FsRedirection", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        [DllImport("kernel32.dll", EntryPoint = "Wow64RevertWow64FsRedirection", SetLastError = true)]
        private static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

        /// <summary>
        /// Must follow a successful DisableWow64FsRedirection on the same thread, since it restores
        /// the value saved by that call.
        /// </summary>
        public static bool EnableWow64FsRedirection()
        {
            // The function returns true if it succeeds and false if it fails.
            return Wow64RevertWow64FsRedirection(wow64Value);
        }

        /// <summary>
        /// Redirection is per thread. Calls must be paired with EnableWow64FsRedirection; a second
        /// disable before re-enabling overwrites the saved value.
        /// </summary>
        public static bool DisableWow64FsRedirection()
        {
            wow64Value = IntPtr.Zero;

            // The function returns true if it succeeds and false if it fails.
            return Wow64DisableWow64FsRedirection(ref wow64Value);
        }
    }
}
