using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Collections.Generic;

using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;

using Caltavex.ApplicationManagement;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Agent.Controller.ApplicationManagement.ApplcationResolver
{
	/// <summary>
	/// The application DB class runs the SQL queries to get data to/from the agent 
	/// registry DB that contains the pre-created lookup-table of known application exe and msi file.
	/// </summary>
	public class ApplicationDB
	{
		private Tracer tracer_;
		private IDBManagerFactory dbFactory_;
		private IQueryBuilder builder_;
		
		// creation scripts for MSI table, registry table, file table and file table indexes
		private static readonly string CreateMSITableScript_ =
			"CREATE TABLE IF NOT EXISTS " + msiTable +
			" ( " +
				ProductNameField + " VARCHAR NOT NULL," +
				MsiNameField + " VARCHAR NOT NULL," +
				ProductCodeField + " VARCHAR NOT NULL," +
				MsiVersionField + " VARCHAR NOT NULL," +
				PublisherField + " VARCHAR NOT NULL," +
				HelpLinkField + " VARCHAR NOT NULL," +
				URLInfoAboutField + " VARCHAR NOT NULL," +
				MsiTimeStampField + " BIGINT NOT NULL," +
				MsiRemovedField + " BIGINT NOT NULL," +
				"\r\n\t\t\t\tPRIMARY KEY (" + MsiNameField + ")" +
			")";
		private static readonly string DropMSITableScript_ =
			"DROP TABLE " + msiTable;

		private static readonly string CreateRegistryTableScript_ =
			"CREATE TABLE IF NOT EXISTS " + RegistryTable +
			" ( " +
				RegistryInstallLocationField + " VARCHAR NOT NULL," +
				RegistryUninstallLocationField + " VARCHAR NOT NULL," +
				ProductNameField + " VARCHAR NOT NULL," +
				PublisherField + " VARCHAR NOT NULL" +
			")";
		private static readonly string DropRegistryTableScript_ =
			"DROP TABLE " + RegistryTable;

		private static readonly string CreateFileTableScript_ =
			"CREATE TABLE IF NOT EXISTS " + FileTable +
			" ( " + 
				FullNameField + " VARCHAR NOT NULL," +
				InstallerTypeField + " VARCHAR NOT NULL," +
				ProductNameField + " VARCHAR NOT NULL," +
				MsiNameField + " VARCHAR NOT NULL," +
				ProductCodeField + " VARCHAR NOT NULL," +
				MsiVersionField + " VARCHAR NOT NULL," +
				PublisherField + " VARCHAR NOT NULL," +
				HelpLinkField + " VARCHAR NOT NULL," +
				URLInfoAboutField + " VARCHAR NOT NULL," +
				MsiTimeStampField + " BIGINT NOT NULL," +
				IsFirstTimeField + " VARCHAR NOT NULL," +
				ResolveTimeStampField + " VARCHAR NOT NULL," +
				SizeField + " BIGINT NOT NULL," +
				CompanyNameField + " VARCHAR NOT NULL," +
				ProductVersionField + " VARCHAR NOT NULL," +
				FileDescriptionField + " VARCHAR NOT NULL," +
				InternalFileNameField + " VARCHAR NOT NULL," +
				OriginalFileNameField + " VARCHAR NOT NULL," +
				ExecutableHashField + " VARCHAR NOT NULL," +
				SignatureStatusField + " VARCHAR NOT NULL," +
				IssuedToField + " VARCHAR NOT NULL," +
				IssuedByField + " VARCHAR NOT NULL" +
			")";
		private static readonly string DropFileTableScript_ =
			"DROP TABLE " + FileTable;

		private static readonly string CreateFileTableExecutableHashIndexScript_ =
			"CREATE INDEX IF NOT EXISTS " + ExecutableHashIndex + " ON " + FileTable + " ( " + ExecutableHashField + " ) "; 

		private static readonly string CreateFileTableFullNameIndexScript_ =
			"CREATE INDEX IF NOT EXISTS " + FullNameIndex + " ON " + FileTable + " ( " + FullNameField + " ) ";

		private static readonly string DropFileTableExecutableHashIndexScript_ =
			"DROP INDEX IF EXISTS " + ApplicationDB.ExecutableHashIndex;

		private static readonly string DropFileTableFullNameIndexScript_ =
			"DROP INDEX IF EXISTS " + ApplicationDB.FullNameIndex;

		// database names 
		public const string msiTable =  "MsiTable";
		public const string FileTable = "FileTable";
		public const string RegistryTable = "RegistryTable";

		// index names 
		public const string ExecutableHashIndex = "ExcutableHashIndex";
		public const string FullNameIndex = "FullNameIndex";

		// indexes and columns in msiTable, FileTable, RegistryTable
		public const string IndexField = "ROWID";
		public const string ProductNameField = "ProductName";
		public const string MsiNameField = "MsiName";
		public const string ProductCodeField = "ProductCode";
		public const string MsiVersionField = "Version";
		public const string PublisherField = "Publisher";
		public const string HelpLinkField = "HelpLink";
		public const string URLInfoAboutField = "URLInfoAbout";
		public const string MsiTimeStampField = "MsiTimeStamp";
		public const string MsiRemovedField = "MsiRemoved";
		public const string RegistryInstallLocationField = "InstallLocation";
		public const string RegistryUninstallLocationField = "UninstallLocation";

		// only in FileTable
		public const string FullNameField = "FullName";
		public const string InstallerTypeField = "InstallerType";
		public const string IsFirstTimeField = "IsFirstTime";
		public const string ResolveTimeStampField = "ResolveTimeStamp";

		// application properties in file table 
		public const string SizeField				= "Size";
		public const string CompanyNameField		= "CompanyName";
		public const string ProductVersionField		= "ProductVersion";
		public const string FileDescriptionField	= "FileDescription";
		public const string InternalFileNameField	= "InternalFileName";
		public const string OriginalFileNameField	= "OriginalFileName";
		public const string ExecutableHashField		= "ExecutableHash";
		public const string SignatureStatusField	= "SignatureStatus";
		public const string IssuedToField			= "IssuedTo";
		public const string IssuedByField			= "IssuedBy";

		// arrays of columns 
		private IList ColumnsMsi_;
		private IList ColumnsRegistry_;
		private IList ColumnsForFile_;
		private IList ColumnsForFileWithIndex_;


		#region properties

		public Tracer Tracer
		{
			get
			{
				return tracer_;
			}
			set
			{
				tracer_ = value;
			}
		}

		public Caltavex.Utils.DB.IDBManagerFactory DbFactory
		{
			get
			{
				return dbFactory_;
			}
			set
			{
				dbFactory_ = value;
			}
		}

		public Caltavex.Utils.DB.IQueryBuilder Builder
		{
			get
			{
				return builder_; 
			}
			set
			{
				builder_ = value;
			}
		}

		public static string CreateMSITableScript
		{
			get
			{
				return CreateMSITableScript_;
			}
		}

		public static string DropMSITableScript
		{
			get
			{
				return DropMSITableScript_;
			}
		}

		public static string CreateFileTableScript
		{
			get
			{
				return CreateFileTableScript_;
			}
		}

		public static string DropFileTableScript
		{
			get
			{
				return DropFileTableScript_;
			}
		}

		public static string CreateFileTableExecutableHashIndexScript
		{
			get
			{
				return CreateFileTableExecutableHashIndexScript_;
			}
		}

		public static string DropFileTableExecutableHashIndexScript
		{
			get
			{
				return DropFileTableExecutableHashIndexScript_;
			}
		}

		public static string CreateFileTableFullNameIndexScript
		{
			get
			{
				return CreateFileTableFullNameIndexScript_;
			}
		}

		public static string DropFileTableFullNameIndexScript
		{
			get
			{
				return DropFileTableFullNameIndexScript_;
			}
		}
		public IList ColumnsMsi1
		{
			get
			{
				return ColumnsMsi_;
			}
		}

		public IList ColumnsForFile
		{
			get
			{
				return ColumnsForFile_;
			}
		}

		#endregion

		/// <summary>
		///  The public constructor for the application DB object 
		/// </summary>
		/// <param name="tracerIn"> The tracer object</param>
		/// <param name="dbFactory">The db factory object</param>
		public ApplicationDB(Tracer tracerIn, IDBManagerFactory dbFactory)
		{
			tracer_ = tracerIn;
			DBManager dbManager = null;
			dbFactory_ = dbFactory;

			try
			{
				// acquire connection to the db
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// The three tables are kept as a set: if any one of them is missing, the others
				// that exist are dropped and all three tables plus both FileTable indexes are
				// recreated empty. Because of the IF NOT EXISTS clauses, a table already present
				// is left as is.
				if (!dbManager.IsExistingTable(msiTable))
				{
					if(dbManager.IsExistingTable(FileTable))
					{
						dbManager.ExecuteNonQuery(DropFileTableScript_);
					}
					if(dbManager.IsExistingTable(RegistryTable))
					{
						dbManager.ExecuteNonQuery(DropRegistryTableScript_);
					}
					dbManager.ExecuteNonQuery(CreateMSITableScript_);
					dbManager.ExecuteNonQuery(CreateRegistryTableScript_);
					dbManager.ExecuteNonQuery(CreateFileTableScript_);
					dbManager.ExecuteNonQuery(CreateFileTableExecutableHashIndexScript_);
					dbManager.ExecuteNonQuery(CreateFileTableFullNameIndexScript_);
					tracer_.Info("Created tables and indexes");
				}

				// Same reset rule, keyed on RegistryTable. Normally this and the next block find
				// their table already created by the block above and do nothing.
				if (!dbManager.IsExistingTable(RegistryTable))
				{
					if(dbManager.IsExistingTable(msiTable))
					{
						dbManager.ExecuteNonQuery(DropMSITableScript_);
					}
					if(dbManager.IsExistingTable(FileTable))
					{
						dbManager.ExecuteNonQuery(DropFileTableScript_);
					}
					dbManager.ExecuteNonQuery(CreateMSITableScript_);
					dbManager.ExecuteNonQuery(CreateRegistryTableScript_);
					dbManager.ExecuteNonQuery(CreateFileTableScript_);
					dbManager.ExecuteNonQuery(CreateFileTableExecutableHashIndexScript_);
					dbManager.ExecuteNonQuery(CreateFileTableFullNameIndexScript_);
					tracer_.Info("Created Registry table and indexes");
				}

				// Same reset rule, keyed on FileTable.
				if (!dbManager.IsExistingTable(FileTable))
				{
					if(dbManager.IsExistingTable(msiTable))
					{
						dbManager.ExecuteNonQuery(DropMSITableScript_);
					}
					if(dbManager.IsExistingTable(RegistryTable))
					{
						dbManager.ExecuteNonQuery(DropRegistryTableScript_);
					}
					dbManager.ExecuteNonQuery(CreateMSITableScript_);
					dbManager.ExecuteNonQuery(CreateRegistryTableScript_);
					dbManager.ExecuteNonQuery(CreateFileTableScript_);
					dbManager.ExecuteNonQuery(CreateFileTableExecutableHashIndexScript_);
					dbManager.ExecuteNonQuery(CreateFileTableFullNameIndexScript_);
					tracer_.Info("Created File table and indexes");
				}

				// The column lists below depend on the query builder of the connection acquired
				// here. Every later query uses builder_ and these lists, so the constructor must
				// succeed before any other method is called.
				builder_ = dbManager.QueryBuilder;

				// Order must match the CREATE order of MsiTable and the value order in InsertMsi,
				// since inserts pair columns and values by position.
				ColumnsMsi_ = new IColumnName[] { builder_.ColumnName(ApplicationDB.ProductNameField),
													builder_.ColumnName(ApplicationDB.MsiNameField),
													builder_.ColumnName(ApplicationDB.ProductCodeField),
													builder_.ColumnName(ApplicationDB.MsiVersionField),
													builder_.ColumnName(ApplicationDB.PublisherField),
													builder_.ColumnName(ApplicationDB.HelpLinkField),
													builder_.ColumnName(ApplicationDB.URLInfoAboutField),
													builder_.ColumnName(ApplicationDB.MsiTimeStampField),
													builder_.ColumnName(ApplicationDB.MsiRemovedField)};

				ColumnsRegistry_ = new IColumnName[] { builder_.ColumnName(ApplicationDB.RegistryInstallLocationField),
														builder_.ColumnName(ApplicationDB.RegistryUninstallLocationField),
														builder_.ColumnName(ApplicationDB.ProductNameField),
														builder_.ColumnName(ApplicationDB.PublisherField)};

				// Order must match the value arrays in InsertFileWithMsi and InsertFileResolved,
				// which fill all 22 columns by position.
				ColumnsForFile_ = new IColumnName[] { builder_.ColumnName(ApplicationDB.FullNameField),
													builder_.ColumnName(ApplicationDB.InstallerTypeField),
													builder_.ColumnName(ApplicationDB.ProductNameField),
													builder_.ColumnName(ApplicationDB.MsiNameField),
													builder_.ColumnName(ApplicationDB.ProductCodeField),
													builder_.ColumnName(ApplicationDB.MsiVersionField),
													builder_.ColumnName(ApplicationDB.PublisherField),
													builder_.ColumnName(ApplicationDB.HelpLinkField),
													builder_.ColumnName(ApplicationDB.URLInfoAboutField),
													builder_.ColumnName(ApplicationDB.MsiTimeStampField),
													builder_.ColumnName(ApplicationDB.IsFirstTimeField),
													builder_.ColumnName(ApplicationDB.ResolveTimeStampField),
													builder_.ColumnName(ApplicationDB.SizeField),
													builder_.ColumnName(ApplicationDB.CompanyNameField),
													builder_.ColumnName(ApplicationDB.ProductVersionField),
													builder_.ColumnName(ApplicationDB.FileDescriptionField),
													builder_.ColumnName(ApplicationDB.InternalFileNameField),
													builder_.ColumnName(ApplicationDB.OriginalFileNameField),
													builder_.ColumnName(ApplicationDB.ExecutableHashField),
													builder_.ColumnName(ApplicationDB.SignatureStatusField),
													builder_.ColumnName(ApplicationDB.IssuedToField),
													builder_.ColumnName(ApplicationDB.IssuedByField)};		

				// Same columns as ColumnsForFile_ with SQLite's ROWID in front. The update methods
				// find their target rows through this ROWID column, so any table passed to them
				// must come from a select that used this list.
				ColumnsForFileWithIndex_ = new IColumnName[] { builder_.ColumnName(ApplicationDB.IndexField),
													builder_.ColumnName(ApplicationDB.FullNameField),
													builder_.ColumnName(ApplicationDB.InstallerTypeField),
													builder_.ColumnName(ApplicationDB.ProductNameField),
													builder_.ColumnName(ApplicationDB.MsiNameField),
													builder_.ColumnName(ApplicationDB.ProductCodeField),
													builder_.ColumnName(ApplicationDB.MsiVersionField),
													builder_.ColumnName(ApplicationDB.PublisherField),
													builder_.ColumnName(ApplicationDB.HelpLinkField),
													builder_.ColumnName(ApplicationDB.URLInfoAboutField),
													builder_.ColumnName(ApplicationDB.MsiTimeStampField),
													builder_.ColumnName(ApplicationDB.IsFirstTimeField),
													builder_.ColumnName(ApplicationDB.ResolveTimeStampField),
													builder_.ColumnName(ApplicationDB.SizeField),
													builder_.ColumnName(ApplicationDB.CompanyNameField),
													builder_.ColumnName(ApplicationDB.ProductVersionField),
													builder_.ColumnName(ApplicationDB.FileDescriptionField),
													builder_.ColumnName(ApplicationDB.InternalFileNameField),
													builder_.ColumnName(ApplicationDB.OriginalFileNameField),
													builder_.ColumnName(ApplicationDB.ExecutableHashField),
													builder_.ColumnName(ApplicationDB.SignatureStatusField),
													builder_.ColumnName(ApplicationDB.IssuedToField),
													builder_.ColumnName(ApplicationDB.IssuedByField)};		

			} 
			catch (Exception e)
			{
				tracer_.Error(e);
				// All failures here are rethrown as SOperationAbortedException carrying the text
				// of the original exception. The finally block still returns the connection to the
				// factory.
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,e.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}	

		/// <summary>
		/// Drop and create all the empty tables 
		/// </summary>
		public void CreateNewEmptyTables()
		{
			DBManager dbManager = null;
			try 
			{
				// acquire connection to the db
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// Each table is dropped only if it exists, because the DROP TABLE scripts have no
				// IF EXISTS clause and would throw for a missing table.
				if (dbManager.IsExistingTable(msiTable))
				{
					dbManager.ExecuteNonQuery(DropMSITableScript_);
				}
				dbManager.ExecuteNonQuery(CreateMSITableScript_); 
				if (dbManager.IsExistingTable(RegistryTable))
				{
					dbManager.ExecuteNonQuery(DropRegistryTableScript_);
				}
				dbManager.ExecuteNonQuery(CreateRegistryTableScript_); 
				if (dbManager.IsExistingTable(FileTable))
				{
					// Both indexes are dropped before the table they belong to. The IF EXISTS
					// clause keeps these calls from failing when an index is already gone.
					dbManager.ExecuteNonQuery(DropFileTableExecutableHashIndexScript_); 
					dbManager.ExecuteNonQuery(DropFileTableFullNameIndexScript_); 
					dbManager.ExecuteNonQuery(DropFileTableScript_); 
				}
				dbManager.ExecuteNonQuery(CreateFileTableScript_); 
				dbManager.ExecuteNonQuery(CreateFileTableExecutableHashIndexScript_); 
				dbManager.ExecuteNonQuery(CreateFileTableFullNameIndexScript_); 

			}
			catch (Exception e) 
			{
				tracer_.Error(e);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,e.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		///  Looks up a file in the DB by a given location 
		/// </summary>
		/// <param name="locationToTest">The to be tested (registry location) </param>
		/// <returns> The query result from the DB</returns>
		public System.Data.DataTable LookupRegistryLocation(string locationToTest)
		{
			// Null or empty input returns null without touching the database, so callers must
			// handle null as well as an empty table.
			if(locationToTest == null || locationToTest == string.Empty)
			{
				return null;
			}
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IFromClause[] fromClause = new IFromClause[] {builder_.FromClause(RegistryTable)};

				// A row matches when its install location equals the input exactly, or when its
				// uninstall location starts with the input. The input is lower-cased to match what
				// InsertRegistry stores.
				IPredicate installLocationPredicate = PredicateUtils.CreateEqualsPredicate(builder_, RegistryInstallLocationField, locationToTest.ToLowerInvariant());

				IPredicate uninstallLocationPredicate = PredicateUtils.CreateLikePredicateWithFreeSuffix(builder_, RegistryUninstallLocationField, locationToTest.ToLowerInvariant());

				IPredicate compoundPredicated = PredicateUtils.CombinePredicates(builder_, installLocationPredicate, 
					uninstallLocationPredicate, BinOperators.OR);

				ISelect selectStatement = builder_.Select(ColumnsRegistry_,
															fromClause,
															compoundPredicated,
															null,
															null);
				System.Data.DataTable table = dbManager.Select(selectStatement);

				return table;
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		///  Looks up a file in the DB by a given location and product name
		/// </summary>
		/// <param name="installLocation">The registry install location</param>
		/// <param name="uninstallLocation">The registry uninstall location</param>
		/// <param name="productName">The product name</param>
		/// <returns> The query result from the DB</returns>
		public System.Data.DataTable LookupRegistryLocationAndProductName(string installLocation, string uninstallLocation, string productName)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IFromClause[] fromClause = new IFromClause[] {builder_.FromClause(RegistryTable)};

				ArrayList pred = new ArrayList(3);
				// These calls throw NullReferenceException on a null install or uninstall
				// location, and that exception is rethrown as SOperationAbortedException. The
				// product name is compared as given, without changing its case.
				pred.Add(PredicateUtils.CreateEqualsPredicate(builder_, RegistryInstallLocationField, installLocation.ToLowerInvariant()));
				pred.Add(PredicateUtils.CreateEqualsPredicate(builder_, RegistryUninstallLocationField, uninstallLocation.ToLowerInvariant()));
				pred.Add(PredicateUtils.CreateEqualsPredicate(builder_, ProductNameField, productName));

				IPredicate compoundPredicated = PredicateUtils.CombinePredicates(builder_, 
					pred, BinOperators.AND);

				ISelect selectStatement = builder_.Select(ColumnsRegistry_,
					fromClause,
					compoundPredicated,
					null,
					null);
				System.Data.DataTable table = dbManager.Select(selectStatement);

				return table;
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Get registries by product name 
		/// </summary>
		/// <param name="namePrefix">
		/// The string prefix - '%' is automaticely added at the end of about the stringaddest,</param>
		/// <returns>A query result form the DB </returns>
		public System.Data.DataTable GetAppRegistryByProductName(string namePrefix)
		{
			DBManager dbManager = null;
			
			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IFromClause[] fromClause = new IFromClause[] {builder_.FromClause(RegistryTable)};

				// Prefix match on the product name, compared as given. An empty result gives null
				// rather than an empty table.
				IPredicate nameLikePredicate = PredicateUtils.CreateLikePredicateWithFreeSuffix(builder_, ProductNameField, namePrefix);

				ISelect selectStatement = builder_.Select(ColumnsRegistry_,
					fromClause,
					nameLikePredicate,
					null,
					null);
				System.Data.DataTable table = dbManager.Select(selectStatement);

				if (table != null && table.Rows.Count > 0)
				{
					return table;
				}
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}

			return null;
		}

		/// <summary>
		/// Looks up an exe file in the DB by a given exe file.
		/// </summary>
		/// <param name="appProps">The application properties from the storages objects (contains the fill file name + hash value)</param>
		/// <param name="resolutionType"> Returns the resolution type - by hash or by file name</param>
		/// <returns>The query result from the DB</returns>
		public System.Data.DataTable LookupFile(ApplicationProperties appProps, out ResolutionType resolutionType)
		{
			resolutionType = ResolutionType.FailedToResolve;

			// in case we don't have exe hash (`cause non client app add it)
			// we need to generate it and save the app properties with this exe hash
			if (string.IsNullOrEmpty(appProps.ExeProp.ExecutableHash))
			{
				appProps.ExeProp.ExecutableHash = MsiUtils.GetHash(appProps.FullName);
			}

			// Lookup order: by executable hash first, then by file name with the partial-path
			// fallback. resolutionType records which step succeeded and stays FailedToResolve when
			// neither finds a row.
			System.Data.DataTable table = LookupFileByExecutableHash(appProps.ExeProp.ExecutableHash);

			if(table == null || table.Rows.Count == 0)
			{
				//look for matching file by filename
				table = LookupFileByFileName(appProps.FullName, false);

				if (table != null && table.Rows.Count > 0)
				{
					resolutionType = ResolutionType.ResolvedByFileName;

					tracer_.Debug("File found by full or partial file name: {0}", appProps.FullName);
				}
				else
				{
					tracer_.Info("File was not found in the database: {0}", appProps.FullName);
				}

			}
			else
			{
				resolutionType = ResolutionType.ResolvedByExecutableHash;
				
				tracer_.Debug("File was found by executable hash: {0}", appProps.FullName);
			}
			return table;
		}

		/// <summary>
		/// Looks up an exe or an msi file by its executable hash value.
		/// </summary>
		/// <param name="executableHash"> The hash value to search by</param>
		/// <returns> The table result set</returns>
		public System.Data.DataTable LookupFileByExecutableHash(string executableHash)
		{
			// Null or empty hash returns null without a query.
			if(executableHash == null || executableHash == string.Empty)
			{
				return null;
			}

			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IFromClause[] fromClause = new IFromClause[] { builder_.FromClause(FileTable) };

				IPredicate hashEqaulsPredicate = PredicateUtils.CreateEqualsPredicate(builder_, ExecutableHashField, executableHash);

				ISelect selectStatement = builder_.Select(ColumnsForFileWithIndex_,
					fromClause,
					hashEqaulsPredicate,
					null,
					null);
				System.Data.DataTable table = dbManager.Select(selectStatement);

				return table;
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Looks up an exe file by the full path name.
		///	the lookup is based on the file cannonical name
		///	if no match is found the cannonical directory name is searched
		///	if still not match found the clear file name is searched
		/// </summary>
		/// <param name="fullName">The fully resolved file name </param>
		/// <param name="exectMatchOnly">When true the file will be served only by accurate match</param>
		/// <returns>Query result</returns>
		public System.Data.DataTable LookupFileByFileName(string fullName, bool exectMatchOnly)
		{
			if(fullName == null || fullName == string.Empty)
			{
				return null;
			}
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IFromClause[] fromClause = new IFromClause[] {builder_.FromClause(FileTable)};

				// Uses the culture-sensitive ToLower, while the registry lookups use
				// ToLowerInvariant; a full name written and read under different cultures may
				// lower-case differently and fail to match.
				IPredicate fullNameEqualsPredicate = PredicateUtils.CreateEqualsPredicate(builder_, FullNameField, fullName.ToLower());
				// The first, exact query matches only rows whose InstallerType is MSI, and the
				// stored FullName is compared against the lower-cased input, so rows must have
				// been written lower-cased to match.
				IPredicate fileOnlyPredicate = PredicateUtils.CreateEqualsPredicate(builder_, InstallerTypeField, InstallerType.MSI.ToString());
				IPredicate compundFileNameAndInstallTypePredicate = 
					PredicateUtils.CombinePredicates(builder_, fullNameEqualsPredicate, fileOnlyPredicate, BinOperators.AND);

				ISelect selectStatement = builder_.Select(ColumnsForFileWithIndex_,
					fromClause,
					compundFileNameAndInstallTypePredicate,
					null,
					null);
				System.Data.DataTable table = dbManager.Select(selectStatement);

				// if no match is found check the cannonical directory name 
				// if still not match found check the file name only
				if(!exectMatchOnly)
				{
					string tempFullName = fullName;
					// Fallback search for non-exact lookups: each round drops the leading path
					// node and matches the shorter tail against FullName, until a row is found or
					// the name has no separator left. These fallback queries use no InstallerType
					// filter, unlike the first query, so a tail match can return rows of any
					// installer type.
					while( (table == null || table.Rows.Count == 0) )
					{
						tempFullName = GetPartialPath_(tempFullName);

						if(tempFullName == null)
						{
							break;
						}

						IPredicate tempFullNameEqualsPredicate = PredicateUtils.CreateEqualsPredicate(builder_, FullNameField, tempFullName.ToLower());
						selectStatement = builder_.Select(ColumnsForFileWithIndex_,
							fromClause,
							tempFullNameEqualsPredicate,
							null,
							null);
						table = dbManager.Select(selectStatement);

					}
				}

				return table;
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary> 
		///	Returns all the stand alone exe files that match a prefix (for applicaion lookup by the client)
		/// </summary>
		/// <param name="productName">The name in the Add and Remove section (prefix)</param>
		/// <returns>A query result from the DB</returns>
		public System.Data.DataTable LookupFilesByProductName(string productName)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IFromClause[] fromClause = new IFromClause[] {builder_.FromClause(FileTable)};

				// The prefix is lower-cased here, while the insert methods store the product name
				// as given, so stored names that contain capitals only match if the comparison in
				// the database ignores case.
				IPredicate productNameLikePredicate = PredicateUtils.CreateLikePredicateWithFreeSuffix(builder_, ProductNameField, productName.ToLower());

				ISelect selectStatement = builder_.Select(ColumnsForFileWithIndex_,
					fromClause,
					productNameLikePredicate,
					null,
					null);
				return dbManager.Select(selectStatement);
				
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}


		/// <summary>
		///	Returns the msi entries that match an msi name
		/// </summary>
		/// <param name="fullName">The msi file name</param>
		/// <returns>A query result from the DB</returns>
		public System.Data.DataTable LookupMsi(string fullName)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IFromClause[] fromClause = new IFromClause[] {builder_.FromClause(msiTable)};

				// MsiName is the primary key of MsiTable, so at most one row comes back. The name
				// is lower-cased to match how InsertMsi stores it.
				IPredicate msiNameEqualsPredicate = PredicateUtils.CreateEqualsPredicate(builder_, MsiNameField, fullName.ToLower());

				ISelect selectStatement = builder_.Select(ColumnsMsi_,
					fromClause,
					msiNameEqualsPredicate,
					null,
					null);
				System.Data.DataTable table = dbManager.Select(selectStatement);

				return table;
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		///	Match an Msi by it's product name
		/// </summary>
		/// <param name="name">The name in the Add and Remove section</param>
		/// <returns> True if there is a match , false otherwise </returns>
		public bool DoesExistMsiWithProductName(string name)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IFromClause[] fromClause = new IFromClause[] {builder_.FromClause(msiTable)};

				IPredicate productNameEqualsPredicate = PredicateUtils.CreateEqualsPredicate(builder_, ProductNameField, name);

				ISelect selectStatement = builder_.Select(ColumnsMsi_,
					fromClause,
					productNameEqualsPredicate,
					null,
					null);
				System.Data.DataTable table = dbManager.Select(selectStatement);

				if (table != null && table.Rows.Count > 0)
				{
					return true;
				}

				return false;
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Gets the application MSI object.
		/// </summary>
		/// <param name="productNamePrefix">The string prefix - '%' is automatically added to the end of the string.</param>
		/// <param name="productCode">The product code - if this string is empty the '%' is automatically added.</param>
		/// <param name="version">The MSI version. - if this string is empty the '%' is automatically added.</param>
		/// <returns>The query result from table (MSI table)</returns>
		public System.Data.DataTable GetAppMsi(string productNamePrefix, string productCode, string version)
		{

			// Only the product-name prefix is required. Code and version are added as exact-match
			// conditions only when they are non-empty, so passing null or an empty string drops
			// that condition entirely. An empty result returns null.
			ArgumentGuard.NotNullOrEmpty(productNamePrefix);

			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IFromClause[] fromClause = new IFromClause[] {builder_.FromClause(msiTable)};

				ArrayList preds = new ArrayList();
				preds.Add(PredicateUtils.CreateLikePredicateWithFreeSuffix(builder_, ProductNameField, productNamePrefix));

				if(!string.IsNullOrEmpty(productCode))
				{
					preds.Add(PredicateUtils.CreateEqualsPredicate(builder_, ProductCodeField, productCode));
				}
				if(!string.IsNullOrEmpty(version))
				{
					preds.Add(PredicateUtils.CreateEqualsPredicate(builder_, MsiVersionField, version));
				}

				ISelect selectStatement = builder_.Select(ColumnsMsi_,
					fromClause,
					PredicateUtils.CombinePredicates(builder_, preds, BinOperators.AND),
					null,
					null);
				System.Data.DataTable table = dbManager.Select(selectStatement);

				if (table != null && table.Rows.Count > 0)
				{
					return table;
				}
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}

			return null;
		}

		/// <summary>
		/// Make sure that all MSI files in the database exist on the file system.
		/// </summary>
		public void ValidateMSIsExistence()
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IFromClause[] fromClause = new IFromClause[] {builder_.FromClause(msiTable)};

				ISelect selectStatement = builder_.Select(ColumnsMsi_,
					fromClause,
					null,
					null,
					null);
				System.Data.DataTable table = dbManager.Select(selectStatement);

				if(table != null && table.Rows.Count > 0)
				{
					DataColumnCollection cols = table.Columns;
					DataRowCollection rows = table.Rows;

					// go over all the MSI entries and make sure the file exist
					for(int i = 0; i < rows.Count; ++i)
					{
						// MsiName holds the path that InsertMsi stored lower-cased, which
						// File.Exists accepts on a case-insensitive file system. Missing files are
						// only flagged through MsiRemoved; their rows are not deleted.
						if(!File.Exists(rows[i][cols.IndexOf(MsiNameField)].ToString()))
						{
							// MarkMsiAsRemoved takes its own connection from the factory while
							// this one is still held, so the factory has to allow two connections
							// at once.
							this.MarkMsiAsRemoved(rows[i][cols.IndexOf(MsiNameField)].ToString());
						}
					}
				}

			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Inserts a new record to the msi table with value from the executable and the certificate.
		/// </summary>
		/// <param name="productName">The product name</param>
		/// <param name="msi">The msi file name</param>
		/// <param name="productCode">The product code</param>
		/// <param name="version">The product version</param>
		/// <param name="publisher">The publisher</param>
		/// <param name="helpLink">The help link</param>
		/// <param name="urlInfoAbout">The more information link</param>
		/// <param name="msiTimeStamp">The msi timestamp</param>
		public void InsertMsi(string productName, string msi, string productCode, string version, 
			string publisher, string helpLink, string urlInfoAbout, long msiTimeStamp)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// The order must follow ColumnsMsi_. MsiRemoved starts as the text "False", while
				// MarkMsiAsRemoved later writes "True", even though the column is declared BIGINT.
				// A second insert with the same lower-cased name breaks the primary key and is
				// rethrown as SOperationAbortedException.
				IList values = new IValue[] { builder_.Value(productName), 
											  builder_.Value(msi.ToLower()),
											  builder_.Value(productCode), 
											  builder_.Value(version),  
											  builder_.Value(publisher), 
											  builder_.Value(helpLink), 
											  builder_.Value(urlInfoAbout),
											  builder_.Value(msiTimeStamp),
											  builder_.Value(false.ToString()) };

				IInsert insertStatement = builder_.InsertFromValues(msiTable, ColumnsMsi_, values);
				dbManager.Insert(insertStatement);
			} 
			catch (Exception e) 
			{
				tracer_.Error(e, "DB MSI insert failed");
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,e.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Insert a new record to the registry table if it doesn't already exist
		/// </summary>
		/// <param name="installLocation"></param>
		/// <param name="uninstallLocation"></param>
		/// <param name="productName"></param>
		/// <param name="publisher"></param>
		/// <returns>True - if we did inserted, False if the record already existed.</returns>
		public bool InsertRegistryIfDoesntExist(string installLocation, string uninstallLocation, string productName, string publisher)
		{
			// The check and the insert use separate connections with nothing locking between them,
			// so two callers at the same moment can both insert the same entry.
			System.Data.DataTable table = LookupRegistryLocationAndProductName(installLocation, uninstallLocation, productName);

			if (table != null && table.Rows.Count > 0)
			{
				// this entry already exists
				return false;
			}

			// insert the registry entry to DB
			InsertRegistry(installLocation, uninstallLocation, productName, publisher);

			return true;
		}

		/// <summary>
		///  Insert a new record to the registry table of the DB 
		/// </summary>
		/// <param name="installLocation" > The install location</param>
		/// <param name="uninstallLocation" >The uninstall location</param>
		/// <param name="productName">The application product name (in the add and remove programs) </param>
		/// <param name="publisher" > The publisher </param>
		public void InsertRegistry(string installLocation, string uninstallLocation, string productName, string publisher)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				IList values = new IValue[] { builder_.Value(installLocation.ToLowerInvariant()), 
												builder_.Value(uninstallLocation.ToLowerInvariant()), 
												builder_.Value(productName), 
												builder_.Value(publisher) };

				IInsert insertStatement = builder_.InsertFromValues(RegistryTable, ColumnsRegistry_, values);
				dbManager.Insert(insertStatement);
			} 
			catch (Exception e) 
			{
				tracer_.Error(e, "DB Registry insert failed");
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,e.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Inserts a new record to the files table with value from the executable and the certificate.
		/// </summary>
		/// <param name="fileName">The full name of the file</param>
		/// <param name="executableHash">The file hash</param>
		/// <param name="productName">The product name</param>
		/// <param name="msi">The msi file name</param>
		/// <param name="productCode">The product code</param>
		/// <param name="version">The product version</param>
		/// <param name="publisher">The publisher</param>
		/// <param name="helpLink">The help link</param>
		/// <param name="urlInfoAbout">The more information link</param>
		/// <param name="msiTimeStamp">The msi timestamp</param>
		public void InsertFileWithMsi(string fileName, string executableHash, string productName, string msi, 
									string productCode, string version, string publisher, string helpLink, 
									string urlInfoAbout, long msiTimeStamp)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// Only the file name is lower-cased, to match the FullName lookup. IsFirstTime
				// starts as "True", Size as 0, and the version and signature details as empty
				// strings, because NOT NULL on every column requires a value for each of them.
				IList values = new IValue[] { builder_.Value(fileName.ToLower()), 
												builder_.Value(InstallerType.MSI.ToString()),
												builder_.Value(productName), 
												builder_.Value(msi),
                                                builder_.Value(productCode), 
                                                builder_.Value(version),  
                                                builder_.Value(publisher), 
                                                builder_.Value(helpLink), 
                                                builder_.Value(urlInfoAbout),
												builder_.Value(msiTimeStamp),
												builder_.Value(true.ToString()),
												builder_.Value(string.Empty),
												builder_.Value(0),
												builder_.Value(string.Empty),
												builder_.Value(string.Empty),
												builder_.Value(string.Empty),
												builder_.Value(string.Empty),
												builder_.Value(string.Empty),
												builder_.Value(executableHash),
												builder_.Value(string.Empty),
												builder_.Value(string.Empty),
												builder_.Value(string.Empty) };

				IInsert insertStatement = builder_.InsertFromValues(FileTable, ColumnsForFile_, values);
				dbManager.Insert(insertStatement);
			} 
			catch (Exception e) 
			{
				tracer_.Error(e, "DB File insert failed");
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,e.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Inserts a new record to the files table with value from the executable and the certificate.
		/// </summary>
		/// <param name="appProps"> The application props collected from the executable and the certificate.</param>
		/// <param name="index"> the index in the application properties array</param>
		/// <param name="isFirstTime">The first time indicator value</param>
		public void InsertFileResolved(ApplicationProperties appProps, int index, bool isFirstTime)
		{
			DBManager dbManager = null;

			string SignatureStatus = false.ToString();

			// complete status will be true only when we have all the information from the certificate
			if (appProps.CertificProp.SignatureStatus)
			{
				SignatureStatus = true.ToString();	
			} 

			// index must be a valid position in InstallerPropArray; a cast failure or a bad index
			// is thrown before any connection is taken and is not wrapped.
			InstallerProperties installerProp = (InstallerProperties) appProps.InstallerPropArray[index];

			long timeStamp = 0L;

			// The MSI timestamp is read only for MSI installers; other installer types store 0.
			if (installerProp.InstType == InstallerType.MSI)
			{
				timeStamp = MsiUtils.GetMsiTimeStamp(installerProp.InstallerName);
			}

			// check for the timestamp value
			string tryTimeOfResolveTime = appProps.ResolveTimeStamp.ToString();

			// Due to performance considerations, sometimes Resolve() methods do not initialize the time stamp value in the appProp structure.
			// in this case we need to initialize it
			if (tryTimeOfResolveTime == string.Empty)
			{
				tryTimeOfResolveTime = DateTime.Now.ToString();
			}

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// prepare the value set for an insert statement
				IList values = new IValue[] { builder_.Value(appProps.FullName), 
												builder_.Value(installerProp.InstType.ToString()),
												builder_.Value(installerProp.ProductName), 
												builder_.Value(installerProp.InstallerName),
												builder_.Value(installerProp.ProductCode), 
												builder_.Value(installerProp.ProductVersion), 
												builder_.Value(installerProp.Manufacturer),
												builder_.Value(installerProp.ContactInformation), 
												builder_.Value(installerProp.PublisherWebsite),
												builder_.Value(timeStamp),
												builder_.Value(isFirstTime.ToString()),
												builder_.Value(tryTimeOfResolveTime),
												builder_.Value(appProps.ExeProp.Size),
												builder_.Value(appProps.ExeProp.CompanyName),
												builder_.Value(appProps.ExeProp.ProductVersion),
												builder_.Value(appProps.ExeProp.FileDescription),
												builder_.Value(appProps.ExeProp.InternalFileName),
												builder_.Value(appProps.ExeProp.OriginalFileName),
												builder_.Value(appProps.ExeProp.ExecutableHash),
												builder_.Value(SignatureStatus),
												builder_.Value(appProps.CertificProp.IssuedTo),
												builder_.Value(appProps.CertificProp.IssuedBy),};

				IInsert insertStatement = builder_.InsertFromValues(FileTable, ColumnsForFile_, values);
				dbManager.Insert(insertStatement);

			} 
			catch (Exception e) 
			{
				tracer_.Error(e, "DB File insert failed");
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,e.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}	

		/// <summary>
		/// Inserts a new record to the files table with value from the executable and the certificate.
		/// </summary>
		/// <param name="appProps"> The application props collected from the executable and the certificate.</param>
		/// <param name="isFirstTime">The first time indicator value</param>
		public void InsertFileResolved(ApplicationProperties appProps, bool isFirstTime)
		{
			// Writes one FileTable row per installer, so the same executable can appear in several
			// rows with the same hash and name.
			for(int i = 0; i < appProps.InstallerPropArray.Count; i++)
			{
				InsertFileResolved(appProps, i, isFirstTime);
			}
		}	

		/// <summary>
		/// Updates an MSI related column in the row data.
		/// </summary>
		/// <param name="table"> the table with the rows to update.</param>
		/// <param name="executableHash">The hash of the ecetutable to be updated</param>
		/// <param name="productName">The product name</param>
		/// <param name="msi">The msi file name</param>
		/// <param name="productCode">The product code</param>
		/// <param name="version">The product version</param>
		/// <param name="publisher">The publisher</param>
		/// <param name="helpLink">The help link</param>
		/// <param name="urlInfoAbout">The more information link</param>
        /// <param name="msiTimeStamp">The msi timestamp</param>
		public void UpdateFileWithMsi(System.Data.DataTable table, string executableHash, string productName, string msi, 
										string productCode, string version, string publisher, string helpLink, string urlInfoAbout, 
										long msiTimeStamp)
		{
			if (table == null)
			{
				return;
			}

			// run on all rows and update
			foreach (System.Data.DataRow row  in table.Rows)
			{
				// Every row of the table is updated, each with its own connection.
				UpdateFileWithMsi(table, row, executableHash, productName, msi, 
									productCode, version, publisher, helpLink, urlInfoAbout, msiTimeStamp);
			}
		}

		/// <summary>
		/// Updates an MSI related column in the by index data.
		/// </summary>
		/// <param name="table"> the table to update </param>
		/// <param name="row">the row with the values to update</param>
		/// <param name="executableHash">The hash of the ecetutable to be updated</param>
		/// <param name="productName">The product name</param>
		/// <param name="msi">The msi file name</param>
		/// <param name="productCode">The product code</param>
		/// <param name="version">The product version</param>
		/// <param name="publisher">The publisher</param>
		/// <param name="helpLink">The help link</param>
		/// <param name="urlInfoAbout">The more information link</param>
        /// <param name="msiTimeStamp">The msi timestamp</param>
		public void UpdateFileWithMsi(System.Data.DataTable table, System.Data.DataRow row, string executableHash, string productName, string msi, 
										string productCode, string version, string publisher, string helpLink, string urlInfoAbout, 
										long msiTimeStamp)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// prepare the rowid of the row to be updated

				// build the predicate using the index field and the index row value - equals
				IPredicate preds = PredicateUtils.CreateEqualsPredicate(builder_, ApplicationDB.IndexField, row[table.Columns.IndexOf(ApplicationDB.IndexField)]);

				// prepare the update statement
				IUpdate updateStatement = builder_.UpdateFromValues(ApplicationDB.FileTable, 
					new IColumnAssignment[] { builder_.ColumnAssignment(InstallerTypeField, builder_.Value(InstallerType.MSI.ToString() )),
												builder_.ColumnAssignment(ApplicationDB.ExecutableHashField, 	builder_.Value(executableHash)), 
												builder_.ColumnAssignment(ApplicationDB.ProductNameField, 	builder_.Value(productName)), 
												builder_.ColumnAssignment(ApplicationDB.MsiNameField, 		builder_.Value(msi)), 
												builder_.ColumnAssignment(ApplicationDB.ProductCodeField, 	builder_.Value(productCode)), 
												builder_.ColumnAssignment(ApplicationDB.MsiVersionField, 	builder_.Value(version)), 
												builder_.ColumnAssignment(ApplicationDB.PublisherField, 		builder_.Value(publisher)), 
												builder_.ColumnAssignment(ApplicationDB.HelpLinkField, 		builder_.Value(helpLink)), 
												builder_.ColumnAssignment(ApplicationDB.URLInfoAboutField, 	builder_.Value(urlInfoAbout)), 
												builder_.ColumnAssignment(ApplicationDB.MsiTimeStampField, 	builder_.Value(msiTimeStamp))
											   },
					preds);

				dbManager.Update(updateStatement);

			} 
			catch (Exception e) 
			{
				tracer_.Error(e, "DB File update failed");
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,e.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		
		/// <summary>
		/// Updates all fields in the file table by a given index and some application properties.
		/// </summary>
		///<remarks> This function does not update the msi related fields </remarks>
		/// <param name="table"> the table with the row to update </param>
		/// <param name="row"> the row to update</param>
		/// <param name="appProps"> The properties to update by</param>
		/// <param name="resolutionType">The client resolution type - used to determine what not to update</param>
		public void UpdateFileAfterExeAndCetificateResolveForTheFirstTime(System.Data.DataTable table, System.Data.DataRow row, 
																	ApplicationProperties appProps, 
																	ResolutionType resolutionType)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// prepare the rowid of the row to be updated

				// build the predicate using the index field and the index row value - equals
				IPredicate preds = PredicateUtils.CreateEqualsPredicate(builder_, IndexField, row[table.Columns.IndexOf(IndexField)]);
				// prepare the signature status value
				string SignatureStatus = false.ToString();
				if (appProps.CertificProp.SignatureStatus)
				{
					SignatureStatus = true.ToString();
				}

				IUpdate updateStatement;

				// Rows found by hash already hold that hash, so the hash is rewritten only in the
				// file-name branch. Size is updated only in the hash branch.
				if(resolutionType == ResolutionType.ResolvedByExecutableHash)
				{
					updateStatement = builder_.UpdateFromValues(FileTable,
						new  IColumnAssignment[] { builder_.ColumnAssignment(IsFirstTimeField, builder_.Value(false.ToString())), 
													 builder_.ColumnAssignment(CompanyNameField, builder_.Value(appProps.ExeProp.CompanyName)), 
													 builder_.ColumnAssignment(ProductVersionField, builder_.Value(appProps.ExeProp.ProductVersion)), 
													 builder_.ColumnAssignment(FileDescriptionField, builder_.Value(appProps.ExeProp.FileDescription)), 
													 builder_.ColumnAssignment(InternalFileNameField, builder_.Value(appProps.ExeProp.InternalFileName)), 
													 builder_.ColumnAssignment(OriginalFileNameField, builder_.Value(appProps.ExeProp.OriginalFileName)), 
													 builder_.ColumnAssignment(SignatureStatusField, builder_.Value(SignatureStatus)), 
													 builder_.ColumnAssignment(IssuedToField, builder_.Value(appProps.CertificProp.IssuedTo)),
													 builder_.ColumnAssignment(IssuedByField, builder_.Value(appProps.CertificProp.IssuedBy)),
													 builder_.ColumnAssignment(ResolveTimeStampField, builder_.Value(appProps.ResolveTimeStamp.ToString())),
													 builder_.ColumnAssignment(SizeField, builder_.Value(appProps.ExeProp.Size))
					},
						preds);
				}
				else
				{
					updateStatement = builder_.UpdateFromValues(FileTable,
						new  IColumnAssignment[] { builder_.ColumnAssignment(IsFirstTimeField, builder_.Value(false.ToString())), 
													 builder_.ColumnAssignment(CompanyNameField, builder_.Value(appProps.ExeProp.CompanyName)), 
													 builder_.ColumnAssignment(ProductVersionField, builder_.Value(appProps.ExeProp.ProductVersion)), 
													 builder_.ColumnAssignment(FileDescriptionField, builder_.Value(appProps.ExeProp.FileDescription)), 
													 builder_.ColumnAssignment(InternalFileNameField, builder_.Value(appProps.ExeProp.InternalFileName)), 
													 builder_.ColumnAssignment(OriginalFileNameField, builder_.Value(appProps.ExeProp.OriginalFileName)), 
													 builder_.ColumnAssignment(ExecutableHashField, builder_.Value(appProps.ExeProp.ExecutableHash)),
													 builder_.ColumnAssignment(SignatureStatusField, builder_.Value(SignatureStatus)), 
													 builder_.ColumnAssignment(IssuedToField, builder_.Value(appProps.CertificProp.IssuedTo)),
													 builder_.ColumnAssignment(IssuedByField, builder_.Value(appProps.CertificProp.IssuedBy)),
													 builder_.ColumnAssignment(ResolveTimeStampField, builder_.Value(appProps.ResolveTimeStamp.ToString()))
					},
						preds);
				}

				dbManager.Update(updateStatement);

			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Updates all fields in the file table by a given index and some application properties.
		/// </summary>
		/// <param name="table"> the table with the row to update </param>
		/// <param name="appProps"> The properties to update by</param>
		/// <param name="resolutionType">The client resolution type - used to determine what not to update</param>
		public void UpdateFileAfterExeAndCetificateResolveForTheFirstTime(System.Data.DataTable table, 
			ApplicationProperties appProps, 
			ResolutionType resolutionType)
		{
			if (table == null)
			{
				return;
			}

			// run on all rows and update
			foreach (System.Data.DataRow row  in table.Rows)
			{
				UpdateFileAfterExeAndCetificateResolveForTheFirstTime(table, row, appProps, resolutionType);
			}
		}

		/// <summary>
		/// Update the time stamp of multiple entries in the file table.
		/// the index must be extracted from the table using the ROWID as index select
		/// </summary>
        /// <param name="table">The data table to update</param>
		/// <param name="timeStamp">The new timestamp string</param>
		public void UpdateFileTimeStamp(System.Data.DataTable table, string timeStamp)
		{
			// An empty table is logged and ignored instead of treated as an error.
			if (table == null || table.Rows.Count == 0)
			{
				tracer_.Error("Something wrong! Got empty table to update the time stamp!");
				return;
			}

			DBManager dbManager = null;
			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				foreach (System.Data.DataRow row  in table.Rows)
				{
					// prepare the rowid of the row to be updated

					// build the predicate using the index field and the index row value - equals
					IPredicate preds = PredicateUtils.CreateEqualsPredicate(builder_, IndexField, row[table.Columns.IndexOf(IndexField)]);

					// check for the timestamp value
					if (timeStamp == string.Empty)
					{
						timeStamp = DateTime.Now.ToString();
					}

					// prepare the update statement
					IUpdate updateStatement = builder_.UpdateFromValues(FileTable,
						new  IColumnAssignment[] { builder_.ColumnAssignment(ResolveTimeStampField, builder_.Value(timeStamp))},
						preds);

					dbManager.Update(updateStatement);
				}

			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL, exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Updates all Rows in the file table with 'true' for the 'first time update indicator'
		/// </summary>
		/// <remarks>
		///	this function is used after the reporting is done over all table
		///	only the UpdateFileReportingIndicator(DataTable tables, bool isFirstTimeVal) 
		///	method is used during the reporting phase
		/// </remarks>
		public void UpdateFileReportingIndicator()
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// With no predicate, every FileTable row is set to "True".
				IUpdate updateStatement = builder_.UpdateFromValues(FileTable,
					new  IColumnAssignment[] { builder_.ColumnAssignment(IsFirstTimeField, builder_.Value(true.ToString()))},
					null);

				dbManager.Update(updateStatement);
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Updates all rows in the file table with the given indicator.
		/// </summary>
        /// <param name="table">The data table to update</param>
		public void UpdateFileReportingIndicator(System.Data.DataTable table, string isFirstTimeVal)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// A null table throws here and the exception is rethrown as
				// SOperationAbortedException. The table must carry a ROWID column.
				foreach (System.Data.DataRow row  in table.Rows)
				{
					// prepare the rowid of the row to be updated

					// build the predicate using the index field and the index row value - equals
					IPredicate preds = PredicateUtils.CreateEqualsPredicate(builder_, IndexField, row[table.Columns.IndexOf(IndexField)]);

					IUpdate updateStatement = builder_.UpdateFromValues(FileTable,
						new  IColumnAssignment[] { builder_.ColumnAssignment(IsFirstTimeField, builder_.Value(isFirstTimeVal))},
						preds);

					dbManager.Update(updateStatement);
				}

			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Are tables empty - both the file and MSI tables
		/// </summary>
		/// <returns>True - tables are empty</returns>
		public bool AreTablesEmptyInDb()
		{

			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// files first
				IFromClause[] fromClauseForFile = new IFromClause[] {builder_.FromClause(FileTable)};
				// Selects every row just to count them. The method returns true when either table
				// is empty, not only when both are.
				ISelect selectStatement = builder_.Select(ColumnsForFile_,	fromClauseForFile, null, null,	null);
				System.Data.DataTable table = dbManager.Select(selectStatement);
				// A null table throws here instead of counting as empty.
				if (table.Rows.Count == 0)
				{
					return true;
				}

				// now MSI
				IFromClause[] fromClauseForMsi = new IFromClause[] {builder_.FromClause(msiTable)};
				selectStatement = builder_.Select(ColumnsMsi_,	fromClauseForMsi, null, null,	null);
				table = dbManager.Select(selectStatement);
				if (table.Rows.Count == 0)
				{
					return true;
				}
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}

			return false;
		}

		/// <summary>
		/// Delete an MSI and all its related resolved file  from the DB.
		/// </summary>
		/// <param name="msiName">The MSI name to delete</param>
		public void DeleteMsiAndRelatedFiles(string msiName)
		{
			// These are two separate deletes with no transaction between them: if the second
			// fails, the MSI row is already gone.
			this.DeleteMsiByName(msiName);
			this.DeleteFilesByMsiName(msiName);
		}

		/// <summary>
		/// Delete an MSI from the DB.
		/// This method does not delete the resolved files related to this MSI
		/// </summary>
		/// <param name="msiName">The MSI name to delete</param>
		public void DeleteMsiByName(string msiName)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// build the predicate using the msi name field and the msi name value - equals
				IPredicate preds = PredicateUtils.CreateEqualsPredicate(builder_, MsiNameField, msiName.ToLower());
				IDeleteWhere deleteStatement = builder_.DeleteWhere(msiTable, preds);

				dbManager.Delete(deleteStatement);
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Mark an MSI as removed.
		/// </summary>
		/// <param name="msiName">The MSI file name to mark</param>
		public void MarkMsiAsRemoved(string msiName)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// build the predicate using the msi name field and the msi name value - equals
				IPredicate preds = PredicateUtils.CreateEqualsPredicate(builder_, MsiNameField, msiName.ToLower());
				IUpdate updateStatement = builder_.UpdateFromValues(msiTable,
					new  IColumnAssignment[] { builder_.ColumnAssignment(MsiRemovedField, builder_.Value(true.ToString()))},
					preds);

				dbManager.Update(updateStatement);
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Delete all resolved files related to a given MSI.
		/// </summary>
		/// <param name="msiName">The MSI name to delete</param>
		public void DeleteFilesByMsiName(string msiName)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// build the predicate using the msi name field and the msi name value - equals
				IPredicate preds = PredicateUtils.CreateEqualsPredicate(builder_, MsiNameField, msiName.ToLower());

				IDeleteWhere deleteStatement = builder_.DeleteWhere(FileTable, preds);

				dbManager.Delete(deleteStatement);
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Delete a stand alone Exe (resolved file) by its executable hash.
		/// </summary>
		/// <param name="exeHash">the executable hash to delete</param>
		public void DeleteStandAloneExe(string exeHash)
		{
			DBManager dbManager = null;

			try
			{
				dbManager = dbFactory_.AcquireConnectedDBManager();

				// turn off synchronization to speed up the update
				dbManager.ExecuteNonQuery("PRAGMA synchronous = OFF");

				// build the predicate using the executable hash field and the hash value - equals
				IPredicate preds = PredicateUtils.CreateEqualsPredicate(builder_, ExecutableHashField, exeHash);
				IDeleteWhere deleteStatement = builder_.DeleteWhere(FileTable, preds);

				dbManager.Delete(deleteStatement);
			}
			catch (Exception exc) 
			{
				tracer_.Error(exc);
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.AGENT_CONTROLLER_INTERNAL,exc.ToString());
			}
			finally
			{
				if (dbManager != null)
				{
					dbFactory_.ReleaseDBManager(dbManager);
				}
			}
		}

		/// <summary>
		/// Returns the partial path by removing the first node in the path.
		/// </summary>
		/// <param name="partialPath">The input path</param>
		/// <returns>The path without the first node</returns>
		private static string GetPartialPath_(string partialPath)
		{
			if(partialPath == null)
			{
				return null;
			}

			// Strips everything up to and including the first separator, so "c:\\app\\bin\\x.exe"
			// becomes "app\\bin\\x.exe", then "bin\\x.exe", then "x.exe", and then null because no
			// separator is left. Each call therefore makes the string strictly shorter, and the
			// caller's loop stops after at most as many rounds as there are separators.
			int index = partialPath.IndexOf(Path.DirectorySeparatorChar);
			if(index < 0)
			{
				return null;
			}

			return partialPath.Remove(0,index + 1);
		}

	}
}
