using System;
using System.Threading;

namespace Caltavex.Utils.Config
{
    /// <summary>Called after a successful update.</summary>
    public delegate void ConfigurationUpdateDoneHandler(TimeSpan nextUpdate, bool isFirstUpdate);

    /// <summary>Called after a failed update.</summary>
    public delegate void ConfigurationUpdateErrorHandler(Exception error, TimeSpan nextUpdate, bool isFirstUpdate);

    /// <summary>
    /// An in-memory configuration that refreshes itself: <see cref="StartUpdating"/> runs
    /// <see cref="Update_"/> at once and then again after each <see cref="TimeToNextUpdate_"/>.
    /// An update counts as the first one until one has succeeded.
    /// </summary>
    public abstract class ReadWriteUpdatingMemoryConfiguration : ReadWriteMemoryConfiguration
    {
        private readonly object updateSync_ = new object();
        private Timer timer_;
        private TimeSpan defaultInterval_;
        private bool updated_;
        private bool disposed_;

        /// <summary>Raised after each successful update.</summary>
        public event ConfigurationUpdateDoneHandler OnUpdateDone;

        /// <summary>Raised after each failed update.</summary>
        public event ConfigurationUpdateErrorHandler OnUpdateError;

        /// <summary>
        /// Runs the first update now and schedules the next ones; <paramref name="defaultInterval"/>
        /// is the interval <see cref="TimeToNextUpdate_"/> returns unless overridden.
        /// </summary>
        protected void StartUpdating(TimeSpan defaultInterval)
        {
            defaultInterval_ = defaultInterval;
            timer_ = new Timer(state => RunUpdate_(), null, Timeout.Infinite, Timeout.Infinite);
            RunUpdate_();
        }

        /// <summary>Refreshes the items; <paramref name="firstUpdate"/> is true until an update has succeeded. Does nothing here.</summary>
        protected virtual void Update_(bool firstUpdate)
        {
        }

        /// <summary>The time to wait before the next update.</summary>
        protected virtual TimeSpan TimeToNextUpdate_(bool updateSucceeded)
        {
            return defaultInterval_;
        }

        /// <summary>Stops the updates.</summary>
        public override void Dispose()
        {
            lock (updateSync_)
            {
                disposed_ = true;
                if (timer_ != null)
                {
                    timer_.Dispose();
                    timer_ = null;
                }
            }
            base.Dispose();
        }

        private void RunUpdate_()
        {
            lock (updateSync_)
            {
                if (disposed_)
                {
                    return;
                }
                bool first = !updated_;
                Exception error = null;
                try
                {
                    Update_(first);
                    updated_ = true;
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                TimeSpan next = TimeToNextUpdate_(error == null);
                if (error == null)
                {
                    OnUpdateDone?.Invoke(next, first);
                }
                else
                {
                    OnUpdateError?.Invoke(error, next, first);
                }
                if (timer_ != null)
                {
                    timer_.Change(next, Timeout.InfiniteTimeSpan);
                }
            }
        }
    }
}
