/*
 * Writes policy definitions and their items to the database as revisioned rows. CreateDef_ inserts
 * a new definition row, taking its id from a hint, the current maximum or a reserved id, and then
 * copies in items from pending modifications or from a template. CommitDefMetadata_ checks the
 * stored revision, archives the active row and inserts the next revision. CommitDef_ and
 * CommitDefsOfTrees_ call it first and then write added, edited and removed items under that new
 * revision. Item changes are gathered as statement lists and sent in bulk: updates first, then
 * inserts, then deletes. HasDependants_ and its two wrappers walk relation rows upward to decide
 * whether an item may be removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DB;
using Caltavex.Utils.Services;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Server.Policy
{
    #region Policy DB Data source implementation

    public partial class DBPolicyDataSource : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, IDisposable, IDefinitionToRevisionDS
    {
        /// <summary>
        /// Create an empty definition or clone template.
        /// </summary>
        private PolicyDefinition CreateDef_(DBManager dbManager, PolicyDefinition templateDef, bool checkOut, ulong idHint, bool allowRenaming)
        {
            IQueryBuilder builder = dbManager.QueryBuilder;

            // When the name is taken, the method either aborts or, if allowRenaming is set, writes
            // a free name into templateDef.Name. The caller's template therefore carries the new
            // name afterwards.
            if (IsDefNameUsed_(templateDef.Name, dbManager))
            {
                if (!allowRenaming)
                {
                    tracer_.Warning("Failed to create definition since its name '{0}' is already used", templateDef.Name);
                    throw new SOperationAbortedException(Errors.POLICY_DEFINITION_NAME_ALREADY_IN_USE, templateDef.Name);
                }
                else
                {
                    templateDef.Name = GenerateUnusedDefName_(templateDef.Name, dbManager);
                }
            }

            ulong newDefId = 0;
            // Custom ids come from idHint or, when idHint is ulong.MaxValue, from the current
            // maximum custom definition id. Either value is then incremented once, so a hint of 41
            // yields id 42. Only a built-in definition with a reserved name takes the else branch.
            if ((!templateDef.BuiltIn) || (!IsDefNameReserved_(templateDef.Name)))
            {
                newDefId = (ulong.MaxValue == idHint) ? GetMaxId_(this.fromDefinitions_, GetCustomDefIdConstraint_(builder), dbManager) : idHint;
                // A definition that is not built-in cannot use a reserved name. This check runs
                // after the id lookup but before anything is written.
                if (IsDefNameReserved_(templateDef.Name))
                {
                    tracer_.Warning("Failed to create custom definition since its name '{0}' is reserved", templateDef.Name);
                    throw new SOperationAbortedException(Errors.POLICY_DEFINITION_NAME_IS_RESERVED, templateDef.Name);
                }
                ++newDefId;
            }
            else
            {
                // built in definition must keep their id constant in upgrade.
                newDefId = GetDefReservedId_(templateDef.Name);
            }

            // The modifications descriptor is detached before CreateDefinition and def.ToString()
            // build the row, and is attached to the returned def at the end. templateDef is left
            // with a null descriptor.
            DefModifications modifications = templateDef.ModificationsDescriptor;
            templateDef.ModificationsDescriptor = null;

            // The new definition starts at revision 0, and its save time comes from
            // GetUniversalTime_.
            PolicyDefinition def = PolicyDefinition.CreateDefinition(templateDef, newDefId, 0);
            def.LastSaved = GetUniversalTime_();
            def.ModificationsDescriptor = null;

            // The row holds the serialized definition and, as separate columns, its id, revision,
            // name, the caller's checkOut flag and the built-in flag.
            IInsert insert =
                builder.InsertFromValues(
                POLICY_DEFINITIONS_TABLE_NAME_, allDefinitionsColumns_,
                new IValue[] {
                builder.Value(def.Id),
                builder.Value(def.Revision),
                builder.Value(def.ToString()),
                builder.Value(def.Name),
                builder.Value(checkOut),
                builder.Value(def.BuiltIn),
                builder.Value(false),
                builder.Value(string.Empty) });

            dbManager.Insert(insert);

            // A built-in definition takes its items only from the detached AddedItems. Their ids
            // start after the definition's current highest item id, and each one is created with
            // its built-in flag set.
            if ((def.BuiltIn) && (modifications != null))
            {
                ulong newItemId = GetDefItemMaxId_(dbManager, def.Id);
                ArrayList insertItemsArr = new ArrayList(modifications.AddedItems.Count);
                foreach (DefItem addedItem in modifications.AddedItems)
                {
                    addedItem.LastSaved = GetUniversalTime_();
                    DefItem newItem = DefItem.CreateDefItem(++newItemId, addedItem.ToString(), def, true);
                    insertItemsArr.Add(GetDefItemInsert_(builder, newItem, def.Id, def.Revision,  DefItemActions.ADD));
                }
                if (insertItemsArr.Count > 0)
                {
                    dbManager.Insert(builder.BulkInsert(insertItemsArr));
                }
            }
            else if ((templateDef.TemplateId != null) && (!def.BuiltIn))
            {
                // if the builtIn flag is set, then the definition we're trying to create is a builtin clone of an existing one, in which case we don't want to copy the templates as well because
                // the items we'll get might not exist\ match at the remote site we are copying from...
                List<DefItem> allItems = new List<DefItem>();
                // Template items are read in pages of 1000, with pos moving forward one page per
                // call, until GetAllDefItems reports that no more remain.
                bool more = true;
                uint pos = 0;
                uint total = 0;
                while (more)
                {
                    allItems.AddRange(GetAllDefItems(dbManager, templateDef.TemplateId, 1000, pos++, null, false, true, false, null, out more, out total));
                }
                // We don't care of relations with these items:
                def.TemplateId = null;
                templateDef.TemplateId = null;

                // Copied items are renumbered from 1 in the order read, so three template items
                // become ids 1, 2 and 3 in the new definition. Their content comes from each
                // item's ToString().
                ulong newItemId = 0;
                ArrayList insertItemsArr = new ArrayList(allItems.Count);
                foreach (DefItem exitingItem in allItems)
                {
                    DefItem newItem = DefItem.CreateDefItem(++newItemId, exitingItem.ToString(), def, false);
                    newItem.LastSaved = GetUniversalTime_();
                    insertItemsArr.Add(GetDefItemInsert_(builder, newItem, def.Id, def.Revision, DefItemActions.ADD));
                }
                if (insertItemsArr.Count > 0)
                {
                    dbManager.Insert(builder.BulkInsert(insertItemsArr));
                }
            }


            // The descriptor goes back on def so the caller still sees the pending changes. For a
            // built-in def, those AddedItems have already been written above.
            def.ModificationsDescriptor = modifications;
            return def;
        }

        /// <summary>
        /// Commits items substree to policy definition
        /// </summary>
        private IList<DefItem> CommitItemTrees_(
            IList<DefItem> trees,
            bool release,
            bool force,
            DBManager dbManager)
        {
            List<DefItem> roots = new List<DefItem>(trees.Count);
            IQueryBuilder queryBuilder = dbManager.QueryBuilder;
            // defMap, oldToNewEntries and both statement lists are shared across all trees.
            // Whatever PrepareDefItemStatements_ records for one tree is therefore visible while
            // the next is prepared, and all statements go out in one batch.
            Dictionary<object, KeyValuePair<PolicyDefinition, ulong>> defMap = new Dictionary<object, KeyValuePair<PolicyDefinition, ulong>>(new PolicyIdEqualityComparer());
            ArrayList items2insert = new ArrayList();
            ArrayList items2update = new ArrayList();
            Dictionary<string, DefItem> oldToNewEntries = new Dictionary<string, DefItem>();
            foreach (DefItem tree in trees)
            {
                // Each input tree contributes exactly one root, in the same order as trees.
                roots.Add(PrepareDefItemStatements_(
                    tree,
                    defMap,
                    oldToNewEntries,
                    items2insert,
                    items2update,
                    dbManager,
                    release,
                    force));
            }

            // Updates are sent before inserts. This is the same order CommitDef_ uses, where an
            // edit pairs an update of the existing row with an insert of the new one.
            if (items2update.Count > 0)
            {
                dbManager.Update(queryBuilder.BulkUpdate(items2update));
            }

            if (items2insert.Count > 0)
            {
                dbManager.Insert(queryBuilder.BulkInsert(items2insert));
            }

            return roots;
        }

        /// <summary>
        /// Imports item trees for definition
        /// </summary>
        /// <param name="oldToNewEntries">map of idprev->newentry in the new entry map, the properties/companies are mapped to values that mean nothing in Server and will be resolved by the Console later</param>
        private IList<DefItem> ImportItemTrees_(
            IList<DefItem> trees,
            DBManager dbManager,
            ImportSettingsMap importSettingsMap,
            out IDictionary<string, string> oldToNewEntries)
        {
            List<DefItem> roots = new List<DefItem>(trees.Count);
            IQueryBuilder queryBuilder = dbManager.QueryBuilder;
            Dictionary<object, KeyValuePair<PolicyDefinition, ulong>> defMap = new Dictionary<object, KeyValuePair<PolicyDefinition, ulong>>(new PolicyIdEqualityComparer());
            ArrayList items2insert = new ArrayList();
            ArrayList items2update = new ArrayList();
            Dictionary<string, DefItem> oldToNewDefItems = new Dictionary<string, DefItem>();
            foreach (DefItem tree in trees)
            {
                // The batching matches CommitItemTrees_, but the statements come from
                // PrepareDefItemImportStatements_, driven by importSettingsMap.
                roots.Add(PrepareDefItemImportStatements_(
                    tree,
                    defMap,
                    oldToNewDefItems,
                    items2insert,
                    items2update,
                    dbManager,
                    importSettingsMap));
            }

            if (items2update.Count > 0)
            {
                dbManager.Update(queryBuilder.BulkUpdate(items2update));
            }

            if (items2insert.Count > 0)
            {
                dbManager.Insert(queryBuilder.BulkInsert(items2insert));
            }


            // After the writes, each old entry key is mapped to the string form of its new item's
            // Entry, and that entry is removed from the new item's PrivateInfo. With no trees, the
            // returned map is empty.
            oldToNewEntries = new Dictionary<string, string>(oldToNewDefItems.Count);
            foreach (string oldEntry in oldToNewDefItems.Keys)
            {
                oldToNewEntries.Add(oldEntry, oldToNewDefItems[oldEntry].Entry.ToString());
                oldToNewDefItems[oldEntry].PrivateInfo = RemoveEntryFromPrivateField_(oldToNewDefItems[oldEntry].PrivateInfo);
            }

            return roots;
        }

        /// <summary>
        /// Saves one definition. CommitDefMetadata_ first validates the revision and writes the
        /// next definition row, and then the pending item changes are written under that new
        /// def.Revision. With lazyDependantsCheck set, removals that DeleteDefItem_ refuses are
        /// passed over instead of aborting the commit.
        /// </summary>
        internal PolicyDefinition CommitDef_(PolicyDefinition def, bool release, bool force, DBManager defsDbManager, bool lazyDependantsCheck)
        {
            CommitDefMetadata_(release, force, defsDbManager, def);

            if (def.ModificationsDescriptor != null)
            {
                // New item ids continue after this definition's highest existing id, so if items
                // go up to 17, the first added item gets 18.
                ulong newItemId = GetDefItemMaxId_(defsDbManager, def.Id);
                // The insert list is sized for added, edited and removed items because
                // DeleteDefItem_ receives it and may add insert statements for removals as well as
                // updates.
                ArrayList insertItemsArr = new ArrayList(def.ModificationsDescriptor.AddedItems.Count + def.ModificationsDescriptor.EditedItems.Count + def.ModificationsDescriptor.RemovedItems.Count);
                ArrayList updateItemsArr = new ArrayList(def.ModificationsDescriptor.EditedItems.Count + def.ModificationsDescriptor.RemovedItems.Count);
                IQueryBuilder queryBuilder = defsDbManager.QueryBuilder;

                foreach (DefItem addedItem in def.ModificationsDescriptor.AddedItems)
                {
                    addedItem.LastSaved = GetUniversalTime_();
                    // Each added item is rebuilt with the fresh id and takes the definition's
                    // built-in flag.
                    DefItem newItem = DefItem.CreateDefItem(++newItemId, addedItem.ToString(), def, def.BuiltIn);
                    insertItemsArr.Add(GetDefItemInsert_(queryBuilder, newItem, def.Id, def.Revision, DefItemActions.ADD));
                }
                foreach (DefItem editedItem in def.ModificationsDescriptor.EditedItems)
                {
                    editedItem.LastSaved = GetUniversalTime_();
                    // An edit keeps its item id. A new row with the EDIT action is inserted at the
                    // new revision, and GetDefItemUpdate_ builds an update for the existing row
                    // with that id.
                    insertItemsArr.Add(GetDefItemInsert_(queryBuilder, editedItem, def.Id, def.Revision, DefItemActions.EDIT));
                    updateItemsArr.Add(GetDefItemUpdate_(queryBuilder, editedItem.Id, def.Id));
                }
                // relationIdToDeleteStatement keeps one delete per relation id. A relation reached
                // from several removed items is therefore deleted once, and HasDependants_ treats
                // it as already gone. newItemRevisions starts with this definition's new revision.
                Dictionary<ulong, IDeleteWhere> relationIdToDeleteStatement = new Dictionary<ulong, IDeleteWhere>();
                Dictionary<ulong, uint> newItemRevisions = new Dictionary<ulong, uint>();
                newItemRevisions.Add(Convert.ToUInt64(def.Id), Convert.ToUInt32(def.Revision));
                foreach (DefItem removedItem in def.ModificationsDescriptor.RemovedItems)
                {
                    removedItem.AllowOnlyDirectDeletion = false;
                    // A false result means the item still has dependants. It aborts the commit
                    // only when lazyDependantsCheck is off; otherwise the loop just moves on to
                    // the next removed item.
                    if (!DeleteDefItem_(removedItem, updateItemsArr, insertItemsArr, relationIdToDeleteStatement, lazyDependantsCheck, newItemRevisions, defsDbManager))
                    {
                        if (!lazyDependantsCheck)
                        {
                            throw new SOperationAbortedException(Errors.TREE_ITEM_IS_USED_BY_OTHER, "Cannot delete item with id {0} from definition {1} because it is used by other items or built-in", removedItem.Id.ToString(), def.Id.ToString());
                        }
                    }
                }

                // Statements run as updates, then inserts, then deletes, and any group with
                // nothing queued is skipped.
                if (updateItemsArr.Count > 0)
                {
                    defsDbManager.Update(queryBuilder.BulkUpdate(updateItemsArr));
                }
                if (insertItemsArr.Count > 0)
                {
                    defsDbManager.Insert(queryBuilder.BulkInsert(insertItemsArr));
                }
                if (relationIdToDeleteStatement.Keys.Count > 0)
                {
                    IDeleteWhere[] deleteStatements = new IDeleteWhere[relationIdToDeleteStatement.Keys.Count];
                    relationIdToDeleteStatement.Values.CopyTo(deleteStatements, 0);
                    defsDbManager.Delete(queryBuilder.BulkDelete(deleteStatements));
                }
            }

            return def;
        }

        /// <summary>
        /// Checks whether anything still depends on a whole definition by loading the relations in
        /// which it is the child. The table is disposed even if the check throws.
        /// </summary>
        private bool DefHasDependants_(object defId, DBManager dbManager, IDictionary<ulong, IDeleteWhere> relationIdToDeleteStatement, bool lazyDependantsCheck)
        {
            ArgumentGuard.NotNull(defId);
            DataTable relationsTable = GetRelationsForChild_(dbManager, defId);
            try
            {
                return HasDependants_(relationsTable, dbManager, relationIdToDeleteStatement, lazyDependantsCheck);
            }
            finally
            {
                relationsTable.Dispose();
            }
        }

        /// <summary>
        /// Runs the same check for one item inside its container definition. A null itemId counts
        /// as having no dependants.
        /// </summary>
        private bool ItemHasDependants_(object itemId, object defId, DBManager dbManager, IDictionary<ulong, IDeleteWhere> relationIdToDeleteStatement, bool lazyDependantsCheck)
        {
            ArgumentGuard.NotNull(defId);
            if (itemId == null)
            {
                return false;
            }

            DataTable relationsTable = GetRelationsForChild_(dbManager, itemId, defId);
            try
            {
                return HasDependants_(relationsTable, dbManager, relationIdToDeleteStatement, lazyDependantsCheck);
            }
            finally
            {
                relationsTable.Dispose();
            }
        }

        /// <summary>
        /// Decides, from a child's relation rows, whether the child is still needed. Relations
        /// already queued in relationIdToDeleteStatement are ignored. Any other relation keeps the
        /// child if its parent is a root, is marked for direct deletion only, or itself has
        /// dependants.
        /// </summary>
        private bool HasDependants_(DataTable relationsTable, DBManager dbManager, IDictionary<ulong, IDeleteWhere> relationIdToDeleteStatement, bool lazyDependantsCheck)
        {
            if (relationsTable.Rows.Count == 0)
            {
                return false;
            }
            if (lazyDependantsCheck && (relationsTable.Rows.Count > 1))
            {
                // In case of lazy check, we know that there's atleast one relation to scheduled to be delete or one without scheduled delete -> must have dependants.
                // Removed items that do not have any dependants allow deletion of their parents from the definition without any checks, hence we can abort the procedure.
                // Anyway in "normal" case relationsTable.Rows.Count > 1 where there is atleast one relation not scheduled to be deleted(since atleast one relation is not scheduled another iteration
                // is required anyway).
                return true;
            }
            // For example, an item with one relation to a non-root parent B that allows indirect
            // deletion recurses into B. If B has no relation rows, the result is false and the
            // item may go.
            object parentId = null, parentContainerId = null;
            bool hasDependant = false;
            foreach (DataRow parentRelation in relationsTable.Rows)
            {
                if (!(relationIdToDeleteStatement.ContainsKey(Convert.ToUInt64(parentRelation[DefinitionRelationsColumns.Id.ToString()]))))
                {
                    if (Convert.ToInt32(parentRelation[DefinitionRelationsColumns.ParentType.ToString()]) == (int)DefPolicyItemType.Root)
                    {
                        hasDependant = true;
                        break;
                    }

                    if (Convert.ToBoolean(parentRelation[DefinitionRelationsColumns.ParentOnlyDirectDelete.ToString()]))
                    {
                        hasDependant = true;
                        break;
                    }

                    parentId = parentRelation[DefinitionRelationsColumns.ParentId.ToString()];
                    parentContainerId = parentRelation[DefinitionRelationsColumns.ParentContainerId.ToString()];

                    // The recursion climbs parent chains until it reaches a root, a parent that
                    // allows only direct deletion, or a parent with no remaining relations.
                    if (ItemHasDependants_(parentId, parentContainerId, dbManager, relationIdToDeleteStatement, lazyDependantsCheck))
                    {
                        hasDependant = true;
                        break;
                    }
                }
            }
            return hasDependant;
        }


        /// <summary>
        /// Commits several definitions together. Each one has its metadata written and its removals
        /// processed right away. Added and edited items from all of them are gathered into a single
        /// list, written in one batch, and then linked to policyId by SetRelations_.
        /// oldToNewDefItems stays null unless importing, and the returned dictionary is the same
        /// defs instance.
        /// </summary>
        private IDictionary<string, PolicyDefinition> CommitDefsOfTrees_(IDictionary<string, PolicyDefinition> defs, bool release, bool force, DBManager defsDbManager, object policyId, bool importing, ImportSettingsMap importSettingsMap, out IDictionary<string, string> oldToNewDefItems)
        {
            oldToNewDefItems = null;
            List<DefItem> roots = new List<DefItem>();

            // first, clean up removed items, and organize the roots in newItems...
            foreach (PolicyDefinition def in defs.Values)
            {
                // commit the def description...
                CommitDefMetadata_(release, force, defsDbManager, def);

                if (def.ModificationsDescriptor != null)
                {
                    if (def.ModificationsDescriptor.RemovedItems.Count > 0)
                    {
                        ArrayList updateItemsArr = new ArrayList(def.ModificationsDescriptor.RemovedItems.Count);
                        ArrayList insertItemsArr = new ArrayList(def.ModificationsDescriptor.RemovedItems.Count);

                        Dictionary<ulong, IDeleteWhere> relationIdToDeleteStatement = new Dictionary<ulong, IDeleteWhere>();
                        Dictionary<ulong, uint> newItemRevisions = new Dictionary<ulong, uint>();
                        newItemRevisions.Add(Convert.ToUInt64(def.Id), Convert.ToUInt32(def.Revision));
                        foreach (DefItem removedItem in def.ModificationsDescriptor.RemovedItems)
                        {
                            // Removals here always use the lazy check and ignore the result, so an
                            // item that still has dependants never aborts this commit.
                            DeleteDefItem_(removedItem, updateItemsArr, insertItemsArr, relationIdToDeleteStatement, true, newItemRevisions, defsDbManager);
                        }

                        IQueryBuilder queryBuilder = defsDbManager.QueryBuilder;
                        // Each definition's removal statements are executed before the next
                        // definition is processed, so queries made for later definitions already
                        // see them.
                        if (updateItemsArr.Count > 0)
                        {
                            defsDbManager.Update(queryBuilder.BulkUpdate(updateItemsArr));
                        }

                        if (insertItemsArr.Count > 0)
                        {
                            defsDbManager.Insert(queryBuilder.BulkInsert(insertItemsArr));
                        }

                        if (relationIdToDeleteStatement.Keys.Count > 0)
                        {
                            IDeleteWhere[] deleteStatements = new IDeleteWhere[relationIdToDeleteStatement.Keys.Count];
                            relationIdToDeleteStatement.Values.CopyTo(deleteStatements, 0);
                            defsDbManager.Delete(queryBuilder.BulkDelete(deleteStatements));
                        }
                    }

                    // Added and edited items are tagged with their owning definition before
                    // merging, because after this loop roots mixes items from every definition.
                    OrganizeRoots_(roots, def, def.ModificationsDescriptor.AddedItems);
                    OrganizeRoots_(roots, def, def.ModificationsDescriptor.EditedItems);
                }
            }

            if (importing)
            {
                // Both helpers build and return a List<DefItem>, so the casts hold. SetRelations_
                // then receives the returned roots rather than the items collected above.
                roots = (List<DefItem>)ImportItemTrees_(roots, defsDbManager, importSettingsMap, out oldToNewDefItems);
            }
            else
            {
                roots = (List<DefItem>)CommitItemTrees_(roots, release, force, defsDbManager);
            }

            SetRelations_(policyId, roots, defsDbManager);
            return defs;
        }

        /// <summary>
        /// Sets def as the Definition of each item and appends the item to roots, keeping the order
        /// of items.
        /// </summary>
        private void OrganizeRoots_(List<DefItem> roots, PolicyDefinition def, IList<DefItem> items)
        {
            foreach (DefItem item in items)
            {
                item.Definition = def;
                roots.Add(item);
            }
        }

        /// <summary>
        /// Writes the next revision of a definition's own row. It reads the active row, rejects
        /// stale or conflicting saves, archives that row and inserts a new one. For example, with
        /// the database at revision 5 and def loaded at 4, it throws unless force or
        /// skipDefRevisionValidation_ allows the save, in which case the saved revision is 6.
        /// </summary>
        private void CommitDefMetadata_(bool release, bool force, DBManager defsDbManager, PolicyDefinition def)
        {
            // The descriptor is removed while def.ToString(true) serializes the row, and restored
            // once the insert is done.
            DefModifications oldModifications = def.ModificationsDescriptor;
            def.ModificationsDescriptor = null;
            IQueryBuilder queryBuilder = defsDbManager.QueryBuilder;
            // Only the non-archived row is read. Column 0 is taken as the stored revision and
            // column 1 as the stored name.
            ISelect verifyRevisionStatement = queryBuilder.Select(revNameColumns_, fromDefinitions_, GetIdNonArchivedPredicate_(queryBuilder, def.Id));
            DataTable defTable = defsDbManager.Select(verifyRevisionStatement);
            if (defTable.Rows.Count == 0)
            {
                tracer_.Warning("CommitDef failed to find def {0}", def.Id);
                throw new SOperationAbortedException(Errors.POLICY_DEFINITION_NOT_EXIST, def.Id);
            }

            uint newRevision = Convert.ToUInt32(defTable.Rows[0][0]);
            // A def.Revision equal to or above the stored one passes. Either way, the new revision
            // is derived from the stored value, not from def.Revision, so a def at 7 against a
            // stored 5 also becomes 6.
            if (def.Revision < newRevision)
            {
                if (force)
                {
                    tracer_.Info("The revision in the DB is higher than the one being saved - we allow it because force is set to true.");
                }
                else if (skipDefRevisionValidation_)
                {
                    tracer_.Info("The revision in the DB is higher than the one being saved - we allow it because the configuration says so.");
                }
                else
                {
                    tracer_.Warning("CommitDef failed to commit def {0} with revision {1} because current revision is {2}", def.Id, def.Revision, newRevision);
                    throw new SOperationAbortedException(Errors.POLICY_DEFINITION_IS_ALREADY_CHECKED_OUT, newRevision);
                }
            }

            String oldName = Convert.ToString(defTable.Rows[0][1]);
            // The name check runs only on a rename, so keeping the current name never collides
            // with the definition's own row.
            if ((oldName != def.Name) && (IsDefNameUsed_(def.Name, defsDbManager)))
            {
                tracer_.Warning("CommitDef failed to rename def {0} to {1} because it is already used by another definition", def.Id, def.Name);
                throw new SOperationAbortedException(Errors.POLICY_DEFINITION_NAME_ALREADY_IN_USE, def.Name);
            }

            def.Revision = newRevision + 1;
            def.LastSaved = GetUniversalTime_();
            // The active row is closed by clearing its checked-out flag and Feature and marking it
            // archived.
            IList changes = new ArrayList();
            changes.Add(GetColumnAssignment_(PoliciesTablesColumns.IsCheckedOut, false));
            changes.Add(GetColumnAssignment_(PoliciesTablesColumns.Feature, ""));

            changes.Add(GetColumnAssignment_(PoliciesTablesColumns.Archived, true));

            // This update must run before the insert. Its predicate matches non-archived rows with
            // def.Id, so inserting first would archive the new row as well.
            IUpdateFromValues updateStatement = queryBuilder.UpdateFromValues(POLICY_DEFINITIONS_TABLE_NAME_,
                changes,
                GetIdNonArchivedPredicate_(queryBuilder, def.Id));
            defsDbManager.Update(updateStatement);

            // The new active row stays checked out unless release is set.
            IInsert insert =
                queryBuilder.InsertFromValues(POLICY_DEFINITIONS_TABLE_NAME_, allDefinitionsColumns_,
                new IValue[] {
                queryBuilder.Value(def.Id),
                queryBuilder.Value(def.Revision),
                queryBuilder.Value(def.ToString(true)),
                queryBuilder.Value(def.Name),
                queryBuilder.Value(!release),
                queryBuilder.Value(def.BuiltIn),
                queryBuilder.Value(false),
                queryBuilder.Value(String.Empty) });
            defsDbManager.Insert(insert);
            def.ModificationsDescriptor = oldModifications;
        }

        /// <summary>
        /// Returns the highest item id stored for defId, or 0 when the MAX query yields DBNull
        /// because the definition has no items. Any failure is logged and rethrown as
        /// APPLICATION_FAILED.
        /// </summary>
        private ulong GetDefItemMaxId_(DBManager dbManager, object defId)
        {
            try
            {
                IQueryBuilder queryBuilder = dbManager.QueryBuilder;
                ISelect select = queryBuilder.Select(
                    new IExpression[] { queryBuilder.FuncMax(queryBuilder.ColumnName(PoliciesTablesColumns.Id.ToString())) },
                    fromDefItems_, GetDefinitionIdsPred_(queryBuilder, defId, null, true));

                object maxIdObj = dbManager.ExecuteScalar(select);
                if (maxIdObj.Equals(DBNull.Value))
                    return 0;

                return NormalizeId_(maxIdObj);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "_GetDefItemMaxId failed");
                throw SOperationAbortedException.FromException(e, Errors.APPLICATION_FAILED);
            }
        }
    }

    #endregion Policy DB Data source implementation

}
