/*
 * Defines the migration handler for the old server events table. The constructor sets the source
 * table name to "oldserverevents" and registers ServerEvents as its only target table. It then
 * builds a single insert-from-select command and stores it, keyed by ServerEvents, in the base
 * class's updateStrings_ list. Building that command opens a database connection, so creating the
 * handler needs a reachable database.
 */
using System;
using System.Collections.Generic;

using Caltavex.Utils.Trace;
using Caltavex.Utils.DB;
using Caltavex.Common.Events;

namespace Caltavex
{
	public class ServerHandler : BaseTableHandler
	{
        /// <summary>
        /// Construct.
        /// </summary>
		public ServerHandler(IDBManagerFactory managerFactory, Tracer tracer) : base (managerFactory, tracer)
		{
            tableName_ = "oldserverevents";

            targetTables_.Add(LogTables.ServerEvents);

            // Runs after tableName_ and targetTables_ are set, so the handler is fully populated
            // once the constructor returns.
            AddUpdateStrings_();
		}

        /// <summary>
        /// Add update strings.
        /// </summary>
        void AddUpdateStrings_()
        {
            DBManager manager = null;
            try
            {
                manager = dbManagerFactory_.AcquireConnectedDBManager();

                this.updateStrings_.Add(new KeyValuePair<LogTables, IInsertFromSelect>(LogTables.ServerEvents, this.CreateInsertCommand_(manager)));
            }
            catch (Exception exc)
            {
                tracer_.Error(exc);
                // Rethrowing after tracing makes the constructor fail, so a handler without its
                // insert command is never created.
                throw exc;
            }
            finally
            {
                // Runs on both success and failure, so the connection acquired above is handed
                // back even when building the command throws.
                ReleaseDBManager_(manager);
            }
        } // end of AddUpdateStrings_()

        /// <summary>
        /// The insert and select column lists must stay identical and in the same order. Values are
        /// matched by position, so EventID is copied to EventID, then UID to UID, and so on through
        /// AdditionalInfo. Adding or reordering a column in one list without the other would put
        /// data into the wrong columns.
        /// </summary>
        IInsertFromSelect CreateInsertCommand_(DBManager manager)
        {
            IQueryBuilder qb = manager.QueryBuilder;

            // TableNamePlaceholder is used both as the insert target and as the FROM source.
            return qb.InsertFromSelect(TableNamePlaceholder,
                new IColumnName[] { 
                    qb.ColumnName(ServerEventsProperties.EventID.ToString()),
                    qb.ColumnName(ServerEventsProperties.UID.ToString()),
                    qb.ColumnName(ServerEventsProperties.TimeStamp.ToString()),
                    qb.ColumnName(ServerEventsProperties.EventType.ToString()),
                    qb.ColumnName(ServerEventsProperties.ServerIP.ToString()),
                    qb.ColumnName(ServerEventsProperties.Severity.ToString()),
                    qb.ColumnName(ServerEventsProperties.AdditionalInfo.ToString())},

                qb.Select(new IColumnName[] {
                    qb.ColumnName(ServerEventsProperties.EventID.ToString()),
                    qb.ColumnName(ServerEventsProperties.UID.ToString()),
                    qb.ColumnName(ServerEventsProperties.TimeStamp.ToString()),
                    qb.ColumnName(ServerEventsProperties.EventType.ToString()),
                    qb.ColumnName(ServerEventsProperties.ServerIP.ToString()),
                    qb.ColumnName(ServerEventsProperties.Severity.ToString()),
                    qb.ColumnName(ServerEventsProperties.AdditionalInfo.ToString())},
            
                    new IFromClause[] { qb.FromClause(TableNamePlaceholder) }));
        } // end of CreateInsertCommand_()
	}
}
