/*
 * Caches end-user message definitions per policy rule and turns them into one of four localized
 * labels telling whether a rule's message is global or custom, and shown or hidden. The
 * constructor loads a table from the definition manager that records which global messages are
 * shown for each channel and action. FillMessagesFromRules then files each rule's message by
 * channel or rule name and by action, through GetRuleCache. UpdateGlobalMessages later overwrites
 * cached global entries and shown flags with edited layouts and leaves custom entries as they are.
 * Localize must run before the label methods, because the four label fields stay null until then.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    public class EumMessageCache
    {
        /// <summary>
        /// Resource keys for the four labels; Localize reads each of them once.
        /// </summary>
        private static class Strings
        {
            public const string MESSAGE_CUSTOM = "ChannelsProperties_MessageCustom";
            public const string MESSAGE_GLOBAL = "ChannelsProperties_MessageGlobal";
            public const string MESSAGE_CUSTOM_NOT_SHOWN = "ChannelsProperties_MessageCustomNotShown";
            public const string MESSAGE_GLOBAL_NOT_SHOWN = "ChannelsProperties_MessageGlobalNotShown";
        }

        /// <summary>
        /// Filled by Localize; customString_ also marks that localization has already run.
        /// </summary>
        private string customString_;
        private string globalString_;
        private string customNotShownString_;
        private string globalNotShownString_;
        /// <summary>
        /// Get-or-create caches filled by GetRuleCache: the outer key picks a channel or rule, the
        /// inner key is a SecurityActions name and the value is the message DefItem. Rules without
        /// a blacklist context predicate go into items_, or into appGroupItems_ for the AppGroup
        /// channel.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, DefItem>> items_;
        private readonly Dictionary<string, Dictionary<string, DefItem>> appGroupItems_;
        /// <summary>
        /// Rules with a blacklist context predicate get one extra level keyed by channel, and
        /// inside it they are keyed by rule name rather than item name.
        /// </summary>
        private readonly Dictionary<Channels, Dictionary<string, Dictionary<string, DefItem>>> destGroupItems_;
        /// <summary>
        /// Built only by LoadGlobalMessagesShownTable_; UpdateGlobalMessages changes the flags of
        /// existing entries but never adds new ones.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, Boolean>> globalShown_;

        public EumMessageCache(IDefinitionManager definitionManager)
        {
            items_ = new Dictionary<string, Dictionary<string, DefItem>>(); // key is the Message channel; key is the definition name
            appGroupItems_ = new Dictionary<string, Dictionary<string, DefItem>>(); // key is the App group channel; key is the definition name
            destGroupItems_ = new Dictionary<Channels, Dictionary<string, Dictionary<string, DefItem>>>(); // key 1 is the dest group channel; key 2 is the definition name
            globalShown_ = new Dictionary<string, Dictionary<string, Boolean>>(); // key 1 is the Message channel; key 2 is the action string. value indicate if the message is shown
            // Runs the paged definition query at construction, so creating the cache fetches every
            // message layout.
            LoadGlobalMessagesShownTable_(definitionManager);
        }

        public void Localize(ResourceManager resourceManager)
        {
            // Only the first call that yields a non-empty custom label does any work; later calls
            // keep the labels from that first resource manager.
            if (!String.IsNullOrEmpty(customString_)) return;
            customString_ = LocalizationUtils.GetString(resourceManager, Strings.MESSAGE_CUSTOM);
            globalString_ = LocalizationUtils.GetString(resourceManager, Strings.MESSAGE_GLOBAL);
            customNotShownString_ = LocalizationUtils.GetString(resourceManager, Strings.MESSAGE_CUSTOM_NOT_SHOWN);
            globalNotShownString_ = LocalizationUtils.GetString(resourceManager, Strings.MESSAGE_GLOBAL_NOT_SHOWN);
        }

        public String GetLocalizedString(DataSecurityRule rule, Boolean useCachedMessage)
        {
            // Uses the rule's own action; the three-argument overload lets a caller ask about a
            // different action of the same rule.
            return GetLocalizedString(rule, useCachedMessage, rule.Action);
        }

        public String GetLocalizedString(DataSecurityRule rule, Boolean useCachedMessage, SecurityActions action)
        {
            // None means no message applies, so the label is empty rather than global.
            if (action == SecurityActions.None) return String.Empty;

            DefItem messageDefItem = rule.Message;
            // With useCachedMessage, the cached entry for this action replaces rule.Message, and a
            // missing entry counts as no message even if the rule has one. GetRuleCache also
            // creates empty cache entries as a side effect of this lookup.
            if (useCachedMessage && !GetRuleCache(rule).TryGetValue(action.ToString(), out messageDefItem))
            {
                messageDefItem = null;
            }

            Dictionary<String, Boolean> globalShown;
            Boolean isMessageShown;
            if (messageDefItem == null)
            {
                // With no message, the answer comes from the global shown table for the rule's
                // channel.
                String channelName = RulesUtils.GetRelatedChannel(rule).ToString();

                // A recorded flag picks the shown or the hidden global label; an unknown channel
                // or action falls through to the shown global label below.
                if (globalShown_.TryGetValue(channelName, out globalShown) && globalShown.TryGetValue(action.ToString(), out isMessageShown))
                {
                    return isMessageShown ? globalString_ : globalNotShownString_;
                }

                return globalString_;

            } 

            // The layout built from the message sets both flags; for example, a global layout that
            // is not shown yields the global-not-shown label.
            MessageCenterLayout messageCenterLayout = new MessageCenterLayout(messageDefItem);
            return GetLocalizedString(messageCenterLayout.IsMessageGlobal(), messageCenterLayout.IsMessageShown());
        }

        public String GetLocalizedString(Boolean isGlobal, Boolean isShown)
        {
            // Picks one of four labels: global and shown, global and hidden, custom and shown, or
            // custom and hidden. Each result is null until Localize has run.
            return isGlobal
                       ? (isShown ? globalString_ : globalNotShownString_)
                       : (isShown ? customString_ : customNotShownString_);
        }

        /// <summary>
        /// Returns the rule's dictionary from action name to message, creating it and any missing
        /// outer level on first use. Repeated calls for the same rule therefore return the same
        /// instance that FillMessagesFromRules writes into.
        /// </summary>
        public Dictionary<String, DefItem> GetRuleCache(DataSecurityRule rule)
        {
            String itemName;
            Channels channel = RulesUtils.GetRelatedChannel(rule, out itemName);

            Dictionary<String, Dictionary<String, DefItem>> dictionaryToUse;
            ContextPredicate predicate = RulesUtils.GetBlacklistContextPredicate(rule);
            if (predicate == null) 
            {
                dictionaryToUse = (channel == Channels.AppGroup) 
                    ? appGroupItems_ 
                    : items_ ; 
            } else
            {
                if (!destGroupItems_.TryGetValue(channel, out dictionaryToUse))
                {
                    dictionaryToUse = new Dictionary<string, Dictionary<string, DefItem>>();
                    destGroupItems_.Add(channel, dictionaryToUse);
                }
                // Destination-group entries are keyed by rule name, so two rules on one channel
                // keep separate caches here; without a predicate, rules that share an item name
                // share one cache.
                itemName = rule.Name;
            }

            Dictionary<String, DefItem> ret;
            if (!dictionaryToUse.TryGetValue(itemName, out ret))
            {
                ret = new Dictionary<string, DefItem>();
                dictionaryToUse.Add(itemName, ret);
            }

            return ret;
        }

        /// <summary>
        /// Call this before GetLocalizedString with useCachedMessage, since those reads only see
        /// what is filled here. A rule without a message still gets an empty cache, and a later
        /// rule with the same cache and action overwrites an earlier one.
        /// </summary>
        public void FillMessagesFromRules(IEnumerable<DataSecurityRule> rules)
        {
            foreach (DataSecurityRule rule in rules)
            {
                Dictionary<String, DefItem> dictionary = GetRuleCache(rule);
                if (rule.Message != null)
                {
                    dictionary[rule.Action.ToString()] = rule.Message;
                }
            }
        }

        public void UpdateGlobalMessages(Dictionary<String, Dictionary<String, MessageLayoutBag>> globalMessageTable)
        {
            if (globalMessageTable == null) return;

            // Each pair maps a channel key to action-to-layout bags. A key that fails to parse or
            // convert throws, and the empty catch below drops the rest of that channel's actions
            // without notice.
            foreach (KeyValuePair<String, Dictionary<String, MessageLayoutBag>> pair in globalMessageTable)
            {
                // pair is the channel and dictionary of relevant actions->items
                try
                {
                    Channels channel = (Channels)Enum.Parse(typeof(Channels), pair.Key);
                    foreach (KeyValuePair<String, MessageLayoutBag> item in pair.Value)
                    {
                        // item is the action and layout
                        if (globalShown_.ContainsKey(pair.Key) && globalShown_[pair.Key].ContainsKey(item.Key))
                        {
                            globalShown_[pair.Key][item.Key] = item.Value.Layout.ShowMessage;
                        }


                        // An AppGroup update reaches every app-group cache; other channels update
                        // only their own destination-group caches and their items_ entry.
                        if (channel == Channels.AppGroup)
                        {
                            UpdateGlobalMessages_(appGroupItems_.Values, item.Key, item.Value.DefItem);
                        }
                        else
                        {
                            Dictionary<String, Dictionary<String, DefItem>> destGroupDict;
                            if (destGroupItems_.TryGetValue(channel, out destGroupDict))
                            {
                                UpdateGlobalMessages_(destGroupDict.Values, item.Key, item.Value.DefItem);
                            }

                            // items_ is keyed by the numeric channel id, so the key is normalized
                            // through int, for example "05" becomes "5"; a non-numeric key throws
                            // here.
                            String channelId = (Convert.ToInt32(pair.Key)).ToString();
                            Dictionary<String, DefItem> messages;
                            DefItem message;

                            if (items_.TryGetValue(channelId, out messages) && messages.TryGetValue(item.Key, out message))
                            {
                                MessageCenterLayout messageCenterLayout = new MessageCenterLayout(message);
                                // Only entries that currently point to a global message are
                                // replaced, so rules with custom messages keep them.
                                if (messageCenterLayout.IsMessageGlobal())
                                {
                                    messages[item.Key] = item.Value.DefItem;
                                }
                            }
                        }

                    }
                }
                catch
                {
                }

            }
        }

        /// <summary>
        /// Applies the same global-only replacement to every cache in the sequence; caches without
        /// the action are left alone.
        /// </summary>
        private static void UpdateGlobalMessages_(IEnumerable<Dictionary<String, DefItem>> cache, String action, DefItem layoutItem)
        {
            foreach (Dictionary<String, DefItem> item in cache)
            {
                DefItem message;
                if (item.TryGetValue(action, out message))
                {
                    MessageCenterLayout messageCenterLayout = new MessageCenterLayout(message);
                    if (messageCenterLayout.IsMessageGlobal())
                    {
                        item[action] = layoutItem;
                    }
                }
            }
        }

        private void LoadGlobalMessagesShownTable_(IDefinitionManager definitionManager)
        {
            PolicyDefinition messageCenterLayoutsPolicyDefinition = null;
            // Builds the text isGlobal="true", using TrueString lowercased, to match against each
            // item's raw value.
            string query = String.Format(
                        "{0}={1}",
                        "isGlobal",
                        '\"' + Boolean.TrueString.ToLower() + '\"');

            uint total;
            Boolean moreDefItems;
            // Reads pages of 1000; the first chunk also returns the policy definition and the
            // total count that the later page calls need.
            List<DefItem> messageItems = new List<DefItem>(
                definitionManager.GetAllDefItemsFirstChunk(
                    ReservedDefinitions.MessageCenterLayout,
                    1000, true, out moreDefItems, out total, out messageCenterLayoutsPolicyDefinition));

            uint currentMessagePage = 0;

            // Page numbers start at 1 after the first chunk and advance until the manager reports
            // no more items.
            while (moreDefItems)
            {
                messageItems.AddRange(
                    definitionManager.GetAllDefItems(
                        messageCenterLayoutsPolicyDefinition,
                        1000, ++currentMessagePage,
                        total, true, null, out moreDefItems));
            }

            foreach (DefItem item in messageItems)
            {
                // A plain substring test on the serialized value, not a parse of the layout.
                if (item.Value.Contains(query))
                {
                    MessageCenterLayout messageCenterLayout = new MessageCenterLayout(item);
                    // Only custom-message layouts count. The shown flag is stored under the
                    // layout's channel and securityAction values, and a later item with the same
                    // pair overwrites an earlier one.
                    if (messageCenterLayout.LayoutType == MessageCenterLayoutTypes.CustomMessage)
                    {
                        String channel = messageCenterLayout["channel"];
                        if (!globalShown_.ContainsKey(channel))
                        {
                            globalShown_.Add(channel, new Dictionary<string, bool>());
                        }
                        globalShown_[channel][messageCenterLayout["securityAction"]] = messageCenterLayout.IsMessageShown();
                    }
                }
            }
        }
    }
}
