using System.Resources;
using System.Windows.Forms;

using Caltavex.Utils.Trace;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// A message window in the middle of the screen that waits for the user: the caller is released
    /// when it closes, with what the user entered.
    /// </summary>
    public class FixedMessageWindow : TemplateMessageWindow
    {
        /// <summary>
        /// Creates the window; see <see cref="BaseMessageWindow"/>.
        /// </summary>
        public FixedMessageWindow(
            bool disableCloseButton,
            SplitMessagesDelegate splitMessagesDelegate,
            ResourceManager resourceManager,
            WindowTemplate template,
            IAdditionalDataViewer additionalDataViewer)
            : base(disableCloseButton, splitMessagesDelegate, resourceManager, template, additionalDataViewer,
                TracerFactory.GetTracer(typeof(FixedMessageWindow)))
        {
            ReadOnly = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
