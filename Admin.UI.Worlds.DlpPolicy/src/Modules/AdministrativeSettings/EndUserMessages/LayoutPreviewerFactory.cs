/*
 * Picks the previewer that builds a layout's sample message context, based on the layout type and,
 * for general user layouts, on the layout's trayIconSource and adminMessageType attributes.
 */
using System;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using System.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public class LayoutPreviewerFactory
    {
        public static SpecificLayoutPreviewer GetPreviewer(ResourceManager manager, MessageCenterLayout layout)
        {
            switch (layout.LayoutType)
            {
                case MessageCenterLayoutTypes.INSPECTOR:
                    return new InspectorLayoutPreviewer(manager);
                case MessageCenterLayoutTypes.GENERAL_USER:
                    {
                        // A WINDOWS_SERVICE source with SERVICE_RECOVERY gets the protector
                        // previewer. A WINDOWS_SERVICE source with any other message type gets the
                        // general one. Every other source gets the protector previewer.
                        // adminMessageType is parsed only for WINDOWS_SERVICE, and an attribute
                        // that won't parse makes Enum.Parse throw.
                        TrayIconSources src = (TrayIconSources)Enum.Parse(typeof(TrayIconSources), layout["trayIconSource"]);

                        if (src == TrayIconSources.WINDOWS_SERVICE)
                        {
                            AdminMessageTypes msgType = (AdminMessageTypes)Enum.Parse(typeof(AdminMessageTypes), layout["adminMessageType"]);
                            if (msgType == AdminMessageTypes.SERVICE_RECOVERY)
                            {
                                return new ProtectorLayoutPreviewer(manager);
                            }                            
                            return new GeneralLayoutPreviewer(manager);
                        }
                        return new ProtectorLayoutPreviewer(manager);
                    }
                case MessageCenterLayoutTypes.GENERAL_MANAGER:
                case MessageCenterLayoutTypes.GENERAL_MOBILE_MANAGER:
                case MessageCenterLayoutTypes.GATEKEEPER_MANAGER:
                    return new GeneralLayoutPreviewer(manager);
                // Layout types not listed above have no previewer and throw
                // NotImplementedException.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
