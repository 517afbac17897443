using System;
using System.Collections.Generic;
using System.Xml;

namespace Caltavex.Common.Mail
{
    /// <summary>
    /// The mail senders configured on the server, kept as
    /// &lt;mailSenders&gt;&lt;mailSender .../&gt;...&lt;/mailSenders&gt;.
    /// </summary>
    [Serializable]
    public class MailManager
    {
        private readonly List<MailSender> senders_ = new List<MailSender>();

        /// <summary>
        /// Reads the senders of the XML text <paramref name="sendersXml"/>; null or empty text
        /// gives no sender.
        /// </summary>
        public MailManager(string sendersXml)
        {
            if (string.IsNullOrEmpty(sendersXml))
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(sendersXml);
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == MailSender.ELEMENT)
                {
                    senders_.Add(MailSender.FromElement(element));
                }
            }
        }

        /// <summary>
        /// Returns the sender of the address <paramref name="from"/> (ignoring case), or null.
        /// </summary>
        public MailSender GetSender(string from)
        {
            return senders_.Find(s => string.Equals(s.From, from, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The senders as the XML text the constructor reads (the server keeps it as
        /// "mailSendersXmlList").
        /// </summary>
        public override string ToString()
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateElement("mailSenders"));
            foreach (MailSender sender in senders_)
            {
                document.DocumentElement.AppendChild(sender.ToElement(document));
            }
            return document.OuterXml;
        }
    }
}
