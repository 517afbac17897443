using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// What the editors offer per policy feature and channel: the security actions, event
    /// actions, monitoring levels and data labels, each with the resource key of its text. Read
    /// from the server's "channelsConfig" setting:
    /// &lt;ChannelsConfiguration&gt;&lt;Feature value="$$$inspector"&gt;&lt;channel name="Email"&gt;
    /// &lt;SecurityActions&gt;&lt;SecurityAction name="" value=""/&gt;...&lt;/SecurityActions&gt;
    /// &lt;EventActions&gt;&lt;EventAction .../&gt;&lt;/EventActions&gt;&lt;MonitoringLevels&gt;&lt;MonitoringLevel .../&gt;&lt;/MonitoringLevels&gt;
    /// &lt;DataLabel&gt;&lt;DataLabel .../&gt;&lt;/DataLabel&gt;&lt;/channel&gt;...&lt;/Feature&gt;...&lt;/ChannelsConfiguration&gt;.
    /// </summary>
    public class ChannelsConfig
    {
        private readonly XmlDocument config_;

        /// <summary>Reads the configuration.</summary>
        public ChannelsConfig(string channelsConfigXml)
        {
            config_ = XmlUtils.LoadXml(channelsConfigXml);
        }

        /// <summary>The security actions of the feature's channel, with their resource keys.</summary>
        public IDictionary<SecurityActions, string> GetSecurityActions(string feature, Channels channel)
        {
            return GetItems_<SecurityActions>(feature, channel, "SecurityActions", "SecurityAction");
        }

        /// <summary>The event actions of the feature's channel, with their resource keys.</summary>
        public IDictionary<EventActions, string> GetEventActions(string feature, Channels channel)
        {
            return GetItems_<EventActions>(feature, channel, "EventActions", "EventAction");
        }

        /// <summary>The monitoring levels of the feature's channel, with their resource keys.</summary>
        public IDictionary<MonitoringLevels, string> GetMonitoringLevels(string feature, Channels channel)
        {
            return GetItems_<MonitoringLevels>(feature, channel, "MonitoringLevels", "MonitoringLevel");
        }

        /// <summary>The data labels of the feature's channel, with their resource keys.</summary>
        public IDictionary<DataLabeling, string> GetDataLabel(string feature, Channels channel)
        {
            return GetItems_<DataLabeling>(feature, channel, "DataLabel", "DataLabel");
        }

        private IDictionary<T, string> GetItems_<T>(string feature, Channels channel, string listTag, string itemTag) where T : struct
        {
            Dictionary<T, string> items = new Dictionary<T, string>();
            XmlElement channelElement = FindChannel_(feature, channel);
            XmlElement list = channelElement == null ? null : XmlUtils.GetChildElement(channelElement, listTag, false);
            if (list == null)
            {
                return items;
            }
            foreach (XmlElement item in list.SelectNodes(itemTag))
            {
                T key;
                // Names the enum lacks (from other versions of the setting) are left out.
                if (Enum.TryParse(item.GetAttribute("name"), out key) && !items.ContainsKey(key))
                {
                    items.Add(key, item.GetAttribute("value"));
                }
            }
            return items;
        }

        private XmlElement FindChannel_(string feature, Channels channel)
        {
            foreach (XmlElement featureElement in config_.DocumentElement.SelectNodes("Feature"))
            {
                if (featureElement.GetAttribute("value") != feature)
                {
                    continue;
                }
                foreach (XmlElement channelElement in featureElement.SelectNodes("channel"))
                {
                    // Compared by value: a channel has several names.
                    Channels named;
                    if (Enum.TryParse(channelElement.GetAttribute("name"), out named) && named == channel)
                    {
                        return channelElement;
                    }
                }
            }
            return null;
        }
    }
}
