using System.Collections.Generic;
using System.Resources;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// Creates the popup message windows and stacks the open ones upwards from the corner of the
    /// screen.
    /// </summary>
    public class PopupWindowManager
    {
        private readonly List<PopupMessageWindow> windows_ = new List<PopupMessageWindow>();

        /// <summary>
        /// Creates a popup of the given kind: a delayed popup for <see cref="WindowTemplate.MessageWindowType.DelayedPopup"/>,
        /// else a corner popup.
        /// </summary>
        public IMessageWindow NewWindow(
            bool disableCloseButton,
            WindowTemplate.MessageWindowType windowType,
            SplitMessagesDelegate splitMessagesDelegate,
            ResourceManager resourceManager,
            WindowTemplate template,
            IAdditionalDataViewer additionalDataViewer)
        {
            PopupMessageWindow window = windowType == WindowTemplate.MessageWindowType.DelayedPopup
                ? new DelayedPopupMessageWindow(disableCloseButton, splitMessagesDelegate, resourceManager, template, additionalDataViewer)
                : new PopupMessageWindow(disableCloseButton, splitMessagesDelegate, resourceManager, template, additionalDataViewer);
            lock (windows_)
            {
                windows_.Add(window);
            }
            window.Loaded += delegate { Place_(window); };
            window.Closed += delegate
            {
                lock (windows_)
                {
                    windows_.Remove(window);
                }
            };
            return window;
        }

        private void Place_(PopupMessageWindow window)
        {
            int height = 0;
            lock (windows_)
            {
                foreach (PopupMessageWindow other in windows_)
                {
                    if (other == window)
                    {
                        break;
                    }
                    height += other.Height;
                }
            }
            window.PlaceAbove(height);
        }
    }
}
