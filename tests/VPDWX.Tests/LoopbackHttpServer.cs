/*
 * Answers every HTTP request on a loopback port with one fixed status and body, and records each
 * request so a test can check what a client sent. The constructor finds a free port, starts the
 * HttpListener on that prefix and runs Serve on the thread pool. Serve then loops, recording the
 * path, the functions key header and the body under a lock, until Dispose closes the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace VPDWX.Tests
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that answers every request with one status and body, and keeps
    /// each request's path and query, its x-functions-key header (a cloud function's key) and its
    /// body; a test points a server address setting at its Url.
    /// </summary>
    internal sealed class LoopbackHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<(string Path, string FunctionsKey, string Body)> _requests = new List<(string, string, string)>();

        public LoopbackHttpServer(int status, string body)
        {
            // Binding port 0 has the system pick a free port, which is read back and then released
            // for the HttpListener to claim.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The body is encoded once here and written unchanged in every response.
            Task.Run(() => Serve(status, Encoding.UTF8.GetBytes(body)));
        }

        public string Url { get; }

        public (string Path, string FunctionsKey, string Body)[] Requests
        {
            // The copy is taken under the same lock Serve adds with, so a test gets a consistent
            // snapshot while requests may still arrive.
            get { lock (_requests) return _requests.ToArray(); }
        }

        private async Task Serve(int status, byte[] body)
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Closing the listener in Dispose makes this await throw, and the catch below
                    // ends the loop.
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    var request = (context.Request.Url.PathAndQuery, context.Request.Headers["x-functions-key"], reader.ReadToEnd());
                    lock (_requests) _requests.Add(request);
                }
                context.Response.StatusCode = status;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
