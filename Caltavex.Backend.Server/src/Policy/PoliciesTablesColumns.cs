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
        // Columns of the 3.4.3 definition items table, which its upgrade reads.
        DefItemType,
        InspectorInternalData,
        name, policyId, // Columns of the older policies table the setup's upgrade reads (InstallProgressStep).
        Last
	}
}
