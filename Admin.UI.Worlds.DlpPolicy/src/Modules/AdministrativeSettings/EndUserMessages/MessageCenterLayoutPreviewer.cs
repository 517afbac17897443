/*
 * Previews end-user message layouts in two ways: by running a full message center on its own
 * thread, or by building a form the caller can embed. PreviewLayout starts a foreground thread
 * that wraps the layout's XML in a root element, initializes a MessageCenter with it and shows a
 * message built from a context made for that layout. CreatePreviewDialog picks a fixed or popup
 * window from the template's window type, adds one message to it and returns it hidden and not
 * top-level. Both paths share one resource manager and a data viewer that reports it can show
 * anything but shows nothing.
 */
using Caltavex.UI.Common.Messaging;
namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages {
    public class MessageCenterLayoutPreviewer : IMessagePreviewer {
        private readonly System.Resources.ResourceManager resourceManager_;
        private readonly Caltavex.UI.Common.Messaging.IAdditionalDataViewer additionalDataViewer_;

        public MessageCenterLayoutPreviewer() {
            // The resource base name is this assembly's simple name plus ".Strings", so the
            // strings must be embedded in the same assembly as this class.
            resourceManager_ = Caltavex.Utils.Resources.LocalizationUtils.OpenResource(typeof(MessageCenterLayoutPreviewer).Assembly.GetName().Name + ".Strings");
            additionalDataViewer_ = new AdditionalDataViewer();
        }

        private void PreviewLayout_(object p) {
            Caltavex.Common.Messaging.MessageCenterLayout layout = ((PreviewLayoutParameters)p).Layout;
            Caltavex.Common.Agent.Interfaces.MessageContext context = LayoutPreviewerFactory.GetPreviewer(resourceManager_, layout).CreateMessageContextForLayout(layout, 0);
			// The context is flagged to disable the parent before the message center sees it, so
			// it must be added before ShowMessage.
			context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.ForceDisableParent_Bool, true);						// applied as we are in Admin
            Caltavex.UI.Common.Messaging.MessageCenter mc = new Caltavex.UI.Common.Messaging.MessageCenter(resourceManager_, additionalDataViewer_);
            System.Xml.XmlDocument xmlLayout = new System.Xml.XmlDocument();
            // The layout text becomes the inner XML of a new root element, so it must parse as XML
            // content; InnerXml throws an XmlException otherwise.
            System.Xml.XmlElement elemRoot = xmlLayout.CreateElement(WindowTemplate.Xml.WindowTemplates);
            elemRoot.InnerXml = layout.Layout;
            xmlLayout.AppendChild(elemRoot);
            // The message center is initialized from the wrapped templates before any message is
            // shown.
            mc.Initialize(xmlLayout);
            mc.ShowMessage(context);
        }

        public void PreviewLayout(Caltavex.Common.Messaging.MessageCenterLayout layout, System.Windows.Forms.Control parent) {
            System.Threading.Thread backgroundThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(PreviewLayout_));
            // A foreground thread keeps the process alive until the preview returns.
            backgroundThread.IsBackground = false;
            // ParameterizedThreadStart takes a single object, so the layout and parent travel
            // together in one parameters object.
            backgroundThread.Start(new PreviewLayoutParameters(layout, parent));
        }

        public System.Windows.Forms.Form CreatePreviewDialog(Caltavex.Common.Messaging.MessageCenterLayout layout, System.Windows.Forms.Control parent) {
            Caltavex.Common.Agent.Interfaces.MessageContext context = LayoutPreviewerFactory.GetPreviewer(resourceManager_, layout).CreateMessageContextForLayout(layout, 0);
            // The cast throws an InvalidCastException if the layout's template is not a
            // WindowTemplate.
            WindowTemplate windowTemplate = (WindowTemplate)layout.GetTemplate();
            UserMessage userMessage = new UserMessage(context);
            System.Windows.Forms.Form window;
            switch (windowTemplate.WindowType) {
                case WindowTemplate.MessageWindowType.FIXED:
                    window = new Caltavex.UI.Common.Messaging.FixedMessageWindow(false, SplitMessages, resourceManager_, windowTemplate, additionalDataViewer_);
                    break;
                case WindowTemplate.MessageWindowType.POPUP:
                    window = new Caltavex.UI.Common.Messaging.PopupMessageWindow(false, SplitMessages, resourceManager_, windowTemplate, additionalDataViewer_);
                    break;
                // Any window type other than FIXED or POPUP is rejected here, before a form is
                // created.
                default:
                    throw new System.ArgumentOutOfRangeException("layout", "Invalid Message Window Type");
            }

            window.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            window.Opacity = 0.00;
            window.ShowInTaskbar = false;
            // The form is hidden while fully transparent, and its opacity is raised again only
            // after it has been hidden.
            window.Hide();
            window.Opacity = 100.00;
            // Turning off TopLevel lets the caller host the returned form inside another control.
            window.TopLevel = false;
            // The message is added while the window is visible, and the window is hidden again
            // straight after.
            window.Visible = true;							// restore the visible flag
            ((Caltavex.UI.Common.Messaging.IMessageWindow)window).AddMessage(userMessage);
            window.Visible = false;							// hide while not released
            ((Caltavex.UI.Common.Messaging.IMessageWindow)window).Show(false);
            return window;
        }

        /// <summary>
        /// Carries the layout and parent control into the preview thread as its single start
        /// argument.
        /// </summary>
        public class PreviewLayoutParameters {
            public Caltavex.Common.Messaging.MessageCenterLayout Layout;
            public System.Windows.Forms.Control Parent;
            public PreviewLayoutParameters(Caltavex.Common.Messaging.MessageCenterLayout layout, System.Windows.Forms.Control parent) {
                Layout = layout;
                Parent = parent;
            }
        }

        /// <summary>
        /// Reports that it can show any additional data, while Show does nothing.
        /// </summary>
        public class AdditionalDataViewer : Caltavex.UI.Common.Messaging.IAdditionalDataViewer {
            #region IAdditionalDataViewer Members

            public void Show(System.Windows.Forms.IWin32Window owner, object additionalData) {
            }

            public bool CanShow(object additionalData) {
                return true;
            }
            #endregion
        }

        /// <summary>
        /// Given as the message-splitting callback to both window types; it changes neither the
        /// window nor the list.
        /// </summary>
        private void SplitMessages(Caltavex.UI.Common.Messaging.IMessageWindow window, System.Collections.Generic.IList<UserMessage> messages) {
        }
    }
}
