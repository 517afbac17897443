/*
 * Converts message XML into typed message objects and back. FromXml reads the root element's
 * message-type attribute and hands the element to the constructor of the matching subclass, which
 * parses the rest. ToXml writes the root element with the subclass's MessageType in that same
 * attribute and lets the subclass append the body through ToXml_, so a message written by ToXml
 * can be read back by FromXml.
 */
using System;
using System.Text;
using System.Xml;

using static Caltavex.Common.ClientConstants;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
	public abstract class SimonMessage
	{
		#region Self Functionality

		public abstract string MessageType { get;}

		public abstract SimonErrorCodes ErrorCode { get;}

        /// <summary>
        /// A null string returns null instead of throwing; any other string is parsed and its root
        /// element goes to the element overload.
        /// </summary>
        public static SimonMessage FromXml(string messageXmlString)
        {
            if (messageXmlString == null)
            {
                return null;
            }

            return FromXml(XmlUtils.LoadXml(messageXmlString, false).DocumentElement);
        }

	    public static SimonMessage FromXml(XmlElement messageXml)
		{
            if (messageXml == null)
            {
                throw new ArgumentNullException("messageXml");
            }

            string messageType = XmlUtils.GetAttributeValue(messageXml, SimonMessageXml.MESSAGE_TYPE_ATTR, false);

            // A root element without the type attribute gives null. Only a type that is present
            // but not recognised reaches the ArgumentException at the end.
            if (messageType == null)
            {
                return null;
            }

            // string.Equals is ordinal and case-sensitive, so the attribute must match a
            // SimonMessageTypes value exactly.
            if (messageType.Equals(SimonMessageTypes.Notification))
            {
                return new NotificationMessage(messageXml);
            }

            if (messageType.Equals(SimonMessageTypes.DeviceEncryptOptions))
            {
                return new DeviceEncryptOptionsMessage(messageXml);
            }

            if (messageType.Equals(SimonMessageTypes.Scad))
            {
                return new ScadMessage(messageXml);
            }

            if (messageType.Equals(SimonMessageTypes.Encryption))
            {
                return new EncryptionMessage(messageXml);
            }

            if (messageType.Equals(SimonMessageTypes.AntiVirus))
            {
                return new AntiVirusMessage(messageXml);
            }

            if (messageType.Equals(SimonMessageTypes.UserNameChanged))
            {
                return new UserNameChangedMessage(messageXml);
            }

            throw new ArgumentException(string.Format("Unknown message type: {0}", messageType));
		}

		public String ToXml()
		{
			StringBuilder xmlString = new StringBuilder();

			//Write the root tag
			xmlString.AppendFormat("<{0} {1}=\"{2}\"", SimonMessageXml.ROOT_TAG, SimonMessageXml.MESSAGE_TYPE_ATTR, MessageType);

			//Close root tag
			xmlString.Append(">");

			ToXml_(xmlString);

			//Close the root tag
			xmlString.AppendFormat("</{0}>", SimonMessageXml.ROOT_TAG);

			return xmlString.ToString();
		}

		/// <summary>
		/// Implementations append only their child content. ToXml has already opened the root
		/// element and closes it after this returns.
		/// </summary>
		protected abstract void ToXml_(StringBuilder xmlString);

		#endregion
	}
}
