using System.Net;
using System.Net.Mail;

namespace Caltavex.Utils.Net.Mail
{
    /// <summary>
    /// A mail message that knows the SMTP server it is sent through and sends itself.
    /// </summary>
    public class EnhancedMailMessage : MailMessage
    {
        /// <summary>The SMTP server's host name.</summary>
        public string SMTPServerName { get; set; }

        /// <summary>The SMTP server's port (25 unless set).</summary>
        public int SMTPServerPort { get; set; } = 25;

        /// <summary>The SMTP account; none when empty.</summary>
        public string SMTPUserName { get; set; }

        /// <summary>The SMTP account's password.</summary>
        public string SMTPUserPassword { get; set; }

        /// <summary>How long sending may take, in milliseconds (100 seconds unless set).</summary>
        public int ConnectionTimeout { get; set; } = 100000;

        /// <summary>
        /// Sends the message through the SMTP server, logging on with the account when one is set.
        /// </summary>
        public void Send()
        {
            using (SmtpClient client = new SmtpClient(SMTPServerName, SMTPServerPort))
            {
                client.Timeout = ConnectionTimeout;
                if (!string.IsNullOrEmpty(SMTPUserName))
                {
                    client.Credentials = new NetworkCredential(SMTPUserName, SMTPUserPassword);
                }
                client.Send(this);
            }
        }
    }
}
