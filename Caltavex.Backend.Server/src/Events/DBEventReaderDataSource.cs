/*
 * Reads event rows from per-source-type tables and stores saved queries in the Queries table of a
 * database. Each fetch turns a saved Query filter, plus text or directory-object constraints, into
 * one UNION ALL with a select for each licensed source type in the filter. It wraps that union in
 * an outer select ordered by EventTimeGMT descending and pages it through a server-side cursor
 * kept in dbCursors_ between calls. The fetch methods index maxEventIds by every contained source
 * type, and the dictionary from GetMaxEventIds provides exactly that. They also accept a cursor id
 * returned by an earlier fetch to continue paging, and CloseCursor releases it. Query saves,
 * creations and deletions run in a serializable transaction under one shared named database lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Queries;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Caltavex.Backend.Server.Domain;

namespace Caltavex.Backend.Server.Events
{
	/// <summary>
	/// Implementation of the event reader data source using a DB
	/// </summary>
	[Service("EventReaderDataSource")]
	public partial class DBEventReaderDataSource : IEventReaderDataSource, IDisposable
	{
		#region Constants

		/// <summary>
		/// Table of saved queries. GetAllQueries and GetQuery read it; SaveQuery, CreateQuery,
		/// DeleteQuery and the last-viewed update on first-page fetches write it.
		/// </summary>
		private const string QUERIES_TABLE_NAME = "Queries";

		/// <summary>
		/// Name of the database-level lock taken by SaveQuery, CreateQuery and DeleteQuery, so
		/// their check-then-write steps on the Queries table do not interleave with each other.
		/// </summary>
		private const string QUERY_UPDATE_LOCK = "Updating Query Lock";
		/// <summary>
		/// Passed to GetLock. If the lock cannot be taken within this time, the operation throws
		/// QUERIES_UPDATE_LOCK_FAILED and its transaction is rolled back.
		/// </summary>
		private const int QUERY_UPDATE_LOCK_TIMEOUT = 15; // seconds

		/// <summary>
		/// Attempt limit for cursor fetches and max-id queries. With the six-second sleep after
		/// each failure, five failures cost about 30 seconds of waiting before TOO_MANY_DB_FAILURES
		/// is thrown.
		/// </summary>
		private const int FETCH_RETRY_COUNT = 5;
		private const int FETCH_RETRY_SLEEP = 6; // seconds

		/// <summary>
		/// Column used for host matching when the filter type lacks the Agent bit; HOST_COLUMN is
		/// used when that bit is set.
		/// </summary>
		private const string CLIENT_HOST_COLUMN = "ClientHost";
		private const string HOST_COLUMN = "Host";
		private const string USER_COLUMN = "User";
		/// <summary>
		/// Every outer fetch select orders by this column descending, so the newest events come
		/// first across all unioned source tables.
		/// </summary>
		private const string TIME_COLUMN = "EventTimeGMT";
		/// <summary>
		/// Capped by maxEventIds in each union branch. It is always read from the table and never
		/// replaced by a literal.
		/// </summary>
		private const string ID_COLUMN = "Id";

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tracer">tracer</param>
		/// <param name="dbManagerFactory">DB manager</param>
		/// <param name="datasourceConfig">Datasource config</param>
		public DBEventReaderDataSource(Tracer tracer, IDBManagerFactory dbManagerFactory,
			DataSourceConfig datasourceConfig) : this(tracer, dbManagerFactory, datasourceConfig, null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tracer">tracer</param>
		/// <param name="dbManagerFactory">DB manager</param>
		/// <param name="datasourceConfig">Datasource config</param>
		/// <param name="licensingInfo">licese info</param>
		public DBEventReaderDataSource(Tracer tracer, IDBManagerFactory dbManagerFactory,
			DataSourceConfig datasourceConfig, ILicensingInfo licensingInfo)
		{
			if (tracer == null)
			{
				throw new ArgumentNullException("tracer");
			}

			if (dbManagerFactory == null)
			{
				throw new ArgumentNullException("dbManagerFactory");
			}

			if (datasourceConfig == null)
			{
				throw new ArgumentNullException("datasourceConfig");
			}

			dbManagerFactory_ = dbManagerFactory;
			datasourceConfig_ = datasourceConfig;
			// licensingInfo is the only argument allowed to be null. When it is null,
			// IsLicensedSourceType_ and the inline checks treat every source type as licensed.
			licensingInfo_ = licensingInfo;
			// Cursors opened by fetch calls live here across calls until CloseCursor or Dispose.
			// The dictionary is also the lock object for every access in the fetch and close
			// paths.
			dbCursors_ = new Dictionary<object, IDbCursor>();
			tracer_ = tracer;
		}

		#region IEventReaderDataSource implementation

		/// <summary>
		/// Dispose the data source
		/// </summary>
		public void Dispose()
		{
			// Open cursors are disposed and the dictionary cleared before the manager factory is
			// disposed, so any cursor id handed out earlier is no longer registered.
			foreach (IDbCursor cursor in dbCursors_.Values)
			{
				cursor.Dispose();
			}

			dbCursors_.Clear();

			dbManagerFactory_.Dispose();
		}

		/// <summary>
		/// Read a single event
		/// </summary>
		/// <param name="id">The event id</param>
		/// <param name="type">Datasource type,</param>
		/// <returns>table with single event</returns>
		public DataTable ReadEvent(long id, DataSource.Types type)
		{
			ArgumentGuard.NotNull(id, "id");
			// The acquired manager goes back to the factory in the finally block, whether the
			// select succeeds or throws.
			DBManager manager = dbManagerFactory_.AcquireConnectedDBManager();
			// The table comes from the static Query.DatasourceConfig for the given type. The
			// result holds every column of the row whose Id equals id, or no rows if none matches.
			string tableSource = Query.DatasourceConfig[type].ReadTable;
			try
			{
				IQueryBuilder builder = manager.QueryBuilder;
				ISelect select = builder.Select(
					builder.AllColumns,
					new IFromClause[]
					{
						builder.FromClause(tableSource)
					},
					builder.BinaryPred(
						BinOperators.Equals,
						builder.ColumnName(ID_COLUMN),
						builder.Value(id)),
					null,
					null);

				return manager.Select(select);
			}
			finally
			{
				dbManagerFactory_.ReleaseDBManager(manager);
			}
		}

		/// <summary>
		/// Fetch by domain textual filter
		/// </summary>
		/// <param name="type">The Domain object type</param>
		/// <param name="name">The text search string</param>
		/// <param name="exactMatch">Should partial matching be skipped?</param>
		/// <param name="enableMultipleValues">Should spilt to sub texts before search</param>
		/// <param name="filter">custom query filter</param>
		/// <param name="offset">Events starting offset index</param>
		/// <param name="count">Number of desired events</param>
		/// <param name="maxEventIds">for each source type, ids of the max event</param>
		/// <param name="cursorId">Cursor Id</param>
		/// <param name="nextCursorId">Returned cursor Id</param>
		/// <param name="hasMoreRows">If there are more rows</param>
		/// <returns>The relevant events</returns>
		public DataTable FetchByName(DirectoryObject.ObjectType type,
			string name, bool exactMatch, bool enableMultipleValues, Query filter, ulong offset, ulong count,
			Dictionary<DataSource.Types, ulong?> maxEventIds, object cursorId, out object nextCursorId, out bool hasMoreRows)
		{
			ArgumentGuard.NotNull(filter);
			ArgumentGuard.NotNull(filter.Body);

			object nextCursor = null;
			bool hasMore = false;

			// C# does not allow out parameters inside an anonymous method. The cursor id and
			// more-rows flag are therefore captured in the locals above and copied out after
			// ExecuteDBMethod returns. The delegate receives the manager and builder from the
			// factory.
			DataTable res = dbManagerFactory_.ExecuteDBMethod(
				delegate(DBManager dbManager, IQueryBuilder builder)
				{
					// When the filter type includes any Agent bit, the text predicate is matched
					// against Host; otherwise it is matched against ClientHost.
					string hostColumn = (filter.Type & DataSource.Types.Agent) > 0 ? HOST_COLUMN : CLIENT_HOST_COLUMN;

					// Builds the name predicate according to the directory object type. A null
					// result is handled below as no text constraint, leaving only the saved
					// filter's predicate.
					IPredicate innerPredicate = CreateTextFilterPredicate_(builder, hostColumn, type, name, exactMatch, enableMultipleValues);

					IPredicate unionPredicate;
					if (innerPredicate != null)
					{
						// Example: name "srv" with type Computer and filter predicate P gives
						// (host matched against the search strings of srv AND host present in
						// Computers) AND P inside every union branch.
						unionPredicate = builder.BinaryPred(BinOperators.And, innerPredicate, filter.ToPredicate(builder));
					}
					else
					{
						unionPredicate = filter.ToPredicate(builder);
					}

					// Each licensed source table becomes one branch of the union with this
					// predicate, plus an Id cap when maxEventIds holds a value for that type.
					ISelect unionSelect = GetSourceTypesUnionSelect_(filter, maxEventIds, builder, unionPredicate);

					// The outer select wraps the union as innerTable so that one ORDER BY covers
					// all branches. The Sorted hint on Time is added only for default queries.
					ISelect allSelect = builder.Select(
						builder.AllColumns,
						new IFromClause[] {builder.FromClause(unionSelect, "innerTable")},
						null,
						new IOrderBy[] { builder.OrderBy(builder.ColumnName(TIME_COLUMN), SortTypes.Desc)},
						null,
						filter.IsDefault ? DBHint.CreateWithValue(DBProviders.All, DBHint.Hints.Sorted, "Time") : null
					);

					// A null cursorId opens and registers a new cursor. Otherwise the stored
					// cursor gets this select as its new query before rows from offset to offset
					// plus count are fetched.
					DataTable table = FetchDataViaCursor_(offset, count, cursorId, dbManager, allSelect, out nextCursor, out hasMore);

					// Only the first page of a non-offline query stamps LastViewedDateTimeGMT, so
					// paging deeper does not update the Queries row again. The update runs on the
					// same manager as the fetch.
					if (offset == 0 && !filter.IsOffline)
					{
						UpdateLastViewedDate_(filter, dbManager, builder); 
					}
					return table;
				}
			);

			nextCursorId = nextCursor;
			hasMoreRows = hasMore;

			return res;
		}

		/// <summary>
		/// Fetch by domain OU filter
		/// </summary>
		/// <param name="type">The Domain Object Type</param>
		/// <param name="organizationalUnits">list of Domain Object OU PKs</param>
		/// <param name="filter">custom query filter</param>
		/// <param name="offset">Events starting offset index</param>
		/// <param name="count">Number of desired events</param>
		/// <param name="maxEventIds">for each source type, ids of the max event</param>
		/// <param name="cursorId">Cursor Id</param>
		/// <param name="nextCursorId">Returned cursor Id</param>
		/// <param name="hasMoreRows">If there are more rows</param>
		/// <returns>The relevant events</returns>
		public DataTable FetchByOU(DirectoryObject.ObjectType type, List<uint> organizationalUnits, Query filter, ulong offset, ulong count,
			Dictionary<DataSource.Types, ulong?> maxEventIds, object cursorId, out object nextCursorId, out bool hasMoreRows)
		{
			ArgumentGuard.NotNull(filter);
			ArgumentGuard.NotNull(filter.Body);

			object nextCursor = null;
			bool hasMore = false;

			DataTable res = dbManagerFactory_.ExecuteDBMethod(
				delegate(DBManager dbManager, IQueryBuilder builder)
				{
					string hostColumn = (filter.Type & DataSource.Types.Agent) > 0 ? HOST_COLUMN : CLIENT_HOST_COLUMN;

					// Unlike FetchByName, no text predicate is added here. The union carries only
					// the saved filter's predicate and the Id caps.
					ISelect unionSelect = GetSourceTypesUnionSelect_(filter, maxEventIds, builder, filter.ToPredicate(builder));

					IPredicate domainObjectPredicate = null;
					// Agent log does not have domain OU info, so it cannot be filtered by domainObjectPredicate
					if ((filter.Type & DataSource.Types.Agent) <= 0)
					{
						// This branch runs only without the Agent bit, so hostColumn is always
						// ClientHost here, the same column the OU sets are matched against.
						domainObjectPredicate = CreateDomainObjectsFilterPredicateByPks_(builder, hostColumn,
							type, organizationalUnits);
					}

					// The directory-object predicate goes on the outer select over innerTable
					// rather than into each branch, so it works on the union's column names.
					// Without one, the outer select adds no filter.
					ISelect allSelect = builder.Select(
						builder.AllColumns,
						new IFromClause[] { builder.FromClause(unionSelect, "innerTable") },
						domainObjectPredicate,
						new IOrderBy[] { builder.OrderBy(builder.ColumnName(TIME_COLUMN), SortTypes.Desc) },
						null,
						filter.IsDefault ? DBHint.CreateWithValue(DBProviders.All, DBHint.Hints.Sorted, "Time") : null
					);

					DataTable table = FetchDataViaCursor_(offset, count, cursorId, dbManager, allSelect, out nextCursor, out hasMore);

					if (offset == 0 && !filter.IsOffline)
					{
						UpdateLastViewedDate_(filter, dbManager, builder);
					}

					return table;
				}
			);

			nextCursorId = nextCursor;
			hasMoreRows = hasMore;

			return res;
		}

		/// <summary>
		/// Fetch by filter
		/// </summary>
		/// <param name="hostTextFilter">host text filter</param>
		/// <param name="userTextFilter">user text filter</param>
		/// <param name="textFilterExactMatch">Should partial matching be skipped?</param>
		/// <param name="textFilterEnableMultipleValues">Should spilt to sub texts before search</param>
		/// <param name="users">list of User Object PKs</param>
		/// <param name="userOrgUnits">list of User Object OU PKs</param>
		/// <param name="hosts">list of Host Object PKs</param>
		/// <param name="hostOrgUnits">list of Host Object OU PKs</param>
		/// <param name="filter">custom query filter</param>
		/// <param name="offset">Events starting offset index</param>
		/// <param name="count">Number of desired events</param>
		/// <param name="maxEventIds">for each source type, ids of the max event</param>
		/// <param name="cursorId">Cursor Id</param>
		/// <param name="nextCursorId">Returned cursor Id</param>
		/// <param name="hasMoreRows">If there are more rows</param>
		/// <returns>The relevant events</returns>
		public DataTable Fetch(string hostTextFilter, string userTextFilter, bool textFilterExactMatch, bool textFilterEnableMultipleValues, 
			List<uint> users, List<uint> userOrgUnits, List<uint> hosts, List<uint> hostOrgUnits, Query filter, ulong offset,
			ulong count, Dictionary<DataSource.Types, ulong?> maxEventIds, object cursorId, out object nextCursorId, out bool hasMoreRows)
		{
			// Unlike the other fetch methods, a missing filter or body is reported as
			// SOperationAbortedException with ARGUMENT_NULL rather than through ArgumentGuard.
			if (filter == null || filter.Body == null)
			{
				throw new SOperationAbortedException(Errors.ARGUMENT_NULL);
			}

			// Fetch acquires its own manager instead of using ExecuteDBMethod, so it can assign
			// its out parameters directly. It builds the same union, cursor handling and
			// last-viewed update inline, and the manager goes back to the factory in finally.
			DBManager manager = dbManagerFactory_.AcquireConnectedDBManager();

			try
			{
				IQueryBuilder builder = manager.QueryBuilder;
				
				string hostColumn = (filter.Type & DataSource.Types.Agent) > 0 ? HOST_COLUMN : CLIENT_HOST_COLUMN;

				// Host and user text filters are each optional. When both are given, both must
				// match, and the host must also exist in the Computers table.
				IPredicate innerPredicate = CreateTextFilterPredicate_(builder, hostColumn, hostTextFilter, userTextFilter, 
					textFilterExactMatch, textFilterEnableMultipleValues);

				IPredicate unionPredicate;
				if (innerPredicate != null)
				{
					unionPredicate = builder.BinaryPred(BinOperators.And, innerPredicate, filter.ToPredicate(builder));
				}
				else
				{
					unionPredicate = filter.ToPredicate(builder);
				}

				// Capacity is the count of contained types. Unlicensed types are skipped below, so
				// the list can end up shorter.
				List<ISelect> sourceTypesSelects = new List<ISelect>(DataSource.GetContainedTypesCount(filter.Type));

				foreach (DataSource.Types sourceType in DataSource.GetContainedTypes(filter.Type))
				{
					// Same test as IsLicensedSourceType_. A null licensingInfo_ licenses every
					// type; otherwise any enabled feature that shares a bit with the type's
					// RequiredFeature licenses it.
					bool isLicenced = false;
					if (licensingInfo_ == null)
					{
						isLicenced = true;
					}
					else
					{
						ICollection<ApplicationFeatures> enabledFeatures =
							ListUtils.GetEnumList<ApplicationFeatures>(licensingInfo_.GetEnabledFeatures());

						foreach (ApplicationFeatures enabledFeature in enabledFeatures)
						{
							if ((enabledFeature&datasourceConfig_[sourceType].RequiredFeature) != 0)
							{
								isLicenced = true;
								break;
							}
							
						}
					}

					if (isLicenced)
					{
						// The constant source type comes first as dataSourceType, so each outer
						// row tells which table it came from.
						ArrayList columns = new ArrayList();
						columns.Add(builder.ColumnExpression(builder.Value((ulong) sourceType), "dataSourceType"));

						// Columns come from the filter's whole type mask, not from the single
						// source type, so every branch lists the same columns. A column without
						// Metadata, other than Id, is selected as the literal text of its own name
						// instead of being read from the table.
						foreach (DataSourceColumn column in Query.DatasourceConfig[filter.Type])
						{
							if (string.IsNullOrEmpty(column.Metadata) && column.Name != ID_COLUMN)
							{
								columns.Add(builder.ColumnExpression(builder.Value(column.Name), column.Name));
							}
							else
							{
								columns.Add(builder.ColumnName(column.Name));
							}
						}

						IPredicate sourceTypesSelectPred;
						// Same rule as GetSourceTypesUnionSelect_: maxEventIds needs an entry for
						// every contained source type, and a value turns the select into "Id
						// at most max".
						if (maxEventIds[sourceType].HasValue)
						{
							sourceTypesSelectPred = builder.BinaryPred(BinOperators.And, unionPredicate,
								builder.BinaryPred(BinOperators.LessOrEqual,
									builder.ColumnName(ID_COLUMN),
									builder.Value(maxEventIds[sourceType])));
						}
						else
						{
							sourceTypesSelectPred = unionPredicate;
						}
					
						ISelect sourceTypesSelect = builder.Select(
							columns,
							new IFromClause[]
							{
								builder.FromClause(Query.DatasourceConfig[sourceType].ReadTable)
							},
							sourceTypesSelectPred,
							null,
							null);

						sourceTypesSelects.Add(sourceTypesSelect);
					}
				}

				// At least one contained source type must be licensed. With none, the list is
				// empty and indexing it throws ArgumentOutOfRangeException.
				ISelect unions = sourceTypesSelects[0];

				if (sourceTypesSelects.Count > 1)
				{
					// Each later branch is put in front of the accumulated union. Branch order
					// does not matter, because the outer select sorts by EventTimeGMT.
					for (int i = 1; i < sourceTypesSelects.Count; i++)
					{
						unions = builder.UnionAll(sourceTypesSelects[i], unions);
					}
				}

				// Directory-object filters are OR-combined, so a row passes if it matches any
				// given host, host OU, user or user OU set. Here they are applied even when the
				// filter includes Agent.
				IPredicate domainObjectPredicate = CreateDomainObjectsFilterPredicate_(builder, hostColumn, hosts, users, 
					hostOrgUnits, userOrgUnits);

				ISelect allSelect = builder.Select(
					builder.AllColumns,
					new IFromClause[] { builder.FromClause(unions, "innerTable") },
					domainObjectPredicate,
					new IOrderBy[] { builder.OrderBy(builder.ColumnName(TIME_COLUMN), SortTypes.Desc) },
					null,
					filter.IsDefault ? DBHint.CreateWithValue(DBProviders.All, DBHint.Hints.Sorted, "Time") : null
				);

				IDbCursor orgCursor = null;

				// Same cursor rules as FetchDataViaCursor_: a null id opens and registers a new
				// cursor, and any other id must already be registered.
				if (cursorId == null)
				{
					orgCursor = manager.CreateDbCursor();
					lock (dbCursors_)
					{
						dbCursors_.Add(orgCursor.Id, orgCursor);
					}
				}
				else
				{
					lock (dbCursors_)
					{
						if (dbCursors_.ContainsKey(cursorId))
						{
							orgCursor = dbCursors_[cursorId];
						}
					}
				}

				if (orgCursor == null)
				{
					throw new SOperationAbortedException(Errors.FETCH_INVALID_CURSOR, "Invalid cursorId : {0}", cursorId.ToString());
				}

				// The cursor's query is replaced on every call, so a continued cursor always runs
				// the select built from this call's arguments.
				orgCursor.Query = allSelect;
				nextCursorId = orgCursor.Id;

				// Up to FETCH_RETRY_COUNT attempts, with a six-second pause after each failure.
				DataTable table = FetchFromCursor_(orgCursor, offset, count, out hasMoreRows);

				// Same first-page last-viewed update as UpdateLastViewedDate_, written inline
				// against this method's manager.
				if (offset == 0 && !filter.IsOffline)
				{
					IColumnAssignment[] assignments = new IColumnAssignment[]
						{
							builder.ColumnAssignment(QueriesTableColumns.LastViewedDateTimeGMT.ToString(),
													 builder.FuncNowGMT())
						};

					IUpdateFromValues update = builder.UpdateFromValues(
						QUERIES_TABLE_NAME,
						assignments,
						builder.BinaryPred(
							BinOperators.Equals,
							builder.ColumnName(QueriesTableColumns.Id.ToString()),
							builder.Value(filter.Id)));

					manager.Update(update);
				}

				return table;
			}
			finally
			{
				dbManagerFactory_.ReleaseDBManager(manager);
			}
		}

		/// <summary>
		/// Get the max Event Id for all queries
		/// </summary>
		/// <param name="query">The query</param>
		/// <returns>The max id for each query type</returns>
		public Dictionary<DataSource.Types, ulong?> GetMaxEventIds(Query query)
		{
			// Takes a snapshot of the highest Id in each source table. When passed back to the
			// fetch methods, it keeps rows inserted later out of the pages read against that
			// snapshot.
			if (query == null || query.Body == null)
			{
				throw new SOperationAbortedException(Errors.ARGUMENT_NULL);
			}

			DBManager dbManager = dbManagerFactory_.AcquireConnectedDBManager();
			// The result gets one entry for every contained source type, null for unlicensed or
			// empty tables, so the fetch methods can index it by any contained type without a
			// missing key.
			Dictionary<DataSource.Types, ulong?> types =
				new Dictionary<DataSource.Types, ulong?>(DataSource.GetContainedTypesCount(query.Type));

			try
			{
				IQueryBuilder builder = dbManager.QueryBuilder;

				// A single SELECT MAX(Id) is built once around this from clause. The loop below
				// swaps in the real table before each execution.
				IFromTable tableClause = builder.FromClause(string.Empty);

				ISelect subSelect = builder.Select(
					new IExpression[]
						{
							builder.FuncMax(builder.ColumnName(ID_COLUMN))
						},
					new IFromClause[]
						{
							tableClause
						},
					null,
					null,
					null);
				// The retry counter is declared outside the loop, so the FETCH_RETRY_COUNT
				// attempts form one budget shared by all source types in this call. Once the
				// counter reaches the limit, the next type gets no attempt and the call throws
				// TOO_MANY_DB_FAILURES.
				int i = 0;

				foreach (DataSource.Types sourceType in DataSource.GetContainedTypes(query.Type))
				{
					bool isLicenced = false;
					if (licensingInfo_ == null)
					{
						isLicenced = true;
					}
					else
					{
						ICollection<ApplicationFeatures> enabledFeatures =
							ListUtils.GetEnumList<ApplicationFeatures>(licensingInfo_.GetEnabledFeatures());

						foreach (ApplicationFeatures enabledFeature in enabledFeatures)
						{
							if ((enabledFeature & datasourceConfig_[sourceType].RequiredFeature) != 0)
							{
								isLicenced = true;
								break;
							}	
						}
					}

					if (!isLicenced)
					{
						// If a source inside the mask is not licensed it's not an error. We want to return
						// the event IDs of th sources that are licensed.
						types[sourceType] = null;
						continue;
					}

					string table = Query.DatasourceConfig[sourceType].ReadTable;

					// change the from clause table to the relevant table
					tableClause.Table = builder.TableName(table);

					object res = null;
					bool queryCompleted = false;

					while (i < FETCH_RETRY_COUNT && !queryCompleted)
					{
						try
						{
							res = dbManager.ExecuteScalar(subSelect);
							queryCompleted = true;
						}
						catch (Exception e)
						{
							// ++i counts the failure before it is traced, so the first retry is
							// logged as #1. The thread then sleeps six seconds before the next
							// attempt.
							tracer_.Warning(e, "Failed retrieving max event id, retry #{0}", ++i);
							System.Threading.Thread.Sleep(FETCH_RETRY_SLEEP * 1000);
						}
					}

					if (!queryCompleted)
					{
						throw new SOperationAbortedException(Errors.TOO_MANY_DB_FAILURES);
					}

					// MAX over an empty table yields DBNull, which is stored as null, so the fetch
					// methods add no Id cap for that type.
					if (res == null || res is DBNull)
					{
						types[sourceType] = null;
					}
					else
					{
						types[sourceType] = Convert.ToUInt64(res);
					}
				}

				return types;
			}
			catch (Exception e)
			{
				(tracer_).Error(e);
				// Every failure, including TOO_MANY_DB_FAILURES, is traced as an error and
				// rethrown unchanged. The finally block still releases the manager.
				throw;
			}
			finally
			{
				dbManagerFactory_.ReleaseDBManager(dbManager);
			}
		}

		/// <summary>
		/// Get all of the queries 
		/// </summary>
		/// <param name="getBody">Whether to get query bodies. If this is false, queries will have no bodies.</param>
		/// <returns>All saved queries</returns>
		public Query[] GetAllQueries(bool getBody)
		{
			DBManager manager = dbManagerFactory_.AcquireConnectedDBManager();
			try
			{
				IQueryBuilder builder = manager.QueryBuilder;
				// The QueryXml column is appended only when getBody is true, and
				// CreateQueryFromDataRow_ reads it only in that case, so the two uses of the flag
				// must match.
				ArrayList columns = new ArrayList(new IExpression[]
						{
							builder.ColumnName(QueriesTableColumns.Id.ToString()),
							builder.ColumnName(QueriesTableColumns.Type.ToString()),
							builder.ColumnName(QueriesTableColumns.Name.ToString()),
							builder.ColumnName(QueriesTableColumns.CreatedBy.ToString()),
							builder.ColumnName(QueriesTableColumns.LastModifiedDateTimeGMT.ToString()),
							builder.ColumnName(QueriesTableColumns.LastViewedDateTimeGMT.ToString()),
							builder.ColumnName(QueriesTableColumns.Description.ToString()),
							builder.ColumnName(QueriesTableColumns.Mutable.ToString()),
							builder.ColumnName(QueriesTableColumns.Default.ToString())
						});
				if (getBody)
				{
					columns.Add(builder.ColumnName(QueriesTableColumns.QueryXml.ToString()));
				}
				ISelect select = builder.Select(columns,
						new IFromClause[]
						{
							builder.FromClause(QUERIES_TABLE_NAME)
						},
						null,
						null,
						null
					);
				DataTable table = manager.Select(select);

				// When there are no saved queries the method returns null rather than an empty
				// array.
				if (table.Rows.Count == 0)
				{
					return null;
				}

				ArrayList queryList = new ArrayList();

				foreach (DataRow row in table.Rows)
				{
					try
					{
						// A row that fails to convert is traced and skipped, so the array can hold
						// fewer queries than the table has rows.
						queryList.Add(CreateQueryFromDataRow_(row, getBody));
					}
					catch (Exception exception)
					{
						tracer_.Warning(exception, "Got corrupted query");
					}
				}

				Query[] queries = new Query[queryList.Count];
				queryList.CopyTo(queries);
				return queries;
			}
			finally
			{
				dbManagerFactory_.ReleaseDBManager(manager);
			}
		}

		/// <summary>
		/// Get queryId relevant query.
		/// </summary>
		/// <param name="queryId">Query Id</param>
		/// <param name="getBody">Whether to get query bodies. If this is false, queries will have no bodies.</param>
		/// <returns>The relevant query</returns>
		public Query GetQuery(long queryId, bool getBody)
		{
			DBManager manager = dbManagerFactory_.AcquireConnectedDBManager();
			try
			{
				IQueryBuilder builder = manager.QueryBuilder;
				ArrayList columns = new ArrayList(new IExpression[]
						{
							builder.ColumnName(QueriesTableColumns.Id.ToString()),
							builder.ColumnName(QueriesTableColumns.Type.ToString()),
							builder.ColumnName(QueriesTableColumns.Name.ToString()),
							builder.ColumnName(QueriesTableColumns.CreatedBy.ToString()),
							builder.ColumnName(QueriesTableColumns.LastModifiedDateTimeGMT.ToString()),
							builder.ColumnName(QueriesTableColumns.LastViewedDateTimeGMT.ToString()),
							builder.ColumnName(QueriesTableColumns.Description.ToString()),
							builder.ColumnName(QueriesTableColumns.Mutable.ToString()),
							builder.ColumnName(QueriesTableColumns.Default.ToString())
						});
				if (getBody)
				{
					columns.Add(builder.ColumnName(QueriesTableColumns.QueryXml.ToString()));
				}
				ISelect select = builder.Select(columns,
						new IFromClause[]
						{
							builder.FromClause(QUERIES_TABLE_NAME)
						},
						builder.BinaryPred(BinOperators.Equals,
										   builder.ColumnName(QueriesTableColumns.Id.ToString()),
										   builder.Value(queryId)),
						null,
						null
					);
				DataTable table = manager.Select(select);
				
				// An unknown id gives null.
				if (table.Rows.Count == 0)
				{
					return null;
				}

				return CreateQueryFromDataRow_(table.Rows[0], getBody);
			}
			finally
			{
				dbManagerFactory_.ReleaseDBManager(manager);
			}
		}

		/// <summary>
		/// Save a query. If a query with the same name exists it'll be overwritten.
		/// </summary>
		/// <param name="query">The query to save</param>
		/// <param name="force">Overwrite if query exists</param>
		/// <returns>saved query</returns>
		public Query SaveQuery(Query query, bool force)
		{
			bool lockAcquired = false;
			// Offline queries are refused before any database work, with the same error that is
			// used for a missing query id.
			if (query.IsOffline)
			{
				throw new SOperationAbortedException(Errors.QUERIES_QUERY_ID_NOT_FOUND);
			}

			DBManager manager = dbManagerFactory_.AcquireConnectedDBManager();
			try
			{
				IQueryBuilder builder = manager.QueryBuilder;

				// Serializable isolation plus the named lock keep the name check, delete, update
				// and read-back together against CreateQuery and DeleteQuery, which take the same
				// lock.
				manager.StartTransaction(IsolationLevel.Serializable);
				try
				{
					// get lock
					if (!manager.GetLock(QUERY_UPDATE_LOCK, QUERY_UPDATE_LOCK_TIMEOUT))
					{
						throw new SOperationAbortedException(Errors.QUERIES_UPDATE_LOCK_FAILED);
					}

					// Set only after GetLock succeeds, so the finally block releases the lock only
					// when this call holds it. The release happens after Commit or Rollback.
					lockAcquired = true;

					// check for query with the same name but different id (should never occur but cannot trust UI)
					IPredicate predicate = builder.BinaryPred(BinOperators.And,
										builder.BinaryPred(BinOperators.Equals,
														   builder.ColumnName(QueriesTableColumns.Name.ToString()),
														   builder.Value(query.Name)),
										builder.BinaryPred(BinOperators.NotEquals,
														   builder.ColumnName(QueriesTableColumns.Id.ToString()),
														   builder.Value(query.Id))
										);

					ISelect checkSelect = builder.Select(
						new IExpression[]
							{
								builder.ColumnName(QueriesTableColumns.Id.ToString()),
								builder.ColumnName(QueriesTableColumns.LastModifiedDateTimeGMT.ToString())
							},
						new IFromClause[]
							{
								builder.FromClause(QUERIES_TABLE_NAME)
							},
						predicate,
						null,
						null
					);

					// A non-null scalar means some other row already carries this name.
					bool exists = (manager.ExecuteScalar(checkSelect) != null);

					if (exists)
					{
						if (force)
						{
							// With force, every other row bearing this name is deleted so this
							// query can take the name. Without force, the save stops with
							// QUERIES_NAME_EXISTS.
							IDelete delete = builder.DeleteWhere(QUERIES_TABLE_NAME, predicate);

							manager.Delete(delete);
						}
						else
						{
							throw new SOperationAbortedException(Errors.QUERIES_NAME_EXISTS);
						}
					}

					predicate = builder.BinaryPred(BinOperators.Equals,
						builder.ColumnName(QueriesTableColumns.Id.ToString()),
						builder.Value(query.Id));
					// The update touches only the row whose Id matches. CreatedBy and
					// LastViewedDateTimeGMT keep their stored values.
					IColumnAssignment[] columnAssignments = new[]
						{
							builder.ColumnAssignment(QueriesTableColumns.Type.ToString(), 
								builder.Value(Convert.ToInt64(query.Type))),
							builder.ColumnAssignment(QueriesTableColumns.Name.ToString(),
								builder.Value(query.Name)),
							builder.ColumnAssignment(QueriesTableColumns.LastModifiedDateTimeGMT.ToString(),
								builder.FuncNowGMT()), // Set here the modified date in order to be atomic with the saving.
							builder.ColumnAssignment(QueriesTableColumns.Description.ToString(),
								builder.Value(query.Description)),
							builder.ColumnAssignment(QueriesTableColumns.Mutable.ToString(),
								builder.Value(query.Mutable)),
							builder.ColumnAssignment(QueriesTableColumns.Default.ToString(),
								builder.Value(query.Default)),
							builder.ColumnAssignment(QueriesTableColumns.QueryXml.ToString(),
								builder.Value(query.Body.ToXml().OuterXml))
						};
					IUpdateFromValues update = builder.UpdateFromValues(
						QUERIES_TABLE_NAME,
						columnAssignments,
						predicate);

					manager.Update(update);

					// get the modified date
					checkSelect.Where = predicate;
					// checkSelect now filters by Id and reads back the LastModifiedDateTimeGMT set
					// by the database. No row means no query with this Id existed, so the update
					// changed nothing.
					DataTable table = manager.Select(checkSelect);
					if (table.Rows.Count == 0)
					{
						// Probably it was deleted by the user who saved it as
						throw new SOperationAbortedException(Errors.QUERIES_QUERY_ID_NOT_FOUND);
					}
					query.LastModifiedDate = Convert.ToDateTime(table.Rows[0][QueriesTableColumns.LastModifiedDateTimeGMT.ToString()]);
					
					// The caller's query object is also changed, since its LastModifiedDate is set
					// before the copy is returned.
					manager.Commit();

					// return a copy with modification date
					return query.Copy();
				}
				catch (Exception)
				{
					// Any failure, including a lock timeout or a name clash, rolls back the
					// transaction before the exception is rethrown.
					manager.Rollback();
					throw;
				}
			}
			finally
			{
				if (lockAcquired)
				{
					manager.ReleaseLock(QUERY_UPDATE_LOCK);
				}

				dbManagerFactory_.ReleaseDBManager(manager);
			}
		}

		/// <summary>
		/// Create a new query. The query's ID is ignored; The query name will be changed if it already exists. 
		/// When force=true it will overwrite an existing query with the same name.
		/// </summary>
		/// <param name="query">The query to create</param>
		/// <param name="force">Overwrite if query with same name exists</param>
		/// <returns>created query</returns>
		public Query CreateQuery(Query query, bool force)
		{
			bool lockAcquired = false;

			DBManager manager = dbManagerFactory_.AcquireConnectedDBManager();
			try
			{
				IQueryBuilder builder = manager.QueryBuilder;

				manager.StartTransaction(IsolationLevel.Serializable);
				try
				{
					// get lock
					if (!manager.GetLock(QUERY_UPDATE_LOCK, QUERY_UPDATE_LOCK_TIMEOUT))
					{
						throw new SOperationAbortedException(Errors.QUERIES_UPDATE_LOCK_FAILED);
					}

					lockAcquired = true;

					// Unlike SaveQuery, the name check ignores Id, so any existing row with this
					// name counts.
					IPredicate predicate = builder.BinaryPred(BinOperators.Equals,
										builder.ColumnName(QueriesTableColumns.Name.ToString()),
										builder.Value(query.Name)
										);
					
					ISelect checkSelect = builder.Select(
						new IExpression[]
							{
								builder.ColumnName(QueriesTableColumns.Id.ToString()),
								builder.ColumnName(QueriesTableColumns.LastModifiedDateTimeGMT.ToString())
							},
						new IFromClause[]
							{
								builder.FromClause(QUERIES_TABLE_NAME)
							},
						predicate,
						null,
						null
					);

					bool exists = (manager.ExecuteScalar(checkSelect) != null);

					if (exists)
					{
						if (force)
						{
							// With force, every row with this name is removed before the insert.
							// Without force, the call throws QUERIES_NAME_EXISTS; the name is
							// never changed.
							IDelete delete = builder.DeleteWhere(QUERIES_TABLE_NAME, 
								builder.BinaryPred(BinOperators.Equals,
									builder.ColumnName(QueriesTableColumns.Name.ToString()),
									builder.Value(query.Name)));

							manager.Delete(delete);
						}
						else
						{
							throw new SOperationAbortedException(Errors.QUERIES_NAME_EXISTS);
						}
					}

					IColumnName[] names = new[]
						{
							builder.ColumnName(QueriesTableColumns.Type.ToString()),
							builder.ColumnName(QueriesTableColumns.Name.ToString()),
							builder.ColumnName(QueriesTableColumns.CreatedBy.ToString()),
							builder.ColumnName(QueriesTableColumns.LastModifiedDateTimeGMT.ToString()),
							builder.ColumnName(QueriesTableColumns.LastViewedDateTimeGMT.ToString()),
							builder.ColumnName(QueriesTableColumns.Description.ToString()), 
							builder.ColumnName(QueriesTableColumns.Mutable.ToString()),
							builder.ColumnName(QueriesTableColumns.Default.ToString()),
							builder.ColumnName(QueriesTableColumns.QueryXml.ToString())
						};
					// LastViewedDateTimeGMT starts at TimingUtils.DateTimeNullValue and
					// LastModifiedDateTimeGMT at the database's current GMT time. The query's own
					// Id is not written.
					IExpression[] values = new IExpression[]
						{
							builder.Value(Convert.ToInt64(query.Type)),
							builder.Value(query.Name),
							builder.Value(query.CreatedBy),
							builder.FuncNowGMT(),
							builder.Value(TimingUtils.DateTimeNullValue),
							builder.Value(query.Description),
							builder.Value(query.Mutable),
							builder.Value(query.Default),
							builder.Value(query.Body.ToXml().OuterXml)
						};
					IInsert insert = builder.InsertFromValues(QUERIES_TABLE_NAME, names, values);

					manager.Insert(insert);

					// set query Id & LastModifiedDate
					DataTable table = manager.Select(checkSelect);
					
					// Rows[0] is the new row, because the name check and the optional delete leave
					// no other row with this name inside the locked transaction.
					query.Id = Convert.ToInt64(table.Rows[0][QueriesTableColumns.Id.ToString()]);
					query.LastModifiedDate = Convert.ToDateTime(table.Rows[0][QueriesTableColumns.LastModifiedDateTimeGMT.ToString()]);

					manager.Commit();

					// return a copy with ID & modification date
					return query.Copy();
				}
				catch (Exception)
				{
					manager.Rollback();
					throw;
				}
			}
			finally
			{
				if (lockAcquired)
				{
					manager.ReleaseLock(QUERY_UPDATE_LOCK);
				}

				dbManagerFactory_.ReleaseDBManager(manager);
			}
		}

		/// <summary>
		/// Delete the relevant query
		/// </summary>
		/// <param name="queryId">Query Id</param>
		public void DeleteQuery(long queryId)
		{
			// -1 is rejected with the not-found error before any transaction is opened.
			if (queryId == -1)
			{
				throw new SOperationAbortedException(Errors.QUERIES_QUERY_ID_NOT_FOUND);
			}

			bool lockAcquired = false;

			DBManager manager = dbManagerFactory_.AcquireConnectedDBManager();
			try
			{
				IQueryBuilder builder = manager.QueryBuilder;

				manager.StartTransaction(IsolationLevel.Serializable);
				try
				{
					// get lock
					if (!manager.GetLock(QUERY_UPDATE_LOCK, QUERY_UPDATE_LOCK_TIMEOUT))
					{
						throw new SOperationAbortedException(Errors.QUERIES_UPDATE_LOCK_FAILED);
					}

					lockAcquired = true;

					IPredicate predicate = builder.BinaryPred(BinOperators.Equals,
										builder.ColumnName(QueriesTableColumns.Id.ToString()),
										builder.Value(queryId)
										);
					ISelect select = builder.Select(
						new IColumnName[]
							{
								builder.ColumnName(QueriesTableColumns.Id.ToString())
							},
						new IFromClause[]
							{
								builder.FromClause(QUERIES_TABLE_NAME)
							},
						predicate,
						null,
						null
					);

					// An id with no row throws QUERIES_QUERY_ID_NOT_FOUND, and the transaction is
					// rolled back.
					bool exists = (manager.ExecuteScalar(select) != null);

					if (!exists)
					{
						throw new SOperationAbortedException(Errors.QUERIES_QUERY_ID_NOT_FOUND);
					}

					IDelete delete = builder.DeleteWhere(QUERIES_TABLE_NAME, predicate);
					manager.Delete(delete);

					manager.Commit();
				}
				catch (Exception)
				{
					manager.Rollback();
					throw;
				}
			}
			finally
			{
				if (lockAcquired)
				{
					manager.ReleaseLock(QUERY_UPDATE_LOCK);
				}

				dbManagerFactory_.ReleaseDBManager(manager);
			}
		}

		/// <summary>
		/// Close the relevant cursor
		/// </summary>
		/// <param name="cursorId">Cursor Id</param>
		public void CloseCursor(object cursorId)
		{
			// Disposal runs on a thread-pool thread, so this returns at once. A fetch that runs
			// meanwhile can still find the cursor until CloseCursor_ removes it under the
			// dictionary lock.
			System.Threading.ThreadPool.QueueUserWorkItem(CloseCursor_, cursorId);
		}

		#endregion

		#region Private members

		/// <summary>
		/// Builds one IN-subquery predicate for each non-empty list. Hosts and host OUs match
		/// hostColumnName against client names; users and user OUs match User against user names.
		/// All parts are OR-combined.
		/// </summary>
		private static IPredicate CreateDomainObjectsFilterPredicate_(IQueryBuilder builder, string hostColumnName, List<uint> hosts,
			List<uint> users, List<uint> hostOrgUnits, List<uint> userOrgUnits)
		{
			List<IPredicate> preds = new List<IPredicate>();

			if (hosts != null && hosts.Count > 0)
			{
				preds.Add(PredicateUtils.CreateInSetPredicate(builder, hostColumnName,
					DBDomainManagerDataSource.BuildClientNamesByPkSelectStatement(builder, hosts)));
			}

			if (hostOrgUnits != null && hostOrgUnits.Count > 0)
			{
				preds.Add(PredicateUtils.CreateInSetPredicate(builder, hostColumnName,
					DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, hostOrgUnits)));
			}

			if (users != null && users.Count > 0)
			{
				preds.Add(PredicateUtils.CreateInSetPredicate(builder, USER_COLUMN, 
					DBDomainManagerDataSource.BuildUserNamesByPkSelectStatement(builder,users))); 
			}

			if (userOrgUnits != null && userOrgUnits.Count > 0)
			{
				preds.Add(PredicateUtils.CreateInSetPredicate(builder, USER_COLUMN,
						DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, userOrgUnits))); 
			}

			return PredicateUtils.CombinePredicates(builder, preds, BinOperators.Or);
		}

		/// <summary>
		/// A null cursorId opens a new cursor on manager and registers it under its own Id. A
		/// non-null id must already be registered, or FETCH_INVALID_CURSOR is thrown. The cursor's
		/// query is then set to select, and nextCursorId returns that Id so the caller can pass it
		/// back to continue.
		/// </summary>
		private DataTable FetchDataViaCursor_(ulong offset, ulong count, object cursorId, 
			DBManager manager, ISelect select, out object nextCursorId, out bool hasMoreRows)
		{
			IDbCursor cursor = null;

			if (cursorId == null)
			{
				cursor = manager.CreateDbCursor();
				lock (dbCursors_)
				{
					dbCursors_.Add(cursor.Id, cursor);
				}
			}
			else
			{
				lock (dbCursors_)
				{
					if (dbCursors_.ContainsKey(cursorId))
					{
						cursor = dbCursors_[cursorId];
					}
				}
			}

			if (cursor == null)
			{
				throw new SOperationAbortedException(Errors.FETCH_INVALID_CURSOR, "Invalid cursorId : {0}", cursorId.ToString());
			}

			cursor.Query = select;
			nextCursorId = cursor.Id;

			return FetchFromCursor_(cursor, offset, count, out hasMoreRows);
		}

		/// <summary>
		/// Sets LastViewedDateTimeGMT to the database's current GMT time on the Queries row whose
		/// Id is the filter's Id.
		/// </summary>
		private static void UpdateLastViewedDate_(Query filter, DBManager manager, IQueryBuilder builder)
		{
			IColumnAssignment[] assignments = new IColumnAssignment[]
		    {
		        builder.ColumnAssignment(QueriesTableColumns.LastViewedDateTimeGMT.ToString(),
		                                 builder.FuncNowGMT())
		    };

			IPredicate predicate = builder.BinaryPred(
				BinOperators.Equals,
				builder.ColumnName(QueriesTableColumns.Id.ToString()),
				builder.Value(filter.Id));

			IUpdateFromValues update = builder.UpdateFromValues(
				QUERIES_TABLE_NAME,
				assignments,
				predicate);

			manager.Update(update);
		}

		/// <summary>
		/// Returns the UNION ALL of one select per licensed source type in filter.Type, each
		/// reading that type's ReadTable with unionPredicate. It returns null when no contained
		/// type is licensed. maxEventIds must hold a key for each licensed contained type, or the
		/// indexer throws KeyNotFoundException.
		/// </summary>
		private ISelect GetSourceTypesUnionSelect_(Query filter, Dictionary<DataSource.Types, ulong?> maxEventIds, 
			IQueryBuilder builder, IPredicate unionPredicate)
		{
			ISelect union = null; // (also final) union relation between all sub queries

			foreach (DataSource.Types sourceType in DataSource.GetContainedTypes(filter.Type))
			{
				if (IsLicensedSourceType_(sourceType))
				{
					ArrayList columns = GetColumnsFromFilter_(filter, builder, sourceType);

					IPredicate optimizedPredicate;
					// Example: a stored max of 1000 limits that table's branch to Id 1000 and
					// below, so later pages stay within the snapshot.
					if (maxEventIds[sourceType].HasValue)
					{
						// Only rows up to the stored maximum are read, so paging keeps to the
						// snapshot taken by GetMaxEventIds; for example a stored max of 1000
						// limits that table to Id 1000 and below.
						optimizedPredicate =
							builder.BinaryPred(BinOperators.And, unionPredicate,
											   builder.BinaryPred(BinOperators.LessOrEqual,
																  builder.ColumnName(ID_COLUMN),
																  builder.Value(maxEventIds[sourceType])));
					}
					else
					{
						optimizedPredicate = unionPredicate;
					}

					ISelect sourceTypesSelect = builder.Select(
						columns,
						new IFromClause[]
							{
								builder.FromClause(Query.DatasourceConfig[sourceType].ReadTable)
							},
						optimizedPredicate,
						null,
						null);

					// The first branch becomes the union itself, and later branches are put in
					// front. For example, types A, B and C give C UNION ALL (B UNION ALL A).
					union = union == null ? sourceTypesSelect : builder.UnionAll(sourceTypesSelect, union);
				}
			}

			return union;
		}

		/// <summary>
		/// Builds the column list for one union branch: the constant source type as dataSourceType,
		/// then the columns configured for filter.Type. Because the list depends on filter.Type and
		/// not on type, every branch has the same columns in the same order, as UNION ALL requires.
		/// </summary>
		private static ArrayList GetColumnsFromFilter_(Query filter, IQueryBuilder builder, DataSource.Types type )
		{
			ArrayList columns = new ArrayList();
			columns.Add(builder.ColumnExpression(builder.Value((ulong)type), "dataSourceType"));

			foreach (DataSourceColumn column in Query.DatasourceConfig[filter.Type])
			{
				// Columns without Metadata, except Id, are emitted as a literal of their own name
				// under that alias instead of being read from the source table.
				if (string.IsNullOrEmpty(column.Metadata) && column.Name != ID_COLUMN)
					columns.Add(builder.ColumnExpression(builder.Value(column.Name), column.Name));
				else
					columns.Add(builder.ColumnName(column.Name));
			}

			return columns;
		}

		/// <summary>
		/// A type is licensed when there is no licensing info, or when any enabled feature shares
		/// at least one bit with its RequiredFeature in datasourceConfig_. An empty list of enabled
		/// features makes every type unlicensed.
		/// </summary>
		private bool IsLicensedSourceType_(DataSource.Types type)
		{
			if (licensingInfo_ == null)
			{
				return true;
			}

			ICollection<ApplicationFeatures> enabledFeatures = ListUtils.GetEnumList<ApplicationFeatures>(licensingInfo_.GetEnabledFeatures());

			foreach (ApplicationFeatures enabledFeature in enabledFeatures)
			{
				if ((enabledFeature & datasourceConfig_[type].RequiredFeature) != 0)
				{
					return true;
				}
			}

			return false;
		}

		private static IPredicate CreateDomainObjectsFilterPredicateByPks_(IQueryBuilder builder, string hostColumnName,
			DirectoryObject.ObjectType type, List<uint> organizationalUnits)
		{
			// If DirectoryObject is not Agent, OU is null and object type is all domains than there is no constraints on the request.
			if (organizationalUnits == null && type == DirectoryObject.ObjectType.AllDomainObjects)
			{
				return null;
			}

			List<IPredicate> preds = new List<IPredicate>();

			// trace for clients
			if ((type & DirectoryObject.ObjectType.Computer) > 0)
			{
				// For computers with no OU list, the host must exist in the Computers table. With
				// OUs, ClientHost must be among the client names under those OUs.
				if (organizationalUnits == null || organizationalUnits.Count == 0)
				{
					preds.Add(CreateSelectExistsForTable_(builder, Tables.Computers,
						hostColumnName));

				}
				else
				{
					preds.Add(PredicateUtils.CreateInSetPredicate(builder, CLIENT_HOST_COLUMN,
						DBDomainManagerDataSource.BuildClientNamesByDnPksSelectStatement(builder, organizationalUnits)));
					
				}
			}

			// trace for users
			if ((type & DirectoryObject.ObjectType.User) > 0 &&
				organizationalUnits != null && organizationalUnits.Count > 0)
			{
				// Users are constrained only when OUs are given; type User with no OUs adds
				// nothing here.
				preds.Add(PredicateUtils.CreateInSetPredicate(builder, USER_COLUMN,
					DBDomainManagerDataSource.BuildUserNamesByDnPksSelectStatement(builder, organizationalUnits)));
			}

			// trace for device
			if ((type & DirectoryObject.ObjectType.Device) > 0)
			{
				if (organizationalUnits == null || organizationalUnits.Count == 0)
				{
					preds.Add(CreateSelectExistsForTable_(builder, Tables.Devices,
						hostColumnName));

				}
				else
				{
					preds.Add(PredicateUtils.CreateInSetPredicate(builder, CLIENT_HOST_COLUMN,
						DBDomainManagerDataSource.BuildDeviceNamesByDnPksSelectStatement(builder, organizationalUnits)));
				}
			}

			// Example: Computer|User with two OU keys gives (ClientHost among those OUs' client
			// names) OR (User among those OUs' user names).
			return PredicateUtils.CombinePredicates(builder, preds, BinOperators.Or);
		}

		/// <summary>
		/// Builds hostColumnName IN (SELECT table.Name FROM table WHERE table.Name =
		/// hostColumnName), a correlated subquery that keeps rows whose host appears in the table.
		/// For example, Tables.Computers yields the column Computers.Name.
		/// </summary>
		private static IPredicate CreateSelectExistsForTable_(IQueryBuilder builder, Tables table,
			string hostColumnName)
		{
			ISelect select = builder.Select(
					new IColumnName[] { builder.ColumnName(table + ".Name") },
					new IFromClause[] { builder.FromClause(table.ToString()) },
					builder.BinaryPred(BinOperators.Equals,
						builder.ColumnName(table + ".Name"),
						builder.ColumnName(hostColumnName)),
					null,
					null);

			return PredicateUtils.CreateInSetPredicate(builder, hostColumnName, select);
		}

		/// <summary>
		/// Builds the name search for FetchByName. The host-side search applies when type has the
		/// Computer or Device bit, and the user-side search when it has the User bits. The parts
		/// are OR-combined, so a row can match through either column.
		/// </summary>
		private static IPredicate CreateTextFilterPredicate_(IQueryBuilder builder, string columnName, DirectoryObject.ObjectType type, 
			string name, bool exactMatch, bool enableMultipleValues)
		{
			List<IPredicate> preds = new List<IPredicate>();

			if ((type & (DirectoryObject.ObjectType.Computer | DirectoryObject.ObjectType.Device)) > 0)
			{
				IPredicate textPredicate = CreateTextPredicate_(builder, columnName, name, exactMatch, enableMultipleValues);
				// The existence check applies only when type is exactly Computer or Device,
				// because GetTable_ maps only single kinds. A combined type such as
				// Computer|Device uses the text predicate alone.
				if (type == DirectoryObject.ObjectType.Computer || type == DirectoryObject.ObjectType.Device)
				{
					// 'Delete Offline' might delete clients and devices from the tables.
					// we don't verify that they still exist, so we do it here
					preds.Add(PredicateUtils.CombinePredicates(builder, textPredicate,
						CreateSelectExistsForTable_(builder, GetTable_(type), columnName), BinOperators.And));
				}
				else
				{
					preds.Add(textPredicate);
				}
			}

			if ((type & DirectoryObject.ObjectType.User) == DirectoryObject.ObjectType.User)
			{
				preds.Add(CreateTextPredicate_(builder, USER_COLUMN, name, exactMatch, enableMultipleValues));
			}

			return PredicateUtils.CombinePredicates(builder, preds, BinOperators.Or); 
		}

		/// <summary>
		/// Creates the text filter.
		/// Combines the host and user predicates with 'and'
		/// </summary>
		/// <param name="builder">The query builder.</param>
		/// <param name="hostColumnName">Name of the host column.</param>
		/// <param name="hostTextFilter">The host text filter.</param>
		/// <param name="userTextFilter">The user text filter.</param>
		/// <param name="exactMatch">If set to <c>true</c> [exact match].</param>
		/// <param name="enableMultipleValues">if set to <c>true</c> [enable multiple values].</param>
		/// <returns>The predicate.</returns>
		private static IPredicate CreateTextFilterPredicate_(IQueryBuilder builder, string hostColumnName, string hostTextFilter, string userTextFilter,
			bool exactMatch, bool enableMultipleValues)
		{
			List<IPredicate> preds = new List<IPredicate>();

			if (! string.IsNullOrEmpty(hostTextFilter))
			{
				IPredicate textPredicate = CreateTextPredicate_(builder, hostColumnName, hostTextFilter, exactMatch, enableMultipleValues);
				
				preds.Add(PredicateUtils.CombinePredicates(builder, textPredicate,
					CreateSelectExistsForTable_(builder, Tables.Computers, hostColumnName), BinOperators.And));
			}

			if (!string.IsNullOrEmpty(userTextFilter))
			{
				preds.Add(CreateTextPredicate_(builder, USER_COLUMN, userTextFilter, exactMatch, enableMultipleValues));
			}

			// AND joins the host and user parts, so every filter that was given must match.
			return PredicateUtils.CombinePredicates(builder, preds, BinOperators.And);
		}


		/// <summary>
		/// Maps a single directory object kind to its table; any other value, including combined
		/// flags, throws NotImplementedException.
		/// </summary>
		private static Tables GetTable_(DirectoryObject.ObjectType type)
		{
			switch (type)
			{
				case DirectoryObject.ObjectType.Computer:
					{
						return Tables.Computers;
					}
				case DirectoryObject.ObjectType.User:
					{
						return Tables.Users;
					}
				case DirectoryObject.ObjectType.Device:
					{
						return Tables.Devices;
					}
				default:
					throw new NotImplementedException(type.ToString());
			}
		}

		/// <summary>
		/// With exactMatch the search strings form an IN set; otherwise they go to
		/// CreateLikeArrayPredicate as LIKE patterns. TextUtils.GetSearchStrings produces the
		/// strings and receives enableMultipleValues.
		/// </summary>
		private static IPredicate CreateTextPredicate_(IQueryBuilder builder, string columnName, string text, 
			bool exactMatch, bool enableMultipleValues)
		{
			if (exactMatch)
			{
				return PredicateUtils.CreateInSetPredicate(builder, columnName, TextUtils.GetSearchStrings(text, enableMultipleValues));
			}

			return PredicateUtils.CreateLikeArrayPredicate(builder, columnName, TextUtils.GetSearchStrings(text, enableMultipleValues));
		}

		/// <summary>
		/// Calls cursor.Fetch up to FETCH_RETRY_COUNT times. Each failure is traced and followed by
		/// a six-second sleep, the last one included, so five failures wait 30 seconds before
		/// TOO_MANY_DB_FAILURES. The first success returns directly, with hasMoreRows from the
		/// cursor.
		/// </summary>
		private DataTable FetchFromCursor_(IDbCursor cursor, ulong offset, ulong count, out bool hasMoreRows)
		{
			if (cursor == null)
			{
				throw new ArgumentNullException("cursor");
			}

			int i = 0;

			while (i < FETCH_RETRY_COUNT)
			{
				try
				{
					return cursor.Fetch(offset, count, out hasMoreRows);
				}
				catch (Exception e)
				{
					tracer_.Warning(e, "Fetching failed, retry #{0}", ++i);
					System.Threading.Thread.Sleep(FETCH_RETRY_SLEEP*1000);
				}
			}
			throw new SOperationAbortedException(Errors.TOO_MANY_DB_FAILURES);			
		}

		/// <summary>
		/// Converts a Queries row through Query.Create with the stored type and Id. Conversion
		/// failures propagate, and GetAllQueries catches them row by row. The body is built from
		/// QueryXml only when getBody is true, so the row must include that column in that case.
		/// </summary>
		private static Query CreateQueryFromDataRow_(DataRow row, bool getBody)
		{
			if (row == null)
			{
				return null;
			}

			// The type is stored as a 64-bit integer, the same Convert.ToInt64 form that SaveQuery
			// and CreateQuery write.
			DataSource.Types type = (DataSource.Types)(Convert.ToInt64(row[QueriesTableColumns.Type.ToString()]));

			Query query = Query.Create(type, Convert.ToInt64(row[QueriesTableColumns.Id.ToString()]));

			query.Name = Convert.ToString(row[QueriesTableColumns.Name.ToString()]);
			query.CreatedBy = Convert.ToString(row[QueriesTableColumns.CreatedBy.ToString()]);
			query.LastModifiedDate = Convert.ToDateTime(row[QueriesTableColumns.LastModifiedDateTimeGMT.ToString()]);
			query.LastViewedDate = Convert.ToDateTime(row[QueriesTableColumns.LastViewedDateTimeGMT.ToString()]);
			query.Description = Convert.ToString(row[QueriesTableColumns.Description.ToString()]);
			query.Mutable = Convert.ToBoolean(row[QueriesTableColumns.Mutable.ToString()]);
			query.Default = Convert.ToBoolean(row[QueriesTableColumns.Default.ToString()]);
			
			if (getBody)
			{
				query.Body = new Query.QueryBody(
					Convert.ToString(row[QueriesTableColumns.QueryXml.ToString()]));
			}

			return query;
		}

		/// <summary>
		/// Thread-pool callback: null and unknown ids are ignored, so a second close of the same id
		/// does nothing. Dispose and removal happen together under the dictionary lock.
		/// </summary>
		private void CloseCursor_(object cursorId)
		{
			if (cursorId == null)
			{
				return;
			}

			lock (dbCursors_)
			{
				if (dbCursors_.ContainsKey(cursorId))
				{
					dbCursors_[cursorId].Dispose();
					dbCursors_.Remove(cursorId);
				}
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Source of every DBManager. Each method acquires one and releases it in finally, and
		/// Dispose disposes the factory.
		/// </summary>
		private readonly IDBManagerFactory dbManagerFactory_;
		/// <summary>
		/// Open cursors keyed by cursor Id. The dictionary is also the monitor that guards its own
		/// reads and writes.
		/// </summary>
		private readonly Dictionary<object, IDbCursor> dbCursors_;
		private readonly Tracer tracer_;
		/// <summary>
		/// May be null, which places no licensing restriction on source types.
		/// </summary>
		private readonly ILicensingInfo licensingInfo_;
		/// <summary>
		/// Consulted only for each source type's RequiredFeature. Table names and columns come from
		/// the static Query.DatasourceConfig.
		/// </summary>
		private readonly DataSourceConfig datasourceConfig_;

		#endregion
	}
}
