using System;
using System.Collections.Generic;
using System.Data;
using Caltavex.Common.Domain;
using Caltavex.Common.Queries;

namespace Caltavex.Common.Events
{
    /// <summary>Pages through the events a query reads for the console, by objects' containers or names.</summary>
    public interface IEventReaderClient : IDisposable
    {
        /// <summary>The reader used.</summary>
        IEventReader Reader { get; }

        /// <summary>The query run.</summary>
        Query Filter { get; set; }

        /// <summary>The name searched when searching by text.</summary>
        string Text { get; set; }

        /// <summary>Whether the name must match in full.</summary>
        bool TextFilterExactMatch { get; set; }

        /// <summary>Whether the text holds several names.</summary>
        bool TextFilterEnableMultipleValues { get; set; }

        /// <summary>The kinds of objects whose events are read.</summary>
        DirectoryObject.ObjectType ObjectTypes { get; set; }

        /// <summary>The containers whose objects' events are read.</summary>
        List<uint> OrganizationalUnits { get; set; }

        /// <summary>Whether objects are searched by name rather than by container.</summary>
        bool SearchByText { get; set; }

        /// <summary>The rows of the current page.</summary>
        DataTable Data { get; }

        /// <summary>Whether a page follows.</summary>
        bool HasNextPage { get; }

        /// <summary>Reads the first page.</summary>
        void GetFirstPage();

        /// <summary>Reads the next page.</summary>
        void GetNextPage();

        /// <summary>Forgets the pages read, so the next first page is read anew.</summary>
        void Reset();

        /// <summary>Reads one event.</summary>
        DataTable ReadEvent(object id, DataSource.Types type);
    }
}
