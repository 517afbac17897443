using System;
using System.Threading;

namespace Caltavex.Utils.Async
{
    /// <summary>
    /// Runs a handler on the thread pool as soon as it is created and keeps its result or error.
    /// A MarshalByRefObject, so a server can hand it to a remote caller.
    /// </summary>
    public class AsyncOperationRunner : MarshalByRefObject, IAsyncOperation
    {
        /// <summary>
        /// The work of an operation: takes the arguments given to the runner, returns the result.
        /// </summary>
        public delegate object AsyncOperationHandler(object[] args);

        private readonly ManualResetEvent done_ = new ManualResetEvent(false);
        private object result_;
        private Exception error_;

        /// <summary>
        /// Starts the handler with the given arguments.
        /// </summary>
        public AsyncOperationRunner(AsyncOperationHandler handler, object[] args)
        {
            if (handler == null) throw new ArgumentNullException("handler");
            System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    result_ = handler(args);
                }
                catch (Exception e)
                {
                    error_ = e;
                }
                finally
                {
                    done_.Set();
                }
            });
        }

        /// <summary>
        /// Whether the handler has returned or thrown.
        /// </summary>
        public bool IsCompleted
        {
            get { return done_.WaitOne(0); }
        }

        /// <summary>
        /// Waits up to the given time for the handler to finish.
        /// </summary>
        public bool WaitForCompletion(int millisecondsTimeout)
        {
            return done_.WaitOne(millisecondsTimeout);
        }

        /// <summary>
        /// The handler's return value; waits for it, and rethrows the handler's exception.
        /// </summary>
        public object Result
        {
            get
            {
                done_.WaitOne();
                if (error_ != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error_).Throw();
                }
                return result_;
            }
        }
    }
}
