/*
 * Exposes two password flags of the settings policy body as booleans, converting the stored values
 * on read. Each setter writes only when the value differs and then raises PolicyChanged, so
 * assigning the current value fires no event.
 */
using System;
using Caltavex.Common.Policy;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	public class UninstallPasswordControlController : BasePolicyController
	{
		public bool RequireUninstallPassword
		{
			get
			{
				// SettingsBody must be assigned first, since the protected field is null until
				// then.
				return Convert.ToBoolean(_settingsPolicyBody[SettingsPolicyProperties.Password.RequireUninstallPassword.ToString()]);
			}
			set
			{
				if (RequireUninstallPassword != value)
				{
					_settingsPolicyBody[SettingsPolicyProperties.Password.RequireUninstallPassword.ToString()] = value;
					_OnPolicyChanged(this, EventArgs.Empty);
				}
			}
		}

		public bool UseAdministrationPassword
		{
			get
			{
				return Convert.ToBoolean(_settingsPolicyBody[SettingsPolicyProperties.Password.UseAdministrationPassword.ToString()]);
			}
			set
			{
				if (UseAdministrationPassword != value)
				{
					_settingsPolicyBody[SettingsPolicyProperties.Password.UseAdministrationPassword.ToString()] = value;
					_OnPolicyChanged(this, EventArgs.Empty);
				}
			}
		}
	}
}
