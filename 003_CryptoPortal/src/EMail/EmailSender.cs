/*
 * Sends one plain email through an SMTP server whose host, port and optional credentials are fixed
 * at construction. Each Send call builds a new message and a new SMTP client and disposes both, so
 * no connection or message state carries over between calls.
 */
using System.Net;
using System.Net.Mail;
using System.Text;

namespace CryptoPortal.EMail
{
    public class EmailSender
    {
        private readonly string _smtpAddress;

        private readonly int _smtpPort;

        private readonly bool _isSmtpAuthorizationRequired;

        private readonly string _smtpLogin;

        private readonly string _smtpPassword;

        /// <summary>
        /// Login and password default to null and are only applied when authorization is required,
        /// so callers can omit them otherwise.
        /// </summary>
        public EmailSender(string smtpAddress, int smtpPort, bool isSmtpAuthorizationRequired, string smtpLogin = null, string smtpPassword = null)
        {
            _smtpAddress = smtpAddress;
            _smtpPort = smtpPort;

            _smtpLogin = smtpLogin;
            _smtpPassword = smtpPassword;

            _isSmtpAuthorizationRequired = isSmtpAuthorizationRequired;
        }

        public void Send(string senderEmail, string recipientsEmails, string subject, string body, Encoding encoding)
        {
            using (var message = new MailMessage
            {
                BodyEncoding = encoding,
                From = new MailAddress(senderEmail),
                Subject = subject,
                Body = body
            })
            {
                // The whole recipients string goes to MailAddressCollection.Add, which accepts
                // several comma-separated addresses at once.
                message.To.Add(recipientsEmails);

                using (var smtpClient = new SmtpClient(_smtpAddress, _smtpPort))
                {
                    if (_isSmtpAuthorizationRequired)
                    {
                        smtpClient.Credentials = new NetworkCredential(_smtpLogin, _smtpPassword);
                    }

                    smtpClient.Send(message);
                }
            }
        }
    }
}
