using Caltavex.Common.Messaging;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Messaging;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy;
using System.Xml;
using System.Collections.Generic;
using LayoutType = Caltavex.UI.Common.Messaging.WindowTemplate.LayoutType;
using MessageWindowType = Caltavex.UI.Common.Messaging.WindowTemplate.MessageWindowType;

namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// Contains util method used for upgrading of layouts of end user
	/// messages.
	/// </summary>
	public static class MessageUpgradeUtils
	{
		/// <summary>
		/// Upgrades end user message by taking previous versions of message layouts
		/// and upgrading them to Current version.
		/// Returns true if message was upgraded.
		/// </summary>
		public static bool UpgradeEndUserMessage(DefItem item, Caltavex.Utils.DB.DBManager dbManager, IPolicyDataSource policyDataSource)
		{
			Caltavex.Utils.ArgumentGuard.NotNull(item);

			bool retVal = false;

			MessageCenterLayout layout = new MessageCenterLayout(item);
			
			// A layout already at CurrentVersion is left as it is, and false tells the caller
			// nothing changed.
			if (layout.Version == MessageCenterLayout.CurrentVersion)
				return false;

			//
			//NOTE: All the upgrade messages to versions less then current one
			//must be written to support case where a certain layout version was not
			//used in any released build. In that case there will be 2 upgrades to
			//bring layout to current version, so upgrade methods must support this case.

			if (layout.Version < 1)
			{
				UpgradeEndUserMessageToVer1_(layout);
			}

			//this is added to Ver 2, for proope functionality of justification
			if (layout.Version < 2)
			{
				UpgradeEndUserMessageToVer2_(layout, dbManager, policyDataSource);
			}

			// Writes the upgraded layout back, stamps the metadata version as current, and then
			// rebuilds the item.
			item.PublicInfo = layout.Layout;
			item.Value = SetVersionToCurrent_(layout.Metadata);
			item.ToDefItem();

			retVal = true;

			return retVal;
		}

		/// <summary>
		/// Only global Template layouts whose securityAction is BlockWithProceed are changed.
		/// securityAction and channel must parse as enum names, or Enum.Parse throws.
		/// </summary>
		static void UpgradeEndUserMessageToVer2_(MessageCenterLayout layout, Caltavex.Utils.DB.DBManager dbManager, IPolicyDataSource policyDataSource)
		{
			//Our message to update would be "Block without...proceed" which must a Template of IsAskUser type and not an authpolicy
			if (layout.LayoutType != MessageCenterLayoutTypes.Template || layout.Global == false)
				return;

			SecurityActions securityAction = (SecurityActions)System.Enum.Parse(typeof(SecurityActions), layout["securityAction"]);
			if (securityAction != SecurityActions.BlockWithProceed)
				return;

			//it also must be of type block and must be UserAsk
			Channels channel = (Channels)System.Enum.Parse(typeof(Channels), layout["channel"]);

			//Now we need to make sure that a message with proceed button was already there
			//otherwise only the type is changed which indeed is enough to fix all the messages which need Justification enabled
			WindowTemplate proceedTemplate;
			// Justification is copied only when a global, shown proceed message for the same
			// channel already has a justification control.
			if (!CheckIfProceedExists_(channel, dbManager, policyDataSource, out proceedTemplate))
				return;

			Dictionary<string, XmlElement> layoutComponents = GetLayoutComponents_(dbManager, policyDataSource);

			UpdateEndUserMessage_(layout, layoutComponents, proceedTemplate);
		}

		static bool CheckIfProceedExists_(Channels channel, Caltavex.Utils.DB.DBManager dbManager, IPolicyDataSource policyDataSource, out WindowTemplate proceedTemplate)
		{
			proceedTemplate = null;

			// Example: channel Email gives "ID_ASK_USER_PROCEED_EMAIL".
			string nameToSearch = string.Format("ID_ASK_USER_PROCEED_{0}", channel.ToString().ToUpper());

			//first search from the name of the message (we might have proceed messages for all channels)
			IList<object> results = policyDataSource.CheckNameExistsInDef(dbManager, ReservedDefinitions.END_USER_MESSAGES, nameToSearch, CompareModes.Exact);
			if (results == null || results.Count == 0)
				return false;

			//if exists search for one which is global and ShowMessage is on
			IList<DefItem> items = policyDataSource.GetDefItems(dbManager, ReservedDefinitions.END_USER_MESSAGES, results, null, false, false, false);
			foreach (DefItem item in items)
			{
				MessageCenterLayout proceedLayout = new MessageCenterLayout(item);
				// proceedTemplate may be left pointing at a template without justification, so
				// callers must trust only a true return.
				if (proceedLayout.Global && proceedLayout.ShowMessage)
				{
					proceedTemplate = new WindowTemplate(proceedLayout.Layout);
					if (proceedTemplate.JustificationFreeTextPresent || proceedTemplate.JustificationMultiSelectionPresent)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Both control and explanation-label ids must exist in components, or the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		static void UpdateEndUserMessage_(MessageCenterLayout layout, Dictionary<string, XmlElement> components, WindowTemplate proceedTemplate)
		{
			//create out of our layout
			WindowTemplate template = new WindowTemplate(layout.Layout);

			//copy justification components
			if (proceedTemplate.JustificationMultiSelectionPresent)
			{
				template.SetJustificationMultiSelection(
					components[MessageContextItems.JustificationMultiSelectionControlId],
					components[MessageContextItems.JustificationMultiSelectionExplanationLabelControlId]);
			}

			if (proceedTemplate.JustificationFreeTextPresent)
			{
				template.SetJustificationFreeText(
					components[MessageContextItems.JustificationFreeTextControlId],
					components[MessageContextItems.JustificationFreeTextExplanationLabelControlId]);
			}

			layout.Layout = template.ToString();
		}

		private static Dictionary<string, XmlElement> GetLayoutComponents_(Caltavex.Utils.DB.DBManager dbManager, IPolicyDataSource policyDataSource)
		{
			Dictionary<string, XmlElement> components = new Dictionary<string, XmlElement>();

			bool moreItems;
			uint totalCount;
			// Reads at most 1000 UI component definitions, starting at offset 0.
			IEnumerable<DefItem> defs = policyDataSource.GetAllDefItems(dbManager, ReservedDefinitions.UI_COMPONENTS, 1000, 0, null, false, true, false, null, out moreItems, out totalCount);

			foreach (DefItem item in defs)
			{
				string id = item.Value;
						
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(item.PublicInfo);

				// Keyed by item.Value, so a repeated id makes Add throw.
				components.Add(id, doc.DocumentElement);
			}

			return components;
		}

		static string SetVersionToCurrent_(string metadata)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(metadata);

			Caltavex.Utils.Xml.XmlUtils.SetAttributeValue(doc.DocumentElement, "version", MessageCenterLayout.CurrentVersion.ToString(), false);
			return doc.DocumentElement.OuterXml;
		}

		static void UpgradeEndUserMessageToVer1_(MessageCenterLayout layout)
		{
			WindowTemplate originalTemplate = new WindowTemplate(layout.Layout);

			if (originalTemplate.WindowType == MessageWindowType.PopUp)
			{
				UpgradeAutoHeightInPopUpTemplates_(layout);
			}

			if (originalTemplate.SupportsMerge)
			{
				FixMergedTemplates_(layout);
			}
		}

		static void FixMergedTemplates_(MessageCenterLayout layout)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(layout.Layout);

			// Copies the icon type from the Compact layout's subject to the Maximized one, and
			// both subject elements must exist.
			XmlElement compactSubjectEl = (XmlElement)doc.DocumentElement.SelectSingleNode(string.Format("/{0}/{1}[@{2}='{3}']/{4}/{5}",
				WindowTemplate.Xml.WindowTemplate, WindowTemplate.Xml.Layout, WindowTemplate.Xml.type, LayoutType.Compact.ToString(), WindowTemplate.Xml.Components, WindowTemplate.Xml.Subject));
			MessageCenterUtils.IconTypes iconType = (MessageCenterUtils.IconTypes)
				System.Enum.Parse(typeof(MessageCenterUtils.IconTypes), Caltavex.Utils.Xml.XmlUtils.GetAttributeValue(compactSubjectEl, WindowTemplate.Xml.iconType, false));

			XmlElement maximizedSubjectEl = (XmlElement)doc.DocumentElement.SelectSingleNode(string.Format("/{0}/{1}[@{2}='{3}']/{4}/{5}",
				WindowTemplate.Xml.WindowTemplate, WindowTemplate.Xml.Layout, WindowTemplate.Xml.type, LayoutType.Maximized.ToString(), WindowTemplate.Xml.Components, WindowTemplate.Xml.Subject));
			Caltavex.Utils.Xml.XmlUtils.SetAttributeValue(maximizedSubjectEl, WindowTemplate.Xml.iconType, iconType.ToString(), false);

			layout.Layout = doc.DocumentElement.OuterXml;
		}

		static void UpgradeAutoHeightInPopUpTemplates_(MessageCenterLayout layout)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(layout.Layout);

			// Sets autoHeight to "True" on the subject of every layout in the pop-up template.
			XmlNodeList nodes = doc.DocumentElement.SelectNodes(string.Format("/{0}/{1}/{2}/{3}",
					WindowTemplate.Xml.WindowTemplate, WindowTemplate.Xml.Layout, WindowTemplate.Xml.Components, WindowTemplate.Xml.Subject));
			foreach (XmlNode node in nodes)
			{
				Caltavex.Utils.Xml.XmlUtils.SetAttributeValue((XmlElement)node, WindowTemplate.Xml.autoHeight, true.ToString(), false);
			}

			layout.Layout = doc.DocumentElement.OuterXml;
		}
	}
}
