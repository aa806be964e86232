// Stand-in for the OpenH264dllReplacer helper (outside code, not in this repository): where the
// OpenH264 codec DLL is downloaded to and placed, and its extraction from the downloaded .bz2.
// The download address is the appSettings key "OpenH264DownloadUrl" of the running program.
// It is also the program OpenH264dllReplacer.exe, which OpenH264dllManager runs as administrator
// for a user without rights, from the program's folder: it extracts and replaces the DLL there and
// exits with 0, or 1 when that fails.
using System;
using System.Configuration;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

namespace OpenH264dllReplacer
{
    public static class FileManager
    {
        public static string applicationRunningPath = AppDomain.CurrentDomain.BaseDirectory;

        public static string dllFileFullPath = Path.Combine(applicationRunningPath, "openh264-1.6.0-win32msvc.dll");

        public static string bz2LocalDownloadPath = Path.Combine(Path.GetTempPath(), "openh264-1.6.0-win32msvc.dll.bz2");

        public static string bz2WebSourcePath = ConfigurationManager.AppSettings["OpenH264DownloadUrl"];

        public static int Main()
        {
            return ExtractAndReplaceDll() ? 0 : 1;
        }

        public static bool ExtractAndReplaceDll()
        {
            try
            {
                using (var source = File.OpenRead(bz2LocalDownloadPath))
                using (var target = File.Create(dllFileFullPath))
                {
                    BZip2.Decompress(source, target, false);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
