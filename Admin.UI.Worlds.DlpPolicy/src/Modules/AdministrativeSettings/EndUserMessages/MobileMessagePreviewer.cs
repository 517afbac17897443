/*
 * Previews mobile message layouts with a MobileMessageWindow built from the layout's template,
 * cast to MobileTemplate, and the assembly's strings. PreviewLayout shows the window modally on
 * the calling thread and disposes it when it closes. CreatePreviewDialog returns the window hidden
 * and not top-level, so the caller hosts and disposes it. Neither method uses the parent argument.
 */
using Caltavex.Common.Messaging;
namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages {
    public class MobileMessagePreviewer : IMessagePreviewer {
        private readonly System.Resources.ResourceManager resourceManager_;

        public MobileMessagePreviewer() {
            // GetType() returns the runtime type, so a subclass defined in another assembly would
            // open that assembly's ".Strings" resource.
            resourceManager_ = Caltavex.Utils.Resources.LocalizationUtils.OpenResource(GetType().Assembly.GetName().Name + ".Strings");
        }

        public void PreviewLayout(Caltavex.Common.Messaging.MessageCenterLayout layout, System.Windows.Forms.Control parent) {
            // The cast throws an InvalidCastException if the template is not a MobileTemplate.
            using (Caltavex.UI.Common.Messaging.MobileMessageWindow window = new Caltavex.UI.Common.Messaging.MobileMessageWindow((MobileTemplate)layout.GetTemplate(), resourceManager_)) {
                window.ShowDialog();
            }
        }

        public System.Windows.Forms.Form CreatePreviewDialog(Caltavex.Common.Messaging.MessageCenterLayout layout, System.Windows.Forms.Control parent) {
            System.Windows.Forms.Form window = new Caltavex.UI.Common.Messaging.MobileMessageWindow((MobileTemplate)layout.GetTemplate(), resourceManager_);

            window.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            window.Opacity = 0.00;
            window.ShowInTaskbar = false;
            window.Hide();
            window.Opacity = 100.00;
            // Turning off TopLevel lets the caller embed the form in another control.
            window.TopLevel = false;
            window.Visible = true;					// restore the visible flag
            window.Visible = false;					// hide while not released
            return window;
        }
    }
}
