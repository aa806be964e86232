using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using JalreTra.Utilities;

namespace JalreTra.Cloud.Azure
{
    /// <summary>
    /// Calls an HTTPS cloud function: POSTs a JSON body to &lt;base address&gt;&lt;function name&gt; with the
    /// function key in the x-functions-key header. The DWINDEX functions' base address is the setting
    /// DwindexFunctionsUrl.
    /// </summary>
    public static class FunctionsInvoker
    {
        private const string TAG = nameof(FunctionsInvoker);

        public const string KEY_DwindexFunctions = "<DWINDEX_FUNCTIONS_KEY>";

        public static string FUNCTION_URL_DWXINDEX => VPDWX.Properties.Settings.Default.DwindexFunctionsUrl;

        /// <summary>
        /// The proxy every call goes through; null connects directly.
        /// </summary>
        public static IWebProxy Proxy { get; set; }

        /// <summary>
        /// Item1 is true when the function answered with a success status; Item2 is then the response
        /// body, else the error detail (status and body, or the failure's message).
        /// </summary>
        public static Tuple<bool, string> POST(string baseUrl, string functionName, string functionKey,
            NameValueCollection headers, string body, bool isOutputLog = false)
        {
            var url = baseUrl.TrimEnd('/') + "/" + functionName;
            if (isOutputLog)
            {
                Utility.DebugPrint(TAG, $"POST {url} : {body}");
            }

            var request = WebRequest.CreateHttp(url);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            request.Proxy = Proxy;
            request.Headers.Add("x-functions-key", functionKey);
            request.Headers.Add(headers ?? new NameValueCollection());

            Tuple<bool, string> result;
            try
            {
                var bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    result = Tuple.Create(true, ReadBody(response));
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse response)
            {
                using (response)
                {
                    result = Tuple.Create(false, $"{(int)response.StatusCode} {response.StatusCode}: {ReadBody(response)}");
                }
            }
            catch (WebException ex)
            {
                result = Tuple.Create(false, ex.Message);
            }

            if (isOutputLog)
            {
                Utility.DebugPrint(TAG, $"{functionName} : {result.Item1} {result.Item2}");
            }
            return result;
        }

        private static string ReadBody(HttpWebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
