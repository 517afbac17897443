using System.Collections;
using Caltavex.Common.Authentication;
using Caltavex.Common.Events;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Authentication
{
    /// <summary>
    /// Runs a change of a client's internal ID (two keys of one client merged into one) through
    /// the chain of internal-ID processors loaded from configuration (e.g. InternalIdWriter for
    /// each data source that keeps client IDs).
    /// </summary>
    public class InternalIdProcessor : BaseEventProcessor
    {
        /// <summary>Creates a processor with an empty chain.</summary>
        public InternalIdProcessor(Tracer tracer)
            : base(tracer)
        {
        }

        /// <summary>
        /// Hands the context to each processor of the chain in turn; the processors read the
        /// context alone, so the list they get is empty.
        /// </summary>
        public void ProcessUpdateInternalId(UpdateInternalIdContext context)
        {
            eventProcessors_.Process(new ArrayList(), context);
        }
    }
}
