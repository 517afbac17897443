using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.ErasIntegration
{
    /// <summary>
    /// represents ERAS common TPM XML.  
    /// </summary>
    public class ErasTPMData
    {
        #region Publics

        /// <summary>
        /// this constructor is to be called when trying to build a new TPM.
        /// </summary>
        /// <remarks>
        /// after constructing a tpm data, you can add the needed field at your will.
        /// use ToString() to get an xml representing your object or construct the xml string
        /// with your own means and then build an ErasTPMData with a string xml as an argument.
        /// </remarks>
        public ErasTPMData()
        {
            doc_ = new XmlDocument();
            doc_.PreserveWhitespace = true;

            doc_.AppendChild(doc_.CreateElement(XML.ROOT_TAG));
        }

        /// <summary>
        /// this constructor is to be called when trying to build a new TPM data
        /// with an existing xml fragment.  
        /// </summary>
        /// <remarks>
        /// The xml fragment has to comply with TPM specification and start with the
        /// 'tpm' tag.
        /// </remarks>
        public ErasTPMData(string xmlFragment)
        {
            doc_ = new XmlDocument();
            doc_.PreserveWhitespace = true;
            doc_.LoadXml(xmlFragment);

            if (doc_.DocumentElement.Name != XML.ROOT_TAG)
                throw new ArgumentException("input XML Node is not an Eras TPM XML");
        }


        /// <summary>
        /// is the underlying Eras network TPM data empty
        /// </summary>
        /// <returns>true if all eras network tpm data are empty</returns>
        public bool Empty
        {
            // Calling GetUsers or AddUser adds a "userlist" child, so the data is no longer Empty
            // after that.
            get { return (doc_.DocumentElement.ChildNodes.Count == 0); }
        }

        /// <summary>
        /// obtains tpm 'enabled' from the underlying xml
        /// </summary>
        public bool Enabled
        {
            // An "enabled" value that is missing or empty throws FormatException instead of giving
            // false.
            get { return Convert.ToBoolean(doc_.DocumentElement.GetElementValue(XML.ENABLED_TAG, true)); }

            set { doc_.DocumentElement.GetChildElement(XML.ENABLED_TAG, true).InnerText = value.ToString(); }
        }

        /// <summary>
        /// obtains tpm 'activated' from the underlying xml
        /// </summary>
        public bool Activated
        {
            get { return Convert.ToBoolean(doc_.DocumentElement.GetElementValue(XML.ACTIVATED_TAG, true)); }

            set { doc_.DocumentElement.GetChildElement(XML.ACTIVATED_TAG, true).InnerText = value.ToString(); }
        }

        /// <summary>
        /// obtains tpm 'owned' from the underlying xml
        /// </summary>
        public bool Owned
        {
            get { return Convert.ToBoolean(doc_.DocumentElement.GetElementValue(XML.OWNED_TAG, true)); }

            set { doc_.DocumentElement.GetChildElement(XML.OWNED_TAG, true).InnerText = value.ToString(); }
        }

        /// <summary>
        /// obtains tpm version from the underlying xml
        /// </summary>
        /// <remarks>
        /// return string.Empty in case this information is not supplied from the 
        /// underlying xml
        /// </remarks>
        public string TPMVersion
        {
            get { return doc_.DocumentElement.GetElementValue(XML.TPM_VERSION_TAG, true); }
            set { doc_.DocumentElement.GetChildElement(XML.TPM_VERSION_TAG, true).InnerText = value; }
        }

        /// <summary>
        /// obtains tpm vendor from the underlying xml
        /// </summary>
        /// <remarks>
        /// return string.Empty in case this information is not supplied from the 
        /// underlying xml
        /// </remarks>
        public string TPMVendor
        {
            get { return doc_.DocumentElement.GetElementValue(XML.TPM_VENDOR_TAG, true); }
            set { doc_.DocumentElement.GetChildElement(XML.TPM_VENDOR_TAG, true).InnerText = value; }
        }

        /// <summary>
        /// obtains tss version from the underlying xml
        /// </summary>
        /// <remarks>
        /// return string.Empty in case this information is not supplied from the 
        /// underlying xml
        /// </remarks>
        public string TSSVersion
        {
            get { return doc_.DocumentElement.GetElementValue(XML.TSS_VERSION_TAG, true); }
            set { doc_.DocumentElement.GetChildElement(XML.TSS_VERSION_TAG, true).InnerText = value; }
        }

        /// <summary>
        /// obtains tss vendor from the underlying xml
        /// </summary>
        /// <remarks>
        /// return string.Empty in case this information is not supplied from the 
        /// underlying xml
        /// </remarks>
        public string TSSVendor
        {
            get { return doc_.DocumentElement.GetElementValue(XML.TSS_VENDOR_TAG, true); }
            set { doc_.DocumentElement.GetChildElement(XML.TSS_VENDOR_TAG, true).InnerText = value; }
        }


        /// <summary>
        /// returns the eras profile represented as xml.
        /// </summary>
        /// <remarks>
        /// this method returns the eras profile as xml according to ERAS XML specification.
        /// the value obtained by the invocation of this method can be used to build new ErasTPMData
        /// </remarks>
        public override string ToString()
        {
            return XmlUtils.ToString(doc_.DocumentElement, true);
        }

        /// <summary>
        /// ERAS-OPTIONAL:
        /// Adds a user (account) to an existing ErasTPM data
        /// </summary>
        /// <returns>stub for the newly added user to the underlying ERAS
        /// data.</returns>
        public ErasUserList.User AddUser()
        {
            // The "userlist" child is found or created, so the users share one list element under
            // the root.
            XmlElement userListNode = doc_.DocumentElement.GetChildElement(ErasUserList.XML.ROOT_TAG, true);

            return new ErasUserList(userListNode).AddUser();
        }

        /// <summary>
        /// Return the user list for this TPM profile.
        /// </summary>
        /// <returns>a collection of a user list</returns>
        public ICollection<ErasUserList.User> GetUsers()
        {
            // Even a read call creates an empty "userlist" element when none exists, which changes
            // ToString output.
            XmlElement userListNode = doc_.DocumentElement.GetChildElement(ErasUserList.XML.ROOT_TAG, true);

            return new ErasUserList(userListNode).GetUsers();
        }
        #endregion

        #region Privates

        private static class XML
        {
            public const string ROOT_TAG     /**/ = "tpm";
            public const string ENABLED_TAG  /**/ = "enabled";
            public const string ACTIVATED_TAG     = "activated";
            public const string OWNED_TAG    /**/ = "owned";
            public const string TPM_VERSION_TAG   = "tpmversion";
            public const string TPM_VENDOR_TAG    = "tpmvendor";
            public const string TSS_VERSION_TAG   = "tssversion";
            public const string TSS_VENDOR_TAG    = "tssvendor";
        }

        readonly XmlDocument doc_;
        #endregion
    }
}
