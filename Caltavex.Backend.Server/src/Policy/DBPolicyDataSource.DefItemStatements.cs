using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Caltavex.Common;
using Caltavex.Utils.Services;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Server.Policy
{
    public partial class DBPolicyDataSource : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, IDisposable, IDefinitionToRevisionDS
    {
        #region Private Save Methods
      
        private DefItem PrepareDefItemStatements_(DefItem obj, IDictionary<object, KeyValuePair<Caltavex.Common.Policy.Inspector.PolicyDefinition, ulong>> definitions,
                                                    IDictionary<string, DefItem> handledItems, ArrayList insertStatements, ArrayList updateStatements, 
                                                    Caltavex.Utils.DB.DBManager dbManager, bool release, bool force)
        {
            // Items are keyed in handledItems as "defId-itemId"; an item with an id that was
            // already processed in this save pass is returned as is, so shared children are
            // written only once.
            if (obj.Id != null && handledItems.ContainsKey(obj.Definition.Id + "-" + obj.Id))
                return obj;

            object defId = obj.Definition.Id;
            ulong defMaxItemId = 0;
            DefItem itemToSave = null;

            if (obj.Children != null)
            {
                //iterate over children and create or commit relevant ones
                List<string> keys = new List<string>(obj.Children.Keys);
                foreach (string key in keys)
                { 
                    // Handle items contained in the definition.
                    Caltavex.Common.Policy.Inspector.IDefItemNode child = obj.Children[key];
                    
                    // Each child is either an item or a definition; items recurse, and definitions
                    // are created if they have no id and committed, unless they were already
                    // handled in this pass.
                    if (child.ObjType == Caltavex.Common.Policy.Inspector.DefObjType.Item)
                    {
                        obj.Children[key] = PrepareDefItemStatements_(child as Caltavex.Common.Policy.Inspector.DefItem, definitions, handledItems, insertStatements, updateStatements, dbManager, release, force);
                    }
                    // Handle definitions contained in the definition.
                    else
                    {
                        PolicyDefinition childDef = child as PolicyDefinition;
                  
                        // A child definition is processed only once per pass: definitions holds
                        // every definition already committed, keyed by id.
                        if (childDef.Id == null || !definitions.ContainsKey(childDef.Id))
                        {
                            DefModifications modes = childDef.ModificationsDescriptor;
                            // The modifications descriptor is detached before CommitDef_ and put
                            // back afterwards, so the commit does not write the added, edited and
                            // removed items itself; they become statements below with ids assigned
                            // here.
                            childDef.ModificationsDescriptor = null;

                            if (childDef.Id == null)
                            {
                                //create new definition
                                childDef = CreateDef_(dbManager, childDef, false, ulong.MaxValue, true);
                            }
                          
                            //commit definition
                            childDef = CommitDef_(childDef, release, force, dbManager, true);
                          
                            obj.Children[key] = childDef;
                            
                            // New item ids continue from the highest id already stored for this
                            // definition; for example, with a stored maximum of 7 the first added
                            // item gets 8 and the next gets 9.
                            defMaxItemId = GetDefItemMaxId_(dbManager, childDef.Id);
                            
                            foreach (DefItem addedItem in modes.AddedItems)
                            {
                                addedItem.LastSaved = GetUniversalTime_();
                                itemToSave = DefItem.CreateDefItem(++defMaxItemId, addedItem, childDef, addedItem.BuiltIn);
                                insertStatements.Add(GetDefItemInsert_(dbManager.QueryBuilder, itemToSave, childDef.Id, childDef.Revision, DefItemActions.ADD));
                                handledItems.Add(childDef.Id + "-" + itemToSave.Id, addedItem);
                            }

                            // The value stored next to the definition is the next free item id,
                            // which is one past the last id given out in the loop above, so later
                            // items of this definition do not reuse an id.
                            definitions[childDef.Id] = new KeyValuePair<Caltavex.Common.Policy.Inspector.PolicyDefinition, ulong>(childDef, ++defMaxItemId);
                            
                            foreach (DefItem editedItem in modes.EditedItems)
                            {
                                editedItem.LastSaved = GetUniversalTime_();
                                // An edit marks the current row as no longer the last one and
                                // inserts a new row with the definition's revision, so earlier
                                // revisions stay readable.
                                updateStatements.Add(GetDefItemUpdate_(dbManager.QueryBuilder, editedItem.Id, childDef.Id));
                                insertStatements.Add(GetDefItemInsert_(dbManager.QueryBuilder, editedItem, childDef.Id, childDef.Revision, DefItemActions.EDIT));
                                handledItems.Add(childDef.Id + "-" + editedItem.Id, editedItem);
                            }

                            //remove statements
                            Dictionary<ulong, Caltavex.Utils.DB.IDeleteWhere> deleteStatements = new Dictionary<ulong, Caltavex.Utils.DB.IDeleteWhere>();
                            Dictionary<ulong, UInt32> revisions = new Dictionary<ulong, uint>();
                            // DeleteDefItem_ receives the revision of the committed child
                            // definition so that the removal rows are written under that revision.
                            revisions.Add(Convert.ToUInt64(childDef.Id), Convert.ToUInt32(childDef.Revision));

                            foreach (DefItem removedItem in modes.RemovedItems)
                            {
                                DeleteDefItem_(removedItem, updateStatements, insertStatements, deleteStatements, true, revisions, dbManager);
                                handledItems.Add(childDef.Id + "-" + removedItem.Id, removedItem);
                            }

                            // Delete statements are collected by id into a dictionary so each is
                            // issued once, then sent as one bulk delete; with no removals no
                            // delete is issued.
                            if (deleteStatements.Keys.Count > 0)
                            {
                                Caltavex.Utils.DB.IDeleteWhere[] deledeStatementsArray = new Caltavex.Utils.DB.IDeleteWhere[deleteStatements.Keys.Count];
                                deleteStatements.Values.CopyTo(deledeStatementsArray, 0);
                                dbManager.Delete(dbManager.QueryBuilder.BulkDelete(deledeStatementsArray));
                            }

                            childDef.ModificationsDescriptor = modes;
                            // The descriptor is re-attached and then cleared, because its changes
                            // now exist as statements and must not be applied again.
                            childDef.ModificationsDescriptor.Clear();
                        }
                    }
                }
            }

            //Item section
            PolicyDefinition parentDef = null;
            
            // This is the first item of this definition met in the pass, so the definition is
            // committed once and its next free item id is read from the database.
            if (!definitions.ContainsKey(defId))
            {
                // The definition doesn't exist - create a new one.
                DefModifications backupModeForDef = obj.Definition.ModificationsDescriptor;
                // The descriptor is held back during the commit as for child definitions above and
                // restored afterwards, since the item is written below by its own statements.
                obj.Definition.ModificationsDescriptor = null;

                parentDef = CommitDef_(obj.Definition, release, force, dbManager, true);

                obj.Definition.ModificationsDescriptor = backupModeForDef;
              
                defMaxItemId = GetDefItemMaxId_(dbManager, defId);
                definitions[defId] = new KeyValuePair<Caltavex.Common.Policy.Inspector.PolicyDefinition, ulong>(parentDef, ++defMaxItemId);
            }
            else
            {
                parentDef = definitions[defId].Key;
                defMaxItemId = definitions[defId].Value;
                // Pointing the item at the definition committed earlier means its revision and
                // modification descriptor are the ones the inserts use.
                obj.Definition = parentDef; // Make sure we use the up to date definition + keep its mode descriptor
            }

            DefItemActions defItemAction = DefItemActions.EDIT;

            obj.LastSaved = GetUniversalTime_();
            itemToSave = obj;
                      
            // A clean item without an id can only have been added already through a definition's
            // AddedItems, which records the original object in handledItems; its id is recovered
            // from the "defId-itemId" key by reference match.
            if (!obj.IsDirty && obj.Id == null) // if obj is clean entry is already handled 
            {
                // find the item for the hash
                foreach (string key in handledItems.Keys)
                {
                    if (Object.ReferenceEquals(handledItems[key], obj))
                {
                        // In the save mode the ReferenceEquals function always finds a match - because of the lazy commit method.
                        // In the commit mode - ReferenceEquals can fail because of the recursive save by fetching operation.
                        // ,therefore, when ReferenceEquals fails, we return a new item with an Id.
                        string objId = key.Split('-')[1];
                      
                        // The id is the second part of the key; for key "12-5" the id is 5.
                        DefItem o = DefItem.CreateDefItem(Convert.ToUInt64(objId), obj, parentDef, obj.BuiltIn);
                        return o;
                    }
                }

                // Reaching this point means the clean, id-less item was not recorded in this pass,
                // which the save logic treats as an invalid state.
                throw new SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.GENERAL_ERROR, "Reached unexpected scenario - if an item is not dirty and has null id it must have been already saved");
            }
            else if (itemToSave.Id == null) // new item - create new Id and update handleItems
            {
                // The new item takes the stored next free id and the counter is moved on by one,
                // for example from 8 to 9, so the next new item of this definition gets 9.
                itemToSave = DefItem.CreateDefItem(defMaxItemId, obj, parentDef, obj.BuiltIn);
                definitions[defId] = new KeyValuePair<Caltavex.Common.Policy.Inspector.PolicyDefinition, ulong>(definitions[defId].Key, ++defMaxItemId);
                defItemAction = DefItemActions.ADD;
            }
            else
            {
                // An existing item: its current row is flagged as no longer the last one before
                // the new revision row is inserted below.
                updateStatements.Add(GetDefItemUpdate_(dbManager.QueryBuilder, itemToSave.Id, defId));
            }

            insertStatements.Add(GetDefItemInsert_(dbManager.QueryBuilder, itemToSave, defId, parentDef.Revision, defItemAction));
            // The key uses the saved item's id, so a later call with the same "defId-itemId"
            // returns early at the top of the method.
            handledItems.Add(itemToSave.Definition.Id + "-" + itemToSave.Id, obj);

            // Update the relations between this item and its children:
            // delete old relations and store the new ones in the DB.
            ClearRelations_(itemToSave, dbManager);
            // Relations are cleared before they are set, so children removed from the item do not
            // keep stale relation rows.
            SetRelations_(itemToSave, itemToSave.Children, dbManager);

            obj.IsDirty = false;
            // Both the caller's object and the returned copy are marked clean; the copy may be a
            // different instance created by CreateDefItem.
            itemToSave.IsDirty = false;
            return itemToSave;
        }

        /// <summary>
        /// The entry is appended after a "$" separator only if none is present, so calling this
        /// twice does not add a second entry.
        /// </summary>
        private string EmbedEntryToPrivateField_(string privateField, string entry)
        {
            if (privateField.IndexOf("$") >= 0)
                return privateField;
            return privateField + "$" + entry;
        }

        private string ExtractEntryFromPrivateField_(string privateField)
        {
            // Takes the text after the last "$"; with no "$" LastIndexOf gives -1, so the whole
            // string is returned. For "abc$k1" the result is "k1".
            return privateField.Substring(privateField.LastIndexOf("$")+1);
        }

        private string RemoveEntryFromPrivateField_(string privateField)
        {
            // Strips the last "$" and what follows it; a string without "$" is returned unchanged.
            // For "abc$k1" the result is "abc".
            int stripIndex = privateField.LastIndexOf("$");
            if (stripIndex >= 0)
                return privateField.Substring(0,stripIndex);
            return privateField;
        }

        /// <summary>
        /// The import variant keys handledItems by the entry stored in PrivateInfo instead of
        /// "defId-itemId", because imported items may have no id yet and can be redirected to an
        /// existing database item.
        /// </summary>
        private DefItem PrepareDefItemImportStatements_(DefItem obj, IDictionary<object, KeyValuePair<Caltavex.Common.Policy.Inspector.PolicyDefinition, ulong>> definitions,
                                                        IDictionary<string, DefItem> handledItems, ArrayList insertStatements, ArrayList updateStatements, 
                                                        Caltavex.Utils.DB.DBManager dbManager, ImportSettingsMap importSettingsMap)
        {
            //En - this function recursively (in depth, from last child to first Def) creates insert and update
            //     statements according to the following logic:
            //     1. if item or def to be inserted already exists, use the existed item 
            //     2. according to the config params (attribute and user option), decide if to override existing item
            //     3. resolve the item parent(def or item) and it's relationship to this item (config param)
            //     4. creates needed insert and update statements according to the determined parent and relation

            //En - if this item was created before - that means it was overrided by another item, and so it
            //     should point to it
            if (handledItems.ContainsKey(ExtractEntryFromPrivateField_(obj.PrivateInfo)))
            {
                // An item that already has an id is kept; otherwise it is replaced by the item
                // recorded for the same entry, which can be the existing item that overrode it.
                if (obj.Id != null)
                    return obj;
                return handledItems[ExtractEntryFromPrivateField_(obj.PrivateInfo)];
            }

            DefItem existingItem = null;
            bool useExisting = false;
            // Decides from the definition's attributes and the import settings whether an item in
            // the database clashes with this one and whether it is used in place of the imported
            // one.
            CheckUseExistingItem_(obj, dbManager, importSettingsMap, out existingItem, out useExisting);
            //En - in case of 'useExisting' we don't need to handle the children, since it's options 
            //     are built-in, and therefore cannot contain changes in they children
            if (obj.Children != null && !useExisting)
            {
                //iterate over children and create or commit relevant ones
                List<string> keys = new List<string>(obj.Children.Keys);
                foreach (string key in keys)
                { 
                    // Handle items contained in the definition.
                    Caltavex.Common.Policy.Inspector.IDefItemNode child = obj.Children[key];
                    
                    if (child.ObjType == Caltavex.Common.Policy.Inspector.DefObjType.Item)
                    {
                        obj.Children[key] = PrepareDefItemImportStatements_(child as Caltavex.Common.Policy.Inspector.DefItem, definitions, handledItems, insertStatements, updateStatements, dbManager, importSettingsMap);
                    }
                }
            }
            
            object defId = obj.Definition.Id;
            ulong defMaxItemId = 0;
            
            PolicyDefinition parentDef = null;
            
            // The definition doesn't exist - create a new one.
            if (!definitions.ContainsKey(defId))
            {
                // When an existing item is reused, its definition is loaded by name from the
                // database rather than committed from the package.
                if (useExisting)
                {
                    //En - item to import overrides some other existing one, and the relationship parent of
                    //     this item, is a definition, which already exists in db
                    
                    parentDef = FetchPolicyDefinition_(dbManager, existingItem.Definition.Name);
                }
                else
                {
                    //En - the following algorithm takes the definition from the update package 
                    //     and updates it by inserting or updating new and existing entries 
                    //     as well as deleting removed ones
                    //     actual commit of the values into the sql occurs speratly below
                    PolicyDefinition importedDef = obj.Definition;
                                        
                    parentDef = FetchPolicyDefinition_(dbManager, obj.Definition.Id, null);
                    // The imported definition takes the stored revision before the commit, so
                    // CommitDef_ works from the current database revision.
                    importedDef.Revision = parentDef.Revision;

                    DefModifications backupModeForDef = importedDef.ModificationsDescriptor;
                    importedDef.ModificationsDescriptor = null;

                    // The commit is called with release false and force true.
                    parentDef = CommitDef_(importedDef, false, true, dbManager, true);

                    importedDef.ModificationsDescriptor = backupModeForDef;
                }

                defMaxItemId = GetDefItemMaxId_(dbManager, defId);
                // The next free id is one past the stored maximum, as in the save path.
                definitions[defId] = new KeyValuePair<Caltavex.Common.Policy.Inspector.PolicyDefinition, ulong>(parentDef, ++defMaxItemId);
            }
            else
            {
                parentDef = definitions[defId].Key;
                defMaxItemId = definitions[defId].Value;
                // Later items of an already handled definition share the committed instance and
                // its id counter.
                obj.Definition = parentDef; // Make sure we use the up to date definition + keep mode descriptor
            }

            DefItemActions defItemAction = DefItemActions.EDIT;
            obj.LastSaved = GetUniversalTime_();

            DefItem itemToSave = obj;

            if (existingItem != null)
            {
                if (useExisting)
                {
                    //En - in case client wants to use existing item, we don't need to create a new statements
                    //     for this item, since it's already in the db in the state client wants to
                    itemToSave = existingItem;
                }
                else
                {
                    // Overriding keeps the existing item's id but takes the imported content; the
                    // current row is flagged as no longer the last before the new row is inserted.
                    itemToSave = DefItem.CreateDefItem(existingItem.Id, obj, obj.Definition, obj.BuiltIn);
                    updateStatements.Add(GetDefItemUpdate_(dbManager.QueryBuilder, itemToSave.Id, defId));
                }
            }
            else
            {
                // new item - create new Id and update handleItems
                if (itemToSave.Id == null)
                {
                    itemToSave = DefItem.CreateDefItem(defMaxItemId, obj, parentDef, obj.BuiltIn);
                    // A new item without an id takes the next free id and advances the counter; an
                    // item that already carries an id keeps it but is still inserted as an ADD.
                    definitions[defId] = new KeyValuePair<Caltavex.Common.Policy.Inspector.PolicyDefinition, ulong>(definitions[defId].Key, ++defMaxItemId);
                }
                defItemAction = DefItemActions.ADD;
            }
            
            // Add throws on a duplicate key; the check at the top of the method makes sure each
            // entry reaches this point only once.
            handledItems.Add(ExtractEntryFromPrivateField_(obj.PrivateInfo), itemToSave);
            
            // PrivateInfo is saved because the entry suffix is stripped for the stored row and
            // must be restored on the returned item so later lookups by entry still work.
            string backup = obj.PrivateInfo;
            if (!useExisting)
            {
                // The "$entry" suffix is an import-time key only, so it is removed from the value
                // that is written.
                itemToSave.PrivateInfo = RemoveEntryFromPrivateField_(itemToSave.PrivateInfo);
                insertStatements.Add(GetDefItemInsert_(dbManager.QueryBuilder, itemToSave, defId, parentDef.Revision, defItemAction));
                
                //En - Update the relations between this item and its children:
                //     delete old relations and store the new ones in the DB.
                ClearRelations_(itemToSave, dbManager);
                SetRelations_(itemToSave, itemToSave.Children, dbManager);
            }
            obj.IsDirty = false;
            itemToSave.IsDirty = false;
            // The restored value is taken from obj, so when itemToSave is the existing item it now
            // carries the imported item's entry.
            itemToSave.PrivateInfo = backup;
            return itemToSave;
        }

        /// <summary>
        /// Sets existingItem to a clashing database item, if any, and useExisting to true only when
        /// that item should be reused instead of writing the imported one.
        /// </summary>
        private void CheckUseExistingItem_(DefItem item, 
                                            Caltavex.Utils.DB.DBManager dbManager, ImportSettingsMap importSettingsMap, 
                                            out DefItem existingItem, out bool useExisting)
        {
            existingItem = null;
            useExisting = false;
            object defId = item.Definition.Id;
            DefinitionAttributes defAtts = GetDefAttributes_(defId);
            // An item that already has an id only looks for a match by id, and only when the
            // definition uses predefined ids; name and value checks are skipped.
            if (item.Id != null)
            {
                //En - the id can only be predefined, so there is no need to check
                if ((defAtts & DefinitionAttributes.PreDefinedIds) != 0)
                {
                    //En - if the item id is pre-defined, and we can't fetch the item from it
                    //     That means that it still doesn't exist, and we should create it
                    //     with the given id. Therefore we can return from here 'null' as
                    //     existing item
                    existingItem = FetchDefItem_(dbManager, item.Definition, item.Id, null, false, false);
                    // When no stored item has the predefined id the item is created with that id;
                    // when one exists it is reused.
                    useExisting = (null != existingItem);
                }
                return;
            }
            //En - using built-in items for non-specifified ids (like url category)
            //     seems to be one of the temporary roads we chose to get round the ids problems

            //En - if (this definition) & UNIQUE_ITEM_NAMES != 0 - and there exists an item in db with the same
            //     name, return it as existing item, and set existingItem to true if the option
            //     for this item is hiding'/'overriding' - meaning 'change it according to backEnd'
            //     in case of '\'' - no changes are made
            //     if this definition allows identical name items and user wants to override this
            //     item, and we find identical item in db - return it as existing item, set 'useExisting' to true
            if (item.Name.Length > 0 && item.Name != "" && (defAtts & DefinitionAttributes.UniqueItemNames) != 0)
            {
                // Only the first matching id in checkAdd is used.
                IList<object> checkAdd = CheckNameExistsInDef_(defId, item.Name, dbManager);

                if (checkAdd.Count > 0)
                {
                    // fetchItem sets 'isDirty' to true
                    existingItem = FetchDefItem_(dbManager, item.Definition, checkAdd[0], null, false, true);

                    // The existing item is reused when the user chose override for the name clash,
                    // or when the stored item is built-in and the imported one is not.
                    if (importSettingsMap.GeneralSettings.GetItemNameCollisionAction(item.Definition.Id, item.Name) == ImportUIResults.NextOverride ||
                        //En - this item can be changed in any case, even if the user
                        //     does not wants to override existing items - because it's
                        //     a new built-in item
                        (existingItem.BuiltIn && !item.BuiltIn))
                    {
                        useExisting = true;
                    }
                }
            }

            //En - if (this definition) & UNIQUE_ITEM_NAMES != 0 - and there exists an item in db with the same
            //     value, return it as existing item, and set existingItem to true if the option
            //     for this item is hiding'/'overriding - meaning 'change it according to backEnd'
            //     in case of '\'' - no changes are made
            //     if this definition allows identical name items and user wants to override this
            //     item, and we find identical item in db - return it as existing item, set 'useExisting' to true
            if (item.Value.Length > 0 && (defAtts & DefinitionAttributes.UniqueItemValues) != 0)
            {
                UInt32 realRevision;
                // Values are compared without case, so values that differ only in case count as a
                // clash.
                IList<object> checkExisting = CheckValueExistsInDef_(defId, item.Value, CompareModes.IdenticalValuesWithoutCase, dbManager, out realRevision);
                
                if (checkExisting.Count > 0)
                {
                    // fetchItem sets 'isDirty' to true
                    existingItem = FetchDefItem_(dbManager, item.Definition, checkExisting[0], null, false, true);

                    if (importSettingsMap.GeneralSettings.GetItemValueCollisionAction(defId, item.Value) == ImportUIResults.NextOverride ||
                        //En - this item can be changed in any case, even if the user
                        //     does not wants to override existing items - because it's
                        //     a new built-in item
                        (existingItem.BuiltIn && !item.BuiltIn))
                    {
                        useExisting = true;
                    }
                }
            }
        }
     
        //En retrieves a DefItem with its relations, and stores childrenString in it if storeChildren is true
        private Caltavex.Common.Policy.Inspector.DefItem FetchDefItem_(Caltavex.Utils.DB.DBManager dbManager, object definitionId, object itemId,
                                                                    uint? revision, bool storeChildren, bool validate)
        {
            // Loads the definition by id, at the given revision, or the current non-archived one
            // when revision is null, then delegates.
            Caltavex.Common.Policy.Inspector.PolicyDefinition definition = FetchPolicyDefinition_(dbManager, definitionId, revision);

            return FetchDefItem_(dbManager, definition, itemId, revision, storeChildren, validate);
        }
        
        //En retrieves a DefItem with its relations, and stores childrenString in it if storeChildren is true
        private Caltavex.Common.Policy.Inspector.DefItem FetchDefItem_(Caltavex.Utils.DB.DBManager dbManager,
                                                                    Caltavex.Common.Policy.Inspector.PolicyDefinition definition, object itemId,
                                                                    uint? revision, bool storeChildren, bool validate)
        {

            // in order to get the select result by the same order they are gotten from fetchDefItems(), we use
            // a pre calculated order, and not the forth parmeter of select (order by)
            // also, in order to get the most updated DefItem in every case, we don't use the 'revision' as a parameter
            // since the policy is updated before we call FetchDefItem, we must ask for the biggest revision, in case
            // the revison of the inner item is smaller than the revision of the policy (which it isn't always).
            // if we would ask for the items exactly as of they 'revision', we might get the wrong image of this item
            IQueryBuilder builder = dbManager.QueryBuilder;
            IPredicate defIdAndItemidPredicate = null;
            IPredicate idPred;
            // Without a revision the predicate asks for the current row; with one it asks for the
            // row with the highest revision at or below it.
            if (revision == null)
            {
                defIdAndItemidPredicate = GetDefinitionIdsPred_(builder, definition.Id, new object[] { itemId }, true);
            }
            else
            {
                //En - each DefItem has it's own 'revision', which can't be greater than the 'revision' of it's definition
                //     but may be smaller
                
                //En - we build 'defitemidentifire' - consists of defId and itemId and revision <= {given revision}
                //     this is necessary for the nested 'revision<= {given revision}' clause
                idPred = PredicateUtils.CombinePredicates(builder,
                                                            builder.BinaryPred(BinOperators.LessThanOrEqualsTo,
                                                                                builder.ColumnName(PoliciesTablesColumns.Revision.ToString()),
                                                                                builder.Value(revision)),
                                                            GetDefinitionIdsPred_(builder, definition.Id, new object[] { itemId }, false),
                                                            BinOperators.And);

                //En - get the maximum revision of a field from this kind which isn't bigger than the given 'revision'
                //     [hint - we aren't handling defId and ItemId which are also prefixes for the 'defitemidentifires' 
                //             the returned revDef isn't used anywhere, and we need it only for the next clause]
                IColumnName revDef = builder.ColumnName(PoliciesTablesColumns.Revision.ToString());
                // A subquery for the highest item revision not above the given one; the outer
                // predicate then selects the row at exactly that revision. For rows at revisions
                // 2, 5 and 9 and a request for 7, row 5 is returned.
                ISelect revItem = builder.Select(new IExpression[] { builder.FuncMax(revDef) }, fromDefItems_, idPred, null, null);

                //En - the function finds fieldws with given def id, and fielt id, 
                //     with revision that equals to the maximal revision of a definition item
                //     which isn't bigger than the given 'revision'
                //     (hint - maximal revision of a definition item can be bigger than a given revision, and is not bigger)
                //     in addition - it selects the defId and itemId from this previous clause
                defIdAndItemidPredicate = PredicateUtils.CombinePredicates(builder,
                                                                            builder.BinaryPred(BinOperators.EqualsTo,
                                                                                                revDef,
                                                                                                revItem),
                                                                            GetDefinitionIdsPred_(builder, definition.Id, new object[] { itemId }, false),
                                                                            BinOperators.And);

            }
            ISelect select = builder.Select(allDefItemsColumns_, fromDefItems_, defIdAndItemidPredicate, null, null);
            DefItem item = null;
            string children = null;
            using (DataTable selectResult = dbManager.Select(select))
            {
                if (selectResult.Rows.Count == 0)
                {
                    // When validate is false a missing item returns null so callers can test for
                    // it; otherwise it is an error.
                    if (!validate)
                        return null;

                    tracer_.Error("_FetchDefItem failed to find an item for id {0}, defId {1}", itemId, definition.Id);
                    throw new SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.OBJECT_NOT_EXIST);
                }

                // One definition id, item id and revision should match one row; more than one is
                // reported as a duplicate.
                if (selectResult.Rows.Count > 1) // should'nt get here
                {
                    tracer_.Error("_FetchDefItem found {0} items for id {1}, defId {2}. The Select statement was: {3}", selectResult.Rows.Count, itemId, definition.Id, select.ToString());
                    throw new SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.DUPLICATE_OBJ);
                }

                DataRow sampleRow = selectResult.Rows[0];

                item = InitDefItem_(sampleRow[PoliciesTablesColumns.Id.ToString()], Convert.ToString(sampleRow[PoliciesTablesColumns.Info.ToString()]), definition, Convert.ToBoolean(sampleRow[ PoliciesTablesColumns.BuiltIn.ToString() ]), dbManager);
                // The fetched item is marked clean whatever InitDefItem_ set, so it is not written
                // back by a later save unless changed.
                item.IsDirty = false; //En - regardingly of how this item was initiated in InitDefItem_

                children = Convert.ToString(sampleRow[PoliciesTablesColumns.Children.ToString()]);
                if (storeChildren)
                {
                    item.ChildrenString = children;
                }
            }
            // Children are loaded at the revision recorded in each relation only when the parent
            // was loaded at a specific revision; otherwise their current rows are used.
            return AttachItemChildren_(item, children, revision.HasValue, storeChildren, dbManager);

        }

        private Caltavex.Common.Policy.Inspector.DefItem AttachItemChildren_(Caltavex.Common.Policy.Inspector.DefItem parent, string childrenStr,
                                                                            bool applyRevision, bool storeChildren,
                                                                            Caltavex.Utils.DB.DBManager dbManager)
        {
            IDictionary<string, Caltavex.Common.Policy.Inspector.DefinitionEntry> relations = Caltavex.Common.Policy.Inspector.DefinitionRelationParsers.ParseChildrenString(childrenStr);
            uint? revision;
            revision = null;
            foreach (string itemPath in relations.Keys)
            {
                Caltavex.Common.Policy.Inspector.DefinitionEntry entry = relations[itemPath];
                if (applyRevision)
                    revision = entry.DefRevision;

                // Attach the child to its parent based on the ItemId field (if it's a definition - this field is null).
                if (entry.ItemId != null)
                {
                    // Each child item is fetched with validate true, so a relation to a missing
                    // item throws instead of adding a null child.
                    parent.Children.Add(itemPath, FetchDefItem_(dbManager, entry.DefId, entry.ItemId, revision, storeChildren, true));
                }
                else
                {
                    parent.Children.Add(itemPath, FetchPolicyDefinition_(dbManager, entry.DefId, revision));
                }
            }
            return parent;
        }
        
        private Caltavex.Utils.DB.ISelect CreateSelectByDefIdAndRevision_(Caltavex.Utils.DB.DBManager dbManager, ulong defId, uint revision)
        {
            Caltavex.Utils.DB.IQueryBuilder builder = dbManager.QueryBuilder;
            
            // Search for the entries in the database based on the given defId and revision.
            Caltavex.Utils.DB.IPredicate defIdPredicate = builder.BinaryPred(Caltavex.Utils.DB.BinOperators.EqualsTo, builder.ColumnName(PoliciesTablesColumns.DefId.ToString()), builder.Value(defId));
            Caltavex.Utils.DB.IPredicate revisionPredicate = builder.BinaryPred(Caltavex.Utils.DB.BinOperators.EqualsTo, builder.ColumnName(PoliciesTablesColumns.Revision.ToString()), builder.Value(revision));
            // Selects every item row written at exactly this revision of the definition, which is
            // how the changes of that revision are found.
            Caltavex.Utils.DB.IPredicate wherePredicate = builder.BinaryPred(Caltavex.Utils.DB.BinOperators.And, defIdPredicate, revisionPredicate);
          
            Caltavex.Utils.DB.ISelect select = builder.Select(allDefItemsColumns_, fromDefItems_, wherePredicate, null, null);

            return select;
        }
		
        /// <summary>
        /// Turns each stored row into an add, edit or remove entry according to its action column;
        /// other action values are ignored.
        /// </summary>
        private Caltavex.Common.Policy.Inspector.DefModifications PopulateDefModifications_(System.Data.DataTable modifiedItems, Caltavex.Common.Policy.Inspector.PolicyDefinition result, 
                                                                                            Caltavex.Common.Policy.Inspector.DefModifications modifications,
                                                                                            Caltavex.Utils.DB.DBManager dbManager)
        {
            foreach (System.Data.DataRow row in modifiedItems.Rows)
            {
                DefItemActions action = (DefItemActions)Convert.ToInt32(row[PoliciesTablesColumns.Action.ToString()]);
                Caltavex.Common.Policy.Inspector.DefItem item = InitDefItem_(row[PoliciesTablesColumns.Id.ToString()], Convert.ToString(row[PoliciesTablesColumns.Info.ToString()]), result, Convert.ToBoolean(row[PoliciesTablesColumns.BuiltIn.ToString()]), dbManager);
                // Rows loaded here are marked clean so they are not seen as new changes.
                item.IsDirty = false;
              
                switch (action)
                {
                    case DefItemActions.ADD:
                        modifications.AddItem(item);
                        break;
                    case DefItemActions.EDIT:
                        modifications.EditItem(item);
                        break;
                    case DefItemActions.REMOVE:
                        modifications.RemoveItem(item);
                        break;
                }
            }

            return modifications;
        }
        
        internal Caltavex.Common.Policy.Inspector.PolicyDefinition FetchPolicyDefinitionCore_(Caltavex.Utils.DB.DBManager dbManager, object defId, uint? revision)
        {
            if (defId == null)
            {
                throw new SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.NULL_POINTER_ERROR, "Definition has null id");
            }
            Caltavex.Utils.DB.IQueryBuilder builder = dbManager.QueryBuilder;
            // Without a revision only the non-archived definition is wanted; with a revision, the
            // definition at exactly that revision.
            Caltavex.Utils.DB.IPredicate wherePredicate = revision == null ? GetIdNonArchivedPredicate_(builder, defId) : GetIdAndRevisionPredicate_(builder, defId, revision.Value);
            IList<Caltavex.Common.Policy.Inspector.PolicyDefinition> defs = GetAllDefs_(wherePredicate, dbManager);

            if (defs.Count == 0)
            {
                // no policy found
                return null;
            }

            // More than one match is only logged, and the first one is returned.
            if (defs.Count > 1) // should'nt get here
            {
                tracer_.Error("_FetchPolicyDefinition found {0} definitions with id {1}", defs.Count, defId);
            }
            
            // A null result from the core is turned into OBJECT_NOT_EXIST, so callers of this
            // method never get null.
            return defs[0]; // 'id' is unique
        }
        internal Caltavex.Common.Policy.Inspector.PolicyDefinition FetchPolicyDefinition_(Caltavex.Utils.DB.DBManager dbManager, object defId, uint? revision)
        {
            Caltavex.Common.Policy.Inspector.PolicyDefinition res = FetchPolicyDefinitionCore_(dbManager, defId, revision);
            if (res == null)
            {
                tracer_.Error("_FetchPolicyDefinition failed to find a definition with id {0}", defId);
                throw new SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.OBJECT_NOT_EXIST);
            }
            return res;

        }

        private Caltavex.Common.Policy.Inspector.PolicyDefinition FetchPolicyDefinition_(Caltavex.Utils.DB.DBManager dbManager, string defName)
        {
            // The name must be non-empty; a name with no non-archived definition throws
            // OBJECT_NOT_FOUND, and several matches are logged and the first is used.
            Caltavex.Utils.ArgumentGuard.NotNullOrEmpty(defName, "defName");
            Caltavex.Utils.DB.IQueryBuilder builder = dbManager.QueryBuilder;
            Caltavex.Utils.DB.IPredicate wherePredicate = GetNameNonArchivedPredicate_(builder, defName);
            IList<Caltavex.Common.Policy.Inspector.PolicyDefinition> defs = GetAllDefs_(wherePredicate, dbManager);

            if (defs.Count == 0)
            {
                tracer_.Error("_FetchPolicyDefinition failed to find a definition with name {0}", defName);
                throw new SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.OBJECT_NOT_FOUND);
            }
            if (defs.Count > 1) // should'nt get here
            {
                tracer_.Error("_FetchPolicyDefinition found {0} definitions with name {1}", defs.Count, defName);
            }

            return defs[0];
        }

        #endregion setInsertStatement/Update/Delete Var Methods

        #region getInsertStatement/Update/Delete Var Methods
        
        private Caltavex.Utils.DB.IInsert GetDefItemInsert_(Caltavex.Utils.DB.IQueryBuilder builder, Caltavex.Common.Policy.Inspector.DefItem item, object defId, UInt32 revision, DefItemActions action)
        {
            // The values follow the order of allDefItemsColumns_; the last value, true, marks the
            // inserted row as the last one, while GetDefItemUpdate_ sets that flag to false on the
            // current row.
            return builder.InsertFromValues(DEFINITION_ITEMS_TABLE_NAME_,
                                            allDefItemsColumns_, new IValue[] 
                                            { builder.Value(item.Id),
                                              builder.Value(defId), 
                                              builder.Value(item.Name), 
                                              builder.Value(item.Description),
                                              builder.Value(item.Value),
                                              builder.Value(((object)item).ToString()),
                                              builder.Value(Caltavex.Common.Policy.Inspector.DefinitionRelationParsers.GetChildrenString(item.Children)),
                                              builder.Value(item.BuiltIn),
                                              builder.Value((int)action),
                                              builder.Value(revision), 
                                              builder.Value(true)
                                              });
        }
        
        private Caltavex.Utils.DB.IUpdate GetDefItemUpdate_(Caltavex.Utils.DB.IQueryBuilder builder, object itemId, object defId)
        {
            System.Collections.IList cols = new ArrayList(DefinitionItemsTableColumnsCount);
            cols.Add(GetColumnAssignment_(PoliciesTablesColumns.Last, false));
            // Sets the last flag to false on the current row of this item; it is meant to run
            // before the insert of its new row.
            return builder.UpdateFromValues(DEFINITION_ITEMS_TABLE_NAME_, cols, GetDefinitionIdsPred_(builder, defId, new object[] { itemId }, true));
        }
        
        private Caltavex.Utils.DB.IDeleteWhere GetPolicyRelationsDelete_(object policyId, Caltavex.Utils.DB.IQueryBuilder builder)
        {   
            ArrayList predicates = new ArrayList();

            // Deletes every relation whose parent is this definition.
            predicates.Add(Caltavex.Utils.DB.PredicateUtils.CreateEqualsPredicate(builder, DefinitionRelationsColumns.ParentType.ToString(), ((int)DefObjType.Def)));
            predicates.Add(Caltavex.Utils.DB.PredicateUtils.CreateEqualsPredicate(builder, DefinitionRelationsColumns.ParentId.ToString(), policyId));

            Caltavex.Utils.DB.IPredicate predicate = Caltavex.Utils.DB.PredicateUtils.CombinePredicates(builder, predicates, BinOperators.And);
            
            return builder.DeleteWhere(DEFINITION_RELATIONS_TABLE_NAME_, predicate);
        }

        private Caltavex.Utils.DB.IDeleteWhere GetDefItemRelationsDelete_(object itemId, object defId, Caltavex.Utils.DB.IQueryBuilder builder)
        {
            ArrayList predicates = new ArrayList();

            // Item relations are matched on item id and containing definition id, because item ids
            // are only unique within one definition.
            predicates.Add(Caltavex.Utils.DB.PredicateUtils.CreateEqualsPredicate(builder, DefinitionRelationsColumns.ParentType.ToString(), ((int)DefObjType.Item)));
            predicates.Add(Caltavex.Utils.DB.PredicateUtils.CreateEqualsPredicate(builder, DefinitionRelationsColumns.ParentId.ToString(), itemId));
            predicates.Add(Caltavex.Utils.DB.PredicateUtils.CreateEqualsPredicate(builder, DefinitionRelationsColumns.ParentContainerId.ToString(), defId));

            Caltavex.Utils.DB.IPredicate predicate = Caltavex.Utils.DB.PredicateUtils.CombinePredicates(builder, predicates, BinOperators.And);
            
            return builder.DeleteWhere(DEFINITION_RELATIONS_TABLE_NAME_, predicate);
        }
        #endregion getInsertStatement/Update/Delete Var Methods
     }
}
