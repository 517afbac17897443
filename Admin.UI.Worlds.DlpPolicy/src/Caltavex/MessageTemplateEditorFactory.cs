/*
 * Chooses the editor control for a layout type: Mobile yields MobileTemplateEditorControl, and
 * every other value falls to the default branch and yields EndUserMessageEditorControl.
 */
using Caltavex.Common.Messaging;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;

namespace Caltavex
{
    public static class MessageTemplateEditorFactory
    {
        public static MessageTemplateEditor GetMessageEditorControl(MessageCenterLayoutTypes type)
        {
            switch(type)
            {
                case MessageCenterLayoutTypes.Mobile:
                    return new MobileTemplateEditorControl();
                default:
                    return new EndUserMessageEditorControl();
            }
        }
    }
}
