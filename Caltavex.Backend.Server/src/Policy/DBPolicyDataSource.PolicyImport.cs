/*
 * Imports policies into the policy database and provides the private helpers that read, archive
 * and associate stored policies. Each import runs in one serializable transaction. On a name clash
 * the import either skips and rolls back, or archives the existing policy and then inserts the new
 * one. Before committing, it reads the new policy back through GetPolicy_, so a policy that cannot
 * be read rolls back the whole import. A folder import also rebuilds definition items and their
 * parent/child links from exported files, and lets every export/import plugin take part before and
 * after the policy is committed. Reads go through ReadPolicy_, which upgrades the stored row and
 * replaces each definition with one fetched by id.
 */
namespace Caltavex.Backend.Server.Policy
{
	public partial class DBPolicyDataSource : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, System.IDisposable, Caltavex.Common.Policy.IDefinitionToRevisionDS
	{
		public void ImportLegacyPolicy(string filePath, Caltavex.Common.Policy.ImportSettingsMap importSettingsMap)
		{
			string localizedDescription;
			string copyright;
			string policyName;
			Caltavex.Common.Policy.DlpPolicyUtils.ReadLegacyPolicyFields(filePath, out localizedDescription, out copyright, out policyName);
			Caltavex.Utils.DB.DBManager dbManager = null;

			// Every exit, including the early returns after a rollback, passes through the finally
			// block, so the connection is always handed back to the factory.
			try
			{
				dbManager = dbMgrFactory_.AcquireConnectedDBManager();
				// Serializable isolation keeps the name check, any archiving, id generation and
				// the insert in one consistent view, so the name check cannot be invalidated by
				// another writer before commit.
				dbManager.StartTransaction(System.Data.IsolationLevel.Serializable);

				try
				{
					if (IsPolicyNameUsed_(policyName, dbManager))
					{
						Caltavex.Common.Policy.ImportUIResults collisionAction = 
							importSettingsMap.GeneralSettings.GetPolicyNameCollisionAction(policyName);
						// Any collision action other than Skip falls through and replaces the
						// existing policy.
						if (collisionAction == Caltavex.Common.Policy.ImportUIResults.Skip)
						{
							tracer_.Warning("A policy with the name ({0}) already exists " +
								"- we skip the import according to import settings", policyName);
							dbManager.Rollback();
							return;
						}
						Caltavex.Common.Policy.DlpPolicy policy = GetPolicy_(dbManager, policyName, false, true);

						// An existing built-in policy is never replaced by a legacy import,
						// whatever the collision setting says.
						if (policy.BuiltIn)
						{
							tracer_.Warning("A policy with the name ({0}) already exists. " + 
								"The policy is built-in and will not be replaced by a custom " +
								"policy and so we skip", policyName);
							dbManager.Rollback();
							return;
						}
						// Archives rather than removes the old policy: it is renamed with an
						// "-Archived-" suffix, so the original name is free for the insert below.
						DeletePolicy_(policy, dbManager);
					}

					Caltavex.Utils.DB.IQueryBuilder queryBuilder = dbManager.QueryBuilder;
					ulong newPolicyID = GenerateNextPolicyID_(null, dbManager, queryBuilder);
					string protectorsField = "$$$protector";

					// The value list is positional and must stay in the same order and count
					// (nine) as allPoliciesColumns_.
					Caltavex.Utils.DB.IInsert insertStmt = queryBuilder.InsertFromValues(POLICIES_TABLE_NAME_,
						allPoliciesColumns_,
						new Caltavex.Utils.DB.IValue[] {queryBuilder.Value(newPolicyID),
														 queryBuilder.Value(0),
														 queryBuilder.Value(localizedDescription),
														 queryBuilder.Value(false),
														 queryBuilder.Value(copyright),
														 queryBuilder.Value(policyName),
														 queryBuilder.Value(false),
														 queryBuilder.Value(false),
														 queryBuilder.Value(protectorsField)});
					dbManager.Insert(insertStmt);

					// Reads the new row back with force set and no checkout. Any failure to build
					// the policy throws here, before Commit, so the insert is rolled back.
					GetPolicy_(newPolicyID, false, true, dbManager);
					dbManager.Commit();
				}
				catch
				{
					dbManager.Rollback();
					throw;
				}
			}
			catch (System.Exception e)
			{
				tracer_.Error(e, "ImportLegacyPolicy failed for path {0}", filePath);
				// An already-classified abort is rethrown unchanged so its error code is kept.
				if (e is Caltavex.Utils.Exceptions.SOperationAbortedException)
				{
					throw;
				}
				// A duplicate-key failure, for example from a concurrent insert taking the same
				// generated id, is reported as PolicyRevisionModified. Every other failure becomes
				// DBAbortCommandFatal.
				Caltavex.Utils.Exceptions.Errors error = (e is Caltavex.Utils.Exceptions.DB.DBExceptionDuplicateKey) ? Caltavex.Utils.Exceptions.Errors.PolicyRevisionModified : Caltavex.Utils.Exceptions.Errors.DBAbortCommandFatal;
				throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(e, error);
			}
			finally
			{
				ReleaseDBManager_(dbManager);
			}
		}
		
		/// <summary>
		/// Convenience overload with no preset id and no localizer.
		/// </summary>
		public void ImportPolicy(string dirPath, Caltavex.Common.Policy.ImportSettingsMap importSettingsMap)
		{
			ImportPolicy(dirPath, importSettingsMap, null, null);
		}
		
		/// <summary>
		/// Convenience overload with a preset policy id and no localizer.
		/// </summary>
		public void ImportPolicy(string dirPath, Caltavex.Common.Policy.ImportSettingsMap importSettingsMap, object idToUse)
		{
			ImportPolicy(dirPath, importSettingsMap, idToUse, null);
		}

		/// <summary>
		/// Imports an exported policy folder: a descriptor file, the policy XML, definition files,
		/// an items file and a relations table. The descriptor and the policy XML are read before
		/// the try block, so a missing "ExportedPolicyFileName" or "IsBuiltInPolicy" key, or an
		/// unreadable policy file, throws unwrapped and with no connection taken.
		/// </summary>
		public void ImportPolicy(string dirPath, Caltavex.Common.Policy.ImportSettingsMap importSettingsMap, object idToUse, Caltavex.Utils.Resources.ILocalizer localizer)
		{
			Caltavex.Utils.DB.DBManager dbManager = null;

			// get descriptor file
			System.Collections.Generic.IDictionary<string, string> policiesReferences = null;
			// Maps the string form of each DefinitionEntry to its loaded definition or item node.
			// The relations loop below resolves both ends of every link through this map.
			System.Collections.Generic.Dictionary<string, Caltavex.Common.Policy.Inspector.IDefItemNode> handle2definitionItemEntry
				= new System.Collections.Generic.Dictionary<string,Caltavex.Common.Policy.Inspector.IDefItemNode>();

			System.Collections.Generic.IDictionary<string, object> exportDescriptor = 
				Caltavex.Common.Policy.PolicyExportImportUtils.LoadExportDescriptorFile(dirPath);

			string exportedItemsFileName = null;
			string exportedRelationsTableFileName = null;
			
			string exportedPolicyFileName = exportDescriptor["ExportedPolicyFileName"] as string;
			bool isBuiltInPolicy = (bool) exportDescriptor["IsBuiltInPolicy"];

			// The three item-related keys are read only as a group. A descriptor with
			// "ExportedItemsFileName" but without the relations key throws here.
			if (exportDescriptor.ContainsKey("ExportedItemsFileName"))
			{
				exportedItemsFileName = exportDescriptor["ExportedItemsFileName"] as string;
				exportedRelationsTableFileName = exportDescriptor["ExportedRelationsTableFileName"] as string;
				object rootEntries = exportDescriptor["RootEntries"];
			}

			System.Collections.Generic.IList<string> definitionsFileNames = null;
			if (exportDescriptor.ContainsKey("ExportedDefinitionsFileNames"))
			{
				definitionsFileNames = exportDescriptor["ExportedDefinitionsFileNames"]
									   as System.Collections.Generic.IList<string>;
			}
			Caltavex.Common.Policy.Inspector.PolicyDefinition def = null;
			Caltavex.Common.Policy.Inspector.DefinitionEntry defEntry;

			// read policy body.
			Caltavex.Common.Policy.DlpPolicy policy;
			string policyPath = System.IO.Path.Combine(dirPath, exportedPolicyFileName);
			System.Xml.XmlDocument xmlDoc = Caltavex.Utils.Resources.LocalizationUtils.ReadLocalizedFile(policyPath, localizer);
			// Builds an in-memory policy from the localized XML, carrying the built-in flag from
			// the descriptor.
			policy = Caltavex.Common.Policy.DlpPolicy.CreateOfflinePolicy(xmlDoc, isBuiltInPolicy);

			try
			{
				dbManager = dbMgrFactory_.AcquireConnectedDBManager();
				dbManager.StartTransaction(System.Data.IsolationLevel.Serializable);
				
				try
				{
					if (IsPolicyNameUsed_(policy.Name, dbManager))
					{
						Caltavex.Common.Policy.ImportUIResults collisionAction = 
							importSettingsMap.GeneralSettings.GetPolicyNameCollisionAction(policy.Name);
						if (collisionAction == Caltavex.Common.Policy.ImportUIResults.Skip)
						{
							tracer_.Warning("A policy with the name ({0}) already exists " +
								"- we skip the import according to import settings", policy.Name);
							dbManager.Rollback();
							return;
						}
						Caltavex.Common.Policy.DlpPolicy dbPolicy = GetPolicy_(dbManager, policy.Name, false, true);
						// Unlike the legacy import, an incoming built-in policy may replace an
						// existing built-in one. Only a custom policy is blocked from replacing a
						// built-in.
						if (dbPolicy.BuiltIn && !policy.BuiltIn)
						{
							tracer_.Warning("A policy with the name ({0}) already exists. " +
								"The policy is built-in and will not be replaced by a custom " +
								"policy and so we skip", policy.Name);
							dbManager.Rollback();
							return;
						}
						// Runs before DeletePolicy_, because DeletePolicy_ removes the stored
						// policy's association rows.
						dbPolicy.CopyAssociations(policy);
						DeletePolicy_(dbPolicy, dbManager);
					}

					// idToUse, when given, is passed to CreatePolicy_ for the new policy's id.
					policy = CreatePolicy_(policy, false, idToUse, dbManager);

					System.Collections.Generic.List<Caltavex.Common.Policy.Inspector.PolicyDefinition> definitionsCache = 
						new System.Collections.Generic.List<Caltavex.Common.Policy.Inspector.PolicyDefinition>();
					
					// Flattens the definitions of all bodies into one list. The type-2 relations
					// below bind items to these instances.
					foreach (Caltavex.Common.Policy.BasePolicyBody body in policy)
					{
						foreach (Caltavex.Common.Policy.Inspector.PolicyDefinition pDef in body)
						{
							definitionsCache.Add(pDef);
						}
					}

					// With no definitions, the definition, item, plugin and relation steps are all
					// skipped. The policy is committed with the import flag off and no settings
					// map.
					if (definitionsCache.Count == 0)
					{
						policy = CommitPolicy_(policy, true, true, dbManager, false, null, out policiesReferences);
						GetPolicy_((ulong)policy.Id, false, true, dbManager);
						dbManager.Commit();
						return;
					}

					// Each definition file yields its definition and its entry. A later file with
					// the same entry string overwrites an earlier one in the map.
					foreach (string definitionEntriesPath in definitionsFileNames)
					{
			            def = ImportDefinition_(dirPath, definitionEntriesPath, importSettingsMap, 
							dbManager, localizer, out defEntry);

						handle2definitionItemEntry[defEntry.ToString()] = (Caltavex.Common.Policy.Inspector.IDefItemNode)def;
					}
					// Receives the map only after every definition is in it, together with the
					// items file name from the descriptor.
					LoadDefItemsToMemory_(handle2definitionItemEntry, dirPath, exportedItemsFileName, localizer);

					System.Collections.Generic.ICollection<IExportImportPlugin> plugins  =
						plugInsFactory_.GetAllPlugIns();
					// Each plugin is initialised and then given the shared map and the open
					// transaction before the policy is committed. Any plugin failure rolls back
					// the whole import.
					foreach (IExportImportPlugin plugin in plugins)
					{
						plugin.Init(this, dirPath, localizer);
						plugin.ImportingPolicy(handle2definitionItemEntry, importSettingsMap, dbManager);
					}

					System.Data.DataTable relationTable = new System.Data.DataTable();
					System.Xml.XmlReaderSettings relationsReaderSettings = new System.Xml.XmlReaderSettings();
					// DTD processing is prohibited and no resolver is set, so the relations XML
					// cannot pull in external content.
					relationsReaderSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
					relationsReaderSettings.XmlResolver = null;
					using (System.Xml.XmlReader relationsReader = System.Xml.XmlReader.Create(System.IO.Path.Combine(dirPath, exportedRelationsTableFileName), relationsReaderSettings))
					{
						relationTable.ReadXml(relationsReader);
					}
					
					for (int relationIndex = 0; relationIndex < relationTable.Rows.Count; relationIndex++)
					{
						Caltavex.Common.Policy.Inspector.DefinitionEntry childContainerEntry;
						// A ParentType of 2 marks an item that belongs directly to a definition
						// rather than to a parent item. The row only rebinds the item and creates
						// no child link.
						if (System.Convert.ToInt32(relationTable.Rows[relationIndex][DefinitionRelationsColumns.ParentType.ToString()]) == 2)
						{
							childContainerEntry = 
                                new Caltavex.Common.Policy.Inspector.DefinitionEntry(relationTable.Rows[relationIndex][DefinitionRelationsColumns.ChildContainerId.ToString()],
							     	relationTable.Rows[relationIndex][DefinitionRelationsColumns.ChildId.ToString()], 0);
							Caltavex.Common.Policy.Inspector.DefItem defItem =  handle2definitionItemEntry[childContainerEntry.ToString()] as Caltavex.Common.Policy.Inspector.DefItem;
							// Embeds the item's own entry string into its PrivateInfo so the entry
							// is kept with the item when it is committed.
							defItem.PrivateInfo = EmbedEntryToPrivateField_(defItem.PrivateInfo, childContainerEntry.ToString());

							foreach (Caltavex.Common.Policy.Inspector.PolicyDefinition policyDefinition in definitionsCache)
							{
								// Binds to the first cached definition whose name begins with the
								// item's current definition name. For example, an item naming
								// "Rules" matches "Rules" or "RulesA", whichever comes first in
								// the cache.
								if (policyDefinition.Name.StartsWith(defItem.Definition.Name))
								{
									defItem.Definition = policyDefinition;
									policyDefinition.ModificationsDescriptor.AddItem(defItem);
									break;
								}
							}
						
							continue;
						}
						Caltavex.Common.Policy.Inspector.DefinitionEntry parentContainerEntry = 
                            new Caltavex.Common.Policy.Inspector.DefinitionEntry(relationTable.Rows[relationIndex][DefinitionRelationsColumns.ParentContainerId.ToString()],
																relationTable.Rows[relationIndex][DefinitionRelationsColumns.ParentId.ToString()], 0);
						// The map indexer throws KeyNotFoundException when an entry is missing.
						// That aborts and rolls back the whole import, which is reported as
						// DBAbortCommandFatal.
						Caltavex.Common.Policy.Inspector.DefItem parentDefItem =  handle2definitionItemEntry[parentContainerEntry.ToString()] as Caltavex.Common.Policy.Inspector.DefItem;
						
						// ChildType 0 means the child is an item keyed by container and id. Its
						// entry is embedded in PrivateInfo just like the parent's.
						if (System.Convert.ToInt32(relationTable.Rows[relationIndex][DefinitionRelationsColumns.ChildType.ToString()]) == 0)
                        {
                            childContainerEntry = 
                                new Caltavex.Common.Policy.Inspector.DefinitionEntry(relationTable.Rows[relationIndex][DefinitionRelationsColumns.ChildContainerId.ToString()],
                                    relationTable.Rows[relationIndex][DefinitionRelationsColumns.ChildId.ToString()], 0);

						    Caltavex.Common.Policy.Inspector.DefItem childDefItem =  handle2definitionItemEntry[childContainerEntry.ToString()] as Caltavex.Common.Policy.Inspector.DefItem;
                          
                            childDefItem.PrivateInfo = EmbedEntryToPrivateField_(childDefItem.PrivateInfo, childContainerEntry.ToString()); 
						}
				        else
					    {
                            // Other child types are looked up by ChildId alone, with a null
                            // container.
                            childContainerEntry = new Caltavex.Common.Policy.Inspector.DefinitionEntry(relationTable.Rows[relationIndex][DefinitionRelationsColumns.ChildId.ToString()], null, 0);
					    }
						
						string childName = System.Convert.ToString(relationTable.Rows[relationIndex][DefinitionRelationsColumns.Name.ToString()]);
						// Links the child under the relation's Name. A later row with the same
						// parent and name replaces the earlier child.
						parentDefItem.Children[childName] = handle2definitionItemEntry[childContainerEntry.ToString()];
					}

    				// This commit passes the import flag and settings map, and returns
    				// policiesReferences for the plugins' post-import step.
    				policy = CommitPolicy_(policy, true, true, dbManager, true, importSettingsMap, out policiesReferences);
                
					foreach (IExportImportPlugin plugin in plugins)
					{
						plugin.ImportedPolicy(policiesReferences, dbManager);
					}

					// Read-back check before Commit: a policy that cannot be read back causes a
					// rollback.
					GetPolicy_((ulong) policy.Id, false, true, dbManager);
					dbManager.Commit();
				}
				catch
				{
					dbManager.Rollback();
					throw;
				}
			}
            catch (Caltavex.Utils.Exceptions.SOperationAbortedException )
            {
                // Logged without the exception object and rethrown, so the original error code
                // reaches the caller.
                tracer_.Error("ImportPolicy failed for path {0}", dirPath);
                throw;
			}
			catch (System.Exception e)
			{
				tracer_.Error(e, "ImportPolicy failed for path {0}", dirPath);
				// Unlike the legacy import, a duplicate key is not mapped separately here. Every
				// other failure becomes DBAbortCommandFatal.
				throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(e, Caltavex.Utils.Exceptions.Errors.DBAbortCommandFatal);
			}
			finally
			{
				ReleaseDBManager_(dbManager);
			}
		}

		// Return Valie:
		// 1. DBManager if Ok
		// 2. Throws SOperationAbortedException if transactionContext is not ok.
		private Caltavex.Utils.DB.DBManager ValidateTransactionState_(object transactionContext)
		{
			// Any object that is not a DBManager yields null from the as-cast, so it meets the
			// same guard as a null argument.
			Caltavex.Utils.DB.DBManager policiesDbManager = transactionContext as Caltavex.Utils.DB.DBManager;
			Caltavex.Utils.ArgumentGuard.NotNull(policiesDbManager, "transactionContext");
			// A manager without a started transaction is rejected with TransactionNotStarted.
			if (!policiesDbManager.IsTransactionStarted())
			{
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(
					Caltavex.Utils.Exceptions.Errors.TransactionNotStarted,
					"Transaction is not started in parameter transactionContext");
			}
			return policiesDbManager;
		}

		// Return Value:
		// 1. Boolean value indicating success. NEVER throws. 
		private bool ReleaseDBManager_(Caltavex.Utils.DB.DBManager dbManager)
		{
			bool result = true;
			// A null manager, as left by a failed acquire, counts as a successful release, so
			// finally blocks can call this unconditionally.
			if (dbManager == null)
			{
				return result;
			}
			try
			{
				dbMgrFactory_.ReleaseDBManager(dbManager);
			}
			catch (System.Exception e)
			{
				tracer_.Error(e, "Failed to release the specified DB manager.");
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns ReleaseLock's result. On an exception it logs and returns false instead of
		/// throwing, so lock cleanup cannot mask an earlier error.
		/// </summary>
		private bool ReleaseDbLock_(Caltavex.Utils.DB.DBManager dbManager, string lockName)
		{
			bool result = false;
			try
			{
				result = dbManager.ReleaseLock(lockName);
			}
			catch (System.Exception e)
			{
				tracer_.Error(e, "Failed to release the publish lock.");
			}
			return result;
		}

		/// <summary>
		/// Converts the local clock reading to UTC.
		/// </summary>
		private System.DateTime GetUniversalTime_()
		{
			return System.DateTime.Now.ToUniversalTime();
		}

		/// <summary>
		/// Turns any conversion failure into InvalidArgument carrying the rejected id. For example,
		/// "abc" fails with a format error and the int -1 with an overflow, and both become
		/// InvalidArgument. A null id converts to 0 and is accepted.
		/// </summary>
		private ulong ValidateId_(object id)
		{
			try
			{
				return NormalizeId_(id);
			}
			catch (System.Exception conversionException)
			{
				tracer_.Error(conversionException, "Invalid ID detected ({0})", id);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(
					conversionException,
					Caltavex.Utils.Exceptions.Errors.InvalidArgument, id);
			}
		}

		/// <summary>
		/// Convert.ToUInt64 accepts any IConvertible, such as an int 7 or the string "7", and
		/// yields the same ulong 7, so ids of different runtime types compare equal afterwards.
		/// </summary>
		private ulong NormalizeId_(object id)
		{
			return System.Convert.ToUInt64(id);
		}

		/// <summary>
		/// Overload resolution picks this pass-through only when the argument's static type is
		/// ulong. Values typed as object always go through the conversion above.
		/// </summary>
		private ulong NormalizeId_(ulong id)
		{
			return id;
		}

		/// <summary>
		/// Ids that PolicyIdEqualityComparer treats as equal are kept once. The result is a new
		/// array whose order follows the dictionary's keys and is not the input order.
		/// </summary>
		private System.Collections.Generic.IList<object> RemoveDuplicatedIds_(System.Collections.Generic.IList<object> detectedIds)
		{
			System.Collections.Generic.Dictionary<object, bool> hash = 
				new System.Collections.Generic.Dictionary<object, bool>(detectedIds.Count, new Caltavex.Common.Policy.PolicyIdEqualityComparer());
			foreach (object key in detectedIds)
			{
				hash[key] = true;
			}
			object[] result = new object[hash.Count];
			hash.Keys.CopyTo(result, 0);
			return result;
		}
		
		/// <summary>
		/// Returns true at once when there is nothing to insert.
		/// </summary>
		private bool AddAssociationsToDb_(Caltavex.Utils.DB.DBManager dbManager, Caltavex.Common.Policy.DlpPolicy policy)
		{
			if (policy.AssociationsCount == 0)
			{
				return true;
			}
			int rowsAffected = 0;
			Caltavex.Utils.DB.IInsert insertStmt = null;

			Caltavex.Utils.DB.IQueryBuilder queryBuilder = dbManager.QueryBuilder;
			object normalizedPolicyId = this.NormalizeId(policy.Id);
			Caltavex.Common.Policy.EntityDescriptor associationEntityDescriptor = null;

			System.Collections.IEnumerator associatedEntitiesEnum = policy.GetAssociationsEnumerator();
			while (associatedEntitiesEnum.MoveNext())
			{
				associationEntityDescriptor = (Caltavex.Common.Policy.EntityDescriptor)associatedEntitiesEnum.Current;
				insertStmt = SqlStatements.AssociatePolicyToEntityStmt(
					queryBuilder,
					normalizedPolicyId,
					associationEntityDescriptor.EntityId,
					associationEntityDescriptor.EntityType,
					associationEntityDescriptor.EntityName);
				// Sums the rows reported by each insert.
				rowsAffected += dbManager.Insert(insertStmt);
			}

			// Reports false if any insert affected fewer rows than expected. For example, three
			// associations with one insert reporting 0 rows gives a sum of 2, which is not 3.
			return (rowsAffected == policy.AssociationsCount);
		}

		private System.Collections.Generic.ICollection<Caltavex.Common.Policy.EntityDescriptor> GetAssociationsForPolicy_(
			Caltavex.Utils.DB.DBManager dbManager,
			object policyId)
		{
			System.Collections.Generic.ICollection<Caltavex.Common.Policy.EntityDescriptor> result =
				new System.Collections.Generic.List<Caltavex.Common.Policy.EntityDescriptor>();
			// Runs one query per entity type, so the result holds users first, then Computer,
			// Domain, Oraganization, OU and Group entries, in that order.
			AddAssociationOfType_(DirectoryObjectTypeValues.User, policyId, result, dbManager);
			AddAssociationOfType_(DirectoryObjectTypeValues.Computer, policyId, result, dbManager);
			AddAssociationOfType_(DirectoryObjectTypeValues.Domain, policyId, result, dbManager);
			AddAssociationOfType_(DirectoryObjectTypeValues.Oraganization, policyId, result, dbManager);
			AddAssociationOfType_(DirectoryObjectTypeValues.OU, policyId, result, dbManager);
			AddAssociationOfType_(DirectoryObjectTypeValues.Group, policyId, result, dbManager);
			return result;
		}

		private void AddAssociationOfType_(uint entityType, object policyId,
			System.Collections.Generic.ICollection<Caltavex.Common.Policy.EntityDescriptor> policyAssociations,
			Caltavex.Utils.DB.DBManager dbMgr)
		{
			Caltavex.Utils.DB.ISelect getPolicyEntititiesOfTypeStmt =
				SqlStatements.FillEntityAssociationsStmt(dbMgr.QueryBuilder,
				policyId,
				entityType);

			System.Data.DataTable associationsTable =
				dbMgr.Select(getPolicyEntititiesOfTypeStmt);
			foreach (System.Data.DataRow entityRow in associationsTable.Rows)
			{
				// Every descriptor built from the database gets false as its last constructor
				// argument.
				policyAssociations.Add(
					new Caltavex.Common.Policy.EntityDescriptor(
					System.Convert.ToUInt32(entityRow["EntityId"]),
					System.Convert.ToUInt32(entityRow["EntityType"]),
					System.Convert.ToString(entityRow["EntityName"]),
					false));
			}
		}

		private void RemoveAssociations_(Caltavex.Utils.DB.DBManager dbManager, Caltavex.Common.Policy.DlpPolicy policy)
		{
			Caltavex.Utils.DB.IQueryBuilder queryBuilder = dbManager.QueryBuilder;
			// Deletes every association row of this policy in one statement.
			object normalizedPolicyId = this.NormalizeId(policy.Id);
			Caltavex.Utils.DB.IDelete deleteStmt = SqlStatements.RemovePolicyAssociationsStmt(queryBuilder, normalizedPolicyId);
			dbManager.Delete(deleteStmt);
		}


		private Caltavex.Common.Policy.DlpPolicy InstantiateDlpPolicy_(string metadata, string bodies, object id,
			bool builtIn, System.Collections.Generic.ICollection<Caltavex.Common.Policy.EntityDescriptor> policyAssociations,
			Caltavex.Utils.DB.DBManager dbManager)
		{
			// Every policy read from the database, single or bulk, is built through
			// PolicyUpgradeUtils.UpgradePolicy, with this data source passed in.
			return PolicyUpgradeUtils.UpgradePolicy(id, metadata, bodies, builtIn, policyAssociations, dbManager, this);
		}

		private bool IsPolicyNameUsed_(string policyName, Caltavex.Utils.DB.DBManager policiesDbManager)
		{
			// Rejects a null name before any query is built.
			if (policyName == null) throw new System.ArgumentNullException("policyName");

			Caltavex.Utils.DB.IQueryBuilder q = policiesDbManager.QueryBuilder;

			// Counts matching rows through the name predicate; any count above zero means the name
			// is taken.
			Caltavex.Utils.DB.ISelect selectPoliciesStmt = q.Select(new Caltavex.Utils.DB.IExpression[] 
			{ q.FuncCount(q.ColumnName(PoliciesTablesColumns.Id.ToString()))}, 
				fromPolicies_,
				GetNameNonArchivedPredicate_(q, policyName));
			
			return System.Convert.ToInt64(policiesDbManager.ExecuteScalar(selectPoliciesStmt)) > 0;
		}

		private void DeletePolicy_(Caltavex.Common.Policy.DlpPolicy policy, Caltavex.Utils.DB.DBManager policiesDbManager)
		{
			if (policy == null)
			{
				throw new System.ArgumentNullException("policy");
			}

			// An id that cannot convert to ulong throws InvalidArgument before any query runs.
			ValidateId_(policy.Id);
			Caltavex.Utils.DB.IQueryBuilder q = policiesDbManager.QueryBuilder;

			Caltavex.Utils.DB.ISelect selectRevStmt = q.Select(revNameColumns_, 
				fromPolicies_,
				GetIdNonArchivedPredicate_(q, policy.Id));

			System.Data.DataTable revTable = policiesDbManager.Select(selectRevStmt);
			// A policy that cannot be found is only logged. Nothing is archived and no error is
			// raised.
			if (revTable.Rows.Count == 0)
			{
				tracer_.Warning("DeletePolicy_ failed to find policy id {0}", policy.Id);
				return;
			}

			uint revision = System.Convert.ToUInt32(revTable.Rows[0][0]);
			// Optimistic check: a caller holding revision 3 while the stored revision is 5 is
			// refused with PolicyRevisionModified. An equal or newer revision proceeds.
			if (policy.Revision < revision)
			{
				tracer_.Error("Failed to delete policy {0} with revision {1} because current revision is {2}", policy.Id, policy.Revision, revision); 
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.PolicyRevisionModified, revision);
			}

			ClearRelations_(policy.Id, policiesDbManager);

			System.Collections.ArrayList updateCommands = new System.Collections.ArrayList();
			System.Collections.ArrayList insertCommands = new System.Collections.ArrayList();

			System.Collections.Generic.Dictionary<ulong, Caltavex.Utils.DB.IDeleteWhere> relationDeleteCommands = 
				new System.Collections.Generic.Dictionary<ulong, Caltavex.Utils.DB.IDeleteWhere>();

			System.Collections.Generic.Dictionary<ulong, uint> updatedRevisions = 
				new System.Collections.Generic.Dictionary<ulong, uint>();
			
			foreach (Caltavex.Common.Policy.BasePolicyBody body in policy)
			{
				foreach (Caltavex.Common.Policy.Inspector.PolicyDefinition def in body)
				{
					try
					{
						// Cleared before DeleteDef_ so definitions owned by the policy can be
						// removed as part of this deletion.
						def.AllowOnlyDirectDeletion = false;
						// DeleteDef_ only collects statements into the lists and maps. They run in
						// bulk below, in the order update, insert, delete, and each batch runs
						// only when non-empty.
						DeleteDef_(def, updateCommands, insertCommands, relationDeleteCommands, true, updatedRevisions, policiesDbManager);
					}
					catch (System.Exception)
					{
						tracer_.Error("Failed to delete Policy Definition with name {0}", def.Name);
						throw;
					}
				}
			}
			
			if (updateCommands.Count > 0)
			{
				policiesDbManager.Update(policiesDbManager.QueryBuilder.BulkUpdate(updateCommands));
			}
			if (insertCommands.Count > 0)
			{
				policiesDbManager.Insert(policiesDbManager.QueryBuilder.BulkInsert(insertCommands));
			}
			
			// The map is keyed by ulong, so at most one delete command per key reaches the bulk
			// delete.
			if (relationDeleteCommands.Keys.Count > 0)
			{
				Caltavex.Utils.DB.IDeleteWhere[] deleteWhereCommand = new Caltavex.Utils.DB.IDeleteWhere[relationDeleteCommands.Keys.Count];
				relationDeleteCommands.Values.CopyTo(deleteWhereCommand, 0);

				policiesDbManager.Delete(policiesDbManager.QueryBuilder.BulkDelete(deleteWhereCommand));
			}

			System.Collections.IList assigns = new System.Collections.ArrayList();
			// The policy row is archived instead of removed. Appending the UTC tick count gives
			// each archived copy a distinct name and frees the original name for reuse.
			assigns.Add(GetColumnAssignment_(PoliciesTablesColumns.Name, policy.Name + "-Archived-" + System.DateTime.UtcNow.Ticks.ToString()));
			assigns.Add(GetColumnAssignment_(PoliciesTablesColumns.IsCheckedOut, false));
			assigns.Add(GetColumnAssignment_(PoliciesTablesColumns.Archived, true));

			// Only the non-archived row for this id is updated, and it is also checked in.
			Caltavex.Utils.DB.IUpdateFromValues archiveSetStmt = q.UpdateFromValues(POLICIES_TABLE_NAME_, assigns, GetIdNonArchivedPredicate_(q,policy.Id));
			policiesDbManager.Update(archiveSetStmt);

			RemoveAssociations_(policiesDbManager, policy);
		}

		/// <summary>
		/// Looks up a policy by name. None found throws PolicyNotFound; more than one is logged and
		/// the first row is used. With force false, a checked-out policy is refused with
		/// PolicyRevisionModified.
		/// </summary>
		private Caltavex.Common.Policy.DlpPolicy GetPolicy_(Caltavex.Utils.DB.DBManager policiesDbManager, string policyName, bool checkout, bool force)
		{
			Caltavex.Utils.DB.IQueryBuilder q = policiesDbManager.QueryBuilder;

			Caltavex.Utils.DB.ISelect selectPolicyStmt = q.Select(allPoliciesColumns_,
				fromPolicies_,
				GetNameNonArchivedPredicate_(q, policyName));

			System.Data.DataTable policiesTable = policiesDbManager.Select(selectPolicyStmt);
			if (policiesTable.Rows.Count == 0)
			{
				tracer_.Warning("GetPolicy failed to find a policy named '{0}'", policyName);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(
					Caltavex.Utils.Exceptions.Errors.PolicyNotFound, policyName);
			}

			if (policiesTable.Rows.Count > 1)
			{
				tracer_.Error("GetPolicy found {0} policies named '{1}'",
					policiesTable.Rows.Count, policyName);
			}

			System.Data.DataRow policyRow = policiesTable.Rows[0];
			// IsCheckedOut is read as a signed byte, and any nonzero value counts as checked out.
			if (!force && System.Convert.ToSByte(policyRow[PoliciesTablesColumns.IsCheckedOut.ToString()]) != 0)
			{
				tracer_.Warning("GetPolicy failed since policy '{0}' is already checked out",
					policyName);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(
					Caltavex.Utils.Exceptions.Errors.PolicyRevisionModified, policyName);
			}
			return ReadPolicy_(policiesDbManager, checkout, policyRow);
		}

		/// <summary>
		/// Builds the policy from the row through the upgrade path, then replaces every definition
		/// with one fetched by id. The checkout flag is written only after the whole read has
		/// succeeded.
		/// </summary>
		private Caltavex.Common.Policy.DlpPolicy ReadPolicy_(Caltavex.Utils.DB.DBManager policiesDbManager, 
			bool checkout, System.Data.DataRow row)
		{
			Caltavex.Common.Policy.DlpPolicy result = null;
			try
			{
				object id = row[PoliciesTablesColumns.Id.ToString()];
				result = InstantiateDlpPolicy_(
					System.Convert.ToString(row[PoliciesTablesColumns.Metadata.ToString()]),
					System.Convert.ToString(row[PoliciesTablesColumns.Body.ToString()]),
					id,
					System.Convert.ToBoolean(row[PoliciesTablesColumns.BuiltIn.ToString()]),
					GetAssociationsForPolicy_(policiesDbManager, id),
					policiesDbManager);

				foreach (Caltavex.Common.Policy.BasePolicyBody body in result)
				{
					if (body.Definitions.Count != 0)
					{
						// The keys are copied first so body.Definitions can be assigned to without
						// enumerating its own key collection at the same time.
						System.Collections.Generic.ICollection<string> keys = new System.Collections.Generic.List<string>(body.Definitions.Keys);
                
						foreach (string key in keys)
						{
							try
							{
								Caltavex.Common.Policy.Inspector.PolicyDefinition def = body.Definitions[key];
								def = FetchPolicyDefinition_(policiesDbManager, def.Id);
								body.Definitions[key] = def;
							}
							catch (System.Exception)
							{
								tracer_.Error("Failed to Fetch Policy Definition with name {0}",key);
								throw;
							}
						}
					}
				}
			}
			catch (System.Exception e)
			{
				tracer_.Error(e, "GetPolicy found but failed to create the policy {0} ({1})",
					row[PoliciesTablesColumns.Id.ToString()],
					row[PoliciesTablesColumns.Name.ToString()]);

				// On a read failure the error is rethrown so the caller's transaction handling
				// rolls back and no stub policy reaches the caller.
				throw;
			}

			if (checkout)
			{
				Caltavex.Utils.DB.IUpdateFromValues checkOutStmt = GetCheckoutUpdateStmt_(result.Id, true, POLICIES_TABLE_NAME_);
				policiesDbManager.Update(checkOutStmt);
			}

			return result;

		}

		/// <summary>
		/// Looks up a policy by id. When no active row exists, it uses IsPolicyIdArchived_ to tell
		/// an archived id, reported as PolicyRevisionModified, from an unknown one, reported as
		/// InvalidArgument.
		/// </summary>
		private Caltavex.Common.Policy.DlpPolicy GetPolicy_(ulong policyId, bool checkout, bool force, Caltavex.Utils.DB.DBManager policiesDbManager)
		{
			Caltavex.Utils.DB.IQueryBuilder q = policiesDbManager.QueryBuilder;

			Caltavex.Utils.DB.ISelect selectPolicyStmt = q.Select(allPoliciesColumns_,
				fromPolicies_,
				GetIdNonArchivedPredicate_(q, policyId));

			System.Data.DataTable policiesTable = policiesDbManager.Select(selectPolicyStmt);
			if (policiesTable.Rows.Count == 0)
			{
				tracer_.Warning("GetPolicy failed to find a policy of id {0}", policyId);
				if (this.IsPolicyIdArchived_(policyId, policiesDbManager))
				{
					throw new Caltavex.Utils.Exceptions.SOperationAbortedException(
						Caltavex.Utils.Exceptions.Errors.PolicyRevisionModified,
						string.Format("Policy id {0} has been archived", policyId));
				}
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(
					Caltavex.Utils.Exceptions.Errors.InvalidArgument, policyId);
			}

			if (policiesTable.Rows.Count > 1)
			{
				tracer_.Error("GetPolicy found {0} policies with ID {1}",
					policiesTable.Rows.Count, policyId);
			}

			System.Data.DataRow policyRow = policiesTable.Rows[0];
			// Same checkout rule as the by-name lookup: force bypasses it.
			if (!force && System.Convert.ToSByte(policyRow[PoliciesTablesColumns.IsCheckedOut.ToString()]) != 0)
			{
				tracer_.Warning("GetPolicy failed since policy {0} is already checked out", policyId);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(
					Caltavex.Utils.Exceptions.Errors.PolicyRevisionModified, policyId);
			}
			return ReadPolicy_(policiesDbManager, checkout, policyRow);
		}


		/// <summary>
		/// Narrows the caller's predicate to one feature by combining both with AND, then delegates
		/// to the bulk reader.
		/// </summary>
		private Caltavex.Common.Policy.DlpPolicy[] GetAllPolicies_(string feature, bool loadBody, 
			Caltavex.Utils.DB.IPredicate where, Caltavex.Utils.DB.DBManager dbManager, params object[] excluded)
		{
			return GetAllPolicies_(loadBody, fromPolicies_,
				Caltavex.Utils.DB.PredicateUtils.CombinePredicates(
					dbManager.QueryBuilder,
					where,
					GetFeaturePredicate_(dbManager.QueryBuilder, feature),
					Caltavex.Utils.DB.BinOperators.And),
				dbManager, excluded);
		}


		/// <summary>
		/// Reads every matching policy. Columns are taken by position: 0 id, 1 revision, 2
		/// metadata, 3 built-in flag, 4 body.
		/// </summary>
		private Caltavex.Common.Policy.DlpPolicy[] GetAllPolicies_(bool loadBody, Caltavex.Utils.DB.IFromClause[] from, Caltavex.Utils.DB.IPredicate where,
			Caltavex.Utils.DB.DBManager dbManager, params object[] excluded)
		{
			Caltavex.Common.Policy.DlpPolicy[] result;
			try
			{
				Caltavex.Utils.DB.IQueryBuilder queryBuilder = dbManager.QueryBuilder;
				Caltavex.Utils.DB.ISelect getAllPolicesStmt = queryBuilder.Select(idRevMetadataBuiltinAndBodyColumns_, from, where);
				System.Data.DataTable policiesTable = dbManager.Select(getAllPolicesStmt);

				System.Collections.IList policies = new System.Collections.ArrayList(policiesTable.Rows.Count);
				// The excluded entries are overwritten in place in the params array, so an array
				// passed in by the caller is changed.
				for (int j = 0; j < excluded.Length; ++j)
				{
					// Normalize the Ids - so we can compare them safely.
					excluded[j] = NormalizeId_(excluded[j]);
				}

				foreach (System.Data.DataRow row in policiesTable.Rows)
				{
					try
					{
						Caltavex.Common.Policy.DlpPolicy policy = 
							InstantiateDlpPolicy_(System.Convert.ToString(row[2]), System.Convert.ToString(row[4]), row[0], System.Convert.ToBoolean(row[3]),
							GetAssociationsForPolicy_(dbManager, row[0]), dbManager);
						// The exclusion check runs after the policy is built, so an excluded id
						// still costs one upgrade and six association queries.
						if (Caltavex.Utils.Collections.ListUtils.Contains(excluded, policy.Id))
						{
							continue;
						}

						if (loadBody)
						{
							foreach (Caltavex.Common.Policy.BasePolicyBody body in policy)
							{
								if (body.Definitions.Count != 0)
								{
									System.Collections.Generic.ICollection<string> keys = new System.Collections.Generic.List<string>(body.Definitions.Keys);
                
									foreach (string key in keys)
									{
										try
										{
											Caltavex.Common.Policy.Inspector.PolicyDefinition def = body.Definitions[key];
											def = FetchPolicyDefinition_(dbManager, def.Id);
											body.Definitions[key] = def;
										}
										catch (System.Exception)
										{
											tracer_.Error("Failed to Fetch Policy Definition with name {0}",key);
											throw;
										}
									}
								}
							}
						}
						else
						{
							// Without loadBody, the bodies text is emptied and definitions are not
							// fetched.
							policy.BodiesString = string.Empty;
						}

						policies.Add(policy);
					}
					catch (System.Exception e)
					{
						// A row that fails to load does not fail the whole call. It is replaced by
						// a minimal policy carrying only id, revision and built-in flag, and the
						// error is logged.
						policies.Add(Caltavex.Common.Policy.DlpPolicy.CreatePolicy(false, row[0], System.Convert.ToUInt32(row[1]), System.Convert.ToBoolean(row[3])));
						tracer_.Error(e, "Failed to read policy {0} (revision {1})", row[0], row[1]);
					}
				}
				Caltavex.Common.Policy.DlpPolicy[] policiesArray = new Caltavex.Common.Policy.DlpPolicy[policies.Count];
				policies.CopyTo(policiesArray, 0);
				result = policiesArray;
			}
			catch (System.Exception e)
			{
				tracer_.Error(e, "GetAllPolicies failed");
				// A failure outside the per-row handling, such as in the select itself, is wrapped
				// as DBAbortCommandFatal.
				throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(e, Caltavex.Utils.Exceptions.Errors.DBAbortCommandFatal);
			}
			return result;
		}
	}
}
