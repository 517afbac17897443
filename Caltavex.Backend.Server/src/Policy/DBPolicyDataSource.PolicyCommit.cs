/*
 * Commits, creates and archives policies and policy definitions in the policy database, building
 * every query through the DB manager's query builder. Policy commits archive the current
 * non-archived row and insert a copy with the next revision, so older revisions stay as archived
 * rows. Definition deletion does not run its writes: it adds update and insert statements to
 * caller-supplied lists and shares a per-id revision map, so one definition archived twice in a
 * batch keeps a single revision. Other helpers find item ids by name or value, read relation rows,
 * parse a policy's publish configuration and hold a fixed table of definition attributes keyed by
 * id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Xml;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// This class provides an access to the Policy Database.
    /// </summary>
    public partial class DBPolicyDataSource : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, IDisposable, IDefinitionToRevisionDS
    {
        #region Service initialization functions

        /// <summary>
        /// Puts each name into an IN predicate over the Name column, ANDs it with the caller's
        /// where predicate and hands the combined filter to GetAllPolicies_, which does the actual
        /// loading.
        /// </summary>
        private DlpPolicy[] GetPolicies_(IList policyNames, bool loadBody, IFromClause[] from, DBManager dbManager, IPredicate where, params object[] excluded)
        {
            IQueryBuilder qb = dbManager.QueryBuilder;

            // Each name is added as a query value rather than as SQL text, and the set of values
            // feeds the IN predicate below.
            ArrayList valueArgs = new ArrayList(policyNames.Count);
            foreach (string name in policyNames)
            {
                valueArgs.Add(qb.Value(name));
            }

            IBinaryPred namePred = qb.BinaryPred(BinOperators.In, qb.ColumnName(PoliciesTablesColumns.Name.ToString()), qb.Set(valueArgs));

            return GetAllPolicies_(loadBody, from, PredicateUtils.CombinePredicates(qb, where, namePred, BinOperators.And), dbManager, excluded);
        }

        
        /// <summary>
        /// Rejects stale revisions and name clashes, then commits each body's definitions. It then
        /// archives the current row and inserts a copy at revision + 1. Example: with stored
        /// revision 4, a caller holding revision 3 without force gets PolicyIsModified carrying 4,
        /// while revision 4 passes and the new row gets 5.
        /// </summary>
        private DlpPolicy CommitPolicy_(DlpPolicy policy, bool release, bool force, DBManager policiesDbManager, bool importing, ImportSettingsMap importSettingsMap, out IDictionary<string, string> oldToNewEntries)
        {
            #region Precondition checks

            // The out parameter is assigned first so it is set even when a later check throws. It
            // stays null when no body has definitions.
            oldToNewEntries = null;

            if (policy == null)
            {
                throw new ArgumentNullException("policy");
            }

            #endregion

            ValidateId_(policy.Id);

            IQueryBuilder qb = policiesDbManager.QueryBuilder;
            // Reads the revision and name of the non-archived row. Column 0 is read as the
            // revision and column 1 as the name further down.
            ISelect selectRevision = qb.Select(revNameColumns_, fromPolicies_, GetIdNonArchivedPredicate_(qb, policy.Id), null, null);
            DataTable dataTable = policiesDbManager.Select(selectRevision);
            if (dataTable.Rows.Count == 0)
            {
                tracer_.Warning("CommitPolicy failed to find policy {0}", policy.Id);
                // An id that exists only as archived rows is reported as PolicyIsModified, and an
                // id with no rows at all as PolicyNotFound.
                if (IsPolicyIdArchived_(policy.Id, policiesDbManager))
                {
                    throw new SOperationAbortedException(Errors.PolicyIsModified, string.Format("Policy id {0} has been archived", policy.Id));
                }
                throw new SOperationAbortedException(Errors.PolicyNotFound, policy.Id);
            }

            uint curRevision = Convert.ToUInt32(dataTable.Rows[0][0]);

            if (!force)
            {
                // Only an older revision is rejected; an equal or newer one is accepted. With
                // force set, the check is skipped entirely.
                if (policy.Revision < curRevision)
                {
                    tracer_.Warning("CommitPolicy failed to commit policy {0} with revision {1} because current revision is {2}", policy.Id, policy.Revision, curRevision);
                    throw new SOperationAbortedException(Errors.PolicyIsModified, curRevision);
                }
            }

            string currentName = Convert.ToString(dataTable.Rows[0][1]);
            // The name lookup runs only on a rename. Otherwise the policy's own row would count as
            // a clash with itself.
            if ((currentName != policy.Name) && IsPolicyNameUsed_(policy.Name, policiesDbManager))
            {
                tracer_.Warning("CommitPolicy failed to rename policy {0} to {1} because it is already used by another policy", policy.Id, policy.Name);
                throw new SOperationAbortedException(Errors.PolicyNameExists, policy.Name);
            }

            string feature = policy.GetFeaturesString();

            List<KeyValuePair<BasePolicyBody, int>> featureLevelList = new List<KeyValuePair<BasePolicyBody, int>>();

            int level;
            bool relationsRemoved = false;
            IDictionary<string, PolicyDefinition> newDefsHash;
            List<string> keys;

            // The level of each body is recorded here because the bodies are put back on the new
            // policy, at the same levels, once it has been saved.
            foreach (BasePolicyBody body in policy)
            {
                policy.GetBody(body.FeatureName, out level);
                featureLevelList.Add(new KeyValuePair<BasePolicyBody, int>(body, level));

                if (body.Definitions.Count > 0)
                {
                    foreach (PolicyDefinition definition in body.Definitions.Values)
                    {
                        //if it contains modifications then it's data has changed
                        //and we need to delete all it's existing relations
                        //later commit will create all the relevant relations
                        if (!(definition.ModificationsDescriptor.IsEmpty))
                        {
                            if (!relationsRemoved)
                            {
                                ClearRelations_(policy.Id, policiesDbManager);
                                relationsRemoved = true;
                            }
                        }
                    }


                    // The committed definitions come back keyed by name. They replace the body's
                    // entries and have their modifications cleared, so the returned policy shows
                    // them as unmodified.
                    newDefsHash = CommitDefsOfTrees_(body.Definitions, release, force, policiesDbManager, policy.Id, importing, importSettingsMap, out oldToNewEntries);

                    keys = new List<string>(newDefsHash.Keys);
                    foreach (string key in keys)
                    {
                        body.Definitions[key] = newDefsHash[key];
                        body.Definitions[key].ModificationsDescriptor.Clear();
                    }
                }

            }

            // The bodies string is saved to a local and cleared on the input policy before the
            // copy is made. The saved value goes into its own column of the insert, and the
            // caller's policy keeps the empty string.
            string bodiesString = policy.BodiesString;
            policy.BodiesString = string.Empty;

            DlpPolicy newPolicy = DlpPolicy.CreatePolicy(policy, policy.Id, curRevision + 1);
            newPolicy.LastSaved = GetUniversalTime_();

            IList columnAssignments = new ArrayList();
            // Archiving the current row has to run before the insert, because its predicate
            // matches the non-archived row for this id. Done after the insert, it would archive
            // the new revision too.
            columnAssignments.Add(GetColumnAssignment_(PoliciesTablesColumns.IsCheckedOut, false));
            columnAssignments.Add(GetColumnAssignment_(PoliciesTablesColumns.Feature, feature));
            columnAssignments.Add(GetColumnAssignment_(PoliciesTablesColumns.Archived, true));
            IUpdateFromValues updateCheckedOut = qb.UpdateFromValues(POLICIES_TABLE_NAME_, columnAssignments, GetIdNonArchivedPredicate_(qb, newPolicy.Id));
            policiesDbManager.Update(updateCheckedOut);

            // Values must follow the order of allPoliciesColumns_. The seventh value sits in the
            // slot CreatePolicy_ fills with checkout, so a commit without release writes true
            // there.
            IInsert insertPolicy = qb.InsertFromValues(POLICIES_TABLE_NAME_, allPoliciesColumns_, new IValue[] {
					qb.Value(newPolicy.Id), 
					qb.Value(newPolicy.Revision), 
					qb.Value(newPolicy.ToString(true)),
					qb.Value(newPolicy.BuiltIn),
					qb.Value(bodiesString),
					qb.Value(newPolicy.Name),
					qb.Value(!release),
					qb.Value(false),
					qb.Value(feature)
					});
            policiesDbManager.Insert(insertPolicy);

            // Associations are removed and then rebuilt from the new policy. If any of them
            // already exists, adding returns false and the commit fails with DBOperationFailure.
            RemoveAssociations_(policiesDbManager, newPolicy);

            if (!AddAssociationsToDb_(policiesDbManager, newPolicy))
            {
                throw SOperationAbortedException.WithFormat(Errors.DBOperationFailure, "Some of the associations already existed"); 
            }

            // Reattaches the bodies from the loop above with their recorded levels.
            foreach (KeyValuePair<BasePolicyBody, int> kvp in featureLevelList)
            {
                newPolicy.SetBody(kvp.Key, kvp.Value);
            }

            return newPolicy;
        }

        /// <summary>
        /// Creates every definition in the template's bodies, then inserts the policy row at a
        /// generated id and revision and adds its associations. The name must not already be used
        /// by a non-archived policy.
        /// </summary>
        private DlpPolicy CreatePolicy_(DlpPolicy templatePolicy, bool checkout, object idToUse, DBManager policiesDbManager)
        {
            if (templatePolicy == null)
            {
                throw new ArgumentNullException("templatePolicy");
            }

            IQueryBuilder qb = policiesDbManager.QueryBuilder;

            if (IsPolicyNameUsed_(templatePolicy.Name, policiesDbManager))
            {
                tracer_.Warning("Failed to create policy since its name '{0}' is already used", templatePolicy.Name);
                throw new SOperationAbortedException(Errors.PolicyNameExists, templatePolicy.Name);
            }

            ICollection<string> keys;
            ulong nextDefId;
            PolicyDefinition definition;
            foreach (BasePolicyBody body in templatePolicy)
            {
                if (body.Definitions.Count > 0)
                {
                    keys = new List<string>(body.Definitions.Keys);
                    // The start id is fetched once per body and post-incremented for each
                    // definition. Example: if GetMaxId_ returns 50, three definitions are passed
                    // to CreateDef_ as 50, 51 and 52.
                    nextDefId = GetMaxId_(fromDefinitions_, GetCustomDefIdConstraint_(qb),policiesDbManager);
                    foreach (string key in keys)
                    {
                        try
                        {
                            definition = body.Definitions[key];
                            // A null entry is replaced by an empty offline definition named after
                            // its key.
                            if (definition == null)
                            {
                                //it is legal to create a policy with empty non root definitions
                                definition = PolicyDefinition.CreateOfflineDefinition(false);
                                definition.Name = key;
                            }
                            definition = CreateDef_(policiesDbManager, definition, checkout, nextDefId++, true);
                            
                            // The entry is re-keyed by the name of the definition that CreateDef_
                            // returned.
                            body.Definitions.Remove(key);
                            body.Definitions[definition.Name] = definition;
                        }
                        catch (Exception)
                        {
                            // Definitions created before the failing one are not undone here; the
                            // key is logged and the exception is rethrown.
                            tracer_.Error("Failed to create Policy Definition with name {0}", key);
                            throw;
                        }
                    }
                }
            }

            string feature = templatePolicy.GetFeaturesString();

            string bodiesString = templatePolicy.BodiesString;
            templatePolicy.BodiesString = string.Empty;

            // An explicit idToUse is validated and used as given; otherwise the id is the highest
            // non-reserved id plus one.
            ulong newPolicyId = GenerateNextPolicyID_(idToUse, policiesDbManager, qb);

            // The generated id is always passed, so the revision continues after any rows already
            // stored for that id: if they reach revision 3 the policy starts at 4, otherwise at 0.
            uint newRevision = CalcNewPolicyStartRevision_(newPolicyId, policiesDbManager);

            DlpPolicy newPolicy = DlpPolicy.CreatePolicy(templatePolicy, newPolicyId, newRevision);
            newPolicy.IsPublished = true;
            newPolicy.LastSaved = GetUniversalTime_();

            IInsert insertNewPolicy = qb.InsertFromValues(POLICIES_TABLE_NAME_, allPoliciesColumns_, new IValue[] {
					qb.Value(newPolicy.Id), 
					qb.Value(newPolicy.Revision), 
					qb.Value(newPolicy.ToString(true)),
					qb.Value(newPolicy.BuiltIn),
					qb.Value(bodiesString),
					qb.Value(newPolicy.Name),
					qb.Value(checkout),
					qb.Value(false),
					qb.Value(feature)
					});
            policiesDbManager.Insert(insertNewPolicy);
            if (!AddAssociationsToDb_(policiesDbManager, newPolicy))
            {
                throw SOperationAbortedException.WithFormat(Errors.DBOperationFailure, "Some of the associations already existed");
            }

            // The bodies string was cleared so the copy was built without it. It is now restored
            // on the template and set on the returned policy.
            templatePolicy.BodiesString = bodiesString;
            newPolicy.BodiesString = bodiesString;
            return newPolicy;
        }


        /// <summary>
        /// Returns 0 for a null id or an id with no rows. Otherwise it returns one more than the
        /// highest revision stored for the id, archived rows included.
        /// </summary>
        private uint CalcNewPolicyStartRevision_(object idToUse, DBManager dbManager)
        {
            //if no id has been specified let the caller set the revision
            if (idToUse == null)
            {
                return 0;
            }

            ulong newId = ValidateId_(idToUse);
            IQueryBuilder qb = dbManager.QueryBuilder;
            ISelect selectRevision = qb.Select(revNameColumns_, fromPolicies_, GetMaxRevisionForIdPredicate_(qb, newId, fromPolicies_), null, null);
            using (DataTable revisionDataTable = dbManager.Select(selectRevision))
            {
                if (revisionDataTable.Rows.Count == 0)
                {
                    return 0;
                }
                DataRow row = revisionDataTable.Rows[0];
                // Example: if the highest stored revision is 7, the new policy starts at 8.
                return Convert.ToUInt32(row[PoliciesTablesColumns.Revision.ToString()]) + 1;
            }
        }

        /// <summary>
        /// Ids are kept below ReservedPolicyIds.ReservedIdsLowerLimit. Example: with limit L, a
        /// current maximum of L-2 gives L-1, and a maximum of L-1 or more throws.
        /// </summary>
        private ulong GenerateNextPolicyID_(object idToUse, DBManager policiesDbManager, IQueryBuilder builder)
        {
            if (idToUse != null)
            {
                return ValidateId_(idToUse);
            }
            ulong nextId = GetMaxId_(fromPolicies_, GetNonReservedPolicyIdConstraint_(builder), policiesDbManager);
            if (nextId >= ReservedPolicyIds.ReservedIdsLowerLimit - 1)
            {
                string msg = "Cannot create additinal policies. The allowed range for policy ids is exceeded";
                tracer_.Error(msg);
                throw new SOperationAbortedException(Errors.DBOperationFailure, msg);
            }
            return nextId + 1;

        }

        /// <summary>
        /// Reads the publish configuration column for the id, without the non-archived filter. A
        /// null or DBNull value gives an empty configuration; otherwise the stored XML is parsed
        /// into a dictionary.
        /// </summary>
        private IConfiguration GetPublishConfig_(DBManager publishingDbManager, object policyId)
        {
            #region Precondition checks

            if (publishingDbManager == null)
            {
                throw new ArgumentNullException("publishingDbManager");
            }

            #endregion

            // SOperationAbortedException passes through unchanged. Any other exception, such as an
            // XmlException from malformed stored XML, is logged and wrapped as DBOperationFailure.
            try
            {
                ValidateId_(policyId);

                IQueryBuilder qb = publishingDbManager.QueryBuilder;
                ISelect selectPublishConfig = qb.Select(publishConfigColumn_, fromPolicies_, GetIdPredicate_(qb, policyId), null, null);
                DataTable dataTable = publishingDbManager.Select(selectPublishConfig);
                if (dataTable.Rows.Count == 0)
                {
                    tracer_.Warning("Could not find policy {0} ({1})", policyId);
                    throw new SOperationAbortedException(Errors.PolicyNotFound, policyId);
                }

                object settingsElements = dataTable.Rows[0][0];
                if (settingsElements == null || settingsElements is DBNull)
                {
                    return new ReadWriteMemoryConfiguration();
                }
                else
                {
                    XmlDocument configXmlDoc = new XmlDocument();
                    configXmlDoc.LoadXml(Convert.ToString(settingsElements));
                    IDictionary ht = new HybridDictionary(2);
                    ConfigurationUtils.FillItemsFromXml(ht, configXmlDoc.DocumentElement);
                    return new ReadWriteMemoryConfiguration(ht);
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GetPublishConfig failed");
                throw SOperationAbortedException.FromException(ex, Errors.DBOperationFailure);
            }
        }

        /// <summary>
        /// Selects the id and revision of every non-archived row in the definitions table, using
        /// the policy table's column names.
        /// </summary>
        private ISelect GetSelectNonArchivedDefinitions_(DBManager dbManager)
        {
            IQueryBuilder qb = dbManager.QueryBuilder;

            IColumnName idName = qb.ColumnName(PoliciesTablesColumns.Id.ToString());
            IColumnName revName = qb.ColumnName(PoliciesTablesColumns.Revision.ToString());
            return qb.Select(new IColumnName[] { idName, revName }, new IFromClause[] { qb.FromClause(POLICY_DEFINITIONS_TABLE_NAME_) }, qb.BinaryPred(BinOperators.Equals, qb.ColumnName(PoliciesTablesColumns.Archived.ToString()), qb.Value(false)), null, null);

        }

        /// <summary>
        /// Maps each definition id to its revision. If an id appears in more than one row, the last
        /// row read wins.
        /// </summary>
        private Dictionary<ulong, uint> ConvertNonArchivedDefinitionsToDictionary_(DataTable nonArchivedDefinitions)
        {
            Dictionary<ulong, uint> definitions = new Dictionary<ulong, uint>();

            foreach (DataRow row in nonArchivedDefinitions.Rows)
            {
                definitions[Convert.ToUInt64(row[PoliciesTablesColumns.Id.ToString()])] = Convert.ToUInt32(row[PoliciesTablesColumns.Revision.ToString()]);
            }
            return definitions;
        }

        #endregion
     
        /// <summary>
        /// Returns None for ids not in the table. It relies on InitDefAttributes_ having filled
        /// defAttributes_.
        /// </summary>
        private DefinitionAttributes GetDefAttributes_(object defId)
        {
            DefinitionAttributes ret = DefinitionAttributes.None;
            ulong uintId = ValidateId_(defId);
            if (defAttributes_.ContainsKey(uintId))
            {
                ret = defAttributes_[uintId];
            }

            return ret;
        }

        /// <summary>
        /// Each call replaces the table with a new dictionary, so earlier entries are discarded.
        /// Some entries combine UniqueItemValues with PreDefinedIds.
        /// </summary>
        private void InitDefAttributes_()
        {
            defAttributes_ = new Dictionary<ulong, DefinitionAttributes>();

            defAttributes_[1073741824ul] = DefinitionAttributes.UniqueItemValues;
            defAttributes_[1073741825ul] = DefinitionAttributes.UniqueItemNames;
            defAttributes_[1073741848ul] = DefinitionAttributes.UniqueItemValues;
            defAttributes_[1073741826ul] = DefinitionAttributes.UniqueItemValues | DefinitionAttributes.PreDefinedIds;
            defAttributes_[1073741828ul] = DefinitionAttributes.UniqueItemValues;
            defAttributes_[1073741829ul] = DefinitionAttributes.UniqueItemValues;
            defAttributes_[1073741830ul] = DefinitionAttributes.UniqueItemValues;
            defAttributes_[1073741831ul] = DefinitionAttributes.UniqueItemValues;
            defAttributes_[1073741832ul] = DefinitionAttributes.UniqueItemValues | DefinitionAttributes.PreDefinedIds;
            defAttributes_[1073741833ul] = DefinitionAttributes.UniqueItemValues;
            defAttributes_[1073741834ul] = DefinitionAttributes.UniqueItemValues | DefinitionAttributes.PreDefinedIds;
            defAttributes_[1073741836ul] = DefinitionAttributes.UniqueItemNames;
            defAttributes_[1073741838ul] = DefinitionAttributes.UniqueItemNames;
            defAttributes_[1073741840ul] = DefinitionAttributes.UniqueItemNames;
            defAttributes_[1073741842ul] = DefinitionAttributes.UniqueItemNames;
            defAttributes_[1073741850ul] = DefinitionAttributes.UniqueItemNames;
            defAttributes_[1073741847ul] = DefinitionAttributes.UniqueItemNames;
            defAttributes_[1073741849ul] = DefinitionAttributes.UniqueItemValues;
        }


        #region Note only DBPolicyDataSource related functions

        /// <summary>
        /// Empties a leaf definition by removing all of its items
        /// </summary>
        private void EmptyLeafDef_(DBManager dbManager, PolicyDefinition def)
        {
            // Unlike DeleteDef_, which queues its statements, this runs the delete of all the
            // definition's items at once.
            IQueryBuilder qb = dbManager.QueryBuilder;
            IDelete deleteItems = qb.DeleteWhere(DEFINITION_ITEMS_TABLE_NAME_, GetDefinitionIdsPred_(qb, def.Id, null, false));
            dbManager.Delete(deleteItems);
        }

        /// <summary>
        /// Returns false and queues nothing for built-in definitions, definitions allowing only
        /// direct deletion and definitions with dependants. Otherwise it queues an archive update
        /// and an archived copy, and deletes the items. The statements added to the lists are not
        /// run by this method.
        /// </summary>
        private bool DeleteDef_(PolicyDefinition def, ArrayList updateStatements, ArrayList insertStatements, IDictionary<ulong, IDeleteWhere> relationIdToDeleteStatement, bool lazyDependantsCheck, IDictionary<ulong, uint> defIdToRevision, DBManager dbManager)
        {
            //Check to see that def is not builtin, was outputted on commit and has no children
            if (def.BuiltIn)
            {
                return false;
            }

            if (def.AllowOnlyDirectDeletion)
            {
                return false;
            }

			ValidateId_(def.Id);
            if (DefHasDependants_(def.Id, dbManager, relationIdToDeleteStatement, lazyDependantsCheck))
            {
                return false;
            }

            IQueryBuilder qb = dbManager.QueryBuilder;

            uint revision = def.Revision;

            ulong defId = Convert.ToUInt64(def.Id);
            // The first time an id is seen in a batch, its stored revision plus one is recorded.
            // Later calls reuse that value. Example: stored revision 7 gives 8 for every statement
            // about that definition in the batch.
            if (!defIdToRevision.ContainsKey(defId))
            {
                revision = FetchPolicyDefinition_(dbManager, defId, null).Revision + 1;

                defIdToRevision.Add(defId, revision);
            }
            else
            {
                revision = defIdToRevision[defId];
            }

            IList columnAssignments = new ArrayList();
            columnAssignments.Add(GetColumnAssignment_(PoliciesTablesColumns.IsCheckedOut, false));
            columnAssignments.Add(GetColumnAssignment_(PoliciesTablesColumns.Feature, ""));
            columnAssignments.Add(GetColumnAssignment_(PoliciesTablesColumns.Archived, true));
            IUpdateFromValues updateCheckedOut = qb.UpdateFromValues(POLICY_DEFINITIONS_TABLE_NAME_, columnAssignments,
                GetIdNonArchivedPredicate_(qb, defId));
            updateStatements.Add(updateCheckedOut);

            IInsert insertStatement = qb.InsertFromValues(POLICY_DEFINITIONS_TABLE_NAME_, allDefinitionsColumns_, new IValue[] {
					qb.Value(defId), 
					qb.Value(revision),
					qb.Value(def.ToString(true)),
					qb.Value(def.Name + "-Archived-" + DateTime.UtcNow.Ticks.ToString()), //match with Name unique constraint
					qb.Value(false),
					qb.Value(def.BuiltIn),
					qb.Value(true),
					qb.Value(string.Empty)
					});
            // The archive update goes to updateStatements and the copy to insertStatements; the
            // caller decides the order in which the two lists run.
            insertStatements.Add(insertStatement);

            // Items are fetched in pages of 5000, with offset growing by one per fetch, until
            // moreToCome is false. Each item is deleted with the same lists and revision map.
            uint offset = 0;
            bool moreToCome = true;
            IList<DefItem> itemsToDelete;
            while (moreToCome)
            {
                itemsToDelete = FetchAllLastItems_(dbManager, def, offset++, 5000, false, null, out moreToCome);
                foreach (DefItem item in itemsToDelete)
                {
                    DeleteDefItem_(item, updateStatements, insertStatements, relationIdToDeleteStatement, true, defIdToRevision, dbManager);
                }
            }

            return true;
        }

        /// <summary>
        /// Walks an item's subtree recursively, merging each item's relation rows into relations
        /// and recording the item under its definition id. A child definition is exported to a file
        /// only if its id is not yet a key, and that includes ids added as the definition of an
        /// exported item.
        /// </summary>
        private void ExportDefItem_(DefItem parent, DataTable relations, IDictionary<ulong, List<DefItem>> definitionHT, DBManager dbManager, string dirPath, IList<string> defsFileNames)
        {
            DataTable allRelationsForParent = GetRelationsForParent_(dbManager, parent.Id, parent.Definition.Id);
            relations.Merge(allRelationsForParent);

            ulong defId = Convert.ToUInt64(parent.Definition.Id);

            if (!definitionHT.ContainsKey(defId))
            {
                definitionHT.Add(defId, new List<DefItem>());
            }
            definitionHT[defId].Add(parent);

            foreach (IDefItemNode child in parent.Children.Values)
            {
                if (child.ObjType == DefObjType.Definition)
                {
                    PolicyDefinition def = (child as PolicyDefinition);

                    if (!definitionHT.ContainsKey(Convert.ToUInt64(def.Id)))
                    {
                        defsFileNames.Add(ExportDefinition_(def.Id, dirPath, dbManager));
                        // Registering the id with an empty list stops the same definition being
                        // exported again from another branch.
                        definitionHT.Add(Convert.ToUInt64(def.Id), new List<DefItem>());
                    }
                }
                else
                {
                    ExportDefItem_(child as DefItem, relations, definitionHT, dbManager, dirPath, defsFileNames);
                }
            }
        }

        /// <summary>
        /// Counts non-archived definitions with this name; any count above zero means the name is
        /// taken.
        /// </summary>
        private bool IsDefNameUsed_(string defName, DBManager dbManager)
        {
			if (defName == null)
			{
				throw new ArgumentNullException("defName");
			}

            IQueryBuilder qb = dbManager.QueryBuilder;
            ISelect selectCountDefName = qb.Select(new IExpression[] { qb.FuncCount(qb.ColumnName(PoliciesTablesColumns.Id.ToString())) }, fromDefinitions_, GetNameNonArchivedPredicate_(qb, defName), null, null);
            return Convert.ToInt64(dbManager.ExecuteScalar(selectCountDefName)) > 0;
        }

        /// <summary>
        /// ANDs the optional precondition with the definition-id and not-removed predicates. Ids
        /// come back as boxed Int32 values, so a stored id beyond Int32 range makes Convert.ToInt32
        /// throw OverflowException.
        /// </summary>
        private IList<object> GetDefItemIds_(object definitionId, IPredicate preCondition, DBManager dbManager)
        {
            if (definitionId == null)
            {
                throw new ArgumentNullException("definitionId");
            }

            ulong uintId = ValidateId_(definitionId);

            IQueryBuilder qb = dbManager.QueryBuilder;
            ArrayList andPreds = new ArrayList(3);
            if (preCondition != null)
            {
                andPreds.Add(preCondition);
            }
            andPreds.Add(GetDefinitionIdsPred_(qb, uintId, null, true));
            andPreds.Add(GetDefItemNotRemovedPred_(qb));

            IPredicate where = PredicateUtils.CombinePredicates(qb, andPreds, BinOperators.And);

            ISelect selectItemIds = qb.Select(idColumn_, fromDefItems_, where, null, null);

            IList<object> itemIds = null;
            using (DataTable itemsDataTable = dbManager.Select(selectItemIds))
            {
                itemIds = new List<object>(itemsDataTable.Rows.Count);
                foreach (DataRow itemRow in itemsDataTable.Rows)
                {
                    itemIds.Add(Convert.ToInt32(itemRow[PoliciesTablesColumns.Id.ToString()]));
                }
            }

            return itemIds;
        }

        /// <summary>
        /// Uses ExactCaseInsensitive comparison by default.
        /// </summary>
        private IList<object> CheckNameExistsInDef_(object definitionId, string name, DBManager dbManager)
        {
            return CheckNameExistsInDef_(definitionId, CompareModes.ExactCaseInsensitive, name, dbManager);
        }

        /// <summary>
        /// A null id is reported as PolicyNotFound rather than as ArgumentNullException.
        /// </summary>
        private IList<object> CheckNameExistsInDef_(object definitionId, CompareModes compareMod, string name, DBManager dbManager)
        {
            if (definitionId == null)
            {
                throw new SOperationAbortedException(Errors.PolicyNotFound, "Definition has null id");
            }

            ulong uintId = ValidateId_(definitionId);

            IQueryBuilder qb = dbManager.QueryBuilder;
            IPredicate namePred = GetComparePredicate_(qb, PoliciesTablesColumns.Name.ToString(), name, compareMod);
            return GetDefItemIds_(uintId, namePred, dbManager);
        }

        /// <summary>
        /// The revision is read from the stored definition in a separate query, before the item
        /// lookup runs.
        /// </summary>
        private IList<object> CheckValueExistsInDef_(object definitionId, string value, CompareModes compareMod, DBManager dbManager, out uint revision)
        {
            if (definitionId == null)
            {
                throw new SOperationAbortedException(Errors.PolicyNotFound, "Definition has null id");
            }

            ulong uintId = ValidateId_(definitionId);

            revision = FetchPolicyDefinition_(dbManager, uintId, null).Revision;
            IQueryBuilder qb = dbManager.QueryBuilder;
            IPredicate valuePred = GetComparePredicate_(qb, PoliciesTablesColumns.Value.ToString(), value, compareMod);
            return GetDefItemIds_(uintId, valuePred, dbManager);
        }

        /// <summary>
        /// Relation rows whose child is an item with this id inside the given definition.
        /// </summary>
        private DataTable GetRelationsForChild_(DBManager dbManager, object childId, object defId)
        {
            IQueryBuilder qb = dbManager.QueryBuilder;
            ArrayList whereExpressions = new ArrayList();
            whereExpressions.Add(PredicateUtils.CreateEqualsPredicate(qb, DefinitionRelationsColumns.ChildType.ToString(), (int)DefObjType.Item));
            whereExpressions.Add(PredicateUtils.CreateEqualsPredicate(qb, DefinitionRelationsColumns.ChildId.ToString(), childId));
            whereExpressions.Add(PredicateUtils.CreateEqualsPredicate(qb, DefinitionRelationsColumns.ChildContainerId.ToString(), defId));

            IPredicate where = PredicateUtils.CombinePredicates(qb, whereExpressions, BinOperators.And);

            ISelect selectRelations = qb.Select(allDefinitionRelationsColumns_, fromDefinitionRelations_, where, null, null);
            return dbManager.Select(selectRelations);
        }

        /// <summary>
        /// Relation rows whose child is a definition with this id, in any container.
        /// </summary>
        private DataTable GetRelationsForChild_(DBManager dbManager, object childId)
        {
            IQueryBuilder qb = dbManager.QueryBuilder;
            ArrayList whereExpressions = new ArrayList();
            whereExpressions.Add(PredicateUtils.CreateEqualsPredicate(qb, DefinitionRelationsColumns.ChildType.ToString(), (int)DefObjType.Definition));
            whereExpressions.Add(PredicateUtils.CreateEqualsPredicate(qb, DefinitionRelationsColumns.ChildId.ToString(), childId));

            IPredicate where = PredicateUtils.CombinePredicates(qb, whereExpressions, BinOperators.And);

            ISelect selectRelations = qb.Select(allDefinitionRelationsColumns_, fromDefinitionRelations_, where, null, null);
            return dbManager.Select(selectRelations);
        }

        /// <summary>
        /// Relation rows whose parent is an item with this id inside the given definition.
        /// </summary>
        private DataTable GetRelationsForParent_(DBManager dbManager, object parentId, object defId)
        {
            IQueryBuilder qb = dbManager.QueryBuilder;
            ArrayList whereExpressions = new ArrayList();
            whereExpressions.Add(PredicateUtils.CreateEqualsPredicate(qb, DefinitionRelationsColumns.ParentType.ToString(), (int)DefObjType.Item));
            whereExpressions.Add(PredicateUtils.CreateEqualsPredicate(qb, DefinitionRelationsColumns.ParentId.ToString(), parentId));
            whereExpressions.Add(PredicateUtils.CreateEqualsPredicate(qb, DefinitionRelationsColumns.ParentContainerId.ToString(), defId));

            IPredicate where = PredicateUtils.CombinePredicates(qb, whereExpressions, BinOperators.And);

            ISelect selectRelations = qb.Select(allDefinitionRelationsColumns_, fromDefinitionRelations_, where, null, null);
            return dbManager.Select(selectRelations);
        }

        #endregion
    }
}
