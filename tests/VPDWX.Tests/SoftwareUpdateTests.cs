/*
 * Points the update URL setting at a loopback HTTP server, then runs the update check and the
 * installer download against it. The checker is built with only its inner update checker set, and
 * its private CheckUpdate is called by reflection, so the result is ready when the call returns.
 * SettingsKept restores the URL after each test. The download test first checks the finished file,
 * progress and state, then starts a second download against a listener that never answers, to
 * check replacement and cancellation.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using JalreTra.Utilities;
using Newtonsoft.Json;
using VPDWX.Models;
using VPDWX.Properties;
using Xunit;

namespace VPDWX.Tests
{
    /// <summary>
    /// The software update check (AutoUpdateChecker, at start and every 8 hours) against an update
    /// server on loopback that the AppUpdateInformationUrl setting names. The checker's timer is
    /// made on Application.Current.Dispatcher, so it is made without its constructor and the check
    /// that StartTimer and each tick run is called.
    /// </summary>
    [Collection(NativeControllers.SimulatedMachine.Setting)]
    public class SoftwareUpdateTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so the URL in effect before each test is
        /// captured and Dispose puts it back.
        /// </summary>
        private readonly SettingsKept _settings = new SettingsKept(nameof(Settings.AppUpdateInformationUrl));

        public void Dispose()
        {
            _settings.Dispose();
        }

        private static AutoUpdateChecker CheckAgainst(LoopbackHttpServer server)
        {
            // The request path checked below shows that the checker adds a product query to this
            // URL.
            Settings.Default.AppUpdateInformationUrl = server.Url + "latest";
            var checker = Uninitialized.Create<AutoUpdateChecker>(("_updateChecker", new CyneviaAppUpdateChecker()));
            // CheckUpdate is private, so reflection is used to call it. Nothing is read until the
            // call has returned.
            typeof(AutoUpdateChecker).GetMethod("CheckUpdate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(checker, null);
            return checker;
        }

        private static string Release(Version version, string installerUri)
        {
            return JsonConvert.SerializeObject(new { Version = version.ToString(), InstallerUri = installerUri });
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(0, false)]
        public void OnlyAReleaseNewerThanTheProgramIsReported(int revisionsAhead, bool reported)
        {
            var current = Version.Parse(ApplicationAttribute.VersionFull);
            var latest = new Version(current.Major, current.Minor, current.Build, current.Revision + revisionsAhead);
            using (var server = new LoopbackHttpServer(200, Release(latest, "https://update.example/Setup.exe")))
            {
                var checker = CheckAgainst(server);

                Assert.Equal(reported, checker.IsUpdateAvailable);
                // The latest version is kept whether or not it is reported as an update.
                Assert.Equal(latest.ToString(), checker.GetLatestAppInformation().Version);
                Assert.Equal("/latest?product=" + Uri.EscapeDataString(ApplicationAttribute.ProductName), Assert.Single(server.Requests).Path);
            }
        }

        [Fact]
        public void ANewerReleaseWithoutAnInstallerIsNotReported()
        {
            // Even a much newer version is not reported when its installer address is a single
            // space.
            using (var server = new LoopbackHttpServer(200, Release(new Version(99, 0, 0, 0), " ")))
            {
                Assert.False(CheckAgainst(server).IsUpdateAvailable);
            }
        }

        [Fact]
        public async Task TheInstallerIsDownloadedWhereTheUpdateRunsIt()
        {
            string name = Guid.NewGuid() + ".exe";
            using (var server = new LoopbackHttpServer(200, "installer"))
            {
                var updateChecker = new CyneviaAppUpdateChecker();
                var release = new CyneviaAppUpdateChecker.LatestAppInformation { Version = "99.0.0.0", InstallerUri = server.Url + "files/" + name };

                // The file is saved in the temp folder under the file name from the last path
                // segment of the URI.
                Assert.True(await updateChecker.DownloadInstallerAsync(release));

                Assert.Equal(Path.Combine(Path.GetTempPath(), name), updateChecker.InstallerPath);
                Assert.Equal("installer", File.ReadAllText(updateChecker.InstallerPath));
                Assert.False(updateChecker.IsDownloading);
                Assert.Equal(100, updateChecker.DownloadProgress);
                // Removes the downloaded file so nothing is left in the temp folder.
                File.Delete(updateChecker.InstallerPath);
            }

            // A second download, started while the first runs, replaces it and stays cancellable.
            // The listener takes connections and never answers, so each download runs until it is
            // cancelled.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system choose a free port, which is then read back from the
            // listener's endpoint.
            silent.Start();
            try
            {
                var updateChecker = new CyneviaAppUpdateChecker();
                string url = $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}/";
                var first = updateChecker.DownloadInstallerAsync(new CyneviaAppUpdateChecker.LatestAppInformation { InstallerUri = url + Guid.NewGuid() + ".exe" });
                var second = updateChecker.DownloadInstallerAsync(new CyneviaAppUpdateChecker.LatestAppInformation { InstallerUri = url + name });

                // The first download returns false once the second has replaced it, while the
                // second is still running.
                Assert.False(await first);
                Assert.True(updateChecker.IsDownloading);
                updateChecker.CancelDownloading();
                Assert.False(await second);
                Assert.False(updateChecker.IsDownloading);
            }
            finally
            {
                silent.Stop();
                // Deletes any file that may have been left under the shared name.
                File.Delete(Path.Combine(Path.GetTempPath(), name));
            }
        }
    }
}
