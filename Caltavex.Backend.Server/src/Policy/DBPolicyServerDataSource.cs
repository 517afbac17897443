namespace Caltavex.Backend.Server.Policy
{
    using System;
    using System.Collections;
    using System.Data;

    using Caltavex.Backend.Console.Policy;
    using Caltavex.Common;
    using Caltavex.Common.Authentication;
    using Caltavex.Common.Policy;
    using Caltavex.Utils.DB;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Utils.Trace;

    /// <summary>
    /// Concrete policy server DB data source
    /// </summary>
    public class DBPolicyServerDataSource : IPolicyServerDataSource, IAssociationsDataSource, IInternalIdUpdatable
    {
		#region Instance members
        
        // members
        private Tracer _tracer;
		private IDBManagerFactory _mgrFactory;

		#endregion //Instance members

        #region Constructor/Destructor

        /// <summary>
        /// DBPolicyServerDataSource object constructor
        /// </summary>
        public DBPolicyServerDataSource(Tracer tracer, IDBManagerFactory mgrFactory)
        {
            _mgrFactory = mgrFactory;
			_tracer = tracer;
        }
        #endregion //Constructor/Destructor

        #region Public - IPolicyServerDataSource

        /// <summary>
        /// Get all policy associations
        /// </summary>
        public DataTable GetAllAssociations()
        {
            DataTable retVal = null;
            DBManager mgr = null;

            try
            {
                // The manager is taken inside the try, so if acquiring it throws, mgr stays null
                // and _ReleaseMgr skips the release.
                mgr = _mgrFactory.AcquireConnectedDBManager();

                retVal = _ExecuteSelect(mgr, SqlStatements.SelectAllAssociationsStmt(mgr.QueryBuilder));
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }

        /// <summary>
        /// Get policy associations
        /// </summary>
        /// <returns><seealso cref="EntityDescriptor"/> list of policy associations</returns>
        public IList GetAssociationsOfPolicy(object policyId)
        {
            DBManager mgr = null;
            ArrayList retVal = new ArrayList();

            try
            {
                mgr = _mgrFactory.AcquireConnectedDBManager();

                // Each entity type is queried separately, so the result is grouped by type in the
                // order User, Computer, Domain, Oraganization, OU, Group rather than by row order.
                // That makes six selects on one connection.
                _FillEntityAssociations(mgr, policyId, DirectoryObjectTypeValues.User, retVal);
                _FillEntityAssociations(mgr, policyId, DirectoryObjectTypeValues.Computer, retVal);
                _FillEntityAssociations(mgr, policyId, DirectoryObjectTypeValues.Domain, retVal);
                _FillEntityAssociations(mgr, policyId, DirectoryObjectTypeValues.Oraganization, retVal);
                _FillEntityAssociations(mgr, policyId, DirectoryObjectTypeValues.OU, retVal);
                _FillEntityAssociations(mgr, policyId, DirectoryObjectTypeValues.Group, retVal);
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }

        /// <summary>
        /// Remove all policy associations 
        /// </summary>
        /// <returns>bool - true on success, otherwise false</returns>
        public bool RemoveAllPolicyAssociations(object policyId)
        {
            DBManager mgr = null;
            bool retVal = false;

            try
            {
                mgr = _mgrFactory.AcquireConnectedDBManager();

                IDelete deleteStmt = SqlStatements.RemovePolicyAssociationsStmt(mgr.QueryBuilder, policyId);
                retVal = _ExecuteDelete(mgr, deleteStmt);
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }

        /// <summary>
        /// Add policy associations.
        /// </summary>
        /// <param name="entityIds">entity ids to associate</param>
        /// <param name="entityNames">entity names</param>
        /// <param name="entityTypes">entity types</param>
        /// <returns>bool - true on success, otherwise false</returns>
        public bool AddPolicyAssociations(object policyId, uint[] entityIds, uint[] entityTypes, string[] entityNames)
        {
            IInsert insertStmt = null;
            DBManager mgr = null;
            bool retVal = true;

            try
            {
                mgr = _mgrFactory.AcquireConnectedDBManager();

                int i;
                // entityTypes and entityNames are indexed with the same i, so they must be at
                // least as long as entityIds or an IndexOutOfRangeException is thrown. A null
                // entityIds throws NullReferenceException. An empty array inserts nothing and
                // returns true.
                for (i = 0; i < entityIds.Length; i++)
                {
                    insertStmt = SqlStatements.AssociatePolicyToEntityStmt(mgr.QueryBuilder
                                                                               , policyId
                                                                               , entityIds[i]
                                                                               , entityTypes[i]
                                                                               , entityNames[i]);
                    // Every insert runs even after one reports false (the link already exists),
                    // and the result is false if any of them did. An exception from any insert
                    // stops the loop, and the rows inserted before it are kept, since no
                    // transaction is opened here.
                    retVal = _ExecuteInsert(mgr, insertStmt, entityIds[i], entityTypes[i], policyId) && retVal;
                }
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }

        /// <summary>
        /// Get Entity<-->policy associations.
        /// </summary>
        /// <param name="entityId">entity id to get it's policy associations</param>
        /// <param name="entityType">entity type</param>
        /// <returns>ids of the policies associated to the entity</returns>
        public object[] GetAssociationsOfEntity(uint entityId, uint entityType)
        {
            DBManager mgr = null;
            object[] retVal = null;

            try
            {
                mgr = _mgrFactory.AcquireConnectedDBManager();
                ISelect selectStmt = SqlStatements.GetEntityAssociationsStmt(mgr.QueryBuilder, entityId, entityType);
                retVal = _GetSelectResults(mgr, selectStmt, "PolicyId");
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }

        /// <summary>
        /// Associate entity to policy
        /// </summary>
        /// <param name="entityId">entity id</param>
        /// <param name="entityType">entity type</param>
        /// <param name="entityName">entity name</param>
        /// <param name="policyId">policy id</param>
        public bool AssociatePolicyToEntity(uint entityId, uint entityType, string entityName, object policyId)
        {
            DBManager mgr = null;
            bool retVal = false;

            try
            {
                mgr = _mgrFactory.AcquireConnectedDBManager();
                retVal = _ExecuteInsert(mgr
                                        , SqlStatements.AssociatePolicyToEntityStmt(mgr.QueryBuilder, policyId
                                                                                        , entityId, entityType, entityName)
                                        , entityId, entityType, policyId);
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }

        /// <summary>
        /// Remove entity<-->policy association
        /// </summary>
        /// <param name="entityId">entity id</param>
        /// <param name="entityType">entity type</param>
        /// <returns>bool - true on success, otherwise false</returns>
        public bool RemoveEntityPolicyAssociation(uint entityId, uint entityType, object policyId)
        {
            DBManager mgr = null;
            bool retVal = false;

            try
            {
                mgr = _mgrFactory.AcquireConnectedDBManager();
                retVal = _ExecuteDelete(mgr
                                            , SqlStatements.RemoveEntityAssociationStmt(mgr.QueryBuilder, entityId
                                                                                            , entityType, policyId)
                                            , entityId, entityType, policyId);
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }

        /// <summary>
        /// Remove all entity<-->policy associations for entity
        /// </summary>
        /// <param name="entityId">entity id</param>
        /// <param name="entityType">entity type</param>
        /// <returns>bool - true on success, otherwise false</returns>
        public bool RemoveAllEntityAssociations(uint entityId, uint entityType)
        {
            DBManager mgr = null;
            bool retVal = false;

            try
            {
                mgr = _mgrFactory.AcquireConnectedDBManager();
                retVal = _ExecuteDelete(mgr
                                            , SqlStatements.RemoveAllEntityAssociationsStmt(mgr.QueryBuilder, entityId
                                                                                            , entityType));
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }

        /// <summary>
        /// Check whether entity is associated to policy
        /// </summary>
        /// <param name="entityId">entity id</param>
        /// <param name="entityType">entity type</param>
        /// <param name="policyId">policy id</param>
        /// <returns>bool - true if associated, otherwise false</returns>
        public bool IsEntityAssociatedToPolicy(uint entityId, uint entityType, object policyId)
        {
            DBManager mgr = null;
            bool retVal = false;

            try
            {
                mgr = _mgrFactory.AcquireConnectedDBManager();

                retVal = _IsEntityAssociatedToPolicy(mgr, entityId, entityType, policyId);
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }

        public IDictionary FindEntityAssociations(uint entityId, uint entityType, uint[] groupIds, uint[] pathIds, uint[] pathTypes, string feature)
        {
            // Only users and computers have path-based resolution. Every other directory type is
            // rejected with ArgumentException.
            if (entityType == DirectoryObjectTypeValues.User)
                return _FindUserAssociations(entityId, groupIds, pathIds, pathTypes, feature);

            if (entityType == DirectoryObjectTypeValues.Computer)
                return _FindComputerAssociations(entityId, groupIds, pathIds, pathTypes, feature);

            throw new ArgumentException("Unexpected entity type", "entityType");
        }

        /// <summary>
        /// Update Entity new internalID after CAI JOB
        /// </summary>
        /// <param name="context"></param>
        /// <returns>True On Succeful</returns>
        public bool UpdateInternalId(UpdateInternalIdContext context)
        {
            bool succeful = false;
            DBManager mgr = null;
            IQueryBuilder qb = null;

            try
            {
                _tracer.Debug("Call UpdateInternalId for Policy Data Source");

                mgr = _mgrFactory.AcquireConnectedDBManager();
                qb = mgr.QueryBuilder;

                // Only computer links are moved. Links held under RemovableID for any other entity
                // type are left as they are.
                IPredicate pred1 = qb.BinaryPred(BinOperators.Eq, qb.ColumnName("EntityId"), qb.Value(context.RemovableID));
                IPredicate pred2 = qb.BinaryPred(BinOperators.Eq, qb.ColumnName("EntityType"), qb.Value(DirectoryObjectTypeValues.Computer));
                IPredicate finalPred = qb.BinaryPred(BinOperators.And, pred1, pred2);
                // Links that RemovableID and RemainingID both hold for the same policy end up as
                // duplicate rows after the update. Nothing here merges them.
                IUpdateFromValues updateStmt =
                    qb.UpdateFromValues("policyassociations",new IColumnAssignment[]{
                                qb.ColumnAssignment("EntityId",qb.Value(context.RemainingID))
                                },finalPred);

                succeful = _ExecuteUpdate(mgr, updateStmt);

            }
            finally
            {
                _ReleaseMgr(mgr);
            }
            // This is logged even when the update threw, because the finally block runs first and
            // the exception then skips this line. Only the successful path reaches the return.
            _tracer.Info("Finish update internal ID at policies world");
            return succeful;
        }
        #endregion //Public - IPolicyServerDataSource

        #region Public - IAssociationsDataSource

        #region Public methods

        /// <summary>
        /// Finds user association in db according to the following logic:
        /// Association path MUST be one of the path in entity path hierarchy (which consist of user's OUs and associated groups)
        /// Association type MUST be one of the enabled types.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>an IDictionary contains selectStmts.Count of Association objects, where each association contains only one hit.</returns>
        public IDictionary _FindUserAssociations(uint userId, uint[] groupIds, uint[] pathIds, uint[] pathTypes, string feature)
        {
            DBManager mgr = null;
            IDictionary retVal = null;

            try
            {
                mgr = _mgrFactory.AcquireConnectedDBManager();
                IList selectStmts = SqlStatements.FindUserAssociationsStmts(mgr.QueryBuilder, userId, groupIds, pathIds, pathTypes, feature);
                retVal = _GetAssociations(mgr, selectStmts);
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }

        /// <summary>
        /// Finds computer associations in db according to the following logic:
        /// Association path MUST be one of the path in entity path hierarchy (which consist of the computers's OUs and it's assigned user OU)
        /// Association type MUST be one of the enabled types.
        /// </summary>
        /// <param name="computerId"></param>
        /// <returns>an IDictionary contains selectStmts.Count of Association objects, where each association contains only one hit.</returns>
        public IDictionary _FindComputerAssociations(uint computerId, uint[] groupIds, uint[] pathIds, uint[] pathTypes, string feature)
        {
            DBManager mgr = null;
            IDictionary retVal = null;

            try
            {
                mgr = _mgrFactory.AcquireConnectedDBManager();
                IList selectStmts = SqlStatements.FindComputerAssociationsStmts(mgr.QueryBuilder, computerId, groupIds, pathIds, pathTypes, feature);
                retVal = _GetAssociations(mgr, selectStmts);
            }
            finally
            {
                _ReleaseMgr(mgr);
            }

            return retVal;
        }
        #endregion //Public methods

        #endregion Public - IAssociationsDataSource

        #region Private methods

        #region _ExecuteSelect
        private DataTable _ExecuteSelect(DBManager dbMgr, ISelect selectStmt)
        {
            DataTable retVal = null;

            try
            {
                retVal = dbMgr.Select(selectStmt);
            }
            catch (SOperationAbortedException)
            {
                // An error that is already SOperationAbortedException is passed on as is, so its
                // original error code survives instead of being replaced with Errors.PolicyFile.
                throw;
            }
            catch (System.Exception ex)
            {
                // The failure is logged here and then logged again inside _ThrowDataSourceError,
                // so a failed select appears twice in the trace.
                _tracer.Error(ex, string.Format("Select {0} execuation failed.", selectStmt.ToString()));
                _ThrowDataSourceError(ex, selectStmt);
            }

            return retVal;
        }

        #endregion //_ExecuteSelect

        #region _GetSelectResults

        private object[] _GetSelectResults(DBManager dbMgr, ISelect selectStmt, string columnName)
        {
            int i = 0;
            DataTable table = _ExecuteSelect(dbMgr, selectStmt);
            // The array is sized from the row count, so an entity with no links yields an empty
            // array, not null.
            object[] ret = new object[table.Rows.Count];

            foreach (DataRow row in table.Rows)
            {
                // This returns the raw column value, including DBNull when the column is null.
                // Nothing here converts it to the policy id type.
                ret[i++] = row[columnName];
            }

            return ret;
        }
        #endregion

        #region _ExecuteDelete

        /// <summary>
        /// Returns true whenever the delete does not throw, even when it matches no rows.
        /// RemoveAllPolicyAssociations and RemoveAllEntityAssociations therefore return true for an
        /// empty set.
        /// </summary>
        private bool _ExecuteDelete(DBManager dbMgr, IDelete deleteStmt)
        {
            try
            {
                dbMgr.Delete(deleteStmt);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                _ThrowDataSourceError(ex, deleteStmt);
            }

            return true;
        }

        private bool _ExecuteDelete(DBManager dbMgr, IDelete deleteStmt, uint entityId, uint entityType, object policyId)
        {
            // Returns false when there is no link, so callers can tell "nothing to remove" apart
            // from success. A delete that really runs always returns true, and failures surface as
            // exceptions.
            if (!_IsEntityAssociatedToPolicy(dbMgr
                                            , entityId, entityType, policyId))
            {
                return false;
            }

            return _ExecuteDelete(dbMgr, deleteStmt);
        }


        #endregion //_ExecuteDelete

        #region _ExecuteInsert

        private bool _ExecuteInsert(DBManager dbMgr, IInsert insertStmt)
        {
            try
            {
                dbMgr.Insert(insertStmt);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                _ThrowDataSourceError(ex, insertStmt);
            }

            return true;
        }
        private bool _ExecuteUpdate(DBManager dbMgr, IUpdate updateStmt)
        {
            try
            {
                dbMgr.Update(updateStmt);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                _ThrowDataSourceError(ex, updateStmt);
            }

            return true;
        }

        private bool _ExecuteInsert(DBManager dbMgr, IInsert insertStmt, uint entityId, uint entityType, object policyId)
        {
            // An existing link is reported as false rather than inserted again. The check and the
            // insert are separate statements on the same manager, so two callers acting at the
            // same time can both pass the check.
            if (_IsEntityAssociatedToPolicy(dbMgr
                                            , entityId, entityType, policyId))
            {
                return false;
            }

            return _ExecuteInsert(dbMgr, insertStmt);
        }

        #endregion //_ExecuteInsert

        #region _ThrowDataSourceError

        private void _ThrowDataSourceError(System.Exception ex, object stmt)
        {
            if (stmt is ISelect)
            {
                _tracer.Error(ex, string.Format("Select {0} execuation failed.", stmt));
            }
            else if (stmt is IDelete)
            {
                _tracer.Error(ex, string.Format("Delete {0} execuation failed.", stmt));
            }
            else if (stmt is IInsert)
            {
                _tracer.Error(ex, string.Format("Insert {0} execuation failed.", stmt));
            }
            else if (stmt is IUpdate)
            {
                _tracer.Error(ex, string.Format("Update {0} execuation failed.", stmt));
            }
            
            // Every database failure leaves this class as SOperationAbortedException tagged
            // Errors.PolicyFile. The execute helpers rethrow that type untouched, so an already
            // wrapped error is never wrapped a second time.
            throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(ex, Errors.PolicyFile);
        }

        #endregion //_ThrowDataSourceError

        #region _FillEntityAssociations

        private void _FillEntityAssociations(DBManager dbMgr, object policyId, uint entityType, ArrayList assocList)
        {
            ISelect selectStmt = SqlStatements.FillEntityAssociationsStmt(dbMgr.QueryBuilder, policyId, entityType);
            DataTable associations = _ExecuteSelect(dbMgr, selectStmt);

            foreach (DataRow assc in associations.Rows)
            {
                // The numeric columns go through Convert, so any numeric database type is
                // accepted. A null in EntityId or EntityType throws InvalidCastException, and a
                // null in EntityName becomes an empty string.
                assocList.Add(new EntityDescriptor(
                    (uint)Convert.ToUInt32(assc["EntityId"]),
                    (uint)Convert.ToUInt32(assc["EntityType"]),
                    (string)Convert.ToString(assc["EntityName"]),
                    false));
            }
        }

        #endregion //_FillEntityAssociations

        #region _GetAssociations
        /// <summary>
        /// Build an IDictionary of Association objects.
        /// </summary>
        /// <param name="selectStmts">a list of ISelect statements.</param>
        /// <returns>an IDictionary containing the created Association objects.</returns>
        private IDictionary _GetAssociations(DBManager dbMgr, IList selectStmts)
        {
            object policyId;
            uint entityId, entityType;
            string entityName;

            DataTable table = null;
            Association association = null;
            // With no statements or no matching rows, the result is an empty dictionary, never
            // null.
            IDictionary associations = new Hashtable();

            // Rows from all statements are merged per PolicyId. A policy reached through several
            // paths, for example a group and an OU, yields one Association with one hit for each
            // matching row.
            foreach (ISelect selectStmt in selectStmts)
            {
                table = _ExecuteSelect(dbMgr, selectStmt);
                foreach (DataRow row in table.Rows)
                {
                    policyId = row["PolicyId"];
                    entityId = Convert.ToUInt32(row["EntityId"]);
                    entityType = Convert.ToUInt32(row["EntityType"]);
                    entityName = Convert.ToString(row["EntityName"]);

                    // Try getting the existing association from the associations IDictionary.
                    // If there's no available association for the policyId in the associations IDictionary,
                    // we create a new one and store it in the associations IDictionary that we will return later on.

                    association = associations[policyId] as Association;
                    // The first row seen for a policy seeds the Association's main entity. The
                    // order of selectStmts therefore decides which entity that is, and this is
                    // evaluated before AddHit records the same row as a hit.
                    if (association == null)
                    {
                        association = new Association(policyId, entityId, entityType, entityName, false);
                        // Hashtable keys use the PolicyId value's Equals and GetHashCode, so
                        // values of the same type and value from different rows map to the same
                        // entry.
                        associations.Add(policyId, association);
                    }

                    association.AddHit(entityId, entityType, entityName, false);
                }
            }

            return associations;
        }
        #endregion _GetAssociations

        /// <summary>
        /// Every manager acquired must come back to the same factory. The null check covers an
        /// acquire that failed before assignment.
        /// </summary>
        private void _ReleaseMgr(DBManager dbMgr)
        {
            if (dbMgr != null)
            {
                _mgrFactory.ReleaseDBManager(dbMgr);
            }
        }

        private bool _IsEntityAssociatedToPolicy(DBManager dbMgr, uint entityId, uint entityType, object policyId)
        {
            ISelect selectStmt = SqlStatements.IsAssociationExistStmt(dbMgr.QueryBuilder
                                                                          , entityId, entityType, policyId);
            // Any row at all counts as linked. The number of rows does not matter.
            return _ExecuteSelect(dbMgr, selectStmt).Rows.Count > 0;
        }
        #endregion //Private methods
    }
}
