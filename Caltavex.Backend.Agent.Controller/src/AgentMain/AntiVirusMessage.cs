/*
 * Wraps one antivirus message element, either found inside a received XML wrapper or built from a
 * drive letter and a yes/no answer. Getters read attributes from the stored element on every call,
 * and ToXml_ writes that same element back out, so parsed and built messages share one
 * representation.
 */
using System;
using System.Text;
using System.Xml;
using static Caltavex.Common.ClientConstants;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    public class AntiVirusMessage : SimonMessage
    {
        private XmlElement messageXml_;
        public AntiVirusMessage(string messageXmlString) : this(XmlUtils.LoadXml(messageXmlString, false).DocumentElement)
        {
        }

        public AntiVirusMessage(XmlElement messageXml)
        {
            if (messageXml == null)
            {
                throw new ArgumentNullException("messageXml");
            }

            // The path is evaluated relative to messageXml, so callers pass the wrapper rather
            // than the antivirus element itself. Only the first match is kept.
            messageXml_ = (XmlElement)messageXml.SelectSingleNode(AVMessageXml.Tag);
            if (messageXml_ == null)
            {
                throw new ArgumentException(String.Format("Tag {0} is not found", AVMessageXml.Tag));
            }
        }

        public AntiVirusMessage(char driveLetter, bool userResponse)
        {
            XmlDocument xmlDoc = new XmlDocument();
            messageXml_ = xmlDoc.CreateElement(AVMessageXml.Tag);
            messageXml_.SetAttribute(AVMessageXml.DriveLetter, driveLetter.ToString());
            // Encodes the answer as "1" or "0", the form UserResponse decodes.
            messageXml_.SetAttribute(AVMessageXml.UserResponse, userResponse ? "1" : "0");
        }

        public char DriveLetter
        {
            get 
            {
                string driveLetterStr = XmlUtils.GetAttributeValue(messageXml_, AVMessageXml.DriveLetter, true);
                // Convert.ToChar needs a string of exactly one character, so "E" gives 'E' and a
                // longer value throws FormatException.
                return Convert.ToChar(driveLetterStr);
            }
        }

        public bool UserResponse
        {
            get
            {
                string userResponseStr = XmlUtils.GetAttributeValue(messageXml_, AVMessageXml.UserResponse, true);
                // Only "0" reads as false; any other value, such as "1" or "2", reads as true.
                return (userResponseStr == "0") ? false : true;
            }
        }

		public override string MessageType
		{
			get { return SimonMessageTypes.AntiVirus; }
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
