using Caltavex.Common.Mail;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>
    /// Report and alert mail goes through the SMTP settings of the configured sender of its
    /// "from" address.
    /// </summary>
    public class MailManagerTests
    {
        [Fact]
        public void SenderOfAddressIsFoundWithItsSmtpSettings()
        {
            MailManager manager = new MailManager(
                "<mailSenders><mailSender from='reports@corp.example' smtpServer='127.0.0.1' auth='True' user='u' password='p'/></mailSenders>");

            MailSender sender = manager.GetSender("Reports@Corp.Example");

            Assert.Equal("127.0.0.1", sender.SmtpServer);
            Assert.Equal("25", sender.SmtpServerPort);
            Assert.True(sender.Authenticate);
            Assert.Null(manager.GetSender("other@corp.example"));
            Assert.Equal("u", MailSender.GetSender(sender.ToXml()).UserName);
            // What the console stores as the server's senders reads back the same.
            Assert.Equal("p", new MailManager(manager.ToString()).GetSender("reports@corp.example").UserPassword);
        }
    }
}
