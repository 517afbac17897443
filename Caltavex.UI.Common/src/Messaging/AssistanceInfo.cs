using System.Xml;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// Where an end user gets help about a message: an explanation and the e-mail address, phone
    /// and web address to turn to. Kept as the inner elements of the message's assistance
    /// control: &lt;explanationText/&gt;, &lt;email/&gt;, &lt;phone/&gt; and &lt;url/&gt;.
    /// </summary>
    public class AssistanceInfo
    {
        private const string CONTROL_ELEMENT_ = "input";
        private const string CONTROL_ID_ATTRIBUTE_ = "ctlId";
        private const string CONTROL_ID_ = "AssistanceInfo";

        /// <summary>The explanation shown with the contact details.</summary>
        public string ExplanationText { get; set; }

        /// <summary>The e-mail address.</summary>
        public string Email { get; set; }

        /// <summary>The phone number.</summary>
        public string Phone { get; set; }

        /// <summary>The web address.</summary>
        public string Url { get; set; }

        /// <summary>Reads the details of an assistance control; a missing control or detail reads as empty.</summary>
        public static AssistanceInfo Parse(XmlElement control)
        {
            return new AssistanceInfo
            {
                ExplanationText = Read_(control, "explanationText"),
                Email = Read_(control, "email"),
                Phone = Read_(control, "phone"),
                Url = Read_(control, "url"),
            };
        }

        /// <summary>The assistance control holding the details.</summary>
        public XmlElement ToXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement control = doc.CreateElement(CONTROL_ELEMENT_);
            control.SetAttribute(CONTROL_ID_ATTRIBUTE_, CONTROL_ID_);
            Write_(control, "explanationText", ExplanationText);
            Write_(control, "email", Email);
            Write_(control, "phone", Phone);
            Write_(control, "url", Url);
            doc.AppendChild(control);
            return control;
        }

        private static string Read_(XmlElement control, string name)
        {
            XmlNode node = control == null ? null : control.SelectSingleNode(name);
            return node == null ? string.Empty : node.InnerText;
        }

        private static void Write_(XmlElement control, string name, string value)
        {
            XmlElement element = control.OwnerDocument.CreateElement(name);
            element.InnerText = value ?? string.Empty;
            control.AppendChild(element);
        }
    }
}
