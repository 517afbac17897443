/*
 * Stores policy data in the database through DB managers borrowed from a factory: whole machine
 * policies, policy definitions with their item changes, and key/data pairs. The constructor
 * borrows one manager to build the column lists that every insert uses, so the factory must
 * already be able to supply a connected manager. Each public operation acquires a manager, builds
 * its statements with that manager's query builder, runs them, logs failures, rethrows them as
 * SOperationAbortedException and always releases the manager in a finally block. SaveDef is the
 * only operation that runs in a transaction: it rewrites the definition row and applies its added,
 * edited and removed items in bulk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Caltavex.Common;
using Caltavex.Common.Agent;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Backend.Agent.Controller.SecurityLayer;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Policy
{
    public class DBDefRepository : IDefRepository, IDisposable
    {       
        /// <summary>
        /// Each table name is built once, when the type is initialised, as a prefix plus
        /// "_machine", for example "policies_machine".
        /// </summary>
        public static readonly string PolicyDefinitionsTableName =
            string.Format("policydefinitions_{0}", "machine");
        public static readonly string DefinitionItemsTableName =
            string.Format("definitionitems_{0}", "machine");
        public static readonly string PoliciesTableName =
            string.Format("policies_{0}", "machine");

        private IDBManagerFactory _dbMgrFactory;
        private Tracer _tracer;      

        /// <summary>
        /// Filled once by _InitQueryComponents. The order of each list must match the order of the
        /// values in the InsertFromValues call that uses it.
        /// </summary>
        private IList _allDefinitionsColumns;
        private IList _allPoliciesColumns;
        private IList _allDefItemsColumns;
        private IList _dataStorageColumns;

        #region Ctors

        public DBDefRepository(Tracer tracer, IDBManagerFactory factory)
        {
            if (null == tracer)
            {
                throw new ArgumentNullException("tracer");
            }
            if (null == factory)
            {
                throw new ArgumentNullException("factory");
            }

            _tracer = tracer;
            _dbMgrFactory = factory;            

            _InitQueryComponents();      
        }


        #endregion
        
        #region IDefRepository members

        /// <summary>
        /// Inserts one row into the policies table holding the id, the serialized metadata, the
        /// bodies and the features. No existing row is removed first.
        /// </summary>
        public void CommitMachinePolicy(Caltavex.Common.Policy.DlpPolicy addedPolicy)
        {
            DBManager dbManager = null;
            try
            {
                dbManager = _dbMgrFactory.AcquireConnectedDBManager();
                            
                IQueryBuilder builder = dbManager.QueryBuilder;
                string featuresString = addedPolicy.GetFeaturesString();
                // Bodies get their own column. BodiesString is emptied while ToString(true) builds
                // the metadata value, then set back once the insert statement is built.
                string bodyString = addedPolicy.BodiesString;
                addedPolicy.BodiesString = string.Empty;
                IInsert insert = builder.InsertFromValues(PoliciesTableName, _allPoliciesColumns,
                                                             new[]
                                                               {
                                                                   builder.Value(addedPolicy.Id),
                                                                   builder.Value(addedPolicy.ToString(true)),
                                                                   builder.Value(bodyString),
                                                                   builder.Value(featuresString)
                                                               });
                addedPolicy.BodiesString = bodyString;

                dbManager.Insert(insert);
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "CommitMachinePolicy failed");
                // Every exception, including an SOperationAbortedException, is wrapped again here
                // as an SQL error. SaveDef and StoreData pass SOperationAbortedException through
                // instead.
                throw SOperationAbortedException.FromException(ex, Utils.Exceptions.Errors.SQLError);
            }
            finally
            {
                _ReleaseDBManager(dbManager);
            }
        }

        public void SaveDef(PolicyDefinition def)
        {
            _tracer.Info("SaveDef called for Definition {0}", def.Name);

            DBManager dbm = null;
            try
            {
                if (null == def)
                {
                    throw new ArgumentNullException("def");
                }

                // A non-numeric id fails here with an InvalidInput error before any connection is
                // taken. Because that error is an SOperationAbortedException, it passes through
                // the outer catch without being wrapped again.
                ulong id = _ValidateId(def.Id);
                dbm = _dbMgrFactory.AcquireConnectedDBManager();
                // Serializable isolation keeps the delete, the reinsert and the item changes
                // together as one unit. Any failure in the inner try rolls all of them back.
                dbm.StartTransaction(IsolationLevel.Serializable);

                try
                {
                    IQueryBuilder qb = dbm.QueryBuilder;
                    // The definition row is replaced by a delete followed by an insert, so a new
                    // definition and an existing one take the same path.
                    IDelete defDelete = qb.DeleteWhere(
                        PolicyDefinitionsTableName, _GetIdPredicate(qb, id));

                    dbm.Delete(defDelete);

                    // mods is kept in a local because the descriptor is cleared on def and never
                    // set back. After the save, the caller's definition no longer carries it.
                    DefModifications mods = def.ModificationsDescriptor;
                    // Detach the modifications descriptor so it is not
                    // serialized together with the definition
                    def.ModificationsDescriptor = null;
                    // Values follow _allDefinitionsColumns: id, revision, serialized definition,
                    // name, and an empty feature value.
                    IInsert defInsertion = qb.InsertFromValues(PolicyDefinitionsTableName,
                        _allDefinitionsColumns,
                        new[]
                        {
                            qb.Value(id), qb.Value(def.Revision),
                            qb.Value(def.ToString(true)),
                            qb.Value(def.Name),
                            qb.Value("")
                        });

                    dbm.Insert(defInsertion);

                    if (null != mods)
                    {
                        // Sized exactly: added and edited items each give one insert, and every
                        // item in all three lists gives one delete. For example, 2 added, 1 edited
                        // and 3 removed give 3 inserts and 6 deletes.
                        ArrayList inserts =
                            new ArrayList(mods.AddedItems.Count + mods.EditedItems.Count);
                        ArrayList deletes =
                            new ArrayList(
                                mods.AddedItems.Count + mods.EditedItems.Count +
                                mods.RemovedItems.Count);

                        // An added item is also deleted first, so a row already stored under the
                        // same definition and item id is replaced.
                        foreach (DefItem item in mods.AddedItems)
                        {
                            deletes.Add(_GetDefItemDelete(qb, item, id));
                            inserts.Add(_GetDefItemInsert(qb, item, id));
                        }

                        foreach (DefItem item in mods.EditedItems)
                        {
                            // by design, DeleteThenInsert = edit
                            // because the edited item id could look like
                            // DefId#OldChildId#1#SomeQueries,
                            // and the edited version could
                            // look like
                            // DefId#OldChildId#1#site.example
                            deletes.Add(_GetDefItemDelete(qb, item, id));
                            inserts.Add(_GetDefItemInsert(qb, item, id));
                        }

                        foreach (DefItem item in mods.RemovedItems)
                        {
                            deletes.Add(_GetDefItemDelete(qb, item, id));
                        }

                        // All deletes run before all inserts, so an item that is deleted and
                        // reinserted in this save ends with its new row. An empty list issues no
                        // statement.
                        if (deletes.Count > 0)
                        {
                            dbm.Delete(qb.BulkDelete(deletes));
                        }
                        if (inserts.Count > 0)
                        {
                            dbm.Insert(qb.BulkInsert(inserts));
                        }
                    }
                    dbm.Commit();
                }
                catch (Exception)
                {
                    // Rolls back on any failure and rethrows, so the outer handlers log the error
                    // and wrap it.
                    dbm.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                // An error that is already an SOperationAbortedException passes through unchanged
                // and is not logged again here.
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "SaveDef failed");
                throw SOperationAbortedException.FromException(ex, Utils.Exceptions.Errors.SQLError);
            }
            finally
            {
                _ReleaseDBManager(dbm);
            }
        }
        #endregion IDefRepository members

        #region IStorage methods
        /// <summary>
        /// Inserts one key/data pair into the "datastorage" table, with no delete first. Both the
        /// key and the data are written to the debug trace.
        /// </summary>
        public void StoreData(string key, string data)
        {
            _tracer.Debug("StoreData called for key: {0} and data: {1}", key, data);
            DBManager dbm = null;
            try
            {
                dbm = _dbMgrFactory.AcquireConnectedDBManager();

                IQueryBuilder builder = dbm.QueryBuilder;                
                IInsert insert = builder.InsertFromValues("datastorage", 
                                                          _dataStorageColumns,
                                                             new[]
                                                               {
                                                                   builder.Value(key),
                                                                   builder.Value(data)
                                                               });

                dbm.Insert(insert);
                _tracer.Debug("Added the key {0} with data {1}", key, data);
            }
            catch (SOperationAbortedException owa)
            {
                _tracer.Error(owa, "StoreData failed to store key {0} value {1}", key, data);
                throw owa;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "StoreData failed to store key {0} value {1}", key, data);
                throw SOperationAbortedException.FromException(ex, Utils.Exceptions.Errors.SQLError); 
            }
            finally
            {                
                _ReleaseDBManager(dbm);                
            }
        }

        #endregion IStorage methods

        #region IDisposable members

        /// <summary>
        /// Disposes the factory itself. The factory must implement IDisposable, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)_dbMgrFactory).Dispose();
        }

        #endregion IDisposable members

        #region Private

        /// <summary>
        /// Deletes only this item's row in this definition: DefId equals defId and Id is in a
        /// one-element set.
        /// </summary>
        private IDelete _GetDefItemDelete(IQueryBuilder builder, DefItem item, object defId)
        {
            return builder.DeleteWhere(DefinitionItemsTableName,
                _GetDefinitionIdsPred(builder, defId, new object[] { item.Id }));
        }

        /// <summary>
        /// Stores the item's children in their own column, with a null children string stored as
        /// empty. ChildrenString is left empty on the caller's item after this call, so ToString()
        /// serializes it without children.
        /// </summary>
        private IInsert _GetDefItemInsert(IQueryBuilder builder, DefItem item, object defId)
        {
            string children = item.ChildrenString;
            if (null == children)
            {
                children = string.Empty;
            }
            item.ChildrenString = string.Empty;
            return builder.InsertFromValues(DefinitionItemsTableName,
                _allDefItemsColumns, new[] 
                {
                    builder.Value(item.Id), builder.Value(defId),
                    builder.Value(item.Value),
                    builder.Value(item.ToString()), // the item by now is cloned without its children
                    builder.Value(children)
                });
        }

        /// <summary>
        /// Borrows a manager only to get the builder's column-name expressions, then returns it to
        /// the factory. A failure here leaves the constructor without being wrapped.
        /// </summary>
        private void _InitQueryComponents()
        {
            DBManager manager = null;
            try
            {

                manager = _dbMgrFactory.AcquireConnectedDBManager();
                IQueryBuilder builder = manager.QueryBuilder;

                // Policies
                _allDefinitionsColumns = new[]
                                   {
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Id.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Revision.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Metadata.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Name.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Feature.ToString())
                                   };

                _allPoliciesColumns  = new[]
                                   {
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Id.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Metadata.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Body.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Feature.ToString())
                                   };             
              
                _allDefItemsColumns = new[]
                                   {
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Id.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.DefId.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Value.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Info.ToString()),
                                       builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Children.ToString())
                                   };

                _dataStorageColumns = new[]
                                   {
                                       builder.ColumnName(DataRepositoryConsts.DataTableColumns.Key.ToString()),
                                       builder.ColumnName(DataRepositoryConsts.DataTableColumns.Data.ToString()),                                       
                                   };
            }             
            finally
            {
                _dbMgrFactory.ReleaseDBManager(manager);
            }                        
        }

        /// <summary>
        /// Converts the id to ulong. For example, "42" becomes 42, while "abc" or -1 throws, and
        /// that error becomes an InvalidInput error carrying the original id.
        /// </summary>
        private ulong _ValidateId(object id)
        {
            try
            {
                return _NormalizeId(id);
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "Invalid ID detected ({0})", id);
                throw new SOperationAbortedException(ex, Caltavex.Utils.Exceptions.Errors.InvalidInput, id);
            }
        }

        /// <summary>
        /// Builds DefId = defId, and when itemIds is given, combines it by AND with Id IN
        /// (itemIds). A null itemIds matches every item of the definition.
        /// </summary>
        private IPredicate _GetDefinitionIdsPred(IQueryBuilder builder,
            object defId, IList<object> itemIds)
        {
            if (null == defId)
            {
                throw new ArgumentNullException("defId");
            }

            IPredicate pred = PredicateUtils.CreateEqualsPredicate(
                builder, DLPPolicyDataSourceDB.AllTablesColumns.DefId.ToString(), defId);

            if (null != itemIds)
            {
                ArrayList expressions = new ArrayList(itemIds.Count);
                foreach (object item in itemIds)
                {
                    expressions.Add(builder.Value(item));
                }
                IPredicate itemsPred = builder.BinaryPred(
                    BinOperators.BinarySetIn,
                    builder.ColumnName(DLPPolicyDataSourceDB.AllTablesColumns.Id.ToString()),
                    builder.Set(expressions));
                pred = builder.BinaryPred(BinOperators.BinaryAnd, pred, itemsPred);
            }

            return pred;
        }

        private IPredicate _GetIdPredicate(IQueryBuilder builder, object id)
        {
            return PredicateUtils.CreateEqualsPredicate(builder,
                DLPPolicyDataSourceDB.AllTablesColumns.Id.ToString(), id);
        }

        /// <summary>
        /// Returns false instead of throwing when the release fails, so a release error in a
        /// finally block never replaces the operation's own exception. The callers here ignore the
        /// result.
        /// </summary>
        private bool _ReleaseDBManager(DBManager dbManager)
        {
            bool ret = true;

            if (null == dbManager)
                return ret;

            try
            {
                _dbMgrFactory.ReleaseDBManager(dbManager);
            }
            catch (Exception e)
            {
                _tracer.Error(e, "Failed to release the specified DB manager.");
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// _ValidateId passes an object, so this overload is the one it calls. The ulong overload
        /// is chosen only for arguments typed as ulong at compile time.
        /// </summary>
        private ulong _NormalizeId(object id)
        {
            return Convert.ToUInt64(id);
        }

        private ulong _NormalizeId(ulong id)
        {
            return id;
        }     

        #endregion Private
    }
}
