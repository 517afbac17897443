using System;

namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// Shared column layout for the policy tables; Last marks the count of columns, so new columns
	/// go before it.
	/// </summary>
	public enum PoliciesTablesColumns
	{
		Id,
		Revision,
		Metadata,
		Body,
		Name,
        IsCheckedOut,
        PublishConfig,
        Archived,
        Feature,
        BuiltIn,
        DefId,
        Description,
        Value,
        Info,
        Children,
        Action,
        // Columns of the older policy tables, which the backups of those versions read.
        PolicyID,
        Version,
        CaltavexPolicyVersion,
        PolicyNotAssigned,
        ChildOverridePolicy,
        LastModified,
        LastAssignedVersion,
        DefinitionArchived,
        DefinitionGroup,
        DefItemType,
        InspectorInternalData,
        Item,
        Access,
        LogAdd,
        LogMod,
        LogDel,
        Last
	}
}
