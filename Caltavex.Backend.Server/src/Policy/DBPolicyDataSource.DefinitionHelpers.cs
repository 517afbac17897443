#define DEBUG
#define TRACE

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Data;


using Caltavex;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Resources;
                
using Caltavex.Common;
using Caltavex.Common.Policy;
using System.IO;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Services;
using System.Xml.Serialization;

using Caltavex.Backend.Server.Policy;

namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// DefItem data source built upon a DBManager linked to SQL Express.
	/// </summary>
	public partial class DBPolicyDataSource : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, IDisposable, IDefinitionToRevisionDS 
	{
		#region ##################################### Helper Funcs #####################################

		private DataTable GetRelationsForParent_(DBManager dbManager, object policyId)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;
			ArrayList preds = new ArrayList();
			// Parent type 2 restricts the query to relations whose parent is the given policy.
			preds.Add( PredicateUtils.CreateEqualsPredicate(builder, DefinitionRelationsColumns.ParentType.ToString(), 2));
			preds.Add( PredicateUtils.CreateEqualsPredicate(builder, DefinitionRelationsColumns.ParentId.ToString(), policyId) );

			IPredicate where = PredicateUtils.CombinePredicates(builder, preds, BinOperators.And);

			ISelect cmd = builder.Select(allDefinitionRelationsColumns_, fromDefinitionRelations_, where, null, null);

			DataTable dt = dbManager.Select(cmd);
			return dt;
		}

		private void SaveExportDescriptorFile_(string dirPath, 
													string exportedPolicyFileName, bool? policyBuiltIn,
													IList<string> exportedDefinitionsFileNames,
													string exportedItemsFileName, 
													string exportedRelationsTableFileName,
													IList<string> rootEntries)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				XmlElement rootElem = doc.CreateElement("exportDescriptor");
				doc.AppendChild(rootElem);

				StringBuilder sb = new StringBuilder();

				// The type defaults to DefinitionItems. It becomes Policy when a policy file is
				// given, and is reset to 0 when only an items file is given.
				Caltavex.Common.Policy.ExportImportType imType = ExportImportType.DefinitionItems;
				
				//policy
				if (exportedPolicyFileName != null)
				{
					imType = ExportImportType.Policy;

					XmlElement pe = doc.CreateElement("policy");
					rootElem.AppendChild(pe);
					XmlUtils.SetAttributeValue(pe, "path", exportedPolicyFileName);
					// policyBuiltIn must have a value whenever exportedPolicyFileName is set;
					// otherwise .Value throws InvalidOperationException, which is rethrown as
					// SOperationAbortedException.
					XmlUtils.SetAttributeValue(pe, "builtIn", policyBuiltIn.Value.ToString());
				}


				if (exportedItemsFileName != null)
				{
					//we have the defitems file. if we also don't have a policy
					//then it's just defitems export
					if (exportedPolicyFileName == null)
					{
						imType = 0;
					}
					
					//defitems
					XmlElement dife = doc.CreateElement("defItems");
					rootElem.AppendChild(dife);
					XmlUtils.SetAttributeValue(dife, "path", exportedItemsFileName);

					//that's the defitems root ids
					foreach (string entry in rootEntries)
					{
						XmlElement re = doc.CreateElement("root");
						dife.AppendChild(re);
						XmlUtils.SetAttributeValue(re, "entry", entry );
					}

					//relations
					XmlElement rels = doc.CreateElement("relations");
					rootElem.AppendChild(rels);
					// The relations element is written only together with the items file. Its path
					// may be null, in which case the attribute value is null.
					XmlUtils.SetAttributeValue(rels, "path", exportedRelationsTableFileName);
				}


				//specific defItems/definitions
				{
					// This element is always written, even when no definition files were exported,
					// so readers can rely on it existing.
					XmlElement specificDefItemRoot = doc.CreateElement(SPECIFIC_DEFITEMS_EXPORT_ROOT_TAG_);
					rootElem.AppendChild(specificDefItemRoot);

					//we write the definitions paths registered so far
					foreach (String defPath in exportedDefinitionsFileNames)
					{
						XmlElement defe = doc.CreateElement("definition");
						specificDefItemRoot.AppendChild(defe);
						XmlUtils.SetAttributeValue(defe, "path", defPath);
					}

					//type
					XmlUtils.SetAttributeValue(rootElem, "type", imType.ToString());

					//save the file. override if needed
					doc.Save(Path.Combine(dirPath, "ExportDescriptor.dat"));
				}

			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception exc)
			{
				tracer_.Error(exc, "_SaveExportDescriptorFile failed");
				throw SOperationAbortedException.FromException(exc, Errors.UnexpectedError);
			}
		}

		// returns path of file to which the def item was exported
		private string ExportDefinition_(object definitionId, string dirPath, DBManager dbManager)
		{
			//we don't need children here
			PolicyDefinition def = FetchPolicyDefinition_(dbManager, definitionId, null);

			bool moreItems = false;
			// A single chunk of up to 1000000 items is requested, starting at chunk 0. Any
			// overflow aborts the export so a definition is never written partially.
			IList<DefItem> allDefItems = FetchAllLastItems_(dbManager, def, 0, 1000000, false, null, out moreItems);

			if (moreItems)
			{
				throw new SOperationAbortedException(Errors.OperationFailed, "More than 1000000 items in def {0}", definitionId);
			}

			string defPath = null;

			foreach ( DefItem defItem in allDefItems )
			{
				// The items are added as modifications so ExportDefinition writes them out
				// together with the definition.
				def.ModificationsDescriptor.AddItem(defItem);
			}

			// The "B" format wraps the GUID in braces. This gives each export a unique file name
			// even when several definitions share a name, for example "Rules.{…}.xml".
			defPath = def.Name + "." + Guid.NewGuid().ToString("B") + ".xml";

			XmlDocument doc = def.ExportDefinition();
			doc.Save(Path.Combine(dirPath, defPath));

			return defPath;
		}



		/// <summary>
		/// items: key = defItemId.ToString()
		/// </summary>
		/// <param name="items"></param>
		/// <param name="dirPath"></param>
		/// <param name="itemsPath"></param>
		/// <param name="localizer"></param>
		private void LoadDefItemsToMemory_(IDictionary<string, IDefItemNode> items, string dirPath, string itemsPath,
			ILocalizer localizer)
		{
			string exportedItemsFullPath = Path.Combine(dirPath, itemsPath);

			XmlDocument doc = LocalizationUtils.ReadLocalizedFile(exportedItemsFullPath, localizer);
			XmlElement root = doc.DocumentElement;

			foreach (XmlNode defItemNode in root.ChildNodes)
			{
				PolicyDefinition pd = PolicyDefinition.ImportDefinition(defItemNode.OuterXml);

				bool isPreDefined = false;

				DefinitionAttributes defAttribs = GetDefAttributes_(pd.Id);

				// Only definitions whose attributes include PreDefinedIds keep their item ids. All
				// other items are created with a null id, so new ids are assigned for them.
				if ((defAttribs & DefinitionAttributes.PreDefinedIds) != 0)
				{
					isPreDefined = true;
				}
				
				
				foreach (DefItem defItem in pd.ModificationsDescriptor.AddedItems)
				{
					DefinitionEntry entry = defItem.Entry;
					DefinitionEntry tempEntry = new DefinitionEntry(entry.DefId, defItem.Entry.ItemId, 0);
					// The key uses revision 0 so the same definition and item id always map to one
					// slot. A later node with the same entry replaces the earlier one.
					items[tempEntry.ToString()] = DefItem.CreateDefItem(isPreDefined ? defItem.Entry.ItemId : null, defItem, pd, defItem.BuiltIn);
				}
			}
		
		}
		/// <summary>
		/// (an exported self contained policy directory: defs, rscs, descriptor)
		/// "ImportDefinitionFromDir" (it's an efficient (CheckoutDefinition, ImportDefinition, modified))
		/// </summary>
		/// <param name="dirPath"></param>
		/// <param name="defPath"></param>
		/// <param name="importSettingsMap"></param>
		/// <exception cref="ArgumentNullException">null name</exception>
		/// <exception cref="ArgumentException">Duplicate definition name. Unreserved def id (within reserved space). Reserved def id but not in use now.</exception>
		/// <exception cref="InvalidOperationException">useBuiltIn==false and duplicate def id.</exception>
		/// <exception cref="SOperationAbortedException">exportedDirPath is null or empty</exception>
		/// <exception cref="SOperationAbortedException">Illegal archive (invalid, no descriptor) (IllegalArguments)</exception>
		/// <exception cref="SOperationAbortedException">missing/invalid defitems file</exception>
		/// <exception cref="SOperationAbortedException">missing/invalid defitems file (IllegalArguments)</exception>
		/// <exception cref="SOperationAbortedException">ID conflict / Def Name conflict</exception>
		/// <exception cref="SOperationAbortedException">general error</exception>		
		private PolicyDefinition ImportDefinition_(string dirPath, 
			string defPath, 
			ImportSettingsMap importSettingsMap,
			DBManager dbManager, ILocalizer localizer, out DefinitionEntry oldEntry)
		{
			string exportedDefinitionFullPath = Path.Combine(dirPath, defPath);
			XmlDocument doc = LocalizationUtils.ReadLocalizedFile(exportedDefinitionFullPath, localizer);
			PolicyDefinition pd = PolicyDefinition.ImportDefinition(doc);
			
			// The old entry keeps the definition id read from the file, captured before CreateDef_
			// can replace the definition object.
			oldEntry = new DefinitionEntry(pd.Entry.DefId, null, 0);

			// reject duplicate definition names (except for built ins)
			// policies that had def names changed will be duplicates now
			// in case of import we handle them automatically by checking in Backend Service
			if (IsDefNameUsed_(pd.Name, dbManager))
			{
				PolicyDefinition existingDef = FetchPolicyDefinition_(dbManager, pd.Name);
				
				if (existingDef.BuiltIn)
				{
					tracer_.Info("Automatically avoiding importing a builtin def which already exists: {0}", pd.Name);
					return existingDef;
				}
			}

			// during import we always generate new IDs for the added items 
			// so there's no problem with checking for existing items since they won't be added to DB.
			// at the moment no checking is performed! one should reconsider adding it to at least prevent the case of
			// mutual item IDs
			pd = CreateDef_(dbManager, pd, false, ulong.MaxValue, true);

			// we have to save our definition to the database because there may be criteria dependancies
			// and the criteria tables has foreign keys to this definition
			if ( !pd.BuiltIn )
			{
				// we'll mark this def's relaitons as usable straight away because there's no need in a server as
				// any custom definition is considered modified
				pd = CommitDef_(pd, true, true, dbManager, true);
			}

			// we no longer need to keep track of modification since we do not allow policy modifications
			// during import
			pd.ModificationsDescriptor.Clear();

			return pd;
		}

		/// <summary>
		/// not efficient
		/// </summary>
		/// <param name="originalName"></param>
		/// <param name="dbManager"></param>
		/// <returns></returns>
		private string GenerateUnusedDefName_(string originalName, DBManager dbManager)
		{
			// The format is appended to the original name, so "Rules" yields "Rules1", then
			// "Rules2", and so on, until an unused name is found. Each try is one database lookup.
			const string _EXCLUSIVE_NAME_FORMAT = "{0}";
			string exclusiveNameFormat = originalName + _EXCLUSIVE_NAME_FORMAT;

			// we increase the number for every new definition import. duplicate names are prohibited
			int nameNumber = 1;
			string exclusiveName = null;

			do
			{
				exclusiveName = string.Format(exclusiveNameFormat, nameNumber.ToString());
				++nameNumber;
			}
			while (IsDefNameUsed_(exclusiveName, dbManager));

			// we've found an unused definition name
			return exclusiveName;
		}


		// Query made according to definition name - we may need to
		// fetch definition index
		private IList<PolicyDefinition> GetAllDefs_(IPredicate where,
															  DBManager dbManager)
		{
			IList<PolicyDefinition> retValue;
			try
			{
				IQueryBuilder builder = dbManager.QueryBuilder;
				
				ISelect cmd = builder.Select(allDefinitionsColumns_, fromDefinitions_, where, null, null);

				using (DataTable dt = dbManager.Select(cmd))
				{
					List<PolicyDefinition> definitions = new List<PolicyDefinition>(dt.Rows.Count);

					foreach (DataRow row in dt.Rows)
					{
						definitions.Add(PolicyDefinition.CreateDefinition(
							Convert.ToString(row[PoliciesTablesColumns.Metadata.ToString()]),
										 Convert.ToInt32(row[PoliciesTablesColumns.Id.ToString()]),
										 Convert.ToBoolean(row[PoliciesTablesColumns.BuiltIn.ToString()])));
					}

					retValue = definitions;
				}
			}
			catch (Exception exc)
			{
				tracer_.Error(exc, "_GetAllDefs failed");
				throw SOperationAbortedException.FromException(exc, Errors.UnexpectedError);
			}

			return retValue;
		}


		#region Policy Items Management Functions

		/// <summary>
		/// Returns predicate to be used when looking for a specific policy item according
		/// to the item's name.
		/// If value is an empty string, an exception is thrown if compareMod is not equal
		/// to CompareModes.Any.
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="columnName">Column to compare value to.</param>
		/// <param name="value">Value to compare.</param>
		/// <param name="compareMod">Mode to use during comparison.</param>
		/// <exception cref="SOperationAbortedException">If compareMod is unknown or value's an empty 
		/// string while compareMod is not equal to CompareModes.Any.</exception>
		/// <returns></returns>
		private IPredicate GetComparePredicate_(IQueryBuilder builder, string columnName, string value,
			CompareModes compareMod)
		{
			// An empty value is accepted only for Any. For Any it becomes a LIKE with no
			// wildcards, which matches only an empty column value.
			if (value.Length == 0 && compareMod != CompareModes.Any)
			{
				throw new SOperationAbortedException(Errors.IllegalArguments, "value must not be empty for this compare mode");
			}
			
			//prepare a numeric version of the value in case we need it
			double val = -1;
			// TryParse uses the current culture, so the decimal separator of the value depends on
			// the server locale.
			if ((compareMod == CompareModes.ExactNumeric) && (!double.TryParse(value, out val)))
			{
				throw new SOperationAbortedException(Errors.IllegalArguments, "value must be of a numeric type for this compare mode");
			}

			IPredicate pred = null;

			switch (compareMod)
			{
				case CompareModes.StartsWith:
					// The value is not escaped, so any % or _ it contains still acts as a LIKE
					// wildcard.
					pred = builder.BinaryPred(BinOperators.Like, builder.ColumnName(columnName), builder.Value(value + "%"));
					break;
				case CompareModes.EndsWith:
					pred = builder.BinaryPred(BinOperators.Like, builder.ColumnName(columnName), builder.Value("%" + value));
					break;
				case CompareModes.Containts:
					pred = builder.BinaryPred(BinOperators.Like, builder.ColumnName(columnName), builder.Value("%" + value + "%"));
					break;
				case CompareModes.Like:
				case CompareModes.Any:
					pred = builder.BinaryPred(BinOperators.Like, builder.ColumnName(columnName), builder.Value(value));
					break;
				case CompareModes.Exact:
					pred = builder.BinaryPred(BinOperators.Equals, builder.ColumnName(columnName), builder.Value(value));
					break;
				case CompareModes.IdenticalValuesWithoutCase:
					pred = builder.BinaryPred(BinOperators.Equals, builder.UnaryPred(UnOperators.Lower, builder.ColumnName(columnName)), builder.UnaryPred(UnOperators.Lower, builder.Value(value)));
					break;
				case CompareModes.ExactNumeric:
					pred = builder.BinaryPred(BinOperators.Equals, builder.ColumnName(columnName), builder.Value(val));
					break;
				default:
					throw new SOperationAbortedException(Errors.IllegalArguments, "Invalid value of CompareModes");
			}

			return pred;
		}

		/// <summary>
		/// Note:
		/// The predicate returned originates from PoliciesTablesColumns.Action.
		/// An existing DefItem with a remove action signifies that that DefItem was
		/// removed. This makes the stack semantics of policy items work.
		/// Here we ensure that returned policy items were not removed.
		/// </summary>
		/// <param name="builder">SQL query builder.</param>
		/// <returns>A predicate to check if policy item was not removed.</returns>
		private IPredicate GetDefItemNotRemovedPred_(IQueryBuilder builder)
		{
			// Action value 2 marks a removal row. Rows with any other action count as existing.
			return builder.BinaryPred(BinOperators.NotEquals,
								builder.ColumnName(PoliciesTablesColumns.Action.ToString()),
								builder.Value(2));
		}


		/// <summary>
		/// Construct a predicate on a defintion id and item ids + maybe also on last (in XmlDb "MostRecent") item
		/// flag to filter on def id, item ids according to the last (in XmlDb "MostRecent") item flag.
		/// if itemIds not specified filter all either last or not - according to onlyLast flag
		/// If OnlyLast flag is true filter only items that defined as most recent.
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="defId">must not be null - argument exception!</param>
		/// <param name="itemIds">if not null a list of item ids of a certan definition id must not contain nulls.
		/// otherwise, items with a certain definition id is returned.</param>
		/// <param name="onlyLast">is true to filter only the last(in XmlDb "MostRecent")
		/// or false to filter all items according to def id or def id, item ids</param>
		/// <returns></returns>
		private IPredicate GetDefinitionIdsPred_(IQueryBuilder builder, object defId,
			IList<object> itemIds, bool onlyLast)
		{
			if (defId == null)
			{
				throw new ArgumentNullException("defId");
			}
			IPredicate pred = builder.BinaryPred(BinOperators.Equals,
			                                     builder.ColumnName(PoliciesTablesColumns.DefId.ToString()),
			                                     builder.Value(defId));

			// With a null itemIds list the predicate covers every item of the definition. An empty
			// list yields an IN over an empty set.
			if (itemIds != null)
			{
				ArrayList valuesSet = new ArrayList(itemIds.Count);
				foreach (object itemId in itemIds)
				{
					//item ids might be signed ints and we need to convert them into unsigned 
					//ulongs
					valuesSet.Add(builder.Value(NormalizeId_(itemId)));
				}

				IPredicate inPred = builder.BinaryPred(BinOperators.In,
				                                       builder.ColumnName(PoliciesTablesColumns.Id.ToString()),
				                                       builder.Set(valuesSet));

				pred = builder.BinaryPred(BinOperators.And, pred, inPred);
			}

			//flag to filter only the "live" if items. supports window of def index
			if (onlyLast)
			{
				IPredicate lastIdPred = builder.BinaryPred(BinOperators.Equals,
				                                           builder.ColumnName(PoliciesTablesColumns.Last.ToString()),
				                                           builder.Value(onlyLast));

				pred = builder.BinaryPred(BinOperators.And,
				                          pred,
				                          lastIdPred);
			}

			return pred;
		}

		/// <summary>
		/// Retrieves the most recent, not removed items of the given definition, optionally
		/// restricted to the given item ids, ordered by item id.
		/// </summary>
		private IList<DefItem> FetchLastItems_(DBManager dbManager, PolicyDefinition def, IList<object> itemIds, bool storeChildren)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;

			//get the last, not removed items in desired def id
			IPredicate mainPredicate = PredicateUtils.CombinePredicates(builder,
			                                                            GetDefinitionIdsPred_(builder, def.Id, itemIds, true),
			                                                            GetDefItemNotRemovedPred_(builder),
			                                                            BinOperators.And);

			//make sure results are ordered (by row id)
			IList orderByClause = new IOrderBy[] {builder.OrderBy(builder.ColumnName(PoliciesTablesColumns.Id.ToString()), SortTypes.Asc)};
			ISelect cmd = builder.Select(idInfoBuiltinChildrenColumns_, fromDefItems_, mainPredicate, orderByClause, null);

			DataTable dt = dbManager.Select(cmd);

			IList<DefItem> toRet = new List<DefItem>(dt.Rows.Count);

			foreach (DataRow row in dt.Rows)
			{
				DefItem defItem = InitDefItem_(row[PoliciesTablesColumns.Id.ToString()],
				                               Convert.ToString(row[PoliciesTablesColumns.Info.ToString()]), def, Convert.ToBoolean(row[PoliciesTablesColumns.BuiltIn.ToString()]),
											   dbManager);

				//as we set entries, items become dirty. exlipictly mark them as not dirty
				defItem.IsDirty = false;
				string childrenString = Convert.ToString(row[PoliciesTablesColumns.Children.ToString()]);

				if (storeChildren)
				{
					defItem.ChildrenString = childrenString;
				}

				// Unlike FetchAllLastItems_, any failure to attach children here propagates
				// instead of being collected.
				toRet.Add(AttachItemChildren_(defItem, childrenString, false, storeChildren, dbManager));
			}
			return toRet;
		}

		/// <summary>
		///
		/// Retrieves only the definition items defined as most recent.
		/// If itemIds is null, all policy items of the definition specified by defId are retrived.
		/// Returned items are in AddItem state, as if stored in a policy with no modifications since.
		/// Most of these properties, such as criteria, resources can be set in retrieved DefItem objects.
		/// Modifying these properties and calling CommitDefinition will effectively cause the backend to store
		/// new versions of these items, updating descriptors of new items or causing a cascaded update
		/// of the policy that has a dependancy of the given item according to the descriptors and their criteria.
		/// If definitionId and at least one of itemIds was not found in the 
		/// backend's database operation is aborted.
		/// Exception raised if parameters are null or empty (no ids).
		/// </summary>
		/// <param name="dbManager">DBManager</param>
		/// <param name="definitionId">ID of definition to retrieve items of. ID is of ulong
		/// type once in database, but may actually carry a signed int, in the case of
		/// built-in definitions.</param>
		/// <param name="checkout">If true, items are marked as 'checked out'</param>
		/// <param name="storeChildren">If true also returns the children item string associated with the definition items 
		/// and their data</param>
		/// <param name="builtIn">If either false or true, filters only either non builtin or builtin definitions.
		/// if null, refreshes both customer created and built in and nonbuiltin.</param>
		/// <exception cref="SOperationAbortedException">In the case the definition with definitionId
		/// could not be found</exception>
		/// <exception cref="SOperationAbortedException">For invalid parameters</exception>
		/// <exception cref="SOperationAbortedException">General error</exception>
		/// <returns>A list of definition items defined as most recent</returns>
		/// <exception cref="FormatException">Failed to parse descriptors or meta data</exception>
		private IList<DefItem> GetAllDefItems_(DBManager dbManager, object definitionId, ulong chunkSize, uint chunkNumber,
			uint? requiredRevision, bool checkout, bool storeChildren, bool? builtIn, out bool moreItems,
			out uint usedRevision, out IList<object> corruptedItems)
		{
			//Policy items have their own ids - we've seen id collision because when def ids were unsigned, definition
			//ids collided with already-in-use item ids

			ulong realDefId = ValidateId_(definitionId);
			IQueryBuilder builder = dbManager.QueryBuilder;

			//fetch the definition of interest
			PolicyDefinition def = FetchPolicyDefinition_(dbManager, realDefId, requiredRevision);
			// usedRevision reports the revision of the fetched definition, whether it is the
			// latest or the requested one.
			usedRevision = def.Revision;

			IPredicate builtInPred = null;
			// A null builtIn adds no filter, so both built-in and customer items are returned.
			if (builtIn.HasValue)
			{
				builtInPred = PredicateUtils.CreateEqualsPredicate(builder, PoliciesTablesColumns.BuiltIn.ToString(),
																   builtIn.Value);
			}

			// "is it the latest?"
			if (requiredRevision.HasValue == false)
			{
				return FetchAllLastItems_(dbManager, def, chunkNumber, chunkSize, storeChildren, builtInPred, out moreItems, out corruptedItems);
			}
			else
			{
				// Should implement this for back ups, export and stuff
				throw new Exception("The case of GetAllDefItems according to a given revision is still not implemented");
			}
		}

		/// <summary>
		/// Assumes that only items with non-remove action are to be retrieved - that is, currently existing items.
		/// items will be retrieved with the 'Action' enum set to 'Add'.
		/// the definition will contain the latest version of the items, but the 'policy' itself - the revision - will
		/// remain as it was when the definition was fetched.
		/// </summary>
		/// <param name="dbManager"></param>
		/// <param name="def">definition to fetch latest items of. should have 'latest' in his Revision</param>
		/// <param name="chunkNumber">the number of the chunk to return, based on chunkSize</param>
		/// <param name="chunkSize">the maximum number of items to fetch</param>
		/// <param name="cond">an options condition to fetch a subset of items fulfilling the condition, out of ALL
		/// defitems in this policy (revision). if null, fetch all items. account for this when sorting or limiting the
		/// size of the results</param>
		/// <param name="moreItems">returns true if there are more items to be returned if chunking was used</param>
		/// <returns></returns>
		private IList<DefItem> FetchAllLastItems_(DBManager dbManager, PolicyDefinition def, uint chunkNumber, ulong chunkSize, bool storeChildren, IPredicate cond,
			out bool moreItems)
		{
			// This overload aborts if any item is corrupted, while the other overload reports
			// corrupted item ids to the caller.
			IList<object> dummyCorruptedItems;

			// The version of the method that throws in case there were corrupted items
			IList<DefItem> toRet = FetchAllLastItems_(dbManager, def, chunkNumber, chunkSize, storeChildren, cond, out moreItems,
													  out dummyCorruptedItems);
			if (dummyCorruptedItems.Count > 0)
			{
				throw new SOperationAbortedException(Errors.UnexpectedError, "Some items could not be fetched because they are corrupted");
			}

			return toRet;
		}

		private IList<DefItem> FetchAllLastItems_(DBManager dbManager, PolicyDefinition def, uint chunkNumber, ulong chunkSize, bool storeChildren, IPredicate cond,
			out bool moreItems, out IList<object> corruptedItems)
		{
			// The out values are set first so they are defined on every return path.
			moreItems = false;
			corruptedItems = new List<object>();

			IQueryBuilder builder = dbManager.QueryBuilder;

			//create the query
			//get items in desired def id
			IPredicate mainPredicate = PredicateUtils.CombinePredicates(builder,
			                                                            GetDefinitionIdsPred_(builder, def.Id, null, true),
			                                                            GetDefItemNotRemovedPred_(builder),
			                                                            BinOperators.And);

			// The extra condition is ANDed on, so it can only narrow the current, not removed
			// items.
			if (cond != null)
			{
				//combine all items in desired def with the additional options condition, if provided
				mainPredicate = PredicateUtils.CombinePredicates(builder, mainPredicate, cond, BinOperators.And);
			}
			
			//make sure results are ordered (by row id)
			IList orderByClause = new IOrderBy[] {builder.OrderBy(builder.ColumnName(PoliciesTablesColumns.Id.ToString()), SortTypes.Asc)};
			ISelect cmd = builder.Select(idInfoBuiltinChildrenColumns_, fromDefItems_, mainPredicate, orderByClause, null);

			//actually run it
			DataTable dt = dbManager.Select(cmd);

			//prepare the defitems
			IList<DefItem> toRet = new List<DefItem>(dt.Rows.Count);

			foreach (DataRow row in dt.Rows)
			{
				DefItem defItem = InitDefItem_(row[PoliciesTablesColumns.Id.ToString()],
				                               Convert.ToString(row[PoliciesTablesColumns.Info.ToString()]), def, Convert.ToBoolean(row[PoliciesTablesColumns.BuiltIn.ToString()]),
											   dbManager);

				//as we set entries, items become dirty. exlipictly mark them as not dirty
				defItem.IsDirty = false;
				//fetch children
				string childrenString = Convert.ToString(row[PoliciesTablesColumns.Children.ToString()]);

				if (storeChildren)
				{
					// The raw children string is kept only when requested. It is read before
					// attaching in either case.
					defItem.ChildrenString = childrenString;
				}
				// A failure to attach children skips only that item. Its id is recorded and the
				// remaining rows are still processed.
				try
				{
					//attaches children data automatically
					defItem = AttachItemChildren_(defItem, childrenString, false, storeChildren, dbManager);

					toRet.Add(defItem);
				}
				catch (Exception exc)
				{
					tracer_.Error(exc, "Item with ID {0} of Definition {1} could not be fetched and it's structure is corrupted", defItem.Id, def.Id);

					corruptedItems.Add(defItem.Id);
				}
			}
			return toRet;
		}

		/// <summary>
		/// Retrieves n = itemIds.Count policy items.
		/// If a revision of a given item ID is not found in the database, no corresponding
		/// policy item is retrieved.
		/// Exception raised if parameters are null or empty, or the definition is not found.
		/// Items will be retrieved with the 'Action' enum set to 'Add'.
		/// </summary>
		/// <param name="dbManager"></param>
		/// <param name="definitionId">ID of definition to retrieve items of. ID is of ulong
		/// type once in database, but may actually carry a signed int, in the case of
		/// built-in definitions.</param>
		/// <param name="itemIds">IDs of items to retrieve. IDs are of ulong
		/// type once in database, but may actually carry a signed int, in the case of
		/// built-in definitions</param>
		/// <param name="revision">if null, retrieves items according to the latest version of the policy.
		/// otherwise, according to the given revision</param>
		/// <param name="storeChildren">If true also returns the children item string associated with the definition items 
		/// and their data</param>
		/// <returns>A list of items of size n = itemIds.Count</returns>
		/// <exception cref="SOperationAbortedException">Definition with definitionId is not found in the backend's database</exception>
		/// <exception cref="SOperationAbortedException">For invalid parameters</exception>
		/// <exception cref="SOperationAbortedException">General error</exception>
		private IList<DefItem> GetDefItems_(DBManager dbManager, object definitionId, IList<object> itemIds,
			uint? revision, bool storeChildren)
		{
			ulong realDefId = ValidateId_(definitionId);
			IQueryBuilder builder = dbManager.QueryBuilder;

			PolicyDefinition def = FetchPolicyDefinition_(dbManager, realDefId, revision);

			// With no revision, only rows flagged as most recent are read. With a revision, every
			// revision of the requested ids is read and then narrowed below.
			if ( !revision.HasValue )
			{
				return FetchLastItems_ ( dbManager, def, itemIds, storeChildren );
			}
			else
			{
				// Create predicate that includes:
				// ( def_id = defId AND item_id IN ( id1, id2 [...] ) AND revision <= requested revision )
				IPredicate pred = PredicateUtils.CombinePredicates(builder,
				                                                   GetDefinitionIdsPred_(builder, realDefId, itemIds, false),
				                                                   builder.BinaryPred(BinOperators.LessThanOrEquals,
				                                                                      builder.ColumnName(PoliciesTablesColumns.Revision.ToString()),
				                                                                      builder.Value(revision.Value)),
				                                                   BinOperators.And);

				ISelect cmd = builder.Select(allDefItemsColumns_, fromDefItems_, pred, null, null);

				DataTable dt = dbManager.Select(cmd);

				//item is either found:
				//1) A certain revision is specified. there may be a later (newer) revision of the same item id.
				//we should ignore these later revisions.
				//2) there may be several older revisions of the same item id. only the newest of them is kept,
				//therefore, use a dictionary and force discarding older rows that appear out of order

				Dictionary<object, DataRow> idRows = new Dictionary<object, DataRow>(itemIds.Count);
				foreach (DataRow row in dt.Rows)
				{
					// Ids are boxed as UInt64 so rows of the same item share one dictionary key;
					// boxed values compare by value, not by reference.
					object id = Convert.ToUInt64(row[PoliciesTablesColumns.Id.ToString()]);
					
					uint rev = Convert.ToUInt32(row[PoliciesTablesColumns.Revision.ToString()]);
					
					//avoid out of order rows
					if (!idRows.ContainsKey(id) || Convert.ToUInt32(idRows[id][PoliciesTablesColumns.Revision.ToString()]) < rev)
					{ 
						idRows[id] = row;
					}
				}

				IList<DefItem> defItems = new List<DefItem>(idRows.Count);

				foreach (object id in idRows.Keys)
				{
					DataRow row = idRows[id];

					//skip removed items. they're retrieved from DB in final 
					//implementation, but they're invisible to the caller, and the purpose
					//of leaving them in the database is to support policy rollback
					if (Convert.ToInt32(row[PoliciesTablesColumns.Action.ToString()]) == 2) 
					{
						continue;
					}
					
					DefItem defItem = InitDefItem_(row[PoliciesTablesColumns.Id.ToString()],
					                               Convert.ToString(row[PoliciesTablesColumns.Info.ToString()]),
					                               def,
					                               Convert.ToBoolean(row[PoliciesTablesColumns.BuiltIn.ToString()]),
												   dbManager);

					//as we set entries, items become dirty. exlipictly mark them as not dirty
					defItem.IsDirty = false;

					string childrenString = Convert.ToString(row[PoliciesTablesColumns.Children.ToString()]);

					if (storeChildren)
					{
						defItem.ChildrenString = childrenString;
					}

					// True is passed here, while the latest-item paths pass false, so children are
					// attached in revision-bound mode.
					defItem = AttachItemChildren_(defItem, childrenString, true, storeChildren, dbManager);

					defItems.Add(defItem);
				}

				return defItems;
			}
		}
		#endregion


		#region Policy Definition Helper Functions

		// Gets a reserved defintion name and returns its ID.
		// if name not reserved, exception is thrown
		private ulong GetDefReservedId_(string name)
		{
			// Parsing ignores case. A name that is not in ReservedDefinitions makes Enum.Parse
			// throw ArgumentException.
			ReservedDefinitions defName
				= (ReservedDefinitions)Enum.Parse(typeof(ReservedDefinitions), name, true);

			return NormalizeId_(defName);
		}


		/// <summary>
		/// Checks if a definition name is reserved.
		/// </summary>
		/// <param name="name">The definition name to check for reservation.</param>
		/// <returns>True if there's a reserved definition named 'name', ignoring case.</returns>
		private bool IsDefNameReserved_(string name)
		{
			string[] reserved = Enum.GetNames(typeof(ReservedDefinitions));

			// ToLower uses the current culture, so case folding can differ by server locale.
			string lowerName = name.ToLower();

			foreach (string reservedName in reserved)
			{
				// Matching is case-insensitive: "default" and "DEFAULT" both match a member named
				// Default.
				if (String.Compare(name, reservedName) == 0 || String.Compare(lowerName, reservedName.ToLower()) == 0)
				{
					return true;
				}
			}

			return false;
		}

		private IPredicate GetNonReservedPolicyIdConstraint_(IQueryBuilder builder)
		{
			// Ids below ReservedIdsLowerLimit are ordinary policies. Ids from the limit upward are
			// reserved.
			return builder.BinaryPred(BinOperators.LessThan,
									builder.ColumnName(PoliciesTablesColumns.Id.ToString()),
									builder.Value(ReservedPolicyIds.ReservedIdsLowerLimit));
		}

		private IPredicate GetCustomDefIdConstraint_(IQueryBuilder builder)
		{
			// If ReservedDefinitions had no members, the bound would stay at ulong.MaxValue and
			// allow every id except that one.
			ulong customDefPredicateLimit = ulong.MaxValue;

			//find the lowest reserved def id
			foreach (ulong val in Enum.GetValues(typeof ( ReservedDefinitions)))
			{
				if (val < customDefPredicateLimit)
				{
					customDefPredicateLimit = val;
				}
			}

			return builder.BinaryPred(BinOperators.LessThan,
			                          builder.ColumnName(PoliciesTablesColumns.Id.ToString()),
			                          builder.Value(customDefPredicateLimit));
		}

		#endregion

		#endregion
	}
}
