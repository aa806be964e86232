/*
 * Applies the saved proxy settings to both WebRequest.DefaultWebProxy and FunctionsInvoker.Proxy,
 * so both always get the same proxy or null.
 */
using JalreTra.Cloud.Azure;
using System;
using System.Net;

namespace VPDWX.Utilities
{
    public static class ProxySetting
    {
        /// <summary>
        /// Properties.Settings.Default から、プロキシを設定する。
        /// </summary>
        public static void SetUserProxySetting()
        {
            // With UseProxy off, both proxies are set to null, which for
            // WebRequest.DefaultWebProxy means requests go without a proxy.
            if (!Properties.Settings.Default.UseProxy)
            {
                // UseProxy 設定値が false の場合は、プロキシを直結する。
                ResetProxy();
                return;
            }

            var ListenAddressProxyURL = Properties.Settings.Default.ProxyURL;
            var portNo = Properties.Settings.Default.ProxyPortNo.ToString();
            var userName = Properties.Settings.Default.ProxyUserName;
            // The stored password is decrypted here, and CreateWebProxy uses it only when
            // credentials are required.
            var rawPassword = JalreTra.Utilities.Utility.DecryptString(Properties.Settings.Default.ProxyUserPassword);
            var isCredentialsRequired = Properties.Settings.Default.ProxyCredentialsRequired;

            // ProxyCredentialsRequired 設定値が true の場合は、認証情報を付与する。
            SetProxy(CreateWebProxy(ListenAddressProxyURL, portNo, userName, rawPassword, isCredentialsRequired));
        }

        /// <summary>
        /// WebProxy を作成する。
        /// </summary>
        private static WebProxy CreateWebProxy(string url, string portNo, string userName, string rawPassword, bool isCredentialsRequired)
        {
            Uri uri;
            // The URL and port are joined with a colon, so a URL ending in a host name becomes
            // host:port.
            if (!Uri.TryCreate(url + ":" + portNo, UriKind.Absolute, out uri))
            {
                // An address that does not parse gives a WebProxy with no address, and SetProxy
                // still applies it.
                return new WebProxy();
            }

            WebProxy webProxy = new WebProxy(uri);
            if (isCredentialsRequired)
            {
                webProxy.Credentials = new NetworkCredential(userName, rawPassword);
            }
            return webProxy;
        }

        /// <summary>
        /// webProxy で指定される webProxy と、アプリ全体で使用する DefaultWebProxy を設定する
        /// </summary>
        private static void SetProxy(WebProxy webProxy)
        {
            WebRequest.DefaultWebProxy = webProxy;
            FunctionsInvoker.Proxy = webProxy;
        }

        /// <summary>
        /// DefaultWebProxy と FunctionsInvoker の webProxy をリセットする
        /// </summary>
        private static void ResetProxy()
        {
            WebRequest.DefaultWebProxy = null;
            FunctionsInvoker.Proxy = null;
        }
    }
}
