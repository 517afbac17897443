using System;
using System.Runtime.Remoting.Lifetime;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Renews the leases it sponsors as long as the object behind a weak reference is alive, so a
    /// remote object lives as long as its local owner.
    /// </summary>
    public class ReferenceBoundSponsor : MarshalByRefObject, ISponsor
    {
        private readonly WeakReference reference_;

        // The public constructor (added with the tracing library) also takes the tracer the sponsor reports to.
        internal ReferenceBoundSponsor(WeakReference reference)
        {
            if (reference == null) throw new ArgumentNullException("reference");
            reference_ = reference;
        }

        /// <summary>
        /// Renews by the lease's initial time (at least a minute) while the owner is alive, else zero.
        /// </summary>
        public TimeSpan Renewal(ILease lease)
        {
            if (!reference_.IsAlive) return TimeSpan.Zero;
            TimeSpan renewal = lease != null ? lease.InitialLeaseTime : TimeSpan.Zero;
            return renewal < TimeSpan.FromMinutes(1) ? TimeSpan.FromMinutes(1) : renewal;
        }

        /// <summary>
        /// The sponsor itself never expires; it stops renewing when its owner is gone.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
