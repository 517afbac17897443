using System.Windows.Forms;

namespace Caltavex.Protector.Admin.App.UI.Controls
{
	#region Definitions

	/// <summary>
	/// Identifies the pages of the administration settings.
	/// </summary>
	public enum AdministrationSettingsPages
	{
		General,
		Preferences,
		UserManagement,
		Policies,
		LogsAndAlerts,
		Clients,
		Security,
		Maintenance,
		ContentInspection,
		Licensing,
		Tampering,
		SecureDevice,
		// The names other versions give the licensing page and the page holding the alert destinations.
		License = Licensing,
		AlertDestinations = LogsAndAlerts
	}

	/// <summary>
	/// Possible states of a challenge value. Empty and Partial are distinct from Invalid.
	/// </summary>
	public enum ChallengeStatus
	{
		Empty,
		Valid,
		Invalid,
		Partial,
		// The name another version gives the state before anything was entered.
		Uninitialized = Empty
	}

    public delegate void GoToGlobalPolicyDelegate(object sender, LinkLabelLinkClickedEventArgs e);

    public delegate void OpenAdministrationRequestedEventHandler(object sender, OpenAdministrationRequestedEventArgs e);

    #endregion
}
