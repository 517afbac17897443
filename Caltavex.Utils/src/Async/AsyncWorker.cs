using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Caltavex.Utils.Async
{
    /// <summary>
    /// A BackgroundWorker whose unhandled errors are not lost: they go to the exception handler
    /// given, or else, when no RunWorkerCompleted handler looks at them, are rethrown on the UI
    /// thread of the control given, where the application's error handling reports them.
    /// </summary>
    public class AsyncWorker : BackgroundWorker
    {
        /// <summary>
        /// Receives an error thrown by the background work.
        /// </summary>
        public delegate void BackgroundExceptionEventHandler(object sender, Exception e);

        private readonly Control control_;
        private readonly BackgroundExceptionEventHandler exceptionHandler_;
        private int completedHandlers_;

        /// <summary>
        /// Creates a worker whose unhandled errors surface on the control's UI thread.
        /// </summary>
        public AsyncWorker(Control control)
        {
            control_ = control;
            WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Creates a worker whose errors go to the handler.
        /// </summary>
        public AsyncWorker(BackgroundExceptionEventHandler exceptionHandler)
        {
            exceptionHandler_ = exceptionHandler;
            WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Raised when the work is done, failed or was cancelled.
        /// </summary>
        public new event RunWorkerCompletedEventHandler RunWorkerCompleted
        {
            add { base.RunWorkerCompleted += value; completedHandlers_++; }
            remove { base.RunWorkerCompleted -= value; completedHandlers_--; }
        }

        /// <summary>
        /// Raises RunWorkerCompleted, then passes on an error no one else handles.
        /// </summary>
        protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            base.OnRunWorkerCompleted(e);
            if (e.Error == null)
            {
                return;
            }
            if (exceptionHandler_ != null)
            {
                exceptionHandler_(this, e.Error);
            }
            else if (completedHandlers_ == 0 && control_ != null && control_.IsHandleCreated && !control_.IsDisposed)
            {
                Exception error = e.Error;
                control_.BeginInvoke((MethodInvoker)delegate
                {
                    throw new System.Reflection.TargetInvocationException(error);
                });
            }
        }
    }
}
