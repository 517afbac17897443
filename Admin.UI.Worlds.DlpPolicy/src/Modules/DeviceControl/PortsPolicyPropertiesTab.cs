/*
 * Shows a policy's device-control port settings in grids and writes them back into the DLP policy.
 * The grids cover physical ports, Wi-Fi, other wireless ports, wired-LAN bridging and custom Wi-Fi
 * whitelist groups. The host sets Context first, then calls Initialize to build and fill the
 * grids, Activated when the tab is shown, and BeforeSave followed by Save when persisting. Grid
 * edits and dialogs write straight into the shared SecurityPolicyFormatter; the advanced Wi-Fi
 * dialog works on a copy of it. Save turns the formatter's Wi-Fi state into access-point,
 * peer-to-peer and per-whitelist DataSecurityRule objects, reconciles them with the references in
 * the policy's security-rules definition, and repoints the end-user message references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;

using Caltavex.Common.Device;
using Caltavex.Common.Device.Wifi;
using Caltavex.Common.Events;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Inspector = Caltavex.Common.Policy.Inspector;

using Caltavex.Utils.Resources;

using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Forms;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic;
using Caltavex.UI.Common.Utils;

using Xceed.Grid;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
	/// <summary>
	/// Host-facing tab: TabObject returns the control itself, and IsForceAllowed is fixed at false.
	/// </summary>
	public class PortsPolicyPropertiesTab : UserControl, IPolicyPropertyTab
	{
		#region Constants

		/// <summary>
		/// Prefix for embedded image resources. A file name is appended, as in IMAGES_PATH +
		/// "Allowed.gif", and the result is passed to GetManifestResourceStream on the executing
		/// assembly.
		/// </summary>
		private const String IMAGES_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Device_Control.";
		/// <summary>
		/// Row key for the single row of the bridging grid. A new Guid is made per instance, and
		/// NetworkBridging_CellValueChanged_ recognizes that row by comparing against it with
		/// Equals.
		/// </summary>
		private readonly Guid antiHybridNetworkBridgingRowId_ = Guid.NewGuid();
		/// <summary>
		/// Member attribute keys, in the order they are checked when matching or building a
		/// whitelist network subtree. GetContextParam_ maps each key to a context parameter name;
		/// it also knows "type", which is not in this list.
		/// </summary>
		private static readonly String[] WIFI_ATTRIBUTES = new[] {"ssid", "mac", "encrypt", "auth"};
		/// <summary>
		/// Number of def items requested per call when reading a definition through the policy
		/// manager.
		/// </summary>
		private const int CHUNK_SIZE = 20;

		#endregion

		#region Fields

		/// <summary>
		/// Host-supplied context, kept so the Wi-Fi settings link can pass its ResourceManager and
		/// Tracer entries on to its dialog.
		/// </summary>
		private Dictionary<PolicyPropertiesContextItems, Object> context_;
		private Caltavex.Common.Policy.DlpPolicy dlpPolicy_;
		private SecurityPolicyFormatter policyFormatter_;
		private EventLocalizer eventLocalizer_;
		private ResourceManager resourceManager_;
		private IPolicyManager policyManager_;
		/// <summary>
		/// True until the first Activated call; it limits the grids' Initialize calls to one.
		/// </summary>
		private bool firstTimeActivated_;
		private MessagesHandler messageHandler_;
		/// <summary>
		/// Captured by BeforeSave and read by SaveMessages_, so BeforeSave has to run before Save.
		/// </summary>
		private bool isNew_;

		/// <summary>
		/// Localized column captions. They also serve as column keys: change handlers compare
		/// e.ColumnName against them and GetRowValues is indexed by them, so they must be set
		/// before the grids are built.
		/// </summary>
		private String gridColumnName_;
		private String gridColumnPortName_;
		private String gridColumnAction_;
		private String gridColumnLog_;
		private String gridColumnMessage_;
		private String tabName_;

		private Image allowImage_;
		private Image blockImage_;
		private Image restrictImage_;
		private Image physicalPortImage_;
		private Image wirelessImage_;
		private Image wirelessWhiteListImage_;
		/// <summary>
		/// Localized bridging label, used both as the bridging row's value and as its display text.
		/// </summary>
		private String antiHybridText_;

		/// <summary>
		/// Metadata definitions fetched in Initialize. Every complex and context predicate built in
		/// this class is created against them, so rule generation depends on Initialize having run.
		/// </summary>
		private PolicyDefinition complexPredDefinition_;
		private PolicyDefinition contextPredDefinition_;
		/// <summary>
		/// Mirrors the Editable setter. UpdateWhileListButtonsState_ combines it with the grid
		/// selection.
		/// </summary>
		private bool editable_;

		private IContainer components;
		private Panel panelMain;
		private ExtendedGrdControl gridAntiNetworkBridging_;
		private BorderedLayoutLabel titleAntiNetworkBridging_;
		private ExtendedGrdControl gridWirelessPorts_;
		private LinkLabel linkConfigureWifi_;
		private ExtendedGrdControl gridWifiConnections_;
		private BorderedLayoutLabel titleWirelessPorts_;
		private Panel panelPlaceholder;
		private BorderedLayoutLabel titlePhysicalPorts_;
		private ExtendedGrdControl gridPhysicalPorts_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutMain_;
		private Panel panelWhiteList;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutWhiteList_;
		private LayoutXPButton btnNew_;
		private ExtendedGrdControl gridWhiteList_;
		private BorderedLayoutLabel titleWhiteList_;
		private Panel panelWhiteListPlaceholder;
		private LayoutXPButton btnDelete_;
		private LayoutXPButton btnEdit_;
		private LinkLabel linkBlockedPorts_;

		#endregion

		#region Events

		public event EventHandler SettingsChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// The two placeholder panels get zero minimum and preferred sizes so they take no layout
		/// space. ProvideLayoutInformation is hooked so the main layout asks the whitelist layout
		/// how big panelWhiteList must be.
		/// </summary>
		public PortsPolicyPropertiesTab()
		{
			InitializeComponent();

			gridBagLayoutMain_.SetMinimumSize(
				panelPlaceholder, new Size(0, 0));
			gridBagLayoutMain_.SetPreferredSize(
				panelPlaceholder, new Size(0, 0));
			gridBagLayoutMain_.ProvideLayoutInformation +=
				gridBagLayoutMain_ProvideLayoutInformation_;

			gridBagLayoutWhiteList_.SetMinimumSize(
				panelWhiteListPlaceholder, new Size(0, 0));
			gridBagLayoutWhiteList_.SetPreferredSize(
				panelWhiteListPlaceholder, new Size(0, 0));

			// Turns enum values (ports, security actions, log options) into display strings for
			// the grids, using the UI culture.
			eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);
			firstTimeActivated_ = true;

			///this is the fix for the Grid that is defined as having a white background while the system's one could be different
			this.SetStyle(
				ControlStyles.UserPaint |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer, true);
			// Applies the style bits just set to the already created control.
			this.UpdateStyles();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Write-only setter that enables or disables every button and grid. Setting true enables
		/// Edit and Delete even with nothing selected, until UpdateWhileListButtonsState_ next runs
		/// on a selection change or in Initialize.
		/// </summary>
		public bool Editable
		{
			set
			{
				this.editable_ = value;
				this.btnDelete_.Enabled = value;
				this.btnEdit_.Enabled = value;
				this.btnNew_.Enabled = value;

				gridAntiNetworkBridging_.Enabled = value;
				gridPhysicalPorts_.Enabled = value;
				gridWhiteList_.Enabled = value;
				gridWifiConnections_.Enabled = value;
				gridWirelessPorts_. Enabled = value;
			}
		}

		public Control TabObject
		{
			get { return this; }
		}

		public string TabName
		{
			get { return tabName_; }
		}

		/// <summary>
		/// Reads five entries through the dictionary indexer, so a missing key throws
		/// KeyNotFoundException. A value of the wrong type becomes null through the "as" casts.
		/// This must be set before Initialize.
		/// </summary>
		public Dictionary<PolicyPropertiesContextItems, Object> Context
		{
			set
			{
				context_ = value;
				resourceManager_ = context_[
					PolicyPropertiesContextItems.ResourceManager]
					as ResourceManager;
				policyFormatter_ = context_[
					PolicyPropertiesContextItems.UIPolicyFormatter]
					as SecurityPolicyFormatter;
				policyManager_ = context_[
					PolicyPropertiesContextItems.PolicyManager]
					as IPolicyManager;
				dlpPolicy_ = context_[
					PolicyPropertiesContextItems.DlpPolicy]
					as Caltavex.Common.Policy.DlpPolicy;
				messageHandler_ = (context_[
					PolicyPropertiesContextItems.MessagingHandler]
					as MessagesHandler);
			}
		}

		#endregion

		#region IPolicyPropertyTab Implementation

		/// <summary>
		/// Records whether the policy is new at the moment the save starts. It returns true
		/// unconditionally, so it never stops a save.
		/// </summary>
		public bool BeforeSave()
		{
			isNew_ = DlpPolicyUtils.IsNew(dlpPolicy_);
			return true;
		}


		/// <summary>
		/// The order matters. The definitions come first because the predicate builders need them.
		/// Localization precedes grid setup because columns use the captions and images. Columns
		/// precede the rows that fill them. Visibility and heights are computed last, from the
		/// filled grids and the formatter's Wi-Fi state.
		/// </summary>
		public void Initialize()
		{
			//Initialize Fields
			complexPredDefinition_ =
				(policyManager_ as IDefinitionManager).GetDefMetadata(
					(Inspector.ReservedDefinitions)Inspector.ReservedDefinitions.COMPLEX_PREDICATES,
					new uint?());
			contextPredDefinition_ =
				(policyManager_ as IDefinitionManager).GetDefMetadata(
					(Inspector.ReservedDefinitions)Inspector.ReservedDefinitions.CONTEXT_ATTRIBUTES,
					new uint?());

			//Initialize Visuals
			LocalizeGridComponents_();
			// The three port grids get the same four columns, and each is wired to
			// Port_CellValueChanged_.
			SetUpGrid_(gridPhysicalPorts_);
			SetUpGrid_(gridWifiConnections_);
			SetUpGrid_(gridWirelessPorts_);
			SetUpHybridBridgingGrid_();
			SetUpWhitelistGrid_();

			//Populate Grid
			PopulatePhysicalPortsGrid_();
			PopulateWifiGrid_();
			PopulateWirelessGrid_();
			PopulateHybridBridgingGrid_();
			// A null selection means the rebuilt whitelist selects no row.
			RefreshWhiteList_(null);
			UpdateWhileListButtonsState_();

			SetWhiteListPanelHeight_();
			SetMainPanelHeight_();
			SetWhiteListVisibility_();

			// Writes the blocked-ports link text and enables the link only when wired-LAN bridging
			// is set to Block.
			UpdateWiredLanBlockedPorts_();
		}


		/// <summary>
		/// Each grid's Initialize runs only on the first activation; the main panel height is
		/// recomputed at that point as well.
		/// </summary>
		public void Activated()
		{
			if (firstTimeActivated_)
			{
				SetMainPanelHeight_();
				gridPhysicalPorts_.Initialize();
				gridAntiNetworkBridging_.Initialize();
				gridWifiConnections_.Initialize();
				gridWirelessPorts_.Initialize();
				gridWhiteList_.Initialize();
				firstTimeActivated_ = false;
			}
		}


		/// <summary>
		/// Message references are rewritten before the Wi-Fi rules. Both record their changes in
		/// the ModificationsDescriptor of a definition taken from dlpPolicy_.
		/// </summary>
		public void Save()
		{
			SaveMessages_();
			TreatWifiRules_();
		}

		public void SaveCompleted()
		{
		}

		public string HelpTopic
		{
			get
			{
				return HelpTopics.PolicyWorld.ProtectorPolicy.PortsTab;
			}
		}

		public bool IsForceAllowed
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Save Methods

		/// <summary>
		/// Three steps run in order: load the existing Wi-Fi rules (or generate missing ones),
		/// apply the formatter's current Wi-Fi state to them, then reconcile them with the stored
		/// rule references. wifiWhitelistsRules is keyed by rule name, which equals the whitelist
		/// group name.
		/// </summary>
		private void TreatWifiRules_()
		{
			IDictionary<String, DataSecurityRule> wifiWhitelistsRules = new Dictionary<String, DataSecurityRule>();
			DataSecurityRule apWifiRule = null;
			DataSecurityRule p2pWifiRule = null;
			GetWifiRules_(ref apWifiRule, ref p2pWifiRule, wifiWhitelistsRules);
			UpdateWifiRules_(apWifiRule, p2pWifiRule, wifiWhitelistsRules);
			SaveWifiChannel_(apWifiRule, p2pWifiRule, wifiWhitelistsRules);
		}

		/// <summary>
		/// Reads every reference in the security-rules definition. A reference whose target id
		/// matches the AP rule, the P2P rule or a whitelist rule is repointed at that rule; a
		/// reference matching none of them is removed. Rules left unmatched are then added as new
		/// references. Example: whitelists {A, B} with stored references to AP, A and an old C: AP
		/// and A are edited, C is removed, and P2P and B are added.
		/// </summary>
		private void SaveWifiChannel_(DataSecurityRule apWifiRule, DataSecurityRule p2pWifiRule, 
			IDictionary<String, DataSecurityRule> wifiWhitelistsRules)
		{
			IList<String> seenWhitelists = new List<String>(wifiWhitelistsRules.Keys);
			
			PolicyDefinition secRulesDef = DlpPolicyUtils.GetPolicyDefinition(
				dlpPolicy_, "$$$protector", "$7-^$SecRules"); 

			bool isPartial;
			uint chunkSize;
			// The first chunk is fetched without a query id; each later call passes 1, 2, … along
			// with the chunk size the first call returned.
			uint queryId = 0;
			// The references are read in chunks of CHUNK_SIZE (20) until none are left.
			List<DefItem> dataSecurityRuleDefItems = new List<DefItem>(
				policyManager_.GetAllDefItemsFirstChunk(
					secRulesDef, CHUNK_SIZE, null, out isPartial, out chunkSize));
			while (isPartial)
			{
				queryId++;
				dataSecurityRuleDefItems.AddRange(policyManager_.GetAllDefItems(
					secRulesDef, CHUNK_SIZE, queryId, chunkSize, true, null, out isPartial));
			}

			// Each DefItem is wrapped in a DefItemRef so its TargetItem, the rule it points at,
			// can be compared by id.
			IList<DefItemRef> defItems = new List<DefItemRef>(
				dataSecurityRuleDefItems.Count);
			foreach (DefItem item in dataSecurityRuleDefItems)
			{
				defItems.Add(new DefItemRef(item));
			}

			bool apRuleFound = false;
			bool p2pRuleFound = false;
			foreach (DefItemRef itemRef in defItems)
			{
				bool whitelistFound = false;
				// apWifiRule is not null here, because GetWifiRules_ generates it whenever it is
				// missing.
				if (DlpPolicyUtils.CompareIds(apWifiRule.Id, itemRef.TargetItem.Id))
				{
					UpdateDefItemRef_(secRulesDef, itemRef, apWifiRule);
					apRuleFound = true;
				} 
				else if (p2pWifiRule != null && 
					DlpPolicyUtils.CompareIds(p2pWifiRule.Id, itemRef.TargetItem.Id))
				{					
					UpdateDefItemRef_(secRulesDef, itemRef, p2pWifiRule);
					p2pRuleFound = true;
				}
				else 
				{
					foreach (DataSecurityRule rule in wifiWhitelistsRules.Values)
					{
						if (DlpPolicyUtils.CompareIds(rule.Id, itemRef.TargetItem.Id))
						{							
							UpdateDefItemRef_(secRulesDef, itemRef, rule);
							// Removing the name marks this whitelist as already referenced, so it
							// is not added again below.
							seenWhitelists.Remove(rule.Name);
							whitelistFound = true;
							break;
						}
					}

					if (!whitelistFound)
					{
						// Old custom group which was re-named
						itemRef.ToDefItem().RemoveFromDefinition();
					}					
				}
			}

			if (!apRuleFound)
			{								
				AddDefItemRef_(secRulesDef, apWifiRule.ToDefItem());
			}			

			// If the peer to peer rule wasn't found then we'll add it if it exists
			if (!p2pRuleFound && p2pWifiRule != null)
			{
				AddDefItemRef_(secRulesDef, p2pWifiRule.ToDefItem());
			}

			// Names still present had no stored reference, such as groups created since the last
			// save.
			foreach (String whitelist in seenWhitelists)
			{				
				AddDefItemRef_(secRulesDef, wifiWhitelistsRules[whitelist].ToDefItem());				
			}			
		}		

		/// <summary>
		/// Creates a new reference owned by the definition, points it at the item, and records it
		/// as an added item in the definition's ModificationsDescriptor.
		/// </summary>
		private static void AddDefItemRef_(PolicyDefinition definition, DefItem item)
		{
			DefItemRef itemRef = new DefItemRef(definition);
			itemRef.TargetItem = item;
			definition.ModificationsDescriptor.AddItem(itemRef.ToDefItem());
		}

		/// <summary>
		/// Repoints an existing reference at the rule's current DefItem and records the reference
		/// as edited.
		/// </summary>
		private static void UpdateDefItemRef_(PolicyDefinition definition, DefItemRef itemRef,
			IDefItemStorable rule)
		{
			itemRef.TargetItem = rule.ToDefItem();
			definition.ModificationsDescriptor.EditItem(itemRef.ToDefItem());
		}

		/// <summary>
		/// For an existing policy, walks the end-user message references read in the first chunk.
		/// Each reference whose target names a tray icon source other than None is repointed at the
		/// handler's message for that source and security action, if the handler has one, and is
		/// recorded as edited.
		/// </summary>
		private void SaveMessages_()
		{
			Dictionary<TrayIconSources, Dictionary<SecurityActions, DefItem>> messages =
				(Dictionary<TrayIconSources, Dictionary<SecurityActions, DefItem>>)this.messageHandler_.GetAllMessages();

			/// Get the "endUserMsgs" definition
			PolicyDefinition endUserMessages = DlpPolicyUtils.GetPolicyDefinition(dlpPolicy_,
				"$$$protector",
				"$7-^$EndUserMsgs");

			bool isPartial;
			uint chunkSize;
			/// Get the "endUserMsgs" definition's defItems (which are of type DefItemRef):
			IList<DefItem> endUserMessageRefDefItems =
				policyManager_.GetAllDefItemsFirstChunk(endUserMessages, CHUNK_SIZE,
					null, out isPartial, out chunkSize);

			// isNew_ is the value captured by BeforeSave.
			if (isNew_)
			{
				foreach (TrayIconSources source in messages.Keys)
				{
					foreach (SecurityActions action in messages[source].Keys)
					{
						DefItemRef itemRef = new DefItemRef(endUserMessages);
						itemRef.TargetItem = messages[source][action];
					}
				}

				ProtectorMessagesHandler handler = (this.messageHandler_ as ProtectorMessagesHandler);
				foreach (DefItem antivirusMessage in handler.GetAVMessages())
				{
					DefItemRef itemRef = new DefItemRef(endUserMessages);
					itemRef.TargetItem = antivirusMessage;
				}
			}
			else
			{
				/// Go over all "endUserMessage" defItems:
				foreach (DefItem def in endUserMessageRefDefItems)
				{
					///Conver the defItem to a defItemRef
					///This will tell us what def each defItem points to
					DefItemRef defRef = new DefItemRef(def);
					///defitems are of type MessageCenterDefItem which implements IMessageItemStorable,
					///but implements it unclearly. this way, using MessageCenterLayout, we can "unwrap" it.
					MessageCenterLayout settings = new MessageCenterLayout(defRef.TargetItem);
					///Check if the defitem refers to a tray icon message (and not to a anything else):
					TrayIconSources source =
						(TrayIconSources)Enum.Parse(typeof(TrayIconSources), settings["trayIconSource"]);
					// References whose trayIconSource is None are skipped. The Enum.Parse calls
					// throw ArgumentException if the stored text is not a name of the enum.
					if (source != TrayIconSources.None)
					{
						///Save the tray icon source and the logging action of this def item:
						SecurityActions action =
							(SecurityActions)Enum.Parse(typeof(SecurityActions), settings["securityAction"]);
						///compare the old message (the current one) with the new messages:
						if (messages.ContainsKey(source) && messages[source].ContainsKey(action))
						{
							///works because of the unclearness of the MessageCenterDefItem
							defRef.TargetItem = messages[source][action];

							defRef.ToDefItem().Definition = endUserMessages;
							endUserMessages.ModificationsDescriptor.EditItem(defRef.ToDefItem());
						}
					}
				}
			}
		}

		#endregion Save Methods

		#region Wifi Rules

		/// <summary>
		/// With the Wi-Fi port set to bySource, each built-in link takes its own action and logging
		/// from the formatter. Otherwise both rules copy the port's action and logging; for
		/// example, port Block gives both rules Action Block and the port's activity logging. Both
		/// then get EntireRule monitoring, the policy name and the WifiLink message for their
		/// action. Finally the whitelist rules are synced with the formatter's custom groups, and
		/// entries without a group are dropped so SaveWifiChannel_ deletes their references.
		/// </summary>
		private void UpdateWifiRules_(DataSecurityRule apWifiRule, DataSecurityRule p2pWifiRule, 
			IDictionary<String, DataSecurityRule> wifiWhitelistsRules)
		{
			SecurityActions wifiSecurity = policyFormatter_.GetSecurityOfPort(Ports.WiFi);

			if (wifiSecurity == SecurityActions.bySource)
			{
				apWifiRule.EventAction = policyFormatter_.GetLoggingOfWifiLinkActivity(BuiltinWifiLinks.AccessPoint);
				apWifiRule.Action = policyFormatter_.GetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.AccessPoint);				
				// Only the access-point action maps bySource to Block; the peer-to-peer action is
				// copied unchanged.
				if (apWifiRule.Action == SecurityActions.bySource)
				{
					apWifiRule.Action = SecurityActions.Block;
				}
				p2pWifiRule.EventAction = policyFormatter_.GetLoggingOfWifiLinkActivity(BuiltinWifiLinks.PeerToPeer);
				p2pWifiRule.Action = policyFormatter_.GetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.PeerToPeer);
			}
			else
			{
				apWifiRule.EventAction = policyFormatter_.GetLoggingOfPortActivity(Ports.WiFi);
				p2pWifiRule.EventAction = apWifiRule.EventAction;

				p2pWifiRule.Action = apWifiRule.Action = wifiSecurity;
			}
			
			p2pWifiRule.MonitoringLevel = apWifiRule.MonitoringLevel =
			      MonitoringLevels.EntireRule;
			p2pWifiRule.PolicyName = apWifiRule.PolicyName = dlpPolicy_.Name;

			// GetMessageForSource_ returns null when the handler has no WifiLink message for that
			// action, leaving the rule without a message.
			apWifiRule.Message = GetMessageForSource_(TrayIconSources.WifiLink, apWifiRule.Action);
			p2pWifiRule.Message = GetMessageForSource_(TrayIconSources.WifiLink, p2pWifiRule.Action);

			// Update custom group rules			
			CustomGroup[] customGroups = policyFormatter_.GetAllCustomWifiLinkGroups();
			// Keep track in order to delete whatever's not found afterwards
			IList<String> encounteredWhitelists = new List<String>(wifiWhitelistsRules.Keys);
			foreach (CustomGroup group in customGroups)
			{				
				SetRuleForGroup_(wifiWhitelistsRules, group);

				// Female group found
				encounteredWhitelists.Remove(group.Name);
			}

			// Remove male groups that didn't find their female counterpart - i.e removed groups
			foreach (String groupName in encounteredWhitelists)
			{
				wifiWhitelistsRules.Remove(groupName);
			}			
		}

		/// <summary>
		/// A group with no rule yet gets a newly generated access-point rule. In that rule the
		/// first top-level complex child is the LinkType group, and it is tagged WhiteList. New and
		/// existing rules alike then take the group's action and logging from the formatter and
		/// have their whitelist subtree synced with the group's members.
		/// </summary>
		private void SetRuleForGroup_(IDictionary<String, DataSecurityRule> wifiWhitelistsRules, CustomGroup group)
		{
			DataSecurityRule wifiCustomRule;				

			if (!wifiWhitelistsRules.ContainsKey(group.Name))
			{
				wifiCustomRule = GenerateWifiDataSecurityRule_(LinkType.AccessPoint);
				foreach (BasePredicate predicate in wifiCustomRule.Predicate.Children)
				{
					if (predicate.Type == PredicateTypes.ComplexPredicate)
					{
						predicate.Tag = PredicateTagValues.WhiteList.ToString();
						break;
					}
				}

				wifiCustomRule.Name = group.Name;
				wifiWhitelistsRules.Add(wifiCustomRule.Name, wifiCustomRule);
			}
			else
			{
				wifiCustomRule = wifiWhitelistsRules[group.Name];
			}

			wifiCustomRule.Name = group.Name;
			wifiCustomRule.Action = policyFormatter_.GetSecurityOfCustomWifiLinkGroup(group.Name);
			wifiCustomRule.EventAction = policyFormatter_.GetLoggingOfWifiLinkActivity(group.Name);
			wifiCustomRule.MonitoringLevel = MonitoringLevels.EntireRule;
			wifiCustomRule.PolicyName = dlpPolicy_.Name;

			UpdateWhitelistForRule_(wifiCustomRule, group);
		}		

		/// <summary>
		/// Fetches the handler's whole message map on each call and returns null when either the
		/// source or the action is absent.
		/// </summary>
		private DefItem GetMessageForSource_(TrayIconSources source, SecurityActions action)
		{
			Dictionary<TrayIconSources, Dictionary<SecurityActions, DefItem>> messages =
				(Dictionary<TrayIconSources, Dictionary<SecurityActions, DefItem>>)this.
					messageHandler_.GetAllMessages();
			if (!messages.ContainsKey(source) || !messages[source].ContainsKey(action))
			{
				return null;
			}
			return messages[source][action];
		}

		#region Whitelist
		
		/// <summary>
		/// predicateList starts with every current network subtree keyed by Id. A member matched by
		/// an existing subtree removes that subtree from the list; an unmatched member gets a new
		/// subtree. What remains, the networks no longer in the group, is removed. Example:
		/// subtrees N1 (SSID X) and N2 (SSID Y) with members X and Z: N1 stays, a Z subtree is
		/// added, and N2 is removed.
		/// </summary>
		private void UpdateWhitelistForRule_(DataSecurityRule rule, CustomGroup group)
		{
			ComplexPredicate whitelistPredicate = GetWhitelistPredicate_(rule);

			IDictionary<Object, BasePredicate> predicateList = CreatePredicateList_(whitelistPredicate);		

			// Go over all members in group. If we find a network with the same attributes we leave it alone
			// Otherwise we add a new network subtree
			for (int k = 0; k < group.Size; k++)
			{
				bool doesNetworkRuleExist = false;
				CustomGroup.Member member = group.GetMember(k);
				foreach (BasePredicate predicate in whitelistPredicate.Children)
				{
					if (predicate.Type == PredicateTypes.ComplexPredicate && 
						ChainDescribesMember_(predicate as ComplexPredicate, member))
					{
						doesNetworkRuleExist = true;
						predicateList.Remove(predicate.Id);
						break;
					}
				}

				if (!doesNetworkRuleExist)
				{					
					whitelistPredicate.Children.Add(GenerateWifiNetworkSubtree_(member));
				}
			}

			// Remove whatever's left
			foreach (BasePredicate predicate in predicateList.Values)
			{
				whitelistPredicate.Children.Remove(predicate);
			}
		}

		/// <summary>
		/// Maps each child predicate's Id to the predicate; Dictionary.Add throws ArgumentException
		/// if two children share an Id.
		/// </summary>
		private static IDictionary<Object, BasePredicate> CreatePredicateList_(
			ComplexPredicate whitelistPred)
		{
			IDictionary<Object, BasePredicate> idToPredicate = 
				new Dictionary<Object, BasePredicate>();

			foreach (BasePredicate predicate in whitelistPred.Children)
			{
				idToPredicate.Add(predicate.Id, predicate);
			}

			return idToPredicate;
		}

		/// <summary>
		/// Returns true if the chain described by attribute and value exists in the network subtree
		/// </summary>
		/// <param name="network">ssid + mac chain</param>
		/// <param name="member">attribute + value couple</param>
		/// <returns></returns>
		private bool ChainDescribesMember_(ComplexPredicate network, CustomGroup.Member member)
		{
			// For each of the four attributes, the member and the network must both have it or
			// both lack it. When both have it, the member's value must equal one of the values in
			// the first chunk of that context predicate's value definition. Example: member {ssid}
			// against a network with SSID and MACAddress fails at "mac", which only the network
			// has.
			IDictionary<String, ContextPredicate> inheritedAttributes =
				GetExistingValues_(network);
			foreach (String attribute in WIFI_ATTRIBUTES)
			{
				String contextParameter = GetContextParam_(attribute);
				if (!member.ContainsAttribute(attribute) && 
					!inheritedAttributes.ContainsKey(contextParameter))
				{
					continue;
				}

				if (member.ContainsAttribute(attribute) != inheritedAttributes.ContainsKey(contextParameter))
				{
					return false;
				}

				PolicyDefinition def = inheritedAttributes[contextParameter].ParameterValuesDefinition;
				bool isPartial;
				uint chunkSize;
				IList<DefItem> defItems = policyManager_.GetAllDefItemsFirstChunk(
					def, CHUNK_SIZE, null, out isPartial, out chunkSize);

				bool matchFound = false;
				foreach (DefItem item in defItems)
				{
					if (item.Value == member.GetAttribute(attribute))
					{
						matchFound = true;
						break;
					}
				}

				if (!matchFound)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Collects only the context-predicate children, keyed by ContextParameter; a repeated
		/// parameter makes Dictionary.Add throw ArgumentException.
		/// </summary>
		private static IDictionary<String, ContextPredicate> GetExistingValues_(
			ComplexPredicate network)
		{
			IDictionary<String, ContextPredicate> values = 
				new Dictionary<String, ContextPredicate>();
			foreach (BasePredicate predicate in network.Children)
			{
				if (predicate.Type == PredicateTypes.ContextPredicate)
				{
					ContextPredicate contextPredicate = predicate as ContextPredicate;
					values.Add(contextPredicate.ContextParameter, contextPredicate);
				}
			}
			return values;
		}

		#endregion Whitelist

		/// <summary>
		/// A generated AP or P2P rule's And group holds only its LinkType predicate, one child. A
		/// whitelist rule's And group also gains the Or child added by GetWhitelistPredicate_, two
		/// children, and that count is what this test detects.
		/// </summary>
		private static bool ContainsWifiWhitelist_(DataSecurityRule rule)
		{
			bool retVal = false;
			foreach (BasePredicate predicate in rule.Predicate.Children)
			{
				if (predicate.Type == PredicateTypes.ComplexPredicate)
				{
					ComplexPredicate cPred = (ComplexPredicate)predicate;
					if (cPred.Operator == PredicateOps.ComplexPredicateAnd &&
						cPred.Children.Count > 1)
					{
						retVal = true;
						break;
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Builds an And predicate with one context predicate per attribute the member has with a
		/// non-empty value, in WIFI_ATTRIBUTES order.
		/// </summary>
		private BasePredicate GenerateWifiNetworkSubtree_(CustomGroup.Member member)
		{
			PolicyDefinition complexDef = complexPredDefinition_;
			ComplexPredicate addedPair = new ComplexPredicate(complexDef);
			addedPair.Operator = PredicateOps.ComplexPredicateAnd;
			foreach (String attribute in WIFI_ATTRIBUTES)
			{
				if (member.ContainsAttribute(attribute) &&
					member.GetAttribute(attribute) != String.Empty)
				{					
					addedPair.Children.Add(GenerateContextPred_(GetContextParam_(attribute), 
						member.GetAttribute(attribute)));
				}
			}				
			return addedPair;
		}

		/// <summary>
		/// Maps a member attribute key to its context parameter name; any other key throws.
		/// </summary>
		private static String GetContextParam_(String attribute)
		{
			switch (attribute)
			{
				case "ssid": return "SSID";
				case "mac": return "MACAddress";
				case "auth": return "Authentication";
				case "encrypt": return "Encryption";
				case "type": return "LinkType";
				default:
					{
						throw new Exception("Attribute does not exist in Wifi");
					}
			}
		}

		/// <summary>
		/// The predicate uses Members compare mode with case-insensitive equality. Its value
		/// definition is a fresh offline definition, and the value is turned into a def item by
		/// that definition's GenerateDefItem.
		/// </summary>
		private ContextPredicate GenerateContextPred_(String contextParameter, String value)
		{
			PolicyDefinition contextDef = contextPredDefinition_;
			PolicyDefinition parameterValuesDefinition = PolicyDefinition.CreateOfflineDefinition(false);
			ContextPredicate contextPred = new ContextPredicate(contextDef);
			contextPred.ContextParameter = contextParameter;
			contextPred.CompareMode = Inspector.CompareModes.Members;
			contextPred.ConditionalOperator = ConditionalOperators.EqualNoCase;
			contextPred.ParameterValuesDefinition = parameterValuesDefinition;

			DefItem def = parameterValuesDefinition.GenerateDefItem(value, string.Empty, string.Empty);

			def.ComparisonMode = Inspector.CompareModes.Members;
			
			return contextPred;
		}

		/// <summary>
		/// Looks only at the first And complex child of the rule's root and takes that child's
		/// first Or complex child as the whitelist. A missing And is created on the root and a
		/// missing Or inside the And, so the result is never null.
		/// </summary>
		private ComplexPredicate GetWhitelistPredicate_(DataSecurityRule rule)
		{			
			ComplexPredicate whitelistPredicate = null;

			ComplexPredicate andPredicate = null;

			foreach (BasePredicate predicate in rule.Predicate.Children)
			{
				if (predicate.Type == PredicateTypes.ComplexPredicate &&
					((ComplexPredicate)predicate).Operator == PredicateOps.ComplexPredicateAnd)
				{
					andPredicate = predicate as ComplexPredicate;
					foreach (BasePredicate childPredicate in andPredicate.Children)
					{
						if (childPredicate.Type == PredicateTypes.ComplexPredicate &&
							((ComplexPredicate)childPredicate).Operator == PredicateOps.ComplexPredicateOr)
						{
							whitelistPredicate = childPredicate as ComplexPredicate;
							break;
						}
					}

					break;
				}
			}

			if (andPredicate == null)
			{
				andPredicate = CrateComplexPredicate_(PredicateOps.ComplexPredicateAnd);
				rule.Predicate.Children.Add(andPredicate);
			}

			if (whitelistPredicate == null)
			{
				whitelistPredicate = CrateComplexPredicate_(PredicateOps.ComplexPredicateOr);
				andPredicate.Children.Add(whitelistPredicate);
			}

			return whitelistPredicate;
		}

		private ComplexPredicate CrateComplexPredicate_(
			PredicateOps predicateOperator)
		{
			PolicyDefinition def = complexPredDefinition_;
			return new ComplexPredicate(def) { Operator = predicateOperator };
		}

		/// <summary>
		/// For a new policy both rules are generated and the whitelist map stays empty. Otherwise
		/// each stored rule is classified with the whitelist test first: whitelist rules are
		/// generated with LinkType AccessPoint, so checking the link type first would take them for
		/// the AP rule. A later match overwrites an earlier one, and missing AP or P2P rules are
		/// generated.
		/// </summary>
		private void GetWifiRules_(ref DataSecurityRule apWifiRule, ref DataSecurityRule p2pWifiRule, 
			IDictionary<String, DataSecurityRule> wifiWhitelistsRules)
		{
			if (DlpPolicyUtils.IsNew(dlpPolicy_))
			{
				apWifiRule = GenerateWifiDataSecurityRule_(LinkType.AccessPoint);
				p2pWifiRule = GenerateWifiDataSecurityRule_(LinkType.PeerToPeer);
			}
			else
			{
				IList<DataSecurityRule> policyRules = DlpPolicyUtils.GetAllPolicySecurityRules(
					dlpPolicy_, policyManager_);

				foreach (DataSecurityRule rule in policyRules)
				{
					if (ContainsWifiWhitelist_(rule))
					{
						wifiWhitelistsRules.Add(rule.Name, rule);
					} 
					else if (IsWifiLinkTypeRule_(rule, LinkType.PeerToPeer))
					{
						p2pWifiRule = rule;
					} 
					else if (IsWifiLinkTypeRule_(rule, LinkType.AccessPoint))
					{
						apWifiRule = rule;
					}
				}

				if (apWifiRule == null)
				{
					// "WiFi Link" Rule doesn't exist
					apWifiRule = GenerateWifiDataSecurityRule_(LinkType.AccessPoint);
				}

				if (p2pWifiRule == null)
				{
					// "Peer To Peer Link" Rule doesn't exist
					p2pWifiRule = GenerateWifiDataSecurityRule_(LinkType.PeerToPeer);
				}
			}			
		}

		/// <summary>
		/// Builds the root predicate And{Channel AnyOf [All_Channels], And{LinkType = linkType}}.
		/// The rule starts as Forbidden, with default logging and NotActive monitoring, until
		/// UpdateWifiRules_ or SetRuleForGroup_ set the real values.
		/// </summary>
		private DataSecurityRule GenerateWifiDataSecurityRule_(LinkType linkType)
		{			
			ContextPredicate channels = new ContextPredicate(contextPredDefinition_);
			channels.ContextParameter = "Channel";
			channels.CompareMode = Inspector.CompareModes.Members;
			channels.ConditionalOperator = ConditionalOperators.AnyOf;
			PolicyDefinition channelValuesDef;
			DefItem instanceChannel = GetChannelItemAndDef_(Inspector.Channels.All_Channels, 
				out channelValuesDef);
			channels.ParameterValuesDefinition = channelValuesDef;
			channels.Values.Add(instanceChannel);

			ContextPredicate linkTypeValuePred = GenerateContextPred_("LinkType", linkType.ToString());

			ComplexPredicate typeComplexPred = new ComplexPredicate(complexPredDefinition_);
			typeComplexPred.Children.Add(linkTypeValuePred);
			typeComplexPred.Operator = PredicateOps.ComplexPredicateAnd;

			ComplexPredicate wifiPred = new ComplexPredicate(complexPredDefinition_);
			wifiPred.Children.Add(channels);
			wifiPred.Children.Add(typeComplexPred);
			wifiPred.Operator = PredicateOps.ComplexPredicateAnd;

			PolicyDefinition dataRuleDef = policyManager_.GetDefMetadata(
				(Inspector.ReservedDefinitions)Inspector.ReservedDefinitions.
				SECURITY_RULES, new uint?());
			return new DataSecurityRule(dataRuleDef)
			{
				Predicate = wifiPred,
				Action = SecurityActions.Forbidden,
				EventAction = default(EventActions),
				MonitoringLevel = MonitoringLevels.NotActive
			};
		}

		/// <summary>
		/// Gets a rule predicate and returns whether its a wifi type known rule or not
		/// </summary>
		/// <param name="rule"></param>
		/// <returns></returns>
		private bool IsWifiLinkTypeRule_(DataSecurityRule rule, LinkType linkType)
		{
			// The first LinkType context predicate found inside any top-level complex child
			// decides the result, by comparing its first stored value (one item is requested) with
			// the LinkType name. With no LinkType predicate, or no stored value, the result is
			// false.
			foreach (BasePredicate predicate in rule.Predicate.Children)
			{
				if (predicate.Type == PredicateTypes.ComplexPredicate)
				{
					foreach (BasePredicate innerPredicate in ((ComplexPredicate)predicate).Children)
					{
						if (innerPredicate.Type == PredicateTypes.ContextPredicate)
						{
							ContextPredicate contextPred = innerPredicate as Inspector.ContextPredicate;
							if (contextPred.ContextParameter == "LinkType")
							{
								bool isPartial;
								uint chunkSize;
								IList<DefItem> defItems = policyManager_.GetAllDefItemsFirstChunk(
									contextPred.ParameterValuesDefinition, 1, null, 
									out isPartial, out chunkSize);
								if (defItems.Count == 0)
								{
									return false;
								}
								return (defItems[0].Value == linkType.ToString());
							}
						}
					}
				}
			}		

			return false;
		}

		/// <summary>
		/// Asks the manager for the def items of the channel attribute definition that match the
		/// given channel, and returns that definition through the out parameter. Any result other
		/// than exactly one item throws.
		/// </summary>
		private DefItem GetChannelItemAndDef_(Inspector.Channels channel, out PolicyDefinition definition)
		{
			IList<object> channelValues = new List<object>(1);
			channelValues.Add(channel);

			IList<DefItem> retVal = policyManager_.GetDefItems((Inspector.ReservedDefinitions)
				Inspector.ReservedDefinitions.CONTEXT_ATTRIBUTE_CHANNEL, 
				channelValues, null, false, out definition);
			if (retVal == null || retVal.Count != 1)
			{
				throw new Exception("No channel definition was found");
			}
			return retVal[0];
		}

		#endregion Wifi Rules

		#region Set Up Grids

		/// <summary>
		/// Loads the captions, button texts, column names and images that the grid setup methods
		/// use, so it must run before them. It reads resourceManager_, which comes from Context.
		/// </summary>
		private void LocalizeGridComponents_()
		{
			tabName_ = LocalizationUtils.GetString(resourceManager_, Strings.TAB_NAME);
			titleAntiNetworkBridging_.Caption = LocalizationUtils.GetString(resourceManager_, Strings.ANTI_BRIDGING_TITLE);
			titlePhysicalPorts_.Caption = LocalizationUtils.GetString(resourceManager_, Strings.PHYSICAL_PORTS_TITLE);
			titleWirelessPorts_.Caption = LocalizationUtils.GetString(resourceManager_, Strings.WIRELESS_PORTS_TITLE);
			titleWhiteList_.Caption = LocalizationUtils.GetString(resourceManager_, Strings.WHITE_LIST_TITLE);
			linkConfigureWifi_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CONFIGURE_WIFI_LINK);
			gridWhiteList_.EmptyGridDescription = LocalizationUtils.GetString(resourceManager_, Strings.EMPTY_WHITE_LIST_TEXT);

			btnNew_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NEW);
			btnEdit_.Text = LocalizationUtils.GetString(resourceManager_, Strings.EDIT);
			btnDelete_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DELETE);
			ControlUtils.AdjustButtonsWidths(new LayoutXPButton[] { btnNew_, btnEdit_, btnDelete_ });

			gridColumnName_ = LocalizationUtils.GetString(resourceManager_, Strings.GRID_COLUMN_NAME);
			gridColumnPortName_ = LocalizationUtils.GetString(resourceManager_, Strings.GRID_COLUMN_PORT_NAME);
			gridColumnAction_ = LocalizationUtils.GetString(resourceManager_, Strings.GRID_COLUMN_ACTION);
			gridColumnLog_ = LocalizationUtils.GetString(resourceManager_, Strings.GRID_COLUMN_LOG);
			gridColumnMessage_ = LocalizationUtils.GetString(resourceManager_, Strings.GRID_COLUMN_MESSAGE);

			Assembly assembly = Assembly.GetExecutingAssembly();
			allowImage_ = Image.FromStream(assembly.GetManifestResourceStream(IMAGES_PATH + "Allowed.gif"));
			blockImage_ = Image.FromStream(assembly.GetManifestResourceStream(IMAGES_PATH + "Blocked.gif"));
			restrictImage_ = Image.FromStream(assembly.GetManifestResourceStream(IMAGES_PATH + "Restricted.gif"));
			physicalPortImage_ = Image.FromStream(assembly.GetManifestResourceStream(IMAGES_PATH + "ic_physical.ico"));
			wirelessImage_ = Image.FromStream(assembly.GetManifestResourceStream(IMAGES_PATH + "ic_wireless.ico"));
			wirelessWhiteListImage_ = Image.FromStream(assembly.GetManifestResourceStream(IMAGES_PATH + "ic_wireless_V.ico"));

			antiHybridText_ = LocalizationUtils.GetString(resourceManager_, Strings.BRIDGING_PORT_NAME);
		}
	
		/// <summary>
		/// Adds one row keyed by port, with four cells: name, action, log and message. Callers pass
		/// the same CellInfo objects for several ports, and this method overwrites their fields
		/// before each AddRow. The action and logging come from the formatter, and the message text
		/// from GetMessage_.
		/// </summary>
		private void AddPort_(ExtendedGrdControl grid,
			ExtendedGrdControl.CellInfo portInfo,
			ExtendedGrdControl.CellInfo actionInfo,
			ExtendedGrdControl.CellInfo messageInfo,
			Ports port, Image image)
		{
			portInfo.AvailableValues = new Object[] { port };
			portInfo.DisplayValues = new String[] { eventLocalizer_.ToString(port) };
			portInfo.Images = new Image[] { image };
			portInfo.CellValue = port;
			SecurityActions security = policyFormatter_.GetSecurityOfPort(port);

			///get the message from the mmessages handler instead of using protector's one
			messageInfo.DisplayValues = new String[] { GetMessage_(port, security) };
			messageInfo.CellValue = GetMessage_(port, security);

			// Without actionInfo, the action cell receives the bare SecurityActions value instead
			// of a CellInfo carrying its own choices.
			if (actionInfo == null)
			{
				grid.AddRow(port, new Object[] { portInfo,
				security, policyFormatter_.GetLoggingOfPortActivity(port),
				messageInfo});
			}
			else
			{
				actionInfo.CellValue = security;
				grid.AddRow(port, new Object[] { portInfo, actionInfo,
				policyFormatter_.GetLoggingOfPortActivity(port),
				messageInfo});
			}
		}

		/// <summary>
		/// USB, FireWire and ESATAp get bare action values. PrinterTransport, PCMCIA, SD and WWAN
		/// are limited to Allow and Block. Bluetooth is limited to Allow. Message edits also call
		/// this to refresh the message texts.
		/// </summary>
		private void PopulatePhysicalPortsGrid_()
		{
			gridPhysicalPorts_.ClearData();

			ExtendedGrdControl.CellInfo physicalPortInfo = new ExtendedGrdControl.CellInfo();
			physicalPortInfo.IsEmpty = false;

			ExtendedGrdControl.CellInfo allowBlockActionInfo = new ExtendedGrdControl.CellInfo();
			allowBlockActionInfo.IsEmpty = false;
			allowBlockActionInfo.AvailableValues = new Object[] { 
				SecurityActions.Allow, 
				SecurityActions.Block };
			allowBlockActionInfo.DisplayValues = new string[] { (eventLocalizer_.ToString(SecurityActions.Allow)), 
				(eventLocalizer_.ToString(SecurityActions.Block)) };
			allowBlockActionInfo.Images = new Image[] { allowImage_, blockImage_ };

			ExtendedGrdControl.CellInfo messageCellInfo=new ExtendedGrdControl.CellInfo();
			messageCellInfo.OnClick = new EventHandler(Port_MessageOnClick_);

			AddPort_(gridPhysicalPorts_, physicalPortInfo, null, messageCellInfo, 
				Ports.USB, physicalPortImage_);
			AddPort_(gridPhysicalPorts_, physicalPortInfo, null, messageCellInfo, 
				Ports.FireWire, physicalPortImage_);
			AddPort_(gridPhysicalPorts_, physicalPortInfo, null, messageCellInfo, 
				Ports.ESATAp, physicalPortImage_);
			AddPort_(gridPhysicalPorts_, physicalPortInfo, allowBlockActionInfo, messageCellInfo, 
				Ports.PrinterTransport, physicalPortImage_);
			AddPort_(gridPhysicalPorts_, physicalPortInfo, allowBlockActionInfo, messageCellInfo, 
				Ports.PCMCIA, physicalPortImage_);
			AddPort_(gridPhysicalPorts_, physicalPortInfo, allowBlockActionInfo, messageCellInfo, 
				Ports.SD, physicalPortImage_);
			AddPort_(gridPhysicalPorts_, physicalPortInfo, allowBlockActionInfo, messageCellInfo, 
				Ports.WWAN, physicalPortImage_);

			// The same CellInfo is narrowed to Allow alone after the Allow/Block rows have been
			// added, and is used for the Bluetooth row.
			allowBlockActionInfo.AvailableValues = new Object[] { 
				SecurityActions.Allow, 
			};
			allowBlockActionInfo.DisplayValues = new string[] { (eventLocalizer_.ToString(SecurityActions.Allow)) };
			allowBlockActionInfo.Images = new Image[] { allowImage_ };
			AddPort_(gridPhysicalPorts_, physicalPortInfo, allowBlockActionInfo, messageCellInfo, 
				Ports.Bluetooth, physicalPortImage_);

		}

		/// <summary>
		/// Holds the single WiFi row. Its message clicks go to Wifi_MessageOnClick_, which edits
		/// WifiLink messages.
		/// </summary>
		private void PopulateWifiGrid_()
		{
			gridWifiConnections_.ClearData();
			ExtendedGrdControl.CellInfo physicalPortInfo = new ExtendedGrdControl.CellInfo();
			physicalPortInfo.IsEmpty = false;

			ExtendedGrdControl.CellInfo messageCellInfo = new ExtendedGrdControl.CellInfo();
			messageCellInfo.OnClick = new EventHandler(Wifi_MessageOnClick_);

			AddPort_(gridWifiConnections_, physicalPortInfo, null, messageCellInfo,
				Ports.WiFi, wirelessImage_);
		}

		/// <summary>
		/// IrDA and BluetoothPhone rows, each limited to Allow and Block.
		/// </summary>
		private void PopulateWirelessGrid_()
		{
			gridWirelessPorts_.ClearData();

			ExtendedGrdControl.CellInfo physicalPortInfo = new ExtendedGrdControl.CellInfo();
			physicalPortInfo.IsEmpty = false;

			ExtendedGrdControl.CellInfo allowBlockActionInfo = new ExtendedGrdControl.CellInfo();
			allowBlockActionInfo.IsEmpty = false;
			allowBlockActionInfo.AvailableValues = new Object[] { 
				SecurityActions.Allow, 
				SecurityActions.Block };
			allowBlockActionInfo.DisplayValues = new string[] { (eventLocalizer_.ToString(SecurityActions.Allow)), 
				(eventLocalizer_.ToString(SecurityActions.Block)) };
			allowBlockActionInfo.Images = new Image[] { allowImage_, blockImage_ };

			ExtendedGrdControl.CellInfo messageCellInfo = new ExtendedGrdControl.CellInfo();
			messageCellInfo.OnClick = new EventHandler(Port_MessageOnClick_);

			AddPort_(gridWirelessPorts_, physicalPortInfo, allowBlockActionInfo, messageCellInfo, 
				Ports.IrDA, wirelessImage_);

			AddPort_(gridWirelessPorts_, physicalPortInfo, allowBlockActionInfo, messageCellInfo, 
				Ports.BluetoothPhone, wirelessImage_);			
		}

		/// <summary>
		/// Called only from Initialize. Unlike the other populate methods it does not clear the
		/// grid, and it subscribes the change handler itself; the action comes from
		/// WiredLanSecurity.
		/// </summary>
		private void PopulateHybridBridgingGrid_()
		{
			ExtendedGrdControl.CellInfo physicalPortInfo = new ExtendedGrdControl.CellInfo();
			physicalPortInfo.IsEmpty = false;
			physicalPortInfo.AvailableValues = new Object[] { antiHybridText_ };
			physicalPortInfo.DisplayValues = new string[] { antiHybridText_ };
			physicalPortInfo.Images = new Image[] { wirelessImage_ };
			physicalPortInfo.CellValue = antiHybridText_;

			gridAntiNetworkBridging_.AddRow(antiHybridNetworkBridgingRowId_, 
				new Object[] { physicalPortInfo, policyFormatter_.WiredLanSecurity });
			gridAntiNetworkBridging_.CellValueChanged += NetworkBridging_CellValueChanged_;
		}

		#region Column Adders

		/// <summary>
		/// Column order is fixed. Port_CellValueChanged_ writes the message into cell 3, and the
		/// message click handlers read the action from cell 1.
		/// </summary>
		private void SetUpGrid_(ExtendedGrdControl grid)
		{
			grid.Columns.Add(new ExtendedGrdControl.Column(gridColumnPortName_, typeof(Caltavex.Common.Policy.Ports),
				new List<Object> { Ports.USB },
				new List<String> { eventLocalizer_.ToString(RawPorts.USB) },
				new List<Image> { physicalPortImage_ }
			));

			grid.Columns.Add(new ExtendedGrdControl.Column(gridColumnAction_, typeof(SecurityActions),
				new List<Object> { SecurityActions.Allow, SecurityActions.bySource, SecurityActions.Block },
				new List<String> { eventLocalizer_.ToString(SecurityActions.Allow),
								        eventLocalizer_.ToString(SecurityActions.bySource),
								        eventLocalizer_.ToString(SecurityActions.Block) },
	            new List<Image> { allowImage_, restrictImage_, blockImage_ }
			));

			grid.Columns.Add(new ExtendedGrdControl.Column(gridColumnLog_, typeof(Caltavex.Common.Policy.EventActions),
				new List<Object> { EventActions.None, EventActions.LogOnly, EventActions.AlertOnLog },
				new List<String> { eventLocalizer_.ToString(EventActions.None), 
										eventLocalizer_.ToString(EventActions.LogOnly), 
										eventLocalizer_.ToString(EventActions.AlertOnLog) }
			));

			// The message column's choices are every string the message handler reports, so
			// messageHandler_ must already be set through Context.
			grid.Columns.Add(new ExtendedGrdControl.Column(gridColumnMessage_, typeof(String),
				new List<Object>(messageHandler_.GetAllStrings()),
				new List<String>(messageHandler_.GetAllStrings())
			));

			grid.CellValueChanged += Port_CellValueChanged_;
		}

		/// <summary>
		/// Two columns only, port name and an Allow/Block action, with no log or message columns.
		/// </summary>
		private void SetUpHybridBridgingGrid_()
		{			
			gridAntiNetworkBridging_.AllowColumnResize = false;

			gridAntiNetworkBridging_.Columns.Add(new ExtendedGrdControl.Column(gridColumnPortName_, typeof(String),
				new List<Object> { antiHybridText_ },
				new List<String> { LocalizationUtils.GetString(
					resourceManager_, Strings.BRIDGING_PORT_NAME) },
				new List<Image> { wirelessImage_ }
			));

			gridAntiNetworkBridging_.Columns.Add(new ExtendedGrdControl.Column(gridColumnAction_, typeof(SecurityActions),
				new List<Object> { SecurityActions.Allow, SecurityActions.Block },
				new List<String> { eventLocalizer_.ToString(SecurityActions.Allow),
								   eventLocalizer_.ToString(SecurityActions.Block) },
	            new List<Image> { allowImage_, blockImage_ }
			));
		}

		/// <summary>
		/// Whitelist rows are keyed by group name. Selection is enabled so the Edit and Delete
		/// buttons can follow it, and a double-click opens the edit dialog.
		/// </summary>
		private void SetUpWhitelistGrid_()
		{
			gridWhiteList_.AllowColumnResize = false;
			gridWhiteList_.EnableSelection = true;
			gridWhiteList_.SelectionChanged += gridWhiteList_SelectionChanged_;
			gridWhiteList_.RowDoubleClicked += gridWhiteList_RowDoubleClicked_;


			gridWhiteList_.Columns.Add(new ExtendedGrdControl.Column(gridColumnName_, typeof(String),
				new List<Object> { String.Empty },
				new List<String> { String.Empty },
				new List<Image> { wirelessWhiteListImage_ }
			));

			gridWhiteList_.Columns.Add(new ExtendedGrdControl.Column(gridColumnAction_, typeof(SecurityActions),
				new List<Object> { SecurityActions.Allow },
				new List<String> { eventLocalizer_.ToString(SecurityActions.Allow) },
	            new List<Image> { allowImage_ }
			));

			gridWhiteList_.Columns.Add(new ExtendedGrdControl.Column(gridColumnLog_, typeof(Caltavex.Common.Policy.EventActions),
				new List<Object> { EventActions.None, EventActions.LogOnly, EventActions.AlertOnLog },
				new List<String> { eventLocalizer_.ToString(EventActions.None), 
										eventLocalizer_.ToString(EventActions.LogOnly), 
										eventLocalizer_.ToString(EventActions.AlertOnLog) }
			));

			gridWhiteList_.Columns.Add(new ExtendedGrdControl.Column(gridColumnMessage_, typeof(String),
				new List<Object>(messageHandler_.GetAllStrings()),
				new List<String>(messageHandler_.GetAllStrings())
			));

			gridWhiteList_.CellValueChanged += gridWhiteList_CellValueChanged_;
		}

		#endregion Column Adders

		#endregion Set Up Grids

		#region Grid Change Handlers

		/// <summary>
		/// Only log changes are handled here; RowId is the group name that RefreshWhiteList_ used
		/// as the row key.
		/// </summary>
		private void gridWhiteList_CellValueChanged_(Object sender, ExtendedGrdControl.GridEventArgs e)
		{
			if (e.ColumnName == gridColumnLog_)
			{
				policyFormatter_.SetLoggingOfWifiLinkActivity((String)e.RowId, (EventActions)e.Values[e.ColumnIndex]);
			}
		}

		/// <summary>
		/// Reacts only to the action column of the bridging row. It stores the new wired-LAN
		/// security and enables or disables the blocked-ports link to match.
		/// </summary>
		private void NetworkBridging_CellValueChanged_(object sender, ExtendedGrdControl.GridEventArgs e)
		{
			if (e.ColumnName == gridColumnAction_)
			{
				if (e.RowId.Equals(antiHybridNetworkBridgingRowId_))
				{
					policyFormatter_.WiredLanSecurity = (SecurityActions)e.Values[e.ColumnIndex];
					EnableLinkBlockPorts_();
				}
			}
		}

		/// <summary>
		/// Shared by the three port grids; RowId is the Ports value. An action change is stored in
		/// the formatter, changes whitelist visibility when it is the WiFi row, and rewrites the
		/// selected row's message cell. A log change sets both establishment and activity logging.
		/// </summary>
		private void Port_CellValueChanged_(Object sender, ExtendedGrdControl.GridEventArgs e)
		{
			if (e.ColumnName == gridColumnAction_)
			{
				policyFormatter_.SetSecurityOfPort((Ports)e.RowId, (SecurityActions)e.Values[e.ColumnIndex]);
				
				// Check if its Wifi and update Grid Visibility
				if (sender == gridWifiConnections_ && (Ports)e.RowId == Ports.WiFi)
				{
					SetWhiteListVisibility_();
				}

				((CellRow)((ExtendedGrdControl)sender).SelectedRow).Cells[3].Value = GetMessage_((Ports)e.RowId, (SecurityActions)e.Values[e.ColumnIndex]);
			}
			else if (e.ColumnName == gridColumnLog_)
			{
				// When the user changes the log.
				policyFormatter_.SetLoggingOfPortEstablishment((Ports)e.RowId, (EventActions)e.Values[e.ColumnIndex]);
				policyFormatter_.SetLoggingOfPortActivity((Ports)e.RowId, (EventActions)e.Values[e.ColumnIndex]);
			}
		}

		/// <summary>
		/// Update delete and edit buttons' visibility
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridWhiteList_SelectionChanged_(Object sender, EventArgs e)
		{
			UpdateWhileListButtonsState_();
		}
		
		/// <summary>
		/// Edit and Delete need both a selected row and editability.
		/// </summary>
		private void UpdateWhileListButtonsState_()
		{
			btnDelete_.Enabled = gridWhiteList_.SelectedRowId != null && editable_;
			btnEdit_.Enabled = gridWhiteList_.SelectedRowId != null && editable_;
		}

		/// <summary>
		/// Rebuilds every row from the formatter's whitelist group names, using Wi-Fi messages for
		/// each group's action. Any exception while reselecting the given row is ignored. The
		/// layout is then recomputed and the main panel resized to its new minimum height.
		/// </summary>
		private void RefreshWhiteList_(Object selectedRowId)
		{
			gridWhiteList_.SuspendLayout();

			gridWhiteList_.ClearData();

			Image whitelistImage = Image.FromStream(Assembly.GetExecutingAssembly().
				GetManifestResourceStream(IMAGES_PATH + "ic_wireless_V.ico"));

			ExtendedGrdControl.CellInfo classNameInfo = new ExtendedGrdControl.CellInfo();
			classNameInfo.IsEmpty = false;
			classNameInfo.Images = new Image[] { whitelistImage };

			String[] whitelistNames = policyFormatter_.GetCustomWifiLinkGroupNames();
			foreach (String whitelistName in whitelistNames)
			{
				classNameInfo.AvailableValues = new Object[] { whitelistName };
				classNameInfo.DisplayValues = new String[] { whitelistName };
				classNameInfo.CellValue = whitelistName;

				String message = GetMessage_(Ports.WiFi, policyFormatter_.GetSecurityOfCustomWifiLinkGroup(whitelistName));

				gridWhiteList_.AddRow(whitelistName, new Object[] { 
					classNameInfo,
					policyFormatter_.GetSecurityOfCustomWifiLinkGroup(whitelistName), 
					policyFormatter_.GetLoggingOfWifiLinkActivity(whitelistName),
					message
				});
			}

			//re-select selected row
			if (selectedRowId != null)
			{
				try
				{
					gridWhiteList_.SelectedRowId = selectedRowId;
				}
				catch
				{
				}
			}

			gridWhiteList_.ResumeLayout();
			gridBagLayoutMain_.LayoutContainer();
			SetMainPanelHeight_();
		}

		#endregion Grid Change Handlers

		#region Layout

		/// <summary>
		/// Reports panelWhiteList's size as the inner layout's minimum size, so the outer layout
		/// makes room for the whole whitelist section.
		/// </summary>
		private void gridBagLayoutMain_ProvideLayoutInformation_(object sender,
			Syncfusion.Windows.Forms.Tools.ProvideLayoutInformationEventArgs e)
		{
			if (e.Control == panelWhiteList)
			{
				e.Size = gridBagLayoutWhiteList_.MinimumLayoutSize();
				e.Handled = true;
			}
		}

		/// <summary>
		/// With AutoScroll on, a panel taller than the control causes a vertical scrollbar, so the
		/// panel is narrowed by the scrollbar's width to keep it from also needing horizontal
		/// scrolling.
		/// </summary>
		private void PortsPolicyPropertiesTab_Resize(object sender, EventArgs e)
		{
			this.panelMain.Width = this.panelMain.Height > this.Height ?
			   this.Width - SystemInformation.VerticalScrollBarWidth :
			   this.Width;
		}
		#endregion

		#region Utility Methods
		/// <summary>
		/// Sizes panelMain to the layout's minimum height so AutoScroll sees the full content.
		/// </summary>
		private void SetMainPanelHeight_()
		{
			this.panelMain.Height = gridBagLayoutMain_.MinimumLayoutSize().Height;
		}

		private void SetWhiteListPanelHeight_()
		{
			this.panelWhiteList.Height = gridBagLayoutWhiteList_.MinimumLayoutSize().Height;
		}

		/// <summary>
		/// The configure link shows only when the Wi-Fi port is bySource. The whitelist panel also
		/// needs the access-point link to be bySource. The whitelist grid is reinitialized and the
		/// height recomputed, because the visibility change alters the layout.
		/// </summary>
		private void SetWhiteListVisibility_()
		{
			bool isWifiActive = (SecurityActions.bySource == policyFormatter_.GetSecurityOfPort(Ports.WiFi));
			
			linkConfigureWifi_.Visible = isWifiActive;

			panelWhiteList.Visible = isWifiActive &&
				(SecurityActions.bySource == policyFormatter_.GetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.AccessPoint));

			gridWhiteList_.Initialize();
			SetMainPanelHeight_();
		}

		#endregion

		#region Buttons Handlers

		/// <summary>
		/// Opens the group dialog in new-group mode. Its completion is handled by
		/// EditCustomGroupFinished_ and its member-add requests by AddDevicesClick_; the form is
		/// disposed when the dialog closes.
		/// </summary>
		private void btnNew_Click_(Object sender, EventArgs e)
		{
			using (EditCustomGroupForm editCGForm = new EditCustomGroupForm(SecurityPolicyPanels.Wifi, policyManager_, true,
				new AddWifiLogic(),dlpPolicy_.Name))
			{
				editCGForm.Initialize(policyFormatter_, CustomGroup.GroupTypes.Wifi);

				editCGForm.BackColor = this.ParentForm.BackColor;

				editCGForm.EditCustomGroupFinished +=
					new EditCustomGroupForm.EditCustomGroupFinishedEventHandler(
						EditCustomGroupFinished_);
				editCGForm.AddDevicesClick +=
					new EditCustomGroupForm.EditGroupFormAddDevicesClickEventHandler(
						AddDevicesClick_);

				editCGForm.ShowDialog();

			}
		}

		private void gridWhiteList_RowDoubleClicked_(Object rowId)
		{
			EditWhiteList_(rowId);
		}
		
		private void btnEdit_Click_(Object sender, EventArgs e)
		{
			EditWhiteList_(gridWhiteList_.SelectedRowId);
		}

		/// <summary>
		/// Shared by double-click and the Edit button. The group name is read from the row's Name
		/// column and the group is loaded from the formatter.
		/// </summary>
		private void EditWhiteList_(Object rowId)
		{
			using (EditCustomGroupForm editCGroupForm = new EditCustomGroupForm(SecurityPolicyPanels.Wifi, policyManager_, false,
				new AddWifiLogic(),dlpPolicy_.Name))
			{
				Dictionary<String, Object> values = gridWhiteList_.GetRowValues(rowId);
				String groupName = (String)values[gridColumnName_];
				editCGroupForm.Initialize(policyFormatter_,
					policyFormatter_.GetCustomWifiLinkGroup(groupName));

				editCGroupForm.BackColor = this.ParentForm.BackColor;

				editCGroupForm.EditCustomGroupFinished +=
					new EditCustomGroupForm.EditCustomGroupFinishedEventHandler(
						EditCustomGroupFinished_);
				editCGroupForm.AddDevicesClick +=
					new EditCustomGroupForm.EditGroupFormAddDevicesClickEventHandler(
						AddDevicesClick_);
				editCGroupForm.ShowDialog();
			}			
		}

		/// <summary>
		/// After confirmation the group is removed from the formatter and the list is rebuilt with
		/// no selection.
		/// </summary>
		private void btnDelete_Click_(Object sender, EventArgs e)
		{
			Dictionary<String, Object> values = gridWhiteList_.GetRowValues(gridWhiteList_.SelectedRowId);
			String groupName = (String)values[gridColumnName_];

			if (DialogResult.OK == MessageBoxUtils.ShowOkCancelQuestion(this,
				LocalizationUtils.GetString(resourceManager_, Strings.DELETE_CONFIRMATION_TEXT, groupName),
				LocalizationUtils.GetString(resourceManager_, Strings.DELETE_CONFIRMATION_TITLE)))
			{
				policyFormatter_.DeleteCustomWifiLinkGroup(groupName);
				RefreshWhiteList_(null);
			}
		}

		/// <summary>
		/// Runs the add-members wizard modally with the dialog's wizard logic, then reports
		/// cancellation and the resulting group back to the sender, which is cast to
		/// EditCustomGroupForm.
		/// </summary>
		private void AddDevicesClick_(Object sender, EditGroupFormAddDevicesClickEventArgs e)
		{
			AddMembersWizard addMembersWizard = new AddMembersWizard();
			addMembersWizard.WizardLogic = e.WizardLogic;

			addMembersWizard.BackColor = this.ParentForm.BackColor;
			addMembersWizard.Font = ParentForm.Font;
			addMembersWizard.ShowInTaskbar = false;
			addMembersWizard.StartPosition = FormStartPosition.CenterScreen;
			DialogResult result = addMembersWizard.ShowDialog();
			bool isCanceled = (result == DialogResult.Cancel);

			/// tell the EditGroupsForm if the wizard was canceled or not.

			((EditCustomGroupForm)sender).
				WizardFinished(isCanceled, e.WizardLogic.Group);
		}

		/// <summary>
		/// A cancelled dialog changes nothing. For an edit, the old group's action and logging are
		/// saved, the old group is deleted, the edited group is added, and the saved values are
		/// applied under its current name. Example: renaming Office to HQ carries Office's action
		/// and logging over to HQ. The list is then rebuilt with that group selected.
		/// </summary>
		void EditCustomGroupFinished_(Object sender, EditGroupFormFinishedEventArgs e)
		{
			if (e.IsDialogCanceled)
			{
				return;
			}

			SecurityActions oldAction = SecurityActions.Forbidden;
			EventActions oldLog = default(EventActions);
			if (!e.IsNewForm)
			{				
				oldAction = policyFormatter_.GetSecurityOfCustomWifiLinkGroup(e.OldGroupName);
				oldLog = policyFormatter_.GetLoggingOfWifiLinkActivity(e.OldGroupName);

				policyFormatter_.DeleteCustomWifiLinkGroup(e.OldGroupName);
			}

			policyFormatter_.AddCustomWifiLinkGroup(e.CustomDeviceGroup);

			if (!e.IsNewForm)
			{				
				policyFormatter_.SetSecurityOfCustomWifiLinkGroup(e.CustomDeviceGroup.Name, oldAction);
				policyFormatter_.SetLoggingOfWifiLinkActivity(e.CustomDeviceGroup.Name, oldLog);
			}

			RefreshWhiteList_(e.CustomDeviceGroup.Name);
		}

		#endregion Buttons Handlers

		#region Links

		/// <summary>
		/// The dialog receives a copy of the formatter rebuilt from its string form, plus the
		/// ResourceManager and Tracer context entries. Only on OK are the access-point and
		/// peer-to-peer security and logging copied back, followed by a visibility update.
		/// </summary>
		private void linkConfigureWifi_LinkClicked_(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (AdvancedWiFiSettingsForm form = new AdvancedWiFiSettingsForm())
			{
				Dictionary<PolicyPropertiesContextItems, Object> context = new Dictionary<PolicyPropertiesContextItems, Object>(context_.Count);

				// Clone UIPolicyFormatter to avoid modifications
				SecurityPolicyFormatter formatterCopy =  new SecurityPolicyFormatter(policyFormatter_.ToString());
				context[PolicyPropertiesContextItems.ResourceManager] = context_[PolicyPropertiesContextItems.ResourceManager];
				context[PolicyPropertiesContextItems.Tracer] = context_[PolicyPropertiesContextItems.Tracer];
				context[PolicyPropertiesContextItems.UIPolicyFormatter] = formatterCopy;
				form.Context = context;

				if (form.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}

				policyFormatter_.SetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.AccessPoint,
					formatterCopy.GetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.AccessPoint));
				policyFormatter_.SetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.PeerToPeer, 
					formatterCopy.GetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.PeerToPeer));
				policyFormatter_.SetLoggingOfWifiLinkActivity(BuiltinWifiLinks.AccessPoint,
					formatterCopy.GetLoggingOfWifiLinkActivity(BuiltinWifiLinks.AccessPoint));
				policyFormatter_.SetLoggingOfWifiLinkActivity(BuiltinWifiLinks.PeerToPeer,
					formatterCopy.GetLoggingOfWifiLinkActivity(BuiltinWifiLinks.PeerToPeer));
				SetWhiteListVisibility_();
			}
		}

		/// <summary>
		/// Joins the localized port names with ", " and trims the trailing separator with Length -=
		/// 2, so [WiFi, IrDA] gives "WiFi, IrDA". An empty list gives the localized None, which is
		/// then formatted into the link text.
		/// </summary>
		private void UpdateWiredLanBlockedPorts_()
		{
			StringBuilder blockedPortsString = new StringBuilder();

			foreach (Ports port in policyFormatter_.WiredLanBlockedPorts)
			{
				// String Builder
				blockedPortsString.AppendFormat("{0}, ", eventLocalizer_.ToString(port));
			}
			if (blockedPortsString.Length == 0)
			{
				blockedPortsString.Append(
					LocalizationUtils.GetString(resourceManager_, Strings.NONE));
			}
			else
			{
				blockedPortsString.Length -= 2;
			}
			EnableLinkBlockPorts_();
			linkBlockedPorts_.Text = LocalizationUtils.GetString(
				resourceManager_, Strings.BLOCKED_PORTS_LINK,
				blockedPortsString.ToString());
		}

		/// <summary>
		/// The link is usable only while bridging is set to Block.
		/// </summary>
		private void EnableLinkBlockPorts_()
		{
			linkBlockedPorts_.Enabled = SecurityActions.Block == policyFormatter_.WiredLanSecurity;
		}

		/// <summary>
		/// Pre-checks the dialog's four options from the current ports and ignores other ports. On
		/// OK the list is rebuilt in the fixed order BluetoothPhone, IrDA, WWAN, WiFi, and the link
		/// text is refreshed.
		/// </summary>
		private void linkBlockedPorts_LinkClicked_(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (AntiBridgingDefinitionsForm form = new AntiBridgingDefinitionsForm())
			{
				form.Localize();
				form.BackColor = this.ParentForm.BackColor;
				form.Icon = ControlUtils.CompanyIcon;
				form.StartPosition = FormStartPosition.CenterParent;

				foreach (Ports port in policyFormatter_.WiredLanBlockedPorts)
				{					
					switch (port)
					{					
						case Ports.WiFi:
							form.BlockWifi = true;
							break;
						case Ports.IrDA:
							form.BlockIrDa = true;
							break;
						case Ports.BluetoothPhone:
							form.BlockBlootooth = true;
							break;
						case Ports.WWAN:
							form.BlockModem = true;
							break;
						default:
							break;
					}
				}

				if (form.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				ArrayList blockedPorts = new ArrayList();

				if (form.BlockBlootooth)
				{
					blockedPorts.Add(Ports.BluetoothPhone);
				}

				if (form.BlockIrDa)
				{
					blockedPorts.Add(Ports.IrDA);
				}

				if (form.BlockModem)
				{
					blockedPorts.Add(Ports.WWAN);
				}

				if (form.BlockWifi)
				{
					blockedPorts.Add(Ports.WiFi);
				}

				policyFormatter_.WiredLanBlockedPorts = (Ports[])blockedPorts.ToArray(typeof (Ports));
				UpdateWiredLanBlockedPorts_();
			}
		}
      
		#endregion Links


		/// <summary>
		/// bySource shows the Block message. WiFi uses the WifiLink source and every other port
		/// uses PortsGeneric; for example, USB with bySource gives PortsGeneric/Block.
		/// </summary>
		private string GetMessage_(Ports port, SecurityActions action)
		{
			if (action == SecurityActions.bySource)
			{
				action = SecurityActions.Block;
			}
			return messageHandler_.GetMessageShownString(
				(port == Ports.WiFi) ?
					TrayIconSources.WifiLink : TrayIconSources.PortsGeneric,
					action);
		}

		/// <summary>
		/// An empty message cell is ignored. Otherwise the row's action is parsed from the text of
		/// cell 1, bySource is mapped to Block, and the PortsGeneric message is edited. Both the
		/// physical and wireless grids are repopulated because both show PortsGeneric messages.
		/// </summary>
		private void Port_MessageOnClick_(object sender, EventArgs e)
		{
			DataCell cell = (DataCell)sender;
			if (cell.Value.ToString() != string.Empty)
			{
				SecurityActions option = (SecurityActions)Enum.Parse(typeof(SecurityActions), cell.ParentRow.Cells[1].Value.ToString());
				if (option == SecurityActions.bySource)
				{
					option = SecurityActions.Block;
				}
				messageHandler_.EditEndUserMessage(TrayIconSources.PortsGeneric, option);

				PopulatePhysicalPortsGrid_();
				PopulateWirelessGrid_();
			}
		}

		/// <summary>
		/// Same flow as the port handler, but it edits WifiLink messages and repopulates only the
		/// Wi-Fi grid.
		/// </summary>
		private void Wifi_MessageOnClick_(object sender, EventArgs e)
		{
			DataCell cell = (DataCell)sender;
			if (cell.Value.ToString() != string.Empty)
			{
				SecurityActions option = (SecurityActions)Enum.Parse(typeof(SecurityActions), cell.ParentRow.Cells[1].Value.ToString());
				if (option == SecurityActions.bySource)
				{
					option = SecurityActions.Block;
				}
				messageHandler_.EditEndUserMessage(TrayIconSources.WifiLink, option);

				PopulateWifiGrid_();
			}
		}

		#region Disposing

		/// <summary>
		/// Disposes the components container, which owns the two GridBagLayout managers.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// panelMain's layout rows are: 0 physical title, 1 physical grid, 2 wireless title, 3
		/// Wi-Fi grid, 4 configure link, 5 wireless grid, 6 whitelist panel, 9 bridging title, 10
		/// bridging grid, 11 blocked-ports link and 20 placeholder. Inside panelWhiteList the title
		/// and grid span four columns, with the three buttons and a placeholder below them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelMain = new System.Windows.Forms.Panel();
			this.panelWhiteList = new System.Windows.Forms.Panel();
			this.panelWhiteListPlaceholder = new System.Windows.Forms.Panel();
			this.linkConfigureWifi_ = new System.Windows.Forms.LinkLabel();
			this.panelPlaceholder = new System.Windows.Forms.Panel();
			this.gridBagLayoutMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridBagLayoutWhiteList_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.linkBlockedPorts_ = new System.Windows.Forms.LinkLabel();
			this.btnDelete_ = new LayoutXPButton();
			this.btnEdit_ = new LayoutXPButton();
			this.btnNew_ = new LayoutXPButton();
			this.titleWhiteList_ = new BorderedLayoutLabel();
			this.titleAntiNetworkBridging_ = new BorderedLayoutLabel();
			this.titleWirelessPorts_ = new BorderedLayoutLabel();
			this.titlePhysicalPorts_ = new BorderedLayoutLabel();
			this.gridWhiteList_ = new ExtendedGrdControl();
			this.gridAntiNetworkBridging_ = new ExtendedGrdControl();
			this.gridWirelessPorts_ = new ExtendedGrdControl();
			this.gridWifiConnections_ = new ExtendedGrdControl();
			this.gridPhysicalPorts_ = new ExtendedGrdControl();
			this.panelMain.SuspendLayout();
			this.panelWhiteList.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutWhiteList_)).BeginInit();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.linkBlockedPorts_);
			this.panelMain.Controls.Add(this.panelWhiteList);
			this.panelMain.Controls.Add(this.gridAntiNetworkBridging_);
			this.panelMain.Controls.Add(this.titleAntiNetworkBridging_);
			this.panelMain.Controls.Add(this.gridWirelessPorts_);
			this.panelMain.Controls.Add(this.linkConfigureWifi_);
			this.panelMain.Controls.Add(this.gridWifiConnections_);
			this.panelMain.Controls.Add(this.titleWirelessPorts_);
			this.panelMain.Controls.Add(this.panelPlaceholder);
			this.panelMain.Controls.Add(this.titlePhysicalPorts_);
			this.panelMain.Controls.Add(this.gridPhysicalPorts_);
			this.panelMain.Location = new System.Drawing.Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(559, 536);
			this.panelMain.TabIndex = 0;
			// 
			// panelWhiteList
			// 
			this.gridBagLayoutMain_.SetConstraints(this.panelWhiteList, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.panelWhiteList.Controls.Add(this.panelWhiteListPlaceholder);
			this.panelWhiteList.Controls.Add(this.btnDelete_);
			this.panelWhiteList.Controls.Add(this.btnEdit_);
			this.panelWhiteList.Controls.Add(this.btnNew_);
			this.panelWhiteList.Controls.Add(this.gridWhiteList_);
			this.panelWhiteList.Controls.Add(this.titleWhiteList_);
			this.panelWhiteList.Location = new System.Drawing.Point(0, 258);
			this.gridBagLayoutMain_.SetMinimumSize(this.panelWhiteList, new System.Drawing.Size(539, 151));
			this.panelWhiteList.Name = "panelWhiteList";
			this.gridBagLayoutMain_.SetPreferredSize(this.panelWhiteList, new System.Drawing.Size(539, 151));
			this.panelWhiteList.Size = new System.Drawing.Size(559, 151);
			this.panelWhiteList.TabIndex = 17;
			// 
			// panelWhiteListPlaceholder
			// 
			this.gridBagLayoutWhiteList_.SetConstraints(this.panelWhiteListPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panelWhiteListPlaceholder.Location = new System.Drawing.Point(271, 114);
			this.gridBagLayoutWhiteList_.SetMinimumSize(this.panelWhiteListPlaceholder, new System.Drawing.Size(278, 13));
			this.panelWhiteListPlaceholder.Name = "panelWhiteListPlaceholder";
			this.gridBagLayoutWhiteList_.SetPreferredSize(this.panelWhiteListPlaceholder, new System.Drawing.Size(278, 13));
			this.panelWhiteListPlaceholder.Size = new System.Drawing.Size(288, 13);
			this.panelWhiteListPlaceholder.TabIndex = 25;
			// 
			// linkConfigureWifi_
			// 
			this.linkConfigureWifi_.AutoSize = true;
			this.gridBagLayoutMain_.SetConstraints(this.linkConfigureWifi_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.linkConfigureWifi_.Location = new System.Drawing.Point(0, 175);
			this.linkConfigureWifi_.Name = "_linkConfigureWifi";
			this.linkConfigureWifi_.Size = new System.Drawing.Size(92, 13);
			this.linkConfigureWifi_.TabIndex = 8;
			this.linkConfigureWifi_.TabStop = true;
			this.linkConfigureWifi_.Text = "_linkConfigureWifi";
			this.linkConfigureWifi_.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkConfigureWifi_LinkClicked_);
			// 
			// panelPlaceholder
			// 
			this.gridBagLayoutMain_.SetConstraints(this.panelPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 20, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panelPlaceholder.Location = new System.Drawing.Point(0, 532);
			this.gridBagLayoutMain_.SetMinimumSize(this.panelPlaceholder, new System.Drawing.Size(438, 17));
			this.panelPlaceholder.Name = "panelPlaceholder";
			this.gridBagLayoutMain_.SetPreferredSize(this.panelPlaceholder, new System.Drawing.Size(10, 10));
			this.panelPlaceholder.Size = new System.Drawing.Size(559, 4);
			this.panelPlaceholder.TabIndex = 11;
			// 
			// gridBagLayoutMain_
			// 
			this.gridBagLayoutMain_.ContainerControl = this.panelMain;
			// 
			// gridBagLayoutWhiteList_
			// 
			this.gridBagLayoutWhiteList_.ContainerControl = this.panelWhiteList;
			// 
			// linkBlockedPorts_
			// 
			this.linkBlockedPorts_.AutoSize = true;
			this.gridBagLayoutMain_.SetConstraints(this.linkBlockedPorts_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 11, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.linkBlockedPorts_.Location = new System.Drawing.Point(0, 509);
			this.linkBlockedPorts_.Name = "_linkBlockedPorts";
			this.linkBlockedPorts_.Size = new System.Drawing.Size(92, 13);
			this.linkBlockedPorts_.TabIndex = 18;
			this.linkBlockedPorts_.TabStop = true;
			this.linkBlockedPorts_.Text = "_linkBlockedPorts";
			this.linkBlockedPorts_.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkBlockedPorts_LinkClicked_);
			// 
			// btnDelete_
			// 
			this.btnDelete_.AutoSize = true;
			this.gridBagLayoutWhiteList_.SetConstraints(this.btnDelete_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnDelete_.HGap = 15;
			this.btnDelete_.Location = new System.Drawing.Point(179, 109);
			this.btnDelete_.Name = "_btnDelete";
			this.btnDelete_.Size = new System.Drawing.Size(92, 23);
			this.btnDelete_.TabIndex = 24;
			this.btnDelete_.Text = "_btnDelete";
			this.btnDelete_.UIStyle = Xceed.UI.UIStyle.System;
			this.btnDelete_.Click += new System.EventHandler(this.btnDelete_Click_);
			// 
			// btnEdit_
			// 
			this.btnEdit_.AutoSize = true;
			this.gridBagLayoutWhiteList_.SetConstraints(this.btnEdit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.btnEdit_.HGap = 15;
			this.btnEdit_.Location = new System.Drawing.Point(96, 109);
			this.btnEdit_.Name = "_btnEdit";
			this.btnEdit_.Size = new System.Drawing.Size(78, 23);
			this.btnEdit_.TabIndex = 23;
			this.btnEdit_.Text = "_btnEdit";
			this.btnEdit_.UIStyle = Xceed.UI.UIStyle.System;
			this.btnEdit_.Click += new System.EventHandler(this.btnEdit_Click_);
			// 
			// btnNew_
			// 
			this.btnNew_.AutoSize = true;
			this.gridBagLayoutWhiteList_.SetConstraints(this.btnNew_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 0), 0, 0, false));
			this.btnNew_.HGap = 15;
			this.btnNew_.Location = new System.Drawing.Point(10, 109);
			this.btnNew_.Name = "_btnNew";
			this.btnNew_.Size = new System.Drawing.Size(81, 23);
			this.btnNew_.TabIndex = 22;
			this.btnNew_.Text = "_btnNew";
			this.btnNew_.UIStyle = Xceed.UI.UIStyle.System;
			this.btnNew_.Click += new System.EventHandler(this.btnNew_Click_);
			// 
			// titleWhiteList_
			// 
			this.titleWhiteList_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
			this.titleWhiteList_.Caption = "_titleWhiteList";
			this.gridBagLayoutWhiteList_.SetConstraints(this.titleWhiteList_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.titleWhiteList_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleWhiteList_.ForeColor = System.Drawing.Color.White;
			this.titleWhiteList_.IsMostLeftLabel = false;
			this.titleWhiteList_.Location = new System.Drawing.Point(0, 19);
			this.titleWhiteList_.ManualModeMinSize = new System.Drawing.Size(50, 20);
			this.titleWhiteList_.ManualModePrefSize = new System.Drawing.Size(50, 20);
			this.gridBagLayoutWhiteList_.SetMinimumSize(this.titleWhiteList_, new System.Drawing.Size(50, 20));
			this.titleWhiteList_.Name = "_titleWhiteList";
			this.titleWhiteList_.NorthLineVisible = true;
			this.gridBagLayoutWhiteList_.SetPreferredSize(this.titleWhiteList_, new System.Drawing.Size(50, 20));
			this.titleWhiteList_.Size = new System.Drawing.Size(559, 20);
			this.titleWhiteList_.SouthLineVisible = true;
			this.titleWhiteList_.TabIndex = 20;
			this.titleWhiteList_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// titleAntiNetworkBridging_
			// 
			this.titleAntiNetworkBridging_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
			this.titleAntiNetworkBridging_.Caption = "_titleAntiNetworkBridging";
			this.gridBagLayoutMain_.SetConstraints(this.titleAntiNetworkBridging_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 9, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.titleAntiNetworkBridging_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleAntiNetworkBridging_.ForeColor = System.Drawing.Color.White;
			this.titleAntiNetworkBridging_.IsMostLeftLabel = false;
			this.titleAntiNetworkBridging_.Location = new System.Drawing.Point(0, 419);
			this.titleAntiNetworkBridging_.ManualModeMinSize = new System.Drawing.Size(50, 20);
			this.titleAntiNetworkBridging_.ManualModePrefSize = new System.Drawing.Size(50, 20);
			this.gridBagLayoutMain_.SetMinimumSize(this.titleAntiNetworkBridging_, new System.Drawing.Size(50, 20));
			this.titleAntiNetworkBridging_.Name = "_titleAntiNetworkBridging";
			this.titleAntiNetworkBridging_.NorthLineVisible = true;
			this.gridBagLayoutMain_.SetPreferredSize(this.titleAntiNetworkBridging_, new System.Drawing.Size(50, 20));
			this.titleAntiNetworkBridging_.Size = new System.Drawing.Size(559, 20);
			this.titleAntiNetworkBridging_.SouthLineVisible = true;
			this.titleAntiNetworkBridging_.TabIndex = 15;
			this.titleAntiNetworkBridging_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// titleWirelessPorts_
			// 
			this.titleWirelessPorts_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
			this.titleWirelessPorts_.Caption = "_titleWirelessPorts";
			this.gridBagLayoutMain_.SetConstraints(this.titleWirelessPorts_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.titleWirelessPorts_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleWirelessPorts_.ForeColor = System.Drawing.Color.White;
			this.titleWirelessPorts_.IsMostLeftLabel = false;
			this.titleWirelessPorts_.Location = new System.Drawing.Point(0, 90);
			this.titleWirelessPorts_.ManualModeMinSize = new System.Drawing.Size(50, 20);
			this.titleWirelessPorts_.ManualModePrefSize = new System.Drawing.Size(50, 20);
			this.gridBagLayoutMain_.SetMinimumSize(this.titleWirelessPorts_, new System.Drawing.Size(50, 20));
			this.titleWirelessPorts_.Name = "_titleWirelessPorts";
			this.titleWirelessPorts_.NorthLineVisible = true;
			this.gridBagLayoutMain_.SetPreferredSize(this.titleWirelessPorts_, new System.Drawing.Size(50, 20));
			this.titleWirelessPorts_.Size = new System.Drawing.Size(559, 20);
			this.titleWirelessPorts_.SouthLineVisible = true;
			this.titleWirelessPorts_.TabIndex = 12;
			this.titleWirelessPorts_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// titlePhysicalPorts_
			// 
			this.titlePhysicalPorts_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
			this.titlePhysicalPorts_.Caption = "_titlePhysicalPorts";
			this.gridBagLayoutMain_.SetConstraints(this.titlePhysicalPorts_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.titlePhysicalPorts_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titlePhysicalPorts_.ForeColor = System.Drawing.Color.White;
			this.titlePhysicalPorts_.IsMostLeftLabel = false;
			this.titlePhysicalPorts_.Location = new System.Drawing.Point(0, 0);
			this.titlePhysicalPorts_.ManualModeMinSize = new System.Drawing.Size(50, 20);
			this.titlePhysicalPorts_.ManualModePrefSize = new System.Drawing.Size(50, 20);
			this.gridBagLayoutMain_.SetMinimumSize(this.titlePhysicalPorts_, new System.Drawing.Size(50, 20));
			this.titlePhysicalPorts_.Name = "_titlePhysicalPorts";
			this.titlePhysicalPorts_.NorthLineVisible = true;
			this.gridBagLayoutMain_.SetPreferredSize(this.titlePhysicalPorts_, new System.Drawing.Size(50, 20));
			this.titlePhysicalPorts_.Size = new System.Drawing.Size(559, 20);
			this.titlePhysicalPorts_.SouthLineVisible = true;
			this.titlePhysicalPorts_.TabIndex = 10;
			this.titlePhysicalPorts_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gridWhiteList_
			// 
			this.gridBagLayoutWhiteList_.SetConstraints(this.gridWhiteList_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
			this.gridWhiteList_.EnableSelection = true;
			this.gridWhiteList_.Location = new System.Drawing.Point(10, 49);
			this.gridWhiteList_.MaxVisibleRows = 10;
			this.gridBagLayoutWhiteList_.SetMinimumSize(this.gridWhiteList_, new System.Drawing.Size(539, 50));
			this.gridWhiteList_.Name = "_gridWhiteList";
			this.gridBagLayoutWhiteList_.SetPreferredSize(this.gridWhiteList_, new System.Drawing.Size(539, 50));
			this.gridWhiteList_.SelectedRowId = null;
			this.gridWhiteList_.ShowHeaders = true;
			this.gridWhiteList_.Size = new System.Drawing.Size(539, 50);
			this.gridWhiteList_.TabIndex = 21;
			// 
			// gridAntiNetworkBridging_
			// 
			this.gridBagLayoutMain_.SetConstraints(this.gridAntiNetworkBridging_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 10, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
			this.gridAntiNetworkBridging_.EnableSelection = true;
			this.gridAntiNetworkBridging_.Location = new System.Drawing.Point(10, 449);
			this.gridAntiNetworkBridging_.MaxVisibleRows = -1;
			this.gridBagLayoutMain_.SetMinimumSize(this.gridAntiNetworkBridging_, new System.Drawing.Size(539, 50));
			this.gridAntiNetworkBridging_.Name = "_gridAntiNetworkBridging";
			this.gridBagLayoutMain_.SetPreferredSize(this.gridAntiNetworkBridging_, new System.Drawing.Size(539, 50));
			this.gridAntiNetworkBridging_.SelectedRowId = null;
			this.gridAntiNetworkBridging_.ShowHeaders = true;
			this.gridAntiNetworkBridging_.Size = new System.Drawing.Size(539, 50);
			this.gridAntiNetworkBridging_.TabIndex = 16;
			// 
			// gridWirelessPorts_
			// 
			this.gridBagLayoutMain_.SetConstraints(this.gridWirelessPorts_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
			this.gridWirelessPorts_.EnableSelection = true;
			this.gridWirelessPorts_.Location = new System.Drawing.Point(10, 198);
			this.gridWirelessPorts_.MaxVisibleRows = -1;
			this.gridBagLayoutMain_.SetMinimumSize(this.gridWirelessPorts_, new System.Drawing.Size(539, 50));
			this.gridWirelessPorts_.Name = "_gridWirelessPorts";
			this.gridBagLayoutMain_.SetPreferredSize(this.gridWirelessPorts_, new System.Drawing.Size(539, 50));
			this.gridWirelessPorts_.SelectedRowId = null;
			this.gridWirelessPorts_.ShowHeaders = true;
			this.gridWirelessPorts_.Size = new System.Drawing.Size(539, 50);
			this.gridWirelessPorts_.TabIndex = 14;
			// 
			// gridWifiConnections_
			// 
			this.gridBagLayoutMain_.SetConstraints(this.gridWifiConnections_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 5), 0, 0, false));
			this.gridWifiConnections_.EnableSelection = true;
			this.gridWifiConnections_.Location = new System.Drawing.Point(10, 120);
			this.gridWifiConnections_.MaxVisibleRows = -1;
			this.gridBagLayoutMain_.SetMinimumSize(this.gridWifiConnections_, new System.Drawing.Size(539, 50));
			this.gridWifiConnections_.Name = "_gridWifiConnections";
			this.gridBagLayoutMain_.SetPreferredSize(this.gridWifiConnections_, new System.Drawing.Size(539, 50));
			this.gridWifiConnections_.SelectedRowId = null;
			this.gridWifiConnections_.ShowHeaders = true;
			this.gridWifiConnections_.Size = new System.Drawing.Size(539, 50);
			this.gridWifiConnections_.TabIndex = 13;
			// 
			// gridPhysicalPorts_
			// 
			this.gridBagLayoutMain_.SetConstraints(this.gridPhysicalPorts_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
			this.gridPhysicalPorts_.EnableSelection = true;
			this.gridPhysicalPorts_.Location = new System.Drawing.Point(10, 30);
			this.gridPhysicalPorts_.MaxVisibleRows = -1;
			this.gridBagLayoutMain_.SetMinimumSize(this.gridPhysicalPorts_, new System.Drawing.Size(539, 50));
			this.gridPhysicalPorts_.Name = "_gridPhysicalPorts";
			this.gridBagLayoutMain_.SetPreferredSize(this.gridPhysicalPorts_, new System.Drawing.Size(539, 50));
			this.gridPhysicalPorts_.SelectedRowId = null;
			this.gridPhysicalPorts_.ShowHeaders = true;
			this.gridPhysicalPorts_.Size = new System.Drawing.Size(539, 50);
			this.gridPhysicalPorts_.TabIndex = 9;
			// 
			// PortsPolicyPropertiesTab
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScroll = true;
			this.Controls.Add(this.panelMain);
			this.Name = "PortsPolicyPropertiesTab";
			this.Size = new System.Drawing.Size(599, 593);
			this.Resize += new System.EventHandler(this.PortsPolicyPropertiesTab_Resize);
			this.panelMain.ResumeLayout(false);
			this.panelMain.PerformLayout();
			this.panelWhiteList.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutWhiteList_)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Caltavex Default Utilities

		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString with resourceManager_, so each value
		/// must match a resource name. DELETE_CONFIRMATION_TEXT is formatted with the group name
		/// and BLOCKED_PORTS_LINK with the blocked-ports list.
		/// </summary>
		private static class Strings
		{
			public static readonly String GRID_COLUMN_PORT_NAME =
				"PortsPolicyPropertiesTab_GridColumn_PortName";
			public static readonly String GRID_COLUMN_ACTION =
				"PortsPolicyPropertiesTab_GridColumn_Action";
			public static readonly String GRID_COLUMN_LOG =
				"PortsPolicyPropertiesTab_GridColumn_Log";
			public static readonly String GRID_COLUMN_NAME =
				"PortsPolicyPropertiesTab_GridColumn_Name";
			public static readonly String GRID_COLUMN_MESSAGE =
				"PortsPolicyPropertiesTab_GridColumn_Message";
			public static readonly String PHYSICAL_PORTS_TITLE =
				"PortsPolicyPropertiesTab_titlePhysicalPorts";
			public static readonly String WIRELESS_PORTS_TITLE =
				"PortsPolicyPropertiesTab_titleWirelessPorts";
			public static readonly String ANTI_BRIDGING_TITLE =
				"PortsPolicyPropertiesTab_titleAntiNetworkBridging";
			public static readonly String WHITE_LIST_TITLE =
				"PortsPolicyPropertiesTab_titleWhiteList";

			public static readonly String NEW =
				"PortsPolicyPropertiesTab_btnNew";
			public static readonly String DELETE =
				"PortsPolicyPropertiesTab_btnDelete";
			public static readonly String EDIT =
				"PortsPolicyPropertiesTab_btnEdit";
			public static readonly String CONFIGURE_WIFI_LINK =
				"PortsPolicyPropertiesTab_linkConfigureWifi";
			public static readonly String BRIDGING_PORT_NAME =
				"PortsPolicyPropertiesTab_HybridNetworkBridgingPortName";

			public static readonly String DELETE_CONFIRMATION_TITLE =
				"PortsPolicyPropertiesTab_DeleteConfirmation_Title";
			public static readonly String DELETE_CONFIRMATION_TEXT =
				"PortsPolicyPropertiesTab_DeleteConfirmation_Text";

			public static readonly String BLOCKED_PORTS_LINK =
				"PortsPolicyPropertiesTab_linkBlockedPorts";
			public static readonly String NONE =
				"PortsPolicyPropertiesTab_None";

			public static readonly String TAB_NAME =
				"PortsPolicyPropertiesTab_TabName";
			public static readonly String EMPTY_WHITE_LIST_TEXT =
				"PortsPolicyPropertiesTab_EmptyWhiteListText";
		}


		#endregion fields and method from Caltavex
	}
}
