using System;
using System.IO;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;

using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Backend.Server.DB
{
    /// <summary>
    /// Static helpers for table export, database create and drop, dump file replay, backup file
    /// checks and the depth of maintenance tables.
    /// </summary>
    public static class DBUtils
    {
        #region Constants

        private const string MaintenanceDatePattern = "yyyy-MM-dd";
        private const string MaintenanceTimePattern = "HH-mm-ss";

        /// <summary>
        /// Marker for the schema name in the create script; it is replaced with quoting that
        /// depends on where it appears.
        /// </summary>
        private const string MsSqlSchemaNamePlaceHolder = "$$";
        private const string MsSqlCreateSchemaScriptFormat = @"
            CREATE DATABASE [$$]; 

            ALTER DATABASE [$$] SET AUTO_CLOSE OFF;
            ALTER DATABASE [$$] SET RECOVERY SIMPLE;
            ALTER DATABASE [$$] SET TORN_PAGE_DETECTION ON;
            ALTER DATABASE [$$] SET READ_WRITE;
            ALTER DATABASE [$$] SET MULTI_USER;
            ALTER DATABASE [$$] SET AUTO_SHRINK OFF;
            ALTER DATABASE [$$] SET ANSI_NULL_DEFAULT OFF;
            ALTER DATABASE [$$] SET RECURSIVE_TRIGGERS OFF;
            ALTER DATABASE [$$] SET ANSI_NULLS OFF;
            ALTER DATABASE [$$] SET CONCAT_NULL_YIELDS_NULL OFF;
            ALTER DATABASE [$$] SET CURSOR_CLOSE_ON_COMMIT OFF;
            ALTER DATABASE [$$] SET CURSOR_DEFAULT GLOBAL;
            ALTER DATABASE [$$] SET QUOTED_IDENTIFIER OFF;
            ALTER DATABASE [$$] SET ANSI_WARNINGS OFF;
            ALTER DATABASE [$$] SET AUTO_CREATE_STATISTICS ON;
            ALTER DATABASE [$$] SET AUTO_UPDATE_STATISTICS ON;

            ALTER DATABASE [$$] MODIFY FILE (NAME = N'$$', MAXSIZE = UNLIMITED);
            ALTER DATABASE [$$] MODIFY FILE (NAME = N'$$', FILEGROWTH = 300)
            ALTER DATABASE [$$] MODIFY FILE (NAME = N'$$', SIZE = 1000)
            ALTER DATABASE [$$] MODIFY FILE (NAME = N'$$_log', MAXSIZE = UNLIMITED)
            ALTER DATABASE [$$] MODIFY FILE (NAME = N'$$_log', FILEGROWTH = 10%)
            ALTER DATABASE [$$] MODIFY FILE (NAME = N'$$_log', SIZE = 100)";

        /// <summary>
        /// Backups with an expected version at or above this value must also contain the reports
        /// and scheduled reports files.
        /// </summary>
        private const int PluginVersion_33 = 3300;

        #endregion //Constants

        #region Members

        private static DateTimeFormatInfo maintenanceDateTimeFormatInfo_;

        #endregion //Members

        #region Ctor/Dtor

        /// <summary>
        /// The patterns use '-' between time parts because they also appear inside table names;
        /// GetTableCreationDate swaps them back to ':' before parsing.
        /// </summary>
        static DBUtils()
        {
            // Build date time format info for maintenance purposes
            maintenanceDateTimeFormatInfo_ = new DateTimeFormatInfo();
            maintenanceDateTimeFormatInfo_.ShortDatePattern = MaintenanceDatePattern;
            maintenanceDateTimeFormatInfo_.ShortTimePattern = MaintenanceTimePattern;
            maintenanceDateTimeFormatInfo_.LongTimePattern = MaintenanceTimePattern;
        }

        #endregion //Ctor/Dtor

        #region Public Methods

        /// <summary>
        /// Every table should be dumped using this method. This method will take into account the client version 
        /// for backward compatiblity. This method must be used and not the other overloaded method.
        /// </summary>
        public static void WriteXml(DBManager dbManager, string tableName, ISelectFilterProvider[] filterProviders, IOfflineFilterProvider[] offlineFilterProviders, StreamWriter streamWriter, Tracer tracer)
        {
            ArgumentGuard.NotNull(dbManager, "dbManager");
            ArgumentGuard.NotNullOrEmpty(tableName, "tableName");
            ArgumentGuard.NotNull(streamWriter, "streamWriter");
            ArgumentGuard.NotNull(tracer, "tracer");

            // Without view filters the table is exported in full, though the offline filters are
            // still passed on.
            if ((null == filterProviders) || (0 == filterProviders.Length))
            {
                DBExportImportUtils.WriteXml(dbManager, tableName, null, null, offlineFilterProviders, streamWriter, tracer);
                return;
            }

            string[] columnNames = null;
            IList nonFullColumnNames = new ArrayList();

            // iterate over the filters and build up an array of columns to select.
            foreach (ISelectFilterProvider filerProvider in filterProviders)
            {
                string[] providerColumns = filerProvider.GetColumnNames();

                // One provider with an empty column list gives full column access to every
                // provider, so the loop stops and the column list is left empty.
                if (0 == providerColumns.Length)
                {
                    // client view -> full access. bind with no column list
                    columnNames = new string[0];
                    break;
                }

                // Other providers' columns are merged without duplicates, keeping first-seen
                // order.
                foreach (string columnName in providerColumns)
                {
                    if (!nonFullColumnNames.Contains(columnName))
                    {
                        nonFullColumnNames.Add(columnName);
                    }
                }
            }

            if (null == columnNames)
            {
                columnNames = new string[nonFullColumnNames.Count];

                for (int index = 0; index < nonFullColumnNames.Count; index++)
                {
                    columnNames[index] = (string)nonFullColumnNames[index];
                }
            }

            IPredicate whereClause = null;
            IQueryBuilder queryBuilder = dbManager.QueryBuilder;

            // iterate over all view filters and OR their WHERE clauses.
            foreach (ISelectFilterProvider filterProvider in filterProviders)
            {
                // Filters are OR-ed, so a row shows up if any view allows it. A provider returning
                // null before any filter is set is skipped; a null after that is ignored.
                if (null == whereClause)
                {
                    whereClause = filterProvider.GetFilter();
                }
                else
                {
                    IPredicate filerProviderWhereClause = filterProvider.GetFilter();

                    if (null != filerProviderWhereClause)
                    {
                        whereClause = queryBuilder.BinaryPred(BinOperators.Or, whereClause, filerProviderWhereClause);
                    }
                }
            }

            // No provider gave a filter, so the predicate 1 = 0 is used, which matches no rows.
            if (null == whereClause)
            {
                // return all rows
                whereClause = queryBuilder.BinaryPred(BinOperators.Equals, queryBuilder.Value(1), queryBuilder.Value(0));
            }

            DBExportImportUtils.WriteXml(dbManager, tableName, columnNames, whereClause, offlineFilterProviders, streamWriter, tracer);
        }

        /// <summary>
        /// This method dumps the whole table, without column list or filters.
        /// </summary>
        public static void WriteXml(DBManager dbManager, string tableName, StreamWriter streamWriter)
        {
            ArgumentGuard.NotNull(dbManager, "dbManager");
            ArgumentGuard.NotNullOrEmpty(tableName, "tableName");
            ArgumentGuard.NotNull(streamWriter, "streamWriter");

            DBExportImportUtils.WriteXml(dbManager, tableName, null, null, null, streamWriter, TracerFactory.GetTracer(typeof(DBUtils)));
        }

        /// <summary>
        /// Joins the file's lines with no separator and sends them in batches kept under
        /// MaxQueryLength. A batch is cut only at a line boundary, so a single line longer than the
        /// limit is still sent whole.
        /// </summary>
        public static void ExecuteDumpFile(DBManager dbMgr, string filePath)
        {
            using (StreamReader reader = new StreamReader(filePath))
            {
                string line = reader.ReadLine();

                StringBuilder buffer = new StringBuilder();

                while (line != null)
                {
                    // Flushes before appending the line that would reach the limit. For example,
                    // with a limit of 100, a buffer of 90 and a line of 10, the 90 characters are
                    // sent first.
                    if (buffer.Length > 0 && buffer.Length + line.Length >= dbMgr.DBInfo.MaxQueryLength)
                    {
                        dbMgr.ExecuteNonQuery(buffer.ToString());
                        buffer = new StringBuilder();
                    }
                    buffer.Append(line);
                    line = reader.ReadLine();
                }

                if (buffer.Length > 0)
                {
                    dbMgr.ExecuteNonQuery(buffer.ToString());
                }
            }
        }

        #endregion //Public methods

        #region Public properties

        public static DateTimeFormatInfo MaintenanceDateTimeFormatInfo
        {
            get { return maintenanceDateTimeFormatInfo_; }
        }

        #endregion //Public properties

        #region Public types

        public enum TableTypes
        {
            Client = 0,
            File = 1,
            Server = 2
        }

        #endregion //Public types

        #region Db Functions

        #region "Create Functions"

        /// <summary>
        /// This method creates a new empty database with the given schema name.
        /// </summary>
        /// <param name="dbInfo">The DB connection details for configuration db connections.</param>
        /// <param name="tracer">The Tracer </param>
        public static void CreateEmptySchema(DBInfo dbInfo, Tracer tracer, string schemaName)
        {
            if (null == dbInfo)
            {
                throw new ArgumentNullException("dbInfo");
            }

            if (null == schemaName)
            {
                throw new ArgumentNullException("schemaName");
            }

            if (0 == schemaName.Length)
            {
                throw new ArgumentNullException("schemaName");
            }

            IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, dbInfo);
            DBManager dbManager = new DBManager(dbProvider, tracer);

            // Get the create schema script according to the dll provider.
            // Currently use hard coded scripts in order to avoide any passing of parameters other then the DB connection details and the schema name being created.
            // The scripts are built according to the scripts sqlserver management studio generates when you manually create a new database.
            string newSchemaScript = string.Empty;
            switch (dbInfo.DBProvider)
            {
                case DBProviders.MSSql:
                    {
                        // One pass replaces N'$$ with an escaped string literal and [$$] with an
                        // escaped bracketed identifier. The N'$$_log names keep their suffix, so
                        // they become the name plus _log.
                        newSchemaScript = Regex.Replace(MsSqlCreateSchemaScriptFormat,
                            "N'" + Regex.Escape(MsSqlSchemaNamePlaceHolder) + @"|\[" + Regex.Escape(MsSqlSchemaNamePlaceHolder) + @"\]",
                            match => match.Value.StartsWith("N'")
                                ? "N'" + EscapeMsSqlLiteral_(schemaName)
                                : "[" + EscapeMsSqlIdentifier_(schemaName) + "]");
                    }
                    break;

                case DBProviders.PostgreSql:
                    {
                        // PostgreSQL names go in unquoted, so only letters, digits, underscores
                        // and '$' are let through, and the first character must be a letter or
                        // underscore.
                        EnsurePlainIdentifier_(schemaName);
                        newSchemaScript = string.Format("CREATE DATABASE {0}", schemaName);
                    }
                    break;

                case DBProviders.MySql:
                    newSchemaScript = string.Format("CREATE DATABASE {0} CHARACTER SET utf8mb4", QuoteMySqlIdentifier_(schemaName));
                    break;
            }

            dbManager.Connect();

            try
            {
                dbManager.ExecuteNonQuery(newSchemaScript);
            }
            finally
            {
                dbManager.Disconnect();
            }

        }
        #endregion

        #region "Delete Functions"

        /// <summary>
        /// This method drops the database named in the given connection details.
        /// </summary>
        /// <param name="dbInfo">The DB connection details for configuration db connections.</param>
        /// <param name="tracer">The Tracer </param>
        public static void DeleteEmptySchema(DBInfo dbInfo, Tracer tracer)
        {
            DBInfo newDBInfo = new DBInfo(dbInfo.User, dbInfo.Password, dbInfo.Domain, dbInfo.DBHost, string.Empty, dbInfo.Port, dbInfo.MaxQueryLength, dbInfo.DBProvider, dbInfo.External, dbInfo.ServiceName);

           DeleteEmptySchema(newDBInfo, tracer, dbInfo.DBName);
        }

        /// <summary>
        /// This method drops the database with the given schema name, if it exists.
        /// </summary>
        /// <param name="dbInfo">The DB connection details for configuration db connections.</param>
        /// <param name="tracer">The Tracer </param>
        public static void DeleteEmptySchema(DBInfo dbInfo, Tracer tracer, string schemaName)
        {
            if (null == dbInfo)
            {
                throw new ArgumentNullException("dbInfo");
            }

            if (null == schemaName)
            {
                throw new ArgumentNullException("schemaName");
            }

            if (0 == schemaName.Length)
            {
                throw new ArgumentNullException("schemaName");
            }

            IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, dbInfo);
            DBManager dbManager = new DBManager(dbProvider, tracer);

            // There is no need to drop objects one by one, just DROP the DB
            string dropSchemaScirpt = string.Empty;
            switch (dbInfo.DBProvider)
            {
                case DBProviders.MSSql:
                    {
                        // The name is escaped twice: once for the string literal in the existence
                        // check and once for the bracketed identifier being dropped.
                        dropSchemaScirpt = string.Format("IF EXISTS (SELECT name FROM master.dbo.sysdatabases WHERE name = N'{0}') DROP DATABASE [{1}]", EscapeMsSqlLiteral_(schemaName), EscapeMsSqlIdentifier_(schemaName));
                    }
                    break;

                case DBProviders.PostgreSql:
                    {
                        EnsurePlainIdentifier_(schemaName);
						dropSchemaScirpt = string.Format("DROP DATABASE IF EXISTS {0}", schemaName);
                    }
                    break;

                case DBProviders.MySql:
                    dropSchemaScirpt = string.Format("DROP DATABASE IF EXISTS {0}", QuoteMySqlIdentifier_(schemaName));
                    break;
            }

            dbManager.Connect();

            try
            {
                dbManager.ExecuteNonQuery(dropSchemaScirpt);
            }
            finally
            {
                dbManager.Disconnect();
            }
        }
        #endregion

        private static string QuoteMySqlIdentifier_(string value)
        {
            return "`" + value.Replace("`", "``") + "`";
        }

        private static string EscapeMsSqlLiteral_(string value)
        {
            return value.Replace("'", "''");
        }

        private static string EscapeMsSqlIdentifier_(string value)
        {
            return value.Replace("]", "]]");
        }

        private static void EnsurePlainIdentifier_(string value)
        {
            if (!Regex.IsMatch(value, @"^[\p{L}_][\p{L}\p{Nd}_$]*$"))
            {
                throw new ArgumentException("schemaName");
            }
        }

        #endregion //Db Functions

        /// <summary>
        /// Returns maintenance depth of database in days
        /// </summary>
        /// <param name="dbManager">Database manager</param>
        /// <param name="tableName">Table name to check for backup</param>
        /// <param name="creationDate">When was the configuration table created</param>
        /// <param name="includeLastTable">Should we return the depth of the recent table</param>
        /// <returns>Maintenance depth of database in days, Returns -1 if there is no recognized old table and includeLastTable is false, Throws exceptions when something goes wrong</returns>
        public static int GetDatabaseDepth(DBManager dbManager, string tableName, DateTime creationDate, bool includeLastTable)
        {
            int days = 0;

            if (null == dbManager)
            {
                throw new ArgumentNullException("dbManager");
            }

            if (null == tableName)
            {
                throw new ArgumentNullException("tableName");
            }

            // check for old tables
            IList tables = dbManager.ShowTables(tableName + '_', false);

            IQueryBuilder queryBuilder = dbManager.QueryBuilder;
            // Uses the database server's clock, not the local one, for the current date.
            DateTime dbDate = Convert.ToDateTime(dbManager.ExecuteScalar(queryBuilder.Select(
                new IExpression[] { queryBuilder.FuncNow() },
                null,
                null,
                null,
                null)));


            DateTime oldestTableDate;
            if (tables.Count == 0)
            {
                if (false == includeLastTable)
                {
                    return -1;
                }
                
                oldestTableDate = creationDate;
            }
            else if ((tables.Count == 1) && (false == includeLastTable))
            {
                oldestTableDate = creationDate;
            }
            else if (includeLastTable)
            {
                oldestTableDate = GetTableCreationDate(tables[0].ToString());
            }
            else
            {
                oldestTableDate = GetTableCreationDate(tables[1].ToString());
            }
            
            // The +1 counts today, so a table created today gives 1.
            days = (int)((dbDate - oldestTableDate).Days + 1); // to count today also

            return days;
        }

        /// <summary>
        /// Adds up the depth numbers encoded in the names of the table's rotated copies. Returns -1
        /// when none exist; a current table contributes its -1 to the sum.
        /// </summary>
        public static int GetTableDepthSum(DBManager dbManager, string tableName)
        {
            int sum = 0;

            if (null == dbManager)
            {
                throw new ArgumentNullException("dbManager");
            }

            if (null == tableName)
            {
                throw new ArgumentNullException("tableName");
            }

            // check for tables
            IList tables = dbManager.ShowTables(tableName + '_', false);

            if (0 == tables.Count)
            {
                return -1;
            }

            foreach (string tablename in tables)
            {
                sum += GetTableDepth_(tablename);
            }

            return sum;
        }

        /// <summary>
        /// Validate DB configuration backup file.
        /// Returns the path location of extracted file or skb file.
        /// </summary>
        /// <param name="filePath">File to validate</param>
        /// <param name="valid">True if file is valid</param>
        /// <returns>Extracted file location if exists, Throws exceptions otherwise</returns>
        public static string ValidateConfigurationBackupFile(string filePath, string validVersion, string filePassword, out bool valid, out string fileVersion)
        {
            valid = false;
            fileVersion = string.Empty;

            if (null == filePath)
            {
                throw new ArgumentException("File can not be null", "filePath");
            }

            if (false == File.Exists(filePath))
            {
                throw new SOperationAbortedException(Errors.RESOURCE_INSUFFICIENT_ACCESS_DENIED, filePath);
            }

            // .skb files are accepted as valid without any check and returned as is; no temp
            // folder is created for them.
            if (Path.GetExtension(filePath).ToLower() == ".skb")
            {
                fileVersion = "skb"; //Temporary return value - upper layers will just check if valid==true
                valid = true;
                return filePath;
            }

            // Extraction goes to a new folder that the caller owns when a folder path is returned.
            // Every failure path below deletes it before throwing.
            string tempFolder = GetTempFolder();
            Directory.CreateDirectory(tempFolder);

            try
            {
                if (string.IsNullOrEmpty(filePassword))
                {
                    CompressionUtils.ExtractZip64(filePath, tempFolder);
                }
                else
                {
                    CompressionUtils.ExtractZip64(filePath, tempFolder, "*.*", filePassword);
                }
            }
            catch (SOperationAbortedException createFolderException)
            {
                Directory.Delete(tempFolder, true);

                if ((null == createFolderException.InnerException) || (null == createFolderException.InnerException.InnerException))
                {
						throw;
                }

                // A file that is not a zip, shown by this message two exceptions deep, is treated
                // as an skb backup and accepted.
                string innerMostException = createFolderException.InnerException.InnerException.Message;
                if (innerMostException.StartsWith("The zip end header signature could not be found in the zip file."))
                {
                    fileVersion = "skb"; //Temporary return value - upper layers will just check if valid==true
                    valid = true;
                    return filePath;
                }

                throw;
            }

            string configurationDBAdminPath = Path.Combine(tempFolder, DBConstants.DBAdminConfigFileName);
            string configurationServerPath = Path.Combine(tempFolder, DBConstants.ServerConfigFileName);
            string configurationPoliciesPath = Path.Combine(tempFolder, DBConstants.PoliciesFileName);
            string versionPath = Path.Combine(tempFolder, DBConstants.VersionFileName);

            // All four core files must be present; if any is missing the archive is rejected.
            if ((File.Exists(configurationServerPath) == false) || (File.Exists(configurationDBAdminPath) == false) || (File.Exists(configurationPoliciesPath) == false) || (File.Exists(versionPath) == false))
            {
                Directory.Delete(tempFolder, true);
                throw new SOperationAbortedException(Errors.RESOURCE_INSUFFICIENT_ACCESS_DENIED);
            }

            string reportsPath = Path.Combine(tempFolder, DBConstants.ReportsFileName);
            string scheduledReportsConfigPath = Path.Combine(tempFolder, DBConstants.ScheduledReportsConfigFileName);

            // Throws FormatException if validVersion is not an integer, which leaves the temp
            // folder in place.
            int validIntVersion = Convert.ToInt32(validVersion);
            if (validIntVersion >= PluginVersion_33)
            {
                if (File.Exists(reportsPath) == false || File.Exists(scheduledReportsConfigPath) == false)
                {
                    Directory.Delete(tempFolder, true);
                    throw new SOperationAbortedException(Errors.RESOURCE_INSUFFICIENT_ACCESS_DENIED);
                }
            }

			fileVersion = File.ReadAllText(versionPath).Trim();
            // The version file is compared to validVersion as exact text after trimming, so "3300"
            // and "3300.0" do not match. On a mismatch the folder is still returned.
            valid = (fileVersion.Equals(validVersion) == true) ? true : false;
            return tempFolder;
        }

        /// <summary>
        /// Returns a temp folder path: A folder in the temp directory with a GUID name
        /// </summary>
        /// <returns>Temp folder path</returns>
        public static string GetTempFolder()
        {
            // Braced GUID folder name; retried in the unlikely case the folder already exists.
            string tempFolder = Path.GetTempPath() + Guid.NewGuid().ToString("B");

            while (Directory.Exists(tempFolder))
            {
                tempFolder = Path.GetTempPath() + Guid.NewGuid().ToString("B");
            }

            return tempFolder;
        }

        /// <summary>
        /// Expects name_yyyy-MM-dd-HH-mm-ss_depth, which is exactly three parts on '_'. The base
        /// name must therefore contain no '_'.
        /// </summary>
        public static DateTime GetTableCreationDate(string tableName)
        {
            if (null == tableName)
            {
                throw new ArgumentNullException("tableName");
            }

            string[] tableName_Date = tableName.Split('_');
            if (tableName_Date.GetLength(0) != 3)
            {
                throw new ArgumentException("tableName");
            }

            // convert time field to use ':' instead of '-'
            char[] timeDateArray = tableName_Date[1].ToCharArray();
            // Positions 13 and 16 are the dashes after the hour and the minute, so
            // "2020-01-02-03-04-05" becomes "2020-01-02-03:04:05" before parsing.
            timeDateArray[13] = ':';
            timeDateArray[16] = ':';
            tableName_Date[1] = new string(timeDateArray);

            return Convert.ToDateTime(tableName_Date[1], DBUtils.MaintenanceDateTimeFormatInfo);
        }

        /// <returns>The depth of the given table, -1 if this is the last DB configuration table.</returns>
        private static int GetTableDepth_(string tableName)
        {
            if (null == tableName)
            {
                throw new ArgumentNullException("tableName");
            }

            string[] tableNameArray = tableName.Split('_');
            if (tableNameArray.GetLength(0) != 3)
            {
                throw new ArgumentException("tableName");
            }

            /*
             * The oldest table will get a depth of 1.
             * Newer tables will have lower depth in the DB, i.e. be more accesible to users selecting maintenance depth for older days.
             * The current table will get a depth of -1, always the most accessible table will have the lowest depth.
             */
            return Convert.ToInt32(tableNameArray[2]);
        }
    }
}
