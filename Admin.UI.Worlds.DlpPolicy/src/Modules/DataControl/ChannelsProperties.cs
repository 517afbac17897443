/*
 * Provides a Windows Forms property tab that edits a DLP policy's channel rules: which data they
 * cover (all data or one classification), and, per channel, a rule shown in a grid plus
 * destination-group rules kept out of the grid. The host sets Context and then calls Initialize.
 * Initialize loads the policy's rules, sorts them into grid rules, application-group rules and
 * per-channel destination groups, adds default Allow rules for channels not yet covered, and fills
 * the grid. The Open, Edit, Add and Remove handlers change the grid and the shared dictionaries,
 * BeforeSave checks the classification choice, and Save rewrites each rule's tag predicate and
 * messages before syncing them with the stored rule definition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using Caltavex.Common.Messaging;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Messaging;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Licensing;
using NM = Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	public class ChannelsProperties : UserControl, IPolicyPropertyTab
	{
		#region Ctor
		/// <summary>
		/// Resolves the policy manager from the common service registry and builds the end-user
		/// message synchronizer, loading its data at once. It leaves channels_ and securityFeature_
		/// unset, so the channel set comes only from the other constructor, which chains here.
		/// </summary>
		public ChannelsProperties()
		{
			InitializeComponent();
			IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");

			this.policyManager_ = serviceRegistry.GetService<IPolicyManager>("PolicyManager");

			// instantiate comboboxes classes
			synchronizer_ = new NM.LayoutComponentsSynchronizer(new NM.EndUserMessagesComponentsDataSource(policyManager_));
			synchronizer_.DataSource.LoadData();
			channelsConfig_ = DIUtils.GetComponent<ChannelsConfig>("ChannelsConfig");
		}

		/// <summary>
        /// Ctor for the channels properties page.
        /// </summary>
        /// <param name="channels">The channels available for create new blacklist rules.</param>
        /// <param name="showApplicationControl">True if we are in a context that should display the application control, false otherwise.</param>
        public ChannelsProperties(string feature, ICollection<Channels> channels, bool showApplicationControl, 
            ResourceManager resourceManager) : this()
        {
            channels_ = channels;
            showApplicationControl_ = showApplicationControl;
			securityFeature_ = feature;

            // Runs Localize at once, so resourceManager_ is set before TabName, Initialize or the
            // message cache need it.
            Localize(resourceManager);
        }
		#endregion

		#region IPolicyPropertyTab Members

		/// <summary>
		/// Stores the resource manager for later lookups (TabName, message boxes, dialogs) and sets
		/// the label, radio and button texts, then localizes the grid.
		/// </summary>
		public void Localize(ResourceManager resourceManager)
		{
			resourceManager_ = resourceManager;

			lblClassificationRulesHeader_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_CLASSIFICATION_RULES_HEADER_TEXT);
			rbAllData_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_ALL_DATA_RADIO_TEXT);
			rbSpecificClassification_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_SPECIFIC_CLASSIFICATION_RULE_TEXT);
			lblGridHeader_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_GRID_HEADER_TEXT);
			btnOpen_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_OPEN_BTN_TEXT);
			btnAddApplicationGroup_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_BUTTON_ADD_APP_GROUP);
			btnRemoveApplicationGroup_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_BUTTON_REMOVE_APP_GROUP);
			btnEditChannel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_EDIT_CHANNEL);

			ControlUtils.AdjustButtonsWidths(new LayoutXPButton[] { btnAddApplicationGroup_, btnRemoveApplicationGroup_ } );

			gridChannels_.Localize(resourceManager);
		}

		/// <summary>
		/// Write-only; Initialize recomputes readOnly_ from the policy's BuiltIn and ReadOnly
		/// flags, so a value set here before Initialize is overwritten.
		/// </summary>
		public bool Editable
		{
			set { readOnly_ = !value; }
		}

		public Control TabObject
		{
			get { return this; }
		}

		public string TabName
		{
			// Depends on resourceManager_, so Localize must have run first.
			get { return LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_TAB_NAME); }
		}

		public Dictionary<PolicyPropertiesContextItems, object> Context
		{
			set
			{
				// The dictionary indexer throws if the DlpPolicy key is absent, and "as" gives
				// null if the value is another type; Initialize dereferences policy_ right away.
				policy_ = value[PolicyPropertiesContextItems.DlpPolicy] as Common.Policy.DlpPolicy;
			}
		}

		/// <summary>
		/// Must run after Context and Localize. It builds the grid contents and resets
		/// displayedApplicationGroups_, destinationGroups_ and channelsWithDestGroups_, which the
		/// handlers and Save rely on.
		/// </summary>
		public void Initialize()
		{
			readOnly_ = policy_.BuiltIn || policy_.ReadOnly;
			displayedApplicationGroups_ = new Dictionary<object, DataSecurityRule>(new PolicyIdEqualityComparer());

            // A new policy has no stored rules, so every channel in channels_ gets a generated
            // default rule.
            ICollection<DataSecurityRule> policyRules = DlpPolicyUtils.IsNew(policy_) ? new DataSecurityRule[0] :
                DlpPolicyUtils.GetAllPolicySecurityRules(policy_, policyManager_);

			// Also fills destinationGroups_ and channelsWithDestGroups_ and removes handled
			// channels from channels_.
			List<DataSecurityRule> rules = GetChannelDefaultDsrs_(policyRules);

			// Sorts so that application-group rules come last and are ordered by group name; see
			// CompareDsrs_.
			rules.Sort(CompareDsrs_ );

			// The cache is filled from all policy rules, destination-group rules included, and is
			// shared with the grid and with every ChannelSettingsForm opened from this tab.
			messageCache_ = new EumMessageCache(policyManager_);
			messageCache_.Localize(resourceManager_);
            messageCache_.FillMessagesFromRules(policyRules);

			gridChannels_.ReadOnly = readOnly_;
			gridChannels_.Initialize(rules, channelsWithDestGroups_, GetLicensingInfo_(), synchronizer_, policyManager_, channelsConfig_, securityFeature_, messageCache_);
			gridChannels_.RuleDoubleClicked += new EventHandler<SecurityRulePropsGrid.DataSecurityRuleEventArgs>(gridChannels_RuleDoubleClicked_);

			// Data classification name
			SetDataClassification_(GetTagPredicate_(rules[0]));

			// Update button states
			UpdateControlStates_();

			if (!showApplicationControl_)
			{
				HideApplicationControl_();
			}
		}
		
		public void Activated()
		{
			return;
		}

		/// <summary>
		/// Blocks saving when "specific classification" is selected but no classification name is
		/// set. It shows an error box and moves focus to the name box; in every other case it
		/// returns true.
		/// </summary>
		public bool BeforeSave()
		{
			if (rbSpecificClassification_.Checked &&
				string.IsNullOrEmpty(txtClassificationName_.Text))
			{
				string caption = LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_MESSAGE_BOX_TITLE);
				string text = LocalizationUtils.GetString(resourceManager_, Strings.CHANNELS_PROPERTIES_CTRL_MESSAGE_BOX_TEXT);
				MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtClassificationName_.Focus();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gathers every rule (grid rules plus hidden destination-group rules) and resolves its
		/// messages. It replaces its tag predicate with the current classification choice and
		/// converts it to a DefItem. Existing stored rules are then edited or removed, and only the
		/// rules left over are inserted as new items.
		/// </summary>
		public void Save()
		{
			List<DefItem> ruleItems = new List<DefItem>();

            // Get messages per channels
            Dictionary<object, DefItem> itemIdsTable;
            // itemIdsTable maps message ids to the freshly loaded message items;
            // UpdateRuleMessages_ uses it to swap in current instances of unchanged custom
            // messages.
            Dictionary<Channels, Dictionary<SecurityActions, DefItem>> globalMessagesTable = GetEndUserMessages_(out itemIdsTable);

            List<DataSecurityRule> rules = new List<DataSecurityRule>(gridChannels_.GetAllRules());

            // Destination-group rules never appear in the grid, so they are appended here to be
            // saved with the others.
            foreach (List<DataSecurityRule> dsrList in destinationGroups_.Values)
            {
                rules.AddRange(dsrList);
            }

			// Channel targets of the rules
			Channels channel;
            // Modify rules...
            foreach (DataSecurityRule rule in rules)
            {
                UpdateRuleMessages_(rule, itemIdsTable, globalMessagesTable, out channel);
                // Every rule is stamped with the current policy name, whether it was loaded or
                // generated.
                rule.PolicyName = this.policy_.Name;

                // Remove the optional tag predicate
                BasePredicate classificationPredicate = null;
                // Only the first Tag child is removed; the loop stops at the first match.
                foreach (BasePredicate bp in rule.Predicate.Children)
                {
                    if (PredicateTypes.Tag == bp.Type)
                    {
                        classificationPredicate = bp;
                        break;
                    }
                }
                if (classificationPredicate != null)
                {
                    rule.Predicate.Children.Remove(classificationPredicate);
                }

                // Add the specific tag predicate
                classificationPredicate = txtClassificationName_.Tag as BasePredicate;
                if (classificationPredicate != null && rbSpecificClassification_.Checked)
                {
                    rule.Predicate.Children.Add(classificationPredicate);
                }
				ruleItems.Add(rule.ToDefItem());
            }

			PolicyDefinition rulesDefinition = DlpPolicyUtils.GetPolicyDefinition(policy_, securityFeature_, "$7-^$SecRules");

            // Update/Delete exisitng DSRs
            UpdateExistingDataSecurityRules_(ruleItems, rulesDefinition);

			// Insert new Chnnel rules into policy
            foreach (DefItem item in ruleItems)
            {
                // Each remaining item is linked into the rules definition through a new DefItemRef
                // whose TargetItem is that item.
                DefItemRef defItemRef = new DefItemRef(rulesDefinition);
                defItemRef.TargetItem = item;
            }
		}

		public void SaveCompleted()
		{
			return;
		}

		public string HelpTopic { get; set; }
		public string ChannelHelpTopicPrefix { get; set; }
		
		public bool IsForceAllowed
		{
			get { return true; }
		}

		public event EventHandler SettingsChanged;
		#endregion // IPolicyPropertyTab Members

        /// <summary>
        /// Builds one default rule per channel: Allow, no event action, no monitoring. The rule's
        /// predicate is an And complex predicate holding a single Channel context predicate.
        /// Channel names are looked up as context values by channel id, and one rule is made per
        /// returned item, so the result has as many rules as items found, not necessarily
        /// channels.Count.
        /// </summary>
        public static List<DataSecurityRule> GenerateChannelDsr(ICollection<Channels> channels, IPolicyManager policyManager)
        {
            // Get the combo boxes definitions
            PolicyDefinition securityRuleDef = policyManager.GetDefMetadata(ReservedDefinitions.DataSecurityRules);
            PolicyDefinition ctxtParamDef = policyManager.GetDefMetadata(ReservedDefinitions.ContextParameters);
            PolicyDefinition predicateOpDef = policyManager.GetDefMetadata(ReservedDefinitions.PredicateOperators);

            List<object> channelIds = new List<object>(channels.Count);

            foreach (Channels x in channels)
            {
                channelIds.Add(x);
            }

            // Generating the channels names
            PolicyDefinition channelDef;
            IList<DefItem> channelNames = policyManager.GetDefItems(
                ReservedDefinitions.ContextValues, channelIds, null, false, out channelDef);

            List<DataSecurityRule> rules = new List<DataSecurityRule>(channels.Count);
            foreach (DefItem channelItem in channelNames)
            {
                rules.Add(CreateRuleFromChannel_(channelItem, securityRuleDef, ctxtParamDef, 
                    channelItem.Definition, predicateOpDef));
            }

            return rules;
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Subscribed on load instead of in the constructor; Initialize sets button states
			// itself through UpdateControlStates_.
			this.gridChannels_.SelectionChanged += 
				new EventHandler(gridChannels_SelectionChanged_);
		}

        /// <summary>
        /// Reads all stored rule items in pages of CHUNK_SIZE, using queryId 1, 2, … after the
        /// first chunk. Each stored item whose id matches a kept item is replaced by it and
        /// recorded as an edit; stored items with no match are removed from the definition.
        /// Example: stored ids {A, B} and kept {A, C} give A edited, B removed, and C left in
        /// rulesToKeep for Save to insert.
        /// </summary>
        private void UpdateExistingDataSecurityRules_(ICollection<DefItem> rulesToKeep, PolicyDefinition dataSecuritRulesDef)
        {
            bool moreItems;
            uint totalRecords;
            uint queryId = 0;

            List<DefItem> existingRules = new List<DefItem>(policyManager_.GetAllDefItemsFirstChunk(dataSecuritRulesDef,
                CHUNK_SIZE, null, out moreItems, out totalRecords));

            while (moreItems)
            {
                queryId++;
                existingRules.AddRange(policyManager_.GetAllDefItems(dataSecuritRulesDef, CHUNK_SIZE, queryId,
                    totalRecords, true, null, out moreItems));
            }

            foreach (DefItem existingRule in existingRules)
            {
                DefItemRef defItemRef = new DefItemRef(existingRule);
                bool itemMatched = false;

                foreach (DefItem ri in rulesToKeep)
                {
                    if (DlpPolicyUtils.CompareIds(ri.Id, defItemRef.TargetItem.Id))
                    {
                        defItemRef.TargetItem = ri;

                        // Update definition before inserting to modifications descriptor
                        defItemRef.ToDefItem().Definition = dataSecuritRulesDef;
                        dataSecuritRulesDef.ModificationsDescriptor.EditItem(defItemRef.ToDefItem());
                        // move on
                        rulesToKeep.Remove(ri);
                        itemMatched = true;
                        break;
                    }
                }

                if (!itemMatched)
                {
                    defItemRef.ToDefItem().RemoveFromDefinition();
                }
            }
        }

        /// <summary>
        /// Sets the rule's end-user message and returns its channel. A rule with no message gets
        /// the global message for its channel and action, if one exists; otherwise it stays null. A
        /// custom message with an id that is not dirty is replaced by the freshly loaded item with
        /// that id. Dirty or unknown messages are kept as edited.
        /// </summary>
        private static void UpdateRuleMessages_(DataSecurityRule rule,
            IDictionary<object, DefItem> messagesItems,
            IDictionary<Channels, Dictionary<SecurityActions, DefItem>> globalMessagesTable,
            out Channels channel)
        {
            channel = RulesUtils.GetRelatedChannel(rule);

            if (null == rule.Message) // no user message
            {
                Dictionary<SecurityActions, DefItem> securityActionsMessageTable;
                DefItem message;
                if (globalMessagesTable.TryGetValue(channel, out securityActionsMessageTable) &&
                    securityActionsMessageTable.TryGetValue(rule.Action, out message))
                {
                    rule.Message = message;
                }
            }
            else // custom user message
            {
                DefItem clone;
                if (null != rule.Message.Id && !rule.Message.IsDirty &&
                    messagesItems.TryGetValue(rule.Message.Id, out clone))
                {
                    rule.Message = clone;
                }
            }
        }

		/// <summary>
		/// Sets control states from readOnly_, the grid selection and the radio choice. Edit needs
		/// a selected rule whose channel has advanced settings. Remove needs a selected
		/// application-group rule, and Add only needs edit rights. The classification box is
		/// enabled only for "specific classification", and Open follows that radio whatever
		/// readOnly_ is, because the dialog itself receives readOnly_.
		/// </summary>
		private void UpdateControlStates_()
		{
			DataSecurityRule selectedRule = gridChannels_.SelectedRule;
			bool ruleSelected = (null != selectedRule);
			bool customChannel = ruleSelected && IsCustomChannel_(selectedRule);

			btnEditChannel_.Enabled = !this.readOnly_ && ruleSelected && ChannelContainsAdvancedSettings_(selectedRule);

			btnRemoveApplicationGroup_.Enabled = (this.readOnly_ ? false : customChannel);
			btnAddApplicationGroup_.Enabled = !this.readOnly_;

			this.gridChannels_.ReadOnly = readOnly_;
			this.rbAllData_.Enabled = !readOnly_;
			this.rbSpecificClassification_.Enabled = !readOnly_;
			this.txtClassificationName_.Enabled = !readOnly_ && rbSpecificClassification_.Checked;
			this.btnOpen_.Enabled = rbSpecificClassification_.Checked;
		}

        private static bool ChannelContainsAdvancedSettings_(DataSecurityRule rule)
        {
            Channels channel = RulesUtils.GetRelatedChannel(rule);
			return ChannelContainsAdvancedSettings_(channel);
        }

		/// <summary>
		/// Applications, Instant_Messaging, Peer_To_Peer and Ports have no settings dialog; every
		/// other channel does. Both the Edit button state and EditSelectedChannel_ use this.
		/// </summary>
		private static bool ChannelContainsAdvancedSettings_(Channels channel)
		{
			switch (channel)
			{
				case Channels.Applications:
				case Channels.Instant_Messaging:
				case Channels.Peer_To_Peer:
				case Channels.Ports:
					return false;
			}
			return true;
		}
        private void gridChannels_SelectionChanged_(object sender, EventArgs e)
        {
            // In read-only mode the states set by Initialize are left unchanged on selection.
            if (readOnly_)
            {
                return;
            }

            UpdateControlStates_();
        }

		/// <summary>
		/// Returns the first Tag child of the rule's predicate, or null when there is none or it is
		/// not a TagPredicate.
		/// </summary>
		private static TagPredicate GetTagPredicate_(DataSecurityRule rule)
		{
			foreach (BasePredicate bp in rule.Predicate.Children)
			{
				if (PredicateTypes.Tag == bp.Type)
				{
					return bp as TagPredicate;
				}
			}
			return null;
		}

        /// <summary>
        /// Loads all redirect-message items in pages of 100 and keeps only those whose layout type
        /// matches this tab's feature. It indexes them by channel and action, and separately by
        /// item id. A later item for the same channel and action overwrites an earlier one.
        /// Enum.Parse throws ArgumentException if a layout's "channel" or "securityAction" value is
        /// not a member name.
        /// </summary>
        private Dictionary<Channels, Dictionary<SecurityActions, DefItem>> GetEndUserMessages_(out Dictionary<object, DefItem> itemIdsTable)
        {
            Dictionary<Channels, Dictionary<SecurityActions, DefItem>> messagesTable =
				new Dictionary<Channels, Dictionary<SecurityActions, DefItem>>();

            itemIdsTable = new Dictionary<object, DefItem>();
            bool moreItems;
            uint queryId = 0;

            // Get all items
            uint totalRecords;
            PolicyDefinition messagesDef;
            List<DefItem> messageItems = new List<DefItem>(policyManager_.GetAllDefItemsFirstChunk(
                ReservedDefinitions.RedirectMessages, 100, true, out moreItems, out totalRecords, out messagesDef));

            while (moreItems)
            {
                queryId++;
                messageItems.AddRange(policyManager_.GetAllDefItems(messagesDef, 100, queryId,
                    totalRecords, true, true, out moreItems));
            }

            MessageCenterLayoutTypes layoutPurpose =
                MessageCenterLayoutUtils.ConvertFeatureToLayoutType(securityFeature_);

            // Fill table
            foreach (DefItem item in messageItems)
            {
                MessageCenterLayout messageCenterLayout = new MessageCenterLayout(item);

                if (messageCenterLayout.LayoutType == layoutPurpose)
                {
                    Channels channel = (Channels)Enum.Parse(typeof(Channels), messageCenterLayout["channel"]);
                    SecurityActions action = (SecurityActions)Enum.Parse(typeof(SecurityActions), messageCenterLayout["securityAction"]);

                    if (!messagesTable.ContainsKey(channel))
                    {
                        messagesTable[channel] = new Dictionary<SecurityActions, DefItem>();
                    }
                    messagesTable[channel][action] = item;

                    itemIdsTable[item.Id] = item;
                }
            }
            return messagesTable;
        }

        /// <summary>
        /// Lazily fetches the licensing service once. Initialize calls this, so licensingInfo_ is
        /// already set when EditSelectedChannel_ passes the field directly.
        /// </summary>
        private ILicensingInfo GetLicensingInfo_()
        {
            if (licensingInfo_ == null)
            {
                IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");

                licensingInfo_ = serviceRegistry.GetService<ILicensingInfo>();
            }
            return licensingInfo_;
        }

        // Returns a List <Types> of DSR's, and updates destinationGroups_ and channelsWithDestGroups_
        // Channels which appear in DSR's are removed from channels_
        private List<DataSecurityRule> GetChannelDefaultDsrs_(IEnumerable<DataSecurityRule> policyRules)
        {
            // these are all the rules defined explicitly in the policy (in addition to channels chosen from the
            // "add new blacklist channel" dialog box).
            List<DataSecurityRule> rules = new List<DataSecurityRule>();

            // Both collections are rebuilt on each call; channelsWithDestGroups_ keeps channels in
            // the order their first blacklist rule is met.
            destinationGroups_ = new Dictionary<Channels, List<DataSecurityRule>>();
            channelsWithDestGroups_ = new List<Channels>();

            foreach (DataSecurityRule dsr in policyRules)
            {
                // A rule with a blacklist complex predicate is a destination-group rule; it is
                // kept per channel and not shown in the grid.
                bool blacklist = (null != RulesUtils.GetBlacklistComplexPredicate(dsr));
                foreach (BasePredicate bp in dsr.Predicate.Children)
                {
                    if (PredicateTypes.Context == bp.Type)
                    {
                        ContextPredicate cp = (ContextPredicate)bp;
                        // Context predicates without values are skipped; only Values[0] is read
                        // below.
                        if (null == cp.Values || 0 == cp.Values.Count) continue;

                        if (DlpPolicyUtils.CompareIds(cp.ParameterValuesDefinition.Id, ReservedDefinitions.Applications))
                        {
                            // Applications context - application control
                            rules.Add(dsr);
                            // Keyed by the application group id; Dictionary.Add throws if two
                            // rules name the same first group.
                            displayedApplicationGroups_.Add(cp.Values[0].Id, dsr);
                            continue;
                        }

                        // Enum.Parse throws if the context value is not a Channels member name.
                        Channels channel = (Channels)Enum.Parse(typeof(Channels), cp.Values[0].Value);

                        if (blacklist)
                        {
                            // keep track of the destination groups.
                            List<DataSecurityRule> dsrs;
                            if (!destinationGroups_.TryGetValue(channel, out dsrs))
                            {
                                channelsWithDestGroups_.Add(channel);
                                dsrs = new List<DataSecurityRule>();
                                destinationGroups_.Add(channel, dsrs);
                            }
                            dsrs.Add(dsr);
                        }
                        else // need to remove the specific channels handled by the dlp policy
                            if (channels_.Contains(channel))
                            {
                                rules.Add(dsr);
                                channels_.Remove(channel);
                            }
                    }
                }
            }

            if (0 == channels_.Count)
            {
                return rules;
            }

            // Channels not covered by any stored rule get generated default rules.
            rules.AddRange(GenerateChannelDsr(channels_, policyManager_));
            return rules;
        }

        /// <summary>
        /// Builds an Allow rule for one application group, shaped like CreateRuleFromChannel_ but
        /// with values from the Applications definition. IsCustomChannel_ recognizes that shape,
        /// which enables the Remove button for it. Unlike the static builder, it converts each part
        /// to a DefItem as it goes.
        /// </summary>
        private DataSecurityRule GenerateGroupChannelRule_(object groupId)
        {
            // Get the combo boxes definitions
            PolicyDefinition securityRuleDef = policyManager_.GetDefMetadata(ReservedDefinitions.DataSecurityRules);
            PolicyDefinition ctxtParamDef = policyManager_.GetDefMetadata(ReservedDefinitions.ContextParameters);
            PolicyDefinition predicateOpDef = policyManager_.GetDefMetadata(ReservedDefinitions.PredicateOperators);

            // Context
            ContextPredicate ctxtPredicate = new ContextPredicate(ctxtParamDef);

            ctxtPredicate.ContextParameter = "Channel";
            ctxtPredicate.CompareMode = CompareModes.Equals; // Values[0].Id == "Channel"
            ctxtPredicate.ConditionalOperator = ConditionalOperators.Or;
            ctxtPredicate.ParameterValuesDefinition =
                policyManager_.GetDefMetadata(ReservedDefinitions.Applications);
            // Takes the first item returned for the group id; the lookup must find it, or indexing
            // [0] throws.
            DefItem groupItem = policyManager_.GetDefItems(ctxtPredicate.ParameterValuesDefinition,
                new[] { groupId }, null, false )[0];
            ctxtPredicate.Values.Add(groupItem);

            ctxtPredicate.ToDefItem(); // needed for ctxtValPredicate

            // Complex
            ComplexPredicate complexPredicate = new ComplexPredicate(predicateOpDef);
            complexPredicate.Children.Add(ctxtPredicate);
            complexPredicate.Operator = PredicateOps.And;
            complexPredicate.ToDefItem(); // needed for rule

            // DSR
            DataSecurityRule dsr = new DataSecurityRule(securityRuleDef);
            dsr.Predicate = complexPredicate;
            dsr.Action = SecurityActions.Allow;
            dsr.EventAction = EventActions.None;
            dsr.MonitoringLevel = MonitoringLevels.None;
            dsr.ToDefItem();

            return dsr;
        }

		/// <summary>
		/// Assembles one channel rule: a Channel context predicate equal to channelItem, wrapped in
		/// an And complex predicate, with Allow action and no event or monitoring.
		/// </summary>
		private static DataSecurityRule CreateRuleFromChannel_(
            DefItem channelItem, PolicyDefinition securityRuleDef, PolicyDefinition ctxtDef,
            PolicyDefinition channelDef, PolicyDefinition complexDef)
        {
            // Context
            ContextPredicate ctxtPredicate = new ContextPredicate(ctxtDef);

            ctxtPredicate.ContextParameter = "Channel";
            ctxtPredicate.CompareMode = CompareModes.Equals; // Values[0].Id == "Channel"
            ctxtPredicate.ConditionalOperator = ConditionalOperators.Or;
            ctxtPredicate.ParameterValuesDefinition = channelDef;  
			
            ctxtPredicate.Values.Add(channelItem);

            // Complex
            ComplexPredicate complexPredicate = new ComplexPredicate(complexDef);
            complexPredicate.Children.Add(ctxtPredicate);
            complexPredicate.Operator = PredicateOps.And;

            // DSR
            DataSecurityRule dsr = new DataSecurityRule(securityRuleDef);
            dsr.Predicate = complexPredicate;
            dsr.Action = SecurityActions.Allow;
            dsr.EventAction = EventActions.None;
            dsr.MonitoringLevel = MonitoringLevels.None;

            return dsr;
        }

		private void SetDataClassification_(TagPredicate tagPredicate)
		{
			// Specific classification is selected only when a tag predicate with a rule exists.
			// The predicate (possibly null) is kept in the text box's Tag for btnOpen_Click_ and
			// Save.
			rbAllData_.Checked = ((null == tagPredicate) || (null == tagPredicate.Rule));
			rbSpecificClassification_.Checked = !rbAllData_.Checked;
			if (rbSpecificClassification_.Checked)
			{
				txtClassificationName_.Text = tagPredicate.Rule.Tag;
			}
			txtClassificationName_.Tag = tagPredicate;
		}

		/// <summary>
		/// Sort comparison: application-group rules sort after all others and among themselves by
		/// group name, which is looked up through the policy manager. Other rules compare by
		/// channel value, with 15 added to values above 5 except Ports. For example, if Ports were
		/// 8 and another channel 6, that channel becomes 21 and Ports stays 8, so Ports sorts
		/// first.
		/// </summary>
		private int CompareDsrs_(DataSecurityRule x, DataSecurityRule y)
		{
			string xRes;
			string yRes;
			Channels xChanel = RulesUtils.GetRelatedChannel(x, out xRes );
			Channels yChanel = RulesUtils.GetRelatedChannel(y, out yRes );

			if (xChanel == Channels.Applications && yChanel != Channels.Applications)
				return 1;
			if (xChanel != Channels.Applications && yChanel == Channels.Applications)
				return -1;
			if (xChanel == Channels.Applications && yChanel == Channels.Applications)
			{
				PolicyDefinition policyDef;
				xRes = policyManager_.GetDefItems(
					ReservedDefinitions.Applications, new object[] { xRes }, null, false, out policyDef )[0].Name;
				yRes = policyManager_.GetDefItems(
					ReservedDefinitions.Applications, new object[] { yRes }, null, false, out policyDef )[0].Name;
				return string.Compare(xRes, yRes);
			}

			int intX = (int) xChanel;
			int intY = (int) yChanel;
			if (intX > 5 && xChanel != Channels.Ports )
				intX += 15;
			if (intY > 5 && yChanel != Channels.Ports )
				intY += 15;

			return intX - intY;
		}

        private void gridChannels_RuleDoubleClicked_(object sender, SecurityRulePropsGrid.DataSecurityRuleEventArgs e)
        {
            EditSelectedChannel_(e.Rule);
        }

        private void btnEditChannel_Click_(object sender, EventArgs e)
		{
            EditSelectedChannel_(gridChannels_.SelectedRule);
        }

        /// <summary>
        /// Opens the settings dialog for a rule whose channel has advanced settings, unless the tab
        /// is read-only. The channel's destination-group list is created if missing, so the dialog
        /// always gets a list. On OK the destination list and grid rule are replaced, and
        /// channelsWithDestGroups_ and the grid's flag are updated to match.
        /// </summary>
        private void EditSelectedChannel_(DataSecurityRule rule)
        {
            // In read-only mode - no values are to be changed
            if (readOnly_)
            {
                return;
            }

            Channels channel = RulesUtils.GetRelatedChannel(rule);

            if (!ChannelContainsAdvancedSettings_(channel))
            {
                return;
            }

            List<DataSecurityRule> destinationDSRs;
            if (!destinationGroups_.TryGetValue(channel, out destinationDSRs))
            {
                destinationDSRs = new List<DataSecurityRule>();
                destinationGroups_.Add(channel, destinationDSRs);
            }

            DataControlPolicyTabs supportedTabs = GetAdvancedSettingsTabs_(channel);
            using (ChannelSettingsForm channelForm = new ChannelSettingsForm(
                rule, destinationDSRs, supportedTabs, policyManager_, channelsConfig_,
                licensingInfo_, messageCache_, policy_.Name, synchronizer_, securityFeature_))
            {
                channelForm.Localize(resourceManager_);
                channelForm.ShowInTaskbar = false;
                channelForm.StartPosition = FormStartPosition.CenterScreen;
                if (channelForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Update destination groups
                destinationGroups_[channel] = channelForm.DestinationRules;
                // Update grid
                gridChannels_.ReplaceRule(channelForm.MainRule, rule);

                bool hasDestGroups = (0 < channelForm.DestinationRules.Count);
                gridChannels_.SetHasDestinationGroupsFlag(channelForm.MainRule, hasDestGroups);
                if (!hasDestGroups)
                {
                    channelsWithDestGroups_.Remove(channel);
                }
                else if (!channelsWithDestGroups_.Contains(channel))
                {
                    channelsWithDestGroups_.Add(channel);
                }
            }
        }

        /// <summary>
        /// Every channel gets the General and DestinationGroups tabs; Office_365 also gets
        /// AdditionalSettings.
        /// </summary>
        private static DataControlPolicyTabs GetAdvancedSettingsTabs_(Channels channel)
		{
			DataControlPolicyTabs supportedTabs = DataControlPolicyTabs.General | DataControlPolicyTabs.DestinationGroups;
			if (Channels.Office_365 == channel)
			{
				supportedTabs |= DataControlPolicyTabs.AdditionalSettings;
			}
			return supportedTabs;
		}

		/// <summary>
		/// Opens the classification picker with the current classification preselected. On OK it
		/// shows the chosen tag and stores it in the text box's Tag, reusing the existing
		/// TagPredicate or creating one from the TagPredicate definition; Save later reads that
		/// predicate. Cancel leaves everything unchanged.
		/// </summary>
		private void btnOpen_Click_(object sender, EventArgs e)
		{
			using (ClassificationSelectionDialog classificationDialog = new ClassificationSelectionDialog())
			{
				object selectedRuleId = null;

				if (txtClassificationName_.Tag != null)
				{
					TagPredicate tag = (txtClassificationName_.Tag as TagPredicate);
					if (tag != null && tag.Rule != null)
					{
						selectedRuleId = tag.Rule.Id;
					}
				}

				classificationDialog.Init(readOnly_, selectedRuleId);
				classificationDialog.Localize(resourceManager_);

				if (classificationDialog.ShowDialog() == DialogResult.OK)
				{
					ClassificationRule classificationRule = classificationDialog.SelectedClassification; //new "defined" classification
					txtClassificationName_.Text = classificationRule.Tag;
					TagPredicate tagPredicate = txtClassificationName_.Tag as TagPredicate;
					if (null == tagPredicate)
					{
						PolicyDefinition tagDefinition = policyManager_.GetDefMetadata(ReservedDefinitions.TagPredicate);
						tagPredicate = new TagPredicate(tagDefinition);
					}
					tagPredicate.Rule = classificationRule;
					txtClassificationName_.Tag = tagPredicate;
				}
			}
		}

        /// <summary>
        /// Both radio buttons use this handler, so toggling either refreshes the classification box
        /// and Open button.
        /// </summary>
        private void radioButton_CheckedChanged_(object sender, EventArgs e)
        {
			UpdateControlStates_();
        }

		/// <summary>
		/// The picker gets the ids already displayed. Each chosen group gets a new rule recorded in
		/// displayedApplicationGroups_. The new rules and the current grid rules are re-sorted and
		/// the grid is rebuilt, so application groups stay last and ordered by name.
		/// </summary>
		private void btnAddApplicationGroup_Click_(object sender, EventArgs e)
		{
			ApplicationGroupPicker picker = new ApplicationGroupPicker();
			picker.Init(this.policyManager_, this.resourceManager_, displayedApplicationGroups_.Keys);
            if (picker.ShowDialog() != DialogResult.OK)
			{
				return;
			}

            List<DataSecurityRule> rules = new List<DataSecurityRule>();

            IDictionary<object, string> selectedGroups = picker.GetSelectedGroups();
            foreach (object groupId in selectedGroups.Keys)
            {
                DataSecurityRule toAdd = GenerateGroupChannelRule_(groupId);

                displayedApplicationGroups_.Add(groupId, toAdd);
                rules.Add(toAdd);
            }

            rules.AddRange(gridChannels_.GetAllRules());
            rules.Sort(CompareDsrs_);

            gridChannels_.Clear();
            
            gridChannels_.AddRules(rules, channelsWithDestGroups_, GetLicensingInfo_());
		}

		/// <summary>
		/// True only for a rule with a Channel context predicate whose values come from the
		/// Applications definition, the shape GenerateGroupChannelRule_ builds; null gives false.
		/// </summary>
		private static bool IsCustomChannel_(DataSecurityRule rule)
		{
			if (rule == null)
			{
				return false;
			}

			foreach (BasePredicate predicate in rule.Predicate.Children)
			{
				if (PredicateTypes.Context == predicate.Type)
				{
					ContextPredicate child = (ContextPredicate)predicate;
					if ("Channel" == child.ContextParameter &&
						DlpPolicyUtils.CompareIds( ReservedDefinitions.Applications, child.ParameterValuesDefinition.Id ))
					{
						return true;
					}
				}
			}
			return false;
		}

		private void btnRemoveApplicationGroup_Click_(object sender, EventArgs e)
		{
			DataSecurityRule rule = gridChannels_.SelectedRule;
			if (rule == null)
			{
				return;
			}

			// Finds the group by rule reference; the break is required because removing from a
			// Dictionary during enumeration invalidates the enumerator.
			foreach (KeyValuePair<object, DataSecurityRule> entry in displayedApplicationGroups_)
			{
				if (entry.Value == rule)
				{
					displayedApplicationGroups_.Remove(entry.Key);
					break;
				}
			}

			// The rule leaves the grid, so Save no longer includes it and
			// UpdateExistingDataSecurityRules_ deletes its stored item.
			gridChannels_.RemoveRule(rule);
		}

		/// <summary>
		/// Only the two buttons are hidden; application-group rules already in the policy still
		/// load and show in the grid.
		/// </summary>
		private void HideApplicationControl_()
		{
			btnAddApplicationGroup_.Visible = false;
			btnRemoveApplicationGroup_.Visible = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Lays out the controls in grid-bag cells. It starts with "all data" checked and the
		/// classification box and Open button disabled, until Initialize and UpdateControlStates_
		/// set real states.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblClassificationRulesHeader_ = new System.Windows.Forms.Label();
			this.txtClassificationName_ = new System.Windows.Forms.TextBox();
			this.rbSpecificClassification_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.rbAllData_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.btnOpen_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.lblGridHeader_ = new System.Windows.Forms.Label();
			this.gridChannels_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.SecurityRulePropsGrid();
			this.panelBottomButtons_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.lblPlaceHolder_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.btnEditChannel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnRemoveApplicationGroup_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnAddApplicationGroup_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.panelBottomButtonsLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
			this.panelBottomButtons_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelBottomButtonsLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// mainGridBagLayout_
			// 
			this.mainGridBagLayout_.ContainerControl = this;
			// 
			// lblClassificationRulesHeader_
			// 
			this.lblClassificationRulesHeader_.AutoSize = true;
			this.mainGridBagLayout_.SetConstraints(this.lblClassificationRulesHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 0, 10), 0, 0, false));
			this.lblClassificationRulesHeader_.Location = new System.Drawing.Point(10, 10);
			this.lblClassificationRulesHeader_.Name = "lblClassificationRulesHeader_";
			this.lblClassificationRulesHeader_.Size = new System.Drawing.Size(80, 13);
			this.lblClassificationRulesHeader_.TabIndex = 0;
			this.lblClassificationRulesHeader_.Text = "Data to control:";
			// 
			// txtClassificationName_
			// 
			this.mainGridBagLayout_.SetConstraints(this.txtClassificationName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
			this.txtClassificationName_.Enabled = false;
			this.txtClassificationName_.Location = new System.Drawing.Point(181, 51);
			this.mainGridBagLayout_.SetMinimumSize(this.txtClassificationName_, new System.Drawing.Size(167, 20));
			this.txtClassificationName_.Name = "txtClassificationName_";
			this.mainGridBagLayout_.SetPreferredSize(this.txtClassificationName_, new System.Drawing.Size(167, 20));
			this.txtClassificationName_.ReadOnly = true;
			this.txtClassificationName_.Size = new System.Drawing.Size(249, 20);
			this.txtClassificationName_.TabIndex = 3;
			// 
			// rbSpecificClassification_
			// 
			this.rbSpecificClassification_.AutoSize = true;
			this.mainGridBagLayout_.SetConstraints(this.rbSpecificClassification_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this.rbSpecificClassification_.Location = new System.Drawing.Point(10, 53);
			this.rbSpecificClassification_.Name = "rbSpecificClassification_";
			this.rbSpecificClassification_.Size = new System.Drawing.Size(161, 17);
			this.rbSpecificClassification_.TabIndex = 2;
			this.rbSpecificClassification_.Text = "rbSpecificClassification_";
			this.rbSpecificClassification_.UseVisualStyleBackColor = true;
			this.rbSpecificClassification_.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged_);
			// 
			// rbAllData_
			// 
			this.rbAllData_.AutoSize = true;
			this.rbAllData_.Checked = true;
			this.mainGridBagLayout_.SetConstraints(this.rbAllData_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this.rbAllData_.Location = new System.Drawing.Point(10, 33);
			this.rbAllData_.Name = "rbAllData_";
			this.rbAllData_.Size = new System.Drawing.Size(87, 17);
			this.rbAllData_.TabIndex = 1;
			this.rbAllData_.TabStop = true;
			this.rbAllData_.Text = "rbAllData_";
			this.rbAllData_.UseVisualStyleBackColor = true;
			this.rbAllData_.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged_);
			// 
			// btnOpen_
			// 
			this.btnOpen_.AutoSize = true;
			this.mainGridBagLayout_.SetConstraints(this.btnOpen_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.btnOpen_.Enabled = false;
			this.btnOpen_.HGap = 15;
			this.btnOpen_.Location = new System.Drawing.Point(440, 50);
			this.btnOpen_.Name = "btnOpen_";
			this.btnOpen_.Size = new System.Drawing.Size(86, 23);
			this.btnOpen_.TabIndex = 8;
			this.btnOpen_.Text = "btnOpen_";
			this.btnOpen_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.btnOpen_.Click += new System.EventHandler(this.btnOpen_Click_);
			// 
			// lblGridHeader_
			// 
			this.lblGridHeader_.AutoSize = true;
			this.mainGridBagLayout_.SetConstraints(this.lblGridHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 0, 10), 0, 0, false));
			this.lblGridHeader_.Location = new System.Drawing.Point(10, 83);
			this.lblGridHeader_.Name = "lblGridHeader_";
			this.lblGridHeader_.Size = new System.Drawing.Size(185, 13);
			this.lblGridHeader_.TabIndex = 9;
			this.lblGridHeader_.Text = "Channels where this data is restricted:";
			// 
			// gridChannels_
			// 
			this.mainGridBagLayout_.SetConstraints(this.gridChannels_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 3, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 5), 0, 0, false));
			this.gridChannels_.Location = new System.Drawing.Point(10, 106);
			this.mainGridBagLayout_.SetMinimumSize(this.gridChannels_, new System.Drawing.Size(429, 232));
			this.gridChannels_.Name = "gridChannels_";
			this.mainGridBagLayout_.SetPreferredSize(this.gridChannels_, new System.Drawing.Size(429, 232));
			this.gridChannels_.Size = new System.Drawing.Size(516, 210);
			this.gridChannels_.TabIndex = 10;
			// 
			// panelBottomButtons_
			// 
			this.mainGridBagLayout_.SetConstraints(this.panelBottomButtons_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 5), 0, 0, false));
			this.panelBottomButtons_.Controls.Add(this.lblPlaceHolder_);
			this.panelBottomButtons_.Controls.Add(this.btnEditChannel_);
			this.panelBottomButtons_.Controls.Add(this.btnRemoveApplicationGroup_);
			this.panelBottomButtons_.Controls.Add(this.btnAddApplicationGroup_);
			this.panelBottomButtons_.Location = new System.Drawing.Point(10, 321);
			this.mainGridBagLayout_.SetMinimumSize(this.panelBottomButtons_, new System.Drawing.Size(516, 26));
			this.panelBottomButtons_.Name = "panelBottomButtons_";
			this.mainGridBagLayout_.SetPreferredSize(this.panelBottomButtons_, new System.Drawing.Size(516, 26));
			this.panelBottomButtons_.PreferredSize = new System.Drawing.Size(516, 26);
			this.panelBottomButtons_.Size = new System.Drawing.Size(516, 26);
			this.panelBottomButtons_.TabIndex = 11;
			// 
			// lblPlaceHolder_
			// 
			this.lblPlaceHolder_.AutoSize = true;
			this.panelBottomButtonsLayout_.SetConstraints(this.lblPlaceHolder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblPlaceHolder_.Location = new System.Drawing.Point(385, 13);
			this.panelBottomButtonsLayout_.SetMinimumSize(this.lblPlaceHolder_, new System.Drawing.Size(0, 13));
			this.lblPlaceHolder_.Name = "lblPlaceHolder_";
			this.panelBottomButtonsLayout_.SetPreferredSize(this.lblPlaceHolder_, new System.Drawing.Size(0, 13));
			this.lblPlaceHolder_.Size = new System.Drawing.Size(0, 13);
			this.lblPlaceHolder_.TabIndex = 3;
			// 
			// btnEditChannel_
			// 
			this.btnEditChannel_.AutoSize = true;
			this.panelBottomButtonsLayout_.SetConstraints(this.btnEditChannel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnEditChannel_.HGap = 15;
			this.btnEditChannel_.Location = new System.Drawing.Point(395, 3);
			this.btnEditChannel_.Name = "btnEditChannel_";
			this.btnEditChannel_.Size = new System.Drawing.Size(121, 23);
			this.btnEditChannel_.TabIndex = 2;
			this.btnEditChannel_.Text = "btnEditChannel_";
			this.btnEditChannel_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.btnEditChannel_.Click += new System.EventHandler(this.btnEditChannel_Click_);
			// 
			// btnRemoveApplicationGroup_
			// 
			this.btnRemoveApplicationGroup_.AutoSize = true;
			this.panelBottomButtonsLayout_.SetConstraints(this.btnRemoveApplicationGroup_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 8, 0, false));
			this.btnRemoveApplicationGroup_.HGap = 15;
			this.btnRemoveApplicationGroup_.Location = new System.Drawing.Point(186, 3);
			this.btnRemoveApplicationGroup_.Name = "btnRemoveApplicationGroup_";
			this.btnRemoveApplicationGroup_.Size = new System.Drawing.Size(191, 23);
			this.btnRemoveApplicationGroup_.TabIndex = 1;
			this.btnRemoveApplicationGroup_.Text = "btnRemoveApplicationGroup_";
			this.btnRemoveApplicationGroup_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.btnRemoveApplicationGroup_.Click += new System.EventHandler(this.btnRemoveApplicationGroup_Click_);
			// 
			// btnAddApplicationGroup_
			// 
			this.btnAddApplicationGroup_.AutoSize = true;
			this.panelBottomButtonsLayout_.SetConstraints(this.btnAddApplicationGroup_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 8, 0, false));
			this.btnAddApplicationGroup_.HGap = 15;
			this.btnAddApplicationGroup_.Location = new System.Drawing.Point(0, 3);
			this.btnAddApplicationGroup_.Name = "btnAddApplicationGroup_";
			this.btnAddApplicationGroup_.Size = new System.Drawing.Size(168, 23);
			this.btnAddApplicationGroup_.TabIndex = 0;
			this.btnAddApplicationGroup_.Text = "btnAddApplicationGroup_";
			this.btnAddApplicationGroup_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.btnAddApplicationGroup_.Click += new System.EventHandler(this.btnAddApplicationGroup_Click_);
			// 
			// panelBottomButtonsLayout_
			// 
			this.panelBottomButtonsLayout_.ContainerControl = this.panelBottomButtons_;
			// 
			// ChannelsProperties
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.panelBottomButtons_);
			this.Controls.Add(this.gridChannels_);
			this.Controls.Add(this.lblGridHeader_);
			this.Controls.Add(this.btnOpen_);
			this.Controls.Add(this.txtClassificationName_);
			this.Controls.Add(this.rbSpecificClassification_);
			this.Controls.Add(this.rbAllData_);
			this.Controls.Add(this.lblClassificationRulesHeader_);
			this.Name = "ChannelsProperties";
			this.Size = new System.Drawing.Size(531, 352);
			((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
			this.panelBottomButtons_.ResumeLayout(false);
			this.panelBottomButtons_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelBottomButtonsLayout_)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Member fields

        /// <summary>
        /// Page size used by UpdateExistingDataSecurityRules_ when reading stored rules.
        /// </summary>
        private const int CHUNK_SIZE = 20;

        private bool readOnly_;
        private Common.Policy.DlpPolicy policy_;
        private readonly IPolicyManager policyManager_;
        private ResourceManager resourceManager_;
        /// <summary>
        /// Maps application group id to the grid rule that shows it; rebuilt by Initialize and kept
        /// in step by the Add and Remove handlers.
        /// </summary>
        private Dictionary<object, DataSecurityRule> displayedApplicationGroups_;
        private readonly ChannelsConfig channelsConfig_;
        private ILicensingInfo licensingInfo_;
        private readonly NM.LayoutComponentsSynchronizer synchronizer_;
        private readonly bool showApplicationControl_;
        /// <summary>
        /// Channels to show; GetChannelDefaultDsrs_ removes each channel matched by a stored rule
        /// and generates defaults for the rest.
        /// </summary>
        private readonly ICollection<Channels> channels_;
        private readonly string securityFeature_;
        /// <summary>
        /// Blacklist rules per channel, edited through ChannelSettingsForm and appended to the
        /// saved rules by Save.
        /// </summary>
        private Dictionary<Channels, List<DataSecurityRule>> destinationGroups_;
        /// <summary>
        /// Channels that currently have destination-group rules; passed to the grid so it can flag
        /// them.
        /// </summary>
        private List<Channels> channelsWithDestGroups_;
        private EumMessageCache messageCache_;

        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
        private LayoutRadioButton rbSpecificClassification_;
        private LayoutRadioButton rbAllData_;
        private System.Windows.Forms.Label lblClassificationRulesHeader_;
        private System.Windows.Forms.TextBox txtClassificationName_;
        private LayoutXPButton btnOpen_;
        private System.Windows.Forms.Label lblGridHeader_;
        private SecurityRulePropsGrid gridChannels_;
        private LayoutPanel panelBottomButtons_;
        private LayoutXPButton btnRemoveApplicationGroup_;
        private LayoutXPButton btnAddApplicationGroup_;
        private LayoutXPButton btnEditChannel_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout panelBottomButtonsLayout_;
        private LayoutLabel lblPlaceHolder_;

		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString for this tab's texts.
		/// </summary>
		private static class Strings
		{
			public const string CHANNELS_PROPERTIES_CTRL_TAB_NAME =
				"ChannelsPropertiesCtrl_TabName";

			public const string CHANNELS_PROPERTIES_CTRL_CLASSIFICATION_RULES_HEADER_TEXT =
				"ChannelsPropertiesCtrl_ClassificationRulesHeaderText";

			public const string CHANNELS_PROPERTIES_CTRL_ALL_DATA_RADIO_TEXT =
				"ChannelsPropertiesCtrl_AllDataRadioText";

			public const string CHANNELS_PROPERTIES_CTRL_SPECIFIC_CLASSIFICATION_RULE_TEXT =
				"ChannelsPropertiesCtrl_SpecificClassificationRuleText";

			public const string CHANNELS_PROPERTIES_CTRL_OPEN_BTN_TEXT =
				"ChannelsPropertiesCtrl_OpenBtnText";

			public const string CHANNELS_PROPERTIES_CTRL_MESSAGE_BOX_TITLE =
				"ChannelsPropertiesCtrl_MessageBox_Title";

			public const string CHANNELS_PROPERTIES_CTRL_MESSAGE_BOX_TEXT =
				"ChannelsPropertiesCtrl_MessageBox_Text";

			public const string CHANNELS_PROPERTIES_CTRL_BUTTON_ADD_APP_GROUP =
				"ChannelsPropertiesCtrl_ButtonAddAppGroup";

			public const string CHANNELS_PROPERTIES_CTRL_BUTTON_REMOVE_APP_GROUP =
				"ChannelsPropertiesCtrl_ButtonRemoveAppGroup";

			public const string CHANNELS_PROPERTIES_CTRL_EDIT_CHANNEL =
				"ChannelsPropertiesCtrl_EditChannel";

			public const string CHANNELS_PROPERTIES_CTRL_GRID_HEADER_TEXT =
				"ChannelsPropertiesCtrl_GridHeaderText";
		}
		#endregion  // Member fields
	}
}
