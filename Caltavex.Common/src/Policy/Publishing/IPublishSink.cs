using System;
using System.Collections.Generic;
using System.Globalization;

using Caltavex.Utils.Config;

namespace Caltavex.Common.Policy.Publishing
{
    /// <summary>
    /// One step of a publishing chain: it works on the published policies (by policy type) of
    /// a master policy, reading the publishing configuration and writing what must be kept to
    /// <c>persist</c>.
    /// </summary>
    public interface IPublishSink : IDisposable
    {
        /// <summary>The name of the sink, for errors.</summary>
        string Name { get; }

        /// <summary>Whether a failure of the sink stops the chain.</summary>
        bool IsMandatory { get; }

        /// <summary>Publishes.</summary>
        void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies,
            CultureInfo targetCulture, IConfiguration persist);

        /// <summary>Withdraws what was published.</summary>
        void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies,
            IConfiguration persist);
    }
}
