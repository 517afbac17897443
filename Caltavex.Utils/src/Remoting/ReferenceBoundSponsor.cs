using System;
using System.Runtime.Remoting.Lifetime;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Renews the leases it sponsors as long as the object behind a weak reference is alive, so a
    /// remote object lives as long as its local owner.
    /// </summary>
    public class ReferenceBoundSponsor : MarshalByRefObject, ISponsor
    {
        private readonly Tracer tracer_;
        private readonly WeakReference reference_;

        /// <summary>
        /// A sponsor bound to the object of the reference, tracing to the tracer.
        /// </summary>
        public ReferenceBoundSponsor(Tracer tracer, WeakReference reference)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            if (reference == null) throw new ArgumentNullException("reference");
            tracer_ = tracer;
            reference_ = reference;
        }

        /// <summary>
        /// Renews by the lease's initial time (at least a minute) while the owner is alive, else zero.
        /// </summary>
        public TimeSpan Renewal(ILease lease)
        {
            if (!reference_.IsAlive)
            {
                tracer_.Info("The owner of the sponsored object is gone: the lease is not renewed");
                return TimeSpan.Zero;
            }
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
