/*
 * Carries a single user-name value in one element, either found inside a received XML wrapper or
 * created from a given name, and writes that element back out through ToXml_. There is no
 * constructor taking raw XML text, so callers parse the text first and pass an element.
 */
using System;
using System.Text;
using System.Xml;
using static Caltavex.Common.ClientConstants;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    public class UserNameChangedMessage : SimonMessage
    {
        private XmlElement messageXml_;
        public UserNameChangedMessage(XmlElement messageXml)
        {
            if (messageXml == null)
            {
                throw new ArgumentNullException("messageXml");
            }

            // Evaluated relative to the wrapper passed in; only the first matching node is kept.
            messageXml_ = (XmlElement) messageXml.SelectSingleNode(UserNameChangedMessageXml.Tag);
            if (messageXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", UserNameChangedMessageXml.Tag));
            }
        }

        public UserNameChangedMessage(string userName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            messageXml_ = xmlDoc.CreateElement(UserNameChangedMessageXml.Tag);
            // The element is created in a fresh document but never appended to it. OuterXml still
            // serializes it, which is all ToXml_ needs.
            messageXml_.SetAttribute(UserNameChangedMessageXml.UserName, userName);
        }

        public string UserName
        {
            get { return XmlUtils.GetAttributeValue(messageXml_, UserNameChangedMessageXml.UserName, true); }
        }

        public override string MessageType
        {
            get { return SimonMessageTypes.UserNameChanged; }
        }

        public override SimonErrorCodes ErrorCode
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        protected override void ToXml_(StringBuilder xmlString)
        {
            if (messageXml_ != null)
            {
                xmlString.Append(messageXml_.OuterXml);
            }
        }
    }
}
