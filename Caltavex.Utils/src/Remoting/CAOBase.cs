using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Base of the objects the server hands to remote clients: the object's lease is sponsored by
    /// the given sponsor (usually a <see cref="KeepAliveSponsor"/> the client keeps alive), and
    /// disposing the object disconnects it from remoting.
    /// </summary>
    public abstract class CAOBase : MarshalByRefObject, IDisposable
    {
        private readonly ISponsor sponsor_;
        private ILease lease_;

        /// <summary>
        /// Creates the object with the sponsor of its lease; null leaves the default lease.
        /// </summary>
        protected CAOBase(ISponsor sponsor)
        {
            sponsor_ = sponsor;
        }

        /// <summary>
        /// The sponsor of this object's lease, or null.
        /// </summary>
        public ISponsor Sponsor
        {
            get { return sponsor_; }
        }

        /// <summary>
        /// Registers the sponsor with the new lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();
            if (lease != null && sponsor_ != null)
            {
                lease.Register(sponsor_);
                lease_ = lease;
            }
            return lease;
        }

        /// <summary>
        /// Drops the sponsor and disconnects the object from remoting.
        /// </summary>
        public virtual void Dispose()
        {
            if (lease_ != null)
            {
                lease_.Unregister(sponsor_);
                lease_ = null;
            }
            RemotingServices.Disconnect(this);
        }
    }
}
