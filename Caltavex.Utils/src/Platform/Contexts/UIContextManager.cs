using System.Collections.Generic;

namespace Caltavex.Utils.Platform.Contexts
{
    /// <summary>
    /// Keeps the stack of UI contexts (world, page, row...) the user is in.
    /// </summary>
    public static class UIContextManager
    {
        private static readonly Stack<string> contexts_ = new Stack<string>();

        /// <summary>
        /// Enters a context nested in the current one.
        /// </summary>
        public static void EnterContext(string name)
        {
            lock (contexts_) contexts_.Push(name);
        }

        /// <summary>
        /// Leaves the innermost context; does nothing when there is none.
        /// </summary>
        public static void ExitContext()
        {
            lock (contexts_)
            {
                if (contexts_.Count > 0) contexts_.Pop();
            }
        }

        /// <summary>
        /// The number of contexts entered.
        /// </summary>
        public static int Count
        {
            get { lock (contexts_) return contexts_.Count; }
        }
    }
}
