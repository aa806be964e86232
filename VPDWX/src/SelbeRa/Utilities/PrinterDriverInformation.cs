/*
 * Looks up a printer's driver name and driver version in the local machine registry, using the
 * registry view that matches the operating system's bitness. GetDriverVersion reads the driver
 * name from the printer's key and keeps the text before the first comma. It then searches the
 * Version-3 driver key and falls back to Version-4. Each lookup opens a parent key, finds an exact
 * child name and opens that child. Missing keys and any exception end in an empty string.
 */
using Microsoft.Win32;
using System;
using System.Linq;

namespace VPDWX.SelbeRa.Utilities
{
    internal static class PrinterDriverInformation
    {
        /// <summary>
        /// Parent key whose child keys are named after installed printers.
        /// </summary>
        private static string _printersSubKeyPath = @"SYSTEM\CurrentControlSet\Control\Print\Printers";
        /// <summary>
        /// x64 and x86 paths for Version-3 and Version-4 drivers; GetDriverVersionFromV3V4 picks
        /// one pair by OS bitness.
        /// </summary>
        private static string _versionV3SubKeyPathX64 = @"SYSTEM\CurrentControlSet\Control\Print\Environments\Windows x64\Drivers\Version-3";
        private static string _versionV3SubKeyPathX86 = @"SYSTEM\CurrentControlSet\Control\Print\Environments\Windows NT x86\Drivers\Version-3";
        private static string _versionV4SubKeyPathX64 = @"SYSTEM\CurrentControlSet\Control\Print\Environments\Windows x64\Drivers\Version-4";
        private static string _versionV4SubKeyPathX86 = @"SYSTEM\CurrentControlSet\Control\Print\Environments\Windows NT x86\Drivers\Version-4";

        /// <summary>
        /// 印刷物としての登録時の名前(プリンタ名)からドライバ名を取得
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public static string GetDriverName(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
            {
                return string.Empty;
            }
            // Registoryの形式:
            // HKLM\SYSTEM\CurrentControlSet\Control\Print\Printers\[プリンタ名] [Printer Driver]=[ドライバ名](DWX-53DC)
            // HKLM\SYSTEM\CurrentControlSet\Control\Print\Printers\[プリンタ名] [Printer Driver]=[ドライバ名, バージョン, ファイル名、 etc…](DWX-42W)

            try
            {
                // The using blocks release the registry handles on every return path.
                using (var root = GetHKLMRegistryKey())
                {
                    if (root == null)
                    {
                        return string.Empty;
                    }

                    using(var subKey = SearchAndOpenSubKey(root, _printersSubKeyPath, printerName))
                    {
                        // A missing printer key stops the null-conditional chain and gives empty;
                        // a key without the value throws, and the catch also returns empty.
                        return subKey?.GetValue("Printer Driver").ToString() ?? string.Empty;
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 印刷物としての登録時の名前(プリンタ名)からドライバのバージョンを取得
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public static string GetDriverVersion(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
            {
                return string.Empty;
            }

            // For a value such as "A, 3, B" only "A" is kept; a value without commas passes
            // through unchanged.
            var driver_name = GetDriverName(printerName).Split(',')[0];

            return GetDriverVersionFromV3V4(driver_name);
        }

        private static string GetDriverVersionFromV3V4(string driverName)
        {
            // Registoryの形式:
            // HKLM\SYSTEM\CurrentControlSet\Control\Print\Environments\Windows x64\Drivers\Version-3\[ドライバ名]
            // HKLM\SYSTEM\CurrentControlSet\Control\Print\Environments\Windows NT x86\Drivers\Version-3\[ドライバ名]
            // HKLM\SYSTEM\CurrentControlSet\Control\Print\Environments\Windows x64\Drivers\Version-4\[ドライバ名]
            // HKLM\SYSTEM\CurrentControlSet\Control\Print\Environments\Windows NT x86\Drivers\Version-4\[ドライバ名]

            string versionV3SubKeyPath;
            string versionV4SubKeyPath;

            // The environment paths follow OS bitness, in line with the registry view opened by
            // GetHKLMRegistryKey.
            if (Environment.Is64BitOperatingSystem)
            {
                versionV3SubKeyPath = _versionV3SubKeyPathX64;
                versionV4SubKeyPath = _versionV4SubKeyPathX64;
            }
            else
            {
                versionV3SubKeyPath = _versionV3SubKeyPathX86;
                versionV4SubKeyPath = _versionV4SubKeyPathX86;
            }

            try
            {
                using (var root = GetHKLMRegistryKey())
                {
                    if (root == null)
                    {
                        return string.Empty;
                    }

                    using (var v3SubKey = SearchAndOpenSubKey(root, versionV3SubKeyPath, driverName))
                    {
                        // An absent key or an empty version moves the search on to Version-4.
                        var version = v3SubKey?.GetValue("DriverVersion").ToString() ?? string.Empty;

                        if (!string.IsNullOrEmpty(version))
                        {
                            return version;
                        }
                    }

                    using (var v4SubKey = SearchAndOpenSubKey(root, versionV4SubKeyPath, driverName))
                    {
                        return v4SubKey?.GetValue("DriverVersion").ToString() ?? string.Empty;
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// OSのビット数に合わせたHKLMのレジストリキーを取得
        /// </summary>
        /// <returns></returns>
        private static RegistryKey GetHKLMRegistryKey()
        {
            // An explicit view reads the native registry even from a 32-bit process on 64-bit
            // Windows, bypassing WOW6432Node redirection.
            if (!Environment.Is64BitOperatingSystem)
            {
                return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            }

            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        }

        // 指定パス直下のサブキーから対象名のキーを検索して開く
        // ref : https://docs.microsoft.com/en-us/dotnet/api/microsoft.win32.registrykey.opensubkey?view=netframework-4.7.2
        private static RegistryKey SearchAndOpenSubKey(RegistryKey root, string subKeyPath, string targetOpenKeyName)
        {
            if (root == null) 
            { 
                return null;
            }

            // The parent is disposed on return; the child returned below stays open and the caller
            // must dispose it.
            using (var subKey = root.OpenSubKey(subKeyPath))
            {
                if (subKey == null)
                {
                    return null;
                }

                // Names are compared exactly and case-sensitively, so a name that differs only in
                // case is not found.
                var targetSubKeyName = subKey.GetSubKeyNames().Where(s => s == targetOpenKeyName).FirstOrDefault();

                if (string.IsNullOrEmpty(targetSubKeyName))
                {
                    return null;
                }

                // OpenSubKey without a writable argument opens the key read-only.
                return subKey.OpenSubKey(targetSubKeyName);
            }
        }
    }
}
