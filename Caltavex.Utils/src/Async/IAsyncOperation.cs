namespace Caltavex.Utils.Async
{
    /// <summary>
    /// An operation that runs in the background, possibly in another process (it may be a
    /// remoting proxy), and whose result is fetched once it is done.
    /// </summary>
    public interface IAsyncOperation
    {
        /// <summary>
        /// Whether the operation has finished, with a result or an error.
        /// </summary>
        bool IsCompleted { get; }

        /// <summary>
        /// Waits up to the given time for the operation to finish; returns whether it finished.
        /// </summary>
        bool WaitForCompletion(int millisecondsTimeout);

        /// <summary>
        /// The operation's result. Blocks until the operation is done; rethrows its error.
        /// </summary>
        object Result { get; }
    }
}
