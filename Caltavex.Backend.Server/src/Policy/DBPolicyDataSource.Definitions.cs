using System;
using Caltavex.Utils.Services;
using System.Collections.Generic;
using System.Collections;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.DB;
using Caltavex.Common.Policy;
using System.Threading;
using System.Data;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils;

namespace Caltavex.Backend.Server.Policy
{
	public partial class DBPolicyDataSource : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, IDisposable, IDefinitionToRevisionDS
	{
		#region IPolicyManagmentDataSource Members

		public DlpPolicy AddPublishedPolicy(object context, DlpPolicy policy)
		{
			DBManager dbMgr = context as DBManager;
			if (policy == null)
			{
				throw new ArgumentNullException("policy");
			}
			if (dbMgr == null)
			{
				throw new ArgumentException("context");
			}
			// The publish lock must already be held by this instance. Without it the call is
			// refused before any query runs, so no row is read or written.
			if (!isPublishLockAcquired_)
			{
				throw new SOperationAbortedException(Errors.ePublishLockIsNotAcquired);
			}
			try
			{
				// The validated numeric id, not the raw policy.Id, is what the id-and-revision
				// predicates below match on.
				ulong id = ValidateId_(policy.Id);
				DlpPolicy toStore = DlpPolicy.CreatePublishedPolicy(policy, policy.Revision);
				toStore.LastSaved = GetUniversalTime_();
				// The bodies are cleared on the stored copy only. The body column below is filled
				// from the caller's policy.BodiesString, not from toStore.
				toStore.BodiesString = string.Empty;

				IQueryBuilder qb = dbMgr.QueryBuilder;
				ISelect select = qb.Select(
					idRevMetadataBuiltinAndBodyColumns_,
					fromPublishedPolicies_,
					GetIdAndRevisionPredicate_(qb, id, policy.Revision),
					null,
					null);
				DataTable result = dbMgr.Select(select);
				// This is an upsert keyed on id plus revision. With no matching row a new one is
				// inserted; otherwise all five columns of the existing row are overwritten with
				// the same values the insert would use.
				if (result.Rows.Count == 0)
				{
					IInsert insert = qb.InsertFromValues(
						PUBLISHED_POLICIES_TABLE_NAME_,
						idRevMetadataBuiltinAndBodyColumns_,
						new IValue[] {
							qb.Value(toStore.Id),
							qb.Value(toStore.Revision),
							qb.Value(toStore.ToString(true)),
							qb.Value(toStore.BuiltIn),
							qb.Value(policy.BodiesString)
						});
					dbMgr.Insert(insert);
				}
				else
				{
					IList assignments = new ArrayList(PoliciesTableColumnsCount);
					assignments.Add(GetColumnAssignment_(PoliciesTablesColumns.Id, toStore.Id));
					assignments.Add(GetColumnAssignment_(PoliciesTablesColumns.Revision, toStore.Revision));
					assignments.Add(GetColumnAssignment_(PoliciesTablesColumns.Metadata, toStore.ToString(true)));
					assignments.Add(GetColumnAssignment_(PoliciesTablesColumns.BuiltIn, toStore.BuiltIn));
					assignments.Add(GetColumnAssignment_(PoliciesTablesColumns.Body, policy.BodiesString));

					// do an update
					IUpdateFromValues update = qb.UpdateFromValues(
						PUBLISHED_POLICIES_TABLE_NAME_,
						assignments,
						GetIdAndRevisionPredicate_(qb, id, policy.Revision));
					dbMgr.Update(update);
				}

				// This puts the bodies back on the returned object, so the caller gets the full
				// policy even though toStore's bodies were emptied above.
				toStore.BodiesString = policy.BodiesString;
				return toStore;
			}
			catch (SOperationAbortedException)
			{
				// just let this type of execption to get out.
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "AddPublishedPolicy failed");
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError);
			}
		}

		public DlpPolicy GetPublishedPolicy(object context, object id, uint revision)
		{
			DBManager dbMgr = context as DBManager;
			if (dbMgr == null)
			{
				throw new ArgumentException("context");
			}
			try
			{
				ValidateId_(id);
				IQueryBuilder qb = dbMgr.QueryBuilder;
				
				ISelect select = qb.Select(
					idRevMetadataBuiltinAndBodyColumns_,
					fromPublishedPolicies_,
					GetIdAndRevisionPredicate_(qb, id, revision),
					null,
					null);
				DataTable result = dbMgr.Select(select);
				// A missing id and revision pair is logged as a warning and reported as
				// ePolicyNotFound, not as an unknown server error.
				if (result.Rows.Count == 0)
				{
					tracer_.Warning("GetPublishedPolicy failed to find policy {0}, revision {1}", id, revision);
					throw new SOperationAbortedException(Errors.ePolicyNotFound, id, revision);
				}
				DataRow row = result.Rows[0];

				DlpPolicy policy = null;
				try
				{
					// copy out the row to an object
					object policyId = row[PoliciesTablesColumns.Id.ToString()];
					policy = InstantiateDlpPolicy_(
						Convert.ToString(row[PoliciesTablesColumns.Metadata.ToString()]),
						Convert.ToString(row[PoliciesTablesColumns.Body.ToString()]),
						policyId,
						Convert.ToBoolean(row[PoliciesTablesColumns.BuiltIn.ToString()]),
						GetAssociationsForPolicy_(dbMgr, policyId),
						dbMgr);
				}
				catch (Exception e)
				{
					tracer_.Error(e, "GetPublishedPolicy failed to create the policy {0}, revision {1}", id, revision);
					// A row that exists but cannot be turned into a policy does not fail the call.
					// The error is logged and an empty placeholder policy with the requested id
					// and revision is returned, so callers must not assume the result holds real
					// content.
					policy = DlpPolicy.CreatePolicy(false, id, revision, false);
				}

				return policy;
			}
			catch (SOperationAbortedException)
			{
				// just let this type of execption to get out.
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GetPublishedPolicy failed");
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError);
			}
		}

		public IDictionary<ulong, uint> MapDefinitionsToRevisions()
		{
			// This method takes its own connection rather than a caller's transaction, and the
			// finally block always hands it back.
			DBManager dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
			try
			{
				ISelect select = GetSelectNonArchivedDefinitions_(dbMgr);
				DataTable result = dbMgr.Select(select);
				return ConvertNonArchivedDefinitionsToDictionary_(result);
			}
			catch (SOperationAbortedException)
			{
				// just let this type of execption to get out.
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError, "MapDefinitionsToRevisions failed");
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}
		#endregion

		#region IDefinitionDataSource Members

		/// <summary>
		/// Fetches all the defitem from a specified definition of a specified revision.
		/// The operation is atomic - all the items should be of the same revision,
		/// if the requested revison is higher than the ruquired revision an exception is thrown
		/// </summary>
		/// <param name="transactionContext">An external transaction context - used to combine requests into one atomic action</param>
		/// <param name="definitionId">The item's definition if</param>
		/// <param name="chunkSize">the number of item's to fetch in one request - 0 to fetch all items</param>
		/// <param name="chunkNumber">
		/// a counter of the actual number of times GetAllDefItems was called.
		/// each call to this methods fetches upto chunkSize items.
		/// use 0 to restart the fetch rolling from the 1st row.
		/// </param>
		/// <param name="requiredRevision">If specified, the GetAllDefItems will succeed and will return all the items of that revision of the definition.
		/// BadRevisionException will be raised if an item with a higher revision is found.
		/// Note AllowedOnlyDirectDeletionException will be raised if an item with a lower revision is found and isDeletionRequest is false.
		/// If the current revision of an item is lower and isDeletionRequest is true - this revision will be returned - it'll then be the caller's responsibility to address it. </param>
		/// <param name="checkout">
		/// Tells the data source to lock the definition for an external edit.
		/// Upon successful execution, all the returned DefItem objects will have a revison and edit lock.
		/// If the definition is already locked for edit an AlreadyLockedException is thrown
		/// </param>
		/// <param name="storeChildren">
		/// This controls the 'downwards' fetch - by default GetAllDefItems will fetch the children tree of each item within the chunk.
		/// setting this to false will post pone that functionallity to when the children will actually be addressed by the API consumer
		/// </param>
		/// <param name="builtIn">Tells the data source to fetch items of the specified buildIn state, use null to disreagard this condition</param>
		/// <returns>A list of DefItem objects</returns>
		public IList<DefItem> GetAllDefItems(object transactionContext, object definitionId,
			ulong chunkSize, uint chunkNumber, uint? requiredRevision, bool checkout, bool force, bool storeChildren, bool? builtIn, out bool moreItems, out uint usedRevision)
		{
			// This overload runs inside the caller's transaction. It never commits or rolls back,
			// and exceptions are logged and rethrown unwrapped, so ending the transaction is left
			// to the owner of the context.
			DBManager dbMgr = ValidateTransactionState_(transactionContext);
			try
			{
				IList<object> corruptedItems;
				IList<Caltavex.Common.Policy.Inspector.DefItem> defItems = GetAllDefItems_(dbMgr, definitionId, chunkSize, chunkNumber,
					requiredRevision, checkout, storeChildren, builtIn, out moreItems, out usedRevision, out corruptedItems);
				// Even when the good items were fetched, one or more corrupted items fail the
				// whole call. Only the count is reported, not which items were bad.
				if (corruptedItems.Count > 0)
				{
					throw new SOperationAbortedException(Errors.eUnknownServerError, "{0} Corrupted items detected", corruptedItems.Count);
				}

				return defItems;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Unable to run GetAllDefItems for the spcified definition {0}", definitionId);
				throw;
			}
		}

		/// <summary>
		/// This is a convenience wrapper over the overload that opens its own transaction. It turns
		/// any reported corrupted items into a failure, just like the transaction-context overload.
		/// </summary>
		public IList<DefItem> GetAllDefItems(object definitionId,
			ulong chunkSize, uint chunkNumber, uint? requiredRevision, bool checkout, bool force, bool storeChildren, bool? builtIn, out bool moreItems, out uint usedRevision)
		{
			IList<object> corruptedItems;
			IList<Caltavex.Common.Policy.Inspector.DefItem> defItems = GetAllDefItems(definitionId, chunkSize, chunkNumber,
				requiredRevision, checkout, force, storeChildren, builtIn, out moreItems, out usedRevision, out corruptedItems);
			if (corruptedItems.Count > 0)
			{
				throw new SOperationAbortedException(Errors.eUnknownServerError, "{0} Corrupted items detected", corruptedItems.Count);
			}

			return defItems;
		}

        public IList<DefItem> GetAllDefItems(object definitionId,
            ulong chunkSize, uint chunkNumber, uint? requiredRevision, bool checkout, bool force, bool storeChildren, bool? builtIn, out bool moreItems, out uint usedRevision, out IList<object> corruptedItems)
        {
            // A null definition id is rejected before any connection is acquired.
            if (definitionId == null)
            {
                throw new SOperationAbortedException(Errors.eInvalidParameter,
                    "Definition id is null");
            }

			// dbMgr stays null if acquiring the connection throws, and the finally block still
			// passes it to ReleaseDBManager_.
			DBManager dbMgr = null;
			try
			{
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				// Serializable isolation keeps the chunk read and the revision and checkout checks
				// in GetAllDefItems_ consistent against concurrent writers for the length of this
				// call. The transaction commits only if the whole fetch succeeds.
				dbMgr.StartTransaction(IsolationLevel.Serializable);
				try
				{
					IList<DefItem> defItems = GetAllDefItems_(dbMgr, definitionId, chunkSize, chunkNumber,
						requiredRevision, checkout, storeChildren, builtIn, out moreItems, out usedRevision, out corruptedItems);
					dbMgr.Commit();

					return defItems;
				}
				catch
				{
					// Any failure, including SOperationAbortedException, rolls back first. Then it
					// is rethrown, wrapped only if it is not already an
					// SOperationAbortedException.
					dbMgr.Rollback();
					throw;
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"GetAllDefItems failed");
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		/// <summary>
		/// Checks if an item with the specified name exists in the specified definition.
		/// uses optimized query to determine existance and doesn't consider external transactions!
		/// </summary>
		/// <param name="definitionId">The definition to search for the item name in</param>
		/// <param name="name">the item name</param>
		/// <param name="includeRemovedItems">Tells the data source to include items that were 'virtually' removed in the process of checkin</param>
		/// <returns>true if the item name is found in the specified definition</returns>
		public bool IsItemNameUsed(object definitionId, string name, bool includeRemovedItems)
		{
			if (definitionId == null)
			{
				throw new SOperationAbortedException(Errors.eInvalidParameter,
					"Definition has null id");
			}
			DBManager dbMgr = null;
			try
			{
				// No transaction is started, so this lookup does not see uncommitted changes made
				// in another caller's transaction.
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				return CheckNameExistsInDef_(definitionId, name, dbMgr).Count > 0;
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"IsItemNameUsed failed");
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		public IList<object> CheckNameExistsInDef(object transactionContext, object definitionId, string name, CompareModes compareMod)
		{
			// This runs in the caller's transaction and leaves commit or rollback to the caller.
			// Errors are logged and rethrown as they are.
			DBManager dbMgr = ValidateTransactionState_(transactionContext);
			try
			{
				return CheckNameExistsInDef_(definitionId, compareMod,name, dbMgr);
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Unable to run GetDefItems for the spcified definition {0}", definitionId);
				throw;
			}
		}

		#region CheckValueExistsInDef

		public IList<object> CheckValueExistsInDef(object definitionId, uint revision, string value, CompareModes compareMod)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public IList<object> CheckValueExistsInDef(object definitionId, string value, CompareModes compareMod, out uint revision)
		{
			if (definitionId == null)
			{
				throw new SOperationAbortedException(Errors.eInvalidParameter,
					"Definition has null id");
			}
			DBManager dbMgr = null;
			try
			{
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				// revision is assigned by CheckValueExistsInDef_. If an exception is thrown, the
				// caller never reads it.
				return CheckValueExistsInDef_(definitionId, value, compareMod, dbMgr, out revision);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"CheckValueExistsInDef failed");
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		public IList<object> CheckValueExistsInDef(object transactionContext, object definitionId, string value, CompareModes compareMod, out uint revision)
		{
			// The transaction context is validated before the definition id, so a bad context is
			// reported even when the id is also null.
			DBManager dbMgr = ValidateTransactionState_(transactionContext);
			if (definitionId == null)
			{
				throw new SOperationAbortedException(Errors.eInvalidParameter,
					"Definition has null id");
			}
			return CheckValueExistsInDef_(definitionId, value, compareMod, dbMgr, out revision);
		}

		#endregion

		/// <summary>
		/// Persists a new/edited item tree to it's definition.
		/// After the operation is successfully completed the item tree will be refreshed from the database
		/// </summary>
		/// <param name="tree">An item tree to persist</param>
		/// <param name="force">ignore checkin errors due to revision mismatch and the like</param>
		/// <param name="release">tells the data source to release the definition from edot lock</param>
		/// <returns>true if the item tree was successfully committed</returns>
		public DefItem CommitItemTree(DefItem tree, bool force, bool release)
		{
			// This wraps the single tree in a one-element array and returns the only element of
			// the batch result.
			return CommitItemTrees(new DefItem[] { tree }, force, release)[0];
		}

		/// <summary>
		/// Returns the specified defintion items containing only their metadata information.
		/// </summary>
		/// <param name="definitionId">The definition id thata contains the items</param>
		/// <param name="itemIds">A list of item ids to fetch</param>
		/// <param name="revision">ruquired revision to fetch - this function will not accept older revisions and will fail</param>
		/// <param name="checkout">Lock the specified definition for edit</param>
		/// <param name="force">Tells the data source to treat corrupted links as if they did not exist - the found items will be fetshed</param>
		/// <param name="storeChildren">
		/// This controls the 'downwards' fetch - by default GetDefItems will fetch the children tree of each item within the chunk.
		/// setting this to false will post pone that functionallity to when the children will actually be addressed by the API consumer
		/// </param>
		/// <returns>A list of DefItems</returns>
		public IList<DefItem> GetDefItems(object definitionId, IList<object> itemIds, uint? revision, bool checkout, bool force, bool storeChildren)
		{
			ArgumentGuard.NotNull(definitionId,"definitionId");
			ArgumentGuard.NotNull(itemIds, "itemIds");

			// An empty id list returns an empty list without opening a connection or transaction.
			if (itemIds.Count == 0)
			{
				return new List<DefItem>();
			}
			DBManager dbMgr = null;
			try
			{
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				dbMgr.StartTransaction(IsolationLevel.Serializable);
				try
				{
					// All requested items are read under one serializable transaction, so they
					// come from a single consistent state.
					IList<DefItem> items = GetDefItems_(dbMgr, definitionId, itemIds, revision, storeChildren);
					dbMgr.Commit();

					return items;
				}
				catch (Exception)
				{
					dbMgr.Rollback();
					throw;
				}
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"GetDefItems failed");
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		public IList<DefItem> GetDefItems(object transactionContext, object definitionId, IList<object> itemIds, uint? revision, bool checkout, bool force, bool storeChildren)
		{
			DBManager dbMgr = ValidateTransactionState_(transactionContext);
			try
			{
				return GetDefItems_(dbMgr, definitionId, itemIds, revision, storeChildren);
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Unable to run GetDefItems for the spcified definition {0}", definitionId);
				throw;
			}
		}

		/// <summary>
		/// Fetches a single item from the database
		/// </summary>
		/// <param name="definitionId">The item's definition</param>
		/// <param name="itemId">The item's id</param>
		/// <param name="revision">The item's revision - 0 for all revisions</param>
		/// <returns>A single defintion item</returns>
		public DefItem GetDefItem(object definitionId, object itemId, uint revision)
		{
			if (definitionId == null)
			{
				throw new SOperationAbortedException(Errors.eInvalidParameter,
					"Definition id is null");
			}
			if (itemId == null)
			{
				throw new SOperationAbortedException(Errors.eInvalidParameter, 
					"itemId is null");
			}

			DBManager dbMgr = null;
			try
			{
				// The id is validated before a connection is acquired, so a malformed id never
				// opens a transaction.
				ulong actualDefinitionId = ValidateId_(definitionId);
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				dbMgr.StartTransaction(IsolationLevel.Serializable);
				try
				{
					Caltavex.Common.Policy.Inspector.DefItem defItem = FetchDefItem_(dbMgr,
						actualDefinitionId, itemId, revision, false, true);
					dbMgr.Commit();

					return defItem;
				}
				catch
				{
					dbMgr.Rollback();
					throw;
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"GetDefItem failed");
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		/// <summary>
		/// Returns the actual number of vaalues/items in a definition
		/// </summary>
		public int GetDefValuesCount(object definitionId, uint? revision)
		{
			if (definitionId == null)
			{
				throw new SOperationAbortedException(Errors.eInvalidParameter,
					"Definition has null id");
			}
			DBManager dbMgr = null;
			try
			{
				ulong defId = ValidateId_(definitionId);

				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();

				IQueryBuilder qb = dbMgr.QueryBuilder;

				// The definition is fetched before the revision branch, so a missing definition
				// fails first, whatever revision was asked for.
				PolicyDefinition definition = FetchPolicyDefinition_(dbMgr, defId, revision);

				if (revision.HasValue)
				{
					throw new Exception("Not implemented - handle the case of counting by older revision");
				}
				else
				{
					// This counts rows of the definition's items that are not marked removed. The
					// count is the number of rows returned, so for example 3 live items and 2
					// removed ones give 3.
					IPredicate pred = PredicateUtils.CombinePredicates(qb,
						GetDefinitionIdsPred_(qb, defId, null, true),
						GetDefItemNotRemovedPred_(qb),
						BinOperators.eLogicalAND);
				
					ISelect select = qb.Select(
						idColumn_,
						fromDefItems_,
						pred,
						null,
						null);
					
					DataTable result = dbMgr.Select(select);
					return result.Rows.Count;
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"GetDefValuesCount failed");
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		public IList<PolicyDefinition> GetDefsMetadata(params object[] defIds)
		{
			DBManager dbMgr = null;
			try
			{
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				IQueryBuilder qb = dbMgr.QueryBuilder;
				IPredicate pred = GetArchivedPredicate_(qb, false);
				// A null or empty id list leaves only the not-archived filter, which returns every
				// non-archived definition.
				if (defIds != null && defIds.Length > 0)
				{
					ArrayList ids = new ArrayList(defIds.Length);
					foreach (object defId in defIds)
					{
						// Each id is validated, so one malformed id fails the whole request before
						// any query runs.
						ids.Add(qb.Value(ValidateId_(defId)));
					}
					IPredicate idsPred = qb.BinaryPred(BinOperators.eIn,
						qb.ColumnName(PoliciesTablesColumns.Id.ToString()),
						qb.Set(ids));
					pred = qb.BinaryPred(BinOperators.eLogicalAND, pred, idsPred);
				}
				return GetAllDefs_(pred, dbMgr);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"GetDefsMetadata failed");
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		public IList<PolicyDefinition> GetDefsMetadata(params string[] defNames)
		{
			DBManager dbMgr = null;
			try
			{
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				IQueryBuilder qb = dbMgr.QueryBuilder;
				IPredicate pred = GetArchivedPredicate_(qb, false);
				// A null or empty name list returns every non-archived definition. Names are
				// matched as given, with no validation.
				if (defNames != null && defNames.Length > 0)
				{
					ArrayList names = new ArrayList(defNames.Length);
					foreach (string defName in defNames)
					{
						names.Add(qb.Value(defName));
					}
					IPredicate namesPred = qb.BinaryPred(BinOperators.eIn,
						qb.ColumnName(PoliciesTablesColumns.Name.ToString()),
						qb.Set(names));
					pred = qb.BinaryPred(BinOperators.eLogicalAND, pred, namesPred);
				}
				return GetAllDefs_(pred, dbMgr);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"GetDefsMetadata failed");
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		public PolicyDefinition GetDefMetadata(DBManager dbManager, object definitionId, uint? revision, bool checkOut, bool force)
		{
			if (definitionId == null)
			{
				throw new SOperationAbortedException(Errors.eInvalidParameter,
					"Definition has null id");
			}
			// The manager is released only when this method acquired it. A manager passed in by
			// the caller stays open for the caller to release.
			bool ownsDBManager = false;
			try
			{
				ulong defId = ValidateId_(definitionId);
				if (dbManager == null)
				{
					dbManager = dbMgrFactory_.AcquireConnectedDBManager();
					ownsDBManager = true;
				}
				return FetchPolicyDefinition_(dbManager, defId, revision);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"GetDefMetadata failed");
			}
			finally
			{
				if (ownsDBManager)
				{
					ReleaseDBManager_(dbManager);
				}
			}
		}

		public PolicyDefinition GetDefMetadata(DBManager dbManager, string defName, uint? revision, bool checkOut, bool force)
		{
			bool ownsDBManager = false;
			try
			{
				if (dbManager == null)
				{
					dbManager = dbMgrFactory_.AcquireConnectedDBManager();
					ownsDBManager = true;
				}
				IQueryBuilder qb = dbManager.QueryBuilder;
				// The revision is read through .Value, so this path needs revision to carry a
				// value.
				IPredicate pred = GetNameAndRevisionPredicate_(qb, defName, revision.Value);
				IList<PolicyDefinition> defs = GetAllDefs_(pred, dbManager);
				if (defs.Count == 0)
				{
					string message = string.Format("GetDefMetadata failed to find a definition with name {0} and revision {1}", defName, revision);
					tracer_.Warning(message);
					throw new SOperationAbortedException(Errors.eDefinitionNotFound, message);
				}
				// Duplicate name and revision rows are logged as an error, but the first one is
				// still returned instead of failing.
				if (defs.Count > 1)
				{
					tracer_.Error("GetDefMetadata found {0} definitions with name {1} and revision {2}", defs.Count, defName, revision);
				}
				return defs[0];
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"GetDefMetadata failed");
			}
			finally
			{
				if (ownsDBManager)
				{
					ReleaseDBManager_(dbManager);
				}
			}
		}

		public IList<PolicyDefinition> GetDefsByFeature(string securityFeature)
		{
			DBManager dbMgr = null;
			try
			{
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				IQueryBuilder qb = dbMgr.QueryBuilder;
				IPredicate pred = PredicateUtils.CombinePredicates(qb,
					GetArchivedPredicate_(qb, false),
					GetFeaturePredicate_(qb, securityFeature),
					BinOperators.eLogicalAND);
				return GetAllDefs_(pred, dbMgr);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError,
					"GetDefsByFeature failed");
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		#region CreateDef
		public PolicyDefinition CreateDef(object transactionContext, PolicyDefinition templateDef, bool checkOut)
		{
			// This runs in the caller's transaction, so the new definition is committed or rolled
			// back together with the caller's other work.
			DBManager dbMgr = ValidateTransactionState_(transactionContext);

			try
			{
				return CreateDef_(dbMgr, templateDef, checkOut, ulong.MaxValue, false);
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Unable to create the spcified definition {0}", templateDef.Name);
				throw;
			}
		}

		public PolicyDefinition CreateDef(PolicyDefinition templateDef, bool checkOut)
		{
			DBManager dbMgr = null;
			try
			{
				// The null check sits inside the try, so the ArgumentNullException comes out
				// wrapped as eUnknownServerError.
				if (templateDef == null)
				{
					throw new ArgumentNullException("templateDef");
				}
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				dbMgr.StartTransaction(IsolationLevel.Serializable);
				try
				{
					// The created definition replaces the template reference, and it is returned
					// only after the commit succeeds.
					templateDef = CreateDef_(dbMgr, templateDef, checkOut, ulong.MaxValue, false);
					dbMgr.Commit();
					return templateDef;
				}
				catch
				{
					dbMgr.Rollback();
					throw;
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "CreateDef failed");
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError);
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}
		#endregion

		/// <summary>
		/// Look up a name of a definition in the database and return if it already exists
		/// </summary>
		/// <param name="defName">The name to look for</param>
		/// <returns>if the name is already used</returns>
		public bool IsDefNameUsed(string defName)
		{
			DBManager dbMgr = null;
			try
			{
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				return IsDefNameUsed_(defName, dbMgr);
			}
			catch (Exception e)
			{
				tracer_.Error(e, "IsDefNameUsed failed");
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError);
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		public bool IsDefNameUsed(object transactionContext, string defName)
		{
			// This runs in the caller's transaction, so it can see names created earlier in that
			// same transaction.
			DBManager dbMgr = ValidateTransactionState_(transactionContext);
			try
			{
				return IsDefNameUsed_(defName, dbMgr);
			}
			catch (Exception e)
			{
				tracer_.Error(e, "IsDefNameUsed failed");
				throw;
			}
		}

		public void DeleteDef(PolicyDefinition def)
		{
			// Built-in definitions are refused before the null check and before any connection is
			// opened.
			if (def != null && def.BuiltIn)
			{
				throw new SOperationAbortedException(Errors.eAttemptToDeleteBuiltInDefinition, "Cannot delete a built-in defintion");
			}
			DBManager dbMgr = null;
			try
			{
				if (def == null)
				{
					throw new ArgumentNullException("def");
				}
				ValidateId_(def.Id);
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				dbMgr.StartTransaction(IsolationLevel.Serializable);
				try
				{
					ArrayList bulkToDisable = new ArrayList();
					ArrayList bulkToInsert = new ArrayList();
					Dictionary<ulong, IDeleteWhere> deleteDefPolicies = new Dictionary<ulong, IDeleteWhere>();
					Dictionary<ulong, uint> lastRevision = new Dictionary<ulong, uint>();

					// delete posssible soft-deleted parent rows
					def.AllowOnlyDirectDeletion = false;

					bool deleted = DeleteDef_(def, bulkToDisable, bulkToInsert, deleteDefPolicies, true, lastRevision, dbMgr);
					// When DeleteDef_ reports failure, the transaction is rolled back and the
					// method returns normally, so the caller gets no exception for this case.
					if (!deleted)
					{
						//DeleteDef_ should has printed the error in that case
						dbMgr.Rollback();
						return;
					}

					// DeleteDef_ only collects statements. They run here in a fixed order,
					// disables first, then inserts, then deletes, all inside the one serializable
					// transaction. Each batch runs only when it is non-empty.
					if (bulkToDisable.Count > 0)
					{
						dbMgr.Update(dbMgr.QueryBuilder.BulkUpdate(bulkToDisable));
					}
					if (bulkToInsert.Count > 0)
					{
						dbMgr.Insert(dbMgr.QueryBuilder.BulkInsert(bulkToInsert));
					}
					if (deleteDefPolicies.Keys.Count > 0)
					{
						// The delete statements are keyed by ulong in a dictionary, so each key
						// contributes at most one delete to the bulk call.
						IDeleteWhere[] deleteArray = new IDeleteWhere[deleteDefPolicies.Keys.Count];
						deleteDefPolicies.Values.CopyTo(deleteArray, 0);
						dbMgr.Delete(dbMgr.QueryBuilder.BulkDelete(deleteArray));
					}

					dbMgr.Commit();
				}
				catch
				{
					dbMgr.Rollback();
					throw;
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "DeleteDef failed");
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError);
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		public bool IsCheckedOut(PolicyDefinition def)
		{
			if (def == null) 
			{
				throw new ArgumentNullException("def");
			}
			// Checkout state is read from the definitions table for the definition's id.
			return IsCheckedOut_(def.Id, fromDefinitions_);
		}

		public void ReleaseDef(PolicyDefinition def)
		{
			DBManager dbMgr = null;
			try
			{
				if (def == null)
				{
					throw new ArgumentNullException("def");
				}
				ValidateId_(def.Id);
				// The statement is built before a connection is acquired. It then runs as a single
				// update without an explicit transaction.
				IUpdateFromValues stmnt = GetCheckoutUpdateStmt_(def.Id, false, POLICY_DEFINITIONS_TABLE_NAME_);

				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();

				dbMgr.Update(stmnt);
			}
			catch (Exception e)
			{
				// Every failure, including ArgumentNullException and SOperationAbortedException,
				// is wrapped as eUnknownServerError.
				throw SOperationAbortedException.FromException(e, Errors.eUnknownServerError);
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}

		public PolicyDefinition CommitDef(PolicyDefinition def, bool force, bool release)
		{
			ArgumentGuard.NotNull(def, "def");
			// Validation happens outside the try, and there is no catch clause, so argument and id
			// errors and failures inside the commit reach the caller unwrapped.
			ValidateId_(def.Id);
			DBManager dbMgr = null;
			try
			{
				dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
				dbMgr.StartTransaction(IsolationLevel.Serializable);
				try
				{
					// The inner CommitDef does the work inside this serializable transaction. Its
					// result is returned only after the commit succeeds, and any failure rolls
					// everything back.
					def = CommitDef(dbMgr, def, force, release);
					dbMgr.Commit();
					return def;
				}
				catch
				{
					dbMgr.Rollback();
					throw;
				}
			}
			finally
			{
				ReleaseDBManager_(dbMgr);
			}
		}
		#endregion
	}
}
