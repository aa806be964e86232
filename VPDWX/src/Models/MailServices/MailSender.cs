/*
 * Holds the SMTP mail settings in one lazily created instance, loading them from the application
 * settings on first access and writing them back through Save. The two-argument Send checks the
 * master switch and passes the stored values to the full overload. That overload builds a
 * plain-text message and sends it with MailKit. The three per-event flags are loaded and saved
 * here but not read anywhere in this class, so callers decide from them whether to send.
 */
using MailKit.Net.Smtp;
using MimeKit;
using VPDWX.Properties;
using System;
using JalreTra.Utilities;

namespace VPDWX.Models.MailServices
{
    internal class MailSender
    {
        #region "Initialize"

        /// <summary>
        /// Private, so the only instance comes through Instance; each setting is copied once, so
        /// later changes to Settings.Default are not seen by an existing instance.
        /// </summary>
        private MailSender()
        {
            IsEnableSend = Settings.Default.MailEnable;
            From = Settings.Default.MailFrom;
            To = Settings.Default.MailTo;
            Host = Settings.Default.MailHost;
            Port = Settings.Default.MailPort;
            IsEnableSSL = Settings.Default.MailEnableSSL;
            IsEnableAuth = Settings.Default.MailEnableAuth;
            User = Settings.Default.MailUserName;
            // The password is held decrypted in memory, and Save encrypts it again, so load and
            // save must stay paired.
            Password = Utility.DecryptString(Settings.Default.MailPassword);
            IsEnableSendMillingFinished = Settings.Default.MailEnableMillingFinished;
            IsEnableSendError = Settings.Default.MailEnableError;
            IsEnableSendMaintenanceResult = Settings.Default.MailEnableMaintenanceResult;
        }

        private static MailSender _instance;

        #endregion

        #region "Properties"

        /// <summary>
        /// Built on the first read and returned unchanged after that.
        /// </summary>
        public static MailSender Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MailSender();
                }

                return _instance;
            }
        }

        public bool IsEnableSend { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        public string Host { get; set; }

        /// <summary>
        /// Kept as text and parsed only when a message is sent.
        /// </summary>
        public string Port { get; set; }

        public bool IsEnableSSL { get; set; }

        public bool IsEnableAuth { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public bool IsEnableSendMillingFinished { get; set; }

        public bool IsEnableSendError { get; set; }

        public bool IsEnableSendMaintenanceResult { get; set; }

        #endregion

        public void Send(string subject, string body)
        {
            // With the master switch off, the call returns before any connection is made.
            if (!IsEnableSend)
            {
                return;
            }

            Send(From, To, Host, Port, IsEnableSSL, IsEnableAuth, User, Password, subject, body);
        }

        /// <summary>
        /// Steps run in a fixed order (connect, optional authenticate, send, disconnect), each
        /// awaiting the one before; as an async void method, it gives the caller no task to wait
        /// on.
        /// </summary>
        public async void Send(string fromAddress, string toAddresses, string host, string port,
            bool bEnableSSL, bool bEnableAuth, string user, string password,
            string subject, string body)
        {
            var smtpClient = new SmtpClient();

            var toAddressList = new InternetAddressList();
            // Addresses are separated by semicolons, and empty pieces are skipped, so "a@x;;b@x;"
            // yields two recipients.
            foreach (var to in toAddresses.Split(';'))
            {
                if (to.Length > 0)
                {
                    toAddressList.Add(new MailboxAddress(string.Empty, to));
                }
            }

            int portNumber;
            // For example, "25" gives 25, while "" or "abc" falls back to 587.
            if (!int.TryParse(port, out portNumber))
            {
                portNumber = 587;
            }

            await smtpClient.ConnectAsync(host, portNumber,
                bEnableSSL ? MailKit.Security.SecureSocketOptions.Auto : MailKit.Security.SecureSocketOptions.None);
            if (bEnableAuth)
            {
                await smtpClient.AuthenticateAsync(user, password);
            }
            // The sender has an empty display name, and the body goes out as text/plain.
            await smtpClient.SendAsync(new MimeKit.MimeMessage(
                                        new MailboxAddress[] { new MailboxAddress(string.Empty, fromAddress) },
                                        toAddressList,
                                        subject,
                                        new TextPart("plain") { Text = body }
                                        ));
            // Passing true sends QUIT to the server before the socket closes.
            await smtpClient.DisconnectAsync(true);
        }

        /// <summary>
        /// Mirrors the constructor field for field, except that the password is encrypted before
        /// storing; Settings.Default.Save then persists every value at once.
        /// </summary>
        public void Save()
        {
            Settings.Default.MailEnable = IsEnableSend;
            Settings.Default.MailFrom = From;
            Settings.Default.MailTo = To;
            Settings.Default.MailHost = Host;
            Settings.Default.MailPort = Port;
            Settings.Default.MailEnableSSL = IsEnableSSL;
            Settings.Default.MailEnableAuth = IsEnableAuth;
            Settings.Default.MailUserName = User;
            Settings.Default.MailPassword = Utility.EncryptString(Password);
            Settings.Default.MailEnableMillingFinished = IsEnableSendMillingFinished;
            Settings.Default.MailEnableError = IsEnableSendError;
            Settings.Default.MailEnableMaintenanceResult = IsEnableSendMaintenanceResult;
            Settings.Default.Save();
        }
    }
}
