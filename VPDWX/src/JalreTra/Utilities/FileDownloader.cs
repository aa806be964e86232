/*
 * Downloads one file at a time with a WebClient and exposes its progress and completion as
 * properties and events, and it can also probe a URL's HTTP status. DownloadFileAsync replaces any
 * running client, wires its events to update DownloadProgress and IsDownloading, and awaits the
 * transfer. Completion handlers and the finally block compare the sending or captured client with
 * DownloadClient, so only the newest download changes the shared state. CancelDownloading cancels
 * the current client, which makes the awaited download fail and return false.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace JalreTra.Utilities
{
    internal class FileDownloader
    {
        /// <summary>
        /// Holds the client of the download in progress, or null when none is running; it is
        /// replaced at the start of each DownloadFileAsync call.
        /// </summary>
        public WebClient DownloadClient;

        public bool IsDownloading { get; private set; }

        public int DownloadProgress { get; private set; }

        public event DownloadProgressChangedEventHandler DownloadProgressChanged;

        public event AsyncCompletedEventHandler DownloadFileCompleted;

        /// <summary>
        /// A server error such as 404 throws a WebException that still carries the response, so its
        /// status is returned instead of thrown; only failures with no response at all, such as an
        /// unreachable host, reach the caller as an exception.
        /// </summary>
        public HttpStatusCode CheckUrl(string url)
        {
            // instance an HttpWebRequest and an HttpWebResponse container
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            HttpWebResponse response = null;
            try
            {
                // obtain the expected response from my instanced HttpWebRequest
                response = (HttpWebResponse)request.GetResponse();

                return response.StatusCode;
            }
            catch (WebException ex)
            {
                // obtain the 'Response' object from the Exception class
                response = (HttpWebResponse)ex.Response;
                if (response != null)
                {
                    return response.StatusCode;
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // if an HttpWebResponse was created, release it
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Returns true when the file was saved and false on any exception, including cancellation;
        /// the file is named after the last segment of the URL's path.
        /// </summary>
        public async Task<bool> DownloadFileAsync(string downloadFileUrl, string downloadDir = "")
        {
            WebClient client = null;
            try
            {
                // If download destination directory is not set, use the download destination directory in the user folder.
                if (string.IsNullOrEmpty(downloadDir) || !Directory.Exists(downloadDir))
                {
                    // An empty or nonexistent directory falls back to the Downloads folder under
                    // the user profile.
                    downloadDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"Downloads");
                }

                Uri downloadFileUri = new Uri(downloadFileUrl);
                string downloadFileName = Path.GetFileName(downloadFileUri.LocalPath);

                string downloadFilePath = Path.Combine(downloadDir, downloadFileName);

                if (DownloadClient != null)
                {
                    var previousClient = DownloadClient;
                    DownloadClient = null;
                    previousClient.CancelAsync();
                    previousClient.Dispose();
                }

                DownloadClient = new WebClient();
                // Keeps this call's own client so the finally block can tell whether a later call
                // has since replaced it.
                client = DownloadClient;
                DownloadClient.DownloadProgressChanged += (s, e) =>
                {
                    DownloadProgress = e.ProgressPercentage;

                    DownloadProgressChanged?.Invoke(s, e);
                };

                DownloadClient.DownloadFileCompleted += (s, e) =>
                {
                    // A client replaced by a later download leaves that download's state alone. It is
                    // taken off DownloadClient before it is cancelled, because its completion may run
                    // on another thread at once.
                    if (s != DownloadClient)
                    {
                        return;
                    }

                    DownloadProgress = 100;
                    IsDownloading = false;

                    DownloadFileCompleted?.Invoke(s, e);
                };

                IsDownloading = true;
                DownloadProgress = 0;

                // A cancelled or failed transfer throws here, and the catch turns that into a
                // false result.
                await DownloadClient.DownloadFileTaskAsync(downloadFileUrl, downloadFilePath);
            }
            catch (Exception)
            {
                DownloadProgress = 0;
                return false;
            }
            finally
            {
                // Only the call that still owns DownloadClient clears it; if a newer download has
                // started, its client and IsDownloading are left untouched.
                if (DownloadClient == client)
                {
                    DownloadClient?.Dispose();
                    DownloadClient = null;

                    IsDownloading = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Cancellation is asynchronous; the awaiting DownloadFileAsync call then returns false and
        /// resets the state in its finally block.
        /// </summary>
        public void CancelDownloading()
        {
            if (IsDownloading)
            {
                DownloadClient.CancelAsync();
            }
        }
    }
}
