using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using JalreTra.Cloud.Azure;
using Newtonsoft.Json;

namespace JalreTra.Utilities
{
    /// <summary>
    /// Asks the update server for a product's latest release and downloads its installer. The
    /// server is the AppUpdateInformationUrl setting; it answers the release as JSON.
    /// </summary>
    public class CyneviaAppUpdateChecker
    {
        private const string TAG = nameof(CyneviaAppUpdateChecker);

        private readonly FileDownloader _downloader = new FileDownloader();

        /// <summary>
        /// The latest release as the server describes it; every field is empty while none is known.
        /// </summary>
        public class LatestAppInformation
        {
            public string Version { get; set; } = string.Empty;

            public string InstallerUri { get; set; } = string.Empty;

            public string ReleaseNoteJpUri { get; set; } = string.Empty;

            public string ReleaseNoteEnUri { get; set; } = string.Empty;
        }

        public event DownloadProgressChangedEventHandler DownloadProgressChanged
        {
            add { _downloader.DownloadProgressChanged += value; }
            remove { _downloader.DownloadProgressChanged -= value; }
        }

        public event AsyncCompletedEventHandler DownloadFileCompleted
        {
            add { _downloader.DownloadFileCompleted += value; }
            remove { _downloader.DownloadFileCompleted -= value; }
        }

        public bool IsDownloading => _downloader.IsDownloading;

        public int DownloadProgress => _downloader.DownloadProgress;

        /// <summary>
        /// Where the last download put the installer.
        /// </summary>
        public string InstallerPath { get; private set; } = string.Empty;

        /// <summary>
        /// A failed request or an answer that is not the release's JSON gives an empty information,
        /// so no update is offered.
        /// </summary>
        public LatestAppInformation GetLatestAppInformation(string productName)
        {
            try
            {
                string url = VPDWX.Properties.Settings.Default.AppUpdateInformationUrl + "?product=" + Uri.EscapeDataString(productName ?? string.Empty);
                using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
                {
                    return JsonConvert.DeserializeObject<LatestAppInformation>(webClient.DownloadString(url)) ?? new LatestAppInformation();
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint(TAG, ex.Message);
                return new LatestAppInformation();
            }
        }

        /// <summary>
        /// Downloads the release's installer into the temporary folder; false when the download
        /// failed or was cancelled.
        /// </summary>
        public async Task<bool> DownloadInstallerAsync(LatestAppInformation latestAppInformation)
        {
            Uri installerUri;
            if (!Uri.TryCreate(latestAppInformation?.InstallerUri, UriKind.Absolute, out installerUri))
            {
                return false;
            }

            string downloadDir = Path.GetTempPath();
            InstallerPath = Path.Combine(downloadDir, Path.GetFileName(installerUri.LocalPath));
            return await _downloader.DownloadFileAsync(installerUri.AbsoluteUri, downloadDir);
        }

        public void CancelDownloading()
        {
            _downloader.CancelDownloading();
        }
    }
}
