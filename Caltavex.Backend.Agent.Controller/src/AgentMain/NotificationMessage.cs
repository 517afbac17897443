/*
 * Gives typed, read-only access to a notification element found inside a received XML wrapper.
 * Each property reads one attribute from the stored element when called and converts it, so a
 * missing or malformed attribute surfaces only when that property is read, not at construction.
 * The string constructor parses text and hands its root element to the element constructor, and
 * ToXml_ writes the stored element back out unchanged.
 */
using System;
using System.Text;
using System.Xml;
using static Caltavex.Common.ClientConstants;
using Caltavex.Common.Policy;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    public class NotificationMessage : SimonMessage
    {
        /// <summary>
        /// Points into the parsed document; every property reads from it, and no member here
        /// changes it.
        /// </summary>
        private XmlElement messageXml_;
        public NotificationMessage(string messageXmlString) : this(XmlUtils.LoadXml(messageXmlString, false).DocumentElement)
        {
        }

        public NotificationMessage(XmlElement messageXml)
        {
            if (messageXml == null)
            {
                throw new ArgumentNullException("messageXml");
            }

            // The path is evaluated relative to messageXml, so the wrapper is passed in, not the
            // notification element itself. A match that is not an element would fail the cast.
            messageXml_ = (XmlElement) messageXml.SelectSingleNode(NotificationMessageXml.Tag);
            if (messageXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", NotificationMessageXml.Tag));
            }
        }

        public long ElementState
        {
            // Convert.ToInt64 throws FormatException for non-numeric text and OverflowException
            // for values beyond the long range.
            get { return Convert.ToInt64(XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.ElementState, true)); }
        }

        public string Tip
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.Tip, true); }
        }

        public string BubbleText
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.BubbleText, true); }
        }

        public string BubbleTitle
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.BubbleTitle, true); }
        }

        public int BubbleIcon
        {
            get { return Convert.ToInt32(XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.BubbleIcon, true)); }
        }

        public SimbaIconTypes IconType
        {
            get
            {
                string iconTypeStr = XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.IconType, true);
                // Enum.ToObject does not check that the number names a defined member, so an
                // unknown value such as 99 comes back as an unnamed enum value instead of
                // throwing.
                return (SimbaIconTypes)Enum.ToObject(typeof(SimbaIconTypes), Convert.ToInt32(iconTypeStr));
            }
        }

        public string InstanceID
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.InstanceID, true); }
        }

        public string HardwareID
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.HardwareID, true); }
        }

        public string PortName
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.PortName, true); }
        }

        public string DeviceType
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.DeviceType, true); }
        }

        public string DeviceFriendlyName
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.DeviceFriendlyName, true); }
        }

        public string DeviceDescription
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.DeviceDescription, true); }
        }

        public string SymbolicLink
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.SymbolicLink, true); }
        }

        public string DriveLetter
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.DriveLetter, true); }
        }

        public string VolumePath
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.VolumePath, true); }
        }

        public Guid DeviceInterface
        {
            get
            {
                // The Guid constructor accepts forms such as 32 hex digits, with or without
                // hyphens or braces, and throws FormatException otherwise.
                return new Guid(XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.DeviceInterface, true)); 
            }
        }

        public long DiskNumber
        {
            get { return Convert.ToInt64(XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.DiskNumber, true)); }
        }

        public DokEncryptionMethods EncryptionMethod
        {
            get
            {
                string encryptionMethodStr =
                    XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.EncryptionMethod, true);
                // Uses the same numeric-to-enum pattern as IconType: the attribute holds the
                // integer value, not the member name.
                return (DokEncryptionMethods) Enum.ToObject(typeof(DokEncryptionMethods), Convert.ToInt32(encryptionMethodStr));
            }
        }

        public long DiscSize
        {
            get { return Convert.ToInt64(XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.DiscSize, true));}
        }

        public InternalDeviceTypes InternalDeviceType
        {
            get
            {
                string InternalDeviceTypeStr =
                    XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.InternalDeviceType, true);
                return (InternalDeviceTypes)Enum.ToObject(typeof(InternalDeviceTypes),
                                                          Convert.ToInt32(InternalDeviceTypeStr));
            }
        }

        public TrayIconSources LogType
        {
            get
            {
                string logTypeAsString = XmlUtils.GetAttributeValue(messageXml_, NotificationMessageXml.LogType, true);
                // Unlike the other enum properties, this uses Enum.Parse, so the attribute may
                // hold either a case-sensitive member name or its number. An unknown name throws
                // ArgumentException.
                return (TrayIconSources)Enum.Parse(typeof(TrayIconSources), logTypeAsString);
            }
        }

        public override string MessageType
        {
            get { return SimonMessageTypes.Notification; }
        }

        public override SimonErrorCodes ErrorCode
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        protected override void ToXml_(StringBuilder xmlString)
        {
            if (messageXml_ != null)
            {
                // Emits the whole stored element, including any attributes that have no property
                // here.
                xmlString.Append(messageXml_.OuterXml);
            }
        }
    }
}
