/*
 * Chooses a previewer by layout type. MOBILE gets a MobileMessagePreviewer; every other type gets
 * a MessageCenterLayoutPreviewer. Each call returns a new instance.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages {
    public static class MessagePreviewerFactory {
        public static IMessagePreviewer GetMessagePreviewer(Caltavex.Common.Messaging.MessageCenterLayoutTypes type) {
            if (type == Caltavex.Common.Messaging.MessageCenterLayoutTypes.MOBILE)
            {
                return new MobileMessagePreviewer();
            }

            return new MessageCenterLayoutPreviewer();
        }
    }
}
