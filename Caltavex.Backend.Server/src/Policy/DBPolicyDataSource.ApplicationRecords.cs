/*
 * Records application (installer) and executable details in the policy database. Each new record
 * is filed under the uncategorized applications group and mirrored as an item of the
 * ApplicationsGroup policy definition. Public entry points acquire a DBManager, open a
 * serializable transaction and pass that one manager to private helpers, then commit or roll back
 * and release the manager in finally. Helpers find rows by hash or product name, read the
 * generated pk back after each insert, raise hit counters on rows that already exist, and build
 * link rows between executables and applications. Group moves rewrite the group column of the
 * groups table; the bulk path skips ids already stored and sends all its inserts as one batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using ApplicationsGroupType = Caltavex.Backend.Server.Policy.ApplicationAndExecutableInfoTypes;

namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// Imlplements basic policy data source. It supports policy add/delete/set, global and application settings, etc.
	/// </summary>
	public partial class DBPolicyDataSource : IPolicyDataSource, IDefinitionDataSource, IApplicationInfoDataSource, IDisposable, IDefinitionToRevisionDS
	{
		/// <summary>
		/// Number of columns in a policy table.
		/// </summary>
		private static readonly int PoliciesTableColumnsCount = 9;

		/// <summary>
		/// Number of columns in a Def items table.
		/// </summary>
		private static readonly int DefinitionItemsTableColumnsCount = 8;	// no need to insert policyid

		/// <summary>
		/// Id of the group that holds applications and executables not yet categorized.
		/// </summary>
		private static readonly ulong UncategorizedApplicationsGroupId = 1073741848ul;

		#region IPolicyDataSource: Applications and Executables information handling

		/// <summary>
		/// Makes sure the executable exists, inserting it or bumping its hits. Then, for each
		/// installer, it inserts an application row when the product name is unknown or bumps its
		/// hits otherwise, and links the executable to the application. The ApplicationsGroup
		/// definition is committed before the transaction itself.
		/// </summary>
		public void InsertApplicationInformation(ApplicationProperties applicationInfo)
		{
			DBManager mgr = null;
			try
			{
				// The manager is acquired before the null check, so a null argument ends in the
				// generic catch below and surfaces as SOperationAbortedException with ErrorDB,
				// while finally still releases the manager.
				mgr = dbMgrFactory_.AcquireConnectedDBManager();
				if (applicationInfo == null)
				{
					throw new ArgumentNullException("applicationInfo");
				}
				mgr.StartTransaction(IsolationLevel.Serializable);
				// we start serializable transaction to avoid "phantom rows" when searching for ID
				// this should occure rarely, because most of the consumers do checks before adding
				try
				{
					// exeId is filled by either branch: the existence check's out value or the pk
					// returned by the insert helper.
					object exeId;
					bool exeAdded = false;
					IQueryBuilder qb = mgr.QueryBuilder;
					//Insert the file portion - if doesn't exist then always insert no matter what is in the installer
					if (false == CheckIfExecutableExists_(applicationInfo.ExeProp.ExecutableHash, mgr, out exeId))
					{
							// The helper also writes the groups-table row and commits its own
							// fetched copy of the ApplicationsGroup definition, all on this
							// manager and thus inside this transaction.
							exeId = InsertExecutableInformation_(applicationInfo.ExeProp, applicationInfo.CertificProp, mgr);
							exeAdded = true;
					}
					else
					{
						// Throws when no row was updated, which reaches the catch below and rolls
						// everything back.
						IncrementExecutableHit_(mgr, applicationInfo.ExeProp.ExecutableHash);
					}
					//Fetch application group policy definiton
					PolicyDefinition def = FetchPolicyDefinition_(mgr, (ulong)ReservedDefinitions.ApplicationsGroup, null);
					object appId;
					bool appAdded;
					// With an empty installer array only the executable part and the definition
					// commit run.
					foreach (InstallerProperties installer in applicationInfo.InstallerPropArray)
					{
						appAdded = false;
						// Existence is decided by ProductName alone, so a second installer in the
						// same array with the same product name finds the row inserted a moment
						// earlier and only increments its hits.
						if (false == CheckIfApplicationExists_(installer, mgr, out appId))
						{
							// New installer information 
							List<IColumnName> applicationColumnNameList = new List<IColumnName>();
							List<IValue> applicationValueList = new List<IValue>();
							applicationColumnNameList.Add(qb.ColumnName("InstallerName"));
							applicationValueList.Add(qb.Value(installer.InstallerName));
							applicationColumnNameList.Add(qb.ColumnName("Type"));
							applicationValueList.Add(qb.Value((int)installer.InstType));
							// Optional text columns are added only when not an empty string, so
							// empty properties are left out of the insert entirely.
							if (installer.ProductName != string.Empty)
							{
								applicationColumnNameList.Add(qb.ColumnName("ProductName"));
								applicationValueList.Add(qb.Value(installer.ProductName));
							}
							if (installer.ProductCode != string.Empty)
							{
								applicationColumnNameList.Add(qb.ColumnName("ProductCode"));
								applicationValueList.Add(qb.Value(installer.ProductCode));
							}
							if (installer.ProductVersion != string.Empty)
							{
								applicationColumnNameList.Add(qb.ColumnName("ProductVersion"));
								applicationValueList.Add(qb.Value(installer.ProductVersion));
							}
							if (installer.Manufacturer != string.Empty)
							{
								applicationColumnNameList.Add(qb.ColumnName("Manufacturer"));
								applicationValueList.Add(qb.Value(installer.Manufacturer));
							}
							if (installer.ContactInformation != string.Empty)
							{
								applicationColumnNameList.Add(qb.ColumnName("ContactInfo"));
								applicationValueList.Add(qb.Value(installer.ContactInformation));
							}
							if (installer.PublisherWebsite != string.Empty)
							{
								applicationColumnNameList.Add(qb.ColumnName("Website"));
								applicationValueList.Add(qb.Value(installer.PublisherWebsite));
							}
							IInsert applicationInsert = qb.InsertFromValues(APPLICATION_INFO_TABLE_NAME_, applicationColumnNameList,
							                                                applicationValueList);
							mgr.Insert(applicationInsert);
							// Re-reads the row by ProductName to obtain the pk the database
							// generated, since the insert itself returns no id here.
							CheckIfApplicationExists_(installer, mgr, out appId);
							appAdded = true;

							// an application was added successfully, now we need to insert a reference into 
							// applicationgroups table
							applicationInsert = qb.InsertFromValues(APPLICATION_GROUPS_TABLE_NAME_,
							                                        new IColumnName[]
							                                        	{
							                                        		qb.ColumnName(APPLICATION_GROUPS_GROUP_COLUMN_NAME_),
							                                        		qb.ColumnName("Type"),
							                                        		qb.ColumnName("Id")
							                                        	},
							                                        new IValue[]
							                                        	{
							                                        		qb.Value(UncategorizedApplicationsGroupId),
							                                        		qb.Value((int)ApplicationsGroupType.Application),
							                                        		qb.Value(appId)
							                                        	});
							// Puts the new application in the uncategorized group with the
							// Application type, mirroring what the executable helper does with the
							// Executable type.
							mgr.Insert(applicationInsert);
							// The item's value is the product name and its public info is the
							// ApplicationsGroup reserved id as text; this is the in-memory
							// definition committed after the loop.
							def.GenerateDefItem(installer.ProductName, ((UInt64)ReservedDefinitions.ApplicationsGroup).ToString(), string.Empty);
						}
						else
						{
							IncrementApplicationHit_(mgr, installer);
						}
						// A link row is written only when the executable or the application is
						// new; when both already existed no link is added.
						if (appAdded || exeAdded)
						{
							// AttachExeToApplication_ only builds the insert; it is executed here.
							mgr.Insert(AttachExeToApplication_(exeId, appId, mgr));
						}
					}
					//save changed definition
					CommitDef_(def, true, true, mgr, false);
					mgr.Commit();
				}
				catch
				{
					// Rolls back the serializable transaction and rethrows so the outer handlers
					// can log and wrap the error.
					mgr.Rollback();
					throw;
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "InsertExecutableInformation failed");
				throw SOperationAbortedException.FromException(e, Errors.ErrorDB);
			}
			finally
			{
				ReleaseDBManager_(mgr);
			}
		}

		/// <summary>
		/// Returns at once when an executable with the same hash exists, without incrementing hits.
		/// The existence check runs outside the transaction; only the insert is wrapped in the
		/// serializable transaction.
		/// </summary>
		public void InsertExecutableInformation(ExeProperties fileInfo, CertificateProperties certificate)
		{
			DBManager mgr = null;
			try
			{
				mgr = dbMgrFactory_.AcquireConnectedDBManager();

				object exeId;
				// The existence check validates the hash through ArgumentGuard.NotNullOrEmpty
				// before any query runs.
				if (CheckIfExecutableExists_(fileInfo.ExecutableHash, mgr, out exeId))
				{
					return;
				}
				if (fileInfo == null)
				{
					throw new ArgumentNullException("fileinfo");
				}
				mgr.StartTransaction(IsolationLevel.Serializable);
				try
				{
					InsertExecutableInformation_(fileInfo, certificate, mgr);
					mgr.Commit();
				}
				catch
				{
					mgr.Rollback();
					throw;
				}

			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "InsertExecutableInformation failed");
				throw SOperationAbortedException.FromException(e, Errors.ErrorDB);
			}
			finally
			{
				ReleaseDBManager_(mgr);
			}
		}

		/// <summary>
		/// Builds the update text by formatting INCREMENT_ALL_HITS_SQL_STATEMENT_ with the table
		/// and column names and appending the predicate's string form as the where clause. Because
		/// the match is on ProductName, every row with that name is incremented. Zero affected rows
		/// raises SOperationAbortedException, which makes the caller roll back.
		/// </summary>
		private void IncrementApplicationHit_(DBManager policiesDbManager, InstallerProperties installer)
		{
			IQueryBuilder qb = policiesDbManager.QueryBuilder;
			List<IColumnName> columnNames = new List<IColumnName>();
			columnNames.Add(qb.ColumnName("Hits"));
			IBinaryPred predApp = qb.BinaryPred(BinOperators.Eq, qb.ColumnName("ProductName"),
			                                    qb.Value(installer.ProductName));
			string updateHitsStatement = String.Format(INCREMENT_ALL_HITS_SQL_STATEMENT_, APPLICATION_INFO_TABLE_NAME_, "Hits") +
			                             " where " + predApp;
			if (policiesDbManager.ExecuteNonQuery(updateHitsStatement) == 0)
			{
				throw new SOperationAbortedException(Errors.ErrorDB,
				                                     "No rows affected from update command: {0}",
				                                     updateHitsStatement);
			}
		}

		/// <summary>
		/// Same pattern as IncrementApplicationHit_, but it matches executable rows on Hash.
		/// </summary>
		private void IncrementExecutableHit_(DBManager policiesDbManager, string exeHash)
		{
			IQueryBuilder qb = policiesDbManager.QueryBuilder;
			IBinaryPred predExe = qb.BinaryPred(BinOperators.Eq, qb.ColumnName("Hash"), qb.Value(exeHash));
			string updateHitsStatement = String.Format(INCREMENT_ALL_HITS_SQL_STATEMENT_, EXECUTABLE_INFO_TABLE_NAME_, "Hits") +
			                             " where " + predExe;
			if (policiesDbManager.ExecuteNonQuery(updateHitsStatement) == 0)
			{
				throw new SOperationAbortedException(Errors.ErrorDB,
				                                     "No rows affected from update command: {0}",
				                                     updateHitsStatement);
			}
		}

		/// <summary>
		/// Inserts one executable row, then reads its pk back by hash. It places the executable in
		/// the uncategorized group with the Executable type, adds a definition item keyed by the
		/// hash whose public info is the uncategorized group id, and commits that definition. It
		/// never starts or commits a transaction, so callers must supply one.
		/// </summary>
		private object InsertExecutableInformation_(ExeProperties fileInfo, CertificateProperties certificate, DBManager dbManager)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;

			List<IColumnName> columns = new List<IColumnName>();
			List<IValue> values = new List<IValue>();
			columns.Add(builder.ColumnName("Name"));
			values.Add(builder.Value(fileInfo.FullName));
			columns.Add(builder.ColumnName("Size"));
			values.Add(builder.Value(fileInfo.Size));
			if (fileInfo.CompanyName != string.Empty)
			{
				columns.Add(builder.ColumnName("CompanyName"));
				values.Add(builder.Value(fileInfo.CompanyName));
			}
			if (fileInfo.ProductVersion != string.Empty)
			{
				columns.Add(builder.ColumnName("ProductVersion"));
				values.Add(builder.Value(fileInfo.ProductVersion));
			}
			if (fileInfo.FileDescription != string.Empty)
			{
				columns.Add(builder.ColumnName("FileDescription"));
				values.Add(builder.Value(fileInfo.FileDescription));
			}
			if (fileInfo.InternalFileName != string.Empty)
			{
				columns.Add(builder.ColumnName("InternalName"));
				values.Add(builder.Value(fileInfo.InternalFileName));
			}
			if (fileInfo.OriginalFileName != string.Empty)
			{
				columns.Add(builder.ColumnName("OriginalName"));
				values.Add(builder.Value(fileInfo.OriginalFileName));
			}
			// Name, Size and Hash are always written; the other columns only when their values are
			// non-empty.
			columns.Add(builder.ColumnName("Hash"));
			values.Add(builder.Value(fileInfo.ExecutableHash));

			// The certificate is read unconditionally, so callers must pass a non-null
			// CertificateProperties.
			if (certificate.IssuedTo != string.Empty)
			{
				columns.Add(builder.ColumnName("IssuedTo"));
				values.Add(builder.Value(certificate.IssuedTo));
			}
			if (certificate.IssuedBy != string.Empty)
			{
				columns.Add(builder.ColumnName("IssuedBy"));
				values.Add(builder.Value(certificate.IssuedBy));
			}

			IInsert insert = builder.InsertFromValues(EXECUTABLE_INFO_TABLE_NAME_, columns, values);
			dbManager.Insert(insert);

			object exeId;
			// The pk is generated by the database and is only known after this lookup by hash.
			CheckIfExecutableExists_(fileInfo.ExecutableHash, dbManager, out exeId);
			// an executable was added successfully, now we need to insert a reference into 
			// applicationgroups table
			insert = builder.InsertFromValues(APPLICATION_GROUPS_TABLE_NAME_, new IColumnName[] {
				builder.ColumnName(APPLICATION_GROUPS_GROUP_COLUMN_NAME_), 
				builder.ColumnName("Type"),
				builder.ColumnName("Id")
			},
			new IValue[] {
				builder.Value(UncategorizedApplicationsGroupId),
				builder.Value((int)ApplicationsGroupType.Executable),
				builder.Value(exeId)
			});
			dbManager.Insert(insert);

			// The definition is fetched fresh here, so in InsertApplicationInformation this commit
			// and the caller's later commit work on separate copies.
			PolicyDefinition def = FetchPolicyDefinition_(dbManager, (UInt64)ReservedDefinitions.ApplicationsGroup, null);
			def.GenerateDefItem(fileInfo.ExecutableHash, UncategorizedApplicationsGroupId.ToString(), string.Empty);
			CommitDef_(def, true, true, dbManager, false);

			return exeId;
		}

		// check if the installer is already exist
		private bool CheckIfApplicationExists_(InstallerProperties installer, DBManager dbManager, out object AppId)
		{
			// Looks up pk by ProductName and returns the first row's first column; AppId stays
			// null when nothing matches.
			AppId = null;
			IQueryBuilder builder = dbManager.QueryBuilder;
			List<IColumnName> columns = new List<IColumnName>();
			columns.Add(builder.ColumnName("pk"));
			IPredicate p = builder.BinaryPred(BinOperators.Eq, builder.ColumnName("ProductName"), builder.Value(installer.ProductName));
			ISelect select = builder.Select(columns, fromApplicationInfo_, p, null, null);
			DataTable ret = dbManager.Select(select);
			if (ret.Rows.Count > 0)
			{
				AppId = ret.Rows[0][0];
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the pk of the first row whose Hash equals id, or false with pk null; an empty or
		/// null hash is rejected by the guard before querying.
		/// </summary>
		private bool CheckIfExecutableExists_(string id, DBManager dbManager, out object pk)
		{
			pk = null;
			ArgumentGuard.NotNullOrEmpty(id);
			IQueryBuilder builder = dbManager.QueryBuilder;
			List<IColumnName> columns = new List<IColumnName>();
			columns.Add(builder.ColumnName("pk"));
			IBinaryPred p = builder.BinaryPred(BinOperators.Eq, builder.ColumnName("Hash"), builder.Value(id));
			ISelect select = builder.Select(columns, fromExecutableInfo_, p, null, null);
			DataTable ret = dbManager.Select(select);
			if (ret.Rows.Count > 0)
			{
				pk = ret.Rows[0]["pk"];
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only builds the insert, putting appId in applicationid and exeId in executableid.
		/// Callers either run it directly or add it to a bulk batch.
		/// </summary>
		private IInsert AttachExeToApplication_(object exeId, object appId, DBManager policiesDbManager)
		{
			IQueryBuilder builder = policiesDbManager.QueryBuilder;
			IList columns = new List<IColumnName>(new IColumnName[] {
			builder.ColumnName("applicationid"),
			builder.ColumnName("executableid")	});
			IList values = new List<IValue>(new IValue[] {
			builder.Value(appId),
			builder.Value(exeId)
			});

			IInsert insert = builder.InsertFromValues(EXECUTABLE_FOR_APPLICATION_TABLE_NAME_, columns, values);
			return insert;
		}

		/// <summary>
		/// Moves policies executables from one application/exe group to another.
		/// </summary>
		/// <param name="appIds"></param>
		/// <param name="targetGroupId"></param>
		/// <param name="policiesDbManager"></param>
		private void MovePolicyExecutablesToGroup_(IList<object> appIds, object targetGroupId,
		                                          DBManager policiesDbManager)
		{
			// Maps the executable pks to hashes and, for each hash, takes the first
			// ApplicationsGroup definition match. It moves the matching Executable-type rows of
			// the groups table to the target group, then sets PublicInfo of the latest definition
			// items to the target id and commits. A hash with no match makes pub[0] throw, which
			// the catch turns into SOperationAbortedException.
			try
			{
				IQueryBuilder builder = policiesDbManager.QueryBuilder;
				IList list = new ArrayList();
				List<object> ids = new List<object>();
				IList<object> appsHashes = GetExecutableHashesByPkList_(appIds, policiesDbManager);
				uint t;
				foreach (object appHash in appsHashes)
				{
					IList<object> pub = CheckValueExistsInDef_((UInt64)ReservedDefinitions.ApplicationsGroup,
					                                           appHash.ToString(),
					                                           CompareModes.BinaryEquals, policiesDbManager, out t);
					ids.Add(pub[0]);
					list.Add(builder.Value(appHash));
				}

				// The appIds are handed to CreateInSetPredicate as they are, and the Type filter
				// keeps Application rows that share an id untouched.
				IPredicate pIds =
					PredicateUtils.CombinePredicates(
						builder,
						PredicateUtils.CreateInSetPredicate(builder, "id", appIds),
						PredicateUtils.CreateEqualsPredicate(builder, "Type", (int)ApplicationsGroupType.Executable),
						BinOperators.And);

				IColumnAssignment assignment = builder.ColumnAssignment(APPLICATION_GROUPS_GROUP_COLUMN_NAME_,
				                                                        builder.Value(targetGroupId));
				IUpdate updateStatement = builder.UpdateFromValues(APPLICATION_GROUPS_TABLE_NAME_,
				                                                         new IColumnAssignment[] { assignment }, pIds);
				policiesDbManager.Update(updateStatement);

				// update the definition
				PolicyDefinition def = FetchPolicyDefinition_(policiesDbManager,
				                                              (UInt64)ReservedDefinitions.ApplicationsGroup,
				                                              null);
				// ids holds one definition entry per hash found, in the order
				// GetExecutableHashesByPkList_ returned them.
				IList<DefItem> defItems = FetchLastItems_(policiesDbManager, def, ids, false);
				foreach (DefItem defItem in defItems)
				{
					defItem.PublicInfo = targetGroupId.ToString();
				}
				CommitDef_(def, false, true, policiesDbManager, false);

			}
			catch (Exception e)
			{
				tracer_.Error(e, "_MovePolicyExecutablesToGroup failed");
				throw SOperationAbortedException.FromException(e, Errors.ErrorDB);
			}
		}

		/// <summary>
		/// Returns one Hash per matching executable row; pks with no row are skipped, so the result
		/// can be shorter than the input.
		/// </summary>
		private IList<object> GetExecutableHashesByPkList_(IList<object> pks, DBManager policiesDbManager)
		{
			IList<object> tokens = new List<object>();
			IQueryBuilder builder = policiesDbManager.QueryBuilder;
			List<IColumnName> columns = new List<IColumnName>();
			columns.Add(builder.ColumnName("Hash"));
			IPredicate p = PredicateUtils.CreateInSetPredicate(builder, "pk", pks);
			ISelect select = builder.Select(columns, fromExecutableInfo_, p, null, null);
			DataTable data = policiesDbManager.Select(select);
			foreach (DataRow row in data.Rows)
			{
				tokens.Add(row["Hash"]);
			}
			return tokens;
		}

		/// <summary>
		/// Moves Application-type rows of the groups table to the target group. It changes only the
		/// table and leaves the ApplicationsGroup definition as is.
		/// </summary>
		private void MoveApplicationsToGroup(IList<object> appIds, object targetGroupId, DBManager policiesDbManager)
		{
			try
			{
				IQueryBuilder builder = policiesDbManager.QueryBuilder;
				IList list = new ArrayList();
				// Each id is wrapped with builder.Value before it goes into the IN set.
				foreach (object id in appIds)
				{
					list.Add(builder.Value(id));
				}

				IPredicate pIds =
					PredicateUtils.CombinePredicates(
						builder,
						PredicateUtils.CreateInSetPredicate(builder, "id", list),
						PredicateUtils.CreateEqualsPredicate(builder, "type", (int)ApplicationsGroupType.Application),
						BinOperators.And);

				IColumnAssignment assignment = builder.ColumnAssignment(APPLICATION_GROUPS_GROUP_COLUMN_NAME_,
				                                                        builder.Value(targetGroupId));
				IUpdate updateStatement = builder.UpdateFromValues(APPLICATION_GROUPS_TABLE_NAME_,
				                                                         new IColumnAssignment[] {assignment}, pIds);
				policiesDbManager.Update(updateStatement);
			}
			catch (Exception e)
			{
				tracer_.Error(e, "MoveApplicationsToGroup(Impl)  failed");
				throw SOperationAbortedException.FromException(e, Errors.ErrorDB);
			}
		}

		/// <summary>
		/// Requires a non-empty table with both an id and an applicationid column: the arrays below
		/// are sized Columns.Count - 1 on the assumption that exactly one column, applicationid, is
		/// dropped. An empty or missing table raises ArgumentNullException.
		/// </summary>
		private int AddChunkBulkApplicationInfo_(DataTable applicationData, DBManager policiesDbManager)
		{
			if (applicationData == null || applicationData.Rows.Count == 0)
			{
				throw new ArgumentNullException("applicationData");
			}
			if (!applicationData.Columns.Contains("id"))
			{
				throw new ArgumentNullException("applicationData.Columns[id]");
			}

			IQueryBuilder builder = policiesDbManager.QueryBuilder;
			IList ids = new ArrayList();
			foreach (DataRow app in applicationData.Rows)
			{
				if (app["id"] != null)
				{
					ids.Add(builder.Value(app["id"]));
				}
			}

			// One IN query fetches every id of this chunk that is already stored, instead of one
			// query per row.
			IPredicate pred = builder.BinaryPred(BinOperators.In, builder.ColumnName("id"), builder.Set(ids));
			ISelect select = builder.Select(new IColumnName[] {builder.ColumnName("id")}, fromApplicationInfo_,
			                                pred, null, null);
			// fetching all IDs that were already inserted
			DataTable applicationTableData = policiesDbManager.Select(select);
			// create index on applicationTableData
			applicationTableData.PrimaryKey = new DataColumn[] {applicationTableData.Columns[0]};
			IList statements = new List<IInsert>();
			PolicyDefinition groupsDef =
				(GetDefsMetadata(new object[] {ReservedDefinitions.ApplicationsGroup})[0]);
			PolicyDefinition appsDef =
				(GetDefsMetadata(new object[] {ReservedDefinitions.AntiSpyWare})[0]);
			uint t;
			// Finds the AntiSpyWare item whose value equals the ApplicationsGroup reserved id as
			// text; the first of its latest items becomes the parent of the new children.
			IList<object> publisher = CheckValueExistsInDef_((UInt64)ReservedDefinitions.AntiSpyWare,
			                                                 ((UInt64)ReservedDefinitions.ApplicationsGroup).ToString(),
			                                                 CompareModes.BinaryEquals, policiesDbManager, out t);
			IList<DefItem> lastItems = FetchLastItems_(policiesDbManager, appsDef, publisher, true);
			DefItem item = lastItems[0];
			int appPrefVal = 0;
			foreach (DataRow app in applicationData.Rows)
			{
				// Rows.Find relies on the primary key set above. Example: chunk ids 5, 7, 5 with 7
				// already stored gives one insert for 5; 7 is skipped and the second 5 is skipped
				// too.
				if (app["id"] != null && applicationTableData.Rows.Find(app["id"]) == null)
				{
					IColumnName[] columns = new IColumnName[applicationData.Columns.Count - 1];
					IValue[] values = new IValue[applicationData.Columns.Count - 1];
					int index = 0;
					for (int i = 0; i < applicationData.Columns.Count; i++)
					{
						// The applicationid column is dropped from the application insert and used
						// only for the link row below.
						if (applicationData.Columns[i].ColumnName == "applicationid")
						{
							continue; // it's an executableid, not relevant to application table
						}
						columns[index] = builder.ColumnName(applicationData.Columns[i].ColumnName);
						values[index] = builder.Value(app[i]);
						index++;
					}
					statements.Add(builder.InsertFromValues(APPLICATION_INFO_TABLE_NAME_, columns, values));
					if (app["applicationid"] != null)
					{
						// The row's id lands in the link table's executableid column and its
						// applicationid value in the applicationid column, both passed as strings.
						statements.Add(AttachExeToApplication_(app["id"].ToString(), app["applicationid"].ToString(),
						                                       policiesDbManager));
					}
					// Adding the id to the lookup table makes later duplicates in the same chunk
					// count as existing.
					applicationTableData.Rows.Add(new object[] {app["id"]});
					DefItem defItem = groupsDef.GenerateDefItem(app["id"].ToString(), ((UInt64)ReservedDefinitions.ApplicationsGroup).ToString(), string.Empty);
					// Child keys run App_0, App_1 and so on in insert order, restarting from App_0
					// on every call.
					string key = "App_" + appPrefVal.ToString();
					item.Children.Add(key, defItem);
					++appPrefVal;
				}
			}
			// The batch is built before the count check; with no new rows the method returns 0 and
			// commits neither definition.
			IBulkInsert bulkInsert = builder.BulkInsert(statements);
			if (statements.Count == 0)
			{
				return 0;
			}
			// Both definitions are committed only after the batch insert succeeds, and the
			// returned count is what Insert reports.
			int ret = policiesDbManager.Insert(bulkInsert);
			CommitDef_(appsDef, true, true, policiesDbManager, false);
			CommitDef_(groupsDef, true, true, policiesDbManager, false);
			return ret;
		}
		#endregion

	}
}
