using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.ErasIntegration
{
    public class ErasTrustedDriveData
    {
        #region Publics

        /// <summary>
        /// this constructor is to be called when trying to build a new trusted drive.
        /// </summary>
        /// <remarks>
        /// after constructing the list, you can add the needed fields. 
        /// use ToString() to get an XML representing your object or construct the XML string
        /// with your own means and then build an ErasTrustedDriveData with the XML as an argument.
        /// </remarks>
        public ErasTrustedDriveData()
        {
            doc_ = new XmlDocument();
            doc_.PreserveWhitespace = true;

            // The root "trusteddrives" is created at once, so Empty starts out true.
            doc_.AppendChild(doc_.CreateElement(XML.ROOT_TAG));
        }

        /// <summary>
        /// this constructor is to be called when trying to build a new trusted drives data
        /// with an existing XML fragment.  
        /// </summary>
        /// <remarks>
        /// The XML fragment has to comply with Eras Trusted Drives XML schema and start with the
        /// 'trusteddrives' tag.
        /// </remarks>
        public ErasTrustedDriveData(string xmlFragment)
        {
            doc_ = new XmlDocument();
            doc_.PreserveWhitespace = true;
            doc_.LoadXml(xmlFragment);

            if (doc_.DocumentElement.Name != XML.ROOT_TAG)
                throw new ArgumentException("input XML Node is not an Eras Trusted Drive XML");
        }

        /// <summary>
        /// is the underlying Eras network Drives data is empty
        /// </summary>
        /// <returns>true if eras trusted drives XML is empty</returns>
        public bool Empty
        {
            // After GetUsers or AddUser adds the "userlist" child, Empty returns false even when
            // there are no drives.
            get { return (doc_.DocumentElement.ChildNodes.Count == 0); }
        }

        /// <summary>
        /// Add a new drive for ErasTrustedDriveData
        /// </summary>
        /// <returns>the newly added Drive object</returns>
        public Drive AddDrive()
        {
            // Drives and the user list are siblings under the root; drives are appended after any
            // userlist that is already there.
            XmlElement driveNode = doc_.CreateElement(Drive.XML.ROOT_TAG);
            doc_.DocumentElement.AppendChild(driveNode);
            return new Drive(driveNode);
        }

        /// <summary>
        /// Return all drives for ErasTrustedDriveData
        /// </summary>
        /// <returns>a list of all drives</returns>
        public ICollection<Drive> GetDrives()
        {
            List<Drive> drives = new List<Drive>();

            // Only direct "trusteddrive" children are matched, so the "userlist" sibling is
            // skipped.
            foreach (XmlNode driveNode in doc_.DocumentElement.SelectNodes(Drive.XML.ROOT_TAG))
            {
                drives.Add(new Drive((XmlElement)driveNode));
            }
            return drives;
        }

        /// <summary>
        /// Adds a user (account) to an existing ErasTrustedDrive data
        /// </summary>
        /// <returns>stub for the newly added user to the underlying ERAS
        /// data.</returns>
        public ErasUserList.User AddUser()
        {
            // The user list element is found or created on demand, and every call adds to that
            // same element.
            XmlElement userListNode = doc_.DocumentElement.GetChildElement(ErasUserList.XML.ROOT_TAG, true);

            return new ErasUserList(userListNode).AddUser();
        }

        /// <summary>
        /// Return the user list for this trusted drives data.
        /// </summary>
        /// <returns>a collection of a user list</returns>
        public ICollection<ErasUserList.User> GetUsers()
        {
            // This read call creates an empty "userlist" element if one is missing.
            XmlElement userListNode = doc_.DocumentElement.GetChildElement(ErasUserList.XML.ROOT_TAG, true);

            return new ErasUserList(userListNode).GetUsers();
        }

        /// <summary>
        /// returns the eras profile represented as xml.
        /// </summary>
        /// <remarks>
        /// this method returns the eras profile as xml according to ERAS XML specification.
        /// the value obtained by the invocation of this method can be used to build new eras trusted drive data
        /// </remarks>
        public override string ToString()
        {
            return XmlUtils.ToString(doc_.DocumentElement, true);
        }

        public class Drive
        {
            /// <summary>
            /// The names are stored as text, so renaming a member breaks reading XML that is
            /// already stored.
            /// </summary>
            public enum RecoveryMethods
            {
                None,
                Password,
                Super2Recovery,
                SuperRecovery,
                NoRecovery,
                LegacyRecovery
            };

            /// <summary>
            /// These names are also written as text, so renaming a member breaks parsing of
            /// existing data.
            /// </summary>
            public enum AuthenticationFactors
            {
                None,
                Password,
                SmartCard
            };

            #region Publics

            /// <summary>
            /// returns the Trusted Drive display name from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the underlying xml
            /// </remarks>
            public string DisplayName
            {
                get { return rootNode_.GetElementValue(XML.DISPLAY_TAG, true); }
                set { rootNode_.GetChildElement(XML.DISPLAY_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns the Trusted Drive model from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the underlying xml
            /// </remarks>
            public string Model
            {
                get { return rootNode_.GetElementValue(XML.MODEL_TAG, true); }
                set { rootNode_.GetChildElement(XML.MODEL_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns the Trusted Drive serial from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the underlying xml
            /// </remarks>
            public string Serial
            {
                get { return rootNode_.GetElementValue(XML.SERIAL_TAG, true); }
                set { rootNode_.GetChildElement(XML.SERIAL_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns whether drive-locking is enabled from the underlying xml
            /// </summary>
            public bool LockingEnabled
            {
                get { return Convert.ToBoolean(rootNode_.GetElementValue(XML.LOCKING_ENABLED_TAG, true)); }

                set { rootNode_.GetChildElement(XML.LOCKING_ENABLED_TAG, true).InnerText = value.ToString(); }
            }

            /// <summary>
            /// returns the drive's recovery method from the underlying xml
            /// </summary>
            public RecoveryMethods DriveRecoveryMethod
            {
                get
                {
                    // A missing or empty tag throws ArgumentException; the value must match a
                    // RecoveryMethods name or number.
                    return (RecoveryMethods)Enum.Parse(typeof(RecoveryMethods),
                                                       rootNode_.GetElementValue(XML.DRIVE_RECOVERY_METHOD_TAG, true));
                }

                set { rootNode_.GetChildElement(XML.DRIVE_RECOVERY_METHOD_TAG, true).InnerText = value.ToString(); }
            }

            /// <summary>
            /// returns the user's recovery method from the underlying xml
            /// </summary>
            public RecoveryMethods UserRecoveryMethod
            {
                get
                {
                    return (RecoveryMethods)Enum.Parse(typeof(RecoveryMethods),
                                                       rootNode_.GetElementValue(XML.USER_RECOVERY_METHOD_TAG, true));
                }

                // The user recovery tag is declared last in XML, but its position in the document
                // depends on the order the setters are called.
                set { rootNode_.GetChildElement(XML.USER_RECOVERY_METHOD_TAG, true).InnerText = value.ToString(); }
            }

            /// <summary>
            /// returns the drive's auth factor from the underlying xml
            /// </summary>
            public AuthenticationFactors AuthenticationFactor
            {
                get
                {
                    // Parsing is case-sensitive, so "smartcard" fails while "SmartCard" parses.
                    return (AuthenticationFactors)Enum.Parse(typeof(AuthenticationFactors),
                                                             rootNode_.GetElementValue(XML.AUTHENTICATION_FACTOR_TAG, true));
                }
                set { rootNode_.GetChildElement(XML.AUTHENTICATION_FACTOR_TAG, true).InnerText = value.ToString(); }
            }

            /// <summary>
            /// returns preboot version from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the underlying xml
            /// </remarks>
            public string PreBootVersion
            {
                get { return rootNode_.GetElementValue(XML.PREBOOT_VERSION_TAG, true); }
                set { rootNode_.GetChildElement(XML.PREBOOT_VERSION_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns whether full MBR measurement is required from the underlying xml
            /// </summary>
            public bool FullMBRMeasurement
            {
                get { return Convert.ToBoolean(rootNode_.GetElementValue(XML.FULL_MBR_MEASUREMENT_TAG, true)); }

                set { rootNode_.GetChildElement(XML.FULL_MBR_MEASUREMENT_TAG, true).InnerText = value.ToString(); }
            }

            /// <summary>
            /// returns the drive's firmware BIOS version from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the underlying xml
            /// </remarks>
            public string DriveFirmware
            {
                get { return rootNode_.GetElementValue(XML.DRIVE_FIRMWARE_TAG, true); }
                set { rootNode_.GetChildElement(XML.DRIVE_FIRMWARE_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns the drive's security firmware version from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the underlying xml
            /// </remarks>
            public string SecurityFirmware
            {
                get { return rootNode_.GetElementValue(XML.SECURITY_FIRMWARE_TAG, true); }
                set { rootNode_.GetChildElement(XML.SECURITY_FIRMWARE_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns whether additional users accounts permitted from the underlying xml
            /// </summary>
            public bool ExtendedUserAccountEnabled
            {
                get
                {
                    // A missing or empty flag throws FormatException.
                    return Convert.ToBoolean(rootNode_.GetElementValue(XML.ENABLE_EXTENDED_USER_ACCOUNT_TAG, true));
                }

                set
                {
                    rootNode_.GetChildElement(XML.ENABLE_EXTENDED_USER_ACCOUNT_TAG, true).InnerText = value.ToString();
                }
            }

            /// <summary>
            /// returns whether temporary user password is permitted from underlying xml
            /// </summary>
            public bool TempUserPasswordAllowed
            {
                get { return Convert.ToBoolean(rootNode_.GetElementValue(XML.ALLOW_TEMP_USER_PASSWORD_TAG, true)); }

                set { rootNode_.GetChildElement(XML.ALLOW_TEMP_USER_PASSWORD_TAG, true).InnerText = value.ToString(); }
            }
            #endregion

            internal Drive(XmlElement driveNode)
            {
                // Only "trusteddrive" elements are accepted; this is a different tag from
                // BitLocker's "drive".
                if (driveNode.Name != XML.ROOT_TAG)
                    throw new ArgumentException("input XML Node is not an Eras Trusted Drive XML");

                rootNode_ = driveNode;
            }

            private readonly XmlElement rootNode_;

            internal static class XML
            {
                public const string ROOT_TAG               /**/ = "trusteddrive";
                public const string DISPLAY_TAG            /**/ = "display";
                public const string MODEL_TAG              /**/ = "model";
                public const string SERIAL_TAG             /**/ = "serial";
                public const string LOCKING_ENABLED_TAG    /**/ = "lockingenabled";
                public const string DRIVE_RECOVERY_METHOD_TAG   = "driverecoverymethod";
                public const string AUTHENTICATION_FACTOR_TAG   = "authenticationfactor";
                public const string PREBOOT_VERSION_TAG    /**/ = "prebootversion";
                public const string FULL_MBR_MEASUREMENT_TAG    = "fullmbrmeasurement";
                public const string DRIVE_FIRMWARE_TAG     /**/ = "drivefirmware";
                public const string SECURITY_FIRMWARE_TAG  /**/ = "securityfirmware";
                public const string ENABLE_EXTENDED_USER_ACCOUNT_TAG /**/ = "enableextendeduseraccount";
                public const string ALLOW_TEMP_USER_PASSWORD_TAG /**/ = "allowtempuserpassword";
                public const string USER_RECOVERY_METHOD_TAG  /**/ = "userrecoverymethod";
            }
        }

        private readonly XmlDocument doc_;

        static class XML
        {
            public const string ROOT_TAG      /**/ = "trusteddrives";
        }
        #endregion
    }
}
