/*
 * Table name strings for the policy associations and policies tables.
 */
namespace Caltavex.Backend.Server.Policy
{
	internal abstract class TablesNames
	{
		public const string PolicyAssociations = "policyassociations";
		public const string Policies = "policies";
	}
}
