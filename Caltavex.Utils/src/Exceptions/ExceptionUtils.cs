using System;
using System.Collections.Generic;

namespace Caltavex.Utils.Exceptions
{
    /// <summary>
    /// Helpers for showing and logging exceptions.
    /// </summary>
    public static class ExceptionUtils
    {
        /// <summary>
        /// Returns the message of the exception followed by the messages of the exceptions it
        /// wraps, each once, joined by " ---> ".
        /// </summary>
        public static string GetMessage(this Exception ex)
        {
            List<string> messages = new List<string>();
            for (Exception current = ex; current != null; current = current.InnerException)
            {
                if (!messages.Contains(current.Message))
                {
                    messages.Add(current.Message);
                }
            }
            return string.Join(" ---> ", messages.ToArray());
        }
    }
}
