/*
 * Collects the visual plugins that build the client grids and passes each grid-building call to
 * every plugin in list order. The constructor always adds the common and settings plugins, then
 * one plugin per licensed feature, and AddPlugin appends further plugins after those. AddColumns
 * hides every existing column before any plugin adds its own, and GetMainGridColumns and GetTabs
 * merge what each plugin reports. PolicyTypesInStrings separately maps DisplayPolicyType values to
 * display text: enum names at first, with the four values in its switch replaced once Localize
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Text;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;

using Xceed.Grid;

using Caltavex.Protector.Admin.UI.Controls.Domain;
using static Caltavex.Protector.Admin.UI.Controls.Domain.DomainGrid;

using Regex = System.Text.RegularExpressions.Regex;
using RegexOptions = System.Text.RegularExpressions.RegexOptions;

namespace Caltavex
{
	[Service("pluginsManager")]
	public class ClientsPluginsManager
	{
		/// <summary>
		/// List order is the order in which plugins add columns, info items and tabs. The
		/// constructor fixes it as common, settings, then the licensed features in the order
		/// checked below.
		/// </summary>
		private readonly List<IVisualPlugin> pluginsList_;

		/// <summary>
		/// Every plugin gets the same isServedCallback. A feature plugin is added only when
		/// licensingInfo reports as enabled the feature named by the enum value's ToString text.
		/// </summary>
		public ClientsPluginsManager(ILicensingInfo licensingInfo, IsServedWithFeature isServedCallback)
		{
			pluginsList_ = new List<IVisualPlugin>();
			pluginsList_.Add(new CommonVisualPlugin(isServedCallback));
			pluginsList_.Add(new SettingsVisualPlugin(isServedCallback));

			if(licensingInfo.IsFeatureEnabled(ApplicationFeatures.Protector.ToString()))
				pluginsList_.Add(new ProtectorVisualPlugin(isServedCallback));
			if(licensingInfo.IsFeatureEnabled(ApplicationFeatures.Encryptor.ToString()))
				pluginsList_.Add(new EncryptorVisualPlugin(isServedCallback));
			if(licensingInfo.IsFeatureEnabled(ApplicationFeatures.Inspector.ToString()))
				pluginsList_.Add(new InspectorVisualPlugin(isServedCallback));
			if(licensingInfo.IsFeatureEnabled(ApplicationFeatures.Discovery.ToString()))
				pluginsList_.Add(new DiscoveryVisualPlugin(isServedCallback));
			if (licensingInfo.IsFeatureEnabled(ApplicationFeatures.Mobile.ToString()))
				pluginsList_.Add(new MobileVisualPlugin(isServedCallback));
		}

		/// <summary>
		/// The plugin goes after all constructor-added plugins, so its columns and items come last.
		/// Nothing stops the same plugin from being added twice.
		/// </summary>
		public void AddPlugin(IVisualPlugin plugin)
		{
			pluginsList_.Add(plugin);
		}

		/// <summary>
		/// Every column already in the grid is hidden before any plugin runs, so the visible set
		/// depends entirely on what the plugins do afterwards.
		/// </summary>
		public void AddColumns(GridControl grid, ColumnsConfig config)
		{
			foreach(Column column in grid.Columns)
				column.Visible = false;
			foreach(IVisualPlugin plugin in pluginsList_)
				plugin.AddMainGridColumns(grid, config);
		}

		public void AdjustValues(GridControl grid)
		{
			foreach(IVisualPlugin plugin in pluginsList_)
				plugin.AdjustValues(grid);
		}

		public void AddItems(DataRow row, string component, ItemPropertiesGrid grid)
		{
			foreach(IVisualPlugin plugin in pluginsList_)
				plugin.AddInfoGridItems(grid, component, row);
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException when two plugins report the same column key, so
		/// keys must be unique across all plugins.
		/// </summary>
		public Dictionary<string, string> GetMainGridColumns()
		{
			Dictionary<string, string> columns = new Dictionary<string, string>();
			foreach(IVisualPlugin plugin in pluginsList_)
				foreach(KeyValuePair<string, string> pair in plugin.MainGridColumns)
					columns.Add(pair.Key, pair.Value);
			return columns;
		}

		/// <summary>
		/// A plugin that returns null contributes no tab. Tabs keep plugin order, so the
		/// constructor's order sets the tab order.
		/// </summary>
		public ICollection<DomainWorldTabDescriptor> GetTabs()
		{
			List<DomainWorldTabDescriptor> tabs = new List<DomainWorldTabDescriptor>();
			foreach (IVisualPlugin plugin in pluginsList_)
			{
				DomainWorldTabDescriptor tab = plugin.GetTabDescriptor();
				if (tab != null)
					tabs.Add(tab);
			}
			return tabs;
		}

		/// <summary>
		/// These values are passed as the component argument of AddItems. The plugins shown here
		/// add info items only for PRODUCTS.
		/// </summary>
		public static class DefaultComponents
		{
			public const string GENERAL = "General";
			public const string PRODUCTS = "Products";
		}
	}

	//This Class uses to Translate DisplayPolicyType to String
	public class PolicyTypesInStrings
	{
		/// <summary>
		/// Keyed by DisplayPolicyType, holding the display text for each value.
		/// </summary>
		private readonly Hashtable policyTypes_;

		/// <summary>
		/// Each enum value starts out mapped to its own name, so lookups return text even before
		/// Localize is called.
		/// </summary>
		public PolicyTypesInStrings()
		{
			Array policyTypes = Enum.GetValues(typeof(DisplayPolicyType));
			policyTypes_ = new Hashtable(policyTypes.Length);

			foreach(DisplayPolicyType policyType in policyTypes)
				policyTypes_[policyType] = policyType.ToString();
		}

		/// <summary>
		/// Only Unknown, Machine, UserByUser and UserSuspended get resource strings. Any other enum
		/// value keeps its name. A later call re-reads the strings from the given manager.
		/// </summary>
		public void Localize(ResourceManager resourceManager)
		{
			Array policyTypes = Enum.GetValues(typeof(DisplayPolicyType));
			foreach (DisplayPolicyType policyType in policyTypes)
			{
				switch (policyType)
				{
					case DisplayPolicyType.Unknown:
						policyTypes_[DisplayPolicyType.Unknown] = LocalizationUtils.GetString(resourceManager, Strings.UNKNOWN);
						break;
					case DisplayPolicyType.Machine:
						policyTypes_[DisplayPolicyType.Machine] = LocalizationUtils.GetString(resourceManager, Strings.MACHINE);
						break;
					case DisplayPolicyType.UserByUser:
						policyTypes_[DisplayPolicyType.UserByUser] = LocalizationUtils.GetString(resourceManager, Strings.USER);
						break;
					case DisplayPolicyType.UserSuspended:
						policyTypes_[DisplayPolicyType.UserSuspended] = LocalizationUtils.GetString(resourceManager, Strings.SUSPEND);
						break;
				}
			}
		}

		/// <summary>
		/// The Hashtable indexer returns null for a missing key, so a value that is not a defined
		/// enum member yields null rather than throwing.
		/// </summary>
		public string PolicyTypesToString(DisplayPolicyType type)
		{
			return policyTypes_[type] as string;
		}

		private static class Strings
		{
			public const string USER = "PolicyTypesInStrings_User";
			public const string MACHINE = "PolicyTypesInStrings_Machine";
			public const string UNKNOWN = "PolicyTypesInStrings_Unknown";
			public const string SUSPEND = "PolicyTypesInStrings_Suspend";
		}
	}
}
