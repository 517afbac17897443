/*
 * Grid cell viewer that shows a channel as an icon plus a display name. A DefItem value shows its
 * own Name with the Remote channel's icon. Any other value is converted through ToString into a
 * Channels member. Display text comes only from names registered through AddChannelName, so every
 * channel that can appear must be registered before cells render.
 */
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using Xceed.Grid;
    using Xceed.Grid.Viewers;
    using Caltavex.Common.Messaging;

    public class ChannelCellViewer : CellViewerManager
    {
        private readonly IDictionary<Channels, String> channelsNames_ = new Dictionary<Channels, String>();

        public void AddChannelName(Channels channel, String channelName)
        {
            // Aliased names of one channel register it again: the last name stays.
            channelsNames_[channel] = channelName;
        }

        protected override Image GetImageCore(object value, CellImageFormatInfo formatInfo, GridElement gridElement)
        {
            if (value is DefItem)
            {
                return GetChannelImage_(Channels.Remote);
            }
            else
            {
                // Enum.Parse throws ArgumentException for text it cannot map to Channels.
                Channels channel = (Channels) Enum.Parse(typeof (Channels), value.ToString());
                return GetChannelImage_(channel);
            }
        }

        protected override string GetTextCore(object value, CellTextFormatInfo formatInfo, GridElement gridElement)
        {
            DefItem item = value as DefItem;
            if (item != null)
                return item.Name;

            Channels channel = (Channels) Enum.Parse(typeof (Channels), value.ToString());
            if (channelsNames_.ContainsKey(channel))
                return channelsNames_[channel];
            // A valid channel that was never registered ends up here rather than showing blank
            // text.
            throw new ArgumentOutOfRangeException("value", value, "Unexpected channel");
        }

        private static Image GetChannelImage_(Channels channel)
        {
            string imageName = EndUserMessageEditorUtils.GetImageString(MessageCenterLayoutTypes.Notification, channel.ToString(),
                                                                 false);
            // The image name is built for the notification layout and read from branding
            // resources. Nothing is cached, so every call decodes a new Image.
            return Image.FromStream(new MemoryStream(BrandingUtils.GetImage(imageName)));
        }			
    }
}
