/*
 * Turns events into SQL INSERT statements and runs them through a database manager taken from the
 * factory. The constructor builds one insert template per configured data source, in which each
 * distinct mapped column holds a numbered placeholder such as {0}. For each event,
 * _CreateInsertQuery renders the event's XML attributes as SQL literals in placeholder order, and
 * string.Format fills the template with them. WriteEvent runs a single statement, while
 * WriteEvents joins statements with ";\n" into batches that stay within the manager's maximum
 * query length. Each method that acquires a manager releases it in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Exceptions.DB;
using System.Text;

namespace Caltavex.Backend.Server.Events
{
	public class DBEventWriterDataSource : IEventWriterDataSource
	{
		#region Private members
        /// <summary>
        /// Character count passed to the builder's left-substring function for the inspector
        /// file-extensions value.
        /// </summary>
        private const int DATA_TABLE_FILE_EXTENSIONS_COLUMN_WIDTH = 255;
		
		private Tracer _tracer;
		private IDBManagerFactory _dbManagerFactory;
		
        /// <summary>
        /// Insert template per data source type, filled by _CreateQueries; events whose type has no
        /// entry here are skipped.
        /// </summary>
        private Dictionary<DataSource.Types, string> _insertQueries;
		// <ProtocolId, <ColumnName, ColumnIndex>

		//External (config) indexing
        private Dictionary<DataSource.Types, Dictionary<string, int>> _columnToIndex;
        private readonly DataSourceConfig _eventsConfig;
		private EventMappings _eventMappings;
		#endregion

		#region Ctors (public and private)
		[ThrowsAttribute(typeof(ArgumentNullException), "input argument is null")] 
		public DBEventWriterDataSource(Tracer tracer, IDBManagerFactory dbManagerFactory, DataSourceConfig eventsConfig)
		{
			if (tracer == null) throw new ArgumentNullException("tracer");
			if (dbManagerFactory == null) throw new ArgumentNullException("managerFactory");
            if (eventsConfig == null) throw new ArgumentNullException("eventsConfig");

			_dbManagerFactory = dbManagerFactory;
			_eventsConfig = eventsConfig;

			_tracer = tracer;
			_eventMappings = new EventMappings(_eventsConfig);
			
            int datasourceCount = Enum.GetValues(typeof(DataSource.Types)).Length;
			_insertQueries = new Dictionary<DataSource.Types, string>(datasourceCount);
			_columnToIndex = new Dictionary<DataSource.Types, Dictionary<string, int>>(datasourceCount);
			
            // Opens a connection of its own, so the factory must be able to connect while this
            // object is being constructed.
            _CreateQueries();
		}
		#endregion

		#region IEventWriterDataSource Members

		#region public void WriteEvent(EventSource source, Event event)
		/// <summary>
		/// The manager is released even when building or executing the statement throws; an event
		/// of an unmapped source type yields no statement, so nothing runs.
		/// </summary>
		public void WriteEvent(EventSource source, Event ev)
		{
			DBManager manager = _dbManagerFactory.AcquireConnectedDBManager();
			try
			{
				string[] arguments;
				string sql = _CreateInsertQuery(manager.QueryBuilder, source, ev, out arguments);
				if (sql != null)
					manager.ExecuteNonQuery(string.Format(sql, arguments));
			}
			finally
			{
				_dbManagerFactory.ReleaseDBManager(manager);
			}
		}
		#endregion

		#region public void WriteEvents(EventSource source, IList events)
		public void WriteEvents(EventSource source, IList events)
		{
			if (events == null || events.Count == 0)
				return;

			DBManager manager = _dbManagerFactory.AcquireConnectedDBManager();
			try
			{
				StringBuilder sb = new StringBuilder(10000);
				string sql;
				string[] arguments;

				// safeLength is the builder length after the last statement that still fit, so an
				// oversized batch can be cut back to whole statements.
				int safeLength = 0;
				int current = 0;
				while (current < events.Count)
				{
					// A null statement means the event's source type has no template; that event
					// is stepped over and adds nothing to the batch.
					sql = _CreateInsertQuery(manager.QueryBuilder, source, events[current] as Event, out arguments);
					if (sql == null)
					{
						++current;
						continue;
					}
					sb.AppendFormat(sql, arguments);
					sb.Append(";\n");

					// if the query is too long, try to execute the last safe length of the background string builder
					if (sb.Length > manager.DBInfo.MaxQueryLength)
					{
						// A single statement longer than the limit leaves no earlier cut point, so
						// it cannot be sent.
						if (safeLength == 0)
							throw new DBExceptionQueryTooLong();

						sb.Length = safeLength;

						manager.ExecuteNonQuery(sb.ToString());
						sb.Length = 0;
						safeLength = 0;
					}
					else
					{
						safeLength = sb.Length;
						++current;
					}
				}

				// Sends whatever the loop left unexecuted, including the whole batch when the
				// limit was never reached.
				if (sb.Length > 0)
					manager.ExecuteNonQuery(sb.ToString());
			}
			finally
			{
				_dbManagerFactory.ReleaseDBManager(manager);
			}
		}
		#endregion

		#endregion

		#region Private helpers

		#region _CreateQueries()
		private void _CreateQueries()
		{
			DBManager manager = _dbManagerFactory.AcquireConnectedDBManager();
			IQueryBuilder queryBuilder = manager.QueryBuilder;
			try
			{
				ICollection <DataSourceColumn> columns;
				ArrayList columnsNames;
				ArrayList valuesToInsert;
				IValue currentValue;
				int columnsCount;
				foreach (DataSource dataSource in _eventsConfig)
				{
					columns = _eventMappings.GetMappedColumns(dataSource.Type);

					// these are used to get the corresponding value from the argument array which is generated from the event
					_columnToIndex[dataSource.Type] = new Dictionary<string, int>();
					columnsNames = new ArrayList(columns.Count);
					valuesToInsert = new ArrayList(columns.Count);
					columnsCount = 0;
					// Columns that repeat in the mapping keep only their first index, so
					// placeholders run from 0 to n-1 without gaps and match the argument array
					// size in _CreateInsertQuery.
					foreach (DataSourceColumn column in columns)
					{
						// don't add columns which are specified in the configuration many times
						if (!_columnToIndex[dataSource.Type].ContainsKey(column.Name))
						{
							_columnToIndex[dataSource.Type][column.Name] = columnsCount;
							columnsNames.Add(queryBuilder.ColumnName(column.Name));
							currentValue = new SpecialValue(columnsCount++);

                            // Only the inspector file-extensions column is wrapped in a
                            // left-substring expression of DATA_TABLE_FILE_EXTENSIONS_COLUMN_WIDTH
                            // characters, so the database cuts the value to that width.
                            if (dataSource.Type == DataSource.Types.INSPECTOR && column.Name == InspectorEventsProperties.fileExtensions.ToString())
							{
                                valuesToInsert.Add
                                (
                                    new ExpressionValue(queryBuilder.FuncLeft(currentValue, queryBuilder.Value(DATA_TABLE_FILE_EXTENSIONS_COLUMN_WIDTH)))
                                );
							}
							else
							{
								valuesToInsert.Add(currentValue);
							}
						}
					}

					// generate the query and serialize it to string
					IStatement statement = queryBuilder.InsertFromValues(dataSource.WriteTable, columnsNames, valuesToInsert); 
					// Serializing renders each SpecialValue as its brace placeholder, so the
					// stored string is a format template rather than runnable SQL.
					_insertQueries[dataSource.Type] = statement.ToString();
				}
			}
			finally
			{
				_dbManagerFactory.ReleaseDBManager(manager);
			}
		}

		/// <summary>
		/// Value that writes its wrapped expression into the SQL text as it is, without quoting.
		/// </summary>
		private class ExpressionValue : BaseValue
		{
			public ExpressionValue(IExpression expr) : base(expr) { }
			public override void ToString(StringBuilder sql)
			{
				sql.Append(value_);
			}
		}
		/// <summary>
		/// Value whose text is its index in braces, so index 3 becomes {3}, the slot that
		/// string.Format fills later.
		/// </summary>
		private class SpecialValue : BaseValue
		{
			public SpecialValue(int index) : base(index) { }
			public override void ToString(StringBuilder sql)
			{
				sql.AppendFormat("{{{0}}}", value_);
			}
		}
		#endregion
		#region _CreateInsertQuery(...)
		/// <summary>
		/// Returns the template for the event's source type and, through arguments, one rendered
		/// SQL literal per placeholder; both are null when the type has no template.
		/// </summary>
		private string _CreateInsertQuery(IQueryBuilder queryBuilder, EventSource source, Event ev, out string[] arguments)
		{
			XmlAttributeCollection attributes = ev.ToXml().Attributes;

			IValue currentValue = queryBuilder.Value(null);
			StringBuilder sb = new StringBuilder(100);
			
			// create an argument array
			DataSource.Types sourceType = EventUtils.GetEventSourceType(source, ev);
			if (!_insertQueries.ContainsKey(sourceType))
			{
				_tracer.Debug("Unknown event datasource type {0}", sourceType.ToString());
				arguments = null;
				return null;
			}

			DataSourceColumn column;
			// Each slot starts as the builder's rendering of a null value, so a column with no
			// matching attribute inserts that literal.
			string empty = queryBuilder.Value(null).ToString();
			string[] argumentsArray = new string[_columnToIndex[sourceType].Count];
			for (int i = 0; i < _columnToIndex[sourceType].Count; ++i)
			{
				argumentsArray[i] = empty;
			}
			
			// set the values from the current event attributes
			foreach (XmlAttribute attribute in attributes)
			{
				if (!_eventMappings.IsMappedToTable(sourceType, attribute.Name))
				{
					_tracer.Debug("Unmapped event attribute detected ({0} = {1}) in event {2}", attribute.Name, attribute.Value, ev.Id);
					continue;
				}

				column = _eventMappings.GetColumn(sourceType, attribute.Name);
				// One value object and one builder are reused for every attribute, which is why sb
				// is cleared first. If two attributes map to the same column, the later one wins.
				currentValue.Value = attribute.Value;
				sb.Length = 0;
				currentValue.ToString(sb);
				argumentsArray[_columnToIndex[sourceType][column.Name]] = sb.ToString();
			}

			arguments = argumentsArray;
			return _insertQueries[sourceType];
		}
		#endregion
		#endregion
	}
}
