/*
 * Sends mail and applies proxy settings against loopback servers. One static SMTP server serves
 * the whole class: the static constructor writes its port into the settings before
 * MailSender.Instance is first built, so every test's SMTP mail reaches it. V2 mail goes to a
 * LoopbackHttpServer made per test. Each test instance keeps the function URL and proxy settings
 * and gives them back in Dispose. The SMTP server queues each message with its recipients, and
 * Receive takes from that queue with a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using MimeKit;
using Newtonsoft.Json.Linq;
using VPDWX.Models.MailServices;
using VPDWX.Properties;
using VPDWX.Utilities;
using Xunit;

namespace VPDWX.Tests
{
    /// <summary>
    /// Mail notifications and program settings as the settings window and the job and error
    /// handlers call them: SMTP through MailSender to a loopback server that the settings name, V2
    /// mail through MailV2Sender to a loopback function, settings saved and read back. The subjects
    /// and bodies are in MailStringBuilder's layouts; its builders read the string tables, which
    /// need WPF.
    /// </summary>
    [Collection(NativeControllers.SimulatedMachine.Setting)]
    public class MailTests : IDisposable
    {
        /// <summary>
        /// Static, so the one server lives as long as the MailSender instance that points at it.
        /// </summary>
        private static readonly LoopbackSmtpServer Smtp = new LoopbackSmtpServer();

        static MailTests()
        {
            // MailSender.Instance reads the settings once, as it is first used: it is made with
            // these, and the settings get their own values back.
            using (new SettingsKept(nameof(Settings.MailEnable), nameof(Settings.MailHost), nameof(Settings.MailPort), nameof(Settings.MailFrom),
                nameof(Settings.MailTo), nameof(Settings.MailEnableSSL), nameof(Settings.MailEnableAuth)))
            {
                Settings.Default.MailEnable = true;
                Settings.Default.MailHost = "127.0.0.1";
                Settings.Default.MailPort = Smtp.Port.ToString();
                Settings.Default.MailFrom = "dashboard@example.com";
                // The recipient list has empty entries between and after the semicolons; the mails
                // arrive for just the two addresses, so empty entries are dropped.
                Settings.Default.MailTo = "lab@example.com;;office@example.com;";
                Settings.Default.MailEnableSSL = false;
                Settings.Default.MailEnableAuth = false;
                // Reading Instance builds it while the settings hold these values, before the
                // using block gives the old ones back.
                Assert.NotNull(MailSender.Instance);
            }
        }

        /// <summary>The settings that a test points at its servers, given back as it ends.</summary>
        private readonly SettingsKept _settings = new SettingsKept(nameof(Settings.MailFunctionsUrl), nameof(Settings.UseProxy), nameof(Settings.ProxyURL),
            nameof(Settings.ProxyPortNo), nameof(Settings.ProxyCredentialsRequired), nameof(Settings.ProxyUserName), nameof(Settings.ProxyUserPassword));

        public void Dispose()
        {
            _settings.Dispose();
        }

        private static MimeMessage Receive(params string[] recipients)
        {
            // The send runs on another thread and can finish after Send returns, so this waits up
            // to 30 seconds for the message.
            Assert.True(Smtp.Received.TryTake(out var mail, 30000), "no mail arrived");
            // Recipients are compared in the order the client sent its RCPT TO commands.
            Assert.Equal(recipients, mail.Recipients);
            return mail.Message;
        }

        [Fact]
        public void MillingFinishedAndErrorMailsArriveAtTheSmtpServerOfTheSettings()
        {
            // On a worker thread, as the error handler sends (the send goes on after Send returns).
            Task.Run(() => MailSender.Instance.Send("DWX-53DC Lab(A1234) Finished", "The following jobs have finished:\n- crown.nc\n"));
            var finished = Receive("lab@example.com", "office@example.com");
            Assert.Equal("dashboard@example.com", Assert.Single(finished.From.Mailboxes).Address);
            Assert.Equal("DWX-53DC Lab(A1234) Finished", finished.Subject);
            Assert.Contains("- crown.nc", finished.TextBody);

            Task.Run(() => MailSender.Instance.Send("DWX-53DC Lab(A1234) Error", "crown.nc\n\nAn error has occurred.\n\n001A-0003 Spindle overload"));
            var error = Receive("lab@example.com", "office@example.com");
            Assert.Equal("DWX-53DC Lab(A1234) Error", error.Subject);
            Assert.Contains("001A-0003 Spindle overload", error.TextBody);
        }

        [Fact]
        public void NothingIsSentWhileMailIsDisabled()
        {
            // Instance is shared by every test, so the flag is restored in finally; one second
            // without a message counts as nothing sent.
            MailSender.Instance.IsEnableSend = false;
            try
            {
                Task.Run(() => MailSender.Instance.Send("DWX-53DC Lab(A1234) Error", "body"));
                Assert.False(Smtp.Received.TryTake(out _, 1000));
            }
            finally
            {
                MailSender.Instance.IsEnableSend = true;
            }
        }

        [Fact]
        public void MailSettingsAreSavedWithAnEncryptedPasswordAndReadBack()
        {
            var mail = MailSender.Instance;
            // Kept so the shared instance gets its user and password back in finally.
            var (user, password) = (mail.User, mail.Password);
            mail.IsEnableAuth = true;
            mail.User = "lab";
            mail.Password = "s3cret";
            mail.IsEnableSendError = false;
            try
            {
                mail.Save();
                // A new Settings object loads from the stored file, so these checks see what Save
                // wrote rather than values held in memory.
                var saved = new Settings();
                Assert.Equal(Smtp.Port.ToString(), saved.MailPort);
                Assert.True(saved.MailEnableAuth);
                Assert.Equal("lab", saved.MailUserName);
                Assert.NotEqual("s3cret", saved.MailPassword);
                // The password is stored encrypted, and DecryptString recovers it.
                Assert.Equal("s3cret", Utility.DecryptString(saved.MailPassword));
                Assert.False(saved.MailEnableError);
                // The finished-milling flag was not changed and stays enabled.
                Assert.True(saved.MailEnableMillingFinished);
            }
            finally
            {
                mail.IsEnableAuth = false;
                (mail.User, mail.Password) = (user, password);
                mail.IsEnableSendError = true;
                // Under Mono, Save writes a blank for each setting not changed since the load, which
                // a later Reload reads back: every setting, and the user's file, get their defaults.
                Settings.Default.Reset();
            }
        }

        [Fact]
        public void TheProxySettingsGiveTheCloudCallsTheirProxyAndCredentials()
        {
            // SetUserProxySetting replaces the process-wide default proxy, so the original is kept
            // to restore.
            IWebProxy systemProxy = WebRequest.DefaultWebProxy;
            Settings.Default.UseProxy = true;
            Settings.Default.ProxyURL = "http://127.0.0.1";
            Settings.Default.ProxyPortNo = 3128;
            Settings.Default.ProxyCredentialsRequired = true;
            Settings.Default.ProxyUserName = "lab";
            // The password is stored encrypted, as it is saved from the settings; the credentials
            // below carry it decrypted.
            Settings.Default.ProxyUserPassword = Utility.EncryptString("s3cret");
            try
            {
                ProxySetting.SetUserProxySetting();
                var proxy = Assert.IsType<WebProxy>(FunctionsInvoker.Proxy);
                Assert.Same(proxy, WebRequest.DefaultWebProxy);
                // The proxy URL and port number combine into one proxy address.
                Assert.Equal(new Uri("http://127.0.0.1:3128/"), proxy.Address);
                var credentials = Assert.IsType<NetworkCredential>(proxy.Credentials);
                Assert.Equal("lab", credentials.UserName);
                Assert.Equal("s3cret", credentials.Password);
            }
            finally
            {
                Settings.Default.UseProxy = false;
                ProxySetting.SetUserProxySetting();
                WebRequest.DefaultWebProxy = systemProxy;
            }
            // With UseProxy false, SetUserProxySetting clears the proxy used for cloud calls.
            Assert.Null(FunctionsInvoker.Proxy);
        }

        [Fact]
        public void AV2MailIsPostedToTheMailFunctionThatTheSettingNames()
        {
            // Answers 200 with a JSON body reporting success; the next test shows the sender reads
            // that body and not only the HTTP status.
            using (var function = new LoopbackHttpServer(200, "{\"StatusCode\":200,\"IsSuccessStatusCode\":true}"))
            {
                // The setting is a base URL, and the function name is appended to it, as the
                // request path shows.
                Settings.Default.MailFunctionsUrl = function.Url + "api/";
                Assert.True(MailV2Sender.SendMillingFinishedMail(new List<string> { "lab@example.com", "office@example.com" },
                    "DWX-53DC Lab(A1234) Finished", "- crown.nc\n"));

                var request = Assert.Single(function.Requests);
                Assert.Equal("/api/SendMillingFinishedMail", request.Path);
                Assert.Equal("<FUNCTIONS_KEY>", request.FunctionsKey);
                var json = JObject.Parse(request.Body);
                // The request body is JSON with toAddresses, subject and body fields.
                Assert.Equal(new[] { "lab@example.com", "office@example.com" }, json["toAddresses"].ToObject<string[]>());
                Assert.Equal("DWX-53DC Lab(A1234) Finished", (string)json["subject"]);
                Assert.Equal("- crown.nc\n", (string)json["body"]);
            }
        }

        /// <summary>
        /// A 200 whose body reports failure and a plain server error both give false, and each
        /// makes exactly one request, so there is no retry.
        /// </summary>
        [Theory]
        [InlineData(200, "{\"StatusCode\":400,\"IsSuccessStatusCode\":false}")]
        [InlineData(500, "down")]
        public void AV2MailThatTheFunctionRefusesOrFailsIsNotSent(int status, string answer)
        {
            using (var function = new LoopbackHttpServer(status, answer))
            {
                Settings.Default.MailFunctionsUrl = function.Url + "api/";
                Assert.False(MailV2Sender.SendErrorMail(new List<string> { "lab@example.com" }, "DWX-53DC Lab(A1234) Error", "001A-0003"));
                Assert.Equal("/api/SendErrorMail", Assert.Single(function.Requests).Path);
            }
        }

        /// <summary>
        /// A minimal SMTP server on loopback: it answers each command and keeps each message's
        /// recipients and content.
        /// </summary>
        private sealed class LoopbackSmtpServer
        {
            /// <summary>
            /// Port 0 has the system pick a free port, read back through Port.
            /// </summary>
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

            public LoopbackSmtpServer()
            {
                _listener.Start();
                // Serve runs for the life of the process on the thread pool.
                Task.Run(Serve);
            }

            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            public BlockingCollection<(List<string> Recipients, MimeMessage Message)> Received { get; } =
                new BlockingCollection<(List<string>, MimeMessage)>();

            private async Task Serve()
            {
                while (true)
                {
                    // Each connection is handled to the end before the next is accepted, so
                    // clients are served one at a time.
                    using (var client = await _listener.AcceptTcpClientAsync())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                        writer.WriteLine("220 localhost");
                        var recipients = new List<string>();
                        // ReadLine returns null when the client closes the connection, which ends
                        // the session.
                        for (string line; (line = reader.ReadLine()) != null;)
                        {
                            // Commands are matched in upper case, while arguments are taken from
                            // the original line so their case is kept.
                            var command = line.ToUpperInvariant();
                            if (command.StartsWith("RCPT TO:"))
                            {
                                // Skips the eight characters of "RCPT TO:" and strips spaces and
                                // angle brackets, so "RCPT TO:<x>" records "x".
                                recipients.Add(line.Substring(8).Trim(' ', '<', '>'));
                            }
                            else if (command == "DATA")
                            {
                                writer.WriteLine("354 end with .");
                                var data = new StringBuilder();
                                for (string text; (text = reader.ReadLine()) != ".";)
                                {
                                    // Lines up to a lone dot form the message, and a leading
                                    // doubled dot loses one dot, so "..x" becomes ".x".
                                    data.Append(text.StartsWith("..") ? text.Substring(1) : text).Append("\r\n");
                                }
                                // Each message gets the recipients gathered since the last one,
                                // and the new list starts the next message empty.
                                Received.Add((recipients, MimeMessage.Load(new MemoryStream(Encoding.ASCII.GetBytes(data.ToString())))));
                                recipients = new List<string>();
                            }
                            // Every command other than QUIT, including the end of DATA after its
                            // 354, is answered with 250.
                            writer.WriteLine(command == "QUIT" ? "221 bye" : "250 OK");
                            if (command == "QUIT")
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
