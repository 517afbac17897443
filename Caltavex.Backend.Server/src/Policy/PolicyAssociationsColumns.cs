/*
 * Column name strings for policy association rows: policy id plus the entity's id, type and name.
 */
namespace Caltavex.Backend.Server.Policy
{
	public abstract class PolicyAssociationsColumns
	{
		public const string PolicyId = "PolicyId";
		public const string EntityId = "EntityId";
		public const string EntityType = "EntityType";
		public const string EntityName = "EntityName";
	}
}
