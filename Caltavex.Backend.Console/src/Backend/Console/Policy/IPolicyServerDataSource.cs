/*
 * Declares the contract for reading and changing links between policies and entities, where an
 * entity is keyed by an id and type pair and a policy by an untyped object id.
 */
using System;
using System.Data;
using System.Collections;


namespace Caltavex.Backend.Console.Policy
{
	public interface IAssociationsDataSource
	{
		DataTable GetAllAssociations();
		IList GetAssociationsOfPolicy(object policyId);
		object[] GetAssociationsOfEntity(uint entityId, uint entityType);
		bool IsEntityAssociatedToPolicy(uint entityId, uint entityType, object policyId);
		IDictionary FindEntityAssociations(uint entityId, uint entityType, uint[] groupIds, uint[] pathIds, uint[] pathTypes, string feature);
	}

	/// <summary>
	/// Adds the write operations to the lookups; each reports its outcome as a bool.
	/// </summary>
	public interface IPolicyServerDataSource :  IAssociationsDataSource
	{
		bool RemoveAllPolicyAssociations(object policyId);
		/// <summary>
		/// The entity is spread over three arrays.
		/// </summary>
		bool AddPolicyAssociations(
			object policyId, 
			uint[] entityIds, 
			uint[] entityTypes, 
			string[] entityNames);

		bool AssociatePolicyToEntity(uint entityId, uint entityType, string entityName, object policyId);
		bool RemoveEntityPolicyAssociation(uint entityId, uint entityType, object policyId);

		bool RemoveAllEntityAssociations(uint entityId, uint entityType);
	}
}
