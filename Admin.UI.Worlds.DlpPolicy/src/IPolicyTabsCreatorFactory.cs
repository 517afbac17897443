/*
 * A factory returns a tab creator for each policy category. The creator builds property tabs from
 * a context dictionary keyed by PolicyPropertiesContextItems. Each tab exposes its control, name
 * and help topic, along with initialize, activate and save steps and a change event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
	/// <summary>
	/// Keys for the context dictionary passed to tab creators and tabs; values start at 0 and rise
	/// by one in declaration order.
	/// </summary>
	public enum PolicyPropertiesContextItems
	{
		DlpPolicy = 0,
		UIPolicyFormatter,
		ResourceManager,
		PolicyManager,
		Tracer,
		GlobalSettings,
		SettingsManager,
		LicensingService,
        MessagingHandler,
        SettingsPolicyBody,
        Policy,
        LicensingInfo
	}

	public interface IPolicyTabsCreatorFactory
	{
		IPolicyTabsCreator GetPolicyTabsCreator(PolicyCategory category);
	}

	public interface IPolicyTabsCreator
	{
		IPolicyPropertyTab[] CreateTabs(Dictionary<PolicyPropertiesContextItems, object> context);
	}

	public interface IPolicyPropertyTab
	{
		Control TabObject { get; }
		String TabName { get; }
		bool BeforeSave();
		void Save();
		void SaveCompleted();
		void Initialize();
		event EventHandler SettingsChanged;
        Dictionary<PolicyPropertiesContextItems, object> Context { set; }
		void Activated();
        String HelpTopic{get;}
        bool Editable { set; }
        bool IsForceAllowed { get; }
	}
}
