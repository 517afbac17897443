using System;
using System.Xml;

namespace Caltavex.Common.Mail
{
    /// <summary>
    /// An address mail is sent from and the SMTP server it is sent through, kept as
    /// &lt;mailSender from="" smtpServer="" smtpServerPort="" auth="" user="" password=""/&gt;.
    /// </summary>
    [Serializable]
    public class MailSender
    {
        internal const string ELEMENT = "mailSender";
        private const string DEFAULT_PORT_ = "25";

        private MailSender()
        {
            From = string.Empty;
            SmtpServer = string.Empty;
            SmtpServerPort = DEFAULT_PORT_;
            UserName = string.Empty;
            UserPassword = string.Empty;
        }

        /// <summary>The sender address.</summary>
        public string From { get; set; }

        /// <summary>The SMTP server.</summary>
        public string SmtpServer { get; set; }

        /// <summary>The SMTP port, as text.</summary>
        public string SmtpServerPort { get; set; }

        /// <summary>True when the server wants the user to log in.</summary>
        public bool Authenticate { get; set; }

        /// <summary>The SMTP user.</summary>
        public string UserName { get; set; }

        /// <summary>The SMTP password.</summary>
        public string UserPassword { get; set; }

        /// <summary>
        /// Returns an empty sender using the standard SMTP port.
        /// </summary>
        public static MailSender GetSender()
        {
            return new MailSender();
        }

        /// <summary>
        /// Reads the sender of the document <see cref="ToXml"/> writes.
        /// </summary>
        public static MailSender GetSender(XmlDocument document)
        {
            return FromElement(document.DocumentElement);
        }

        /// <summary>
        /// Returns the sender as a document with one &lt;mailSender&gt; element.
        /// </summary>
        public XmlDocument ToXml()
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(ToElement(document));
            return document;
        }

        internal static MailSender FromElement(XmlElement element)
        {
            MailSender sender = new MailSender();
            sender.From = element.GetAttribute("from");
            sender.SmtpServer = element.GetAttribute("smtpServer");
            sender.SmtpServerPort = element.HasAttribute("smtpServerPort") ? element.GetAttribute("smtpServerPort") : DEFAULT_PORT_;
            sender.Authenticate = string.Equals(element.GetAttribute("auth"), bool.TrueString, StringComparison.OrdinalIgnoreCase);
            sender.UserName = element.GetAttribute("user");
            sender.UserPassword = element.GetAttribute("password");
            return sender;
        }

        internal XmlElement ToElement(XmlDocument document)
        {
            XmlElement element = document.CreateElement(ELEMENT);
            element.SetAttribute("from", From);
            element.SetAttribute("smtpServer", SmtpServer);
            element.SetAttribute("smtpServerPort", SmtpServerPort);
            element.SetAttribute("auth", Authenticate.ToString());
            element.SetAttribute("user", UserName);
            element.SetAttribute("password", UserPassword);
            return element;
        }
    }
}
