using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common.Agent.Interfaces;
using Caltavex.Utils.Trace;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// A message window in the corner of the screen that only informs: the caller is released as
    /// soon as the message is added.
    /// </summary>
    public class PopupMessageWindow : TemplateMessageWindow
    {
        /// <summary>
        /// Creates the window; see <see cref="BaseMessageWindow"/>.
        /// </summary>
        public PopupMessageWindow(
            bool disableCloseButton,
            SplitMessagesDelegate splitMessagesDelegate,
            ResourceManager resourceManager,
            WindowTemplate template,
            IAdditionalDataViewer additionalDataViewer)
            : base(disableCloseButton, splitMessagesDelegate, resourceManager, template, additionalDataViewer,
                TracerFactory.GetTracer(typeof(PopupMessageWindow)))
        {
            ReadOnly = true;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Loaded += delegate { PlaceAbove(0); };
        }

        /// <summary>
        /// Places the window in the lower right corner of the screen, <paramref name="height"/>
        /// pixels above the bottom of the working area.
        /// </summary>
        public void PlaceAbove(int height)
        {
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(area.Right - Width, area.Bottom - Height - height);
        }

        /// <summary>
        /// Closes the window after the given number of seconds.
        /// </summary>
        protected void CloseAfter_(int seconds)
        {
            closeTimer_ = new Timer { Interval = Math.Max(1, seconds) * 1000 };
            closeTimer_.Tick += delegate
            {
                closeTimer_.Stop();
                Close();
            };
            closeTimer_.Start();
        }
    }

    /// <summary>
    /// A popup that closes itself after the template's timeout.
    /// </summary>
    public class RemoveDelayedPopupMessageWindow : PopupMessageWindow
    {
        /// <summary>
        /// Creates the window; see <see cref="BaseMessageWindow"/>.
        /// </summary>
        public RemoveDelayedPopupMessageWindow(
            bool disableCloseButton,
            SplitMessagesDelegate splitMessagesDelegate,
            ResourceManager resourceManager,
            WindowTemplate template,
            IAdditionalDataViewer additionalDataViewer)
            : base(disableCloseButton, splitMessagesDelegate, resourceManager, template, additionalDataViewer)
        {
        }

        /// <summary>
        /// Starts the count to the window's removal once it is on screen.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            CloseAfter_(Timeout_);
        }
    }

    /// <summary>
    /// A popup that appears after the template's timeout, unless a newer message of the same
    /// transaction closes it first.
    /// </summary>
    public class DelayedPopupMessageWindow : PopupMessageWindow
    {
        /// <summary>
        /// Creates the window; see <see cref="BaseMessageWindow"/>.
        /// </summary>
        public DelayedPopupMessageWindow(
            bool disableCloseButton,
            SplitMessagesDelegate splitMessagesDelegate,
            ResourceManager resourceManager,
            WindowTemplate template,
            IAdditionalDataViewer additionalDataViewer)
            : base(disableCloseButton, splitMessagesDelegate, resourceManager, template, additionalDataViewer)
        {
            Opacity = 0;
        }

        /// <summary>
        /// The transaction of the window's first message; null when it has none.
        /// </summary>
        public object TransactionId
        {
            get
            {
                lock (messagesLock_)
                {
                    return messages_.Count > 0 && messages_[0].ContainsItem(MessageContextItems.TransactionId)
                        ? messages_[0][MessageContextItems.TransactionId] : null;
                }
            }
        }

        /// <summary>
        /// Makes the window visible once the template's timeout has passed.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Timer showTimer = new Timer { Interval = Math.Max(1, Timeout_) * 1000 };
            showTimer.Tick += delegate
            {
                showTimer.Dispose();
                Opacity = 1;
            };
            showTimer.Start();
        }
    }
}
