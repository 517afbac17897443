/*
 * Reads and upserts per-repository status rows (size, depth, reachability, last-update time) in a
 * table whose name is given at construction. The constructor builds every query once through the
 * DBManager's query builder, and the public methods only bind parameters and run those prepared
 * queries. Every public method takes the same named database lock before touching the table and
 * releases it in a finally block. Rows become RepositoryInfo objects through one mapping helper,
 * and the Columns enum member names serve directly as the table's column names.
 */
using System;
using System.Data;
using Caltavex.Common.Events;
using Caltavex.Utils.DB;

namespace Caltavex.Backend.Server.Events {
   public class RepositoryInfoManager {

      /// <summary>
      /// Name of the lock taken by all four public methods; the methods share it only because they
      /// all use this one constant.
      /// </summary>
      private const string UpdateLockName = "RepositoryInfoManagerLock";

      private string _repositoryInfoTableName;

      private DBManager _dbManager;
      private IQueryBuilder _builder;

      /// <summary>
      /// Built once by _CreateQueries during construction; these fields stay null until it has run,
      /// and every public method depends on them.
      /// </summary>
      private ISelect _getRepositoryIds;
      private ISelect _getRepositoryInfo;
      private IInsert _setRepositoryInfo;
      private ISelect _getAllRepositoryInfo;
      private IUpdateFromValues _updateRepositoryInfo;

      public RepositoryInfoManager(string repositoryInfoTableName, DBManager dbManager) {
         // An empty table name is rejected as well as null, because every prepared query embeds
         // this name in its FROM or target clause.
         if (repositoryInfoTableName == null || repositoryInfoTableName.Length == 0) {
            throw new ArgumentException("repositoryInfoTableName");
         }
         if (dbManager == null) {
            throw new ArgumentNullException("dbManager");
         }

         _repositoryInfoTableName = repositoryInfoTableName;

         _dbManager = dbManager;
         _builder = _dbManager.QueryBuilder;

         _CreateQueries();
      }

      public Guid[] GetRepositoryIds() {
         _dbManager.GetLock(UpdateLockName);
         try {
            DataTable repositoryIdsTable = _dbManager.Select(_getRepositoryIds);

            Guid[] ids = new Guid[repositoryIdsTable.Rows.Count];
            for (int index = 0; index < ids.Length; index++) {
               // The id column is read as text and parsed, so a value not in a GUID text form
               // throws here; the finally block still releases the lock.
               ids[index] = new Guid(Convert.ToString(repositoryIdsTable.Rows[index][Columns.RepositoryId.ToString()]));
            }
            return ids;
         } finally {
            _dbManager.ReleaseLock(UpdateLockName);
         }
      }

      public RepositoryInfo GetInfo(Guid repositoryId) {
         _dbManager.GetLock(UpdateLockName);
         try {
            IParameter[] parameters = new IParameter[] { _builder.Parameter(SqlParameters.Id, repositoryId) };
            DataTable repositoryInfoTable = _dbManager.Select(_getRepositoryInfo, parameters);
				// An unknown id yields null rather than an exception, so callers must check the
				// result.
				if (repositoryInfoTable.Rows.Count == 0) {
					return null;
				}
				return _RepositoryInfoFromRow(repositoryInfoTable.Rows[0]);
         } finally {
            _dbManager.ReleaseLock(UpdateLockName);
         }
      }

      public RepositoryInfo[] GetInfo() {
         _dbManager.GetLock(UpdateLockName);
         try {
            DataTable allRepositoryInfo = _dbManager.Select(_getAllRepositoryInfo);
            RepositoryInfo[] all = new RepositoryInfo[allRepositoryInfo.Rows.Count];
            int index = 0;
            foreach (DataRow repositoryInfoRow in allRepositoryInfo.Rows) {
               all[index] = _RepositoryInfoFromRow(repositoryInfoRow);
               index++;
            }
            return all;
         } finally {
            _dbManager.ReleaseLock(UpdateLockName);
         }
      }

      public void SetInfo(RepositoryInfo info) {
         if (info == null) {
            throw new ArgumentNullException("info");
         }
         _dbManager.GetLock(UpdateLockName);
         try {
            // The existence check and the insert or update it leads to run in one serializable
            // transaction inside the named lock, so the decision and the write are committed or
            // rolled back together.
            _dbManager.StartTransaction(IsolationLevel.Serializable);

            try {
               IParameter[] parametersForQuery = new IParameter[] { _builder.Parameter(SqlParameters.Id, info.RepositoryId) };
               DataTable repositoryInfoTable = _dbManager.Select(_getRepositoryInfo, parametersForQuery);

               // One parameter set serves both statements: the insert uses all four values, while
               // the update binds Size, Depth and IsReachable in its SET clause and Id in its
               // WHERE clause.
               IParameter[] parameters = new IParameter[]{
                     _builder.Parameter(SqlParameters.Id, info.RepositoryId),
                     _builder.Parameter(SqlParameters.Size, info.Size),
                     _builder.Parameter(SqlParameters.Depth, info.Depth),
						_builder.Parameter(SqlParameters.IsReachable, info.IsReachable),
               };

               // Inserts for a repository id with no row and updates otherwise; LastUpdated is
               // never taken from info, because both statements set it to the database's current
               // time.
               if (repositoryInfoTable.Rows.Count == 0) {
                  _dbManager.Insert(_setRepositoryInfo, parameters);
               } else {
                  _dbManager.Update(_updateRepositoryInfo, parameters);
               }

               _dbManager.Commit();
            } catch {
               _dbManager.Rollback();
               throw;
            }
         } finally {
            _dbManager.ReleaseLock(UpdateLockName);
         }
      }

      private void _CreateQueries() {
         _getRepositoryIds = _builder.Select(
               new IExpression[] {
                     _builder.ColumnName(Columns.RepositoryId.ToString()),
               },
               new IFromClause[] { 
                     _builder.FromClause(_repositoryInfoTableName),
               }, null, null, null);

         _getRepositoryInfo = _builder.Select(_builder.AllColumns,
               new IFromClause[] { 
                     _builder.FromClause(_repositoryInfoTableName),
               },
               _builder.BinaryPred(
                     BinOperators.equ,
                     _builder.ColumnName(Columns.RepositoryId.ToString()),
                     _builder.Parameter(SqlParameters.Id)
               ), null, null);

         _getAllRepositoryInfo = _builder.Select(_builder.AllColumns,
               new IFromClause[]{
                                   _builder.FromClause(_repositoryInfoTableName),
                                },
               null, null, null);

         // The order of these columns must match the parameters array below position by position,
         // with LastUpdated paired with FuncNow.
         IColumnName[] allColumns = new IColumnName[]{
               _builder.ColumnName(Columns.RepositoryId.ToString()),
               _builder.ColumnName(Columns.Size.ToString()),
               _builder.ColumnName(Columns.Depth.ToString()),
					_builder.ColumnName(Columns.IsReachable.ToString()),
               _builder.ColumnName(Columns.LastUpdated.ToString()),
         };
         IExpression[] parameters = new IExpression[]{
               _builder.Parameter(SqlParameters.Id),
               _builder.Parameter(SqlParameters.Size),
               _builder.Parameter(SqlParameters.Depth),
					_builder.Parameter(SqlParameters.IsReachable),
               _builder.FuncNow(),
         };
         _setRepositoryInfo = _builder.InsertFromValues(_repositoryInfoTableName, allColumns, parameters);

         IColumnAssignment[] updates = new IColumnAssignment[]{
               _builder.ColumnAssignment(Columns.Size.ToString(), _builder.Parameter(SqlParameters.Size)),
					_builder.ColumnAssignment(Columns.Depth.ToString(), _builder.Parameter(SqlParameters.Depth)),
               _builder.ColumnAssignment(Columns.IsReachable.ToString(), _builder.Parameter(SqlParameters.IsReachable)),
               _builder.ColumnAssignment(Columns.LastUpdated.ToString(), _builder.FuncNow()),
         };
         _updateRepositoryInfo = _builder.UpdateFromValues(_repositoryInfoTableName, updates,
               _builder.BinaryPred(BinOperators.equ,
                     _builder.ColumnName(Columns.RepositoryId.ToString()),
                     _builder.Parameter(SqlParameters.Id)));
      }

      /// <summary>
      /// Maps a row by column name, so column order in the table does not matter; a DBNull in the
      /// numeric, boolean or date columns makes its Convert call throw.
      /// </summary>
      private static RepositoryInfo _RepositoryInfoFromRow(DataRow row) {
         return new RepositoryInfo() {
            RepositoryId = new Guid(Convert.ToString(row[Columns.RepositoryId.ToString()])),
            Size = Convert.ToInt64(row[Columns.Size.ToString()]),
            Depth = Convert.ToInt32(row[Columns.Depth.ToString()]),
				IsReachable = Convert.ToBoolean(row[Columns.IsReachable.ToString()]),
            LastUpdated = Convert.ToDateTime(row[Columns.LastUpdated.ToString()]),
         };
      }

      /// <summary>
      /// Member names are turned into column names with ToString, so renaming a member renames the
      /// column in every query.
      /// </summary>
      private enum Columns {
			RepositoryId,
			Size,
			Depth,
			IsReachable,
			LastUpdated,
		}

		/// <summary>
		/// Parameter names bound by the queries; each name must be the same in the query built by
		/// _CreateQueries and in the value bound by the public methods.
		/// </summary>
		abstract class SqlParameters {
         protected SqlParameters() { }
			public static readonly string Id = "id";
			public static readonly string Size = "size";
			public static readonly string Depth = "depth";
			public static readonly string IsReachable = "isReachable";
		}
	}
}
