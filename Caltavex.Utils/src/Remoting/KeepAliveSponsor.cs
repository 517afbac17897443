using System;
using System.Runtime.Remoting.Lifetime;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Keeps a remote object alive while its client keeps calling <see cref="KeepAlive"/>: the
    /// server makes the sponsor, hands it to the client with the object, and each lease renewal asks
    /// it. Once the client has been silent for longer than the keep-alive timeout, the lease is not
    /// renewed and <see cref="LifetimeNotRenewed"/> fires.
    /// </summary>
    public class KeepAliveSponsor : MarshalByRefObject, ISponsor
    {
        /// <summary>
        /// Called when the sponsor stops renewing the lease.
        /// </summary>
        public delegate void LifetimeNotRenewedHandler();

        private readonly Tracer tracer_;
        private readonly TimeSpan keepAliveTimeout_;
        private readonly TimeSpan keepAliveRenewal_;
        private readonly object lock_ = new object();
        private DateTime lastKeepAlive_;
        private bool expired_;

        /// <summary>
        /// Fires once, when the lease is left to expire because the client fell silent.
        /// </summary>
        public event LifetimeNotRenewedHandler LifetimeNotRenewed;

        /// <summary>
        /// A sponsor renewing by <paramref name="keepAliveRenewal"/> while the client calls
        /// <see cref="KeepAlive"/> at least once per <paramref name="keepAliveTimeout"/>; it traces
        /// to the tracer.
        /// </summary>
        public KeepAliveSponsor(Tracer tracer, TimeSpan keepAliveTimeout, TimeSpan keepAliveRenewal)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            tracer_ = tracer;
            keepAliveTimeout_ = keepAliveTimeout;
            keepAliveRenewal_ = keepAliveRenewal;
            lastKeepAlive_ = DateTime.UtcNow;
        }

        /// <summary>
        /// How long the client may stay silent before the lease is left to expire.
        /// </summary>
        public TimeSpan KeepAliveTimeout
        {
            get { return keepAliveTimeout_; }
        }

        /// <summary>
        /// Tells the sponsor the client still uses the object.
        /// </summary>
        public void KeepAlive()
        {
            lock (lock_)
            {
                lastKeepAlive_ = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Renews the lease by the renewal time while the client is alive, else returns zero and
        /// raises <see cref="LifetimeNotRenewed"/>.
        /// </summary>
        public TimeSpan Renewal(ILease lease)
        {
            bool fire;
            lock (lock_)
            {
                if (!expired_ && DateTime.UtcNow - lastKeepAlive_ <= keepAliveTimeout_)
                {
                    return keepAliveRenewal_;
                }
                fire = !expired_;
                expired_ = true;
            }
            if (fire) tracer_.Info("The client was silent for more than {0}: the lease is not renewed", keepAliveTimeout_);
            LifetimeNotRenewedHandler handler = LifetimeNotRenewed;
            if (fire && handler != null) handler();
            return TimeSpan.Zero;
        }

        /// <summary>
        /// The sponsor lives as long as the process: it must outlast the object it sponsors.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
