/*
 * Two Wi-Fi group identifiers: access points and peer-to-peer.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	public enum WifiWizardGroup
	{
		AccessPoints,
		PeerToPeer
	}
}
