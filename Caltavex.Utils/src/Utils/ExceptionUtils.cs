using System;
using System.Text;

namespace Caltavex.Utils
{
    /// <summary>Helpers for exceptions.</summary>
    public static class ExceptionUtils
    {
        /// <summary>The message of <paramref name="ex"/> followed by the messages of its inner exceptions.</summary>
        public static string GetMessage(Exception ex)
        {
            StringBuilder text = new StringBuilder(ex.Message);
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                text.Append(" ---> ").Append(inner.Message);
            }
            return text.ToString();
        }
    }
}
