using System;
using System.Runtime.Remoting.Lifetime;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Renews every lease it sponsors, so the sponsored objects live as long as the process.
    /// </summary>
    public class ImmortalitySponsor : MarshalByRefObject, ISponsor
    {
        private readonly Tracer tracer_;

        /// <summary>
        /// A sponsor tracing its renewals to the tracer.
        /// </summary>
        public ImmortalitySponsor(Tracer tracer)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            tracer_ = tracer;
        }

        /// <summary>
        /// Renews the lease by its initial lease time (at least a minute).
        /// </summary>
        public TimeSpan Renewal(ILease lease)
        {
            TimeSpan renewal = lease != null ? lease.InitialLeaseTime : TimeSpan.Zero;
            renewal = renewal < TimeSpan.FromMinutes(1) ? TimeSpan.FromMinutes(1) : renewal;
            tracer_.Debug("Lease renewed for {0}", renewal);
            return renewal;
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
