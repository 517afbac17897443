using System.Resources;
using System.Xml;

using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// Shows end-user messages: picks the window template that matches each message context and
    /// shows the message in a window of that template, every kind of window included.
    /// </summary>
    public class MessageCenter
    {
        private readonly MessageWindowFactory factory_;

        /// <summary>
        /// Creates the message center; the resources and the viewer of additional data serve its
        /// windows.
        /// </summary>
        public MessageCenter(ResourceManager resourceManager, IAdditionalDataViewer additionalDataViewer)
        {
            factory_ = new MessageWindowFactory(resourceManager, additionalDataViewer);
            factory_.VisibilityLevel = SettingsPolicyProperties.TrayIconVisibility.Visible;
        }

        /// <summary>
        /// Loads the window templates (a windowTemplates document).
        /// </summary>
        public void Initialize(XmlNode config)
        {
            factory_.Initialize(config);
        }

        /// <summary>
        /// Shows the message and waits until it is handled; returns its context with what the user
        /// entered.
        /// </summary>
        public MessageContext ShowMessage(MessageContext context)
        {
            return factory_.ShowMessageWindow(new UserMessage(context));
        }
    }
}
