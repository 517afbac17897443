using System;
using System.Threading;
using Caltavex.Utils.Trace;

namespace Caltavex.Common.Agent.Plugins
{
    /// <summary>
    /// Raised by a monitor whose watched state was changed.
    /// </summary>
    public delegate void OSMonitorSignalledHandler(BaseOSMonitor sender, EventArgs e);

    /// <summary>
    /// Watches a piece of machine state an application plug-in needs (a file, a registry value,
    /// an ini entry). Once started it checks the state every few seconds; when the state is
    /// found broken it stops and raises <see cref="Signalled"/>, and <see cref="Start"/> arms
    /// it again.
    /// </summary>
    public abstract class BaseOSMonitor
    {
        private static readonly TimeSpan CHECK_INTERVAL_ = TimeSpan.FromSeconds(5);

        private readonly object lock_ = new object();
        private Timer timer_;

        /// <summary>The tracer.</summary>
        protected readonly Tracer tracer_;

        /// <summary>
        /// Creates a monitor of the plug-in of <paramref name="applicationName"/>.
        /// </summary>
        protected BaseOSMonitor(Tracer tracer, string applicationName)
        {
            tracer_ = tracer;
            ApplicationName = applicationName;
        }

        /// <summary>Raised when the watched state is found broken.</summary>
        public event OSMonitorSignalledHandler Signalled;

        /// <summary>The application whose plug-in is watched.</summary>
        public string ApplicationName { get; private set; }

        /// <summary>
        /// Starts watching; a monitor already running keeps running.
        /// </summary>
        public void Start()
        {
            lock (lock_)
            {
                if (timer_ == null)
                {
                    timer_ = new Timer(Check_, null, TimeSpan.Zero, CHECK_INTERVAL_);
                }
            }
        }

        /// <summary>
        /// Stops watching.
        /// </summary>
        public void Stop()
        {
            lock (lock_)
            {
                if (timer_ != null)
                {
                    timer_.Dispose();
                    timer_ = null;
                }
            }
        }

        /// <summary>
        /// Returns true while the watched state is as the plug-in needs it.
        /// </summary>
        protected abstract bool IsIntact_();

        private void Check_(object state)
        {
            bool intact;
            try
            {
                intact = IsIntact_();
            }
            catch (Exception e)
            {
                tracer_.Warning(e, "{0}: check failed", GetType().Name);
                return;
            }
            if (intact)
            {
                return;
            }
            lock (lock_)
            {
                if (timer_ == null)
                {
                    return;
                }
                timer_.Dispose();
                timer_ = null;
            }
            tracer_.Info("{0} of {1} signalled", GetType().Name, ApplicationName);
            OSMonitorSignalledHandler handler = Signalled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
