using System;
using System.Threading;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Client side of a <see cref="KeepAliveSponsor"/>: calls its KeepAlive several times within
    /// each keep-alive timeout, until disposed.
    /// </summary>
    public class KeepAliveTrigger : IDisposable
    {
        private readonly KeepAliveSponsor sponsor_;
        private Timer timer_;

        /// <summary>
        /// Starts keeping the sponsor alive, calling it <paramref name="callsPerTimeout"/> times
        /// per keep-alive timeout; <paramref name="name"/> only names what is kept alive.
        /// </summary>
        public KeepAliveTrigger(KeepAliveSponsor sponsor, string name, int callsPerTimeout)
        {
            if (sponsor == null) throw new ArgumentNullException("sponsor");
            if (callsPerTimeout < 1) throw new ArgumentOutOfRangeException("callsPerTimeout");
            sponsor_ = sponsor;
            long period = (long)sponsor.KeepAliveTimeout.TotalMilliseconds / callsPerTimeout;
            timer_ = new Timer(Tick_, null, 0, Math.Max(period, 1000));
        }

        /// <summary>
        /// Stops the calls; the sponsor then lets the lease expire after its timeout.
        /// </summary>
        public void Dispose()
        {
            Timer timer = Interlocked.Exchange(ref timer_, null);
            if (timer != null) timer.Dispose();
        }

        private void Tick_(object state)
        {
            try
            {
                sponsor_.KeepAlive();
            }
            catch (Exception)
            {
                // The server may be gone; the next tick tries again.
            }
        }
    }
}
