using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Agent.Controller.Connector.Discoverer
{
	/// <summary>
	/// Reads the settings of the discovery policy.
	/// </summary>
	public partial class DiscoveryConnector
	{
		/// <summary>
		/// The settings (rescan revision, log limit) the policy's discovery body holds.
		/// </summary>
		private static DiscoveryPolicySettings GetSettings_(DlpPolicy policy)
		{
			return ((DiscoveryPolicyBody)policy.GetBody(PolicyFeatures.Discovery)).Settings;
		}
	}
}
