using System;

namespace Caltavex.Utils.Exceptions
{
    /// <summary>
    /// Tells that an operation was aborted, with the exception that aborted it.
    /// </summary>
    public class OperationAbortedEventArgs : EventArgs
    {
        /// <summary>
        /// The arguments of the given abort.
        /// </summary>
        public OperationAbortedEventArgs(SOperationAbortedException exception)
        {
            Exception = exception;
        }

        /// <summary>
        /// The exception that aborted the operation.
        /// </summary>
        public SOperationAbortedException Exception { get; private set; }
    }

    /// <summary>
    /// Called when an operation was aborted.
    /// </summary>
    public delegate void OperationAbortedEventHandler(object sender, OperationAbortedEventArgs e);
}
