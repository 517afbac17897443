using System;

namespace Caltavex.Backend.Console.Events
{
    /// <summary>Tells which page of the event reader's cache was added or removed.</summary>
    public class EventReaderClientEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for the page with the given absolute index.</summary>
        public EventReaderClientEventArgs(int pageIndex)
        {
            PageIndex = pageIndex;
        }

        /// <summary>The absolute index of the page.</summary>
        public int PageIndex { get; private set; }
    }
}
