/*
 * Sends mail by posting JSON with recipients, subject and body to a named remote function through
 * FunctionsInvoker. The base URL comes from application settings. Each public method picks the
 * function name for one mail kind and goes through SendEmail. A send counts as successful only
 * when the call itself succeeds and the reply JSON reports IsSuccessStatusCode as true.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Collections.Specialized;
using Newtonsoft.Json;
using System.Net;
using JalreTra.Cloud.Azure;

namespace VPDWX.Models.MailServices

{
    /// <summary>
    /// Reply shape from the mail function; SendEmail reads only IsSuccessStatusCode.
    /// </summary>
    internal class MailV2Result
    {
        public HttpStatusCode StatusCode { get; set; }
        public bool IsSuccessStatusCode { get; set; }
    }

    /// <summary>
    /// v2メール送信
    /// </summary>
    public static class MailV2Sender
    {
        /// <summary>
        /// Read from settings on every access, so a changed URL takes effect on the next send.
        /// </summary>
        private static string _functionsBaseUrl => Properties.Settings.Default.MailFunctionsUrl;
        private static readonly string _functionsKey = "<FUNCTIONS_KEY>";
        
        /// <summary>
        /// One collection is shared by every send and passed to FunctionsInvoker as the request
        /// headers.
        /// </summary>
        private static NameValueCollection _headers = new NameValueCollection();

        /// <summary>
        /// テストメール
        /// </summary>
        /// <returns></returns>
        public static bool SendTestMail(string toAddress)
        {
            string subject = "VPanel for DWX Test Mail";
            string body = "This is a test message.";

            // Wraps the single address in a list so the test goes through the simple-mail
            // function.
            return SendSimpleMail(new List<string> { toAddress }, subject, body);
        }

        /// <summary>
        /// シンプルメール送信
        /// </summary>
        /// <returns></returns>
        public static bool SendSimpleMail(List<string> toAddresses, string subject, string body)
        {
            // The string argument is the name of the remote function that handles this kind of
            // mail; the other send methods differ only in that name.
            return SendEmail("SendSimpleMail", toAddresses, subject, body);
        }

        /// <summary>
        /// メール送信 ミリング完了
        /// </summary>
        /// <param name="toAddresses"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool SendMillingFinishedMail(List<string> toAddresses, string subject, string body)
        {
            return SendEmail("SendMillingFinishedMail", toAddresses, subject, body);
        }

        /// <summary>
        /// メール送信 メンテナンス実施完了
        /// </summary>
        /// <param name="toAddresses"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool SendMaintenanceResultMail(List<string> toAddresses, string subject, string body)
        {
            return SendEmail("SendMaintenanceResultMail", toAddresses, subject, body);
        }

        /// <summary>
        /// メール送信 エラー動画なし
        /// </summary>
        /// <param name="toAddresses"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool SendErrorMail(List<string> toAddresses, string subject, string body)
        {
            return SendEmail("SendErrorMail", toAddresses, subject, body);
        }

        /// <summary>
        /// メール送信 エラー動画
        /// </summary>
        /// <param name="toAddresses"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool SendErrorVideoMail(List<string> toAddresses, string subject, string body)
        {
            return SendEmail("SendErrorVideoMail", toAddresses, subject, body);
        }

        private static bool SendEmail(string emailFunctionName, List<string> toAddresses, string subject, string body)
        {
            // The anonymous object's member names become the JSON property names toAddresses,
            // subject and body.
            string requestBody = JsonConvert.SerializeObject(new { toAddresses, subject, body });

            // Item1 is checked as the call's success and Item2 is parsed as the reply text.
            var result = FunctionsInvoker.POST(_functionsBaseUrl, emailFunctionName, _functionsKey, _headers, requestBody, false);

            // A failed call returns false without reading any reply.
            if (!result.Item1)
            {
                return false;
            }

            var mailResult = JsonConvert.DeserializeObject<MailV2Result>(result.Item2);

            // A request that reached the function can still give false when the function reports a
            // failing status.
            return mailResult.IsSuccessStatusCode;
        }
    }
}
