/*
 * Collects general helpers: debug tracing with a fixed prefix, per-user string protection with the
 * Windows data protection API, opening a URL in the default or a private browser window, an email
 * format check and a write-permission probe. EncryptString and DecryptString share the static
 * entropy bytes and the CurrentUser scope, so a string decrypts only for the same Windows user
 * with the same entropy. Most helpers report failure by returning false or an empty string instead
 * of throwing. OpenUrlInBrowser reads the user's http handler from the registry to choose the
 * browser command line.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

using JalreTra.Cloud.Azure;

using Microsoft.Win32;

namespace JalreTra.Utilities
{
    public class Utility
    {
        /// <summary>
        /// Extra entropy mixed into protection and required again to unprotect; changing these
        /// bytes makes every stored value decrypt to an empty string.
        /// </summary>
        private static byte[] entropy = System.Text.Encoding.Unicode.GetBytes("ENTROPY_PLACEHOLDER");

        /// <summary>
        /// Reads the default value of the designer mode property, which design-time hosts set to
        /// true and which stays false at run time.
        /// </summary>
        public static bool IsInDesignMode { get { return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue; } }

        public static void DebugPrint(string tag, string message)
        {
            Debug.WriteLine("SELDAVEX_TRACE [" + tag + "]:" + message);
        }

        public static void DebugPrint(string tag, string format, params object[] args)
        {
            string message = string.Format(format, args);
            Debug.WriteLine("SELDAVEX_TRACE [" + tag + "]:" + message);
        }

        /// <summary>
        /// The UTF-16 bytes are protected for the current user and returned as Base64; null passes
        /// through as null.
        /// </summary>
        public static string EncryptString(string input)
        {
            if (input == null)
            {
                return input;
            }

            byte[] encryptedData = ProtectedData.Protect(
                Encoding.Unicode.GetBytes(input),
                entropy,
                DataProtectionScope.CurrentUser);

            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        /// Null or empty input, bad Base64, data from another user and a different entropy all give
        /// an empty string, so callers cannot tell a stored empty value from a failure.
        /// </summary>
        public static string DecryptString(string encryptedData)
        {
            if (string.IsNullOrEmpty(encryptedData))
            {
                return string.Empty;
            }

            try
            {
                byte[] decryptedData = ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedData),
                    entropy,
                    DataProtectionScope.CurrentUser);

                return Encoding.Unicode.GetString(decryptedData);
            }
            catch (Exception ex)
            {
                DebugPrint(nameof(Utility), ex.Message);
                return string.Empty;
            }
        }

        public static bool OpenUrlInBrowser(string url, bool isPrivateMode)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            // Non-private mode hands the URL to the shell's default handler, and exceptions from
            // that start are not caught here.
            if (!isPrivateMode)
            {
                Process.Start(url);
            }
            else
            {
                string browserName = "UNKNOWN";
                // The ProgId under this key identifies the user's default handler for http links;
                // a missing key or value leaves the browser as UNKNOWN.
                using (RegistryKey defaultBrowserKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
                {
                    if (defaultBrowserKey != null)
                    {
                        object progID = defaultBrowserKey.GetValue("Progid");
                        if (progID != null)
                        {
                            switch (progID.ToString())
                            {
                                case "MSEdgeHTM":
                                    browserName = "EDGE";
                                    break;

                                case "FirefoxURL":
                                    browserName = "FIREFOX";
                                    break;

                                case "ChromeHTML":
                                    browserName = "CHROME";
                                    break;

                                default:
                                    browserName = "UNKNOWN";
                                    break;
                            }
                        }
                    }
                }

                // Embedded quotes are escaped so the URL stays one argument: a"b becomes "a%22b".
                string quotedUrl = "\"" + url.Replace("\"", "%22") + "\"";

                try
                {
                    switch (browserName)
                    {
                        case "EDGE":
                            Process.Start("msedge.exe", "-inPrivate " + quotedUrl);
                            break;

                        case "FIREFOX":
                            Process.Start("firefox.exe", "-private-window " + quotedUrl);
                            break;

                        case "CHROME":
                            Process.Start("chrome.exe", "-incognito " + quotedUrl);
                            break;

                        // An unrecognized default browser falls back to an Edge private window.
                        case "UNKNOWN":
                            Process.Start("msedge.exe", "-inPrivate " + quotedUrl);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    DebugPrint("Utility.OpenUrlInBrowser", ex.Message);
                    return false;
                }
            }

            return true;
        }

        public static bool IsValidEmailAddress(string emailAddress)
        {
            try
            {
                var pattern = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";
                return Regex.IsMatch(emailAddress, pattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(500));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The probe name is appended directly, so "C:\Data\" tests "C:\Data\temp.txt" while
        /// "C:\Data" tests "C:\Datatemp.txt"; the file is created and then deleted.
        /// </summary>
        public static bool HasWritePermission(string directoryPath)
        {
            try
            {
                using (File.Create(directoryPath + "temp.txt"))
                {
                }

                File.Delete(directoryPath + "temp.txt");
            }
            catch (UnauthorizedAccessException)
            {
                // Plain access denial returns false quietly, while any other error is sent to
                // telemetry before returning false.
                return false;
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);

                return false;
            }

            return true;
        }
    }
}
