using System;
using System.Xml;

using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Common.Messaging
{
    /// <summary>
    /// An end-user message layout: its metadata, an XML element whose attributes say what the
    /// layout is for and how it shows, and its window template XML.
    /// </summary>
    public class MessageCenterLayout
    {
        /// <summary>The metadata version current layouts have.</summary>
        public const int CurrentVersion = 2;

        /// <summary>
        /// Names of the metadata attributes.
        /// </summary>
        public static class AttributeNames
        {
            /// <summary>The metadata version.</summary>
            public const string Version = "version";
            /// <summary>True for a global layout that specific layouts copy.</summary>
            public const string Global = "global";
            /// <summary>True when the message is shown to the user.</summary>
            public const string ShowMessage = "showMessage";
            /// <summary>The purpose, a <see cref="MessageCenterLayoutTypes"/> name.</summary>
            public const string LayoutType = "layoutType";
            /// <summary>False for a layout the administrator does not see.</summary>
            public const string Visible = "visible";
            /// <summary>True when the message cannot be changed to a popup.</summary>
            public const string AlwaysFixed = "alwaysFixed";
            /// <summary>The channel of the layout.</summary>
            public const string Channel = "channel";
            /// <summary>The security action of the layout.</summary>
            public const string SecurityAction = "securityAction";
            /// <summary>The administrative message of the layout.</summary>
            public const string AdminMessageType = "adminMessageType";
            /// <summary>The tray icon source of the layout.</summary>
            public const string TrayIconSource = "trayIconSource";
            /// <summary>True when the message offers assistance information.</summary>
            public const string ShowAssistanceInfo = "showAssistanceInfo";
        }

        private const string TEMPLATE_ID_ = "templateId";
        private const string WINDOW_TEMPLATE_TYPE_ = "Caltavex.UI.Common.Messaging.WindowTemplate, Caltavex.UI.Common.Messaging";

        private readonly XmlElement metadata_;

        /// <summary>
        /// Creates the layout of the metadata XML <paramref name="metadata"/> and the window
        /// template XML <paramref name="layout"/>.
        /// </summary>
        public MessageCenterLayout(string metadata, string layout)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(metadata);
            metadata_ = doc.DocumentElement;
            Layout = layout;
        }

        /// <summary>The layout a message item holds: its value is the metadata, its public information the layout.</summary>
        public MessageCenterLayout(DefItem item)
            : this(item.Value, item.PublicInfo)
        {
        }

        /// <summary>
        /// The template of the layout: a <see cref="MobileTemplate"/> for a mobile layout, else the
        /// message window template of the UI messaging library (which implements
        /// <see cref="IMessageTemplate"/>), made from the layout's XML.
        /// </summary>
        public IMessageTemplate GetTemplate()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Layout);
            if (doc.DocumentElement.Name == MobileTemplate.RootElement)
            {
                return new MobileTemplate(Layout);
            }
            Type windowTemplate = Type.GetType(WINDOW_TEMPLATE_TYPE_, true);
            return (IMessageTemplate)Activator.CreateInstance(windowTemplate, Layout);
        }

        /// <summary>The window template XML.</summary>
        public string Layout { get; set; }

        /// <summary>The metadata XML.</summary>
        public string Metadata
        {
            get { return metadata_.OuterXml; }
        }

        /// <summary>
        /// The metadata attribute <paramref name="name"/>; null when it is missing.
        /// </summary>
        public string this[string name]
        {
            get { return metadata_.HasAttribute(name) ? metadata_.GetAttribute(name) : null; }
            set { metadata_.SetAttribute(name, value); }
        }

        /// <summary>The metadata version; 0 when not set.</summary>
        public int Version
        {
            get { return Int32.Parse(this[AttributeNames.Version] ?? "0"); }
        }

        /// <summary>The purpose of the layout.</summary>
        public MessageCenterLayoutTypes LayoutType
        {
            get
            {
                string type = this[AttributeNames.LayoutType];
                return type == null ? MessageCenterLayoutTypes.Unknown : (MessageCenterLayoutTypes)Enum.Parse(typeof(MessageCenterLayoutTypes), type);
            }
        }

        /// <summary>True for a global layout; false when not set.</summary>
        public bool Global
        {
            get { return Bool_(AttributeNames.Global, false); }
            set { this[AttributeNames.Global] = value.ToString(); }
        }

        /// <summary>True when the message is shown; true when not set.</summary>
        public bool ShowMessage
        {
            get { return Bool_(AttributeNames.ShowMessage, true); }
            set { this[AttributeNames.ShowMessage] = value.ToString(); }
        }

        /// <summary>True when the administrator sees the layout; true when not set.</summary>
        public bool Visible
        {
            get { return Bool_(AttributeNames.Visible, true); }
        }

        /// <summary>True when the message always shows fixed; false when not set.</summary>
        public bool AlwaysFixed
        {
            get { return Bool_(AttributeNames.AlwaysFixed, false); }
        }

        /// <summary>Returns <see cref="Global"/>.</summary>
        public bool IsMessageGlobal()
        {
            return Global;
        }

        /// <summary>Returns <see cref="ShowMessage"/>.</summary>
        public bool IsMessageShown()
        {
            return ShowMessage;
        }

        /// <summary>
        /// Returns a copy of the layout.
        /// </summary>
        internal MessageCenterLayout Clone()
        {
            return new MessageCenterLayout(Metadata, Layout);
        }

        /// <summary>
        /// Gives the window template a new unique id: the old id followed by '_' and a new GUID.
        /// </summary>
        internal void RenewTemplateId()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Layout);
            doc.DocumentElement.SetAttribute(TEMPLATE_ID_, doc.DocumentElement.GetAttribute(TEMPLATE_ID_) + "_" + Guid.NewGuid());
            Layout = doc.OuterXml;
        }

        private bool Bool_(string name, bool missing)
        {
            string value = this[name];
            return value == null ? missing : bool.Parse(value);
        }
    }
}
