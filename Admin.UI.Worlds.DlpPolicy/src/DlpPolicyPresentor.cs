/*
 * Builds the DLP policy navigation bar and keeps one panel instance per policy category. Localize
 * must run before Populate, since Populate walks the group config that Localize creates. Populate
 * clears everything, then adds one nav group for each group with at least one licensed panel and
 * creates each visible panel by reflection. Each nav item carries its panel as its Tag, so
 * selecting it hands that panel to the show delegate; OpenDlpPanel, OpenDlpPolicy and RefreshPanel
 * reach panels through the category maps filled by Populate.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Services;
using System.Reflection;
using Caltavex.Utils.Licensing;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy {
	internal class DlpPolicyPresentor
	{
		#region Members
		private NavigationBar navBar_;

		/// <summary>
		/// Maps each shown category to the group index returned by AddGroup, so that OpenDlpPanel
		/// can expand the right group.
		/// </summary>
		private Dictionary<PolicyCategory, int> categoryToGroupIndex_;

		private ILicensingInfo licensingInfo_;

		private ResourceManager resourceManager_;

		private ShowDlpPolicyPanel showPanelDelegate_;

		private IPolicyTabsCreatorFactory policyTabsCreatorFactory_;

		/// <summary>
		/// One panel per category, filled only by AddPanel_ during Populate.
		/// </summary>
		private Dictionary<PolicyCategory, IDlpPolicyPanel> policyPanels_;

		private PolicyWorldConfig worldConfig_;
		#endregion Members

		internal delegate void ShowDlpPolicyPanel(IDlpPolicyPanel policyPanel);

		internal DlpPolicyPresentor(NavigationBar navBar, ILicensingInfo licensingInfo, ShowDlpPolicyPanel showPanelDelegate)
		{
			categoryToGroupIndex_ = new Dictionary<PolicyCategory, int>();
			
			navBar_ = navBar;
			navBar_.ItemSelected += new NavigationBar.NavigationBarEventHandler(navBar_ItemSelected_);
			licensingInfo_ = licensingInfo;
			showPanelDelegate_ = showPanelDelegate;
			// The factory is looked up once here and later used by GetPanel_ for every panel type
			// that takes a tabs creator.
			IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
			policyTabsCreatorFactory_ = serviceRegistry.GetService<IPolicyTabsCreatorFactory>("PolicyTabsCreatorFactory");
			policyPanels_ = new Dictionary<PolicyCategory, IDlpPolicyPanel>();
		}

		void navBar_ItemSelected_(object sender, NavigationBar.NavBarEventArgs e)
		{
			// The Tag was set to the panel in GetItemAppearance_. A Tag of any other type passes
			// null.
			showPanelDelegate_(e.Tag as IDlpPolicyPanel);
		}


		internal void Localize(ResourceManager resourceManager) 
		{
			resourceManager_ = resourceManager;

			// Populate walks this config, so calling Populate before Localize fails on a null
			// worldConfig_.
			worldConfig_ = new PolicyWorldConfig(resourceManager);
		}

		internal void Populate() 
		{
			// All three are cleared together so that a repeat Populate does not hit duplicate keys
			// in the dictionaries' Add calls.
			navBar_.Clear();
			categoryToGroupIndex_.Clear();
			policyPanels_.Clear();

			AddPanels_();
		}

		private void AddPanels_()
		{
			foreach (PolicyWorldGroup group in worldConfig_.Groups)
			{
				AddPanelGroup_(group);
			}
		}

		private void AddPanelGroup_(PolicyWorldGroup group)
		{
			// A group with no licensed panel gets no nav group at all.
			if (!LicenseExists_(group))
			{
				return;
			}
			NavigationBar.NavigatorGroupAppearance appearance = NavigationBar.NavigatorGroupAppearance.Red;
			appearance.CollapseIcon = group.CollapseIcon;
			appearance.ExpandIcon = group.ExpandIcon;
			appearance.Tag = null;

			int groupIndex = navBar_.AddGroup(group.Name, appearance);

			foreach (PolicyWorldPanel panel in group.Panels)
			{
				if (panel.IsVisible)
				{
					// Dictionary.Add throws if two visible panels share a category.
					categoryToGroupIndex_.Add(panel.Category, groupIndex);
					AddPanel_(GetPanel_(panel), group.Appearance, groupIndex);
				}
			}	
		}

		private bool ExistsPanelLicence_(PolicyWorldPanel panel)
		{
			// Any one enabled feature named by the panel's flags is enough. A panel whose flags
			// give no names stays unlicensed.
			foreach (string licence in DBDomainManagerDataSource.FeatureFlagsToNameList(panel.License))
			{
				if (licensingInfo_.IsFeatureEnabled(licence))
					return true;
			}
			return false;
		}


		private bool LicenseExists_(PolicyWorldGroup group)
		{
			bool existPanel = false;
			foreach (PolicyWorldPanel panel in group.Panels)
			{
				if (ExistsPanelLicence_(panel))
				{
					// This only ever sets IsVisible to true. An unlicensed panel keeps whatever
					// IsVisible it already had.
					panel.IsVisible = true;
					existPanel = true;
				}
			}
			return existPanel;
		}


		private IDlpPolicyPanel GetPanel_(PolicyWorldPanel panel) 
		{
			// These panel types take only a resource manager. All others also take a tabs
			// creator. The constructor must match, or Activator throws.
			if (panel.Category == PolicyCategory.ApprovedDevices || panel.Category == PolicyCategory.DataStorage
				|| panel.Category == PolicyCategory.Classification || panel.Category == PolicyCategory.eCategoryApplicationGroups)
				return (IDlpPolicyPanel)Activator.CreateInstance(panel.Type, new object[] { resourceManager_});
			else
				return (IDlpPolicyPanel)Activator.CreateInstance(panel.Type, new object[] { resourceManager_, policyTabsCreatorFactory_.GetPolicyTabsCreator(panel.Category) });
		}


		private void AddPanel_(IDlpPolicyPanel panel, ModuleAppearance appearance, int index)
		{
			panel.PanelAppearance = PanelHeaderAppearance.FromModuleAppearance(appearance, panel.PanelTitle);
			navBar_.AddItem(panel.PanelTitle, index, GetItemAppearance_(panel));
			// The same duplicate rule applies as for categoryToGroupIndex_: a repeated category
			// throws here.
			policyPanels_.Add(panel.Category, panel);
		}


		private NavigationBar.NavigatorItemAppearance GetItemAppearance_(IDlpPolicyPanel panel)
		{
			Assembly thisAssembly = Assembly.GetExecutingAssembly();

			NavigationBar.NavigatorItemAppearance ret = NavigationBar.NavigatorItemAppearance.Empty;
			// The panel travels with the nav item so navBar_ItemSelected_ can show it when the
			// item is selected.
			ret.Tag = panel;
			return ret;
		}

		internal void RefreshPanel(PolicyCategory category)
		{
			// Throws KeyNotFoundException for a category that Populate did not add.
			policyPanels_[category].Refresh();
		}

		internal void OpenDlpPolicy(PolicyCategory category, object policy)
		{
			// Unlike RefreshPanel, an unknown category is silently ignored.
			if (!policyPanels_.ContainsKey(category))
			{
				return;
			}

			if (policy == null)
			{
				policyPanels_[category].Open((object)null);
			}
			else
			{
				policyPanels_[category].Open(policy);
			}
		}

		internal bool OpenDlpPanel(PolicyCategory category)
		{
			bool retVal = false;
			// Returns false and changes nothing if the category is not shown. Otherwise only the
			// panel's group is left expanded before the panel is shown.
			if (categoryToGroupIndex_.ContainsKey(category) && policyPanels_.ContainsKey(category))
			{
				retVal = true;
				int groupIndex = categoryToGroupIndex_[category];
				navBar_.CollapseAll();
				navBar_.ExpandGroup(groupIndex);
				showPanelDelegate_(policyPanels_[category]);
			}
			return retVal;
		}

	}
}
