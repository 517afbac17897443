using System;
using System.Collections.Generic;
using Caltavex.Common.Domain;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Queries;
using Caltavex.Utils.Async;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// The server's logs as the console reads them: queries run page by page through server-side
    /// cursors (each Begin... gives a <see cref="FetchResult"/>), the saved queries, and the
    /// shadowed files.
    /// </summary>
    public interface IEventReader : IDisposable
    {
        /// <summary>Reads one event (its result is a DataTable of one row).</summary>
        IAsyncOperation ReadEvent(long id, DataSource.Types type);

        /// <summary>The id of the newest event of each data source the query reads, so later pages see no newer events.</summary>
        Dictionary<DataSource.Types, ulong?> GetMaxEventIds(Query query);

        /// <summary>Stores changes to a query; with force a query changed meanwhile is overwritten.</summary>
        Query SaveQuery(Query query, bool force);

        /// <summary>A stored query, with or without its body.</summary>
        Query GetQuery(long queryId, bool getBody);

        /// <summary>Reads the events of the objects under the given containers.</summary>
        IAsyncOperation BeginFetchByOU(DirectoryObject.ObjectType type, List<uint> organizationalUnits, Query filter, ulong offset,
            ulong count, Dictionary<DataSource.Types, ulong?> maxEventIds, object cursorId);

        /// <summary>Reads the events of the objects of the given name.</summary>
        IAsyncOperation BeginFetchByName(DirectoryObject.ObjectType type, string name, bool exactMatch, bool enableMultipleValues,
            Query filter, ulong offset, ulong count, Dictionary<DataSource.Types, ulong?> maxEventIds, object cursorId);

        /// <summary>Reads the events of the given hosts and users (by name or by key and container).</summary>
        IAsyncOperation BeginFetch(string hostTextFilter, string userTextFilter, bool textFilterExactMatch,
            bool textFilterEnableMultipleValues, List<uint> users, List<uint> userOrgUnits, List<uint> hosts, List<uint> hostOrgUnits,
            Query filter, ulong offset, ulong count, Dictionary<DataSource.Types, ulong?> maxEventIds, object cursorId);

        /// <summary>Stores a new query; with force a query of the same name is replaced.</summary>
        Query CreateQuery(Query query, bool force);

        /// <summary>The stored queries.</summary>
        Query[] GetAllQueries(bool getBody);

        /// <summary>Deletes a stored query.</summary>
        void DeleteQuery(long queryId);

        /// <summary>Closes a server-side cursor.</summary>
        void CloseCursor(object cursorId);

        /// <summary>Reads one chunk of a shadowed file.</summary>
        byte[] GetShadowedFile(Guid repositoryId, string filePath, string hostName, int chunkNumber, out int totalBytes, out bool isEof);

        /// <summary>
        /// A chunk of a shadowed file by its shadow id, with the file's size, repository, path and
        /// encryption data, and whether the chunk is the last.
        /// </summary>
        byte[] GetShadowedFileByUid(string shadowUid, int chunkNumber, out int totalBytes, out Guid repositoryId, out string filePath,
            out EncryptionData encryptionData, out bool isEof);
    }
}
