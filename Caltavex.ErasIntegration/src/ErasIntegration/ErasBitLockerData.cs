using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Xml;


namespace Caltavex.ErasIntegration
{
    /// <summary>
    /// represents ERAS common BitLocker XML.  
    /// </summary>
    public class ErasBitLockerData
    {
        #region Publics

        /// <summary>
        /// this constructor is to be called when trying to build a new BitLocker.
        /// </summary>
        /// <remarks>
        /// after constructing a bitlocker data, you can add the needed field at your will.
        /// use ToString() to get an xml representing your object or construct the xml string
        /// with your own means and then build an ErasBitLockerData with a string xml as an argument.
        /// </remarks>
        public ErasBitLockerData()
        {
            doc_ = new XmlDocument();
            doc_.PreserveWhitespace = true;

            doc_.AppendChild(doc_.CreateElement(XML.ROOT_TAG));
        }

        /// <summary>
        /// this constructor is to be called when trying to build a new BitLocker data
        /// with an existing xml fragment.  
        /// </summary>
        /// <remarks>
        /// The xml fragment has to comply with BitLocker specification and start with the
        /// 'bitlocker' tag.
        /// </remarks>
        public ErasBitLockerData(string xmlFragment)
        {
            doc_ = new XmlDocument();
            doc_.PreserveWhitespace = true;
            doc_.LoadXml(xmlFragment);

            if (doc_.DocumentElement.Name != XML.ROOT_TAG)
                throw new ArgumentException("input XML Node is not an Eras BitLocker XML");
        }


        /// <summary>
        /// is the underlying Eras network BitLocker data empty
        /// </summary>
        /// <returns>true if all eras network bitlocker data are empty</returns>
        public bool Empty
        {
            get { return (doc_.DocumentElement.ChildNodes.Count == 0); }
        }

        /// <summary>
        /// Adds a BitLocker drive description to an existing ErasBitLocker data
        /// </summary>
        /// <returns>stub for the newly added drive info</returns>
        public Drive AddDrive()
        {
            // The node must come from this doc_ to be appended to it; a node from another document
            // would throw.
            XmlElement driveNode = doc_.CreateElement(Drive.XML_.ROOT_TAG);
            doc_.DocumentElement.AppendChild(driveNode);
            // Drive holds the live element, so its setters change this document directly.
            return new Drive(driveNode);
        }

        /// <summary>
        /// gets existing drives from the underlying xml.
        /// </summary>
        /// <returns>a strongly typed list of drives</returns>
        public ICollection<Drive> GetDrives()
        {
            List<Drive> drives = new List<Drive>();

            // A relative XPath only finds direct "drive" children of the root, not nested ones.
            foreach (XmlNode driveNode in doc_.DocumentElement.SelectNodes(Drive.XML_.ROOT_TAG))
            {
                drives.Add(new Drive((XmlElement)driveNode));
            }

            return drives;
        }

        /// <summary>
        /// returns the eras profile represented as xml.
        /// </summary>
        /// <remarks>
        /// this method returns the eras profile as xml according to ERAS XML specification.
        /// the value obtained by the invocation of this method can be used to build new ErasBitLockerData
        /// </remarks>
        public override string ToString()
        {
            return XmlUtils.ToString(doc_.DocumentElement, true);
        }

        public class Drive
        {
            public enum BitLockerConversionStatus
            {
                FullyDecrypted,
                FullyEncrypted,
                EncryptionInProgress,
                DecryptionInProgress,
                EncryptionPaused,
                DecryptionPaused,
                FullyEncryptionPaused
            };

            public enum EncryptionMethods
            {
                UnknownEncryption = -1,
                NoEncryption = 0,
                AES128WithDiffuser = 1,
                AES256WithDiffuser = 2,
                AES128 = 3,
                AES256 = 4
            };

            #region Publics

            /// <summary>
            /// returns the BitLocker managed drive from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the underlying xml
            /// </remarks>
            public string Disk
            {
                get { return (rootNode_.GetElementValue(XML_.DISK_TAG, true)); }
                set { rootNode_.GetChildElement(XML_.DISK_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns the BitLocker managed drive volume from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the underlying xml
            /// </remarks>
            public string Volume
            {
                get { return (rootNode_.GetElementValue(XML_.VOLUME_TAG, true)); }
                set { rootNode_.GetChildElement(XML_.VOLUME_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns the BitLocker managed drive's encryption status from the underlying xml
            /// </summary>
            public bool Encrypted
            {
                get { return Convert.ToBoolean(rootNode_.GetElementValue(XML_.ENCRYPTIONSTATUS_TAG, true)); }

                set { rootNode_.GetChildElement(XML_.ENCRYPTIONSTATUS_TAG, true).InnerText = value.ToString(); }
            }


            /// <summary>
            /// returns the BitLocker managed drive's size from the underlying xml
            /// </summary>
            public long Size
            {
                // An empty or missing size throws FormatException instead of returning 0.
                get { return Convert.ToInt64(rootNode_.GetElementValue(XML_.SIZE_TAG, true)); }

                // The value is written with the current culture; for long values this has no group
                // separators, so the getter reads it back.
                set { rootNode_.GetChildElement(XML_.SIZE_TAG, true).InnerText = value.ToString(); }
            }

            /// <summary>
            /// returns the BitLocker managed drive's free space from the underlying xml
            /// </summary>
            public long FreeSpace
            {
                get { return Convert.ToInt64(rootNode_.GetElementValue(XML_.FREESPACE_TAG, true)); }

                set { rootNode_.GetChildElement(XML_.FREESPACE_TAG, true).InnerText = value.ToString(); }
            }

            /// <summary>
            /// returns the BitLocker managed drive's model name from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the underlying xml
            /// </remarks>
            public string Model
            {
                get { return rootNode_.GetElementValue(XML_.MODEL_TAG, true); }
                set { rootNode_.GetChildElement(XML_.MODEL_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns the BitLocker managed drive's serial from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the underlying xml
            /// </remarks>
            public string Serial
            {
                get { return rootNode_.GetElementValue(XML_.SERIAL_TAG, true); }
                set { rootNode_.GetChildElement(XML_.SERIAL_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns the BitLocker managed drive's volume type from the underlying xml
            /// </summary>
            public bool IsSystem
            {
                get { return Convert.ToBoolean(rootNode_.GetElementValue(XML_.VOLUMETYPE_TAG, true)); }

                set { rootNode_.GetChildElement(XML_.VOLUMETYPE_TAG, true).InnerText = value.ToString(); }
            }

            /// <summary>
            /// returns the BitLocker managed drive's encryption type from the underlying xml
            /// </summary>
            public EncryptionMethods EncryptionMethod
            {
                get
                {
                    // Enum.Parse takes a name such as "AES256" or a number such as "-1". An empty
                    // value throws ArgumentException. A number outside the enum still parses
                    // without error.
                    return (EncryptionMethods)Enum.Parse(typeof(EncryptionMethods),
                                                         rootNode_.GetElementValue(XML_.ENCRYPTIONMETHOD_TAG, true));
                }

                // The enum name is written, for example "AES128WithDiffuser", not its number.
                set { rootNode_.GetChildElement(XML_.ENCRYPTIONMETHOD_TAG, true).InnerText = value.ToString(); }
            }

            /// <summary>
            /// returns the BitLocker managed drive's auto unlock flag from the underlying xml
            /// </summary>
            public bool AutoUnlockEnabled
            {
                get { return Convert.ToBoolean(rootNode_.GetElementValue(XML_.AUTOUNLOCK_TAG, true)); }

                set { rootNode_.GetChildElement(XML_.AUTOUNLOCK_TAG, true).InnerText = value.ToString(); }
            }

            #endregion

            #region Internal (constructor)

            /// <summary>
            /// represents ERAS BitLocker drive xml.  
            /// </summary>
            internal Drive(XmlElement driveNode)
            {
                // Only "drive" elements are accepted, so a Drive always wraps a node of the right
                // kind.
                if (driveNode.Name != XML_.ROOT_TAG)
                    throw new ArgumentException("input XML Node is not an Eras BitLocker Drive XML");

                rootNode_ = driveNode;
            }

            #endregion
            #region Privates

            /// <summary>
            /// private class to hold definitions of xml tags and their values
            /// </summary>
            internal static class XML_
            {
                public const string ROOT_TAG           /**/ = "drive";
                public const string DISK_TAG           /**/ = "disk";
                public const string VOLUME_TAG         /**/ = "volume";
                public const string ENCRYPTIONSTATUS_TAG /**/ = "encryptionstatus";
                public const string SIZE_TAG              = "size";
                public const string FREESPACE_TAG      /**/ = "freespace";
                public const string MODEL_TAG          /**/ = "model";
                public const string SERIAL_TAG         /**/ = "serial";
                public const string VOLUMETYPE_TAG     /**/ = "volumetype";
                public const string ENCRYPTIONMETHOD_TAG /**/ = "encryptionmethod";
                public const string AUTOUNLOCK_TAG     /**/ = "autounlock";
            }

            readonly XmlElement rootNode_;

            #endregion
        }

        #endregion

        #region Privates

        private static class XML
        {
            public const string ROOT_TAG = "bitlocker";
        }

        readonly XmlDocument doc_;


        #endregion
    }
}
