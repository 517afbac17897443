/*
 * Reads and changes application groups and the application and executable info stored against
 * them, and holds private query helpers for the policy tables. InitQueryComponents_ builds
 * reusable FROM clauses and column lists that the other queries share. Public methods get a pooled
 * DBManager, catch SOperationAbortedException and rethrow it unchanged, wrap any other exception
 * as an InternalError SOperationAbortedException, and release the manager in finally. Methods that
 * write open a Serializable transaction and hand the same manager to the helpers, so moving
 * members, committing definition items and updating the groups table either all commit or all roll
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Services;

namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// Policy data source over a DB layer.
    /// </summary>
    public partial class DBPolicyDataSource : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, IDisposable, IDefinitionToRevisionDS
    {
        #region Private methods

        /// <summary>
        /// Generates the query components needed for querying the Policies public tables.
        /// </summary>
        private void InitQueryComponents_()
        {
            // The manager is needed only for its query builder, which creates the clause and
            // column objects; it is released in finally so a failure while building cannot keep it
            // checked out.
            DBManager manager = dbMgrFactory_.AcquireConnectedDBManager();
            try
            {
                IQueryBuilder query = manager.QueryBuilder;

                // Policies and published policies get separate FROM lists so a query can target
                // either table with the same column arrays.
                fromPolicies_ = new IFromClause[] {query.FromClause(POLICIES_TABLE_NAME_)};
                fromPublishedPolicies_ = new IFromClause[] {query.FromClause(PUBLISHED_POLICIES_TABLE_NAME_)};
                idColumn_ = new IColumnName[] {query.ColumnName(PoliciesTablesColumns.Id.ToString())};
                // The order of names in each array sets the order of columns in the result table
                // of any select that uses it, so readers that index by position depend on this
                // order.
                revNameColumns_ =
                    new IColumnName[]
                        {query.ColumnName(PoliciesTablesColumns.Revision.ToString()), query.ColumnName(PoliciesTablesColumns.Name.ToString())};
                idRevMetadataBuiltinColumns_ =
                    new IColumnName[]
                        {
                            query.ColumnName(PoliciesTablesColumns.Id.ToString()), query.ColumnName(PoliciesTablesColumns.Revision.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Metadata.ToString()), query.ColumnName(PoliciesTablesColumns.BuiltIn.ToString())
                        };
                idRevMetadataBuiltinAndBodyColumns_ =
                    new IColumnName[]
                        {
                            query.ColumnName(PoliciesTablesColumns.Id.ToString()), query.ColumnName(PoliciesTablesColumns.Revision.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Metadata.ToString()), query.ColumnName(PoliciesTablesColumns.BuiltIn.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Body.ToString())
                        };
                bodyColumn_ = new IColumnName[] {query.ColumnName(PoliciesTablesColumns.Body.ToString())};
                publishConfigColumn_ = new IColumnName[] {query.ColumnName(PoliciesTablesColumns.PublishConfig.ToString())};
                IsCheckedOutColumn_ = new IColumnName[] { query.ColumnName(PoliciesTablesColumns.IsCheckedOut.ToString()) };
                // Same set as idRevMetadataBuiltinAndBodyColumns_ plus Name, IsCheckedOut,
                // Archived and Feature, for reads that need the full policy row.
                allPoliciesColumns_ =
                    new IColumnName[]
                        {
                            query.ColumnName(PoliciesTablesColumns.Id.ToString()), query.ColumnName(PoliciesTablesColumns.Revision.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Metadata.ToString()), query.ColumnName(PoliciesTablesColumns.BuiltIn.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Body.ToString()), query.ColumnName(PoliciesTablesColumns.Name.ToString()),                            
                            query.ColumnName(PoliciesTablesColumns.IsCheckedOut.ToString()), query.ColumnName(PoliciesTablesColumns.Archived.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Feature.ToString())
                        };

                // Definitions, definition items and definition relations each get their own FROM
                // list, matching the separate column arrays built below.
                fromDefinitions_ = new IFromClause[] {query.FromClause(POLICY_DEFINITIONS_TABLE_NAME_)};
                fromDefItems_ = new IFromClause[] {query.FromClause(DEFINITION_ITEMS_TABLE_NAME_)};
                fromDefinitionRelations_ = new IFromClause[] {query.FromClause(DEFINITION_RELATIONS_TABLE_NAME_)};

                fromApplicationInfo_ = new IFromClause[] { query.FromClause(APPLICATION_INFO_TABLE_NAME_) };
                fromExecutableInfo_ = new IFromClause[] { query.FromClause(EXECUTABLE_INFO_TABLE_NAME_) };

                fromApplicationGroups_ = new IFromClause[] { query.FromClause(APPLICATION_GROUPS_TABLE_NAME_) };
                // Lists two tables with no join condition, so a query using it must tie them
                // together in its WHERE clause, as GetApplicationsInfoByGroup does with Id = pk.
                fromAppGroupsAppInfo_ = new IFromClause[] { query.FromClause(APPLICATION_GROUPS_TABLE_NAME_), query.FromClause(APPLICATION_INFO_TABLE_NAME_) };
                // Three tables with no join condition between them; the join predicates must
                // likewise come from the query that uses this list.
                fromAppGroupsExeInfoAndExeToApp_ = new IFromClause[] { query.FromClause(APPLICATION_GROUPS_TABLE_NAME_), query.FromClause(EXECUTABLE_INFO_TABLE_NAME_), query.FromClause(EXECUTABLE_FOR_APPLICATION_TABLE_NAME_)};

                // Like allPoliciesColumns_ but without Body, so definition reads skip the body
                // column.
                allDefinitionsColumns_ =
                    new IColumnName[]
                        {
							query.ColumnName(PoliciesTablesColumns.Id.ToString()), query.ColumnName(PoliciesTablesColumns.Revision.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Metadata.ToString()), query.ColumnName(PoliciesTablesColumns.Name.ToString()),
                            query.ColumnName(PoliciesTablesColumns.IsCheckedOut.ToString()), query.ColumnName(PoliciesTablesColumns.BuiltIn.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Archived.ToString()), query.ColumnName(PoliciesTablesColumns.Feature.ToString())
                        };
                // Definition item columns, including DefId, which links an item to its definition,
                // and Value, which for application groups holds the group ID.
                allDefItemsColumns_ =
                    new IColumnName[]
                        {
                            query.ColumnName(PoliciesTablesColumns.Id.ToString()), query.ColumnName(PoliciesTablesColumns.DefId.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Name.ToString()), query.ColumnName(PoliciesTablesColumns.Description.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Value.ToString()), query.ColumnName(PoliciesTablesColumns.Info.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Children.ToString()), query.ColumnName(PoliciesTablesColumns.BuiltIn.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Action.ToString()), query.ColumnName(PoliciesTablesColumns.Revision.ToString()),
                            query.ColumnName(PoliciesTablesColumns.Last.ToString())
                        };
                idInfoBuiltinChildrenColumns_ =
                    new IColumnName[]
                        {
                            query.ColumnName(PoliciesTablesColumns.Id.ToString()), query.ColumnName(PoliciesTablesColumns.Info.ToString()),
                            query.ColumnName(PoliciesTablesColumns.BuiltIn.ToString()), query.ColumnName(PoliciesTablesColumns.Children.ToString())
                        };
                // Includes the relation Id, while allExceptIdDefinitionRelationsColumns_ below
                // leaves it out, presumably so inserts can let the database supply the key.
                allDefinitionRelationsColumns_ =
                    new IColumnName[]
                        {
                            query.ColumnName(DefinitionRelationsColumns.Id.ToString()), query.ColumnName(DefinitionRelationsColumns.ParentType.ToString()),
                            query.ColumnName(DefinitionRelationsColumns.ParentId.ToString()), query.ColumnName(DefinitionRelationsColumns.ParentContainerId.ToString()),
                            query.ColumnName(DefinitionRelationsColumns.ParentOnlyDirectDelete.ToString()), query.ColumnName(DefinitionRelationsColumns.ChildType.ToString()),
                            query.ColumnName(DefinitionRelationsColumns.ChildId.ToString()), query.ColumnName(DefinitionRelationsColumns.ChildContainerId.ToString()),
                            query.ColumnName(DefinitionRelationsColumns.ChildOnlyDirectDelete.ToString()), query.ColumnName(DefinitionRelationsColumns.Name.ToString()),
                        };
                allExceptIdDefinitionRelationsColumns_ =
                    new IColumnName[]
                        {
                            query.ColumnName(DefinitionRelationsColumns.ParentType.ToString()),
                            query.ColumnName(DefinitionRelationsColumns.ParentId.ToString()), query.ColumnName(DefinitionRelationsColumns.ParentContainerId.ToString()),
                            query.ColumnName(DefinitionRelationsColumns.ParentOnlyDirectDelete.ToString()), query.ColumnName(DefinitionRelationsColumns.ChildType.ToString()),
                            query.ColumnName(DefinitionRelationsColumns.ChildId.ToString()), query.ColumnName(DefinitionRelationsColumns.ChildContainerId.ToString()),
                            query.ColumnName(DefinitionRelationsColumns.ChildOnlyDirectDelete.ToString()), query.ColumnName(DefinitionRelationsColumns.Name.ToString()),
                        };
                // COUNT(*) aliased as COUNT_COLUMN_, so readers can find the count by that name
                // instead of by position.
                countColumn_ = new IExpression[] {query.ColumnExpression(query.FuncCount(query.ColumnName("*")), COUNT_COLUMN_)};
            }
            finally
            {
                dbMgrFactory_.ReleaseDBManager(manager);
            }
        }

        /// <summary>
        /// Returns the appropriate db command to update the checked out flag of the policy in the specific table.
        /// </summary>
        private IUpdateFromValues GetCheckoutUpdateStmt_(object id, bool isCheckedOut, string tableName)
        {
            // Builds an UPDATE that sets IsCheckedOut on the row matched by
            // GetIdNonArchivedPredicate_ in the given table. The statement is only built here, and
            // the caller has to execute it.
            DBManager dbManager = null;
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                IQueryBuilder query = dbManager.QueryBuilder;
                // GetColumnAssignment_ gets and releases its own manager while this one is still
                // held, so building this statement briefly uses two pooled managers.
                return query.UpdateFromValues(tableName,
                    new IColumnAssignment[]
                        {
                            GetColumnAssignment_(PoliciesTablesColumns.IsCheckedOut, isCheckedOut), 
                        }, GetIdNonArchivedPredicate_(query, id));
            }
            finally
            {
                dbMgrFactory_.ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Return column assignment required by DB
        /// </summary>
        private IColumnAssignment GetColumnAssignment_(PoliciesTablesColumns column, object value)
        {
            DBManager dbManager = null;
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                IQueryBuilder query = dbManager.QueryBuilder;
                // The enum member's name is used as the column name, so renaming a
                // PoliciesTablesColumns member renames the column in the SQL that is generated.
                return query.ColumnAssignment(column.ToString(), query.Value(value));
            }
            finally
            {
                dbMgrFactory_.ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Retrieves the highest existing id. Used for ID generation for new policies, they
        /// should always begin from there.
        /// </summary>
        private ulong GetMaxId_(IFromClause[] from, IPredicate where, DBManager dbManager)
        {
            IQueryBuilder query = dbManager.QueryBuilder;
            // SELECT MAX(Id) over the given FROM and WHERE on the caller's manager, so the read
            // runs inside whatever transaction that manager has open.
            ISelect select = query.Select(new IExpression[]{query.FuncMax(query.ColumnName(PoliciesTablesColumns.Id.ToString()))}, from, where, null, null);
            object queryResults = dbManager.ExecuteScalar(select);
            // MAX over no rows gives DBNull, which maps to 0 here; for example, an empty table
            // returns 0 and an Id of 41 returns 41 after NormalizeId_.
            if (queryResults.Equals(DBNull.Value))
            {
                return 0;
            }
            return NormalizeId_(queryResults);
        }

        /// <summary>
        /// Checks for a policy by looking for it in the policies table.
        /// </summary>
        /// <param name="policyId">The policy ID.</param>
        /// <returns> True if the policy is found.</returns>
        private bool IsPolicyIdArchived_(object policyId, DBManager dbManager)
        {
            IQueryBuilder query = dbManager.QueryBuilder;
            // Counts the rows in the policies table that match GetIdPredicate_ for this id, using
            // the caller's manager.
            object queryResults = dbManager.ExecuteScalar(
                    query.Select(new IExpression[]{query.FuncCount(query.ColumnName("*"))}, fromPolicies_, GetIdPredicate_(query, policyId), null, null)
                );
            if (queryResults.Equals(DBNull.Value)
                || queryResults == null)
            {
                return false;
            }
            // The count may come back as a different integer type depending on the provider, so it
            // is converted to long before the comparison; any count of 1 or more returns true.
            return Convert.ToInt64(queryResults) > 0;
        }       

        /// <summary>
        /// Returns the check out status of a policy (in its policies / policy definitions table)
        /// </summary>
        /// <param name="id">The ID of the policy</param>
        /// <param name="from">The query's from clause(policies/policy definitions tables)</param>
        /// <returns>IsCheckedOut flag</returns>
        private bool IsCheckedOut_(object id, IFromClause[] from)
        {
            DBManager dbManager = null;
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                // Validation runs after the manager is acquired, inside the try, so a rejected id
                // still reaches the finally and the manager is released.
                ValidateId_(id);
                IQueryBuilder query = dbManager.QueryBuilder;
                // Only IsCheckedOut is selected, filtered by id through
                // GetIdNonArchivedPredicate_.
                ISelect select = query.Select(IsCheckedOutColumn_, from, GetIdNonArchivedPredicate_(query, id), null, null);
                DataTable results = dbManager.Select(select);

                // No matching row is reported as ReservedRowCannotBeModified and carries the id,
                // and this exception is not wrapped because the next catch rethrows it as it is.
                if (results.Rows.Count == 0)
                {
                    tracer_.Warning("IsCheckedOut failed to find a match for id {0}", id);
                    throw new SOperationAbortedException(Errors.ReservedRowCannotBeModified, id);
                }
                // Duplicate ids are only logged; execution goes on and reads the first row.
                if (results.Rows.Count > 1)
                {
                    tracer_.Error("IsCheckedOut found {0} matches with ID {1}", results.Rows.Count, id);
                }
                // The flag is read as a signed byte, so any stored value above zero counts as
                // checked out and zero counts as not checked out.
                return Convert.ToSByte(results.Rows[0][0]) > 0;
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "_IsCheckedOut failed");
                // Any other failure, such as a database error or a value that cannot be converted,
                // is logged and rethrown as InternalError.
                throw SOperationAbortedException.FromException(e, Errors.InternalError);
            }
            finally
            {
                ReleaseDBManager_(dbManager);
            }
        }

        #endregion //Private methods

        #region IApplicationInfoDataSource Members

        public DataRow GetApplicationInfoBySignature(object appSignature)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns every column of the joined rows for executables of the given group whose Type is
        /// Executable, leaving out entries that are applications.
        /// </summary>
        public DataTable GetExecutablesInfoByGroup(object groupDefId)
        {
            DBManager dbManager = null;
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                // The null check sits inside the try, so the ArgumentNullException is caught by
                // the general handler and reaches the caller as an InternalError
                // SOperationAbortedException.
                if (groupDefId == null) throw new ArgumentNullException("groupDefId");

                IQueryBuilder query = dbManager.QueryBuilder;
                // The inner clause pairs the application-groups table with executable info on Pk
                // and Id, and that result is combined with executable-for-application on Pk and
                // ExecutableId, using the join types shown.
                IFromJoin fromJoin = query.FromClause(JoinTypes.CrossJoin
                    , query.FromClause(JoinTypes.NotJoined
                    , query.TableName(APPLICATION_GROUPS_TABLE_NAME_)
                    , query.TableName(EXECUTABLE_INFO_TABLE_NAME_)
                    , query.ColumnName("Pk")
                    , query.ColumnName("Id")
                    ), query.TableName(EXECUTABLE_FOR_APPLICATION_TABLE_NAME_)
                    , query.ColumnName("Pk")
                    , query.ColumnName("ExecutableId"));

                ArrayList predsList = new ArrayList();
                // Both predicates are collected and joined with AND below, so a row must match the
                // group and also have the Executable type.
                predsList.Add(query.BinaryPred(BinOperators.Equals, query.ColumnName(APPLICATION_GROUPS_GROUP_COLUMN_NAME_), query.Value(groupDefId)));
                // Every app info has an application group and an executable.
                // We want only the pure executables which are not also applications - type 0 is the Executable type
                predsList.Add(query.BinaryPred(BinOperators.Equals, query.ColumnName("Type"), query.Value((int)ApplicationAndExecutableInfoTypes.Executable)));

                // AllColumns takes the columns of all three tables, so the returned DataTable can
                // hold same-named columns from more than one table.
                ISelect select = query.Select(query.AllColumns, new IFromClause[] { fromJoin }
                    , PredicateUtils.CombinePredicates(query, predsList, BinOperators.And),null, null);
                DataTable dt = dbManager.Select(select);
                return dt;
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GetExecutablesInfoByGroup failed");
                throw SOperationAbortedException.FromException(e, Errors.InternalError);
            }
            finally
            {
                ReleaseDBManager_(dbManager);
            }
        }

        /// <summary>
        /// Returns only the application-info columns of applications assigned to the given group.
        /// </summary>
        public DataTable GetApplicationsInfoByGroup(object groupDefId)
        {
            DBManager dbManager = null;
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                if (groupDefId == null) throw new ArgumentNullException("groupDefId");

                IQueryBuilder query = dbManager.QueryBuilder;

                ArrayList predsList = new ArrayList();
                predsList.Add(query.BinaryPred(BinOperators.Equals, query.ColumnName(APPLICATION_GROUPS_GROUP_COLUMN_NAME_), query.Value(groupDefId)));
                // This equality is what joins application groups to application info, because
                // fromAppGroupsAppInfo_ lists both tables with no join condition.
                predsList.Add(query.BinaryPred(BinOperators.Equals, query.ColumnName("Id"), query.ColumnName("pk")));
                // The Type column is qualified with the table name, since both tables in the FROM
                // list may have a Type column.
                predsList.Add(query.BinaryPred(BinOperators.Equals, query.ColumnName("applicationGroups.Type"), query.Value((int)ApplicationAndExecutableInfoTypes.Application)));

                // Selecting applicationinfo.* keeps the group table's columns out of the result
                // even though both tables are queried.
                ISelect select = query.Select(new IExpression[] { query.ColumnName("applicationinfo.*") }, fromAppGroupsAppInfo_
                    , PredicateUtils.CombinePredicates(query, predsList, BinOperators.And), null, null);
                DataTable dt = dbManager.Select(select);
                return dt;
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GetApplicationsInfoByGroup failed");
                throw SOperationAbortedException.FromException(e, Errors.InternalError);
            }
            finally
            {
                ReleaseDBManager_(dbManager);
            }
        }

        public DataTable GetApplicationsInfoByVendor(string vendor)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public DataTable GetAllApplicationsInfo(uint chunkNumber, ulong chunkSize, out bool moreItems)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Deletes an application group: every member row is moved to the Uncategorized group and
        /// the group's item is removed from the ApplicationGroups definition, all in one
        /// transaction.
        /// </summary>
        public void DeleteApplicationGroup(object groupId)
        {
            DBManager dbManager = null;
            DefItem groupDefItem;
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                if (groupId == null) throw new ArgumentNullException("groupId");
                // Serializable isolation keeps other writers from changing the groups table or the
                // definition between the fetch and the update below.
                dbManager.StartTransaction(IsolationLevel.Serializable);
                try
                {
                    // Update the packs in the app groups table - set to the Uncategorized group
					IQueryBuilder query = dbManager.QueryBuilder;
					// Matches every row in the groups table that belongs to the group being
					// deleted, whether an application or an executable.
					IBinaryPred whereId = query.BinaryPred(BinOperators.Equals, query.ColumnName(APPLICATION_GROUPS_GROUP_COLUMN_NAME_), query.Value(groupId));
					// The reserved Uncategorized ID becomes the new group value, so no member is
					// left pointing at a group that no longer exists.
					IColumnAssignment assignment = query.ColumnAssignment(APPLICATION_GROUPS_GROUP_COLUMN_NAME_, query.Value((uint)ReservedDefinitions.UncategorizedApplicationGroup));
					IUpdate update = query.UpdateFromValues(APPLICATION_GROUPS_TABLE_NAME_,
														       new IColumnAssignment[]{assignment},
                                                               whereId);

                    // Remove the group from the ApplicationGroups definition
                    groupDefItem = FetchDefItem_(dbManager, (ulong)ReservedDefinitions.ApplicationGroups, groupId,
                        null, false, true);
                    // If no item is found for this group, the definition is left as it is, but the
                    // members are still moved to Uncategorized.
                    if (groupDefItem != null)
                    {
                        // CreateNewApplicationGroup sets this flag to true on new groups; it is
                        // cleared here before the item is removed.
                        groupDefItem.AllowOnlyDirectDeletion = false;
                        groupDefItem.RemoveFromDefinition();
                        // The definition is committed on the same manager, so it joins this
                        // transaction and a later failure rolls it back.
                        CommitDef_(groupDefItem.Definition, false, true, dbManager, false);
                    }                    
                     
                    // The member update was built earlier but runs only here, after the definition
                    // change, and is committed together with it.
                    dbManager.Update(update);                                     
                    dbManager.Commit();
                }
                catch
                {
                    // Rollback undoes both the definition change and the member reassignment, and
                    // the original exception then goes on to the outer handlers.
                    dbManager.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "DeleteApplicationGroup failed");
                throw SOperationAbortedException.FromException(e, Errors.InternalError);
            }
            finally
            {
                ReleaseDBManager_(dbManager);
            }
		}

        /// <summary>
        /// Applies membership changes and the group's own edits in one transaction and returns a
        /// group built from the committed item.
        /// </summary>
        public ApplicationGroup CommitApplicationGroupChanges(ApplicationGroup group, IList<object> appIdsToAdd, IList<object> appIdsToRemove, IList<object> exeIdsToAdd, IList<object> exeIdsToRemove)
        {
            DBManager dbManager = null;
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                if (group == null) throw new ArgumentNullException("group");
                // Serializable isolation covers all four moves and the item commit below as a
                // single unit.
                dbManager.StartTransaction(IsolationLevel.Serializable);

                try
                {
                    // Move the needed apps to the uncategorized group
                    if (appIdsToRemove != null && appIdsToRemove.Count > 0)
                    {
                        // Removals run before additions, so an id that appears in both the remove
                        // and the add list ends up in this group: it is moved to Uncategorized
                        // first, then moved here.
                        MoveApplicationsToGroup(appIdsToRemove, (ulong)ReservedDefinitions.UncategorizedApplicationGroup, dbManager);
                    }

                    // Move the apps from the uncategorized group to the current one
                    if (appIdsToAdd != null && appIdsToAdd.Count > 0)
                    {
                        // Adds move applications into the group no matter which group they are in
                        // now, not only from Uncategorized.
                        MoveApplicationsToGroup(appIdsToAdd, group.Id, dbManager);
                    }

                    // Move the needed exes to the uncategorized group
                    if (exeIdsToRemove != null && exeIdsToRemove.Count > 0)
                    {
                        // Executables follow the same order, removals then additions, through
                        // MovePolicyExecutablesToGroup_.
                        MovePolicyExecutablesToGroup_(exeIdsToRemove, (ulong)ReservedDefinitions.UncategorizedApplicationGroup, dbManager);
                    }

                    // Move the exes from the uncategorized group to the current one
                    if (exeIdsToAdd != null && exeIdsToAdd.Count > 0)
                    {
                        MovePolicyExecutablesToGroup_(exeIdsToAdd, group.Id, dbManager);
                    }

                    // Edit the group's item itself
                    group = new ApplicationGroup(CommitItemTrees_(new [] {group.ToDefItem()}, false, true, dbManager)[0]);

                    // The group item is committed just before this line, and the group variable is
                    // rebuilt from the item CommitItemTrees_ returns, so the caller gets the
                    // stored state.
                    dbManager.Commit();
                }
                catch
                {
                    // A failure in any move or in the item commit rolls back every change made by
                    // this call.
                    dbManager.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "CommitApplicationGroupChanges failed");
                throw SOperationAbortedException.FromException(e, Errors.InternalError);
            }
            finally
            {
                ReleaseDBManager_(dbManager);
            }

            // This line is reached only on success, since every failure path throws.
            return group;
        }

        /// <summary>
        /// Creates the new application group and adds it into the application groups built-in definition similarly 
        /// to creation of custom user policy.
        /// </summary>
        public ApplicationGroup CreateNewApplicationGroup(IList<object> appIdsInGroup, IList<object> exeIdsInGroup, string groupName, string groupDescription)
        {
            // Creates the group's definition item first, then moves the chosen applications and
            // executables into it, all in one transaction.
            DBManager dbManager = null;
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                // An empty name is rejected the same way as null, as an ArgumentNullException,
                // which the general catch then wraps as InternalError.
                if (groupName == null || groupName.Length == 0) throw new ArgumentNullException("groupName");
                dbManager.StartTransaction(IsolationLevel.Serializable);

                try
                {

                    // Reads the ApplicationGroups definition on this transaction's manager so the
                    // new item is created from its current metadata.
                    PolicyDefinition metadata = GetDefMetadata(dbManager, ReservedDefinitions.ApplicationGroups, null, false, true);

                    // Create a new item 
                    DefItem groupItem = metadata.GenerateDefItem(string.Empty, string.Empty, string.Empty);

                    // Name and description are set after GenerateDefItem, which was given empty
                    // strings.
                    groupItem.Name = groupName;
                    groupItem.Description = groupDescription;
                    // These groups must be editable and deletable
                    groupItem.AllowOnlyDirectDeletion = true;
                    // The group ID is kept as a string in the item's Value, and the members are
                    // later moved using that same Value.
                    groupItem.Value = GetNewApplicationGroupID_().ToString();

                    // The committed item replaces the local one, so the result and the moves below
                    // use what was actually stored.
                    groupItem = CommitItemTrees_(new []{groupItem}, false, true, dbManager)[0];
                    ApplicationGroup result = new ApplicationGroup(groupItem);

                    // Post the selected apps to the new group
                    if (appIdsInGroup.Count > 0)
                    {
                        // Moves run after the item commit on the same transaction, so a failed
                        // move also rolls back the new group item.
                        MoveApplicationsToGroup(appIdsInGroup, groupItem.Value, dbManager);
                    }

                    // Post the selected exes to the new group
                    if (exeIdsInGroup.Count > 0)
                    {
                        MovePolicyExecutablesToGroup_(exeIdsInGroup, groupItem.Value, dbManager);
                    }

                    dbManager.Commit();
                    return result;
                }
                catch
                {
                    dbManager.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "CreateNewApplicationGroup failed");
                throw SOperationAbortedException.FromException(e, Errors.InternalError);
            }
            finally
            {
                ReleaseDBManager_(dbManager);
            }
        }

        /// <summary>
        /// Returns one more than the highest existing group ID below the reserved Uncategorized ID.
        /// For example, if the groups have values 3 and 7, the result is 8.
        /// </summary>
        private ulong GetNewApplicationGroupID_()
        {
            DBManager dbManager = null;
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();

                IQueryBuilder query = dbManager.QueryBuilder;
                // Only items of the ApplicationGroups definition with a Value below Uncategorized
                // are counted, so the reserved Uncategorized item never raises the next ID.
                IPredicate pred = PredicateUtils.CombinePredicates(query,
                    (IPredicate)query.BinaryPred(BinOperators.LessThan, 
                                query.ColumnName(DEFINITION_ITEMS_TABLE_VALUE_COLUMN_NAME_), 
                                query.Value((uint)ReservedDefinitions.UncategorizedApplicationGroup)),
                    PredicateUtils.CreateEqualsPredicate(query, DEFINITION_ITEMS_TABLE_DEFID_COLUMN_NAME_, 
                                (uint)ReservedDefinitions.ApplicationGroups),
                    BinOperators.And);
                // MAX over the Value column of the definition items table under that predicate.
                ISelect select = query.Select(new IExpression[] { query.FuncMax(query.ColumnName(DEFINITION_ITEMS_TABLE_VALUE_COLUMN_NAME_)) }, fromDefItems_, pred, null, null);
                dbManager.Select(select);                
                object obj = dbManager.ExecuteScalar(select);                    
                // When no group exists yet the maximum is DBNull and the first ID is 1.
                return (obj is DBNull ? 0 : Convert.ToUInt64(obj)) + 1;                    
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GetNewApplicationGroupID_ failed");
                throw SOperationAbortedException.FromException(e, Errors.InternalError);
            }
            finally
            {
                ReleaseDBManager_(dbManager);
            }
        }

        /// <summary>
        /// Moves applications and executables into the target group in one transaction; either list
        /// may be null, but not both.
        /// </summary>
        public void MoveApplicationsToGroup(IList<object> exeIds, IList<object> appIds, object targetGroupId)
        {
            DBManager dbManager = null;
            try
            {
                // These checks come before the manager is acquired, but they are still inside the
                // try, so the general catch wraps them as InternalError.
                if (exeIds == null && appIds == null) throw new ArgumentNullException("appIds and exeIds");
                if (targetGroupId == null) throw new ArgumentNullException("targetGroupId");
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                // Both moves share this Serializable transaction, so the applications and
                // executables move together or not at all.
                dbManager.StartTransaction(IsolationLevel.Serializable);
                try
                {
                    // A null or empty list is skipped, so passing only executables is allowed.
                    if (appIds != null && appIds.Count > 0)
                    {
                        MoveApplicationsToGroup(appIds, targetGroupId, dbManager);
                    }
                    if (exeIds != null && exeIds.Count > 0)
                    {
                        MovePolicyExecutablesToGroup_(exeIds, targetGroupId, dbManager);
                    }
                    
                    dbManager.Commit();
                }
                catch
                {
                    dbManager.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Move ApplicationsToGroup failed");
                throw SOperationAbortedException.FromException(e, Errors.InternalError);
            }
            finally
            {
                ReleaseDBManager_(dbManager);
            }
        }

        public void AddBulkApplicationInfo(DataTable applicationData)
        {
            // DB has a limit on the number of parameters loaded at once.
            const int chunkSize = 100;

            // One loop pass per 100-row chunk plus one extra. For example, 250 rows gives 3 passes
            // holding 100, 100 and 50 rows, and 200 rows also gives 3, with the last pass empty.
            int limit = Convert.ToInt32((applicationData.Rows.Count / chunkSize) + 1);
            DataTable tChunk;
            int iRowsIndx = 0;
            int rowsAffected = 0;

            DBManager dbManager = null;
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                dbManager.StartTransaction(IsolationLevel.Serializable);
                try
                {
                    for (int i = 1; i <= limit; i++)
                    {
                        // Clone copies only the schema, so each chunk starts empty with the same
                        // columns before rows are imported into it.
                        tChunk = applicationData.Clone();
                        // iRowsIndx carries on from the last pass, so each source row is imported
                        // exactly once; pass i stops at row i times 100 or at the end of the
                        // table.
                        for (; (iRowsIndx < (i * chunkSize) && iRowsIndx < applicationData.Rows.Count); iRowsIndx++)
                        {
                            tChunk.ImportRow(applicationData.Rows[iRowsIndx]);
                        }
                        // This skips the empty final chunk that happens when the row count is an
                        // exact multiple of 100.
                        if (tChunk.Rows.Count > 0)
                        {
                            rowsAffected += AddChunkBulkApplicationInfo_(tChunk, dbManager);
                        }
                    }
                    // All chunks are committed together, so a failure in any chunk rolls back
                    // every chunk inserted by this call.
                    dbManager.Commit();
                }
                catch
                {
                    dbManager.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch(Exception e)
            {
                tracer_.Error(e, "AddBulkApplicationInfo failed");
                throw SOperationAbortedException.FromException(e, Errors.InternalError);
            }
            finally
            {
                ReleaseDBManager_(dbManager);
            }
        }

        /// <summary>
        /// Returns the number of applications in each group.
        /// </summary>
        public IDictionary GetApplicationsCountByGroupId()
        {
            DBManager dbManager = null;
            // Maps each group value, as a string, to its application count, also as a string.
            IDictionary data = new Hashtable();
            try
            {
                dbManager = dbMgrFactory_.AcquireConnectedDBManager();
                // Count the applications in each group
                IQueryBuilder query = dbManager.QueryBuilder;
                // Only the application info type is counted
                IBinaryPred typePred = query.BinaryPred(BinOperators.Equals, query.ColumnName("Type"), query.Value((int)ApplicationAndExecutableInfoTypes.Application));
                // Groups the rows of the application-groups table by their group column and counts
                // the Application-type rows in each, so executable entries are not counted.
                ISelect select = query.Select(new IExpression[]{query.ColumnName(APPLICATION_GROUPS_GROUP_COLUMN_NAME_), query.ColumnExpression(query.FuncCount(query.ColumnName("*")), "Cnt")}
                    , fromApplicationGroups_, typePred, null, new IColumnName[]{query.ColumnName(APPLICATION_GROUPS_GROUP_COLUMN_NAME_)});
                DataTable resultsTable = dbManager.Select(select);                              
				foreach (DataRow row in resultsTable.Rows)
				{
					// Each group appears once because of the GROUP BY, so Add never meets a
					// duplicate key here.
					data.Add(row[APPLICATION_GROUPS_GROUP_COLUMN_NAME_].ToString(), row["Cnt"].ToString());
				}

				return data;            
			}
            catch (Exception e)
            {
                // This catch has no separate SOperationAbortedException case, so every exception,
                // that one included, is logged and wrapped as InternalError.
                tracer_.Error(e, "GetApplicationsInfoByGroup failed");
                throw SOperationAbortedException.FromException(e, Errors.InternalError);            
            }
            finally
            {
                ReleaseDBManager_(dbManager);
            }
        }

        #endregion
    }
}
