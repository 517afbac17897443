/*
 * Column keys: Id, Name, and matching type, id, container id and delete-flag columns for parent
 * and child.
 */
namespace Caltavex.Backend.Server.Policy
{
	public enum DefinitionRelationsColumns
	{
		Id,
		ParentType,
		ParentId,
        ParentContainerId,
        ParentOnlyDirectDelete,
		ChildType,
		ChildId,
        ChildContainerId,
        ChildOnlyDirectDelete,
		Name
	}
}
