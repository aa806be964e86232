/*
 * Fetches a location record for this machine from a URL kept in settings and parses the JSON reply
 * into GeoLocationData. GetLocation returns the cached record when one exists; otherwise it
 * fetches and caches only a non-null result, so a failed fetch is tried again on the next call.
 * Request and parse failures are logged and turned into null.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using JalreTra.Utilities;
using Newtonsoft.Json;

namespace VPDWX.SelbeRa.Utilities
{
    class GeoLocation
    {
        #region "Contents"

        const string TAG = "GeoLocation";

        /// <summary>
        /// Static and shared by every call; it stays null until a fetch succeeds.
        /// </summary>
        static GeoLocationData _currentLocation;
        static GeoLocation _instance;

        #endregion

        #region "Properties"

        public static GeoLocation Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GeoLocation();
                }
                return _instance;
            }
        }

        #endregion  

        public async Task<GeoLocationData> GetLocation()
        {
            if (_currentLocation != null)
            {
                return _currentLocation;
            }

            GeoLocationData location = await GetLocationFromIfconfig().ConfigureAwait(false);
            if (location != null)
            {
                _currentLocation = location;
            }
            // If this fetch failed and nothing was cached before, null is returned.
            return _currentLocation;
        }

        private async Task<GeoLocationData> GetLocationFromIfconfig()
        {
            string url = Properties.Settings.Default.GeoLocationUrl;
            var request = WebRequest.CreateHttp(url);
            // 30000 ms, or 30 seconds, limits the blocking GetResponse call.
            request.Timeout = 30000;
            request.Method = "GET";
            // リクエスト送信
            string responseResult = string.Empty;
            try
            {
                // GetResponse blocks, so it runs on a pool thread; the lambda fills
                // responseResult, which is read only after the await completes.
                await Task.Run(() =>
                {
                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var streamReader = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        responseResult = streamReader.ReadToEnd();
                    }
                }).ConfigureAwait(false);

                // レスポンス
                if (!string.IsNullOrEmpty(responseResult))
                {
                    // Only a non-empty body is parsed; an empty one gives null instead of a parse
                    // attempt.
                    return JsonConvert.DeserializeObject<GeoLocationData>(responseResult);
                }
                return null;
            }
            catch (Exception e)
            {
                // Network errors, timeouts, non-success statuses (which GetResponse throws as
                // WebException) and bad JSON all end here as null.
                Utility.DebugPrint(TAG, e.StackTrace);
                return null;
            }

        }
    }
}
