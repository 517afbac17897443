using System;

namespace Caltavex.Utils.Async
{
    /// <summary>
    /// Waits for asynchronous operations, local or remote, by polling them, so a remote operation
    /// never holds a call open for long.
    /// </summary>
    public class AsyncManager
    {
        /// <summary>
        /// Called once an operation is done, with that operation.
        /// </summary>
        public delegate void OperationCompletedHandler(IAsyncOperation operation);

        private const int PollMilliseconds = 500;

        /// <summary>
        /// Blocks the calling thread until the operation is done.
        /// </summary>
        public void BlockUntilDone(IAsyncOperation operation)
        {
            if (operation == null) throw new ArgumentNullException("operation");
            while (!operation.WaitForCompletion(PollMilliseconds))
            {
            }
        }

        /// <summary>
        /// Calls the handler on a pool thread once the operation is done. A failure to reach the
        /// operation also ends the wait; the handler then sees it when it reads the result.
        /// </summary>
        public void NotifyOnCompletion(IAsyncOperation operation, OperationCompletedHandler handler)
        {
            if (operation == null) throw new ArgumentNullException("operation");
            if (handler == null) throw new ArgumentNullException("handler");
            System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    BlockUntilDone(operation);
                }
                catch (Exception)
                {
                    // The handler reads Result, which raises the same failure.
                }
                handler(operation);
            });
        }
    }

    /// <summary>
    /// The process-wide AsyncManager.
    /// </summary>
    public static class SingletonAsyncManager
    {
        private static readonly AsyncManager manager_ = new AsyncManager();

        /// <summary>
        /// The shared manager.
        /// </summary>
        public static AsyncManager Manager
        {
            get { return manager_; }
        }
    }
}
