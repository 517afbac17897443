using System;
using System.Xml;

using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Messaging;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// The window and layout kinds of a template, its description and its action link.
    /// </summary>
    public partial class WindowTemplate : IMessageTemplate
    {
        /// <summary>
        /// How the window of a template is shown. The names written by other versions of the
        /// template editor stand for the same kinds.
        /// </summary>
        public enum MessageWindowType
        {
            /// <summary>A fixed window that waits for the user.</summary>
            Fixed,
            /// <summary>A popup in the corner of the screen.</summary>
            Corner,
            /// <summary>A popup rising from the taskbar in the corner of the screen.</summary>
            TaskbarFromCorner,
            /// <summary>A popup removed after the template's timeout.</summary>
            DelayedRemovalPopup,
            /// <summary>A popup shown after the template's timeout.</summary>
            DelayedPopup,
            /// <summary>Same as <see cref="Fixed"/>.</summary>
            FixedSize = Fixed,
            /// <summary>Same as <see cref="Fixed"/>.</summary>
            FIXED = Fixed,
            /// <summary>Same as <see cref="Corner"/>.</summary>
            Popup = Corner,
            /// <summary>Same as <see cref="Corner"/>.</summary>
            POPUP = Corner,
            /// <summary>Same as <see cref="Corner"/>.</summary>
            PopUp = Corner,
            /// <summary>Same as <see cref="Corner"/>.</summary>
            Normal = Corner,
            /// <summary>Same as <see cref="DelayedRemovalPopup"/>.</summary>
            RemoveDelayedPopup = DelayedRemovalPopup
        }

        /// <summary>
        /// The kind of a layout of the template (its <c>type</c> attribute).
        /// </summary>
        public enum LayoutType
        {
            /// <summary>The layout of a window showing one message.</summary>
            Normal,
            /// <summary>The layout of each message of a window showing several.</summary>
            Merged,
            /// <summary>One message shown alone, in full.</summary>
            SingleMessageBig,
            /// <summary>One message among several, in short.</summary>
            SingleMessageSmall,
            /// <summary>The short layout of older templates.</summary>
            Compact,
            /// <summary>The full layout of older templates.</summary>
            Maximized
        }

        /// <summary>
        /// The text of the message control; the description of the message.
        /// </summary>
        public string Description
        {
            get { return Message; }
            set { Message = value; }
        }

        /// <summary>
        /// True when the layouts hold the action link control.
        /// </summary>
        public bool ActionLinkPresent
        {
            get { return GetLayoutComponentByCtlId_(GetLayouts_()[0], MessageContextItems.ActionLinkControlId) != null; }
        }

        /// <summary>
        /// Puts the action link in every layout: replaces the content of the one there, else adds
        /// it after the message.
        /// </summary>
        public void SetActionLink(XmlElement eleActionLink)
        {
            foreach (XmlNode layout in GetLayouts_())
            {
                XmlElement eleCtrl = GetLayoutComponentByCtlId_(layout, MessageContextItems.ActionLinkControlId);
                if (eleCtrl != null)
                {
                    CopyAttribute_(eleActionLink, eleCtrl, Xml.text);
                    eleCtrl.InnerXml = eleActionLink.InnerXml;
                    continue;
                }
                XmlElement eleComponents = GetLayoutComponents_(layout);
                XmlElement eleMessage = GetLayoutComponentByCtlId_(layout, MessageContextItems.MessageControlId);
                XmlNode eleLink = config_.ImportNode(eleActionLink, true);
                if (eleMessage != null)
                {
                    eleComponents.InsertAfter(eleLink, eleMessage);
                }
                else
                {
                    eleComponents.AppendChild(eleLink);
                }
            }
        }

        /// <summary>
        /// Takes the action link out of every layout.
        /// </summary>
        public void RemoveActionLink()
        {
            foreach (XmlNode layout in GetLayouts_())
            {
                XmlElement eleCtrl = GetLayoutComponentByCtlId_(layout, MessageContextItems.ActionLinkControlId);
                if (eleCtrl != null)
                {
                    GetLayoutComponents_(layout).RemoveChild(eleCtrl);
                }
            }
        }
    }
}
