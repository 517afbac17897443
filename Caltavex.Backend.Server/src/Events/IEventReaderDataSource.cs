using System;
using System.Data;
using System.Collections.Generic;
using Caltavex.Common.Domain;
using Caltavex.Common.Authentication;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Queries;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Events
{
    #region static
    /// <summary>
    /// XML data sent to the DomainUpdater.
    /// The data is needed to get data for specific client before checking this event
    /// </summary>
    public enum DomianUpdaterInitAttributes
    {
        /// <summary>The tracer</summary>
        tracer,
        /// <summary>
        /// The Client Manager
        /// </summary>
        clientManager,
        /// <summary>
        /// The Domain Manager
        /// </summary>
        domainManager
    };
    #endregion

    #region IEventReaderDataSource interface
    /// <summary>
    /// Defines the event reader data source interface
    /// </summary>
    public interface IEventReaderDataSource : IDisposable
    {
        #region fetch overloads
        /// <summary>
        /// Fetches events according to an organizational entity
        /// </summary>
        /// <param name="type">the type of the entity (must be folder or user)</param>
        /// <param name="organizationalUnits">the distinguished names of the organizational units (folders or users)</param>
        /// <param name="filter">query for additional filtering</param>
        /// <param name="offset">starting row</param>
        /// <param name="count">maximum rows to retrieve</param>
        /// <param name="maxEventIds">the maximum(exclusive) event ids from which to get events. 
        /// This prevents cursor Id from missing a late arriving event</param>
        /// <param name="cursorId">cursor id, or null to start a new fetch</param>
        /// <param name="nextCursorId">the cursor id to send on the next (for more rows) call to fetch</param>
        /// <param name="hasMoreRows">true if more rows are available. false otherwise</param>
        /// <remarks>
        /// if offset is 0, no cursor id is required in the call, and the function will assign one.
        /// If more rows are avaialble, a cursor id will be returned  You can call CloseCursor
        /// to release events and get a new one in the next call. The cursor will be closed when the query is disposed as well.
        /// </remarks>
        DataTable FetchByOU(DirectoryObject.ObjectType type, List<uint> organizationalUnits,
            Query filter, UInt64 offset, UInt64 count, Dictionary<DataSource.Types, UInt64?> maxEventIds, object cursorId, out object nextCursorId, out bool hasMoreRows);

        /// <summary>
        /// Fetches events according to a name (user or host)
        /// </summary>
        /// <param name="type">the type to fetch by. It must be a user or host</param>
        /// <param name="name">the host or user name</param>
        /// <param name="exactMatch">true for exact match, false if name can be a prefix of an actual full name</param>
        /// <param name="enableMultipleValues">true for multiple values support, false otherwise</param>
        /// <param name="filter">query for additional filtering</param>
        /// <param name="offset">starting row</param>
        /// <param name="count">maximum rows to retrieve</param>
        /// <param name="maxEventIds">the maximum(exclusive) event ids from which to get events. 
        /// This prevents cursor Id from missing a late arriving event</param>
        /// <param name="cursorId">cursor id, or null to start a new fetch</param>
        /// <param name="nextCursorId">the cursor id to send on the next (for more rows) call to fetch</param>
        /// <param name="hasMoreRows">true if more rows are available. false otherwise</param>
        /// <remarks>
        /// if offset is 0, no cursor id is required in the call, and the function will assign one.
        /// If more rows are avaialble, a cursor id will be returned  You can call CloseCursor
        /// to release events and get a new one in the next call.
        /// </remarks>
        DataTable FetchByName(DirectoryObject.ObjectType type, string name, bool exactMatch, bool enableMultipleValues,
            Query filter, UInt64 offset, UInt64 count, Dictionary<DataSource.Types, UInt64?> maxEventIds, object cursorId, out object nextCursorId, out bool hasMoreRows);
    
        /// <summary>
        /// Fetches events according to criteria
        /// </summary>
        /// <param name="hostTextFilter">the host-text filter</param>
        /// <param name="userTextFilter">the user-text filter</param>
        /// <param name="textFilterExactMatch">true for exact match of the text filter, false otherwise</param>
        /// <param name="textFilterEnableMultipleValues">true to enable multiple values in the text filter, false otherwise</param>
        /// <param name="users">the users path</param>
        /// <param name="userOrgUnits">the users' organizational units path</param>
        /// <param name="hosts">the hosts path</param>
        /// <param name="hostOrgUnits">the hosts' organizational units path</param>
        /// <param name="filter">query for additional filtering</param>
        /// <param name="offset">starting row</param>
        /// <param name="count">maximum rows to retrieve</param>
        /// <param name="maxEventIds">the maximum(exclusive) event ids from which to get events. 
        /// This prevents cursor Id from missing a late arriving event</param>
        /// <param name="cursorId">cursor id, or null to start the first fetch</param>
        /// <param name="nextCursorId">the cursor id to send on the next (for more rows) call to fetch</param>
        /// <param name="hasMoreRows">true if more rows are available. false otherwise</param>
        /// <remarks>
        /// if offset is 0, no cursor id is required on the call, and the function will assign one.
        /// If more rows are avaialble, a cursor id will be returned  You can call CloseCursor
        /// to release events and gain a new one in the next call.
        /// </remarks>
        DataTable Fetch(string hostTextFilter, string userTextFilter, bool textFilterExactMatch, bool textFilterEnableMultipleValues,
            List<uint> users, List<uint> userOrgUnits, List<uint> hosts, List<uint> hostOrgUnits,
            Query filter, UInt64 offset, UInt64 count, Dictionary<DataSource.Types, UInt64?> maxEventIds, object cursorId, out object nextCursorId, out bool hasMoreRows);

        /// <summary>
        /// Gets the max event Ids per logTable object
        /// </summary>
        /// <param name="query">query object with or without dependencies</param>
        /// <returns>Dictionary of Max Event Ids per logTable object</returns>
        Dictionary<DataSource.Types, UInt64?> GetMaxEventIds(Query query);
        #endregion

        #region misc
        /// <summary>
        /// Closes the cursor. It will be closed on Dispose as well
        /// </summary>
        /// <param name="cursorId">the cursor id to close</param>
        void CloseCursor(object cursorId);
        #endregion

        #region queries
        /// <summary>
        /// Gets all predefined and user-defined queries
        /// </summary>
        /// <param name="getBody">true to get query body as well, false to return the query objects only</param>
        /// <returns>the queries</returns>
        Query[] GetAllQueries(bool getBody);

        /// <summary>
        /// Gets the query by the id
        /// </summary>
        /// <param name="queryId">the id of the query to get</param>
        /// <param name="getBody">true to get query body as well, false to return the query object only</param>
        /// <returns>the query</returns>
        Query GetQuery(long queryId, bool getBody);

        /// <summary>
        /// Saves a query to the server. Creates a new one if id = -1 or updates existing one otherwise
        /// </summary>
        /// <param name="query">the filter to save</param>
        /// <param name="force">if true, this overwrite the definition in the server. Applies to predefined queries only</param>
        /// <returns>the stored query</returns>
        Query SaveQuery(Query query, bool force);

        /// <summary>
        /// Creates a new query on the server
        /// </summary>
        /// <param name="query">the query to save</param>
        /// <param name="force">if true, this overwrite the definition in the server. Applies to predefined queries only</param>
        /// <returns>the created query with id and update time</returns>
        Query CreateQuery(Query query, bool force);

        /// <summary>
        /// Deletes a saved query
        /// </summary>
        /// <param name="queryId">the id of the query to delete</param>
        void DeleteQuery(long queryId);
        #endregion

        #region Event XML

        /// <summary>
        /// It returns a readable event XML for commands of type EventXML.
        /// </summary>
        /// <param name="id">the unique id of the event to read</param>
        /// <param name="type">The Type of the event to read</param>
        /// <returns>DataTable result- two columns:
        ///  column1 contains the XML string.
        ///  column2 contains the event time in int64 format (FILETIME format).</returns>
        DataTable ReadEvent(long id, DataSource.Types type);
        #endregion
    }
    #endregion
}
