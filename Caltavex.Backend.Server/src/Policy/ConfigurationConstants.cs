/*
 * Holds the configuration key name for forcing FIPS compliance.
 */
namespace Caltavex.Backend.Server.Policy
{
	public abstract class ConfigurationConstants
	{
		public const string ForceFIPSCompliance = "forceFIPSCompliance";
	}
}
