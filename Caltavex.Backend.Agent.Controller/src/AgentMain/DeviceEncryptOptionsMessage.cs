/*
 * Wraps the encryption-options message for one removable disk as references to XML elements, one
 * per option group plus an error element. Parsing takes an envelope and requires all six elements
 * under it, while the request constructor builds only the general element from a disk number and
 * drive letter. Every getter reads its attribute afresh from one held element on each call, and
 * the typed getters convert that text there, so nothing is cached and bad text throws only when it
 * is read. ToXml_ writes the held elements back out as raw OuterXml in a fixed order.
 */
using System;
using System.Text;
using System.Xml;
using static Caltavex.Common.ClientConstants;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    /// <summary>
    /// Encryption options for one removable disk, split into separate child elements per option
    /// group plus an error element.
    /// </summary>
    public class DeviceEncryptOptionsMessage : SimonMessage
    {
        /// <summary>
        /// Holds the encrypt group: the six yes/no flags, a caption and a state, all read by the
        /// getters below it.
        /// </summary>
        private XmlElement encryptXml_;
        /// <summary>
        /// The only field set by both constructors; it carries disk number, sizes, encryption
        /// method, backup and encrypted flags, tip and the set-password title and message.
        /// </summary>
        private XmlElement generalXml_;
        /// <summary>
        /// This and the next two groups each expose just a caption and a state, read through the
        /// shared Caption and State attribute names.
        /// </summary>
        private XmlElement setPasswordXml_;
        private XmlElement removeEncryptXml_;
        private XmlElement enterPasswordXml_;
        /// <summary>
        /// Source for ErrorCode; set only by the parsing constructor.
        /// </summary>
        private XmlElement errorXml_;

        /// <summary>
        /// The string is loaded into a document and its root element is passed on, so the option
        /// groups are looked up beneath that root.
        /// </summary>
        public DeviceEncryptOptionsMessage(string messageXmlString) : this(XmlUtils.LoadXml(messageXmlString, false).DocumentElement)
        {
        }

        /// <summary>
        /// Every group element must be present when parsing; the first missing one throws and the
        /// rest are not checked.
        /// </summary>
        public DeviceEncryptOptionsMessage(XmlElement messageXml)
        {
            // Checked first so a null argument fails with a clear exception before any lookup
            // runs.
            if (messageXml == null)
            {
                throw new ArgumentNullException("messageXml");
            }

            // Each lookup is made relative to the passed element, and the cast assumes the match
            // is an element node.
            encryptXml_ = (XmlElement) messageXml.SelectSingleNode(DeviceEncryptOptionsMessageXml.EncryptTag);
            if (encryptXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", DeviceEncryptOptionsMessageXml.EncryptTag));
            }

            generalXml_ = (XmlElement)messageXml.SelectSingleNode(DeviceEncryptOptionsMessageXml.GeneralTag);
            if (generalXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", DeviceEncryptOptionsMessageXml.GeneralTag));
            }

            setPasswordXml_ = (XmlElement)messageXml.SelectSingleNode(DeviceEncryptOptionsMessageXml.SetPasswordTag);
            if (setPasswordXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", DeviceEncryptOptionsMessageXml.SetPasswordTag));
            }

            removeEncryptXml_ = (XmlElement)messageXml.SelectSingleNode(DeviceEncryptOptionsMessageXml.RemoveEncryptTag);
            if (removeEncryptXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", DeviceEncryptOptionsMessageXml.RemoveEncryptTag));
            }

            enterPasswordXml_ = (XmlElement)messageXml.SelectSingleNode(DeviceEncryptOptionsMessageXml.EnterPasswordTag);
            if (enterPasswordXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", DeviceEncryptOptionsMessageXml.EnterPasswordTag));
            }

            // The error element uses the shared message tag constant rather than an options
            // constant, the same one ScadMessage looks up.
            errorXml_ = (XmlElement)messageXml.SelectSingleNode(SimonMessageXml.ERROR_MESSAGE_TAG);
            if (errorXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", SimonMessageXml.ERROR_MESSAGE_TAG));
            }
        }

        /// <summary>
        /// Outgoing request form: only the general element is created, so getters that read any
        /// other group would pass a null element and ToXml_ emits just the general part.
        /// </summary>
        public DeviceEncryptOptionsMessage(long diskNumber, char driveLetter)
        {
            // The document serves only to create the element, which is never appended to it but
            // still serializes through OuterXml.
            XmlDocument xmlDoc = new XmlDocument();
            generalXml_ = xmlDoc.CreateElement(DeviceEncryptOptionsMessageXml.GeneralTag);
            // The number is written as decimal text so the DiskNumber getter can read it back,
            // e.g. disk 3 is stored as "3" and read as 3.
            generalXml_.SetAttribute(DeviceEncryptOptionsMessageXml.DiskNumber, diskNumber.ToString());
            // A null character means no drive letter and is sent as an empty attribute, e.g. disk
            // 2 without a letter gives DriveLetter="".
            generalXml_.SetAttribute(DeviceEncryptOptionsMessageXml.DriveLetter, driveLetter == '\0' ? String.Empty : driveLetter.ToString());
        }

        /// <summary>
        /// Reads from the encrypt element, which the request constructor never sets.
        /// </summary>
        public bool EncryptionPassword
        {
            get
            {
                string encryptionPasswordStr = XmlUtils.GetAttributeValue(encryptXml_, DeviceEncryptOptionsMessageXml.EncryptionPassword, true);
                // Flags are read as integers, so "1" is true, "0" or "2" false, and non-numeric
                // text throws.
                return (Convert.ToInt32(encryptionPasswordStr) == 1) ? true : false;
            }
        }

        public bool ForcePassword
        {
            get
            {
                string forcePasswordStr = XmlUtils.GetAttributeValue(encryptXml_, DeviceEncryptOptionsMessageXml.ForcePassword, true);
                return (Convert.ToInt32(forcePasswordStr) == 1) ? true : false;
            }
        }

        /// <summary>
        /// All six encrypt flags share the same pattern: one attribute of the encrypt element
        /// converted to an integer and compared with 1.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                string readOnlyStr = XmlUtils.GetAttributeValue(encryptXml_, DeviceEncryptOptionsMessageXml.ReadOnly, true);
                return (Convert.ToInt32(readOnlyStr) == 1) ? true : false;
            }
        }

        public bool HideEncryption
        {
            get
            {
                string hideEncryptionStr = XmlUtils.GetAttributeValue(encryptXml_, DeviceEncryptOptionsMessageXml.HideEncryption, true);
                return (Convert.ToInt32(hideEncryptionStr) == 1) ? true : false;
            }
        }

        public bool AllowSelectBurning
        {
            get
            {
                string allowSelectBurningStr = XmlUtils.GetAttributeValue(encryptXml_, DeviceEncryptOptionsMessageXml.AllowSelectBurning, true);
                return (Convert.ToInt32(allowSelectBurningStr) == 1) ? true : false;
            }
        }

        public bool AllowSelectVolumeSize
        {
            get
            {
                string allowSelectVolumeSizeStr = XmlUtils.GetAttributeValue(encryptXml_, DeviceEncryptOptionsMessageXml.AllowSelectVolumeSize, true);
                return (Convert.ToInt32(allowSelectVolumeSizeStr) == 1) ? true : false;
            }
        }

        /// <summary>
        /// Caption read from the encrypt element; MainCaption reads the same attribute name from
        /// the general element.
        /// </summary>
        public string EncryptCaption
        {
            get { return XmlUtils.GetAttributeValue(encryptXml_, DeviceEncryptOptionsMessageXml.Caption, true); }
        }

        public SimonDeviceEncryptOptionStates EncryptState
        {
            get
            {
                // The variable name is reused from HideEncryption, but this reads the State
                // attribute of the encrypt element.
                string hideEncryptionStr = XmlUtils.GetAttributeValue(encryptXml_, DeviceEncryptOptionsMessageXml.State, true);
                // Enum.ToObject accepts any integer, so a state with no named member comes back as
                // an unnamed value instead of throwing.
                return (SimonDeviceEncryptOptionStates)Enum.ToObject(typeof(SimonDeviceEncryptOptionStates), Convert.ToInt32(hideEncryptionStr));                
            }
        }

        /// <summary>
        /// The same Caption attribute name appears in several group elements; which element is read
        /// decides which caption comes back.
        /// </summary>
        public string MainCaption
        {
            get { return XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.Caption, true); }
        }

        /// <summary>
        /// Tip and CreateCdVv are returned as raw attribute text with no conversion.
        /// </summary>
        public string Tip
        {
            get { return XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.Tip, true); }
        }

        public string CreateCdVv
        {
            get { return XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.CreateCdVv, true); }
        }

        public long DiskSize
        {
            get 
            {
                // Sizes are parsed as 64-bit integers so values above two gigabytes, e.g.
                // 8000000000, do not overflow.
                string diskSizeStr = XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.DiskSize, true);
                return Convert.ToInt64(diskSizeStr); 
            }
        }

        public long AccessUtilitySize
        {
            get 
            {
                string accessUtilitySizeStr = XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.AccessUtilitySize, true);
                // Converted the same way as DiskSize, as a 64-bit integer on each read.
                return Convert.ToInt64(accessUtilitySizeStr);
            }
        }

        public long DiskNumber
        {
            get
            {
                string diskNumberStr = XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.DiskNumber, true);
                // On a built request this reads back the value written by the constructor; on a
                // parsed message it reads whatever the sender wrote.
                return Convert.ToInt64(diskNumberStr);
            }
        }

        public DokEncryptionMethods EncryptionMethod
        {
            get
            {
                // The property is named EncryptionMethod but reads the EncryptionType attribute,
                // whose text must be an integer.
                string encryptionMethodStr =
                    XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.EncryptionType, true);
                return (DokEncryptionMethods) Enum.ToObject(typeof(DokEncryptionMethods), Convert.ToInt32(encryptionMethodStr));
            }
        }

        public bool Backup
        {
            get
            {
                string setBackupStr = XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.Backup, true);
                // Backup and Encrypted live in the general element, unlike the encrypt-group
                // flags, but use the same integer-equals-1 rule.
                return (Convert.ToInt32(setBackupStr) == 1) ? true : false;
            }
        }

        public bool Encrypted
        {
            get
            {
                string setEncryptStr = XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.Encrypted, true);
                return (Convert.ToInt32(setEncryptStr) == 1) ? true : false;
            }
        }
        
        /// <summary>
        /// The set-password title and message come from the general element, while the set-password
        /// caption and state come from their own element.
        /// </summary>
        public string SetPasswordTitle
        {
            get { return XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.SetPasswordTitle, true); }
        }

        public string SetPasswordMessage
        {
            get { return XmlUtils.GetAttributeValue(generalXml_, DeviceEncryptOptionsMessageXml.SetPasswordMessage, true); }
        }

        public string SetPasswordCaption
        {
            // Reads Caption from the set-password element, not from the general element that
            // supplies the set-password title and message.
            get { return XmlUtils.GetAttributeValue(setPasswordXml_, DeviceEncryptOptionsMessageXml.Caption, true); }
        }

        public SimonDeviceEncryptOptionStates SetPasswordState
        {
            get
            {
                string setPasswordStr = XmlUtils.GetAttributeValue(setPasswordXml_, DeviceEncryptOptionsMessageXml.State, true);
                // The integer state is mapped onto the shared option-state enum; values with no
                // member pass through unnamed.
                return (SimonDeviceEncryptOptionStates)Enum.ToObject(typeof(SimonDeviceEncryptOptionStates), Convert.ToInt32(setPasswordStr));            
            }
        }

        public string RemoveEncryptCaption
        {
            get { return XmlUtils.GetAttributeValue(removeEncryptXml_, DeviceEncryptOptionsMessageXml.Caption, true); }
        }

        public SimonDeviceEncryptOptionStates RemoveEncryptState
        {
            get
            {
                // The remove-encrypt state is read the same way as the other group states, from
                // its own element.
                string removeEncryptStr = XmlUtils.GetAttributeValue(removeEncryptXml_, DeviceEncryptOptionsMessageXml.State, true);
                return (SimonDeviceEncryptOptionStates)Enum.ToObject(typeof(SimonDeviceEncryptOptionStates), Convert.ToInt32(removeEncryptStr));            
            }
        }

        public string EnterPasswordCaption
        {
            get { return XmlUtils.GetAttributeValue(enterPasswordXml_, DeviceEncryptOptionsMessageXml.Caption, true); }
        }

        public SimonDeviceEncryptOptionStates EnterPasswordState
        {
            get
            {
                // The enter-password state likewise comes only from its own element.
                string enterPasswordStr = XmlUtils.GetAttributeValue(enterPasswordXml_, DeviceEncryptOptionsMessageXml.State, true);
                return (SimonDeviceEncryptOptionStates)Enum.ToObject(typeof(SimonDeviceEncryptOptionStates), Convert.ToInt32(enterPasswordStr));
            }
        }

        public override string MessageType
        {
            // Fixed type name used to identify this message kind, independent of the XML content.
            get { return SimonMessageTypes.DeviceEncryptOptions; }
        }

        public override SimonErrorCodes ErrorCode
        {
            get
            {
                // The error code is read from the error element that the parsing constructor
                // guarantees; on a built request that element is null.
                string errorCodeAsString = XmlUtils.GetAttributeValue(errorXml_, SimonMessageXml.ERROR_TYPE_ATTR, true);
                // The error type text must be an integer; it is mapped onto the error-code enum
                // without checking that a named member exists.
                return (SimonErrorCodes)Enum.ToObject(typeof(SimonErrorCodes), Convert.ToInt32(errorCodeAsString));
            }
        }

        /// <summary>
        /// Groups are appended in a fixed order, skipping any absent one, so a built request
        /// serializes only its general element.
        /// </summary>
        protected override void ToXml_(StringBuilder xmlString)
        {
            // Only the six held elements are written, so any other children of a parsed envelope
            // are dropped, and the getters never modify these elements before output.
            if (encryptXml_ != null)
            {
                xmlString.Append(encryptXml_.OuterXml);
            }

            if (generalXml_ != null)
            {
                xmlString.Append(generalXml_.OuterXml);
            }

            if (setPasswordXml_ != null)
            {
                xmlString.Append(setPasswordXml_.OuterXml);
            }

            if (removeEncryptXml_ != null)
            {
                xmlString.Append(removeEncryptXml_.OuterXml);
            }

            if (enterPasswordXml_ != null)
            {
                xmlString.Append(enterPasswordXml_.OuterXml);
            }            

            // The error element comes last; a built request has none, so its output ends with the
            // general element.
            if (errorXml_ != null)
            {
                xmlString.Append(errorXml_.OuterXml);
            }
        }
    }
}
