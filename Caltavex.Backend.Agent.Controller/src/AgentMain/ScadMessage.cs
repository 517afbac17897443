/*
 * Wraps two elements: an action element carrying the action's attributes and an error element
 * carrying an error code. Parsing requires both to be present under the given wrapper. The
 * building constructor fills only the action element with its type, folder, label, drive and
 * password, and leaves the error element null. Getters convert attributes on each read, and ToXml_
 * writes the action element followed by the error element when one exists.
 */
using System;
using System.Text;
using System.Xml;
using static Caltavex.Common.ClientConstants;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    public class ScadMessage : SimonMessage
    {
        private XmlElement actionXml_;
        /// <summary>
        /// Stays null for locally built messages; only the parsing constructor sets it.
        /// </summary>
        private XmlElement errorXml_;
        public ScadMessage(string messageXmlString)
            : this(XmlUtils.LoadXml(messageXmlString, false).DocumentElement)
        {
        }

        public ScadMessage(XmlElement messageXml)
        {
            if (messageXml == null)
            {
                throw new ArgumentNullException("messageXml");
            }

            actionXml_ = (XmlElement)messageXml.SelectSingleNode(ScadMessageXml.Tag);
            if (actionXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", ScadMessageXml.Tag));
            }

            // This is checked after the action tag, so a wrapper missing both elements reports the
            // action tag.
            errorXml_ = (XmlElement)messageXml.SelectSingleNode(SimonMessageXml.ERROR_MESSAGE_TAG);
            if (errorXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", SimonMessageXml.ERROR_MESSAGE_TAG));
            }
        }

        public ScadMessage(ScadActionTypes type, string folderName, string volumeLabel, string drive, string password)
        {
            XmlDocument xmlDoc = new XmlDocument();
            actionXml_ = xmlDoc.CreateElement(ScadMessageXml.Tag);
            // The enum is stored as its integer value, which ActionType converts back through
            // Convert.ToInt32 and Enum.ToObject. A member with value 2 is written as "2".
            actionXml_.SetAttribute(ScadMessageXml.Type, Convert.ToInt32(type).ToString());
            actionXml_.SetAttribute(ScadMessageXml.FolderName, folderName);
            actionXml_.SetAttribute(ScadMessageXml.VolumeLabel, volumeLabel);
            actionXml_.SetAttribute(ScadMessageXml.Drive, drive);
            actionXml_.SetAttribute(ScadMessageXml.Password, password);
        }

        public ScadActionTypes ActionType
        {
            get
            {
                string scadTypeStr = XmlUtils.GetAttributeValue(actionXml_, ScadMessageXml.Type, true);
                // Non-numeric text throws FormatException from Convert.ToInt32 before any enum
                // conversion happens.
                return (ScadActionTypes)Enum.ToObject(typeof(ScadActionTypes), Convert.ToInt32(scadTypeStr));
            }
        }

        public string FolderName
        {
            get { return XmlUtils.GetAttributeValue(actionXml_, ScadMessageXml.FolderName, true); }
        }

        public string VolumeLabel
        {
            get { return XmlUtils.GetAttributeValue(actionXml_, ScadMessageXml.VolumeLabel, true); }
        }

        /// <summary>
        /// The building constructor never writes ImageSize, Status, Handle, ProgressError or
        /// ProgressStatus, so these attributes are present only on parsed messages.
        /// </summary>
        public long ImageSize
        {
            get { 
                string imageSizeStr = XmlUtils.GetAttributeValue(actionXml_, ScadMessageXml.ImageSize, true);
                return Convert.ToInt64(imageSizeStr); 
            }
        }

        public MediaEncryptionErrorCodes MediaEncryptionErrorCode
        {
            get
            {
                string statusStr = XmlUtils.GetAttributeValue(actionXml_, ScadMessageXml.Status, true);
                // Read from the Status attribute. As with the other enum getters, an undefined
                // number is returned as an unnamed value rather than rejected.
                return (MediaEncryptionErrorCodes)Enum.ToObject(typeof(MediaEncryptionErrorCodes), Convert.ToInt32(statusStr));
            }
        }

        public string Drive
        {
            get { return XmlUtils.GetAttributeValue(actionXml_, ScadMessageXml.Drive, true); }
        }

        public string Password
        {
            get { return XmlUtils.GetAttributeValue(actionXml_, ScadMessageXml.Password, true); }
        }

        public string Handle
        {
            get { return XmlUtils.GetAttributeValue(actionXml_, ScadMessageXml.Handle, true); }
        }

        public VirtualVolumeEncryptionError ProgressError
        {
            get
            {
                string progressErrorStr = XmlUtils.GetAttributeValue(actionXml_, ScadMessageXml.ProgressError, true);
                return (VirtualVolumeEncryptionError)Enum.ToObject(typeof(VirtualVolumeEncryptionError), Convert.ToInt32(progressErrorStr));
            }
        }

        public VirtualVolumeEncryptionStatuses ProgressStatus
        {
            get
            {
                string progressStatusStr = XmlUtils.GetAttributeValue(actionXml_, ScadMessageXml.ProgressStatus, true);
                return (VirtualVolumeEncryptionStatuses)Enum.ToObject(typeof(VirtualVolumeEncryptionStatuses), Convert.ToInt32(progressStatusStr));
            }
        }

        public override string MessageType
        {
            get { return SimonMessageTypes.Scad; }
        }

        public override SimonErrorCodes ErrorCode
        {
            get
            {
                // Read from the separate error element, not from the action element.
                string errorCodeAsString = XmlUtils.GetAttributeValue(errorXml_, SimonMessageXml.ERROR_TYPE_ATTR, true);
                return (SimonErrorCodes)Enum.ToObject(typeof(SimonErrorCodes), Convert.ToInt32(errorCodeAsString));
            }
        }

        protected override void ToXml_(StringBuilder xmlString)
        {
            if (actionXml_ != null)
            {
                xmlString.Append(actionXml_.OuterXml);
            }

            // Skipped for locally built messages, which then serialize as the action element
            // alone.
            if (errorXml_ != null)
            {
                xmlString.Append(errorXml_.OuterXml);
            }
        }
    }
}
