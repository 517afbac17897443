using System.Xml;

namespace Caltavex.Common.Messaging
{
    /// <summary>
    /// The template of a message sent to a mobile device: a subject and one body per
    /// <see cref="MobileBodyType"/>, kept as
    /// &lt;mobileTemplate&gt;&lt;subject text=""/&gt;&lt;body type="" text=""/&gt;...&lt;/mobileTemplate&gt;.
    /// </summary>
    public class MobileTemplate : IMessageTemplate
    {
        internal const string RootElement = "mobileTemplate";
        private const string ROOT_ = RootElement;
        private const string SUBJECT_ = "subject";
        private const string BODY_ = "body";
        private const string TEXT_ = "text";
        private const string TYPE_ = "type";
        private const string ID_ = "templateId";

        private readonly XmlDocument doc_ = new XmlDocument();

        /// <summary>
        /// Reads the template from its XML text; null or empty text gives an empty template.
        /// </summary>
        public MobileTemplate(string layoutXml)
        {
            if (string.IsNullOrEmpty(layoutXml))
            {
                doc_.AppendChild(doc_.CreateElement(ROOT_));
            }
            else
            {
                doc_.LoadXml(layoutXml);
            }
        }

        /// <summary>The message subject.</summary>
        public string Subject
        {
            get { return Get_(SUBJECT_, null); }
            set { Set_(SUBJECT_, null, value); }
        }

        /// <inheritdoc/>
        public string Id
        {
            get { return doc_.DocumentElement.GetAttribute(ID_); }
        }

        /// <inheritdoc/>
        public string Description
        {
            get { return Subject; }
        }

        /// <summary>
        /// Returns the body of the kind <paramref name="type"/>; empty when there is none.
        /// </summary>
        public string GetBody(MobileBodyType type)
        {
            return Get_(BODY_, type.ToString());
        }

        /// <summary>
        /// Sets the body of the kind <paramref name="type"/>.
        /// </summary>
        public void SetBody(MobileBodyType type, string text)
        {
            Set_(BODY_, type.ToString(), text);
        }

        /// <summary>
        /// Returns the template as XML text.
        /// </summary>
        public override string ToString()
        {
            return doc_.OuterXml;
        }

        private XmlElement Find_(string name, string type)
        {
            foreach (XmlNode node in doc_.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == name && (type == null || element.GetAttribute(TYPE_) == type))
                {
                    return element;
                }
            }
            return null;
        }

        private string Get_(string name, string type)
        {
            XmlElement element = Find_(name, type);
            return element == null ? string.Empty : element.GetAttribute(TEXT_);
        }

        private void Set_(string name, string type, string text)
        {
            XmlElement element = Find_(name, type);
            if (element == null)
            {
                element = (XmlElement)doc_.DocumentElement.AppendChild(doc_.CreateElement(name));
                if (type != null)
                {
                    element.SetAttribute(TYPE_, type);
                }
            }
            element.SetAttribute(TEXT_, text ?? string.Empty);
        }
    }
}
