/*
 * Contract for a panel in the DLP policy UI: localizing, populating, opening an item, refreshing,
 * and exposing its control, title, header appearance and policy category.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
	public interface IDlpPolicyPanel
	{
		void Localize(ResourceManager resourceManager);
		void Populate();

		void Open(object item);
		void Refresh();
		Control PanelControl { get; }
		String PanelTitle { get; }
		PanelHeaderAppearance PanelAppearance { get; set; }
		PolicyCategory Category { get; }
	}
}
