/*
 * Commits policy definitions, reads their change sets by revision, and exports or imports
 * definitions, definition items and whole policies through the database and a directory of XML
 * files. Most public methods follow the same pattern: acquire a DBManager from dbMgrFactory_,
 * usually open a Serializable transaction, call private helpers, commit, roll back on any
 * exception, and release the manager in a finally block. Exceptions that are not already
 * SOperationAbortedException are wrapped into one, carrying an Errors code. Export writes data
 * files plus a descriptor file into the target directory, and import reads that descriptor back to
 * find the files it must load. Every IExportImportPlugin from plugInsFactory_ is initialized and
 * notified at fixed points, inside the transaction and before its commit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// This class will be a DBDataSource that knows to serve the Policy DefItems - its tables are PoliciesTables and Definitions
	/// </summary>
	public partial class DBPolicyDataSource : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, IDisposable, IDefinitionToRevisionDS
	{
		#region Methods
		#region All IDefinitionDataSource methods
		#region IDefinitionDataSource
		#region Commit
		/// <summary>
		/// Commit the definition into the database
		/// </summary>
		/// <param name="transactionContext">will be null as it is not supported</param>
		/// <param name="def">a policy definition with modifications descriptor (ModificationDescriptor) since last commit</param>
		/// <param name="force">forces the definition change regarding the revision number</param>
		/// <param name="release">releases old versions of the def's def items if possible</param>
		/// <returns></returns>
		public PolicyDefinition CommitDef(
			object transactionContext,
			PolicyDefinition def,
			bool force,
			bool release)
		{
			// These checks sit outside the try block, so an argument or id failure propagates as
			// thrown instead of being wrapped into an SOperationAbortedException.
			ArgumentGuard.NotNull(def, "def");
			ValidateId_(def.Id);
			DBManager dbm = ValidateTransactionState_(transactionContext);

			try
			{
				// The instance returned by CommitDef_ replaces def, and only that instance's
				// descriptor is cleared; if CommitDef_ throws, the caller's object keeps its
				// pending modifications.
				def = CommitDef_(def, release, force, dbm, false);
				def.ModificationsDescriptor.Clear(); //we commited the modifications so we clean them
				return def;
			}
			catch (System.Exception ex)
			{
				tracer_.Error(ex, "CommitDef failed");
				// Aborted exceptions pass through unchanged; a duplicate-key database error is
				// reported as RELATIVE_PATH_USED and anything else as INTERNAL_ERROR.
				if (ex is SOperationAbortedException)
				{
					throw;
				}
				Errors error = ex is DBExceptionDuplicateKey ? Errors.RELATIVE_PATH_USED : Errors.INTERNAL_ERROR;

				throw SOperationAbortedException.FromException(ex, error);
			}
		}

		/// <summary>
		/// Commits every tree inside one Serializable transaction, so a failure on any tree rolls
		/// back all of them.
		/// </summary>
		public IList<DefItem> CommitItemTrees(
			IList<DefItem> trees,
			bool force,
			bool release)
		{
			if (trees == null)
			{
				throw new ArgumentNullException("trees");
			}
			// Kept null until acquisition succeeds, so the finally block passes null to
			// ReleaseDBManager_ when no connection was obtained.
			DBManager dbm = null;
			try
			{
				dbm = dbMgrFactory_.AcquireConnectedDBManager();
				dbm.StartTransaction(IsolationLevel.Serializable);
				try
				{
					IList<DefItem> ret = CommitItemTrees_(trees, release, force, dbm);
					dbm.Commit();
					return ret;
				}
				catch
				{
					// The rollback runs before rethrowing, so the outer catch still logs the error
					// and maps it to an Errors code.
					dbm.Rollback();
					throw;
				}
			}
			catch (System.Exception ex)
			{
				tracer_.Error(ex, "CommitItemTrees failed");
				if (ex is SOperationAbortedException)
				{
					throw;
				}
				Errors error = ex is DBExceptionDuplicateKey ? Errors.RELATIVE_PATH_USED : Errors.INTERNAL_ERROR;

				throw SOperationAbortedException.FromException(ex, error);
			}
			finally
			{
				ReleaseDBManager_(dbm);
			}
		}

		#endregion Commit

		#region GetDefModifications
		/// <summary>
		/// Counts the item rows of the definition whose Revision equals exactly startRevision + 1;
		/// for example, startRevision 7 counts rows stored at revision 8. It uses no transaction
		/// and releases the manager straight through the factory.
		/// </summary>
		public long GetConsecutiveDefModificationsWeight(object defId, uint startRevision)
		{
			ArgumentGuard.NotNull(defId, "defId");
			ulong normalizedDefId = NormalizeId_(defId);

			uint endRevision = startRevision + 1; //we need only next revisions

			DBManager dbm = dbMgrFactory_.AcquireConnectedDBManager();

			try
			{
				IQueryBuilder builder = dbm.QueryBuilder;

				IBinaryPred idPred = builder.BinaryPred(BinOperators.EQUALS,
														builder.ColumnName(PoliciesTablesColumns.DefId.ToString()),
														builder.Value(normalizedDefId));

				IBinaryPred revisionPred =
					builder.BinaryPred(BinOperators.EQUALS, builder.ColumnName(PoliciesTablesColumns.Revision.ToString()),
									   builder.Value(endRevision));

				IBinaryPred totalPred = builder.BinaryPred(BinOperators.AND, idPred, revisionPred);

				// Null is passed for the two trailing arguments, so the count covers every row
				// matching both predicates.
				ISelect select = builder.Select(countColumn_, fromDefItems_, totalPred, null, null);

				return Convert.ToInt64(dbm.ExecuteScalar(select));
			}
			finally
			{
				dbMgrFactory_.ReleaseDBManager(dbm);
			}
		}

		/// <summary>
		/// Loads the definition, then builds a DefModifications, stamped with startRevision + 1,
		/// from only the rows at that one revision. A definition that cannot be fetched yields
		/// null.
		/// </summary>
		public PolicyDefinition GetConsecutiveDefModifications(object defId, uint startRevision)
		{
			ArgumentGuard.NotNull(defId, "defId");
			// Unlike the weight query, the id goes through ValidateId_, whose return value is the
			// normalized id used by both queries below.
			ulong normalizedDefId = ValidateId_(defId);

			uint endRevision = startRevision + 1; //we need only next revisions

			DBManager dbm = dbMgrFactory_.AcquireConnectedDBManager();

			try
			{
				dbm.StartTransaction(IsolationLevel.Serializable);

				try
				{
					PolicyDefinition ret = FetchPolicyDefinitionCore_(dbm, normalizedDefId, null);
					if (ret == null)
					{
						return ret;
					}

					ISelect select = CreateSelectByDefIdAndRevision_(dbm, normalizedDefId, endRevision);

					DataTable def = dbm.Select(select);

					// PopulateDefModifications_ fills the fresh descriptor from the selected rows,
					// and the result replaces any descriptor already on ret.
					ret.ModificationsDescriptor = PopulateDefModifications_(def, ret,
																			new DefModifications(endRevision), dbm);

					dbm.Commit();

					return ret;
				}
				catch
				{
					dbm.Rollback();
					throw;
				}
			}
			finally
			{
				ReleaseDBManager_(dbm);
			}
		}

		/// <summary>
		/// Called by policy (or other) clients to get modifications between revisions
		/// </summary>
		/// <param name="definitionId"></param>
		/// <param name="fromRevision"></param>
		/// <param name="toRevision"></param>
		/// <param name="storeChildren">true iff the client wants to store children of definition items on server</param>
		/// <returns></returns>
		public PolicyDefinition GetDefModifications(object definitionId, uint fromRevision, uint? toRevision, bool storeChildren)
		{
			// A null id is rejected before any connection is acquired, so no manager needs
			// releasing.
			if (definitionId == null)
			{
				throw new SOperationAbortedException(Errors.FAILED_TO_LOAD, "Definition id is null");
			}
			// Thrown before the try block, so this exception reaches the caller unwrapped; every
			// call with a non-null toRevision fails here.
			if (toRevision != null)
			{
				throw new NotImplementedException("GetDefModifications doesn't support fetching between revisions yet");
			}

			DBManager dbm = null;

			try
			{
				// Validation runs inside the try, so a bad id is reported as INTERNAL_ERROR unless
				// ValidateId_ itself throws an aborted exception.
				ulong normalizedDefId = ValidateId_(definitionId);
				dbm = dbMgrFactory_.AcquireConnectedDBManager();
				dbm.StartTransaction(IsolationLevel.Serializable);

				try
				{
					IQueryBuilder bb = dbm.QueryBuilder;
					PolicyDefinition ret = FetchPolicyDefinition_(dbm, normalizedDefId, null);
					// A client revision above the stored one is refused, while an equal revision
					// is accepted.
					if (ret.Revision < fromRevision)
					{
						throw new SOperationAbortedException(Errors.INVALID_ARG,
															 "The requested revision is newer than current");
					}

					//fetching all the def items plus their corresponding action (ADD/EDIT/REMOVE) since
					//fromRevision (the revision here is the last revision number that on the client)

					// [1] - if fromRevision is 0 - because then its enough that we only get those that have not removed

					IBinaryPred revPred = null;
					// A zero fromRevision means the client holds nothing yet, so only items not
					// marked removed are fetched; any later revision instead selects rows above
					// fromRevision.
					if (fromRevision == 0)
					{
						revPred = (IBinaryPred)GetDefItemNotRemovedPred_(bb);
					}
					else
					{
						// Selects rows where fromRevision < Revision: a client at revision 5, with
						// the definition stored at 8, receives rows from revisions 6, 7 and 8.
						revPred = bb.BinaryPred(BinOperators.LESS,
											 bb.Value(fromRevision),
											 bb.ColumnName(PoliciesTablesColumns.Revision.ToString()));
					}
					// The revision filter is ANDed with the predicate restricting rows to this
					// definition's id.
					IPredicate whereAll = PredicateUtils.CombinePredicates(bb, GetDefinitionIdsPred_(bb, normalizedDefId, null,
																			   true), revPred, BinOperators.AND);

					//NOTE: this could be many records
					ISelect select = bb.Select(allDefItemsColumns_, fromDefItems_, whereAll, null, null);
					DataTable allItems = dbm.Select(select);

					// The descriptor carries the definition's current revision, not fromRevision.
					DefModifications modificationsDesc = new DefModifications(ret.Revision);

					foreach (DataRow dr in allItems.Rows)
					{
						// The Action column holds the enum's integer value; any value other than
						// ADD, EDIT or REMOVE reaches the default case and aborts the whole fetch,
						// rolling back the transaction.
						DefItemActions action = (DefItemActions)Convert.ToInt32(dr[PoliciesTablesColumns.Action.ToString()]);
						// Each item is rebuilt from its Id, Info and BuiltIn columns and bound to
						// the fetched definition.
						DefItem item = InitDefItem_(dr[PoliciesTablesColumns.Id.ToString()], Convert.ToString(dr[PoliciesTablesColumns.Info.ToString()]), ret, Convert.ToBoolean(dr[PoliciesTablesColumns.BuiltIn.ToString()]), dbm);
						//we always mark as not dirty in the return value
						item.IsDirty = false;

						// The raw children string is read once and used both for attaching
						// children and, when storeChildren is set, for keeping on the item.
						string childrenStr = Convert.ToString(dr[PoliciesTablesColumns.Children.ToString()]);

						//attach to parent if has any
						AttachItemChildren_(item,
											childrenStr, false, storeChildren, dbm);

						//storing the children string on the def item
						if (storeChildren)
						{
							item.ChildrenString = childrenStr;
						}

						// The stored action decides which descriptor list receives the item.
						switch (action)
						{
							case DefItemActions.ADD:
								modificationsDesc.AddItem(item);
								break;

							case DefItemActions.EDIT:
								modificationsDesc.EditItem(item);
								break;

							case DefItemActions.REMOVE:
								modificationsDesc.RemoveItem(item);
								break;

							default:
								throw new SOperationAbortedException(Errors.INTERNAL_ERROR, "Invalid def item action");
						}
					}

					ret.ModificationsDescriptor = modificationsDesc;
					dbm.Commit();
					return ret;
				}
				catch
				{
					dbm.Rollback();
					throw;
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (System.Exception ex)
			{
				throw SOperationAbortedException.FromException(ex, Errors.INTERNAL_ERROR, "GetDefModifications failed");
			}
			finally
			{
				ReleaseDBManager_(dbm);
			}
		}
		#endregion GetDefModifications
		#endregion IDefinitionDataSource
		#endregion All IDefinitionDataSource methods

		#region Export
		/// <summary>
		/// Writes an item with its descendants to dirPath. Each child definition is written to its
		/// own file, the items go into one combined XML file, the relations table is written with
		/// its schema, and a descriptor names all these files and the root entry.
		/// </summary>
		public void ExportDefItem(object itemId, object definitionId, string dirPath)
		{
			DBManager dbm = null;
			// Format "B" gives a braced GUID, so repeated exports into one directory get distinct
			// file names.
			string itemsFileName = "PartialDefinitions" + Guid.NewGuid().ToString("B") + ".xml";
			string relationsFileName = "RelationsTable" + Guid.NewGuid().ToString("B") + ".xml";
			List<string> definitionsFileNames = new List<string>();

			try
			{
				try
				{
					ulong normalizedDefId = ValidateId_(definitionId);
					dbm = dbMgrFactory_.AcquireConnectedDBManager();
					dbm.StartTransaction(IsolationLevel.Serializable);

					try
					{
						DefItem item = FetchDefItem_(dbm, normalizedDefId, itemId, null, false, true);
						// The table is named so that the written XML uses a fixed element name;
						// ImportDefItem reads this file back with DataTable.ReadXml.
						DataTable relations = GetRelationsForParent_(dbm, item.Id, item.Definition.Id);
						relations.TableName = "relations";

						// Maps each definition id to the items exported under it, seeded with the
						// root item under its own definition; the map and the definition file list
						// are passed to ExportDefItem_ for each non-definition child.
						Dictionary<ulong, List<DefItem>> itemsByDefinition = new Dictionary<ulong, List<DefItem>>();
						List<DefItem> rootItems = new List<DefItem>();
						rootItems.Add(item);
						itemsByDefinition.Add(normalizedDefId, rootItems);

						foreach (IDefItemNode child in item.Children.Values)
						{
							// Child definitions are exported whole into their own file and keyed
							// with an empty list; Dictionary.Add throws if that definition id is
							// already a key.
							if (child.ObjType == DefObjType.Definition)
							{
								PolicyDefinition childDefinition = child as PolicyDefinition;
								definitionsFileNames.Add(ExportDefinition_(childDefinition.Id, dirPath, dbm));
								itemsByDefinition.Add(Convert.ToUInt64(childDefinition.Id), new List<DefItem>());
							}
							else
							{
								ExportDefItem_(child as DefItem, relations, itemsByDefinition, dbm, dirPath, definitionsFileNames);
							}
						}

						XmlDocument itemsDoc = new XmlDocument();
						XmlElement root = itemsDoc.CreateElement(SPECIFIC_DEFITEMS_EXPORT_ROOT_TAG_);
						itemsDoc.AppendChild(root);

						StringBuilder itemsXml = new StringBuilder();
						// For each definition that has items, those items are added to its
						// ModificationsDescriptor and its exported root element is appended; keys
						// with empty lists add nothing here, because their definitions were
						// already written whole.
						foreach (ulong defId in itemsByDefinition.Keys)
						{
							List<DefItem> defItems = itemsByDefinition[defId];
							if (defItems != null && defItems.Count > 0)
							{
								PolicyDefinition itemsDefinition = defItems[0].Definition;
								foreach (DefItem defItem in defItems)
								{
									itemsDefinition.ModificationsDescriptor.AddItem(defItem);
								}
								itemsXml.Append(XmlUtils.ToString(itemsDefinition.ExportDefinition().DocumentElement, true));
							}
						}
						// The concatenated fragments are parsed once, becoming children of the
						// export root element.
						root.InnerXml = itemsXml.ToString();

						itemsDoc.Save(Path.Combine(dirPath, itemsFileName));
						relations.WriteXml(Path.Combine(dirPath, relationsFileName), XmlWriteMode.WriteSchema);

						// This entry is what ImportDefItem later looks up as rootEntries[0] to
						// find the tree's root.
						DefinitionEntry rootEntry = new DefinitionEntry(item.Entry.DefId, item.Entry.ItemId, 0);
						// Null policy file name and null built-in flag mark this descriptor as an
						// item export rather than a policy export.
						SaveExportDescriptorFile_(dirPath, null, null, definitionsFileNames, itemsFileName, relationsFileName, new string[] { rootEntry.ToString() });

						// Plugins run after the files are written but before Commit, so a plugin
						// exception rolls back the transaction and surfaces as a failed export.
						foreach (IExportImportPlugin plugIn in plugInsFactory_.GetAllPlugIns())
						{
							plugIn.Init(this, dirPath, null);
							plugIn.ExportedDefItem(itemId, normalizedDefId);
						}

						dbm.Commit();
					}
					catch
					{
						dbm.Rollback();
						throw;
					}
				}
				catch (SOperationAbortedException)
				{
					throw;
				}
				catch (System.Exception ex)
				{
					tracer_.Error("ExportDefItem failed to export item {0} to path {1}", definitionId, dirPath);
					throw SOperationAbortedException.FromException(ex, Errors.INTERNAL_ERROR);
				}
			}
			finally
			{
				ReleaseDBManager_(dbm);
			}
		}

		/// <summary>
		/// Exports one definition to its own file, with a descriptor listing only that file, then
		/// notifies plugins before committing.
		/// </summary>
		public void ExportDefinition(object definitionId, string dirPath)
		{
			DBManager dbm = null;

			try
			{
				try
				{
					ulong normalizedDefId = ValidateId_(definitionId);
					dbm = dbMgrFactory_.AcquireConnectedDBManager();
					dbm.StartTransaction(IsolationLevel.Serializable);

					try
					{
						string definitionFileName = ExportDefinition_(normalizedDefId, dirPath, dbm);
						SaveExportDescriptorFile_(dirPath, null, null, new string[] { definitionFileName }, null, null, null);

						foreach (IExportImportPlugin plugIn in plugInsFactory_.GetAllPlugIns())
						{
							plugIn.Init(this, dirPath, null);
							plugIn.ExportedDefinition(normalizedDefId);
						}

						dbm.Commit();
					}
					catch
					{
						dbm.Rollback();
						throw;
					}
				}
				catch (SOperationAbortedException)
				{
					throw;
				}
				catch (System.Exception ex)
				{
					tracer_.Error("ExportDefinition failed to export Definition {0} to path {1}", definitionId, dirPath);
					throw SOperationAbortedException.FromException(ex, Errors.INTERNAL_ERROR);
				}
			}
			finally
			{
				ReleaseDBManager_(dbm);
			}
		}

		/// <summary>
		/// Exports a policy: its XML, every definition item reachable from its bodies, their
		/// relations, and a descriptor that also records the policy's BuiltIn flag and one root
		/// entry for each top item.
		/// </summary>
		public void ExportPolicy(object policyId, string dirpath)
		{
			DBManager dbm = null;
			string itemsFileName = string.Concat("PartialDefinitions", Guid.NewGuid().ToString("B"), ".xml");
			string relationsFileName = string.Concat("RelationsTable", Guid.NewGuid().ToString("B"), ".xml");
			List<string> definitionsFileNames = new List<string>();

			try
			{
				try
				{
					dbm = dbMgrFactory_.AcquireConnectedDBManager();
					dbm.StartTransaction(IsolationLevel.Serializable);

					try
					{
						IQueryBuilder builder = dbm.QueryBuilder;
						// Only the first non-archived match is used; an empty result throws on the
						// index and is reported as INTERNAL_ERROR.
						DlpPolicy policy = GetAllPolicies_(true, fromPolicies_, GetIdNonArchivedPredicate_(builder, policyId), dbm, new object[0])[0];

						DataTable relations = GetRelationsForParent_(dbm, policy.Id);
						relations.TableName = "relations";

						Dictionary<ulong, List<DefItem>> itemsByDefinition = new Dictionary<ulong, List<DefItem>>();
						List<DefItem> policyItems = new List<DefItem>();

						// A policy enumerates bodies and each body enumerates definitions; for
						// each definition, one page of at most 10000 items from offset 0 is
						// fetched, and the definition is keyed with an empty list, so a definition
						// appearing twice makes Add throw.
						foreach (BasePolicyBody body in policy)
						{
							foreach (PolicyDefinition definition in body)
							{
								bool hasMore;
								policyItems.AddRange(FetchAllLastItems_(dbm, definition, 0, 10000, false, null, out hasMore));
								itemsByDefinition.Add(Convert.ToUInt64(definition.Id), new List<DefItem>());
							}
						}

						List<string> rootEntries = new List<string>();
						// Each top item becomes a root entry in the descriptor and is exported
						// with its descendants.
						foreach (DefItem policyItem in policyItems)
						{
							DefinitionEntry entry = new DefinitionEntry(policyItem.Entry.DefId, policyItem.Entry.ItemId, 0);
							rootEntries.Add(entry.ToString());
							ExportDefItem_(policyItem, relations, itemsByDefinition, dbm, dirpath, definitionsFileNames);
						}

						XmlDocument itemsDoc = new XmlDocument();
						XmlElement root = itemsDoc.CreateElement(SPECIFIC_DEFITEMS_EXPORT_ROOT_TAG_);
						itemsDoc.AppendChild(root);

						StringBuilder itemsXml = new StringBuilder();
						foreach (ulong defId in itemsByDefinition.Keys)
						{
							List<DefItem> defItems = itemsByDefinition[defId];
							if (defItems != null && defItems.Count > 0)
							{
								PolicyDefinition itemsDefinition = defItems[0].Definition;
								foreach (DefItem defItem in defItems)
								{
									itemsDefinition.ModificationsDescriptor.AddItem(defItem);
								}
								itemsXml.Append(XmlUtils.ToString(itemsDefinition.ExportDefinition().DocumentElement, true));
							}
						}
						root.InnerXml = itemsXml.ToString();

						// The policy's name prefixes its file name, and a GUID keeps that name
						// unique within the directory.
						string policyFileName = string.Concat(policy.Name, Guid.NewGuid().ToString("B"), ".xml");
						policy.ToXml(false).Save(Path.Combine(dirpath, policyFileName));
						itemsDoc.Save(Path.Combine(dirpath, itemsFileName));
						relations.WriteXml(Path.Combine(dirpath, relationsFileName), XmlWriteMode.WriteSchema);

						SaveExportDescriptorFile_(dirpath, policyFileName, policy.BuiltIn, definitionsFileNames, itemsFileName, relationsFileName, rootEntries);

						foreach (IExportImportPlugin plugIn in plugInsFactory_.GetAllPlugIns())
						{
							plugIn.Init(this, dirpath, null);
							// Unlike the other export notifications, this one also receives the
							// DBManager.
							plugIn.ExportedPolicy(policyId, dbm);
						}

						dbm.Commit();
					}
					catch
					{
						dbm.Rollback();
						throw;
					}
				}
				catch (SOperationAbortedException)
				{
					throw;
				}
				catch (System.Exception ex)
				{
					tracer_.Error("ExportPolicy failed to export policy {0} to path {1}", policyId, dirpath);
					throw SOperationAbortedException.FromException(ex, Errors.INTERNAL_ERROR);
				}
			}
			finally
			{
				ReleaseDBManager_(dbm);
			}
		}
		#endregion Export

		#region Import
		/// <summary>
		/// Fills a new CollisionsCheckList from three name checks (policies, definitions,
		/// definition items) and then from every plugin; only the collisions found are returned.
		/// </summary>
		public CollisionsCheckList CheckCollisions(CollisionsCheckList check)
		{
			DBManager dbm = null;

			try
			{
				dbm = dbMgrFactory_.AcquireConnectedDBManager();
				dbm.StartTransaction(IsolationLevel.Serializable);

				try
				{
					CollisionsCheckList collisions = new CollisionsCheckList();
					CheckCollisionsInPolicyNames_(check, dbm, collisions);
					CheckCollisionsInDefNames_(check, dbm, collisions);
					CheckCollisionsInDefItemNames_(check, dbm, collisions);

					foreach (IExportImportPlugin plugIn in plugInsFactory_.GetAllPlugIns())
					{
						plugIn.RunCollisionsCheck(check, collisions);
					}

					dbm.Commit();
					return collisions;
				}
				catch
				{
					dbm.Rollback();
					throw;
				}
			}
			catch (SOperationAbortedException)
			{
				tracer_.Error("CheckCollisions Failed");
				throw;
			}
			catch (System.Exception ex)
			{
				tracer_.Error(ex, "CheckCollisions Failed");
				throw SOperationAbortedException.FromException(ex, Errors.INTERNAL_ERROR);
			}
			finally
			{
				ReleaseDBManager_(dbm);
			}
		}

		/// <summary>
		/// Delegates with a null localizer.
		/// </summary>
		public void ImportDefItem(string dirPath, ImportSettingsMap importSettingsMap)
		{
			ImportDefItem(dirPath, importSettingsMap, null);
		}

		/// <summary>
		/// Imports an item export: it loads the descriptor, imports each definition file, loads the
		/// items into memory, relinks parents to children from the relations table, and stores the
		/// tree from its root. Entry strings from the export key every node in nodesByEntry.
		/// </summary>
		public void ImportDefItem(string dirPath, ImportSettingsMap importSettingsMap, ILocalizer localizer)
		{
			DBManager dbm = null;

			try
			{
				try
				{
					Dictionary<string, IDefItemNode> nodesByEntry = new Dictionary<string, IDefItemNode>();
					dbm = dbMgrFactory_.AcquireConnectedDBManager();

					// The descriptor is read before the transaction starts; the "as" casts leave a
					// value null when its descriptor entry has another type.
					IDictionary<string, object> descriptor = PolicyExportImportUtils.LoadExportDescriptorFile(dirPath);
					string itemsFileName = descriptor["ExportedItemsFileName"] as string;
					string relationsFileName = descriptor["ExportedRelationsTableFileName"] as string;
					IList<string> definitionsFileNames = descriptor["ExportedDefinitionsFileNames"] as IList<string>;
					IList<string> rootEntries = descriptor["RootEntries"] as IList<string>;
					PolicyDefinition definition = null;

					dbm.StartTransaction(IsolationLevel.Serializable);

					try
					{
						DefinitionEntry originalEntry;
						// Definitions are imported first and keyed by their exported entry, so
						// items and relations that refer to exported ids can find the newly
						// created definitions.
						foreach (string definitionFileName in definitionsFileNames)
						{
							definition = ImportDefinition_(dirPath, definitionFileName, importSettingsMap, dbm, localizer, out originalEntry);
							nodesByEntry[originalEntry.ToString()] = definition;
						}

						// Items from the combined file are added to the same map that the
						// relations loop reads.
						LoadDefItemsToMemory_(nodesByEntry, dirPath, itemsFileName, localizer);

						ICollection<IExportImportPlugin> plugIns = plugInsFactory_.GetAllPlugIns();
						// Plugins see the loaded nodes before the relations are linked and before
						// anything is stored.
						foreach (IExportImportPlugin plugIn in plugIns)
						{
							plugIn.Init(this, dirPath, localizer);
							plugIn.ImportingDefItem(nodesByEntry, importSettingsMap, dbm);
						}

						DataTable relations = new DataTable();
						relations.ReadXml(Path.Combine(dirPath, relationsFileName));

						// The root's exported entry is embedded in its PrivateInfo; each item
						// child gets the same treatment below, but definition children do not.
						DefItem rootItem = nodesByEntry[rootEntries[0]] as DefItem;
						rootItem.PrivateInfo = EmbedEntryToPrivateField_(rootItem.PrivateInfo, rootEntries[0]);

						for (int i = 0; i < relations.Rows.Count; i++)
						{
							DataRow relation = relations.Rows[i];
							// Parents are always items looked up by container id and item id; a
							// missing key makes the dictionary indexer throw, which is reported as
							// INTERNAL_ERROR.
							DefinitionEntry parentEntry = new DefinitionEntry(relation[DefinitionRelationsColumns.ParentContainerId.ToString()], relation[DefinitionRelationsColumns.ParentId.ToString()], 0);
							DefItem parent = nodesByEntry[parentEntry.ToString()] as DefItem;

							DefinitionEntry childEntry;
							// An item child is keyed by container id and item id, while a
							// definition child is keyed by its id alone with a null item part.
							if ((DefObjType)Convert.ToInt32(relation[DefinitionRelationsColumns.ChildType.ToString()]) == DefObjType.DefItem)
							{
								childEntry = new DefinitionEntry(relation[DefinitionRelationsColumns.ChildContainerId.ToString()], relation[DefinitionRelationsColumns.ChildId.ToString()], 0);
								DefItem child = nodesByEntry[childEntry.ToString()] as DefItem;
								child.PrivateInfo = EmbedEntryToPrivateField_(child.PrivateInfo, childEntry.ToString());
							}
							else
							{
								childEntry = new DefinitionEntry(relation[DefinitionRelationsColumns.ChildId.ToString()], null, 0);
							}

							string childName = Convert.ToString(relation[DefinitionRelationsColumns.Name.ToString()]);
							// Assigning through the indexer replaces any child already linked
							// under the same name.
							parent.Children[childName] = nodesByEntry[childEntry.ToString()];
						}

						IDictionary<string, string> importedEntries = null;
						// ImportItemTrees_ stores the linked tree and reports the entries it
						// imported, which are handed to each plugin.
						ImportItemTrees_(new DefItem[] { rootItem }, dbm, importSettingsMap, out importedEntries);

						foreach (IExportImportPlugin plugIn in plugIns)
						{
							plugIn.ImportedDefItem(importedEntries, dbm);
						}

						dbm.Commit();
					}
					catch (System.Exception ex)
					{
						// Logged here and again by the outer catch, which also wraps exceptions
						// that are not aborted exceptions.
						tracer_.Error(ex);
						dbm.Rollback();
						throw;
					}
				}
				catch (SOperationAbortedException)
				{
					tracer_.Error("ImportDefItem failed for path {0}", dirPath);
					throw;
				}
				catch (System.Exception ex)
				{
					tracer_.Error(ex, "ImportDefItem failed for path {0}", dirPath);
					throw SOperationAbortedException.FromException(ex, Errors.INTERNAL_ERROR);
				}
			}
			finally
			{
				ReleaseDBManager_(dbm);
			}
		}

		/// <summary>
		/// Delegates with a null localizer.
		/// </summary>
		public void ImportDefinition(string dirPath, ImportSettingsMap importSettingsMap)
		{
			ImportDefinition(dirPath, importSettingsMap, null);
		}

		/// <summary>
		/// Imports every definition file listed in the descriptor within one transaction. Plugins
		/// are notified once before any import and after each definition, receiving its exported
		/// entry and its new entry.
		/// </summary>
		public void ImportDefinition(string dirPath, ImportSettingsMap importSettingsMap, ILocalizer localizer)
		{
			DBManager dbm = null;

			try
			{
				try
				{
					dbm = dbMgrFactory_.AcquireConnectedDBManager();

					IDictionary<string, object> descriptor = PolicyExportImportUtils.LoadExportDescriptorFile(dirPath);
					IList<string> definitionsFileNames = descriptor["ExportedDefinitionsFileNames"] as IList<string>;

					dbm.StartTransaction(IsolationLevel.Serializable);

					DefinitionEntry originalEntry;
					PolicyDefinition definition = null;

					try
					{
						ICollection<IExportImportPlugin> plugIns = plugInsFactory_.GetAllPlugIns();
						foreach (IExportImportPlugin plugIn in plugIns)
						{
							plugIn.Init(this, dirPath, localizer);
							plugIn.ImportingDefinition(importSettingsMap, dbm);
						}

						foreach (string definitionFileName in definitionsFileNames)
						{
							// Each definition's exported entry and newly assigned entry are passed
							// to every plugin.
							definition = ImportDefinition_(dirPath, definitionFileName, importSettingsMap, dbm, localizer, out originalEntry);
							foreach (IExportImportPlugin plugIn in plugIns)
							{
								plugIn.ImportedDefinition(originalEntry.ToString(), definition.Entry.ToString(), dbm);
							}
						}

						dbm.Commit();
					}
					catch
					{
						dbm.Rollback();
						throw;
					}
				}
				catch (SOperationAbortedException)
				{
					tracer_.Error("ImportDefinition failed for path {0}", dirPath);
					throw;
				}
				catch (System.Exception ex)
				{
					tracer_.Error(ex, "ImportDefinition failed for path {0}", dirPath);
					throw SOperationAbortedException.FromException(ex, Errors.INTERNAL_ERROR);
				}
			}
			finally
			{
				ReleaseDBManager_(dbm);
			}
		}
		#endregion Import
		#endregion Methods
	}
}
