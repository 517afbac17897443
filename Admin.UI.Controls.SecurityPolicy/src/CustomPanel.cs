/*
 * Provides shared pieces for the security policy controls: event types that carry a new formatter,
 * and a base controller that owns a settings policy body and raises change events for its
 * subclasses.
 */
using System;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    #region AssemblyCommons

    /// <summary>
    /// Assembly point of access.
    /// </summary>
	public sealed class AssemblyCommons
	{
		public static readonly String
			BaseName = "Admin.UI.Controls.SecurityPolicy.Strings";

		public delegate void
			FormatterChangedEventHandler(Object sender,FormatterChangedEventArgs e);
	}

	public class FormatterChangedEventArgs : EventArgs
	{
		public SecurityPolicyFormatter
			NewFormatter;
	}

	#endregion

	#region BasePolicyController

	public class BasePolicyController 
	{
		public event EventHandler
			PolicyChanged;
		public event EventHandler 
			SettingsPolicyBodyReplaced;
		protected SettingsPolicyBody
			_settingsPolicyBody;

		/// <summary>
		/// Write-only; subclasses read the protected field instead, which stays null until this is
		/// first assigned.
		/// </summary>
		public SettingsPolicyBody SettingsBody 
		{
			set 
			{
				if (value == null)
				{
					throw(new ArgumentNullException("value"));
				}
				_settingsPolicyBody = value;
				if(SettingsPolicyBodyReplaced!=null)
					SettingsPolicyBodyReplaced(this,EventArgs.Empty);
			}
		}

		/// <summary>
		/// Always reports this controller as sender, ignoring the incoming sender, so it can be
		/// attached to other objects' events.
		/// </summary>
		protected void _OnPolicyChanged(Object sender,EventArgs e)
		{
			if(PolicyChanged!=null)
				PolicyChanged(this,EventArgs.Empty);
		}

		protected void _OnSettingsPolicyBodyReplaced(Object sender,EventArgs e)
		{
			if(SettingsPolicyBodyReplaced!=null)
				SettingsPolicyBodyReplaced(sender,e);
		}
	}

	#endregion
} 
