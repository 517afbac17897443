/*
 * Builds query objects for the policyassociations table through an IQueryBuilder without executing
 * them; callers run the returned ISelect, IInsert or IDelete. The simple statements combine
 * equality tests on PolicyId, EntityId and EntityType with And. The Find...Stmts methods return a
 * list of selects: one for the entity itself, one for its groups, and one for its paths. Each of
 * these joins policyassociations to policies and keeps only policies with Archived equal to 0 and
 * the given Feature. They share the private join, filter and column helpers, so every select in
 * such a list returns the same four columns.
 */
using System;
using System.Collections;
using Caltavex.Utils.DB;


namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// This class is used to prepare sql statements for all the database actions.
	/// The statemnts are sqlcommand objects for that we pass parameters to.
	/// </summary>
	public class SqlStatements
	{
		#region Initializers

		/// <summary>
		/// Private constructor: every member is static, so instances are never needed.
		/// </summary>
		private SqlStatements()
		{
		}

		#endregion

		#region Associations Methods
		/// <summary>
		/// Null is passed for the where clause and the two trailing arguments, so every association
		/// row is selected.
		/// </summary>
		public static ISelect SelectAllAssociationsStmt(IQueryBuilder builder)
		{
			// select *
			return builder.Select(builder.AllColumns,

				// from PolicyAssociations
				new IFromClause[]{builder.FromClause("policyassociations")},
				null, null, null);
		}

		/// <summary>
		/// select 	policyassociations.entityid
		///			policyassociations.entitytype
		///			policyassociations.entityName
		/// where PolicyId = policyId and EntityType = entityType
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="policyId"></param>
		/// <param name="entityType"></param>
		/// <returns></returns>
		public static ISelect FillEntityAssociationsStmt(IQueryBuilder builder,
			object policyId, uint entityType)
		{
			IPredicate policyPred = builder.BinaryPred(BinOperators.Eq, 
				builder.ColumnName("PolicyId"), builder.Value(policyId));

			IPredicate entityTypePred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityType"), builder.Value(entityType));

			// Example: policyId 7 and entityType 2 give PolicyId = 7 And EntityType = 2.
			IPredicate andPred = builder.BinaryPred(BinOperators.And, policyPred,	entityTypePred);

			// Only the entity columns are returned; PolicyId is already fixed by the predicate.
			return builder.Select(new IColumnName[]{builder.ColumnName("EntityId"),
				builder.ColumnName("EntityType"),
				builder.ColumnName("EntityName")},
				new IFromClause[]{builder.FromClause("policyassociations")},
				andPred, null, null);
		}

		/// <summary>
		/// delete from PolicyAssociations 
		/// where policyId = @policyId
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="policyId"></param>
		/// <returns></returns>
		public static IDelete RemovePolicyAssociationsStmt(IQueryBuilder builder, Object policyId)
		{
			// Matches on PolicyId alone, so associations of every entity type for that policy are
			// removed.
			IPredicate pred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("PolicyId"), builder.Value(policyId));

			return builder.DeleteWhere("policyassociations", pred);
		}

		/// <summary>
		/// Specifies to SQL how to select PolicyAssociations 
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="entityId"></param>
		/// <param name="entityType"></param>
		/// <returns>select policyId where entityId = @entityId and entityType = @entityType
		/// </returns>
		public static ISelect GetEntityAssociationsStmt(IQueryBuilder builder, uint entityId, uint entityType)
		{
			// where entityId = @entityId
			IPredicate entityIdPred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityId"), builder.Value(entityId));

			// where entityType = @entityType
			IPredicate policyTypePred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityType"), builder.Value(entityType));

			// Both conditions must hold, so only associations of this exact entity id and type are
			// found.
			IPredicate andPred = builder.BinaryPred(BinOperators.And, entityIdPred, policyTypePred);

			// Only PolicyId is read back, giving one row per association of the entity.
			return builder.Select(new IColumnName[]{builder.ColumnName("PolicyId")},
				new IFromClause[]{builder.FromClause("policyassociations")}, andPred, null, null);
		}


		/// <summary>
		/// insert into PolicyAssociations (PolicyId, EntityId, EntityType, EntityName)
		/// VALUES (@policyId, @entityId, @entityType, @entityName) 
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="entityId"></param>
		/// <param name="entityType"></param>
		/// <returns></returns>
		public static IInsert AssociatePolicyToEntityStmt(IQueryBuilder builder, 
			object policyId, uint entityId, uint entityType, string entityName)
		{
			// Columns and values are matched by position, so the two arrays must keep the same
			// order.
			return builder.InsertFromValues("policyassociations",
				new IColumnName[]	{	builder.ColumnName("PolicyId"), builder.ColumnName("EntityId"),
										builder.ColumnName("EntityType"), builder.ColumnName("EntityName")},
				new IExpression[]	{	builder.Value(policyId), builder.Value(entityId),
										builder.Value(entityType), builder.Value(entityName)});
		}

		/// <summary>
		/// delete from PolicyAssociations 
		/// where entityId = @entityId and
		/// policyId = @policyId and
		/// entityType = @entityType
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="entityId"></param>
		/// <param name="entityType"></param>
		/// <returns></returns>
		public static IDelete RemoveEntityAssociationStmt(IQueryBuilder builder, uint entityId, 
			uint entityType, object policyId)
		{
			// where entityId = @entityId
			IPredicate entityIdPred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityId"), builder.Value(entityId));

			// where policyId = @policyId
			IPredicate policyIdPred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("PolicyId"), builder.Value(policyId));

			// where entityType = @entityType
			IPredicate entityTypePred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityType"), builder.Value(entityType));

			// where entityId = @entityId and policyId = @policyId
			IPredicate andPred = builder.BinaryPred(BinOperators.And, entityIdPred, policyIdPred);

			// and where entityType = @entityType
			andPred = builder.BinaryPred(BinOperators.And, andPred, entityTypePred);

			// All three keys must match, so only rows for this exact policy, entity id and entity
			// type are removed.
			return builder.DeleteWhere("policyassociations", andPred);
		}


		/// <summary>
		/// delete from PolicyAssociations 
		/// where entityId = @entityId and
		/// entityType = @entityType
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="entityId"></param>
		/// <param name="entityType"></param>
		/// <returns></returns>
		public static IDelete RemoveAllEntityAssociationsStmt(IQueryBuilder builder, uint entityId, 
			uint entityType)
		{
			// where entityId = @entityId
			IPredicate entityIdPred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityId"), builder.Value(entityId));

			// where entityType = @entityType
			IPredicate entityTypePred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityType"), builder.Value(entityType));

			// where entityId = @entityId and entityType = @entityType
			IPredicate andPred = builder.BinaryPred(BinOperators.And, entityIdPred, entityTypePred);

			// Leaves PolicyId out of the predicate, removing the entity's associations with every
			// policy.
			return builder.DeleteWhere("policyassociations", andPred);
		}

		/// <summary>
		/// select * from PolicyAssociations 
		/// where entityId = @entityId and
		/// entityType = @entityType and
		/// where policyId = @policyId
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="entityId"></param>
		/// <param name="entityType"></param>
		/// <returns></returns>
		public static ISelect IsAssociationExistStmt(IQueryBuilder builder, uint entityId, 
			uint entityType, object policyId)
		{
			// where entityId = @entityId
			IPredicate entityIdPred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityId"), builder.Value(entityId));

			// where policyId = @policyId
			IPredicate policyIdPred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("PolicyId"), builder.Value(policyId));

			// where entityType = @entityType
			IPredicate entityTypePred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityType"), builder.Value(entityType));

			// where entityId = @entityId and policyId = @policyId
			IPredicate andPred = builder.BinaryPred(BinOperators.And, entityIdPred, policyIdPred);

			// and where entityType = @entityType
			andPred = builder.BinaryPred(BinOperators.And, andPred,	entityTypePred);

			// select *
			return builder.Select(builder.AllColumns,

				// from PolicyAssociations
				new IFromClause[]{builder.FromClause("policyassociations")},

				andPred, null, null);
		}

		/// <summary>
		/// The user statement is always first, followed by the groups and paths statements only
		/// when their arrays are non-empty. Example: userId 10, groupIds [4,7], pathIds null gives
		/// a list of two selects.
		/// </summary>
		public static IList FindUserAssociationsStmts(IQueryBuilder builder,
			uint userId, uint[] groupIds, uint[] pathIds, uint[] pathTypes, string feature)
		{
			IList list = new ArrayList();

			list.Add(_GetUserStmt(builder, userId, feature));

			// Skipping null or empty arrays means _GetGroupsStmt never builds an empty In set.
			if (groupIds != null && groupIds.Length > 0)
			{
				list.Add(_GetGroupsStmt(builder, groupIds, feature));
			}

			// Only pathIds is checked here; if pathTypes is null or of another length,
			// _GetPathsStmt throws ArgumentException.
			if (pathIds != null && pathIds.Length > 0)
			{
				list.Add(_GetPathsStmt(builder, pathIds, pathTypes, feature));
			}

			return list;
		}

		/// <summary>
		/// Same shape as FindUserAssociationsStmts, except the first statement matches the Computer
		/// entity type.
		/// </summary>
		public static IList FindComputerAssociationsStmts(IQueryBuilder builder,
			uint computerId, uint[] groupIds, uint[] pathIds, uint[] pathTypes, string feature)
		{
			IList list = new ArrayList();

			list.Add(_GetComputerStmt(builder, computerId, feature));

			if (groupIds != null && groupIds.Length > 0)
			{
				list.Add(_GetGroupsStmt(builder, groupIds, feature));
			}

			if (pathIds != null && pathIds.Length > 0)
			{
				list.Add(_GetPathsStmt(builder, pathIds, pathTypes, feature));
			}

			return list;
		}

		/// <summary>
		/// Example: ("policies", "Archived") gives "policies.Archived", which qualifies columns
		/// that both joined tables could share.
		/// </summary>
		private static string _GetConcatedTableColumn(string table, string column)
		{
			return table + "." + column;
		}

		private static IFromClause _GetFromStmt(IQueryBuilder builder)
		{
			// Inner join on policyassociations.PolicyId = policies.Id, where Id is the enum
			// member's name; associations whose policy row is missing produce no rows.
			return builder.FromClause(JoinTypes.InnerJoin,
				builder.TableName("policyassociations"),
				builder.TableName("policies"),
				builder.ColumnName(_GetConcatedTableColumn("policyassociations", "PolicyId")),
				builder.ColumnName(_GetConcatedTableColumn("policies", PoliciesTablesColumns.Id.ToString())));
		}

		/// <summary>
		/// Filter appended to every Find statement so that archived policies and policies of other
		/// features are excluded.
		/// </summary>
		private static IPredicate _GetPoliciesTablePred(IQueryBuilder builder, string feature)
		{
			IPredicate archivedPred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName(_GetConcatedTableColumn("policies", PoliciesTablesColumns.Archived.ToString())),
				builder.Value(0));

			IPredicate featurePred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName(_GetConcatedTableColumn("policies", PoliciesTablesColumns.Feature.ToString())),
				builder.Value(feature));

			return builder.BinaryPred(BinOperators.And, archivedPred, featurePred);
		}

		/// <summary>
		/// Shared by all four Find selects so each returns the same columns in the same order.
		/// </summary>
		private static IList _GetPolicyAssociationsColumns(IQueryBuilder builder)
		{
			IList columnList = new ArrayList();
			// Each column is qualified with the policyassociations table and paired with its bare
			// name as the second argument.
			columnList.Add(builder.ColumnName(_GetConcatedTableColumn("policyassociations", "PolicyId"),
				"PolicyId"));
			columnList.Add(builder.ColumnName(_GetConcatedTableColumn("policyassociations", "EntityType"),
				"EntityType"));
			columnList.Add(builder.ColumnName(_GetConcatedTableColumn("policyassociations", "EntityId"),
				"EntityId"));
			columnList.Add(builder.ColumnName(_GetConcatedTableColumn("policyassociations", "EntityName"),
				"EntityName"));
			return columnList;
		}

		private static ISelect _GetUserStmt(IQueryBuilder builder, uint userId, string feature)
		{
			IPredicate idPred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityId"),
				builder.Value(userId));

			IPredicate typePred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityType"),
				builder.Value(DirectoryObjectTypeValues.User));

			IPredicate predicate = builder.BinaryPred(BinOperators.And, idPred, typePred);
			// Result: EntityId = userId And EntityType = User, then And the policies filter.
			predicate = builder.BinaryPred(BinOperators.And, predicate, _GetPoliciesTablePred(builder, feature));

			return builder.Select(_GetPolicyAssociationsColumns(builder),
				new IFromClause[]{_GetFromStmt(builder)},
				predicate, null, null);
		}

		private static ISelect _GetComputerStmt(IQueryBuilder builder, uint computerId, string feature)
		{
			IPredicate idPred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityId"),
				builder.Value(computerId));

			IPredicate typePred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityType"),
				builder.Value(DirectoryObjectTypeValues.Computer));

			IPredicate predicate = builder.BinaryPred(BinOperators.And, idPred, typePred);
			predicate = builder.BinaryPred(BinOperators.And, predicate, _GetPoliciesTablePred(builder, feature));

			return builder.Select(_GetPolicyAssociationsColumns(builder),
				new IFromClause[]{_GetFromStmt(builder)},
				predicate, null, null);
		}

		/// <summary>
		/// Matches all the given groups in one statement instead of one statement per group.
		/// </summary>
		private static ISelect _GetGroupsStmt(IQueryBuilder builder, uint[] groupIds, string feature)
		{
			// Each id is wrapped as a builder value so the array can form the set of an In
			// predicate.
			IValue[] ids = new IValue[groupIds.Length];
			for (int idx = 0; idx < groupIds.Length; idx++)
			{
				ids[idx] = builder.Value(groupIds[idx]);
			}
			// Example: groupIds [4,7] gives EntityId In (4,7) And EntityType = Group.
			IPredicate idPred = builder.BinaryPred(BinOperators.In,
				builder.ColumnName("EntityId"),
				builder.Set(ids));

			IPredicate typePred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityType"),
				builder.Value(DirectoryObjectTypeValues.Group));

			IPredicate predicate = builder.BinaryPred(BinOperators.And, idPred, typePred);
			predicate = builder.BinaryPred(BinOperators.And, predicate, _GetPoliciesTablePred(builder, feature));

			return builder.Select(_GetPolicyAssociationsColumns(builder),
				new IFromClause[]{_GetFromStmt(builder)},
				predicate, null, null);
		}

		private static ISelect _GetPathsStmt(IQueryBuilder builder,	uint[] pathIds, uint[] pathTypes, string feature)
		{
			// Guards the index-paired reads below: both arrays must be non-null, non-empty and of
			// equal length.
			if (!_ValidParameters(pathIds, pathTypes))
			{
				throw new System.ArgumentException("pathIds or pathTypes are invalid");
			}

			IPredicate idPred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityId"),
				builder.Value(pathIds[0]));

			IPredicate typePred = builder.BinaryPred(BinOperators.Eq,
				builder.ColumnName("EntityType"),
				builder.Value(pathTypes[0]));

			IPredicate idTypePred = builder.BinaryPred(BinOperators.And, idPred, typePred);

			// Starts from the first id/type pair; each later pair is Or-ed onto it.
			IPredicate pathsPred = idTypePred;
			for (int i = 1; i < pathIds.Length; i++)
			{
				idPred = builder.BinaryPred(BinOperators.Eq,
					builder.ColumnName("EntityId"),
					builder.Value(pathIds[i]));

				typePred = builder.BinaryPred(BinOperators.Eq,
					builder.ColumnName("EntityType"),
					builder.Value(pathTypes[i]));

				idTypePred = builder.BinaryPred(BinOperators.And, idPred, typePred);

				// Example: pathIds [5,9], pathTypes [2,3] give (EntityId = 5 And EntityType = 2)
				// Or (EntityId = 9 And EntityType = 3); each id pairs only with the type at the
				// same index.
				pathsPred = builder.BinaryPred(BinOperators.Or, pathsPred, idTypePred);
			}
			// The policies filter is And-ed around the whole Or chain, so it applies to every path
			// pair.
			pathsPred = builder.BinaryPred(BinOperators.And, pathsPred, _GetPoliciesTablePred(builder, feature));

			return builder.Select(_GetPolicyAssociationsColumns(builder),
				new IFromClause[]{_GetFromStmt(builder)},
				pathsPred, null, null);
		}

		private static bool _ValidParameters(uint[] pathIds, uint[] pathTypes)
		{
			// Equal lengths keep pathTypes[i] in range for every index the loop reads from
			// pathIds.
			return (pathIds != null && pathIds.Length > 0 &&
				pathTypes != null && pathTypes.Length > 0 &&
				pathIds.Length == pathTypes.Length);
		}

		#endregion
	}
}
