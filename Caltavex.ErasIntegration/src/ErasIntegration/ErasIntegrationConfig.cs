using System;
using System.Globalization;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.ErasIntegration
{
    /// <summary>
    /// represents permitted ERAS network field.
    /// </summary>
    public class ErasIntegrationConfig
    {
        #region Publics

        /// <summary>
        /// this constructor is to be called when trying to build a new ERAS configuration data.
        /// </summary>
        /// <remarks>
        /// after constructing an ERAS configuration data, you can add the needed field at your will.
        /// use ToString() to get an xml representing your object or construct the xml string
        /// with your own means and then build an ErasNetwork with a string xml as an argument.
        /// </remarks>
        public ErasIntegrationConfig()
        {
            doc_ = new XmlDocument();
            doc_.PreserveWhitespace = true;

            doc_.AppendChild(doc_.CreateElement(XML.ROOT_TAG));
        }

        /// <summary>
        /// this constructor is to be called when trying to build a new ERAS configuration data
        /// with an existing xml fragment.  
        /// </summary>
        /// <remarks>
        /// The xml fragment has to comply with eras integration configurations specification and start with the
        /// 'erasIntegration' tag.
        /// </remarks>
        public ErasIntegrationConfig(string xmlFragment)
        {
            doc_ = new XmlDocument();
            doc_.PreserveWhitespace = true;
            // Whitespace in the input is preserved, and a root other than "erasIntegration" is
            // rejected below.
            doc_.LoadXml(xmlFragment);

            if (doc_.DocumentElement.Name != XML.ROOT_TAG)
                throw new ArgumentException("input XML Node is not an ERAS config XML");
        }

        /// <summary>
        /// returns the ERAS configuration represented as xml.
        /// </summary>
        /// <remarks>
        /// this method returns the eras profile as xml according to ERAS XML specification.
        /// the value obtained by the invocation of this method can be used to build new eras integration config
        /// </remarks>
        public override string ToString()
        {
            return XmlUtils.ToString(doc_.DocumentElement, true);
        }

        /// <summary>
        /// ERAS-OPTIONAL:
        /// ERAS network test access address.
        /// HTTP address in the form of "http://localhost".
        /// </summary>
        /// <remarks>
        /// this property is optional, typically the IP address of the ERAS-network-test accessing
        /// for this profile.
        /// </remarks>
        public string Address
        {
            get { return doc_.DocumentElement.GetElementValue(XML.ADDRESS, true); }
            set { doc_.DocumentElement.GetChildElement(XML.ADDRESS, true).InnerText = value; }
        }

        /// <summary>
        /// The value is written with the local culture format and read back with the current
        /// culture. If the culture changes between the write and the read, the value may not parse.
        /// </summary>
        public DateTime LastHandshake
        {
            // With AssumeUniversal, the text is taken as UTC when it has no zone, and the result
            // is converted to local time. A missing tag gives an empty string, and DateTime.Parse
            // throws FormatException.
            get
            { return DateTime.Parse(doc_.DocumentElement.GetElementValue(XML.LAST_HANDSHAKE, true), DateTimeFormatInfo.CurrentInfo, DateTimeStyles.AssumeUniversal); }
            // DateTime.ToString drops the Kind and the sub-second part, so the value read back may
            // differ from the value stored.
            set { doc_.DocumentElement.GetChildElement(XML.LAST_HANDSHAKE, true).InnerText = value.ToUniversalTime().ToString(); }
        }

        private static class XML
        {
            public const string ROOT_TAG           /**/ = "erasIntegration";
            public const string ADDRESS            /**/ = "address";
            public const string LAST_HANDSHAKE     /**/ = "lastHandshake";
        }

        readonly XmlDocument doc_;
        #endregion
    }
}
