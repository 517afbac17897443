using System;
using System.Collections;
using System.Data;
using System.Xml;
using Caltavex.Common;
using Caltavex.Common.Cluster;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Cluster
{
   /// <summary>
   /// Allows access to a data source of the cluster's Nodes' data.
   /// </summary>
   public partial class ClusterNodeDataSource : IClusterNodeDataSource, IDisposable
   {
      /// <summary>
      /// The name of the Nodes table.
      /// </summary>
      public const string NodesTableName = "clusternodes";

      /// <summary>
      /// The DBManager Factory for the Nodes table.
      /// </summary>
      private IDBManagerFactory _dbMgrFactory;

      /// <summary>
      /// The Tracer object.
      /// </summary>
      private Tracer _tracer;

      /// <summary>
      /// The From clause expression for all queries (all are on the Nodes table).
      /// </summary>
      private IFromClause[] _fromNodes;

      /// <summary>
      /// The amount of time (in minutes) from a time stamp update, for a node to be still
      /// considered active.
      /// </summary>
      private uint _activeMinutes;

      /// <summary>
      /// Indicates whether the columns tables were initialized.
      /// </summary>
      private bool _queryComponentsInitialized;

      /// <summary>
      /// The name of the ClusterNodes table's ServerName column.
      /// </summary>
      private IColumnName _serverNameColumn;

      /// <summary>
      /// The name of the ClusterNodes table's ServerID column.
      /// </summary>
      private IColumnName _serverIDColumn;

      /// <summary>
      /// The name of the ClusterNodes table's Timestamp column.
      /// </summary>
      private IColumnName _timestampColumn;

      /// <summary>
      /// The name of the ClusterNodes table's BroadcastSequence column.
      /// </summary>
      private IColumnName _broadcastSequenceColumn;

      /// <summary>
      /// The name of the ClusterNodes table's Info column.
      /// </summary>
      private IColumnName _infoColumn;

      /// <summary>
      /// The list of the name of the ClusterNodes table's last broadcast ID related columns.
      /// </summary>
      private IList _broadcastIDColumns;

      /// <summary>
      /// The list of column names for the Nodes table reading queries.
      /// </summary>
      private IList _allGetColumns;

      /// <summary>
      /// The list of column names for the Nodes table inserting queries.
      /// </summary>
      private IList _allInsertColumns;

      /// <summary>
      /// The list of column names for the Nodes table updating queries.
      /// </summary>
      private IList _allUpdateColumns;

      /// <summary>
      /// Returns the number of columns in the Nodes table.
      /// </summary>
      public static readonly int NodesTableColumnsCount =
         Enum.GetNames(typeof(NodesTablesColumns)).Length;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="tracer">The Tracer object</param>
      /// <param name="factory">The DBManager Factory</param>
      /// <param name="activeMinutes">The amount of time (in minutes) from a time stamp update, for a node to be 
      /// still considered active.</param>
      public ClusterNodeDataSource(Tracer tracer, IDBManagerFactory factory, uint activeMinutes)
      {
         if (tracer == null)
         {
            // The tracer is stored but no method shown here writes to it. It is still required so
            // that a null value fails at construction and not later.
            throw new ArgumentNullException("tracer");
         }
         if (factory == null)
         {
            throw new ArgumentNullException("factory");
         }
         this._tracer = tracer;
         this._dbMgrFactory = factory;
         // This one window sets both "active" and "inactive". For example, with 5 minutes and the
         // database clock at 12:00, the cutoff is 11:55. A row stamped 11:56 is active, and a row
         // stamped 11:50 is inactive and can be deleted.
         this._activeMinutes = activeMinutes;

         // validate table existence
         DBManager dbManager = this._InitDBManager(); // open connection if needed
         // Acquiring and releasing one manager here runs _InitQueryComponents early. The shared
         // column and from-clause fields are then built before any public query reads them. If
         // that fails, the constructor throws the error.
         if (dbManager != null)
         {
            // The manager goes back to the factory at once. This object holds no connection
            // between calls.
            this._dbMgrFactory.ReleaseDBManager(dbManager); // release connection
         }
      }

      #region IClusterNodeDataSource Members

      /// <summary>
      /// Checks if a cluster server is currently active.
      /// </summary>
      /// <param name="serverName">The server's name</param>
      /// <returns>True if the server is active, false otherwise</returns>
      public bool IsNodeActive(string serverName)
      {
         // Every public member follows the same pattern. It acquires its own manager through
         // _InitDBManager and hands it back to the factory in a finally block, so no manager
         // outlives the call.
         DBManager clusterNodesDbManager = this._InitDBManager();

         try
         {
            IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

            // create query expression
            ISelect selectNode = clusterNodesBuilder.Select(this._allGetColumns, this._fromNodes,
               clusterNodesBuilder.BinaryPred(BinOperators.And,
               this._GetServerNamePredicate(serverName, clusterNodesDbManager),
               this._GetActivePredicate(clusterNodesDbManager)));

            DataTable dataRecords = clusterNodesDbManager.Select(selectNode);
            // A missing row and an inactive row are not told apart here. Both return false.
            if (dataRecords.Rows.Count == 0)
            {
               return false;
            }

            return true;
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }


      /// <summary>
      /// Gets a cluster node's server data.
      /// </summary>
      /// <param name="serverName">The server's name</param>
      /// <returns>The ClusterNode object containing the requested Node's data.</returns>
      public ClusterNode GetNodeData(string serverName)
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         try
         {
            IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

            // create query expression
            ISelect selectNode = clusterNodesBuilder.Select(this._allGetColumns, this._fromNodes,
               this._GetServerNamePredicate(serverName, clusterNodesDbManager));

            DataTable dataRecords = clusterNodesDbManager.Select(selectNode);
            // An unknown server raises NodeNotFoundException instead of returning null. InsertNode
            // depends on this to read back the row it just wrote.
            if (dataRecords.Rows.Count == 0)
            {
               // could not find required node
               throw new NodeNotFoundException(serverName,
                  "The wanted node could not be found in the ClusterNodes table");
            }

            // fill up data values
            int serverID =
               Convert.ToInt32(dataRecords.Rows[0][NodesTablesColumns.ServerID.ToString()]);
            // The sequence is read as a signed 64-bit value. GetMinimumBroadcastID and
            // UpdateLastBroadcastID use ulong, so values above long.MaxValue would not survive
            // this conversion.
            long broadcastSequence =
               Convert.ToInt64(dataRecords.Rows[0][NodesTablesColumns.BroadcastSequence.ToString()]);
            string infoStr =
               Convert.ToString(dataRecords.Rows[0][NodesTablesColumns.Info.ToString()]);

            // The Info column holds the text written by ClusterNodeInfo.ToString in UpdateNode and
            // InsertNode. It must parse as XML, and its first child must be an element. If it
            // starts with anything else, such as a declaration or a comment, the cast below throws
            // InvalidCastException.
            XmlDocument infoDocument = XmlUtils.LoadXml(infoStr, true);
            XmlElement node = (XmlElement)infoDocument.FirstChild;

            // Only the first matching row is used. If several rows share a server name, the others
            // are ignored.
            ClusterNode clusterNode = new ClusterNode(serverName, serverID,
               broadcastSequence, node);

            return clusterNode;
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Gets a node's ID from the data source.
      /// </summary>
      /// <param name="serverName">The node's server name</param>
      /// <returns>The node's ID</returns>
      /// <exception cref="NodeNotFoundException">In case the ClusterNodes table of the cluster doesn't contain an entry
      /// for the wanted node</exception>
      public int GetNodeID(string serverName)
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         try
         {
            IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

            // create query expression
            ISelect selectNode = clusterNodesBuilder.Select(this._allGetColumns, this._fromNodes,
               this._GetServerNamePredicate(serverName, clusterNodesDbManager));

            DataTable dataRecords = clusterNodesDbManager.Select(selectNode);
            // This reads the full column set even though only ServerID is used, because it reuses
            // the shared _allGetColumns list.
            if (dataRecords.Rows.Count == 0)
            {
               // could not find required node
               throw new NodeNotFoundException(serverName,
                  "The wanted node could not be found in the ClusterNodes table");
            }

            int serverID =
               Convert.ToInt32(dataRecords.Rows[0][NodesTablesColumns.ServerID.ToString()]);

            return serverID;
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Gets the data of all the cluster's nodes.
      /// </summary>
      /// <returns>An array of ClusterNode objects contining all the cluster nodes' data.</returns>
      public ClusterNode[] GetAllNodes()
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         // create query expression
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // A null predicate produces no WHERE clause, so every row is returned. Stale nodes are
         // included.
         ISelect selectNodes = clusterNodesBuilder.Select(this._allGetColumns, this._fromNodes,
            null);

         try
         {
         DataTable dataRecords = clusterNodesDbManager.Select(selectNodes);
         // The array length matches the row count, so an empty table gives an empty array, not
         // null.
         ClusterNode[] retVal = new ClusterNode[dataRecords.Rows.Count];
         for (int i = 0; i < dataRecords.Rows.Count; i++)
         {
            // load node data
            string serverName =
               Convert.ToString(dataRecords.Rows[i][NodesTablesColumns.ServerName.ToString()]);
            int serverID =
               Convert.ToInt32(dataRecords.Rows[i][NodesTablesColumns.ServerID.ToString()]);
            long broadcastSequence =
               Convert.ToInt64(dataRecords.Rows[i][NodesTablesColumns.BroadcastSequence.ToString()]);
            string infoStr =
               Convert.ToString(dataRecords.Rows[i][NodesTablesColumns.Info.ToString()]);

            // The same XML rule as in GetNodeData applies to each row. One malformed Info value
            // makes the whole call throw.
            XmlDocument infoDocument = XmlUtils.LoadXml(infoStr, true);
            XmlElement node = (XmlElement) infoDocument.FirstChild;

            // fill up data values
            retVal[i] = new ClusterNode(serverName, serverID, broadcastSequence,
               node);
         }

            // The manager is released only after every row has been converted.
            return retVal;
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Gets the data of all the cluster's <i>active</i> nodes (the deafult amount of time for node inactive).
      /// </summary>
      /// <returns>An array of ClusterNode objects contining all the cluster's active nodes' data.</returns>
      public ClusterNode[] GetActiveNodes()
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         try
         {
            // create query expression
            IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

            // The three trailing nulls leave the grouping, having and ordering parts of the select
            // unset. Rows come back in whatever order the database returns them.
            ISelect selectNodes = clusterNodesBuilder.Select(this._allGetColumns,
               this._fromNodes, this._GetActivePredicate(clusterNodesDbManager), null, null, null);

            DataTable dataRecords = clusterNodesDbManager.Select(selectNodes);
            ClusterNode[] retVal = new ClusterNode[dataRecords.Rows.Count];
            for (int i = 0; i < dataRecords.Rows.Count; i++)
            {
               // load node data
               string serverName =
                  Convert.ToString(dataRecords.Rows[i][NodesTablesColumns.ServerName.ToString()]);
               int serverID =
                  Convert.ToInt32(dataRecords.Rows[i][NodesTablesColumns.ServerID.ToString()]);
               long broadcastSequence =
                  Convert.ToInt64(
                     dataRecords.Rows[i][NodesTablesColumns.BroadcastSequence.ToString()]);
               string infoStr =
                  Convert.ToString(dataRecords.Rows[i][NodesTablesColumns.Info.ToString()]);

               XmlDocument infoDocument = XmlUtils.LoadXml(infoStr, true);
               XmlElement node = (XmlElement)infoDocument.FirstChild;

               // fill up data values
               retVal[i] = new ClusterNode(serverName, serverID, broadcastSequence,
                  node);
            }
            return retVal;
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Gets the data of all the cluster's <i>active</i> nodes according to a given number of inactive minutes.
      /// </summary>
      /// <returns>An array of ClusterNode objects contining all the cluster's active nodes' data.</returns>
      public ClusterNode[] GetActiveNodes(int inactiveMinutes)
      {
         // The caller chooses the window here instead of the one given to the constructor. The
         // value is cast to uint when the predicate is built.
         DBManager clusterNodesDbManager = this._InitDBManager();

         // create query expression
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // A row counts as active when its timestamp is strictly later than now minus
         // inactiveMinutes. For example, with 10 minutes at 12:00, only timestamps after 11:50
         // qualify.
         ISelect selectNodes = clusterNodesBuilder.Select(this._allGetColumns,
            this._fromNodes, this._GetActivePredicate(inactiveMinutes,
                                                      clusterNodesDbManager), null, null, null);

         try
         {
         DataTable dataRecords = clusterNodesDbManager.Select(selectNodes);
         ClusterNode[] retVal = new ClusterNode[dataRecords.Rows.Count];
         for (int i = 0; i < dataRecords.Rows.Count; i++)
         {
            // load node data
            string serverName =
               Convert.ToString(dataRecords.Rows[i][NodesTablesColumns.ServerName.ToString()]);
            int serverID =
               Convert.ToInt32(dataRecords.Rows[i][NodesTablesColumns.ServerID.ToString()]);
            long broadcastSequence =
               Convert.ToInt64(
                  dataRecords.Rows[i][NodesTablesColumns.BroadcastSequence.ToString()]);
            string infoStr =
               Convert.ToString(dataRecords.Rows[i][NodesTablesColumns.Info.ToString()]);

            XmlDocument infoDocument = XmlUtils.LoadXml(infoStr, true);
            XmlElement node = (XmlElement)infoDocument.FirstChild;

            // fill up data values
            retVal[i] = new ClusterNode(serverName, serverID, broadcastSequence,
               node);
         }

            return retVal;
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Gets the Lowest broadcast ID in the table
      /// </summary>
      /// <returns>The Lowest broadcast ID in the table</returns>
      public ulong GetMinimumBroadcastID()
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // This selects MIN over the BroadcastSequence column of every row, including inactive
         // ones. One stale node can keep the minimum low until DeleteInactiveNodes removes it.
         ISelect selectMinID = clusterNodesBuilder.Select(
            this._GetMinBroadcastExpression(clusterNodesDbManager), this._fromNodes,
            null);

         try
         {
            object minID = clusterNodesDbManager.ExecuteScalar(selectMinID);
            // An empty table makes MIN return NULL, and that is reported as 0. The result is the
            // same as a table whose lowest sequence really is 0, such as right after InsertNode.
            if (minID == DBNull.Value || minID == null)
            {
               return 0;
            }

            // A negative value stored in the column would make this conversion throw
            // OverflowException.
            return Convert.ToUInt64(minID);
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Updates a cluster node's server data.
      /// </summary>
      /// <param name="serverName">The server's name</param>
      /// <param name="nodeInfo">The cluster node's information</param>
      public void UpdateNode(string serverName, ClusterNodeInfo nodeInfo)
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         // create query expression
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // The timestamp comes from the database's own clock through FuncNow, not from this
         // machine. Freshness checks that also use FuncNow then compare times from a single clock.
         IColumnAssignment timestampColumnAssignment = 
            clusterNodesBuilder.ColumnAssignment(this._timestampColumn.Name,
            clusterNodesBuilder.FuncNow());
         IColumnAssignment infoColumnAssignment =
            clusterNodesBuilder.ColumnAssignment(this._infoColumn.Name,
            clusterNodesBuilder.Value(nodeInfo.ToString()));
         // Updating the info also refreshes the heartbeat. BroadcastSequence and ServerID are left
         // untouched.
         IList setClause = new IColumnAssignment[]{timestampColumnAssignment,
            infoColumnAssignment};

         // If no row has this server name, the update changes nothing and no error is raised.
         IUpdate updateNode = clusterNodesBuilder.UpdateFromValues(
            NodesTableName, setClause, this._GetServerNamePredicate(serverName,
                                                                    clusterNodesDbManager));

         try
         {
            clusterNodesDbManager.Update(updateNode);
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Updates a cluster node's Timestamp.
      /// </summary>
      /// <param name="serverName">The server's name</param>
      public void UpdateTimeStamp(string serverName)
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         // create query expression
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // This is the heartbeat. Only the timestamp changes, which keeps the node inside the
         // active window for another _activeMinutes.
         IColumnAssignment timestampColumnAssignment =
            clusterNodesBuilder.ColumnAssignment(this._timestampColumn.Name,
            clusterNodesBuilder.FuncNow());
         IList setClause = new IColumnAssignment[]{timestampColumnAssignment};

         IUpdate updateNode = clusterNodesBuilder.UpdateFromValues(
            NodesTableName, setClause, this._GetServerNamePredicate(serverName,
                                                                    clusterNodesDbManager));

         try
         {
            clusterNodesDbManager.Update(updateNode);
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Updates a cluster's last broadcast ID.
      /// </summary>
      /// <param name="serverName">The server's name</param>
      /// <param name="broadcastID">The last broadcast ID</param>
      public void UpdateLastBroadcastID(string serverName, ulong broadcastID)
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         // create query expression
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // The new value overwrites the stored one, with no check that it is larger. A lower value
         // also lowers what GetMinimumBroadcastID reports.
         IColumnAssignment columnAssignment = clusterNodesBuilder.ColumnAssignment(this._broadcastSequenceColumn.Name,
            clusterNodesBuilder.Value(broadcastID));
         IList setClause = new IColumnAssignment[]{columnAssignment};

         IUpdate updateBroadcastID = clusterNodesBuilder.UpdateFromValues(
            NodesTableName, setClause, this._GetServerNamePredicate(serverName,
                                                                    clusterNodesDbManager));

         try
         {
            clusterNodesDbManager.Update(updateBroadcastID);
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Inserts a node to the ClusterNodes table
      /// </summary>
      /// <param name="serverName">The server's name</param>
      /// <param name="nodeInfo">The cluster node's information</param>
      /// <returns>The newly added node's data</returns>
      public ClusterNode InsertNode(string serverName, ClusterNodeInfo nodeInfo)
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // create query
         IList insertValues = new IExpression[]{clusterNodesBuilder.Value(serverName),
            clusterNodesBuilder.FuncNow(), // timestamp
            clusterNodesBuilder.Value(0), // set broadcast ID to 0
            clusterNodesBuilder.Value(nodeInfo.ToString())}; // cluster info

         IInsert insertToNodes =
            clusterNodesBuilder.InsertFromValues(NodesTableName, this._allInsertColumns,
            insertValues);

         // Inserting a server name that already exists depends on the table's constraints. If the
         // insert succeeds, GetNodeData returns only the first matching row.
         try
         {
            clusterNodesDbManager.Insert(insertToNodes);

            // GetNodeData acquires its own manager, so two managers from the factory are held at
            // once during this call.
            return this.GetNodeData(serverName);
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Delete inactive nodes from the ClusterNodes table
      /// </summary>
      /// <returns>The number of nodes that were deleted</returns>
      public int DeleteInactiveNodes()
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         // create query
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         try
         {
            // This deletes rows whose timestamp is strictly earlier than now minus _activeMinutes.
            // A row stamped exactly at the cutoff is neither active nor deleted.
            IDelete deleteNode = clusterNodesBuilder.DeleteWhere(NodesTableName,
               this._GetInactivePredicate(clusterNodesDbManager));
            // The returned count is the number of rows removed. It is 0 when every node is fresh
            // or the table is empty.
            return clusterNodesDbManager.Delete(deleteNode);
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Delete all nodes from the ClusterNodes table
      /// </summary>
      /// <returns>The number of nodes that were deleted</returns>
      public int DeleteAllNodes()
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         // create query
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         try
         {
            // A null predicate deletes every row in the table.
            IDelete deleteNode = clusterNodesBuilder.DeleteWhere(NodesTableName,
               null);
            return clusterNodesDbManager.Delete(deleteNode);
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      /// <summary>
      /// Delete a certain node from the ClusterNodes table
      /// </summary>
      /// <param name="serverName">The server's name to delete</param>
      public void DeleteNode(string serverName)
      {
         DBManager clusterNodesDbManager = this._InitDBManager();

         // create query
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         try
         {
            IDelete deleteNode = clusterNodesBuilder.DeleteWhere(NodesTableName,
               this._GetServerNamePredicate(serverName, clusterNodesDbManager));
            // The number of deleted rows is discarded. Deleting an unknown server is silent.
            clusterNodesDbManager.Delete(deleteNode);
         }
         finally
         {
            if (clusterNodesDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterNodesDbManager);
            }
         }
      }

      #endregion

      #region IDisposable Members

      /// <summary>
      /// Release all resources created by this object.
      /// </summary>
      public void Dispose()
      {
         ((IDisposable)this._dbMgrFactory).Dispose();
      }

      #endregion

      #region Helper Methods

      /// <summary>
      /// Initializes the object <i>if needed</i>.
      /// </summary>
      /// <returns>A DBManager object for the data source</returns>
      private DBManager _InitDBManager()
      {
         // When acquisition or initialization throws, the acquired manager goes back to the
         // factory and the error goes on to the caller.
         DBManager clusterDbManager = null;

         // do all the needed initialization stuff
         // (opening connection if needed and initializing ColumnsName arrays)
         try
         {
            // A connected manager is requested on every call, but the column objects are built
            // only once and shared afterwards.
            clusterDbManager = this._dbMgrFactory.AcquireConnectedDBManager();

            if (!this._queryComponentsInitialized)
            {
               this._InitQueryComponents(clusterDbManager);
               // The flag is set only after _InitQueryComponents finishes. A partial build is then
               // never treated as complete.
               this._queryComponentsInitialized = true;
            }
         }
         // in case of an error, set initialized to false for retry in next time 
         catch
         {
            // Clearing the flag makes the next call rebuild the shared query parts.
            this._queryComponentsInitialized = false;
            if (clusterDbManager != null)
            {
               this._dbMgrFactory.ReleaseDBManager(clusterDbManager);
            }
            throw;
         }

         return clusterDbManager;
      }

      /// <summary>
      /// Initializes the query parts (common for all queries),
      /// setting the tables'columns names
      /// </summary>
      /// <param name="clusterNodesDbManager">The DBManager object to use for initialization</param>
      private void _InitQueryComponents(DBManager clusterNodesDbManager)
      {
         IQueryBuilder queryBuilder = clusterNodesDbManager.QueryBuilder;

         // from clause
         this._fromNodes = new IFromClause[]{queryBuilder.FromClause(
            NodesTableName)};

         // columns names/assignments
         this._serverNameColumn = queryBuilder.ColumnName(NodesTablesColumns.ServerName.ToString());
         this._serverIDColumn = queryBuilder.ColumnName(NodesTablesColumns.ServerID.ToString());
         this._timestampColumn = queryBuilder.ColumnName(NodesTablesColumns.Timestamp.ToString());
         this._broadcastSequenceColumn = queryBuilder.ColumnName(NodesTablesColumns.BroadcastSequence.ToString());
         this._infoColumn = queryBuilder.ColumnName(NodesTablesColumns.Info.ToString());

         // This list and _allUpdateColumns are filled in but not read by any member shown here.
         this._broadcastIDColumns = new IColumnName[]{this._broadcastSequenceColumn};

         // joint lists
         this._allGetColumns = new IColumnName[]{this._serverNameColumn, this._serverIDColumn,
                                                this._broadcastSequenceColumn,
                                                this._infoColumn};

         // The order must match the insertValues array in InsertNode.
         this._allInsertColumns = new IColumnName[]{this._serverNameColumn, this._timestampColumn,
                                                   this._broadcastSequenceColumn, this._infoColumn};

         this._allUpdateColumns = new IColumnName[]{this._timestampColumn,
                                                   this._infoColumn};
      }

      /// <summary>
      /// Returns a predicate on the ServerName column
      /// </summary>
      /// <param name="serverName">The server name</param>
      /// <param name="clusterNodesDbManager">The DBManager object to use for the predicate creation</param>
      /// <returns>A predicate on the ServerName column</returns>
      private IPredicate _GetServerNamePredicate(string serverName,
                                                 DBManager clusterNodesDbManager)
      {
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // Each call builds a fresh column name instead of using _serverNameColumn. This predicate
         // therefore works even before the shared components exist.
         return clusterNodesBuilder.BinaryPred(BinOperators.Equal,
            clusterNodesBuilder.ColumnName(NodesTablesColumns.ServerName.ToString()),
            clusterNodesBuilder.Value(serverName));
      }

      /// <summary>
      /// Returns a predicate for all inactive nodes according to the minutes of activity set
      /// in this object.
      /// </summary>
      /// <param name="clusterNodesDbManager">The DBManager object to use for the predicate creation</param>
      /// <returns>A predicate for inactive nodes</returns>
      private IPredicate _GetInactivePredicate(DBManager clusterNodesDbManager)
      {
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // return predicate
         return clusterNodesBuilder.BinaryPred(BinOperators.LessThan,
            this._timestampColumn,
            clusterNodesBuilder.FuncSubDate(clusterNodesBuilder.FuncNow(),
            this._activeMinutes, DateTimeUnits.Minute));
      }

      /// <summary>
      /// Returns a predicate for all active nodes according to a given amount of inactive minutes
      /// </summary>
      /// <param name="inactiveMinutes">Amount of minutes to determine inactivity</param>
      /// <param name="clusterNodesDbManager">The DBManager object to use for the predicate creation</param>
      /// <returns>A predicate for active nodes</returns>
      private IPredicate _GetActivePredicate(int inactiveMinutes, DBManager clusterNodesDbManager)
      {
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // return predicate
         return clusterNodesBuilder.BinaryPred(BinOperators.GreaterThan,
            this._timestampColumn,
            clusterNodesBuilder.FuncSubDate(clusterNodesBuilder.FuncNow(),
                                            (uint)inactiveMinutes, DateTimeUnits.Minute));
      }

      /// <summary>
      /// Returns a predicate for all active nodes according to the default number of minutes
      /// set in this object.
      /// </summary>
      /// <param name="clusterNodesDbManager">The DBManager object to use for the predicate creation</param>
      /// <returns>A predicate for active nodes</returns>
      private IPredicate _GetActivePredicate(DBManager clusterNodesDbManager)
      {
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // return predicate
         return clusterNodesBuilder.BinaryPred(BinOperators.GreaterThan,
            this._timestampColumn,
            clusterNodesBuilder.FuncSubDate(clusterNodesBuilder.FuncNow(),
            this._activeMinutes, DateTimeUnits.Minute));
      }

      /// <summary>
      /// Returns an expression for selecting minimum broadcast ID from the table
      /// </summary>
      /// <param name="clusterNodesDbManager">The DBManager object to use for the expression creation</param>
      /// <returns>The expression selecting the minimum broadcast ID</returns>
      private IExpression[] _GetMinBroadcastExpression(DBManager clusterNodesDbManager)
      {
         IQueryBuilder clusterNodesBuilder = clusterNodesDbManager.QueryBuilder;

         // This uses the shared column, so it relies on _InitQueryComponents having run.
         return new IExpression[]{clusterNodesBuilder.FuncMin(this._broadcastSequenceColumn)};
      }

      #endregion
   }
}
