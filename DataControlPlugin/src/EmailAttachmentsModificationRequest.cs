/*
 * Serializes an email attachment map as a data modification request: an EmailAttachments element
 * with one Attachment child per entry.
 */
using System.Collections.Generic;
using System.Xml;
using System;
using Caltavex.Common.DataInspector;

namespace Caltavex
{
    public class EmailAttachmentsModificationRequest : IDataModificationRequest
    {
        public EmailAttachmentsModificationRequest(IDictionary<String, String> attachments)
        {
            Attachments = attachments;
        }

        public IDictionary<String, String> Attachments { get; private set; }

        /// <summary>
        /// Each key becomes the path attribute and each value becomes displayName, in dictionary
        /// enumeration order. For example, key "c:\a.doc" with value "a.doc" gives an Attachment
        /// with path="c:\a.doc" and displayName="a.doc". An empty map yields an empty element. The
        /// element is created by ownerDoc, and appending it is left to the caller.
        /// </summary>
        public XmlElement ToXML(XmlDocument ownerDoc)
        {
            XmlElement attachmentsSetEl = ownerDoc.CreateElement("EmailAttachments");
            foreach (KeyValuePair<String, String> attachmentNames in Attachments)
            {
                XmlElement attachmentEl = ownerDoc.CreateElement("Attachment");

                XmlAttribute atr = ownerDoc.CreateAttribute("path");
                atr.Value = attachmentNames.Key;
                attachmentEl.Attributes.Append(atr);

                atr = ownerDoc.CreateAttribute("displayName");
                atr.Value = attachmentNames.Value;
                attachmentEl.Attributes.Append(atr);

                attachmentsSetEl.AppendChild(attachmentEl);
            }
            
            return attachmentsSetEl;
        }
    }
}
