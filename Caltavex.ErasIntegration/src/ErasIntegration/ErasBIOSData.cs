using System;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.ErasIntegration
{
    /// <summary>
    /// represents ERAS common BIOS XML.  
    /// </summary>
    public class ErasBIOSData
    {
        #region Publics

        /// <summary>
        /// this constructor is to be called when trying to build a new ErasBIOS.
        /// </summary>
        /// <remarks>
        /// after constructing an ErasBIOS data, you can add the needed field at your will.
        /// use ToString() to get an xml representing your object or construct the xml string
        /// with your own means and then build an ErasBIOSData with a string xml as an argument.
        /// </remarks>
        public ErasBIOSData()
        {
            doc_ = new XmlDocument();
            // Whitespace is kept so that loading and then calling ToString returns the text layout
            // unchanged.
            doc_.PreserveWhitespace = true;

            // The root is always present, so every member can use DocumentElement without a null
            // check.
            doc_.AppendChild(doc_.CreateElement(XML.ROOT_TAG));
        }

        /// <summary>
        /// this constructor is to be called when trying to build a new ErasBIOS
        /// with an existing xml fragment.  
        /// </summary>
        /// <remarks>
        /// The xml fragment has to comply with ErasBIOS specification and start with the
        /// 'bios' tag.
        /// </remarks>
        public ErasBIOSData(string xmlFragment)
        {
            doc_ = new XmlDocument();
            doc_.PreserveWhitespace = true;
            // Malformed XML throws XmlException here, and a null or empty string also throws,
            // before the root tag check.
            doc_.LoadXml(xmlFragment);

            if (doc_.DocumentElement.Name != XML.ROOT_TAG)
                throw new ArgumentException("input XML Node is not an Eras BIOS XML");
        }


        /// <summary>
        /// is the underlying Eras network BIOS data empty
        /// </summary>
        /// <returns>true if all eras network data are empty</returns>
        public bool Empty
        {
            // Whitespace text nodes count as children because PreserveWhitespace is on, so a root
            // holding only whitespace is not Empty.
            get { return (doc_.DocumentElement.ChildNodes.Count == 0); }
        }

        /// <summary>
        /// returns the BIOS name from the underlying xml
        /// </summary>
        /// <remarks>
        /// return string.Empty in case this information is not supplied from the 
        /// underlying xml
        /// </remarks>
        public string Name
        {
            get { return doc_.DocumentElement.GetElementValue(XML.NAME_TAG, true); }
            // The true flag appears to create the child when it is missing, so a setter adds the
            // tag on first use.
            set { doc_.DocumentElement.GetChildElement(XML.NAME_TAG, true).InnerText = value; }
        }

        /// <summary>
        /// returns the BIOS version from the underlying xml
        /// </summary>
        /// <remarks>
        /// return string.Empty in case this information is not supplied from the 
        /// underlying xml
        /// </remarks>
        public string Version
        {
            get { return doc_.DocumentElement.GetElementValue(XML.VERSION_TAG, true); }
            set { doc_.DocumentElement.GetChildElement(XML.VERSION_TAG, true).InnerText = value; }
        }

        /// <summary>
        /// returns the BIOS manufacturer from the underlying xml
        /// </summary>
        /// <remarks>
        /// return string.Empty in case this information is not supplied from the 
        /// underlying xml
        /// </remarks>
        public string Manufacturer
        {
            get { return doc_.DocumentElement.GetElementValue(XML.MANUFACTURER_TAG, true); }
            set { doc_.DocumentElement.GetChildElement(XML.MANUFACTURER_TAG, true).InnerText = value; }
        }

        /// <summary>
        /// returns the BIOS smbios version from the underlying xml
        /// </summary>
        /// <remarks>
        /// return string.Empty in case this information is not supplied from the 
        /// underlying xml
        /// </remarks>
        public string SMBiosVersion
        {
            get { return doc_.DocumentElement.GetElementValue(XML.SMBIOSVERSION_TAG, true); }
            set { doc_.DocumentElement.GetChildElement(XML.SMBIOSVERSION_TAG, true).InnerText = value; }
        }

        /// <summary>
        /// returns the BIOS management status from the underlying xml
        /// </summary>
        public bool IsManaged
        {
            // A missing tag gives an empty string, and Convert.ToBoolean then throws
            // FormatException; only "True" or "False", in any case, parse.
            get { return Convert.ToBoolean(doc_.DocumentElement.GetElementValue(XML.MANAGEMENTSTATUS_TAG, true)); }

            // bool.ToString writes "True" or "False", which the getter can read back.
            set { doc_.DocumentElement.GetChildElement(XML.MANAGEMENTSTATUS_TAG, true).InnerText = value.ToString(); }
        }


        /// <summary>
        /// returns the eras profile represented as xml.
        /// </summary>
        /// <remarks>
        /// this method returns the eras profile as xml according to ERAS XML specification.
        /// the value obtained by the invocation of this method can be used to build new ErasBIOS
        /// </remarks>
        public override string ToString()
        {
            return XmlUtils.ToString(doc_.DocumentElement, true);
        }

        #endregion

        #region Privates

        private static class XML
        {
            public const string ROOT_TAG       /**/ = "bios";
            public const string NAME_TAG       /**/ = "name";
            public const string VERSION_TAG    /**/ = "version";
            public const string MANUFACTURER_TAG /**/ = "manufacturer";
            public const string SMBIOSVERSION_TAG /**/ = "smbiosversion";
            public const string MANAGEMENTSTATUS_TAG /**/ = "managementstatus";
        }

        readonly XmlDocument doc_;

        #endregion
    }
}
