/*
 * Builds a lookup of end-user message definitions, keyed by tray icon source and then by security
 * action, for the policy given to the base constructor. The constructor fills the table first from
 * the policy's own message definitions and then from global official messages, adding a global one
 * only where the policy has no entry for that source and action. Antivirus global messages are
 * kept in a separate list and never enter the table. The lookup methods cast their untyped keys to
 * the two enums and return an empty string, return null or do nothing when the pair is absent.
 * EditEndUserMessage replaces an entry when its editor closes with OK.
 */
using System;
using System.Collections.Generic;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using System.Resources;
using System.Collections;
using Caltavex.Utils.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls;
using Caltavex.Common.Messaging;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public class ProtectorMessagesHandler : MessagesHandler
    {
        /// <summary>
        /// Outer key is the tray icon source and inner key the security action; policy-specific
        /// items take precedence over global ones.
        /// </summary>
        private Dictionary<TrayIconSources, Dictionary<SecurityActions, DefItem>> messagesTable_;
        /// <summary>
        /// Global messages whose source is AntiVirus; GetAVMessages returns this same list
        /// instance, not a copy.
        /// </summary>
        private List<DefItem> avMessages_;

        public ProtectorMessagesHandler(
            Caltavex.Common.Policy.DlpPolicy policy, 
            IPolicyManager manager, 
            ResourceManager resourceManager) : base(policy, manager, resourceManager)
        {
            this.messagesTable_ = new Dictionary<TrayIconSources, Dictionary<SecurityActions, DefItem>>();
            this.avMessages_ = new List<DefItem>();
            // The table is filled once here; after that it changes only through
            // EditEndUserMessage.
            this.InitializeTable_();
        }

        public List<DefItem> GetAVMessages()
        {
            return this.avMessages_;
        }

        public override string GetMessageShownString(object primaryKey, object secondaryKey)
        {
            // The casts throw InvalidCastException unless the keys are boxed TrayIconSources and
            // SecurityActions values.
            TrayIconSources source = (TrayIconSources)primaryKey;
            SecurityActions action = (SecurityActions)secondaryKey;

            if (!this.messagesTable_.ContainsKey(source) || 
                !this.messagesTable_[source].ContainsKey(action))
                return string.Empty;

            DefItem messageDefItem = this.messagesTable_[source][action];

            // Two flags pick one of four localized strings: a global message that is shown gives
            // messageGlobalString_, and a custom one that is hidden gives
            // messageCustomNotShownString_.
            MessageCenterLayout layout = new MessageCenterLayout(messageDefItem);
            if (layout.IsMessageGlobal())
            {
                if (layout.IsMessageShown())
                    return this.messageGlobalString_;
                else
                    return this.messageGlobalNotShownString_;
            }
            else
            {
                if (layout.IsMessageShown())
                    return this.messageCustomString_;
                else
                    return this.messageCustomNotShownString_;
            }
        }

        public override DefItem GetEndUserMessage(object primaryKey, object secondaryKey)
        {
            TrayIconSources source = (TrayIconSources)primaryKey;
            SecurityActions action = (SecurityActions)secondaryKey;

            if (!this.messagesTable_.ContainsKey(source) || 
                !this.messagesTable_[source].ContainsKey(action))
                return null;

            return this.messagesTable_[source][action];
        }

        public override void EditEndUserMessage(object primaryKey, object secondaryKey)
        {
            TrayIconSources source = (TrayIconSources)primaryKey;
            SecurityActions action = (SecurityActions)secondaryKey;
            if (!this.messagesTable_.ContainsKey(source) ||
                !this.messagesTable_[source].ContainsKey(action))
                return;

            // The using block disposes the editor whichever way it closes; the table is changed
            // only on OK.
            using (SpecificEndUserMessageEditorFrm editor =
                new SpecificEndUserMessageEditorFrm(this.messagesTable_[source][action] , MessageCenterLayoutTypes.Basic,source.ToString(),action.ToString(),
                this.policyManager_,this.synchronizer_))
            {
                editor.Localize(this.resourceManager_, action);
                // IsCustom decides which item replaces the entry, so switching a message to global
                // overwrites the policy-specific item with the global one.
                if (editor.ShowDialog() == DialogResult.OK)
                    this.messagesTable_[source][action] = editor.IsCustom ?
                        editor.CustomMessageDefItem : editor.GlobalMessageDefItem;
            }
        }

        public override object GetAllMessages()
        {
            // Returns the live table, not a copy; callers must cast it to the nested dictionary
            // type before use.
            return this.messagesTable_;
        }

        #region InitializeTable

        private void InitializeTable_()
        {
            // When the policy has no such definition, this block is skipped and the table ends up
            // holding only global messages.
            PolicyDefinition policyDefMessages = DlpPolicyUtils.GetPolicyDefinition(this.dlpPolicy_.GetBody("$$$protector"), "$7-^$EndUserMsgs");
            if (policyDefMessages != null)
            {
                bool moreDefItems;
                uint moreDefItemsPos;
                PolicyDefinition moreDefItemsPolicyDef;
                // Reads only the first chunk, of at most 65535 items.
                IList<DefItem> defItems2 = this.policyManager_.GetAllDefItemsFirstChunk(
                                                                policyDefMessages.Id,
                                                                65535,
                                                                null,
                                                                out moreDefItems,
                                                                out moreDefItemsPos,
                                                                out moreDefItemsPolicyDef);
                foreach (DefItem defItem in defItems2)
                {
                    // Each item is a reference, and the table stores the item it points to.
                    DefItemRef reference = new DefItemRef(defItem);
                    DefItem targetDefItem = reference.TargetItem;
                    MessageCenterLayout layout = new MessageCenterLayout(targetDefItem);

                    // If the layout value names no enum member, Enum.Parse throws and the
                    // handler's construction fails.
                    TrayIconSources sourceKey = (TrayIconSources)Enum.Parse(typeof(TrayIconSources), layout["trayIconSource"]);
                    // Antivirus items in the policy are skipped entirely; only global antivirus
                    // messages are collected, and into avMessages_.
                    if (sourceKey != TrayIconSources.AntiVirus)
                    {
                        SecurityActions actionKey = (SecurityActions)
                            Enum.Parse(typeof(SecurityActions), layout["securityAction"]);

                        if (!this.messagesTable_.ContainsKey(sourceKey))
                            this.messagesTable_[sourceKey] = new Dictionary<SecurityActions, DefItem>();

                        (this.messagesTable_[sourceKey])[actionKey] = targetDefItem;
                    }
                }
            }

            //global messages
            Dictionary<TrayIconSources, Dictionary<SecurityActions, DefItem>> globalMessages =
                GetGlobalMessagesTable_();

            foreach (TrayIconSources source in globalMessages.Keys)
            {
                if (!this.messagesTable_.ContainsKey(source))
                    this.messagesTable_[source] = new Dictionary<SecurityActions, DefItem>();

                foreach (SecurityActions action in globalMessages[source].Keys)
                {
                    if (!(this.messagesTable_[source]).ContainsKey(action))//we want local values to have priority
                        this.messagesTable_[source][action] = globalMessages[source][action];
                }
            }
        }

        /// <summary>
        /// Iterates the messages to find global ones and returns them in a table.
        /// </summary>
        /// <returns></returns>
        private Dictionary<TrayIconSources, Dictionary<SecurityActions, DefItem>> GetGlobalMessagesTable_()
        {
            Dictionary<TrayIconSources, Dictionary<SecurityActions, DefItem>> table =
                new Dictionary<TrayIconSources, Dictionary<SecurityActions, DefItem>>();

            PolicyDefinition hierarchyDef;
            // Builds the text isGlobal="true", because Boolean.TrueString is "True" and is
            // lowercased here.
            string globalSearchString = string.Format("{0}=\"{1}\"", "isGlobal", Boolean.TrueString.ToLower());
            uint pos;
            bool moreDefItems;


            // Official messages arrive in chunks of 1000; later chunks are numbered from 1 and
            // reuse the pos and hierarchyDef returned by this first call.
            List<DefItem> officialMessages = new List<DefItem>(this.policyManager_.GetAllDefItemsFirstChunk(ReservedDefinitions.OfficialMessages, 1000, true, out moreDefItems, out pos, out hierarchyDef));
            uint defPosChunk = 0;
            while (moreDefItems)
            {
                defPosChunk++;
                officialMessages.AddRange(this.policyManager_.GetAllDefItems(hierarchyDef, 1000, defPosChunk, pos, true, null, out moreDefItems));
            }
            for (int i = 0; i < officialMessages.Count; i++)
            {
                // A plain substring test on the raw value filters out non-global messages before
                // any layout is parsed; only Basic layouts are then used.
                if (officialMessages[i].Value.Contains(globalSearchString))
                {
                    DefItem message = officialMessages[i];
                    MessageCenterLayout messageLayout = new MessageCenterLayout(message);

                    if (messageLayout.LayoutType == MessageCenterLayoutTypes.Basic)
                    {
                        TrayIconSources source = (TrayIconSources)Enum.Parse(typeof(TrayIconSources), messageLayout["trayIconSource"]);

                        if(source == TrayIconSources.AntiVirus)
                        {
                            // Each call appends, so a second call would add duplicates; the
                            // constructor makes the only call.
                            this.avMessages_.Add(message);
                        }
                        else
                        {
                            SecurityActions action = (SecurityActions)Enum.Parse(typeof(SecurityActions), messageLayout["securityAction"]);  
                            if (!table.ContainsKey(source))
                                table.Add(source, new Dictionary<SecurityActions, DefItem>());

                            // If two global messages share a source and action, the last one read
                            // wins.
                            table[source][action] = message;
                        }
                    }
                }
            }

            return table;
        }
        #endregion
    }
}
