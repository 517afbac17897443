/*
 * Maintains the definition-relations table and the item revision rows behind policy definitions,
 * and checks requested names and values against stored rows for collisions. Relation writers build
 * one insert per child and send them together as a single bulk insert. The matching clear methods
 * delete rows by the same parent key. DeleteDefItem_ executes nothing itself: it fills
 * caller-owned lists and dictionaries, and the shared definition-to-revision map gives every
 * removed item of one definition the same new revision. Failures are traced and surface as
 * SOperationAbortedException, with other exceptions wrapped under Errors.GENEREAL.
 */
namespace Caltavex.Backend.Server.Policy
{
	using System;
	using System.Data;

	using Caltavex.Utils.Trace;
	using Caltavex.Utils.Exceptions;
	using Caltavex.Utils.DB;
	using Caltavex.Utils.Services;

	using Caltavex.Common.Policy;
	using Caltavex.Common.Policy.Inspector;
	using Caltavex.Utils.Crypto;

	using System.Collections;
	using System.Collections.Generic;

	using Errors = Caltavex.Utils.Exceptions.Errors;



	public partial class DBPolicyDataSource : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, IDisposable, Caltavex.Common.Policy.IDefinitionToRevisionDS
	{

		#region internal non const methods

		#region set relations methods

		/// <summary>
		/// Writes one relation row per child with parent type 0, carrying the parent item's id, its
		/// definition id and its AllowOnlyDirectDeletion flag, and stores the child's dictionary
		/// key in the last column. Item children get child type 0 plus their definition id. Other
		/// children get child type 1 and a null container id. An empty dictionary writes nothing.
		/// </summary>
		private void SetRelations_(DefItem parentItem, IDictionary<string, IDefItemNode> childItems, DBManager dbManager)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;
			try
			{
				// Inserts are collected first so that all children go to the database in one bulk
				// statement.
				ArrayList bulk = new ArrayList(childItems.Count);
				IInsert insert = null;
				foreach (String key in childItems.Keys)
				{
					if (childItems[key].ObjType == DefObjType.ITEM)
					{
						DefItem item = childItems[key] as DefItem;

						insert = builder.InsertFromValues(DEFINITION_RELATIONS_TABLE_NAME_,
														  allExceptIdDefinitionRelationsColumns_,
		                                                  new IValue[] { builder.Value(0), 
																		 builder.Value(parentItem.Id), 
																		 builder.Value(parentItem.Definition.Id),
																		 builder.Value(parentItem.AllowOnlyDirectDeletion),
		                                                                 builder.Value(0),
		                                                                 builder.Value(item.Id),
		                                                                 builder.Value(item.Definition.Id),
		                                                                 builder.Value(item.AllowOnlyDirectDeletion),
		                                                                 builder.Value(key)
		                                                  });
					}
					else
					{
						// Any ObjType other than ITEM is taken to be a PolicyDefinition.
						PolicyDefinition policy = childItems[key] as PolicyDefinition;

						insert = builder.InsertFromValues(DEFINITION_RELATIONS_TABLE_NAME_,
														  allExceptIdDefinitionRelationsColumns_,
		                                                  new IValue[] { builder.Value(0), 
																		 builder.Value(parentItem.Id), 
																		 builder.Value(parentItem.Definition.Id),
																		 builder.Value(parentItem.AllowOnlyDirectDeletion),
		                                                                 builder.Value(1),
		                                                                 builder.Value(policy.Id),
		                                                                 builder.Value(null),
		                                                                 builder.Value(policy.AllowOnlyDirectDeletion),
		                                                                 builder.Value(key)
		                                                  });
					}

					bulk.Add(insert);
				}

				// Skips the bulk insert entirely when there are no children.
				if (bulk.Count > 0)
				{
					IBulkInsert bulkInsert = builder.BulkInsert(bulk);
					dbManager.Insert(bulkInsert);
				}
			}
			catch (SOperationAbortedException)
			{
				// Aborts that are already wrapped are logged and rethrown as they are, so their
				// error code is kept; any other exception is wrapped with the general code below.
				tracer_.Error("_SetRelations failed");
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "SetRelations Failed");

				throw SOperationAbortedException.FromException(e, Errors.GENEREAL);
			}

		}

		/// <summary>
		/// Deletes exactly the rows the item overload of SetRelations_ writes for this parent:
		/// parent type 0 with the same item id and definition id. Calling it before rewriting the
		/// children keeps earlier rows from remaining next to the new ones.
		/// </summary>
		private void ClearRelations_(DefItem parentItem, DBManager dbManager)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;
			try
			{
				ArrayList predicates = new ArrayList();
				predicates.Add(PredicateUtils.CreateEqualsPredicate(
					builder,
					DefinitionRelationsColumns.ParentType.ToString(),
					0));
				predicates.Add(PredicateUtils.CreateEqualsPredicate(
					builder,
					DefinitionRelationsColumns.ParentId.ToString(),
					parentItem.Id));
				predicates.Add(PredicateUtils.CreateEqualsPredicate(
					builder,
					DefinitionRelationsColumns.ParentContainerId.ToString(),
					parentItem.Definition.Id));
				IPredicate pred = PredicateUtils.CombinePredicates(builder, predicates, BinOperators.AND);
				IDeleteWhere deleteStmt = builder.DeleteWhere(DEFINITION_RELATIONS_TABLE_NAME_, pred);
				dbManager.Delete(deleteStmt);
			}
			catch (SOperationAbortedException)
			{
				tracer_.Error("_ClearRelations failed");
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "_ClearRelations Failed");

				throw SOperationAbortedException.FromException(e, Errors.GENEREAL);
			}
		}

		/// <summary>
		/// Counterpart of the policy overload of SetRelations_: it matches parent type 2 and the
		/// policy id only. No container predicate is needed, because those rows store a null
		/// container id.
		/// </summary>
		private void ClearRelations_(object policyId, DBManager dbManager)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;
			try
			{
				ArrayList predicates = new ArrayList();
				predicates.Add(PredicateUtils.CreateEqualsPredicate(
					builder,
					DefinitionRelationsColumns.ParentType.ToString(),
					2));
				predicates.Add(PredicateUtils.CreateEqualsPredicate(
					builder,
					DefinitionRelationsColumns.ParentId.ToString(),
					policyId));
				IPredicate pred = PredicateUtils.CombinePredicates(builder, predicates, BinOperators.AND);
				IDeleteWhere deleteStmt = builder.DeleteWhere(DEFINITION_RELATIONS_TABLE_NAME_, pred);
				dbManager.Delete(deleteStmt);
			}
			catch (SOperationAbortedException)
			{
				tracer_.Error("_ClearRelations failed");
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "_ClearRelations Failed");

				throw SOperationAbortedException.FromException(e, Errors.GENEREAL);
			}
		}

		/// <summary>
		/// Links a policy to items: the parent type is 2, the parent container is null, the parent
		/// AllowOnlyDirectDeletion is always true, the child type is 0 and the key is an empty
		/// string. Removing these rows goes through the policy overload of ClearRelations_.
		/// </summary>
		private void SetRelations_(object policyId, IList<DefItem> childItems, DBManager dbManager)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;
			try
			{
				ArrayList bulk = new ArrayList(childItems.Count);
				IInsert insert = null;
				foreach (DefItem item in childItems)
				{
					insert = builder.InsertFromValues(DEFINITION_RELATIONS_TABLE_NAME_,
													  allExceptIdDefinitionRelationsColumns_,
					                                  new IValue[] { builder.Value(2), 
																	 builder.Value(policyId), 
																	 builder.Value(null),
																	 builder.Value(true),
																	 builder.Value(0),
					                                                 builder.Value(item.Id),
					                                                 builder.Value(item.Definition.Id),
					                                                 builder.Value(item.AllowOnlyDirectDeletion),
					                                                 builder.Value(String.Empty)
					                                  });

					bulk.Add(insert);
				}

				if (bulk.Count > 0)
				{
					IBulkInsert bulkInsert = builder.BulkInsert(bulk);
					dbManager.Insert(bulkInsert);
				}
			}
			catch (SOperationAbortedException)
			{
				tracer_.Error("_SetRelations failed");
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "SetRelations Failed");

				throw SOperationAbortedException.FromException(e, Errors.GENEREAL);
			}

		}
	
		#endregion set relations methods

		#region delete item
		/// <summary>
		/// Deletes a given item
		/// </summary>
		/// <param name="item"> Item to delete </param>
		/// <param name="updateStatements"> Statements to update the last item </param>
		/// <param name="insertStatements"> Statements to insert a new item </param>
		/// <param name="relationIdToDeleteStatement"> Statements to delete the relation </param>
		/// <param name="lazyDependantsCheck"> Indicates if a lazy (non thurough) check of the dependencies is required </param>
		/// <param name="defIdToRevision"> Container for collection of definitionId to revision - which will hold current def updated revision </param>
		/// <param name="dbManager"> The db manager </param>
		/// <returns> true - if the item was handled, false if the item couldn't be deleted because of dependencies </returns>
		private bool DeleteDefItem_(
			DefItem item,
			ArrayList updateStatements,
			ArrayList insertStatements,
			IDictionary<ulong, IDeleteWhere> relationIdToDeleteStatement,
			bool lazyDependantsCheck,
			IDictionary<ulong, uint> defIdToRevision,
			DBManager dbManager)
		{
			// Items that allow only direct deletion, and built-in items, are left alone but still
			// count as handled. That way a cascade passes over them without failing.
			if (item.AllowOnlyDirectDeletion || item.BuiltIn)
				return true;

			// When dependants exist, the method returns false before anything for this item is
			// queued.
			if (ItemHasDependants_(item.Id, item.Definition.Id, dbManager, relationIdToDeleteStatement, lazyDependantsCheck))
				return false;

			// Queues one delete per relation row in which this item is the parent. Each statement
			// is built from the item id and definition id, so keying by relation id mainly stops
			// recursive calls from adding the same relation twice.
			using (DataTable relationDataTable = GetRelationsForParent_(dbManager, item.Id, item.Definition.Id))
			{
				foreach (DataRow row in relationDataTable.Rows)
				{
					ulong releationId = Convert.ToUInt64(row[DefinitionRelationsColumns.Id.ToString()]);
					if (!relationIdToDeleteStatement.ContainsKey(releationId))
						relationIdToDeleteStatement.Add(releationId,
							  GetDefItemRelationsDelete_(item.Id, item.Definition.Id, dbManager.QueryBuilder));
				}
			}

			// The first item removed from a definition reads the stored definition revision and
			// adds one. For example, a stored revision of 7 gives 8, which is cached. Later items
			// of the same definition, including recursive children, reuse 8 instead of bumping
			// again. The initial value taken from item.Definition is overwritten in both branches.
			uint currentDefRevision = item.Definition.Revision;
			ulong defId = Convert.ToUInt64(item.Definition.Id);
			if (defIdToRevision.ContainsKey(defId))
				currentDefRevision = defIdToRevision[defId];
			else
			{
				currentDefRevision = FetchPolicyDefinition_(dbManager, defId, null).Revision + 1;
				defIdToRevision.Add(defId, currentDefRevision);
			}
			// The timestamp is set before the insert is built, so the removal row carries the new
			// LastSaved.
			item.LastSaved = GetUniversalTime_();
			// The removal is recorded as a new item row at the definition's new revision, with
			// action REMOVE.
			insertStatements.Add(
				GetDefItemInsert_(
				dbManager.QueryBuilder,
				item, //In order to set the authentication token relative to the Last and not the new item.
				defId,
				currentDefRevision,
				DefItemActions.REMOVE
				));

			// Also queues an update of this item's existing stored row, keyed by item id and
			// definition id.
			updateStatements.Add(GetDefItemUpdate_(
				dbManager.QueryBuilder,
				item.Id,
				defId));

			// Children are removed recursively into the same accumulators. Their boolean results
			// are ignored, so a child with dependants is skipped while this item's removal stays
			// queued.
			foreach (IDefItemNode child in item.Children.Values)
			{
				if (child.ObjType == DefObjType.ITEM)
				{
					DeleteDefItem_(
						child as DefItem,
						updateStatements,
						insertStatements,
						relationIdToDeleteStatement,
						lazyDependantsCheck,
						defIdToRevision,
						dbManager);
				}
				else
				{
					DeleteDef_(
						child as PolicyDefinition,
						updateStatements,
						insertStatements,
						relationIdToDeleteStatement,
						lazyDependantsCheck,
						defIdToRevision,
						dbManager);
				}
			}

			return true;
		}
		#endregion delete item

		#region Upgrade Method
		/// <summary>
		/// Builds a DefItem from its XML fragment and lets PolicyUpgradeUtils upgrade it, with a
		/// fresh ModificationsDescriptor at revision + 1 attached to the definition. When the
		/// upgrade reports a change, the stored row is updated and a new row is inserted at the
		/// next item revision. If that revision passes the definition's own revision, the
		/// definition is committed as well. The saved descriptor is reattached only in that last
		/// branch; otherwise the definition keeps the fresh one.
		/// </summary>
		private DefItem InitDefItem_(object itemId, string itemXmlFragment, PolicyDefinition definition, bool builtin, DBManager dbManager)
		{
			DefItem defItem = DefItem.CreateDefItem(Convert.ToInt32(itemId), itemXmlFragment, definition, builtin);

			//Hold off broadcast by creating new mods object
			DefModifications mods = definition.ModificationsDescriptor;
			definition.ModificationsDescriptor = new DefModifications(definition.Revision + 1);

			//update item (lastsaved) and mods
			if (PolicyUpgradeUtils.UpgradeDefItem(
				defItem,
				dbManager,
				this))
			{
				//Bump a revision for the children of the updated item
				try
				{
					IQueryBuilder builder = dbManager.QueryBuilder;
					ISelect selectStmt = builder.Select(
						allDefItemsColumns_,
						fromDefItems_,
						GetDefinitionIdsPred_(builder, definition.Id, new object[] { itemId }, true));
					using (DataTable dt = dbManager.Select(selectStmt))
					{
						// The stored children column is carried forward unchanged into the new
						// row. Rows[0] assumes the select found the item; an empty table throws,
						// and that exception is wrapped as a general abort.
						string children = Convert.ToString(dt.Rows[0][PoliciesTablesColumns.Children.ToString()]);

						uint itemRevision = Convert.ToUInt32(dt.Rows[0][PoliciesTablesColumns.Revision.ToString()]);
						IUpdate update = GetDefItemUpdate_(builder, itemId, definition.Id);
						dbManager.Update(update);

						// For example, a stored item revision of 4 gives a new row at revision 5.
						// If the definition is also at 4, then 5 > 4 and the definition is
						// committed below.
						itemRevision++;
						IInsertFromValues insert = builder.InsertFromValues(
							DEFINITION_ITEMS_TABLE_NAME_,
							allDefItemsColumns_,
							new IValue[] {
							builder.Value(defItem.Id),
							builder.Value(definition.Id),
							builder.Value(defItem.Name),
							builder.Value(defItem.Description),
							builder.Value(defItem.Value),
							builder.Value(defItem.ToString()),
							builder.Value(children),
							builder.Value(defItem.BuiltIn),
							builder.Value(1),
							builder.Value(itemRevision),
							builder.Value(true) });

						dbManager.Insert(insert);

						if (itemRevision > definition.Revision)
						{
							// The temporary descriptor is detached before the definition is copied
							// and committed. Afterwards the definition takes the committed
							// revision and gets the saved descriptor back.
							definition.ModificationsDescriptor = null;

							PolicyDefinition newDef = PolicyDefinition.CreateDefinition(
								definition,
								definition.Id,
								definition.Revision);

							newDef = CommitDef_(
								newDef,
								true,
								true,
								dbManager,
								true);

							definition.Revision = newDef.Revision;
							definition.ModificationsDescriptor = mods;
						}
					}

					return defItem;
				}
				catch (SOperationAbortedException operationEx)
				{
					tracer_.Error(operationEx, "Failed to save upgraded item: {0}", defItem.Name);
					throw;
				}
				catch (Exception ex)
				{
					tracer_.Error(ex, "Failed to save upgraded item: {0}", defItem.Name);
					throw SOperationAbortedException.FromException(ex, Errors.GENEREAL);
				}
			}

			return defItem;
		}
		#endregion Upgrade Method

		#endregion internal non const methods

		#region privat non const methods

		#region CheckCollisions methods

		/// <summary>
		/// For each definition id in the request that has values and carries the UniqueItemValues
		/// attribute, this selects the stored values that match. Only rows whose Last flag is true
		/// and that are not removed are considered. Definitions without the attribute are skipped
		/// even when values are supplied.
		/// </summary>
		private void CheckCollisionsInDefItemValues_(CollisionsCheckList check, DBManager dbManager, CollisionsCheckList resList)
		{
			if (check.GeneralCheck.ItemValues.Count == 0)
				return;

			IQueryBuilder builder = dbManager.QueryBuilder;

			foreach (object key in check.GeneralCheck.ItemValues.Keys)
			{
				if (check.GeneralCheck.ItemValues[key].Count == 0 ||
					(GetDefAttributes_(key) & DefinitionAttributes.UniqueItemValues) == 0)
				{
					continue;
				}

				// The requested values are copied into an array so they can form a single IN-set
				// predicate.
				string[] values = new string[check.GeneralCheck.ItemValues[key].Count];
				check.GeneralCheck.ItemValues[key].CopyTo(values, 0);

				ArrayList condition = new ArrayList(3);
				condition.Add(builder.BinaryPred(
							  BinOperators.EQUALS,
							  builder.ColumnName(PoliciesTablesColumns.DefId.ToString()),
							  builder.Value(key)));
				condition.Add(PredicateUtils.CreateInSetPredicate(
							  builder,
							  PoliciesTablesColumns.Value.ToString(),
							  values));
				condition.Add(builder.BinaryPred(
							  BinOperators.EQUALS,
							  builder.ColumnName(PoliciesTablesColumns.Last.ToString()),
							  builder.Value(true)));
				condition.Add(GetDefItemNotRemovedPred_(builder));


				IPredicate pred = PredicateUtils.CombinePredicates(builder, condition, BinOperators.AND);

				ISelect select = builder.Select(
					new IColumnName[] {builder.ColumnName(PoliciesTablesColumns.Value.ToString())},
					fromDefItems_, pred);

				DataTable result = dbManager.Select(select);

				// A key is added to the result only when at least one stored value collides. A key
				// that is absent therefore means no collision for that definition.
				if (result.Rows.Count != 0)
				{
					resList.GeneralCheck.ItemValues.Add(key, new List<string>(result.Rows.Count));

					foreach (DataRow row in result.Rows)
					{
						resList.GeneralCheck.ItemValues[key].Add(Convert.ToString(row[PoliciesTablesColumns.Value.ToString()]));
					}
				}
			}
		}

		/// <summary>
		/// Same flow as the value check, applied to item names and gated by the UniqueItemNames
		/// attribute.
		/// </summary>
		private void CheckCollisionsInDefItemNames_(CollisionsCheckList check, DBManager dbManager, CollisionsCheckList resList)
		{
			if (check.GeneralCheck.ItemNames.Count == 0)
				return;

			IQueryBuilder builder = dbManager.QueryBuilder;

			foreach (object key in check.GeneralCheck.ItemNames.Keys)
			{
				if (check.GeneralCheck.ItemNames[key].Count == 0 ||
					(GetDefAttributes_(key) & DefinitionAttributes.UniqueItemNames) == 0)
				{
					continue;
				}

				// The requested names are copied into an array so they can form a single IN-set
				// predicate.
				string[] names = new string[check.GeneralCheck.ItemNames[key].Count];
				check.GeneralCheck.ItemNames[key].CopyTo(names, 0);

				ArrayList condition = new ArrayList(3);
				condition.Add(builder.BinaryPred(
							  BinOperators.EQUALS,
							  builder.ColumnName(PoliciesTablesColumns.DefId.ToString()),
							  builder.Value(key)));
				condition.Add(PredicateUtils.CreateInSetPredicate(
							  builder,
							  PoliciesTablesColumns.Name.ToString(),
							  names));
				condition.Add(builder.BinaryPred(
							  BinOperators.EQUALS,
							  builder.ColumnName(PoliciesTablesColumns.Last.ToString()),
							  builder.Value(true)));
				condition.Add(GetDefItemNotRemovedPred_(builder));


				IPredicate pred = PredicateUtils.CombinePredicates(builder, condition, BinOperators.AND);

				ISelect select = builder.Select(
					new IColumnName[] {builder.ColumnName(PoliciesTablesColumns.Name.ToString())},
					fromDefItems_, pred);

				DataTable result = dbManager.Select(select);

				if (result.Rows.Count != 0)
				{
					resList.GeneralCheck.ItemNames.Add(key, new List<string>(result.Rows.Count));

					foreach (DataRow row in result.Rows)
					{
						resList.GeneralCheck.ItemNames[key].Add(Convert.ToString(row[PoliciesTablesColumns.Name.ToString()]));
					}
				}
			}
		}

		/// <summary>
		/// Reports every non-archived definition row whose name is in the requested set, with no
		/// attribute check. One entry is added per matching row, so a name may appear more than
		/// once when several rows match.
		/// </summary>
		private void CheckCollisionsInDefNames_(CollisionsCheckList check, DBManager dbManager, CollisionsCheckList resList)
		{
			if (check.GeneralCheck.DefNames.Count == 0)
				return;

			IQueryBuilder builder = dbManager.QueryBuilder;

			string[] names = new string[check.GeneralCheck.DefNames.Count];
			check.GeneralCheck.DefNames.CopyTo(names, 0);

			ArrayList condition = new ArrayList(3);
			condition.Add(PredicateUtils.CreateInSetPredicate(
						  builder,
						  PoliciesTablesColumns.Name.ToString(),
						  names));
			condition.Add(GetArchivedPredicate_(builder, false));

			IPredicate pred = PredicateUtils.CombinePredicates(builder, condition, BinOperators.AND);

			ISelect select = builder.Select(
				revNameColumns_,
				fromDefinitions_, pred);

			DataTable result = dbManager.Select(select);

			foreach (DataRow row in result.Rows)
			{
				resList.GeneralCheck.DefNames.Add(
					Convert.ToString(row[PoliciesTablesColumns.Name.ToString()]));
			}
		}

		/// <summary>
		/// Same as the definition-name check, but run against the policies table.
		/// </summary>
		private void CheckCollisionsInPolicyNames_(CollisionsCheckList check, DBManager dbManager, CollisionsCheckList resList)
		{
			if (check.GeneralCheck.PolicyNames.Count == 0)
				return;

			IQueryBuilder builder = dbManager.QueryBuilder;

			string[] names = new string[check.GeneralCheck.PolicyNames.Count];
			check.GeneralCheck.PolicyNames.CopyTo(names, 0);

			ArrayList condition = new ArrayList(3);
			condition.Add(PredicateUtils.CreateInSetPredicate(
						  builder,
						  PoliciesTablesColumns.Name.ToString(),
						  names));
			condition.Add(GetArchivedPredicate_(builder, false));

			IPredicate pred = PredicateUtils.CombinePredicates(builder, condition, BinOperators.AND);

			ISelect select = builder.Select(
				revNameColumns_,
				fromPolicies_, pred);

			DataTable result = dbManager.Select(select);

			foreach (DataRow row in result.Rows)
			{
				resList.GeneralCheck.PolicyNames.Add(
					Convert.ToString(row[PoliciesTablesColumns.Name.ToString()]));
			}
		}
		#endregion CheckCollisions methods

		#region GetPredicate methods

		private IPredicate GetIdPredicate_(IQueryBuilder builder, object id)
		{
			return PredicateUtils.CreateEqualsPredicate(
				builder, 
				PoliciesTablesColumns.Id.ToString(),
				id);
		}

		private IPredicate GetRevisionPredicate_(IQueryBuilder builder, uint revision)
		{
			return PredicateUtils.CreateEqualsPredicate(
				builder,
				PoliciesTablesColumns.Revision.ToString(),
				revision);
		}

		/// <summary>
		/// Every non-archived lookup below passes false here.
		/// </summary>
		private IPredicate GetArchivedPredicate_(IQueryBuilder builder, bool archived)
		{
			return PredicateUtils.CreateEqualsPredicate(
				builder,
				PoliciesTablesColumns.Archived.ToString(),
				archived);
		}

		private IPredicate GetIdNonArchivedPredicate_(IQueryBuilder builder, object id)
		{
			return PredicateUtils.CombinePredicates(
				builder,
				GetIdPredicate_(builder, id),
				GetArchivedPredicate_(builder, false),
				BinOperators.AND);
		}

		/// <summary>
		/// Builds Revision = (SELECT MAX(Revision) FROM from WHERE Id = id), which matches only
		/// that id's highest stored revision.
		/// </summary>
		private IPredicate GetMaxRevisionForIdPredicate_(IQueryBuilder builder, object id, IFromClause[] from)
		{
			IColumnName col = builder.ColumnName(PoliciesTablesColumns.Revision.ToString());

			ISelect select = builder.Select(new IExpression[] { builder.FuncMax(col) },
											from,
											GetIdPredicate_(builder, id));

			return builder.BinaryPred(BinOperators.EQUALS, col, select);
		}

		/// <summary>
		/// The MAX runs over the whole source, not per id. For example, with rows (id 1, revision
		/// 3) and (id 2, revision 5), only the row with id 2 and revision 5 matches.
		/// </summary>
		private IPredicate GetMaxRevisionPredicate_(IQueryBuilder builder, IFromClause[] from)
		{
			IColumnName col = builder.ColumnName(PoliciesTablesColumns.Revision.ToString());

			ISelect select = builder.Select(new IExpression[] { builder.FuncMax(col) },
											from);

			return builder.BinaryPred(BinOperators.EQUALS, col, select);
		}

		private IPredicate GetNameAndRevisionPredicate_(IQueryBuilder builder, string name, uint revision)
		{
			return PredicateUtils.CombinePredicates(
				builder,
				GetNamePredicate_(builder, name),
				GetRevisionPredicate_(builder, revision),
				BinOperators.AND);
		}

		private IPredicate GetIdAndRevisionPredicate_(IQueryBuilder builder, object id, uint revision)
		{
			return PredicateUtils.CombinePredicates(
				builder,
				GetIdPredicate_(builder, id),
				GetRevisionPredicate_(builder, revision),
				BinOperators.AND);
		}

		/// <summary>
		/// Picks the latest revision row of one id. Archived rows are not excluded.
		/// </summary>
		private IPredicate GetIdAndMaxRevisionPredicate_(IQueryBuilder builder, object id, IFromClause[] from)
		{
			return PredicateUtils.CombinePredicates(
				builder,
				GetIdPredicate_(builder, id),
				GetMaxRevisionForIdPredicate_(builder, id, from),
				BinOperators.AND);
		}

		/// <summary>
		/// Uses a LIKE comparison rather than equality, so matching follows
		/// PredicateUtils.CreateLikePredicate.
		/// </summary>
		private IPredicate GetFeaturePredicate_(IQueryBuilder builder, string feature)
		{
			return PredicateUtils.CreateLikePredicate(
				builder,
				PoliciesTablesColumns.Feature.ToString(),
				feature);
		}

		private IPredicate GetNamePredicate_(IQueryBuilder builder, string policyName)
		{
			return PredicateUtils.CreateEqualsPredicate(
				builder,
				PoliciesTablesColumns.Name.ToString(),
				policyName);
		}

		/// <summary>
		/// Combines an exact name match with Archived = false.
		/// </summary>
		private IPredicate GetNameNonArchivedPredicate_(IQueryBuilder builder, string policyName)
		{
			return PredicateUtils.CombinePredicates(
				builder,
				GetNamePredicate_(builder, policyName),
				GetArchivedPredicate_(builder, false),
				BinOperators.AND);
		}

		#endregion GetPredicate methods



		#endregion privat non const methods
		
		
	}
}
