/*
 * Shows a policy's destination groups as an ordered grid of data security rules and lets the user
 * add, edit, delete and reorder them. The host calls Localize, which stores the resource manager,
 * and then Initialize with the main rule. Initialize reads that resource manager, fixes the
 * channel and, for the device channel only, builds one reusable device-list editor. Each group is
 * a rule whose predicate holds a blacklist predicate that points at a chosen list definition.
 * Weights run from 1 upward, are renumbered on add and delete, and the button states are
 * recomputed after each change. Save writes the grid's rules back into the caller's list.
 */
#region Imported Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Xml;
using Xceed.Grid;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.DefinitionItems;
using EventArgs = System.EventArgs;

#endregion

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	/// <summary>
	/// Tab for the Destination Groups.
	/// </summary>
	public class DestinationGroupsTab : UserControl, IDataControlPolicyTab
	{
		#region Strings enum

		/// <summary>
		/// Keys passed to LocalizationUtils.GetString to fetch the tab's texts.
		/// </summary>
		private enum Strings
		{
			Add,
			Edit,
			Delete,
			ConfirmDeletionText,
			ConfirmDeletionTitle,
			DestinationsLink,
			DestinationsTitle,
			DuplicateDestinationsText,
			DuplicateDestinationsTitle,
			DestinationWeightLabel
		}

		#endregion

		#region Private Attributes

		private readonly ILicensingInfo licensingInfo_;
		private readonly LayoutComponentsSynchronizer synchronizer_;
		private readonly IPolicyManager policyManager_;
		private readonly ChannelsConfig channelsConfig_;
		private readonly String feature_;
		private readonly EumMessageCache messageCache_;
		/// <summary>
		/// Set by Localize and read later by Initialize, CanSave and the delete handler; until
		/// Localize runs it is null.
		/// </summary>
		private ResourceManager resourceManager_;
		/// <summary>
		/// Fixed in Initialize from the main rule; it picks the editor form, the context parameter
		/// name and the help topic.
		/// </summary>
		private Channels channel_;
		private String localizedChannelName_;
		/// <summary>
		/// Created only for the device channel and shared by add, edit, paste and the context menu,
		/// so the handlers never dispose it.
		/// </summary>
		private DeviceWhitelistRepository deviceWhitelistEditForm_;
		/// <summary>
		/// Filled by Localize; TabName returns null before then.
		/// </summary>
		private string tabName_;
		private readonly string policyName_;

		#endregion

		#region Designer Attributes

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel destinationsPanel_;
		private HelpLink moreInfoLink_;
		private System.Windows.Forms.TableLayoutPanel updownPanel;
		private LayoutXPButton btnDown_;
		private LayoutXPButton btnUp_;
		private SecurityRulePropsGrid gridDestinations_;
		private LayoutXPButton btnAddDest_;
		private LayoutXPButton btnEditDest_;
		private LayoutXPButton btnDeleteDest_;
		private System.Windows.Forms.Panel placeHolderPanel1_;
		private LayoutLabel destWeightLabel_;

		#endregion

		#region Ctors

		/// <summary>
		/// Constructor
		/// </summary>
		public DestinationGroupsTab()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Stores the services that Initialize later hands to the grid and that the editor forms
		/// receive through Init.
		/// </summary>
		public DestinationGroupsTab(ILicensingInfo licensingInfo, string policyName, LayoutComponentsSynchronizer synchronizer, IPolicyManager policyManager, ChannelsConfig channelsConfig, String feature, EumMessageCache messageCache)
		{
			InitializeComponent();

			licensingInfo_ = licensingInfo;
			policyName_ = policyName;
			synchronizer_ = synchronizer;
			policyManager_ = policyManager;
			channelsConfig_ = channelsConfig;
			feature_ = feature;
			messageCache_ = messageCache;

			moreInfoLink_.HelpTopic = HelpTopics.PolicyWorld.InspectorPolicy.DestinationListMoreInfo;
		}

		#endregion

		#region IDataControlPolicyTab implementations

		/// <summary>
		/// Loads the groups into the grid with an empty channel array and routes a double-click on
		/// a row to the edit handler.
		/// </summary>
		public void Initialize(DataSecurityRule mainRule, List<DataSecurityRule> destinationGroups)
		{
			gridDestinations_.Initialize(destinationGroups, new Channels[] { }, licensingInfo_, synchronizer_, policyManager_, channelsConfig_, feature_, messageCache_);
			gridDestinations_.UseNameColumn = true;
			gridDestinations_.RuleDoubleClicked += OnDestinationGridDoubleClick_;
			LayoutXPButton.SetButtonsWidthToMax(btnAddDest_, btnEditDest_, btnDeleteDest_);

			channel_ = RulesUtils.GetRelatedChannel(mainRule);
			// The applications channel shows the name of the rule's application group instead of a
			// localized channel name.
			localizedChannelName_ = (channel_ == Channels.Applications) ? GetApplicationGroupName_(mainRule) : LocalizationUtils.GetString(resourceManager_, channel_);

			if (channel_ == Channels.Device)
			{
				deviceWhitelistEditForm_ = new DeviceWhitelistRepository(this);
				// Pasting a new item into the device editor adds it as a new group straight away.
				deviceWhitelistEditForm_.NewItemPasted += t => AddNewDestinationGroup_(deviceWhitelistEditForm_.PolicyDef);
				gridDestinations_.MouseDown += OnDestinationsGridMouseDown_;
			}
			UpdateButtonStates_();
		}

		public void Localize(ResourceManager resourceManager)
		{
			resourceManager_ = resourceManager;
			moreInfoLink_.Text = LocalizationUtils.GetString(resourceManager, Strings.DestinationsLink);
			
			btnAddDest_.Text = LocalizationUtils.GetString(resourceManager, Strings.Add);
			btnEditDest_.Text = LocalizationUtils.GetString(resourceManager, Strings.Edit);
			btnDeleteDest_.Text = LocalizationUtils.GetString(resourceManager, Strings.Delete);
			tabName_ = LocalizationUtils.GetString(resourceManager, Strings.DestinationsTitle);
			destWeightLabel_.Text = LocalizationUtils.GetString(resourceManager, Strings.DestinationWeightLabel);

			gridDestinations_.Localize(resourceManager);
		}

		/// <summary>
		/// The caller's list is emptied and refilled in grid order; each rule's blacklist is
		/// rebuilt and committed before the rule is added.
		/// </summary>
		public void Save(DataSecurityRule mainRule, List<DataSecurityRule> destinationGroups)
		{
			destinationGroups.Clear();

			// The main rule's action weight is compared with each group's action weight to choose
			// that group's operator.
			int mainDsrActionWeight = SecurityActionAttributes.Get(mainRule.Action).Weight;

			foreach(DataSecurityRule destinationRule in gridDestinations_.GetAllRules())
			{
				SaveBlackListAndSettings_(destinationRule, mainDsrActionWeight);
				destinationGroups.Add(destinationRule);
			}
		}

		/// <summary>
		/// Only one channel is checked; any other returns true at once. Two rules count as
		/// duplicates when their Action, EventAction and MonitoringLevel all match, and the user
		/// may still choose Yes to save.
		/// </summary>
		public bool CanSave()
		{
			if (channel_ != Channels.Application)
			{
				return true;
			}

			List<String> destinationEntities = new List<string>();
			bool validDestinations = true;

			foreach (DataSecurityRule destinationRule in gridDestinations_.GetAllRules())
			{
				// The three fields are joined with underscores, so equal triples give equal keys
				// and the first repeat stops the scan.
				var destinationEntity = String.Format("{0}_{1}_{2}", destinationRule.Action, destinationRule.EventAction, destinationRule.MonitoringLevel);
				if(destinationEntities.Contains(destinationEntity))
				{
					validDestinations = false;
					break;
				}

				destinationEntities.Add(destinationEntity);
			}

			if (validDestinations)
			{
				return true;
			}
			DialogResult result = MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.DuplicateDestinationsText), LocalizationUtils.GetString(resourceManager_, Strings.DuplicateDestinationsTitle), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

			return result == DialogResult.Yes;
		}

		#region Properties

		public DataControlPolicyTabs TabType { get { return DataControlPolicyTabs.DestinationGroups; } }
		public string TabName { get { return tabName_; } }
		/// <summary>
		/// The help topic is the prefix followed by the current channel's enum name.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
		Justification = "It's a dynamic field.")]
		public string HelpTopic { get { return HelpTopics.PolicyWorld.InspectorPolicy.DestinationListPrefix + channel_; } }
		public int TabOrder { get { return 1; } }

		#endregion

		#endregion

		#region Event handlers

		private void OnDestinationGridDoubleClick_(Object sender, SecurityRulePropsGrid.DataSecurityRuleEventArgs e)
		{
			OnEditButtonClick_(sender, e);
		}

		/// <summary>
		/// Only a right click opens the device editor's context menu, placed at the click point
		/// converted to screen coordinates.
		/// </summary>
		private void OnDestinationsGridMouseDown_(Object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
			{
				return;
			}

			deviceWhitelistEditForm_.Init(policyManager_, null);
			deviceWhitelistEditForm_.GetSelectedCustomGroup += OnGetSelectedCustomGroup_;
			deviceWhitelistEditForm_.DisplayContextMenu(gridDestinations_.PointToScreen(new Point(e.X, e.Y)));
		}

		/// <summary>
		/// Builds a custom group from the selected rule's blacklist list. It returns null when no
		/// rule is selected or the rule has no blacklist context predicate.
		/// </summary>
		private CustomGroup OnGetSelectedCustomGroup_()
		{
			DataSecurityRule rule = gridDestinations_.SelectedRule;
			if (rule == null)
			{
				return null;
			}

			ContextPredicate predicate = RulesUtils.GetBlacklistContextPredicate(rule);
			if (predicate == null)
			{
				return null;
			}

			//find a custom device
			bool hasMore;
			uint totalCount;
			// Only the first returned item is used; its public info is XML-decoded and parsed into
			// the group.
			IList<DefItem> defItems = policyManager_.GetAllDefItemsFirstChunk(predicate.ParameterValuesDefinition, 1, null, out hasMore, out totalCount);
			DefItem selectedDevice = defItems[0];

			//create a custom group from it
			XmlDocument selectedDeviceCG = new XmlDocument();
			selectedDeviceCG.LoadXml(XmlUtils.XmlDecodeValue(selectedDevice.PublicInfo));

			return new CustomGroup(selectedDeviceCG.DocumentElement);
		}

		private void OnGridDestinationsSelectionChanged_(object sender, System.EventArgs e)
		{
			UpdateButtonStates_();
		}

		/// <summary>
		/// Raises the selected rule's weight; UpdateButtonStates_ keeps this button disabled once
		/// the weight equals Count.
		/// </summary>
		private void OnUpButtonClick_(object sender, EventArgs e)
		{
			gridDestinations_.ChangeSelectedRuleWeight(true);
			UpdateButtonStates_();
		}

		private void OnDownButtonClick_(object sender, EventArgs e)
		{
			gridDestinations_.ChangeSelectedRuleWeight(false);
			UpdateButtonStates_();
		}

		private void OnAddButtonClick_(object sender, EventArgs e)
		{
			var form = GetDestinationGroupEditorForm_();
			// The shared device form must outlive this call, so using receives null for it and
			// disposes only forms created here.
			using (form == deviceWhitelistEditForm_ ? null : form)
			{
				// A null id opens the editor for a new definition.
				form.Init(policyManager_, null);
				if (form.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				AddNewDestinationGroup_(form.PolicyDef);
			}

			UpdateButtonStates_();
		}

		/// <summary>
		/// Does nothing when the selected rule has no blacklist context predicate. On OK the
		/// predicate points at the edited definition, the rule takes its name, and ReplaceRule with
		/// the same rule refreshes the row.
		/// </summary>
		private void OnEditButtonClick_(object sender, EventArgs e)
		{
			DataSecurityRule selectedRule = gridDestinations_.SelectedRule;
			ContextPredicate contextPredict = RulesUtils.GetBlacklistContextPredicate(selectedRule);
			if (contextPredict == null)
			{
				return;
			}

			var form = GetDestinationGroupEditorForm_();
			using (form == deviceWhitelistEditForm_ ? null : form)
			{
				// The editor opens on the definition the rule already uses.
				form.Init(policyManager_, contextPredict.ParameterValuesDefinition.Id);
				if (form.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				contextPredict.ParameterValuesDefinition = form.PolicyDef;
				selectedRule.Name = form.PolicyDef.Name;
				gridDestinations_.ReplaceRule(selectedRule, selectedRule);
			}
		}

		private void OnDeleteButtonClick_(object sender, EventArgs e)
		{
			DataSecurityRule selectedRule = gridDestinations_.SelectedRule;

			DialogResult result = MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.ConfirmDeletionText, selectedRule.Name), LocalizationUtils.GetString(resourceManager_, Strings.ConfirmDeletionTitle), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			if (result != DialogResult.Yes)
			{
				return;
			}

			// Closes the gap left in the weights: with weights 1,2,3,4 and weight 2 deleted, 3 and
			// 4 become 2 and 3.
			gridDestinations_.RemoveRule(selectedRule);
			foreach (DataSecurityRule rule in gridDestinations_.GetAllRules())
			{
				if (rule.Weight > selectedRule.Weight)
				{
					--rule.Weight;
				}
			}
			UpdateButtonStates_();
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Edit and Delete need a selection. Up needs Weight below Count and Down needs Weight
		/// above 1; with three rules, weight 3 can only move down and weight 1 only up.
		/// </summary>
		private void UpdateButtonStates_()
		{
			DataSecurityRule selectedRule = gridDestinations_.SelectedRule;

			btnEditDest_.Enabled = btnDeleteDest_.Enabled = selectedRule != null;
			btnUp_.Enabled = selectedRule != null && selectedRule.Weight < gridDestinations_.Count;
			btnDown_.Enabled = selectedRule != null && selectedRule.Weight > 1;
		}

		private IDefintionEditForm GetDestinationGroupEditorForm_()
		{
			if (channel_ == Channels.Device)
			{
				return deviceWhitelistEditForm_;
			}
			return DestinationGroupPropsForm.Create(channel_);
		}

		/// <summary>
		/// The new rule takes weight 1 and every existing rule moves up by one, so weights 1,2
		/// become 2,3. The grid is then cleared and rebuilt with the new rule first. It throws
		/// unless the generator yields exactly one rule.
		/// </summary>
		private void AddNewDestinationGroup_(PolicyDefinition blackListDef)
		{
			List<DataSecurityRule> genericRules = ChannelsProperties.GenerateChannelDsr(new Channels[] { channel_ }, policyManager_);
			
			if (genericRules == null || genericRules.Count != 1)
			{
				throw new Exception("Could not create empty data security rule");
			}

			// The blacklist condition is appended to the generated rule's predicate, and the rule
			// takes the list's name.
			genericRules[0].Predicate.Children.Add(CreateBlacklistCondition_(blackListDef));
			genericRules[0].Name = blackListDef.Name;
			genericRules[0].Weight = 1;

			foreach(DataSecurityRule rule in gridDestinations_.GetAllRules())
			{
				rule.Weight += 1;
				genericRules.Add(rule);
			}
			
			gridDestinations_.Clear();
			gridDestinations_.AddRules(genericRules, new Channels[] { }, licensingInfo_);
		}

		/// <summary>
		/// Builds two levels: a complex predicate with the Any operator, tagged Blacklist, holding
		/// one context predicate that matches the channel parameter against the custom list.
		/// </summary>
		private ComplexPredicate CreateBlacklistCondition_(PolicyDefinition listDef)
		{
			PolicyDefinition complexContainerDef = policyManager_.GetDefMetadata(ReservedDefinitions.Complex26GuidblacklistContainer);
			PolicyDefinition contextDef = policyManager_.GetDefMetadata(ReservedDefinitions.Context37Blacklist);
			ComplexPredicate complexPredicate = new ComplexPredicate(contextDef);
			complexPredicate.Operator = PredicateOps.Any;
			complexPredicate.Tag = PredicateTagValues.Blacklist.ToString();

			ContextPredicate contextPredicate = new ContextPredicate(complexContainerDef);
			contextPredicate.CompareMode = CompareModes.InCustomList;
			contextPredicate.ContextParameter = GetChannelContextParameter_(channel_);
			// The list definition's metadata is fetched again by id from the policy manager rather
			// than taken from the argument.
			contextPredicate.ParameterValuesDefinition = policyManager_.GetDefMetadata(listDef.Id);
			contextPredicate.ConditionalOperator = ConditionalOperators.And;
			contextPredicate.Name = "";
			
			complexPredicate.Children.Add(contextPredicate);
			return complexPredicate;
		}

		/// <summary>
		/// Maps a channel to the context parameter its blacklist compares. Channels not listed, the
		/// applications channel among them, give null.
		/// </summary>
		private static String GetChannelContextParameter_(Channels channel)
		{
			switch (channel)
			{
				case Channels.Browser:
				case Channels.Messenger:
				case Channels.WebPost:
				case Channels.SocialNetworks:
						return "IncidentDestination";
				case Channels.ScreenCopy:
						return "DataLocation";
				case Channels.Email:
						return "URL";
				case Channels.Ftp:
						return "Port";
				case Channels.Device:
						return "GroupName";
			}
			return null;
		}
		
		/// <summary>
		/// The operator is Or when the main rule's action weight is greater than the group's action
		/// weight, otherwise And. For example, a main weight of 3 against a group weight of 1 gives
		/// Or, and equal weights give And.
		/// </summary>
		private void SaveBlackListAndSettings_(DataSecurityRule rule, int mainDsrActionWeight)
		{
			ComplexPredicate blacklist = RulesUtils.GetBlacklistComplexPredicate(rule);
			if (blacklist != null)
			{
				int currentDsrActionWeight = SecurityActionAttributes.Get(rule.Action).Weight;
				ContextPredicate contextPredicate = RulesUtils.GetBlacklistContextPredicate(blacklist);
				contextPredicate.ConditionalOperator = mainDsrActionWeight > currentDsrActionWeight ? ConditionalOperators.Or : ConditionalOperators.And;
			}

			// This removes every complex child, the blacklist included, so the blacklist is
			// committed through the policy manager and added back only if it existed.
			RemoveComplexPredicates_(rule);
			if (blacklist != null)
			{
				rule.Predicate.Children.Add(new ComplexPredicate(policyManager_.CommitItemTree(blacklist.ToDefItem(), true, true)));
			}
		}
	
		/// <summary>
		/// Complex children are collected first and removed afterwards, so the collection is not
		/// changed while it is being enumerated.
		/// </summary>
		private static void RemoveComplexPredicates_(DataSecurityRule rule)
		{
			List<BasePredicate> oldSubPredicates = new List<BasePredicate>();
			foreach (var subPredicate in rule.Predicate.Children)
			{
				if (subPredicate.Type == PredicateTypes.Complex)
				{
					oldSubPredicates.Add(subPredicate);
				}
			}
			foreach (var subPredicate in oldSubPredicates)
			{
				rule.Predicate.Children.Remove(subPredicate);
			}
		}

		private String GetApplicationGroupName_(DataSecurityRule rule)
		{
			ReservedDefinitions predicateDefinition;
			String selectedAppGroupValue = RulesUtils.GetRelatedValue(rule, out predicateDefinition);
            PolicyDefinition defMetadata;
            
            // Looks up the application group by the rule's related value and uses the first item
            // returned.
            DefItem defItem = policyManager_.GetDefItems( ReservedDefinitions.ReferenceApplicationGroup, new List<Object>() { selectedAppGroupValue }, null, false, out defMetadata )[0];

            return defItem.Name;
		}
		
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A five-column table: the 30-pixel first column holds the up and down buttons beside the
		/// grid. The rows hold the help link, the grid, the add/edit/delete buttons and the weight
		/// label. Selection changes are wired here, and the double-click handler is wired in
		/// Initialize.
		/// </summary>
		private void InitializeComponent()
		{
			this.destinationsPanel_ = new System.Windows.Forms.TableLayoutPanel();
			this.moreInfoLink_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
			this.updownPanel = new System.Windows.Forms.TableLayoutPanel();
			this.btnDown_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnUp_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnAddDest_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnEditDest_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnDeleteDest_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.placeHolderPanel1_ = new System.Windows.Forms.Panel();
			this.destWeightLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.gridDestinations_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.SecurityRulePropsGrid();
			this.destinationsPanel_.SuspendLayout();
			this.updownPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// destinationsPanel_
			// 
			this.destinationsPanel_.AutoSize = true;
			this.destinationsPanel_.ColumnCount = 5;
			this.destinationsPanel_.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.destinationsPanel_.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.destinationsPanel_.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.destinationsPanel_.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.destinationsPanel_.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.destinationsPanel_.Controls.Add(this.moreInfoLink_, 0, 0);
			this.destinationsPanel_.Controls.Add(this.updownPanel, 0, 1);
			this.destinationsPanel_.Controls.Add(this.gridDestinations_, 1, 1);
			this.destinationsPanel_.Controls.Add(this.btnAddDest_, 1, 2);
			this.destinationsPanel_.Controls.Add(this.btnEditDest_, 2, 2);
			this.destinationsPanel_.Controls.Add(this.btnDeleteDest_, 3, 2);
			this.destinationsPanel_.Controls.Add(this.placeHolderPanel1_, 4, 2);
			this.destinationsPanel_.Controls.Add(this.destWeightLabel_, 0, 3);
			this.destinationsPanel_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.destinationsPanel_.Location = new System.Drawing.Point(0, 0);
			this.destinationsPanel_.Name = "destinationsPanel_";
			this.destinationsPanel_.RowCount = 4;
			this.destinationsPanel_.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
			this.destinationsPanel_.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.destinationsPanel_.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this.destinationsPanel_.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
			this.destinationsPanel_.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.destinationsPanel_.Size = new System.Drawing.Size(500, 184);
			this.destinationsPanel_.TabIndex = 13;
			// 
			// moreInfoLink_
			// 
			this.moreInfoLink_.AutoSize = true;
			this.destinationsPanel_.SetColumnSpan(this.moreInfoLink_, 5);
			this.moreInfoLink_.HelpTopic = "HelpTopics_General_Base";
			this.moreInfoLink_.Location = new System.Drawing.Point(3, 0);
			this.moreInfoLink_.Name = "moreInfoLink_";
			this.moreInfoLink_.Size = new System.Drawing.Size(407, 13);
			this.moreInfoLink_.TabIndex = 1;
			this.moreInfoLink_.TabStop = true;
			this.moreInfoLink_.Text = "Click here to learn how to work with legacy agents using Destinations Exceptions List";
			// 
			// updownPanel
			// 
			this.updownPanel.ColumnCount = 1;
			this.updownPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.updownPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.updownPanel.Controls.Add(this.btnDown_, 0, 1);
			this.updownPanel.Controls.Add(this.btnUp_, 0, 0);
			this.updownPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.updownPanel.Location = new System.Drawing.Point(0, 18);
			this.updownPanel.Margin = new System.Windows.Forms.Padding(0);
			this.updownPanel.Name = "updownPanel";
			this.updownPanel.RowCount = 2;
			this.updownPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.updownPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.updownPanel.Size = new System.Drawing.Size(30, 116);
			this.updownPanel.TabIndex = 1;
			// 
			// btnDown_
			// 
			this.btnDown_.AutoSize = true;
			this.btnDown_.ButtonType = new Xceed.Editors.ButtonType((Xceed.Editors.ButtonBackgroundImageType)1, (Xceed.Editors.ButtonImageType)41);
			this.btnDown_.Dock = System.Windows.Forms.DockStyle.Top;
			this.btnDown_.HGap = 15;
			this.btnDown_.Location = new System.Drawing.Point(0, 58);
			this.btnDown_.Margin = new System.Windows.Forms.Padding(0);
			this.btnDown_.Name = "btnDown_";
			this.btnDown_.Size = new System.Drawing.Size(30, 25);
			this.btnDown_.TabIndex = 6;
			this.btnDown_.UIStyle = (Xceed.UI.UIStyle)2;
			this.btnDown_.Click += new System.EventHandler(this.OnDownButtonClick_);
			// 
			// btnUp_
			// 
			this.btnUp_.AutoSize = true;
			this.btnUp_.ButtonType = new Xceed.Editors.ButtonType((Xceed.Editors.ButtonBackgroundImageType)1, (Xceed.Editors.ButtonImageType)40);
			this.btnUp_.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.btnUp_.HGap = 15;
			this.btnUp_.Location = new System.Drawing.Point(0, 33);
			this.btnUp_.Margin = new System.Windows.Forms.Padding(0);
			this.btnUp_.Name = "btnUp_";
			this.btnUp_.Size = new System.Drawing.Size(30, 25);
			this.btnUp_.TabIndex = 5;
			this.btnUp_.UIStyle = (Xceed.UI.UIStyle)2;
			this.btnUp_.Click += new System.EventHandler(this.OnUpButtonClick_);
			// 
			// btnAddDest_
			// 
			this.btnAddDest_.AutoSize = true;
			this.btnAddDest_.HGap = 15;
			this.btnAddDest_.Location = new System.Drawing.Point(33, 137);
			this.btnAddDest_.Name = "btnAddDest_";
			this.btnAddDest_.Size = new System.Drawing.Size(63, 23);
			this.btnAddDest_.TabIndex = 5;
			this.btnAddDest_.Text = "&Add";
			this.btnAddDest_.UIStyle = (Xceed.UI.UIStyle)2;
			this.btnAddDest_.Click += new System.EventHandler(this.OnAddButtonClick_);
			// 
			// btnEditDest_
			// 
			this.btnEditDest_.AutoSize = true;
			this.btnEditDest_.HGap = 15;
			this.btnEditDest_.Location = new System.Drawing.Point(102, 137);
			this.btnEditDest_.Name = "btnEditDest_";
			this.btnEditDest_.Size = new System.Drawing.Size(63, 23);
			this.btnEditDest_.TabIndex = 3;
			this.btnEditDest_.Text = "&Edit";
			this.btnEditDest_.UIStyle = (Xceed.UI.UIStyle)2;
			this.btnEditDest_.Click += new System.EventHandler(this.OnEditButtonClick_);
			// 
			// btnDeleteDest_
			// 
			this.btnDeleteDest_.AutoSize = true;
			this.btnDeleteDest_.HGap = 15;
			this.btnDeleteDest_.Location = new System.Drawing.Point(171, 137);
			this.btnDeleteDest_.Name = "btnDeleteDest_";
			this.btnDeleteDest_.Size = new System.Drawing.Size(77, 23);
			this.btnDeleteDest_.TabIndex = 4;
			this.btnDeleteDest_.Text = "&Delete";
			this.btnDeleteDest_.UIStyle = (Xceed.UI.UIStyle)2;
			this.btnDeleteDest_.Click += new System.EventHandler(this.OnDeleteButtonClick_);
			// 
			// placeHolderPanel1_
			// 
			this.placeHolderPanel1_.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.placeHolderPanel1_.Location = new System.Drawing.Point(254, 137);
			this.placeHolderPanel1_.Name = "placeHolderPanel1_";
			this.placeHolderPanel1_.Size = new System.Drawing.Size(243, 26);
			this.placeHolderPanel1_.TabIndex = 6;
			// 
			// destWeightLabel_
			// 
			this.destWeightLabel_.AutoSize = true;
			this.destinationsPanel_.SetColumnSpan(this.destWeightLabel_, 5);
			this.destWeightLabel_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.destWeightLabel_.Location = new System.Drawing.Point(3, 166);
			this.destWeightLabel_.Name = "destWeightLabel_";
			this.destWeightLabel_.Size = new System.Drawing.Size(494, 18);
			this.destWeightLabel_.TabIndex = 7;
			this.destWeightLabel_.Text = "destWeightLabel_";
			this.destWeightLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gridDestinations_
			// 
			this.gridDestinations_.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.destinationsPanel_.SetColumnSpan(this.gridDestinations_, 4);
			this.gridDestinations_.Location = new System.Drawing.Point(33, 21);
			this.gridDestinations_.MinimumSize = new System.Drawing.Size(200, 40);
			this.gridDestinations_.Name = "gridDestinations_";
			this.gridDestinations_.ReadOnly = false;
			this.gridDestinations_.Size = new System.Drawing.Size(464, 110);
			this.gridDestinations_.TabIndex = 2;
			this.gridDestinations_.UseNameColumn = true;
			this.gridDestinations_.SelectionChanged += new System.EventHandler(this.OnGridDestinationsSelectionChanged_);
			// 
			// DestinationGroupsTab
			// 
			this.Controls.Add(this.destinationsPanel_);
			this.MinimumSize = new System.Drawing.Size(500, 184);
			this.Name = "DestinationGroupsTab";
			this.Size = new System.Drawing.Size(500, 184);
			this.destinationsPanel_.ResumeLayout(false);
			this.destinationsPanel_.PerformLayout();
			this.updownPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
