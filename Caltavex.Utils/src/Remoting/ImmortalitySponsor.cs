using System;
using System.Runtime.Remoting.Lifetime;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Renews every lease it sponsors, so the sponsored objects live as long as the process.
    /// </summary>
    public class ImmortalitySponsor : MarshalByRefObject, ISponsor
    {
        // The public constructor (added with the tracing library) takes the tracer the sponsor reports to.
        internal ImmortalitySponsor()
        {
        }

        /// <summary>
        /// Renews the lease by its initial lease time (at least a minute).
        /// </summary>
        public TimeSpan Renewal(ILease lease)
        {
            TimeSpan renewal = lease != null ? lease.InitialLeaseTime : TimeSpan.Zero;
            return renewal < TimeSpan.FromMinutes(1) ? TimeSpan.FromMinutes(1) : renewal;
        }

        /// <summary>
        /// The sponsor itself never expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
