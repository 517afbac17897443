namespace Caltavex.Backend.Server.Cluster
{
	using System;
	using System.Collections;
	using System.Data;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;

	using Caltavex.Utils.DB;
	using Caltavex.Utils.Trace;

	/// <summary>
	///     Data Access Layer implementation of the ClusterBroadcast TL and DB mechanism.
	/// </summary>
	public class ClusterBroadcastDataSource : IClusterBroadcastDataSource, IDisposable
	{
		#region Static members

		/// <summary>
		/// Used in the FROM clause, the insert and the delete.
		/// </summary>
		public const string ClusterBroadcastTableName = "clusterbroadcast";

		/// <summary>
		///     The size of the <see cref="ClusterBroadcastTableColumns"/> enumeration.
		///  </summary>
		public static readonly int ClusterBroadcastTableColumnsCount = Enum.GetNames(typeof (ClusterBroadcastTableColumns)).Length;

		#endregion

		#region Members

		/// <summary>
		///     Handles the acquisition of connections to the Backend DB.
		/// </summary>
		private IDBManagerFactory _dbMgrFactory;

		private Tracer _tracer;

		/// <summary>
		/// Not null-checked. It is written into every inserted row as the sending node.
		/// </summary>
		private string _serverNode;

		/// <summary>
		///     List of tables being queried in the Clusterbroadcast query.
		/// </summary>
		/// <remarks>
		///     (Currently the Clusterbroadcast only queries the Clusterbroadcast table.)
		/// </remarks>
		private IList _fromClusterBroadcast;

		/// <summary>
		///     List of expressions used to match and filter by.
		/// </summary>
		private IColumnName _sequenceIDColumn;
		private IColumnName _serverNodeColumn;
		private IColumnName _messageColumn;
		private IColumnName _argumentColumn;
		private IList _allGetColumns;
		private IList _allInsertColumns;

		#endregion

		#region Class methods

		/// <summary>
		/// Tracer and factory are required; serverNode is stored as given.
		/// </summary>
		public ClusterBroadcastDataSource(Tracer tracer, IDBManagerFactory factory, string serverNode)
		{
			if (tracer == null)
			{
				throw new ArgumentNullException("tracer");
			}

			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			_tracer = tracer;
			_dbMgrFactory = factory;
			_serverNode = serverNode;
			// The constructor acquires a connected manager, so construction fails when the
			// database cannot be reached.
			_InitQueryComponents();
		}

		/// <summary>
		/// As above, for a node of the given role; the broadcast table keeps no role.
		/// </summary>
		public ClusterBroadcastDataSource(Tracer tracer, IDBManagerFactory factory, string serverNode, Caltavex.Common.Cluster.ClusterNodeRole role)
			: this(tracer, factory, serverNode)
		{
		}

		/// <summary>
		/// Returns the highest sequence ID in the table, or 0 when the table is empty or the query
		/// yields no value.
		/// </summary>
		public ulong GetMaxBroadcastID()
		{
			DBManager clusterBroadcastDbMgr = _dbMgrFactory.AcquireConnectedDBManager();
			IQueryBuilder qb = clusterBroadcastDbMgr.QueryBuilder;
			ISelect clusterBroadcastQuery = qb.Select(_GetMaxBroadcastExpression(clusterBroadcastDbMgr), _fromClusterBroadcast, null, null, null);

			try
			{
				object maxBroadcastID = clusterBroadcastDbMgr.ExecuteScalar(clusterBroadcastQuery);
				// MAX over an empty table comes back as NULL or DBNull. Returning 0 lets the
				// result be passed straight to GetUnsentBroadcasts, whose "greater than" predicate
				// then matches every row with a positive ID.
				if (maxBroadcastID == DBNull.Value || maxBroadcastID == null)
				{
					return 0;
				}
				return Convert.ToUInt64(maxBroadcastID);
			}
			finally
			{
				_dbMgrFactory.ReleaseDBManager(clusterBroadcastDbMgr);
			}
		}

		/// <summary>
		///     Retrieves the list of information on the most recent unsent clusterBroadcast messages.
		/// </summary>
		/// <param name="lastSequenceID">
		///		Sequence ID of last clusterBroadcast.
		///	</param>
		/// <returns>
		///     The resulting list of information on
		///     records that were inserted since lastSequenceID.
		/// </returns>
		public ClusterBroadcast[] GetUnsentBroadcasts(ulong lastSequenceID)
		{
			DBManager clusterBroadcastDbMgr = _dbMgrFactory.AcquireConnectedDBManager();
			DataTable resultsTable = null;

			// The table and the manager are released once the whole array has been built, or
			// when the select or the reading of a row fails.
			try
			{
				IQueryBuilder qb = clusterBroadcastDbMgr.QueryBuilder;
				ISelect clusterBroadcastQuery = qb.Select(_allGetColumns, _fromClusterBroadcast, _GetNewMessagesPredicate(lastSequenceID, clusterBroadcastDbMgr), null, null);

				resultsTable = clusterBroadcastDbMgr.Select(clusterBroadcastQuery);
				ClusterBroadcast[] broadcasts = new ClusterBroadcast[resultsTable.Rows.Count];
				for (int numRow = 0; numRow < resultsTable.Rows.Count; numRow++)
				{
					// Result columns are looked up by enum member name, so the
					// ClusterBroadcastTableColumns names must match the table's column names exactly.
					ulong sequenceID = Convert.ToUInt64(resultsTable.Rows[numRow][ClusterBroadcastTableColumns.SequenceID.ToString()]);
					string serverNode = Convert.ToString(resultsTable.Rows[numRow][ClusterBroadcastTableColumns.ServerNode.ToString()]);
					string message = Convert.ToString(resultsTable.Rows[numRow][ClusterBroadcastTableColumns.Message.ToString()]);
					string argumentString = Convert.ToString(resultsTable.Rows[numRow][ClusterBroadcastTableColumns.Argument.ToString()]);
					// The argument is stored as Base64 text and only turned back into bytes here.
					// Deserializing it is left to the consumer of ClusterBroadcast.
					broadcasts[numRow] = new ClusterBroadcast(sequenceID, serverNode, message, Convert.FromBase64String(argumentString));
				}

				return broadcasts;
			}
			finally
			{
				if (resultsTable != null)
				{
					resultsTable.Clear();
					resultsTable.Dispose();
				}
				_dbMgrFactory.ReleaseDBManager(clusterBroadcastDbMgr);
			}
		}

		/// <summary>
		///     Inserts a new clusterBroadcast to the database with the given message and argument.
		/// </summary>
		public void RegisterClusterBroadcast(string message, object argumentObject)
		{
			DBManager clusterBroadcastDbMgr = _dbMgrFactory.AcquireConnectedDBManager();
			byte[] argument = null;
			string argumentString = string.Empty;
			if (argumentObject != null)
			{
				// The serialized bytes go through Base64 so they can be stored in a text column. A
				// null argument is stored as an empty string instead.
				argument = _GetObjectFromByteArray(argumentObject);
				argumentString = Convert.ToBase64String(argument);
			}

			IQueryBuilder qb = clusterBroadcastDbMgr.QueryBuilder;
			// The value order must match _allInsertColumns: server node, message, argument.
			IList valuesList = new IExpression[]{qb.Value(_serverNode), qb.Value(message), qb.Value(argumentString)};
			IInsert clusterBroadcastStmt = qb.InsertFromValues(ClusterBroadcastTableName, _allInsertColumns, valuesList);

			try
			{
				clusterBroadcastDbMgr.Insert(clusterBroadcastStmt);
			}
			finally
			{
				_dbMgrFactory.ReleaseDBManager(clusterBroadcastDbMgr);
			}
		}

		/// <summary>
		///     Deletes all used messages from the database with sequence id lower than or equal to the given one.
		/// </summary>
		public int DeleteUsedMessages(ulong minSequenceID)
		{
			DBManager clusterBroadcastDbMgr = _dbMgrFactory.AcquireConnectedDBManager();
			try
			{
				IQueryBuilder qb = clusterBroadcastDbMgr.QueryBuilder;
				IDelete clusterBroadcastStmt = qb.DeleteWhere(ClusterBroadcastTableName, _GetUsedBroadcastsPredicate(minSequenceID, clusterBroadcastDbMgr));
				return clusterBroadcastDbMgr.Delete(clusterBroadcastStmt);
			}
			finally
			{
				_dbMgrFactory.ReleaseDBManager(clusterBroadcastDbMgr);
			}
		}

		#endregion

		#region IDisposable implementation

		public void Dispose()
		{
			// Disposes the factory passed to the constructor, so the caller must not use that
			// factory after this object is disposed.
			_dbMgrFactory.Dispose();
		}

		#endregion

		#region Helper methods

		/// <summary>
		///     Assigns the <see cref="IColumnName"/>s for querying columns
		///     from the various tables of the DB.
		/// </summary>
		private void _InitQueryComponents()
		{
			DBManager clusterBroadcastDbMgr = _dbMgrFactory.AcquireConnectedDBManager();

			IQueryBuilder qb = clusterBroadcastDbMgr.QueryBuilder;

			// From Clause
			_fromClusterBroadcast = new[]{qb.FromClause(ClusterBroadcastTableName)};

			// Columns
			_sequenceIDColumn = qb.ColumnName(ClusterBroadcastTableColumns.SequenceID.ToString());
			_serverNodeColumn = qb.ColumnName(ClusterBroadcastTableColumns.ServerNode.ToString());
			_messageColumn = qb.ColumnName(ClusterBroadcastTableColumns.Message.ToString());
			_argumentColumn = qb.ColumnName(ClusterBroadcastTableColumns.Argument.ToString());
			_allGetColumns = new[]{_sequenceIDColumn, _serverNodeColumn, _messageColumn, _argumentColumn};
			// The sequence ID is left out of the insert, so the database must assign it. Insert
			// values are matched to these columns by position.
			_allInsertColumns = new[]{_serverNodeColumn, _messageColumn, _argumentColumn};

			_dbMgrFactory.ReleaseDBManager(clusterBroadcastDbMgr);
		}

		/// <summary>
		///     Generates a predicate which matches clusterBroadcasts of this server node.
		/// </summary>
		/// <param name="clusterBroadcastDbManager">
		///     The <see cref="DBManager"/> to build the predicate with.
		///  </param>
		/// <returns>
		///     The new predicate.
		/// </returns>
		private IPredicate _GetServerNodePredicate(DBManager clusterBroadcastDbManager)
		{
			IQueryBuilder qb = clusterBroadcastDbManager.QueryBuilder;
			return qb.BinaryPred(BinOperators.Equal, qb.ColumnName(ClusterBroadcastTableColumns.ServerNode.ToString()), qb.Value(_serverNode));
		}

		/// <summary>
		///     Generates a predicate which checks for new clusterBroadcasts.
		/// </summary>
		/// <param name="lastSequenceID">
		///     Sequence ID of last clusterBroadcast.
		/// </param>
		/// <param name="clusterBroadcastDbManager">
		///     The <see cref="DBManager"/> to build the predicate with.
		///  </param>
		/// <returns>
		///     The new predicate.
		/// </returns>
		private IPredicate _GetNewMessagesPredicate(ulong lastSequenceID, DBManager clusterBroadcastDbManager)
		{
			IQueryBuilder qb = clusterBroadcastDbManager.QueryBuilder;
			// Strictly greater than, so the row holding lastSequenceID is never returned twice.
			// With DeleteUsedMessages(10), rows 1 to 10 are removed and GetUnsentBroadcasts(10)
			// reads from 11 on, so the two ranges never overlap.
			return qb.BinaryPred(BinOperators.GreaterThan, qb.ColumnName(ClusterBroadcastTableColumns.SequenceID.ToString()), qb.Value(lastSequenceID));
		}

		private IExpression[] _GetMaxBroadcastExpression(DBManager clusterBroadcastDbManager)
		{
			IQueryBuilder qb = clusterBroadcastDbManager.QueryBuilder;
			return new IExpression[]{qb.FuncMax(_sequenceIDColumn)};
		}

		/// <summary>
		///     Generates a predicate for selecting used messages to be deleted.
		/// </summary>
		/// <param name="minSequenceID">
		///     Sequence ID of last clusterBroadcast.
		/// </param>
		/// <param name="clusterBroadcastDbManager">
		///     The <see cref="DBManager"/> to build the predicate with.
		///  </param>
		/// <returns>
		///     The new predicate.
		/// </returns>
		private IPredicate _GetUsedBroadcastsPredicate(ulong minSequenceID, DBManager clusterBroadcastDbManager)
		{
			IQueryBuilder qb = clusterBroadcastDbManager.QueryBuilder;
			// Less than or equal, the complement of _GetNewMessagesPredicate for the same ID.
			return qb.BinaryPred(BinOperators.LessEqualThan, qb.ColumnName(ClusterBroadcastTableColumns.SequenceID.ToString()), qb.Value(minSequenceID));
		}

		private byte[] _GetObjectFromByteArray(object serObject)
		{
			MemoryStream memS = new MemoryStream();
			BinaryFormatter bFormatter = new BinaryFormatter();
			// BinaryFormatter throws SerializationException for types not marked serializable.
			// That happens before the insert statement is built.
			bFormatter.Serialize(memS, serObject);
			return memS.GetBuffer();
		}

		#endregion
	}
}
