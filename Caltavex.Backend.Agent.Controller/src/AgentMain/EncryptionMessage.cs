/*
 * Wraps an encryption message as XML: an action element carrying attributes such as action type,
 * encryption method, disk number and secret pid, plus an optional error element. A message
 * received as XML text or as an element keeps references to those two child elements, while the
 * request constructor builds only the action element. Each property reads one attribute of the
 * action element when asked and converts it, and ToXml_ writes the stored elements back out.
 */
using System;
using System.Text;
using System.Xml;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

using static Caltavex.Common.ClientConstants;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
	/// <summary>
	/// will be like:
	/// <message type='encryption'>
	///		<error.../>
	/// 	<action type='format' diskNumber='1' .../>
	/// </message>
	/// </summary>
	public class EncryptionMessage : SimonMessage
	{
		#region Members

		/// <summary>
		/// Action element; null when a received message has no matching child.
		/// </summary>
		private XmlElement actionXml_;
		/// <summary>
		/// Error element; stays null for messages built with the request constructor and for
		/// received messages without an error child.
		/// </summary>
		private XmlElement errorXml_;

		#endregion Members

		#region Constructors

		/// <summary>
		/// Used when a msg is received from server
		/// </summary>
		public EncryptionMessage(string messageXmlString) : this(XmlUtils.LoadXml(messageXmlString, false).DocumentElement)
		{
		}

		public EncryptionMessage(XmlElement messageXml)
		{
			if (messageXml == null)
			{
				throw new ArgumentNullException("messageXml");
			}

			// Both lookups are evaluated relative to the message element, and no match leaves the
			// field null.
			actionXml_ = (XmlElement) messageXml.SelectSingleNode(SimonEncryptionMessageXml.Tag);
			errorXml_ = (XmlElement) messageXml.SelectSingleNode(SimonMessageXml.ERROR_MESSAGE_TAG);
		}

		/// <summary>
		/// PreRequest constructor
		/// </summary>
		public EncryptionMessage(EncryptionActionTypes type, EncryptionMethods encryptionMethod, long diskNumber,
								 long secretPid)
		{
			// The document only serves to create the element, which is never appended to it, yet
			// its OuterXml still serializes for ToXml_.
			XmlDocument dummyDoc = new XmlDocument();

			actionXml_ = dummyDoc.CreateElement(SimonEncryptionMessageXml.Tag);
			// Enums are stored as their integer values, e.g. a member whose value is 2 is written
			// as "2", and the properties convert them back the same way.
			actionXml_.SetAttribute(SimonEncryptionMessageXml.Type, Convert.ToInt32(type).ToString());
			actionXml_.SetAttribute(SimonEncryptionMessageXml.EncryptionMethod, Convert.ToInt32(encryptionMethod).ToString());
			actionXml_.SetAttribute(SimonEncryptionMessageXml.DiskNumber, diskNumber.ToString());
			actionXml_.SetAttribute(SimonEncryptionMessageXml.SecretPid, secretPid.ToString());
		}

		#endregion Constructors

		#region Properties

		public EncryptionActionTypes ActionType
		{
			get
			{
				string attrValue = XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.Type,
															  XmlUtils.NonNullable);
				// Enum.ToObject does not check the integer, so a number with no matching member
				// still yields an EncryptionActionTypes value.
				return (EncryptionActionTypes) Enum.ToObject(typeof (EncryptionActionTypes), Convert.ToInt32(attrValue));
			}
		}

		public string Password
		{
			get
			{
				return XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.Password, XmlUtils.NonNullable);
			}
		}

		// The disk number from Windows
		public long DiskNumber
		{
			get
			{
				string attrValue = XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.DiskNumber,
															  XmlUtils.NonNullable);
				return Convert.ToInt64(attrValue);
			}
		}

		public Guid InterfaceClass
		{
			get
			{
				return new Guid(XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.InterfaceClassGuid,
														   XmlUtils.NonNullable));
			}
		}

		public EncryptionMethods EncryptionMethod
		{
			get
			{
				string attrValue = XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.EncryptionMethod,
															  XmlUtils.NonNullable);
				return
					(EncryptionMethods)
					Enum.ToObject(typeof (EncryptionMethods), Convert.ToInt32(attrValue));
			}
		}

		public char DriveLetter
		{
			get
			{
				// Only the first character of the attribute is used, e.g. "E:" gives 'E', so the
				// value must be non-empty.
				return
					XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.DriveLetter, XmlUtils.NonNullable)[0];
			}
		}

		public string EncryptionPath
		{
			get
			{
				return XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.EncryptionPath,
												  XmlUtils.NonNullable);
			}
		}

		public int DeviceType
		{
			get
			{
				string attrValue = XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.DeviceType,
															  XmlUtils.NonNullable);
				return Convert.ToInt32(attrValue);
			}
		}

		public long FormatProgressCommand
		{
			get
			{
				string attrValue = XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.FormatProgressCommand,
															  XmlUtils.NonNullable);
				return Convert.ToInt64(attrValue);
			}
		}

		public long FormatProgressPercent
		{
			get
			{
				string attrValue = XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.FormatProgressPercent,
															  XmlUtils.NonNullable);
				return Convert.ToInt64(attrValue);
			}
		}

		public bool FormatStatus
		{
			get
			{
				string attrValue = XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.FormatStatus,
															  XmlUtils.NonNullable);
				// Only the integer 1 means true; "0" or any other number gives false, and
				// non-numeric text makes Convert.ToInt32 throw FormatException.
				return Convert.ToInt32(attrValue) == 1;
			}
		}

		public char PhysicalDriveLetter
		{
			get
			{
				return
					XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.PhysicalDriveLetter,
											   XmlUtils.NonNullable)[0];
			}
		}
		public char LogicalDriveLetter
		{
			get
			{
				return
					XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.LogicalDriveLetter,
					                           XmlUtils.NonNullable)[0];
			}
		}

		public long SecretPid
		{
			get
			{
				string attrValue = XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.SecretPid,
															  XmlUtils.NonNullable);
				return Convert.ToInt64(attrValue);
			}
		}

		public long OriginalRequest
		{
			get
			{
				string attrValue = XmlUtils.GetAttributeValue(actionXml_, SimonEncryptionMessageXml.OriginalRequest,
															  XmlUtils.NonNullable);
				return Convert.ToInt64(attrValue);
			}
		}

		public override string MessageType
		{
			get
			{
				return SimonMessageTypes.Encryption;
			}
		}

		public override SimonErrorCodes ErrorCode
		{
			get
			{
				string attrValue =
					XmlUtils.GetAttributeValue(errorXml_, SimonMessageXml.ERROR_TYPE_ATTR, XmlUtils.NonNullable);
				// Read from the error element, not the action element, with the same
				// integer-to-enum conversion as ActionType.
				return (SimonErrorCodes)Enum.ToObject(typeof(SimonErrorCodes), Convert.ToInt32(attrValue));
			}
		}

		#endregion Properties

		#region Public methods

		protected override void ToXml_(StringBuilder xmlString)
		{
			//DON'T CHANGE ORDER
			if (actionXml_ != null)
			{
				// The action XML is written before the error XML, and either one is skipped when
				// its field is null, so a request message yields only the action element.
				xmlString.Append(actionXml_.OuterXml);
			}
			if (errorXml_ != null)
			{
				xmlString.Append(errorXml_.OuterXml);
			}
		}

		#endregion Public methods
	}
}
